namespace Quaretix.InShop.Designer.Modules.ExchangeService {

    /// <summary>
    /// The answer of an exchange call: whether it succeeded.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(LastDownloadRequest))]
    public partial class RequestResult {

        public bool Result;
    }
}
