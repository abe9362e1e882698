/*
 * Holds a call's success flag and error text, and its XmlInclude attributes let the XML serializer
 * read EETResult, EETListRecordsResult and EETRecordLogsResult wherever a ResultResponse is
 * declared.
 */
namespace Quaretix.InShop.Designer.Modules.EETSettings.dashboardservices
{
    /// <summary>
    /// Whether a call of dashboardservices.asmx succeeded, else its error text.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://tempuri.org/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(EETResult))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(EETListRecordsResult))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(EETRecordLogsResult))]
    public partial class ResultResponse
    {
        /// <summary>
        /// Each derived result inherits this flag alongside its own data.
        /// </summary>
        public bool Result { get; set; }

        public string Error { get; set; }
    }
}
