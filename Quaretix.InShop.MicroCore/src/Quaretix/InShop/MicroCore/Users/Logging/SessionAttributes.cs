using System;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.MicroCore.Users.Logging
{
	/// <summary>
	/// A login session of an account.
	/// IDSession is the primary key (int.MinValue until the record is stored).
	/// </summary>
	[Serializable]
	public class SessionAttributes : BaseAttributes
	{
		public int IDSession = int.MinValue;
		public int IDAccount = int.MinValue;
		public DateTime LoggedIn = DBEngine.DATETIME_NULL_VALUE;
		public DateTime LoggedOut = DBEngine.DATETIME_NULL_VALUE;
		public bool Active = false;

		public override int GetPrimaryKey()
		{
			return IDSession;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDSession = Value;
		}
	}
}
