using System.Windows.Forms;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// The Designer's combo box; a plain ComboBox.
    /// </summary>
    public class AVComboBox : ComboBox
    {
    }
}
