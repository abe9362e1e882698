using System;
using System.Windows.Forms;
using Quaretix.InShop.DataExchange;
using Quaretix.InShop.Designer.Modules.Actions;
using Quaretix.InShop.Designer.Modules.Menu;

namespace Quaretix.InShop.Designer.Modules.Orders
{
    /// <summary>
    /// The messages the module handles (OrdersModule.InvokeMethod): the tree's selection, the
    /// actions the other modules open the list with (DoAction), the orders' download
    /// (SynchronizeAndShow), the exchange's start and end, refreshes and the order states' changes.
    /// </summary>
    public class MethodInvoker : ModuleMethodInvoker
    {
        /// <summary>The exchange's method that downloads from the shop's server.</summary>
        private const int EXCHANGE_DOWNLOAD = (int)EnumExchangeMethod.DOWNLOADFROMSERVERTODB;

        public void ContentTreeNodeSelected(TreeItemInfo item)
        {
            if (InstanceInfo.Instance != null)
                InstanceInfo.Instance.EnsureData();
        }

        /// <summary>
        /// Runs the actions of a ';' list, e.g. "starttempfilters:date;settempdatefilter:today"
        /// (the name before the first ':', the parameter after it); the list reads its orders once
        /// at the end. An unknown name is ignored.
        /// </summary>
        public void DoAction(string action)
        {
            OrdersCodebook codebook = InstanceInfo.Instance;
            if (codebook == null || string.IsNullOrEmpty(action))
                return;
            codebook.LockData();
            try
            {
                foreach (string act in action.Split(';'))
                {
                    int colon = act.IndexOf(':');
                    string name = colon < 0 ? act : act.Substring(0, colon);
                    string param = colon < 0 ? string.Empty : act.Substring(colon + 1);
                    switch (name.ToLower())
                    {
                        case "starttempfilters":
                            codebook.StartTempFilters(param.Split(','));
                            break;
                        case "settempdatefilter":
                            codebook.SetTempDateFilter(param);
                            break;
                        case "settempstatefilter":
                            codebook.SetTempStateFilter(param);
                            break;
                        case "searchordernumber":
                            codebook.SetTempSearch("DocumentNumber", param);
                            break;
                        case "searchorderbycustomer":
                            codebook.SetTempSearch("OrderCustomer", param);
                            break;
                    }
                }
            }
            finally
            {
                codebook.UnlockData();
                codebook.EnsureData();
            }
        }

        /// <summary>
        /// Downloads the shop's new orders through the exchange module, then (show) shows the list
        /// with them; finished is told the transfer's end.
        /// </summary>
        public void SynchronizeAndShow(EventHandler<TransferEventArgs> finished, bool show, bool silent)
        {
            EventHandler<TransferEventArgs> downloaded = delegate(object sender, TransferEventArgs args)
            {
                Refresh();
                if (show)
                    InstanceInfo.Invoker.InvokeModuleMethod(InterModuleMethodInvoker.ContentPanelName, "ShowFirstTreeItem", InstanceInfo.ModuleInstance.ModuleUniqueID);
                if (finished != null)
                    finished(sender, args);
            };
            InstanceInfo.Invoker.InvokeModuleMethod("Exchange", true, "RunExchangeFromAgend", "ORDERS", false, EXCHANGE_DOWNLOAD, downloaded, true, silent);
        }

        /// <summary>
        /// An exchange of the orders started: the list says so in its status bar.
        /// </summary>
        public void ExchangeStarted(ExchangeInfo info)
        {
            if (InstanceInfo.Instance != null)
                InstanceInfo.Instance.ShowExchangeRunning();
        }

        /// <summary>
        /// The exchange of the orders ended: the list reads its orders again.
        /// </summary>
        public void ExchangeFinished(ExchangeInfo info)
        {
            if (InstanceInfo.Instance != null)
                InstanceInfo.Instance.RestoreStatus();
            Refresh();
        }

        public void Refresh()
        {
            if (InstanceInfo.Instance != null && InstanceInfo.Instance.DataCollection != null)
                InstanceInfo.Instance.RefreshAllData();
        }

        /// <summary>
        /// The settings changed the own order states: the state filter offers them again and the
        /// list shows their names.
        /// </summary>
        public void CustomOrderStatesChanged()
        {
            if (InstanceInfo.Instance != null)
                InstanceInfo.Instance.LoadOrderStates();
        }

        /// <summary>
        /// The settings changed an order state's colour: the list paints its states again.
        /// </summary>
        public void OrderStateColorChanged()
        {
            if (InstanceInfo.Instance != null)
                InstanceInfo.Instance.DataGrid.Invalidate();
        }
    }
}
