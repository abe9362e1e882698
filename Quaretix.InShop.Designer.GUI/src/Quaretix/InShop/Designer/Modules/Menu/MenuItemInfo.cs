using System;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.Modules.Menu
{
    /// <summary>
    /// One menu item of a module: its id, the id of the menu it goes into, its order there and the
    /// ToolStripItem itself.
    /// </summary>
    public class MenuItemInfo
    {
        public MenuItemInfo(Guid moduleID, long itemID, long parentItemID, int order, ToolStripItem item)
            : this(moduleID, itemID, parentItemID, order, item, MenuItemVisibility.Main)
        {
        }

        public MenuItemInfo(Guid moduleID, long itemID, long parentItemID, int order, ToolStripItem item, MenuItemVisibility visibility)
        {
            ModuleID = moduleID;
            ItemID = itemID;
            ParentItemID = parentItemID;
            Order = order;
            Item = item;
            Visibility = visibility;
        }

        public Guid ModuleID { get; private set; }
        public long ItemID { get; private set; }
        public long ParentItemID { get; private set; }
        public int Order { get; private set; }
        public ToolStripItem Item { get; private set; }
        public MenuItemVisibility Visibility { get; set; }
    }
}
