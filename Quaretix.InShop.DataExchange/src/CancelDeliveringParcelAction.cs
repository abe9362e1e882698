/*
 * Cancels delivery of each parcel whose UID is listed under ParcelUIDs in the user data's action
 * parameters, sending one web request per parcel through the transporter. Each failure is caught,
 * its exception text is kept by UID, and the overall state drops to Warning. One failing parcel
 * therefore does not stop the rest.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.DataTransfer;
using Quaretix.InShop.BusinessLayer;
using System.Collections;

namespace Quaretix.InShop.DataExchange
{
    public class CancelDeliveringParcelAction : BaseExchangeAction
    {
        private DataTransporter _transporter;
        private BusinessCore _Core = null;
        private UserData _UserData = null;
        private ImportErrorTable _ErrorTable = null;
        private Dictionary<string, string> _ErrorData = new Dictionary<string, string>();

        public CancelDeliveringParcelAction(BusinessCore core, DataTransporter transporter, UserData userData)
            : base()
        {
            _Core = core;
            _UserData = userData;
            _transporter = transporter;
        }

        protected override void Load()
        {
            _Count = 1;
            base.Load();
        }

        protected override EnumFinishState ProcessAction()
        {
            EnumFinishState state = EnumFinishState.None;
            EnumFinishState stateL = EnumFinishState.None;
            // The parameter must be a string array. Any other value makes the as-cast return null,
            // and the Length read below then throws.
            string[] puids = _UserData.ActionParams["ParcelUIDs"] as string[];

            Next(EnumAction.PARCELS_CANCELPARCELS.ToString(), puids.Length, EnumFinishState.OK, out _Cancel);

            bool ok = false;
            for (int i = 0; i < puids.Length; i++)
            {
                // Cancellation is checked before each request. Progress sets the flag after each
                // one, so a cancel takes effect at the next parcel.
                if (_Cancel) break;
                object resultObj;
                string puid = puids[i];
                Hashtable prms = new Hashtable();
                prms.Add("ParcelUID", puid);
                string errmesage = null;
                try
                {
                    _transporter.SendWWWRequest(DataTransporter.EnumWWWAction.cancelydeliveringparcel, prms, out resultObj);
                    ok = true;
                    // Only None is promoted to OK, so a later success keeps a Warning set by an
                    // earlier failure. For example, success, failure, success returns Warning, and
                    // an empty list returns None.
                    if (state == EnumFinishState.None) state = EnumFinishState.OK;
                }
                catch (Exception ex)
                {
                    errmesage = ex.ToString();
                    ok = false;
                }
                if (ok == false)
                {
                    // Errors are keyed by parcel UID; a later failure of the same UID replaces the earlier entry.
                    _ErrorData[puid] = errmesage;
                    state = EnumFinishState.Warning;
                }
                Progress(i, string.Empty, out _Cancel);
            }

            return state;
        }

        protected override void UnLoad()
        {
            base.UnLoad();
        }
    }
}
