namespace Quaretix.InShop.ShopManager
{
    /// <summary>
    /// The shop's front-end manager as the web application holds it (ShopManager).
    /// </summary>
    public interface IBaseShopManager
    {
    }
}
