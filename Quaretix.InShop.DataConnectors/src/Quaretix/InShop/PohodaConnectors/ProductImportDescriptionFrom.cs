namespace Quaretix.InShop.PohodaConnectors
{
    /// <summary>
    /// Which Pohoda field gives a product's description.
    /// </summary>
    public enum ProductImportDescriptionFrom
    {
        Description,
        EnhancedDescription,
        Note
    }
}
