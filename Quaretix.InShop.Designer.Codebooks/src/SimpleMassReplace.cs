/*
 * A modal dialog the caller fills through CodeBook, RowID, ColIndex and Rewrite before showing,
 * and reads ColIndex and Rewrite from after OK. OnLoad lists the grid's column headers in column
 * order, so a combo index equals a DataGridView column index, and preselects ColIndex. Each change
 * of column shows that row's cell in a read-only box as a preview. The dialog itself changes no
 * cells.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.Codebooks
{
    /// <summary>
    /// Asks how to fill a column of the selected rows with the value of one row (RowID): which
    /// column (ColIndex) and whether values there are overwritten (Rewrite) or only empty cells
    /// filled.
    /// </summary>
    public class SimpleMassReplace : Form
    {
        private readonly ComboBox cbColumn = new ComboBox();
        private readonly TextBox tbValue = new TextBox();
        private readonly CheckBox chbRewrite = new CheckBox();

        public SimpleMassReplace()
        {
            Name = "SimpleMassReplace";
            Text = "Vyplnit sloupec";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(380, 132);
            Label lblColumn = new Label { Name = "lblColumn", Text = "Sloupec:", Location = new Point(10, 14), AutoSize = true };
            cbColumn.Name = "cbColumn";
            cbColumn.DropDownStyle = ComboBoxStyle.DropDownList;
            cbColumn.SetBounds(100, 10, 268, 21);
            // This also fires when OnLoad preselects ColIndex, so the preview appears at once.
            cbColumn.SelectedIndexChanged += delegate { ShowValue(); };
            Label lblValue = new Label { Name = "lblValue", Text = "Hodnota:", Location = new Point(10, 42), AutoSize = true };
            tbValue.Name = "tbValue";
            // Preview only; the value used is the row's own and is not typed here.
            tbValue.ReadOnly = true;
            tbValue.SetBounds(100, 38, 268, 21);
            chbRewrite.Name = "chbRewrite";
            chbRewrite.Text = "Přepsat vyplněné hodnoty";
            chbRewrite.SetBounds(100, 66, 268, 21);
            Button btnOK = new Button { Name = "btnOK", Text = "OK", DialogResult = DialogResult.OK };
            btnOK.SetBounds(212, 98, 75, 24);
            Button btnCancel = new Button { Name = "btnCancel", Text = "Storno", DialogResult = DialogResult.Cancel };
            btnCancel.SetBounds(293, 98, 75, 24);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            Controls.AddRange(new Control[] { lblColumn, cbColumn, lblValue, tbValue, chbRewrite, btnOK, btnCancel });
        }

        public DesignerInfrastructure Infrastructure { get; set; }

        /// <summary>The list whose grid's column is filled.</summary>
        public BaseCodebook CodeBook { get; set; }

        /// <summary>The row whose value fills the column.</summary>
        public int RowID { get; set; }

        public int ColIndex { get; set; }

        public bool Rewrite { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Localized at load, after the constructor has set its default texts.
            if (Infrastructure != null)
                Infrastructure.LanguageManager.LocalizeControl(this);
            cbColumn.Items.Clear();
            if (CodeBook != null)
                foreach (DataGridViewColumn column in CodeBook.DataGrid.Columns)
                    cbColumn.Items.Add(column.HeaderText);
            // An out-of-range ColIndex, such as -1 or the default 0 on a grid with no columns,
            // leaves nothing selected.
            if (ColIndex >= 0 && ColIndex < cbColumn.Items.Count)
                cbColumn.SelectedIndex = ColIndex;
            chbRewrite.Checked = Rewrite;
        }

        private void ShowValue()
        {
            // Guards the grid index: no column chosen, or a row outside 0 to RowCount-1, leaves
            // the preview as it was.
            if (CodeBook == null || cbColumn.SelectedIndex < 0 || RowID < 0 || RowID >= CodeBook.DataGrid.RowCount)
                return;
            // The DataGridView indexer takes the column first, then the row.
            object value = CodeBook.DataGrid[cbColumn.SelectedIndex, RowID].Value;
            tbValue.Text = value == null ? string.Empty : value.ToString().Trim();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Only OK copies the choices back; Cancel or closing the window keeps the values the
            // caller set.
            if (DialogResult == DialogResult.OK)
            {
                ColIndex = cbColumn.SelectedIndex;
                Rewrite = chbRewrite.Checked;
            }
            base.OnFormClosing(e);
        }
    }
}
