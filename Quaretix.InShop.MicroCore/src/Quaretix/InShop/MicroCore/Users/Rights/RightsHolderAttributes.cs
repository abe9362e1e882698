using System;

namespace Quaretix.InShop.MicroCore.Users.Rights
{
	/// <summary>
	/// A rights holder (account, group or role) and its kind.
	/// IDRightsHolder is the primary key (int.MinValue until the record is stored).
	/// </summary>
	[Serializable]
	public class RightsHolderAttributes : BaseAttributes
	{
		public int IDRightsHolder = int.MinValue;
		public EnumRightHolderType HolderType;

		public override int GetPrimaryKey()
		{
			return IDRightsHolder;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDRightsHolder = Value;
		}
	}
}
