/*
 * Turns the record array returned by the dashboard web service into business-layer items for the
 * grid. Each TransferRecordInfo copies its source record field by field, converting the proxy's
 * state enum to the business-layer enum by member name. GetValue exposes those properties by name,
 * which is how the grid reads cells. The collection is filled once in its constructor, and its
 * Refresh does nothing, so new data requires building a new collection.
 */
using System;
using System.Reflection;

using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Modules.EETSettings.dashboardservices;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Modules;
using EetTransferRecordState = Quaretix.InShop.BusinessLayer.EetTransferRecordState;


namespace Quaretix.InShop.Designer.Modules.EETSettings
{

    class TransferRecordInfoAttributes : BaseAttributes 
    {
        public override int GetPrimaryKey()
        {
            // The primary key is simply the IDTransferRecord field, which starts at 0.
            return IDTransferRecord;
        }
        public override void SetPrimaryKey(int Value)
        {
            IDTransferRecord = Value;
        }

        public int IDTransferRecord = 0;       
    }

    class TransferRecordInfo : IInShopItem
    {
        public TransferRecordInfo(EETRecordInfo source)
        {
            IDTransferRecord = source.IDTransferRecord;
            TransferDocID = source.TransferDocID;           
            IsPostponed = source.IsPostponed;
            IsTest = source.IsTest;
            ServerAsTest = source.ServerAsTest;
            IsValidlyRegistered = source.IsValidlyRegistered;
            CreatedOn = source.CreatedOn;
            SendOn = source.SendOn;
            PaidAmount = source.PaidAmount;
            PKP = source.PKP;
            BKP = source.BKP;
            TransferDate = source.TransferDate;
            FIK = source.FIK;
            AttemptsCount = source.AttemptsCount;
            LastAttemptDate = source.LastAttemptDate;
            OrderDocumentNumber = source.OrderDocumentNumber;
            OrderUniqueID = source.OrderUniqueID;
            PaymentName = source.PaymentName;   
            // The state conversion can throw, in which case no item is created and the collection
            // constructor fails.
            State = convertToEETTransferRecordState(source.State);
            Errors = source.Errors;
            Warnings = source.Warnings;
            OrderDomain = source.OrderDomain;
            Repeat = source.Repeat;
            VAT1 = source.VAT1;
            VAT2 = source.VAT2;
            VAT3 = source.VAT3;
            AmountVAT1 = source.AmountVAT1;
            AmountVAT2 = source.AmountVAT2;
            AmountVAT3 = source.AmountVAT3;
            RateToMainCurrency = source.RateToMainCurrency;
        }

        private EetTransferRecordState convertToEETTransferRecordState(Quaretix.InShop.Designer.Modules.EETSettings.dashboardservices.EetTransferRecordState eetTransferRecordState)
        {
            // The mapping relies on both enums using the same member names, because the numeric
            // values are never compared.
            string val = eetTransferRecordState.ToString();
            EetTransferRecordState ts;
            // Enum.TryParse is case-sensitive here, so a member name that differs only in case is
            // also rejected.
            if (!Enum.TryParse(val, out ts))
                throw new FormatException("Neznamy stav zaznamu o trzbe: " + val);
            return ts;
        }
        public int IDTransferRecord { get; set; }
        public string TransferDocID { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime SendOn { get; set; }
        public int AttemptsCount { get; set; }
        public DateTime LastAttemptDate { get; set; }
        public EetTransferRecordState State { get; set; }
        public string Errors { get; set; }        
        public string OrderDocumentNumber { get; set; }
        public string OrderUniqueID { get; set; }
        public string PaymentName { get; set; }
        public double PaidAmount { get; set; }
        public string PKP { get; set; }
        public string BKP { get; set; }
        public DateTime TransferDate { get; set; }
        public string FIK { get; set; }
        public bool IsPostponed { get; set; }
        public bool IsTest { get; set; }
        public bool Repeat { get; set; }


        public object GetValue(string property)
        {
            // The lookup ignores case, so the column name "state" finds the State property. Only
            // public instance properties are searched, so an unknown name yields null rather than
            // an exception.
            PropertyInfo pi = GetType().GetProperty(property, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty);
            if (pi != null)
                return pi.GetValue(this, null);
            else
                return null;
        }

        public string Warnings { get; set; }
        public string OrderDomain { get; set; }
        public bool IsValidlyRegistered { get; set; }
        public bool ServerAsTest { get; set; }
        public double VAT1 { get; set; }
        public double VAT2 { get; set; }
        public double VAT3 { get; set; }
        public double AmountVAT1 { get; set; }
        public double AmountVAT2 { get; set; }
        public double AmountVAT3 { get; set; }
        public double RateToMainCurrency { get; set; }
    }

    class TransferRecordInfoCollection : BasicCollection
    {
        public TransferRecordInfoCollection(BusinessCore core, EETRecordInfo[] records)
            : base(core, "TransferRecordInfos")
        {
            ManuallyFilled = true;

            // Items are added in the order of the server array, and a null array throws when
            // Length is read.
            for (int i = 0; i < records.Length; i++)
            { 
                TransferRecordInfo tri = new TransferRecordInfo( records[i]);
                Add(tri);
            }
        }

        /// <summary>
        /// The empty override stops the base class from reloading. The contents change only when a
        /// new collection is built, as PrepareData does.
        /// </summary>
        public override void Refresh()
        {
        }
    }
}
