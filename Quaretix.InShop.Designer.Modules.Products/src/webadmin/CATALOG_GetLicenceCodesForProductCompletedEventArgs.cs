/*
 * Hands the outcome of WebAdmin's asynchronous licence-code query to the completion handlers,
 * keeping the raw response array until Result is read.
 */
namespace Quaretix.InShop.Designer.Modules.webadmin {

    /// <summary>
    /// The end of an asynchronous CATALOG_GetLicenceCodesForProduct: its result, or the error.
    /// </summary>
    public partial class CATALOG_GetLicenceCodesForProductCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {

        private object[] results;

        internal CATALOG_GetLicenceCodesForProductCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public LicenceCodesForProductRequestResult Result {
            get {
                // Throws the call's error, or an exception if the call was cancelled, before any
                // result is read; otherwise the result is the first element of the response array.
                this.RaiseExceptionIfNecessary();
                return ((LicenceCodesForProductRequestResult)(this.results[0]));
            }
        }
    }
}
