namespace Quaretix.InShop.Designer.Modules.ExchangeService {

    /// <summary>
    /// Client of the shop's exchange.asmx (ExchangeLoginSoap) over the binding and address given.
    /// </summary>
    public partial class ExchangeLoginSoapClient : System.ServiceModel.ClientBase<ExchangeLoginSoap>, ExchangeLoginSoap {

        public ExchangeLoginSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(binding, remoteAddress) {
        }

        public RequestResult SimpleLogin(string UserID, string Password, string NestID) {
            return base.Channel.SimpleLogin(UserID, Password, NestID);
        }

        public System.IAsyncResult BeginGetLastOrdersDownloadDate(System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetLastOrdersDownloadDate(callback, asyncState);
        }

        public LastDownloadRequest EndGetLastOrdersDownloadDate(System.IAsyncResult result) {
            return base.Channel.EndGetLastOrdersDownloadDate(result);
        }
    }
}
