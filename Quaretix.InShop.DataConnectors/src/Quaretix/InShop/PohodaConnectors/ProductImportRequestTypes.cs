namespace Quaretix.InShop.PohodaConnectors
{
    /// <summary>
    /// Which products of Pohoda's stock the import takes.
    /// </summary>
    public enum ProductImportRequestTypes
    {
        ByInternetFlag,
        ByStockName,
        ByUserFilter
    }
}
