/*
 * Holds static references that the status bar module shares: the module sets them in
 * InitInfrastructure and CreatingInstance, and the invoker and control read them.
 */
namespace Quaretix.InShop.Designer.Modules
{
    using Quaretix.InShop.Designer.Modules.Actions;

    internal class InstanceInfo
    {
        public static Quaretix.InShop.Designer.Modules.StatusBarControl Instance = null;
        public static InterModuleMethodInvoker Invoker = null;
        public static DesignerInfrastructure Infrastructure = null;
        public static IDesignerModule ModuleInstance = null;

        public static string GetSQLConfigModuleSectionName()
        {
            return string.Format("Modules.{0}", ModuleInstance.ModuleName);
        }
  }
}
