namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Password hash methods; parsed from the number stored in the hash text, so the order is fixed.
	/// </summary>
	public enum EnumHashPasswordMethod
	{
		MD5 = 0,
		PBKDF2 = 1,
		BCRYPT = 2
	}
}
