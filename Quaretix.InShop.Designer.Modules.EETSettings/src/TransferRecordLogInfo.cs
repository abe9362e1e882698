/*
 * Turns EET log entries returned by the dashboard service into the item and collection types that
 * the log grid uses. TransferRecordLogInfoCollection copies each EETRecordLogInfo into a
 * TransferRecordLogInfo in array order. Along the way, the service's state enum is converted to
 * the business-layer enum by member name. The grid then reads every value by property name through
 * GetValue. The collection is filled only in its constructor, and Refresh does nothing, so new
 * data needs a new collection.
 */
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Modules.EETSettings.dashboardservices;
using Quaretix.InShop.Misc;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Modules;
using EetTransferRecordState = Quaretix.InShop.BusinessLayer.EetTransferRecordState;

namespace Quaretix.InShop.Designer.Modules.EETSettings
{
    internal class TransferRecordLogInfoAttributes : BaseAttributes
    {
        /// <summary>
        /// The primary key is the log entry's ID; GetPrimaryKey and SetPrimaryKey only read and
        /// write this field.
        /// </summary>
        public int IDTransferRecordLog = 0;

        public override int GetPrimaryKey()
        {
            return IDTransferRecordLog;
        }
        public override void SetPrimaryKey( int Value )
        {
            IDTransferRecordLog = Value;
        }
    }

    internal class TransferRecordLogInfo : IInShopItem
    {
        /// <summary>
        /// IDTransferRecord, Repeat, OrderDomain and IsValidlyRegistered are not copied and keep
        /// their defaults.
        /// </summary>
        public TransferRecordLogInfo(EETRecordLogInfo source)
        {
            IDTransferRecordLog = source.IDTransferRecordLog;
            TransferDocID = source.TransferDocID;
            IsPostponed = source.IsPostponed;
            IsTest = source.IsTest;
            ServerAsTest = source.ServerAsTest;
            CreatedOn = source.CreatedOn;
            SendOn = source.SendOn;
            PaidAmount = source.PaidAmount;
            PKP = source.PKP;
            BKP = source.BKP;
            TransferDate = source.TransferDate;
            FIK = source.FIK;
            State = convertToEETTransferRecordState(source.State);
            Errors = source.Errors;
            Warnings = source.Warnings;
            Message = source.Message;
            Response = source.Response;
        }

        private EetTransferRecordState convertToEETTransferRecordState(dashboardservices.EetTransferRecordState eetTransferRecordState)
        {
            // The conversion matches by name: the service value's name is parsed into the business
            // enum. A name the business enum lacks throws FormatException, so the whole collection
            // constructor fails.
            string typeStr = eetTransferRecordState.ToString();
            EetTransferRecordState transferRecordState;
            if (!EetTransferRecordState.TryParse(typeStr, out transferRecordState))
                throw new System.FormatException("Neznamy stav zaznamu o trzbe: " + typeStr);
            return transferRecordState;
        }

        public int IDTransferRecord { get; set; }
        public int IDTransferRecordLog { get; set; }
        public string TransferDocID { get; set; }
        public System.DateTime CreatedOn { get; set; }
        public System.DateTime SendOn { get; set; }
        public EetTransferRecordState State { get; set; }
        public string Errors { get; set; }
        public double PaidAmount { get; set; }
        public string PKP { get; set; }
        public string BKP { get; set; }
        public System.DateTime TransferDate { get; set; }
        public string FIK { get; set; }
        public bool IsPostponed { get; set; }
        public bool IsTest { get; set; }
        public bool Repeat { get; set; }

        public object GetValue(string property)
        {
            // The lookup covers public instance properties and ignores case, so "state" finds
            // State. An unknown name returns null, which the grid shows as a dash.
            System.Reflection.PropertyInfo pi = GetType().GetProperty(property, System.Reflection.BindingFlags.IgnoreCase | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.GetProperty);
            if (pi != null)
                return pi.GetValue(this, null);
            else
                return null;
        }

        public string Warnings { get; set; }

        public string OrderDomain { get; set; }

        public bool IsValidlyRegistered { get; set; }

        public bool ServerAsTest { get; set; }

        public string Message { get; set; }

        public string Response { get; set; }
    }

    internal class TransferRecordLogInfoCollection : BasicCollection
    {
        public TransferRecordLogInfoCollection(BusinessCore core, EETRecordLogInfo[] records)
            : base(core, "TransferRecordLogInfos")
        {
            ManuallyFilled = true; // manualni plneni z pole

            // A null records array throws here, before any item is added.
            for (int i = 0; i < records.Length; i++)
            {
                TransferRecordLogInfo record = new TransferRecordLogInfo(records[i]);
                Add(record);
            }
        }

        /// <summary>
        /// Empty because the data exists only in the array given to the constructor; there is
        /// nothing to reload.
        /// </summary>
        public override void Refresh()
        {
            // nic
        }
    }
}
