namespace Quaretix.InShop.Designer.Modules.Settings.SettingsControls
{
    partial class GDPRSettingsControl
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
            this.lblHeadBasic = new System.Windows.Forms.Label();
            this.chkModuleEnabled = new System.Windows.Forms.CheckBox();
            this.chkRemovingEnabled = new System.Windows.Forms.CheckBox();
            this.chkRequestSendingEnabled = new System.Windows.Forms.CheckBox();
            this.lblConfirmationWaitingDays = new System.Windows.Forms.Label();
            this.nudConfirmationWaitingDays = new System.Windows.Forms.NumericUpDown();
            this.chkRepeatConfirmationEnabled = new System.Windows.Forms.CheckBox();
            this.lblRepeatConfirmationAfterDays = new System.Windows.Forms.Label();
            this.nudRepeatConfirmationAfterDays = new System.Windows.Forms.NumericUpDown();
            this.lblHeadNewAccount = new System.Windows.Forms.Label();
            this.chkConsentIsExplicit = new System.Windows.Forms.CheckBox();
            this.chkEmailVerificationRequired = new System.Windows.Forms.CheckBox();
            this.chkSetDefaultExpiration = new System.Windows.Forms.CheckBox();
            this.lblDefaultExpiration = new System.Windows.Forms.Label();
            this.nudDefaultExpiration = new System.Windows.Forms.NumericUpDown();
            this.cbDefaultExpirationUnit = new System.Windows.Forms.ComboBox();
            this.chkAssignHistoryReason = new System.Windows.Forms.CheckBox();
            this.chkHistoryReasonExplicitConsent = new System.Windows.Forms.CheckBox();
            this.chkContractForDealers = new System.Windows.Forms.CheckBox();
            this.chkFirmIsConsentImplicit = new System.Windows.Forms.CheckBox();
            this.lblImportedAccountMode = new System.Windows.Forms.Label();
            this.cbImportedAccountMode = new System.Windows.Forms.ComboBox();
            this.lblTempManualExpiration = new System.Windows.Forms.Label();
            this.nudTempManualExpiration = new System.Windows.Forms.NumericUpDown();
            this.cbTempManualExpirationUnit = new System.Windows.Forms.ComboBox();
            this.lblForSendNewsMode = new System.Windows.Forms.Label();
            this.cbForSendNewsMode = new System.Windows.Forms.ComboBox();
            this.lblForPublicMode = new System.Windows.Forms.Label();
            this.cbForPublicMode = new System.Windows.Forms.ComboBox();
            this.btnReset = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.nudConfirmationWaitingDays)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudRepeatConfirmationAfterDays)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudDefaultExpiration)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudTempManualExpiration)).BeginInit();
            this.pnlMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlMain
            // 
            this.pnlMain.AutoScroll = true;
            this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Controls.Add(this.lblHeadBasic);
            this.pnlMain.Controls.Add(this.chkModuleEnabled);
            this.pnlMain.Controls.Add(this.chkRemovingEnabled);
            this.pnlMain.Controls.Add(this.chkRequestSendingEnabled);
            this.pnlMain.Controls.Add(this.lblConfirmationWaitingDays);
            this.pnlMain.Controls.Add(this.nudConfirmationWaitingDays);
            this.pnlMain.Controls.Add(this.chkRepeatConfirmationEnabled);
            this.pnlMain.Controls.Add(this.lblRepeatConfirmationAfterDays);
            this.pnlMain.Controls.Add(this.nudRepeatConfirmationAfterDays);
            this.pnlMain.Controls.Add(this.lblHeadNewAccount);
            this.pnlMain.Controls.Add(this.chkConsentIsExplicit);
            this.pnlMain.Controls.Add(this.chkEmailVerificationRequired);
            this.pnlMain.Controls.Add(this.chkSetDefaultExpiration);
            this.pnlMain.Controls.Add(this.lblDefaultExpiration);
            this.pnlMain.Controls.Add(this.nudDefaultExpiration);
            this.pnlMain.Controls.Add(this.cbDefaultExpirationUnit);
            this.pnlMain.Controls.Add(this.chkAssignHistoryReason);
            this.pnlMain.Controls.Add(this.chkHistoryReasonExplicitConsent);
            this.pnlMain.Controls.Add(this.chkContractForDealers);
            this.pnlMain.Controls.Add(this.chkFirmIsConsentImplicit);
            this.pnlMain.Controls.Add(this.lblImportedAccountMode);
            this.pnlMain.Controls.Add(this.cbImportedAccountMode);
            this.pnlMain.Controls.Add(this.lblTempManualExpiration);
            this.pnlMain.Controls.Add(this.nudTempManualExpiration);
            this.pnlMain.Controls.Add(this.cbTempManualExpirationUnit);
            this.pnlMain.Controls.Add(this.lblForSendNewsMode);
            this.pnlMain.Controls.Add(this.cbForSendNewsMode);
            this.pnlMain.Controls.Add(this.lblForPublicMode);
            this.pnlMain.Controls.Add(this.cbForPublicMode);
            this.pnlMain.Controls.Add(this.btnReset);
            // 
            // lblHeadBasic
            // 
            this.lblHeadBasic.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.lblHeadBasic.Location = new System.Drawing.Point(8, 14);
            this.lblHeadBasic.Name = "lblHeadBasic";
            this.lblHeadBasic.Size = new System.Drawing.Size(560, 18);
            this.lblHeadBasic.TabIndex = 0;
            this.lblHeadBasic.Text = "Základní nastavení";
            // 
            // chkModuleEnabled
            // 
            this.chkModuleEnabled.Location = new System.Drawing.Point(16, 36);
            this.chkModuleEnabled.Name = "chkModuleEnabled";
            this.chkModuleEnabled.Size = new System.Drawing.Size(560, 20);
            this.chkModuleEnabled.TabIndex = 1;
            this.chkModuleEnabled.Text = "Modul GDPR zapnutý";
            this.chkModuleEnabled.CheckedChanged += new System.EventHandler(this.valueChanged);
            // 
            // chkRemovingEnabled
            // 
            this.chkRemovingEnabled.Location = new System.Drawing.Point(16, 60);
            this.chkRemovingEnabled.Name = "chkRemovingEnabled";
            this.chkRemovingEnabled.Size = new System.Drawing.Size(560, 20);
            this.chkRemovingEnabled.TabIndex = 2;
            this.chkRemovingEnabled.Text = "Mazat osobní údaje po skončení zpracování";
            this.chkRemovingEnabled.CheckedChanged += new System.EventHandler(this.valueChanged);
            // 
            // chkRequestSendingEnabled
            // 
            this.chkRequestSendingEnabled.Location = new System.Drawing.Point(16, 84);
            this.chkRequestSendingEnabled.Name = "chkRequestSendingEnabled";
            this.chkRequestSendingEnabled.Size = new System.Drawing.Size(560, 20);
            this.chkRequestSendingEnabled.TabIndex = 3;
            this.chkRequestSendingEnabled.Text = "Posílat žádosti o souhlas";
            this.chkRequestSendingEnabled.CheckedChanged += new System.EventHandler(this.valueChanged);
            // 
            // lblConfirmationWaitingDays
            // 
            this.lblConfirmationWaitingDays.Location = new System.Drawing.Point(16, 111);
            this.lblConfirmationWaitingDays.Name = "lblConfirmationWaitingDays";
            this.lblConfirmationWaitingDays.Size = new System.Drawing.Size(260, 18);
            this.lblConfirmationWaitingDays.TabIndex = 4;
            this.lblConfirmationWaitingDays.Text = "Čekat na potvrzení (dní)";
            // 
            // nudConfirmationWaitingDays
            // 
            this.nudConfirmationWaitingDays.Maximum = new decimal(new int[] { 365, 0, 0, 0 });
            this.nudConfirmationWaitingDays.Location = new System.Drawing.Point(286, 108);
            this.nudConfirmationWaitingDays.Name = "nudConfirmationWaitingDays";
            this.nudConfirmationWaitingDays.Size = new System.Drawing.Size(70, 20);
            this.nudConfirmationWaitingDays.TabIndex = 5;
            this.nudConfirmationWaitingDays.ValueChanged += new System.EventHandler(this.valueChanged);
            // 
            // chkRepeatConfirmationEnabled
            // 
            this.chkRepeatConfirmationEnabled.Location = new System.Drawing.Point(16, 135);
            this.chkRepeatConfirmationEnabled.Name = "chkRepeatConfirmationEnabled";
            this.chkRepeatConfirmationEnabled.Size = new System.Drawing.Size(560, 20);
            this.chkRepeatConfirmationEnabled.TabIndex = 6;
            this.chkRepeatConfirmationEnabled.Text = "Žádost o potvrzení opakovat";
            this.chkRepeatConfirmationEnabled.CheckedChanged += new System.EventHandler(this.valueChanged);
            // 
            // lblRepeatConfirmationAfterDays
            // 
            this.lblRepeatConfirmationAfterDays.Location = new System.Drawing.Point(36, 162);
            this.lblRepeatConfirmationAfterDays.Name = "lblRepeatConfirmationAfterDays";
            this.lblRepeatConfirmationAfterDays.Size = new System.Drawing.Size(260, 18);
            this.lblRepeatConfirmationAfterDays.TabIndex = 7;
            this.lblRepeatConfirmationAfterDays.Text = "Opakovat po (dnech)";
            // 
            // nudRepeatConfirmationAfterDays
            // 
            this.nudRepeatConfirmationAfterDays.Maximum = new decimal(new int[] { 365, 0, 0, 0 });
            this.nudRepeatConfirmationAfterDays.Location = new System.Drawing.Point(306, 159);
            this.nudRepeatConfirmationAfterDays.Name = "nudRepeatConfirmationAfterDays";
            this.nudRepeatConfirmationAfterDays.Size = new System.Drawing.Size(70, 20);
            this.nudRepeatConfirmationAfterDays.TabIndex = 8;
            this.nudRepeatConfirmationAfterDays.ValueChanged += new System.EventHandler(this.valueChanged);
            // 
            // lblHeadNewAccount
            // 
            this.lblHeadNewAccount.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.lblHeadNewAccount.Location = new System.Drawing.Point(8, 192);
            this.lblHeadNewAccount.Name = "lblHeadNewAccount";
            this.lblHeadNewAccount.Size = new System.Drawing.Size(560, 18);
            this.lblHeadNewAccount.TabIndex = 9;
            this.lblHeadNewAccount.Text = "Nové účty";
            // 
            // chkConsentIsExplicit
            // 
            this.chkConsentIsExplicit.Location = new System.Drawing.Point(16, 214);
            this.chkConsentIsExplicit.Name = "chkConsentIsExplicit";
            this.chkConsentIsExplicit.Size = new System.Drawing.Size(560, 20);
            this.chkConsentIsExplicit.TabIndex = 10;
            this.chkConsentIsExplicit.Text = "Registrace vyžaduje výslovný souhlas";
            this.chkConsentIsExplicit.CheckedChanged += new System.EventHandler(this.valueChanged);
            // 
            // chkEmailVerificationRequired
            // 
            this.chkEmailVerificationRequired.Location = new System.Drawing.Point(16, 238);
            this.chkEmailVerificationRequired.Name = "chkEmailVerificationRequired";
            this.chkEmailVerificationRequired.Size = new System.Drawing.Size(560, 20);
            this.chkEmailVerificationRequired.TabIndex = 11;
            this.chkEmailVerificationRequired.Text = "Ověřovat e-mail";
            this.chkEmailVerificationRequired.CheckedChanged += new System.EventHandler(this.valueChanged);
            // 
            // chkSetDefaultExpiration
            // 
            this.chkSetDefaultExpiration.Location = new System.Drawing.Point(16, 262);
            this.chkSetDefaultExpiration.Name = "chkSetDefaultExpiration";
            this.chkSetDefaultExpiration.Size = new System.Drawing.Size(560, 20);
            this.chkSetDefaultExpiration.TabIndex = 12;
            this.chkSetDefaultExpiration.Text = "Platnost registrace omezit";
            this.chkSetDefaultExpiration.CheckedChanged += new System.EventHandler(this.valueChanged);
            // 
            // lblDefaultExpiration
            // 
            this.lblDefaultExpiration.Location = new System.Drawing.Point(36, 289);
            this.lblDefaultExpiration.Name = "lblDefaultExpiration";
            this.lblDefaultExpiration.Size = new System.Drawing.Size(260, 18);
            this.lblDefaultExpiration.TabIndex = 13;
            this.lblDefaultExpiration.Text = "Platnost registrace";
            // 
            // nudDefaultExpiration
            // 
            this.nudDefaultExpiration.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.nudDefaultExpiration.Location = new System.Drawing.Point(306, 286);
            this.nudDefaultExpiration.Name = "nudDefaultExpiration";
            this.nudDefaultExpiration.Size = new System.Drawing.Size(70, 20);
            this.nudDefaultExpiration.TabIndex = 14;
            this.nudDefaultExpiration.ValueChanged += new System.EventHandler(this.valueChanged);
            // 
            // cbDefaultExpirationUnit
            // 
            this.cbDefaultExpirationUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDefaultExpirationUnit.Location = new System.Drawing.Point(382, 286);
            this.cbDefaultExpirationUnit.Name = "cbDefaultExpirationUnit";
            this.cbDefaultExpirationUnit.Size = new System.Drawing.Size(100, 21);
            this.cbDefaultExpirationUnit.TabIndex = 15;
            this.cbDefaultExpirationUnit.SelectedIndexChanged += new System.EventHandler(this.valueChanged);
            // 
            // chkAssignHistoryReason
            // 
            this.chkAssignHistoryReason.Location = new System.Drawing.Point(16, 313);
            this.chkAssignHistoryReason.Name = "chkAssignHistoryReason";
            this.chkAssignHistoryReason.Size = new System.Drawing.Size(560, 20);
            this.chkAssignHistoryReason.TabIndex = 16;
            this.chkAssignHistoryReason.Text = "Uchovávat historii objednávek";
            this.chkAssignHistoryReason.CheckedChanged += new System.EventHandler(this.valueChanged);
            // 
            // chkHistoryReasonExplicitConsent
            // 
            this.chkHistoryReasonExplicitConsent.Location = new System.Drawing.Point(36, 337);
            this.chkHistoryReasonExplicitConsent.Name = "chkHistoryReasonExplicitConsent";
            this.chkHistoryReasonExplicitConsent.Size = new System.Drawing.Size(560, 20);
            this.chkHistoryReasonExplicitConsent.TabIndex = 17;
            this.chkHistoryReasonExplicitConsent.Text = "Historie objednávek jen s výslovným souhlasem";
            this.chkHistoryReasonExplicitConsent.CheckedChanged += new System.EventHandler(this.valueChanged);
            // 
            // chkContractForDealers
            // 
            this.chkContractForDealers.Location = new System.Drawing.Point(16, 361);
            this.chkContractForDealers.Name = "chkContractForDealers";
            this.chkContractForDealers.Size = new System.Drawing.Size(560, 20);
            this.chkContractForDealers.TabIndex = 18;
            this.chkContractForDealers.Text = "Smlouva s obchodníky (velkoobchod)";
            this.chkContractForDealers.CheckedChanged += new System.EventHandler(this.valueChanged);
            // 
            // chkFirmIsConsentImplicit
            // 
            this.chkFirmIsConsentImplicit.Location = new System.Drawing.Point(16, 385);
            this.chkFirmIsConsentImplicit.Name = "chkFirmIsConsentImplicit";
            this.chkFirmIsConsentImplicit.Size = new System.Drawing.Size(560, 20);
            this.chkFirmIsConsentImplicit.TabIndex = 19;
            this.chkFirmIsConsentImplicit.Text = "U firem je souhlas implicitní";
            this.chkFirmIsConsentImplicit.CheckedChanged += new System.EventHandler(this.valueChanged);
            // 
            // lblImportedAccountMode
            // 
            this.lblImportedAccountMode.Location = new System.Drawing.Point(16, 412);
            this.lblImportedAccountMode.Name = "lblImportedAccountMode";
            this.lblImportedAccountMode.Size = new System.Drawing.Size(260, 18);
            this.lblImportedAccountMode.TabIndex = 20;
            this.lblImportedAccountMode.Text = "Importované účty";
            // 
            // cbImportedAccountMode
            // 
            this.cbImportedAccountMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbImportedAccountMode.Location = new System.Drawing.Point(286, 409);
            this.cbImportedAccountMode.Name = "cbImportedAccountMode";
            this.cbImportedAccountMode.Size = new System.Drawing.Size(300, 21);
            this.cbImportedAccountMode.TabIndex = 21;
            this.cbImportedAccountMode.SelectedIndexChanged += new System.EventHandler(this.valueChanged);
            // 
            // lblTempManualExpiration
            // 
            this.lblTempManualExpiration.Location = new System.Drawing.Point(36, 439);
            this.lblTempManualExpiration.Name = "lblTempManualExpiration";
            this.lblTempManualExpiration.Size = new System.Drawing.Size(260, 18);
            this.lblTempManualExpiration.TabIndex = 22;
            this.lblTempManualExpiration.Text = "Platnost dočasného účtu";
            // 
            // nudTempManualExpiration
            // 
            this.nudTempManualExpiration.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.nudTempManualExpiration.Location = new System.Drawing.Point(306, 436);
            this.nudTempManualExpiration.Name = "nudTempManualExpiration";
            this.nudTempManualExpiration.Size = new System.Drawing.Size(70, 20);
            this.nudTempManualExpiration.TabIndex = 23;
            this.nudTempManualExpiration.ValueChanged += new System.EventHandler(this.valueChanged);
            // 
            // cbTempManualExpirationUnit
            // 
            this.cbTempManualExpirationUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTempManualExpirationUnit.Location = new System.Drawing.Point(382, 436);
            this.cbTempManualExpirationUnit.Name = "cbTempManualExpirationUnit";
            this.cbTempManualExpirationUnit.Size = new System.Drawing.Size(100, 21);
            this.cbTempManualExpirationUnit.TabIndex = 24;
            this.cbTempManualExpirationUnit.SelectedIndexChanged += new System.EventHandler(this.valueChanged);
            // 
            // lblForSendNewsMode
            // 
            this.lblForSendNewsMode.Location = new System.Drawing.Point(16, 466);
            this.lblForSendNewsMode.Name = "lblForSendNewsMode";
            this.lblForSendNewsMode.Size = new System.Drawing.Size(260, 18);
            this.lblForSendNewsMode.TabIndex = 25;
            this.lblForSendNewsMode.Text = "Zasílání novinek stávajícím zákazníkům";
            // 
            // cbForSendNewsMode
            // 
            this.cbForSendNewsMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbForSendNewsMode.Location = new System.Drawing.Point(286, 463);
            this.cbForSendNewsMode.Name = "cbForSendNewsMode";
            this.cbForSendNewsMode.Size = new System.Drawing.Size(300, 21);
            this.cbForSendNewsMode.TabIndex = 26;
            this.cbForSendNewsMode.SelectedIndexChanged += new System.EventHandler(this.valueChanged);
            // 
            // lblForPublicMode
            // 
            this.lblForPublicMode.Location = new System.Drawing.Point(16, 493);
            this.lblForPublicMode.Name = "lblForPublicMode";
            this.lblForPublicMode.Size = new System.Drawing.Size(260, 18);
            this.lblForPublicMode.TabIndex = 27;
            this.lblForPublicMode.Text = "Zveřejnění stávajících zákazníků";
            // 
            // cbForPublicMode
            // 
            this.cbForPublicMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbForPublicMode.Location = new System.Drawing.Point(286, 490);
            this.cbForPublicMode.Name = "cbForPublicMode";
            this.cbForPublicMode.Size = new System.Drawing.Size(300, 21);
            this.cbForPublicMode.TabIndex = 28;
            this.cbForPublicMode.SelectedIndexChanged += new System.EventHandler(this.valueChanged);
            // 
            // btnReset
            // 
            this.btnReset.Location = new System.Drawing.Point(16, 521);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(200, 23);
            this.btnReset.TabIndex = 29;
            this.btnReset.Text = "Výchozí nastavení nových účtů";
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // GDPRSettingsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlMain);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.Name = "GDPRSettingsControl";
            this.Size = new System.Drawing.Size(620, 500);
            ((System.ComponentModel.ISupportInitialize)(this.nudConfirmationWaitingDays)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudRepeatConfirmationAfterDays)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudDefaultExpiration)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudTempManualExpiration)).EndInit();
            this.pnlMain.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel pnlMain;
        private System.Windows.Forms.Label lblHeadBasic;
        private System.Windows.Forms.CheckBox chkModuleEnabled;
        private System.Windows.Forms.CheckBox chkRemovingEnabled;
        private System.Windows.Forms.CheckBox chkRequestSendingEnabled;
        private System.Windows.Forms.Label lblConfirmationWaitingDays;
        private System.Windows.Forms.NumericUpDown nudConfirmationWaitingDays;
        private System.Windows.Forms.CheckBox chkRepeatConfirmationEnabled;
        private System.Windows.Forms.Label lblRepeatConfirmationAfterDays;
        private System.Windows.Forms.NumericUpDown nudRepeatConfirmationAfterDays;
        private System.Windows.Forms.Label lblHeadNewAccount;
        private System.Windows.Forms.CheckBox chkConsentIsExplicit;
        private System.Windows.Forms.CheckBox chkEmailVerificationRequired;
        private System.Windows.Forms.CheckBox chkSetDefaultExpiration;
        private System.Windows.Forms.Label lblDefaultExpiration;
        private System.Windows.Forms.NumericUpDown nudDefaultExpiration;
        private System.Windows.Forms.ComboBox cbDefaultExpirationUnit;
        private System.Windows.Forms.CheckBox chkAssignHistoryReason;
        private System.Windows.Forms.CheckBox chkHistoryReasonExplicitConsent;
        private System.Windows.Forms.CheckBox chkContractForDealers;
        private System.Windows.Forms.CheckBox chkFirmIsConsentImplicit;
        private System.Windows.Forms.Label lblImportedAccountMode;
        private System.Windows.Forms.ComboBox cbImportedAccountMode;
        private System.Windows.Forms.Label lblTempManualExpiration;
        private System.Windows.Forms.NumericUpDown nudTempManualExpiration;
        private System.Windows.Forms.ComboBox cbTempManualExpirationUnit;
        private System.Windows.Forms.Label lblForSendNewsMode;
        private System.Windows.Forms.ComboBox cbForSendNewsMode;
        private System.Windows.Forms.Label lblForPublicMode;
        private System.Windows.Forms.ComboBox cbForPublicMode;
        private System.Windows.Forms.Button btnReset;
    }
}
