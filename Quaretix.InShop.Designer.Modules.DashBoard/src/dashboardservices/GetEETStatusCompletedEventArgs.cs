namespace Quaretix.InShop.Designer.Modules.DashBoard.dashboardservices
{
    /// <summary>
    /// The end of an asynchronous GetEETStatus call: its result, or its error.
    /// </summary>
    public partial class GetEETStatusCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetEETStatusCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        /// <summary>
        /// The call's result; throws the call's error when it failed.
        /// </summary>
        public EETStatusResult Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return ((EETStatusResult)(this.results[0]));
            }
        }
    }
}
