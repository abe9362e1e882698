/*
 * Wraps the raw results array of a finished Login call, and Result casts its first entry to
 * LoginRequestResult.
 */
namespace Quaretix.InShop.Designer.Modules.webadmin {

    /// <summary>
    /// The end of an asynchronous Login: its result, or the error.
    /// </summary>
    public partial class LoginCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {

        private object[] results;

        internal LoginCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public LoginRequestResult Result {
            get {
                // Throws the stored error, or an exception if the call was cancelled, so results
                // is read only after a successful call.
                this.RaiseExceptionIfNecessary();
                return ((LoginRequestResult)(this.results[0]));
            }
        }
    }
}
