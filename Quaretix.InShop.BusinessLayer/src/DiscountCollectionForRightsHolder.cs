/*
 * Discount collection bound to a rights holder; every constructor only forwards its arguments to
 * DiscountCollection, and the one without an owner is protected.
 */
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.BusinessLayer
{
	public class DiscountCollectionForRightsHolder : DiscountCollection
	{
		protected DiscountCollectionForRightsHolder(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName)
		{
		}

		public DiscountCollectionForRightsHolder(BusinessCore inpBussinessCore, string inpName, RightsHolder Owner)
			: base(inpBussinessCore, inpName, Owner)
		{
		}

		public DiscountCollectionForRightsHolder(BasicCollection inParentCollection)
			: base(inParentCollection)
		{
		}

		public DiscountCollectionForRightsHolder(BusinessCore inpBussinessCore, ObjectAttributesList objAttrs)
			: base(inpBussinessCore, objAttrs) { }
	}
}
