namespace Quaretix.InShop.Designer.Modules.DashBoard.dashboardservices
{
    /// <summary>
    /// The end of an asynchronous GetOrderDashBoardState call: its result, or its error.
    /// </summary>
    public partial class GetOrderDashBoardStateCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetOrderDashBoardStateCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        /// <summary>
        /// The call's result; throws the call's error when it failed.
        /// </summary>
        public OrdersStateResponse Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return ((OrdersStateResponse)(this.results[0]));
            }
        }
    }
}
