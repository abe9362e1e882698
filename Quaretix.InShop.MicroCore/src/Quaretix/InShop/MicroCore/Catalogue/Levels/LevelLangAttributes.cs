/*
 * Holds one language's texts for a level as public fields: names, descriptions, page metadata,
 * banner and five free text slots. The class is marked Serializable, so instances can be stored or
 * passed whole. GetPrimaryKey and SetPrimaryKey expose IDRow through the BaseAttributes overrides.
 */
using System;

namespace Quaretix.InShop.MicroCore.Catalogue.Levels
{
	/// <summary>
	/// The texts of a level in one language.
	/// IDRow is the primary key (int.MinValue until the record is stored).
	/// </summary>
	[Serializable]
	public class LevelLangAttributes : BaseAttributes
	{
		public int IDRow = int.MinValue;
		/// <summary>
		/// IDLevel and IDLanguage also start at int.MinValue, so a new record refers to no level
		/// and no language until both are assigned.
		/// </summary>
		public int IDLevel = int.MinValue;
		public int IDLanguage = int.MinValue;
		public bool Disabled = false;
		public string Name = string.Empty;
		public string Description = string.Empty;
		public string EnhancedDescription = string.Empty;
		public string FriendlyName = string.Empty;
		public string AutoFriendlyName = string.Empty;
		public string OldUrl = string.Empty;
		public string Title = string.Empty;
		public string Keywords = string.Empty;
		public string PageDescription = string.Empty;
		public string Banner = string.Empty;
		public string IDBanner = string.Empty;
		public string Text1 = string.Empty;
		public string Text2 = string.Empty;
		public string Text3 = string.Empty;
		public string Text4 = string.Empty;
		public string Text5 = string.Empty;

		/// <summary>
		/// Code that works through BaseAttributes reads and assigns the key only through these two
		/// overrides, which map it onto IDRow.
		/// </summary>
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
