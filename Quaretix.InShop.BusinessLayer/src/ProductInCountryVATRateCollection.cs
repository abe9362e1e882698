/*
 * A collection of per-country VAT rate entries for products, read by index or searched by country;
 * it reports the catalogue's price discount module as its module.
 */
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.BusinessLayer {
  public class ProductInCountryVATRateCollection : BasicCollection {
    public ProductInCountryVATRateCollection(BusinessCore inpBussinessCore, string inpName)
      : base(inpBussinessCore, inpName) {
    }
    public ProductInCountryVATRateCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
      : base(inpBussinessCore, inpName, Owner) {
    }

    public ProductInCountryVATRateCollection(BasicCollection inParentCollection)
      : base(inParentCollection) {
    }

    public ProductInCountryVATRateCollection(BusinessCore inpBussinessCore, Quaretix.InShop.MicroCore.ObjectAttributesList objAttrsList, BaseBusinessObject Owner)
      : base(inpBussinessCore, objAttrsList, Owner) {
    }

    /// <summary>
    /// Linear scan on IDCountry that returns the first match, or null when no entry matches.
    /// </summary>
    public ProductInCountryVATRate FindCountry(Country country) {
      for (int i = 0; i < this.Count; i++) {
        if (this[i].IDCountry == country.IDCountry)
          return this[i];
      }
      return null;
    }

    internal override Quaretix.InShop.MicroCore.BaseModule Get_Module() {
      return _BusinessCore.MicroCore.Catalogue.Prices.Discount;
    }
    /// <summary>
    /// Casts each stored object to ProductInCountryVATRate.
    /// </summary>
    public ProductInCountryVATRate this[int index] {
      get {
        return (ProductInCountryVATRate)GetObject(index);
      }
    }
  }
}
