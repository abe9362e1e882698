using Quaretix.InShop.Designer.Modules.Actions;
using Quaretix.InShop.Designer.Modules.Menu;

namespace Quaretix.InShop.Designer.Modules.Settings
{
    /// <summary>
    /// The settings module's methods for the host and the other modules (InvokeMethod).
    /// </summary>
    internal class MethodInvoker : ModuleMethodInvoker
    {
        /// <summary>
        /// A click on one of the module's tree items shows the settings tab of the item's id.
        /// </summary>
        public void ContentTreeNodeSelected(TreeItemInfo item)
        {
            InstanceInfo.Instance.ShowSettingsTab(item.ItemID);
        }
    }
}
