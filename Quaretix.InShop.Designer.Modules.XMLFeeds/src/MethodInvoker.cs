using Quaretix.InShop.Designer.Modules.Actions;

namespace Quaretix.InShop.Designer.Modules.XMLFeedsModule
{
    /// <summary>
    /// The module's methods that the host and the other modules call by name (TestModule.InvokeMethod).
    /// The module handles none of the host's messages: its control loads the settings itself.
    /// </summary>
    public class MethodInvoker : ModuleMethodInvoker
    {
    }
}
