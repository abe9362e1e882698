/*
 * Result type for the record-list calls; it adds the record array to what ResultResponse carries,
 * and XmlSerializer reads and writes it.
 */
namespace Quaretix.InShop.Designer.Modules.EETSettings.dashboardservices
{
    /// <summary>
    /// Sales report records (EETListRecords, EETListOrderRecords).
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://tempuri.org/")]
    public partial class EETListRecordsResult : ResultResponse
    {
        /// <summary>
        /// Null when the response carries no records element.
        /// </summary>
        public EETRecordInfo[] TransferRecords { get; set; }
    }
}
