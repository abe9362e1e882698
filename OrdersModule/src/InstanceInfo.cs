namespace Quaretix.InShop.Designer.Modules.Orders
{
    /// <summary>
    /// The module's shared state: what the host handed it (InitInfrastructure) and its one orders
    /// list (CreatingInstance/DisposingInstance).
    /// </summary>
    internal class InstanceInfo
    {
        public static OrdersCodebook Instance;
        public static InterModuleMethodInvoker Invoker;
        public static DesignerInfrastructure Infrastructure;
        public static IDesignerModule ModuleInstance;
    }
}
