/*
 * Serializable record that XmlSerializer maps by property name under the type's XML namespace. Its
 * values are plain data with no checks or logic. The DateTime fields are not nullable, so a date
 * missing from the XML keeps DateTime's default value.
 */
using System;

namespace Quaretix.InShop.Designer.Modules.EETSettings.dashboardservices
{
    /// <summary>
    /// A sales report record of the shop: its order and payment, amounts and VAT split, the codes
    /// of the answer (FIK, BKP, PKP), its state, errors and send attempts, and how it was made.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://tempuri.org/")]
    public partial class EETRecordInfo
    {
        /// <summary>
        /// Numeric key of the record, separate from the Guid below.
        /// </summary>
        public int IDTransferRecord { get; set; }

        public Guid guid { get; set; }

        public string ProviderCode { get; set; }

        public string OrderUniqueID { get; set; }

        public string OrderDocumentNumber { get; set; }

        public string OrderDomain { get; set; }

        public string PaymentName { get; set; }

        public DateTime CreatedOn { get; set; }

        public DateTime TransferDate { get; set; }

        public DateTime SendOn { get; set; }

        public DateTime ServerDate { get; set; }

        public DateTime LastAttemptDate { get; set; }

        public int AttemptsCount { get; set; }

        public string TransferDocID { get; set; }

        /// <summary>
        /// The send state, as an EetTransferRecordState value.
        /// </summary>
        public EetTransferRecordState State { get; set; }

        public double PaidAmount { get; set; }

        public double OriginalAmount { get; set; }

        public string OriginalCurrency { get; set; }

        public double RateToMainCurrency { get; set; }

        public double AmountNoVAT { get; set; }

        public double AmountVAT1 { get; set; }

        public double AmountVAT2 { get; set; }

        public double AmountVAT3 { get; set; }

        public double VAT1 { get; set; }

        public double VAT2 { get; set; }

        public double VAT3 { get; set; }

        public string FIK { get; set; }

        public string BKP { get; set; }

        public string PKP { get; set; }

        public string Errors { get; set; }

        public string Warnings { get; set; }

        public bool IsWarning { get; set; }

        /// <summary>
        /// Flags the service sets on the record; they are read as sent and never derived here.
        /// </summary>
        public bool IsPostponed { get; set; }

        public bool IsTest { get; set; }

        public bool ServerAsTest { get; set; }

        public bool InPlaygroundMode { get; set; }

        public bool IsValidlyRegistered { get; set; }

        public bool Repeat { get; set; }

        /// <summary>
        /// Mode and Reason are shorts, not enums, so comparing Reason with the
        /// EnumEetTransferReason that FormQueryForReason returns takes a cast.
        /// </summary>
        public short Mode { get; set; }

        public string Remark { get; set; }

        public short Reason { get; set; }

        /// <summary>
        /// Together with InsertedBy, this records how and by whom the record was inserted.
        /// </summary>
        public EnumEetInsertMethod InsertMethod { get; set; }

        public string InsertedBy { get; set; }

        /// <summary>
        /// EetTransferType value.
        /// </summary>
        public EetTransferType TransferType { get; set; }
    }
}
