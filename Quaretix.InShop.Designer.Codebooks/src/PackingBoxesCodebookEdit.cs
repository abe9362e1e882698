using System;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Codebooks
{
    /// <summary>
    /// The editor of a packing box in the list's edit form: its code, sizes, weights, price, categories, note and order.
    /// </summary>
    public class PackingBoxesCodebookEdit : CodebookEditControl
    {
        public PackingBoxesCodebookEdit()
        {
            AddField("Code", true);
            AddField("Length", false);
            AddField("Width", false);
            AddField("Height", false);
            AddField("Weight", false);
            AddField("MaxWeight", false);
            AddField("Price", false);
            AddField("SizeCategory", false);
            AddField("StrengthCategory", false);
            AddField("Remark", false);
            AddField("Ordering", false);
        }

        protected override Type ItemType
        {
            get { return typeof(PackingBox); }
        }

        protected override BaseBusinessObject NewItem()
        {
            return new PackingBox(Infrastructure.BusinessCore);
        }
    }
}
