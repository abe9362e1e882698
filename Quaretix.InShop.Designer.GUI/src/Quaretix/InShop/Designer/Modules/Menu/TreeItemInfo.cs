using System;
using System.Drawing;

namespace Quaretix.InShop.Designer.Modules.Menu
{
    /// <summary>
    /// One item of the host's tree: the module it belongs to, its id and its parent's id (an item
    /// of any module, -1 for the root), its order among its siblings, its title, tooltip, search
    /// keywords and image. The host hands it back to the module when the item is clicked; the
    /// module sets ModuleHidden when the click is not to show the module's instance.
    /// </summary>
    public class TreeItemInfo
    {
        public TreeItemInfo(Guid moduleID, int itemID, int parentItemID, int order, string title, string toolTip, Image image)
            : this(moduleID, itemID, parentItemID, order, title, toolTip, null, image, null, null, null)
        {
        }

        public TreeItemInfo(Guid moduleID, int itemID, int parentItemID, int order, string title, string toolTip, string[] keywords)
            : this(moduleID, itemID, parentItemID, order, title, toolTip, keywords, null, null, null, null)
        {
        }

        public TreeItemInfo(Guid moduleID, int itemID, int parentItemID, int order, string title, string toolTip, string[] keywords,
            Image image, string newInVersion, string updatedInVersion, string updateRemark)
        {
            ModuleID = moduleID;
            ItemID = itemID;
            ParentItemID = parentItemID;
            Order = order;
            Title = title;
            ToolTip = toolTip;
            Keywords = keywords;
            Image = image;
            NewInVersion = newInVersion;
            UpdatedInVersion = updatedInVersion;
            UpdateRemark = updateRemark;
        }

        public Guid ModuleID { get; private set; }
        public int ItemID { get; private set; }
        public int ParentItemID { get; private set; }
        public int Order { get; private set; }
        public string Title { get; private set; }
        public string ToolTip { get; private set; }
        public string[] Keywords { get; private set; }
        public Image Image { get; private set; }
        public string NewInVersion { get; private set; }
        public string UpdatedInVersion { get; private set; }
        public string UpdateRemark { get; private set; }

        /// <summary>
        /// Set by the module while handling the click: the host then does not show its instance.
        /// </summary>
        public bool ModuleHidden { get; set; }
    }
}
