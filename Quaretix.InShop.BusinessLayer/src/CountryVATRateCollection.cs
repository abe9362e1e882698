/*
 * Holds CountryVATRate objects bound to the PriceList module and offers linear lookups by VAT rate
 * ID or country ID. Caching is always allowed in XML feed mode and otherwise left to the base
 * collection.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    public class CountryVATRateCollection : BasicCollection
    {
        public CountryVATRateCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner) 
            : base(inpBussinessCore, inpName, Owner) { }

        public CountryVATRateCollection(BasicCollection inParentCollection)
            : base(inParentCollection) { }

        internal override BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Catalogue.Prices.PriceList;
        }

        public CountryVATRate this[int index]
        {
            get
            {
                return (CountryVATRate)GetObject(index);
            }
        }

        /// <summary>
        /// Scans from index 0 and returns the first item whose IDVATRate matches. It returns null
        /// when none match or the collection is empty.
        /// </summary>
        public CountryVATRate FindValueByVATRate(int VATRateID)
        {
            for (int _Index =0; _Index < Count; _Index++)
            {
                if (this[_Index].IDVATRate == VATRateID) return this[_Index];
            }
            return null;
        }

        /// <summary>
        /// Returns the first item for the country, or null. Later duplicates are never reached.
        /// </summary>
        public CountryVATRate FindValueByCountry(int IDCountry)
        {
            for (int _Index = 0; _Index < Count; _Index++)
            {
                if (this[_Index].IDCountry == IDCountry) return this[_Index];
            }
            return null;
        }

        public override bool CanBeCached()
        {
            // XML feed mode forces caching on, whatever the base would decide.
            if (_BusinessCore.XmlFeedMode) return true;
            return base.CanBeCached();
        }
    }
}
