namespace Quaretix.InShop.Designer.Codebooks.Properties_
{
    /// <summary>
    /// The property selector the codebook tree module creates (CodebookContainer's "GetPropertySelect").
    /// </summary>
    public class PropertySelector : IPropertySelector
    {
    }
}
