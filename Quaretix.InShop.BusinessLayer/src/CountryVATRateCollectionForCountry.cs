/*
 * Adds a text form to the country VAT rate collection, listing each rate's VAT description and
 * value in collection order.
 */
using System.Text;

namespace Quaretix.InShop.BusinessLayer
{
    public class CountryVATRateCollectionForCountry : CountryVATRateCollection
    {
        public CountryVATRateCollectionForCountry(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner) 
            : base(inpBussinessCore, inpName, Owner) { }

        public CountryVATRateCollectionForCountry(BasicCollection inParentCollection)
            : base(inParentCollection) { }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder(); 
            for (int _Index = 0; _Index < Count; _Index++)
            {
                CountryVATRate currentVatRate = this[_Index];
                // Uses the "r" round-trip format, so the value is not rounded. With descriptions A
                // and B and rates 21 and 15, the output is "A:21;B:15". The separator goes only
                // between entries, and an empty collection gives "".
                string currentString = currentVatRate.VATRate.Description + ":" + currentVatRate.Rate.ToString("r");
                if (_Index > 0) sb.Append(';');
                sb.Append(currentString);
            }
            return sb.ToString();
        }
    }
}
