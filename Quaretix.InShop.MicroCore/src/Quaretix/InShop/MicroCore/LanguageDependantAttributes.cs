using System;

namespace Quaretix.InShop.MicroCore
{
	/// <summary>
	/// The holder of an object's per-language texts.
	/// IDLanguageDependant is the primary key (int.MinValue until the record is stored).
	/// </summary>
	[Serializable]
	public class LanguageDependantAttributes : BaseAttributes
	{
		public int IDLanguageDependant = int.MinValue;

		public override int GetPrimaryKey()
		{
			return IDLanguageDependant;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDLanguageDependant = Value;
		}
	}
}
