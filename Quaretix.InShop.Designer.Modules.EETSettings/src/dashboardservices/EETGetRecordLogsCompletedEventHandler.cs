/*
 * Signature of the callback that receives EETGetRecordLogs completion results.
 */
namespace Quaretix.InShop.Designer.Modules.EETSettings.dashboardservices
{
    public delegate void EETGetRecordLogsCompletedEventHandler(object sender, EETGetRecordLogsCompletedEventArgs e);
}
