using System;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Designer.Modules.Actions;
using Quaretix.InShop.Designer.Modules.Menu;

namespace Quaretix.InShop.Tests.DashBoard
{
    /// <summary>
    /// For the dashboard's tests, in place of the orders module (not in the tree): its Guid, name
    /// and tree item, as the dashboard calls them. It keeps the last action it was handed
    /// ("DoAction") and, asked to synchronize, ends the transfer at once.
    /// </summary>
    public class OrdersListModule : IDesignerModule
    {
        public static readonly Guid ID = new Guid("{BD1E444F-3E8F-4637-88DF-8ACCA26E8DE9}");
        public const int TreeItemID = 700100;

        private readonly Invoker _invoker = new Invoker();
        private UserControl _instance;

        public class Invoker : ModuleMethodInvoker
        {
            public string LastAction;
            public int Synchronized;

            public void ContentTreeNodeSelected(TreeItemInfo item) { }

            public void DoAction(string action) { LastAction = action; }

            public string GetLastAction() { return LastAction; }

            public int GetSynchronized() { return Synchronized; }

            public void SynchronizeAndShow(EventHandler<TransferEventArgs> finished, bool show, bool silent)
            {
                Synchronized++;
                finished(this, new TransferEventArgs());
            }
        }

        public Guid ModuleUniqueID { get { return ID; } }
        public string ModuleName { get { return "Orders"; } }
        public DesignerModuleInstanceType InstanceType { get { return DesignerModuleInstanceType.SingleInstanceModule; } }
        public DesignerModuleLayoutType LayoutType { get { return DesignerModuleLayoutType.NORMAL; } }
        public UserControl ClientInstance { get { return _instance; } }
        public bool CanDispose { get { return true; } }

        public void InitInfrastructure(DesignerInfrastructure infrastructure, IDesignerModule moduleInstance, InterModuleMethodInvoker invoker) { }
        public void CreateMenuItems(MenuItems menuItems) { }
        public void CreateToolBars(ToolBars toolBars) { }

        public void CreateTreeItems(TreeItems treeItems)
        {
            treeItems.Items.Add(new TreeItemInfo(ID, TreeItemID, -1, 20, "Orders", "", (System.Drawing.Image)null));
        }

        public bool CreatingInstance()
        {
            if (_instance == null) _instance = new UserControl();
            return true;
        }

        public bool Show(ScrollableControl clientArea)
        {
            _instance.Dock = DockStyle.Fill;
            return true;
        }

        public bool DisposingInstance()
        {
            _instance.Dispose();
            _instance = null;
            return true;
        }

        public object InvokeMethod(string methodName, params object[] parameters)
        {
            return _invoker.InvokeMethod(methodName, parameters);
        }
    }
}
