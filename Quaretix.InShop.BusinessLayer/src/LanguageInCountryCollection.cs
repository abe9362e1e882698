/*
 * Declares a small filter holder and a typed collection of LanguageInCountry items.
 * ParamValueFilter pairs a Property with a value and a comparison operator string that defaults to
 * "=". LanguageInCountryCollection passes each constructor straight to BasicCollection and adds a
 * typed indexer. LanguageInCountryCollectionForCountry only narrows the owner parameter to
 * Country.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    public class ParamValueFilter
    {
        public Property Parameter;
        public object Value;
        public string Operator = "=";
    }

    public class LanguageInCountryCollection : BasicCollection
    {
        public LanguageInCountryCollection(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName)
        {}

        public LanguageInCountryCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner) : base(inpBussinessCore, inpName, Owner)
        {}

        public LanguageInCountryCollection(BasicCollection inParentCollection) : base(inParentCollection)
        {}

        public LanguageInCountryCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList, BaseBusinessObject Owner) : base(inpBussinessCore, objAttrsList, Owner)
        {}

        /// <summary>
        /// Hides the base indexer with new and casts the result of GetObject. An item that is not a
        /// LanguageInCountry makes the cast throw InvalidCastException.
        /// </summary>
        public new LanguageInCountry this[int index] { get { return (LanguageInCountry)this.GetObject(index); } }
    }

    public class LanguageInCountryCollectionForCountry : LanguageInCountryCollection
    {
        public LanguageInCountryCollectionForCountry(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName)
        { }

        public LanguageInCountryCollectionForCountry(BusinessCore inpBussinessCore, string inpName, Country Owner) : base(inpBussinessCore, inpName, Owner)
        { }

        public LanguageInCountryCollectionForCountry(BasicCollection inParentCollection) : base(inParentCollection)
        { }

        public LanguageInCountryCollectionForCountry(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList, Country Owner) : base(inpBussinessCore, objAttrsList, Owner)
        { }

    }
}
