namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Options of a special product import (BusinessCore.SpecialProductImport, set by the import
	/// for its run): which levels, supplier, properties and languages the imported products get or
	/// keep.
	/// </summary>
	public class SpecialProductImport
	{
		/// <summary>
		/// How products leave the levels they are no longer imported into.
		/// </summary>
		public enum EnumDropWay
		{
			RemoveCatalog,
			RemoveCatalogIfInDepartment,
			RemoveInDepartment
		}

		public bool AssignOnlyNew;
		public bool DropOldInLevels;
		public EnumDropWay DropWay;
		public Level MainLevel;
		public Level MainLevelForCategories;
		public Supplier Supplier;
		public bool WriteSupplier;
		/// <summary>
		/// Property IDs of the imported parameter slots; 0 or less is an unused slot.
		/// </summary>
		public int[] ImportedProperties;
		public bool PreserveEndPrices;
		/// <summary>
		/// IDs of the languages whose texts an import keeps.
		/// </summary>
		public string[] PreserveLanguages;
		public bool KeepAmountInStoreValidity;
		public bool JoinDifferentStorerooms;

		/// <summary>
		/// True when the import assigns the products to levels (a main level is given), so the
		/// products' level paths are replaced.
		/// </summary>
		public bool IsSpecialInlevelsImport
		{
			get { return MainLevel != null || MainLevelForCategories != null; }
		}
	}
}
