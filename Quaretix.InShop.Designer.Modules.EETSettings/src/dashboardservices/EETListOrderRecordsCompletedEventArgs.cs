namespace Quaretix.InShop.Designer.Modules.EETSettings.dashboardservices
{
    /// <summary>
    /// The end of an asynchronous EETListOrderRecords call: its result, or its error.
    /// </summary>
    public partial class EETListOrderRecordsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        private object[] results;

        internal EETListOrderRecordsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        /// <summary>
        /// The call's result; throws the call's error when it failed.
        /// </summary>
        public EETListRecordsResult Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return ((EETListRecordsResult)(this.results[0]));
            }
        }
    }
}
