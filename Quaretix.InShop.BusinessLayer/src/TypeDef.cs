namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Marker values of the business objects' fields.
	/// </summary>
	public static class TypeDef
	{
		/// <summary>
		/// A numeric field that holds no value (the int.MinValue the attribute fields start with
		/// and read from NULL columns).
		/// </summary>
		public const double NullValue = int.MinValue;
	}
}
