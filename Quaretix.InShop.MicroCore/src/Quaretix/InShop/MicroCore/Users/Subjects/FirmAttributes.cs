using System;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.MicroCore.Users.Subjects
{
	/// <summary>
	/// Stored fields of a firm (company data of a subject).
	/// IDFirm is the primary key (int.MinValue until the record is stored).
	/// </summary>
	[Serializable]
	public class FirmAttributes : ISObjectBaseAttributes
	{
		public int IDFirm = int.MinValue;
		public string CompanyName = string.Empty;
		public string CompanyID = string.Empty;
		public string TaxID = string.Empty;
		public string VerifiedTaxID = string.Empty;
		public string TaxIDVerificationCode = string.Empty;
		public bool TaxPayer = false;
		public short TaxPayerVerification = 0;
		public DateTime TaxPayerVerifiedOn = DBEngine.DATETIME_NULL_VALUE;
		public int IDFirmAddress = int.MinValue;

		public override int GetPrimaryKey()
		{
			return IDFirm;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDFirm = Value;
		}
	}
}
