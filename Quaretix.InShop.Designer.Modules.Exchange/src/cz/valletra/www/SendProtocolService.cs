namespace Quaretix.InShop.Designer.Modules.Exchange.cz.valletra.www
{
    using System.Web.Services;
    using System.Web.Services.Protocols;

    /// <summary>
    /// Client of the hotline's protocol service, SendProtocolService.asmx (SOAP 1.1): sends an
    /// exchange's protocol with the sender's e-mail, subject and note and the shop's exchange
    /// settings. Its Url is the configuration's, ShopInfo.getWebServiceUrl("SendProtocolService.asmx")
    /// of the module's infrastructure.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name = "SendProtocolServiceSoap", Namespace = "http://tempuri.org/")]
    public partial class SendProtocolService : System.Web.Services.Protocols.SoapHttpClientProtocol
    {
        public SendProtocolService()
        {
            this.Url = InstanceInfo.Infrastructure.ShopInfo.getWebServiceUrl("SendProtocolService.asmx");
        }

        /// <summary>
        /// Hands the protocol (and its secondary part) to the hotline; OK once it is kept, else why not.
        /// </summary>
        [SoapDocumentMethodAttribute("http://tempuri.org/SendProtocolToHotline", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ProtocolSendingError SendProtocolToHotline(string protocol, string protocolSec, string email, string subject, string note, DataExchnageSettings settings, string additionalInfo, string serviceKey)
        {
            object[] results = this.Invoke("SendProtocolToHotline", new object[] { protocol, protocolSec, email, subject, note, settings, additionalInfo, serviceKey });
            return ((ProtocolSendingError)(results[0]));
        }
    }
}
