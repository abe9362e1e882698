/*
 * Signature of handlers for WebAdmin's CATALOG_GetLicenceCodesForProductCompleted event, which
 * receive the query outcome.
 */
namespace Quaretix.InShop.Designer.Modules.webadmin {

    public delegate void CATALOG_GetLicenceCodesForProductCompletedEventHandler(object sender, CATALOG_GetLicenceCodesForProductCompletedEventArgs e);
}
