/*
 * Builds a settings panel for the counter part of an order number: a format combo that also
 * accepts typed text, two lists filled with every value of their enums, and day and month
 * spinners. Rows are added through AddRow, and every edit ends in OnDataChanged. The day and month
 * are enabled only while the series-reset list is enabled and set to OWNDATE. updateOwnDate keeps
 * that rule and runs on construction, when the list changes and when NumericArrayTypeEnabled is
 * set.
 */
using System;
using System.Windows.Forms;
using Quaretix.InShop.Modules;

namespace Quaretix.InShop.Designer.GUI.Dialogs.ModuleDialogs
{
    /// <summary>
    /// The editor of the order's counter in the order number: its .NET number format, how it runs
    /// (OrderNumberType) and when its series starts again (NumericArrayType; for OWNDATE the day
    /// and month of each year).
    /// </summary>
    public class OrderNumberOrderNumberSettings : OrderNumberBaseSettings
    {
        private readonly ComboBox cbFormat = new ComboBox();
        private readonly ComboBox cbOrderNumberType = new ComboBox();
        private readonly ComboBox cbNumericArrayType = new ComboBox();
        private readonly NumericUpDown nudOwnDateDay = new NumericUpDown();
        private readonly NumericUpDown nudOwnDateMonth = new NumericUpDown();

        public OrderNumberOrderNumberSettings()
        {
            cbFormat.Name = "cbFormat";
            // The combo keeps its default editable style, so Format may be any typed text, not
            // only one of these entries.
            cbFormat.Items.AddRange(new object[] { "0", "00000", "000000" });
            cbOrderNumberType.Name = "cbOrderNumberType";
            cbOrderNumberType.DropDownStyle = ComboBoxStyle.DropDownList;
            // Each enum value is added boxed as the enum, so the property getters can test and
            // cast SelectedItem back.
            foreach (OrderNumberType type in Enum.GetValues(typeof(OrderNumberType)))
                cbOrderNumberType.Items.Add(type);
            cbNumericArrayType.Name = "cbNumericArrayType";
            cbNumericArrayType.DropDownStyle = ComboBoxStyle.DropDownList;
            foreach (NumericArrayType type in Enum.GetValues(typeof(NumericArrayType)))
                cbNumericArrayType.Items.Add(type);
            nudOwnDateDay.Name = "nudOwnDateDay";
            nudOwnDateDay.Minimum = 1;
            nudOwnDateDay.Maximum = 31;
            nudOwnDateMonth.Name = "nudOwnDateMonth";
            nudOwnDateMonth.Minimum = 1;
            nudOwnDateMonth.Maximum = 12;

            AddRow("lblFormat", "Formát čísla", cbFormat);
            AddRow("lblOrderNumberType", "Číslování", cbOrderNumberType);
            AddRow("lblNumericArrayType", "Nová číselná řada", cbNumericArrayType);
            AddRow("lblOwnDateDay", "Den", nudOwnDateDay);
            AddRow("lblOwnDateMonth", "Měsíc", nudOwnDateMonth);

            cbFormat.TextChanged += OnDataChanged;
            cbOrderNumberType.SelectedIndexChanged += OnDataChanged;
            // The reset list has its own handler because the date spinners must be enabled or
            // disabled before listeners hear of the change.
            cbNumericArrayType.SelectedIndexChanged += cbNumericArrayType_SelectedIndexChanged;
            nudOwnDateDay.ValueChanged += OnDataChanged;
            nudOwnDateMonth.ValueChanged += OnDataChanged;
            // Run once here; nothing is selected yet, so the getter falls back to NONE and the
            // spinners start disabled.
            updateOwnDate();
        }

        public string Format
        {
            get { return cbFormat.Text; }
            set { cbFormat.Text = value; }
        }

        public OrderNumberType OrderNumberType
        {
            // With no selection, the getter returns Inkrem instead of failing on the cast.
            get { return cbOrderNumberType.SelectedItem is OrderNumberType ? (OrderNumberType)cbOrderNumberType.SelectedItem : OrderNumberType.Inkrem; }
            set { cbOrderNumberType.SelectedItem = value; }
        }

        public NumericArrayType NumericArrayType
        {
            get { return cbNumericArrayType.SelectedItem is NumericArrayType ? (NumericArrayType)cbNumericArrayType.SelectedItem : NumericArrayType.NONE; }
            set { cbNumericArrayType.SelectedItem = value; }
        }

        public bool NumericArrayTypeEnabled
        {
            get { return cbNumericArrayType.Enabled; }
            set
            {
                cbNumericArrayType.Enabled = value;
                updateOwnDate();
            }
        }

        public int OwnDateDay
        {
            get { return (int)nudOwnDateDay.Value; }
            // Values outside 1..31 are clamped rather than passed to NumericUpDown, which would
            // throw; for example, 40 becomes 31 and 0 becomes 1. The day is not checked against
            // the month, so day 31 with month 2 is accepted.
            set { nudOwnDateDay.Value = Math.Max(1, Math.Min(31, value)); }
        }

        public int OwnDateMonth
        {
            get { return (int)nudOwnDateMonth.Value; }
            // Clamped to 1..12 the same way; for example, 13 becomes 12.
            set { nudOwnDateMonth.Value = Math.Max(1, Math.Min(12, value)); }
        }

        private void cbNumericArrayType_SelectedIndexChanged(object sender, EventArgs e)
        {
            updateOwnDate();
            OnDataChanged(sender, e);
        }

        private void updateOwnDate()
        {
            // A disabled list also disables the date, even when it shows OWNDATE, so the spinners
            // are editable only while the reset type is.
            bool ownDate = cbNumericArrayType.Enabled && NumericArrayType == NumericArrayType.OWNDATE;
            nudOwnDateDay.Enabled = ownDate;
            nudOwnDateMonth.Enabled = ownDate;
        }
    }
}
