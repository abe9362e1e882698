using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	///Kolekce DiscountForRightsHolder patřící konkrétnímu objektu Owner.
	public class DiscountForRightsHolderCollectionForRH : DiscountForRightsHolderCollection
	{

		/// Inicializace kolekce DiscountForRightsHolderCollectionForRH
		public DiscountForRightsHolderCollectionForRH(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner)
		{
		}

		/// Inicializace kolekce DiscountForRightsHolderCollectionForRH
		public DiscountForRightsHolderCollectionForRH(BasicCollection inParentCollection)
			: base(inParentCollection)
		{
		}
	}
}
