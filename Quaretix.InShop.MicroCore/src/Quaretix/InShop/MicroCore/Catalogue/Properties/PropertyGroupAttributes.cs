using System;

namespace Quaretix.InShop.MicroCore.Catalogue.Properties
{
	/// <summary>
	/// Stored fields of a property group.
	/// IDPropertyGroup is the primary key (int.MinValue until the record is stored).
	/// </summary>
	[Serializable]
	public class PropertyGroupAttributes : LangISObjectBaseAttributes
	{
		public int IDPropertyGroup = int.MinValue;

		public override int GetPrimaryKey()
		{
			return IDPropertyGroup;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDPropertyGroup = Value;
		}
	}
}
