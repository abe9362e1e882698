/*
 * Binds the connector manager's settings to this page's controls. LoadSettings reloads the
 * settings and fills every control while events are locked. Save writes the controls back and
 * persists them. Choosing an agenda runs ReloadAccountingYear, which refills the year and e-shop
 * connector boxes with their handlers muted and then loads the mapping collections once. Most
 * control events lead to SaveEnable, and the two folder boxes pass through CountWrongPath first,
 * whose counters hold saving back while a folder is missing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataConnectors.Configurations.Designer;
using Quaretix.InShop.DataExchange.DataConnectors;
using Quaretix.InShop.DataExchange.DataConnectors.Money;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.Modules.DataConnectorModuleLibrary;
using Quaretix.InShop.MoneyConnectors;
using static Quaretix.InShop.MoneyConnectors.MoneySetuper;

namespace Quaretix.InShop.Designer.Modules.MoneyConnectorModule
{
    /// <summary>
    /// The Money S3 connection's page: its settings (the connector manager's, kept in the Designer's
    /// settings) shown by LoadSettings and stored by Save; the program's path chooses the agendas,
    /// the agenda its years and e-shop connectors, and these the price lists and storerooms the
    /// mappings offer.
    /// </summary>
    public partial class ModuleControl
    {
        private readonly ComponentResourceManager resources = new ComponentResourceManager(typeof(ModuleControl));
        /// <summary>
        /// Created once in the constructor. Its Settings object is what every load, save, backup
        /// and restore here reads and writes, so it keeps its values between calls until
        /// LoadSettings reloads it.
        /// </summary>
        private readonly MoneyConnectorManager connectorManager;
        /// <summary>
        /// Save stores this field as the program's path, not any text box, so it must hold the
        /// current path before saving. It starts empty.
        /// </summary>
        private string moneyAppPath = String.Empty;
        /// <summary>
        /// The rows that the painting handlers check mapping cells against. The price-list grid's
        /// second column is checked against both price lists together, and the storeroom grid's
        /// against validStorerooms.
        /// </summary>
        private List<DatabaseRow> validPrices = new List<DatabaseRow>();
        private List<DatabaseRow> validExtendPrices = new List<DatabaseRow>();
        private List<DatabaseRow> validStorerooms = new List<DatabaseRow>();
        /// <summary>
        /// The chosen level shown in avleNewLevelParentLevel, or null for none. LoadSettings looks
        /// it up by the stored ID, and Save stores its UniqueID and Type.
        /// </summary>
        private Level selectedLevel;
        /// <summary>
        /// Set by ReloadAccountingYear while it refills the year and e-shop boxes. While it is set,
        /// their change handlers return early, so the mappings are loaded once after both are set
        /// rather than on each intermediate selection.
        /// </summary>
        private bool _EventLoadMappingCollectionsDisabled;
        /// <summary>
        /// When true, an agenda change neither reloads the years nor enables saving.
        /// </summary>
        private bool _cmbAgenda_EventIndexChangedDisabled;
        /// <summary>While above zero, changes of the controls are not the user's (SaveEnable).</summary>
        private int eventsLock;
        /// <summary>Above zero while the data folder (saveButtonEnablerData) or the libraries' folder
        /// (saveButtonEnablerDll) does not exist: the settings cannot be saved.</summary>
        private int saveButtonEnablerData;
        private int saveButtonEnablerDll;
        /// <summary>
        /// Whether the matching path is already counted in its saveButtonEnabler counter, so
        /// repeated changes to the same missing folder add one at most.
        /// </summary>
        private bool bWrongDataPathCounted;
        private bool bWrongDllPathCounted;

        public ModuleControl()
        {
            InitializeComponent();
            // Set before any level dialog is shown, so the category selector uses the same
            // infrastructure as the rest of the module.
            CategorySelectorHelper.Infrastructure = InstanceInfo.Infrastructure;
            connectorManager = new MoneyConnectorManager(InstanceInfo.Infrastructure, null);
        }

        /// <summary>
        /// A counter rather than a flag, so nested lock and unlock pairs balance. Every lockEvents
        /// call must be matched by unlockEvents, as LoadSettings does in a finally block.
        /// </summary>
        private void lockEvents()
        {
            eventsLock++;
        }

        private void unlockEvents()
        {
            eventsLock--;
        }

        /// <summary>
        /// Shows the stored settings (read anew), the agendas of the program stored (the standard
        /// location, and then the finder, when none is stored yet) and the mappings.
        /// </summary>
        public void LoadSettings()
        {
            MoneyConnectorManagerSettings settings = connectorManager.Settings;
            // Reloaded first, so the controls show the stored values rather than whatever the
            // shared Settings object currently holds in memory.
            settings.Reload();
            // Filling the controls raises their change events, and the lock marks those changes as
            // not the user's.
            lockEvents();
            try
            {
                tbxPassword.Text = settings.Password;
                tbxDllFilePath.Text = settings.DllPath;
                tbxDataPath.Text = settings.DataPath;
                tbxDefaultMoneyPriceList.Text = settings.DefaultMoneyPriceList;
                tbxSourceDataLocation.Text = settings.SourceDataLocation;
                tbxTargetDataLocation.Text = settings.TargetDataLocation;

                cbPriceWithVat.Checked = settings.UsePriceWithVat;
                cbSetDeliveryAddressInOrder.Checked = settings.SetDeliveryAddressInOrder;
                cbIsDeliveryAddressAsItem.Checked = settings.IsDeliveryAddressAsItem;
                txbDeliveryAddressItemDescription.Text = settings.DeliveryAddressItemDescription;
                avleOrderDescription.Text = settings.OrderDescription;
                cmbOrderDescription.Items.Clear();
                foreach (ExportOrderDescriptionFrom from in Enum.GetValues(typeof(ExportOrderDescriptionFrom)))
                    cmbOrderDescription.Items.Add(new UIMappingHelper.ItemObject(from, from.ToString()));
                // ComboBox finds SelectedItem with Equals, so this relies on ItemObject matching
                // by the wrapped enum value; the stored int is cast back to the enum to build it.
                cmbOrderDescription.SelectedItem = new UIMappingHelper.ItemObject((ExportOrderDescriptionFrom)settings.OrderDescriptionFrom);
                cmbExportOrderYears.Items.Clear();
                foreach (ExportOrderYear year in Enum.GetValues(typeof(ExportOrderYear)))
                    cmbExportOrderYears.Items.Add(new UIMappingHelper.ItemObject(year, year.ToString()));
                // Two stored flags map to three choices. AccountingYearFromMoney wins when both
                // are set, then AccountingYear, and otherwise All; Save writes them back so that
                // at most one is true.
                cmbExportOrderYears.SelectedItem = new UIMappingHelper.ItemObject(settings.UseAccountingYearFromMoney ? ExportOrderYear.AccountingYearFromMoney
                    : settings.UseAccountingYear ? ExportOrderYear.AccountingYear : ExportOrderYear.All);
                // the accounting year's dates have no default: this year's until they are stored
                DateTime yearFrom = settings["AccountingYearFrom"] as DateTime? ?? DateTime.MinValue;
                DateTime yearTo = settings["AccountingYearTo"] as DateTime? ?? DateTime.MinValue;
                // A missing value becomes DateTime.MinValue, which lies below the picker's
                // MinDate, so the range shows 1 January to 31 December of the current year.
                // Assigning a date below MinDate would make the picker throw.
                dtpAccountingYearFrom.Value = yearFrom < dtpAccountingYearFrom.MinDate ? new DateTime(DateTime.Today.Year, 1, 1) : yearFrom;
                dtpAccountingYearTo.Value = yearTo < dtpAccountingYearTo.MinDate ? new DateTime(DateTime.Today.Year, 12, 31) : yearTo;
                tbxOrderStateExportDisable.Text = settings.OrderStateExportDisable;
                tbxExternalHomeCurrency.Text = settings.HomeCurrency;
                cbItemsInSetAsItemsInOrder.Checked = settings.ItemsInSetAsItemsInOrder;
                cbxExportVolumeDiscount.Checked = settings.ExportVolumeDiscount;
                cbxExportBonusCode.Checked = settings.ExportBonusDiscount;
                cbxEuOss.Checked = settings.UseEuOss;
                chbVarSymbolTransferAllowed.Checked = settings.ExportVarSymbol;

                // An empty stored level means none. A lookup that finds nothing also gives null,
                // and the text is then left empty.
                selectedLevel = String.IsNullOrEmpty(settings.Level) ? null : InstanceInfo.Infrastructure.BusinessCore.GetLevelByExternalID(settings.Level);
                avleNewLevelParentLevel.Text = selectedLevel != null ? selectedLevel.Name : String.Empty;
                chbProductParameterAsSelectable.Checked = settings.ProductParameterAsSelectable;
                // Bound to the enum's values, so SelectedItem takes the stored LevelOrdering
                // directly and Save casts it back.
                cmbOrderingLevels.DataSource = Enum.GetValues(typeof(LevelOrdering));
                cmbOrderingLevels.SelectedItem = settings.LevelsOrdering;
                rdbRealState.Checked = settings.UseRealStateStockStage;
                // Save reads only rdbRealState; the assumed state is its negation.
                rdbAssumeState.Checked = !settings.UseRealStateStockStage;
                chbUseCountPlusOrders.Checked = settings.UseCountPlusOrders;
                chbUseCountMinusReservation.Checked = settings.UseCountMinusReservation;
                chbUseNotNegativeCount.Checked = settings.UseNotNegativeCount;
                chbUseDiscountAsAction.Checked = settings.UseDiscountAsAction;
                chbUseTreeAsDepartment.Checked = settings.UseTreeAsDepartment;
                chbCatNumfromPLU.Checked = settings.UseCatNumfromPLU;
                // Clamped into the control's range, because NumericUpDown.Value throws outside
                // Minimum..Maximum. For example, a stored value above Maximum shows as Maximum,
                // and the next Save stores that.
                nupDefaultAmountInStore.Value = Math.Max(nupDefaultAmountInStore.Minimum, Math.Min(nupDefaultAmountInStore.Maximum, settings.DefaultAmountInStore));
                chbImportWithSelectedLanguague.Checked = settings.ImportWithSelectedLanguague;
                cmbImportLanguage.DisplayMember = "Name";
                // The list is kept as the DataSource so the stored language ID can be matched
                // against it. With no match nothing is selected, and Save then stores -1.
                cmbImportLanguage.DataSource = InstanceInfo.Infrastructure.BusinessCore.GetLanguages().Cast<Language>().ToList();
                cmbImportLanguage.SelectedItem = ((List<Language>)cmbImportLanguage.DataSource).FirstOrDefault(l => l.IDLanguage == settings.ImportWithSelectedLanguagueID);
                aleCustomerMoneyCategory.Text = settings.CustomerMoneyCategory;
                cbLogService.Checked = settings.LogServiceEnable;
                // no location stored: the connector's templates as it is deployed
                tbxStylesheetTemplatesLocation.Text = String.IsNullOrEmpty(settings.StylesheetLocation) ? connectorManager.Setuper.ExportLocations.StylesheetLocation : settings.StylesheetLocation;

                // Either overload runs under the events lock, so any control changes it causes do
                // not count as the user's edits.
                if (String.IsNullOrEmpty(settings.MoneyAppPath))
                    SetMoneyAppPath(true);
                else
                    SetMoneyAppPath(settings.MoneyAppPath, false);
            }
            finally
            {
                // In finally, so a failure while filling the controls never leaves events locked.
                unlockEvents();
            }
            // Disabled only after unlocking, so the freshly loaded state counts as saved.
            // SaveSettings reads this flag to know whether anything changed.
            btnSaveChanges.Enabled = false;
            RefreshHistory();
        }

        /// <summary>
        /// The module is closed: changes not yet saved are saved.
        /// </summary>
        public void SaveSettings()
        {
            // The Save button's enabled state serves as the unsaved-changes flag.
            if (btnSaveChanges.Enabled)
                Save();
        }

        /// <summary>
        /// Stores the page's settings, the mappings of the grids shown among them.
        /// </summary>
        private void Save()
        {
            MoneyConnectorManagerSettings settings = connectorManager.Settings;
            settings.MoneyAppPath = moneyAppPath;
            settings.Password = tbxPassword.Text;
            settings.DllPath = tbxDllFilePath.Text;
            settings.DataPath = tbxDataPath.Text;
            settings.DefaultMoneyPriceList = tbxDefaultMoneyPriceList.Text;
            settings.SourceDataLocation = tbxSourceDataLocation.Text;
            settings.TargetDataLocation = tbxTargetDataLocation.Text;
            MoneyAgenda agenda = cmbAgenda.SelectedItem as MoneyAgenda;
            // With no agenda, an empty code is stored. Likewise an empty year and shop ID 0 are
            // stored below when nothing is chosen.
            settings.MoneyAgend = agenda != null ? agenda.Code : String.Empty;
            settings.MoneyYear = cmbYear.SelectedItem as string ?? String.Empty;
            MoneyEObchodConnector eShop = cmbIMoney.SelectedItem as MoneyEObchodConnector;
            settings.MoneyIShopID = eShop != null ? eShop.Shopid : 0;

            settings.UsePriceWithVat = cbPriceWithVat.Checked;
            settings.SetDeliveryAddressInOrder = cbSetDeliveryAddressInOrder.Checked;
            settings.IsDeliveryAddressAsItem = cbIsDeliveryAddressAsItem.Checked;
            settings.DeliveryAddressItemDescription = txbDeliveryAddressItemDescription.Text;
            settings.OrderDescription = avleOrderDescription.Text;
            settings.OrderDescriptionFrom = (int)GetExportOrderDescriptionFrom(ExportOrderDescriptionFrom.Text);
            ExportOrderYear orderYear = GetExportOrderYear(ExportOrderYear.All);
            // One choice becomes two flags, at most one of them true, matching how LoadSettings
            // reads them back.
            settings.UseAccountingYear = orderYear == ExportOrderYear.AccountingYear;
            settings.UseAccountingYearFromMoney = orderYear == ExportOrderYear.AccountingYearFromMoney;
            // .Date drops the time of day, so only calendar dates are stored.
            settings.AccountingYearFrom = dtpAccountingYearFrom.Value.Date;
            settings.AccountingYearTo = dtpAccountingYearTo.Value.Date;
            settings.OrderStateExportDisable = tbxOrderStateExportDisable.Text;
            settings.HomeCurrency = tbxExternalHomeCurrency.Text;
            settings.ItemsInSetAsItemsInOrder = cbItemsInSetAsItemsInOrder.Checked;
            settings.ExportVolumeDiscount = cbxExportVolumeDiscount.Checked;
            settings.ExportBonusDiscount = cbxExportBonusCode.Checked;
            settings.UseEuOss = cbxEuOss.Checked;
            settings.ExportVarSymbol = chbVarSymbolTransferAllowed.Checked;

            // With no level, an empty ID and type 0 are stored.
            settings.Level = selectedLevel != null ? selectedLevel.UniqueID : String.Empty;
            settings.LevelType = selectedLevel != null ? selectedLevel.Type : 0;
            settings.ProductParameterAsSelectable = chbProductParameterAsSelectable.Checked;
            // Left as stored when nothing is selected, since unboxing null to the enum would
            // throw.
            if (cmbOrderingLevels.SelectedItem != null)
                settings.LevelsOrdering = (LevelOrdering)cmbOrderingLevels.SelectedItem;
            settings.UseRealStateStockStage = rdbRealState.Checked;
            settings.UseCountPlusOrders = chbUseCountPlusOrders.Checked;
            settings.UseCountMinusReservation = chbUseCountMinusReservation.Checked;
            settings.UseNotNegativeCount = chbUseNotNegativeCount.Checked;
            settings.UseDiscountAsAction = chbUseDiscountAsAction.Checked;
            settings.UseTreeAsDepartment = chbUseTreeAsDepartment.Checked;
            settings.UseCatNumfromPLU = chbCatNumfromPLU.Checked;
            // The cast drops any fractional part of the decimal value.
            settings.DefaultAmountInStore = (int)nupDefaultAmountInStore.Value;
            settings.ImportWithSelectedLanguague = chbImportWithSelectedLanguague.Checked;
            Language language = cmbImportLanguage.SelectedItem as Language;
            settings.ImportWithSelectedLanguagueID = language != null ? language.IDLanguage : -1;
            settings.CustomerMoneyCategory = aleCustomerMoneyCategory.Text;
            settings.LogServiceEnable = cbLogService.Checked;
            settings.StylesheetLocation = tbxStylesheetTemplatesLocation.Text;

            // a grid is built only over an agenda: without one the stored mappings stay
            if (dgvPriceLists.Rows.Count > 0) settings.PriceListMapping = UIMappingHelper.GetMappingValues(dgvPriceLists);
            if (dgvCountries.Rows.Count > 0) settings.CountryMapping = UIMappingHelper.GetMappingValues(dgvCountries);
            if (dgvCurrencies.Rows.Count > 0) settings.CurrencyMapping = UIMappingHelper.GetMappingValues(dgvCurrencies);
            if (dgvMappingStorages.Rows.Count > 0) settings.StoreMapping = UIMappingHelper.GetMappingValues(dgvMappingStorages);
            // Persisted only after every property is set. The button is then disabled, so
            // SaveSettings does not save a second time.
            settings.Save();
            btnSaveChanges.Enabled = false;
        }

        /// <summary>
        /// The years and e-shop connectors of the agenda chosen (the stored ones selected), then its
        /// price lists and storerooms in the mappings.
        /// </summary>
        private void ReloadAccountingYear()
        {
            // If the box holds nothing, or something other than a MoneyAgenda, agenda is null and
            // both boxes below are emptied.
            MoneyAgenda agenda = cmbAgenda.SelectedItem as MoneyAgenda;
            _EventLoadMappingCollectionsDisabled = true;
            try
            {
                // Copies of the agenda's collections are bound. The stored year is selected only
                // if this agenda has it; otherwise the combo box keeps its default selection.
                cmbYear.DataSource = agenda != null ? new List<string>(agenda.Years) : null;
                if (agenda != null && agenda.Years.Contains(connectorManager.Settings.MoneyYear))
                    cmbYear.SelectedItem = connectorManager.Settings.MoneyYear;
                cmbIMoney.DisplayMember = "Name";
                cmbIMoney.DataSource = agenda != null ? new List<MoneyEObchodConnector>(agenda.EObchodConnectors) : null;
                // The stored shop if this agenda has it, otherwise its first connector, or null
                // when it has none.
                if (agenda != null)
                    cmbIMoney.SelectedItem = agenda.EObchodConnectors.FirstOrDefault(c => c.Shopid == connectorManager.Settings.MoneyIShopID) ?? agenda.EObchodConnectors.FirstOrDefault();
            }
            finally
            {
                // Cleared in finally, so a failing bind never leaves the year and e-shop handlers
                // muted.
                _EventLoadMappingCollectionsDisabled = false;
            }
            // Called once, after both boxes are settled, even when no agenda is selected.
            LoadMappingCollections();
            TryRefreshFormMenu();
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
                // Logged rather than rethrown, so a failing check never stops the agenda or year
                // change that triggered it.
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        private void btnSaveChanges_Click(object sender, EventArgs e)
        {
            Save();
        }

        private void AnyKeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+S calls Save directly, so it saves even while the Save button is disabled.
            if (e.Control && e.KeyCode == Keys.S)
                Save();
        }

        private void tsbExport_Click(object sender, EventArgs e)
        {
            // The three toolbar buttons differ only in the WizardMode they pass to ShowWizard.
            ShowWizard(WizardMode.Export);
        }

        private void tsbImport_Click(object sender, EventArgs e)
        {
            ShowWizard(WizardMode.Import);
        }

        private void tsbConvert_Click(object sender, EventArgs e)
        {
            ShowWizard(WizardMode.Convert);
        }

        private void tbsBackUpSetting_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog dialog = new SaveFileDialog { Filter = "XML|*.xml", FileName = "MoneyS3Settings.xml" })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    connectorManager.Settings.BackupSettings(connectorManager.Settings, dialog.FileName);
            }
        }

        private void tbsRestoreSetting_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog { Filter = "XML|*.xml" })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK) return;
                List<string> warnings;
                // Any result other than SetNotFound counts as restored: the settings are persisted
                // and the page is reloaded from them, which also disables Save.
                if (connectorManager.Settings.RestoreSettings(connectorManager.Settings, dialog.FileName, out warnings) != DataConnectorSettings.BackUpSettingsState.SetNotFound)
                {
                    connectorManager.Settings.Save();
                    LoadSettings();
                }
                // Warnings are shown whether or not the restore took place.
                if (warnings != null && warnings.Count > 0)
                    MessageBox.Show(String.Join(Environment.NewLine, warnings));
            }
        }

        private void btnFindMoneyAppPath_Click(object sender, EventArgs e)
        {
            // Only a path accepted in the finder marks the page as changed.
            if (ShowMoneyFinderForm(false))
                SaveEnable();
        }

        private void cmbAgenda_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_cmbAgenda_EventIndexChangedDisabled) return;
            // The years and connectors are reloaded before saving is enabled, so SaveEnable sees
            // the new selections.
            ReloadAccountingYear();
            SaveEnable();
        }

        private void cmbYear_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Year changes made by ReloadAccountingYear are ignored here, since it refreshes the
            // menu itself once both boxes are filled.
            if (_EventLoadMappingCollectionsDisabled) return;
            TryRefreshFormMenu();
            SaveEnable();
        }

        private void cmbIMoney_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Shop changes made during ReloadAccountingYear are skipped, because that method loads
            // the mappings itself afterwards.
            if (_EventLoadMappingCollectionsDisabled) return;
            LoadMappingCollections();
            SaveEnable();
        }

        private void tbxDataPath_TextChanged(object sender, EventArgs e)
        {
            // Each path has its own counter and counted flag, so a wrong data folder and a wrong
            // library folder are tracked separately.
            CountWrongPath(tbxDataPath.Text, ref saveButtonEnablerData, ref bWrongDataPathCounted);
        }

        private void tbxDllFilePath_TextChanged(object sender, EventArgs e)
        {
            CountWrongPath(tbxDllFilePath.Text, ref saveButtonEnablerDll, ref bWrongDllPathCounted);
        }

        /// <summary>
        /// A folder that does not exist is counted once (until it is mended), and saving waits for
        /// it.
        /// </summary>
        private void CountWrongPath(string folder, ref int counter, ref bool counted)
        {
            // Directory.Exists is false for an empty or malformed path, so an empty box also
            // counts as wrong.
            bool wrong = !Directory.Exists(folder);
            // Example: typing a missing data folder raises saveButtonEnablerData from 0 to 1 and
            // sets counted. Further wrong text leaves it at 1, and the first existing folder
            // brings it back to 0.
            if (wrong && !counted)
            {
                counter++;
                counted = true;
            }
            else if (!wrong && counter > 0)
            {
                counter--;
                counted = false;
            }
            // Runs on every change, right or wrong, after the counter is updated.
            SaveEnable();
        }

        private void txbPassword_TextChanged(object sender, EventArgs e)
        {
            SaveEnable();
        }

        private void AnyValueChanged(object sender, EventArgs e)
        {
            SaveEnable();
        }

        private void cbLogService_CheckedChanged(object sender, EventArgs e)
        {
            // The warning appears only when SaveEnable returns true and logging was just switched
            // off. Answering No turns logging back on, which raises this event again with Checked
            // true, so there is no second prompt.
            if (SaveEnable() && !cbLogService.Checked)
            {
                if (MessageBox.Show(InstanceInfo.Infrastructure.LanguageManager.GetString(3771), "Log service", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                    cbLogService.Checked = true;
            }
        }

        private void avleNewLevelParentLevel_TextChanged(object sender, EventArgs e)
        {
            SaveEnable();
            // The clear button is usable only while a level name is shown.
            btnUnselectLevel.Enabled = !String.IsNullOrEmpty(avleNewLevelParentLevel.Text);
        }

        private void btnSelectLevel_Click(object sender, EventArgs e)
        {
            // Only catalogue levels are offered. A cancelled dialog returns null and keeps the
            // current level, while a chosen one changes the text, whose handler enables saving.
            Level level = CategorySelectorHelper.ShowDialog(new List<EnumLevelType> { EnumLevelType.eCatalogue });
            if (level != null)
            {
                selectedLevel = level;
                avleNewLevelParentLevel.Text = level.Name;
            }
        }

        private void btnUnselectLevel_Click(object sender, EventArgs e)
        {
            selectedLevel = null;
            // Clearing the text raises avleNewLevelParentLevel_TextChanged, which disables this
            // button and enables saving.
            avleNewLevelParentLevel.Text = String.Empty;
        }

        private void dgv_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView grid = (DataGridView)sender;
            // Runs after an edit ends. Setting the cell value again raises CellValueChanged, so
            // dgv_CellValueChanged runs once more.
            if (grid.CurrentCell != null && grid.CurrentCell.Value != null)
                grid.CurrentCell.Value = grid.CurrentCell.Value.ToString().Replace(";", "");
        }

        private void dgv_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            SaveEnable();
        }

        private void dgvPriceLists_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // Only the second column's data cells are decorated; the header row, index -1, is
            // skipped.
            if (e.ColumnIndex == 1 && e.RowIndex >= 0)
            {
                // A combined list is built each time such a cell paints, so a value counts as
                // valid if it appears in either price list.
                List<DatabaseRow> valid = new List<DatabaseRow>(validPrices);
                valid.AddRange(validExtendPrices);
                DataGridViewCellValidDecorate(e, valid);
            }
        }

        private void dgvMappingStorages_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.ColumnIndex == 1 && e.RowIndex >= 0)
                DataGridViewCellValidDecorate(e, validStorerooms ?? new List<DatabaseRow>());
        }
    }
}
