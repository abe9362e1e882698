using System.Configuration;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;

namespace Quaretix.InShop.DataExchange.InShopServices
{
    /// <summary>
    /// Client of the control web service that receives one summary record per connector exchange.
    /// Its address is the appSettings value "InShopControlService"; without it the call fails,
    /// which DataConnectorLogerClient swallows.
    /// </summary>
    [WebServiceBinding(Name = "InShopControlServiceSoap", Namespace = "http://tempuri.org/")]
    public class InShopControlService : SoapHttpClientProtocol
    {
        private const string Namespace = "http://tempuri.org/";

        public InShopControlService()
        {
            this.Url = ConfigurationManager.AppSettings["InShopControlService"];
        }

        [SoapDocumentMethod(Namespace + "LogRecord", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void LogRecord(LogRecord record)
        {
            this.Invoke("LogRecord", new object[] { record });
        }
    }
}
