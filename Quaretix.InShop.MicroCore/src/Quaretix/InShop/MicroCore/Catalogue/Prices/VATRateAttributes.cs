using System;

namespace Quaretix.InShop.MicroCore.Catalogue.Prices
{
	/// <summary>
	/// Stored fields of a shop VAT rate.
	/// IDVATRate is the primary key (int.MinValue until the record is stored).
	/// </summary>
	[Serializable]
	public class VATRateAttributes : ISObjectBaseAttributes
	{
		public int IDVATRate = int.MinValue;
		public string Description = string.Empty;

		public override int GetPrimaryKey()
		{
			return IDVATRate;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDVATRate = Value;
		}
	}
}
