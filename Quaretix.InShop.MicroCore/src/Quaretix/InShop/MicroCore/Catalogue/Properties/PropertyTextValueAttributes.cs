using System;

namespace Quaretix.InShop.MicroCore.Catalogue.Properties
{
	/// <summary>
	/// Stored fields of a text value of a property.
	/// IDPropertyTextValue is the primary key (int.MinValue until the record is stored).
	/// </summary>
	[Serializable]
	public class PropertyTextValueAttributes : ISObjectBaseAttributes
	{
		public int IDPropertyTextValue = int.MinValue;
		public int IDProperty = int.MinValue;
		public short ValueType = 0;

		public override int GetPrimaryKey()
		{
			return IDPropertyTextValue;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDPropertyTextValue = Value;
		}
	}
}
