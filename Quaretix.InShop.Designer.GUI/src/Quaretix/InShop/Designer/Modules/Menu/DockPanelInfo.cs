namespace Quaretix.InShop.Designer.Modules.Menu
{
    /// <summary>
    /// A docked panel of a module, handed to the module with the host's panel notifications
    /// (OnDockPanelShow ...). The host has no dock panels, so none is ever made.
    /// </summary>
    public class DockPanelInfo
    {
    }
}
