/*
 * Shows checkable items whose chosen indices are filled with a gradient or a theme colour and
 * drawn in a highlight font style. Drawing runs through OnDrawItem, which hands each item to
 * CustomDrawItem subscribers or to StandardDrawItem. Checking is filtered in two steps:
 * OnMouseDown records the item under the press in clickIndex, and OnItemCheck cancels a toggle of
 * that same item while the left button is down unless CheckAllowedByClick lets it through.
 * OnMouseDoubleClick toggles an item directly and clears clickIndex, so its own change is never
 * cancelled by those single-click rules.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// CheckedListBox that highlights chosen items (HighlightedItem and HighlightedItems) with a
    /// gradient from HightlightStartColor to HightlightEndColor (or the colour of HighlightType)
    /// and HightlightFontStyle. An owner may draw the items itself through CustomDrawItem and fall
    /// back to StandardDrawItem. Checking: CheckOnDoubleClick toggles an item on a double click,
    /// CheckOnCheckBoxOnly toggles it only on a click into its box, SetCheckOnClickDisabled keeps a
    /// single click from toggling it.
    /// </summary>
    public class AVCheckedListBox : CheckedListBox
    {
        public delegate void OnCustomDrawItem(object sender, DrawItemEventArgs e);

        public event OnCustomDrawItem CustomDrawItem;

        /// <summary>
        /// Item indices highlighted besides HighlightedItem; the setter turns null into an empty
        /// list, so this field is never null and IsHighlighted can call Contains without a check.
        /// </summary>
        private List<int> highlightedItems = new List<int>();
        /// <summary>
        /// Index of the item under the last mouse press, or -1 for none; OnItemCheck applies the
        /// click rules only when the toggled item equals this index.
        /// </summary>
        private int clickIndex = -1;

        public AVCheckedListBox()
        {
            HighlightedItem = -1;
            HightlightStartColor = Color.Empty;
            HightlightEndColor = Color.Empty;
            HightlightFontStyle = FontStyle.Bold;
        }

        public int HighlightedItem { get; set; }

        public List<int> HighlightedItems
        {
            get { return highlightedItems; }
            set { highlightedItems = value ?? new List<int>(); Invalidate(); }
        }

        /// <summary>Theme element whose colour highlights the items when no gradient colours are given.</summary>
        public ColorElement? HighlightType { get; set; }

        public Color HightlightStartColor { get; set; }

        public Color HightlightEndColor { get; set; }

        public FontStyle HightlightFontStyle { get; set; }

        public bool CheckOnCheckBoxOnly { get; set; }

        public bool CheckOnDoubleClick { get; set; }

        public bool SetCheckOnClickDisabled { get; set; }

        /// <summary>
        /// A negative index is never highlighted, so the default HighlightedItem of -1 means that
        /// no single item is highlighted.
        /// </summary>
        public bool IsHighlighted(int index)
        {
            return index >= 0 && (index == HighlightedItem || highlightedItems.Contains(index));
        }

        /// <summary>
        /// A subscriber replaces the standard drawing completely; it can still call
        /// StandardDrawItem itself for the items it leaves alone.
        /// </summary>
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            if (CustomDrawItem != null)
                CustomDrawItem(this, e);
            else
                StandardDrawItem(e);
        }

        /// <summary>Draws an item with its check box, text and highlight.</summary>
        public void StandardDrawItem(DrawItemEventArgs e)
        {
            // Indices outside the list, such as -1 when the list is empty, get only the plain
            // background.
            if (e.Index < 0 || e.Index >= Items.Count)
            {
                e.DrawBackground();
                return;
            }
            bool selected = (e.State & DrawItemState.Selected) != 0;
            bool highlighted = IsHighlighted(e.Index);
            Color start = HightlightStartColor, end = HightlightEndColor;
            // The theme colour is used only when no start colour is given, and it fills both ends,
            // so the highlight becomes a solid fill.
            if (highlighted && start == Color.Empty && HighlightType.HasValue)
                start = end = ThemeColorManager.GetColorElementData(HighlightType.Value).FirstColor;

            // Selected items keep the system selection background. Zero-sized bounds are skipped
            // because LinearGradientBrush does not accept an empty rectangle; angle 0 runs the
            // gradient from left to right.
            if (highlighted && !selected && start != Color.Empty && e.Bounds.Width > 0 && e.Bounds.Height > 0)
            {
                using (LinearGradientBrush brush = new LinearGradientBrush(e.Bounds, start, end == Color.Empty ? start : end, 0f))
                    e.Graphics.FillRectangle(brush, e.Bounds);
            }
            else
                e.DrawBackground();

            // The unchecked glyph size lays out every check state, so the box and the text keep
            // the same place whichever state is drawn.
            Size glyph = CheckBoxRenderer.GetGlyphSize(e.Graphics, CheckBoxState.UncheckedNormal);
            CheckState state = GetItemCheckState(e.Index);
            CheckBoxState boxState = state == CheckState.Checked ? CheckBoxState.CheckedNormal
                : state == CheckState.Indeterminate ? CheckBoxState.MixedNormal : CheckBoxState.UncheckedNormal;
            // The box sits 1 pixel from the left and is centred vertically; for example, a
            // 17-pixel row with a 13-pixel glyph puts it 2 pixels below the row top.
            CheckBoxRenderer.DrawCheckBox(e.Graphics, new Point(e.Bounds.Left + 1, e.Bounds.Top + (e.Bounds.Height - glyph.Height) / 2), boxState);

            // A new font is built on each draw of a highlighted item, and the finally block
            // disposes only that font, never the one owned by the event.
            Font font = highlighted ? new Font(e.Font, HightlightFontStyle) : e.Font;
            try
            {
                Color color = selected ? SystemColors.HighlightText : ForeColor;
                // The theme foreground colour replaces the text colour only when HighlightType is
                // kceForeground and the item is not selected.
                if (highlighted && !selected && HighlightType == ColorElement.kceForeground)
                    color = ThemeColorManager.GetColorElementData(ColorElement.kceForeground).FirstColor;
                // Text starts 4 pixels after the glyph and gets the rest of the row width.
                Rectangle text = new Rectangle(e.Bounds.Left + glyph.Width + 4, e.Bounds.Top, e.Bounds.Width - glyph.Width - 4, e.Bounds.Height);
                TextRenderer.DrawText(e.Graphics, GetItemText(Items[e.Index]), font, text, color, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
            }
            finally
            {
                if (font != e.Font)
                    font.Dispose();
            }
            e.DrawFocusRectangle();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Recorded before base handling, so any ItemCheck raised during this click can compare
            // its index with it.
            clickIndex = IndexFromPoint(e.Location);
            base.OnMouseDown(e);
        }

        protected override void OnItemCheck(ItemCheckEventArgs ice)
        {
            // A single click toggles only when allowed: not disabled, and with CheckOnCheckBoxOnly
            // only inside the box.
            if (MouseButtons == MouseButtons.Left && clickIndex == ice.Index && !CheckAllowedByClick(ice.Index))
                ice.NewValue = ice.CurrentValue;
            // Setting NewValue back to CurrentValue cancels the toggle but still raises ItemCheck
            // for listeners. Changes made while the left button is up, such as from the keyboard,
            // or made to another item pass unchanged.
            base.OnItemCheck(ice);
        }

        /// <summary>
        /// Reads the mouse position at the moment of the check, not at the press. The box zone
        /// reaches the glyph width plus 2 pixels from the item's left edge; for example, a 13-pixel
        /// glyph allows x offsets up to 15.
        /// </summary>
        private bool CheckAllowedByClick(int index)
        {
            if (SetCheckOnClickDisabled)
                return false;
            if (CheckOnCheckBoxOnly)
            {
                Point p = PointToClient(Control.MousePosition);
                Rectangle item = GetItemRectangle(index);
                using (Graphics g = CreateGraphics())
                    return p.X - item.Left <= CheckBoxRenderer.GetGlyphSize(g, CheckBoxState.UncheckedNormal).Width + 2;
            }
            return true;
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            int index = IndexFromPoint(e.Location);
            if (CheckOnDoubleClick && index >= 0)
            {
                // Clearing clickIndex keeps OnItemCheck from cancelling the toggle made on the
                // next line.
                clickIndex = -1;
                SetItemChecked(index, !GetItemChecked(index));
            }
        }
    }
}
