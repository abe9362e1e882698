namespace Quaretix.InShop.Designer.Modules.Menu
{
    /// <summary>
    /// When a module's menu item is shown: only while the module is shown (Main) or always.
    /// </summary>
    public enum MenuItemVisibility
    {
        Main,
        Always
    }
}
