/*
 * Holds the stored fields of a property: type and kind codes, unit, priority, choice rules,
 * defaults, allowed number and date ranges with steps, and full-text and parameter-search
 * settings. It derives from LangISObjectBaseAttributes, and its key accessors map onto IDProperty.
 */
using System;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.MicroCore.Catalogue.Properties
{
	/// <summary>
	/// Stored fields of a product parameter (property).
	/// IDProperty is the primary key (int.MinValue until the record is stored).
	/// </summary>
	[Serializable]
	public class PropertyAttributes : LangISObjectBaseAttributes
	{
		public int IDProperty = int.MinValue;
		public short Type = 0;
		public short Kind = 0;
		public string Unit = string.Empty;
		public int Priority = int.MinValue;
		/// <summary>
		/// MustChoose and DefaultBool are plain bools that default to false;
		/// ProductPropertyRefinementAttributes uses nullable versions of both.
		/// </summary>
		public bool MustChoose = false;
		public bool AllowOwnTextValue = false;
		public bool WriteToOrder = false;
		public int IDDefaultPropertyTextValue = int.MinValue;
		public bool DefaultBool = false;
		public double DefaultNumber = int.MinValue;
		public DateTime DefaultDate = DBEngine.DATETIME_NULL_VALUE;
		/// <summary>
		/// The range limits and steps start at int.MinValue converted to double, -2147483648.0;
		/// date limits start at DBEngine.DATETIME_NULL_VALUE.
		/// </summary>
		public double NumberFrom = int.MinValue;
		public double NumberTo = int.MinValue;
		public double NumberStep = int.MinValue;
		public DateTime DateFrom = DBEngine.DATETIME_NULL_VALUE;
		public DateTime DateTo = DBEngine.DATETIME_NULL_VALUE;
		public double DateStep = int.MinValue;
		public bool FulltextSearch = false;
		public short FulltextMode = 0;
		public string FulltextOptions = string.Empty;
		public short ParamSearchControlType = 0;
		public bool ParamSearchDisabled = false;

		public override int GetPrimaryKey()
		{
			return IDProperty;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDProperty = Value;
		}
	}
}
