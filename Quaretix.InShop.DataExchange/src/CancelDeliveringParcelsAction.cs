/*
 * Cancels delivered parcels order by order. Each UID under OrderUIDs becomes one web request
 * through the transporter, optionally paired with the parcel GUID at the same index under
 * ParcelGUIDs. Failures are caught per order, their exception text is kept by order UID, and the
 * state drops to Warning while the loop continues. A cancel reported through Progress stops the
 * loop before the next order.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.DataTransfer;
using Quaretix.InShop.BusinessLayer;
using System.Collections;

namespace Quaretix.InShop.DataExchange
{
    public class CancelDeliveringParcelsAction : BaseExchangeAction
    {
        private DataTransporter _transporter;
        private BusinessCore _Core = null;
        private UserData _UserData = null;
        private ImportErrorTable _ErrorTable = null;
        private Dictionary<string, string> _ErrorData = new Dictionary<string, string>();

        public CancelDeliveringParcelsAction(BusinessCore core, DataTransporter transporter, UserData userData)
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
            // OrderUIDs is required and must be a string array. ParcelGUIDs may be missing or
            // shorter than OrderUIDs.
            string[] orduids = _UserData.ActionParams["OrderUIDs"] as string[];
            string[] pguids = _UserData.ActionParams["ParcelGUIDs"] as string[];

            // The progress total is the number of orders, and each iteration reports its own
            // index.
            Next(EnumAction.PARCELS_CANCELPARCELSFORORDER.ToString(), orduids.Length, EnumFinishState.OK, out _Cancel);

            bool ok = false;
            for (int i = 0; i < orduids.Length; i++)
            {
                if (_Cancel) break;
                object resultObj;
                string orduid = orduids[i];
                string pguid = string.Empty;
                Hashtable prms = new Hashtable();
                prms.Add("OrderUID", orduid);
                // GUIDs pair with orders by index. With three orders and two GUIDs, the third
                // request carries only OrderUID.
                if ((pguids != null) && (pguids.Length > i))
                {
                    pguid = pguids[i];
                    prms.Add("ParcelGUID", pguid);
                }
                string errmesage = null;
                try
                {
                    _transporter.SendWWWRequest(DataTransporter.EnumWWWAction.cancelydeliveringparcelsfororder, prms, out resultObj);
                    ok = true;
                    // State moves from None to OK on the first success and stays Warning after any
                    // failure. An empty order list leaves it None.
                    if (state == EnumFinishState.None) state = EnumFinishState.OK;
                }
                catch (Exception ex)
                {
                    errmesage = ex.ToString();
                    ok = false;
                }
                if (ok == false)
                {
                    // Errors are keyed by order UID; a later failure of the same order UID
                    // replaces the earlier entry.
                    _ErrorData[orduid] = errmesage;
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
