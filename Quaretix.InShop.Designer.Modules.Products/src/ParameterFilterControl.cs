/*
 * Builds a product filter from a property drop-down and a value box, and raises FilterChanged
 * whenever either one changes. Setting Infrastructure fills the drop-down with an empty first
 * entry followed by the properties. Index 0 therefore means no property, and ConstraintName and
 * FilterValue subtract one from the index to reach the property. ToolTipControl attaches its text
 * only if Infrastructure was set first.
 */
using System;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.GUI.Components.FilteringControls;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// Filter of the products by a parameter: the property chosen (its name is the constraint)
    /// and the value typed; without a property or a value it does not filter.
    /// </summary>
    public class ParameterFilterControl : UserControl, IAddFilterControl
    {
        public event EventHandler FilterChanged;

        private readonly ComboBox cbProperty = new ComboBox();
        private readonly TextBox tbValue = new TextBox();
        private DesignerInfrastructure infrastructure;
        private PropertyCollection properties;
        private ToolTip toolTipControl;

        public ParameterFilterControl()
        {
            // DropDownList allows only listed entries, so every index maps to a property or to the
            // empty entry.
            cbProperty.DropDownStyle = ComboBoxStyle.DropDownList;
            cbProperty.Dock = DockStyle.Left;
            cbProperty.Width = 120;
            tbValue.Dock = DockStyle.Fill;
            cbProperty.SelectedIndexChanged += delegate { Changed(); };
            tbValue.TextChanged += delegate { Changed(); };
            // The control added last is docked first, so cbProperty takes the left edge and
            // tbValue fills the rest.
            Controls.Add(tbValue);
            Controls.Add(cbProperty);
            Height = cbProperty.Height;
            Width = 220;
        }

        public DesignerInfrastructure Infrastructure
        {
            get { return infrastructure; }
            set
            {
                infrastructure = value;
                properties = value.BusinessCore.GetProperties(true);
                cbProperty.Items.Clear();
                cbProperty.Items.Add(string.Empty);
                // A property without a name is listed by its object's TextID. For example, with
                // two properties the items are [empty, p0, p1], and item 2 is properties[1].
                for (int i = 0; i < properties.Count; i++)
                    cbProperty.Items.Add(string.IsNullOrEmpty(properties[i].Name) ? properties[i].ISObject.TextID : properties[i].Name);
                // After Clear the index is -1, so selecting 0 also raises FilterChanged.
                cbProperty.SelectedIndex = 0;
            }
        }

        public ToolTip ToolTipControl
        {
            get { return toolTipControl; }
            set
            {
                toolTipControl = value;
                if (value != null && infrastructure != null)
                    value.SetToolTip(cbProperty, infrastructure.LanguageManager.GetString("ParameterFilterControl.ToolTip"));
            }
        }

        public string ConstraintName
        {
            get { return cbProperty.SelectedIndex > 0 ? properties[cbProperty.SelectedIndex - 1].ISObject.TextID : string.Empty; }
        }

        public object FilterValue
        {
            // The value is trimmed. Whitespace alone, or no chosen property, gives null.
            get { return cbProperty.SelectedIndex > 0 && tbValue.Text.Trim().Length > 0 ? tbValue.Text.Trim() : null; }
        }

        private void Changed()
        {
            if (FilterChanged != null)
                FilterChanged(this, EventArgs.Empty);
        }
    }
}
