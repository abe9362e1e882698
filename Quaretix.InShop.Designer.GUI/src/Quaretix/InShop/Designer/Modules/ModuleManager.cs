using System;
using Quaretix.InShop.Designer.Modules.Menu;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// The host's side of the modules: the calls between them (InterModuleMethodInvoker) and the
    /// menu items they add while running.
    /// </summary>
    public class ModuleManager
    {
        public ModuleManager(InterModuleMethodInvoker interModuleMethodInvoker, MenuItems menuItems)
        {
            InterModuleMethodInvoker = interModuleMethodInvoker;
            MenuItems = menuItems;
        }

        public InterModuleMethodInvoker InterModuleMethodInvoker { get; private set; }

        /// <summary>
        /// The modules' menu items (those of CreateMenuItems and AddMenuItem).
        /// </summary>
        public MenuItems MenuItems { get; private set; }

        public void AddMenuItem(MenuItemInfo menuItemInfo)
        {
            MenuItems.Items.Add(menuItemInfo);
        }

        /// <summary>
        /// Enables or disables the host's toolbar button of a ToolbarButtonCommand. This host shows
        /// no toolbar of its own, so there is no button to change.
        /// </summary>
        public void SetToolBarItemState(int command, bool enabled)
        {
        }

        public object InvokeModuleMethod(Guid moduleID, bool createInstance, string methodName, params object[] parameters)
        {
            return InterModuleMethodInvoker.InvokeModuleMethod(moduleID, createInstance, methodName, parameters);
        }

        public object InvokeModuleMethod(string moduleName, string methodName, params object[] parameters)
        {
            return InterModuleMethodInvoker.InvokeModuleMethod(moduleName, methodName, parameters);
        }

        public object InvokeModuleMethod(string moduleName, bool createInstance, string methodName, params object[] parameters)
        {
            return InterModuleMethodInvoker.InvokeModuleMethod(moduleName, createInstance, methodName, parameters);
        }
    }
}
