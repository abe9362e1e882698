namespace Quaretix.InShop.Designer.Modules.Settings.SettingsControls
{
    partial class SeoSettings
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.pnlMain = new System.Windows.Forms.Panel();
            this.lblExampleURL = new System.Windows.Forms.Label();
            this.lblHeadFriendlyURL = new System.Windows.Forms.Label();
            this.cbFriendlyURLEnabled = new System.Windows.Forms.CheckBox();
            this.lblFriendlyApplicationDir = new System.Windows.Forms.Label();
            this.cmbFriendlyApplicationDir = new System.Windows.Forms.ComboBox();
            this.lblHeadStructure = new System.Windows.Forms.Label();
            this.cbDepartmentInURL = new System.Windows.Forms.CheckBox();
            this.cbExcludeDefaultDepartment = new System.Windows.Forms.CheckBox();
            this.cbSubdivisionInURL = new System.Windows.Forms.CheckBox();
            this.cbExcludeDefaultSubdivision = new System.Windows.Forms.CheckBox();
            this.rbLevelsStructure0 = new System.Windows.Forms.RadioButton();
            this.rbLevelsStructure1 = new System.Windows.Forms.RadioButton();
            this.rbLevelsStructure2 = new System.Windows.Forms.RadioButton();
            this.rbLevelsStructure3 = new System.Windows.Forms.RadioButton();
            this.pnlLevelsStructure = new System.Windows.Forms.Panel();
            this.cbActualInLevelsInURL = new System.Windows.Forms.CheckBox();
            this.cbPreferCustomNames = new System.Windows.Forms.CheckBox();
            this.cbLevelsAsDirectories = new System.Windows.Forms.CheckBox();
            this.lblHeadCharacters = new System.Windows.Forms.Label();
            this.cbLowercaseAll = new System.Windows.Forms.CheckBox();
            this.cbRemoveDiacritics = new System.Windows.Forms.CheckBox();
            this.rbSpecialCharacters0 = new System.Windows.Forms.RadioButton();
            this.rbSpecialCharacters1 = new System.Windows.Forms.RadioButton();
            this.rbSpecialCharacters2 = new System.Windows.Forms.RadioButton();
            this.pnlSpecialCharacters = new System.Windows.Forms.Panel();
            this.lblSpecialCharactersReplacement = new System.Windows.Forms.Label();
            this.cmbSpecialCharactersReplacement = new System.Windows.Forms.ComboBox();
            this.rbForbiddenCharacters1 = new System.Windows.Forms.RadioButton();
            this.rbForbiddenCharacters2 = new System.Windows.Forms.RadioButton();
            this.pnlForbiddenCharacters = new System.Windows.Forms.Panel();
            this.lblForbiddenCharactersReplacement = new System.Windows.Forms.Label();
            this.cmbForbiddenCharactersReplacement = new System.Windows.Forms.ComboBox();
            this.lblUntouchedNormalChars = new System.Windows.Forms.Label();
            this.richtxtbtxtbUntouchedNormalChars = new System.Windows.Forms.RichTextBox();
            this.lblWordSeparator = new System.Windows.Forms.Label();
            this.cmbWordSeparator = new System.Windows.Forms.ComboBox();
            this.lblHeadExtension = new System.Windows.Forms.Label();
            this.lblExtension = new System.Windows.Forms.Label();
            this.tbExtension = new System.Windows.Forms.TextBox();
            this.cbExtensionForProducts = new System.Windows.Forms.CheckBox();
            this.cbExtensionForLevels = new System.Windows.Forms.CheckBox();
            this.lblHeadProducts = new System.Windows.Forms.Label();
            this.rbProductFormat0 = new System.Windows.Forms.RadioButton();
            this.rbProductFormat1 = new System.Windows.Forms.RadioButton();
            this.rbProductFormat2 = new System.Windows.Forms.RadioButton();
            this.rbProductFormat3 = new System.Windows.Forms.RadioButton();
            this.pnlProductFormat = new System.Windows.Forms.Panel();
            this.lblProductIDBrackets1 = new System.Windows.Forms.Label();
            this.cmbProductIDBrackets1 = new System.Windows.Forms.ComboBox();
            this.lblProductIDTextIdentifier1 = new System.Windows.Forms.Label();
            this.cmbProductIDTextIdentifier1 = new System.Windows.Forms.ComboBox();
            this.lblProductIDInQueryStringParamName = new System.Windows.Forms.Label();
            this.cmbProductIDInQueryStringParamName = new System.Windows.Forms.ComboBox();
            this.lblProductIDBrackets3 = new System.Windows.Forms.Label();
            this.cmbProductIDBrackets3 = new System.Windows.Forms.ComboBox();
            this.lblProductIDTextIdentifier3 = new System.Windows.Forms.Label();
            this.cmbProductIDTextIdentifier3 = new System.Windows.Forms.ComboBox();
            this.cbAppendCatalogueNumberToCustomFriendlyName = new System.Windows.Forms.CheckBox();
            this.lblHeadLanguage = new System.Windows.Forms.Label();
            this.lblLanguageInFriendlyURL = new System.Windows.Forms.Label();
            this.cmbLanguageInFriendlyURL = new System.Windows.Forms.ComboBox();
            this.rbLanguageFormat1 = new System.Windows.Forms.RadioButton();
            this.rbLanguageFormat2 = new System.Windows.Forms.RadioButton();
            this.rbLanguageFormat3 = new System.Windows.Forms.RadioButton();
            this.rbLanguageFormat4 = new System.Windows.Forms.RadioButton();
            this.rbLanguageFormat5 = new System.Windows.Forms.RadioButton();
            this.pnlLanguageFormat = new System.Windows.Forms.Panel();
            this.lblLanguageBrackets = new System.Windows.Forms.Label();
            this.cmbLanguageBrackets = new System.Windows.Forms.ComboBox();
            this.lblLanguageTextIdentifier = new System.Windows.Forms.Label();
            this.cmbLanguageTextIdentifier = new System.Windows.Forms.ComboBox();
            this.lblLanguageInQueryStringParamName = new System.Windows.Forms.Label();
            this.cmbLanguageInQueryStringParamName = new System.Windows.Forms.ComboBox();
            this.lblHeadRedirection = new System.Windows.Forms.Label();
            this.rbDomainRedirection0 = new System.Windows.Forms.RadioButton();
            this.rbDomainRedirection1 = new System.Windows.Forms.RadioButton();
            this.rbDomainRedirection2 = new System.Windows.Forms.RadioButton();
            this.rbDomainRedirection3 = new System.Windows.Forms.RadioButton();
            this.pnlDomainRedirection = new System.Windows.Forms.Panel();
            this.lblTargetDomain = new System.Windows.Forms.Label();
            this.tbTargetDomain = new System.Windows.Forms.TextBox();
            this.rbProtocolRedirection0 = new System.Windows.Forms.RadioButton();
            this.rbProtocolRedirection1 = new System.Windows.Forms.RadioButton();
            this.pnlProtocolRedirection = new System.Windows.Forms.Panel();
            this.cbRedirectToFriendlyUrl = new System.Windows.Forms.CheckBox();
            this.lblRedirectionToFriendlyUrlHttpStatus = new System.Windows.Forms.Label();
            this.cmbRedirectionToFriendlyUrlHttpStatus = new System.Windows.Forms.ComboBox();
            this.cbRedirectMalformedFriendlyURL = new System.Windows.Forms.CheckBox();
            this.cbRedirectToPreferredName = new System.Windows.Forms.CheckBox();
            this.cbRedirectInvalidLetterCase = new System.Windows.Forms.CheckBox();
            this.cbRedirectToLastFoundCategory = new System.Windows.Forms.CheckBox();
            this.cbRedirectToPreferredInLevel = new System.Windows.Forms.CheckBox();
            this.lblHeadActions = new System.Windows.Forms.Label();
            this.dgFriendlyActions = new System.Windows.Forms.DataGridView();
            this.colActionName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colActionFriendlyName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lblHeadFilters = new System.Windows.Forms.Label();
            this.dgFriendlyFilters = new System.Windows.Forms.DataGridView();
            this.colFilterName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colFilterFriendlyName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.pnlMain.SuspendLayout();
            this.pnlLevelsStructure.SuspendLayout();
            this.pnlSpecialCharacters.SuspendLayout();
            this.pnlForbiddenCharacters.SuspendLayout();
            this.pnlProductFormat.SuspendLayout();
            this.pnlLanguageFormat.SuspendLayout();
            this.pnlDomainRedirection.SuspendLayout();
            this.pnlProtocolRedirection.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgFriendlyActions)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgFriendlyFilters)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlMain
            // 
            this.pnlMain.AutoScroll = true;
            this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Controls.Add(this.lblExampleURL);
            this.pnlMain.Controls.Add(this.lblHeadFriendlyURL);
            this.pnlMain.Controls.Add(this.cbFriendlyURLEnabled);
            this.pnlMain.Controls.Add(this.lblFriendlyApplicationDir);
            this.pnlMain.Controls.Add(this.cmbFriendlyApplicationDir);
            this.pnlMain.Controls.Add(this.lblHeadStructure);
            this.pnlMain.Controls.Add(this.cbDepartmentInURL);
            this.pnlMain.Controls.Add(this.cbExcludeDefaultDepartment);
            this.pnlMain.Controls.Add(this.cbSubdivisionInURL);
            this.pnlMain.Controls.Add(this.cbExcludeDefaultSubdivision);
            this.pnlMain.Controls.Add(this.pnlLevelsStructure);
            this.pnlMain.Controls.Add(this.cbActualInLevelsInURL);
            this.pnlMain.Controls.Add(this.cbPreferCustomNames);
            this.pnlMain.Controls.Add(this.cbLevelsAsDirectories);
            this.pnlMain.Controls.Add(this.lblHeadCharacters);
            this.pnlMain.Controls.Add(this.cbLowercaseAll);
            this.pnlMain.Controls.Add(this.cbRemoveDiacritics);
            this.pnlMain.Controls.Add(this.pnlSpecialCharacters);
            this.pnlMain.Controls.Add(this.lblSpecialCharactersReplacement);
            this.pnlMain.Controls.Add(this.cmbSpecialCharactersReplacement);
            this.pnlMain.Controls.Add(this.pnlForbiddenCharacters);
            this.pnlMain.Controls.Add(this.lblForbiddenCharactersReplacement);
            this.pnlMain.Controls.Add(this.cmbForbiddenCharactersReplacement);
            this.pnlMain.Controls.Add(this.lblUntouchedNormalChars);
            this.pnlMain.Controls.Add(this.richtxtbtxtbUntouchedNormalChars);
            this.pnlMain.Controls.Add(this.lblWordSeparator);
            this.pnlMain.Controls.Add(this.cmbWordSeparator);
            this.pnlMain.Controls.Add(this.lblHeadExtension);
            this.pnlMain.Controls.Add(this.lblExtension);
            this.pnlMain.Controls.Add(this.tbExtension);
            this.pnlMain.Controls.Add(this.cbExtensionForProducts);
            this.pnlMain.Controls.Add(this.cbExtensionForLevels);
            this.pnlMain.Controls.Add(this.lblHeadProducts);
            this.pnlMain.Controls.Add(this.pnlProductFormat);
            this.pnlMain.Controls.Add(this.lblProductIDBrackets1);
            this.pnlMain.Controls.Add(this.cmbProductIDBrackets1);
            this.pnlMain.Controls.Add(this.lblProductIDTextIdentifier1);
            this.pnlMain.Controls.Add(this.cmbProductIDTextIdentifier1);
            this.pnlMain.Controls.Add(this.lblProductIDInQueryStringParamName);
            this.pnlMain.Controls.Add(this.cmbProductIDInQueryStringParamName);
            this.pnlMain.Controls.Add(this.lblProductIDBrackets3);
            this.pnlMain.Controls.Add(this.cmbProductIDBrackets3);
            this.pnlMain.Controls.Add(this.lblProductIDTextIdentifier3);
            this.pnlMain.Controls.Add(this.cmbProductIDTextIdentifier3);
            this.pnlMain.Controls.Add(this.cbAppendCatalogueNumberToCustomFriendlyName);
            this.pnlMain.Controls.Add(this.lblHeadLanguage);
            this.pnlMain.Controls.Add(this.lblLanguageInFriendlyURL);
            this.pnlMain.Controls.Add(this.cmbLanguageInFriendlyURL);
            this.pnlMain.Controls.Add(this.pnlLanguageFormat);
            this.pnlMain.Controls.Add(this.lblLanguageBrackets);
            this.pnlMain.Controls.Add(this.cmbLanguageBrackets);
            this.pnlMain.Controls.Add(this.lblLanguageTextIdentifier);
            this.pnlMain.Controls.Add(this.cmbLanguageTextIdentifier);
            this.pnlMain.Controls.Add(this.lblLanguageInQueryStringParamName);
            this.pnlMain.Controls.Add(this.cmbLanguageInQueryStringParamName);
            this.pnlMain.Controls.Add(this.lblHeadRedirection);
            this.pnlMain.Controls.Add(this.pnlDomainRedirection);
            this.pnlMain.Controls.Add(this.lblTargetDomain);
            this.pnlMain.Controls.Add(this.tbTargetDomain);
            this.pnlMain.Controls.Add(this.pnlProtocolRedirection);
            this.pnlMain.Controls.Add(this.cbRedirectToFriendlyUrl);
            this.pnlMain.Controls.Add(this.lblRedirectionToFriendlyUrlHttpStatus);
            this.pnlMain.Controls.Add(this.cmbRedirectionToFriendlyUrlHttpStatus);
            this.pnlMain.Controls.Add(this.cbRedirectMalformedFriendlyURL);
            this.pnlMain.Controls.Add(this.cbRedirectToPreferredName);
            this.pnlMain.Controls.Add(this.cbRedirectInvalidLetterCase);
            this.pnlMain.Controls.Add(this.cbRedirectToLastFoundCategory);
            this.pnlMain.Controls.Add(this.cbRedirectToPreferredInLevel);
            this.pnlMain.Controls.Add(this.lblHeadActions);
            this.pnlMain.Controls.Add(this.dgFriendlyActions);
            this.pnlMain.Controls.Add(this.lblHeadFilters);
            this.pnlMain.Controls.Add(this.dgFriendlyFilters);
            // 
            // lblExampleURL
            // 
            this.lblExampleURL.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.lblExampleURL.Location = new System.Drawing.Point(8, 8);
            this.lblExampleURL.Name = "lblExampleURL";
            this.lblExampleURL.Size = new System.Drawing.Size(600, 36);
            this.lblExampleURL.TabIndex = 0;
            this.lblExampleURL.Text = "";
            // 
            // lblHeadFriendlyURL
            // 
            this.lblHeadFriendlyURL.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.lblHeadFriendlyURL.Location = new System.Drawing.Point(8, 56);
            this.lblHeadFriendlyURL.Name = "lblHeadFriendlyURL";
            this.lblHeadFriendlyURL.Size = new System.Drawing.Size(560, 18);
            this.lblHeadFriendlyURL.TabIndex = 1;
            this.lblHeadFriendlyURL.Text = "Přátelské adresy (SEO URL)";
            // 
            // cbFriendlyURLEnabled
            // 
            this.cbFriendlyURLEnabled.Location = new System.Drawing.Point(16, 78);
            this.cbFriendlyURLEnabled.Name = "cbFriendlyURLEnabled";
            this.cbFriendlyURLEnabled.Size = new System.Drawing.Size(560, 20);
            this.cbFriendlyURLEnabled.TabIndex = 2;
            this.cbFriendlyURLEnabled.Text = "Používat přátelské adresy";
            this.cbFriendlyURLEnabled.CheckedChanged += new System.EventHandler(this.cbFriendlyURLEnabled_CheckedChanged);
            this.cbFriendlyURLEnabled.CheckedChanged += new System.EventHandler(this.valueChanged);
            // 
            // lblFriendlyApplicationDir
            // 
            this.lblFriendlyApplicationDir.Location = new System.Drawing.Point(16, 105);
            this.lblFriendlyApplicationDir.Name = "lblFriendlyApplicationDir";
            this.lblFriendlyApplicationDir.Size = new System.Drawing.Size(220, 18);
            this.lblFriendlyApplicationDir.TabIndex = 3;
            this.lblFriendlyApplicationDir.Text = "Adresář aplikace";
            // 
            // cmbFriendlyApplicationDir
            // 
            this.cmbFriendlyApplicationDir.Items.AddRange(new object[] { "" });
            this.cmbFriendlyApplicationDir.Location = new System.Drawing.Point(246, 102);
            this.cmbFriendlyApplicationDir.Name = "cmbFriendlyApplicationDir";
            this.cmbFriendlyApplicationDir.Size = new System.Drawing.Size(120, 21);
            this.cmbFriendlyApplicationDir.TabIndex = 4;
            this.cmbFriendlyApplicationDir.TextChanged += new System.EventHandler(this.valueChanged);
            // 
            // lblHeadStructure
            // 
            this.lblHeadStructure.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.lblHeadStructure.Location = new System.Drawing.Point(8, 135);
            this.lblHeadStructure.Name = "lblHeadStructure";
            this.lblHeadStructure.Size = new System.Drawing.Size(560, 18);
            this.lblHeadStructure.TabIndex = 5;
            this.lblHeadStructure.Text = "Struktura adresy";
            // 
            // cbDepartmentInURL
            // 
            this.cbDepartmentInURL.Location = new System.Drawing.Point(16, 157);
            this.cbDepartmentInURL.Name = "cbDepartmentInURL";
            this.cbDepartmentInURL.Size = new System.Drawing.Size(560, 20);
            this.cbDepartmentInURL.TabIndex = 6;
            this.cbDepartmentInURL.Text = "Oddělení v adrese";
            this.cbDepartmentInURL.CheckedChanged += new System.EventHandler(this.cbDepartmentInURL_CheckedChanged);
            this.cbDepartmentInURL.CheckedChanged += new System.EventHandler(this.valueChanged);
            // 
            // cbExcludeDefaultDepartment
            // 
            this.cbExcludeDefaultDepartment.Location = new System.Drawing.Point(36, 181);
            this.cbExcludeDefaultDepartment.Name = "cbExcludeDefaultDepartment";
            this.cbExcludeDefaultDepartment.Size = new System.Drawing.Size(560, 20);
            this.cbExcludeDefaultDepartment.TabIndex = 7;
            this.cbExcludeDefaultDepartment.Text = "Kromě výchozího oddělení";
            this.cbExcludeDefaultDepartment.CheckedChanged += new System.EventHandler(this.valueChanged);
            // 
            // cbSubdivisionInURL
            // 
            this.cbSubdivisionInURL.Location = new System.Drawing.Point(16, 205);
            this.cbSubdivisionInURL.Name = "cbSubdivisionInURL";
            this.cbSubdivisionInURL.Size = new System.Drawing.Size(560, 20);
            this.cbSubdivisionInURL.TabIndex = 8;
            this.cbSubdivisionInURL.Text = "Členění v adrese";
            this.cbSubdivisionInURL.CheckedChanged += new System.EventHandler(this.cbSubdivisionInURL_CheckedChanged);
            this.cbSubdivisionInURL.CheckedChanged += new System.EventHandler(this.valueChanged);
            // 
            // cbExcludeDefaultSubdivision
            // 
            this.cbExcludeDefaultSubdivision.Location = new System.Drawing.Point(36, 229);
            this.cbExcludeDefaultSubdivision.Name = "cbExcludeDefaultSubdivision";
            this.cbExcludeDefaultSubdivision.Size = new System.Drawing.Size(560, 20);
            this.cbExcludeDefaultSubdivision.TabIndex = 9;
            this.cbExcludeDefaultSubdivision.Text = "Kromě výchozího členění";
            this.cbExcludeDefaultSubdivision.CheckedChanged += new System.EventHandler(this.valueChanged);
            // 
            // rbLevelsStructure0
            // 
            this.rbLevelsStructure0.Location = new System.Drawing.Point(0, 0);
            this.rbLevelsStructure0.Name = "rbLevelsStructure0";
            this.rbLevelsStructure0.Size = new System.Drawing.Size(540, 20);
            this.rbLevelsStructure0.TabIndex = 10;
            this.rbLevelsStructure0.Text = "Jen poslední úroveň";
            this.rbLevelsStructure0.CheckedChanged += new System.EventHandler(this.valueChanged);
            // 
            // rbLevelsStructure1
            // 
            this.rbLevelsStructure1.Location = new System.Drawing.Point(0, 22);
            this.rbLevelsStructure1.Name = "rbLevelsStructure1";
            this.rbLevelsStructure1.Size = new System.Drawing.Size(540, 20);
            this.rbLevelsStructure1.TabIndex = 11;
            this.rbLevelsStructure1.Text = "Nejvyšší a poslední úroveň";
            this.rbLevelsStructure1.CheckedChanged += new System.EventHandler(this.valueChanged);
            // 
            // rbLevelsStructure2
            // 
            this.rbLevelsStructure2.Location = new System.Drawing.Point(0, 44);
            this.rbLevelsStructure2.Name = "rbLevelsStructure2";
            this.rbLevelsStructure2.Size = new System.Drawing.Size(540, 20);
            this.rbLevelsStructure2.TabIndex = 12;
            this.rbLevelsStructure2.Text = "Celá cesta úrovní";
            this.rbLevelsStructure2.CheckedChanged += new System.EventHandler(this.valueChanged);
            // 
            // rbLevelsStructure3
            // 
            this.rbLevelsStructure3.Location = new System.Drawing.Point(0, 66);
            this.rbLevelsStructure3.Name = "rbLevelsStructure3";
            this.rbLevelsStructure3.Size = new System.Drawing.Size(540, 20);
            this.rbLevelsStructure3.TabIndex = 13;
            this.rbLevelsStructure3.Text = "Bez úrovní";
            this.rbLevelsStructure3.CheckedChanged += new System.EventHandler(this.valueChanged);
            // 
            // pnlLevelsStructure
            // 
            this.pnlLevelsStructure.Controls.Add(this.rbLevelsStructure0);
            this.pnlLevelsStructure.Controls.Add(this.rbLevelsStructure1);
            this.pnlLevelsStructure.Controls.Add(this.rbLevelsStructure2);
            this.pnlLevelsStructure.Controls.Add(this.rbLevelsStructure3);
            this.pnlLevelsStructure.Location = new System.Drawing.Point(16, 253);
            this.pnlLevelsStructure.Name = "pnlLevelsStructure";
            this.pnlLevelsStructure.Size = new System.Drawing.Size(560, 88);
            this.pnlLevelsStructure.TabIndex = 14;
            // 
            // cbActualInLevelsInURL
            // 
            this.cbActualInLevelsInURL.Location = new System.Drawing.Point(16, 345);
            this.cbActualInLevelsInURL.Name = "cbActualInLevelsInURL";
            this.cbActualInLevelsInURL.Size = new System.Drawing.Size(560, 20);
            this.cbActualInLevelsInURL.TabIndex = 15;
            this.cbActualInLevelsInURL.Text = "Aktuální úroveň v adrese produktu";
            this.cbActualInLevelsInURL.CheckedChanged += new System.EventHandler(this.valueChanged);
            // 
            // cbPreferCustomNames
            // 
            this.cbPreferCustomNames.Location = new System.Drawing.Point(16, 369);
            this.cbPreferCustomNames.Name = "cbPreferCustomNames";
            this.cbPreferCustomNames.Size = new System.Drawing.Size(560, 20);
            this.cbPreferCustomNames.TabIndex = 16;
            this.cbPreferCustomNames.Text = "Přednost vlastním názvům";
            this.cbPreferCustomNames.CheckedChanged += new System.EventHandler(this.valueChanged);
            // 
            // cbLevelsAsDirectories
            // 
            this.cbLevelsAsDirectories.Location = new System.Drawing.Point(16, 393);
            this.cbLevelsAsDirectories.Name = "cbLevelsAsDirectories";
            this.cbLevelsAsDirectories.Size = new System.Drawing.Size(560, 20);
            this.cbLevelsAsDirectories.TabIndex = 17;
            this.cbLevelsAsDirectories.Text = "Úrovně jako adresáře";
            this.cbLevelsAsDirectories.CheckedChanged += new System.EventHandler(this.valueChanged);
            // 
            // lblHeadCharacters
            // 
            this.lblHeadCharacters.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.lblHeadCharacters.Location = new System.Drawing.Point(8, 423);
            this.lblHeadCharacters.Name = "lblHeadCharacters";
            this.lblHeadCharacters.Size = new System.Drawing.Size(560, 18);
            this.lblHeadCharacters.TabIndex = 18;
            this.lblHeadCharacters.Text = "Znaky";
            // 
            // cbLowercaseAll
            // 
            this.cbLowercaseAll.Location = new System.Drawing.Point(16, 445);
            this.cbLowercaseAll.Name = "cbLowercaseAll";
            this.cbLowercaseAll.Size = new System.Drawing.Size(560, 20);
            this.cbLowercaseAll.TabIndex = 19;
            this.cbLowercaseAll.Text = "Vše malými písmeny";
            this.cbLowercaseAll.CheckedChanged += new System.EventHandler(this.valueChanged);
            // 
            // cbRemoveDiacritics
            // 
            this.cbRemoveDiacritics.Location = new System.Drawing.Point(16, 469);
            this.cbRemoveDiacritics.Name = "cbRemoveDiacritics";
            this.cbRemoveDiacritics.Size = new System.Drawing.Size(560, 20);
            this.cbRemoveDiacritics.TabIndex = 20;
            this.cbRemoveDiacritics.Text = "Odstranit diakritiku";
            this.cbRemoveDiacritics.CheckedChanged += new System.EventHandler(this.valueChanged);
            // 
            // rbSpecialCharacters0
            // 
            this.rbSpecialCharacters0.Location = new System.Drawing.Point(0, 0);
            this.rbSpecialCharacters0.Name = "rbSpecialCharacters0";
            this.rbSpecialCharacters0.Size = new System.Drawing.Size(540, 20);
            this.rbSpecialCharacters0.TabIndex = 21;
            this.rbSpecialCharacters0.Text = "Speciální znaky ponechat";
            this.rbSpecialCharacters0.CheckedChanged += new System.EventHandler(this.rbSpecialCharacters0_CheckedChanged);
            this.rbSpecialCharacters0.CheckedChanged += new System.EventHandler(this.valueChanged);
            // 
            // rbSpecialCharacters1
            // 
            this.rbSpecialCharacters1.Location = new System.Drawing.Point(0, 22);
            this.rbSpecialCharacters1.Name = "rbSpecialCharacters1";
            this.rbSpecialCharacters1.Size = new System.Drawing.Size(540, 20);
            this.rbSpecialCharacters1.TabIndex = 22;
            this.rbSpecialCharacters1.Text = "Speciální znaky vynechat";
            this.rbSpecialCharacters1.CheckedChanged += new System.EventHandler(this.rbSpecialCharacters0_CheckedChanged);
            this.rbSpecialCharacters1.CheckedChanged += new System.EventHandler(this.valueChanged);
            // 
            // rbSpecialCharacters2
            // 
            this.rbSpecialCharacters2.Location = new System.Drawing.Point(0, 44);
            this.rbSpecialCharacters2.Name = "rbSpecialCharacters2";
            this.rbSpecialCharacters2.Size = new System.Drawing.Size(540, 20);
            this.rbSpecialCharacters2.TabIndex = 23;
            this.rbSpecialCharacters2.Text = "Speciální znaky nahradit";
            this.rbSpecialCharacters2.CheckedChanged += new System.EventHandler(this.rbSpecialCharacters0_CheckedChanged);
            this.rbSpecialCharacters2.CheckedChanged += new System.EventHandler(this.valueChanged);
            // 
            // pnlSpecialCharacters
            // 
            this.pnlSpecialCharacters.Controls.Add(this.rbSpecialCharacters0);
            this.pnlSpecialCharacters.Controls.Add(this.rbSpecialCharacters1);
            this.pnlSpecialCharacters.Controls.Add(this.rbSpecialCharacters2);
            this.pnlSpecialCharacters.Location = new System.Drawing.Point(16, 493);
            this.pnlSpecialCharacters.Name = "pnlSpecialCharacters";
            this.pnlSpecialCharacters.Size = new System.Drawing.Size(560, 66);
            this.pnlSpecialCharacters.TabIndex = 24;
            // 
            // lblSpecialCharactersReplacement
            // 
            this.lblSpecialCharactersReplacement.Location = new System.Drawing.Point(16, 566);
            this.lblSpecialCharactersReplacement.Name = "lblSpecialCharactersReplacement";
            this.lblSpecialCharactersReplacement.Size = new System.Drawing.Size(220, 18);
            this.lblSpecialCharactersReplacement.TabIndex = 25;
            this.lblSpecialCharactersReplacement.Text = "Náhrada speciálních znaků";
            // 
            // cmbSpecialCharactersReplacement
            // 
            this.cmbSpecialCharactersReplacement.Items.AddRange(new object[] { "-", "_", "." });
            this.cmbSpecialCharactersReplacement.Location = new System.Drawing.Point(246, 563);
            this.cmbSpecialCharactersReplacement.Name = "cmbSpecialCharactersReplacement";
            this.cmbSpecialCharactersReplacement.Size = new System.Drawing.Size(60, 21);
            this.cmbSpecialCharactersReplacement.TabIndex = 26;
            this.cmbSpecialCharactersReplacement.TextChanged += new System.EventHandler(this.valueChanged);
            // 
            // rbForbiddenCharacters1
            // 
            this.rbForbiddenCharacters1.Location = new System.Drawing.Point(0, 0);
            this.rbForbiddenCharacters1.Name = "rbForbiddenCharacters1";
            this.rbForbiddenCharacters1.Size = new System.Drawing.Size(540, 20);
            this.rbForbiddenCharacters1.TabIndex = 27;
            this.rbForbiddenCharacters1.Text = "Zakázané znaky vynechat";
            this.rbForbiddenCharacters1.CheckedChanged += new System.EventHandler(this.rbForbiddenCharacters1_CheckedChanged);
            this.rbForbiddenCharacters1.CheckedChanged += new System.EventHandler(this.valueChanged);
            // 
            // rbForbiddenCharacters2
            // 
            this.rbForbiddenCharacters2.Location = new System.Drawing.Point(0, 22);
            this.rbForbiddenCharacters2.Name = "rbForbiddenCharacters2";
            this.rbForbiddenCharacters2.Size = new System.Drawing.Size(540, 20);
            this.rbForbiddenCharacters2.TabIndex = 28;
            this.rbForbiddenCharacters2.Text = "Zakázané znaky nahradit";
            this.rbForbiddenCharacters2.CheckedChanged += new System.EventHandler(this.rbForbiddenCharacters1_CheckedChanged);
            this.rbForbiddenCharacters2.CheckedChanged += new System.EventHandler(this.valueChanged);
            // 
            // pnlForbiddenCharacters
            // 
            this.pnlForbiddenCharacters.Controls.Add(this.rbForbiddenCharacters1);
            this.pnlForbiddenCharacters.Controls.Add(this.rbForbiddenCharacters2);
            this.pnlForbiddenCharacters.Location = new System.Drawing.Point(16, 590);
            this.pnlForbiddenCharacters.Name = "pnlForbiddenCharacters";
            this.pnlForbiddenCharacters.Size = new System.Drawing.Size(560, 44);
            this.pnlForbiddenCharacters.TabIndex = 29;
            // 
            // lblForbiddenCharactersReplacement
            // 
            this.lblForbiddenCharactersReplacement.Location = new System.Drawing.Point(16, 641);
            this.lblForbiddenCharactersReplacement.Name = "lblForbiddenCharactersReplacement";
            this.lblForbiddenCharactersReplacement.Size = new System.Drawing.Size(220, 18);
            this.lblForbiddenCharactersReplacement.TabIndex = 30;
            this.lblForbiddenCharactersReplacement.Text = "Náhrada zakázaných znaků";
            // 
            // cmbForbiddenCharactersReplacement
            // 
            this.cmbForbiddenCharactersReplacement.Items.AddRange(new object[] { "-", "_", "." });
            this.cmbForbiddenCharactersReplacement.Location = new System.Drawing.Point(246, 638);
            this.cmbForbiddenCharactersReplacement.Name = "cmbForbiddenCharactersReplacement";
            this.cmbForbiddenCharactersReplacement.Size = new System.Drawing.Size(60, 21);
            this.cmbForbiddenCharactersReplacement.TabIndex = 31;
            this.cmbForbiddenCharactersReplacement.TextChanged += new System.EventHandler(this.valueChanged);
            // 
            // lblUntouchedNormalChars
            // 
            this.lblUntouchedNormalChars.Location = new System.Drawing.Point(16, 668);
            this.lblUntouchedNormalChars.Name = "lblUntouchedNormalChars";
            this.lblUntouchedNormalChars.Size = new System.Drawing.Size(220, 18);
            this.lblUntouchedNormalChars.TabIndex = 32;
            this.lblUntouchedNormalChars.Text = "Ponechané znaky";
            // 
            // richtxtbtxtbUntouchedNormalChars
            // 
            this.richtxtbtxtbUntouchedNormalChars.ReadOnly = true;
            this.richtxtbtxtbUntouchedNormalChars.Location = new System.Drawing.Point(246, 665);
            this.richtxtbtxtbUntouchedNormalChars.Name = "richtxtbtxtbUntouchedNormalChars";
            this.richtxtbtxtbUntouchedNormalChars.Size = new System.Drawing.Size(200, 22);
            this.richtxtbtxtbUntouchedNormalChars.TabIndex = 33;
            // 
            // lblWordSeparator
            // 
            this.lblWordSeparator.Location = new System.Drawing.Point(16, 696);
            this.lblWordSeparator.Name = "lblWordSeparator";
            this.lblWordSeparator.Size = new System.Drawing.Size(220, 18);
            this.lblWordSeparator.TabIndex = 34;
            this.lblWordSeparator.Text = "Oddělovač slov";
            // 
            // cmbWordSeparator
            // 
            this.cmbWordSeparator.Items.AddRange(new object[] { "-", "_", "." });
            this.cmbWordSeparator.Location = new System.Drawing.Point(246, 693);
            this.cmbWordSeparator.Name = "cmbWordSeparator";
            this.cmbWordSeparator.Size = new System.Drawing.Size(60, 21);
            this.cmbWordSeparator.TabIndex = 35;
            this.cmbWordSeparator.TextChanged += new System.EventHandler(this.valueChanged);
            // 
            // lblHeadExtension
            // 
            this.lblHeadExtension.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.lblHeadExtension.Location = new System.Drawing.Point(8, 726);
            this.lblHeadExtension.Name = "lblHeadExtension";
            this.lblHeadExtension.Size = new System.Drawing.Size(560, 18);
            this.lblHeadExtension.TabIndex = 36;
            this.lblHeadExtension.Text = "Přípona";
            // 
            // lblExtension
            // 
            this.lblExtension.Location = new System.Drawing.Point(16, 751);
            this.lblExtension.Name = "lblExtension";
            this.lblExtension.Size = new System.Drawing.Size(220, 18);
            this.lblExtension.TabIndex = 37;
            this.lblExtension.Text = "Přípona adres";
            // 
            // tbExtension
            // 
            this.tbExtension.Location = new System.Drawing.Point(246, 748);
            this.tbExtension.Name = "tbExtension";
            this.tbExtension.Size = new System.Drawing.Size(80, 20);
            this.tbExtension.TabIndex = 38;
            this.tbExtension.TextChanged += new System.EventHandler(this.tbExtension_TextChanged);
            this.tbExtension.TextChanged += new System.EventHandler(this.valueChanged);
            // 
            // cbExtensionForProducts
            // 
            this.cbExtensionForProducts.Location = new System.Drawing.Point(16, 775);
            this.cbExtensionForProducts.Name = "cbExtensionForProducts";
            this.cbExtensionForProducts.Size = new System.Drawing.Size(560, 20);
            this.cbExtensionForProducts.TabIndex = 39;
            this.cbExtensionForProducts.Text = "Přípona u produktů";
            this.cbExtensionForProducts.CheckedChanged += new System.EventHandler(this.valueChanged);
            // 
            // cbExtensionForLevels
            // 
            this.cbExtensionForLevels.Location = new System.Drawing.Point(16, 799);
            this.cbExtensionForLevels.Name = "cbExtensionForLevels";
            this.cbExtensionForLevels.Size = new System.Drawing.Size(560, 20);
            this.cbExtensionForLevels.TabIndex = 40;
            this.cbExtensionForLevels.Text = "Přípona u úrovní";
            this.cbExtensionForLevels.CheckedChanged += new System.EventHandler(this.valueChanged);
            // 
            // lblHeadProducts
            // 
            this.lblHeadProducts.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.lblHeadProducts.Location = new System.Drawing.Point(8, 829);
            this.lblHeadProducts.Name = "lblHeadProducts";
            this.lblHeadProducts.Size = new System.Drawing.Size(560, 18);
            this.lblHeadProducts.TabIndex = 41;
            this.lblHeadProducts.Text = "Identifikace produktu";
            // 
            // rbProductFormat0
            // 
            this.rbProductFormat0.Location = new System.Drawing.Point(0, 0);
            this.rbProductFormat0.Name = "rbProductFormat0";
            this.rbProductFormat0.Size = new System.Drawing.Size(540, 20);
            this.rbProductFormat0.TabIndex = 42;
            this.rbProductFormat0.Text = "Bez čísla produktu";
            this.rbProductFormat0.CheckedChanged += new System.EventHandler(this.rbProductFormat_CheckedChanged);
            this.rbProductFormat0.CheckedChanged += new System.EventHandler(this.valueChanged);
            // 
            // rbProductFormat1
            // 
            this.rbProductFormat1.Location = new System.Drawing.Point(0, 22);
            this.rbProductFormat1.Name = "rbProductFormat1";
            this.rbProductFormat1.Size = new System.Drawing.Size(540, 20);
            this.rbProductFormat1.TabIndex = 43;
            this.rbProductFormat1.Text = "Číslo za názvem";
            this.rbProductFormat1.CheckedChanged += new System.EventHandler(this.rbProductFormat_CheckedChanged);
            this.rbProductFormat1.CheckedChanged += new System.EventHandler(this.valueChanged);
            // 
            // rbProductFormat2
            // 
            this.rbProductFormat2.Location = new System.Drawing.Point(0, 44);
            this.rbProductFormat2.Name = "rbProductFormat2";
            this.rbProductFormat2.Size = new System.Drawing.Size(540, 20);
            this.rbProductFormat2.TabIndex = 44;
            this.rbProductFormat2.Text = "Číslo v parametru adresy";
            this.rbProductFormat2.CheckedChanged += new System.EventHandler(this.rbProductFormat_CheckedChanged);
            this.rbProductFormat2.CheckedChanged += new System.EventHandler(this.valueChanged);
            // 
            // rbProductFormat3
            // 
            this.rbProductFormat3.Location = new System.Drawing.Point(0, 66);
            this.rbProductFormat3.Name = "rbProductFormat3";
            this.rbProductFormat3.Size = new System.Drawing.Size(540, 20);
            this.rbProductFormat3.TabIndex = 45;
            this.rbProductFormat3.Text = "Číslo před názvem";
            this.rbProductFormat3.CheckedChanged += new System.EventHandler(this.rbProductFormat_CheckedChanged);
            this.rbProductFormat3.CheckedChanged += new System.EventHandler(this.valueChanged);
            // 
            // pnlProductFormat
            // 
            this.pnlProductFormat.Controls.Add(this.rbProductFormat0);
            this.pnlProductFormat.Controls.Add(this.rbProductFormat1);
            this.pnlProductFormat.Controls.Add(this.rbProductFormat2);
            this.pnlProductFormat.Controls.Add(this.rbProductFormat3);
            this.pnlProductFormat.Location = new System.Drawing.Point(16, 851);
            this.pnlProductFormat.Name = "pnlProductFormat";
            this.pnlProductFormat.Size = new System.Drawing.Size(560, 88);
            this.pnlProductFormat.TabIndex = 46;
            // 
            // lblProductIDBrackets1
            // 
            this.lblProductIDBrackets1.Location = new System.Drawing.Point(16, 946);
            this.lblProductIDBrackets1.Name = "lblProductIDBrackets1";
            this.lblProductIDBrackets1.Size = new System.Drawing.Size(220, 18);
            this.lblProductIDBrackets1.TabIndex = 47;
            this.lblProductIDBrackets1.Text = "Závorky (za názvem)";
            // 
            // cmbProductIDBrackets1
            // 
            this.cmbProductIDBrackets1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbProductIDBrackets1.Items.AddRange(new object[] { "()", "[]", "{}" });
            this.cmbProductIDBrackets1.Location = new System.Drawing.Point(246, 943);
            this.cmbProductIDBrackets1.Name = "cmbProductIDBrackets1";
            this.cmbProductIDBrackets1.Size = new System.Drawing.Size(60, 21);
            this.cmbProductIDBrackets1.TabIndex = 48;
            this.cmbProductIDBrackets1.TextChanged += new System.EventHandler(this.valueChanged);
            // 
            // lblProductIDTextIdentifier1
            // 
            this.lblProductIDTextIdentifier1.Location = new System.Drawing.Point(16, 973);
            this.lblProductIDTextIdentifier1.Name = "lblProductIDTextIdentifier1";
            this.lblProductIDTextIdentifier1.Size = new System.Drawing.Size(220, 18);
            this.lblProductIDTextIdentifier1.TabIndex = 49;
            this.lblProductIDTextIdentifier1.Text = "Označení (za názvem)";
            // 
            // cmbProductIDTextIdentifier1
            // 
            this.cmbProductIDTextIdentifier1.Items.AddRange(new object[] { "id=", "", "p" });
            this.cmbProductIDTextIdentifier1.Location = new System.Drawing.Point(246, 970);
            this.cmbProductIDTextIdentifier1.Name = "cmbProductIDTextIdentifier1";
            this.cmbProductIDTextIdentifier1.Size = new System.Drawing.Size(120, 21);
            this.cmbProductIDTextIdentifier1.TabIndex = 50;
            this.cmbProductIDTextIdentifier1.TextChanged += new System.EventHandler(this.valueChanged);
            // 
            // lblProductIDInQueryStringParamName
            // 
            this.lblProductIDInQueryStringParamName.Location = new System.Drawing.Point(16, 1000);
            this.lblProductIDInQueryStringParamName.Name = "lblProductIDInQueryStringParamName";
            this.lblProductIDInQueryStringParamName.Size = new System.Drawing.Size(220, 18);
            this.lblProductIDInQueryStringParamName.TabIndex = 51;
            this.lblProductIDInQueryStringParamName.Text = "Název parametru";
            // 
            // cmbProductIDInQueryStringParamName
            // 
            this.cmbProductIDInQueryStringParamName.Items.AddRange(new object[] { "id", "product" });
            this.cmbProductIDInQueryStringParamName.Location = new System.Drawing.Point(246, 997);
            this.cmbProductIDInQueryStringParamName.Name = "cmbProductIDInQueryStringParamName";
            this.cmbProductIDInQueryStringParamName.Size = new System.Drawing.Size(120, 21);
            this.cmbProductIDInQueryStringParamName.TabIndex = 52;
            this.cmbProductIDInQueryStringParamName.TextChanged += new System.EventHandler(this.valueChanged);
            // 
            // lblProductIDBrackets3
            // 
            this.lblProductIDBrackets3.Location = new System.Drawing.Point(16, 1027);
            this.lblProductIDBrackets3.Name = "lblProductIDBrackets3";
            this.lblProductIDBrackets3.Size = new System.Drawing.Size(220, 18);
            this.lblProductIDBrackets3.TabIndex = 53;
            this.lblProductIDBrackets3.Text = "Závorky (před názvem)";
            // 
            // cmbProductIDBrackets3
            // 
            this.cmbProductIDBrackets3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbProductIDBrackets3.Items.AddRange(new object[] { "()", "[]", "{}" });
            this.cmbProductIDBrackets3.Location = new System.Drawing.Point(246, 1024);
            this.cmbProductIDBrackets3.Name = "cmbProductIDBrackets3";
            this.cmbProductIDBrackets3.Size = new System.Drawing.Size(60, 21);
            this.cmbProductIDBrackets3.TabIndex = 54;
            this.cmbProductIDBrackets3.TextChanged += new System.EventHandler(this.valueChanged);
            // 
            // lblProductIDTextIdentifier3
            // 
            this.lblProductIDTextIdentifier3.Location = new System.Drawing.Point(16, 1054);
            this.lblProductIDTextIdentifier3.Name = "lblProductIDTextIdentifier3";
            this.lblProductIDTextIdentifier3.Size = new System.Drawing.Size(220, 18);
            this.lblProductIDTextIdentifier3.TabIndex = 55;
            this.lblProductIDTextIdentifier3.Text = "Označení (před názvem)";
            // 
            // cmbProductIDTextIdentifier3
            // 
            this.cmbProductIDTextIdentifier3.Items.AddRange(new object[] { "id=", "", "p" });
            this.cmbProductIDTextIdentifier3.Location = new System.Drawing.Point(246, 1051);
            this.cmbProductIDTextIdentifier3.Name = "cmbProductIDTextIdentifier3";
            this.cmbProductIDTextIdentifier3.Size = new System.Drawing.Size(120, 21);
            this.cmbProductIDTextIdentifier3.TabIndex = 56;
            this.cmbProductIDTextIdentifier3.TextChanged += new System.EventHandler(this.valueChanged);
            // 
            // cbAppendCatalogueNumberToCustomFriendlyName
            // 
            this.cbAppendCatalogueNumberToCustomFriendlyName.Location = new System.Drawing.Point(16, 1078);
            this.cbAppendCatalogueNumberToCustomFriendlyName.Name = "cbAppendCatalogueNumberToCustomFriendlyName";
            this.cbAppendCatalogueNumberToCustomFriendlyName.Size = new System.Drawing.Size(560, 20);
            this.cbAppendCatalogueNumberToCustomFriendlyName.TabIndex = 57;
            this.cbAppendCatalogueNumberToCustomFriendlyName.Text = "Číslo produktu i za vlastním názvem";
            this.cbAppendCatalogueNumberToCustomFriendlyName.CheckedChanged += new System.EventHandler(this.valueChanged);
            // 
            // lblHeadLanguage
            // 
            this.lblHeadLanguage.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.lblHeadLanguage.Location = new System.Drawing.Point(8, 1108);
            this.lblHeadLanguage.Name = "lblHeadLanguage";
            this.lblHeadLanguage.Size = new System.Drawing.Size(560, 18);
            this.lblHeadLanguage.TabIndex = 58;
            this.lblHeadLanguage.Text = "Jazyk";
            // 
            // lblLanguageInFriendlyURL
            // 
            this.lblLanguageInFriendlyURL.Location = new System.Drawing.Point(16, 1133);
            this.lblLanguageInFriendlyURL.Name = "lblLanguageInFriendlyURL";
            this.lblLanguageInFriendlyURL.Size = new System.Drawing.Size(220, 18);
            this.lblLanguageInFriendlyURL.TabIndex = 59;
            this.lblLanguageInFriendlyURL.Text = "Jazyk v adrese";
            // 
            // cmbLanguageInFriendlyURL
            // 
            this.cmbLanguageInFriendlyURL.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbLanguageInFriendlyURL.Items.AddRange(new object[] { "Ne", "Vždy", "Jen u nevýchozích jazyků" });
            this.cmbLanguageInFriendlyURL.Location = new System.Drawing.Point(246, 1130);
            this.cmbLanguageInFriendlyURL.Name = "cmbLanguageInFriendlyURL";
            this.cmbLanguageInFriendlyURL.Size = new System.Drawing.Size(200, 21);
            this.cmbLanguageInFriendlyURL.TabIndex = 60;
            this.cmbLanguageInFriendlyURL.SelectedIndexChanged += new System.EventHandler(this.cmbLanguageInFriendlyURL_SelectedIndexChanged);
            this.cmbLanguageInFriendlyURL.SelectedIndexChanged += new System.EventHandler(this.valueChanged);
            // 
            // rbLanguageFormat1
            // 
            this.rbLanguageFormat1.Location = new System.Drawing.Point(0, 0);
            this.rbLanguageFormat1.Name = "rbLanguageFormat1";
            this.rbLanguageFormat1.Size = new System.Drawing.Size(540, 20);
            this.rbLanguageFormat1.TabIndex = 61;
            this.rbLanguageFormat1.Text = "Jako adresář";
            this.rbLanguageFormat1.CheckedChanged += new System.EventHandler(this.rbLanguageFormat_CheckedChanged);
            this.rbLanguageFormat1.CheckedChanged += new System.EventHandler(this.valueChanged);
            // 
            // rbLanguageFormat2
            // 
            this.rbLanguageFormat2.Location = new System.Drawing.Point(0, 22);
            this.rbLanguageFormat2.Name = "rbLanguageFormat2";
            this.rbLanguageFormat2.Size = new System.Drawing.Size(540, 20);
            this.rbLanguageFormat2.TabIndex = 62;
            this.rbLanguageFormat2.Text = "V závorkách na začátku";
            this.rbLanguageFormat2.CheckedChanged += new System.EventHandler(this.rbLanguageFormat_CheckedChanged);
            this.rbLanguageFormat2.CheckedChanged += new System.EventHandler(this.valueChanged);
            // 
            // rbLanguageFormat3
            // 
            this.rbLanguageFormat3.Location = new System.Drawing.Point(0, 44);
            this.rbLanguageFormat3.Name = "rbLanguageFormat3";
            this.rbLanguageFormat3.Size = new System.Drawing.Size(540, 20);
            this.rbLanguageFormat3.TabIndex = 63;
            this.rbLanguageFormat3.Text = "V závorkách na konci";
            this.rbLanguageFormat3.CheckedChanged += new System.EventHandler(this.rbLanguageFormat_CheckedChanged);
            this.rbLanguageFormat3.CheckedChanged += new System.EventHandler(this.valueChanged);
            // 
            // rbLanguageFormat4
            // 
            this.rbLanguageFormat4.Location = new System.Drawing.Point(0, 66);
            this.rbLanguageFormat4.Name = "rbLanguageFormat4";
            this.rbLanguageFormat4.Size = new System.Drawing.Size(540, 20);
            this.rbLanguageFormat4.TabIndex = 64;
            this.rbLanguageFormat4.Text = "V parametru adresy";
            this.rbLanguageFormat4.CheckedChanged += new System.EventHandler(this.rbLanguageFormat_CheckedChanged);
            this.rbLanguageFormat4.CheckedChanged += new System.EventHandler(this.valueChanged);
            // 
            // rbLanguageFormat5
            // 
            this.rbLanguageFormat5.Location = new System.Drawing.Point(0, 88);
            this.rbLanguageFormat5.Name = "rbLanguageFormat5";
            this.rbLanguageFormat5.Size = new System.Drawing.Size(540, 20);
            this.rbLanguageFormat5.TabIndex = 65;
            this.rbLanguageFormat5.Text = "Jako subdoména";
            this.rbLanguageFormat5.CheckedChanged += new System.EventHandler(this.rbLanguageFormat_CheckedChanged);
            this.rbLanguageFormat5.CheckedChanged += new System.EventHandler(this.valueChanged);
            // 
            // pnlLanguageFormat
            // 
            this.pnlLanguageFormat.Controls.Add(this.rbLanguageFormat1);
            this.pnlLanguageFormat.Controls.Add(this.rbLanguageFormat2);
            this.pnlLanguageFormat.Controls.Add(this.rbLanguageFormat3);
            this.pnlLanguageFormat.Controls.Add(this.rbLanguageFormat4);
            this.pnlLanguageFormat.Controls.Add(this.rbLanguageFormat5);
            this.pnlLanguageFormat.Location = new System.Drawing.Point(16, 1157);
            this.pnlLanguageFormat.Name = "pnlLanguageFormat";
            this.pnlLanguageFormat.Size = new System.Drawing.Size(560, 110);
            this.pnlLanguageFormat.TabIndex = 66;
            // 
            // lblLanguageBrackets
            // 
            this.lblLanguageBrackets.Location = new System.Drawing.Point(16, 1274);
            this.lblLanguageBrackets.Name = "lblLanguageBrackets";
            this.lblLanguageBrackets.Size = new System.Drawing.Size(220, 18);
            this.lblLanguageBrackets.TabIndex = 67;
            this.lblLanguageBrackets.Text = "Závorky jazyka";
            // 
            // cmbLanguageBrackets
            // 
            this.cmbLanguageBrackets.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbLanguageBrackets.Items.AddRange(new object[] { "()", "[]", "{}" });
            this.cmbLanguageBrackets.Location = new System.Drawing.Point(246, 1271);
            this.cmbLanguageBrackets.Name = "cmbLanguageBrackets";
            this.cmbLanguageBrackets.Size = new System.Drawing.Size(60, 21);
            this.cmbLanguageBrackets.TabIndex = 68;
            this.cmbLanguageBrackets.TextChanged += new System.EventHandler(this.valueChanged);
            // 
            // lblLanguageTextIdentifier
            // 
            this.lblLanguageTextIdentifier.Location = new System.Drawing.Point(16, 1301);
            this.lblLanguageTextIdentifier.Name = "lblLanguageTextIdentifier";
            this.lblLanguageTextIdentifier.Size = new System.Drawing.Size(220, 18);
            this.lblLanguageTextIdentifier.TabIndex = 69;
            this.lblLanguageTextIdentifier.Text = "Označení jazyka";
            // 
            // cmbLanguageTextIdentifier
            // 
            this.cmbLanguageTextIdentifier.Items.AddRange(new object[] { "lang=", "", "l" });
            this.cmbLanguageTextIdentifier.Location = new System.Drawing.Point(246, 1298);
            this.cmbLanguageTextIdentifier.Name = "cmbLanguageTextIdentifier";
            this.cmbLanguageTextIdentifier.Size = new System.Drawing.Size(120, 21);
            this.cmbLanguageTextIdentifier.TabIndex = 70;
            this.cmbLanguageTextIdentifier.TextChanged += new System.EventHandler(this.valueChanged);
            // 
            // lblLanguageInQueryStringParamName
            // 
            this.lblLanguageInQueryStringParamName.Location = new System.Drawing.Point(16, 1328);
            this.lblLanguageInQueryStringParamName.Name = "lblLanguageInQueryStringParamName";
            this.lblLanguageInQueryStringParamName.Size = new System.Drawing.Size(220, 18);
            this.lblLanguageInQueryStringParamName.TabIndex = 71;
            this.lblLanguageInQueryStringParamName.Text = "Parametr jazyka";
            // 
            // cmbLanguageInQueryStringParamName
            // 
            this.cmbLanguageInQueryStringParamName.Items.AddRange(new object[] { "lang", "language" });
            this.cmbLanguageInQueryStringParamName.Location = new System.Drawing.Point(246, 1325);
            this.cmbLanguageInQueryStringParamName.Name = "cmbLanguageInQueryStringParamName";
            this.cmbLanguageInQueryStringParamName.Size = new System.Drawing.Size(120, 21);
            this.cmbLanguageInQueryStringParamName.TabIndex = 72;
            this.cmbLanguageInQueryStringParamName.TextChanged += new System.EventHandler(this.valueChanged);
            // 
            // lblHeadRedirection
            // 
            this.lblHeadRedirection.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.lblHeadRedirection.Location = new System.Drawing.Point(8, 1358);
            this.lblHeadRedirection.Name = "lblHeadRedirection";
            this.lblHeadRedirection.Size = new System.Drawing.Size(560, 18);
            this.lblHeadRedirection.TabIndex = 73;
            this.lblHeadRedirection.Text = "Přesměrování";
            // 
            // rbDomainRedirection0
            // 
            this.rbDomainRedirection0.Location = new System.Drawing.Point(0, 0);
            this.rbDomainRedirection0.Name = "rbDomainRedirection0";
            this.rbDomainRedirection0.Size = new System.Drawing.Size(540, 20);
            this.rbDomainRedirection0.TabIndex = 74;
            this.rbDomainRedirection0.Text = "Nepřesměrovávat domény";
            this.rbDomainRedirection0.CheckedChanged += new System.EventHandler(this.valueChanged);
            // 
            // rbDomainRedirection1
            // 
            this.rbDomainRedirection1.Location = new System.Drawing.Point(0, 22);
            this.rbDomainRedirection1.Name = "rbDomainRedirection1";
            this.rbDomainRedirection1.Size = new System.Drawing.Size(540, 20);
            this.rbDomainRedirection1.TabIndex = 75;
            this.rbDomainRedirection1.Text = "Přesměrovat na doménu s www";
            this.rbDomainRedirection1.CheckedChanged += new System.EventHandler(this.valueChanged);
            // 
            // rbDomainRedirection2
            // 
            this.rbDomainRedirection2.Location = new System.Drawing.Point(0, 44);
            this.rbDomainRedirection2.Name = "rbDomainRedirection2";
            this.rbDomainRedirection2.Size = new System.Drawing.Size(540, 20);
            this.rbDomainRedirection2.TabIndex = 76;
            this.rbDomainRedirection2.Text = "Přesměrovat na doménu bez www";
            this.rbDomainRedirection2.CheckedChanged += new System.EventHandler(this.valueChanged);
            // 
            // rbDomainRedirection3
            // 
            this.rbDomainRedirection3.Location = new System.Drawing.Point(0, 66);
            this.rbDomainRedirection3.Name = "rbDomainRedirection3";
            this.rbDomainRedirection3.Size = new System.Drawing.Size(540, 20);
            this.rbDomainRedirection3.TabIndex = 77;
            this.rbDomainRedirection3.Text = "Přesměrovat na cílovou doménu";
            this.rbDomainRedirection3.CheckedChanged += new System.EventHandler(this.valueChanged);
            // 
            // pnlDomainRedirection
            // 
            this.pnlDomainRedirection.Controls.Add(this.rbDomainRedirection0);
            this.pnlDomainRedirection.Controls.Add(this.rbDomainRedirection1);
            this.pnlDomainRedirection.Controls.Add(this.rbDomainRedirection2);
            this.pnlDomainRedirection.Controls.Add(this.rbDomainRedirection3);
            this.pnlDomainRedirection.Location = new System.Drawing.Point(16, 1380);
            this.pnlDomainRedirection.Name = "pnlDomainRedirection";
            this.pnlDomainRedirection.Size = new System.Drawing.Size(560, 88);
            this.pnlDomainRedirection.TabIndex = 78;
            // 
            // lblTargetDomain
            // 
            this.lblTargetDomain.Location = new System.Drawing.Point(16, 1475);
            this.lblTargetDomain.Name = "lblTargetDomain";
            this.lblTargetDomain.Size = new System.Drawing.Size(220, 18);
            this.lblTargetDomain.TabIndex = 79;
            this.lblTargetDomain.Text = "Cílová doména";
            // 
            // tbTargetDomain
            // 
            this.tbTargetDomain.Location = new System.Drawing.Point(246, 1472);
            this.tbTargetDomain.Name = "tbTargetDomain";
            this.tbTargetDomain.Size = new System.Drawing.Size(200, 20);
            this.tbTargetDomain.TabIndex = 80;
            this.tbTargetDomain.TextChanged += new System.EventHandler(this.valueChanged);
            // 
            // rbProtocolRedirection0
            // 
            this.rbProtocolRedirection0.Location = new System.Drawing.Point(0, 0);
            this.rbProtocolRedirection0.Name = "rbProtocolRedirection0";
            this.rbProtocolRedirection0.Size = new System.Drawing.Size(540, 20);
            this.rbProtocolRedirection0.TabIndex = 81;
            this.rbProtocolRedirection0.Text = "Protokol nepřesměrovávat";
            this.rbProtocolRedirection0.CheckedChanged += new System.EventHandler(this.valueChanged);
            // 
            // rbProtocolRedirection1
            // 
            this.rbProtocolRedirection1.Location = new System.Drawing.Point(0, 22);
            this.rbProtocolRedirection1.Name = "rbProtocolRedirection1";
            this.rbProtocolRedirection1.Size = new System.Drawing.Size(540, 20);
            this.rbProtocolRedirection1.TabIndex = 82;
            this.rbProtocolRedirection1.Text = "Přesměrovat na https";
            this.rbProtocolRedirection1.CheckedChanged += new System.EventHandler(this.valueChanged);
            // 
            // pnlProtocolRedirection
            // 
            this.pnlProtocolRedirection.Controls.Add(this.rbProtocolRedirection0);
            this.pnlProtocolRedirection.Controls.Add(this.rbProtocolRedirection1);
            this.pnlProtocolRedirection.Location = new System.Drawing.Point(16, 1499);
            this.pnlProtocolRedirection.Name = "pnlProtocolRedirection";
            this.pnlProtocolRedirection.Size = new System.Drawing.Size(560, 44);
            this.pnlProtocolRedirection.TabIndex = 83;
            // 
            // cbRedirectToFriendlyUrl
            // 
            this.cbRedirectToFriendlyUrl.Location = new System.Drawing.Point(16, 1547);
            this.cbRedirectToFriendlyUrl.Name = "cbRedirectToFriendlyUrl";
            this.cbRedirectToFriendlyUrl.Size = new System.Drawing.Size(560, 20);
            this.cbRedirectToFriendlyUrl.TabIndex = 84;
            this.cbRedirectToFriendlyUrl.Text = "Přesměrovat na přátelskou adresu";
            this.cbRedirectToFriendlyUrl.CheckedChanged += new System.EventHandler(this.valueChanged);
            // 
            // lblRedirectionToFriendlyUrlHttpStatus
            // 
            this.lblRedirectionToFriendlyUrlHttpStatus.Location = new System.Drawing.Point(16, 1574);
            this.lblRedirectionToFriendlyUrlHttpStatus.Name = "lblRedirectionToFriendlyUrlHttpStatus";
            this.lblRedirectionToFriendlyUrlHttpStatus.Size = new System.Drawing.Size(220, 18);
            this.lblRedirectionToFriendlyUrlHttpStatus.TabIndex = 85;
            this.lblRedirectionToFriendlyUrlHttpStatus.Text = "Stav HTTP přesměrování";
            // 
            // cmbRedirectionToFriendlyUrlHttpStatus
            // 
            this.cmbRedirectionToFriendlyUrlHttpStatus.Items.AddRange(new object[] { "301", "302" });
            this.cmbRedirectionToFriendlyUrlHttpStatus.Location = new System.Drawing.Point(246, 1571);
            this.cmbRedirectionToFriendlyUrlHttpStatus.Name = "cmbRedirectionToFriendlyUrlHttpStatus";
            this.cmbRedirectionToFriendlyUrlHttpStatus.Size = new System.Drawing.Size(60, 21);
            this.cmbRedirectionToFriendlyUrlHttpStatus.TabIndex = 86;
            this.cmbRedirectionToFriendlyUrlHttpStatus.TextChanged += new System.EventHandler(this.valueChanged);
            // 
            // cbRedirectMalformedFriendlyURL
            // 
            this.cbRedirectMalformedFriendlyURL.Location = new System.Drawing.Point(16, 1598);
            this.cbRedirectMalformedFriendlyURL.Name = "cbRedirectMalformedFriendlyURL";
            this.cbRedirectMalformedFriendlyURL.Size = new System.Drawing.Size(560, 20);
            this.cbRedirectMalformedFriendlyURL.TabIndex = 87;
            this.cbRedirectMalformedFriendlyURL.Text = "Přesměrovat chybné adresy";
            this.cbRedirectMalformedFriendlyURL.CheckedChanged += new System.EventHandler(this.valueChanged);
            // 
            // cbRedirectToPreferredName
            // 
            this.cbRedirectToPreferredName.Location = new System.Drawing.Point(16, 1622);
            this.cbRedirectToPreferredName.Name = "cbRedirectToPreferredName";
            this.cbRedirectToPreferredName.Size = new System.Drawing.Size(560, 20);
            this.cbRedirectToPreferredName.TabIndex = 88;
            this.cbRedirectToPreferredName.Text = "Přesměrovat na preferovaný název";
            this.cbRedirectToPreferredName.CheckedChanged += new System.EventHandler(this.valueChanged);
            // 
            // cbRedirectInvalidLetterCase
            // 
            this.cbRedirectInvalidLetterCase.Location = new System.Drawing.Point(16, 1646);
            this.cbRedirectInvalidLetterCase.Name = "cbRedirectInvalidLetterCase";
            this.cbRedirectInvalidLetterCase.Size = new System.Drawing.Size(560, 20);
            this.cbRedirectInvalidLetterCase.TabIndex = 89;
            this.cbRedirectInvalidLetterCase.Text = "Přesměrovat při chybné velikosti písmen";
            this.cbRedirectInvalidLetterCase.CheckedChanged += new System.EventHandler(this.valueChanged);
            // 
            // cbRedirectToLastFoundCategory
            // 
            this.cbRedirectToLastFoundCategory.Location = new System.Drawing.Point(16, 1670);
            this.cbRedirectToLastFoundCategory.Name = "cbRedirectToLastFoundCategory";
            this.cbRedirectToLastFoundCategory.Size = new System.Drawing.Size(560, 20);
            this.cbRedirectToLastFoundCategory.TabIndex = 90;
            this.cbRedirectToLastFoundCategory.Text = "Přesměrovat na poslední nalezenou kategorii";
            this.cbRedirectToLastFoundCategory.CheckedChanged += new System.EventHandler(this.valueChanged);
            // 
            // cbRedirectToPreferredInLevel
            // 
            this.cbRedirectToPreferredInLevel.Location = new System.Drawing.Point(16, 1694);
            this.cbRedirectToPreferredInLevel.Name = "cbRedirectToPreferredInLevel";
            this.cbRedirectToPreferredInLevel.Size = new System.Drawing.Size(560, 20);
            this.cbRedirectToPreferredInLevel.TabIndex = 91;
            this.cbRedirectToPreferredInLevel.Text = "Přesměrovat na preferovanou úroveň";
            this.cbRedirectToPreferredInLevel.CheckedChanged += new System.EventHandler(this.valueChanged);
            // 
            // lblHeadActions
            // 
            this.lblHeadActions.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.lblHeadActions.Location = new System.Drawing.Point(8, 1724);
            this.lblHeadActions.Name = "lblHeadActions";
            this.lblHeadActions.Size = new System.Drawing.Size(560, 18);
            this.lblHeadActions.TabIndex = 92;
            this.lblHeadActions.Text = "Přátelské názvy akcí";
            // 
            // dgFriendlyActions
            // 
            this.dgFriendlyActions.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgFriendlyActions.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgFriendlyActions.RowHeadersVisible = false;
            this.dgFriendlyActions.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { this.colActionName, this.colActionFriendlyName });
            this.dgFriendlyActions.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.grid_CellValueChanged);
            this.dgFriendlyActions.UserDeletedRow += new System.Windows.Forms.DataGridViewRowEventHandler(this.grid_UserDeletedRow);
            this.dgFriendlyActions.Location = new System.Drawing.Point(16, 1746);
            this.dgFriendlyActions.Name = "dgFriendlyActions";
            this.dgFriendlyActions.Size = new System.Drawing.Size(560, 120);
            this.dgFriendlyActions.TabIndex = 93;
            // 
            // colActionName
            // 
            this.colActionName.HeaderText = "Akce";
            this.colActionName.Name = "colActionName";
            // 
            // colActionFriendlyName
            // 
            this.colActionFriendlyName.HeaderText = "Přátelský název";
            this.colActionFriendlyName.Name = "colActionFriendlyName";
            // 
            // lblHeadFilters
            // 
            this.lblHeadFilters.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.lblHeadFilters.Location = new System.Drawing.Point(8, 1878);
            this.lblHeadFilters.Name = "lblHeadFilters";
            this.lblHeadFilters.Size = new System.Drawing.Size(560, 18);
            this.lblHeadFilters.TabIndex = 94;
            this.lblHeadFilters.Text = "Přátelské názvy filtrů";
            // 
            // dgFriendlyFilters
            // 
            this.dgFriendlyFilters.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgFriendlyFilters.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgFriendlyFilters.RowHeadersVisible = false;
            this.dgFriendlyFilters.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { this.colFilterName, this.colFilterFriendlyName });
            this.dgFriendlyFilters.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.grid_CellValueChanged);
            this.dgFriendlyFilters.UserDeletedRow += new System.Windows.Forms.DataGridViewRowEventHandler(this.grid_UserDeletedRow);
            this.dgFriendlyFilters.Location = new System.Drawing.Point(16, 1900);
            this.dgFriendlyFilters.Name = "dgFriendlyFilters";
            this.dgFriendlyFilters.Size = new System.Drawing.Size(560, 120);
            this.dgFriendlyFilters.TabIndex = 95;
            // 
            // colFilterName
            // 
            this.colFilterName.HeaderText = "Filtr";
            this.colFilterName.Name = "colFilterName";
            // 
            // colFilterFriendlyName
            // 
            this.colFilterFriendlyName.HeaderText = "Přátelský název";
            this.colFilterFriendlyName.Name = "colFilterFriendlyName";
            // 
            // SeoSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlMain);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.Name = "SeoSettings";
            this.Size = new System.Drawing.Size(620, 500);
            this.pnlLevelsStructure.ResumeLayout(false);
            this.pnlSpecialCharacters.ResumeLayout(false);
            this.pnlForbiddenCharacters.ResumeLayout(false);
            this.pnlProductFormat.ResumeLayout(false);
            this.pnlLanguageFormat.ResumeLayout(false);
            this.pnlDomainRedirection.ResumeLayout(false);
            this.pnlProtocolRedirection.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgFriendlyActions)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgFriendlyFilters)).EndInit();
            this.pnlMain.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel pnlMain;
        private System.Windows.Forms.Label lblExampleURL;
        private System.Windows.Forms.Label lblHeadFriendlyURL;
        private System.Windows.Forms.CheckBox cbFriendlyURLEnabled;
        private System.Windows.Forms.Label lblFriendlyApplicationDir;
        private System.Windows.Forms.ComboBox cmbFriendlyApplicationDir;
        private System.Windows.Forms.Label lblHeadStructure;
        private System.Windows.Forms.CheckBox cbDepartmentInURL;
        private System.Windows.Forms.CheckBox cbExcludeDefaultDepartment;
        private System.Windows.Forms.CheckBox cbSubdivisionInURL;
        private System.Windows.Forms.CheckBox cbExcludeDefaultSubdivision;
        private System.Windows.Forms.RadioButton rbLevelsStructure0;
        private System.Windows.Forms.RadioButton rbLevelsStructure1;
        private System.Windows.Forms.RadioButton rbLevelsStructure2;
        private System.Windows.Forms.RadioButton rbLevelsStructure3;
        private System.Windows.Forms.Panel pnlLevelsStructure;
        private System.Windows.Forms.CheckBox cbActualInLevelsInURL;
        private System.Windows.Forms.CheckBox cbPreferCustomNames;
        private System.Windows.Forms.CheckBox cbLevelsAsDirectories;
        private System.Windows.Forms.Label lblHeadCharacters;
        private System.Windows.Forms.CheckBox cbLowercaseAll;
        private System.Windows.Forms.CheckBox cbRemoveDiacritics;
        private System.Windows.Forms.RadioButton rbSpecialCharacters0;
        private System.Windows.Forms.RadioButton rbSpecialCharacters1;
        private System.Windows.Forms.RadioButton rbSpecialCharacters2;
        private System.Windows.Forms.Panel pnlSpecialCharacters;
        private System.Windows.Forms.Label lblSpecialCharactersReplacement;
        private System.Windows.Forms.ComboBox cmbSpecialCharactersReplacement;
        private System.Windows.Forms.RadioButton rbForbiddenCharacters1;
        private System.Windows.Forms.RadioButton rbForbiddenCharacters2;
        private System.Windows.Forms.Panel pnlForbiddenCharacters;
        private System.Windows.Forms.Label lblForbiddenCharactersReplacement;
        private System.Windows.Forms.ComboBox cmbForbiddenCharactersReplacement;
        private System.Windows.Forms.Label lblUntouchedNormalChars;
        private System.Windows.Forms.RichTextBox richtxtbtxtbUntouchedNormalChars;
        private System.Windows.Forms.Label lblWordSeparator;
        private System.Windows.Forms.ComboBox cmbWordSeparator;
        private System.Windows.Forms.Label lblHeadExtension;
        private System.Windows.Forms.Label lblExtension;
        private System.Windows.Forms.TextBox tbExtension;
        private System.Windows.Forms.CheckBox cbExtensionForProducts;
        private System.Windows.Forms.CheckBox cbExtensionForLevels;
        private System.Windows.Forms.Label lblHeadProducts;
        private System.Windows.Forms.RadioButton rbProductFormat0;
        private System.Windows.Forms.RadioButton rbProductFormat1;
        private System.Windows.Forms.RadioButton rbProductFormat2;
        private System.Windows.Forms.RadioButton rbProductFormat3;
        private System.Windows.Forms.Panel pnlProductFormat;
        private System.Windows.Forms.Label lblProductIDBrackets1;
        private System.Windows.Forms.ComboBox cmbProductIDBrackets1;
        private System.Windows.Forms.Label lblProductIDTextIdentifier1;
        private System.Windows.Forms.ComboBox cmbProductIDTextIdentifier1;
        private System.Windows.Forms.Label lblProductIDInQueryStringParamName;
        private System.Windows.Forms.ComboBox cmbProductIDInQueryStringParamName;
        private System.Windows.Forms.Label lblProductIDBrackets3;
        private System.Windows.Forms.ComboBox cmbProductIDBrackets3;
        private System.Windows.Forms.Label lblProductIDTextIdentifier3;
        private System.Windows.Forms.ComboBox cmbProductIDTextIdentifier3;
        private System.Windows.Forms.CheckBox cbAppendCatalogueNumberToCustomFriendlyName;
        private System.Windows.Forms.Label lblHeadLanguage;
        private System.Windows.Forms.Label lblLanguageInFriendlyURL;
        private System.Windows.Forms.ComboBox cmbLanguageInFriendlyURL;
        private System.Windows.Forms.RadioButton rbLanguageFormat1;
        private System.Windows.Forms.RadioButton rbLanguageFormat2;
        private System.Windows.Forms.RadioButton rbLanguageFormat3;
        private System.Windows.Forms.RadioButton rbLanguageFormat4;
        private System.Windows.Forms.RadioButton rbLanguageFormat5;
        private System.Windows.Forms.Panel pnlLanguageFormat;
        private System.Windows.Forms.Label lblLanguageBrackets;
        private System.Windows.Forms.ComboBox cmbLanguageBrackets;
        private System.Windows.Forms.Label lblLanguageTextIdentifier;
        private System.Windows.Forms.ComboBox cmbLanguageTextIdentifier;
        private System.Windows.Forms.Label lblLanguageInQueryStringParamName;
        private System.Windows.Forms.ComboBox cmbLanguageInQueryStringParamName;
        private System.Windows.Forms.Label lblHeadRedirection;
        private System.Windows.Forms.RadioButton rbDomainRedirection0;
        private System.Windows.Forms.RadioButton rbDomainRedirection1;
        private System.Windows.Forms.RadioButton rbDomainRedirection2;
        private System.Windows.Forms.RadioButton rbDomainRedirection3;
        private System.Windows.Forms.Panel pnlDomainRedirection;
        private System.Windows.Forms.Label lblTargetDomain;
        private System.Windows.Forms.TextBox tbTargetDomain;
        private System.Windows.Forms.RadioButton rbProtocolRedirection0;
        private System.Windows.Forms.RadioButton rbProtocolRedirection1;
        private System.Windows.Forms.Panel pnlProtocolRedirection;
        private System.Windows.Forms.CheckBox cbRedirectToFriendlyUrl;
        private System.Windows.Forms.Label lblRedirectionToFriendlyUrlHttpStatus;
        private System.Windows.Forms.ComboBox cmbRedirectionToFriendlyUrlHttpStatus;
        private System.Windows.Forms.CheckBox cbRedirectMalformedFriendlyURL;
        private System.Windows.Forms.CheckBox cbRedirectToPreferredName;
        private System.Windows.Forms.CheckBox cbRedirectInvalidLetterCase;
        private System.Windows.Forms.CheckBox cbRedirectToLastFoundCategory;
        private System.Windows.Forms.CheckBox cbRedirectToPreferredInLevel;
        private System.Windows.Forms.Label lblHeadActions;
        private System.Windows.Forms.DataGridView dgFriendlyActions;
        private System.Windows.Forms.Label lblHeadFilters;
        private System.Windows.Forms.DataGridView dgFriendlyFilters;
        private System.Windows.Forms.DataGridViewTextBoxColumn colActionName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colActionFriendlyName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colFilterName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colFilterFriendlyName;
    }
}
