using System.Windows.Forms;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// The Designer's tool strip button; a plain ToolStripButton.
    /// </summary>
    public class PKToolStripButton : ToolStripButton
    {
    }
}
