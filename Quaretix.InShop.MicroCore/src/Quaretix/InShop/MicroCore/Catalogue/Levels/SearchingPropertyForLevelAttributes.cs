using System;

namespace Quaretix.InShop.MicroCore.Catalogue.Levels
{
	/// <summary>
	/// A property offered for parametric search in a level.
	/// IDRow is the primary key (int.MinValue until the record is stored).
	/// </summary>
	[Serializable]
	public class SearchingPropertyForLevelAttributes : BaseAttributes
	{
		public int IDRow = int.MinValue;
		public int IDLevel = int.MinValue;
		public int IDProperty = int.MinValue;
		public bool Inherited = false;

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
