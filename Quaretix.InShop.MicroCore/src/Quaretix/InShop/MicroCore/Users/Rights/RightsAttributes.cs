using System;

namespace Quaretix.InShop.MicroCore.Users.Rights
{
	/// <summary>
	/// One right of a rights holder to a function class, optionally for one object.
	/// IDRight is the primary key (int.MinValue until the record is stored).
	/// </summary>
	[Serializable]
	public class RightsAttributes : BaseAttributes
	{
		public int IDRight = int.MinValue;
		public int IDRightsHolder = int.MinValue;
		public int IDFunctionClass = int.MinValue;
		public int IDISObject = int.MinValue;
		public bool Right = false;

		public override int GetPrimaryKey()
		{
			return IDRight;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDRight = Value;
		}
	}
}
