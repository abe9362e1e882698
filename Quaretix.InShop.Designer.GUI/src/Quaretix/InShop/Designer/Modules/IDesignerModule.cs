using System;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules.Menu;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// A plug-in module of the Designer. The host creates it, hands it the infrastructure
    /// (InitInfrastructure first), collects its menu, tree and toolbar items, creates its instance
    /// when one of its tree items is clicked, shows its ClientInstance and sends it messages
    /// through InvokeMethod (e.g. "ContentTreeNodeSelected" with the clicked TreeItemInfo).
    /// </summary>
    public interface IDesignerModule
    {
        Guid ModuleUniqueID { get; }

        string ModuleName { get; }

        DesignerModuleInstanceType InstanceType { get; }

        DesignerModuleLayoutType LayoutType { get; }

        /// <summary>
        /// The module's control, null before CreatingInstance and after DisposingInstance.
        /// </summary>
        UserControl ClientInstance { get; }

        bool CanDispose { get; }

        void InitInfrastructure(DesignerInfrastructure infrastructure, IDesignerModule moduleInstance, InterModuleMethodInvoker invoker);

        void CreateMenuItems(MenuItems menuItems);

        void CreateTreeItems(TreeItems treeItems);

        void CreateToolBars(ToolBars toolBars);

        bool CreatingInstance();

        bool Show(ScrollableControl clientArea);

        bool DisposingInstance();

        object InvokeMethod(string methodName, params object[] parameters);
    }
}
