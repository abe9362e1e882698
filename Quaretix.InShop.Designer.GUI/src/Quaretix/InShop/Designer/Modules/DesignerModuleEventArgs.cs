using System;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// Arguments of a module's notification to the host.
    /// </summary>
    public class DesignerModuleEventArgs : EventArgs
    {
    }
}
