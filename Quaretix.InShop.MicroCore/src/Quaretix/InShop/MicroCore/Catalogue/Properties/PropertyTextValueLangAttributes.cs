using System;

namespace Quaretix.InShop.MicroCore.Catalogue.Properties
{
	/// <summary>
	/// The text of a property text value in one language.
	/// IDRow is the primary key (int.MinValue until the record is stored).
	/// </summary>
	[Serializable]
	public class PropertyTextValueLangAttributes : BaseAttributes
	{
		public int IDRow = int.MinValue;
		public int IDPropertyTextValue = int.MinValue;
		public int IDLanguage = int.MinValue;
		public string Value = string.Empty;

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
