/*
 * Tooltip whose owner-drawn mode lays out an optional image, a bold title and word-wrapped text.
 * Init hooks OnPopup, which with OwnerDraw and AdjustSize measures the contents to set the tip's
 * size, and OnDraw, which paints them. Both use the same Margin and the same title font rule from
 * TitleFont, so the measured size and the painted layout line up.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// ToolTip that, when OwnerDraw is on, draws its title (ToolTipTitle) in bold with TitleColor
    /// and TitleFontSize (0 = the normal size) above the text, with Image at the left. With
    /// AdjustSize the tip is made as large as its contents.
    /// </summary>
    public class MKToolTip : ToolTip
    {
        /// <summary>
        /// Pixel gap used around the tip's edge and between image and text.
        /// </summary>
        private const int Margin = 4;

        public MKToolTip()
        {
            Init();
        }

        public MKToolTip(IContainer container) : base(container)
        {
            Init();
        }

        private void Init()
        {
            // Color.Empty means "use SystemColors.InfoText" when the title is drawn.
            TitleColor = Color.Empty;
            Draw += OnDraw;
            Popup += OnPopup;
        }

        public bool AdjustSize { get; set; }

        public Image Image { get; set; }

        public Color TitleColor { get; set; }

        public float TitleFontSize { get; set; }

        private Font TitleFont(Font normal)
        {
            // Creates a new Font on each call, so callers dispose it; a TitleFontSize of 0 or less
            // keeps the size of the font passed in.
            return new Font(normal.FontFamily, TitleFontSize > 0 ? TitleFontSize : normal.Size, FontStyle.Bold);
        }

        private void OnPopup(object sender, PopupEventArgs e)
        {
            if (!OwnerDraw || !AdjustSize)
                return;
            Font font = SystemFonts.StatusFont;
            Size text = TextRenderer.MeasureText(GetToolTip(e.AssociatedControl) ?? string.Empty, font);
            Size title = Size.Empty;
            if (!string.IsNullOrEmpty(ToolTipTitle))
                using (Font titleFont = TitleFont(font))
                    title = TextRenderer.MeasureText(ToolTipTitle, titleFont);
            int imageWidth = Image != null ? Image.Width + Margin : 0;
            // E.g. an image 16 wide, text 100 wide and title 80 wide give 16 + 4 + 100 + 8 = 128.
            int width = imageWidth + System.Math.Max(text.Width, title.Width) + 2 * Margin;
            // Title and text are stacked, so their heights add, while the image sits beside them
            // and only needs to fit vertically.
            int height = System.Math.Max(Image != null ? Image.Height : 0, text.Height + title.Height) + 2 * Margin;
            e.ToolTipSize = new Size(width, height);
        }

        private void OnDraw(object sender, DrawToolTipEventArgs e)
        {
            e.DrawBackground();
            e.DrawBorder();
            int left = e.Bounds.Left + Margin;
            int top = e.Bounds.Top + Margin;
            if (Image != null)
            {
                e.Graphics.DrawImage(Image, left, top, Image.Width, Image.Height);
                left += Image.Width + Margin;
            }
            if (!string.IsNullOrEmpty(ToolTipTitle))
            {
                using (Font titleFont = TitleFont(e.Font))
                {
                    Color color = TitleColor == Color.Empty ? SystemColors.InfoText : TitleColor;
                    TextRenderer.DrawText(e.Graphics, ToolTipTitle, titleFont, new Point(left, top), color);
                    // The text starts below the title by the title font's line height.
                    top += titleFont.Height;
                }
            }
            // The text rectangle ends Margin short of the right and bottom edges, and WordBreak
            // wraps it inside that.
            TextRenderer.DrawText(e.Graphics, e.ToolTipText, e.Font,
                new Rectangle(left, top, e.Bounds.Right - left - Margin, e.Bounds.Bottom - top - Margin), SystemColors.InfoText, TextFormatFlags.WordBreak);
        }
    }
}
