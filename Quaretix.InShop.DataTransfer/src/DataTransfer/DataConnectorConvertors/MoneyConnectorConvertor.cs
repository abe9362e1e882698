/*
 * Calls the Money conversion service over SOAP. Each public method hands its arguments, in order,
 * to SoapHttpClientProtocol.Invoke under the operation's name and casts the first element of the
 * returned array to its result type. All operations share one XML namespace for their action,
 * request and response names. The calls are synchronous, and a SOAP fault or transport error comes
 * out of Invoke as an exception.
 */
namespace DataTransfer.DataConnectorConvertors
{
    using System.Web.Services;
    using System.Web.Services.Description;
    using System.Web.Services.Protocols;

    /// <summary>
    /// Client of the shop's Money connector conversion service (MoneyConnectorConvertor.asmx):
    /// login, whether the server's data still need the one-time conversion of Money ids, the
    /// conversion itself, and the Money stamps the server keeps in its garbage table. The address
    /// is set by the caller (ConfigTable.getWebServiceUrl).
    /// </summary>
    [WebServiceBinding(Name = "MoneyConnectorConvertorSoap", Namespace = "http://tempuri.org/")]
    public class MoneyConnectorConvertor : SoapHttpClientProtocol
    {
        /// <summary>
        /// Every SoapDocumentMethod attribute builds its action from this value, and it must stay
        /// equal to the namespace of WebServiceBinding and of RequestResult's XmlType.
        /// </summary>
        private const string Namespace = "http://tempuri.org/";

        [SoapDocumentMethod(Namespace + "Login", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public RequestResult Login(string userName, string password)
        {
            // The array's order is the order of the wrapped request's child elements: userName
            // first, then password.
            object[] results = this.Invoke("Login", new object[] { userName, password });
            // Invoke puts the return value first in its array, so results[0] holds the
            // deserialized RequestResult.
            return (RequestResult)results[0];
        }

        [SoapDocumentMethod(Namespace + "LogOut", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void LogOut()
        {
            // The empty array sends a request with no parameters.
            this.Invoke("LogOut", new object[0]);
        }

        [SoapDocumentMethod(Namespace + "IsServerConvertRequire", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public RequestResult IsServerConvertRequire(string agenda)
        {
            object[] results = this.Invoke("IsServerConvertRequire", new object[] { agenda });
            return (RequestResult)results[0];
        }

        [SoapDocumentMethod(Namespace + "ServerConvert", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public RequestResult ServerConvert(string agenda, string convertData)
        {
            object[] results = this.Invoke("ServerConvert", new object[] { agenda, convertData });
            return (RequestResult)results[0];
        }

        [SoapDocumentMethod(Namespace + "GetServerMoneySvrGarbage", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string[] GetServerMoneySvrGarbage()
        {
            // This operation also takes no parameters, and its reply is a string array.
            object[] results = this.Invoke("GetServerMoneySvrGarbage", new object[0]);
            return (string[])results[0];
        }
    }
}
