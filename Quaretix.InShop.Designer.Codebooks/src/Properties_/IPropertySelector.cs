namespace Quaretix.InShop.Designer.Codebooks.Properties_
{
    /// <summary>
    /// A selector of product properties that the codebook tree module hands out
    /// (CodebookContainer's "GetPropertySelect"). Nothing in the tree calls it or its members.
    /// </summary>
    public interface IPropertySelector
    {
    }
}
