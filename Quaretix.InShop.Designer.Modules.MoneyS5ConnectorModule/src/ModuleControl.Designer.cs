namespace Quaretix.InShop.Designer.Modules.MoneyS5ConnectorModule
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
        /// The page of the Money S5 connection (no designer file is in the tree: its plainest form from the fields and handlers the code uses).
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlClientArea = new System.Windows.Forms.Panel();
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
            this.warningControl = new Quaretix.InShop.Designer.Modules.DataConnectorModuleLibrary.WarningControl();
            this.wpMoneyS5Warning = new Quaretix.InShop.Designer.GUI.Components.WarningPanel();
            this.tpConnection = new System.Windows.Forms.TabPage();
            this.grCommunication = new System.Windows.Forms.GroupBox();
            this.ulServer = new Quaretix.InShop.Designer.GUI.Components.UnderlineLabel();
            this.tbServerName = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.tbInstanceName = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.ulLogin = new Quaretix.InShop.Designer.GUI.Components.UnderlineLabel();
            this.rbWA = new System.Windows.Forms.RadioButton();
            this.rbSQL = new System.Windows.Forms.RadioButton();
            this.tbUID = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.tbPassword = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.ulStore = new Quaretix.InShop.Designer.GUI.Components.UnderlineLabel();
            this.tbDatabase = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.btnFindJetsoftMoney = new System.Windows.Forms.Button();
            this.btnTestJetsoftMoney = new System.Windows.Forms.Button();
            this.lbZpristupneni = new System.Windows.Forms.Label();
            this.lbEShop = new System.Windows.Forms.Label();
            this.cmbEShop = new System.Windows.Forms.ComboBox();
            this.tpPreferenceSettings = new System.Windows.Forms.TabPage();
            this.grbObjednavky = new System.Windows.Forms.GroupBox();
            this.cbPriceWithVat = new System.Windows.Forms.CheckBox();
            this.lbOrderDateTimeIgnoreTo = new System.Windows.Forms.Label();
            this.dtpOrderDateTimeIgnoreTo = new System.Windows.Forms.DateTimePicker();
            this.grbZbozi = new System.Windows.Forms.GroupBox();
            this.avleNewLevelParentLevel = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.btnSelectLevel = new System.Windows.Forms.Button();
            this.btnUnselectLevel = new System.Windows.Forms.Button();
            this.chbImageCategory = new System.Windows.Forms.CheckBox();
            this.chbImageProduct = new System.Windows.Forms.CheckBox();
            this.chbImageDBProduct = new System.Windows.Forms.CheckBox();
            this.chbPrioritizeImageFromDB = new System.Windows.Forms.CheckBox();
            this.chbAttachmentDBProduct = new System.Windows.Forms.CheckBox();
            this.ulFiles = new Quaretix.InShop.Designer.GUI.Components.UnderlineLabel();
            this.lbFileDirectory = new System.Windows.Forms.Label();
            this.tbFileDirectory = new System.Windows.Forms.TextBox();
            this.lbFileDirectory2 = new System.Windows.Forms.Label();
            this.tbFileDirectory2 = new System.Windows.Forms.TextBox();
            this.lbFileDirectoryDB = new System.Windows.Forms.Label();
            this.tbFileDirectoryDB = new System.Windows.Forms.TextBox();
            this.grbZakaznici = new System.Windows.Forms.GroupBox();
            this.grbPokrocileVolby = new System.Windows.Forms.GroupBox();
            this.cbLogService = new System.Windows.Forms.CheckBox();
            this.tpMappingVatRates = new System.Windows.Forms.TabPage();
            this.dgvVatRates = new System.Windows.Forms.DataGridView();
            this.lblVatRateMappingInfo = new System.Windows.Forms.Label();
            this.columnVatRate = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnMapVatRate = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tpMappingPriceLists = new System.Windows.Forms.TabPage();
            this.dgvPriceLists = new System.Windows.Forms.DataGridView();
            this.lblPricelistMappingInfo = new System.Windows.Forms.Label();
            this.columnPriceListName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnPriceListMap = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tpMappingCountries = new System.Windows.Forms.TabPage();
            this.dgvCountries = new System.Windows.Forms.DataGridView();
            this.lblCountryMappingInfo = new System.Windows.Forms.Label();
            this.columnCountryName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnCountryMap = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tpMappingCurrencies = new System.Windows.Forms.TabPage();
            this.dgvCurrencies = new System.Windows.Forms.DataGridView();
            this.lblCurrencyMappingInfo = new System.Windows.Forms.Label();
            this.columnCurrencyCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnCurrencyMap = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tpMappingDeliveries = new System.Windows.Forms.TabPage();
            this.dgvDeliveryMethods = new System.Windows.Forms.DataGridView();
            this.lblDeliveryMappingInfo = new System.Windows.Forms.Label();
            this.columnInshopDeliveryMap = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnMoneyS5DeliveryMap = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tpMapPayments = new System.Windows.Forms.TabPage();
            this.dgvPaymentMethods = new System.Windows.Forms.DataGridView();
            this.lblPaymentMappingInfo = new System.Windows.Forms.Label();
            this.columnInshopPaymentMap = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnMoneyS5PaymentMap = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tpLanguages = new System.Windows.Forms.TabPage();
            this.dgvLanguages = new System.Windows.Forms.DataGridView();
            this.lblLanguagesMappingInfo = new System.Windows.Forms.Label();
            this.columnInshopLanguageMap = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnMoneyS5LanguageMap = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tpImportSettings = new System.Windows.Forms.TabPage();
            this.tcImportSettings = new System.Windows.Forms.TabControl();
            this.tbpImportSettingsOrders = new System.Windows.Forms.TabPage();
            this.stwOrders = new Quaretix.InShop.Designer.GUI.Components.DropDownTreeView();
            this.btnOrderSchemaReset = new System.Windows.Forms.Button();
            this.tbpImportSettingsCatalogue = new System.Windows.Forms.TabPage();
            this.stwCatalogue = new Quaretix.InShop.Designer.GUI.Components.DropDownTreeView();
            this.btnCatalogueSchemaReset = new System.Windows.Forms.Button();
            this.tbpImportSettingsCustomer = new System.Windows.Forms.TabPage();
            this.stwCustomer = new Quaretix.InShop.Designer.GUI.Components.DropDownTreeView();
            this.btnCustomerSchemaReset = new System.Windows.Forms.Button();
            this.tpExportSettings = new System.Windows.Forms.TabPage();
            this.tcExportSettings = new System.Windows.Forms.TabControl();
            this.tbpExportSettingsOrders = new System.Windows.Forms.TabPage();
            this.btnOrderExportSchemaReset = new System.Windows.Forms.Button();
            this.tpHistory = new System.Windows.Forms.TabPage();
            this.logProtocolExplorer2 = new Quaretix.InShop.Designer.Modules.DataConnectorModuleLibrary.LogProtocolExplorer();
            this.pnlClientArea.SuspendLayout();
            this.tcHeadLine.SuspendLayout();
            this.tpHeadLine.SuspendLayout();
            this.tcMoneySettings.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.wpMoneyS5Warning.SuspendLayout();
            this.tpConnection.SuspendLayout();
            this.grCommunication.SuspendLayout();
            this.tpPreferenceSettings.SuspendLayout();
            this.grbObjednavky.SuspendLayout();
            this.grbZbozi.SuspendLayout();
            this.grbZakaznici.SuspendLayout();
            this.grbPokrocileVolby.SuspendLayout();
            this.tpMappingVatRates.SuspendLayout();
            this.tpMappingPriceLists.SuspendLayout();
            this.tpMappingCountries.SuspendLayout();
            this.tpMappingCurrencies.SuspendLayout();
            this.tpMappingDeliveries.SuspendLayout();
            this.tpMapPayments.SuspendLayout();
            this.tpLanguages.SuspendLayout();
            this.tpImportSettings.SuspendLayout();
            this.tcImportSettings.SuspendLayout();
            this.tbpImportSettingsOrders.SuspendLayout();
            this.tbpImportSettingsCatalogue.SuspendLayout();
            this.tbpImportSettingsCustomer.SuspendLayout();
            this.tpExportSettings.SuspendLayout();
            this.tcExportSettings.SuspendLayout();
            this.tbpExportSettingsOrders.SuspendLayout();
            this.tpHistory.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvVatRates)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvPriceLists)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvCountries)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvCurrencies)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvDeliveryMethods)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvPaymentMethods)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvLanguages)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlClientArea
            // 
            this.pnlClientArea.Name = "pnlClientArea";
            this.pnlClientArea.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlClientArea.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlClientArea_Paint);
            this.pnlClientArea.Controls.Add(this.tcHeadLine);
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
            this.tpHeadLine.Text = "Money S5";
            this.tpHeadLine.Controls.Add(this.tcMoneySettings);
            // 
            // tcMoneySettings
            // 
            this.tcMoneySettings.Name = "tcMoneySettings";
            this.tcMoneySettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tcMoneySettings.Controls.Add(this.tpConnection);
            this.tcMoneySettings.Controls.Add(this.tpPreferenceSettings);
            this.tcMoneySettings.Controls.Add(this.tpMappingVatRates);
            this.tcMoneySettings.Controls.Add(this.tpMappingPriceLists);
            this.tcMoneySettings.Controls.Add(this.tpMappingCountries);
            this.tcMoneySettings.Controls.Add(this.tpMappingCurrencies);
            this.tcMoneySettings.Controls.Add(this.tpMappingDeliveries);
            this.tcMoneySettings.Controls.Add(this.tpMapPayments);
            this.tcMoneySettings.Controls.Add(this.tpLanguages);
            this.tcMoneySettings.Controls.Add(this.tpImportSettings);
            this.tcMoneySettings.Controls.Add(this.tpExportSettings);
            this.tcMoneySettings.Controls.Add(this.tpHistory);
            // 
            // lblTabDesc
            // 
            this.lblTabDesc.Name = "lblTabDesc";
            this.lblTabDesc.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblTabDesc.Height = 26;
            this.lblTabDesc.Text = "Money S5";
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
            this.tsbSetupWizard});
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
            this.tsbExport.Text = "Export do ekonom. systému";
            this.tsbExport.Click += new System.EventHandler(this.tsbExport_Click);
            // 
            // tsbImport
            // 
            this.tsbImport.Name = "tsbImport";
            this.tsbImport.Text = "Import z ekonom. systému";
            this.tsbImport.Click += new System.EventHandler(this.tsbImport_Click);
            // 
            // tsbConvert
            // 
            this.tsbConvert.Name = "tsbConvert";
            this.tsbConvert.Text = "Propojení dat s ES";
            this.tsbConvert.Click += new System.EventHandler(this.tsbConvert_Click);
            // 
            // tsbSetupWizard
            // 
            this.tsbSetupWizard.Name = "tsbSetupWizard";
            this.tsbSetupWizard.Text = "Průvodce nastavením";
            this.tsbSetupWizard.Visible = false;
            // 
            // warningControl
            // 
            this.warningControl.Name = "warningControl";
            this.warningControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.warningControl.Visible = false;
            // 
            // wpMoneyS5Warning
            // 
            this.wpMoneyS5Warning.Name = "wpMoneyS5Warning";
            this.wpMoneyS5Warning.Dock = System.Windows.Forms.DockStyle.Top;
            this.wpMoneyS5Warning.AutoHide = true;
            this.wpMoneyS5Warning.Height = 40;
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
            this.grCommunication.Size = new System.Drawing.Size(620, 330);
            this.grCommunication.Controls.Add(this.ulServer);
            this.grCommunication.Controls.Add(this.tbServerName);
            this.grCommunication.Controls.Add(this.tbInstanceName);
            this.grCommunication.Controls.Add(this.ulLogin);
            this.grCommunication.Controls.Add(this.rbWA);
            this.grCommunication.Controls.Add(this.rbSQL);
            this.grCommunication.Controls.Add(this.tbUID);
            this.grCommunication.Controls.Add(this.tbPassword);
            this.grCommunication.Controls.Add(this.ulStore);
            this.grCommunication.Controls.Add(this.tbDatabase);
            this.grCommunication.Controls.Add(this.btnFindJetsoftMoney);
            this.grCommunication.Controls.Add(this.btnTestJetsoftMoney);
            this.grCommunication.Controls.Add(this.lbZpristupneni);
            this.grCommunication.Controls.Add(this.lbEShop);
            this.grCommunication.Controls.Add(this.cmbEShop);
            // 
            // ulServer
            // 
            this.ulServer.Name = "ulServer";
            this.ulServer.Text = "Umístění";
            this.ulServer.Location = new System.Drawing.Point(10, 20);
            this.ulServer.Size = new System.Drawing.Size(590, 20);
            // 
            // tbServerName
            // 
            this.tbServerName.Name = "tbServerName";
            this.tbServerName.LabelText = "Server (počítač)";
            this.tbServerName.Location = new System.Drawing.Point(210, 44);
            this.tbServerName.Size = new System.Drawing.Size(300, 22);
            this.tbServerName.TextChanged += new System.EventHandler(this.AnyValueChanged);
            // 
            // tbInstanceName
            // 
            this.tbInstanceName.Name = "tbInstanceName";
            this.tbInstanceName.LabelText = "Server (SQL)";
            this.tbInstanceName.Location = new System.Drawing.Point(210, 72);
            this.tbInstanceName.Size = new System.Drawing.Size(300, 22);
            this.tbInstanceName.TextChanged += new System.EventHandler(this.AnyValueChanged);
            // 
            // ulLogin
            // 
            this.ulLogin.Name = "ulLogin";
            this.ulLogin.Text = "Přihlašovací údaje";
            this.ulLogin.Location = new System.Drawing.Point(10, 100);
            this.ulLogin.Size = new System.Drawing.Size(590, 20);
            // 
            // rbWA
            // 
            this.rbWA.Name = "rbWA";
            this.rbWA.Text = "Použít Windows Autorizaci";
            this.rbWA.Location = new System.Drawing.Point(20, 124);
            this.rbWA.Size = new System.Drawing.Size(250, 22);
            this.rbWA.CheckedChanged += new System.EventHandler(this.AnyValueChanged);
            // 
            // rbSQL
            // 
            this.rbSQL.Name = "rbSQL";
            this.rbSQL.Text = "Použít SQL autorizaci";
            this.rbSQL.Location = new System.Drawing.Point(280, 124);
            this.rbSQL.Size = new System.Drawing.Size(250, 22);
            this.rbSQL.CheckedChanged += new System.EventHandler(this.AnyValueChanged);
            // 
            // tbUID
            // 
            this.tbUID.Name = "tbUID";
            this.tbUID.LabelText = "Přihlašovací jméno";
            this.tbUID.Location = new System.Drawing.Point(210, 150);
            this.tbUID.Size = new System.Drawing.Size(300, 22);
            this.tbUID.TextChanged += new System.EventHandler(this.AnyValueChanged);
            // 
            // tbPassword
            // 
            this.tbPassword.Name = "tbPassword";
            this.tbPassword.LabelText = "Heslo";
            this.tbPassword.Location = new System.Drawing.Point(210, 178);
            this.tbPassword.Size = new System.Drawing.Size(300, 22);
            this.tbPassword.TextChanged += new System.EventHandler(this.AnyValueChanged);
            this.tbPassword.UseSystemPasswordChar = true;
            // 
            // ulStore
            // 
            this.ulStore.Name = "ulStore";
            this.ulStore.Text = "Název databáze";
            this.ulStore.Location = new System.Drawing.Point(10, 206);
            this.ulStore.Size = new System.Drawing.Size(590, 20);
            // 
            // tbDatabase
            // 
            this.tbDatabase.Name = "tbDatabase";
            this.tbDatabase.LabelText = "Databáze";
            this.tbDatabase.Location = new System.Drawing.Point(210, 230);
            this.tbDatabase.Size = new System.Drawing.Size(300, 22);
            this.tbDatabase.TextChanged += new System.EventHandler(this.AnyValueChanged);
            // 
            // btnFindJetsoftMoney
            // 
            this.btnFindJetsoftMoney.Name = "btnFindJetsoftMoney";
            this.btnFindJetsoftMoney.Text = "Najít DB Money S5";
            this.btnFindJetsoftMoney.Visible = false;
            this.btnFindJetsoftMoney.Location = new System.Drawing.Point(516, 229);
            this.btnFindJetsoftMoney.Size = new System.Drawing.Size(95, 24);
            // 
            // btnTestJetsoftMoney
            // 
            this.btnTestJetsoftMoney.Name = "btnTestJetsoftMoney";
            this.btnTestJetsoftMoney.Text = "Test a ověření DB Money S5";
            this.btnTestJetsoftMoney.Location = new System.Drawing.Point(20, 262);
            this.btnTestJetsoftMoney.Size = new System.Drawing.Size(200, 24);
            this.btnTestJetsoftMoney.Click += new System.EventHandler(this.btnTestJetsoftMoney_Click);
            // 
            // lbZpristupneni
            // 
            this.lbZpristupneni.Name = "lbZpristupneni";
            this.lbZpristupneni.Text = "(Zpřístupní výběr eShopu)";
            this.lbZpristupneni.Location = new System.Drawing.Point(226, 266);
            this.lbZpristupneni.Size = new System.Drawing.Size(250, 18);
            // 
            // lbEShop
            // 
            this.lbEShop.Name = "lbEShop";
            this.lbEShop.Text = "eShop";
            this.lbEShop.Location = new System.Drawing.Point(20, 296);
            this.lbEShop.Size = new System.Drawing.Size(120, 18);
            // 
            // cmbEShop
            // 
            this.cmbEShop.Name = "cmbEShop";
            this.cmbEShop.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbEShop.Location = new System.Drawing.Point(210, 293);
            this.cmbEShop.Size = new System.Drawing.Size(300, 22);
            this.cmbEShop.SelectedIndexChanged += new System.EventHandler(this.cmbEShop_SelectedIndexChanged);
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
            this.grbObjednavky.Size = new System.Drawing.Size(620, 80);
            this.grbObjednavky.Controls.Add(this.cbPriceWithVat);
            this.grbObjednavky.Controls.Add(this.lbOrderDateTimeIgnoreTo);
            this.grbObjednavky.Controls.Add(this.dtpOrderDateTimeIgnoreTo);
            // 
            // cbPriceWithVat
            // 
            this.cbPriceWithVat.Name = "cbPriceWithVat";
            this.cbPriceWithVat.Text = "Cena zboží v objednávce včetně DPH";
            this.cbPriceWithVat.Location = new System.Drawing.Point(10, 20);
            this.cbPriceWithVat.Size = new System.Drawing.Size(600, 22);
            this.cbPriceWithVat.CheckedChanged += new System.EventHandler(this.cbPriceWithVat_CheckedChanged);
            // 
            // lbOrderDateTimeIgnoreTo
            // 
            this.lbOrderDateTimeIgnoreTo.Name = "lbOrderDateTimeIgnoreTo";
            this.lbOrderDateTimeIgnoreTo.Text = "Přenášet pouze objednávky novější než:";
            this.lbOrderDateTimeIgnoreTo.Location = new System.Drawing.Point(10, 49);
            this.lbOrderDateTimeIgnoreTo.Size = new System.Drawing.Size(250, 18);
            // 
            // dtpOrderDateTimeIgnoreTo
            // 
            this.dtpOrderDateTimeIgnoreTo.Name = "dtpOrderDateTimeIgnoreTo";
            this.dtpOrderDateTimeIgnoreTo.Location = new System.Drawing.Point(265, 46);
            this.dtpOrderDateTimeIgnoreTo.Size = new System.Drawing.Size(200, 22);
            this.dtpOrderDateTimeIgnoreTo.ValueChanged += new System.EventHandler(this.AnyValueChanged);
            // 
            // grbZbozi
            // 
            this.grbZbozi.Name = "grbZbozi";
            this.grbZbozi.Text = "Zboží";
            this.grbZbozi.Location = new System.Drawing.Point(6, 92);
            this.grbZbozi.Size = new System.Drawing.Size(620, 250);
            this.grbZbozi.Controls.Add(this.avleNewLevelParentLevel);
            this.grbZbozi.Controls.Add(this.btnSelectLevel);
            this.grbZbozi.Controls.Add(this.btnUnselectLevel);
            this.grbZbozi.Controls.Add(this.chbImageCategory);
            this.grbZbozi.Controls.Add(this.chbImageProduct);
            this.grbZbozi.Controls.Add(this.chbImageDBProduct);
            this.grbZbozi.Controls.Add(this.chbPrioritizeImageFromDB);
            this.grbZbozi.Controls.Add(this.chbAttachmentDBProduct);
            this.grbZbozi.Controls.Add(this.ulFiles);
            this.grbZbozi.Controls.Add(this.lbFileDirectory);
            this.grbZbozi.Controls.Add(this.tbFileDirectory);
            this.grbZbozi.Controls.Add(this.lbFileDirectory2);
            this.grbZbozi.Controls.Add(this.tbFileDirectory2);
            this.grbZbozi.Controls.Add(this.lbFileDirectoryDB);
            this.grbZbozi.Controls.Add(this.tbFileDirectoryDB);
            // 
            // avleNewLevelParentLevel
            // 
            this.avleNewLevelParentLevel.Name = "avleNewLevelParentLevel";
            this.avleNewLevelParentLevel.LabelText = "do kategorie";
            this.avleNewLevelParentLevel.ReadOnly = true;
            this.avleNewLevelParentLevel.Location = new System.Drawing.Point(210, 20);
            this.avleNewLevelParentLevel.Size = new System.Drawing.Size(300, 22);
            this.avleNewLevelParentLevel.TextChanged += new System.EventHandler(this.avleNewLevelParentLevel_TextChanged);
            // 
            // btnSelectLevel
            // 
            this.btnSelectLevel.Name = "btnSelectLevel";
            this.btnSelectLevel.Text = "...";
            this.btnSelectLevel.Location = new System.Drawing.Point(516, 19);
            this.btnSelectLevel.Size = new System.Drawing.Size(30, 24);
            this.btnSelectLevel.Click += new System.EventHandler(this.btnSelectLevel_Click);
            // 
            // btnUnselectLevel
            // 
            this.btnUnselectLevel.Name = "btnUnselectLevel";
            this.btnUnselectLevel.Text = "X";
            this.btnUnselectLevel.Enabled = false;
            this.btnUnselectLevel.Location = new System.Drawing.Point(550, 19);
            this.btnUnselectLevel.Size = new System.Drawing.Size(30, 24);
            this.btnUnselectLevel.Click += new System.EventHandler(this.btnUnselectLevel_Click);
            // 
            // chbImageCategory
            // 
            this.chbImageCategory.Name = "chbImageCategory";
            this.chbImageCategory.Text = "Importovat obrázky kategorií";
            this.chbImageCategory.Location = new System.Drawing.Point(10, 50);
            this.chbImageCategory.Size = new System.Drawing.Size(600, 22);
            this.chbImageCategory.CheckedChanged += new System.EventHandler(this.AnyValueChanged);
            // 
            // chbImageProduct
            // 
            this.chbImageProduct.Name = "chbImageProduct";
            this.chbImageProduct.Text = "Importovat obrázky zboží";
            this.chbImageProduct.Location = new System.Drawing.Point(10, 74);
            this.chbImageProduct.Size = new System.Drawing.Size(600, 22);
            this.chbImageProduct.CheckedChanged += new System.EventHandler(this.AnyValueChanged);
            // 
            // chbImageDBProduct
            // 
            this.chbImageDBProduct.Name = "chbImageDBProduct";
            this.chbImageDBProduct.Text = "Importovat obrázky zboží z DB Money S5";
            this.chbImageDBProduct.Location = new System.Drawing.Point(10, 98);
            this.chbImageDBProduct.Size = new System.Drawing.Size(600, 22);
            this.chbImageDBProduct.CheckedChanged += new System.EventHandler(this.AnyValueChanged);
            // 
            // chbPrioritizeImageFromDB
            // 
            this.chbPrioritizeImageFromDB.Name = "chbPrioritizeImageFromDB";
            this.chbPrioritizeImageFromDB.Text = "Upřednostnit obrázky z DB";
            this.chbPrioritizeImageFromDB.Location = new System.Drawing.Point(10, 122);
            this.chbPrioritizeImageFromDB.Size = new System.Drawing.Size(600, 22);
            this.chbPrioritizeImageFromDB.CheckedChanged += new System.EventHandler(this.AnyValueChanged);
            // 
            // chbAttachmentDBProduct
            // 
            this.chbAttachmentDBProduct.Name = "chbAttachmentDBProduct";
            this.chbAttachmentDBProduct.Text = "Importovat přílohy zboží z DB Money S5";
            this.chbAttachmentDBProduct.Location = new System.Drawing.Point(10, 146);
            this.chbAttachmentDBProduct.Size = new System.Drawing.Size(600, 22);
            this.chbAttachmentDBProduct.CheckedChanged += new System.EventHandler(this.AnyValueChanged);
            // 
            // ulFiles
            // 
            this.ulFiles.Name = "ulFiles";
            this.ulFiles.Text = "Soubory";
            this.ulFiles.Location = new System.Drawing.Point(10, 174);
            this.ulFiles.Size = new System.Drawing.Size(590, 20);
            // 
            // lbFileDirectory
            // 
            this.lbFileDirectory.Name = "lbFileDirectory";
            this.lbFileDirectory.Text = "Adresář";
            this.lbFileDirectory.Location = new System.Drawing.Point(10, 201);
            this.lbFileDirectory.Size = new System.Drawing.Size(190, 18);
            // 
            // tbFileDirectory
            // 
            this.tbFileDirectory.Name = "tbFileDirectory";
            this.tbFileDirectory.Location = new System.Drawing.Point(210, 198);
            this.tbFileDirectory.Size = new System.Drawing.Size(370, 22);
            this.tbFileDirectory.TextChanged += new System.EventHandler(this.AnyValueChanged);
            // 
            // lbFileDirectory2
            // 
            this.lbFileDirectory2.Name = "lbFileDirectory2";
            this.lbFileDirectory2.Text = "Adresář";
            this.lbFileDirectory2.Location = new System.Drawing.Point(10, 229);
            this.lbFileDirectory2.Size = new System.Drawing.Size(190, 18);
            // 
            // tbFileDirectory2
            // 
            this.tbFileDirectory2.Name = "tbFileDirectory2";
            this.tbFileDirectory2.Location = new System.Drawing.Point(210, 226);
            this.tbFileDirectory2.Size = new System.Drawing.Size(370, 22);
            this.tbFileDirectory2.TextChanged += new System.EventHandler(this.AnyValueChanged);
            // 
            // lbFileDirectoryDB
            // 
            this.lbFileDirectoryDB.Name = "lbFileDirectoryDB";
            this.lbFileDirectoryDB.Text = "Adresář";
            this.lbFileDirectoryDB.Location = new System.Drawing.Point(10, 257);
            this.lbFileDirectoryDB.Size = new System.Drawing.Size(190, 18);
            // 
            // tbFileDirectoryDB
            // 
            this.tbFileDirectoryDB.Name = "tbFileDirectoryDB";
            this.tbFileDirectoryDB.Location = new System.Drawing.Point(210, 254);
            this.tbFileDirectoryDB.Size = new System.Drawing.Size(370, 22);
            this.tbFileDirectoryDB.TextChanged += new System.EventHandler(this.AnyValueChanged);
            // 
            // grbZakaznici
            // 
            this.grbZakaznici.Name = "grbZakaznici";
            this.grbZakaznici.Text = "Zákazníci";
            this.grbZakaznici.Visible = false;
            this.grbZakaznici.Location = new System.Drawing.Point(6, 348);
            this.grbZakaznici.Size = new System.Drawing.Size(620, 40);
            // 
            // grbPokrocileVolby
            // 
            this.grbPokrocileVolby.Name = "grbPokrocileVolby";
            this.grbPokrocileVolby.Text = "Pokročilé volby";
            this.grbPokrocileVolby.Location = new System.Drawing.Point(6, 348);
            this.grbPokrocileVolby.Size = new System.Drawing.Size(620, 50);
            this.grbPokrocileVolby.Controls.Add(this.cbLogService);
            // 
            // cbLogService
            // 
            this.cbLogService.Name = "cbLogService";
            this.cbLogService.Text = "Zapnout logovací službu";
            this.cbLogService.Location = new System.Drawing.Point(10, 20);
            this.cbLogService.Size = new System.Drawing.Size(600, 22);
            this.cbLogService.CheckedChanged += new System.EventHandler(this.cbLogService_CheckedChanged);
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
            this.dgvVatRates.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dgvVatRates_CellPainting);
            this.dgvVatRates.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.columnVatRate,
            this.columnMapVatRate});
            // 
            // lblVatRateMappingInfo
            // 
            this.lblVatRateMappingInfo.Name = "lblVatRateMappingInfo";
            this.lblVatRateMappingInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblVatRateMappingInfo.Height = 36;
            this.lblVatRateMappingInfo.Text = "Sazby DPH Money S5 vyberte v místní nabídce.";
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
            this.columnMapVatRate.HeaderText = "Sazba DPH Money S5";
            this.columnMapVatRate.Width = 250;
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
            this.lblPricelistMappingInfo.Text = "Ceníky Money S5 vyberte v místní nabídce.";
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
            this.columnPriceListMap.HeaderText = "Ceník Money S5";
            this.columnPriceListMap.Width = 250;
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
            this.lblCountryMappingInfo.Text = "Kódy zemí v Money S5.";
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
            this.columnCountryMap.HeaderText = "Země Money S5";
            this.columnCountryMap.Width = 250;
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
            this.lblCurrencyMappingInfo.Text = "Kódy měn v Money S5.";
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
            this.columnCurrencyMap.HeaderText = "Měna Money S5";
            this.columnCurrencyMap.Width = 250;
            // 
            // tpMappingDeliveries
            // 
            this.tpMappingDeliveries.Name = "tpMappingDeliveries";
            this.tpMappingDeliveries.Text = "Mapování doprav";
            this.tpMappingDeliveries.Controls.Add(this.dgvDeliveryMethods);
            this.tpMappingDeliveries.Controls.Add(this.lblDeliveryMappingInfo);
            // 
            // dgvDeliveryMethods
            // 
            this.dgvDeliveryMethods.Name = "dgvDeliveryMethods";
            this.dgvDeliveryMethods.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvDeliveryMethods.AllowUserToAddRows = false;
            this.dgvDeliveryMethods.AllowUserToDeleteRows = false;
            this.dgvDeliveryMethods.RowHeadersVisible = false;
            this.dgvDeliveryMethods.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_CellEndEdit);
            this.dgvDeliveryMethods.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_CellValueChanged);
            this.dgvDeliveryMethods.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.columnInshopDeliveryMap,
            this.columnMoneyS5DeliveryMap});
            // 
            // lblDeliveryMappingInfo
            // 
            this.lblDeliveryMappingInfo.Name = "lblDeliveryMappingInfo";
            this.lblDeliveryMappingInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblDeliveryMappingInfo.Height = 36;
            this.lblDeliveryMappingInfo.Text = "Dopravy Money S5 vyberte v místní nabídce.";
            // 
            // columnInshopDeliveryMap
            // 
            this.columnInshopDeliveryMap.Name = "columnInshopDeliveryMap";
            this.columnInshopDeliveryMap.HeaderText = "Doprava";
            this.columnInshopDeliveryMap.ReadOnly = true;
            this.columnInshopDeliveryMap.Width = 250;
            // 
            // columnMoneyS5DeliveryMap
            // 
            this.columnMoneyS5DeliveryMap.Name = "columnMoneyS5DeliveryMap";
            this.columnMoneyS5DeliveryMap.HeaderText = "Doprava Money S5";
            this.columnMoneyS5DeliveryMap.Width = 250;
            // 
            // tpMapPayments
            // 
            this.tpMapPayments.Name = "tpMapPayments";
            this.tpMapPayments.Text = "Mapování plateb";
            this.tpMapPayments.Controls.Add(this.dgvPaymentMethods);
            this.tpMapPayments.Controls.Add(this.lblPaymentMappingInfo);
            // 
            // dgvPaymentMethods
            // 
            this.dgvPaymentMethods.Name = "dgvPaymentMethods";
            this.dgvPaymentMethods.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvPaymentMethods.AllowUserToAddRows = false;
            this.dgvPaymentMethods.AllowUserToDeleteRows = false;
            this.dgvPaymentMethods.RowHeadersVisible = false;
            this.dgvPaymentMethods.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_CellEndEdit);
            this.dgvPaymentMethods.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_CellValueChanged);
            this.dgvPaymentMethods.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.columnInshopPaymentMap,
            this.columnMoneyS5PaymentMap});
            // 
            // lblPaymentMappingInfo
            // 
            this.lblPaymentMappingInfo.Name = "lblPaymentMappingInfo";
            this.lblPaymentMappingInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblPaymentMappingInfo.Height = 36;
            this.lblPaymentMappingInfo.Text = "Platby Money S5 vyberte v místní nabídce.";
            // 
            // columnInshopPaymentMap
            // 
            this.columnInshopPaymentMap.Name = "columnInshopPaymentMap";
            this.columnInshopPaymentMap.HeaderText = "Platba";
            this.columnInshopPaymentMap.ReadOnly = true;
            this.columnInshopPaymentMap.Width = 250;
            // 
            // columnMoneyS5PaymentMap
            // 
            this.columnMoneyS5PaymentMap.Name = "columnMoneyS5PaymentMap";
            this.columnMoneyS5PaymentMap.HeaderText = "Platba Money S5";
            this.columnMoneyS5PaymentMap.Width = 250;
            // 
            // tpLanguages
            // 
            this.tpLanguages.Name = "tpLanguages";
            this.tpLanguages.Text = "Mapování jazyků";
            this.tpLanguages.Controls.Add(this.dgvLanguages);
            this.tpLanguages.Controls.Add(this.lblLanguagesMappingInfo);
            // 
            // dgvLanguages
            // 
            this.dgvLanguages.Name = "dgvLanguages";
            this.dgvLanguages.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvLanguages.AllowUserToAddRows = false;
            this.dgvLanguages.AllowUserToDeleteRows = false;
            this.dgvLanguages.RowHeadersVisible = false;
            this.dgvLanguages.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_CellEndEdit);
            this.dgvLanguages.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_CellValueChanged);
            this.dgvLanguages.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.columnInshopLanguageMap,
            this.columnMoneyS5LanguageMap});
            // 
            // lblLanguagesMappingInfo
            // 
            this.lblLanguagesMappingInfo.Name = "lblLanguagesMappingInfo";
            this.lblLanguagesMappingInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblLanguagesMappingInfo.Height = 36;
            this.lblLanguagesMappingInfo.Text = "Jazyky Money S5 vyberte v místní nabídce.";
            // 
            // columnInshopLanguageMap
            // 
            this.columnInshopLanguageMap.Name = "columnInshopLanguageMap";
            this.columnInshopLanguageMap.HeaderText = "Jazyk";
            this.columnInshopLanguageMap.ReadOnly = true;
            this.columnInshopLanguageMap.Width = 250;
            // 
            // columnMoneyS5LanguageMap
            // 
            this.columnMoneyS5LanguageMap.Name = "columnMoneyS5LanguageMap";
            this.columnMoneyS5LanguageMap.HeaderText = "Jazyk Money S5";
            this.columnMoneyS5LanguageMap.Width = 250;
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
            this.tbpImportSettingsOrders.Controls.Add(this.stwOrders);
            this.tbpImportSettingsOrders.Controls.Add(this.btnOrderSchemaReset);
            // 
            // stwOrders
            // 
            this.stwOrders.Name = "stwOrders";
            this.stwOrders.Dock = System.Windows.Forms.DockStyle.Fill;
            this.stwOrders.ValueChanged += new System.EventHandler<Quaretix.InShop.Designer.GUI.Components.ValueChangedEventArgs>(this.stw_ValueChanged);
            // 
            // btnOrderSchemaReset
            // 
            this.btnOrderSchemaReset.Name = "btnOrderSchemaReset";
            this.btnOrderSchemaReset.Text = "Výchozí hodnoty";
            this.btnOrderSchemaReset.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnOrderSchemaReset.Click += new System.EventHandler(this.btnOrderSchemaReset_Click);
            // 
            // tbpImportSettingsCatalogue
            // 
            this.tbpImportSettingsCatalogue.Name = "tbpImportSettingsCatalogue";
            this.tbpImportSettingsCatalogue.Text = "Zboží";
            this.tbpImportSettingsCatalogue.Controls.Add(this.stwCatalogue);
            this.tbpImportSettingsCatalogue.Controls.Add(this.btnCatalogueSchemaReset);
            // 
            // stwCatalogue
            // 
            this.stwCatalogue.Name = "stwCatalogue";
            this.stwCatalogue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.stwCatalogue.ValueChanged += new System.EventHandler<Quaretix.InShop.Designer.GUI.Components.ValueChangedEventArgs>(this.stw_ValueChanged);
            // 
            // btnCatalogueSchemaReset
            // 
            this.btnCatalogueSchemaReset.Name = "btnCatalogueSchemaReset";
            this.btnCatalogueSchemaReset.Text = "Výchozí hodnoty";
            this.btnCatalogueSchemaReset.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnCatalogueSchemaReset.Click += new System.EventHandler(this.btnCatalogueSchemaReset_Click);
            // 
            // tbpImportSettingsCustomer
            // 
            this.tbpImportSettingsCustomer.Name = "tbpImportSettingsCustomer";
            this.tbpImportSettingsCustomer.Text = "Zákazníci";
            this.tbpImportSettingsCustomer.Controls.Add(this.stwCustomer);
            this.tbpImportSettingsCustomer.Controls.Add(this.btnCustomerSchemaReset);
            // 
            // stwCustomer
            // 
            this.stwCustomer.Name = "stwCustomer";
            this.stwCustomer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.stwCustomer.ValueChanged += new System.EventHandler<Quaretix.InShop.Designer.GUI.Components.ValueChangedEventArgs>(this.stw_ValueChanged);
            // 
            // btnCustomerSchemaReset
            // 
            this.btnCustomerSchemaReset.Name = "btnCustomerSchemaReset";
            this.btnCustomerSchemaReset.Text = "Výchozí hodnoty";
            this.btnCustomerSchemaReset.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnCustomerSchemaReset.Click += new System.EventHandler(this.btnCustomerSchemaReset_Click);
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
            this.tpHistory.Controls.Add(this.logProtocolExplorer2);
            // 
            // logProtocolExplorer2
            // 
            this.logProtocolExplorer2.Name = "logProtocolExplorer2";
            this.logProtocolExplorer2.Dock = System.Windows.Forms.DockStyle.Fill;
            // 
            // ModuleControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ModuleControl";
            this.Size = new System.Drawing.Size(900, 640);
            this.Load += new System.EventHandler(this.ModuleControl_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.AnyKeyDown);
            this.Controls.Add(this.pnlClientArea);
            this.Controls.Add(this.lblTabDesc);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.warningControl);
            this.Controls.Add(this.wpMoneyS5Warning);
            ((System.ComponentModel.ISupportInitialize)(this.dgvVatRates)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvPriceLists)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvCountries)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvCurrencies)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvDeliveryMethods)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvPaymentMethods)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvLanguages)).EndInit();
            this.tpHistory.ResumeLayout(false);
            this.tbpExportSettingsOrders.ResumeLayout(false);
            this.tcExportSettings.ResumeLayout(false);
            this.tpExportSettings.ResumeLayout(false);
            this.tbpImportSettingsCustomer.ResumeLayout(false);
            this.tbpImportSettingsCatalogue.ResumeLayout(false);
            this.tbpImportSettingsOrders.ResumeLayout(false);
            this.tcImportSettings.ResumeLayout(false);
            this.tpImportSettings.ResumeLayout(false);
            this.tpLanguages.ResumeLayout(false);
            this.tpMapPayments.ResumeLayout(false);
            this.tpMappingDeliveries.ResumeLayout(false);
            this.tpMappingCurrencies.ResumeLayout(false);
            this.tpMappingCountries.ResumeLayout(false);
            this.tpMappingPriceLists.ResumeLayout(false);
            this.tpMappingVatRates.ResumeLayout(false);
            this.grbPokrocileVolby.ResumeLayout(false);
            this.grbZakaznici.ResumeLayout(false);
            this.grbZbozi.ResumeLayout(false);
            this.grbObjednavky.ResumeLayout(false);
            this.tpPreferenceSettings.ResumeLayout(false);
            this.grCommunication.ResumeLayout(false);
            this.tpConnection.ResumeLayout(false);
            this.wpMoneyS5Warning.ResumeLayout(false);
            this.toolStrip1.ResumeLayout(false);
            this.tcMoneySettings.ResumeLayout(false);
            this.tpHeadLine.ResumeLayout(false);
            this.tcHeadLine.ResumeLayout(false);
            this.pnlClientArea.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel pnlClientArea;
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
        private Quaretix.InShop.Designer.Modules.DataConnectorModuleLibrary.WarningControl warningControl;
        private Quaretix.InShop.Designer.GUI.Components.WarningPanel wpMoneyS5Warning;
        private System.Windows.Forms.TabPage tpConnection;
        private System.Windows.Forms.GroupBox grCommunication;
        private Quaretix.InShop.Designer.GUI.Components.UnderlineLabel ulServer;
        private Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit tbServerName;
        private Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit tbInstanceName;
        private Quaretix.InShop.Designer.GUI.Components.UnderlineLabel ulLogin;
        private System.Windows.Forms.RadioButton rbWA;
        private System.Windows.Forms.RadioButton rbSQL;
        private Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit tbUID;
        private Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit tbPassword;
        private Quaretix.InShop.Designer.GUI.Components.UnderlineLabel ulStore;
        private Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit tbDatabase;
        private System.Windows.Forms.Button btnFindJetsoftMoney;
        private System.Windows.Forms.Button btnTestJetsoftMoney;
        private System.Windows.Forms.Label lbZpristupneni;
        private System.Windows.Forms.Label lbEShop;
        private System.Windows.Forms.ComboBox cmbEShop;
        private System.Windows.Forms.TabPage tpPreferenceSettings;
        private System.Windows.Forms.GroupBox grbObjednavky;
        private System.Windows.Forms.CheckBox cbPriceWithVat;
        private System.Windows.Forms.Label lbOrderDateTimeIgnoreTo;
        private System.Windows.Forms.DateTimePicker dtpOrderDateTimeIgnoreTo;
        private System.Windows.Forms.GroupBox grbZbozi;
        private Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit avleNewLevelParentLevel;
        private System.Windows.Forms.Button btnSelectLevel;
        private System.Windows.Forms.Button btnUnselectLevel;
        private System.Windows.Forms.CheckBox chbImageCategory;
        private System.Windows.Forms.CheckBox chbImageProduct;
        private System.Windows.Forms.CheckBox chbImageDBProduct;
        private System.Windows.Forms.CheckBox chbPrioritizeImageFromDB;
        private System.Windows.Forms.CheckBox chbAttachmentDBProduct;
        private Quaretix.InShop.Designer.GUI.Components.UnderlineLabel ulFiles;
        private System.Windows.Forms.Label lbFileDirectory;
        private System.Windows.Forms.TextBox tbFileDirectory;
        private System.Windows.Forms.Label lbFileDirectory2;
        private System.Windows.Forms.TextBox tbFileDirectory2;
        private System.Windows.Forms.Label lbFileDirectoryDB;
        private System.Windows.Forms.TextBox tbFileDirectoryDB;
        private System.Windows.Forms.GroupBox grbZakaznici;
        private System.Windows.Forms.GroupBox grbPokrocileVolby;
        private System.Windows.Forms.CheckBox cbLogService;
        private System.Windows.Forms.TabPage tpMappingVatRates;
        private System.Windows.Forms.DataGridView dgvVatRates;
        private System.Windows.Forms.Label lblVatRateMappingInfo;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnVatRate;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnMapVatRate;
        private System.Windows.Forms.TabPage tpMappingPriceLists;
        private System.Windows.Forms.DataGridView dgvPriceLists;
        private System.Windows.Forms.Label lblPricelistMappingInfo;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnPriceListName;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnPriceListMap;
        private System.Windows.Forms.TabPage tpMappingCountries;
        private System.Windows.Forms.DataGridView dgvCountries;
        private System.Windows.Forms.Label lblCountryMappingInfo;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnCountryName;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnCountryMap;
        private System.Windows.Forms.TabPage tpMappingCurrencies;
        private System.Windows.Forms.DataGridView dgvCurrencies;
        private System.Windows.Forms.Label lblCurrencyMappingInfo;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnCurrencyCode;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnCurrencyMap;
        private System.Windows.Forms.TabPage tpMappingDeliveries;
        private System.Windows.Forms.DataGridView dgvDeliveryMethods;
        private System.Windows.Forms.Label lblDeliveryMappingInfo;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnInshopDeliveryMap;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnMoneyS5DeliveryMap;
        private System.Windows.Forms.TabPage tpMapPayments;
        private System.Windows.Forms.DataGridView dgvPaymentMethods;
        private System.Windows.Forms.Label lblPaymentMappingInfo;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnInshopPaymentMap;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnMoneyS5PaymentMap;
        private System.Windows.Forms.TabPage tpLanguages;
        private System.Windows.Forms.DataGridView dgvLanguages;
        private System.Windows.Forms.Label lblLanguagesMappingInfo;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnInshopLanguageMap;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnMoneyS5LanguageMap;
        private System.Windows.Forms.TabPage tpImportSettings;
        private System.Windows.Forms.TabControl tcImportSettings;
        private System.Windows.Forms.TabPage tbpImportSettingsOrders;
        private Quaretix.InShop.Designer.GUI.Components.DropDownTreeView stwOrders;
        private System.Windows.Forms.Button btnOrderSchemaReset;
        private System.Windows.Forms.TabPage tbpImportSettingsCatalogue;
        private Quaretix.InShop.Designer.GUI.Components.DropDownTreeView stwCatalogue;
        private System.Windows.Forms.Button btnCatalogueSchemaReset;
        private System.Windows.Forms.TabPage tbpImportSettingsCustomer;
        private Quaretix.InShop.Designer.GUI.Components.DropDownTreeView stwCustomer;
        private System.Windows.Forms.Button btnCustomerSchemaReset;
        private System.Windows.Forms.TabPage tpExportSettings;
        private System.Windows.Forms.TabControl tcExportSettings;
        private System.Windows.Forms.TabPage tbpExportSettingsOrders;
        private System.Windows.Forms.Button btnOrderExportSchemaReset;
        private System.Windows.Forms.TabPage tpHistory;
        private Quaretix.InShop.Designer.Modules.DataConnectorModuleLibrary.LogProtocolExplorer logProtocolExplorer2;
    }
}
