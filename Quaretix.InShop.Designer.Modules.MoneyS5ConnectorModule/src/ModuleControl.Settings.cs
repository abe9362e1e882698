/*
 * Binds the Money S5 connector's stored settings to this page and writes them back. LoadSettings
 * reloads the connector manager's settings object and copies it into the controls with
 * eventsEnabled off, so filling the controls neither marks changes nor reloads mappings. Save
 * copies the controls back into the same object and persists it. The e-shop combo holds only the
 * stored e-shop until the database test fills it with the database's e-shops. Each later selection
 * updates eShopGUID and eShopName, and once events are on it resets ConnectedToMoneyDB, reloads
 * the mapping collections and refreshes the menu.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataConnectors.Configurations.Designer;
using Quaretix.InShop.DataExchange.DataConnectors;
using Quaretix.InShop.DataExchange.DataConnectors.MoneyS5;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.Modules.DataConnectorModuleLibrary;
using Quaretix.InShop.MoneyS5Connectors.Utils;
using Quaretix.InShop.MoneySxConnectors.Utils;

namespace Quaretix.InShop.Designer.Modules.MoneyS5ConnectorModule
{
    /// <summary>
    /// The Money S5 connection's page: its settings (the connector manager's, kept in the Designer's
    /// settings) shown by LoadSettings and stored by Save; the test of the database offers its
    /// e-shops, and the e-shop's code lists the mappings.
    /// </summary>
    public partial class ModuleControl
    {
        private readonly ComponentResourceManager resources = new ComponentResourceManager(typeof(ModuleControl));
        /// <summary>
        /// Created once in the constructor. Its Settings object is the one LoadSettings reloads and
        /// Save writes.
        /// </summary>
        private readonly MoneyS5ConnectorManager connectorManager;
        /// <summary>
        /// Empty means no e-shop is chosen: LoadSettings then shows an empty combo and skips the
        /// mappings, and Save stores the empty value.
        /// </summary>
        private string eShopGUID = String.Empty;
        private string eShopName = String.Empty;
        /// <summary>The e-shop's code lists were read from Money S5's database.</summary>
        private bool ConnectedToMoneyDB;
        /// <summary>Changes of the controls are the user's (not the page's loading).</summary>
        private bool eventsEnabled;
        /// <summary>
        /// Null when the stored Level is empty or no level is chosen. Save then stores an empty
        /// Level and LevelType 0.
        /// </summary>
        private Level selectedLevel;
        /// <summary>
        /// LoadSettings sets these lists to null before the mappings are read again, so no list
        /// from a previous load survives.
        /// </summary>
        private List<DatabaseRow> validPrices;
        private List<DatabaseRow> validVatRates;
        private List<DatabaseRow> validDeliveryMethods;
        private List<DatabaseRow> validPaymentMethods;
        private List<DatabaseRow> validLanguages;

        public ModuleControl()
        {
            InitializeComponent();
            // The helper takes its infrastructure through a static property, set here before any
            // control can use it.
            CategorySelectorHelper.Infrastructure = InstanceInfo.Infrastructure;
            connectorManager = new MoneyS5ConnectorManager(InstanceInfo.Infrastructure, null);
        }

        /// <summary>
        /// Shows the stored settings (read anew) and, when the database and e-shop are set, the
        /// mappings over the e-shop's code lists.
        /// </summary>
        public void LoadSettings()
        {
            MoneyS5ConnectorManagerSettings settings = connectorManager.Settings;
            // Reloading makes the controls show the stored values rather than whatever an earlier
            // edit left in the shared settings object.
            settings.Reload();
            // Assigning control values, cmbEShop.DataSource among them, raises change events. With
            // this flag off those handlers neither enable saving nor load mappings, and the
            // finally block turns it back on even if a setter throws.
            eventsEnabled = false;
            try
            {
                tbServerName.Text = settings.SQLServerName;
                tbInstanceName.Text = settings.SQLInstanceName;
                rbSQL.Checked = settings.SQLAuthorization;
                rbWA.Checked = !settings.SQLAuthorization;
                tbUID.Text = settings.SQLID;
                tbPassword.Text = settings.SQLPassword;
                tbDatabase.Text = settings.SQLDB;
                eShopGUID = settings.eShopGUID;
                eShopName = settings.eShopName;
                cmbEShop.DisplayMember = "Code";
                // At this point the combo's handler only copies the single row back into eShopGUID
                // and eShopName. With an empty list nothing is selected and both become empty.
                cmbEShop.DataSource = String.IsNullOrEmpty(eShopGUID) ? new List<DatabaseRow>() : new List<DatabaseRow> { new DatabaseRow(eShopGUID, eShopName) };

                cbPriceWithVat.Checked = settings.UsePriceWithVat;
                // A never-set value such as DateTime.MinValue lies below the picker's MinDate, and
                // assigning it would throw, so it is raised to MinDate.
                dtpOrderDateTimeIgnoreTo.Value = settings.OrderDateTimeIgnoreTo < dtpOrderDateTimeIgnoreTo.MinDate ? dtpOrderDateTimeIgnoreTo.MinDate : settings.OrderDateTimeIgnoreTo;
                selectedLevel = String.IsNullOrEmpty(settings.Level) ? null : InstanceInfo.Infrastructure.BusinessCore.GetLevelByExternalID(settings.Level);
                avleNewLevelParentLevel.Text = selectedLevel != null ? selectedLevel.Name : String.Empty;
                chbImageCategory.Checked = settings.ImportCategoryImg;
                tbFileDirectory.Text = settings.SourceFileLocationImgCategory;
                chbImageProduct.Checked = settings.ImportProductImg;
                tbFileDirectory2.Text = settings.SourceFileLocationImgProduct;
                chbImageDBProduct.Checked = settings.ImportProductImgDB;
                chbAttachmentDBProduct.Checked = settings.ImportProductAttachmentDB;
                tbFileDirectoryDB.Text = settings.SourceFileLocationFromDB;
                chbPrioritizeImageFromDB.Checked = settings.PrioritizeImageFromDB;
                cbLogService.Checked = settings.LogServiceEnable;

                ConnectedToMoneyDB = false;
                validPrices = validVatRates = validDeliveryMethods = validPaymentMethods = validLanguages = null;
                // Mappings are read only for a stored e-shop. The Try wrapper logs failures so the
                // page still finishes loading.
                if (!String.IsNullOrEmpty(eShopGUID))
                    TryLoadMappingCollections();
            }
            finally
            {
                eventsEnabled = true;
            }
            // Cleared after the controls are filled, so a freshly loaded page has nothing to save.
            btnSaveChanges.Enabled = false;
            TryRefreshFormMenu();
            RefreshHistory();
        }

        /// <summary>
        /// The module is closed: changes not yet saved are saved.
        /// </summary>
        public void SaveSettings()
        {
            // The save button's enabled state serves as the unsaved-changes flag: LoadSettings and
            // Save clear it.
            if (btnSaveChanges.Enabled)
                Save();
        }

        /// <summary>
        /// Stores the page's settings, the mappings of the grids shown among them.
        /// </summary>
        private void Save()
        {
            MoneyS5ConnectorManagerSettings settings = connectorManager.Settings;
            settings.SQLServerName = tbServerName.Text;
            settings.SQLInstanceName = tbInstanceName.Text;
            settings.SQLAuthorization = rbSQL.Checked;
            settings.SQLID = tbUID.Text;
            settings.SQLPassword = tbPassword.Text;
            settings.SQLDB = tbDatabase.Text;
            // Kept in step with the combo by cmbEShop_SelectedIndexChanged.
            settings.eShopGUID = eShopGUID;
            settings.eShopName = eShopName;

            settings.UsePriceWithVat = cbPriceWithVat.Checked;
            // Only the day is kept; the picker's time part is dropped.
            settings.OrderDateTimeIgnoreTo = dtpOrderDateTimeIgnoreTo.Value.Date;
            settings.Level = selectedLevel != null ? selectedLevel.UniqueID : String.Empty;
            settings.LevelType = selectedLevel != null ? selectedLevel.Type : 0;
            settings.ImportCategoryImg = chbImageCategory.Checked;
            settings.SourceFileLocationImgCategory = tbFileDirectory.Text;
            settings.ImportProductImg = chbImageProduct.Checked;
            settings.SourceFileLocationImgProduct = tbFileDirectory2.Text;
            settings.ImportProductImgDB = chbImageDBProduct.Checked;
            settings.ImportProductAttachmentDB = chbAttachmentDBProduct.Checked;
            settings.SourceFileLocationFromDB = tbFileDirectoryDB.Text;
            settings.PrioritizeImageFromDB = chbPrioritizeImageFromDB.Checked;
            settings.LogServiceEnable = cbLogService.Checked;

            // a grid is built only over the e-shop's code lists: without them the stored mappings stay
            if (dgvVatRates.Rows.Count > 0) settings.VatRateMapping = UIMappingHelper.GetMappingValues(dgvVatRates);
            if (dgvPriceLists.Rows.Count > 0) settings.PriceListMapping = UIMappingHelper.GetMappingValues(dgvPriceLists);
            if (dgvCountries.Rows.Count > 0) settings.CountryMapping = UIMappingHelper.GetMappingValues(dgvCountries);
            if (dgvCurrencies.Rows.Count > 0) settings.CurrencyMapping = UIMappingHelper.GetMappingValues(dgvCurrencies);
            if (dgvDeliveryMethods.Rows.Count > 0) settings.DeliveryMethodsMapping = UIMappingHelper.GetMappingValues(dgvDeliveryMethods);
            if (dgvPaymentMethods.Rows.Count > 0) settings.PaymentsMapping = UIMappingHelper.GetMappingValues(dgvPaymentMethods);
            if (dgvLanguages.Rows.Count > 0) settings.LanguagesMapping = UIMappingHelper.GetMappingValues(dgvLanguages);
            // The button is disabled only after this returns, so if persisting throws, the changes
            // stay marked unsaved.
            settings.Save();
            btnSaveChanges.Enabled = false;
        }

        /// <summary>
        /// Server and instance as Money S5's database is reached ("server\instance", or the server).
        /// </summary>
        private string getGUI_SQLFullName()
        {
            // For example, server "SRV" with instance "S5" gives "SRV\S5", and an empty instance
            // gives just "SRV".
            return String.IsNullOrEmpty(tbInstanceName.Text) ? tbServerName.Text : tbServerName.Text + "\\" + tbInstanceName.Text;
        }

        private void RefreshDataInModules()
        {
            // Asks the modules identified by these fixed GUIDs to run their Refresh method. The
            // last call also passes "Manufacturers,Properties".
            InstanceInfo.Infrastructure.ModuleManager.InterModuleMethodInvoker.InvokeModuleMethod(new Guid("BD1E444F-3E8F-4637-88DF-8ACCA26E8DE9"), false, "Refresh");
            InstanceInfo.Infrastructure.ModuleManager.InterModuleMethodInvoker.InvokeModuleMethod(new Guid("7B5C485D-35E2-437b-96D9-74874800D58E"), false, "Refresh");
            InstanceInfo.Infrastructure.ModuleManager.InterModuleMethodInvoker.InvokeModuleMethod(new Guid("2691A3A4-0AF7-462b-9BC8-71919F7EB9AF"), false, "Refresh");
            InstanceInfo.Infrastructure.ModuleManager.InterModuleMethodInvoker.InvokeModuleMethod(new Guid("1D518F87-CD77-405d-97EE-C0621487B75A"), false, "Refresh");
            InstanceInfo.Infrastructure.ModuleManager.InterModuleMethodInvoker.InvokeModuleMethod(new Guid("FDFE6679-F551-4773-96A9-3E84B009E92F"), false, "Refresh", "Manufacturers,Properties");
        }

        /// <summary>
        /// LoadMappingCollections lets a failure other than an unreachable database through: it is
        /// logged.
        /// </summary>
        private void TryLoadMappingCollections()
        {
            try
            {
                // Any exception is logged and not rethrown, so the caller carries on.
                LoadMappingCollections();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        /// <summary>
        /// RefreshFormMenu asks the convertor whether the old connection's data are converted; a
        /// failure of it is logged.
        /// </summary>
        private void TryRefreshFormMenu()
        {
            try
            {
                RefreshFormMenu();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        /// <summary>
        /// Tests the database set (it must hold Money's e-shop views) and offers its e-shops; the
        /// stored e-shop is chosen again, else the first.
        /// </summary>
        private void btnTestJetsoftMoney_Click(object sender, EventArgs e)
        {
            string message;
            // Checks the connection and the database kind first. The out message carries the
            // reason shown when the check fails.
            if (!MoneySxAccess.DBIsMoneySx(tbDatabase.Text, getGUI_SQLFullName(), rbWA.Checked, tbPassword.Text, tbUID.Text, out message))
            {
                // The warning appends the reason returned by the check.
                MessageBox.Show("Nelze se připojit k DB Money S5 nebo to není DB Money S5.\n\n" + message, "Money S5", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            try
            {
                MoneyS5Access da = new MoneyS5Access(tbDatabase.Text, getGUI_SQLFullName(), rbWA.Checked, tbPassword.Text, tbUID.Text);
                // The access object takes its SQL commands from the connector manager's setuper
                // before it queries the e-shops.
                da.SQLAccesCommands = connectorManager.Setuper.SQLAccessCommands;
                List<DatabaseRow> eShops = da.GetEShops();
                // Copied before the data source changes, because assigning DataSource can raise
                // SelectedIndexChanged, which overwrites eShopGUID with the newly selected row.
                string stored = eShopGUID;
                cmbEShop.DataSource = eShops;
                // For example, a stored ID found among the rows selects that row, and one not
                // found selects the first. An empty list gives null.
                DatabaseRow chosen = eShops.Find(s => s.ID == stored) ?? (eShops.Count > 0 ? eShops[0] : null);
                cmbEShop.SelectedItem = chosen;
                // With nothing to select, no selection change may be raised, so the handler is
                // called directly to clear the e-shop fields and refresh the page.
                if (chosen == null)
                    cmbEShop_SelectedIndexChanged(cmbEShop, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                // Failures after the check, such as reading the e-shops, are shown as a warning,
                // and the combo keeps whatever it held.
                MessageBox.Show(ex.Message, "Money S5", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void cmbEShop_SelectedIndexChanged(object sender, EventArgs e)
        {
            DatabaseRow eShop = cmbEShop.SelectedItem as DatabaseRow;
            // Copied before the eventsEnabled test, so the fields follow the combo even while
            // LoadSettings fills it.
            eShopGUID = eShop != null ? eShop.ID : String.Empty;
            eShopName = eShop != null ? eShop.Code : String.Empty;
            if (!eventsEnabled) return;
            SaveEnable();
            // Reset before the mappings are read again for the newly chosen e-shop.
            ConnectedToMoneyDB = false;
            if (eShop != null)
                TryLoadMappingCollections();
            // The menu is refreshed even when no e-shop is selected.
            TryRefreshFormMenu();
        }

        private void AnyValueChanged(object sender, EventArgs e)
        {
            // Shared handler for the page's editable controls: any change enables saving.
            SaveEnable();
        }

        private void btnUnselectLevel_Click(object sender, EventArgs e)
        {
            // Save then stores an empty Level and LevelType 0.
            selectedLevel = null;
            avleNewLevelParentLevel.Text = String.Empty;
        }
    }
}
