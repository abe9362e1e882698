namespace Quaretix.InShop.Designer.Modules.EETSettings.dashboardservices
{
    /// <summary>
    /// The end of an asynchronous EETGetRecordLogs call: its result, or its error.
    /// </summary>
    public partial class EETGetRecordLogsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        private object[] results;

        internal EETGetRecordLogsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        /// <summary>
        /// The call's result; throws the call's error when it failed.
        /// </summary>
        public EETRecordLogsResult Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return ((EETRecordLogsResult)(this.results[0]));
            }
        }
    }
}
