using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Codebooks;

namespace Quaretix.InShop.Designer.Modules.Orders
{
    /// <summary>
    /// The editor of an order in the list's edit form: its first tab the order's number, date,
    /// prices, the customer's comment (read only) and the merchant's note (Report); then the tabs the integrated modules give for
    /// an order (IIntegratedModule.getItemEditorTab, e.g. the EET module's reports), which get the
    /// order with the editor and save with it.
    /// </summary>
    public class OrdersCodebookEdit : CodebookEditControl, IAcceptIntegratedModuleEditor
    {
        private readonly TabControl tabs = new TabControl();
        private List<IIntegrableEditControl> integratedTabs;

        public OrdersCodebookEdit()
        {
            foreach (string property in new[] { "DocumentNumber", "CreatedOn", "MerchantPrice", "MerchantPriceWithVAT", "Comment" })
                AddField(property, false).Control.Enabled = false;
            AddField("Report", false);

            TabPage page = new TabPage(getText("OrderTab", "Objednávka")) { Name = "tpOrder", AutoScroll = true };
            Control[] own = new Control[Controls.Count];
            Controls.CopyTo(own, 0);
            page.Controls.AddRange(own);
            tabs.Name = "tabs";
            tabs.Dock = DockStyle.Fill;
            tabs.TabPages.Add(page);
            Controls.Add(tabs);
            AutoScroll = false;
            Size = new Size(780, 480);
        }

        protected override Type ItemType
        {
            get { return typeof(Order); }
        }

        /// <summary>Orders come from the shop: the list makes none.</summary>
        protected override BaseBusinessObject NewItem()
        {
            return null;
        }

        /// <summary>Shows the order, the integrated modules' tabs too (added the first time).</summary>
        public override void UpdateGUI()
        {
            base.UpdateGUI();
            if (Infrastructure == null)
                return;
            if (integratedTabs == null)
                addIntegratedTabs();
            foreach (IIntegrableEditControl tab in integratedTabs)
            {
                tab.ActualItem = ActualItem;
                tab.IndexChanged();
            }
        }

        private void addIntegratedTabs()
        {
            integratedTabs = new List<IIntegrableEditControl>();
            foreach (IDesignerModule module in Infrastructure.InterModuleMethodInvoker.Modules)
            {
                IIntegratedModule integrated = module as IIntegratedModule;
                IIntegrableEditControl tab = integrated == null ? null : integrated.getItemEditorTab(typeof(Order), null);
                if (tab == null || !tab.IsTabVisible)
                    continue;
                tab.Infrastructure = Infrastructure;
                tab.Owner = this;
                tab.MasterEditForm = MasterEditForm;
                tab.ParentTabControl = tabs;
                tab.OnDataChanged += delegate { DataChanged(); };
                TabPage page = new TabPage(tab.CurrentWindowText);
                tab.ClientUserControl.Dock = DockStyle.Fill;
                page.Controls.Add(tab.ClientUserControl);
                tabs.TabPages.Add(page);
                integratedTabs.Add(tab);
            }
        }

        /// <summary>The tabs save first; the order is saved when the editor changed it.</summary>
        public override bool UpdateObject(bool showMessage, bool checkVersion)
        {
            if (integratedTabs != null)
                foreach (IIntegrableEditControl tab in integratedTabs)
                    if (!tab.UpdateObject(showMessage, checkVersion))
                        return false;
            return !IsDataChanged || base.UpdateObject(showMessage, checkVersion);
        }
    }
}
