using Quaretix.InShop.Designer.Modules.Actions;

namespace Quaretix.InShop.Designer.Modules.MoneyConnectorModule
{
    /// <summary>
    /// The messages the module handles (MoneyConnectorModule.InvokeMethod): none beyond the host's
    /// own calls; showing the module loads its settings.
    /// </summary>
    public class MethodInvoker : ModuleMethodInvoker
    {
    }
}
