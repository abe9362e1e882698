using System;

namespace Quaretix.InShop.Designer.Modules.DashBoard
{
    /// <summary>
    /// The dashboard module's instance data: what the host handed it, its control, whether it is
    /// suspended (MethodInvoker.Suspend/Resume: the tiles load no data meanwhile), and the modules
    /// and tree items its tiles open.
    /// </summary>
    public class InstanceInfo
    {
        public static ModuleControl Instance;
        public static InterModuleMethodInvoker Invoker;
        public static DesignerInfrastructure Infrastructure;
        public static DashBoardModule ModuleInstance;
        public static bool Suspended;

        /// <summary>
        /// The orders module (the module 019 and 028 send the order state changes and refreshes to)
        /// and its tree item, the parent of the EET transfers item of 012.
        /// </summary>
        public static readonly Guid OrdersModuleGuid = new Guid("{BD1E444F-3E8F-4637-88DF-8ACCA26E8DE9}");
        public static readonly int OrdersTreeItemID = 700100;

        /// <summary>
        /// The scheduler's settings module ("SchedulerSettingsModule") is not in the tree: its id
        /// and tree item are unknown, so the links to it find no tree item.
        /// </summary>
        public static readonly Guid SchedulerModuleGuid = Guid.Empty;
        public static readonly int SchedulerTreeItemID = 0;

        /// <summary>
        /// 012's EETSettingsModule.
        /// </summary>
        public static readonly Guid EETSettingsModuleGuid = new Guid("{304639A5-76D9-4BC3-B1F4-B8EA25332D0A}");
    }
}
