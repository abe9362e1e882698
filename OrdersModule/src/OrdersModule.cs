using System;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.Modules.Menu;

namespace Quaretix.InShop.Designer.Modules.Orders
{
    /// <summary>
    /// The orders module ("Orders"): its tree item opens the list of the orders (OrdersCodebook),
    /// which the other modules call by the module's id or name (the dashboard's links and download,
    /// the exchange's start and end, refreshes, the order states' changes). The list is created once
    /// and kept in InstanceInfo until DisposingInstance.
    /// </summary>
    public class OrdersModule : IDesignerModule
    {
        /// <summary>
        /// The module's item in the Designer's tree (the dashboard opens it; the EET module's
        /// transfers stand under it).
        /// </summary>
        public const int TreeItemID = 700100;

        public Guid ModuleUniqueID
        {
            get { return new Guid("{BD1E444F-3E8F-4637-88DF-8ACCA26E8DE9}"); }
        }

        public string ModuleName
        {
            get { return "Orders"; }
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

        public void InitInfrastructure(DesignerInfrastructure infrastructure, IDesignerModule moduleInstance, InterModuleMethodInvoker invoker)
        {
            InstanceInfo.Infrastructure = infrastructure;
            InstanceInfo.Invoker = invoker;
            InstanceInfo.ModuleInstance = moduleInstance;
        }

        public void CreateMenuItems(MenuItems menuItems)
        {
        }

        public void CreateTreeItems(TreeItems treeItems)
        {
            treeItems.Items.Add(new TreeItemInfo(ModuleUniqueID, TreeItemID, -1, 20,
                getText("AgendTreeItem.Orders.Name", "Objednávky"), getText("AgendTreeItem.Orders.ToolTip", string.Empty), (System.Drawing.Image)null));
        }

        public void CreateToolBars(ToolBars toolBars)
        {
        }

        /// <summary>
        /// The list gets the module's id (its filters and settings are the module's); its orders are
        /// read when its tree item is selected.
        /// </summary>
        public bool CreatingInstance()
        {
            if (InstanceInfo.Instance == null)
            {
                InstanceInfo.Instance = new OrdersCodebook();
                CodebookHelper.InstantiateCodebook(null, true, InstanceInfo.Instance, false, InstanceInfo.Infrastructure, InstanceInfo.Invoker,
                    new[] { new CodebookParameter("ModuleID", ModuleUniqueID) });
            }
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

        private string getText(string key, string defValue)
        {
            string text = InstanceInfo.Infrastructure.LanguageManager.GetString(GetType().Name + "." + key);
            return string.IsNullOrEmpty(text) ? defValue : text;
        }
    }
}
