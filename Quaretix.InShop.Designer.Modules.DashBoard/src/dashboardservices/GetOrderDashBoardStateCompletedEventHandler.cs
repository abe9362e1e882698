/*
 * Handler type for DashBoardServices' GetOrderDashBoardStateCompleted event, given the proxy and
 * the outcome.
 */
namespace Quaretix.InShop.Designer.Modules.DashBoard.dashboardservices
{
    public delegate void GetOrderDashBoardStateCompletedEventHandler(object sender, GetOrderDashBoardStateCompletedEventArgs e);
}
