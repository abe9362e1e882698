using System.Windows.Forms;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// The Designer's date picker; a plain DateTimePicker.
    /// </summary>
    public class AVDateTimePicker : DateTimePicker
    {
    }
}
