using System;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules.Gifts.Properties;
using Quaretix.InShop.Designer.Modules.Menu;

namespace Quaretix.InShop.Designer.Modules.Gifts
{
    /// <summary>
    /// The gift module: its tree item opens the page of the order gifts (ModuleControl); the control
    /// is created once and kept in InstanceInfo until DisposingInstance.
    /// </summary>
    public class OrderGiftsModule : IDesignerModule
    {
        /// <summary>
        /// The module's item in the Designer's tree, beside the other marketing pages.
        /// </summary>
        public const int TreeItemID = 1119;
        public const int ParentTreeItemID = 100001;

        public Guid ModuleUniqueID
        {
            get { return new Guid("{A5D828C1-3491-4264-8F35-7E030426D8A5}"); }
        }

        public string ModuleName
        {
            get { return GetType().Name; }
        }

        public DesignerModuleInstanceType InstanceType
        {
            get { return DesignerModuleInstanceType.StaticInstance; }
        }

        public DesignerModuleLayoutType LayoutType
        {
            get { return DesignerModuleLayoutType.Common; }
        }

        public UserControl ClientInstance
        {
            get { return InstanceInfo.Instance; }
        }

        public bool CanDispose
        {
            get { return true; }
        }

        /// <summary>
        /// Also hands the infrastructure on to the layout forms (016), whose tag and text controls
        /// the page hosts.
        /// </summary>
        public void InitInfrastructure(DesignerInfrastructure infrastructure, IDesignerModule moduleInstance, InterModuleMethodInvoker invoker)
        {
            InstanceInfo.Infrastructure = infrastructure;
            InstanceInfo.Invoker = invoker;
            InstanceInfo.ModuleInstance = moduleInstance;
            LayoutModule.TagProperties.InstanceInfo.Infrastructure = infrastructure;
        }

        public void CreateMenuItems(MenuItems menuItems)
        {
        }

        public void CreateTreeItems(TreeItems treeItems)
        {
            treeItems.Items.Add(new TreeItemInfo(ModuleUniqueID, TreeItemID, ParentTreeItemID, 30,
                getText("AgendTreeItem.Gifts.Name"), getText("AgendTreeItem.Gifts.ToolTip"), Resources.gift));
        }

        public void CreateToolBars(ToolBars toolBars)
        {
        }

        public bool CreatingInstance()
        {
            if (InstanceInfo.Instance == null)
                InstanceInfo.Instance = new ModuleControl();
            return true;
        }

        public bool Show(ScrollableControl clientArea)
        {
            InstanceInfo.Instance.Dock = DockStyle.Fill;
            return true;
        }

        public bool DisposingInstance()
        {
            if (InstanceInfo.Instance != null)
                InstanceInfo.Instance.Dispose();
            InstanceInfo.Instance = null;
            return true;
        }

        public object InvokeMethod(string methodName, params object[] parameters)
        {
            return new MethodInvoker().InvokeMethod(methodName, parameters);
        }

        /// <summary>
        /// The module's text of the key (the language manager's key texts).
        /// </summary>
        private string getText(string key)
        {
            return InstanceInfo.Infrastructure.LanguageManager.GetString(GetType().Name + "." + key);
        }
    }
}
