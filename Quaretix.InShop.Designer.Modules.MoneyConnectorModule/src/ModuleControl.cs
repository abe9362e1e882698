/*
 * Configures the connector between the e-shop and an external accounting program inside a Windows
 * Forms user control. It finds the program's executable, loads its agendas into combo boxes, fills
 * mapping grids for price lists, countries, currencies and storerooms, and starts the conversion
 * or data exchange wizards. SetMoneyAppPath fills cmbAgenda and then calls ReloadAccountingYear.
 * Once an agenda, a year and a connector are selected, LoadMappingCollections rebuilds the grids
 * and RefreshFormMenu decides which toolbar buttons are enabled. The members share moneyAppPath,
 * the cached lists validPrices, validExtendPrices and validStorerooms, the counters checked by
 * SaveEnable, and the "MoneyConnectorReady" property that showWarning and hideWarning persist.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataConnectors.Configurations.Designer;
using Quaretix.InShop.DataExchange.DataConnectors;
using Quaretix.InShop.DataExchange.DataConnectors.Money;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.Modules.DataConnectorModuleLibrary;
using Quaretix.InShop.Designer.Modules.MoneyConnectorModule.DataConvertorWizard;
using Quaretix.InShop.MoneyConnectors;
using static Quaretix.InShop.MoneyConnectors.MoneySetuper;

namespace Quaretix.InShop.Designer.Modules.MoneyConnectorModule
{
    public partial class ModuleControl : UserControl
    {
        /// <summary>
        /// Keeps the lambda currently attached to btnErrorAgends.Click so that SetMoneyAppPath can
        /// detach it before attaching a new one; without it, each reload would stack another
        /// handler and the error dialog would open once per stacked handler.
        /// </summary>
        private EventHandler btnErrorAgendsClickHandler;

        /// <summary>
        /// Asks five other modules, each identified by a fixed GUID, to run their "Refresh" method
        /// through the inter-module invoker; ShowWizard calls this only when an exchange wizard
        /// reports changed data. The last call also passes the argument string
        /// "Manufacturers,Properties".
        /// </summary>
        private void RefreshDataInModules()
        {
            InstanceInfo.Infrastructure.ModuleManager.InterModuleMethodInvoker.InvokeModuleMethod(new Guid("BD1E444F-3E8F-4637-88DF-8ACCA26E8DE9"), false, "Refresh");
            InstanceInfo.Infrastructure.ModuleManager.InterModuleMethodInvoker.InvokeModuleMethod(new Guid("7B5C485D-35E2-437b-96D9-74874800D58E"), false, "Refresh");
            InstanceInfo.Infrastructure.ModuleManager.InterModuleMethodInvoker.InvokeModuleMethod(new Guid("2691A3A4-0AF7-462b-9BC8-71919F7EB9AF"), false, "Refresh");
            InstanceInfo.Infrastructure.ModuleManager.InterModuleMethodInvoker.InvokeModuleMethod(new Guid("1D518F87-CD77-405d-97EE-C0621487B75A"), false, "Refresh");
            InstanceInfo.Infrastructure.ModuleManager.InterModuleMethodInvoker.InvokeModuleMethod(new Guid("FDFE6679-F551-4773-96A9-3E84B009E92F"), false, "Refresh", "Manufacturers,Properties");
        }


        /// <summary>
        /// Uklada do internich promenych validni hodnoty ciselniku z aktualni agendy a obecne ciselniky z ESHOP
        /// </summary>        
        private void LoadMappingCollections()
        {
            // When _EventLoadMappingCollectionsDisabled is set, the method returns at once,
            // leaving the grids and the cached valid lists as they were.
            if (_EventLoadMappingCollectionsDisabled) return;

            // All four conditions must hold (a program path, and a selected agenda, year and
            // connector); otherwise nothing is reloaded and the previous validPrices,
            // validExtendPrices and validStorerooms stay in place.
            if (!string.IsNullOrEmpty(moneyAppPath) && cmbAgenda.SelectedItem != null && cmbYear.SelectedItem != null && cmbIMoney.SelectedItem != null)
            {
                // The selected connector's Shopid scopes every price list query below to this
                // e-shop.
                int eshopId = ((MoneyEObchodConnector)cmbIMoney.SelectedItem).Shopid;
                MoneyAgenda agend = (MoneyAgenda)cmbAgenda.SelectedItem;

                // These overloads take only the shop id, unlike the click handler below, which
                // passes the agenda code, path, password, DLL path and data path; both results are
                // stored in fields that CreateContextMenuPriceLists reads.
                validPrices = agend.GetBasicPriceLists(eshopId);
                validExtendPrices = agend.GetExtendedPriceListsWihoutBasic(eshopId);
                // Must come after the two assignments above, because the menu is built from
                // validPrices and validExtendPrices.
                CreateContextMenuPriceLists();


                // The grid's list of allowed values is the basic price lists followed by all price
                // lists of the agenda, with no duplicates removed; for example, 2 basic and 5
                // total lists give 7 entries.
                List<DatabaseRow> validValues = new List<DatabaseRow>(validPrices);
                validValues.AddRange(agend.GetAllPriceLists(eshopId));

                // A failure to read storerooms only shows a warning and loading goes on;
                // validStorerooms then keeps whatever value it held before, and that value is used
                // for the storeroom menu and grid.
                try
                {
                    validStorerooms = agend.StoreroomList;
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Nelze získat seznam skladů z Money Sx. \n\n" + ex.Message, "Chyba při komunkaci s DB Money Sx!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                // Builds the storeroom grid's context menu from the storeroom list of the selected
                // agenda.
                UIMappingHelper.CreateContextMenu(dgvMappingStorages, validStorerooms);

                // Each call pairs an e-shop collection from BusinessCore with the saved mapping
                // from the settings, the allowed values (null for countries and currencies) and a
                // lambda giving the row text. Each lambda casts to the collection's item type.
                UIMappingHelper.BuildDataGridViewRow(dgvPriceLists, InstanceInfo.Infrastructure.BusinessCore.GetPriceLists(), connectorManager.Settings.PriceListMapping, validValues, (o => ((PriceList)o).Description));
                UIMappingHelper.BuildDataGridViewRow(dgvCountries, InstanceInfo.Infrastructure.BusinessCore.GetCountries(), connectorManager.Settings.CountryMapping, null, (o => ((Country)o).Name));
                UIMappingHelper.BuildDataGridViewRow(dgvCurrencies, InstanceInfo.Infrastructure.BusinessCore.GetCurrencies(), connectorManager.Settings.CurrencyMapping, null, (o => ((Currency)o).Code));
                UIMappingHelper.BuildDataGridViewRow(dgvMappingStorages, InstanceInfo.Infrastructure.BusinessCore.GetStorerooms(), connectorManager.Settings.StoreMapping, validStorerooms, (o => ((Storeroom)o).Name));
            }
        }

        /// <summary>
        /// Builds the price list grid's menu from the basic and extended lists together. A copy of
        /// validPrices is made, so AddRange does not extend the cached field.
        /// </summary>
        private void CreateContextMenuPriceLists()
        {
            List<DatabaseRow> validExpPricesForUIMapKontextMenu = new List<DatabaseRow>(validPrices);
            validExpPricesForUIMapKontextMenu.AddRange(validExtendPrices);

            // Both the menu creation (with localized caption 860 and the flag true) and
            // AddToContextMenu receive the same combined list.
            UIMappingHelper.CreateContextMenu(dgvPriceLists, validExpPricesForUIMapKontextMenu, InstanceInfo.Infrastructure.LanguageManager.GetString(860/*Rozšířené prodejní ceníky*/), true);
            UIMappingHelper.AddToContextMenu(dgvPriceLists, validExpPricesForUIMapKontextMenu);

            // The separator is added only when the menu already has items, so an empty menu does
            // not begin with a separator; the refresh item is appended after it.
            if (dgvPriceLists.ContextMenuStrip.Items.Count > 0)
                dgvPriceLists.ContextMenuStrip.Items.Add(new ToolStripSeparator());
            ToolStripMenuItem toolStripMenuItemPriceLists = new ToolStripMenuItem();
            toolStripMenuItemPriceLists.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(4005); //Aktualizovat rozšířené ceníky probíhající agendy
            toolStripMenuItemPriceLists.Click += toolStripMenuItemPriceLists_Click;
            dgvPriceLists.ContextMenuStrip.Items.Add(toolStripMenuItemPriceLists);
        }

        /// <summary>
        /// Reloads the price lists for the selected agenda using the overloads that take the agenda
        /// code, program path, password, DLL path and data path from the settings. It then rebuilds
        /// only the context menu; the grid rows and their allowed values from
        /// LoadMappingCollections are not rebuilt here.
        /// </summary>
        private void toolStripMenuItemPriceLists_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(moneyAppPath) && cmbAgenda.SelectedItem != null && cmbYear.SelectedItem != null && cmbIMoney.SelectedItem != null)
            {
                MoneyAgenda agend = (MoneyAgenda)cmbAgenda.SelectedItem;
                int eshopId = ((MoneyEObchodConnector)cmbIMoney.SelectedItem).Shopid;

                validPrices = agend.GetBasicPriceLists(agend.Code, eshopId, moneyAppPath, connectorManager.Settings.Password, connectorManager.Settings.DllPath, connectorManager.Settings.DataPath);
                validExtendPrices = agend.GetExtendedPriceListsWihoutBasic(agend.Code, eshopId, moneyAppPath, connectorManager.Settings.Password, connectorManager.Settings.DllPath, connectorManager.Settings.DataPath);

                CreateContextMenuPriceLists();

            }
        }

        /// <summary>
        /// Zobrazuje stav mapovani agendce, urychlovac pro rychle opetovne spusteni exportu
        /// </summary>
        private void RefreshFormMenu()
        {
            // Without both an agenda and a year, all three toolbar buttons are disabled and the
            // SetupNotReady warning is shown, which also stores MoneyConnectorReady as false.
            if (cmbAgenda.SelectedItem == null || cmbYear.SelectedItem == null)
            {
                tsbExport.Enabled = false;
                tsbImport.Enabled = false;
                tsbConvert.Enabled = false;   // I kdyz muze byt nutné z DB Zoneru vyhodit duplicity silone pri importu starym pozadim!

                showWarning(DCWarningSetupEnum.SetupNotReady);
                return;
            }
            ((MoneyConnectorConvertor)connectorManager.Convertor).Agenda = cmbAgenda.SelectedItem != null ? ((MoneyAgenda)cmbAgenda.SelectedItem).Code : "";
            // The convertor's Agenda is assigned just above so that IsConvertRequire checks the
            // selected agenda. An exception from the check is shown in a message box, and the
            // buttons keep their previous state.
            try
            {
                // While a conversion is required, only the Convert button stays enabled, so export
                // and import cannot run first.
                if (connectorManager.Convertor.IsConvertRequire())
                {
                    tsbExport.Enabled = false;
                    tsbImport.Enabled = false;
                    tsbConvert.Enabled = true;
                    showWarning(DCWarningSetupEnum.ConvertRequired);
                    return;
                }
                // With no conversion pending, all three actions are enabled and the warning is
                // hidden, which stores MoneyConnectorReady as true.
                tsbExport.Enabled = true;
                tsbImport.Enabled = true;
                tsbConvert.Enabled = true;
                hideWarning();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Looks the key up in the "Exchanges" section, first as "MoneyConnectorModule.&lt;key&gt;"
        /// and then as "DataConnectorModuleLibrary.&lt;key&gt;", and returns def when both are null
        /// or empty or when no LanguageManager exists. For example, getText("msgConvertRequired",
        /// fallback) returns fallback only if neither prefixed key has text.
        /// </summary>
        private string getText(string key, string def)
        {
            if (InstanceInfo.Infrastructure.LanguageManager != null)
            {
                string txt = InstanceInfo.Infrastructure.LanguageManager.GetString("Exchanges", "MoneyConnectorModule." + key);
                if (string.IsNullOrEmpty(txt))
                    txt = InstanceInfo.Infrastructure.LanguageManager.GetString("Exchanges", "DataConnectorModuleLibrary." + key);
                if (string.IsNullOrEmpty(txt))
                    return def;
                else
                    return txt;
            }
            else return def;
        }


        /// <summary>
        /// Shows the warning panel and persists MoneyConnectorReady as false, so the stored flag
        /// matches the panel's visibility as hideWarning sets it. An enum value other than the two
        /// handled cases leaves the caption and message unchanged.
        /// </summary>
        private void showWarning(DCWarningSetupEnum warning)
        {
            this.warningControl.Visible = true;
            InstanceInfo.Infrastructure.FormPlacementManager.saveProperty(null, string.Empty, "MoneyConnectorReady", false);

            switch (warning)
            {
                case DCWarningSetupEnum.SetupNotReady:
                    warningControl.Caption = getText("captionMainSetupMissing", "Chybí základní údaje propojení");
                    warningControl.Message = getText("msgMainSetupMissing", "Není zvolena agenda nebo účetní rok používaný v Money. Tento údaj je nutný k propojení s Money!");
                    break;
                case DCWarningSetupEnum.ConvertRequired:
                    warningControl.Caption = getText("captionConvertRequired", "Nebyl proveden přechod ze starého propojení");
                    warningControl.Message = getText("msgConvertRequired", "Je zapotřebí provést přechod ze starého propojení nebo v průvodci přechodem zvolit, že nebylo staré propojení používáno.");
                    break;
            }
        }

        /// <summary>
        /// Counterpart of showWarning: hides the panel and stores MoneyConnectorReady as true.
        /// </summary>
        private void hideWarning()
        {
            this.warningControl.Visible = false;
            InstanceInfo.Infrastructure.FormPlacementManager.saveProperty(null, string.Empty, "MoneyConnectorReady", true);
        }

        /// <summary>
        /// Runs the conversion dialog for WizardMode.Unknown and the exchange wizard for other
        /// modes. It first checks the "money" restriction, then calls Save so that GenerateConfig
        /// validates the settings currently shown in the UI. Exceptions are logged through
        /// ProtocolSender and not shown to the user.
        /// </summary>
        public void ShowWizard(WizardMode wizardMode)
        {
            try
            {
                //Licence - pozn. check jen pro export a import. Měn a obrazku neomezen
                if (!ESRestrictionChecker.CheckRestrictions(InstanceInfo.Infrastructure, "money", false)) return;

                Save();
                // If the result is null, nothing happens at all; if it is invalid, its text is
                // shown in a message box.
                ValidResult validData = connectorManager.GenerateConfig();

                if (validData != null && validData.IsValid)
                {
                    // Stays false for the conversion branch, so other modules are refreshed only
                    // after an exchange wizard reports changes.
                    bool dataWereChanged = false;

                    if (wizardMode == WizardMode.Unknown)//Konverze
                    {
                        DataConvertorForm dataConvertorFormDialog = new DataConvertorForm(connectorManager.Convertor);
                        // Key data is opened before the dialog and closed in the finally block,
                        // even if the dialog or a nested wizard throws. A wizard requested by the
                        // conversion form runs recursively while the key data is still open, and
                        // it repeats the restriction check, Save and GenerateConfig.
                        connectorManager.Convertor.OpenKeyDataEncrypted();
                        {
                            try
                            {
                                dataConvertorFormDialog.ShowDialog(ParentForm);

                                if (dataConvertorFormDialog.OpenWizard.HasValue)
                                    ShowWizard(dataConvertorFormDialog.OpenWizard.Value);
                            }
                            finally
                            {
                                connectorManager.Convertor.CloseKeyDataEncrypted();
                            }
                        }

                        // The conversion may change whether IsConvertRequire is still true, so the
                        // toolbar state is recomputed afterwards.
                        RefreshFormMenu();
                    }
                    else
                    {
                        //Generovani dat pro export a import
                        ExchangeWizard exchWizard = new ExchangeWizard(wizardMode, connectorManager);
                        exchWizard.ShowDialog(ParentForm);

                        // Only a wizard that changed data records "Money" as the last used
                        // exchange and later triggers RefreshDataInModules.
                        dataWereChanged = exchWizard.DataWereChanged;
                        if (dataWereChanged)
                            InstanceInfo.Infrastructure.FormPlacementManager.saveProperty(null, string.Empty, "LastUsedES", "Money");
                    }

                    // The history view is refreshed after either branch, even when nothing
                    // changed.
                    RefreshHistory();
                    if (dataWereChanged)
                        RefreshDataInModules();
                }
                else
                {
                    if (validData != null)
                        MessageBox.Show(validData.ToString());
                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        private void RefreshHistory()
        {
            logProtocolExplorer1.DataRefresh();
        }

        /// <summary>
        /// Returns the enum stored in the selected ItemObject, or defaultValue when nothing is
        /// selected or the item is not an ItemObject; an Item of another type makes the cast throw.
        /// </summary>
        private ExportOrderYear GetExportOrderYear(ExportOrderYear defaultValue)
        {
            UIMappingHelper.ItemObject itemObject = cmbExportOrderYears.SelectedItem as UIMappingHelper.ItemObject;
            if (itemObject == null) return defaultValue;

            return (ExportOrderYear)itemObject.Item;
        }

        /// <summary>
        /// Same pattern as GetExportOrderYear, for the order description source combo.
        /// </summary>
        private ExportOrderDescriptionFrom GetExportOrderDescriptionFrom(ExportOrderDescriptionFrom defaultValue)
        {
            UIMappingHelper.ItemObject itemObject = cmbOrderDescription.SelectedItem as UIMappingHelper.ItemObject;
            if (itemObject == null) return defaultValue;

            return (ExportOrderDescriptionFrom)itemObject.Item;
        }

        /// <summary>
        /// Saving and conversion are allowed only when eventsLock and both path counters are zero;
        /// for example, eventsLock = 1 during loading keeps both buttons disabled. On success it
        /// also clears the two wrong-path flags, and it returns whether saving was enabled.
        /// </summary>
        private bool SaveEnable()
        {
            if (eventsLock == 0 && saveButtonEnablerData == 0 && saveButtonEnablerDll == 0)
            {
                btnSaveChanges.Enabled = true;
                tsbConvert.Enabled = true;
                bWrongDataPathCounted = false;
                bWrongDllPathCounted = false;
                return true;
            }
            else
            {
                btnSaveChanges.Enabled = false;
                tsbConvert.Enabled = false;
                return false;
            }
        }

        /// <summary>
        /// Builds the default executable location under the Program Files folder and tries it,
        /// optionally opening the finder form if it is absent.
        /// </summary>
        private bool SetMoneyAppPath(bool autoShowMoneyFinderForm)
        {
            return SetMoneyAppPath(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "Solitea\\Money S3\\MonS3.exe"), autoShowMoneyFinderForm);
        }

        /// <summary>
        /// Clears the selections and data sources of all three combos and empties moneyAppPath
        /// before checking the file, so a path that does not exist leaves the control with no
        /// agendas and an empty path.
        /// </summary>
        private bool SetMoneyAppPath(string moneyAppPath, bool autoShowMoneyFinderForm)
        {
            cmbIMoney.SelectedItem = null;
            cmbYear.SelectedItem = null;
            cmbAgenda.SelectedItem = null;

            cmbAgenda.DataSource = null;
            cmbYear.DataSource = null;
            cmbIMoney.DataSource = null;
            this.moneyAppPath = String.Empty;
            if (!String.IsNullOrEmpty(moneyAppPath) && System.IO.File.Exists(moneyAppPath))
            {
                try
                {
                    this.moneyAppPath = moneyAppPath;
                    tbxMoneyS3AppPath.Text = this.moneyAppPath;


                    // Agendas are read with the password, DLL path and data path from the
                    // connector settings.
                    List<MoneyAgenda> moneyAgends = MoneySetuper.GetAgends(moneyAppPath, connectorManager.Settings.Password, connectorManager.Settings.DllPath, connectorManager.Settings.DataPath);

                    // Stops at the first agenda that has error messages; a single such agenda is
                    // enough to show the error button.
                    bool agendaErrorExists = false;
                    foreach (MoneyAgenda agenda in moneyAgends)
                    {
                        if (agenda.ErrorMesagess != null && agenda.ErrorMesagess.Count > 0)
                        {
                            agendaErrorExists = true;
                            break;
                        }
                    }

                    btnErrorAgends.Visible = agendaErrorExists;
                    // Any previous handler is removed before a new one is attached, so at most one
                    // handler is attached to the button.
                    if (btnErrorAgendsClickHandler != null)
                    {
                        btnErrorAgends.Click -= btnErrorAgendsClickHandler;
                        btnErrorAgendsClickHandler = null;
                    }
                    if (agendaErrorExists)
                    {
                        // The lambda captures this call's moneyAgends, so the dialog lists the
                        // errors from the most recent load, gathered in agenda order.
                        btnErrorAgendsClickHandler = (sender, args) =>
                        {
                            AgendErrorsForm errorsForm = new AgendErrorsForm();
                            List<string> errorsList = new List<string>();
                            foreach (MoneyAgenda agenda in moneyAgends)
                            {
                                if (agenda.ErrorMesagess != null && agenda.ErrorMesagess.Count > 0)
                                {
                                    foreach (string error in agenda.ErrorMesagess)
                                    {
                                        errorsList.Add(error);
                                    }
                                }
                            }
                            errorsForm.SetErrors(errorsList);
                            errorsForm.ShowDialog();
                        };
                        btnErrorAgends.Click += btnErrorAgendsClickHandler;
                    }

                    // Suppresses cmbAgenda's index-changed handling while the data source is bound
                    // and the index is reset to -1; the finally block lifts the suppression even
                    // if binding throws.
                    _cmbAgenda_EventIndexChangedDisabled = true;
                    try
                    {
                        cmbAgenda.ValueMember = "Code";
                        cmbAgenda.DisplayMember = "Name";
                        cmbAgenda.DataSource = moneyAgends;

                        cmbAgenda.SelectedIndex = -1;
                    }
                    finally
                    {
                        _cmbAgenda_EventIndexChangedDisabled = false;
                    }

                    // Restores the saved agenda by Code, looked up in MoneySetuper.Agends; if no
                    // code matches, FirstOrDefault yields null and no agenda is selected. Without
                    // a saved code, the first item is chosen if any exists.
                    if (!String.IsNullOrEmpty(connectorManager.Settings.MoneyAgend))
                    {
                        cmbAgenda.SelectedItem = MoneySetuper.Agends.FirstOrDefault(x => x.Code == connectorManager.Settings.MoneyAgend);
                    }
                    else
                    {
                        if (cmbAgenda.Items.Count > 0) cmbAgenda.SelectedItem = cmbAgenda.Items[0];
                    }

                    // The year list is reloaded only after the agenda selection is settled, and
                    // then SaveEnable recomputes the save button state.
                    ReloadAccountingYear();
                    SaveEnable();
                    return true;
                }
                catch (Exception ex)
                {
                    // After an error the method returns false, but this.moneyAppPath and the text
                    // box keep the path assigned above.
                    MessageBox.Show(ex.Message);
                }
            }
            else if (autoShowMoneyFinderForm)
            {
                // Reached only when the file is missing. The finder's result is applied with
                // autoShowMoneyFinderForm false, so a failed path cannot reopen the finder in a
                // loop.
                return ShowMoneyFinderForm(autoShowMoneyFinderForm);
            }

            return false;
        }

        /// <summary>
        /// Prefills the finder with the current moneyAppPath, which is empty when called from
        /// SetMoneyAppPath because that method cleared the path first. Only an OK result applies
        /// the chosen path.
        /// </summary>
        private bool ShowMoneyFinderForm(bool isAutoFinderMode)
        {
            var finderForm = new MoneyFinderForm();
            finderForm.IsAutoFinderMode = isAutoFinderMode;
            finderForm.MoneyAppPath = moneyAppPath;
            if (finderForm.ShowDialog() == DialogResult.OK)
                return SetMoneyAppPath(finderForm.MoneyAppPath, false);

            return false;
        }

        /// <summary>
        /// An empty cell, a non-string value, or a code found among validValues gets a white
        /// background; any other value gets light salmon. For example, with codes "A" and "B", a
        /// cell holding "C" is highlighted.
        /// </summary>
        private void DataGridViewCellValidDecorate(DataGridViewCellPaintingEventArgs e, List<DatabaseRow> validValues)
        {
            string cellValue = e.Value as string;

            e.CellStyle.BackColor = string.IsNullOrEmpty(cellValue) || validValues.Exists(i => i.Code == cellValue) ? Color.White : Color.LightSalmon;
        }


        /// <summary>
        /// Events are locked while the localized texts are applied, and unlockEvents in finally
        /// releases them even if loading throws. Save stays disabled until SaveEnable later finds
        /// all counters at zero.
        /// </summary>
        private void ModuleControl_Load(object sender, EventArgs e)
        {
            //onload budou się provádět nastavení dat abych znemožnil uložení nastavení do datbáze
            btnSaveChanges.Enabled = false;
            lockEvents();
            try
            {
                // When the "MoneyS3" restriction fails, a warning with an action button is added
                // and its click opens the contact web page.
                if (!ESRestrictionChecker.CheckRestrictions(InstanceInfo.Infrastructure, "MoneyS3", false))
                {
                    string caption = String.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(5131), "Money S3");
                    wpMoneyS3Warning.AddError(caption, InstanceInfo.Infrastructure.LanguageManager.GetString(5132), "btnActivateMoneyS3");
                    wpMoneyS3Warning.OnActionButtonClick += WpMoneyS3Warning_OnActionButtonClick;
                }

                // The export settings tab is removed from the tab control on every load, although
                // its texts are still assigned below.
                if (tcMoneySettings.TabPages.Contains(tpExportSettings))
                    tcMoneySettings.TabPages.Remove(tpExportSettings);

                lblMoneyAppPath.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(5140);
                lblDllFilePath.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(5141);
                lblDataPath.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(5142);
                lblDefaultMoneyPriceList.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(5143);
                // The chained assignment gives the label and the tab page the same text; the same
                // pattern is used for the save button's text and tooltip.
                lblTabDesc.Text = tpHeadLine.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3700);
                btnSaveChanges.Text = btnSaveChanges.ToolTipText = InstanceInfo.Infrastructure.LanguageManager.GetString(3125);
                // Toolbar images are read from the resource entries "btnExport.Image" and
                // "btnImport.Image"; if an entry is not an Image, the "as" cast yields null.
                tsbExport.Image = resources.GetObject("btnExport.Image") as Image;
                tsbExport.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3945);
                tsbImport.Image = resources.GetObject("btnImport.Image") as Image;
                tsbImport.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3944);
                lblAgedna.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3734);
                lblRok.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3735);
                grCommunication.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3736);

                tpPreferenceSettings.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3737);
                chbImportWithSelectedLanguague.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(4041);

                tpMappingPriceLists.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3756);
                tpMappingCountries.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3758);
                tpMappingCurrencies.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3757);

                tpImportSettings.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3739);
                tpHistory.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3778);
                lblExternalHomeCurrency.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(970);
                avleNewLevelParentLevel.LabelText = InstanceInfo.Infrastructure.LanguageManager.GetString(2377);
                avleOrderDescription.LabelText = InstanceInfo.Infrastructure.LanguageManager.GetString(3745);
                cbPriceWithVat.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3772);
                lblOrderDescription.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(4086);

                cbSetDeliveryAddressInOrder.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3768);
                cbLogService.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3770);
                lblStylesheetTemplatesLocation.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3773);

                grbObjednavky.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3775);
                grbZbozi.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3776);
                grbZakaznici.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3777);
                grbPokrocileVolby.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3769);

                chbProductParameterAsSelectable.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3884);
                lblOrderingLevel.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3885);


                //Verze 4.x tady textací
                cbIsDeliveryAddressAsItem.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3916);
                lblStockStageInfo.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3917);
                rdbRealState.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3918);
                rdbAssumeState.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3919);

                //4.9.7.4.2 - text pro nove radky chekboxu
                chbUseCountPlusOrders.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(4562);
                chbUseCountMinusReservation.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(4565);
                chbUseNotNegativeCount.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(4563);

                //4.9.8.1 textace radku pro generovani poznamek
                lblOrderStateExportDisable.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(4085);

                aleCustomerMoneyCategory.LabelText = InstanceInfo.Infrastructure.LanguageManager.GetString(3920);
                lblExportOrderYears.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3921);
                chbUseDiscountAsAction.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3923);
                chbUseTreeAsDepartment.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(4418);
                chbCatNumfromPLU.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3949);
                cbItemsInSetAsItemsInOrder.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3926);
                lblDefaultAmountInStore.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3927);
                columnVatRate.HeaderText = InstanceInfo.Infrastructure.LanguageManager.GetString(3820);
                columnMapVatRate.HeaderText = InstanceInfo.Infrastructure.LanguageManager.GetString(3821);
                columnPriceListName.HeaderText = InstanceInfo.Infrastructure.LanguageManager.GetString(3822);
                columnPriceListMap.HeaderText = InstanceInfo.Infrastructure.LanguageManager.GetString(3823);
                columnCurrencyCode.HeaderText = InstanceInfo.Infrastructure.LanguageManager.GetString(3824);
                columnCurrencyMap.HeaderText = InstanceInfo.Infrastructure.LanguageManager.GetString(3825);
                columnCountryName.HeaderText = InstanceInfo.Infrastructure.LanguageManager.GetString(3826);
                columnCountryMap.HeaderText = InstanceInfo.Infrastructure.LanguageManager.GetString(3827);
                lblVatRateMappingInfo.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3828);
                lblPricelistMappingInfo.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3829);
                lblCurrencyMappingInfo.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3830);
                lblCountryMappingInfo.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3831);
                // All four schema reset buttons share string 3946.
                btnCatalogueSchemaReset.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3946);
                btnCustomerSchemaReset.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3946);
                btnOrderSchemaReset.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3946);
                btnOrderExportSchemaReset.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3946);
                tbpImportSettingsOrders.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3775);
                tbpImportSettingsCatalogue.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3776);
                tbpImportSettingsCustomer.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3777);
                tpExportSettings.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(4052);
                tbpExportSettingsOrders.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3775);
                tsbSetupWizard.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(4060);
                cbxExportVolumeDiscount.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(4980);
                cbxEuOss.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(4982);
                tbsBackUpSetting.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(5106);
                tbsRestoreSetting.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(5107);
                cbxExportBonusCode.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(5111);
                chbVarSymbolTransferAllowed.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(5150);



                // The info form is shown modally while events are still locked, before
                // unlockEvents runs.
                if (connectorManager.Settings.ShowInfoForm)
                    new InfoForm(connectorManager).ShowDialog();
            }
            finally
            {
                unlockEvents();
            }


        }

        /// <summary>
        /// Opens the vendor's contact web page through the shell, so the system's default browser
        /// handles the URL.
        /// </summary>
        private void WpMoneyS3Warning_OnActionButtonClick(object sender, Quaretix.InShop.Designer.GUI.Components.WarningButtonEventArgs e)
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo { FileName = "https://vendor.example/kontakty/", UseShellExecute = true });
        }
    }
}
