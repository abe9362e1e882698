using Quaretix.InShop.Designer.Modules.Actions;

namespace Quaretix.InShop.Designer.Modules.MoneyS5ConnectorModule
{
    /// <summary>
    /// The messages the module handles (MoneyS5ConnectorModule.InvokeMethod): none beyond the host's
    /// own calls; showing the module loads its settings.
    /// </summary>
    public class MethodInvoker : ModuleMethodInvoker
    {
    }
}
