using System;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Codebooks
{
    /// <summary>
    /// The editor of a price list in the list's edit form: its code, description and kind.
    /// </summary>
    public class PriceListsCodebookEdit : CodebookEditControl
    {
        public PriceListsCodebookEdit()
        {
            AddField("TextID", true);
            AddField("Description", false);
            AddField("Type", true, typeof(PriceList.EnumPriceListType));
        }

        protected override Type ItemType
        {
            get { return typeof(PriceList); }
        }

        protected override BaseBusinessObject NewItem()
        {
            return new PriceList(Infrastructure.BusinessCore);
        }
    }
}
