using System.Windows.Forms;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
    /// <summary>
    /// TODO
    /// </summary>
    public class ExchangeSchemaSetuperForm : Form
    {
    }
}
