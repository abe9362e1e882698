namespace Quaretix.InShop.Designer.Modules.Settings
{
    /// <summary>
    /// The settings module's shared state: its control, the host's invoker and infrastructure,
    /// set by SettingsModule.InitInfrastructure and CreatingInstance.
    /// </summary>
    internal class InstanceInfo
    {
        public static ModuleControl Instance = null;
        public static InterModuleMethodInvoker Invoker = null;
        public static DesignerInfrastructure Infrastructure = null;
        public static IDesignerModule ModuleInstance = null;
    }
}
