/*
 * Static holders shared across the module's classes; they have to be assigned before anything
 * reads them.
 */
using Quaretix.InShop.Designer.Modules.Actions;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
    public class InstanceInfo
    {
        public static ModuleControl Instance;
        public static InterModuleMethodInvoker Invoker;
        public static DesignerInfrastructure Infrastructure;
        public static IDesignerModule ModuleInstance;

        /// <summary>
        /// Example: a module named Exchange yields Modules.Exchange.
        /// </summary>
        public static string GetSQLConfigModuleSectionName()
        {
            return string.Format("Modules.{0}", ModuleInstance.ModuleName);
        }
    }
}
