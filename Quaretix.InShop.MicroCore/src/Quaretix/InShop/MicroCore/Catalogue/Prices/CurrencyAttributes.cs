/*
 * Holds one currency record as public fields with fixed starting values, and maps the base class's
 * primary-key calls onto IDCurrency.
 */
using System;

namespace Quaretix.InShop.MicroCore.Catalogue.Prices
{
	/// <summary>
	/// Stored fields of a currency: code, formats, rates and rounding.
	/// IDCurrency is the primary key (int.MinValue until the record is stored).
	/// </summary>
	[Serializable]
	public class CurrencyAttributes : LangISObjectBaseAttributes
	{
		public int IDCurrency = int.MinValue;
		public string Code = string.Empty;
		public string Symbol = string.Empty;
		public string CurrencyFormat = string.Empty;
		public bool IsRoot = false;
		/// <summary>
		/// Like every double field here, this starts at int.MinValue widened to -2147483648.0, not
		/// at 0 or NaN.
		/// </summary>
		public double RootCurrencyExchangeRate = int.MinValue;
		public double AutoExchangeRate = int.MinValue;
		public double ModAutoExchangeRate = int.MinValue;
		public bool IsAutoUpdated = false;
		public double RoundProductPrice = int.MinValue;
		public double RoundOrderPrice = int.MinValue;
		public int IDDualCurrency = int.MinValue;
		public double DualCurrencyRate = int.MinValue;
		public string DualCurrencyFormat = string.Empty;
		public string DualPriceFormat = string.Empty;
		public short DualCurrencyRoundType = 0;
		public double DualRoundProductPrice = int.MinValue;
		public double DualRoundOrderPrice = int.MinValue;

		public override int GetPrimaryKey()
		{
			return IDCurrency;
		}

		/// <summary>
		/// Writes straight into IDCurrency, the field GetPrimaryKey returns, so setting then
		/// reading the key gives back the same value.
		/// </summary>
		public override void SetPrimaryKey(int Value)
		{
			IDCurrency = Value;
		}
	}
}
