using System.Collections.Generic;

namespace Quaretix.InShop.Modules
{
    /// <summary>
    /// A module's processor of template tags: the tags it handles (registered by the installer in
    /// SMA_InShopModuleTagProcessor), and rendering one of them (called through the shop manager's
    /// ProcessTag).
    /// </summary>
    public interface IInShopModuleTagProcessor
    {
        List<InShopModuleTagInfo> GetSupportedTags();
        object ProcessTag(string tagName, InShopModuleParametersTable parameters);
    }
}
