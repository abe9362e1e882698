/*
 * Edits a DeliveryTimeSetting object in a dialog. The caller assigns Setting after construction;
 * showValues copies it into the controls when the form is first shown, and acceptValues copies the
 * controls back and saves it when OK is clicked and the form is not read-only. The detection combo
 * is tied to NotInStoreDetectionEnum by two paired converters, and changing its selection enables
 * or disables the dependent controls and swaps the description text. Window placement is
 * registered in the constructor and saved when the form closes.
 */
using System;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.Modules
{
    public partial class DeliveryTimeSettingForm : Form
    {
        /// <summary>
        /// Backing field for ReadOnly; a new form starts editable.
        /// </summary>
        private bool _readOnly = false;
        #region Vlastnosti
        /// <summary>
        /// InitializeComponent must run first because UpdateGUI writes to the controls it creates.
        /// No values are loaded here, since Setting is still unassigned at this point.
        /// </summary>
        public DeliveryTimeSettingForm()
        {
            InitializeComponent();
            this.UpdateGUI();
            InstanceInfo.Infrastructure.FormPlacementManager.RegisterForm(this);
        }

        /// <summary>
        /// Odkaz na samotná nastavení
        /// </summary>
        public BusinessLayer.DeliveryTimeSetting Setting { get; set; }

        /// <summary>
        /// Pokud true, jsou nastavení jen pro čtení
        /// </summary>
        public bool ReadOnly { 
            get
            {
                return _readOnly;
            }
            // Only the true case changes the OK button, hiding and disabling it. Cancel stays
            // available, and btnOk_Click and acceptValues check the flag again.
            set {
                _readOnly = value;
                if (_readOnly)
                {
                    btnOk.Visible = false;
                    btnOk.Enabled = false;
                }
            }

        }
        #endregion
        #region Pomocne rutiny

        /// <summary>
        /// Looks up "DeliveryTimeSettingForm." + key in the "Normal" section. Without a language
        /// manager it returns the bare key, so a null string would show as "EmptyValue".
        /// </summary>
        private string getText(string key)
        {
            if (InstanceInfo.Infrastructure.LanguageManager != null)
            {
                return InstanceInfo.Infrastructure.LanguageManager.GetString("Normal", "DeliveryTimeSettingForm." + key);
            }
            else
                return key;
        }

        /// <summary>
        /// Aktualizace GUI
        /// </summary>
        public void UpdateGUI()
        {
            // Localization runs before the NullString overrides, so those overrides replace the
            // designer's "(nezadáno)" and "(prázdná)" texts in the seven listed number fields.
            // cePresetdelivery is not in the list and keeps its designer text. The theme is
            // applied last.
            if (InstanceInfo.Infrastructure.LanguageManager != null)
                InstanceInfo.Infrastructure.LanguageManager.LocalizeControl(this);
            this.numMinAmountInStore.NullString = this.getText("EmptyValue");
            this.numNextSupplyPlusDays.NullString = this.getText("EmptyValue");
            this.numValueForForbidden.NullString = this.getText("EmptyValue");
            this.numValueForHidden.NullString = this.getText("EmptyValue");
            this.numValueForInStore.NullString = this.getText("EmptyValue");
            this.numValueForNotInStore.NullString = this.getText("EmptyValue");
            this.numValueForSaleForbidden.NullString = this.getText("EmptyValue");
            GUI.Components.ThemeColorManager.ThemeForm(this);
        }

        /// <summary>
        /// Zobrazí hodnoty
        /// </summary>
        private void showValues()
        {
            // Pevné hodnoty
            checkUseValueForForbidden.Checked = Setting.UseValueForForbidden;
            numValueForForbidden.Value = Setting.ValueForForbidden;

            checkUseValueForHidden.Checked = Setting.UseValueForHidden; 
            numValueForHidden.Value = Setting.ValueForHidden;

            checkUseValueForSaleForbidden.Checked = Setting.UseValueForSaleForbidden; 
            numValueForSaleForbidden.Value = Setting.ValueForSaleForbidden;

            //InStore mode
            rbModeAlways.Checked = Setting.Mode == BusinessLayer.DeliveryTimeSetting.DeliveryTimeUsage.Always;
            // Only the radio whose mode equals Setting.Mode ends up checked. Each change fires
            // rbModeAlways_CheckedChanged, which re-enables the two fixed-value fields to match.
            rbModeInStore.Checked = Setting.Mode == BusinessLayer.DeliveryTimeSetting.DeliveryTimeUsage.InStoreOnly;
            rbModeNotInStore.Checked = Setting.Mode == BusinessLayer.DeliveryTimeSetting.DeliveryTimeUsage.NotInStoreOnly;
            numValueForInStore.Value = Setting.ValueForInStore;
            numValueForNotInStore.Value = Setting.ValueForNotInStore;
            // Changing SelectedIndex fires comboInStoreDetection_SelectedIndexChanged, which sets
            // the enabled state and the description for the loaded detection mode.
            comboInStoreDetection.SelectedIndex = getComboInStoreDetectionIndex(Setting.NotInStoreDetection);
            numMinAmountInStore.Value = Setting.MinAmountInStore;
            checkUseNextSupply.Checked = Setting.UseNextSupplyDate;
            numNextSupplyPlusDays.Value = Setting.NextSupplyPlusDays;
            checkAutoNotInStore.Checked = Setting.AutoSetNotInStore;
            checkAutoOutOfSale.Checked = Setting.AutoSetUnAvailableForSale;

            chkPresetDelivery.Checked = Setting.UsePresetDelivery;
            cePresetdelivery.Value = Setting.PresetDeliveryTime;

            setInStoreEnabled();

        }

        /// <summary>
        /// Uloží nastavení
        /// </summary>
        private void acceptValues()
        {
            // Pevné hodnoty
            Setting.UseValueForForbidden = checkUseValueForForbidden.Checked;
            Setting.ValueForForbidden = numValueForForbidden.Value;

            Setting.UseValueForHidden = checkUseValueForHidden.Checked;
            Setting.ValueForHidden = numValueForHidden.Value;

            Setting.UseValueForSaleForbidden = checkUseValueForSaleForbidden.Checked;
            Setting.ValueForSaleForbidden = numValueForSaleForbidden.Value;

            //InStore mode
            if (rbModeAlways.Checked) Setting.Mode = BusinessLayer.DeliveryTimeSetting.DeliveryTimeUsage.Always;
            else if (rbModeInStore.Checked) Setting.Mode = BusinessLayer.DeliveryTimeSetting.DeliveryTimeUsage.InStoreOnly;
            else Setting.Mode = BusinessLayer.DeliveryTimeSetting.DeliveryTimeUsage.NotInStoreOnly;
            // The radio chain above falls through to NotInStoreOnly whenever neither Always nor
            // InStoreOnly is checked, including when no radio is checked at all.
            Setting.ValueForInStore = numValueForInStore.Value;
            Setting.ValueForNotInStore = numValueForNotInStore.Value;
            Setting.NotInStoreDetection = getDetectionByComboIndex( comboInStoreDetection.SelectedIndex);
            Setting.MinAmountInStore = numMinAmountInStore.Value;
            Setting.UseNextSupplyDate = checkUseNextSupply.Checked;
            Setting.NextSupplyPlusDays = numNextSupplyPlusDays.Value;
            // With Flag detection the checkbox is disabled on screen, and its stored value is
            // forced to false whatever its check state is.
            if (Setting.NotInStoreDetection == BusinessLayer.DeliveryTimeSetting.NotInStoreDetectionEnum.Flag)
                Setting.AutoSetNotInStore = false;
            else
                Setting.AutoSetNotInStore = checkAutoNotInStore.Checked;
            Setting.AutoSetUnAvailableForSale = checkAutoOutOfSale.Checked;

            Setting.UsePresetDelivery = chkPresetDelivery.Checked;
            Setting.PresetDeliveryTime = cePresetdelivery.Value;

            // The values are copied onto Setting in every case; ReadOnly only blocks the
            // persisting call.
            if (!this.ReadOnly)
                Setting.SaveSetting(InstanceInfo.Infrastructure.BusinessCore);

        }        

        /// <summary>
        /// Convertor z enumu na index v comboBox
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private int getComboInStoreDetectionIndex(BusinessLayer.DeliveryTimeSetting.NotInStoreDetectionEnum value)
        {
            // The indexes must follow the order of the combo's Items: DetectionByFlag,
            // DetectionByAmountInStore, DetectionCombine. Any other enum value selects index 0.
            switch (value)
            {
                case BusinessLayer.DeliveryTimeSetting.NotInStoreDetectionEnum.Flag: return 0;
                case BusinessLayer.DeliveryTimeSetting.NotInStoreDetectionEnum.Amount: return 1;
                case BusinessLayer.DeliveryTimeSetting.NotInStoreDetectionEnum.Combine: return 2;
                default: return 0;
            }
        }

        /// <summary>
        /// Convertor z indexu comboBox na enum
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private BusinessLayer.DeliveryTimeSetting.NotInStoreDetectionEnum getDetectionByComboIndex(int index)
        {
            // This is the inverse of getComboInStoreDetectionIndex. An index of -1 (no selection)
            // or any other out-of-range index yields Flag, so the three valid values round-trip
            // unchanged.
            switch (index)
            {
                case 0: return BusinessLayer.DeliveryTimeSetting.NotInStoreDetectionEnum.Flag;
                case 1: return BusinessLayer.DeliveryTimeSetting.NotInStoreDetectionEnum.Amount;
                case 2: return BusinessLayer.DeliveryTimeSetting.NotInStoreDetectionEnum.Combine;
                default: return BusinessLayer.DeliveryTimeSetting.NotInStoreDetectionEnum.Flag;

            }
        }
        #endregion

        #region GUI
        private void DeliveryTimeSettingForm_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Loading happens on Shown rather than in the constructor or the empty Load handler, so
        /// Setting must be non-null by the time the form is displayed.
        /// </summary>
        private void DeliveryTimeSettingForm_Shown(object sender, EventArgs e)
        {
            showValues();
        }
        /// <summary>
        /// btnOk has DialogResult.OK, so the dialog closes after this handler has copied and saved
        /// the values.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {

            if (!this.ReadOnly)
                acceptValues();
        }
        
        /// <summary>
        /// All three radio buttons share this handler. Each fixed-value field is enabled only while
        /// its own mode is checked, so Always disables both fields.
        /// </summary>
        private void rbModeAlways_CheckedChanged(object sender, EventArgs e)
        {
            numValueForInStore.Enabled = rbModeInStore.Checked;
            numValueForNotInStore.Enabled = rbModeNotInStore.Checked;
        }

        private void setInStoreEnabled()
        {
        }

        /// <summary>
        /// Flag disables the minimum-amount label and field and the auto "not in store" checkbox;
        /// Amount and Combine leave them enabled. For example, Amount builds the key
        /// "InStoreDetection.Description.DetectionByAmountInStore", and getText then prefixes it
        /// with "DeliveryTimeSettingForm.".
        /// </summary>
        private void comboInStoreDetection_SelectedIndexChanged(object sender, EventArgs e)
        {
            BusinessLayer.DeliveryTimeSetting.NotInStoreDetectionEnum detection = getDetectionByComboIndex(comboInStoreDetection.SelectedIndex);
            bool minAmountActive = true;
            System.String descKey = String.Empty;
            switch (detection)
            {
                case BusinessLayer.DeliveryTimeSetting.NotInStoreDetectionEnum.Flag:
                    descKey = "ByFlag";
                    minAmountActive = false;
                    break;
                case BusinessLayer.DeliveryTimeSetting.NotInStoreDetectionEnum.Amount:
                    descKey = "ByAmountInStore";
                    break;
                case BusinessLayer.DeliveryTimeSetting.NotInStoreDetectionEnum.Combine:
                    descKey = "Combine";
                    break;
            }

            //Minimalni hodnota
            this.lblMinAmountInStore.Enabled = minAmountActive;
            this.numMinAmountInStore.Enabled = minAmountActive;

            //Auto Set
            this.checkAutoNotInStore.Enabled = minAmountActive;
            this.lblInStoreDetectionDescription.Text = this.getText("InStoreDetection.Description.Detection" + descKey);
        }

        #endregion

        /// <summary>
        /// Pairs with the RegisterForm call in the constructor.
        /// </summary>
        private void DeliveryTimeSettingForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            InstanceInfo.Infrastructure.FormPlacementManager.SaveProperties(this);
        }

        /// <summary>
        /// ResetToDefault acts on Setting rather than on the controls, so showValues must follow
        /// for the defaults to appear on screen.
        /// </summary>
        private void btnReset_Click(object sender, EventArgs e)
        {
            Setting.ResetToDefault();
            showValues();
        }
    }
}
