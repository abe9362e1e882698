using System;

namespace Quaretix.InShop.MicroCore
{
	/// <summary>
	/// The name and description of an object in one language.
	/// IDRow is the primary key (int.MinValue until the record is stored).
	/// </summary>
	[Serializable]
	public class LanguageAttrsAttributes : BaseAttributes
	{
		public int IDRow = int.MinValue;
		public int IDLanguageDependant = int.MinValue;
		public int IDLanguage = int.MinValue;
		public string Name = string.Empty;
		public string Description = string.Empty;
		public bool Disabled = false;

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
