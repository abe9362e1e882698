/*
 * Collects OrderedProductCode objects, with a typed indexer and a search by linked CodeInProduct.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer 
{
  public class OrderedProductCodeCollection : BasicCollection
  {
		public OrderedProductCodeCollection(BusinessCore inpBussinessCore, string inpName):base(inpBussinessCore,inpName)
		{
		}

    public OrderedProductCodeCollection(BusinessCore inpBussinessCore, string inpName, OrderedProduct Owner)
      : base(inpBussinessCore, inpName, Owner)
    {

    }

    public OrderedProductCodeCollection(BasicCollection parentCollection)
      : base(parentCollection)
    { }


    /// <summary>
    /// Scans the items in order and returns the first one whose IDCodeInProduct equals the given
    /// code's ID, or null if none matches; codeInProduct must not be null.
    /// </summary>
    public OrderedProductCode FindByCodeInProduct(CodeInProduct codeInProduct) {
      for (int i = 0; i < Count; i++) {
        if (this[i].IDCodeInProduct == codeInProduct.IDCodeInProduct)
          return this[i];
      }
      return null;
    }



    public OrderedProductCode this[int index]
    {
      get
      {
        return (OrderedProductCode) GetObject(index);
      }
    }
  }
}
