namespace Quaretix.InShop.Designer.Modules.ExchangeService {

    /// <summary>
    /// The operations of the shop's exchange.asmx this program calls: SimpleLogin (a session in
    /// the client's cookies) and the date the shop's orders were last downloaded.
    /// </summary>
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://tempuri.org/", ConfigurationName="ExchangeService.ExchangeLoginSoap")]
    public interface ExchangeLoginSoap {

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SimpleLogin", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        RequestResult SimpleLogin(string UserID, string Password, string NestID);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/GetLastOrdersDownloadDate", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.IAsyncResult BeginGetLastOrdersDownloadDate(System.AsyncCallback callback, object asyncState);

        LastDownloadRequest EndGetLastOrdersDownloadDate(System.IAsyncResult result);
    }
}
