using System;

namespace Quaretix.InShop.MicroCore.Users.Subjects
{
	/// <summary>
	/// The rate of one shop VAT rate in one country.
	/// IDRow is the primary key (int.MinValue until the record is stored).
	/// </summary>
	[Serializable]
	public class CountryVatRateAttributes : BaseAttributes
	{
		public int IDRow = int.MinValue;
		public int IDCountry = int.MinValue;
		public int IDVatRate = int.MinValue;
		public double Rate = int.MinValue;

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
