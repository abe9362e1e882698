namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// The kinds of product the detail panel names by Product.Type.
    /// </summary>
    public enum ProductType : byte
    {
        Good = 0,
        Service = 1,
        Alternative = 2,
        Combination = 3
    }
}
