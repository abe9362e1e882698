/*
 * Button that swaps in hover colours on mouse enter and restores the saved ones on mouse leave.
 * OnMouseEnter saves the current colours before changing them, and the hovering flag ties the two
 * handlers together so the saved colours are only taken once per hover.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Button that takes SelectedColor as background and SelectedTextColor as text colour while
    /// the mouse is over it. With ThemingDisabled the colours stay as they are.
    /// </summary>
    public class PKHoverButton : Button
    {
        private Color normalBackColor;
        private Color normalForeColor;
        private bool hovering;

        public PKHoverButton()
        {
            // Color.Empty leaves the matching colour unchanged while hovering.
            SelectedColor = Color.Empty;
            SelectedTextColor = Color.Empty;
        }

        public Color SelectedColor { get; set; }

        public Color SelectedTextColor { get; set; }

        public bool ThemingDisabled { get; set; }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            // A second enter without a leave would otherwise save the hover colours as the normal
            // ones.
            if (ThemingDisabled || hovering)
                return;
            hovering = true;
            normalBackColor = BackColor;
            normalForeColor = ForeColor;
            if (SelectedColor != Color.Empty)
                BackColor = SelectedColor;
            if (SelectedTextColor != Color.Empty)
                ForeColor = SelectedTextColor;
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // Restoring depends on hovering alone, so colours changed on entry are put back even
            // if ThemingDisabled was set meanwhile; a colour set by code during the hover is
            // overwritten.
            if (!hovering)
                return;
            hovering = false;
            BackColor = normalBackColor;
            ForeColor = normalForeColor;
        }
    }
}
