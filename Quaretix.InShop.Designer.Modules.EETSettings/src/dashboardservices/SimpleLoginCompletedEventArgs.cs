namespace Quaretix.InShop.Designer.Modules.EETSettings.dashboardservices
{
    /// <summary>
    /// The end of an asynchronous SimpleLogin call: its result, or its error.
    /// </summary>
    public partial class SimpleLoginCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        private object[] results;

        internal SimpleLoginCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        /// <summary>
        /// The call's result; throws the call's error when it failed.
        /// </summary>
        public ResultResponse Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return ((ResultResponse)(this.results[0]));
            }
        }
    }
}
