/*
 * XML-serializable entry for one send attempt of a record. It is matched to its record by
 * TransferDocID, which both types carry. It stores the message sent and the response received as
 * plain strings.
 */
using System;

namespace Quaretix.InShop.Designer.Modules.EETSettings.dashboardservices
{
    /// <summary>
    /// One send attempt of a sales report record: what was sent and answered, its state and errors.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://tempuri.org/")]
    public partial class EETRecordLogInfo
    {
        /// <summary>
        /// Key of this log entry, separate from the record's IDTransferRecord.
        /// </summary>
        public int IDTransferRecordLog { get; set; }

        public string TransferDocID { get; set; }

        public DateTime CreatedOn { get; set; }

        public DateTime SendOn { get; set; }

        public DateTime TransferDate { get; set; }

        public double PaidAmount { get; set; }

        /// <summary>
        /// The state reached by this attempt, which the record's own State may later differ from.
        /// </summary>
        public EetTransferRecordState State { get; set; }

        public string FIK { get; set; }

        public string BKP { get; set; }

        public string PKP { get; set; }

        public bool IsPostponed { get; set; }

        public bool IsTest { get; set; }

        public bool ServerAsTest { get; set; }

        public string Errors { get; set; }

        public string Warnings { get; set; }

        /// <summary>
        /// The raw texts of what was sent and answered, kept unparsed.
        /// </summary>
        public string Message { get; set; }

        public string Response { get; set; }
    }
}
