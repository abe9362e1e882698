namespace Quaretix.InShop.Designer.Modules.EETSettings
{
    /// <summary>
    /// The module's shared state: the host's infrastructure, invoker and module instance (set by
    /// InitInfrastructure) and the one EET control (CreatingInstance/DisposingInstance).
    /// </summary>
    internal class InstanceInfo
    {
        public static CZEETControl Instance;
        public static InterModuleMethodInvoker Invoker;
        public static DesignerInfrastructure Infrastructure;
        public static IDesignerModule ModuleInstance;
    }
}
