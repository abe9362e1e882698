namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Kind of a storeroom (Storeroom.Type, short).
	/// </summary>
	public enum StoreroomTypeEnum
	{
		MAIN_OFFICE = 0,
		BRANCH_OFFICE,
		SHOP,
		SHOWROOM,
		PICKUP_POINT
	}
}
