using System.Collections.Generic;

namespace Quaretix.InShop.Modules
{
    /// <summary>
    /// A module's processor of page actions: the actions and the page identifiers it handles
    /// (registered by the installer in SMA_InShopModuleActionProcessor), and running one of them
    /// (called through the shop manager's ProcessAction).
    /// </summary>
    public interface IInShopModuleActionProcessor
    {
        List<InShopModuleActionInfo> GetSupportedActions();
        List<InshopModulePageIdentifierInfo> GetSupportedPageIdentifiers();
        InShopModuleActionProcessorResult ProcessAction(string actionName, InShopModuleParametersTable parameters);
    }
}
