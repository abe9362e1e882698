using Quaretix.InShop.MicroCore;


namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// The numbers are fixed and explicit. UNREAD is 0, the default, and UNCHANGED is 5.
	/// </summary>
	public enum EnumSaveState : int
	{
		UNREAD = 0,
		INSERTED = 1,
		UPDATED = 2,
		DELETED = 3,
		FORCEDELETED = 4,
		UNCHANGED = 5
	}
}
