using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Business kolekce pro slevy typu "znackove speciální slevy k zákaznické roli". 
	/// Uchovává je v kolekci "SpecialDiscountCollectionForRole".
	/// </summary>
	public class SpecialDiscountCollectionForRole : DiscountCollection
	{
		/// <summary>
		/// Every constructor that takes an owner, a name or a parent fixes the type to SPECIAL so
		/// that only special discounts are held.
		/// </summary>
		public SpecialDiscountCollectionForRole(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName)
		{
			DiscountType = EnumDiscountType.SPECIAL;
		}

		/// <summary>
		/// Inicializace kolekce.
		/// </summary>
		public SpecialDiscountCollectionForRole(BusinessCore inpBussinessCore, string inpName, Role Owner)
			: base(inpBussinessCore, inpName, Owner)
		{
			DiscountType = EnumDiscountType.SPECIAL;
		}

		/// <summary>
		/// Inicializace kolekce.
		/// </summary>
		public SpecialDiscountCollectionForRole(BasicCollection inParentCollection)
			: base(inParentCollection)
		{
			DiscountType = EnumDiscountType.SPECIAL;
		}

		/// <summary>
		/// Inicializace kolekce.
		/// </summary>
		public SpecialDiscountCollectionForRole(BusinessCore inpBussinessCore, ObjectAttributesList objAttrs)
			: base(inpBussinessCore, objAttrs)
		{
		}
	}
}
