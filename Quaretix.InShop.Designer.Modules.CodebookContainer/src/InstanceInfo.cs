/*
 * Static slots holding the host objects and the shared control for all classes here, plus the
 * config section name built from ModuleName.
 */
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.Modules {
	class InstanceInfo {
		public static ModuleControl Instance = null;
		public static InterModuleMethodInvoker Invoker = null;
		public static DesignerInfrastructure Infrastructure = null;
		public static IDesignerModule ModuleInstance = null;

		public static string GetSQLConfigModuleSectionName() {
			return string.Format("Modules.{0}", InstanceInfo.ModuleInstance.ModuleName);
		}
	}
}
