/*
 * Codebook condition for price lists. The base class keeps the keys string and the item list, and
 * this class supplies the empty-selection text and exposes that list as PriceLists.
 */
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.GUI.Components;
using System.Collections.Generic;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
    public class PricelistCondition : CodebookCondition<PriceList>
    {
        public PricelistCondition(string keys, List<PriceList> pricelists) : base(keys, pricelists) { }

        protected override string getEmptyText()
        {
            return "Vybrat ceníky";
        }

        public List<PriceList> PriceLists
        {
            get { return MainItems; }
        }
    }
}
