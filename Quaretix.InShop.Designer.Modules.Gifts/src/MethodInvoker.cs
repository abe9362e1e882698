using Quaretix.InShop.Designer.Modules.Actions;
using Quaretix.InShop.Designer.Modules.Menu;

namespace Quaretix.InShop.Designer.Modules.Gifts
{
    /// <summary>
    /// The messages the module handles (OrderGiftsModule.InvokeMethod).
    /// </summary>
    public class MethodInvoker : ModuleMethodInvoker
    {
        /// <summary>
        /// The module's tree item was clicked: its control reads the settings and ranges when it
        /// shows them for the first time.
        /// </summary>
        public void ContentTreeNodeSelected(TreeItemInfo item)
        {
            if (!InstanceInfo.Instance.IsLoaded)
                InstanceInfo.Instance.LoadData();
        }
    }
}
