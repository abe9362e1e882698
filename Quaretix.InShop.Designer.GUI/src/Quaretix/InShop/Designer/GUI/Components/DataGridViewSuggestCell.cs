/*
 * Adds object suggestions to a text cell of a DataGridViewSuggestColumn. While the cell is being
 * edited, it hooks the TextChanged event of the grid's editing text box. It passes each change to
 * its SuggestSource together with the column's ObjectListNeededHandler. DetachEditingControl
 * unhooks the event and turns off auto-completion. Formatting uses the same SuggestSource to turn
 * a non-string value into text.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Text cell of a DataGridViewSuggestColumn: while it is edited, the typed text asks the column
    /// for matching objects (the cell is the sender) and their texts are offered. An object in the
    /// cell is shown by the column's ShowProperty.
    /// </summary>
    public class DataGridViewSuggestCell : DataGridViewTextBoxCell
    {
        private readonly SuggestSource source = new SuggestSource();
        private TextBox editor;

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            // Any earlier subscription is removed before subscribing again, so a repeated
            // initialization never attaches the handler twice.
            if (editor != null)
                editor.TextChanged -= Editor_TextChanged;
            editor = DataGridView.EditingControl as TextBox;
            if (editor != null)
                editor.TextChanged += Editor_TextChanged;
        }

        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            DataGridViewSuggestColumn column = OwningColumn as DataGridViewSuggestColumn;
            // Strings and nulls use the normal formatting, and any other object is shown as text
            // through the column's ShowProperty. Outside a suggest column, every value uses the
            // base formatting.
            if (column != null && value != null && !(value is string))
            {
                source.ShowProperty = column.ShowProperty;
                return source.TextOf(value);
            }
            return base.GetFormattedValue(value, rowIndex, ref cellStyle, valueTypeConverter, formattedValueTypeConverter, context);
        }

        public override void DetachEditingControl()
        {
            if (editor != null)
            {
                editor.TextChanged -= Editor_TextChanged;
                // Auto-completion is switched off on the editing box before the box is released by
                // this cell.
                editor.AutoCompleteMode = AutoCompleteMode.None;
                editor = null;
            }
            base.DetachEditingControl();
        }

        private void Editor_TextChanged(object sender, EventArgs e)
        {
            DataGridViewSuggestColumn column = OwningColumn as DataGridViewSuggestColumn;
            if (column == null || editor == null)
                return;
            // ShowProperty is copied from the column on every change, so a later change to the
            // column's ShowProperty takes effect on the next keystroke.
            source.ShowProperty = column.ShowProperty;
            source.Update(editor, this, column.ObjectListNeededHandler);
        }
    }
}
