using System.Windows.Forms;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// One row of an AVPropertyGrid: its key, caption and the control editing its value
    /// (a TextBox, a CurrencyEdit for numbers, a CheckBox for yes or no; none for a header).
    /// </summary>
    public class AVPropertyGridItem
    {
        internal AVPropertyGridItem(string key, string caption, Control component)
        {
            Key = key;
            Caption = caption;
            Component = component;
        }

        public string Key { get; private set; }

        public string Caption { get; private set; }

        public Control Component { get; private set; }

        /// <summary>The value shown by the component: a number for a CurrencyEdit, else its text.</summary>
        public object Value
        {
            get
            {
                CurrencyEdit number = Component as CurrencyEdit;
                if (number != null)
                    return number.Value;
                if (Component is CheckBox)
                    return ((CheckBox)Component).Checked;
                return Component == null ? null : Component.Text;
            }
            set
            {
                CurrencyEdit number = Component as CurrencyEdit;
                if (number != null)
                    number.Value = value == null ? CurrencyEdit.EmptyValue : System.Convert.ToDouble(value);
                else if (Component is CheckBox)
                    ((CheckBox)Component).Checked = value != null && System.Convert.ToBoolean(value);
                else if (Component != null)
                    Component.Text = value == null ? string.Empty : value.ToString();
            }
        }
    }
}
