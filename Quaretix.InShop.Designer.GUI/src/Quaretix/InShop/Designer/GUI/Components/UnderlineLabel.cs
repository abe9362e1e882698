/*
 * Paints the label's text as usual, then a horizontal gradient bar over it at a set position.
 * Every appearance setter stores its value and calls Invalidate, so a change shows on the next
 * paint.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Label underlined by a gradient line GradientHeight pixels high, starting at LineStartLeft,
    /// LineStartTop and running GradientLength percent of the label's width, from
    /// GradientStartColor fading to GradientEndColor.
    /// </summary>
    public class UnderlineLabel : Label
    {
        private Color gradientStartColor = Color.CornflowerBlue;
        private Color gradientEndColor = Color.White;
        private int gradientHeight = 1;
        private int gradientLength = 80;
        private int lineStartLeft;
        private int lineStartTop = 14;

        public Color GradientStartColor { get { return gradientStartColor; } set { gradientStartColor = value; Invalidate(); } }

        public Color GradientEndColor { get { return gradientEndColor; } set { gradientEndColor = value; Invalidate(); } }

        public int GradientHeight { get { return gradientHeight; } set { gradientHeight = value; Invalidate(); } }

        /// <summary>Length of the line in percent of the label's width.</summary>
        public int GradientLength { get { return gradientLength; } set { gradientLength = value; Invalidate(); } }

        public int LineStartLeft { get { return lineStartLeft; } set { lineStartLeft = value; Invalidate(); } }

        public int LineStartTop { get { return lineStartTop; } set { lineStartTop = value; Invalidate(); } }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The length counts only the width to the right of the line's start, with integer
            // division. For example, Width 200, LineStartLeft 10 and GradientLength 80 give 190 *
            // 80 / 100 = 152 pixels.
            int length = (Width - lineStartLeft) * gradientLength / 100;
            // A gradient brush cannot be made from an empty rectangle, so a zero or negative
            // height or length draws nothing.
            if (gradientHeight <= 0 || length <= 0)
                return;
            Rectangle line = new Rectangle(lineStartLeft, lineStartTop, length, gradientHeight);
            // The brush is one pixel wider than the filled line, so the last pixel stays inside
            // the gradient instead of where the tiled brush starts over with the start colour.
            // Angle 0 fades from left to right.
            using (LinearGradientBrush brush = new LinearGradientBrush(new Rectangle(line.Left, line.Top, line.Width + 1, line.Height), gradientStartColor, gradientEndColor, 0f))
                e.Graphics.FillRectangle(brush, line);
        }
    }
}
