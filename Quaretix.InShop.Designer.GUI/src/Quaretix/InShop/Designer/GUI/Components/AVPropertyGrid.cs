/*
 * Builds a scrolling list of rows. Each row is a Panel docked to the top that holds either a
 * header label or a caption label beside an editing control. Every Add method configures its
 * control and then goes through AddItem for captioned values or straight to AddRow. AddRow records
 * the item and the panel in the parallel lists items and rows. EvenBackColor and OddBackColor are
 * applied when a row is added, but GridColor and FocusedColor are read each time a row paints or
 * gains focus. Clear disposes the panels and empties both lists together.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// List of captioned values, one row each (ItemHeight high, rows alternating EvenBackColor and
    /// OddBackColor, the row with the focus in FocusedColor), with headers between groups. The
    /// rows' editing controls are in Items.
    /// </summary>
    public class AVPropertyGrid : UserControl
    {
        /// <summary>
        /// Parallel to rows: the item at index i describes the panel at index i.
        /// </summary>
        private readonly List<AVPropertyGridItem> items = new List<AVPropertyGridItem>();
        private readonly List<Panel> rows = new List<Panel>();

        public AVPropertyGrid()
        {
            AutoScroll = true;
            ItemHeight = 18;
            EvenBackColor = SystemColors.Window;
            OddBackColor = SystemColors.ControlLight;
            FocusedColor = SystemColors.Info;
            GridColor = SystemColors.ControlLight;
        }

        public List<AVPropertyGridItem> Items
        {
            get { return items; }
        }

        public int ItemHeight { get; set; }

        public Color EvenBackColor { get; set; }

        public Color OddBackColor { get; set; }

        public Color FocusedColor { get; set; }

        public Color GridColor { get; set; }

        public void AddHeader(string key, string text, bool bold, int leftMargin)
        {
            Label header = new Label();
            header.Text = text;
            header.AutoSize = false;
            header.Dock = DockStyle.Fill;
            header.TextAlign = ContentAlignment.MiddleLeft;
            header.Padding = new Padding(leftMargin, 0, 0, 0);
            if (bold)
                header.Font = new Font(Font, FontStyle.Bold);
            // A header row carries an item with a null component, so AddRow attaches no focus
            // colouring to it. It still takes a place in the even/odd alternation.
            AddRow(new AVPropertyGridItem(key, text, null), header, null);
        }

        public void AddStringPropertyItemReadOnly(string key, string caption, string value, bool bold, bool multiline, int leftMargin)
        {
            TextBox box = new TextBox();
            box.ReadOnly = true;
            box.Multiline = multiline;
            box.BorderStyle = BorderStyle.None;
            box.Text = value ?? string.Empty;
            if (bold)
                box.Font = new Font(Font, FontStyle.Bold);
            AddItem(key, caption, box, leftMargin);
        }

        public void AddIntegerPropertyItem(string key, string caption, int value, bool readOnly, int leftMargin)
        {
            CurrencyEdit number = new CurrencyEdit();
            number.NumberFormat = "#,##0";
            number.IgnoreDecimalSeparator = true;
            number.BorderStyle = BorderStyle.None;
            number.ReadOnly = readOnly;
            number.Value = value;
            AddItem(key, caption, number, leftMargin);
        }

        public void AddStringPropertyItem(string key, string caption, string value, bool readOnly, int leftMargin)
        {
            TextBox box = new TextBox();
            box.ReadOnly = readOnly;
            box.BorderStyle = BorderStyle.None;
            box.Text = value ?? string.Empty;
            AddItem(key, caption, box, leftMargin);
        }

        public void AddBooleanPropertyItem(string key, string caption, bool value, bool readOnly, int leftMargin)
        {
            CheckBox box = new CheckBox();
            box.Checked = value;
            // A check box has no read-only mode, so a read-only value is shown by disabling the
            // box.
            box.Enabled = !readOnly;
            AddItem(key, caption, box, leftMargin);
        }

        /// <summary>Removes all rows.</summary>
        public void Clear()
        {
            // Each panel is removed from the grid and disposed, and disposing a panel also
            // disposes its caption label and editing control.
            foreach (Panel row in rows)
            {
                Controls.Remove(row);
                row.Dispose();
            }
            rows.Clear();
            items.Clear();
        }

        private void AddItem(string key, string caption, Control component, int leftMargin)
        {
            Label label = new Label();
            label.Text = caption;
            label.AutoSize = false;
            label.Dock = DockStyle.Left;
            // The caption takes half the current client width but never less than 40 pixels.
            // Example: a 300-pixel grid gives 150-pixel captions and a 60-pixel grid gives 40. The
            // width is fixed when the row is added and does not follow later resizing.
            label.Width = System.Math.Max(40, ClientSize.Width / 2);
            label.TextAlign = ContentAlignment.MiddleLeft;
            label.Padding = new Padding(leftMargin, 0, 0, 0);
            component.Dock = DockStyle.Fill;
            AddRow(new AVPropertyGridItem(key, caption, component), component, label);
        }

        private void AddRow(AVPropertyGridItem item, Control content, Label label)
        {
            Panel row = new Panel();
            // One extra pixel holds the grid line, and the bottom padding keeps the docked content
            // off it. Example: ItemHeight 18 gives a 19-pixel row with 18-pixel content.
            row.Height = ItemHeight + 1;
            row.Dock = DockStyle.Top;
            row.Padding = new Padding(0, 0, 0, 1);
            // The colour alternates by the number of rows already present, counting header rows.
            // The first row (count 0) is even and the second is odd.
            Color back = rows.Count % 2 == 0 ? EvenBackColor : OddBackColor;
            row.BackColor = back;
            content.BackColor = back;
            // The content is added before the label, so the left-docked label is laid out first
            // and the filling content takes only the space left beside it.
            row.Controls.Add(content);
            if (label != null)
                row.Controls.Add(label);
            row.Paint += delegate(object sender, PaintEventArgs e)
            {
                using (Pen pen = new Pen(GridColor))
                    e.Graphics.DrawLine(pen, 0, row.Height - 1, row.Width, row.Height - 1);
            };
            if (item.Component != null)
            {
                // Entering the control paints both the row and the control in FocusedColor.
                // Leaving restores the colour captured when the row was added.
                item.Component.Enter += delegate { row.BackColor = item.Component.BackColor = FocusedColor; };
                item.Component.Leave += delegate { row.BackColor = item.Component.BackColor = back; };
            }
            items.Add(item);
            rows.Add(row);
            Controls.Add(row);
            // Top-docked panels stack by z-order, so bringing each new row to the front places it
            // below the rows added earlier.
            row.BringToFront();
        }
    }
}
