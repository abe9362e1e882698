namespace Quaretix.InShop.Modules
{
    /// <summary>
    /// A module's class that renders its tags in the shop's pages (registered by the installer in
    /// SMA_InShopModuleTagProcessor, called through the shop manager's ProcessTag).
    /// </summary>
    public interface IInShopModuleTagProcessor
    {
        object ProcessTag(string tagName, InShopModuleParametersTable parameters);
    }
}
