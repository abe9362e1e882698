/*
 * Codebook condition for currencies. The base class keeps the keys string and the item list, and
 * this class supplies the empty-selection text and exposes that list as Currencies.
 */
using System.Collections.Generic;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.GUI.Components;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
    public class CurrencyCondition : CodebookCondition<Currency>
    {
        public CurrencyCondition(string keys, List<Currency> currencies) : base(keys, currencies) { }

        protected override string getEmptyText()
        {
            return "Vybrat měny";
        }

        public List<Currency> Currencies
        {
            get { return MainItems; }
        }
    }
}
