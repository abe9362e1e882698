using System;

namespace Quaretix.InShop.MicroCore.Catalogue.Prices
{
	/// <summary>
	/// Stored fields of a price list.
	/// IDPriceList is the primary key (int.MinValue until the record is stored).
	/// </summary>
	[Serializable]
	public class PriceListAttributes : ISObjectBaseAttributes
	{
		public int IDPriceList = int.MinValue;
		public short Type = 0;
		public int IDSupplier = int.MinValue;

		public override int GetPrimaryKey()
		{
			return IDPriceList;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDPriceList = Value;
		}
	}
}
