namespace Quaretix.InShop.Designer.Modules.MoneyConnectorModule
{
    partial class ModuleControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// The page of the Money S3 connection (no designer file is in the tree: its plainest form from the fields and handlers the code uses).
        /// </summary>
        private void InitializeComponent()
        {
            this.tcHeadLine = new System.Windows.Forms.TabControl();
            this.tpHeadLine = new System.Windows.Forms.TabPage();
            this.tcMoneySettings = new System.Windows.Forms.TabControl();
            this.lblTabDesc = new System.Windows.Forms.Label();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btnSaveChanges = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbExport = new System.Windows.Forms.ToolStripButton();
            this.tsbImport = new System.Windows.Forms.ToolStripButton();
            this.tsbConvert = new System.Windows.Forms.ToolStripButton();
            this.tsbSetupWizard = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tbsBackUpSetting = new System.Windows.Forms.ToolStripButton();
            this.tbsRestoreSetting = new System.Windows.Forms.ToolStripButton();
            this.warningControl = new Quaretix.InShop.Designer.Modules.DataConnectorModuleLibrary.WarningControl();
            this.wpMoneyS3Warning = new Quaretix.InShop.Designer.GUI.Components.WarningPanel();
            this.tpConnection = new System.Windows.Forms.TabPage();
            this.grCommunication = new System.Windows.Forms.GroupBox();
            this.lblMoneyAppPath = new System.Windows.Forms.Label();
            this.tbxMoneyS3AppPath = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.tbxPassword = new System.Windows.Forms.TextBox();
            this.lblDllFilePath = new System.Windows.Forms.Label();
            this.tbxDllFilePath = new System.Windows.Forms.TextBox();
            this.lblDataPath = new System.Windows.Forms.Label();
            this.tbxDataPath = new System.Windows.Forms.TextBox();
            this.lblAgedna = new System.Windows.Forms.Label();
            this.cmbAgenda = new System.Windows.Forms.ComboBox();
            this.lblRok = new System.Windows.Forms.Label();
            this.cmbYear = new System.Windows.Forms.ComboBox();
            this.lblIMoney = new System.Windows.Forms.Label();
            this.cmbIMoney = new System.Windows.Forms.ComboBox();
            this.lblDefaultMoneyPriceList = new System.Windows.Forms.Label();
            this.tbxDefaultMoneyPriceList = new System.Windows.Forms.TextBox();
            this.lblSourceDataLocation = new System.Windows.Forms.Label();
            this.tbxSourceDataLocation = new System.Windows.Forms.TextBox();
            this.lblTargetDataLocation = new System.Windows.Forms.Label();
            this.tbxTargetDataLocation = new System.Windows.Forms.TextBox();
            this.btnFindMoneyAppPath = new System.Windows.Forms.Button();
            this.btnErrorAgends = new System.Windows.Forms.Button();
            this.tpPreferenceSettings = new System.Windows.Forms.TabPage();
            this.grbObjednavky = new System.Windows.Forms.GroupBox();
            this.cbPriceWithVat = new System.Windows.Forms.CheckBox();
            this.cbSetDeliveryAddressInOrder = new System.Windows.Forms.CheckBox();
            this.cbIsDeliveryAddressAsItem = new System.Windows.Forms.CheckBox();
            this.txbDeliveryAddressItemDescription = new System.Windows.Forms.TextBox();
            this.avleOrderDescription = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.lblOrderDescription = new System.Windows.Forms.Label();
            this.cmbOrderDescription = new System.Windows.Forms.ComboBox();
            this.lblExportOrderYears = new System.Windows.Forms.Label();
            this.cmbExportOrderYears = new System.Windows.Forms.ComboBox();
            this.dtpAccountingYearFrom = new System.Windows.Forms.DateTimePicker();
            this.dtpAccountingYearTo = new System.Windows.Forms.DateTimePicker();
            this.lblOrderStateExportDisable = new System.Windows.Forms.Label();
            this.tbxOrderStateExportDisable = new System.Windows.Forms.TextBox();
            this.lblExternalHomeCurrency = new System.Windows.Forms.Label();
            this.tbxExternalHomeCurrency = new System.Windows.Forms.TextBox();
            this.cbItemsInSetAsItemsInOrder = new System.Windows.Forms.CheckBox();
            this.cbxExportVolumeDiscount = new System.Windows.Forms.CheckBox();
            this.cbxExportBonusCode = new System.Windows.Forms.CheckBox();
            this.cbxEuOss = new System.Windows.Forms.CheckBox();
            this.chbVarSymbolTransferAllowed = new System.Windows.Forms.CheckBox();
            this.grbZbozi = new System.Windows.Forms.GroupBox();
            this.avleNewLevelParentLevel = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.btnSelectLevel = new System.Windows.Forms.Button();
            this.btnUnselectLevel = new System.Windows.Forms.Button();
            this.chbProductParameterAsSelectable = new System.Windows.Forms.CheckBox();
            this.lblOrderingLevel = new System.Windows.Forms.Label();
            this.cmbOrderingLevels = new System.Windows.Forms.ComboBox();
            this.lblStockStageInfo = new System.Windows.Forms.Label();
            this.rdbRealState = new System.Windows.Forms.RadioButton();
            this.rdbAssumeState = new System.Windows.Forms.RadioButton();
            this.chbUseCountPlusOrders = new System.Windows.Forms.CheckBox();
            this.chbUseCountMinusReservation = new System.Windows.Forms.CheckBox();
            this.chbUseNotNegativeCount = new System.Windows.Forms.CheckBox();
            this.chbUseDiscountAsAction = new System.Windows.Forms.CheckBox();
            this.chbUseTreeAsDepartment = new System.Windows.Forms.CheckBox();
            this.chbCatNumfromPLU = new System.Windows.Forms.CheckBox();
            this.lblDefaultAmountInStore = new System.Windows.Forms.Label();
            this.nupDefaultAmountInStore = new System.Windows.Forms.NumericUpDown();
            this.chbImportWithSelectedLanguague = new System.Windows.Forms.CheckBox();
            this.cmbImportLanguage = new System.Windows.Forms.ComboBox();
            this.grbZakaznici = new System.Windows.Forms.GroupBox();
            this.aleCustomerMoneyCategory = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.grbPokrocileVolby = new System.Windows.Forms.GroupBox();
            this.cbLogService = new System.Windows.Forms.CheckBox();
            this.lblStylesheetTemplatesLocation = new System.Windows.Forms.Label();
            this.tbxStylesheetTemplatesLocation = new System.Windows.Forms.TextBox();
            this.tpMappingPriceLists = new System.Windows.Forms.TabPage();
            this.dgvPriceLists = new System.Windows.Forms.DataGridView();
            this.lblPricelistMappingInfo = new System.Windows.Forms.Label();
            this.columnPriceListName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnPriceListMap = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tpMappingCurrencies = new System.Windows.Forms.TabPage();
            this.dgvCurrencies = new System.Windows.Forms.DataGridView();
            this.lblCurrencyMappingInfo = new System.Windows.Forms.Label();
            this.columnCurrencyCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnCurrencyMap = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tpMappingCountries = new System.Windows.Forms.TabPage();
            this.dgvCountries = new System.Windows.Forms.DataGridView();
            this.lblCountryMappingInfo = new System.Windows.Forms.Label();
            this.columnCountryName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnCountryMap = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tpMappingStorages = new System.Windows.Forms.TabPage();
            this.dgvMappingStorages = new System.Windows.Forms.DataGridView();
            this.lblStorageMappingInfo = new System.Windows.Forms.Label();
            this.columnStorageName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnStorageMap = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tpMappingVatRates = new System.Windows.Forms.TabPage();
            this.dgvVatRates = new System.Windows.Forms.DataGridView();
            this.lblVatRateMappingInfo = new System.Windows.Forms.Label();
            this.columnVatRate = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnMapVatRate = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tpImportSettings = new System.Windows.Forms.TabPage();
            this.tcImportSettings = new System.Windows.Forms.TabControl();
            this.tbpImportSettingsOrders = new System.Windows.Forms.TabPage();
            this.btnOrderSchemaReset = new System.Windows.Forms.Button();
            this.tbpImportSettingsCatalogue = new System.Windows.Forms.TabPage();
            this.btnCatalogueSchemaReset = new System.Windows.Forms.Button();
            this.tbpImportSettingsCustomer = new System.Windows.Forms.TabPage();
            this.btnCustomerSchemaReset = new System.Windows.Forms.Button();
            this.tpExportSettings = new System.Windows.Forms.TabPage();
            this.tcExportSettings = new System.Windows.Forms.TabControl();
            this.tbpExportSettingsOrders = new System.Windows.Forms.TabPage();
            this.btnOrderExportSchemaReset = new System.Windows.Forms.Button();
            this.tpHistory = new System.Windows.Forms.TabPage();
            this.logProtocolExplorer1 = new Quaretix.InShop.Designer.Modules.DataConnectorModuleLibrary.LogProtocolExplorer();
            this.tcHeadLine.SuspendLayout();
            this.tpHeadLine.SuspendLayout();
            this.tcMoneySettings.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.wpMoneyS3Warning.SuspendLayout();
            this.tpConnection.SuspendLayout();
            this.grCommunication.SuspendLayout();
            this.tpPreferenceSettings.SuspendLayout();
            this.grbObjednavky.SuspendLayout();
            this.grbZbozi.SuspendLayout();
            this.grbZakaznici.SuspendLayout();
            this.grbPokrocileVolby.SuspendLayout();
            this.tpMappingPriceLists.SuspendLayout();
            this.tpMappingCurrencies.SuspendLayout();
            this.tpMappingCountries.SuspendLayout();
            this.tpMappingStorages.SuspendLayout();
            this.tpMappingVatRates.SuspendLayout();
            this.tpImportSettings.SuspendLayout();
            this.tcImportSettings.SuspendLayout();
            this.tbpImportSettingsOrders.SuspendLayout();
            this.tbpImportSettingsCatalogue.SuspendLayout();
            this.tbpImportSettingsCustomer.SuspendLayout();
            this.tpExportSettings.SuspendLayout();
            this.tcExportSettings.SuspendLayout();
            this.tbpExportSettingsOrders.SuspendLayout();
            this.tpHistory.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvPriceLists)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvCurrencies)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvCountries)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvMappingStorages)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvVatRates)).BeginInit();
            this.SuspendLayout();
            // 
            // tcHeadLine
            // 
            this.tcHeadLine.Name = "tcHeadLine";
            this.tcHeadLine.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tcHeadLine.Controls.Add(this.tpHeadLine);
            // 
            // tpHeadLine
            // 
            this.tpHeadLine.Name = "tpHeadLine";
            this.tpHeadLine.Text = "Money S3";
            this.tpHeadLine.Controls.Add(this.tcMoneySettings);
            // 
            // tcMoneySettings
            // 
            this.tcMoneySettings.Name = "tcMoneySettings";
            this.tcMoneySettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tcMoneySettings.Controls.Add(this.tpConnection);
            this.tcMoneySettings.Controls.Add(this.tpPreferenceSettings);
            this.tcMoneySettings.Controls.Add(this.tpMappingPriceLists);
            this.tcMoneySettings.Controls.Add(this.tpMappingCurrencies);
            this.tcMoneySettings.Controls.Add(this.tpMappingCountries);
            this.tcMoneySettings.Controls.Add(this.tpMappingStorages);
            this.tcMoneySettings.Controls.Add(this.tpImportSettings);
            this.tcMoneySettings.Controls.Add(this.tpExportSettings);
            this.tcMoneySettings.Controls.Add(this.tpHistory);
            // 
            // lblTabDesc
            // 
            this.lblTabDesc.Name = "lblTabDesc";
            this.lblTabDesc.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblTabDesc.Height = 26;
            this.lblTabDesc.Text = "Money S3";
            this.lblTabDesc.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Bold);
            // 
            // toolStrip1
            // 
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Dock = System.Windows.Forms.DockStyle.Top;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnSaveChanges,
            this.toolStripSeparator1,
            this.tsbExport,
            this.tsbImport,
            this.tsbConvert,
            this.tsbSetupWizard,
            this.toolStripSeparator2,
            this.tbsBackUpSetting,
            this.tbsRestoreSetting});
            // 
            // btnSaveChanges
            // 
            this.btnSaveChanges.Name = "btnSaveChanges";
            this.btnSaveChanges.Text = "Uložit změny";
            this.btnSaveChanges.Click += new System.EventHandler(this.btnSaveChanges_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            // 
            // tsbExport
            // 
            this.tsbExport.Name = "tsbExport";
            this.tsbExport.Text = "Export do Money";
            this.tsbExport.Click += new System.EventHandler(this.tsbExport_Click);
            // 
            // tsbImport
            // 
            this.tsbImport.Name = "tsbImport";
            this.tsbImport.Text = "Import z Money";
            this.tsbImport.Click += new System.EventHandler(this.tsbImport_Click);
            // 
            // tsbConvert
            // 
            this.tsbConvert.Name = "tsbConvert";
            this.tsbConvert.Text = "Propojení dat";
            this.tsbConvert.Click += new System.EventHandler(this.tsbConvert_Click);
            // 
            // tsbSetupWizard
            // 
            this.tsbSetupWizard.Name = "tsbSetupWizard";
            this.tsbSetupWizard.Text = "Průvodce nastavením";
            this.tsbSetupWizard.Visible = false;
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            // 
            // tbsBackUpSetting
            // 
            this.tbsBackUpSetting.Name = "tbsBackUpSetting";
            this.tbsBackUpSetting.Text = "Zálohovat nastavení";
            this.tbsBackUpSetting.Click += new System.EventHandler(this.tbsBackUpSetting_Click);
            // 
            // tbsRestoreSetting
            // 
            this.tbsRestoreSetting.Name = "tbsRestoreSetting";
            this.tbsRestoreSetting.Text = "Obnovit nastavení";
            this.tbsRestoreSetting.Click += new System.EventHandler(this.tbsRestoreSetting_Click);
            // 
            // warningControl
            // 
            this.warningControl.Name = "warningControl";
            this.warningControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.warningControl.Visible = false;
            // 
            // wpMoneyS3Warning
            // 
            this.wpMoneyS3Warning.Name = "wpMoneyS3Warning";
            this.wpMoneyS3Warning.Dock = System.Windows.Forms.DockStyle.Top;
            this.wpMoneyS3Warning.AutoHide = true;
            this.wpMoneyS3Warning.Height = 40;
            // 
            // tpConnection
            // 
            this.tpConnection.Name = "tpConnection";
            this.tpConnection.Text = "Komunikace";
            this.tpConnection.Controls.Add(this.grCommunication);
            // 
            // grCommunication
            // 
            this.grCommunication.Name = "grCommunication";
            this.grCommunication.Text = "Nastavení komunikace";
            this.grCommunication.Location = new System.Drawing.Point(6, 6);
            this.grCommunication.Size = new System.Drawing.Size(620, 340);
            this.grCommunication.Controls.Add(this.lblMoneyAppPath);
            this.grCommunication.Controls.Add(this.tbxMoneyS3AppPath);
            this.grCommunication.Controls.Add(this.lblPassword);
            this.grCommunication.Controls.Add(this.tbxPassword);
            this.grCommunication.Controls.Add(this.lblDllFilePath);
            this.grCommunication.Controls.Add(this.tbxDllFilePath);
            this.grCommunication.Controls.Add(this.lblDataPath);
            this.grCommunication.Controls.Add(this.tbxDataPath);
            this.grCommunication.Controls.Add(this.lblAgedna);
            this.grCommunication.Controls.Add(this.cmbAgenda);
            this.grCommunication.Controls.Add(this.lblRok);
            this.grCommunication.Controls.Add(this.cmbYear);
            this.grCommunication.Controls.Add(this.lblIMoney);
            this.grCommunication.Controls.Add(this.cmbIMoney);
            this.grCommunication.Controls.Add(this.lblDefaultMoneyPriceList);
            this.grCommunication.Controls.Add(this.tbxDefaultMoneyPriceList);
            this.grCommunication.Controls.Add(this.lblSourceDataLocation);
            this.grCommunication.Controls.Add(this.tbxSourceDataLocation);
            this.grCommunication.Controls.Add(this.lblTargetDataLocation);
            this.grCommunication.Controls.Add(this.tbxTargetDataLocation);
            this.grCommunication.Controls.Add(this.btnFindMoneyAppPath);
            this.grCommunication.Controls.Add(this.btnErrorAgends);
            // 
            // lblMoneyAppPath
            // 
            this.lblMoneyAppPath.Name = "lblMoneyAppPath";
            this.lblMoneyAppPath.Text = "Cesta k programu Money S3";
            this.lblMoneyAppPath.Location = new System.Drawing.Point(10, 27);
            this.lblMoneyAppPath.Size = new System.Drawing.Size(190, 18);
            // 
            // tbxMoneyS3AppPath
            // 
            this.tbxMoneyS3AppPath.Name = "tbxMoneyS3AppPath";
            this.tbxMoneyS3AppPath.Location = new System.Drawing.Point(205, 24);
            this.tbxMoneyS3AppPath.Size = new System.Drawing.Size(330, 22);
            this.tbxMoneyS3AppPath.ReadOnly = true;
            // 
            // lblPassword
            // 
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Text = "Heslo";
            this.lblPassword.Location = new System.Drawing.Point(10, 57);
            this.lblPassword.Size = new System.Drawing.Size(190, 18);
            // 
            // tbxPassword
            // 
            this.tbxPassword.Name = "tbxPassword";
            this.tbxPassword.Location = new System.Drawing.Point(205, 54);
            this.tbxPassword.Size = new System.Drawing.Size(330, 22);
            this.tbxPassword.UseSystemPasswordChar = true;
            this.tbxPassword.TextChanged += new System.EventHandler(this.txbPassword_TextChanged);
            // 
            // lblDllFilePath
            // 
            this.lblDllFilePath.Name = "lblDllFilePath";
            this.lblDllFilePath.Text = "Umístění knihoven Money S3";
            this.lblDllFilePath.Location = new System.Drawing.Point(10, 87);
            this.lblDllFilePath.Size = new System.Drawing.Size(190, 18);
            // 
            // tbxDllFilePath
            // 
            this.tbxDllFilePath.Name = "tbxDllFilePath";
            this.tbxDllFilePath.Location = new System.Drawing.Point(205, 84);
            this.tbxDllFilePath.Size = new System.Drawing.Size(330, 22);
            this.tbxDllFilePath.TextChanged += new System.EventHandler(this.tbxDllFilePath_TextChanged);
            // 
            // lblDataPath
            // 
            this.lblDataPath.Name = "lblDataPath";
            this.lblDataPath.Text = "Umístění dat Money S3";
            this.lblDataPath.Location = new System.Drawing.Point(10, 117);
            this.lblDataPath.Size = new System.Drawing.Size(190, 18);
            // 
            // tbxDataPath
            // 
            this.tbxDataPath.Name = "tbxDataPath";
            this.tbxDataPath.Location = new System.Drawing.Point(205, 114);
            this.tbxDataPath.Size = new System.Drawing.Size(330, 22);
            this.tbxDataPath.TextChanged += new System.EventHandler(this.tbxDataPath_TextChanged);
            // 
            // lblAgedna
            // 
            this.lblAgedna.Name = "lblAgedna";
            this.lblAgedna.Text = "Agenda";
            this.lblAgedna.Location = new System.Drawing.Point(10, 147);
            this.lblAgedna.Size = new System.Drawing.Size(190, 18);
            // 
            // cmbAgenda
            // 
            this.cmbAgenda.Name = "cmbAgenda";
            this.cmbAgenda.Location = new System.Drawing.Point(205, 144);
            this.cmbAgenda.Size = new System.Drawing.Size(330, 22);
            this.cmbAgenda.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbAgenda.SelectedIndexChanged += new System.EventHandler(this.cmbAgenda_SelectedIndexChanged);
            // 
            // lblRok
            // 
            this.lblRok.Name = "lblRok";
            this.lblRok.Text = "Rok";
            this.lblRok.Location = new System.Drawing.Point(10, 177);
            this.lblRok.Size = new System.Drawing.Size(190, 18);
            // 
            // cmbYear
            // 
            this.cmbYear.Name = "cmbYear";
            this.cmbYear.Location = new System.Drawing.Point(205, 174);
            this.cmbYear.Size = new System.Drawing.Size(330, 22);
            this.cmbYear.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbYear.SelectedIndexChanged += new System.EventHandler(this.cmbYear_SelectedIndexChanged);
            // 
            // lblIMoney
            // 
            this.lblIMoney.Name = "lblIMoney";
            this.lblIMoney.Text = "E-shop konektor";
            this.lblIMoney.Location = new System.Drawing.Point(10, 207);
            this.lblIMoney.Size = new System.Drawing.Size(190, 18);
            // 
            // cmbIMoney
            // 
            this.cmbIMoney.Name = "cmbIMoney";
            this.cmbIMoney.Location = new System.Drawing.Point(205, 204);
            this.cmbIMoney.Size = new System.Drawing.Size(330, 22);
            this.cmbIMoney.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbIMoney.SelectedIndexChanged += new System.EventHandler(this.cmbIMoney_SelectedIndexChanged);
            // 
            // lblDefaultMoneyPriceList
            // 
            this.lblDefaultMoneyPriceList.Name = "lblDefaultMoneyPriceList";
            this.lblDefaultMoneyPriceList.Text = "Výchozí ceník Money";
            this.lblDefaultMoneyPriceList.Location = new System.Drawing.Point(10, 237);
            this.lblDefaultMoneyPriceList.Size = new System.Drawing.Size(190, 18);
            // 
            // tbxDefaultMoneyPriceList
            // 
            this.tbxDefaultMoneyPriceList.Name = "tbxDefaultMoneyPriceList";
            this.tbxDefaultMoneyPriceList.Location = new System.Drawing.Point(205, 234);
            this.tbxDefaultMoneyPriceList.Size = new System.Drawing.Size(330, 22);
            this.tbxDefaultMoneyPriceList.TextChanged += new System.EventHandler(this.AnyValueChanged);
            // 
            // lblSourceDataLocation
            // 
            this.lblSourceDataLocation.Name = "lblSourceDataLocation";
            this.lblSourceDataLocation.Text = "Složka dat z Money (XML)";
            this.lblSourceDataLocation.Location = new System.Drawing.Point(10, 267);
            this.lblSourceDataLocation.Size = new System.Drawing.Size(190, 18);
            // 
            // tbxSourceDataLocation
            // 
            this.tbxSourceDataLocation.Name = "tbxSourceDataLocation";
            this.tbxSourceDataLocation.Location = new System.Drawing.Point(205, 264);
            this.tbxSourceDataLocation.Size = new System.Drawing.Size(330, 22);
            this.tbxSourceDataLocation.TextChanged += new System.EventHandler(this.AnyValueChanged);
            // 
            // lblTargetDataLocation
            // 
            this.lblTargetDataLocation.Name = "lblTargetDataLocation";
            this.lblTargetDataLocation.Text = "Složka dat do Money (XML)";
            this.lblTargetDataLocation.Location = new System.Drawing.Point(10, 297);
            this.lblTargetDataLocation.Size = new System.Drawing.Size(190, 18);
            // 
            // tbxTargetDataLocation
            // 
            this.tbxTargetDataLocation.Name = "tbxTargetDataLocation";
            this.tbxTargetDataLocation.Location = new System.Drawing.Point(205, 294);
            this.tbxTargetDataLocation.Size = new System.Drawing.Size(330, 22);
            this.tbxTargetDataLocation.TextChanged += new System.EventHandler(this.AnyValueChanged);
            // 
            // btnFindMoneyAppPath
            // 
            this.btnFindMoneyAppPath.Name = "btnFindMoneyAppPath";
            this.btnFindMoneyAppPath.Text = "...";
            this.btnFindMoneyAppPath.Location = new System.Drawing.Point(541, 23);
            this.btnFindMoneyAppPath.Size = new System.Drawing.Size(30, 24);
            this.btnFindMoneyAppPath.Click += new System.EventHandler(this.btnFindMoneyAppPath_Click);
            // 
            // btnErrorAgends
            // 
            this.btnErrorAgends.Name = "btnErrorAgends";
            this.btnErrorAgends.Text = "Chyby agend";
            this.btnErrorAgends.Visible = false;
            this.btnErrorAgends.Location = new System.Drawing.Point(541, 143);
            this.btnErrorAgends.Size = new System.Drawing.Size(75, 24);
            // 
            // tpPreferenceSettings
            // 
            this.tpPreferenceSettings.Name = "tpPreferenceSettings";
            this.tpPreferenceSettings.Text = "Preference";
            this.tpPreferenceSettings.AutoScroll = true;
            this.tpPreferenceSettings.Controls.Add(this.grbObjednavky);
            this.tpPreferenceSettings.Controls.Add(this.grbZbozi);
            this.tpPreferenceSettings.Controls.Add(this.grbZakaznici);
            this.tpPreferenceSettings.Controls.Add(this.grbPokrocileVolby);
            // 
            // grbObjednavky
            // 
            this.grbObjednavky.Name = "grbObjednavky";
            this.grbObjednavky.Text = "Objednávky";
            this.grbObjednavky.Location = new System.Drawing.Point(6, 6);
            this.grbObjednavky.Size = new System.Drawing.Size(620, 420);
            this.grbObjednavky.Controls.Add(this.cbPriceWithVat);
            this.grbObjednavky.Controls.Add(this.cbSetDeliveryAddressInOrder);
            this.grbObjednavky.Controls.Add(this.cbIsDeliveryAddressAsItem);
            this.grbObjednavky.Controls.Add(this.txbDeliveryAddressItemDescription);
            this.grbObjednavky.Controls.Add(this.avleOrderDescription);
            this.grbObjednavky.Controls.Add(this.lblOrderDescription);
            this.grbObjednavky.Controls.Add(this.cmbOrderDescription);
            this.grbObjednavky.Controls.Add(this.lblExportOrderYears);
            this.grbObjednavky.Controls.Add(this.cmbExportOrderYears);
            this.grbObjednavky.Controls.Add(this.dtpAccountingYearFrom);
            this.grbObjednavky.Controls.Add(this.dtpAccountingYearTo);
            this.grbObjednavky.Controls.Add(this.lblOrderStateExportDisable);
            this.grbObjednavky.Controls.Add(this.tbxOrderStateExportDisable);
            this.grbObjednavky.Controls.Add(this.lblExternalHomeCurrency);
            this.grbObjednavky.Controls.Add(this.tbxExternalHomeCurrency);
            this.grbObjednavky.Controls.Add(this.cbItemsInSetAsItemsInOrder);
            this.grbObjednavky.Controls.Add(this.cbxExportVolumeDiscount);
            this.grbObjednavky.Controls.Add(this.cbxExportBonusCode);
            this.grbObjednavky.Controls.Add(this.cbxEuOss);
            this.grbObjednavky.Controls.Add(this.chbVarSymbolTransferAllowed);
            // 
            // cbPriceWithVat
            // 
            this.cbPriceWithVat.Name = "cbPriceWithVat";
            this.cbPriceWithVat.Text = "Cena zboží v objednávce včetně DPH";
            this.cbPriceWithVat.Location = new System.Drawing.Point(10, 20);
            this.cbPriceWithVat.Size = new System.Drawing.Size(600, 22);
            this.cbPriceWithVat.CheckedChanged += new System.EventHandler(this.AnyValueChanged);
            // 
            // cbSetDeliveryAddressInOrder
            // 
            this.cbSetDeliveryAddressInOrder.Name = "cbSetDeliveryAddressInOrder";
            this.cbSetDeliveryAddressInOrder.Text = "Dodací adresu přenášet do objednávky";
            this.cbSetDeliveryAddressInOrder.Location = new System.Drawing.Point(10, 44);
            this.cbSetDeliveryAddressInOrder.Size = new System.Drawing.Size(600, 22);
            this.cbSetDeliveryAddressInOrder.CheckedChanged += new System.EventHandler(this.AnyValueChanged);
            // 
            // cbIsDeliveryAddressAsItem
            // 
            this.cbIsDeliveryAddressAsItem.Name = "cbIsDeliveryAddressAsItem";
            this.cbIsDeliveryAddressAsItem.Text = "Dodací adresu přenášet jako položku objednávky";
            this.cbIsDeliveryAddressAsItem.Location = new System.Drawing.Point(10, 68);
            this.cbIsDeliveryAddressAsItem.Size = new System.Drawing.Size(600, 22);
            this.cbIsDeliveryAddressAsItem.CheckedChanged += new System.EventHandler(this.AnyValueChanged);
            // 
            // txbDeliveryAddressItemDescription
            // 
            this.txbDeliveryAddressItemDescription.Name = "txbDeliveryAddressItemDescription";
            this.txbDeliveryAddressItemDescription.Location = new System.Drawing.Point(30, 92);
            this.txbDeliveryAddressItemDescription.Size = new System.Drawing.Size(300, 22);
            this.txbDeliveryAddressItemDescription.TextChanged += new System.EventHandler(this.AnyValueChanged);
            // 
            // avleOrderDescription
            // 
            this.avleOrderDescription.Name = "avleOrderDescription";
            this.avleOrderDescription.Location = new System.Drawing.Point(265, 120);
            this.avleOrderDescription.Size = new System.Drawing.Size(300, 22);
            this.avleOrderDescription.TextChanged += new System.EventHandler(this.AnyValueChanged);
            // 
            // lblOrderDescription
            // 
            this.lblOrderDescription.Name = "lblOrderDescription";
            this.lblOrderDescription.Text = "Popis objednávky";
            this.lblOrderDescription.Location = new System.Drawing.Point(10, 151);
            this.lblOrderDescription.Size = new System.Drawing.Size(250, 18);
            // 
            // cmbOrderDescription
            // 
            this.cmbOrderDescription.Name = "cmbOrderDescription";
            this.cmbOrderDescription.Location = new System.Drawing.Point(265, 148);
            this.cmbOrderDescription.Size = new System.Drawing.Size(300, 22);
            this.cmbOrderDescription.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbOrderDescription.SelectedIndexChanged += new System.EventHandler(this.AnyValueChanged);
            // 
            // lblExportOrderYears
            // 
            this.lblExportOrderYears.Name = "lblExportOrderYears";
            this.lblExportOrderYears.Text = "Přenášet objednávky";
            this.lblExportOrderYears.Location = new System.Drawing.Point(10, 179);
            this.lblExportOrderYears.Size = new System.Drawing.Size(250, 18);
            // 
            // cmbExportOrderYears
            // 
            this.cmbExportOrderYears.Name = "cmbExportOrderYears";
            this.cmbExportOrderYears.Location = new System.Drawing.Point(265, 176);
            this.cmbExportOrderYears.Size = new System.Drawing.Size(300, 22);
            this.cmbExportOrderYears.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbExportOrderYears.SelectedIndexChanged += new System.EventHandler(this.AnyValueChanged);
            // 
            // dtpAccountingYearFrom
            // 
            this.dtpAccountingYearFrom.Name = "dtpAccountingYearFrom";
            this.dtpAccountingYearFrom.Location = new System.Drawing.Point(265, 204);
            this.dtpAccountingYearFrom.Size = new System.Drawing.Size(145, 22);
            this.dtpAccountingYearFrom.ValueChanged += new System.EventHandler(this.AnyValueChanged);
            // 
            // dtpAccountingYearTo
            // 
            this.dtpAccountingYearTo.Name = "dtpAccountingYearTo";
            this.dtpAccountingYearTo.Location = new System.Drawing.Point(420, 204);
            this.dtpAccountingYearTo.Size = new System.Drawing.Size(145, 22);
            this.dtpAccountingYearTo.ValueChanged += new System.EventHandler(this.AnyValueChanged);
            // 
            // lblOrderStateExportDisable
            // 
            this.lblOrderStateExportDisable.Name = "lblOrderStateExportDisable";
            this.lblOrderStateExportDisable.Text = "Nepřenášet objednávky ve stavu";
            this.lblOrderStateExportDisable.Location = new System.Drawing.Point(10, 235);
            this.lblOrderStateExportDisable.Size = new System.Drawing.Size(250, 18);
            // 
            // tbxOrderStateExportDisable
            // 
            this.tbxOrderStateExportDisable.Name = "tbxOrderStateExportDisable";
            this.tbxOrderStateExportDisable.Location = new System.Drawing.Point(265, 232);
            this.tbxOrderStateExportDisable.Size = new System.Drawing.Size(300, 22);
            this.tbxOrderStateExportDisable.TextChanged += new System.EventHandler(this.AnyValueChanged);
            // 
            // lblExternalHomeCurrency
            // 
            this.lblExternalHomeCurrency.Name = "lblExternalHomeCurrency";
            this.lblExternalHomeCurrency.Text = "Domácí měna v Money";
            this.lblExternalHomeCurrency.Location = new System.Drawing.Point(10, 263);
            this.lblExternalHomeCurrency.Size = new System.Drawing.Size(250, 18);
            // 
            // tbxExternalHomeCurrency
            // 
            this.tbxExternalHomeCurrency.Name = "tbxExternalHomeCurrency";
            this.tbxExternalHomeCurrency.Location = new System.Drawing.Point(265, 260);
            this.tbxExternalHomeCurrency.Size = new System.Drawing.Size(300, 22);
            this.tbxExternalHomeCurrency.TextChanged += new System.EventHandler(this.AnyValueChanged);
            // 
            // cbItemsInSetAsItemsInOrder
            // 
            this.cbItemsInSetAsItemsInOrder.Name = "cbItemsInSetAsItemsInOrder";
            this.cbItemsInSetAsItemsInOrder.Text = "Položky sestavy jako samostatné položky objednávky";
            this.cbItemsInSetAsItemsInOrder.Location = new System.Drawing.Point(10, 288);
            this.cbItemsInSetAsItemsInOrder.Size = new System.Drawing.Size(600, 22);
            this.cbItemsInSetAsItemsInOrder.CheckedChanged += new System.EventHandler(this.AnyValueChanged);
            // 
            // cbxExportVolumeDiscount
            // 
            this.cbxExportVolumeDiscount.Name = "cbxExportVolumeDiscount";
            this.cbxExportVolumeDiscount.Text = "Exportovat množstevní slevy";
            this.cbxExportVolumeDiscount.Location = new System.Drawing.Point(10, 312);
            this.cbxExportVolumeDiscount.Size = new System.Drawing.Size(600, 22);
            this.cbxExportVolumeDiscount.CheckedChanged += new System.EventHandler(this.AnyValueChanged);
            // 
            // cbxExportBonusCode
            // 
            this.cbxExportBonusCode.Name = "cbxExportBonusCode";
            this.cbxExportBonusCode.Text = "Exportovat slevové kódy";
            this.cbxExportBonusCode.Location = new System.Drawing.Point(10, 336);
            this.cbxExportBonusCode.Size = new System.Drawing.Size(600, 22);
            this.cbxExportBonusCode.CheckedChanged += new System.EventHandler(this.AnyValueChanged);
            // 
            // cbxEuOss
            // 
            this.cbxEuOss.Name = "cbxEuOss";
            this.cbxEuOss.Text = "EU OSS";
            this.cbxEuOss.Location = new System.Drawing.Point(10, 360);
            this.cbxEuOss.Size = new System.Drawing.Size(600, 22);
            this.cbxEuOss.CheckedChanged += new System.EventHandler(this.AnyValueChanged);
            // 
            // chbVarSymbolTransferAllowed
            // 
            this.chbVarSymbolTransferAllowed.Name = "chbVarSymbolTransferAllowed";
            this.chbVarSymbolTransferAllowed.Text = "Přenášet variabilní symbol do Money";
            this.chbVarSymbolTransferAllowed.Location = new System.Drawing.Point(10, 384);
            this.chbVarSymbolTransferAllowed.Size = new System.Drawing.Size(600, 22);
            this.chbVarSymbolTransferAllowed.CheckedChanged += new System.EventHandler(this.AnyValueChanged);
            // 
            // grbZbozi
            // 
            this.grbZbozi.Name = "grbZbozi";
            this.grbZbozi.Text = "Zboží";
            this.grbZbozi.Location = new System.Drawing.Point(6, 432);
            this.grbZbozi.Size = new System.Drawing.Size(620, 400);
            this.grbZbozi.Controls.Add(this.avleNewLevelParentLevel);
            this.grbZbozi.Controls.Add(this.btnSelectLevel);
            this.grbZbozi.Controls.Add(this.btnUnselectLevel);
            this.grbZbozi.Controls.Add(this.chbProductParameterAsSelectable);
            this.grbZbozi.Controls.Add(this.lblOrderingLevel);
            this.grbZbozi.Controls.Add(this.cmbOrderingLevels);
            this.grbZbozi.Controls.Add(this.lblStockStageInfo);
            this.grbZbozi.Controls.Add(this.rdbRealState);
            this.grbZbozi.Controls.Add(this.rdbAssumeState);
            this.grbZbozi.Controls.Add(this.chbUseCountPlusOrders);
            this.grbZbozi.Controls.Add(this.chbUseCountMinusReservation);
            this.grbZbozi.Controls.Add(this.chbUseNotNegativeCount);
            this.grbZbozi.Controls.Add(this.chbUseDiscountAsAction);
            this.grbZbozi.Controls.Add(this.chbUseTreeAsDepartment);
            this.grbZbozi.Controls.Add(this.chbCatNumfromPLU);
            this.grbZbozi.Controls.Add(this.lblDefaultAmountInStore);
            this.grbZbozi.Controls.Add(this.nupDefaultAmountInStore);
            this.grbZbozi.Controls.Add(this.chbImportWithSelectedLanguague);
            this.grbZbozi.Controls.Add(this.cmbImportLanguage);
            // 
            // avleNewLevelParentLevel
            // 
            this.avleNewLevelParentLevel.Name = "avleNewLevelParentLevel";
            this.avleNewLevelParentLevel.ReadOnly = true;
            this.avleNewLevelParentLevel.Location = new System.Drawing.Point(265, 20);
            this.avleNewLevelParentLevel.Size = new System.Drawing.Size(240, 22);
            this.avleNewLevelParentLevel.TextChanged += new System.EventHandler(this.avleNewLevelParentLevel_TextChanged);
            // 
            // btnSelectLevel
            // 
            this.btnSelectLevel.Name = "btnSelectLevel";
            this.btnSelectLevel.Text = "...";
            this.btnSelectLevel.Location = new System.Drawing.Point(511, 19);
            this.btnSelectLevel.Size = new System.Drawing.Size(30, 24);
            this.btnSelectLevel.Click += new System.EventHandler(this.btnSelectLevel_Click);
            // 
            // btnUnselectLevel
            // 
            this.btnUnselectLevel.Name = "btnUnselectLevel";
            this.btnUnselectLevel.Text = "X";
            this.btnUnselectLevel.Enabled = false;
            this.btnUnselectLevel.Location = new System.Drawing.Point(545, 19);
            this.btnUnselectLevel.Size = new System.Drawing.Size(30, 24);
            this.btnUnselectLevel.Click += new System.EventHandler(this.btnUnselectLevel_Click);
            // 
            // chbProductParameterAsSelectable
            // 
            this.chbProductParameterAsSelectable.Name = "chbProductParameterAsSelectable";
            this.chbProductParameterAsSelectable.Text = "Parametry zboží jako volitelné";
            this.chbProductParameterAsSelectable.Location = new System.Drawing.Point(10, 48);
            this.chbProductParameterAsSelectable.Size = new System.Drawing.Size(600, 22);
            this.chbProductParameterAsSelectable.CheckedChanged += new System.EventHandler(this.AnyValueChanged);
            // 
            // lblOrderingLevel
            // 
            this.lblOrderingLevel.Name = "lblOrderingLevel";
            this.lblOrderingLevel.Text = "Řazení kategorií";
            this.lblOrderingLevel.Location = new System.Drawing.Point(10, 75);
            this.lblOrderingLevel.Size = new System.Drawing.Size(250, 18);
            // 
            // cmbOrderingLevels
            // 
            this.cmbOrderingLevels.Name = "cmbOrderingLevels";
            this.cmbOrderingLevels.Location = new System.Drawing.Point(265, 72);
            this.cmbOrderingLevels.Size = new System.Drawing.Size(300, 22);
            this.cmbOrderingLevels.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbOrderingLevels.SelectedIndexChanged += new System.EventHandler(this.AnyValueChanged);
            // 
            // lblStockStageInfo
            // 
            this.lblStockStageInfo.Name = "lblStockStageInfo";
            this.lblStockStageInfo.Text = "Stav skladu";
            this.lblStockStageInfo.Location = new System.Drawing.Point(10, 103);
            this.lblStockStageInfo.Size = new System.Drawing.Size(250, 18);
            // 
            // rdbRealState
            // 
            this.rdbRealState.Name = "rdbRealState";
            this.rdbRealState.Text = "Skutečný stav";
            this.rdbRealState.Location = new System.Drawing.Point(265, 100);
            this.rdbRealState.Size = new System.Drawing.Size(140, 22);
            this.rdbRealState.CheckedChanged += new System.EventHandler(this.AnyValueChanged);
            // 
            // rdbAssumeState
            // 
            this.rdbAssumeState.Name = "rdbAssumeState";
            this.rdbAssumeState.Text = "Předpokládaný stav";
            this.rdbAssumeState.Location = new System.Drawing.Point(410, 100);
            this.rdbAssumeState.Size = new System.Drawing.Size(160, 22);
            this.rdbAssumeState.CheckedChanged += new System.EventHandler(this.AnyValueChanged);
            // 
            // chbUseCountPlusOrders
            // 
            this.chbUseCountPlusOrders.Name = "chbUseCountPlusOrders";
            this.chbUseCountPlusOrders.Text = "Připočítat objednané";
            this.chbUseCountPlusOrders.Location = new System.Drawing.Point(10, 128);
            this.chbUseCountPlusOrders.Size = new System.Drawing.Size(600, 22);
            this.chbUseCountPlusOrders.CheckedChanged += new System.EventHandler(this.AnyValueChanged);
            // 
            // chbUseCountMinusReservation
            // 
            this.chbUseCountMinusReservation.Name = "chbUseCountMinusReservation";
            this.chbUseCountMinusReservation.Text = "Odečíst rezervované";
            this.chbUseCountMinusReservation.Location = new System.Drawing.Point(10, 152);
            this.chbUseCountMinusReservation.Size = new System.Drawing.Size(600, 22);
            this.chbUseCountMinusReservation.CheckedChanged += new System.EventHandler(this.AnyValueChanged);
            // 
            // chbUseNotNegativeCount
            // 
            this.chbUseNotNegativeCount.Name = "chbUseNotNegativeCount";
            this.chbUseNotNegativeCount.Text = "Záporný stav jako nulový";
            this.chbUseNotNegativeCount.Location = new System.Drawing.Point(10, 176);
            this.chbUseNotNegativeCount.Size = new System.Drawing.Size(600, 22);
            this.chbUseNotNegativeCount.CheckedChanged += new System.EventHandler(this.AnyValueChanged);
            // 
            // chbUseDiscountAsAction
            // 
            this.chbUseDiscountAsAction.Name = "chbUseDiscountAsAction";
            this.chbUseDiscountAsAction.Text = "Slevy jako akce";
            this.chbUseDiscountAsAction.Location = new System.Drawing.Point(10, 200);
            this.chbUseDiscountAsAction.Size = new System.Drawing.Size(600, 22);
            this.chbUseDiscountAsAction.CheckedChanged += new System.EventHandler(this.AnyValueChanged);
            // 
            // chbUseTreeAsDepartment
            // 
            this.chbUseTreeAsDepartment.Name = "chbUseTreeAsDepartment";
            this.chbUseTreeAsDepartment.Text = "Strom jako oddělení";
            this.chbUseTreeAsDepartment.Location = new System.Drawing.Point(10, 224);
            this.chbUseTreeAsDepartment.Size = new System.Drawing.Size(600, 22);
            this.chbUseTreeAsDepartment.CheckedChanged += new System.EventHandler(this.AnyValueChanged);
            // 
            // chbCatNumfromPLU
            // 
            this.chbCatNumfromPLU.Name = "chbCatNumfromPLU";
            this.chbCatNumfromPLU.Text = "Katalogové číslo z PLU";
            this.chbCatNumfromPLU.Location = new System.Drawing.Point(10, 248);
            this.chbCatNumfromPLU.Size = new System.Drawing.Size(600, 22);
            this.chbCatNumfromPLU.CheckedChanged += new System.EventHandler(this.AnyValueChanged);
            // 
            // lblDefaultAmountInStore
            // 
            this.lblDefaultAmountInStore.Name = "lblDefaultAmountInStore";
            this.lblDefaultAmountInStore.Text = "Výchozí množství na skladě";
            this.lblDefaultAmountInStore.Location = new System.Drawing.Point(10, 275);
            this.lblDefaultAmountInStore.Size = new System.Drawing.Size(250, 18);
            // 
            // nupDefaultAmountInStore
            // 
            this.nupDefaultAmountInStore.Name = "nupDefaultAmountInStore";
            this.nupDefaultAmountInStore.Location = new System.Drawing.Point(265, 272);
            this.nupDefaultAmountInStore.Size = new System.Drawing.Size(100, 22);
            this.nupDefaultAmountInStore.Maximum = new decimal(new int[] { 1000000, 0, 0, 0 });
            this.nupDefaultAmountInStore.ValueChanged += new System.EventHandler(this.AnyValueChanged);
            // 
            // chbImportWithSelectedLanguague
            // 
            this.chbImportWithSelectedLanguague.Name = "chbImportWithSelectedLanguague";
            this.chbImportWithSelectedLanguague.Text = "Importovat v jazyce";
            this.chbImportWithSelectedLanguague.Location = new System.Drawing.Point(10, 300);
            this.chbImportWithSelectedLanguague.Size = new System.Drawing.Size(600, 22);
            this.chbImportWithSelectedLanguague.CheckedChanged += new System.EventHandler(this.AnyValueChanged);
            // 
            // cmbImportLanguage
            // 
            this.cmbImportLanguage.Name = "cmbImportLanguage";
            this.cmbImportLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbImportLanguage.Location = new System.Drawing.Point(265, 298);
            this.cmbImportLanguage.Size = new System.Drawing.Size(200, 22);
            this.cmbImportLanguage.SelectedIndexChanged += new System.EventHandler(this.AnyValueChanged);
            // 
            // grbZakaznici
            // 
            this.grbZakaznici.Name = "grbZakaznici";
            this.grbZakaznici.Text = "Zákazníci";
            this.grbZakaznici.Location = new System.Drawing.Point(6, 838);
            this.grbZakaznici.Size = new System.Drawing.Size(620, 56);
            this.grbZakaznici.Controls.Add(this.aleCustomerMoneyCategory);
            // 
            // aleCustomerMoneyCategory
            // 
            this.aleCustomerMoneyCategory.Name = "aleCustomerMoneyCategory";
            this.aleCustomerMoneyCategory.Location = new System.Drawing.Point(265, 20);
            this.aleCustomerMoneyCategory.Size = new System.Drawing.Size(300, 22);
            this.aleCustomerMoneyCategory.TextChanged += new System.EventHandler(this.AnyValueChanged);
            // 
            // grbPokrocileVolby
            // 
            this.grbPokrocileVolby.Name = "grbPokrocileVolby";
            this.grbPokrocileVolby.Text = "Pokročilé volby";
            this.grbPokrocileVolby.Location = new System.Drawing.Point(6, 900);
            this.grbPokrocileVolby.Size = new System.Drawing.Size(620, 90);
            this.grbPokrocileVolby.Controls.Add(this.cbLogService);
            this.grbPokrocileVolby.Controls.Add(this.lblStylesheetTemplatesLocation);
            this.grbPokrocileVolby.Controls.Add(this.tbxStylesheetTemplatesLocation);
            // 
            // cbLogService
            // 
            this.cbLogService.Name = "cbLogService";
            this.cbLogService.Text = "Zapnout logovací službu";
            this.cbLogService.Location = new System.Drawing.Point(10, 20);
            this.cbLogService.Size = new System.Drawing.Size(600, 22);
            this.cbLogService.CheckedChanged += new System.EventHandler(this.cbLogService_CheckedChanged);
            // 
            // lblStylesheetTemplatesLocation
            // 
            this.lblStylesheetTemplatesLocation.Name = "lblStylesheetTemplatesLocation";
            this.lblStylesheetTemplatesLocation.Text = "Umístění šablon";
            this.lblStylesheetTemplatesLocation.Location = new System.Drawing.Point(10, 47);
            this.lblStylesheetTemplatesLocation.Size = new System.Drawing.Size(250, 18);
            // 
            // tbxStylesheetTemplatesLocation
            // 
            this.tbxStylesheetTemplatesLocation.Name = "tbxStylesheetTemplatesLocation";
            this.tbxStylesheetTemplatesLocation.Location = new System.Drawing.Point(265, 44);
            this.tbxStylesheetTemplatesLocation.Size = new System.Drawing.Size(300, 22);
            this.tbxStylesheetTemplatesLocation.TextChanged += new System.EventHandler(this.AnyValueChanged);
            // 
            // tpMappingPriceLists
            // 
            this.tpMappingPriceLists.Name = "tpMappingPriceLists";
            this.tpMappingPriceLists.Text = "Mapování ceníků";
            this.tpMappingPriceLists.Controls.Add(this.dgvPriceLists);
            this.tpMappingPriceLists.Controls.Add(this.lblPricelistMappingInfo);
            // 
            // dgvPriceLists
            // 
            this.dgvPriceLists.Name = "dgvPriceLists";
            this.dgvPriceLists.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvPriceLists.AllowUserToAddRows = false;
            this.dgvPriceLists.AllowUserToDeleteRows = false;
            this.dgvPriceLists.RowHeadersVisible = false;
            this.dgvPriceLists.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_CellEndEdit);
            this.dgvPriceLists.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_CellValueChanged);
            this.dgvPriceLists.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dgvPriceLists_CellPainting);
            this.dgvPriceLists.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.columnPriceListName,
            this.columnPriceListMap});
            // 
            // lblPricelistMappingInfo
            // 
            this.lblPricelistMappingInfo.Name = "lblPricelistMappingInfo";
            this.lblPricelistMappingInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblPricelistMappingInfo.Height = 36;
            this.lblPricelistMappingInfo.Text = "Ceníky Money vyberte v místní nabídce.";
            // 
            // columnPriceListName
            // 
            this.columnPriceListName.Name = "columnPriceListName";
            this.columnPriceListName.HeaderText = "Ceník";
            this.columnPriceListName.ReadOnly = true;
            this.columnPriceListName.Width = 250;
            // 
            // columnPriceListMap
            // 
            this.columnPriceListMap.Name = "columnPriceListMap";
            this.columnPriceListMap.HeaderText = "Ceník Money";
            this.columnPriceListMap.Width = 250;
            // 
            // tpMappingCurrencies
            // 
            this.tpMappingCurrencies.Name = "tpMappingCurrencies";
            this.tpMappingCurrencies.Text = "Mapování měn";
            this.tpMappingCurrencies.Controls.Add(this.dgvCurrencies);
            this.tpMappingCurrencies.Controls.Add(this.lblCurrencyMappingInfo);
            // 
            // dgvCurrencies
            // 
            this.dgvCurrencies.Name = "dgvCurrencies";
            this.dgvCurrencies.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvCurrencies.AllowUserToAddRows = false;
            this.dgvCurrencies.AllowUserToDeleteRows = false;
            this.dgvCurrencies.RowHeadersVisible = false;
            this.dgvCurrencies.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_CellEndEdit);
            this.dgvCurrencies.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_CellValueChanged);
            this.dgvCurrencies.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.columnCurrencyCode,
            this.columnCurrencyMap});
            // 
            // lblCurrencyMappingInfo
            // 
            this.lblCurrencyMappingInfo.Name = "lblCurrencyMappingInfo";
            this.lblCurrencyMappingInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblCurrencyMappingInfo.Height = 36;
            this.lblCurrencyMappingInfo.Text = "Kódy měn v Money.";
            // 
            // columnCurrencyCode
            // 
            this.columnCurrencyCode.Name = "columnCurrencyCode";
            this.columnCurrencyCode.HeaderText = "Měna";
            this.columnCurrencyCode.ReadOnly = true;
            this.columnCurrencyCode.Width = 250;
            // 
            // columnCurrencyMap
            // 
            this.columnCurrencyMap.Name = "columnCurrencyMap";
            this.columnCurrencyMap.HeaderText = "Měna Money";
            this.columnCurrencyMap.Width = 250;
            // 
            // tpMappingCountries
            // 
            this.tpMappingCountries.Name = "tpMappingCountries";
            this.tpMappingCountries.Text = "Mapování zemí";
            this.tpMappingCountries.Controls.Add(this.dgvCountries);
            this.tpMappingCountries.Controls.Add(this.lblCountryMappingInfo);
            // 
            // dgvCountries
            // 
            this.dgvCountries.Name = "dgvCountries";
            this.dgvCountries.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvCountries.AllowUserToAddRows = false;
            this.dgvCountries.AllowUserToDeleteRows = false;
            this.dgvCountries.RowHeadersVisible = false;
            this.dgvCountries.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_CellEndEdit);
            this.dgvCountries.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_CellValueChanged);
            this.dgvCountries.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.columnCountryName,
            this.columnCountryMap});
            // 
            // lblCountryMappingInfo
            // 
            this.lblCountryMappingInfo.Name = "lblCountryMappingInfo";
            this.lblCountryMappingInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblCountryMappingInfo.Height = 36;
            this.lblCountryMappingInfo.Text = "Kódy zemí v Money.";
            // 
            // columnCountryName
            // 
            this.columnCountryName.Name = "columnCountryName";
            this.columnCountryName.HeaderText = "Země";
            this.columnCountryName.ReadOnly = true;
            this.columnCountryName.Width = 250;
            // 
            // columnCountryMap
            // 
            this.columnCountryMap.Name = "columnCountryMap";
            this.columnCountryMap.HeaderText = "Země Money";
            this.columnCountryMap.Width = 250;
            // 
            // tpMappingStorages
            // 
            this.tpMappingStorages.Name = "tpMappingStorages";
            this.tpMappingStorages.Text = "Mapování skladů";
            this.tpMappingStorages.Controls.Add(this.dgvMappingStorages);
            this.tpMappingStorages.Controls.Add(this.lblStorageMappingInfo);
            // 
            // dgvMappingStorages
            // 
            this.dgvMappingStorages.Name = "dgvMappingStorages";
            this.dgvMappingStorages.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvMappingStorages.AllowUserToAddRows = false;
            this.dgvMappingStorages.AllowUserToDeleteRows = false;
            this.dgvMappingStorages.RowHeadersVisible = false;
            this.dgvMappingStorages.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_CellEndEdit);
            this.dgvMappingStorages.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_CellValueChanged);
            this.dgvMappingStorages.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dgvMappingStorages_CellPainting);
            this.dgvMappingStorages.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.columnStorageName,
            this.columnStorageMap});
            // 
            // lblStorageMappingInfo
            // 
            this.lblStorageMappingInfo.Name = "lblStorageMappingInfo";
            this.lblStorageMappingInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblStorageMappingInfo.Height = 36;
            this.lblStorageMappingInfo.Text = "Sklady Money vyberte v místní nabídce.";
            // 
            // columnStorageName
            // 
            this.columnStorageName.Name = "columnStorageName";
            this.columnStorageName.HeaderText = "Sklad";
            this.columnStorageName.ReadOnly = true;
            this.columnStorageName.Width = 250;
            // 
            // columnStorageMap
            // 
            this.columnStorageMap.Name = "columnStorageMap";
            this.columnStorageMap.HeaderText = "Sklad Money";
            this.columnStorageMap.Width = 250;
            // 
            // tpMappingVatRates
            // 
            this.tpMappingVatRates.Name = "tpMappingVatRates";
            this.tpMappingVatRates.Text = "Mapování DPH";
            this.tpMappingVatRates.Controls.Add(this.dgvVatRates);
            this.tpMappingVatRates.Controls.Add(this.lblVatRateMappingInfo);
            // 
            // dgvVatRates
            // 
            this.dgvVatRates.Name = "dgvVatRates";
            this.dgvVatRates.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvVatRates.AllowUserToAddRows = false;
            this.dgvVatRates.AllowUserToDeleteRows = false;
            this.dgvVatRates.RowHeadersVisible = false;
            this.dgvVatRates.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_CellEndEdit);
            this.dgvVatRates.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_CellValueChanged);
            this.dgvVatRates.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.columnVatRate,
            this.columnMapVatRate});
            // 
            // lblVatRateMappingInfo
            // 
            this.lblVatRateMappingInfo.Name = "lblVatRateMappingInfo";
            this.lblVatRateMappingInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblVatRateMappingInfo.Height = 36;
            this.lblVatRateMappingInfo.Text = "Sazby DPH v Money.";
            // 
            // columnVatRate
            // 
            this.columnVatRate.Name = "columnVatRate";
            this.columnVatRate.HeaderText = "Sazba DPH";
            this.columnVatRate.ReadOnly = true;
            this.columnVatRate.Width = 250;
            // 
            // columnMapVatRate
            // 
            this.columnMapVatRate.Name = "columnMapVatRate";
            this.columnMapVatRate.HeaderText = "Sazba DPH Money";
            this.columnMapVatRate.Width = 250;
            // 
            // tpImportSettings
            // 
            this.tpImportSettings.Name = "tpImportSettings";
            this.tpImportSettings.Text = "Nastavení importu";
            this.tpImportSettings.Controls.Add(this.tcImportSettings);
            // 
            // tcImportSettings
            // 
            this.tcImportSettings.Name = "tcImportSettings";
            this.tcImportSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tcImportSettings.Controls.Add(this.tbpImportSettingsOrders);
            this.tcImportSettings.Controls.Add(this.tbpImportSettingsCatalogue);
            this.tcImportSettings.Controls.Add(this.tbpImportSettingsCustomer);
            // 
            // tbpImportSettingsOrders
            // 
            this.tbpImportSettingsOrders.Name = "tbpImportSettingsOrders";
            this.tbpImportSettingsOrders.Text = "Objednávky";
            this.tbpImportSettingsOrders.Controls.Add(this.btnOrderSchemaReset);
            // 
            // btnOrderSchemaReset
            // 
            this.btnOrderSchemaReset.Name = "btnOrderSchemaReset";
            this.btnOrderSchemaReset.Text = "Výchozí hodnoty";
            this.btnOrderSchemaReset.Location = new System.Drawing.Point(6, 6);
            this.btnOrderSchemaReset.Size = new System.Drawing.Size(150, 24);
            // 
            // tbpImportSettingsCatalogue
            // 
            this.tbpImportSettingsCatalogue.Name = "tbpImportSettingsCatalogue";
            this.tbpImportSettingsCatalogue.Text = "Zboží";
            this.tbpImportSettingsCatalogue.Controls.Add(this.btnCatalogueSchemaReset);
            // 
            // btnCatalogueSchemaReset
            // 
            this.btnCatalogueSchemaReset.Name = "btnCatalogueSchemaReset";
            this.btnCatalogueSchemaReset.Text = "Výchozí hodnoty";
            this.btnCatalogueSchemaReset.Location = new System.Drawing.Point(6, 6);
            this.btnCatalogueSchemaReset.Size = new System.Drawing.Size(150, 24);
            // 
            // tbpImportSettingsCustomer
            // 
            this.tbpImportSettingsCustomer.Name = "tbpImportSettingsCustomer";
            this.tbpImportSettingsCustomer.Text = "Zákazníci";
            this.tbpImportSettingsCustomer.Controls.Add(this.btnCustomerSchemaReset);
            // 
            // btnCustomerSchemaReset
            // 
            this.btnCustomerSchemaReset.Name = "btnCustomerSchemaReset";
            this.btnCustomerSchemaReset.Text = "Výchozí hodnoty";
            this.btnCustomerSchemaReset.Location = new System.Drawing.Point(6, 6);
            this.btnCustomerSchemaReset.Size = new System.Drawing.Size(150, 24);
            // 
            // tpExportSettings
            // 
            this.tpExportSettings.Name = "tpExportSettings";
            this.tpExportSettings.Text = "Nastavení exportu";
            this.tpExportSettings.Controls.Add(this.tcExportSettings);
            // 
            // tcExportSettings
            // 
            this.tcExportSettings.Name = "tcExportSettings";
            this.tcExportSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tcExportSettings.Controls.Add(this.tbpExportSettingsOrders);
            // 
            // tbpExportSettingsOrders
            // 
            this.tbpExportSettingsOrders.Name = "tbpExportSettingsOrders";
            this.tbpExportSettingsOrders.Text = "Objednávky";
            this.tbpExportSettingsOrders.Controls.Add(this.btnOrderExportSchemaReset);
            // 
            // btnOrderExportSchemaReset
            // 
            this.btnOrderExportSchemaReset.Name = "btnOrderExportSchemaReset";
            this.btnOrderExportSchemaReset.Text = "Výchozí hodnoty";
            this.btnOrderExportSchemaReset.Location = new System.Drawing.Point(6, 6);
            this.btnOrderExportSchemaReset.Size = new System.Drawing.Size(150, 24);
            // 
            // tpHistory
            // 
            this.tpHistory.Name = "tpHistory";
            this.tpHistory.Text = "Historie";
            this.tpHistory.Controls.Add(this.logProtocolExplorer1);
            // 
            // logProtocolExplorer1
            // 
            this.logProtocolExplorer1.Name = "logProtocolExplorer1";
            this.logProtocolExplorer1.Dock = System.Windows.Forms.DockStyle.Fill;
            // 
            // ModuleControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ModuleControl";
            this.Size = new System.Drawing.Size(900, 640);
            this.Load += new System.EventHandler(this.ModuleControl_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.AnyKeyDown);
            this.Controls.Add(this.tcHeadLine);
            this.Controls.Add(this.lblTabDesc);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.warningControl);
            this.Controls.Add(this.wpMoneyS3Warning);
            ((System.ComponentModel.ISupportInitialize)(this.dgvPriceLists)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvCurrencies)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvCountries)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvMappingStorages)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvVatRates)).EndInit();
            this.tpHistory.ResumeLayout(false);
            this.tbpExportSettingsOrders.ResumeLayout(false);
            this.tcExportSettings.ResumeLayout(false);
            this.tpExportSettings.ResumeLayout(false);
            this.tbpImportSettingsCustomer.ResumeLayout(false);
            this.tbpImportSettingsCatalogue.ResumeLayout(false);
            this.tbpImportSettingsOrders.ResumeLayout(false);
            this.tcImportSettings.ResumeLayout(false);
            this.tpImportSettings.ResumeLayout(false);
            this.tpMappingVatRates.ResumeLayout(false);
            this.tpMappingStorages.ResumeLayout(false);
            this.tpMappingCountries.ResumeLayout(false);
            this.tpMappingCurrencies.ResumeLayout(false);
            this.tpMappingPriceLists.ResumeLayout(false);
            this.grbPokrocileVolby.ResumeLayout(false);
            this.grbZakaznici.ResumeLayout(false);
            this.grbZbozi.ResumeLayout(false);
            this.grbObjednavky.ResumeLayout(false);
            this.tpPreferenceSettings.ResumeLayout(false);
            this.grCommunication.ResumeLayout(false);
            this.tpConnection.ResumeLayout(false);
            this.wpMoneyS3Warning.ResumeLayout(false);
            this.toolStrip1.ResumeLayout(false);
            this.tcMoneySettings.ResumeLayout(false);
            this.tpHeadLine.ResumeLayout(false);
            this.tcHeadLine.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TabControl tcHeadLine;
        private System.Windows.Forms.TabPage tpHeadLine;
        private System.Windows.Forms.TabControl tcMoneySettings;
        private System.Windows.Forms.Label lblTabDesc;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton btnSaveChanges;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton tsbExport;
        private System.Windows.Forms.ToolStripButton tsbImport;
        private System.Windows.Forms.ToolStripButton tsbConvert;
        private System.Windows.Forms.ToolStripButton tsbSetupWizard;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton tbsBackUpSetting;
        private System.Windows.Forms.ToolStripButton tbsRestoreSetting;
        private Quaretix.InShop.Designer.Modules.DataConnectorModuleLibrary.WarningControl warningControl;
        private Quaretix.InShop.Designer.GUI.Components.WarningPanel wpMoneyS3Warning;
        private System.Windows.Forms.TabPage tpConnection;
        private System.Windows.Forms.GroupBox grCommunication;
        private System.Windows.Forms.Label lblMoneyAppPath;
        private System.Windows.Forms.TextBox tbxMoneyS3AppPath;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.TextBox tbxPassword;
        private System.Windows.Forms.Label lblDllFilePath;
        private System.Windows.Forms.TextBox tbxDllFilePath;
        private System.Windows.Forms.Label lblDataPath;
        private System.Windows.Forms.TextBox tbxDataPath;
        private System.Windows.Forms.Label lblAgedna;
        private System.Windows.Forms.ComboBox cmbAgenda;
        private System.Windows.Forms.Label lblRok;
        private System.Windows.Forms.ComboBox cmbYear;
        private System.Windows.Forms.Label lblIMoney;
        private System.Windows.Forms.ComboBox cmbIMoney;
        private System.Windows.Forms.Label lblDefaultMoneyPriceList;
        private System.Windows.Forms.TextBox tbxDefaultMoneyPriceList;
        private System.Windows.Forms.Label lblSourceDataLocation;
        private System.Windows.Forms.TextBox tbxSourceDataLocation;
        private System.Windows.Forms.Label lblTargetDataLocation;
        private System.Windows.Forms.TextBox tbxTargetDataLocation;
        private System.Windows.Forms.Button btnFindMoneyAppPath;
        private System.Windows.Forms.Button btnErrorAgends;
        private System.Windows.Forms.TabPage tpPreferenceSettings;
        private System.Windows.Forms.GroupBox grbObjednavky;
        private System.Windows.Forms.CheckBox cbPriceWithVat;
        private System.Windows.Forms.CheckBox cbSetDeliveryAddressInOrder;
        private System.Windows.Forms.CheckBox cbIsDeliveryAddressAsItem;
        private System.Windows.Forms.TextBox txbDeliveryAddressItemDescription;
        private Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit avleOrderDescription;
        private System.Windows.Forms.Label lblOrderDescription;
        private System.Windows.Forms.ComboBox cmbOrderDescription;
        private System.Windows.Forms.Label lblExportOrderYears;
        private System.Windows.Forms.ComboBox cmbExportOrderYears;
        private System.Windows.Forms.DateTimePicker dtpAccountingYearFrom;
        private System.Windows.Forms.DateTimePicker dtpAccountingYearTo;
        private System.Windows.Forms.Label lblOrderStateExportDisable;
        private System.Windows.Forms.TextBox tbxOrderStateExportDisable;
        private System.Windows.Forms.Label lblExternalHomeCurrency;
        private System.Windows.Forms.TextBox tbxExternalHomeCurrency;
        private System.Windows.Forms.CheckBox cbItemsInSetAsItemsInOrder;
        private System.Windows.Forms.CheckBox cbxExportVolumeDiscount;
        private System.Windows.Forms.CheckBox cbxExportBonusCode;
        private System.Windows.Forms.CheckBox cbxEuOss;
        private System.Windows.Forms.CheckBox chbVarSymbolTransferAllowed;
        private System.Windows.Forms.GroupBox grbZbozi;
        private Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit avleNewLevelParentLevel;
        private System.Windows.Forms.Button btnSelectLevel;
        private System.Windows.Forms.Button btnUnselectLevel;
        private System.Windows.Forms.CheckBox chbProductParameterAsSelectable;
        private System.Windows.Forms.Label lblOrderingLevel;
        private System.Windows.Forms.ComboBox cmbOrderingLevels;
        private System.Windows.Forms.Label lblStockStageInfo;
        private System.Windows.Forms.RadioButton rdbRealState;
        private System.Windows.Forms.RadioButton rdbAssumeState;
        private System.Windows.Forms.CheckBox chbUseCountPlusOrders;
        private System.Windows.Forms.CheckBox chbUseCountMinusReservation;
        private System.Windows.Forms.CheckBox chbUseNotNegativeCount;
        private System.Windows.Forms.CheckBox chbUseDiscountAsAction;
        private System.Windows.Forms.CheckBox chbUseTreeAsDepartment;
        private System.Windows.Forms.CheckBox chbCatNumfromPLU;
        private System.Windows.Forms.Label lblDefaultAmountInStore;
        private System.Windows.Forms.NumericUpDown nupDefaultAmountInStore;
        private System.Windows.Forms.CheckBox chbImportWithSelectedLanguague;
        private System.Windows.Forms.ComboBox cmbImportLanguage;
        private System.Windows.Forms.GroupBox grbZakaznici;
        private Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit aleCustomerMoneyCategory;
        private System.Windows.Forms.GroupBox grbPokrocileVolby;
        private System.Windows.Forms.CheckBox cbLogService;
        private System.Windows.Forms.Label lblStylesheetTemplatesLocation;
        private System.Windows.Forms.TextBox tbxStylesheetTemplatesLocation;
        private System.Windows.Forms.TabPage tpMappingPriceLists;
        private System.Windows.Forms.DataGridView dgvPriceLists;
        private System.Windows.Forms.Label lblPricelistMappingInfo;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnPriceListName;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnPriceListMap;
        private System.Windows.Forms.TabPage tpMappingCurrencies;
        private System.Windows.Forms.DataGridView dgvCurrencies;
        private System.Windows.Forms.Label lblCurrencyMappingInfo;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnCurrencyCode;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnCurrencyMap;
        private System.Windows.Forms.TabPage tpMappingCountries;
        private System.Windows.Forms.DataGridView dgvCountries;
        private System.Windows.Forms.Label lblCountryMappingInfo;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnCountryName;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnCountryMap;
        private System.Windows.Forms.TabPage tpMappingStorages;
        private System.Windows.Forms.DataGridView dgvMappingStorages;
        private System.Windows.Forms.Label lblStorageMappingInfo;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnStorageName;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnStorageMap;
        private System.Windows.Forms.TabPage tpMappingVatRates;
        private System.Windows.Forms.DataGridView dgvVatRates;
        private System.Windows.Forms.Label lblVatRateMappingInfo;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnVatRate;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnMapVatRate;
        private System.Windows.Forms.TabPage tpImportSettings;
        private System.Windows.Forms.TabControl tcImportSettings;
        private System.Windows.Forms.TabPage tbpImportSettingsOrders;
        private System.Windows.Forms.Button btnOrderSchemaReset;
        private System.Windows.Forms.TabPage tbpImportSettingsCatalogue;
        private System.Windows.Forms.Button btnCatalogueSchemaReset;
        private System.Windows.Forms.TabPage tbpImportSettingsCustomer;
        private System.Windows.Forms.Button btnCustomerSchemaReset;
        private System.Windows.Forms.TabPage tpExportSettings;
        private System.Windows.Forms.TabControl tcExportSettings;
        private System.Windows.Forms.TabPage tbpExportSettingsOrders;
        private System.Windows.Forms.Button btnOrderExportSchemaReset;
        private System.Windows.Forms.TabPage tpHistory;
        private Quaretix.InShop.Designer.Modules.DataConnectorModuleLibrary.LogProtocolExplorer logProtocolExplorer1;
    }
}
