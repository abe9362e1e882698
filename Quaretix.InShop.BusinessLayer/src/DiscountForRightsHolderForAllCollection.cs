/*
 * Subclass of DiscountForRightsHolderCollection with no members of its own; one constructor
 * forwards a name and the other forwards a discount type, which the base turns into a filter only
 * when it is positive.
 */
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.BusinessLayer
{
	public class DiscountForRightsHolderForAllCollection : DiscountForRightsHolderCollection
	{
		///Inicializace kolekce DiscountForRightsHolderForAllCollection
		public DiscountForRightsHolderForAllCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName)
		{

		}

		public DiscountForRightsHolderForAllCollection(BusinessCore core, short discountType)
			: base(core, discountType)
		{

		}
	}
}
