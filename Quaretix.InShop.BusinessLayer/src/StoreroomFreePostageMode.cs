namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// When delivery from a storeroom is free (merchant attribute, stored by name).
	/// </summary>
	public enum StoreroomFreePostageMode
	{
		NEVER = 0
	}
}
