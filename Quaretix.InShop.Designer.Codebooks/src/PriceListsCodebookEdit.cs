using System;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Codebooks
{
    /// <summary>
    /// The editor of a price list in the list's edit form: its description (its text id) and kind.
    /// </summary>
    public class PriceListsCodebookEdit : CodebookEditControl
    {
        public PriceListsCodebookEdit()
        {
            AddField("Description", true);
            AddField("Type", true, typeof(PriceList.EnumPriceListType));
        }

        protected override Type ItemType
        {
            get { return typeof(PriceList); }
        }

        /// <summary>A new price list; in a supplier's list, of that supplier.</summary>
        protected override BaseBusinessObject NewItem()
        {
            PriceList priceList = new PriceList(Infrastructure.BusinessCore);
            MasterEditForm form = MasterEditForm as MasterEditForm;
            SupplierPriceListsCodebook codebook = form == null ? null : form.Codebook as SupplierPriceListsCodebook;
            if (codebook != null && codebook.Supplier != null)
                priceList.Supplier = codebook.Supplier;
            return priceList;
        }
    }
}
