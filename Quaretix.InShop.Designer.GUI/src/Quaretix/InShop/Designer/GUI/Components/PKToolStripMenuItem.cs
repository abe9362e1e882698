/*
 * Menu item that reserves extra width for AddText in GetPreferredSize and paints that text
 * right-aligned in OnPaint after the normal item; setting AddText invalidates the item to repaint
 * it.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Menu item with an additional text (AddText, e.g. a count) drawn at its right edge.
    /// </summary>
    public class PKToolStripMenuItem : ToolStripMenuItem
    {
        private string addText;

        public string AddText
        {
            get { return addText; }
            set { addText = value; Invalidate(); }
        }

        public override Size GetPreferredSize(Size constrainingSize)
        {
            Size size = base.GetPreferredSize(constrainingSize);
            if (!string.IsNullOrEmpty(addText))
                size.Width += TextRenderer.MeasureText(addText, Font).Width + 8;
            return size;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (string.IsNullOrEmpty(addText))
                return;
            // The area stops 8 pixels short of the right edge and spans the full height for
            // vertical centring.
            Rectangle area = new Rectangle(0, 0, Width - 8, Height);
            TextRenderer.DrawText(e.Graphics, addText, Font, area, Enabled ? SystemColors.GrayText : SystemColors.InactiveCaptionText,
                TextFormatFlags.Right | TextFormatFlags.VerticalCenter);
        }
    }
}
