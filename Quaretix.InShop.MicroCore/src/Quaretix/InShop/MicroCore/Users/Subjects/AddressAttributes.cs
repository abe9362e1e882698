/*
 * Holds one address record's stored fields and exposes IDAddress as its key through the
 * GetPrimaryKey and SetPrimaryKey overrides. Text fields start as empty strings rather than null,
 * ids start at int.MinValue, and the verification date starts at DBEngine.DATETIME_NULL_VALUE, so
 * a new instance carries no values.
 */
using System;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.MicroCore.Users.Subjects
{
	/// <summary>
	/// Stored fields of a postal/contact address.
	/// IDAddress is the primary key (int.MinValue until the record is stored).
	/// </summary>
	[Serializable]
	public class AddressAttributes : ISObjectBaseAttributes
	{
		public int IDAddress = int.MinValue;
		public string FirstName = string.Empty;
		public string Surname = string.Empty;
		public string PreAcademic = string.Empty;
		public string PostAcademic = string.Empty;
		public string FirmName = string.Empty;
		public string Street = string.Empty;
		public string StreetNo = string.Empty;
		public string Street2 = string.Empty;
		public string StreetNo2 = string.Empty;
		public string City = string.Empty;
		public string ZipCode = string.Empty;
		public string State = string.Empty;
		public int IDCountry = int.MinValue;
		public string Phone = string.Empty;
		public string CellPhone = string.Empty;
		public string Fax = string.Empty;
		public string Email = string.Empty;
		public string Www = string.Empty;
		public string CompanyID = string.Empty;
		public string TaxID = string.Empty;
		public string VerifiedTaxID = string.Empty;
		public string TaxIDVerificationCode = string.Empty;
		public bool TaxPayer = false;
		public short TaxPayerVerification = 0;
		/// <summary>
		/// Starts at DBEngine.DATETIME_NULL_VALUE rather than default(DateTime), so an unset date
		/// carries that engine's null value.
		/// </summary>
		public DateTime TaxPayerVerifiedOn = DBEngine.DATETIME_NULL_VALUE;
		public string BankAccount = string.Empty;

		public override int GetPrimaryKey()
		{
			return IDAddress;
		}

		/// <summary>
		/// The key set here is the IDAddress that GetPrimaryKey returns, so the two always agree.
		/// </summary>
		public override void SetPrimaryKey(int Value)
		{
			IDAddress = Value;
		}
	}
}
