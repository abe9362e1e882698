/*
 * Shows a text as a column of link labels, one per line, with any web address in a line made
 * clickable and reported through TextLinkClicked. Setting Text, or changing the paragraph margin,
 * rebuilds every label through ShowText. OnResize keeps the close button and help link in the
 * corners and re-wraps every label. The close button hides the panel and reveals a separate show
 * button inside ShowButtonContainer; clicking that button swaps the two back, so the container
 * must be set before closing for the panel to be recoverable.
 */
using System;
using System.Drawing;
using System.Resources;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Languages;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Panel with an explanatory text above a screen. The text is shown by paragraphs (one per
    /// line, DefaultParagraphBottomMargin apart); web addresses in it are links (TextLinkClicked).
    /// A help link (LinkClicked) is shown when there is a HelpTopic, and a close button
    /// (CloseClicked) hides the panel and puts a button into ShowButtonContainer that shows it
    /// again. With AutoHide the panel is hidden while it has no text.
    /// </summary>
    public class InfoPanel : UserControl
    {
        private static readonly Regex UrlPattern = new Regex(@"(https?://|www\.)[^\s<>""]+", RegexOptions.IgnoreCase);

        public event EventHandler CloseClicked;
        public event EventHandler LinkClicked;
        public event EventHandler<LinkClickedEventArgs> TextLinkClicked;

        private readonly FlowLayoutPanel paragraphs = new FlowLayoutPanel();
        private readonly LinkLabel helpLink = new LinkLabel();
        private readonly Button closeButton = new Button();
        private readonly Button showButton = new Button();
        private Control showButtonContainer;
        private string helpTopic;
        private float paragraphMargin = 6f;
        private LanguageManager languageManager;

        public InfoPanel()
        {
            BackColor = SystemColors.Info;
            Padding = new Padding(6);

            // The right padding set in PlaceButtons keeps paragraphs from running under the close
            // button, which sits on top of this filling panel.
            paragraphs.Dock = DockStyle.Fill;
            paragraphs.FlowDirection = FlowDirection.TopDown;
            paragraphs.WrapContents = false;
            // Top-down, non-wrapping flow stacks one label per row, and AutoScroll gives a
            // scrollbar when the lines exceed the height.
            paragraphs.AutoScroll = true;

            closeButton.Name = "btnClose";
            closeButton.Text = "×";
            closeButton.Size = new Size(22, 22);
            closeButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            closeButton.Click += delegate { Close(); };

            helpLink.Name = "lnkHelp";
            helpLink.Text = "?";
            helpLink.AutoSize = true;
            helpLink.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            helpLink.Visible = false;
            helpLink.LinkClicked += delegate { OnHelpClicked(); };

            Controls.Add(closeButton);
            Controls.Add(helpLink);
            Controls.Add(paragraphs);
            // Runs while ClientSize still has its default value; OnResize places the buttons again
            // once the real size is known.
            PlaceButtons();

            showButton.Name = "btnShowInfoPanel";
            showButton.Text = "?";
            showButton.Size = new Size(22, 22);
            // The button lives in ShowButtonContainer, not in this panel, so that it stays
            // reachable while the panel is hidden.
            showButton.Dock = DockStyle.Right;
            showButton.Visible = false;
            showButton.Click += delegate
            {
                showButton.Visible = false;
                Visible = true;
            };
        }

        public override string Text
        {
            get { return base.Text; }
            set
            {
                base.Text = value;
                ShowText();
                // AutoHide is read on each assignment, so turning it on later has no effect until
                // Text is set again.
                if (AutoHide)
                    Visible = !string.IsNullOrEmpty(value);
            }
        }

        /// <summary>The page of the help shown by the help link (an address or a help file path).</summary>
        public string HelpTopic
        {
            get { return helpTopic; }
            set
            {
                helpTopic = value;
                // An empty or null topic hides the link, so OnHelpClicked is only reachable with a
                // topic set.
                helpLink.Visible = !string.IsNullOrEmpty(value);
            }
        }

        public float DefaultParagraphBottomMargin
        {
            get { return paragraphMargin; }
            // The margin is cast to int per label, so 6.7 gives a bottom gap of 6 pixels.
            set { paragraphMargin = value; ShowText(); }
        }

        public bool AutoHide { get; set; }

        public bool BackgroundImageEnabled { get; set; }

        /// <summary>Gives the panel's own captions (help link, buttons) their texts.</summary>
        public LanguageManager LanguageManager
        {
            get { return languageManager; }
            set
            {
                languageManager = value;
                if (value != null)
                {
                    SetText(helpLink, "InfoPanel.lnkHelp");
                    SetText(closeButton, "InfoPanel.btnClose");
                }
            }
        }

        /// <summary>Resources of the owner's texts and images, kept for the owner.</summary>
        public ResourceManager ResourceManager { get; set; }

        public Control Owner { get; set; }

        /// <summary>Where the button showing a closed panel again goes.</summary>
        public Control ShowButtonContainer
        {
            get { return showButtonContainer; }
            set
            {
                if (showButtonContainer != null)
                    showButtonContainer.Controls.Remove(showButton);
                showButtonContainer = value;
                if (value != null)
                    value.Controls.Add(showButton);
            }
        }

        private void SetText(Control control, string key)
        {
            string text = languageManager.GetString("Normal", key);
            // A result that is empty, or equal to the key itself, leaves the control's current
            // caption ("?" or "×") in place.
            if (!string.IsNullOrEmpty(text) && text != key)
                control.Text = text;
        }

        private void Close()
        {
            Visible = false;
            // Without a container the show button is never made visible, and the panel stays
            // hidden until code sets Visible again.
            if (showButtonContainer != null)
                showButton.Visible = true;
            if (CloseClicked != null)
                CloseClicked(this, EventArgs.Empty);
        }

        private void OnHelpClicked()
        {
            // Subscribers take precedence; the topic is only started as a process when no one
            // handles LinkClicked and the topic contains a match anywhere in it.
            if (LinkClicked != null)
                LinkClicked(this, EventArgs.Empty);
            else if (!string.IsNullOrEmpty(helpTopic) && UrlPattern.IsMatch(helpTopic))
                System.Diagnostics.Process.Start(helpTopic);
        }

        private void ShowText()
        {
            paragraphs.SuspendLayout();
            try
            {
                // Old labels are removed and new ones created on every call, so handlers on
                // earlier labels are not kept.
                paragraphs.Controls.Clear();
                string text = base.Text ?? string.Empty;
                // Carriage returns are dropped before splitting on newline, so "a\r\nb" and "a\nb"
                // both give two paragraphs, and an empty Text still gives one empty label.
                foreach (string line in text.Replace("\r", string.Empty).Split('\n'))
                {
                    LinkLabel paragraph = new LinkLabel();
                    paragraph.Text = line;
                    paragraph.AutoSize = true;
                    // Caps the width so AutoSize wraps long lines; the floor of 50 keeps a label
                    // usable when the panel is very narrow, e.g. a client width of 40 gives 50,
                    // not 20.
                    paragraph.MaximumSize = new Size(Math.Max(50, paragraphs.ClientSize.Width - 20), 0);
                    paragraph.Margin = new Padding(0, 0, 0, (int)paragraphMargin);
                    // An empty link area removes the default link over the whole text, so only the
                    // URL matches added below are clickable.
                    paragraph.LinkArea = new LinkArea(0, 0);
                    foreach (Match m in UrlPattern.Matches(line))
                        paragraph.Links.Add(m.Index, m.Length, m.Value);
                    paragraph.LinkClicked += delegate(object sender, LinkLabelLinkClickedEventArgs e)
                    {
                        if (TextLinkClicked != null)
                            TextLinkClicked(this, new LinkClickedEventArgs((string)e.Link.LinkData));
                    };
                    paragraphs.Controls.Add(paragraph);
                }
            }
            finally
            {
                paragraphs.ResumeLayout();
            }
        }

        private void PlaceButtons()
        {
            closeButton.Location = new Point(ClientSize.Width - closeButton.Width - 2, 2);
            helpLink.Location = new Point(ClientSize.Width - helpLink.Width - 4, ClientSize.Height - helpLink.Height - 4);
            // Padding equal to the close button's width plus 4 keeps text clear of the button.
            paragraphs.Padding = new Padding(0, 0, closeButton.Width + 4, 0);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            PlaceButtons();
            foreach (Control paragraph in paragraphs.Controls)
                paragraph.MaximumSize = new Size(Math.Max(50, paragraphs.ClientSize.Width - 20), 0);
        }
    }
}
