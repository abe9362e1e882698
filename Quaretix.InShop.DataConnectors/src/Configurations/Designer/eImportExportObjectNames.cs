namespace Quaretix.InShop.DataConnectors.Configurations.Designer
{
    /// <summary>
    /// The objects the universal XML connector imports and exports.
    /// </summary>
    public enum eImportExportObjectNames
    {
        ImportProduct,
        ImportCustomer,
        ImportOrder,
        ImportInvoice,
        ExportCustomer,
        ExportOrder,
        ExportInvoice
    }
}
