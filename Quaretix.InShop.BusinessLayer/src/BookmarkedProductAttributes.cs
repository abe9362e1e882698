using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Stored fields of a bookmarked product: the account and the product it marks. IDRow is the
	/// primary key (int.MinValue until the record is stored).
	/// </summary>
	[Serializable]
	public class BookmarkedProductAttributes : BaseAttributes
	{
		public int IDRow = int.MinValue;
		public int IDAccount = int.MinValue;
		public int IDProduct = int.MinValue;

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
