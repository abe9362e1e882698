/*
 * Plugs the settings pages into the Designer. The host calls InitInfrastructure first, which
 * stores the infrastructure, invoker and module instance in the shared InstanceInfo.
 * CreateTreeItems then adds five tree items whose titles and tooltips come from the language
 * manager. CreatingInstance makes one ModuleControl and keeps it in InstanceInfo.Instance, where
 * ClientInstance returns it and Show docks it to fill. DisposingInstance disposes it and clears
 * the slot, so the next CreatingInstance builds a fresh control. Calls from other modules go to a
 * new MethodInvoker each time.
 */
using System;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules.Menu;
using Quaretix.InShop.Designer.Modules.Settings.SettingsControls;

namespace Quaretix.InShop.Designer.Modules.Settings
{
    /// <summary>
    /// The settings module: one tree item per settings tab (under the settings category 2000); a
    /// click shows the tab in the module's control (ModuleControl.ShowSettingsTab).
    /// </summary>
    public class SettingsModule : IRestrictedDesignerModule
    {
        public string[] FunctionClasses { get; set; } = new string[] { "MANAGER.SETTING", "MANAGER.SETTING.CHANGE" };

        public Guid ModuleUniqueID
        {
            // A new Guid object is built on every read, but its value is always the same;
            // addTreeItem stamps it on every tree item this module adds.
            get { return new Guid("{5B0C2E6A-3F4D-4C1B-9A57-0D19A7C3E019}"); }
        }

        public string ModuleName
        {
            // The runtime class name, which also prefixes every key getText looks up, e.g.
            // SettingsModule.TreeItem.PayRules.Title.
            get { return GetType().Name; }
        }

        public DesignerModuleInstanceType InstanceType
        {
            get { return DesignerModuleInstanceType.SAMEASDESIGNER; }
        }

        public DesignerModuleLayoutType LayoutType
        {
            get { return DesignerModuleLayoutType.DOCKED; }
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

        public void InitInfrastructure(DesignerInfrastructure infrastructure, IDesignerModule moduleInstance, InterModuleMethodInvoker invoker)
        {
            // Must run before CreateTreeItems, because getText reads InstanceInfo.Infrastructure.
            InstanceInfo.Infrastructure = infrastructure;
            InstanceInfo.Invoker = invoker;
            InstanceInfo.ModuleInstance = moduleInstance;
        }

        public void CreateMenuItems(MenuItems menuItems)
        {
        }

        public void CreateTreeItems(TreeItems treeItems)
        {
            // The order values rise by 10 in the listed sequence. Each key builds two text keys,
            // e.g. "PayRules" gives TreeItem.PayRules.Title and TreeItem.PayRules.ToolTip.
            addTreeItem(treeItems, (int)ESettingsTab.GlobalSetSectionSettings, 10, "OrderSettings");
            addTreeItem(treeItems, (int)ESettingsTab.GlobalSetSectionSettings_PayRules, 20, "PayRules");
            addTreeItem(treeItems, (int)ESettingsTab.GlobalSetSectionSettings_Reservations, 30, "Reservations");
            addTreeItem(treeItems, (int)ESettingsTab.SeoSettings, 40, "SeoSettings");
            // This item's tab ID is passed as a plain number rather than as an ESettingsTab
            // member.
            addTreeItem(treeItems, 900200, 50, "GDPR");
        }

        private void addTreeItem(TreeItems treeItems, int tabID, int order, string key)
        {
            // The null is cast to Image, so the compiler picks the TreeItemInfo overload whose
            // last parameter is an Image.
            treeItems.Items.Add(new TreeItemInfo(ModuleUniqueID, tabID, 2000, order,
                getText("TreeItem." + key + ".Title"), getText("TreeItem." + key + ".ToolTip"), (System.Drawing.Image)null));
        }

        public void CreateToolBars(ToolBars toolBars)
        {
        }

        public bool CreatingInstance()
        {
            // An existing control is reused, so repeated calls share one instance until
            // DisposingInstance clears it.
            if (InstanceInfo.Instance == null)
                InstanceInfo.Instance = new ModuleControl();
            return true;
        }

        public bool Show(ScrollableControl clientArea)
        {
            // Only sets docking, so the control fills whichever container the host puts it in.
            InstanceInfo.Instance.Dock = DockStyle.Fill;
            return true;
        }

        public bool DisposingInstance()
        {
            // The null check lets this run when no instance was ever created; the slot is cleared
            // in either case.
            if (InstanceInfo.Instance != null)
                InstanceInfo.Instance.Dispose();
            InstanceInfo.Instance = null;
            return true;
        }

        public object InvokeMethod(string methodName, params object[] parameters)
        {
            // A new MethodInvoker is made for every call, so no invoker state carries over from
            // one call to the next.
            return new MethodInvoker().InvokeMethod(methodName, parameters);
        }

        private string getText(string key)
        {
            // Every key gets the ModuleName prefix, e.g. SettingsModule.TreeItem.GDPR.Title; this
            // relies on InitInfrastructure having stored the infrastructure.
            return InstanceInfo.Infrastructure.LanguageManager.GetString(ModuleName + "." + key);
        }
    }
}
