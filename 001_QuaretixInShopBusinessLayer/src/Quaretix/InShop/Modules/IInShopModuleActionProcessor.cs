namespace Quaretix.InShop.Modules
{
    /// <summary>
    /// A module's class that runs its actions (registered by the installer in
    /// SMA_InShopModuleActionProcessor, called through the shop manager's ProcessAction).
    /// </summary>
    public interface IInShopModuleActionProcessor
    {
        InShopModuleActionProcessorResult ProcessAction(string actionName, InShopModuleParametersTable parameters);
    }
}
