using System;

namespace Quaretix.InShop.MicroCore.Catalogue.Prices
{
	/// <summary>
	/// One VAT rate row of a VAT summary.
	/// IDRow is the primary key (int.MinValue until the record is stored).
	/// </summary>
	[Serializable]
	public class VATSummaryRateAttributes : BaseAttributes
	{
		public int IDRow = int.MinValue;
		public int IDVATSummary = int.MinValue;
		public int IDVATRate = int.MinValue;
		public double VATRateValue = int.MinValue;
		public double AmountWithoutVAT = int.MinValue;
		public double VATAmount = int.MinValue;
		public double AmountWithVAT = int.MinValue;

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
