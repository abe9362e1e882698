/*
 * Checks and publishes the auction provider's new auctions one at a time through the connector,
 * and records each outcome on the auction itself. Load must run first because it builds the
 * provider and the connector that ProcessAction uses. Failed auctions are collected by UniqueID
 * with their message, and that map is passed back through the user data's action parameters.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Misc;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Modules.Aukro;
using Quaretix.InShop.DataTransfer;

namespace Quaretix.InShop.DataExchange
{
    public class AuctionPublishAction : BaseExchangeAction
    {
        private BusinessCore _Core = null;
        private UserData _UserData = null;
        private ImportErrorTable _ErrorTable = null;
        private AukroConnector _Connector = null;
        private AuctionProvider _Provider = null;
        private Dictionary<string, string> _ErrorData = new Dictionary<string, string>();

        /// <summary>
        /// Zkontroluje a vypublikuje aukce
        /// </summary>
        public AuctionPublishAction(BusinessCore core, UserData userData) : base()
        {
            _Core = core;
            _UserData = userData;
        }

        protected override void Load()
        {
            AukroBaseModule bm = new AukroBaseModule(_Core);
            this._Provider = bm.GetAukroczProvider();
            this._Connector = new AukroConnector(_Core, _Provider);
            this._Connector.url = _UserData.ConfigTable.WWWAddress.Replace("http://", "").Replace("https://", "");
            _Count = 1;
            base.Load();
        }

        protected override EnumFinishState ProcessAction()
        {
            EnumFinishState state = EnumFinishState.None;
            EnumFinishState stateL = EnumFinishState.None;
            AuctionCollection ac = _Provider.Auctions.GetNewAuctions();

            Next(EnumAction.AUKRO_SENDAUCTIONS.ToString(), ac.Count, EnumFinishState.OK, out _Cancel);

            bool publ = false;
            float cena;
            string chyba;
            for (int i = 0; i < ac.Count; i++)
            {
                publ = _Connector.verifikujAukci(ac[i] as Auction, out cena, out chyba);
                // vystavAukci runs only after verifikujAukci succeeds. When both run and the
                // second one fails, chyba holds the message from the second call.
                if (publ == true) publ = _Connector.vystavAukci(ac[i] as Auction, out chyba);
                if (publ == false)
                {
                    // Add throws if two failing auctions share a UniqueID. A failure sets state to
                    // Warning. A success never sets OK, so the result is None when every auction
                    // succeeds or the list is empty.
                    _ErrorData.Add((ac[i] as Auction).UniqueID, chyba);
                    (ac[i] as Auction).IsVerified = false;
                    (ac[i] as Auction).VerifyMessage = chyba;
                    state = EnumFinishState.Warning;
                }
                else
                {
                    (ac[i] as Auction).IsVerified = true;
                }
                Progress(i, string.Empty, out _Cancel);
            }

            if (this._ErrorData.Count != 0)
            {
                // The error map is published only when at least one auction failed, so a fully
                // successful run leaves no auctionpublish entry.
                _UserData.ActionParams["auctionpublish"] = this._ErrorData;
            }

            return state;
        }

        /// <summary>
        /// uvolneni zdroju
        /// </summary>
        protected override void UnLoad()
        {
            base.UnLoad();
        }
    }
}
