using System;

namespace Quaretix.InShop.MicroCore.Catalogue.Prices
{
	/// <summary>
	/// One price of a product in a currency and price list, from a minimal amount.
	/// IDPrice is the primary key (int.MinValue until the record is stored).
	/// </summary>
	[Serializable]
	public class PriceAttributes : BaseAttributes
	{
		public int IDPrice = int.MinValue;
		public int IDProduct = int.MinValue;
		public int IDCurrency = int.MinValue;
		public int IDPriceList = int.MinValue;
		public double MinAmount = int.MinValue;
		public double Value = int.MinValue;
		public double ValueWithVat = int.MinValue;

		public override int GetPrimaryKey()
		{
			return IDPrice;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDPrice = Value;
		}
	}
}
