/*
 * Codebook condition over two item types, price lists and currencies, both taken from one keys
 * string. It supplies its own empty-selection text and exposes the base class's two item lists as
 * PriceLists and Currencies.
 */
using System.Collections.Generic;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.GUI.Components;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
    public class PriceListAndCurrencyCondition : CodebookCondition<PriceList, Currency>
    {
        public PriceListAndCurrencyCondition(string keys, List<PriceList> pricelists, List<Currency> currencies) : base(keys, pricelists, currencies) { }

        protected override string getEmptyText()
        {
            return "Vybrat ceníky a měny";
        }

        public List<PriceList> PriceLists
        {
            get { return MainItems1; }
        }

        public List<Currency> Currencies
        {
            get { return MainItems2; }
        }
    }
}
