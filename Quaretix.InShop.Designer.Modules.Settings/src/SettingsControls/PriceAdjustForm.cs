using System;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Modules.Settings.SettingsControls
{
    /// <summary>
    /// Edits a copy of the price adjustment of one currency (ForCurrency): whether it applies, to
    /// prices with and without VAT, and its first band: from which price, the rounding and the
    /// value subtracted from the rounded price. Setting gives the copy, with the values of the
    /// form after OK.
    /// </summary>
    public partial class PriceAdjustForm : Form
    {
        private PriceAdjustSetting _setting;
        private Currency _currency;

        public PriceAdjustForm()
        {
            InitializeComponent();
            if (InstanceInfo.Infrastructure != null)
                InstanceInfo.Infrastructure.LanguageManager.LocalizeControl(this);
        }

        public Currency ForCurrency
        {
            get { return _currency; }
            set
            {
                _currency = value;
                Text = value == null ? string.Empty : value.Code;
            }
        }

        public PriceAdjustSetting Setting
        {
            get { return _setting; }
            set
            {
                _setting = new PriceAdjustSetting(value);
                _setting.EnsureBand();
                BandPriceAdjustSetting band = _setting.Bands[0];
                chkAdjustEnabled.Checked = _setting.AdjustEnabled;
                chkWithVAT.Checked = _setting.ApplyOnPriceWithVAT;
                chkWithoutVAT.Checked = _setting.ApplyOnPriceWithoutVAT;
                nudPriceFrom.Value = toDecimal(band.PriceFrom, nudPriceFrom);
                nudRounding.Value = toDecimal(band.BaseRounding, nudRounding);
                nudSubtract.Value = toDecimal(band.SubtractValue, nudSubtract);
            }
        }

        private static decimal toDecimal(double value, NumericUpDown edit)
        {
            return Math.Max(edit.Minimum, Math.Min(edit.Maximum, (decimal)value));
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            BandPriceAdjustSetting band = _setting.Bands[0];
            _setting.AdjustEnabled = chkAdjustEnabled.Checked;
            _setting.ApplyOnPriceWithVAT = chkWithVAT.Checked;
            _setting.ApplyOnPriceWithoutVAT = chkWithoutVAT.Checked;
            band.PriceFrom = (double)nudPriceFrom.Value;
            band.BaseRounding = (double)nudRounding.Value;
            band.SubtractValue = (double)nudSubtract.Value;
            _setting.MinPrice = band.PriceFrom;
            DialogResult = DialogResult.OK;
        }
    }
}
