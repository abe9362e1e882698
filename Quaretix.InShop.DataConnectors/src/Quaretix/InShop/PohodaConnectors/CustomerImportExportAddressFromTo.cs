namespace Quaretix.InShop.PohodaConnectors
{
    /// <summary>
    /// Which address of a Pohoda customer the shop's customer address is.
    /// </summary>
    public enum CustomerImportExportAddressFromTo
    {
        ContactAddress,
        InvoiceAddress
    }
}
