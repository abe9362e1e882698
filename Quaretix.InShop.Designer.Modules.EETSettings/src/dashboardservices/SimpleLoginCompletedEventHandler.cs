/*
 * Signature of the callback that receives SimpleLogin completion results.
 */
namespace Quaretix.InShop.Designer.Modules.EETSettings.dashboardservices
{
    public delegate void SimpleLoginCompletedEventHandler(object sender, SimpleLoginCompletedEventArgs e);
}
