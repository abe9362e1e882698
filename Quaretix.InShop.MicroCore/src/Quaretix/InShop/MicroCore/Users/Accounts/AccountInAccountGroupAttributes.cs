using System;

namespace Quaretix.InShop.MicroCore.Users.Accounts
{
	/// <summary>
	/// Membership of one account in one account group.
	/// IDRow is the primary key (int.MinValue until the record is stored).
	/// </summary>
	[Serializable]
	public class AccountInAccountGroupAttributes : BaseAttributes
	{
		public int IDRow = int.MinValue;
		public int IDAccount = int.MinValue;
		public int IDAccountGroup = int.MinValue;

		public override int GetPrimaryKey()
		{
			return IDRow;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDRow = Value;
		}
	}
}
