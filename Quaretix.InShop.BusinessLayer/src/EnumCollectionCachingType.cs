namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// What a collection keeps in the cache.
	/// </summary>
	public enum EnumCollectionCachingType
	{
		ObjectDataList = 0
	}
}
