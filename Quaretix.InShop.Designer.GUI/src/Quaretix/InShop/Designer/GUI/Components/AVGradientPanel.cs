/*
 * Paints a panel's background, image, caption and frame itself, and lets the user change its
 * height by dragging the bottom edge. OnPaintBackground fills the base colour where needed, then
 * the gradient inside InnerMargin, then an aligned background image. OnPaint then draws the Image,
 * the Text to its right, and the frame lines last. Every appearance setter calls Invalidate, so a
 * change shows on the next paint. Resizing is a press, move and release sequence that shares
 * resizeStartY and resizeStartHeight, where -1 in resizeStartY means that no drag is running.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Panel that paints a gradient background (ColorGradientStart to ColorGradientEnd at
    /// GradientAngle), frame lines on the chosen sides, an optional background image, an Image at
    /// ImageXPos, ImageYPos and its Text as a caption. A Resizable panel can be made taller or
    /// shorter by dragging its bottom edge.
    /// </summary>
    public class AVGradientPanel : Panel
    {
        /// <summary>
        /// Height of the bottom band that starts a resize; for example, with Height 100 the band
        /// covers y = 96 to 99.
        /// </summary>
        private const int ResizeGrip = 4;

        private Color colorGradientStart = SystemColors.ControlLightLight;
        private Color colorGradientEnd = SystemColors.ControlLight;
        private float gradientAngle = 90f;
        private bool drawGradient = true;
        private bool drawTopLine, drawBottomLine, drawLeftLine, drawRightLine;
        private Color frameTopColor = Color.Gray, frameBottomColor = Color.Gray, frameLeftColor = Color.Gray, frameRightColor = Color.Gray;
        private Image image;
        private int imageXPos = 4, imageYPos = 4;
        private bool backgroundImageEnabled;
        private ImageAlign backgroundImageAlign = ImageAlign.None;
        private StringAlignment horizontalStringAlignment = StringAlignment.Near;
        private StringAlignment verticalStringAlignment = StringAlignment.Center;
        private Padding innerMargin = new Padding(0);
        private Padding textMargin = new Padding(0);
        /// <summary>
        /// Screen Y where the drag started, or -1 when no drag is running.
        /// </summary>
        private int resizeStartY = -1;
        private int resizeStartHeight;

        public AVGradientPanel()
        {
            // UserPaint and AllPaintingInWmPaint leave all painting to this class; ResizeRedraw
            // repaints the whole gradient whenever the size changes.
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor, true);
            DoubleBuffered = true;
            ThemesEnabled = true;
        }

        public Color ColorGradientStart { get { return colorGradientStart; } set { colorGradientStart = value; Invalidate(); } }

        public Color ColorGradientEnd { get { return colorGradientEnd; } set { colorGradientEnd = value; Invalidate(); } }

        public float GradientAngle { get { return gradientAngle; } set { gradientAngle = value; Invalidate(); } }

        /// <summary>Without the gradient the panel is filled with BackColor.</summary>
        public bool DrawGradient { get { return drawGradient; } set { drawGradient = value; Invalidate(); } }

        public bool DrawTopLine { get { return drawTopLine; } set { drawTopLine = value; Invalidate(); } }

        public bool DrawBottomLine { get { return drawBottomLine; } set { drawBottomLine = value; Invalidate(); } }

        public bool DrawLeftLine { get { return drawLeftLine; } set { drawLeftLine = value; Invalidate(); } }

        public bool DrawRightLine { get { return drawRightLine; } set { drawRightLine = value; Invalidate(); } }

        public Color FrameTopColor { get { return frameTopColor; } set { frameTopColor = value; Invalidate(); } }

        public Color FrameBottomColor { get { return frameBottomColor; } set { frameBottomColor = value; Invalidate(); } }

        public Color FrameLeftColor { get { return frameLeftColor; } set { frameLeftColor = value; Invalidate(); } }

        public Color FrameRightColor { get { return frameRightColor; } set { frameRightColor = value; Invalidate(); } }

        public Image Image { get { return image; } set { image = value; Invalidate(); } }

        public int ImageXPos { get { return imageXPos; } set { imageXPos = value; Invalidate(); } }

        public int ImageYPos { get { return imageYPos; } set { imageYPos = value; Invalidate(); } }

        public bool BackgroundImageEnabled { get { return backgroundImageEnabled; } set { backgroundImageEnabled = value; Invalidate(); } }

        public ImageAlign BackgroundImageAlign { get { return backgroundImageAlign; } set { backgroundImageAlign = value; Invalidate(); } }

        public StringAlignment HorizontalStringAlignment { get { return horizontalStringAlignment; } set { horizontalStringAlignment = value; Invalidate(); } }

        public StringAlignment VerticalStringAlignment { get { return verticalStringAlignment; } set { verticalStringAlignment = value; Invalidate(); } }

        /// <summary>Space between the frame and the painted gradient.</summary>
        public Padding InnerMargin { get { return innerMargin; } set { innerMargin = value; Invalidate(); } }

        /// <summary>Space around the caption text (after the image, when there is one).</summary>
        public Padding TextMargin { get { return textMargin; } set { textMargin = value; Invalidate(); } }

        /// <summary>
        /// Exposes the protected DoubleBuffered setting as a public property.
        /// </summary>
        public bool DoubleBufferedEnabled { get { return DoubleBuffered; } set { DoubleBuffered = value; } }

        /// <summary>The theme may set the gradient colours (ThemeColorManager.ThemeForm).</summary>
        public bool ThemesEnabled { get; set; }

        public bool Resizable { get; set; }

        /// <summary>Where the caption text ends, in pixels from the panel's left edge.</summary>
        public int TextWidth
        {
            get
            {
                int left = image != null ? imageXPos + image.Width : 0;
                return left + textMargin.Left + TextRenderer.MeasureText(Text ?? string.Empty, Font).Width;
            }
        }

        protected override void OnTextChanged(System.EventArgs e)
        {
            base.OnTextChanged(e);
            // The caption is painted by this panel, so a new Text needs a repaint.
            Invalidate();
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            Rectangle area = ClientRectangle;
            if (area.Width <= 0 || area.Height <= 0)
                return;
            // The base fill paints BackColor when the gradient is off, or when BackColor is
            // translucent so the parent shows through.
            if (BackColor.A < 255 || !drawGradient)
                base.OnPaintBackground(e);

            // With a 100x30 client area and a margin of 2 on every side, the gradient fills (2, 2,
            // 96, 26); margins that leave nothing skip the gradient.
            Rectangle inner = new Rectangle(area.Left + innerMargin.Left, area.Top + innerMargin.Top,
                area.Width - innerMargin.Horizontal, area.Height - innerMargin.Vertical);
            if (drawGradient && inner.Width > 0 && inner.Height > 0)
            {
                using (LinearGradientBrush brush = new LinearGradientBrush(inner, colorGradientStart, colorGradientEnd, gradientAngle))
                    e.Graphics.FillRectangle(brush, inner);
            }

            // The background image is drawn over the gradient, and only when it is both enabled
            // and set.
            if (backgroundImageEnabled && BackgroundImage != null)
                DrawBackgroundImage(e.Graphics, area);
        }

        private void DrawBackgroundImage(Graphics g, Rectangle area)
        {
            Image img = BackgroundImage;
            // Stretch fills the area, Center centres the image on both axes, Left centres it only
            // vertically, and every other value, None included, puts it at the top-left at its
            // natural size.
            switch (backgroundImageAlign)
            {
                case ImageAlign.Stretch:
                    g.DrawImage(img, area);
                    break;
                case ImageAlign.Center:
                    g.DrawImage(img, area.Left + (area.Width - img.Width) / 2, area.Top + (area.Height - img.Height) / 2, img.Width, img.Height);
                    break;
                case ImageAlign.Left:
                    g.DrawImage(img, area.Left, area.Top + (area.Height - img.Height) / 2, img.Width, img.Height);
                    break;
                default:
                    g.DrawImage(img, area.Left, area.Top, img.Width, img.Height);
                    break;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle area = ClientRectangle;
            int textLeft = area.Left;
            if (image != null)
            {
                e.Graphics.DrawImage(image, imageXPos, imageYPos, image.Width, image.Height);
                // textLeft is the image's right edge, so ImageXPos also acts as spacing before the
                // text; without an image, text starts at the left edge.
                textLeft = imageXPos + image.Width;
            }

            if (!string.IsNullOrEmpty(Text))
            {
                // For example, a 200-pixel-wide panel with textLeft 20 and a margin of 2 on each
                // side gives a text box at x 22 that is 176 pixels wide.
                RectangleF textArea = new RectangleF(textLeft + textMargin.Left, area.Top + textMargin.Top,
                    area.Right - textLeft - textMargin.Horizontal, area.Height - textMargin.Vertical);
                using (StringFormat format = new StringFormat())
                using (Brush brush = new SolidBrush(ForeColor))
                {
                    format.Alignment = horizontalStringAlignment;
                    format.LineAlignment = verticalStringAlignment;
                    // Text that does not fit ends with an ellipsis instead of being cut
                    // mid-character.
                    format.Trimming = StringTrimming.EllipsisCharacter;
                    e.Graphics.DrawString(Text, Font, brush, textArea, format);
                }
            }

            // Right and Bottom are exclusive, so the lines use Right - 1 and Bottom - 1 to stay
            // inside the panel; they are drawn last, over the image and text.
            DrawLine(e.Graphics, drawTopLine, frameTopColor, area.Left, area.Top, area.Right - 1, area.Top);
            DrawLine(e.Graphics, drawBottomLine, frameBottomColor, area.Left, area.Bottom - 1, area.Right - 1, area.Bottom - 1);
            DrawLine(e.Graphics, drawLeftLine, frameLeftColor, area.Left, area.Top, area.Left, area.Bottom - 1);
            DrawLine(e.Graphics, drawRightLine, frameRightColor, area.Right - 1, area.Top, area.Right - 1, area.Bottom - 1);
        }

        private static void DrawLine(Graphics g, bool draw, Color color, int x1, int y1, int x2, int y2)
        {
            if (!draw)
                return;
            using (Pen pen = new Pen(color))
                g.DrawLine(pen, x1, y1, x2, y2);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Screen coordinates are recorded because the panel's own coordinates shift while its
            // height changes, and Capture keeps mouse moves arriving when the pointer leaves the
            // panel.
            if (Resizable && e.Button == MouseButtons.Left && e.Y >= Height - ResizeGrip)
            {
                resizeStartY = Control.MousePosition.Y;
                resizeStartHeight = Height;
                Capture = true;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (resizeStartY >= 0)
                Height = System.Math.Max(MinimumSize.Height, resizeStartHeight + Control.MousePosition.Y - resizeStartY);
            else
                Cursor = Resizable && e.Y >= Height - ResizeGrip ? Cursors.SizeNS : Cursors.Default;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (resizeStartY >= 0)
            {
                // Ends the drag and releases the mouse, so later moves only update the cursor.
                resizeStartY = -1;
                Capture = false;
            }
        }
    }
}
