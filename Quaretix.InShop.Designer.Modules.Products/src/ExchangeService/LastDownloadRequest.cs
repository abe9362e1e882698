namespace Quaretix.InShop.Designer.Modules.ExchangeService {

    /// <summary>
    /// The answer of GetLastOrdersDownloadDate: when the orders were last downloaded
    /// (DateTime.MinValue: never).
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class LastDownloadRequest : RequestResult {

        public System.DateTime LastDownload;
    }
}
