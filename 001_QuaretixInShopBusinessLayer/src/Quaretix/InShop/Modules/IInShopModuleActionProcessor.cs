using System.Collections.Generic;

namespace Quaretix.InShop.Modules
{
    /// <summary>
    /// A module's processor of page actions: the actions and the page identifiers it handles.
    /// </summary>
    public interface IInShopModuleActionProcessor
    {
        List<InShopModuleActionInfo> GetSupportedActions();
        List<InshopModulePageIdentifierInfo> GetSupportedPageIdentifiers();
    }
}
