using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Languages;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Designer.Modules.Menu;

namespace Quaretix.InShop.Designer
{
    /// <summary>
    /// The main window that hosts the modules: the tree of their items on the left, the content
    /// area filling the rest and the bottom panel (for the status bar module). A selected tree item
    /// creates its module's instance, hands the module the item ("ContentTreeNodeSelected") and
    /// shows the module's ClientInstance in the content area. The modules reach the window as
    /// "ContentPanel" (ShowTreeItem, ShowFirstTreeItem). The modules are told the session's user,
    /// shop and database (the status bar shows them).
    /// </summary>
    public class MainForm : Form
    {
        private readonly List<IDesignerModule> _modules;
        private readonly Panel _content = new Panel { Dock = DockStyle.Fill };
        private readonly Panel _bottom = new Panel { Dock = DockStyle.Bottom, Height = 24 };

        public MainForm(LanguageManager languageManager, DesignerInfrastructure infrastructure, List<IDesignerModule> modules)
        {
            Infrastructure = infrastructure;
            _modules = modules;
            Text = languageManager.GetString("ES", "Shared.QuaretixInShopManager");
            ClientSize = new Size(1000, 700);
            ModuleTree = new TreeView { Dock = DockStyle.Left, Width = 250, HideSelection = false };
            // the last added docks first: the bottom panel spans the width, the tree the height above it
            Controls.Add(_content);
            Controls.Add(ModuleTree);
            Controls.Add(_bottom);
            infrastructure.InterModuleMethodInvoker.ContentPanel = this;

            TreeItems treeItems = new TreeItems();
            foreach (IDesignerModule module in modules)
            {
                module.CreateMenuItems(infrastructure.ModuleManager.MenuItems);
                module.CreateTreeItems(treeItems);
                module.CreateToolBars(new ToolBars());
                if (module.LayoutType == DesignerModuleLayoutType.BottomPanel && module.CreatingInstance())
                    module.Show(_bottom);
            }
            // the session's user, shop and database, for the module that shows them (the status bar)
            InterModuleMethodInvoker invoker = infrastructure.InterModuleMethodInvoker;
            invoker.InvokeModuleMethod(InterModuleMethodInvoker.ModuleBroadcast, "UpdateStatusLabelUserName", BusinessCore.UserSession.UserAccount.Username);
            invoker.InvokeModuleMethod(InterModuleMethodInvoker.ModuleBroadcast, "UpdateStatusLabelShopName", infrastructure.WarehouseInfo.ShopName);
            invoker.InvokeModuleMethod(InterModuleMethodInvoker.ModuleBroadcast, "UpdateStatusLabelWarehouse", infrastructure.WarehouseInfo.DBName);
            ShowTree(treeItems.Items);
            ModuleTree.AfterSelect += (sender, e) => ShowModule((TreeItemInfo)e.Node.Tag);
            FormClosed += (sender, e) => _modules.ForEach(module => { if (module.ClientInstance != null) module.DisposingInstance(); });
        }

        public BusinessCore BusinessCore { get { return Infrastructure.BusinessCore; } }

        public DesignerInfrastructure Infrastructure { get; private set; }

        /// <summary>
        /// The modules' tree items; each node's Tag is its TreeItemInfo.
        /// </summary>
        public TreeView ModuleTree { get; private set; }

        /// <summary>
        /// Selects the module's tree item (and so shows the module).
        /// </summary>
        public void ShowTreeItem(Guid moduleID, int itemID)
        {
            ModuleTree.SelectedNode = FindNode(ModuleTree.Nodes, info => info.ModuleID == moduleID && info.ItemID == itemID);
        }

        /// <summary>
        /// Selects the module's tree item, then hands the module the action ("DoAction").
        /// </summary>
        public void ShowTreeItem(Guid moduleID, int itemID, string action)
        {
            ShowTreeItem(moduleID, itemID);
            Infrastructure.InterModuleMethodInvoker.InvokeModuleMethod(moduleID, "DoAction", action);
        }

        /// <summary>
        /// Selects the module's first tree item (in the tree's order).
        /// </summary>
        public void ShowFirstTreeItem(Guid moduleID)
        {
            ModuleTree.SelectedNode = FindNode(ModuleTree.Nodes, info => info.ModuleID == moduleID);
        }

        public void ShowFirstTreeItem(Guid moduleID, string action)
        {
            ShowFirstTreeItem(moduleID);
            Infrastructure.InterModuleMethodInvoker.InvokeModuleMethod(moduleID, "DoAction", action);
        }

        /// <summary>
        /// The items under their parents (an item whose parent is no item stands at the top), in
        /// their order.
        /// </summary>
        private void ShowTree(List<TreeItemInfo> items)
        {
            Dictionary<int, TreeNode> nodes = new Dictionary<int, TreeNode>();
            items.Sort((a, b) => a.Order.CompareTo(b.Order));
            foreach (TreeItemInfo item in items)
                nodes[item.ItemID] = new TreeNode(item.Title) { Tag = item, ToolTipText = item.ToolTip };
            foreach (TreeItemInfo item in items)
            {
                TreeNode parent;
                (nodes.TryGetValue(item.ParentItemID, out parent) ? parent.Nodes : ModuleTree.Nodes).Add(nodes[item.ItemID]);
            }
        }

        private void ShowModule(TreeItemInfo item)
        {
            IDesignerModule module = _modules.Find(m => m.ModuleUniqueID == item.ModuleID);
            if (module == null || (module.ClientInstance == null && !module.CreatingInstance())) return;
            item.ModuleHidden = false;
            module.InvokeMethod("ContentTreeNodeSelected", item);
            if (item.ModuleHidden || !module.Show(_content) || module.ClientInstance == null) return;
            Control client = module.ClientInstance;
            if (client.Parent != _content) _content.Controls.Add(client);
            foreach (Control control in _content.Controls)
                control.Visible = control == client;
        }

        private static TreeNode FindNode(TreeNodeCollection nodes, Predicate<TreeItemInfo> match)
        {
            foreach (TreeNode node in nodes)
            {
                TreeNode found = match((TreeItemInfo)node.Tag) ? node : FindNode(node.Nodes, match);
                if (found != null) return found;
            }
            return null;
        }
    }
}
