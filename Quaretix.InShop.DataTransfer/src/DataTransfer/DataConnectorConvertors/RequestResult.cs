namespace DataTransfer.DataConnectorConvertors
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// The answer of a MoneyConnectorConvertor.asmx call: success, and the server's error and message.
    /// </summary>
    [Serializable, XmlType(Namespace = "http://tempuri.org/")]
    public class RequestResult
    {
        public bool Result;
        public string Error;
        public string Message;
    }
}
