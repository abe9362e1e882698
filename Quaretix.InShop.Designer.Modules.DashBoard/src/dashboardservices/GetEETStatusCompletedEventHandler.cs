/*
 * Handler type for DashBoardServices' GetEETStatusCompleted event, given the proxy and the
 * outcome.
 */
namespace Quaretix.InShop.Designer.Modules.DashBoard.dashboardservices
{
    public delegate void GetEETStatusCompletedEventHandler(object sender, GetEETStatusCompletedEventArgs e);
}
