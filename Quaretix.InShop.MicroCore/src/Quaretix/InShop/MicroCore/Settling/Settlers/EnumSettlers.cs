namespace Quaretix.InShop.MicroCore.Settling.Settlers
{
	/// <summary>
	/// Kinds of the extra pays of an ordered product (ExtraPay.IDExtraPayType in the extra pay XML):
	/// settling, author's fee and three user extra pays (delivery, underbuy, small material).
	/// </summary>
	public enum EnumSettlers
	{
		SETTLING_EXTRAPAY = 1,
		AUTHOR_EXTRAPAY = 2,
		USER_EXTRAPAY1 = 3,
		USER_EXTRAPAY2 = 4,
		USER_EXTRAPAY3 = 5
	}
}
