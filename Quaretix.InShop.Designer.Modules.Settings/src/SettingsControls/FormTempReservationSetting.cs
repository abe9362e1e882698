using System;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.TempProductReservations;

namespace Quaretix.InShop.Designer.Modules.Settings.SettingsControls
{
    /// <summary>
    /// Edits a copy of one temporary reservations setting: whether it applies, for which type of
    /// customers (all when none is chosen), how long a reservation lasts (a count of minutes,
    /// hours or days) and whether an expired product leaves the cart. Setting gives the copy, with
    /// the values of the form after OK.
    /// </summary>
    public partial class FormTempReservationSetting : Form
    {
        private TempProductReservationsSetting _setting;

        public FormTempReservationSetting()
        {
            InitializeComponent();
            cbCustomerType.Items.Add(string.Empty);
            foreach (EnumAccountType type in Enum.GetValues(typeof(EnumAccountType)))
                cbCustomerType.Items.Add(type);
            foreach (EnumTimeInterval interval in Enum.GetValues(typeof(EnumTimeInterval)))
                cbIntervalType.Items.Add(interval);
            if (InstanceInfo.Infrastructure != null)
                InstanceInfo.Infrastructure.LanguageManager.LocalizeControl(this);
        }

        public TempProductReservationsSetting Setting
        {
            get { return _setting; }
            set
            {
                _setting = value.Clone();
                chkEnabled.Checked = _setting.Enabled;
                if (_setting.ForCustomersOnly.HasValue) cbCustomerType.SelectedItem = _setting.ForCustomersOnly.Value;
                else cbCustomerType.SelectedIndex = 0;
                nudIntervalsCount.Value = Math.Max(nudIntervalsCount.Minimum, Math.Min(nudIntervalsCount.Maximum, _setting.IntervalsCount));
                cbIntervalType.SelectedItem = _setting.IntervalType;
                chkRemoveFromCart.Checked = _setting.RemoveFromCartOnExpire;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            _setting.Enabled = chkEnabled.Checked;
            if (cbCustomerType.SelectedItem is EnumAccountType) _setting.ForCustomersOnly = (EnumAccountType)cbCustomerType.SelectedItem;
            else _setting.ForCustomersOnly = null;
            _setting.IntervalsCount = (int)nudIntervalsCount.Value;
            _setting.IntervalType = (EnumTimeInterval)cbIntervalType.SelectedItem;
            _setting.RemoveFromCartOnExpire = chkRemoveFromCart.Checked;
            DialogResult = DialogResult.OK;
        }
    }
}
