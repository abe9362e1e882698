/*
 * Holds one catalogue level's stored values as public fields, each preset to a value that marks it
 * unset, and exposes IDLevel to the base type through the primary-key overrides.
 */
using System;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.MicroCore.Catalogue.Levels
{
	/// <summary>
	/// Stored fields of a catalogue level (category).
	/// IDLevel is the primary key (int.MinValue until the record is stored).
	/// </summary>
	[Serializable]
	public class LevelAttributes : ISObjectBaseAttributes
	{
		public int IDLevel = int.MinValue;
		public int IDParentLevel = int.MinValue;
		public short Type = 0;
		public int Ordering = int.MinValue;
		public bool Hidden = false;
		public bool SaleForbidden = false;
		public bool ShowLeafProducts = false;
		public int IDPropertyGroup = int.MinValue;
		public string Picture = string.Empty;
		public string IDPicture = string.Empty;
		public string AutoPicture = string.Empty;
		public string Thumbnail = string.Empty;
		public string IDThumbnail = string.Empty;
		public string AutoThumbnail = string.Empty;
		/// <summary>
		/// These fields are doubles but start at int.MinValue widened to double, so a check for the
		/// unset value must compare against that number.
		/// </summary>
		public double Number1 = int.MinValue;
		public double Number2 = int.MinValue;
		public double Number3 = int.MinValue;
		/// <summary>
		/// Dates start at DBEngine.DATETIME_NULL_VALUE rather than default(DateTime), so checks for
		/// an unset date must use that constant.
		/// </summary>
		public DateTime Date1 = DBEngine.DATETIME_NULL_VALUE;
		public DateTime Date2 = DBEngine.DATETIME_NULL_VALUE;
		public DateTime Date3 = DBEngine.DATETIME_NULL_VALUE;

		public override int GetPrimaryKey()
		{
			return IDLevel;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDLevel = Value;
		}
	}
}
