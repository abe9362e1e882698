using System;

namespace Quaretix.InShop.MicroCore.Users.Subjects
{
	/// <summary>
	/// Stored fields of a country.
	/// IDCountry is the primary key (int.MinValue until the record is stored).
	/// </summary>
	[Serializable]
	public class CountryAttributes : LangISObjectBaseAttributes
	{
		public int IDCountry = int.MinValue;
		public string TextCode = string.Empty;
		public bool Disabled = false;
		public bool IsEUMember = false;
		public bool UseCountryVAT = false;
		public string AddressFormat = string.Empty;
		public int IDCurrency = int.MinValue;

		public override int GetPrimaryKey()
		{
			return IDCountry;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDCountry = Value;
		}
	}
}
