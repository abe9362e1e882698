namespace Quaretix.InShop.Designer.Modules.Gifts
{
    /// <summary>
    /// The module's shared state: its one control and what the host handed it (InitInfrastructure).
    /// </summary>
    internal class InstanceInfo
    {
        public static ModuleControl Instance = null;
        public static InterModuleMethodInvoker Invoker = null;
        public static DesignerInfrastructure Infrastructure = null;
        public static IDesignerModule ModuleInstance = null;
    }
}
