using System;
using System.Collections.Generic;
using Quaretix.InShop.Designer.Modules.Actions;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// Calls a method of another module (its InvokeMethod), found by ModuleUniqueID or ModuleName.
    /// The name "__$$ModuleBroadcast$_" calls every module, "ContentPanel" the host's window
    /// (ShowTreeItem, ShowFirstTreeItem, FollowLink ...). A call to a module that is not loaded, or
    /// of a method the target lacks, does nothing and returns null. With createInstance the
    /// module's instance is created first (CreatingInstance) when it has none.
    /// </summary>
    public class InterModuleMethodInvoker
    {
        public const string ModuleBroadcast = "__$$ModuleBroadcast$_";
        public const string ContentPanelName = "ContentPanel";

        private readonly IList<IDesignerModule> _modules;

        /// <param name="modules">the host's modules; the host may add to the list later</param>
        public InterModuleMethodInvoker(IList<IDesignerModule> modules)
        {
            _modules = modules;
        }

        /// <summary>
        /// The host's modules (an editor asks the integrated ones for its tabs).
        /// </summary>
        public IEnumerable<IDesignerModule> Modules
        {
            get { return _modules; }
        }

        /// <summary>
        /// The host's window, the target of "ContentPanel".
        /// </summary>
        public object ContentPanel { get; set; }

        public object InvokeModuleMethod(Guid moduleID, string methodName, params object[] parameters)
        {
            return InvokeModuleMethod(moduleID, false, methodName, parameters);
        }

        public object InvokeModuleMethod(Guid moduleID, bool createInstance, string methodName, params object[] parameters)
        {
            foreach (IDesignerModule module in new List<IDesignerModule>(_modules))
                if (module.ModuleUniqueID == moduleID)
                    return Invoke(module, createInstance, methodName, parameters);
            return null;
        }

        public object InvokeModuleMethod(string moduleName, string methodName, params object[] parameters)
        {
            return InvokeModuleMethod(moduleName, false, false, methodName, parameters);
        }

        public object InvokeModuleMethod(string moduleName, bool createInstance, string methodName, params object[] parameters)
        {
            return InvokeModuleMethod(moduleName, createInstance, false, methodName, parameters);
        }

        /// <param name="show">the host shows the module (its first tree item) before the call</param>
        public object InvokeModuleMethod(string moduleName, bool createInstance, bool show, string methodName, params object[] parameters)
        {
            if (moduleName == ContentPanelName)
                return ContentPanel == null ? null : ModuleMethodInvoker.Invoke(ContentPanel, methodName, parameters);
            foreach (IDesignerModule module in new List<IDesignerModule>(_modules))
            {
                if (moduleName == ModuleBroadcast)
                    Invoke(module, createInstance, methodName, parameters);
                else if (module.ModuleName == moduleName)
                {
                    if (show)
                        InvokeModuleMethod(ContentPanelName, "ShowFirstTreeItem", module.ModuleUniqueID);
                    return Invoke(module, createInstance, methodName, parameters);
                }
            }
            return null;
        }

        /// <summary>
        /// Opens the place of the Designer a link names (the host window's FollowLink).
        /// </summary>
        public void FollowLink(string link)
        {
            InvokeModuleMethod(ContentPanelName, "FollowLink", link);
        }

        private static object Invoke(IDesignerModule module, bool createInstance, string methodName, object[] parameters)
        {
            if (createInstance && module.ClientInstance == null)
                module.CreatingInstance();
            return module.InvokeMethod(methodName, parameters ?? new object[0]);
        }
    }
}
