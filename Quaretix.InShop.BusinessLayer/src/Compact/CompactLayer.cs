namespace Quaretix.InShop.BusinessLayer.Compact
{
	/// <summary>
	/// Creates the compact objects the business objects fill.
	/// </summary>
	public static class CompactLayer
	{
		public static BaseCompactObject CreateBaseCompactObject()
		{
			return new BaseCompactObject();
		}

		public static ISObjectBaseCompactObject CreateISObjectBaseCompactObject()
		{
			return new ISObjectBaseCompactObject();
		}
	}
}
