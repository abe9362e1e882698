/*
 * Typed collection of DecidedProductProperty objects on top of BasicCollection: the indexer casts
 * what GetObject returns, and Get_Module hands back the core's base module. The item variant only
 * passes its constructor arguments through.
 */
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer {
	public class DecidedProductPropertyCollection : BasicCollection {
		public DecidedProductPropertyCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner) : base(inpBussinessCore, inpName, Owner) { }
		public DecidedProductPropertyCollection(BasicCollection inParentCollection): base(inParentCollection) {}

    internal override Quaretix.InShop.MicroCore.BaseModule Get_Module() {
      return _BusinessCore.MicroCore.Bases.BaseModule;
    }

    /// <summary>
    /// The cast throws InvalidCastException if the stored object is not a DecidedProductProperty.
    /// </summary>
    public DecidedProductProperty this[int index]
    {
      get { return (DecidedProductProperty) GetObject(index); }
    }
  }

  public class DecidedProductPropertyCollectionForItem : DecidedProductPropertyCollection {
    public DecidedProductPropertyCollectionForItem(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner) : base(inpBussinessCore, inpName, Owner) {}
    public DecidedProductPropertyCollectionForItem(BasicCollection inParentCollection) : base(inParentCollection) {}
  }
}
