using System.Windows.Forms;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// The Designer's tab control; a plain TabControl.
    /// </summary>
    public class MKTabControl : TabControl
    {
    }
}
