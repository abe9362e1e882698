/*
 * A collection whose indexer returns items cast to ProductInDiscount and whose module is the
 * catalogue's price discount module.
 */
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.BusinessLayer {
  public class ProductInCountryVATRateCollectionForExchange : BasicCollection {
    public ProductInCountryVATRateCollectionForExchange(BusinessCore inpBussinessCore, string inpName)
      : base(inpBussinessCore, inpName) {
    }

    public ProductInCountryVATRateCollectionForExchange(BasicCollection inParentCollection)
      : base(inParentCollection) {
    }

    internal override Quaretix.InShop.MicroCore.BaseModule Get_Module() {
      return _BusinessCore.MicroCore.Catalogue.Prices.Discount;
    }
    public ProductInDiscount this[int index] {
      get {
        return (ProductInDiscount)GetObject(index);
      }
    }
  }
}
