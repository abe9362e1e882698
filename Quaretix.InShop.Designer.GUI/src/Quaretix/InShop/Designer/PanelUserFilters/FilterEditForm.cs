/*
 * Edits a user filter in a modal dialog. The constructor copies the filter's name and every
 * condition into a grid of two combo columns and a text column, and ApplyTo later writes the grid
 * back into a filter, replacing its levels. The constraint column shows each Constraint's ToString
 * and the operator column the EnumSearchOperator member names. ApplyTo turns them back into
 * objects by position and by name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.UserFilters;

namespace Quaretix.InShop.Designer.PanelUserFilters
{
    /// <summary>
    /// The dialog of a user filter: its name and its conditions (constraint, comparison, value),
    /// all of which must hold; for a new filter whether it is a fast filter and whether to turn it
    /// on at once.
    /// </summary>
    public class FilterEditForm : Form
    {
        /// <summary>
        /// Kept in the same order as colConstraint's items, so an item's index there is an index
        /// into this list; two constraints with the same text resolve to the first.
        /// </summary>
        private readonly List<Constraint> constraints;
        private readonly TextBox tbName = new TextBox();
        private readonly CheckBox cbFast = new CheckBox();
        private readonly CheckBox cbEnable = new CheckBox();
        private readonly DataGridView dgConditions = new DataGridView();
        private readonly DataGridViewComboBoxColumn colConstraint = new DataGridViewComboBoxColumn();
        private readonly DataGridViewComboBoxColumn colOperator = new DataGridViewComboBoxColumn();
        private readonly DataGridViewTextBoxColumn colValue = new DataGridViewTextBoxColumn();

        public FilterEditForm(DesignerInfrastructure infrastructure, List<Constraint> constraints, Filter filter, bool isNew)
        {
            this.constraints = constraints;
            Name = "FilterEditForm";
            Text = filter.Name;
            Size = new Size(560, 360);
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.SizableToolWindow;

            Label lblName = new Label { Name = "lblName", Text = "Název:", Location = new Point(8, 11), AutoSize = true };
            tbName.Name = "tbName";
            tbName.Text = filter.Name;
            tbName.SetBounds(80, 8, 300, 21);
            tbName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cbFast.Name = "cbFast";
            cbFast.Text = "Rychlý filtr";
            cbFast.Checked = filter.IsFast;
            cbFast.Visible = isNew;
            cbFast.SetBounds(390, 8, 150, 21);
            cbFast.Anchor = AnchorStyles.Top | AnchorStyles.Right;

            colConstraint.Name = "colConstraint";
            colConstraint.HeaderText = "Podmínka";
            colConstraint.Width = 180;
            foreach (Constraint constraint in constraints)
                colConstraint.Items.Add(constraint.ToString());
            colOperator.Name = "colOperator";
            colOperator.HeaderText = "Porovnání";
            colOperator.Width = 120;
            // Enum names fill this list and ApplyTo parses the chosen name back with Enum.Parse,
            // so the cell text must equal a member name.
            foreach (string name in Enum.GetNames(typeof(EnumSearchOperator)))
                colOperator.Items.Add(name);
            colValue.Name = "colValue";
            colValue.HeaderText = "Hodnota";
            colValue.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            dgConditions.Name = "dgConditions";
            dgConditions.Columns.AddRange(new DataGridViewColumn[] { colConstraint, colOperator, colValue });
            dgConditions.SetBounds(8, 38, 530, 240);
            dgConditions.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            // Conditions of all levels are listed together, without the levels' own logical
            // operators; ApplyTo writes them back as one AND level.
            foreach (FilterLevel level in filter.Levels)
                foreach (SelectCondition condition in level.SelectConditions)
                    dgConditions.Rows.Add(condition.Constraint == null ? null : condition.Constraint.ToString(), condition.SearchOperator.ToString(),
                        condition.Value == null ? null : Convert.ToString(condition.Value, CultureInfo.CurrentCulture));

            cbEnable.Name = "cbEnable";
            cbEnable.Text = "Zapnout filtr";
            // Checked by default; for an existing filter the box is hidden, so EnableFilter reads
            // true.
            cbEnable.Checked = true;
            cbEnable.Visible = isNew;
            cbEnable.SetBounds(8, 290, 200, 21);
            cbEnable.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            Button btnOK = new Button { Name = "btnOK", Text = "OK", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            btnOK.SetBounds(380, 288, 75, 23);
            Button btnCancel = new Button { Name = "btnCancel", Text = "Storno", DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            btnCancel.SetBounds(462, 288, 75, 23);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            Controls.AddRange(new Control[] { lblName, tbName, cbFast, dgConditions, cbEnable, btnOK, btnCancel });
            if (infrastructure != null)
                infrastructure.LanguageManager.LocalizeControl(this);
        }

        public bool EnableFilter
        {
            get { return cbEnable.Checked; }
        }

        /// <summary>
        /// Puts the dialog's name and conditions into the filter (one level whose conditions all
        /// hold); rows without a constraint are left out, values take the constraint's type.
        /// </summary>
        public void ApplyTo(Filter filter)
        {
            filter.Name = tbName.Text.Trim();
            if (cbFast.Visible)
                filter.IsFast = cbFast.Checked;
            // The filter's old levels are discarded, not merged.
            filter.Levels.Clear();
            FilterLevel level = new FilterLevel();
            level.LogicalOperator = EnumLogicalOperator.AND;
            foreach (DataGridViewRow row in dgConditions.Rows)
            {
                // Skips the grid's blank row for new entries.
                if (row.IsNewRow)
                    continue;
                int index = colConstraint.Items.IndexOf(row.Cells[colConstraint.Index].Value);
                // A row whose cell shows the text of constraints[2] gets index 2 and that
                // constraint; an empty or unknown cell gets -1.
                if (index < 0)
                    continue;
                SelectCondition condition = new SelectCondition();
                condition.Constraint = constraints[index];
                object op = row.Cells[colOperator.Index].Value;
                // An empty operator cell means Equal.
                condition.SearchOperator = op == null ? EnumSearchOperator.Equal : (EnumSearchOperator)Enum.Parse(typeof(EnumSearchOperator), op.ToString());
                // An empty value cell reaches ToValue as an empty string, since Convert.ToString
                // gives "" for null.
                condition.Value = ToValue(Convert.ToString(row.Cells[colValue.Index].Value), condition);
                level.SelectConditions.Add(condition);
            }
            filter.Levels.Add(level);
        }

        private static object ToValue(string text, SelectCondition condition)
        {
            // LastDays and LastMonths take a number whatever the constraint's type, so "7" becomes
            // 7.0.
            Type type = condition.SearchOperator == EnumSearchOperator.LastDays || condition.SearchOperator == EnumSearchOperator.LastMonths
                ? typeof(double) : condition.Constraint.DataType;
            if (type == null || type == typeof(string))
                return text ?? string.Empty;
            // Only "1" or "true" in any case gives true; any other text, empty included, gives
            // false.
            if (type == typeof(bool))
                return text == "1" || string.Equals(text, bool.TrueString, StringComparison.OrdinalIgnoreCase);
            // Other types parse in the current culture, e.g. "3,5" in a culture with a decimal
            // comma becomes 3.5 for a decimal constraint. Empty or malformed text throws out of
            // ApplyTo.
            return Convert.ChangeType(text, type, CultureInfo.CurrentCulture);
        }
    }
}
