using System.Collections.Generic;

namespace Quaretix.InShop.Modules
{
    /// <summary>
    /// A module's processor of template tags: the tags it handles.
    /// </summary>
    public interface IInShopModuleTagProcessor
    {
        List<InShopModuleTagInfo> GetSupportedTags();
    }
}
