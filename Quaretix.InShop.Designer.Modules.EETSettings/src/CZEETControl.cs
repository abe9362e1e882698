/*
 * One control serves two tree items. ShowPage switches between the settings panel and a transfers
 * codebook, which is created on the first request and refreshed on later ones. LoadSettings fills
 * the panel and keeps the provider object in _provider. SaveSettings writes the boxes back into
 * that same object, so LoadSettings must have run first. After saving, the module is notified
 * through the inter-module invoker.
 */
using System;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.Designer.Modules.EETSettings
{
    /// <summary>
    /// The module's control: the settings page of the Czech EET provider (tree item 7700001; the
    /// provider with the code "EET-CZ", made by the first save when the shop has none) and the list
    /// of all transfers (tree item 7700002, EetAllTransfersCodebook). A save tells the module that
    /// the EET settings changed (DataChanged).
    /// </summary>
    public class CZEETControl : UserControl
    {
        /// <summary>
        /// ShowPage treats any ID other than TransfersItemID as the settings page.
        /// </summary>
        public const int SettingsItemID = 7700001;
        public const int TransfersItemID = 7700002;

        /// <summary>
        /// The code of the Czech EET provider (ISCFG_EET_PROVIDERS).
        /// </summary>
        public const string ProviderCode = "EET-CZ";

        private Panel pnlSettings;
        private CheckBox chbActive;
        private CheckBox chbTestMode;
        private CheckBox chbIsPlayground;
        private CheckBox chbForAllCountries;
        private Label lblDIC;
        private TextBox tbDIC;
        private Label lblPokladna;
        private TextBox tbPokladna;
        private Label lblIDProvozovna;
        private TextBox tbIDProvozovna;
        private Label lblWarningEmail;
        private TextBox tbWarningEmail;
        private Button btnSave;

        /// <summary>
        /// Null until the transfers page is first opened. ShowPage then creates it and
        /// CodebookHelper places it in this control.
        /// </summary>
        private EetAllTransfersCodebook _transfers;
        /// <summary>
        /// Set by LoadSettings. SaveSettings writes into whatever object was loaded last.
        /// </summary>
        private EetProvider _provider;

        public CZEETControl()
        {
            InitializeComponent();

            // Localization is skipped when the infrastructure or its language manager is missing.
            // The texts set in InitializeComponent then stay as they are.
            if (InstanceInfo.Infrastructure != null && InstanceInfo.Infrastructure.LanguageManager != null)
                InstanceInfo.Infrastructure.LanguageManager.LocalizeControl(this);
        }

        /// <summary>
        /// Shows the page of the tree item: the settings (read again from the database) or the
        /// transfers (their list read again).
        /// </summary>
        public void ShowPage(int itemID)
        {
            if (itemID == TransfersItemID)
            {
                // The first visit builds the codebook. Later visits re-read its data instead of
                // creating a second one.
                if (_transfers == null)
                {
                    _transfers = new EetAllTransfersCodebook();
                    CodebookHelper.InstantiateCodebook(this, true, _transfers, InstanceInfo.Infrastructure, InstanceInfo.Invoker);
                }
                else
                    _transfers.RefreshAllData();
                _transfers.Visible = true;
                pnlSettings.Visible = false;
            }
            else
            {
                // Every visit reloads from the database, which discards unsaved edits in the
                // boxes.
                LoadSettings();
                pnlSettings.Visible = true;
                if (_transfers != null)
                    _transfers.Visible = false;
            }
        }

        /// <summary>
        /// Shows the provider's settings.
        /// </summary>
        public void LoadSettings()
        {
            BusinessCore core = InstanceInfo.Infrastructure.BusinessCore;
            try
            {
                // Loads the existing provider by its code. EdbItmNotExists means the shop has none
                // yet.
                _provider = new EetProvider(core, ProviderCode);
            }
            catch (EdbItmNotExists)
            {
                // a new provider, its shop object under the code
                _provider = new EetProvider(core, ProviderCode, core.UserSession.UserNest.IDNest, false);
                // Code and Name both get ProviderCode, the code that later loads look the provider
                // up by.
                _provider.Code = ProviderCode;
                _provider.Name = ProviderCode;
            }
            // The boxes are filled from provider properties. In SaveSettings only Active and
            // ForAllCountries are written back as properties; the other six values go through
            // SetMerchantAttr under string names.
            chbActive.Checked = _provider.Active;
            chbTestMode.Checked = _provider.IsTest;
            chbIsPlayground.Checked = _provider.IsPlayground;
            chbForAllCountries.Checked = _provider.ForAllCountries;
            tbDIC.Text = _provider.DIC;
            tbPokladna.Text = _provider.Pokladna;
            tbIDProvozovna.Text = _provider.ID_Provozovna;
            tbWarningEmail.Text = _provider.WarningEmail;
        }

        /// <summary>
        /// Saves the settings shown to the provider.
        /// </summary>
        public void SaveSettings()
        {
            _provider.Active = chbActive.Checked;
            _provider.ForAllCountries = chbForAllCountries.Checked;
            _provider.SetMerchantAttr("TestMode", chbTestMode.Checked);
            _provider.SetMerchantAttr("IsPlayground", chbIsPlayground.Checked);
            _provider.SetMerchantAttr("DIC", tbDIC.Text);
            _provider.SetMerchantAttr("Pokladna", tbPokladna.Text);
            _provider.SetMerchantAttr("ID_Provozovna", tbIDProvozovna.Text);
            _provider.SetMerchantAttr("WarningEmail", tbWarningEmail.Text);
            // Only this call stores the values. Until it runs, edits and a newly created provider
            // exist only in memory.
            _provider.Save();

            // Calls DataChanged on this module's own instance, found by its unique ID. It runs
            // after Save, so the module sees settings that are already stored.
            InstanceInfo.Infrastructure.InterModuleMethodInvoker.InvokeModuleMethod(InstanceInfo.ModuleInstance.ModuleUniqueID, "DataChanged");
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            SaveSettings();
        }

        private void InitializeComponent()
        {
            this.pnlSettings = new Panel();
            this.chbActive = new CheckBox();
            this.chbTestMode = new CheckBox();
            this.chbIsPlayground = new CheckBox();
            this.chbForAllCountries = new CheckBox();
            this.lblDIC = new Label();
            this.tbDIC = new TextBox();
            this.lblPokladna = new Label();
            this.tbPokladna = new TextBox();
            this.lblIDProvozovna = new Label();
            this.tbIDProvozovna = new TextBox();
            this.lblWarningEmail = new Label();
            this.tbWarningEmail = new TextBox();
            this.btnSave = new Button();
            this.pnlSettings.SuspendLayout();
            this.SuspendLayout();
            //
            // pnlSettings
            //
            this.pnlSettings.Controls.Add(this.chbActive);
            this.pnlSettings.Controls.Add(this.chbTestMode);
            this.pnlSettings.Controls.Add(this.chbIsPlayground);
            this.pnlSettings.Controls.Add(this.chbForAllCountries);
            this.pnlSettings.Controls.Add(this.lblDIC);
            this.pnlSettings.Controls.Add(this.tbDIC);
            this.pnlSettings.Controls.Add(this.lblPokladna);
            this.pnlSettings.Controls.Add(this.tbPokladna);
            this.pnlSettings.Controls.Add(this.lblIDProvozovna);
            this.pnlSettings.Controls.Add(this.tbIDProvozovna);
            this.pnlSettings.Controls.Add(this.lblWarningEmail);
            this.pnlSettings.Controls.Add(this.tbWarningEmail);
            this.pnlSettings.Controls.Add(this.btnSave);
            this.pnlSettings.Dock = DockStyle.Fill;
            this.pnlSettings.Name = "pnlSettings";
            //
            // chbActive
            //
            this.chbActive.AutoSize = true;
            this.chbActive.Location = new System.Drawing.Point(20, 20);
            this.chbActive.Name = "chbActive";
            this.chbActive.Text = "Evidovat tržby v EET";
            //
            // chbTestMode
            //
            this.chbTestMode.AutoSize = true;
            this.chbTestMode.Location = new System.Drawing.Point(20, 45);
            this.chbTestMode.Name = "chbTestMode";
            this.chbTestMode.Text = "Testovací režim";
            //
            // chbIsPlayground
            //
            this.chbIsPlayground.AutoSize = true;
            this.chbIsPlayground.Location = new System.Drawing.Point(20, 70);
            this.chbIsPlayground.Name = "chbIsPlayground";
            this.chbIsPlayground.Text = "Ověřovací prostředí (playground)";
            //
            // chbForAllCountries
            //
            this.chbForAllCountries.AutoSize = true;
            this.chbForAllCountries.Location = new System.Drawing.Point(20, 95);
            this.chbForAllCountries.Name = "chbForAllCountries";
            this.chbForAllCountries.Text = "Pro všechny země";
            //
            // lblDIC, tbDIC
            //
            this.lblDIC.AutoSize = true;
            this.lblDIC.Location = new System.Drawing.Point(20, 133);
            this.lblDIC.Name = "lblDIC";
            this.lblDIC.Text = "DIČ";
            this.tbDIC.Location = new System.Drawing.Point(180, 130);
            this.tbDIC.Name = "tbDIC";
            this.tbDIC.Size = new System.Drawing.Size(200, 20);
            //
            // lblPokladna, tbPokladna
            //
            this.lblPokladna.AutoSize = true;
            this.lblPokladna.Location = new System.Drawing.Point(20, 163);
            this.lblPokladna.Name = "lblPokladna";
            this.lblPokladna.Text = "Označení pokladny";
            this.tbPokladna.Location = new System.Drawing.Point(180, 160);
            this.tbPokladna.Name = "tbPokladna";
            this.tbPokladna.Size = new System.Drawing.Size(200, 20);
            //
            // lblIDProvozovna, tbIDProvozovna
            //
            this.lblIDProvozovna.AutoSize = true;
            this.lblIDProvozovna.Location = new System.Drawing.Point(20, 193);
            this.lblIDProvozovna.Name = "lblIDProvozovna";
            this.lblIDProvozovna.Text = "Označení provozovny";
            this.tbIDProvozovna.Location = new System.Drawing.Point(180, 190);
            this.tbIDProvozovna.Name = "tbIDProvozovna";
            this.tbIDProvozovna.Size = new System.Drawing.Size(200, 20);
            //
            // lblWarningEmail, tbWarningEmail
            //
            this.lblWarningEmail.AutoSize = true;
            this.lblWarningEmail.Location = new System.Drawing.Point(20, 223);
            this.lblWarningEmail.Name = "lblWarningEmail";
            this.lblWarningEmail.Text = "E-mail pro varování";
            this.tbWarningEmail.Location = new System.Drawing.Point(180, 220);
            this.tbWarningEmail.Name = "tbWarningEmail";
            this.tbWarningEmail.Size = new System.Drawing.Size(200, 20);
            //
            // btnSave
            //
            this.btnSave.Location = new System.Drawing.Point(180, 260);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(100, 23);
            this.btnSave.Text = "Uložit";
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            //
            // CZEETControl
            //
            this.Controls.Add(this.pnlSettings);
            this.Name = "CZEETControl";
            this.Size = new System.Drawing.Size(700, 500);
            this.pnlSettings.ResumeLayout(false);
            this.pnlSettings.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
