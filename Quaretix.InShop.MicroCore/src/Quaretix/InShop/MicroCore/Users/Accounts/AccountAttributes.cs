/*
 * Holds the stored fields of an account: login and password data, state flags, links to parent
 * account, subject, role, rights, language, currency, price list, payment and delivery methods and
 * personal-data holders, the external provider, registration and access data, points settings,
 * notes, and free text, number, date and flag slots. The key accessors map onto IDAccount.
 */
using System;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.MicroCore.Users.Accounts
{
	/// <summary>
	/// Stored fields of a customer or user account.
	/// IDAccount is the primary key (int.MinValue until the record is stored).
	/// </summary>
	[Serializable]
	public class AccountAttributes : ISObjectBaseAttributes
	{
		public int IDAccount = int.MinValue;
		public string Username = string.Empty;
		public string Password = string.Empty;
		/// <summary>
		/// PasswordChanged and PasswordValidTo start at DBEngine.DATETIME_NULL_VALUE, so an unset
		/// date must be tested against that constant.
		/// </summary>
		public DateTime PasswordChanged = DBEngine.DATETIME_NULL_VALUE;
		public bool PasswordIsGenerated = false;
		public DateTime PasswordValidTo = DBEngine.DATETIME_NULL_VALUE;
		public bool Disabled = false;
		public bool IsDealer = false;
		/// <summary>
		/// IDParentAccount starts at int.MinValue, so an account with no parent keeps that value.
		/// </summary>
		public int IDParentAccount = int.MinValue;
		public int IDSubject = int.MinValue;
		public int IDRole = int.MinValue;
		public int IDRightsHolder = int.MinValue;
		public int IDLanguage = int.MinValue;
		public int IDCurrency = int.MinValue;
		public int IDPriceList = int.MinValue;
		public int IDPaymentMethod = int.MinValue;
		public int IDDeliveryMethod = int.MinValue;
		public int IDPersonalDataHolder = int.MinValue;
		public int IDAuxPersonalDataHolder = int.MinValue;
		public string ProviderName = string.Empty;
		/// <summary>
		/// ProviderID is an int here, while AccountModule.ReadAccountByProvider takes it as a
		/// short.
		/// </summary>
		public int ProviderID = int.MinValue;
		public DateTime RegistrationDate = DBEngine.DATETIME_NULL_VALUE;
		public string RegistrationDomain = string.Empty;
		public string RegistrationIPAddress = string.Empty;
		public DateTime LastAccess = DBEngine.DATETIME_NULL_VALUE;
		/// <summary>
		/// LoginAttempts starts at int.MinValue, not 0, so code that counts attempts must treat
		/// that value as unset before adding to it.
		/// </summary>
		public int LoginAttempts = int.MinValue;
		public bool SendNews = false;
		public bool TaxPaperNeeded = false;
		public bool PublicDeliveryAddress = false;
		/// <summary>
		/// PointsAccountDisabled is a short code, not a bool, and defaults to 0.
		/// </summary>
		public short PointsAccountDisabled = 0;
		public double RateForPointsGain = int.MinValue;
		public string Note = string.Empty;
		public string InternalNote = string.Empty;
		public string Text1 = string.Empty;
		public string Text2 = string.Empty;
		public string Text3 = string.Empty;
		public string Text4 = string.Empty;
		public string Text5 = string.Empty;
		public double Number1 = int.MinValue;
		public double Number2 = int.MinValue;
		public double Number3 = int.MinValue;
		public DateTime Date1 = DBEngine.DATETIME_NULL_VALUE;
		public DateTime Date2 = DBEngine.DATETIME_NULL_VALUE;
		public DateTime Date3 = DBEngine.DATETIME_NULL_VALUE;
		public bool Sign1 = false;
		public bool Sign2 = false;
		public bool Sign3 = false;

		public override int GetPrimaryKey()
		{
			return IDAccount;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDAccount = Value;
		}
	}
}
