/*
 * Handler type for DashBoardServices' SimpleLoginCompleted event, given the proxy and the outcome.
 */
namespace Quaretix.InShop.Designer.Modules.DashBoard.dashboardservices
{
    public delegate void SimpleLoginCompletedEventHandler(object sender, SimpleLoginCompletedEventArgs e);
}
