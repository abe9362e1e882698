/*
 * Provides an IDesignerModule for tests. It adds two tree items, creates a plain UserControl on
 * demand, and passes InvokeMethod calls by name to a nested ModuleMethodInvoker. The invoker
 * records the ItemID of the tree item handed to ContentTreeNodeSelected and returns it from
 * GetSelectedItemID, and its two Echo overloads let calls with one or two arguments be told apart.
 * CreatingInstance must run before Show or DisposingInstance, because both use the control it
 * creates.
 */
using System;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Designer.Modules.Actions;
using Quaretix.InShop.Designer.Modules.Menu;

namespace Quaretix.InShop.Tests.Designer
{
    /// <summary>
    /// A module for the tests: two tree items (1, and 2 under it), a control, and an invoker that
    /// keeps the tree item it was handed and echoes its arguments (one or two).
    /// </summary>
    public class TestModule : IDesignerModule
    {
        public static readonly Guid ID = new Guid("{6E0D3C55-0B8C-4D8C-9E0B-7C1A4E5B2F10}");

        private readonly Invoker _invoker = new Invoker();
        private UserControl _instance;

        public class Invoker : ModuleMethodInvoker
        {
            /// <summary>
            /// Stays -1 until ContentTreeNodeSelected is called, so a test can tell whether any
            /// tree item was handed over.
            /// </summary>
            public int SelectedItemID = -1;

            public void ContentTreeNodeSelected(TreeItemInfo item) { SelectedItemID = item.ItemID; }

            public int GetSelectedItemID() { return SelectedItemID; }

            public string Echo(string text) { return text; }

            /// <summary>
            /// Returns text repeated count times: ("ab", 3) gives "ababab", and a count of 0 gives
            /// an empty string, while a negative count makes Enumerable.Repeat throw
            /// ArgumentOutOfRangeException.
            /// </summary>
            public string Echo(string text, int count) { return string.Concat(System.Linq.Enumerable.Repeat(text, count)); }
        }

        public Guid ModuleUniqueID { get { return ID; } }
        public string ModuleName { get { return GetType().Name; } }
        public DesignerModuleInstanceType InstanceType { get { return DesignerModuleInstanceType.SingleInstanceModule; } }
        public DesignerModuleLayoutType LayoutType { get { return DesignerModuleLayoutType.NORMAL; } }
        public UserControl ClientInstance { get { return _instance; } }
        public bool CanDispose { get { return true; } }

        public void InitInfrastructure(DesignerInfrastructure infrastructure, IDesignerModule moduleInstance, InterModuleMethodInvoker invoker) { }
        public void CreateMenuItems(MenuItems menuItems) { }
        public void CreateToolBars(ToolBars toolBars) { }

        public void CreateTreeItems(TreeItems treeItems)
        {
            // The child (ID 2, parent 1) is added before its parent (ID 1, parent -1), so code
            // building the tree from this list cannot rely on parents coming first.
            treeItems.Items.Add(new TreeItemInfo(ID, 2, 1, 10, "Child", "", (System.Drawing.Image)null));
            treeItems.Items.Add(new TreeItemInfo(ID, 1, -1, 10, "Test", "", (System.Drawing.Image)null));
        }

        public bool CreatingInstance()
        {
            // Creates the control only when none exists, so repeated calls keep one instance.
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
            // Afterwards the field is null, so Show throws until CreatingInstance runs again.
            _instance.Dispose();
            _instance = null;
            return true;
        }

        public object InvokeMethod(string methodName, params object[] parameters)
        {
            // Choosing the method by name and by the number of arguments is left to
            // ModuleMethodInvoker.
            return _invoker.InvokeMethod(methodName, parameters);
        }
    }
}
