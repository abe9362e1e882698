using System;

namespace Quaretix.InShop.MicroCore.Users.Accounts
{
	/// <summary>
	/// Stored fields of an account group.
	/// IDAccountGroup is the primary key (int.MinValue until the record is stored).
	/// </summary>
	[Serializable]
	public class AccountGroupAttributes : ISObjectBaseAttributes
	{
		public int IDAccountGroup = int.MinValue;
		public short Type = 0;
		public int IDPriceList = int.MinValue;
		public int IDRightsHolder = int.MinValue;

		public override int GetPrimaryKey()
		{
			return IDAccountGroup;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDAccountGroup = Value;
		}
	}
}
