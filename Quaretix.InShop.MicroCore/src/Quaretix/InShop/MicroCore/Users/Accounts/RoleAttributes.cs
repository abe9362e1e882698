using System;

namespace Quaretix.InShop.MicroCore.Users.Accounts
{
	/// <summary>
	/// Stored fields of a role (a rights holder with a name).
	/// IDRole is the primary key (int.MinValue until the record is stored).
	/// </summary>
	[Serializable]
	public class RoleAttributes : ISObjectBaseAttributes
	{
		public int IDRole = int.MinValue;
		public int IDRightsHolder = int.MinValue;

		public override int GetPrimaryKey()
		{
			return IDRole;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDRole = Value;
		}
	}
}
