/*
 * A SOAP client proxy for the shop's dashboard service, with three operations: the login, the
 * orders state and the EET status. Each operation has a blocking form, which calls Invoke and
 * casts the first result. It also has an asynchronous form, which calls InvokeAsync with a
 * SendOrPostCallback created on first use. When a call ends, that callback wraps the base class's
 * InvokeCompletedEventArgs into the operation's own event arguments and raises its Completed
 * event, if it has subscribers.
 */
namespace Quaretix.InShop.Designer.Modules.DashBoard.dashboardservices
{
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    /// <summary>
    /// Client of the shop's dashboardservices.asmx (SOAP 1.1): the login and the dashboard's
    /// calls, asynchronous (the Completed events come on the thread that started the call, e.g.
    /// the dashboard's). Its Url is set from ShopInfo.getWebServiceUrl("dashboardservices.asmx").
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name = "DashBoardServicesSoap", Namespace = "http://tempuri.org/")]
    public partial class DashBoardServices : System.Web.Services.Protocols.SoapHttpClientProtocol
    {
        /// <summary>
        /// Created on the first asynchronous login and reused by every later one from this proxy.
        /// </summary>
        private System.Threading.SendOrPostCallback SimpleLoginOperationCompleted;

        private System.Threading.SendOrPostCallback GetOrderDashBoardStateOperationCompleted;

        private System.Threading.SendOrPostCallback GetEETStatusOperationCompleted;

        /// <summary>
        /// Raised only for the asynchronous form; the arguments carry the error and cancellation
        /// flags along with the result.
        /// </summary>
        public event SimpleLoginCompletedEventHandler SimpleLoginCompleted;

        public event GetOrderDashBoardStateCompletedEventHandler GetOrderDashBoardStateCompleted;

        public event GetEETStatusCompletedEventHandler GetEETStatusCompleted;

        /// <summary>
        /// Logs the exchange user in to the shop for the nest; the session goes with the later
        /// calls through the proxy's CookieContainer.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/SimpleLogin", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ResultResponse SimpleLogin(string userName, string password, string nestID)
        {
            // Arguments go in the order of the operation's signature; the single result of the
            // response is at index 0.
            object[] results = this.Invoke("SimpleLogin", new object[] { userName, password, nestID });
            return ((ResultResponse)(results[0]));
        }

        public void SimpleLoginAsync(string userName, string password, string nestID)
        {
            // Passes a null user state.
            this.SimpleLoginAsync(userName, password, nestID, null);
        }

        public void SimpleLoginAsync(string userName, string password, string nestID, object userState)
        {
            // The callback is created once per proxy object and kept in the field.
            if ((this.SimpleLoginOperationCompleted == null))
                this.SimpleLoginOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSimpleLoginOperationCompleted);
            this.InvokeAsync("SimpleLogin", new object[] { userName, password, nestID }, this.SimpleLoginOperationCompleted, userState);
        }

        /// <summary>
        /// Receives the base class's InvokeCompletedEventArgs as a plain object and casts it back.
        /// </summary>
        private void OnSimpleLoginOperationCompleted(object arg)
        {
            // With no subscriber the outcome is dropped.
            if ((this.SimpleLoginCompleted != null))
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The raw results array goes into the event arguments, which expose the typed
                // result.
                this.SimpleLoginCompleted(this, new SimpleLoginCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <summary>
        /// The shop's orders for the nest's dashboard.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetOrderDashBoardState", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OrdersStateResponse GetOrderDashBoardState(string nestID)
        {
            object[] results = this.Invoke("GetOrderDashBoardState", new object[] { nestID });
            return ((OrdersStateResponse)(results[0]));
        }

        /// <summary>
        /// Unlike SimpleLoginAsync, there is no overload without userState.
        /// </summary>
        public void GetOrderDashBoardStateAsync(string nestID, object userState)
        {
            if ((this.GetOrderDashBoardStateOperationCompleted == null))
                this.GetOrderDashBoardStateOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetOrderDashBoardStateOperationCompleted);
            this.InvokeAsync("GetOrderDashBoardState", new object[] { nestID }, this.GetOrderDashBoardStateOperationCompleted, userState);
        }

        private void OnGetOrderDashBoardStateOperationCompleted(object arg)
        {
            if ((this.GetOrderDashBoardStateCompleted != null))
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetOrderDashBoardStateCompleted(this, new GetOrderDashBoardStateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <summary>
        /// The state of the shop's EET sending.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetEETStatus", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public EETStatusResult GetEETStatus()
        {
            // The operation takes no arguments, hence the empty array.
            object[] results = this.Invoke("GetEETStatus", new object[0]);
            return ((EETStatusResult)(results[0]));
        }

        public void GetEETStatusAsync(object userState)
        {
            if ((this.GetEETStatusOperationCompleted == null))
                this.GetEETStatusOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetEETStatusOperationCompleted);
            this.InvokeAsync("GetEETStatus", new object[0], this.GetEETStatusOperationCompleted, userState);
        }

        private void OnGetEETStatusOperationCompleted(object arg)
        {
            if ((this.GetEETStatusCompleted != null))
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetEETStatusCompleted(this, new GetEETStatusCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
    }
}
