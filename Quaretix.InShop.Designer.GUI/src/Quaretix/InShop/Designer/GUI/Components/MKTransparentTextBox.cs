using System.Windows.Forms;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Borderless text box that may take a transparent BackColor, for text shown on a coloured
    /// background.
    /// </summary>
    public class MKTransparentTextBox : TextBox
    {
        public MKTransparentTextBox()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            BorderStyle = BorderStyle.None;
        }
    }
}
