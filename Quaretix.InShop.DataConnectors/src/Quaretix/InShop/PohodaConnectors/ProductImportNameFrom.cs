namespace Quaretix.InShop.PohodaConnectors
{
    /// <summary>
    /// Which Pohoda field gives a product's name.
    /// </summary>
    public enum ProductImportNameFrom
    {
        Name,
        ShortName,
        Text
    }
}
