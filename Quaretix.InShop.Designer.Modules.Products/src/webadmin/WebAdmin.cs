/*
 * Calls the shop's web administration service over SOAP. Each operation packs its arguments into
 * an object array in the order of the service parameters and casts the first element of the
 * response to its typed result. The asynchronous variants create their completion callback once
 * and reuse it. When a call ends, the callback wraps the framework's InvokeCompletedEventArgs into
 * the operation's own event arguments and raises the event only if a handler is subscribed.
 */
namespace Quaretix.InShop.Designer.Modules.webadmin {
    using System.ComponentModel;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    /// <summary>
    /// The operations of the shop's webadmin.asmx this program calls: Login (a session in the
    /// cookies of CookieContainer) and CATALOG_GetLicenceCodesForProduct, each also as an
    /// asynchronous call whose completion raises its event on the caller's thread.
    /// </summary>
    public partial class WebAdmin {

        public event LoginCompletedEventHandler LoginCompleted;

        /// <summary>
        /// The attribute fixes the SOAP action and the namespaces of the wrapped, literal message;
        /// they have to match what the service declares.
        /// </summary>
        [SoapDocumentMethodAttribute("http://tempuri.org/Login", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public LoginRequestResult Login(string userName, string password) {
            // Invoke blocks until the response arrives or throws on a SOAP fault or a transport
            // error.
            object[] results = this.Invoke("Login", new object[] {
                        userName,
                        password});
            return ((LoginRequestResult)(results[0]));
        }

        public void LoginAsync(string userName, string password) {
            // Passes a null user state, so a second call started while the first is still pending
            // is refused by the framework, which needs a distinct state per outstanding call.
            this.LoginAsync(userName, password, null);
        }

        public void LoginAsync(string userName, string password, object userState) {
            // The callback delegate is created on first use and kept, so repeated calls reuse it.
            if ((this.LoginOperationCompleted == null)) {
                this.LoginOperationCompleted = new System.Threading.SendOrPostCallback(this.OnLoginOperationCompleted);
            }
            this.InvokeAsync("Login", new object[] {
                        userName,
                        password}, this.LoginOperationCompleted, userState);
        }

        private void OnLoginOperationCompleted(object arg) {
            if ((this.LoginCompleted != null)) {
                // The event arguments are built only when a handler is subscribed; with none, the
                // result and any error are dropped.
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.LoginCompleted(this, new LoginCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <summary>
        /// Null dates and a null status are sent as nil elements (IsNullable) instead of being left
        /// out of the message.
        /// </summary>
        [SoapDocumentMethodAttribute("http://tempuri.org/CATALOG_GetLicenceCodesForProduct", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public LicenceCodesForProductRequestResult CATALOG_GetLicenceCodesForProduct(string productUID, string search, int pageIndex, int pageSize, [XmlElementAttribute(IsNullable=true)] System.Nullable<System.DateTime> addedAfter, [XmlElementAttribute(IsNullable=true)] System.Nullable<System.DateTime> addedBefore, [XmlElementAttribute(IsNullable=true)] System.Nullable<EnumLicenceCodeStatus> status) {
            object[] results = this.Invoke("CATALOG_GetLicenceCodesForProduct", new object[] {
                        productUID,
                        search,
                        pageIndex,
                        pageSize,
                        addedAfter,
                        addedBefore,
                        status});
            return ((LicenceCodesForProductRequestResult)(results[0]));
        }

        /// <summary>
        /// Unlike Login, this call has no overload without userState; queries running at the same
        /// time need distinct states.
        /// </summary>
        public void CATALOG_GetLicenceCodesForProductAsync(string productUID, string search, int pageIndex, int pageSize, System.Nullable<System.DateTime> addedAfter, System.Nullable<System.DateTime> addedBefore, System.Nullable<EnumLicenceCodeStatus> status, object userState) {
            if ((this.CATALOG_GetLicenceCodesForProductOperationCompleted == null)) {
                this.CATALOG_GetLicenceCodesForProductOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCATALOG_GetLicenceCodesForProductOperationCompleted);
            }
            this.InvokeAsync("CATALOG_GetLicenceCodesForProduct", new object[] {
                        productUID,
                        search,
                        pageIndex,
                        pageSize,
                        addedAfter,
                        addedBefore,
                        status}, this.CATALOG_GetLicenceCodesForProductOperationCompleted, userState);
        }

        private void OnCATALOG_GetLicenceCodesForProductOperationCompleted(object arg) {
            if ((this.CATALOG_GetLicenceCodesForProductCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.CATALOG_GetLicenceCodesForProductCompleted(this, new CATALOG_GetLicenceCodesForProductCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <summary>
        /// Makes cancellation public by forwarding to the base method; pending calls started with
        /// this userState end with Cancelled set.
        /// </summary>
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }

        /// <summary>
        /// True only for a URL whose host is localhost, in any letter case, on port 1024 or higher.
        /// Null or empty gives false, and a string that is not an absolute URI makes new Uri throw.
        /// </summary>
        private bool IsLocalFileSystemWebService(string url) {
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }
    }
}
