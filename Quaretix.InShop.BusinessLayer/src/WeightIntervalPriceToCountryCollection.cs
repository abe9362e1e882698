/*
 * Gives the base collection's rows back as WeightIntervalPriceToCountry objects through a typed
 * indexer; both constructors only forward to BasicCollection, and Get_Module hands the base the
 * Orders PaymentMethod module.
 */
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.BusinessLayer
{
  /// <summary>
  /// Typed indexer over the rows of one WeightInterval's per-country prices.
  /// </summary>
  public class WeightIntervalPriceToCountryCollection : BasicCollection
  {
     public WeightIntervalPriceToCountryCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner) : base(inpBussinessCore, inpName, Owner) { }
     public WeightIntervalPriceToCountryCollection(BasicCollection inParentCollection) : base(inParentCollection) { }


    internal override BaseModule Get_Module() { return _BusinessCore.MicroCore.Orders.PaymentMethod; }

    /// <summary>
    /// The cast throws InvalidCastException if GetObject returns an object of another type.
    /// </summary>
    public new WeightIntervalPriceToCountry this[int index]
    { get { return (WeightIntervalPriceToCountry)GetObject(index); } }
  }
}
