/*
 * Drives a designer page that sets up a connector between the shop and an external SQL database.
 * On load it puts localized texts on every control. It reads valid codes from that database into
 * the mapping grids, turns the export, import and convert toolbar buttons on or off, and opens the
 * exchange or conversion wizards. LoadMappingCollections fills the fields validPrices,
 * validVatRates and the others and sets ConnectedToMoneyDB; RefreshFormMenu reads that flag, and
 * the cell-painting handlers read the lists to mark unknown codes. The eventsEnabled flag stays
 * false while ModuleControl_Load fills the controls, so change handlers only enable saving once
 * loading has ended. ShowWizard saves the page before it validates the configuration and opens a
 * wizard.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using System.Drawing;
using Quaretix.InShop.DataConnectors.Configurations.Designer;
using Quaretix.InShop.DataConnectors.Exceptions;
using Quaretix.InShop.DataExchange.DataConnectors;
using Quaretix.InShop.DataExchange.DataConnectors.MoneyS5;

using Quaretix.InShop.MoneyS5Connectors;
using Quaretix.InShop.MoneyS5Connectors.Utils;
using Quaretix.InShop.DataExchange;
using System.Drawing.Drawing2D;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.Modules.DataConnectorModuleLibrary;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.GUI.Dialogs;

namespace Quaretix.InShop.Designer.Modules.MoneyS5ConnectorModule
{
    public partial class ModuleControl : UserControl
    {
        #region Private Methods

        /// <summary>
        /// Reads the codes that exist in the external database, attaches them as context menus to
        /// the mapping grids, and builds one row per local entity with its saved mapping. The lists
        /// read here are kept in fields so that the painting handlers can later mark codes that are
        /// not among them.
        /// </summary>
        private void LoadMappingCollections()
        {
            // Connects only when the server name and database are filled in and either Windows
            // authentication is chosen or both user name and password are given. For example, SQL
            // login with user "sa" and an empty password skips the whole load and leaves
            // ConnectedToMoneyDB unchanged.
            if (!string.IsNullOrEmpty(getGUI_SQLFullName()) && !string.IsNullOrEmpty(tbDatabase.Text) && ((!rbWA.Checked && !string.IsNullOrEmpty(tbPassword.Text) && !string.IsNullOrEmpty(tbUID.Text)) || rbWA.Checked))
        	{
        		// Only InaccessibleAddressException is caught here; any other exception from the
        		// queries leaves this method, and ConnectedToMoneyDB keeps its previous value.
        		try {
	                // rbWA.Checked selects Windows authentication; the password and user name are
	                // passed even then.
	                MoneyS5Access da = new MoneyS5Access(tbDatabase.Text, getGUI_SQLFullName(), rbWA.Checked, tbPassword.Text, tbUID.Text);
	                // The selected e-shop and the shared SQL command set are assigned before any
	                // query is issued below.
	                da.SelectedEShop = eShopGUID; // Aktualni E-shop
					da.SQLAccesCommands = connectorManager.Setuper.SQLAccessCommands;

					// Cenove hladiny
					validPrices	= da.GetPrices();
					UIMappingHelper.CreateContextMenu(dgvPriceLists, validPrices);
					// DPH hladiny
					validVatRates = da.GetVatRates();
	                UIMappingHelper.CreateContextMenu(dgvVatRates, validVatRates);
	                // Delivery and payment lists are read in their own try, so a failure there
	                // only shows a warning. The fields then keep whatever they held before,
	                // possibly null, and the load goes on with languages and the grids.
	                try{
						validDeliveryMethods = da.GetDeliveryMethods();
						validPaymentMethods	= da.GetPaymentTypes();
					} catch (Exception ex){
						MessageBox.Show("Nelze získat seznam doprav a plateb z Money S5. \n\n" + ex.Message, "Chyba při komunikaci s DB Money S5!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
					validLanguages = da.GetLanguages();
					// These context menus are created after the inner try, so they are built from
					// whatever the delivery and payment fields hold even if reading them failed.
					UIMappingHelper.CreateContextMenu(dgvDeliveryMethods, validDeliveryMethods);
					UIMappingHelper.CreateContextMenu(dgvPaymentMethods, validPaymentMethods);
					// The BuildDataGridViewRow calls that follow pair each local entity list with
					// its saved mapping and the valid external codes. Countries and currencies get
					// no list of valid codes. Each delegate casts the entity to its concrete type
					// to produce the label shown in the row.
					UIMappingHelper.CreateContextMenu(dgvLanguages, validLanguages);

	                // Prevody DPH hladin
	                UIMappingHelper.BuildDataGridViewRow(dgvVatRates, InstanceInfo.Infrastructure.BusinessCore.GetVatRates(), 
	                    connectorManager.Settings.VatRateMapping, validVatRates, 
	                    delegate(ISObjectBase o){ return ((VATRate) o).Description; });
	
	                // Prevody cenovych hladin
	                UIMappingHelper.BuildDataGridViewRow(dgvPriceLists, InstanceInfo.Infrastructure.BusinessCore.GetPriceLists(), 
	                    connectorManager.Settings.PriceListMapping, validPrices, 
	                    delegate(ISObjectBase o){ return ((PriceList) o).Description; });
	
	                // Preovody zemí
	                UIMappingHelper.BuildDataGridViewRow(dgvCountries, InstanceInfo.Infrastructure.BusinessCore.GetCountries(),
	                    connectorManager.Settings.CountryMapping, null,
	                    delegate(ISObjectBase o){ return ((Country) o).Name; });
	
	                // Prevody měn
	                UIMappingHelper.BuildDataGridViewRow(dgvCurrencies, InstanceInfo.Infrastructure.BusinessCore.GetCurrencies(),
	                    connectorManager.Settings.CurrencyMapping, null,
	                    delegate(ISObjectBase o){ return ((Currency) o).Code; });
	
	                // Prevody doprav
	                UIMappingHelper.BuildDataGridViewRow(dgvDeliveryMethods, InstanceInfo.Infrastructure.BusinessCore.GetDeliveryMethods(false),
	                    connectorManager.Settings.DeliveryMethodsMapping, validDeliveryMethods, 
	                    delegate(ISObjectBase o){ return ((DeliveryMethod) o).Name; });
	
	                // Prevody plateb
	                UIMappingHelper.BuildDataGridViewRow(dgvPaymentMethods, InstanceInfo.Infrastructure.BusinessCore.GetPayments(false),
	                    connectorManager.Settings.PaymentsMapping, validPaymentMethods, 
	                    delegate(ISObjectBase o){ return ((PaymentMethod) o).Name; });
	
	                // Prevody jazyku
	                UIMappingHelper.BuildDataGridViewRow(dgvLanguages, InstanceInfo.Infrastructure.BusinessCore.GetLanguages(),
	                    connectorManager.Settings.LanguagesMapping, validLanguages,
	                    delegate(ISObjectBase o){ return ((Language) o).Name; });
					
                	// Set only after every grid was built, so RefreshFormMenu enables the toolbar
                	// only after a complete load.
                	ConnectedToMoneyDB = true;
	        	} catch (InaccessibleAddressException Ex){
	                // An unreachable address marks the page as disconnected, which makes
	                // RefreshFormMenu disable all three wizard buttons and show the setup warning.
	                ConnectedToMoneyDB = false;
	                System.Windows.Forms.MessageBox.Show(Ex.Message);
                }
            }
            
        }

        /// <summary>
        /// Chooses one of three toolbar states. A missing e-shop GUID, a missing e-shop name or no
        /// database connection disables export, import and convert and shows the setup warning. A
        /// pending conversion leaves only convert enabled and shows the convert warning. Otherwise
        /// all three are enabled and the warning is hidden.
        /// </summary>
        private void RefreshFormMenu()
        {
            // The e-shop name is pushed into the convertor before IsConvertRequire is asked, so
            // the convertor holds the current name when the check runs.
            if (!string.IsNullOrEmpty(eShopGUID) && !String.IsNullOrEmpty(eShopName) && ConnectedToMoneyDB)
            {
                (connectorManager.Convertor as MoneyS5ConnectorConvertor).eShopName = eShopName;

                // Budeme provadet konverzi?
                if (connectorManager.Convertor.IsConvertRequire())
                {
                    tsbExport.Enabled = false;
                    tsbImport.Enabled = false;
                    tsbConvert.Enabled = true;
                    showWarning(DCWarningSetupEnum.RequiredConvert);
                }
                else
                {
                    tsbExport.Enabled = true;
                    tsbImport.Enabled = true;
                    tsbConvert.Enabled = true;
                    hideWarning();
                }
            }
            else
            {
                tsbExport.Enabled = false;
                tsbImport.Enabled = false;
                tsbConvert.Enabled = false;
                showWarning(DCWarningSetupEnum.RequiredSetup);
            }
        }

        /// <summary>
        /// Возвращает текст указанный по ключу.
        /// Если такого ключа нет, то возвращает значение по умолчанию.
        /// </summary>
        /// <param name="key">Ключ перевода.</param>
        /// <param name="def">Значение по умолчанию.</param>
        /// <returns></returns>
        private string getText(string key, string def)
        {
            // Looks up the key first under the module's own prefix, then under the shared library
            // prefix, and only then falls back to def. For example, key "msgConvertRequired" tries
            // "MoneyS5ConnectorModule.msgConvertRequired" and then
            // "DataConnectorModuleLibrary.msgConvertRequired". An empty translation counts as
            // missing.
            if (InstanceInfo.Infrastructure.LanguageManager != null)
            {
                string s = InstanceInfo.Infrastructure.LanguageManager.GetString("Exchanges", "MoneyS5ConnectorModule." + key);
                if (string.IsNullOrEmpty(s))
                	s = InstanceInfo.Infrastructure.LanguageManager.GetString("Exchanges", "DataConnectorModuleLibrary." + key);
                if (string.IsNullOrEmpty(s))
                    return def;
                else
                    return s;
            }
            else
                return def;
        }

        /// <summary>
        /// Stores the persistent flag MoneyS5ConnectorReady as false whenever a warning is shown,
        /// while hideWarning stores it as true, so the flag follows the warning's visibility. For
        /// an enum value other than the two handled cases, the panel is shown with its previous
        /// caption and message.
        /// </summary>
        private void showWarning(DCWarningSetupEnum warning)
        {
            InstanceInfo.Infrastructure.FormPlacementManager.saveProperty(null, string.Empty, "MoneyS5ConnectorReady", false);
            warningControl.Visible = true;
            switch (warning)
            {
                case DCWarningSetupEnum.RequiredSetup:
                    warningControl.Caption = getText("captionMainSetupMissing", "Chybí základní údaje propojení");
                    warningControl.Message = getText("msgMainSetupMissing", "Nejsou zadány všechny údaje pro propojení s DB JetSoft Money S5 nebo jsou chybné.");
                    break;
                case DCWarningSetupEnum.RequiredConvert:
                    warningControl.Caption = getText("captionConvertRequired", "Nebyl proveden přechod ze starého propojení");
                    warningControl.Message = getText("msgConvertRequired", "Je zapotřebí provést přechod ze starého propojení nebo v průvodci přechodem zvolit, že nebylo staré propojení používáno.");
                    break;
            }
        }

        /// <summary>
        /// Counterpart of showWarning, called from RefreshFormMenu when the setup is complete and
        /// no conversion is pending.
        /// </summary>
        private void hideWarning()
        {
            InstanceInfo.Infrastructure.FormPlacementManager.saveProperty(null, string.Empty, "MoneyS5ConnectorReady", true);
            warningControl.Visible = false;
        }

        #endregion // Private Methods

        #region Public Methods
        /// <summary>
        /// Runs a wizard for the given mode once the restriction check passes: it saves the page,
        /// generates and validates the configuration, then opens the conversion form or the
        /// exchange wizard. Any exception is logged through ProtocolSender and not shown to the
        /// user.
        /// </summary>
        public void ShowWizard(WizardMode wizardMode)
        {
            try
            {
                // A failed restriction check returns silently, before anything is saved.
                if (!ESRestrictionChecker.CheckRestrictions(InstanceInfo.Infrastructure, "moneys5", false))
                {
                    return;
                }
                // Save runs before GenerateConfig, so unsaved edits on the page are written before
                // the configuration is generated and validated.
                Save();
                ValidResult validSetup = connectorManager.GenerateConfig();
                // A null result shows neither a wizard nor a message.
                if (validSetup != null && validSetup.IsValid)
                {
                    bool refresh = false;
                    if (wizardMode == WizardMode.Convert)
                    {
                        DataConvertorWizard.DataConvertorForm converter = new DataConvertorWizard.DataConvertorForm(connectorManager.Convertor);
                        // The encrypted key data is opened before the dialog and closed in the
                        // finally block, so it is closed even if the dialog or a chained wizard
                        // throws.
                        connectorManager.Convertor.OpenKeyDataEncrypted();
                        try
                        {
                            converter.ShowDialog(base.ParentForm);
                            // The conversion form can ask for another wizard. That wizard is
                            // opened recursively while the key data is still open, and the
                            // recursive call saves and validates again.
                            if (converter.OpenWizard != null) ShowWizard(converter.OpenWizard.Value);
                        }
                        finally
                        {
                            connectorManager.Convertor.CloseKeyDataEncrypted();
                        }

                        // Re-evaluates the toolbar, because after a conversion IsConvertRequire
                        // may give a different answer.
                        RefreshFormMenu();
                    }
                    else
                    {
                        ExchangeWizard wizard = new ExchangeWizard(wizardMode, connectorManager);
                        wizard.ShowDialog(base.ParentForm);
                        // Only when the wizard reports changed data is this connector recorded as
                        // the last used exchange and the other modules refreshed.
                        refresh = wizard.DataWereChanged;
                        if (refresh) InstanceInfo.Infrastructure.FormPlacementManager.saveProperty(null, string.Empty, "LastUsedES", "MoneyS5");
                    }
                    // The history is reloaded after either kind of wizard, whether or not data
                    // changed.
                    RefreshHistory();
                    if (refresh)
                        RefreshDataInModules();
                }
                else
                {
                    // An invalid result is reported to the user through its ToString text.
                    if (validSetup != null) MessageBox.Show(validSetup.ToString());
                }
            }
			catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
			}
		}

        #endregion // Public Methods		

        #region Private Event Handlers

        /// <summary>
        /// Reloads the log protocol grid whose database and server are assigned in
        /// ModuleControl_Load.
        /// </summary>
        private void RefreshHistory()
        {
            logProtocolExplorer2.DataRefresh();
        }

        /// <summary>
        /// Enables the save button and returns true only while eventsEnabled is set, so values
        /// assigned during loading do not mark the page as changed. Callers such as
        /// cbLogService_CheckedChanged use the result to skip their own logic during loading.
        /// </summary>
        private bool SaveEnable()
        {
            if (eventsEnabled)
            {
                btnSaveChanges.Enabled = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Colours a cell white when it is empty or its text equals the Code of some valid row, and
        /// light salmon otherwise. For example, with valid codes "A" and "B", a cell holding "C"
        /// turns salmon. A null list, as before a successful load, leaves the style untouched.
        /// Values that are not strings count as empty.
        /// </summary>
        private void DataGridViewCellValidDecorate(DataGridViewCellPaintingEventArgs e, List<DatabaseRow> validValues)
        {
            string cellValue = e.Value as string;
            if (validValues != null)
            {
                e.CellStyle.BackColor = (string.IsNullOrEmpty(cellValue) || validValues.Exists(delegate(DatabaseRow i) { return i.Code == cellValue; })) ? Color.White : Color.LightSalmon;
            }
        }

        private void ModuleControl_Load(object sender, EventArgs e)
        {
            // Saving is disabled and change handlers are muted while texts and values are assigned
            // below; eventsEnabled is turned back on at the end.
            btnSaveChanges.Enabled = false;
            eventsEnabled = false;

            // Form same as a builder - activate
            if (!ESRestrictionChecker.CheckRestrictions(InstanceInfo.Infrastructure, "MoneyS5", false))
            {
                // When the restriction check fails, a warning with an activation button is added
                // and its click handler is attached.
                string s = string.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(5131), "Money S5");
                wpMoneyS5Warning.AddError(s, InstanceInfo.Infrastructure.LanguageManager.GetString(5132), "btnActivateMoneyS5");
                wpMoneyS5Warning.OnActionButtonClick += WpMoneyS5Warning_OnActionButtonClick;
            }

            // SQL Access parameters
            ulServer.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(4373);
            // The lines below only assign localized texts from numbered resource strings. Some ids
            // are used for several controls, such as the group tabs and the schema reset buttons.
            tbServerName.LabelText = InstanceInfo.Infrastructure.LanguageManager.GetString(4385);
            tbInstanceName.LabelText = InstanceInfo.Infrastructure.LanguageManager.GetString(4386);
            ulLogin.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(4377);
            rbWA.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(4378);
            rbSQL.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(4379);
            tbUID.LabelText = InstanceInfo.Infrastructure.LanguageManager.GetString(4380);
            tbPassword.LabelText = InstanceInfo.Infrastructure.LanguageManager.GetString(4381);
            ulStore.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(4382);
            tbDatabase.LabelText = InstanceInfo.Infrastructure.LanguageManager.GetString(4383);
            btnFindJetsoftMoney.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(4387);
            btnTestJetsoftMoney.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(4388);
            lbZpristupneni.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(4392);
            lbEShop.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(4393);

			// Basic Settings
            lbOrderDateTimeIgnoreTo.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(4020);
			lblTabDesc.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(4370);

			// Tab "HeadLine"
            tpHeadLine.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(4370);

            // Buttons
            btnSaveChanges.Text = btnSaveChanges.ToolTipText = InstanceInfo.Infrastructure.LanguageManager.GetString(3125);
            // Toolbar images come from the control's resources, while their texts are localized.
            tsbExport.Image = ((System.Drawing.Image)(resources.GetObject("btnExport.Image")));
            tsbExport.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3945);
            tsbImport.Image = ((global::System.Drawing.Image)(resources.GetObject("btnImport.Image")));
            tsbImport.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3944);

            // Tabulek
            grCommunication.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3736);
            tpPreferenceSettings.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3737);
            tpMappingVatRates.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3738);
            tpMappingPriceLists.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3756);
            tpMappingCountries.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3758);
            tpMappingCurrencies.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3757);
            tpImportSettings.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3739);

            tpHistory.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3778);

            // Preference Settings
            avleNewLevelParentLevel.LabelText = InstanceInfo.Infrastructure.LanguageManager.GetString(2377);
            cbPriceWithVat.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3772);
            cbLogService.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3770);

            grbObjednavky.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3775);
            grbZbozi.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3776);
            grbZakaznici.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3777);

            // Pokrocile volby
            grbPokrocileVolby.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3769);

            chbImageCategory.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(4421);
            chbImageProduct.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(4422);
            chbImageDBProduct.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(4423);
            chbPrioritizeImageFromDB.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(4424);
            ulFiles.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(4425);
            lbFileDirectory.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(4426);
            lbFileDirectory2.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(4426);
            lbFileDirectoryDB.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(4427);
            chbAttachmentDBProduct.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(4428);

            // DataGridViewColumn
            columnVatRate.HeaderText = InstanceInfo.Infrastructure.LanguageManager.GetString(3820);
            columnMapVatRate.HeaderText = InstanceInfo.Infrastructure.LanguageManager.GetString(3821);
            columnPriceListName.HeaderText = InstanceInfo.Infrastructure.LanguageManager.GetString(3822);
            columnPriceListMap.HeaderText = InstanceInfo.Infrastructure.LanguageManager.GetString(3823);
            columnCurrencyCode.HeaderText = InstanceInfo.Infrastructure.LanguageManager.GetString(3824);
            columnCurrencyMap.HeaderText = InstanceInfo.Infrastructure.LanguageManager.GetString(3825);
            columnCountryName.HeaderText = InstanceInfo.Infrastructure.LanguageManager.GetString(3826);
            columnCountryMap.HeaderText = InstanceInfo.Infrastructure.LanguageManager.GetString(3827);
            columnInshopDeliveryMap.HeaderText = InstanceInfo.Infrastructure.LanguageManager.GetString(4394);
            columnMoneyS5DeliveryMap.HeaderText = InstanceInfo.Infrastructure.LanguageManager.GetString(4395);
            
            // Datagrid Delivery mapping
            tpMappingDeliveries.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(4396);
            lblDeliveryMappingInfo.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(4400);
            lblPaymentMappingInfo.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(4401);
            lblLanguagesMappingInfo.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(4408);
            columnInshopPaymentMap.HeaderText = InstanceInfo.Infrastructure.LanguageManager.GetString(4398);
            columnMoneyS5PaymentMap.HeaderText = InstanceInfo.Infrastructure.LanguageManager.GetString(4399);
            tpMapPayments.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(4397);
            tpLanguages.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(4409);
            columnInshopLanguageMap.HeaderText = InstanceInfo.Infrastructure.LanguageManager.GetString(4410);
            columnMoneyS5LanguageMap.HeaderText = InstanceInfo.Infrastructure.LanguageManager.GetString(4411);


            // Popisky jednotlivych listu mapovani
            lblVatRateMappingInfo.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3828);
            lblPricelistMappingInfo.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3829);
            lblCurrencyMappingInfo.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3830);
            lblCountryMappingInfo.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3831);

            btnCatalogueSchemaReset.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3946);
            btnCustomerSchemaReset.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3946);
            btnOrderSchemaReset.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3946);

            btnOrderExportSchemaReset.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3946);

           
            // Nastaveni importu dat
            tbpImportSettingsOrders.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3775);
            tbpImportSettingsCatalogue.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3776);
            tbpImportSettingsCustomer.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3777);

			// Nastaveni exportu dat
			tpExportSettings.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(4052);
			tbpExportSettingsOrders.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3775);

            tsbSetupWizard.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(4060);

            // LogProtocol
            logProtocolExplorer2.LanguageManager = InstanceInfo.Infrastructure.LanguageManager;
            // The log explorer is pointed at the warehouse database and server so that
            // RefreshHistory can load its entries.
            logProtocolExplorer2.DBName = InstanceInfo.Infrastructure.WarehouseInfo.DBName;
            logProtocolExplorer2.SqlServer = InstanceInfo.Infrastructure.WarehouseInfo.DBServerName;

            // Enabled last, after every control has its initial text, so only later user edits
            // enable saving.
            eventsEnabled = true;
        }

        /// <summary>
        /// Opens a fixed web address with the shell's default handler, without waiting for the
        /// started process.
        /// </summary>
        private void WpMoneyS5Warning_OnActionButtonClick(object sender, WarningButtonEventArgs e)
        {
            System.Diagnostics.Process myProcess = new System.Diagnostics.Process();
            myProcess.StartInfo.FileName = "https://vendor.example/kontakty/";
            myProcess.StartInfo.UseShellExecute = true;
            myProcess.Start();
        }

        /// <summary>
        /// Lets the user pick a catalogue level; cancelling returns null and keeps the previous
        /// choice. Setting the text raises avleNewLevelParentLevel_TextChanged, which enables
        /// saving and the unselect button.
        /// </summary>
        private void btnSelectLevel_Click(object sender, EventArgs e)
        {
            Level level = CategorySelectorHelper.ShowDialog(new List<EnumLevelType> { EnumLevelType.eCatalogue });
            if (level != null)
            {
                avleNewLevelParentLevel.Text = level.Name;
                selectedLevel = level;
            }
        }

        #endregion // Private Event Handlers		

        #region Form Event Handlers

        /// <summary>
        /// Many handlers below only call SaveEnable, which marks the page as changed once loading
        /// is done.
        /// </summary>
        private void cbUseSmartDetermineSex_CheckedChanged(object sender, EventArgs e)
        {
            SaveEnable();
        }

        private void cbPriceWithVat_CheckedChanged(object sender, EventArgs e)
        {
            SaveEnable();
        }

        private void avleNewLevelParentLevel_TextChanged(object sender, EventArgs e)
        {
            SaveEnable();
            // The unselect button is usable only while a level name is shown.
            btnUnselectLevel.Enabled = !String.IsNullOrEmpty(avleNewLevelParentLevel.Text);
        }

        private void avleOrderDescription_TextChanged(object sender, EventArgs e)
        {
            SaveEnable();
        }

        /// <summary>
        /// Each toolbar button maps directly to a wizard mode; whether the button is enabled is
        /// decided by RefreshFormMenu.
        /// </summary>
        private void tsbImport_Click(object sender, EventArgs e)
        {
            ShowWizard(WizardMode.Import);
        }

        private void tsbExport_Click(object sender, EventArgs e)
        {
            ShowWizard(WizardMode.Export);
        }

        private void tsbConvert_Click(object sender, EventArgs e)
        {
            ShowWizard(WizardMode.Convert);
        }

        /// <summary>
        /// Ctrl+S saves at once, regardless of eventsEnabled or the state of the save button.
        /// </summary>
        private void AnyKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.S)
                Save();
        }

        private void btnSaveChanges_Click(object sender, EventArgs e)
        {
            Save();
        }

        /// <summary>
        /// Removes every semicolon from the edited cell's text, so "21;5" becomes "215". The value
        /// is converted to a string, and any error is logged rather than shown.
        /// </summary>
        private void dgv_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (sender is DataGridView && (sender as DataGridView).CurrentCell != null && (sender as DataGridView).CurrentCell.Value != null)
                {
                    (sender as DataGridView).CurrentCell.Value = (sender as DataGridView).CurrentCell.Value.ToString().Replace(";", "");
                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        private void dgv_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            SaveEnable();
        }

        /// <summary>
        /// Only the price list and VAT rate grids are decorated, using the lists filled by
        /// LoadMappingCollections.
        /// </summary>
        private void dgvPriceLists_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            DataGridViewCellValidDecorate(e, validPrices);
        }

        private void dgvVatRates_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            DataGridViewCellValidDecorate(e, validVatRates);
        }

        /// <summary>
        /// While events are enabled, unchecking asks for confirmation, and answering No checks the
        /// box again. That recheck raises this handler once more, which then does nothing because
        /// the box is checked.
        /// </summary>
        private void cbLogService_CheckedChanged(object sender, EventArgs e)
        {
            if (SaveEnable())
            {
                CheckBox cbx = (CheckBox)sender;
                if (!cbx.Checked)
                {
                    if (MessageBox.Show(InstanceInfo.Infrastructure.LanguageManager.GetString(3771), "Log service", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                        cbx.Checked = true;
                }
            }
        }

        private void cbSetDeliveryAddressInOrder_CheckedChanged(object sender, EventArgs e)
        {
            SaveEnable();
        }

        /// <summary>
        /// Changing the selection also re-evaluates the toolbar state through RefreshFormMenu.
        /// </summary>
        private void cmbAgenda_SelectedIndexChanged(object sender, EventArgs e)
        {
            SaveEnable();
            RefreshFormMenu();
        }

        /// <summary>
        /// Fills the control's whole client rectangle with the themed gradient; the using block
        /// disposes of the brush.
        /// </summary>
        private void pnlClientArea_Paint(object sender, PaintEventArgs e)
        {
            ColorElementData ced = ThemeColorManager.GetColorElementData(ColorElement.StyleableSectionTab5);
            using (LinearGradientBrush lgb = new LinearGradientBrush(ClientRectangle, ced.FirstColor, ced.SecondColor, ced.GradientAngle))
            {
                e.Graphics.FillRectangle(lgb, ClientRectangle);
            }
        }

        private void txbPassword_TextChanged(object sender, EventArgs e)
        {
            SaveEnable();
        }

        private void chbProductParameterAsSelectable_CheckedChanged(object sender, EventArgs e)
        {
            SaveEnable();
        }

        private void cmbOrderingLevels_SelectedIndexChanged(object sender, EventArgs e)
        {
            SaveEnable();
        }

        private void stw_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            SaveEnable();
        }

        private void txbDeliveryAddressItemDescription_TextChanged(object sender, EventArgs e)
        {
            SaveEnable();
        }

        private void rdbState_CheckedChanged(object sender, EventArgs e)
        {
            SaveEnable();
        }

        private void aleCustomerMoneyCategory_TextChanged(object sender, EventArgs e)
        {
            SaveEnable();
        }

        private void chbUseDiscountAsAction_CheckedChanged(object sender, EventArgs e)
        {
            SaveEnable();
        }

        private void cbItemsInSetAsItemsInOrder_CheckedChanged(object sender, EventArgs e)
        {
            SaveEnable();
        }

        private void nupDefaultAmountInStore_ValueChanged(object sender, EventArgs e)
        {
            SaveEnable();
        }

        /// <summary>
        /// Resets every entry of the catalogue schema to the item "Always"; the customer and order
        /// reset buttons below do the same for their own schemas.
        /// </summary>
        private void btnCatalogueSchemaReset_Click(object sender, EventArgs e)
        {
            stwCatalogue.SetToAll(new UIMappingHelper.ItemObject("Always"));
        }

        private void btnCustomerSchemaReset_Click(object sender, EventArgs e)
        {
            stwCustomer.SetToAll(new UIMappingHelper.ItemObject("Always"));
        }

        private void btnOrderSchemaReset_Click(object sender, EventArgs e)
        {
            stwOrders.SetToAll(new UIMappingHelper.ItemObject("Always"));
        }
        #endregion //Form Event Handlers
    }
}
