using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Codebooks
{
    public partial class BaseCodebook
    {
        /// <summary>
        /// What a list's items are dragged as: the kind of items (DragName, e.g. "PRODUCT"), the
        /// items and the control they are dropped on.
        /// </summary>
        public class DragData
        {
            public string DragName;

            public BaseBusinessObject[] Data;

            public Control Target;
        }
    }
}
