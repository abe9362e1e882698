/*
 * Edits a postage interval's weight intervals in a three-column grid: maximum weight, price and
 * price with VAT. PrepareData must run after PostageInterval and DisableIntervals are set and
 * before showing; it loads the rows and locks the last row's maximum. OK parses every cell first
 * and stays open on the first bad one. Only when all cells parse does it replace the weight
 * intervals, chaining each row's minimum to the previous maximum, and close with OK.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.Codebooks
{
    /// <summary>
    /// The prices of one postage interval by weight: a row per weight interval (its maximum
    /// weight and its price without and with VAT; each starts at the maximum of the row before,
    /// the last one is open). With DisableIntervals the interval has one weight interval only,
    /// covering every weight, and its prices are edited. An empty price cell is no price
    /// (int.MinValue). OK writes the rows into the postage interval's weight intervals.
    /// </summary>
    public class WeightIntervals : Form
    {
        /// <summary>
        /// A double constant, so it compares exactly with parsed and stored prices; it is shown and
        /// parsed as an empty cell.
        /// </summary>
        private const double UnsetPrice = int.MinValue;

        private readonly DataGridView dgIntervals = new DataGridView();
        private readonly Button btnAdd = new Button();
        private readonly Button btnRemove = new Button();
        private readonly Button btnOK = new Button();
        private readonly Button btnCancel = new Button();

        public WeightIntervals()
        {
            Text = "WeightIntervals";
            Size = new Size(560, 360);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ShowInTaskbar = false;

            dgIntervals.Name = "dgIntervals";
            dgIntervals.Location = new Point(10, 10);
            dgIntervals.Size = new Size(420, 270);
            dgIntervals.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            dgIntervals.AllowUserToAddRows = false;
            dgIntervals.AllowUserToDeleteRows = false;
            dgIntervals.RowHeadersVisible = false;
            dgIntervals.Columns.Add("colMaximum", "Maximum");
            dgIntervals.Columns.Add("colPrice", "Price");
            dgIntervals.Columns.Add("colPriceWithVAT", "PriceWithVAT");

            btnAdd.Name = "btnAdd";
            btnAdd.Text = "+";
            btnAdd.Location = new Point(440, 10);
            btnAdd.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            // With no rows, Math.Max gives index 0, so the first row is still added.
            btnAdd.Click += delegate
            {
                // the new row goes before the open last one
                dgIntervals.Rows.Insert(Math.Max(0, dgIntervals.Rows.Count - 1), string.Empty, string.Empty, string.Empty);
            };
            btnRemove.Name = "btnRemove";
            btnRemove.Text = "-";
            btnRemove.Location = new Point(440, 40);
            btnRemove.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnRemove.Click += delegate
            {
                // The last, open row cannot be removed, so at least one row always stays.
                if (dgIntervals.CurrentRow != null && dgIntervals.CurrentRow.Index < dgIntervals.Rows.Count - 1)
                    dgIntervals.Rows.RemoveAt(dgIntervals.CurrentRow.Index);
            };
            btnOK.Name = "btnOK";
            btnOK.Text = "OK";
            btnOK.Location = new Point(350, 290);
            btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnOK.Click += btnOK_Click;
            btnCancel.Name = "btnCancel";
            btnCancel.Text = "Cancel";
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(440, 290);
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            Controls.AddRange(new Control[] { dgIntervals, btnAdd, btnRemove, btnOK, btnCancel });
        }

        public DesignerInfrastructure Infrastructure { get; set; }

        /// <summary>The postage interval whose weight intervals are edited.</summary>
        public PostageInterval PostageInterval { get; set; }

        /// <summary>One weight interval only (its prices).</summary>
        public bool DisableIntervals { get; set; }

        /// <summary>Fills the rows from the postage interval's weight intervals.</summary>
        public void PrepareData()
        {
            dgIntervals.Rows.Clear();
            // With DisableIntervals the user can neither add nor remove rows nor edit maxima, only
            // prices.
            btnAdd.Enabled = btnRemove.Enabled = !DisableIntervals;
            dgIntervals.Columns[0].ReadOnly = DisableIntervals;
            // With DisableIntervals at most the first weight interval is shown: 3 stored intervals
            // show 1 row, and 0 show none, so the empty row below is added.
            int count = DisableIntervals ? Math.Min(1, PostageInterval.WeightIntervals.Count) : PostageInterval.WeightIntervals.Count;
            for (int i = 0; i < count; i++)
            {
                WeightInterval interval = PostageInterval.WeightIntervals[i];
                // FormatNumber turns UnsetPrice and double.MaxValue into empty cells, so an open
                // maximum or a missing price shows blank.
                dgIntervals.Rows.Add(FormatNumber(interval.Maximum), FormatNumber(interval.DefaultPrice), FormatNumber(interval.DefaultPriceWithVAT));
            }
            // An interval without weight intervals still gets one editable empty row.
            if (dgIntervals.Rows.Count == 0)
                dgIntervals.Rows.Add(string.Empty, string.Empty, string.Empty);
            // the last interval is open
            dgIntervals.Rows[dgIntervals.Rows.Count - 1].Cells[0].Value = string.Empty;
            // Read-only so the open row gets no maximum; btnOK_Click also treats the last row as
            // double.MaxValue whatever the cell holds.
            dgIntervals.Rows[dgIntervals.Rows.Count - 1].Cells[0].ReadOnly = true;
        }

        private static string FormatNumber(double value)
        {
            // Written in the current culture, the same culture ParseNumber uses, so a shown number
            // parses back to itself.
            return value == UnsetPrice || value == double.MaxValue ? string.Empty : value.ToString(CultureInfo.CurrentCulture);
        }

        private static bool ParseNumber(object cell, out double value)
        {
            // A dot is turned into the current decimal separator, so under a comma culture both
            // 2.5 and 2,5 parse as 2.5.
            string text = cell == null ? string.Empty : cell.ToString().Trim().Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
            // An empty or null cell is valid and stands for UnsetPrice.
            if (text.Length == 0)
            {
                value = UnsetPrice;
                return true;
            }
            return double.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out value);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Commits the cell being edited, so its text is in Value before parsing.
            dgIntervals.EndEdit();
            int rows = dgIntervals.Rows.Count;
            // All cells are parsed into this array before anything is written, so a bad cell
            // leaves the postage interval untouched.
            double[,] values = new double[rows, 3];
            for (int i = 0; i < rows; i++)
                for (int j = 0; j < 3; j++)
                    if (!ParseNumber(dgIntervals.Rows[i].Cells[j].Value, out values[i, j]))
                    {
                        // Moves the focus to the bad cell and returns without closing; no message
                        // is shown.
                        dgIntervals.CurrentCell = dgIntervals.Rows[i].Cells[j];
                        return;
                    }
            // The old weight intervals are dropped only now, after every cell has parsed.
            PostageInterval.WeightIntervals.ClearItems();
            double minimum = 0;
            for (int i = 0; i < rows; i++)
            {
                // The last row, or any row with an empty maximum, is open-ended. Other maxima are
                // raised to at least the previous maximum, so intervals never go backwards.
                // Example: maxima 5, 3 and empty give 0 to 5, 5 to 5, and 5 to double.MaxValue.
                double maximum = i == rows - 1 || values[i, 0] == UnsetPrice ? double.MaxValue : Math.Max(values[i, 0], minimum);
                WeightInterval interval = PostageInterval.AddNewWeightInterval();
                interval.Minimum = minimum;
                interval.Maximum = maximum;
                interval.DefaultPrice = values[i, 1];
                interval.DefaultPriceWithVAT = values[i, 2];
                // An open interval ends the list, so rows after an empty maximum are dropped.
                if (maximum == double.MaxValue)
                    break;
                minimum = maximum;
            }
            // Setting DialogResult closes the modal form. btnOK has no DialogResult of its own, so
            // a failed parse keeps the form open.
            DialogResult = DialogResult.OK;
        }
    }
}
