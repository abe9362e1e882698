/*
 * Signature of the callback that receives EETListOrderRecords completion results.
 */
namespace Quaretix.InShop.Designer.Modules.EETSettings.dashboardservices
{
    public delegate void EETListOrderRecordsCompletedEventHandler(object sender, EETListOrderRecordsCompletedEventArgs e);
}
