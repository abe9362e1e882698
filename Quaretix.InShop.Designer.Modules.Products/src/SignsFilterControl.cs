/*
 * Offers a drop-down of product flags as a filter. The chosen flag name is the constraint and true
 * is its required value, while the empty first entry means no filter. Every change of choice
 * raises FilterChanged, so the host can rebuild its filter from ConstraintName and FilterValue.
 */
using System;
using System.Windows.Forms;
using Quaretix.InShop.Designer.GUI.Components.FilteringControls;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// Filter of the products by a flag (sign): the flag chosen is the constraint and the
    /// products that have it pass; the first, empty entry does not filter.
    /// </summary>
    public class SignsFilterControl : UserControl, IAddFilterControl
    {
        public event EventHandler FilterChanged;

        private readonly ComboBox combo = new ComboBox();

        public SignsFilterControl()
        {
            combo.DropDownStyle = ComboBoxStyle.DropDownList;
            combo.Dock = DockStyle.Fill;
            // Index 0 is the empty entry; ConstraintName and FilterValue test SelectedIndex > 0,
            // so choosing it gives an empty name and a null value.
            combo.Items.Add(string.Empty);
            foreach (string flag in new[] { "Action", "Hidden", "New", "NotInStore", "Preparing", "PriceHidden", "Sale", "SaleForbidden",
                "Sign1", "Sign2", "Sign3", "Sign4", "Sign5", "Sign6", "Sign7", "Sign8", "Sign9", "Sign10", "Tip", "FreeShipping", "FreeShippingForOrder", "Forbidden" })
                combo.Items.Add(flag);
            // Set before the handler is attached, so building the control raises no FilterChanged.
            combo.SelectedIndex = 0;
            combo.SelectedIndexChanged += delegate
            {
                if (FilterChanged != null)
                    FilterChanged(this, EventArgs.Empty);
            };
            Controls.Add(combo);
            Height = combo.Height;
            Width = 150;
        }

        public DesignerInfrastructure Infrastructure { get; set; }

        public string ConstraintName
        {
            get { return combo.SelectedIndex > 0 ? (string)combo.SelectedItem : string.Empty; }
        }

        public object FilterValue
        {
            get { return combo.SelectedIndex > 0 ? (object)true : null; }
        }
    }
}
