/*
 * Shows a modal message box whose text comes from HTML. Show sets the caption, turns the HTML into
 * plain lines through HtmlToText, picks the icon and rebuilds the buttons for the
 * MessageBoxButtons value, then shows the form modally over the active form. The icon and button
 * properties are read only when Show runs, so they must be set before calling it. Each button
 * carries its DialogResult, which closes the form and becomes Show's return value.
 */
using System;
using System.Drawing;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.GUI.Dialogs
{
    /// <summary>
    /// Message box whose message is HTML (shown as its text: line breaks, paragraphs and list
    /// items kept, tags dropped, entities decoded). The Yes and No buttons may get other captions
    /// (ButtonTextYes, ButtonTextNo) and No may be disabled.
    /// </summary>
    public class HTMLDialog : Form
    {
        private readonly PictureBox icon = new PictureBox();
        private readonly TextBox message = new TextBox();
        /// <summary>
        /// Refilled on every Show: cleared, then one button per result in ResultsOf's order.
        /// </summary>
        private readonly FlowLayoutPanel buttons = new FlowLayoutPanel();

        public HTMLDialog()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 160);
            ButtonNoEnabled = true;
            MessageBoxIcon = MessageBoxIcon.None;

            icon.Size = new Size(48, 48);
            icon.SizeMode = PictureBoxSizeMode.CenterImage;
            icon.Dock = DockStyle.Left;
            message.Multiline = true;
            message.ReadOnly = true;
            message.BorderStyle = BorderStyle.None;
            message.BackColor = SystemColors.Control;
            message.ScrollBars = ScrollBars.Vertical;
            message.Dock = DockStyle.Fill;
            message.TabStop = false;
            buttons.Dock = DockStyle.Bottom;
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.Height = 36;
            buttons.Padding = new Padding(4);

            // Docking is laid out from the last added control to the first. The buttons therefore
            // take the bottom strip and the icon the left side of what remains, and the message,
            // added first, fills the rest.
            Controls.Add(message);
            Controls.Add(icon);
            Controls.Add(buttons);
        }

        public string ButtonTextYes { get; set; }

        public string ButtonTextNo { get; set; }

        public bool ButtonNoEnabled { get; set; }

        public MessageBoxIcon MessageBoxIcon { get; set; }

        /// <summary>An image shown instead of the MessageBoxIcon's (null: the icon's).</summary>
        public Image IconImage { get; set; }

        /// <summary>Captions of the buttons by result, for those not given by ButtonTextYes/No.</summary>
        internal Func<DialogResult, string> ButtonText { get; set; }

        public DialogResult Show(string caption, string htmlMessage, MessageBoxButtons messageButtons)
        {
            Text = caption ?? string.Empty;
            message.Text = HtmlToText(htmlMessage);
            SetIcon();
            buttons.Controls.Clear();
            foreach (DialogResult result in ResultsOf(messageButtons))
                AddButton(result);
            // The active form becomes the owner so CenterParent centers the dialog on it; the
            // check keeps the dialog from being made its own owner.
            Form owner = Form.ActiveForm;
            return owner != null && owner != this ? ShowDialog(owner) : ShowDialog();
        }

        private void SetIcon()
        {
            Icon systemIcon = null;
            // None, or any value not listed, gives no system icon. Hand, Stop, Exclamation and
            // Asterisk share values with the listed members, so they map too. IconImage wins over
            // all of them, and the picture box is hidden when no image is left, so the message
            // takes the whole width.
            switch (MessageBoxIcon)
            {
                case MessageBoxIcon.Error: systemIcon = SystemIcons.Error; break;
                case MessageBoxIcon.Warning: systemIcon = SystemIcons.Warning; break;
                case MessageBoxIcon.Question: systemIcon = SystemIcons.Question; break;
                case MessageBoxIcon.Information: systemIcon = SystemIcons.Information; break;
            }
            icon.Image = IconImage ?? (systemIcon == null ? null : systemIcon.ToBitmap());
            icon.Visible = icon.Image != null;
        }

        private static DialogResult[] ResultsOf(MessageBoxButtons messageButtons)
        {
            switch (messageButtons)
            {
                case MessageBoxButtons.OKCancel: return new[] { DialogResult.OK, DialogResult.Cancel };
                case MessageBoxButtons.AbortRetryIgnore: return new[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore };
                case MessageBoxButtons.YesNoCancel: return new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel };
                case MessageBoxButtons.YesNo: return new[] { DialogResult.Yes, DialogResult.No };
                case MessageBoxButtons.RetryCancel: return new[] { DialogResult.Retry, DialogResult.Cancel };
                // OK alone and any unlisted value give a single OK button.
                default: return new[] { DialogResult.OK };
            }
        }

        private void AddButton(DialogResult result)
        {
            Button button = new Button();
            button.DialogResult = result;
            button.Text = CaptionOf(result);
            button.AutoSize = true;
            button.MinimumSize = new Size(80, 26);
            if (result == DialogResult.No)
                button.Enabled = ButtonNoEnabled;
            // FlowDirection is right to left, so the first button added ends up last; insert at
            // the front to keep the usual order.
            buttons.Controls.Add(button);
            buttons.Controls.SetChildIndex(button, 0);
            // The first button added (OK, Yes, Abort or Retry) becomes the Enter button.
            if (buttons.Controls.Count == 1)
                AcceptButton = button;
            // A later Cancel or No button overwrites the Escape button. Escape therefore gives
            // Cancel for YesNoCancel and No for YesNo, and otherwise the first button, e.g. Abort
            // for AbortRetryIgnore.
            if (result == DialogResult.Cancel || result == DialogResult.No || buttons.Controls.Count == 1)
                CancelButton = button;
        }

        private string CaptionOf(DialogResult result)
        {
            // Order of choice: ButtonTextYes or ButtonTextNo, then the ButtonText callback, then
            // the enum name such as "Cancel"; an empty string at any step falls through to the
            // next.
            if (result == DialogResult.Yes && !string.IsNullOrEmpty(ButtonTextYes))
                return ButtonTextYes;
            if (result == DialogResult.No && !string.IsNullOrEmpty(ButtonTextNo))
                return ButtonTextNo;
            string text = ButtonText == null ? null : ButtonText(result);
            return string.IsNullOrEmpty(text) ? result.ToString() : text;
        }

        /// <summary>The text of an HTML fragment, with its line structure.</summary>
        public static string HtmlToText(string html)
        {
            if (string.IsNullOrEmpty(html))
                return string.Empty;
            // Source line breaks become spaces first, so only the tag rules below make lines.
            // Trace: "<p>A&amp;B</p>\r\n<ul><li>x</li></ul>" ends as "A&B", an empty line, then "•
            // x".
            string text = Regex.Replace(html, @"\r?\n", " ");
            text = Regex.Replace(text, @"<\s*br\s*/?\s*>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<\s*li[^>]*>", "\n• ", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<\s*/\s*(p|div|h\d|tr|ul|ol)\s*>", "\n", RegexOptions.IgnoreCase);
            // The tag-specific rules must run before this catch-all strip, which would otherwise
            // delete br, li and closing tags without leaving a line.
            text = Regex.Replace(text, @"<[^>]*>", string.Empty);
            // Decoding after the strip keeps encoded text such as &lt;b&gt; as a literal "<b>"
            // rather than removing it as a tag.
            text = WebUtility.HtmlDecode(text);
            // Spaces and tabs before a line break are dropped, while leading ones on a line are
            // kept; Trim then removes outer blank lines.
            text = Regex.Replace(text, @"[ \t]+\n", "\n").Trim();
            return text.Replace("\n", Environment.NewLine);
        }
    }
}
