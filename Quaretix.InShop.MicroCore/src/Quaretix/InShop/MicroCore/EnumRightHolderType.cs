namespace Quaretix.InShop.MicroCore
{
	/// <summary>
	/// Kind of a rights holder (RightsHolderAttributes.HolderType): an account (user) or an account
	/// group.
	/// </summary>
	public enum EnumRightHolderType
	{
		ACCOUNT = 1,
		ACCOUNTGROUP = 2,
		USER = ACCOUNT,
		GROUP = ACCOUNTGROUP
	}
}
