/*
 * Holds a Windows Forms settings page that edits the GDPR basic settings and the new-account
 * options. LoadSettings fills the controls from a fresh GDPRBasicSetting and from the new-account
 * options read out of a freshly loaded reason kind collection. While it does so, _loading keeps
 * control events from marking the page as changed. valueChanged keeps the enabled states in step,
 * sets the dirty flag and raises DataChangedEvent. SaveSettings always writes the basic settings,
 * but writes the reason kinds only when the options on screen differ from the last loaded or saved
 * ones. LoadSettings must run before SaveSettings or the reset button, because both use the fields
 * it sets.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.GDPR;

namespace Quaretix.InShop.Designer.Modules.Settings.SettingsControls
{
    /// <summary>
    /// The GDPR settings: the basic settings of the GDPR module (section GDPR, GDPRBasicSetting)
    /// and the options for new, imported and existing accounts (GDPRNewAccountSetting, kept in
    /// the processing reason kinds), which "default" puts back to the kinds' defaults.
    /// </summary>
    public partial class GDPRSettingsControl
    {
        private GDPRBasicSetting _basicSetting;
        /// <summary>
        /// The collection loaded in LoadSettings. The new-account options read from it and write
        /// into it, and saveReasonKinds writes out every item it holds.
        /// </summary>
        private ProcessingReasonKindCollection _reasonKinds;
        /// <summary>
        /// The options as last loaded, saved or reset. SaveSettings compares the form against this
        /// to decide whether the kinds need writing.
        /// </summary>
        private GDPRNewAccountSetting _newAccountSetting;
        private bool _dataChanged;
        private bool _readOnly;
        /// <summary>
        /// True while code fills the controls, so the change events they raise are not taken as
        /// user edits.
        /// </summary>
        private bool _loading;

        public event DataChangedEventHandler DataChangedEvent;

        public GDPRSettingsControl()
        {
            InitializeComponent();
            // Only these four units are offered in both unit combos.
            foreach (EnumExpirationUnit unit in new[] { EnumExpirationUnit.HOUR, EnumExpirationUnit.DAY, EnumExpirationUnit.MONTH, EnumExpirationUnit.YEAR })
            {
                cbDefaultExpirationUnit.Items.Add(unit);
                cbTempManualExpirationUnit.Items.Add(unit);
            }
            // Every enum value is added, so a MISMATCH from loading can be shown, and it can also
            // be picked.
            foreach (EnumImportedAccountMode mode in Enum.GetValues(typeof(EnumImportedAccountMode)))
                cbImportedAccountMode.Items.Add(mode);
            foreach (EnumLegacyConsentAccountsMode mode in Enum.GetValues(typeof(EnumLegacyConsentAccountsMode)))
            {
                cbForSendNewsMode.Items.Add(mode);
                cbForPublicMode.Items.Add(mode);
            }
            // Each enum item is shown as localized text where a text exists.
            cbImportedAccountMode.Format += enumFormat;
            cbForSendNewsMode.Format += enumFormat;
            cbForPublicMode.Format += enumFormat;
            cbDefaultExpirationUnit.Format += enumFormat;
            cbTempManualExpirationUnit.Format += enumFormat;
            InstanceInfo.Infrastructure.LanguageManager.LocalizeControl(this);
        }

        private void enumFormat(object sender, ListControlConvertEventArgs e)
        {
            // The key is the value's type name, a dot, then the value. For example, MANUAL gives
            // "EnumImportedAccountMode.MANUAL", which getText then prefixes with the control's
            // Name. A null or empty text leaves the plain enum name displayed.
            string text = getText(e.Value.GetType().Name + "." + e.Value);
            if (!string.IsNullOrEmpty(text)) e.Value = text;
        }

        private string getText(string key)
        {
            // All texts of the page are keyed under the control's Name, followed by a dot.
            return InstanceInfo.Infrastructure.LanguageManager.GetString(Name + "." + key);
        }

        private BusinessCore core
        {
            get { return InstanceInfo.Infrastructure.BusinessCore; }
        }

        #region ISettingsInterface

        public bool DataChanged
        {
            get { return _dataChanged; }
        }

        public string Description
        {
            get { return getText("Description"); }
        }

        public Image Image
        {
            get { return global::Quaretix.InShop.Designer.Modules.Settings.Properties.Resources.kostka; }
        }

        public string SyncType
        {
            get { return "SETTINGS"; }
        }

        public bool ReadOnly
        {
            get { return _readOnly; }
            set
            {
                _readOnly = value;
                // Disabling the main panel disables every input on it; SaveSettings also refuses
                // to save while ReadOnly is set.
                pnlMain.Enabled = !value;
            }
        }

        /// <summary>
        /// Always returns true. An exception while loading propagates, and finally still clears
        /// _loading.
        /// </summary>
        public bool LoadSettings()
        {
            _loading = true;
            try
            {
                _basicSetting = new GDPRBasicSetting();
                _basicSetting.Load(core);
                chkModuleEnabled.Checked = _basicSetting.ModuleEnabled;
                chkRemovingEnabled.Checked = _basicSetting.RemovingEnabled;
                chkRequestSendingEnabled.Checked = _basicSetting.RequestSendingEnabled;
                // The stored value is clamped to 0..Maximum before it is assigned. For example, a
                // stored 500 with a Maximum of 365 shows 365, and that is what is saved back.
                nudConfirmationWaitingDays.Value = Math.Max(0, Math.Min(nudConfirmationWaitingDays.Maximum, _basicSetting.ConfirmationWaitingDays));
                chkRepeatConfirmationEnabled.Checked = _basicSetting.RepeatConfirmationEnabled;
                nudRepeatConfirmationAfterDays.Value = Math.Max(0, Math.Min(nudRepeatConfirmationAfterDays.Maximum, _basicSetting.RepeatConfirmationAfterDays));

                // A new collection on every load, so kind changes not yet saved from an earlier
                // load are dropped.
                _reasonKinds = new ProcessingReasonKindCollection(core, "AllProcessingReasonKinds");
                _newAccountSetting = new GDPRNewAccountSetting();
                _newAccountSetting.Load(_reasonKinds);
                showNewAccountSetting(_newAccountSetting);
                _dataChanged = false;
            }
            finally
            {
                _loading = false;
            }
            return true;
        }

        public bool SaveSettings()
        {
            // Returns false and writes nothing while read-only. Otherwise the basic settings are
            // saved even when unchanged.
            if (ReadOnly) return false;
            _basicSetting.ModuleEnabled = chkModuleEnabled.Checked;
            _basicSetting.RemovingEnabled = chkRemovingEnabled.Checked;
            _basicSetting.RequestSendingEnabled = chkRequestSendingEnabled.Checked;
            _basicSetting.ConfirmationWaitingDays = (int)nudConfirmationWaitingDays.Value;
            _basicSetting.RepeatConfirmationEnabled = chkRepeatConfirmationEnabled.Checked;
            _basicSetting.RepeatConfirmationAfterDays = (int)nudRepeatConfirmationAfterDays.Value;
            _basicSetting.Save(core);
            // Called after Save so it runs on the values just written.
            core.RefreshGDPRBasicSetting();

            GDPRNewAccountSetting setting = readNewAccountSetting();
            // The reason kinds are written only when some new-account option differs from the
            // baseline; otherwise none is touched.
            if (!setting.IsEqual(_newAccountSetting))
            {
                setting.Save(core, _reasonKinds);
                // setting.Save receives the collection, and saveReasonKinds then writes every kind
                // in it.
                saveReasonKinds();
                // The saved options become the baseline for the next comparison.
                _newAccountSetting = setting;
            }
            _dataChanged = false;
            return true;
        }

        public void StartGetIsHistory(Control historyButton)
        {
            startGetIsHistory(historyButton);
        }

        /// <summary>
        /// async void: the caller does not wait. When called from the UI thread, the await resumes
        /// there before Visible is set. A null log, when there is no GDPR section, hides the button
        /// just as an empty one does.
        /// </summary>
        private async void startGetIsHistory(Control historyButton)
        {
            List<IChangeLogItem> log = await GetChangesLogAsync();
            historyButton.Visible = log != null && log.Count > 0;
        }

        public async Task<List<IChangeLogItem>> GetChangesLogAsync()
        {
            GlobalSettSection section = core.GetGlobalSettSection("GDPR");
            // Returns null instead of a log when the section does not exist.
            if (section == null) return null;
            return await section.ReadChangesLogAsync();
        }

        #endregion

        private void showNewAccountSetting(GDPRNewAccountSetting setting)
        {
            chkConsentIsExplicit.Checked = setting.ConsentIsExplicit;
            chkEmailVerificationRequired.Checked = setting.EmailVerificationRequired;
            chkSetDefaultExpiration.Checked = setting.SetDefaultExpiration;
            // Clamped to 0..Maximum for the same reason as the basic day counts.
            nudDefaultExpiration.Value = Math.Max(0, Math.Min(nudDefaultExpiration.Maximum, setting.DefaultExpiration.Value));
            cbDefaultExpirationUnit.SelectedItem = setting.DefaultExpiration.Unit;
            chkAssignHistoryReason.Checked = setting.AssignHistoryReason;
            chkHistoryReasonExplicitConsent.Checked = setting.HistoryReasonExplicitConsent;
            chkContractForDealers.Checked = setting.ContractForDealers;
            chkFirmIsConsentImplicit.Checked = setting.FirmIsConsentImplicit;
            cbImportedAccountMode.SelectedItem = setting.ImportedAccountMode;
            nudTempManualExpiration.Value = Math.Max(0, Math.Min(nudTempManualExpiration.Maximum, setting.TempManualExpiration.Value));
            cbTempManualExpirationUnit.SelectedItem = setting.TempManualExpiration.Unit;
            cbForSendNewsMode.SelectedItem = setting.ForSendNewsMode;
            cbForPublicMode.SelectedItem = setting.ForPublicMode;
            // Called explicitly because, if no value changes, no control event fires to run
            // updateEnabled.
            updateEnabled();
        }

        /// <summary>
        /// Builds new options from the controls. Each combo must have a selected item, since it is
        /// cast straight to its enum.
        /// </summary>
        private GDPRNewAccountSetting readNewAccountSetting()
        {
            GDPRNewAccountSetting setting = new GDPRNewAccountSetting();
            setting.ConsentIsExplicit = chkConsentIsExplicit.Checked;
            setting.EmailVerificationRequired = chkEmailVerificationRequired.Checked;
            setting.SetDefaultExpiration = chkSetDefaultExpiration.Checked;
            setting.DefaultExpiration.Value = (int)nudDefaultExpiration.Value;
            setting.DefaultExpiration.Unit = (EnumExpirationUnit)cbDefaultExpirationUnit.SelectedItem;
            setting.AssignHistoryReason = chkAssignHistoryReason.Checked;
            setting.HistoryReasonExplicitConsent = chkHistoryReasonExplicitConsent.Checked;
            setting.ContractForDealers = chkContractForDealers.Checked;
            setting.FirmIsConsentImplicit = chkFirmIsConsentImplicit.Checked;
            setting.ImportedAccountMode = (EnumImportedAccountMode)cbImportedAccountMode.SelectedItem;
            setting.TempManualExpiration.Value = (int)nudTempManualExpiration.Value;
            setting.TempManualExpiration.Unit = (EnumExpirationUnit)cbTempManualExpirationUnit.SelectedItem;
            setting.ForSendNewsMode = (EnumLegacyConsentAccountsMode)cbForSendNewsMode.SelectedItem;
            setting.ForPublicMode = (EnumLegacyConsentAccountsMode)cbForPublicMode.SelectedItem;
            return setting;
        }

        private void saveReasonKinds()
        {
            // Every kind is prepared and saved in collection order, including those the options do
            // not use.
            for (int i = 0; i < _reasonKinds.Count; i++)
            {
                ProcessingReasonKind reasonKind = (ProcessingReasonKind)_reasonKinds[i];
                reasonKind.PrepareForUpdate();
                reasonKind.Save();
            }
        }

        private void updateEnabled()
        {
            nudRepeatConfirmationAfterDays.Enabled = chkRepeatConfirmationEnabled.Checked;
            nudDefaultExpiration.Enabled = chkSetDefaultExpiration.Checked;
            cbDefaultExpirationUnit.Enabled = chkSetDefaultExpiration.Checked;
            chkHistoryReasonExplicitConsent.Enabled = chkAssignHistoryReason.Checked;
            // The is-check makes an empty selection count as not MANUAL. The temp expiration
            // inputs are enabled only for MANUAL.
            bool temp = cbImportedAccountMode.SelectedItem is EnumImportedAccountMode && (EnumImportedAccountMode)cbImportedAccountMode.SelectedItem == EnumImportedAccountMode.MANUAL;
            nudTempManualExpiration.Enabled = temp;
            cbTempManualExpirationUnit.Enabled = temp;
        }

        private void valueChanged(object sender, EventArgs e)
        {
            // Runs before the _loading check, so enabled states also follow values set by code.
            updateEnabled();
            // Values set by code neither mark the page as dirty nor raise the event.
            if (_loading) return;
            _dataChanged = true;
            if (DataChangedEvent != null) DataChangedEvent(sender);
        }

        /// <summary>
        /// Puts the kinds of the new accounts' options back to their defaults (after the user
        /// agreed) and shows them.
        /// </summary>
        private void btnReset_Click(object sender, EventArgs e)
        {
            // Any answer other than Yes leaves everything as it is.
            if (Quaretix.InShop.Designer.GUI.Dialogs.StandardHTMLDialog.Show(getText("ResetQuery.Caption"), getText("ResetQuery.Text"),
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            // Defaults are written into the kinds and saved at once. The options are then reloaded
            // from the kinds, so the form shows what is stored. Unsaved edits to new-account
            // controls are replaced. _dataChanged is left as it was, and no DataChangedEvent is
            // raised.
            _newAccountSetting.Reset(core, _reasonKinds);
            saveReasonKinds();
            _loading = true;
            try
            {
                _newAccountSetting = new GDPRNewAccountSetting();
                _newAccountSetting.Load(_reasonKinds);
                showNewAccountSetting(_newAccountSetting);
            }
            finally
            {
                _loading = false;
            }
        }
    }
}
