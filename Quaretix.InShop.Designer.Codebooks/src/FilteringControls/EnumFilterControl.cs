/*
 * Builds a drop-down filter over the members of the enum a subclass names through EnumType, and
 * reports every change of selection through FilterChanged. The list is built once in the
 * constructor, when no infrastructure is set and captions are the member names. It is built again
 * when Infrastructure is assigned, now with captions from the language manager. The current choice
 * survives a rebuild because its number is read before the list is cleared. FilterValue turns the
 * selected item back into that number, or null for the empty entry.
 */
using System;
using System.Windows.Forms;
using Quaretix.InShop.Designer.GUI.Components.FilteringControls;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.Codebooks.FilteringControls
{
    /// <summary>
    /// Filter control choosing one value of an enum from a drop-down list (the first entry, empty,
    /// means no filter; negative values, "unknown", are not offered). FilterValue is the value's
    /// number; the captions are the texts "{TextPrefix}{enum}.{value}", else the value's name.
    /// </summary>
    public abstract class EnumFilterControl : UserControl, IAddFilterControl
    {
        public event EventHandler FilterChanged;

        private readonly ComboBox combo = new ComboBox();
        private DesignerInfrastructure infrastructure;

        protected EnumFilterControl()
        {
            // DropDownList allows no free text, so SelectedItem is always one of the loaded items:
            // the empty string or an EnumItem.
            combo.DropDownStyle = ComboBoxStyle.DropDownList;
            combo.Dock = DockStyle.Fill;
            combo.SelectedIndexChanged += delegate
            {
                if (FilterChanged != null)
                    FilterChanged(this, EventArgs.Empty);
            };
            Controls.Add(combo);
            Height = combo.Height;
            Width = 120;
            // This calls the abstract EnumType before any derived constructor body has run, so an
            // override must not rely on state the subclass constructor sets.
            LoadItems();
        }

        protected abstract Type EnumType { get; }

        /// <summary>The prefix of the captions' text keys.</summary>
        protected virtual string TextPrefix
        {
            get { return "PackingBoxesCodebook."; }
        }

        public DesignerInfrastructure Infrastructure
        {
            get { return infrastructure; }
            set
            {
                // Assigning reloads the items so captions come from the new infrastructure's
                // language manager; assigning null falls back to the member names.
                infrastructure = value;
                LoadItems();
            }
        }

        public abstract string ConstraintName { get; }

        public object FilterValue
        {
            get
            {
                EnumItem item = combo.SelectedItem as EnumItem;
                // The first entry is a plain string, so the as-cast gives null and there is no
                // filter. Convert.ToInt32 unboxes the enum to its number, e.g. a member with value
                // 3 gives 3.
                return item == null ? null : (object)Convert.ToInt32(item.Value);
            }
        }

        private void LoadItems()
        {
            // Read before Clear drops the selection, then matched below by number, so the same
            // member is selected again after a reload.
            object selected = FilterValue;
            combo.Items.Clear();
            combo.Items.Add(string.Empty);
            foreach (object value in Enum.GetValues(EnumType))
                if (Convert.ToInt32(value) >= 0)
                {
                    string caption = null;
                    if (infrastructure != null)
                        caption = infrastructure.LanguageManager.GetString("Normal", TextPrefix + EnumType.Name + "." + value);
                    combo.Items.Add(new EnumItem(value, string.IsNullOrEmpty(caption) ? value.ToString() : caption));
                    if (selected != null && Convert.ToInt32(value) == (int)selected)
                        combo.SelectedIndex = combo.Items.Count - 1;
                }
            // When nothing matched (first load, the empty entry chosen before, or the value no
            // longer listed), the empty entry is selected, which means no filter.
            if (combo.SelectedIndex < 0)
                combo.SelectedIndex = 0;
        }

        private class EnumItem
        {
            public EnumItem(object value, string caption)
            {
                Value = value;
                Caption = caption;
            }

            public object Value { get; private set; }

            public string Caption { get; private set; }

            /// <summary>
            /// The combo shows each item by its ToString, so this caption is what the user sees.
            /// </summary>
            public override string ToString()
            {
                return Caption;
            }
        }
    }
}
