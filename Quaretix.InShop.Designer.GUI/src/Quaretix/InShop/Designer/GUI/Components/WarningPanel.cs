/*
 * Warning bar that keeps a BindingList of WarningItem objects and paints one of them at a time.
 * Every list change raises ListChanged, which runs ItemsChanged to clamp the selection and apply
 * AutoHide; Select then refreshes the buttons and repaints. Add replaces an older warning with the
 * same key and group, selects the new one and plays a sound. A 250 ms timer removes expired
 * warnings and, with AutoChange, steps through them. LayoutButtons places the buttons from the
 * right edge leftwards, and OnPaint reads their positions to decide where the text must end.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Media;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Bar of warnings above a screen. It shows one warning at a time (SelectedIndex) with its icon,
    /// its action button (OnActionButtonClick gives the warning's key), arrows and a counter when
    /// there are more, and a close button (CanClose). Warnings are added by level, temporary ones go
    /// away after their time, ClearAll(group) removes a group. With AutoHide the bar is visible only
    /// while it has warnings; with AutoChange it shows the next warning every Period milliseconds.
    /// The first line of a warning's text is its heading (H1Size, H1Color).
    /// </summary>
    public class WarningPanel : UserControl
    {
        public event EventHandler<WarningButtonEventArgs> OnActionButtonClick;

        private readonly BindingList<WarningItem> items = new BindingList<WarningItem>();
        private readonly LinkLabel actionButton = new LinkLabel();
        private readonly Label previousButton = new Label();
        private readonly Label nextButton = new Label();
        private readonly Label closeButton = new Label();
        /// <summary>
        /// Windows Forms timer, so its ticks run on the UI thread and may edit the list directly;
        /// it is not a child control, so Dispose releases it.
        /// </summary>
        private readonly Timer timer = new Timer();
        /// <summary>
        /// -1 means no selection; after Select it is always -1 with no items, otherwise an index
        /// into items.
        /// </summary>
        private int selectedIndex = -1;
        private int period = 300;
        /// <summary>
        /// Time of the last selection change; AutoChange waits Period from here.
        /// </summary>
        private DateTime lastChange = DateTime.Now;

        public WarningPanel()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
            BackgroundColorStart = SystemColors.Info;
            BackgroundColorEnd = Color.PaleGoldenrod;
            FrameColor = Color.Silver;
            TextColor = SystemColors.InfoText;
            H1Color = Color.Black;
            H1Size = 14f;
            IconSize = IconSize.Normal;
            TopMargin = 7;
            CanClose = true;
            CloseLastEnabled = true;

            actionButton.AutoSize = true;
            actionButton.BackColor = Color.Transparent;
            actionButton.LinkClicked += delegate
            {
                WarningItem item = SelectedItem;
                if (item != null && OnActionButtonClick != null)
                    OnActionButtonClick(this, new WarningButtonEventArgs(item));
            };
            InitButton(previousButton, "<", delegate { Select(selectedIndex - 1); });
            InitButton(nextButton, ">", delegate { Select(selectedIndex + 1); });
            InitButton(closeButton, "×", delegate { CloseSelected(); });
            Controls.Add(actionButton);

            items.ListChanged += delegate { ItemsChanged(); };
            timer.Interval = 250;
            timer.Tick += delegate { OnTimer(); };
            timer.Start();
            // Applies the empty state at start-up: no selection, buttons hidden and, with
            // AutoHide, the panel hidden.
            ItemsChanged();
        }

        private void InitButton(Label button, string text, EventHandler click)
        {
            button.Text = text;
            button.TextAlign = ContentAlignment.MiddleCenter;
            button.BackColor = Color.Transparent;
            button.Size = new Size(18, 18);
            button.Cursor = Cursors.Hand;
            button.Click += click;
            Controls.Add(button);
        }

        public BindingList<WarningItem> Items
        {
            get { return items; }
        }

        public int SelectedIndex
        {
            get { return selectedIndex; }
            // Out-of-range values wrap round through Select instead of throwing.
            set { Select(value); }
        }

        public WarningItem SelectedItem
        {
            get { return selectedIndex >= 0 && selectedIndex < items.Count ? items[selectedIndex] : null; }
        }

        public WarningPanelStyle Style { get; set; }

        public ArrowsLayout ArrowsLayout { get; set; }

        public bool AutoChange { get; set; }

        public bool AutoHide { get; set; }

        public bool CanClose { get; set; }

        /// <summary>The last remaining warning may be closed too.</summary>
        public bool CloseLastEnabled { get; set; }

        public bool CounterVisible { get; set; }

        public Color BackgroundColorStart { get; set; }

        public Color BackgroundColorEnd { get; set; }

        public Color FrameColor { get; set; }

        public Color TextColor { get; set; }

        public FontStyle TextStyle { get; set; }

        public Color H1Color { get; set; }

        public float H1Size { get; set; }

        public IconSize IconSize { get; set; }

        public int TopMargin { get; set; }

        /// <summary>The control whose layout the panel changes when it shows or hides itself.</summary>
        public Control Owner { get; set; }

        /// <summary>Time in milliseconds between two warnings with AutoChange.</summary>
        public int Period
        {
            get { return period; }
            // Values below 1 become 1; since the check runs on each 250 ms tick, a Period shorter
            // than that still changes at most once per tick.
            set { period = Math.Max(1, value); }
        }

        public bool SoundsEnabled { get; set; }

        public bool SoundForInfoEnabled { get; set; }

        public bool SoundForLightWarningEnabled { get; set; }

        public bool SoundForAnnouncementEnabled { get; set; }

        public bool SoundForOfferEnabled { get; set; }

        public void AddWarning(string text, string buttonText, string key, string group)
        {
            Add(WarningLevel.Normal, text, buttonText, key, group, null);
        }

        public void AddStrongWarning(string text)
        {
            AddStrongWarning(text, null, null, null);
        }

        public void AddStrongWarning(string text, string buttonText, string key, string group)
        {
            Add(WarningLevel.Strong, text, buttonText, key, group, null);
        }

        public void AddError(string text, string buttonText, string key)
        {
            AddError(text, buttonText, key, null);
        }

        public void AddError(string text, string buttonText, string key, string group)
        {
            Add(WarningLevel.Error, text, buttonText, key, group, null);
        }

        public void AddTempStrongWarning(string text, string buttonText, string key, string group, TimeSpan duration)
        {
            Add(WarningLevel.Strong, text, buttonText, key, group, duration);
        }

        public void AddTempLightWarning(string text, string buttonText, string key, string group, TimeSpan duration)
        {
            Add(WarningLevel.Light, text, buttonText, key, group, duration);
        }

        /// <summary>Removes the warnings of the group (all of them when group is null).</summary>
        public void ClearAll(string group)
        {
            // Backwards so removals do not shift indices still to be visited; group names match
            // ignoring case, unlike the exact match Add uses.
            for (int i = items.Count - 1; i >= 0; i--)
                if (group == null || string.Equals(items[i].Group, group, StringComparison.OrdinalIgnoreCase))
                    items.RemoveAt(i);
        }

        private void Add(WarningLevel level, string text, string buttonText, string key, string group, TimeSpan? duration)
        {
            WarningItem item = new WarningItem(level, text, buttonText, key, group);
            // a warning of the same key and group, added again (a form re-checking its state), takes the old one's place
            for (int i = items.Count - 1; i >= 0; i--)
                if (key != null && items[i].Key == key && items[i].Group == group)
                    items.RemoveAt(i);
            if (duration.HasValue)
                item.ExpiresAt = DateTime.Now + duration.Value;
            // The Add raises ListChanged with the old selection, so the index is set afterwards
            // and ItemsChanged is run again to show the new warning.
            items.Add(item);
            selectedIndex = items.Count - 1;
            ItemsChanged();
            PlaySound(level);
        }

        private void PlaySound(WarningLevel level)
        {
            if (!SoundsEnabled)
                return;
            // Light warnings chime only if one of the two light-level switches is on; every other
            // level sounds whenever SoundsEnabled is set.
            if (level == WarningLevel.Light)
            {
                if (SoundForLightWarningEnabled || SoundForInfoEnabled)
                    SystemSounds.Asterisk.Play();
            }
            else
                SystemSounds.Exclamation.Play();
        }

        private void Select(int index)
        {
            // Indices wrap round: with three items, -1 gives 2 and 3 gives 0, so the arrows cycle.
            if (items.Count == 0)
                index = -1;
            else if (index < 0)
                index = items.Count - 1;
            else if (index >= items.Count)
                index = 0;
            selectedIndex = index;
            // Resetting the clock means a manual step gives the warning a full Period before
            // AutoChange moves on.
            lastChange = DateTime.Now;
            UpdateButtons();
            Invalidate();
        }

        private void CloseSelected()
        {
            if (SelectedItem == null || (!CloseLastEnabled && items.Count == 1))
                return;
            // The removal raises ListChanged, and ItemsChanged then clamps the selection: closing
            // index 2 of three leaves index 1 selected.
            items.RemoveAt(selectedIndex);
        }

        private void ItemsChanged()
        {
            // With no selection the last item is taken; with an empty list both sides are -1 and
            // Select keeps -1.
            Select(Math.Min(selectedIndex < 0 ? items.Count - 1 : selectedIndex, items.Count - 1));
            if (AutoHide)
            {
                bool visible = items.Count > 0;
                // Owner is re-laid out only when visibility actually flips, so the surrounding
                // layout accounts for the bar appearing or vanishing.
                if (Visible != visible)
                {
                    Visible = visible;
                    if (Owner != null)
                        Owner.PerformLayout();
                }
            }
        }

        private void OnTimer()
        {
            // Each removal raises ListChanged, so selection and visibility are updated per expired
            // item.
            for (int i = items.Count - 1; i >= 0; i--)
                if (items[i].ExpiresAt.HasValue && items[i].ExpiresAt.Value <= DateTime.Now)
                    items.RemoveAt(i);
            // AutoChange needs at least two warnings; with one there is nothing to cycle to.
            if (AutoChange && items.Count > 1 && (DateTime.Now - lastChange).TotalMilliseconds >= period)
                Select(selectedIndex + 1);
        }

        // Control.Visible reads false while the panel itself is hidden, so the layout works from
        // these instead.
        private bool ArrowsShown
        {
            get { return items.Count > 1; }
        }

        private bool CloseShown
        {
            get { return CanClose && SelectedItem != null && (CloseLastEnabled || items.Count > 1); }
        }

        private bool ActionShown
        {
            get { return SelectedItem != null && !string.IsNullOrEmpty(SelectedItem.ButtonText); }
        }

        private void UpdateButtons()
        {
            WarningItem item = SelectedItem;
            previousButton.Visible = nextButton.Visible = ArrowsShown;
            closeButton.Visible = CloseShown;
            actionButton.Visible = ActionShown;
            actionButton.Text = item != null ? item.ButtonText ?? string.Empty : string.Empty;
            LayoutButtons();
        }

        private void LayoutButtons()
        {
            // Layout runs leftwards from the right edge, each button moving the limit 2 pixels
            // past its left side.
            int right = ClientSize.Width - Padding.Right - 2;
            int top = Padding.Top + 2;
            if (CloseShown)
            {
                closeButton.Location = new Point(right - closeButton.Width, top);
                right = closeButton.Left - 2;
            }
            if (ArrowsLayout == ArrowsLayout.Vertical)
            {
                // Vertical layout stacks next under previous in one column; both arrows are placed
                // even while hidden.
                nextButton.Location = new Point(right - nextButton.Width, top + previousButton.Height);
                previousButton.Location = new Point(right - previousButton.Width, top);
                right = previousButton.Left - 2;
            }
            else
            {
                nextButton.Location = new Point(right - nextButton.Width, top);
                previousButton.Location = new Point(nextButton.Left - previousButton.Width, top);
                right = previousButton.Left - 2;
            }
            if (CounterVisible && ArrowsShown)
                right -= 40;
            // The action button never starts left of the text's left edge, even when the bar is
            // narrow.
            actionButton.Location = new Point(Math.Max(TextLeft, right - actionButton.Width - 4), top + 1);
        }

        private int TextLeft
        {
            // The IconSize value is used as the icon's pixel size, with 6 pixels on each side of
            // the icon.
            get { return Padding.Left + 6 + (int)IconSize + 6; }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            LayoutButtons();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle area = ClientRectangle;
            if (area.Width <= 0 || area.Height <= 0)
                return;
            WarningItem item = SelectedItem;
            Color start = BackgroundColorStart, end = BackgroundColorEnd;
            // The per-item colours replace the gradient only for the PerItem style and levels at
            // or above Strong in the enum's order.
            if (item != null && Style == WarningPanelStyle.PerItem && item.Level >= WarningLevel.Strong)
            {
                start = Color.FromArgb(255, 228, 225);
                end = Color.FromArgb(240, 190, 185);
            }
            using (LinearGradientBrush brush = new LinearGradientBrush(area, start, end, 90f))
                e.Graphics.FillRectangle(brush, area);
            using (Pen pen = new Pen(FrameColor))
                e.Graphics.DrawRectangle(pen, 0, 0, area.Width - 1, area.Height - 1);
            if (item == null)
                return;

            int iconSize = (int)IconSize;
            // The Info style always shows the information icon, whatever the level.
            Icon icon = item.Level == WarningLevel.Light || Style == WarningPanelStyle.Info ? SystemIcons.Information
                : item.Level == WarningLevel.Error ? SystemIcons.Error : SystemIcons.Warning;
            e.Graphics.DrawIcon(icon, new Rectangle(Padding.Left + 6, Math.Max(2, (area.Height - iconSize) / 2), iconSize, iconSize));

            // The text ends before the first visible control: the action button, else the arrows,
            // else 24 pixels from the right.
            int right = ActionShown ? actionButton.Left - 4 : ArrowsShown ? previousButton.Left - 4 : area.Width - 24;
            if (CounterVisible && items.Count > 1)
            {
                // One-based, so the second of five shows as 2/5.
                string counter = (selectedIndex + 1) + "/" + items.Count;
                TextRenderer.DrawText(e.Graphics, counter, Font, new Point(previousButton.Left - 38, Padding.Top + 4), TextColor);
            }

            string text = item.Text;
            int top = TopMargin;
            int newLine = text.IndexOf('\n');
            // Only a newline after the first character makes a heading; a text starting with a
            // newline is drawn whole as body text.
            if (newLine > 0)
            {
                using (Font h1 = new Font(Font.FontFamily, H1Size, FontStyle.Bold))
                {
                    string heading = text.Substring(0, newLine).TrimEnd('\r');
                    // The heading is drawn 4 pixels above TopMargin, and the body starts one
                    // heading line lower.
                    TextRenderer.DrawText(e.Graphics, heading, h1, new Point(TextLeft, top - 4), H1Color);
                    top += h1.Height;
                }
                text = text.Substring(newLine + 1);
            }
            // TextStyle is combined with bold for Strong and higher levels, and text that does not
            // fit ends in an ellipsis.
            using (Font font = new Font(Font, TextStyle | (item.Level >= WarningLevel.Strong ? FontStyle.Bold : FontStyle.Regular)))
                TextRenderer.DrawText(e.Graphics, text, font, new Rectangle(TextLeft, top, Math.Max(0, right - TextLeft), area.Height - top),
                    TextColor, TextFormatFlags.WordBreak | TextFormatFlags.EndEllipsis);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                timer.Dispose();
            base.Dispose(disposing);
        }
    }
}
