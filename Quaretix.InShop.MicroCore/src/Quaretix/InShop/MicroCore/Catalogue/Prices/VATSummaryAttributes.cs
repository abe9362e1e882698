using System;

namespace Quaretix.InShop.MicroCore.Catalogue.Prices
{
	/// <summary>
	/// A VAT summary (its rows are VATSummaryRate records).
	/// IDVATSummary is the primary key (int.MinValue until the record is stored).
	/// </summary>
	[Serializable]
	public class VATSummaryAttributes : BaseAttributes
	{
		public int IDVATSummary = int.MinValue;

		public override int GetPrimaryKey()
		{
			return IDVATSummary;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDVATSummary = Value;
		}
	}
}
