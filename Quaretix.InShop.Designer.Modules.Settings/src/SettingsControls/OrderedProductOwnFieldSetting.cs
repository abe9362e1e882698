using System;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Modules.Settings.SettingsControls
{
    /// <summary>
    /// One own field of the ordered products (ORDERSETTINGS/GENERAL/USERFIELDn): the field's name,
    /// edited straight into its setting value, which the section's save stores. Without a setting
    /// value the field can't be edited.
    /// </summary>
    public partial class OrderedProductOwnFieldSetting : UserControl
    {
        private GlobalSettValue _value;
        private bool _updating;

        public event EventHandler OnChange;

        public OrderedProductOwnFieldSetting()
        {
            InitializeComponent();
        }

        public void UpdateGuiData(GlobalSettValue value)
        {
            _updating = true;
            try
            {
                _value = value;
                object text = value == null ? null : value.GetSettValue();
                tbName.Text = text == null ? string.Empty : text.ToString();
                tbName.Enabled = value != null;
            }
            finally
            {
                _updating = false;
            }
        }

        private void tbName_TextChanged(object sender, EventArgs e)
        {
            if (_updating || _value == null) return;
            _value.Value = _value.SetValue(tbName.Text);
            _value.ValueType = typeof(string).ToString();
            if (OnChange != null) OnChange(this, EventArgs.Empty);
        }
    }
}
