using System.Collections.Generic;

namespace Quaretix.InShop.Designer.Modules.Menu
{
    /// <summary>
    /// The menu items the modules add in CreateMenuItems or later through ModuleManager.AddMenuItem.
    /// </summary>
    public class MenuItems
    {
        public MenuItems()
        {
            Items = new List<MenuItemInfo>();
        }

        public List<MenuItemInfo> Items { get; private set; }
    }
}
