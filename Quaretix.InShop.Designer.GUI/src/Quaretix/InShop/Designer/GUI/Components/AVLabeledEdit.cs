/*
 * Extends the text box with two child labels docked inside it and a ControlLabel caption. The
 * empty-text label covers the box. UpdateEmptyText shows or hides it after every text change,
 * every focus change and every EmptyText assignment. The clear button and the Backspace shortcut
 * both go through ClearText, so Cleared fires however the text is emptied.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Text box with its caption (LabelText) beside it, a grey EmptyText shown while it is empty
    /// and not focused, an optional clear button (it also clears a read-only box, whose text the
    /// owner fills), and ClearOnBack: Backspace clears the whole text. Clearing raises Cleared.
    /// </summary>
    public class AVLabeledEdit : TextBox
    {
        public event EventHandler Cleared;

        private readonly ControlLabel caption;
        private readonly Label emptyLabel = new Label();
        private readonly Label clearButton = new Label();

        public AVLabeledEdit()
        {
            caption = new ControlLabel(this);

            emptyLabel.AutoSize = false;
            emptyLabel.Dock = DockStyle.Fill;
            emptyLabel.ForeColor = SystemColors.GrayText;
            emptyLabel.BackColor = Color.Transparent;
            emptyLabel.Visible = false;
            // Clicks on the overlay label don't reach the text box beneath it, so focus is passed
            // on. Gaining focus then hides the overlay.
            emptyLabel.Click += delegate { Focus(); };
            Controls.Add(emptyLabel);

            clearButton.Text = "×";
            clearButton.AutoSize = false;
            clearButton.Width = 14;
            clearButton.Dock = DockStyle.Right;
            clearButton.TextAlign = ContentAlignment.MiddleCenter;
            clearButton.Cursor = Cursors.Hand;
            clearButton.Visible = false;
            // ClearText sets Text directly, so the button empties a read-only box too. Focus then
            // returns to the box.
            clearButton.Click += delegate { ClearText(); Focus(); };
            Controls.Add(clearButton);
        }

        public string LabelText
        {
            get { return caption.Text; }
            set { caption.Text = value; }
        }

        public Font LabelFont
        {
            get { return caption.Font; }
            set { caption.Font = value; }
        }

        public LabelPosition LabelPosition
        {
            get { return caption.Position; }
            set { caption.Position = value; }
        }

        public int LabelSpacing
        {
            get { return caption.Spacing; }
            set { caption.Spacing = value; }
        }

        public string EmptyText
        {
            get { return emptyLabel.Text; }
            set { emptyLabel.Text = value; UpdateEmptyText(); }
        }

        public bool ClearButtonVisible
        {
            get { return clearButton.Visible; }
            set { clearButton.Visible = value; }
        }

        public bool ClearOnBack { get; set; }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // The shortcut skips read-only boxes and empty boxes, so Backspace in an empty box
            // raises no Cleared. Example: with ClearOnBack set, the text "abc" becomes empty on
            // one Backspace instead of becoming "ab".
            if (ClearOnBack && e.KeyCode == Keys.Back && !ReadOnly && TextLength > 0)
            {
                ClearText();
                e.Handled = true;
                // Suppressing the key press stops the box from also handling the Backspace
                // character after the text has already been emptied.
                e.SuppressKeyPress = true;
            }
            base.OnKeyDown(e);
        }

        /// <summary>Empties the box and raises Cleared.</summary>
        private void ClearText()
        {
            // Setting Text runs OnTextChanged, which updates the overlay before Cleared is raised.
            Text = string.Empty;
            if (Cleared != null)
                Cleared(this, EventArgs.Empty);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            UpdateEmptyText();
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            UpdateEmptyText();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            UpdateEmptyText();
        }

        private void UpdateEmptyText()
        {
            // The overlay shows only when there is hint text, the box is empty and the box lacks
            // focus. Example: EmptyText "Search", an empty Text and no focus show the overlay, and
            // typing one character hides it.
            emptyLabel.Visible = !string.IsNullOrEmpty(emptyLabel.Text) && TextLength == 0 && !Focused;
        }
    }
}
