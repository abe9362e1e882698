using System.Windows.Forms;

namespace Quaretix.InShop.Designer.GUI.Components
{
    public class MKThumbnailTool : UserControl
    {
    }
}
