namespace DataTransfer.testinshop20
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// The answer of an Exchange.asmx call: success, the server's error and message, and the
    /// client's address as the server saw it.
    /// </summary>
    [Serializable, XmlType(Namespace = "http://tempuri.org/")]
    [XmlInclude(typeof(ImportStateResult))]
    [XmlInclude(typeof(LastDownloadRequest))]
    public class RequestResult
    {
        public bool Result;
        public string Error;
        public string Message;
        public string ClientIP;
    }
}
