namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Cache keys and times used by the business objects.
	/// </summary>
	public static class BusinessConst
	{
		/// <summary>
		/// Cache id under which the catalogue lists (manufacturers) are kept.
		/// </summary>
		public const string CACHE_PREFIX_CATEGORY = "Category";

		/// <summary>
		/// How long the manufacturer lists stay cached, in minutes.
		/// </summary>
		public const int CACHE_MANUFACTURERS_CACHE_TIME = 60;
	}
}
