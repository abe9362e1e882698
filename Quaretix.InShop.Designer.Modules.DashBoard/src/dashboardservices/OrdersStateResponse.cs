using System;

namespace Quaretix.InShop.Designer.Modules.DashBoard.dashboardservices
{
    /// <summary>
    /// The shop's orders for the dashboard (GetOrderDashBoardState): the last download of orders,
    /// the last order, and the orders by period and state.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://tempuri.org/")]
    public partial class OrdersStateResponse : ResultResponse
    {
        public DateTime LastOrdersDownload { get; set; }

        public DateTime LastOrderCreatedOn { get; set; }

        public OrdersSummary NewOrders { get; set; }

        public OrdersSummary NewCancelRequestOrders { get; set; }

        public OrdersSummary ToDayOrders { get; set; }

        public OrdersSummary YesterdayOrders { get; set; }

        public OrdersSummary Last7DaysOrders { get; set; }

        public OrdersSummary ToDayUnexecutedOrders { get; set; }

        public OrdersSummary YesterdayUnexecutedOrders { get; set; }

        public OrdersSummary Last3MonthsUnexecutedOrders { get; set; }
    }
}
