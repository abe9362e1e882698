namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Marker values of properties; NOT_LOADED is the int.MinValue a numeric attribute holds before it is
	/// set.
	/// </summary>
	public enum EnumProperties
	{
		NOT_LOADED = int.MinValue
	}
}
