using System;

namespace Quaretix.InShop.MicroCore.Catalogue.Products.Components
{
	/// <summary>
	/// Stored fields of a component group.
	/// IDComponentGroup is the primary key (int.MinValue until the record is stored).
	/// </summary>
	[Serializable]
	public class ComponentGroupAttributes : LangISObjectBaseAttributes
	{
		public int IDComponentGroup = int.MinValue;
		public int IDComponentGroupName = int.MinValue;
		public string Description = string.Empty;

		public override int GetPrimaryKey()
		{
			return IDComponentGroup;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDComponentGroup = Value;
		}
	}
}
