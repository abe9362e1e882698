using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.Modules.Actions;
using Quaretix.InShop.Designer.Modules.Menu;

namespace Quaretix.InShop.Designer.Modules.EETSettings
{
    /// <summary>
    /// The module's methods that the host and the other modules call by name
    /// (EETSettingsModule.InvokeMethod): the tree's selection shows the settings page or the list of
    /// the transfers; the dashboard's EET menu shows all transfers (the module's tree item) or the
    /// shop server's erroneous, queued or successful ones (in a window); DataChanged tells the module
    /// that the EET settings changed.
    /// </summary>
    public class MethodInvoker : ModuleMethodInvoker
    {
        public void ContentTreeNodeSelected(TreeItemInfo treeItemInfo)
        {
            if (InstanceInfo.Instance != null)
                InstanceInfo.Instance.ShowPage(treeItemInfo.ItemID);
        }

        public void ShowAllTransfers()
        {
            InstanceInfo.Infrastructure.InterModuleMethodInvoker.InvokeModuleMethod(InterModuleMethodInvoker.ContentPanelName, "ShowTreeItem",
                InstanceInfo.ModuleInstance.ModuleUniqueID, CZEETControl.TransfersItemID);
        }

        public void ShowErrors()
        {
            showTransferRecords(new TransferRecordCodebook { OnlyErrors = true });
        }

        public void ShowQueuedTransfers()
        {
            showTransferRecords(new TransferRecordCodebook { OnlyQueue = true });
        }

        public void ShowSuccessTransfers()
        {
            showTransferRecords(new TransferRecordCodebook { OnlySucceeded = true });
        }

        public void DataChanged()
        {
            ((EETSettingsModule)InstanceInfo.ModuleInstance).DataChanged();
        }

        private static void showTransferRecords(TransferRecordCodebook codebook)
        {
            CodebookHelper.ShowCodebook(codebook, InstanceInfo.Infrastructure, InstanceInfo.Invoker);
        }
    }
}
