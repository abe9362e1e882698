/*
 * Plugs the dashboard into the Designer as a single-instance module that fills the client area and
 * adds one tree item. Its state lives in InstanceInfo. InitInfrastructure stores the
 * infrastructure, the invoker and the module there, and CreatingInstance creates the ModuleControl
 * once. Show docks the control, and DisposingInstance disposes it and clears it so that a later
 * CreatingInstance builds a new one. The read-only properties at the end pass InstanceInfo's
 * values on, so every tile sees the same data.
 */
using System;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules.Menu;

namespace Quaretix.InShop.Designer.Modules.DashBoard
{
    /// <summary>
    /// The dashboard module: one tree item that shows the dashboard (ModuleControl) with its tiles.
    /// Its tiles reach the module's instance data (InstanceInfo) through this object
    /// (BasicWidgetControl.InstanceInfo).
    /// </summary>
    public class DashBoardModule : IDesignerModule
    {
        /// <summary>
        /// The item's id within this module; CreateTreeItems registers it under ModuleUniqueID.
        /// </summary>
        public const int TreeItemID = 100;

        #region IDesignerModule Members

        public Guid ModuleUniqueID
        {
            // A new Guid is built from the same constant on every read, so all reads compare
            // equal.
            get { return new Guid("{5A0C7B2E-3D41-4F6A-9C8E-0D2B6E7F1A35}"); }
        }

        public string ModuleName
        {
            get { return "DashBoard"; }
        }

        public DesignerModuleInstanceType InstanceType
        {
            get { return DesignerModuleInstanceType.SingleInstanceModule; }
        }

        public DesignerModuleLayoutType LayoutType
        {
            get { return DesignerModuleLayoutType.OnlyClientArea; }
        }

        public UserControl ClientInstance
        {
            // Null until CreatingInstance has run, and null again after DisposingInstance.
            get { return InstanceInfo.Instance; }
        }

        public bool CanDispose
        {
            get { return true; }
        }

        /// <summary>
        /// Must run before CreateTreeItems, which reaches the language manager through
        /// InstanceInfo.Infrastructure. An object of another type than DashBoardModule makes the
        /// cast throw.
        /// </summary>
        public void InitInfrastructure(DesignerInfrastructure infrastructure, IDesignerModule moduleInstance, InterModuleMethodInvoker invoker)
        {
            InstanceInfo.Infrastructure = infrastructure;
            InstanceInfo.Invoker = invoker;
            InstanceInfo.ModuleInstance = (DashBoardModule)moduleInstance;
        }

        public void CreateMenuItems(MenuItems menuItems)
        {
        }

        public void CreateTreeItems(TreeItems treeItems)
        {
            string title = InstanceInfo.Infrastructure.LanguageManager.GetString(ModuleName + ".TreeItem.Title");
            // without the text (the language's tables lack it) the item shows the module's name
            if (string.IsNullOrEmpty(title)) title = ModuleName;
            treeItems.Items.Add(new TreeItemInfo(ModuleUniqueID, TreeItemID, -1, 0, title, string.Empty, Properties.Resources.cart_on_globe_48x48));
        }

        public void CreateToolBars(ToolBars toolBars)
        {
        }

        public bool CreatingInstance()
        {
            // A second call keeps the existing control.
            if (InstanceInfo.Instance == null)
                InstanceInfo.Instance = new ModuleControl();
            return true;
        }

        public bool Show(ScrollableControl clientArea)
        {
            // Only sets the docking; clientArea is not used by this method.
            InstanceInfo.Instance.Dock = DockStyle.Fill;
            return true;
        }

        public bool DisposingInstance()
        {
            // Clearing the slot after disposing lets CreatingInstance build a fresh control later.
            if (InstanceInfo.Instance != null)
                InstanceInfo.Instance.Dispose();
            InstanceInfo.Instance = null;
            return true;
        }

        public object InvokeMethod(string methodName, params object[] parameters)
        {
            // Each call uses a new MethodInvoker; nothing is kept between calls.
            return new MethodInvoker().InvokeMethod(methodName, parameters);
        }

        #endregion

        #region The instance data, for the tiles

        public DesignerInfrastructure Infrastructure
        {
            get { return InstanceInfo.Infrastructure; }
        }

        public InterModuleMethodInvoker Invoker
        {
            get { return InstanceInfo.Invoker; }
        }

        public bool Suspended
        {
            get { return InstanceInfo.Suspended; }
        }

        public Guid OrdersModuleGuid
        {
            get { return InstanceInfo.OrdersModuleGuid; }
        }

        public int OrdersTreeItemID
        {
            get { return InstanceInfo.OrdersTreeItemID; }
        }

        public Guid SchedulerModuleGuid
        {
            get { return InstanceInfo.SchedulerModuleGuid; }
        }

        public int SchedulerTreeItemID
        {
            get { return InstanceInfo.SchedulerTreeItemID; }
        }

        public Guid EETSettingsModuleGuid
        {
            get { return InstanceInfo.EETSettingsModuleGuid; }
        }

        #endregion
    }
}
