/*
 * Generic form editor for one business object: subclasses call AddField with property paths, and
 * each call adds a caption and an edit control chosen by the property's type. UpdateGUI reads the
 * item through reflection into the controls, with the showing flag set so those writes do not
 * count as user edits. UpdateObject checks the required fields, writes back only the values that
 * differ, saves the item and reports the outcome to the hosting IMasterEditForm. Values flow
 * through FormatValue and ReadValue, which map the business layer's MinValue "no value" markers to
 * and from empty text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.Codebooks
{
    /// <summary>
    /// The editor of one item of a list in a MasterEditForm: a caption and an edit control for each
    /// field (a property of the item, a dotted path: text, number, check box, or a list of an
    /// enum's values). It shows the item's values, and on save checks the required fields, writes
    /// the values that changed into the item and saves it. A list's editor names its fields (AddField) and
    /// makes its new item (NewItem).
    /// </summary>
    public abstract class CodebookEditControl : UserControl, IMasterEditControl
    {
        /// <summary>A field of the editor.</summary>
        protected class EditField
        {
            /// <summary>
            /// Dotted property path of the item, matched without regard to case.
            /// </summary>
            public string Property;
            /// <summary>
            /// Type the path resolves to; string when the path does not resolve.
            /// </summary>
            public Type ValueType;
            public Type EnumType;
            public bool Required;
            public Label Label;
            public Control Control;
        }

        /// <summary>
        /// Two columns: captions at a fixed 160 pixels and controls stretching to fill the rest of
        /// the width.
        /// </summary>
        private readonly TableLayoutPanel layout = new TableLayoutPanel();
        private readonly List<EditField> fields = new List<EditField>();
        private DesignerInfrastructure infrastructure;
        private BaseBusinessObject actualItem;
        private BaseBusinessObject createdItem;
        private IMasterEditForm masterEditForm;
        private EditorModes editorMode = EditorModes.Edit;
        private bool dataChanged;
        /// <summary>
        /// True while UpdateGUI is filling the controls, so their change events do not mark the
        /// data as changed.
        /// </summary>
        private bool showing;

        protected CodebookEditControl()
        {
            layout.Dock = DockStyle.Top;
            layout.AutoSize = true;
            layout.ColumnCount = 2;
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 160));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            layout.Padding = new Padding(8);
            AutoScroll = true;
            Controls.Add(layout);
            Size = new Size(480, 320);
        }

        /// <summary>The type of the items edited (its properties are the fields).</summary>
        protected abstract Type ItemType { get; }

        /// <summary>A new item of the list.</summary>
        protected abstract BaseBusinessObject NewItem();

        protected IList<EditField> Fields
        {
            get { return fields; }
        }

        /// <summary>
        /// Adds a field for the property (a dotted path of the item type); enumType: the property's
        /// number is a value of that enum, chosen from a list.
        /// </summary>
        protected EditField AddField(string property, bool required, Type enumType = null)
        {
            EditField field = new EditField();
            field.Property = property;
            field.Required = required;
            field.EnumType = enumType;
            // An unresolved path falls back to string, which gives the field a text box.
            field.ValueType = PropertyType(ItemType, property) ?? typeof(string);
            // An enum-typed property gets a drop-down list even when no enumType is passed.
            if (enumType == null && field.ValueType.IsEnum)
                field.EnumType = field.ValueType;
            // The caption starts as the raw path plus " *" for required fields, and a later
            // Infrastructure assignment replaces it with translated text. A path such as
            // "Address.City" gives control names without dots, such as "lblAddressCity".
            field.Label = new Label { Name = "lbl" + property.Replace(".", ""), Text = property + (required ? " *" : ""), AutoSize = true, Anchor = AnchorStyles.Left };
            if (field.EnumType != null)
            {
                ComboBox combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
                foreach (object value in Enum.GetValues(field.EnumType))
                    combo.Items.Add(value);
                combo.SelectedIndexChanged += Field_Changed;
                field.Control = combo;
            }
            else if (field.ValueType == typeof(bool))
            {
                CheckBox check = new CheckBox { AutoSize = true };
                check.CheckedChanged += Field_Changed;
                field.Control = check;
            }
            else
            {
                TextBox text = new TextBox();
                text.TextChanged += Field_Changed;
                field.Control = text;
            }
            field.Control.Name = "fld" + property.Replace(".", "");
            field.Control.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            // Read-only or unresolved properties get a disabled control; disabled fields are
            // skipped by the required check, by WriteValues and by FocusDefaultControl.
            field.Control.Enabled = PropertyCanWrite(ItemType, property);
            // fields.Count before the Add is the index of the new row, so the label and control go
            // into the row just added.
            layout.RowCount = fields.Count + 1;
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            layout.Controls.Add(field.Label, 0, fields.Count);
            layout.Controls.Add(field.Control, 1, fields.Count);
            fields.Add(field);
            return field;
        }

        private static PropertyInfo Property(Type type, string name)
        {
            return type == null ? null : type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
        }

        /// <summary>
        /// Walks the declared property types, so "Address.City" returns City's type as declared on
        /// Address's type; returns null at the first part that does not exist.
        /// </summary>
        private static Type PropertyType(Type type, string path)
        {
            foreach (string part in path.Split('.'))
            {
                PropertyInfo property = Property(type, part);
                if (property == null)
                    return null;
                type = property.PropertyType;
            }
            return type;
        }

        /// <summary>
        /// Earlier parts only have to exist, because they are read and not written; only the last
        /// part must have a setter.
        /// </summary>
        private static bool PropertyCanWrite(Type type, string path)
        {
            string[] parts = path.Split('.');
            for (int i = 0; i < parts.Length - 1; i++)
            {
                PropertyInfo part = Property(type, parts[i]);
                if (part == null)
                    return false;
                type = part.PropertyType;
            }
            PropertyInfo property = Property(type, parts[parts.Length - 1]);
            return property != null && property.CanWrite;
        }

        /// <summary>
        /// Uses each value's runtime type, unlike PropertyType; a null value partway along the path
        /// yields null.
        /// </summary>
        private static object GetValue(object item, string path)
        {
            foreach (string part in path.Split('.'))
            {
                if (item == null)
                    return null;
                PropertyInfo property = Property(item.GetType(), part);
                if (property == null)
                    return null;
                item = property.GetValue(item, null);
            }
            return item;
        }

        private static void SetValue(object item, string path, object value)
        {
            string[] parts = path.Split('.');
            // Walks to the object that owns the last part. A null value on the way, or a last
            // property that is missing or read-only, ends the write without doing anything.
            for (int i = 0; i < parts.Length - 1 && item != null; i++)
                item = Property(item.GetType(), parts[i]).GetValue(item, null);
            if (item == null)
                return;
            PropertyInfo property = Property(item.GetType(), parts[parts.Length - 1]);
            if (property == null || !property.CanWrite)
                return;
            try
            {
                property.SetValue(item, value, null);
            }
            catch (TargetInvocationException e)
            {
                // Passes on the setter's own exception, so UpdateObject logs it and shows its
                // message.
                throw e.InnerException;
            }
        }

        private void Field_Changed(object sender, EventArgs e)
        {
            if (!showing)
                DataChanged();
        }

        /// <summary>The field's text, for the check of a required field ("" when empty).</summary>
        protected string FieldText(EditField field)
        {
            // A check box always gives "True" or "False", so a required check box never fails the
            // empty check.
            if (field.Control is ComboBox)
                return ((ComboBox)field.Control).SelectedItem == null ? string.Empty : ((ComboBox)field.Control).SelectedItem.ToString();
            if (field.Control is CheckBox)
                return ((CheckBox)field.Control).Checked.ToString();
            return field.Control.Text.Trim();
        }

        private void ShowValue(EditField field, object value)
        {
            if (field.Control is ComboBox)
            {
                ComboBox combo = (ComboBox)field.Control;
                // Clears the selection first, so a value with no matching entry leaves the list
                // with nothing selected.
                combo.SelectedIndex = -1;
                if (value != null)
                    for (int i = 0; i < combo.Items.Count; i++)
                        if (Convert.ToInt64(combo.Items[i]) == Convert.ToInt64(value))
                            combo.SelectedIndex = i;
            }
            else if (field.Control is CheckBox)
                ((CheckBox)field.Control).Checked = value is bool && (bool)value;
            else
                field.Control.Text = FormatValue(value);
        }

        /// <summary>The business layer's "no value" (int.MinValue, DateTime.MinValue) shows empty.</summary>
        private static string FormatValue(object value)
        {
            if (value == null)
                return string.Empty;
            // long and double values are also tested against int.MinValue, the marker the business
            // layer uses for "no value" in every numeric type.
            if (value is int && (int)value == int.MinValue || value is long && (long)value == int.MinValue
                || value is double && (double)value == int.MinValue || value is DateTime && (DateTime)value == DateTime.MinValue)
                return string.Empty;
            return Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        private object ReadValue(EditField field)
        {
            if (field.Control is ComboBox)
            {
                object selected = ((ComboBox)field.Control).SelectedItem;
                if (selected == null)
                    return null;
                // For an enum property the selected enum value is returned as it is; for a
                // property of another type given an enumType, the value is converted to that type,
                // so enum value 3 becomes int 3.
                return field.ValueType.IsEnum ? selected : Convert.ChangeType(selected, field.ValueType, CultureInfo.InvariantCulture);
            }
            if (field.Control is CheckBox)
                return ((CheckBox)field.Control).Checked;
            string text = field.Control.Text.Trim();
            // Nullable properties are parsed as their underlying type.
            Type type = Nullable.GetUnderlyingType(field.ValueType) ?? field.ValueType;
            if (type == typeof(string))
                return text;
            // Empty text becomes the "no value" marker that FormatValue shows as empty:
            // DateTime.MinValue, or int.MinValue converted to the numeric type; any other type
            // gets null.
            if (text.Length == 0)
                return type == typeof(DateTime) ? (object)DateTime.MinValue
                    : type == typeof(int) || type == typeof(long) || type == typeof(short) || type == typeof(double) ? Convert.ChangeType(int.MinValue, type) : null;
            // Parsed with the current culture, the same one FormatValue uses; text that cannot be
            // parsed throws here inside WriteValues and UpdateObject reports it.
            return Convert.ChangeType(text, type, CultureInfo.CurrentCulture);
        }

        /// <summary>The text of the key "{editor type}.{key}", else the default.</summary>
        protected string getText(string key, string defValue)
        {
            if (infrastructure == null)
                return defValue;
            // Looks up "{editor type name}.{key}" in the "Normal" group, so each editor class has
            // its own keys; a null or empty translation falls back to defValue.
            string text = infrastructure.LanguageManager.GetString("Normal", GetType().Name + "." + key);
            return string.IsNullOrEmpty(text) ? defValue : text;
        }

        #region IMasterEditControl

        public DesignerInfrastructure Infrastructure
        {
            get { return infrastructure; }
            set
            {
                infrastructure = value;
                if (value == null)
                    return;
                // Only fields added before this assignment get translated captions; fields added
                // afterwards keep the raw path.
                foreach (EditField item in fields)
                    item.Label.Text = getText(item.Property, item.Property) + (item.Required ? " *" : "");
            }
        }

        public BaseBusinessObject ActualItem
        {
            get { return actualItem; }
            set
            {
                actualItem = value;
                // Refreshing the controls also clears dataChanged, so switching to another item
                // starts with no changes.
                UpdateGUI();
            }
        }

        public BaseBusinessObject CreatedItem
        {
            get { return createdItem; }
        }

        public UserControl ClientUserControl
        {
            get { return this; }
        }

        public EditorModes EditorMode
        {
            set { editorMode = value; }
        }

        public IMasterEditForm MasterEditForm
        {
            get { return masterEditForm; }
            set { masterEditForm = value; }
        }

        public bool IsDataChanged
        {
            get { return dataChanged; }
        }

        public virtual string CurrentWindowText
        {
            get
            {
                if (actualItem == null)
                    return null;
                // A new item shows the translated "NewItem" text, or else the item type's name.
                if (editorMode == EditorModes.Insert)
                    return getText("NewItem", ItemType.Name);
                ISObjectBase item = actualItem as ISObjectBase;
                return item == null ? ItemType.Name : item.TextID;
            }
        }

        public void IndexChanged()
        {
            UpdateGUI();
        }

        public void ActiveLanguageChanged()
        {
            UpdateGUI();
        }

        public void DefaultCurrencyChanged()
        {
            UpdateGUI();
        }

        /// <summary>
        /// Saves the item: false (with a message when showMessage) when a required field is empty
        /// or the save failed.
        /// </summary>
        public virtual bool UpdateObject(bool showMessage, bool checkVersion)
        {
            // With no item, returns false without showing any message.
            if (actualItem == null)
                return false;
            // Fields are checked in the order they were added; the first empty one that is enabled
            // and required gets the focus and ends the save.
            foreach (EditField field in fields)
                if (field.Required && field.Control.Enabled && FieldText(field).Length == 0)
                {
                    if (showMessage)
                        StandardHTMLDialog.Show(getText("RequiredFieldCaption", ItemType.Name),
                            string.Format(getText("RequiredField", "{0}"), field.Label.Text.TrimEnd(' ', '*')), MessageBoxButtons.OK, MessageBoxIcon.Warning,
                            infrastructure == null ? null : infrastructure.LanguageManager);
                    field.Control.Focus();
                    return false;
                }
            try
            {
                // Writing and saving share one catch, so a parse failure and a failed save are
                // logged and reported the same way, and dataChanged stays true.
                WriteValues(actualItem);
                actualItem.Save();
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, infrastructure);
                if (showMessage)
                    StandardHTMLDialog.Show(ItemType.Name, exc.Message, MessageBoxButtons.OK, MessageBoxIcon.Error,
                        infrastructure == null ? null : infrastructure.LanguageManager);
                return false;
            }
            // CreatedItem is set only by a successful save in Insert mode.
            if (editorMode == EditorModes.Insert)
                createdItem = actualItem;
            dataChanged = false;
            return true;
        }

        /// <summary>Puts the fields' values into the item (before it is saved).</summary>
        protected virtual void WriteValues(BaseBusinessObject item)
        {
            foreach (EditField field in fields)
                if (field.Control.Enabled)
                {
                    object value = ReadValue(field);
                    object current = GetValue(item, field.Property);
                    // Writes only values that differ; enum values are compared as numbers, so an
                    // int property holding 3 is not rewritten with the enum value 3.
                    if (!Equals(current, value) && !(field.EnumType != null && current != null && value != null && Convert.ToInt64(current) == Convert.ToInt64(value)))
                        SetValue(item, field.Property, value);
                }
        }

        public void DataChanged()
        {
            dataChanged = true;
            // Forwards the change to the hosting form when there is one.
            if (masterEditForm != null)
                masterEditForm.DataChanged();
        }

        public virtual void UpdateGUI()
        {
            // The try/finally resets showing even if displaying a value throws; dataChanged is
            // cleared only when every value was shown.
            showing = true;
            try
            {
                foreach (EditField field in fields)
                    ShowValue(field, actualItem == null ? null : GetValue(actualItem, field.Property));
            }
            finally
            {
                showing = false;
            }
            dataChanged = false;
        }

        public BaseBusinessObject CreateNewItem()
        {
            // Item creation is left to the subclass through NewItem.
            return NewItem();
        }

        public void FocusDefaultControl()
        {
            // Focuses the first enabled field in the order the fields were added; if none is
            // enabled, focus stays where it is.
            foreach (EditField field in fields)
                if (field.Control.Enabled)
                {
                    field.Control.Focus();
                    return;
                }
        }

        public BaseBusinessObject OnActualItemChanging(BaseBusinessObject item)
        {
            // Passes the incoming item through unchanged.
            return item;
        }

        public bool RefreshItemInCollection(int index, SortedCollection dataCollection)
        {
            // Always false: the editor never refreshes an item inside the collection itself.
            return false;
        }

        public void BeforeMasterFormClosing()
        {
        }

        public void MasterFormClosing()
        {
            // Drops only the edited item; CreatedItem still holds the last inserted item.
            actualItem = null;
        }

        #endregion
    }
}
