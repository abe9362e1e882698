/*
 * Adds a caption to a CurrencyEdit by creating a ControlLabel bound to this control and forwarding
 * the label's text, font, position and spacing through its own properties, so setting LabelText or
 * the others only changes that ControlLabel.
 */
using System.Drawing;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// CurrencyEdit with its caption (LabelText) beside it.
    /// </summary>
    public class LabeledCurrencyEdit : CurrencyEdit
    {
        private readonly ControlLabel caption;

        public LabeledCurrencyEdit()
        {
            caption = new ControlLabel(this);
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
    }
}
