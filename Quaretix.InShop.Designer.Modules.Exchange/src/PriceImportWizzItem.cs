/*
 * A wizard page where the user picks the currency the imported prices are in and the price list
 * they go into. The first LoadConfig fills both combo boxes from the business core and preselects
 * the active currency and the default price list. It then replaces those choices with the IDs
 * stored under PRICEIMPORT_CURRENCY and PRICEIMPORT_PRICELIST, where those exist. ValidateForm and
 * CanContinue both need a selection in each box. A successful ValidateForm calls FillData, which
 * copies both primary keys into the import data's special conditions and writes them back to the
 * SQL configuration for the next time the page opens.
 */
using System;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules.Exchange;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
    /// Summary:
    ///     User control for importing data. It is for selecting currency in which prices
    ///     are expressed and price list in which to import those prices.
    public partial class PriceImportWizzItem : UserControl, IWizzardItem
    {
        /// <summary>
        /// These are the import settings handed over by LoadConfig, and FillData writes into them,
        /// so LoadConfig has to run before the page is validated.
        /// </summary>
        ImportData data = null;

        /// Summary:
        ///     True if this is the first time the configuration has been loaded.
        private bool FirstRun = true;

        public PriceImportWizzItem()
        {
            InitializeComponent();
        }

        public event EventHandler StateChanged;

        /// Summary:
        ///     Set by the wizard form during loading.
        public WizardPagesList Pages
        {
            get;
            set;
        }

        /// Summary:
        ///     Fills data when currency and price list are selected.
        bool IWizzardItem.ValidateForm()
        {
            // The page's data is written only when both boxes have a selection, so a failed check
            // leaves the import data and the stored configuration unchanged.
            bool result = cbCurrencies.SelectedItem != null && cbPriceLists.SelectedItem != null;
            if (result)
                ((IWizzardItem)this).FillData();

            return result;
        }

        /// Summary:
        ///     True if currency and price list are set up.
        public bool CanContinue
        {
            get
            {
                bool result = cbCurrencies.SelectedItem != null && cbPriceLists.SelectedItem != null;

                return result;
            }
        }

        void IWizzardItem.LoadConfig(IExchangeData ExchangeData)
        {
            (this.ParentForm as WizzForm).PictureVisible = true;

            // The as-cast gives null if the wizard passes another kind of exchange data. The field
            // is replaced on every call, not only the first one.
            data = ExchangeData as ImportData;

            // The lists are built and the stored choices restored only once, so returning to this
            // page keeps whatever the user picked in the meantime.
            if (FirstRun)
            {
                UpdateGui();

                // A stored currency ID overrides the default set in UpdateGui. If no item has that
                // key, the loop ends without a change and the default stays selected.
                if (InstanceInfo.Infrastructure.SQLConfig.ValueExists(InstanceInfo.GetSQLConfigModuleSectionName(), "PRICEIMPORT_CURRENCY"))
                {
                    int CurID = InstanceInfo.Infrastructure.SQLConfig.ReadInteger(InstanceInfo.GetSQLConfigModuleSectionName(), "PRICEIMPORT_CURRENCY");
                    for (int i = 0; i < cbCurrencies.Items.Count; i++)
                    {
                        if ((cbCurrencies.Items[i] as BusinessLayer.Currency).PrimaryKey == CurID)
                        {
                            cbCurrencies.SelectedIndex = i;
                            break;
                        }
                    }
                }

                if (InstanceInfo.Infrastructure.SQLConfig.ValueExists(InstanceInfo.GetSQLConfigModuleSectionName(), "PRICEIMPORT_PRICELIST"))
                {
                    // This works like the currency lookup above: a stored ID with no matching
                    // price list leaves the default selection in place.
                    int PriceListID = InstanceInfo.Infrastructure.SQLConfig.ReadInteger(InstanceInfo.GetSQLConfigModuleSectionName(), "PRICEIMPORT_PRICELIST");
                    for (int i = 0; i <cbPriceLists.Items.Count; i++)
                    {
                        if ((cbPriceLists.Items[i] as BusinessLayer.PriceList).PrimaryKey == PriceListID)
                        {
                            cbPriceLists.SelectedIndex = i;
                            break;
                        }
                    }
                }

                FirstRun = false;
            }
        }

        /// Summary:
        ///     Sets up visual control.
        private void UpdateGui()
        {
            lCurrency.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2411);
            lPriceList.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2410);
            lHeader.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2412);

            // Setting the index to -1 clears the selection, so if no currency matches the active
            // one, the box starts empty and CanContinue stays false until the user picks one.
            int ActiveIndex = -1;

            cbCurrencies.BeginUpdate();
            try
            {
                cbCurrencies.Items.Clear();

                BusinessLayer.CurrencyCollection Currencies = InstanceInfo.Infrastructure.BusinessCore.GetCurrencies();
                for (int i = 0; i < Currencies.Count; i++)
                {
                    cbCurrencies.Items.Add(Currencies[i]);

                    // The loop does not stop at a match, so if two items shared a key, the later
                    // one would be selected.
                    if (Currencies[i].PrimaryKey == InstanceInfo.Infrastructure.BusinessCore.PriceModule.ActiveCurrency.IDCurrency)
                        ActiveIndex = i;
                }

                cbCurrencies.SelectedIndex = ActiveIndex;
            }
            finally
            {
                cbCurrencies.EndUpdate();
            }

            cbPriceLists.BeginUpdate();
            try
            {
                cbPriceLists.Items.Clear();

                BusinessLayer.PriceListCollection plists = InstanceInfo.Infrastructure.BusinessCore.GetPriceLists();
                // The profile value is unboxed with a direct cast, so it has to be stored as an
                // int.
                int DefaultPriceListId = (int)InstanceInfo.Infrastructure.BusinessCore.ActiveProfile.GetValue("DefaultPriceListID");

                // The index is reset here so that a currency match is not carried over into the
                // price list selection.
                ActiveIndex = -1;

                for (int i = 0; i < plists.Count; i++)
                {
                    cbPriceLists.Items.Add(plists[i]);
                    if (plists[i].PrimaryKey == DefaultPriceListId)
                        ActiveIndex = i;
                }

                cbPriceLists.SelectedIndex = ActiveIndex;
            }
            finally
            {
                cbPriceLists.EndUpdate();
            }
        }

        void IWizzardItem.FillData()
        {
            if (data.SpecialConds == null)
                data.SpecialConds = new DataTransfer.SpecialImportProduct();

            // Set settings that were previously stored in the other object.
            data.SpecialConds.PriceListForPriceImport = (cbPriceLists.SelectedItem as BusinessLayer.PriceList).PrimaryKey;
            data.SpecialConds.CurrencyForPriceImport = (cbCurrencies.SelectedItem as BusinessLayer.Currency).PrimaryKey;

            // LoadConfig reads these IDs back the first time the page is loaded later on. If
            // nothing is selected, 0 is written.
            InstanceInfo.Infrastructure.SQLConfig.WriteValue(InstanceInfo.GetSQLConfigModuleSectionName(), "PRICEIMPORT_CURRENCY", cbCurrencies.SelectedItem != null ? (cbCurrencies.SelectedItem as BusinessLayer.Currency).PrimaryKey : 0);
            InstanceInfo.Infrastructure.SQLConfig.WriteValue(InstanceInfo.GetSQLConfigModuleSectionName(), "PRICEIMPORT_PRICELIST", cbPriceLists.SelectedItem != null ? (cbPriceLists.SelectedItem as BusinessLayer.PriceList).PrimaryKey : 0);
        }

        /// Summary:
        ///     Called by wizard when cancelling; no action.
        bool IWizzardItem.CancelAction()
        {
            // Nothing is undone on cancel, and the page always reports true.
            return true;
        }

        /// Summary:
        ///     Customises the way items look in list.
        private void cbCurrencies_Format(object sender, ListControlConvertEventArgs e)
        {
            // For example, a currency with TextID "Euro" and Code "EUR" is listed as "Euro (EUR)".
            e.Value = String.Format("{0} ({1})", (e.ListItem as BusinessLayer.Currency).TextID, (e.ListItem as BusinessLayer.Currency).Code);
        }

        /// Summary:
        ///     Customises the way items look in list.
        private void cbPriceLists_Format(object sender, ListControlConvertEventArgs e)
        {
            e.Value = (e.ListItem as BusinessLayer.PriceList).TextID;
        }
    }
}
