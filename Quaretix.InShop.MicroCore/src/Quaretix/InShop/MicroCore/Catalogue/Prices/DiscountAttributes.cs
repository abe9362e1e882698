/*
 * Holds the stored fields of one discount: its type, the level it targets, its amount or rate, the
 * amount and price limits and the validity window. GetPrimaryKey and SetPrimaryKey map the
 * BaseAttributes key onto IDDiscount.
 */
using System;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.MicroCore.Catalogue.Prices
{
	/// <summary>
	/// Stored fields of a discount.
	/// IDDiscount is the primary key (int.MinValue until the record is stored).
	/// </summary>
	[Serializable]
	public class DiscountAttributes : ISObjectBaseAttributes
	{
		public int IDDiscount = int.MinValue;
		public short DiscountType = 0;
		public int IDLevel = int.MinValue;
		public bool IsAbsolute = false;
		/// <summary>
		/// The double fields start at int.MinValue converted to double, -2147483648.0, so a stored
		/// 0 is a real value and not an unset one.
		/// </summary>
		public double Value = int.MinValue;
		public double ValueWithVat = int.MinValue;
		public double MinimumAmount = int.MinValue;
		public double MaximumAmount = int.MinValue;
		public double MinimumPrice = int.MinValue;
		public double MaximumPrice = int.MinValue;
		/// <summary>
		/// ValidSince and ValidThru start at DBEngine.DATETIME_NULL_VALUE rather than
		/// DateTime.MinValue, so an unset date must be tested against that constant.
		/// </summary>
		public DateTime ValidSince = DBEngine.DATETIME_NULL_VALUE;
		public DateTime ValidThru = DBEngine.DATETIME_NULL_VALUE;
		public short AmountDiscountApplicationRule = 0;

		public override int GetPrimaryKey()
		{
			return IDDiscount;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDDiscount = Value;
		}
	}
}
