/*
 * Models a shop customer account as a business object whose stored columns live in an
 * AccountAttributes record. Columns are read through CheckAttributes and written through
 * SetAttrribute, so the base class can track changes. Related objects (Subject, RightsHolder,
 * role, price list and the main and aux personal-data holders) are loaded lazily by ID. In
 * SaveAttrs they are saved before the account row so their IDs can be copied into it, and child
 * collections are saved after it. Passwords are stored as hashes built from the chain of
 * HashPasswordMethod objects that getUsedHashMethods reads from the stored value, and are
 * validated by replaying that chain. The remaining members cover login lookups, password-reset
 * codes, GDPR consents and anonymization, loyalty-point account state, group discounts and
 * per-currency order summaries.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using Quaretix.InShop;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Users.Accounts;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.BusinessLayer.Loyalty;
using Quaretix.InShop.BusinessLayer.GDPR;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using System.Security.Cryptography.X509Certificates;
using System.Data.Common;
using Quaretix.InShop.BusinessLayer.Invoices;
using Quaretix.InShop.BusinessLayer.Encryption;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.Misc.LockTypes;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Implements both personal-data owner interfaces by holding a main holder, created with third
	/// constructor argument 0, and an aux holder, created with argument 1. Aux data exists only
	/// when the Subject has optional fields; see HasAuxData.
	/// </summary>
	public class Account : ISObjectBase, IAuxPersonalDataOwner, Quaretix.InShop.BusinessLayer.GDPR.IPersonalDataOwner
	{
		#region Public interface

		#region Void methods

		public static ISObjectTypeEnum ISObjectType = ISObjectTypeEnum.ACCOUNT;

		/// <summary>
		/// Also prepares the Subject, because SaveAttrs saves it together with the account. Only an
		/// already loaded _Subject is touched, so this never triggers a Subject load.
		/// </summary>
		public override void PrepareForUpdate()
		{
			base.PrepareForUpdate();
			if (_Subject != null)
				_Subject.PrepareForUpdate();
		}

		#endregion
		#region Public properties

		#region Properties defined in DB

		/// <summary>
		/// Read from the attributes record's primary key rather than from a named column.
		/// </summary>
		public int IDAccount
		{
			get
			{
				return _Attributes.GetPrimaryKey();
			}
		}

		/// <summary>
		/// Compares the upper-cased Username with GUEST, so guest, Guest and GUEST all count as the
		/// shared anonymous account. Username must be non-null here. The price list, invoices,
		/// IsAdmin and WasUsed members all branch on this.
		/// </summary>
		public bool IsAnonymous
		{
			get
			{
				return this.Username.ToUpper() == "GUEST";
			}
		}

		/// <summary>
		/// Both accessors copy the stored username into _origUsername the first time it is
		/// non-empty, before any change. OrigUsername therefore keeps the name as loaded: load
		/// user1, set Username to user2, and OrigUsername still returns user1. SaveAttrs and
		/// Anonymize read it for error data and the log message.
		/// </summary>
		[ExchangeAttrs(true)]
		[Quaretix.InShop.BusinessLayer.GDPR.CanBeAnonymized(true, true)]
		public string Username
		{
			get
			{
				CheckAttributes("Username");
				if (string.IsNullOrEmpty(this.OrigUsername))
					_origUsername = _Attributes.Username;
				return _Attributes.Username;
			}
			set
			{
				CheckAttributes("Username");
				if (string.IsNullOrEmpty(this.OrigUsername))
					_origUsername = _Attributes.Username;
				_Attributes.Username = SetAttrribute(ref _Attributes.Username, value);
			}
		}
		private string _origUsername = null;
		/// <summary>
		/// If nothing has been captured yet, falls back to the current stored value, so before any
		/// change it equals Username.
		/// </summary>
		public string OrigUsername
		{
			get
			{
				CheckAttributes("Username");
				if (string.IsNullOrEmpty(_origUsername))
					_origUsername = _Attributes.Username;
				return _origUsername;
			}
		}

		/// <summary>
		/// The provider name and ID pair is what LoadByProvider matches on. These setters write
		/// without a CheckAttributes call, unlike Username.
		/// </summary>
		[ExchangeAttrs(true)]
		public string ProviderName
		{
			get
			{
				CheckAttributes("ProviderName");
				return _Attributes.ProviderName;
			}
			set
			{
				_Attributes.ProviderName = SetAttrribute(ref _Attributes.ProviderName, value);
			}
		}

		[ExchangeAttrs(true)]
		public int ProviderID
		{
			get
			{
				CheckAttributes("ProviderID");
				return _Attributes.ProviderID;
			}
			set
			{
				_Attributes.ProviderID = SetAttrribute(ref _Attributes.ProviderID, value);
			}
		}

		/// <summary>
		/// Every new hash, from the Password setter and from RehashPasswordHash, uses this method.
		/// doValidatePassword takes the method chain from the stored hash itself, so changing this
		/// value does not stop older hashes from validating.
		/// </summary>
		private const EnumHashPasswordMethod DEFAULT_HASHING_ALGORITHM = EnumHashPasswordMethod.BCRYPT;

		/// <summary>
		/// Plain-text password last set through Password or accepted by ValidatePassword. It is
		/// held only in memory, and it is what RefreshHashPassword rehashes.
		/// </summary>
		public string InsertedPassword
		{
			get
			{
				return _insertedPassword;
			}
			set
			{
				_insertedPassword = value;
			}
		}
		/// <summary>
		/// Setter hesla s vytvořením hashe přes heslo a nastavením do hesla z hashe. Hash pro hashMethod hashuje rékurzivně hashe i předhašované heslo,
		/// nutno použít v Rehash při nutnosti změny hašovací metody.
		/// </summary>
		public string Password
		{
			get
			{
				return _insertedPassword;
			}
			// Null or empty values are ignored. Otherwise a new hash is built with the default
			// method and checked against the input before anything is stored. Only on success are
			// the hash and plain text kept, the change date and generated flag updated, and the
			// crypto provider told. On failure the stored hash stays unchanged and the mismatch is
			// logged.
			set
			{
				if (value != string.Empty && value != null)
				{
					string hash = string.Empty;

					CheckAttributes();
					string origPassword = _Attributes.Password;

					hash = CreatePasswordHash(value);

					// The fresh hash goes through the same path that ValidatePassword uses, so a
					// hash that could not later verify this password never replaces the stored
					// one.
					bool valid = doValidatePassword(value, hash);
					if (valid)
					{
						_Attributes.Password = SetAttrribute(ref _Attributes.Password, hash);
						_insertedPassword = value;
						// The change date and generated flag move only if the stored string
						// actually changed. GeneratePassword relies on setting PasswordIsGenerated
						// back to true after this setter has cleared it.
						if (origPassword != _Attributes.Password)
						{
							PasswordChanged = DateTime.Now;
							PasswordIsGenerated = false;
						}

						// The crypto provider is notified on every accepted set, even when the
						// stored hash did not change.
						if (_BusinessCore.CryptoProvider != null)
							_BusinessCore.CryptoProvider.PasswordChanged(this);
					}
					else
					{
						_BusinessCore.LogEncryptionError("Rehashed Password validation failed. Account: " + this.Username + ", original hash: " + _Attributes.Password + ", new hash: " + hash);
					}
				}
			}
		}

		/// <summary>
		/// Always uses the default method with true as the second argument, as RehashPasswordHash
		/// does. doValidatePassword passes false when it replays the intermediate links of a chain.
		/// </summary>
		private string CreatePasswordHash(string password)
		{
			HashPasswordMethod hashingMethod = createHashingMethod(DEFAULT_HASHING_ALGORITHM);
			return hashingMethod.CreatePasswordHash(password, true);
		}
		/// <summary>
		/// Maps an enum value to its hashing implementation. Any value without a case throws
		/// NotImplementedException, so a new method must be added here before it can become the
		/// default.
		/// </summary>
		private HashPasswordMethod createHashingMethod(EnumHashPasswordMethod method)
		{
			switch (method)
			{
				case EnumHashPasswordMethod.MD5:
					return new MD5HashPasswordMethod(method);
				case EnumHashPasswordMethod.PBKDF2:
					return new PBKDF2HashPasswordMethod(method);
				case EnumHashPasswordMethod.BCRYPT:
					return new BCrypHashPasswordMethod(method);
				default:
					throw new System.NotImplementedException("Hashing method is unknown");
			}
		}


		/// <summary>
		/// Zkontroluje záznam hesla v objektu a pokud jde o obsoletní hašovací metodu formou chained obfuscation, 
		/// provede rehash omezený na aktuální verzi hashovací funkce přes předhasované heslo
		/// Nutno zavolat po validaci hesla, nejlépe po přihlášení
		/// </summary>
		public void RehashPasswordHash()
		{
			// The plain password is not available here, so an obsolete hash is wrapped instead.
			// The default method hashes the old hash body, and the result is stored as the old
			// header, a hyphen and the new hash. The header is the text before the first colon; a
			// hash without a colon at index 1 or later is treated as all body and gets the MD5
			// method's header. Example: stored H:abc becomes H- followed by the default hash of
			// abc. getUsedHashMethods must return at least one method, or the indexing below
			// throws.
			string hash = this.HashPassword;
			List<HashPasswordMethod> usedHashMethods = HashPasswordMethod.getUsedHashMethods(hash);

			HashPasswordMethod lastMethod = usedHashMethods[usedHashMethods.Count - 1];
			// Obsolescence covers both an outdated method and outdated parameters of a current
			// method, since checkUsedParams is true.
			bool isObsoleted = IsObsoletedHashMethod(lastMethod, true);

			if (isObsoleted)
			{
				string hashWithoutHeader = hash;
				int headerSeparatorIndex = hash.IndexOf(':');
				string newHeader = string.Empty;
				if (headerSeparatorIndex > 0)
				{
					newHeader = hash.Substring(0, headerSeparatorIndex);
					hashWithoutHeader = hash.Substring(headerSeparatorIndex + 1);
				}
				else
				{
					HashPasswordMethod oldMethod = createHashingMethod(EnumHashPasswordMethod.MD5);
					newHeader = oldMethod.GetHeader();
				}
				HashPasswordMethod newMethod = createHashingMethod(DEFAULT_HASHING_ALGORITHM);
				string newHash = newMethod.CreatePasswordHash(hashWithoutHeader, true);
				string wholeNewHash = newHeader + "-" + newHash;
				//originális heslo není n edostupne, takže neni mozne provadet kompletní rehash na aktuální hashovací algoritmus.
				this.HashPassword = wholeNewHash;
			}
		}

		/// <summary>
		/// True for any chain with more than one link, or for a single link that is itself
		/// obsolete. This lets RefreshHashPassword replace chained hashes even when their last link
		/// is current.
		/// </summary>
		private bool isHashMethodChainedOrObsoleted(string hashPassword)
		{
			List<HashPasswordMethod> usedHashMethods = HashPasswordMethod.getUsedHashMethods(hashPassword);
			HashPasswordMethod lastMethod = usedHashMethods[usedHashMethods.Count - 1];
			return usedHashMethods.Count > 1 || IsObsoletedHashMethod(lastMethod, true);
		}

		/// <summary>
		/// Parameters are checked only when the method itself is still current. The
		/// non-short-circuit &amp; gives the same result here because both operands are plain
		/// bools.
		/// </summary>
		private bool IsObsoletedHashMethod(HashPasswordMethod method, bool checkUsedParams)
		{
			bool isObsoleted = method.IsObsoleted();
			if (! isObsoleted & checkUsedParams)
			{
				isObsoleted = method.IsParamsObsoleted();
			}
			return isObsoleted;
		}

		#region Remote password
		/// <summary>
		/// Metoda pro rychle nastaveni nahodneho hesla k uctu
		/// </summary>
		/// <param name="length">Delka hesla</param>
		public void GeneratePassword(int length)
		{
			// The generated plain text stays in TempPassword for the caller to deliver, since only
			// its hash is stored. PasswordValidTo is set to now, so PasswordExpired turns true as
			// soon as the clock passes that instant. Example for length 10: two special
			// characters, (10 - 2) / 2 = 4 digits, and 4 letters.
			PasswordGeneratorOptions options = new PasswordGeneratorOptions(length);
			_tempPassword = options.generatePassword();
			this.Password = _tempPassword;
			// Must follow the Password assignment, because that setter resets PasswordIsGenerated
			// to false when the hash changes.
			this.PasswordIsGenerated = true;
			this.PasswordValidTo = DateTime.Now;
		}
		string _tempPassword = null;

		public string TempPassword
		{
			get
			{
				return _tempPassword;
			}
			set
			{
				_tempPassword = value;
			}
		}

		/// <summary>
		/// Options and generator in one class. Its fields are public, so callers can adjust counts
		/// and character classes before calling generatePassword.
		/// </summary>
		public class PasswordGeneratorOptions
		{
			public bool UseCapitals = true;
			public bool UseLowercase = true;
			public bool UseNumbers = true;
			public bool UseSpChars = true;
			public bool UseVerySpChars = false;
			public int Length = 8;
			public int NumbersCount = 4;
			public int SpCharsCount = 2;

			public PasswordGeneratorOptions()
			{
			}

			/// <summary>
			/// Half of the positions left after the special characters become digits, using integer
			/// division. Length 8 gives (8 - 2) / 2 = 3 digits, 2 specials and 3 letters. The
			/// parameterless constructor instead keeps 4 digits for length 8, leaving 2 letters.
			/// </summary>
			public PasswordGeneratorOptions(int len)
			{
				Length = len;
				NumbersCount = (Length - SpCharsCount) / 2;
			}

			/// <summary>
			/// Letters fill whatever positions the enabled digit and special counts leave. The
			/// counts are not clamped, so a result of zero or below means no letters are drawn.
			/// </summary>
			public int GetLettersCount()
			{
				int count = Length;
				if (UseNumbers)
					count -= NumbersCount;
				if (UseSpChars || UseVerySpChars)
					count -= SpCharsCount;
				return count;
			}

			/// <summary>
			/// Letters are drawn first, then each digit and special character is inserted at a
			/// random index of the text built so far, which scatters them. The alphabets are the
			/// literal strings below: the capitals omit Q and U, and the lower case omits q, u and
			/// w. When letters are needed, at least one of UseCapitals and UseLowercase must be on,
			/// since indexing an empty alphabet throws.
			/// </summary>
			public string generatePassword()
			{
				string letters = string.Empty;
				if (UseCapitals)
					letters += "ABCDEFGHIJKLMNOPRSTVWXYZ";
				if (UseLowercase)
					letters += "abcdefghijklmnoprstvxyz";
				string numbers = "0123456789";
				string spChars = "-/+!?";
				if (UseVerySpChars)
					spChars += "#$@&";

				string password = "";
				// The cryptographic generator is created for each call and disposed by the using
				// block.
				using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
				{
					int lettersCount = GetLettersCount();
					for (int i = 0; i < lettersCount; i++)
						password += letters[NextIndex(rng, letters.Length)].ToString();

					if (UseNumbers)
					{
						for (int i = 0; i < NumbersCount; i++)
						{
							string ch = numbers[NextIndex(rng, numbers.Length)].ToString();
							password = password.Insert(NextIndex(rng, password.Length), ch);
						}
					}
					if (UseSpChars || UseVerySpChars)
					{
						for (int i = 0; i < SpCharsCount; i++)
						{
							string ch = spChars[NextIndex(rng, spChars.Length)].ToString();
							password = password.Insert(NextIndex(rng, password.Length), ch);
						}
					}
				}
				return password;
			}

			/// <summary>
			/// Returns a uniform index in [0, maxExclusive) by rejection sampling: 32-bit values at
			/// or above the largest multiple of maxExclusive are redrawn, so the modulo is
			/// unbiased. Example with maxExclusive 10: uint.MaxValue % 10 is 5, the limit is
			/// 4294967290, and values from 4294967290 to 4294967295 are redrawn. Sizes 0 and 1
			/// return 0 without drawing, which lets the first insert go into an empty string.
			/// </summary>
			private static int NextIndex(RandomNumberGenerator rng, int maxExclusive)
			{
				if (maxExclusive <= 1)
					return 0;
				byte[] buffer = new byte[4];
				uint limit = uint.MaxValue - (uint.MaxValue % (uint)maxExclusive);
				uint value;
				do
				{
					rng.GetBytes(buffer);
					value = BitConverter.ToUInt32(buffer, 0);
				}
				while (value >= limit);
				return (int)(value % (uint)maxExclusive);
			}
		}

		#endregion

		/// <summary>
		/// Both DateTime.MinValue and the database null sentinel read as DateTime.MaxValue, meaning
		/// no expiry. Writing MaxValue stores MinValue, so the no-expiry value round-trips without
		/// MaxValue ever being stored.
		/// </summary>
		public DateTime PasswordValidTo
		{
			get
			{
				CheckAttributes("PasswordValidTo");
				if (_Attributes.PasswordValidTo == DateTime.MinValue || _Attributes.PasswordValidTo == DBEngine.DATETIME_NULL_VALUE)
					return DateTime.MaxValue;
				else
					return _Attributes.PasswordValidTo;
			}
			set
			{
				if (value == DateTime.MaxValue)
					_Attributes.PasswordValidTo = SetAttrribute(ref _Attributes.PasswordValidTo, DateTime.MinValue);
				else
					_Attributes.PasswordValidTo = SetAttrribute(ref _Attributes.PasswordValidTo, value);
			}
		}
		public DateTime PasswordChanged
		{
			get
			{
				CheckAttributes("PasswordChanged");
				return _Attributes.PasswordChanged;
			}
			set
			{
				_Attributes.PasswordChanged = SetAttrribute(ref _Attributes.PasswordChanged, value);
			}
		}
		public bool PasswordIsGenerated
		{
			get
			{
				CheckAttributes("PasswordIsGenerated");
				return _Attributes.PasswordIsGenerated;
			}
			set
			{
				_Attributes.PasswordIsGenerated = SetAttrribute(ref _Attributes.PasswordIsGenerated, value);
			}
		}
		/// <summary>
		/// True only for a finite date strictly before now. Assigning false does nothing. Assigning
		/// true sets the validity to now, which reads as expired immediately afterwards.
		/// </summary>
		public bool PasswordExpired
		{
			get
			{
				if (PasswordValidTo > DateTime.MinValue && PasswordValidTo < DateTime.MaxValue && PasswordValidTo < DateTime.Now)
					return true;
				else
					return false;
			}
			set
			{
				if (value)
					PasswordValidTo = DateTime.Now;
			}
		}

		private const bool EXPORTEMPTYPASSWORD = false;

		/// <summary>
		/// Writes to the raw stored hash follow these rules. In ServerMode, a value of at most 30
		/// characters with a pipe after its first character is ignored. The marker * is written
		/// only when no hash is stored, so it never overwrites a real hash. An empty value in
		/// ForExchange mode stores * when nothing is stored and is ignored otherwise.
		/// </summary>
		[ExchangeAttrs(true)]
		public string HashPassword
		{
			get
			{
				CheckAttributes("Password");
				return _Attributes.Password;
			}
			set
			{
				CheckAttributes("Password");
				if (!string.IsNullOrEmpty(value))
				{
					if (value.Length <= 30 && _BusinessCore.ServerMode && value.IndexOf('|') > 0)
						return;
					if (value != "*" || string.IsNullOrEmpty(_Attributes.Password))
						_Attributes.Password = SetAttrribute(ref _Attributes.Password, value);
					else
					{ }
				}
				else
				{
					if (_BusinessCore.ForExchange)
					{
						if (string.IsNullOrEmpty(_Attributes.Password))
							_Attributes.Password = SetAttrribute(ref _Attributes.Password, "*");
					}
					else
					{
					}
				}
			}
		}

		/// <summary>
		/// Walks backwards so that RemoveAt never shifts an entry that has not been visited yet.
		/// Only links to access-type groups are removed; other group memberships stay.
		/// </summary>
		public void RemoveAllAccessGroups()
		{
			for (int i = AccountInAccountGroups.Count - 1; i >= 0; i--)
			{
				AccountInAccountGroup aiag = AccountInAccountGroups[i];
				if (aiag.AccountGroup.Type == (int)AccountGroup.EnumAccountGroupType.ACCESSGROUP)
					AccountInAccountGroups.RemoveAt(i);
			}
		}


		public int LoginAttempts
		{
			get
			{
				CheckAttributes("LoginAttempts");
				return _Attributes.LoginAttempts;
			}
		}

		[ExchangeAttrs(true)]
		public bool Disabled
		{
			get
			{
				CheckAttributes("Disabled");
				return _Attributes.Disabled;
			}
			set
			{
				_Attributes.Disabled = SetAttrribute(ref _Attributes.Disabled, value);
			}
		}
		public DateTime LastAccess
		{
			get
			{
				CheckAttributes("LastAccess");
				return _Attributes.LastAccess;
			}
		}

		[ExchangeAttrs(true)]
		[Quaretix.InShop.BusinessLayer.GDPR.CanBeAnonymized(true)]
		public string Note
		{
			get
			{
				CheckAttributes("Note");
				return _Attributes.Note;
			}
			set
			{
				_Attributes.Note = SetAttrribute(ref _Attributes.Note, value);
			}
		}

		[ExchangeAttrs(true)]
		public string InternalNote
		{
			get
			{
				CheckAttributes("InternalNote");
				return _Attributes.InternalNote;
			}
			set
			{
				_Attributes.InternalNote = SetAttrribute(ref _Attributes.InternalNote, value);
			}
		}

		[ExchangeAttrs(true)]
		public DateTime RegistrationDate
		{
			get
			{
				CheckAttributes("RegistrationDate");
				return _Attributes.RegistrationDate;
			}
			set
			{
				_Attributes.RegistrationDate = SetAttrribute(ref _Attributes.RegistrationDate, value);
			}
		}

		/// <summary>
		/// The INT_NULL_VALUE sentinel reads as a rate of 1.
		/// </summary>
		[ExchangeAttrs(true)]
		public double RateForPointsGain
		{
			get
			{
				CheckAttributes("RateForPointsGain");
				return _Attributes.RateForPointsGain == DBEngine.INT_NULL_VALUE ? 1 : _Attributes.RateForPointsGain;
			}
			set
			{
				_Attributes.RateForPointsGain = SetAttrribute(ref _Attributes.RateForPointsGain, value);
			}
		}

		/// <summary>
		/// Backed by the PointsAccountDisabled column, which holds an EnumPointsAccountState value.
		/// 0 means unset, and PointsAccountState then falls back to the loyalty default.
		/// </summary>
		[ExchangeAttrs(true)]
		public short PointsAccountAccess
		{
			get
			{
				CheckAttributes("PointsAccountDisabled");
				return _Attributes.PointsAccountDisabled;
			}
			set
			{
				_Attributes.PointsAccountDisabled = SetAttrribute(ref _Attributes.PointsAccountDisabled, value);
			}
		}

		[ExchangeAttrs(true)]
		public string RegistrationDomain
		{
			get
			{
				CheckAttributes("RegistrationDomain");
				return _Attributes.RegistrationDomain;
			}
			set
			{
				_Attributes.RegistrationDomain = SetAttrribute(ref _Attributes.RegistrationDomain, value);
			}
		}

		[ExchangeAttrs(true)]
		public string RegistrationIPAddress
		{
			get
			{
				CheckAttributes("RegistrationIPAddress");
				return _Attributes.RegistrationIPAddress;
			}
			set
			{
				_Attributes.RegistrationIPAddress = SetAttrribute(ref _Attributes.RegistrationIPAddress, value);
			}
		}

		[ExchangeAttrs(true)]
		public string Text1
		{
			get
			{
				CheckAttributes("Text1");
				return _Attributes.Text1;
			}
			set
			{
				_Attributes.Text1 = SetAttrribute(ref _Attributes.Text1, value);
			}
		}

		[ExchangeAttrs(true)]
		public string Text2
		{
			get
			{
				CheckAttributes("Text2");
				return _Attributes.Text2;
			}
			set
			{
				_Attributes.Text2 = SetAttrribute(ref _Attributes.Text2, value);
			}
		}

		[ExchangeAttrs(true)]
		public string Text3
		{
			get
			{
				CheckAttributes("Text3");
				return _Attributes.Text3;
			}
			set
			{
				_Attributes.Text3 = SetAttrribute(ref _Attributes.Text3, value);
			}
		}

		[ExchangeAttrs(true)]
		public string Text4
		{
			get
			{
				CheckAttributes("Text4");
				return _Attributes.Text4;
			}
			set
			{
				_Attributes.Text4 = SetAttrribute(ref _Attributes.Text4, value);
			}
		}

		[ExchangeAttrs(true)]
		public string Text5
		{
			get
			{
				CheckAttributes("Text5");
				return _Attributes.Text5;
			}
			set
			{
				_Attributes.Text5 = SetAttrribute(ref _Attributes.Text5, value);
			}
		}

		[ExchangeAttrs(true)]
		public double Number1
		{
			get
			{
				CheckAttributes("Number1");
				return _Attributes.Number1;
			}
			set
			{
				_Attributes.Number1 = SetAttrribute(ref _Attributes.Number1, value);
			}
		}

		[ExchangeAttrs(true)]
		public double Number2
		{
			get
			{
				CheckAttributes("Number2");
				return _Attributes.Number2;
			}
			set
			{
				_Attributes.Number2 = SetAttrribute(ref _Attributes.Number2, value);
			}
		}

		[ExchangeAttrs(true)]
		public double Number3
		{
			get
			{
				CheckAttributes("Number3");
				return _Attributes.Number3;
			}
			set
			{
				_Attributes.Number3 = SetAttrribute(ref _Attributes.Number3, value);
			}
		}

		[ExchangeAttrs(true)]
		public DateTime Date1
		{
			get
			{
				CheckAttributes("Date1");
				return _Attributes.Date1;
			}
			set
			{
				_Attributes.Date1 = SetAttrribute(ref _Attributes.Date1, value);
			}
		}

		[ExchangeAttrs(true)]
		public DateTime Date2
		{
			get
			{
				CheckAttributes("Date2");
				return _Attributes.Date2;
			}
			set
			{
				_Attributes.Date2 = SetAttrribute(ref _Attributes.Date2, value);
			}
		}

		[ExchangeAttrs(true)]
		public DateTime Date3
		{
			get
			{
				CheckAttributes("Date3");
				return _Attributes.Date3;
			}
			set
			{
				_Attributes.Date3 = SetAttrribute(ref _Attributes.Date3, value);
			}
		}

		[ExchangeAttrs(true)]
		public bool Sign1
		{
			get
			{
				CheckAttributes("Sign1");
				return _Attributes.Sign1;
			}
			set
			{
				_Attributes.Sign1 = SetAttrribute(ref _Attributes.Sign1, value);
			}
		}

		[ExchangeAttrs(true)]
		public bool Sign2
		{
			get
			{
				CheckAttributes("Sign2");
				return _Attributes.Sign2;
			}
			set
			{
				_Attributes.Sign2 = SetAttrribute(ref _Attributes.Sign2, value);
			}
		}

		[ExchangeAttrs(true)]
		public bool Sign3
		{
			get
			{
				CheckAttributes("Sign3");
				return _Attributes.Sign3;
			}
			set
			{
				_Attributes.Sign3 = SetAttrribute(ref _Attributes.Sign3, value);
			}
		}

		[ExchangeAttrs(true)]
		public bool PublicDeliveryAddress
		{
			get
			{
				CheckAttributes("PublicDeliveryAddress");
				return _Attributes.PublicDeliveryAddress;
			}
			set
			{
				_Attributes.PublicDeliveryAddress = SetAttrribute(ref _Attributes.PublicDeliveryAddress, value);
			}
		}

		[ExchangeAttrs(true)]
		public bool SendNews
		{
			get
			{
				CheckAttributes("SendNews");
				return _Attributes.SendNews;
			}
			set
			{
				_Attributes.SendNews = SetAttrribute(ref _Attributes.SendNews, value);
			}
		}
		[ExchangeAttrs(true)]
		public bool TaxPaperNeeded
		{
			get
			{
				CheckAttributes("TaxPaperNeeded");
				return _Attributes.TaxPaperNeeded;
			}
			set
			{
				_Attributes.TaxPaperNeeded = SetAttrribute(ref _Attributes.TaxPaperNeeded, value);
			}
		}

		[ExchangeAttrs(true)]
		public bool IsDealer
		{
			get
			{
				CheckAttributes("IsDealer");
				return _Attributes.IsDealer;
			}
			set
			{
				_Attributes.IsDealer = SetAttrribute(ref _Attributes.IsDealer, value);
			}
		}

		#endregion
		#region IDxxxxx properties

		public int IDRightsHolder
		{
			get
			{
				CheckAttributes("IDRightsHolder");
				return _Attributes.IDRightsHolder;
			}
		}

		public int IDPriceList
		{
			get
			{
				CheckAttributes("IDPriceList");
				return _Attributes.IDPriceList;
			}
		}

		public int IDSubject
		{
			get
			{
				CheckAttributes("IDSubject");
				return _Attributes.IDSubject;
			}
		}

		/// <summary>
		/// Non-positive IDs are ignored. A positive ID always builds a fresh Role object, but the
		/// attribute and MarkAsUpdated change only when the ID differs, bypassing SetAttrribute.
		/// </summary>
		public int IDRole
		{
			get
			{
				CheckAttributes("IDRole");
				return _Attributes.IDRole;
			}
			set
			{
				if (value > 0)
				{
					_AccountRole = new Role(_BusinessCore, value);
					if (_Attributes.IDRole != value)
					{
						_Attributes.IDRole = value;
						MarkAsUpdated();
					}
				}
			}
		}

		public int IDParentAccount
		{
			get
			{
				CheckAttributes("IDParentAccount");
				return _Attributes.IDParentAccount;
			}
		}

		public int IDLanguage
		{
			get
			{
				CheckAttributes("IDLanguage");
				return _Attributes.IDLanguage;
			}
		}

		public int IDPaymentMethod
		{
			get
			{
				CheckAttributes("IDPaymentMethod");
				return _Attributes.IDPaymentMethod;
			}
		}

		public int IDDeliveryMethod
		{
			get
			{
				CheckAttributes("IDDeliveryMethod");
				return _Attributes.IDDeliveryMethod;
			}
		}

		public int IDCurrency
		{
			get
			{
				CheckAttributes("IDCurrency");
				return _Attributes.IDCurrency;
			}
		}

		public int IDPersonalDataHolder
		{
			get
			{
				CheckAttributes("IDPersonalDataHolder");
				return _Attributes.IDPersonalDataHolder;
			}
		}

		public int IDAuxPersonalDataHolder
		{
			get
			{
				CheckAttributes("IDAuxPersonalDataHolder");
				return _Attributes.IDAuxPersonalDataHolder;
			}
		}

		#endregion
		#region Objects defined by DB relations

		/// <summary>
		/// The relation properties below share one pattern. The getter asks GetPropertyValue for
		/// the object matching the ID attribute and caches it in the field. The setter hands the
		/// object to SetProperty with a reference to the ID attribute, passing int.MinValue as the
		/// ID when the value is null.
		/// </summary>
		private Role _AccountRole = null;
		[ExchangeAttrs(true)]
		public Role AccountRole
		{
			get
			{
				return _AccountRole = (Role)GetPropertyValue("AccountRole", _AccountRole, IDRole);
			}
			set
			{
				_AccountRole = (Role)SetProperty(_AccountRole, value, ref _Attributes.IDRole, value != null ? value.IDRole : int.MinValue);
			}
		}

		private Subject _Subject = null;
		[ExchangeAttrs(true)]
		public Subject Subject
		{
			get
			{
				return _Subject = (Subject)GetPropertyValue("Subject", _Subject, IDSubject);
			}
			set
			{
				_Subject = (Subject)SetProperty(_Subject, value, ref _Attributes.IDSubject, value != null ? value.IDSubject : int.MinValue);
			}
		}

		/// <summary>
		/// Never returns null. When no Subject exists, a new unsaved one is attached through the
		/// Subject setter, and SaveAttrs saves it before the account and copies its ID.
		/// </summary>
		public Subject SubjectObject
		{
			get
			{
				if (this.Subject == null)
				{
					this.Subject = new Subject(_BusinessCore);
				}
				return this.Subject;
			}
		}
		private RightsHolder _RightsHolder = null;
		/// <summary>
		/// Read-only. New accounts get their RightsHolder in the constructor, and SaveAttrs saves
		/// it first and stores its ID.
		/// </summary>
		public RightsHolder RightsHolder
		{
			get
			{
				return _RightsHolder = (RightsHolder)GetPropertyValue("RightsHolder", _RightsHolder, IDRightsHolder);
			}
		}

		private PriceList _PreSelectPriceList = null;
		[ExchangeAttrs(true)]
		public PriceList PreSelectPriceList
		{
			// The anonymous account never has a preselected price list: the getter returns null
			// and the setter ignores the value.
			get
			{
				if (IsAnonymous)
					return null;
				else
					return _PreSelectPriceList = (PriceList)GetPropertyValue("PreSelectPriceList", _PreSelectPriceList, IDPriceList);
			}
			set
			{
				if (!IsAnonymous)
					_PreSelectPriceList = (PriceList)SetProperty(_PreSelectPriceList, value, ref _Attributes.IDPriceList, value != null ? value.IDPriceList : int.MinValue);
			}
		}
		private PaymentMethod _PaymentMethod = null;
		[ExchangeAttrs(true)]
		public PaymentMethod PaymentMethod
		{
			get
			{
				return _PaymentMethod = (PaymentMethod)GetPropertyValue("PaymentMethod", _PaymentMethod, IDPaymentMethod);
			}
			set
			{
				_PaymentMethod = (PaymentMethod)SetProperty(_PaymentMethod, value, ref _Attributes.IDPaymentMethod, value != null ? value.IDPaymentMethod : int.MinValue);
			}
		}

		private Language _Language = null;
		[ExchangeAttrs(true)]
		public Language Language
		{
			get
			{
				return _Language = (Language)GetPropertyValue("Language", _Language, IDLanguage);
			}
			set
			{
				_Language = (Language)SetProperty(_Language, value, ref _Attributes.IDLanguage, value != null ? value.IDLanguage : int.MinValue);
			}
		}

		private Currency _Currency = null;
		[ExchangeAttrs(true)]
		public Currency Currency
		{
			get
			{
				return _Currency = (Currency)GetPropertyValue("Currency", _Currency, IDCurrency);
			}
			set
			{
				_Currency = (Currency)SetProperty(_Currency, value, ref _Attributes.IDCurrency, value != null ? value.IDCurrency : int.MinValue);
			}
		}

		private DeliveryMethod _DeliveryMethod = null;
		[ExchangeAttrs(true)]
		public DeliveryMethod DeliveryMethod
		{
			get
			{
				return _DeliveryMethod = (DeliveryMethod)GetPropertyValue("DeliveryMethod", _DeliveryMethod, IDDeliveryMethod);
			}
			set
			{
				_DeliveryMethod = (DeliveryMethod)SetProperty(_DeliveryMethod, value, ref _Attributes.IDDeliveryMethod, value != null ? value.IDDeliveryMethod : int.MinValue);
			}
		}

		private Account _ParentAccount = null;
		[ExchangeAttrs(true)]
		public Account ParentAccount
		{
			get
			{
				return _ParentAccount = (Account)GetPropertyValue("ParentAccount", _ParentAccount, IDParentAccount);
			}
		}

		private PersonalDataHolder _PersonalDataHolder = null;
		[ExchangeAttrs(true, CreateObjectMethod = "EnsureMainPersonalDataHolder")]
		public PersonalDataHolder PersonalDataHolder
		{
			get
			{
				return _PersonalDataHolder = (PersonalDataHolder)GetPropertyValue("PersonalDataHolder", _PersonalDataHolder, IDPersonalDataHolder);
			}
			set
			{
				_PersonalDataHolder = (PersonalDataHolder)SetProperty(_PersonalDataHolder, value, ref _Attributes.IDPersonalDataHolder, value != null ? value.IDPersonalDataHolder : int.MinValue);
			}
		}

		private PersonalDataHolder _AuxPersonalDataHolder = null;
		[ExchangeAttrs(true, CreateObjectMethod = "EnsureAuxPersonalDataHolder")]
		public PersonalDataHolder AuxPersonalDataHolder
		{
			get
			{
				return _AuxPersonalDataHolder = (PersonalDataHolder)GetPropertyValue("AuxPersonalDataHolder", _AuxPersonalDataHolder, IDAuxPersonalDataHolder);
			}
			set
			{
				// The aux ID is taken from the holder's own IDPersonalDataHolder, the same field
				// the main holder uses.
				_AuxPersonalDataHolder = (PersonalDataHolder)SetProperty(_AuxPersonalDataHolder, value, ref _Attributes.IDAuxPersonalDataHolder, value != null ? value.IDPersonalDataHolder : int.MinValue);
			}
		}

		#endregion
		#region Custom properties

		/// <summary>
		/// Null when the account has no main holder.
		/// </summary>
		[ExchangeAttrs(true, "PersonalDataHolder", "PersonalDataHolder", CreateCollectionMethod = "EnsureMainPersonalDataHolder")]
		public AssignedProcessingReasonCollection MainProcessingReasons
		{
			get
			{
				if (PersonalDataHolder != null)
					return PersonalDataHolder.ProcessingReasons;
				else
					return null;
			}
		}

		public bool MainPersonalDataIsErased
		{
			get
			{
				if (PersonalDataHolder != null)
					return PersonalDataHolder.IsDataErased;
				else
					return false;
			}
			// Ensures a holder exists first, so the flag is kept even on an account that had none.
			set
			{
				EnsureMainPersonalDataHolder();
				if (PersonalDataHolder != null)
					PersonalDataHolder.IsDataErased = value;
			}
		}

		public bool MainPersonalDataIsLegacy
		{
			get
			{
				if (PersonalDataHolder != null)
					return PersonalDataHolder.IsLegacy;
				else
					return false;
			}
			set
			{
				EnsureMainPersonalDataHolder();
				if (PersonalDataHolder != null)
					PersonalDataHolder.IsLegacy = value;
			}
		}

		/// <summary>
		/// Tested through the getter, so a holder reachable through IDPersonalDataHolder counts as
		/// existing. A new holder (group 0) is put into the field only; SaveAttrs saves it and
		/// writes its ID.
		/// </summary>
		public void EnsureMainPersonalDataHolder()
		{
			if (PersonalDataHolder == null)
				_PersonalDataHolder = new PersonalDataHolder(_BusinessCore, EnumPersonalDataHolderType.ACCOUNT, 0);
		}

		public DateTime MainPersonalDataErasedOn
		{
			get
			{
				if (PersonalDataHolder != null)
					return PersonalDataHolder.DataErasedOn;
				else
					return DateTime.MinValue;
			}
			set
			{
				EnsureMainPersonalDataHolder();
				if (PersonalDataHolder != null)
					PersonalDataHolder.DataErasedOn = value;
			}
		}

		[ExchangeAttrs(true, "PersonalDataHolder", "AuxPersonalDataHolder", CreateCollectionMethod = "EnsureAuxPersonalDataHolder")]
		public AssignedProcessingReasonCollection AuxProcessingReasons
		{
			get
			{
				if (AuxPersonalDataHolder != null)
					return AuxPersonalDataHolder.ProcessingReasons;
				else
					return null;
			}
		}

		public bool AuxPersonalDataIsErased
		{
			get
			{
				if (AuxPersonalDataHolder != null)
					return AuxPersonalDataHolder.IsDataErased;
				else
					return false;
			}
			set
			{
				EnsureAuxPersonalDataHolder();
				if (AuxPersonalDataHolder != null)
					AuxPersonalDataHolder.IsDataErased = value;
			}
		}

		public void EnsureAuxPersonalDataHolder()
		{
			// Same as the main version, with group 1.
			if (AuxPersonalDataHolder == null)
				_AuxPersonalDataHolder = new PersonalDataHolder(_BusinessCore, EnumPersonalDataHolderType.ACCOUNT, 1);
		}

		/// <summary>
		/// Same test as HasAuxData.
		/// </summary>
		public bool ContainsAuxPersonalData()
		{
			// anonymous user has no subject.. 
			if (this.Subject != null)
				return this.Subject.SubjectOptionalFields.Count > 0;
			else
				return false;
		}

		public DateTime AuxPersonalDataErasedOn
		{
			get
			{
				if (AuxPersonalDataHolder != null)
					return AuxPersonalDataHolder.DataErasedOn;
				else
					return DateTime.MinValue;
			}
			set
			{
				EnsureAuxPersonalDataHolder();
				if (AuxPersonalDataHolder != null)
					AuxPersonalDataHolder.DataErasedOn = value;
			}
		}

		private BookmarkedProductCollectionForAccount _BookmarkedProductsColl = null;
		/// <summary>
		/// The stored bookmark collection. BookmarkedProducts is a read model built from it once,
		/// and the add and remove methods update that model only if it has already been built.
		/// </summary>
		public BookmarkedProductCollectionForAccount BookmarkedProductsColl
		{
			get
			{
				if (_BookmarkedProductsColl == null)
					_BookmarkedProductsColl = new BookmarkedProductCollectionForAccount(_BusinessCore, "BookmarkedProducts", this);

				return _BookmarkedProductsColl;
			}
		}

		public SelectedProductCollection BookmarkedProducts
		{
			// Built once from the stored bookmarks and marked ManuallyFilled. Later changes reach
			// it only through AddBookmarkedProduct and RemoveBookmarkedProduct.
			get
			{
				if (_BookmarkedProducts == null)
				{
					_BookmarkedProducts = new SelectedProductCollection(_BusinessCore, "BokmarkedProducts");
					_BookmarkedProducts.ManuallyFilled = true;
					for (int i = 0; i < BookmarkedProductsColl.Count; i++)
					{
						SelectedProduct sp = new SelectedProduct(_BusinessCore, BookmarkedProductsColl[i].Product);
						_BookmarkedProducts.Add(sp);
					}
				}
				return _BookmarkedProducts;
			}
		}

		/// <summary>
		/// The ordering name is resolved through Config.GetConstraint and added to the shared
		/// bookmark collection's view filter. The sorted view is then copied into a new manually
		/// filled collection. If GetView returns a different collection type, the result is empty.
		/// </summary>
		public SelectedProductCollection GetSortedBookmarkedProducts(string ordering, bool descending)
		{
			SelectedProductCollection spc = new SelectedProductCollection(_BusinessCore, "SortedBookmarkedProducts");

			Quaretix.InShop.BusinessLayer.DynSql.Ordering ord = new Quaretix.InShop.BusinessLayer.DynSql.Ordering(_BusinessCore.Config.GetConstraint(ordering));
			ord.IsDesc = descending;
			this.BookmarkedProductsColl.ViewFilter.Ordering.Add(ord);

			spc.ManuallyFilled = true;
			BookmarkedProductCollectionForAccount bcorder = this.BookmarkedProductsColl.GetView() as BookmarkedProductCollectionForAccount;
			if (bcorder != null)
			{
				for (int i = 0; i < bcorder.Count; i++)
				{
					SelectedProduct sp = new SelectedProduct(_BusinessCore, bcorder[i].Product);
					spc.Add(sp);
				}
			}

			return spc;
		}

		private OrderCollection _Orders = null;
		public OrderCollection Orders
		{
			get
			{
				if (_Orders == null)
					_Orders = new AccountOrderCollection(_BusinessCore, "Orders", this);
				return _Orders;
			}
		}


		private OrderedURLReferenceCollection _OrderedURLReferenceCollection;
		public OrderedURLReferenceCollection OrderedURLReferences
		{
			get
			{
				if (_OrderedURLReferenceCollection == null)
					_OrderedURLReferenceCollection = new OrderedURLReferenceCollectionForAccount(_BusinessCore, "OrderedURLReferenceCollection", this);
				return _OrderedURLReferenceCollection;
			}
		}

		/// <summary>
		/// The new order is added to Orders only when that collection is already loaded, so
		/// creating an order never forces a load of all existing orders. CreateNewOrderAnAddToColl
		/// always adds.
		/// </summary>
		public Order AddNewOrder()
		{
			Order o = new Order(_BusinessCore, this);
			if (_Orders != null)
				Orders.Add(o);
			return o;
		}

		public Order AddNewOrder(Account Partner)
		{
			Order o = new Order(_BusinessCore, this, Partner);
			if (_Orders != null)
				Orders.Add(o);
			return o;
		}

		private AccountCollection _SubAccounts = null;
		public AccountCollection SubAccounts
		{
			get
			{
				if (_SubAccounts == null)
					_SubAccounts = new SubAccountCollection(_BusinessCore, "SubAccounts", IDAccount);
				return _SubAccounts;
			}
		}
		private AccountInAccountGroupCollectionForAccount _AccountInAccountGroups = null;
		[ExchangeAttrs(true, "Account")]
		public AccountInAccountGroupCollectionForAccount AccountInAccountGroups
		{
			get
			{
				if (_AccountInAccountGroups == null)
					_AccountInAccountGroups = new AccountInAccountGroupCollectionForAccount(_BusinessCore, "AccountInAccountGroups", this);
				return _AccountInAccountGroups;
			}
		}

		[ExchangeAttrs(true, "ReceiverAccount")]
		public InvoiceCollection Invoices
		{
			get
			{
				// For the anonymous account the collection is flagged ManuallyFilled, and
				// SaveAttrs never saves its invoices.
				if (_Invoices == null)
				{
					_Invoices = new InvoiceCollectionForAccount(_BusinessCore, "Invoices", this);
					if (this.IsAnonymous)
						_Invoices.ManuallyFilled = true;
				}
				return _Invoices;
			}
		}
		#endregion
		#region Required methods

		protected override BaseAttributes Attributes
		{
			get { return _Attributes; }
		}

		/// <summary>
		/// Empty because the _Attributes field initializer already creates the record.
		/// </summary>
		protected override void CreateAttributes()
		{
		}

		/// <summary>
		/// The AccountModule returned here is the one the password-request methods cast and call.
		/// </summary>
		protected override BaseModule Get_Module()
		{
			return _BusinessCore.MicroCore.Users.Accounts.Account;
		}

		#endregion
		#region Misc

		public override PictureInfo[] GetPictureInfos(EnumPictureInfoSource? source)
		{
			// Invoice pictures are included only if Invoices is already loaded, so gathering
			// pictures never loads invoices. ReUpdateFilePaths follows the same rule.
			List<PictureInfo> pi = new List<PictureInfo>(base.GetPictureInfos(source));
			if (_Invoices != null)
			{
				for (int j = 0; j < _Invoices.Count; j++)
				{
					Invoice currentInvoice = _Invoices[j];
					PictureInfo[] pis = currentInvoice.GetPictureInfos(source);
					pi.AddRange(pis);
				}
			}
			return pi.ToArray();
		}

		public override void ReUpdateFilePaths(string AbsolutePath)
		{
			base.ReUpdateFilePaths(AbsolutePath);
			if (_Invoices != null)
			{
				for (int j = 0; j < _Invoices.Count; j++)
				{
					Invoice currentInvoice = _Invoices[j];
					currentInvoice.ReUpdateFilePaths(AbsolutePath);
				}
			}
		}

		/// <summary>
		/// Tells the crypto provider about this account; does nothing when no provider is
		/// configured.
		/// </summary>
		private void CryptRegisterCurrentAccount()
		{
			if (_BusinessCore.CryptoProvider != null)
			{
				_BusinessCore.CryptoProvider.RegisterAccount(this);
			}
		}
		#endregion
		#endregion
		#endregion
		#region Private interface

		#region Fileds

		private AccountAttributes _Attributes = new AccountAttributes();
		private string _insertedPassword = null;
		private SelectedProductCollection _BookmarkedProducts = null;
		private LoyalityPointsAccount _PointsAccount = null;
		private bool _FromOrder = false;
		/// <summary>
		/// Static, so every Account instance shares it. SaveAttrs locks on the entry for the
		/// username, so saves of accounts with the same username in this process run one at a time.
		/// </summary>
		private static readonly NamedLocker _namedLocker = new NamedLocker();
		private AccountInAccountGroup _DefaultInPriceGroup = null;
		private AccountInAccountGroup _DefaultInStandardGroup = null;
		private AccountOrdersSummary _OrdersSummary = null;
		private MerchantAccountOrdersSummary _MerchantOrdersSummary = null;

		#endregion		
		#region Constructors

		public Account(BusinessCore inBusinessCore, int PrimaryKey)
			: base(inBusinessCore, PrimaryKey)
		{
			CryptRegisterCurrentAccount();
		}

		/// <summary>
		/// The parameterless base constructor does not receive the core, so it is assigned here
		/// before anything uses it. The crypto provider is registered before the load.
		/// </summary>
		internal Account(BusinessCore inBusinessCore, string UserName)
			: base()
		{
			_BusinessCore = inBusinessCore;
			CryptRegisterCurrentAccount();
			LoadByUserName(UserName);
		}

		internal Account(BusinessCore inBusinessCore, string AltUserName, bool useAlt)
			: base()
		{
			_BusinessCore = inBusinessCore;
			CryptRegisterCurrentAccount();
			LoadByAltUserName(AltUserName);
		}

		internal Account(BusinessCore inBusinessCore, string ProviderName, short ProviderID)
			: base()
		{
			_BusinessCore = inBusinessCore;
			LoadByProvider(ProviderName, ProviderID);
		}

		/// <summary>
		/// When the external ID was not found and the object is being created (INSERTED), both
		/// personal-data holders are created fresh.
		/// </summary>
		public Account(int ISObjectType, BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
			: base(1, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
		{
			CryptRegisterCurrentAccount();
			if (_SaveState == EnumSaveState.INSERTED)
			{
				_PersonalDataHolder = new PersonalDataHolder(inBusinessCore, EnumPersonalDataHolderType.ACCOUNT, 0);
				_AuxPersonalDataHolder = new PersonalDataHolder(inBusinessCore, EnumPersonalDataHolderType.ACCOUNT, 1);
			}
		}

		public Account(BusinessCore inBusinessCore, ObjectData Data, string Property)
			: base(inBusinessCore, Data, Property)
		{
			CryptRegisterCurrentAccount();
		}

		/// <summary>
		/// Creates a brand-new account with an unsaved RightsHolder and unsaved main and aux
		/// holders. SaveAttrs saves all three before the account row.
		/// </summary>
		public Account(BusinessCore inBusinessCore)
			: base((int)ISObjectTypeEnum.ACCOUNT, inBusinessCore)
		{
			_RightsHolder = new RightsHolder(_BusinessCore, EnumRightHolderType.ACCOUNT);
			_PersonalDataHolder = new PersonalDataHolder(inBusinessCore, EnumPersonalDataHolderType.ACCOUNT, 0);
			_AuxPersonalDataHolder = new PersonalDataHolder(inBusinessCore, EnumPersonalDataHolderType.ACCOUNT, 1);
			CryptRegisterCurrentAccount();
		}

		protected override void SaveDataToCache(ObjectData Data)
		{
			base.SaveDataToCache(Data);
		}

		/// <summary>
		/// The parent must already be saved, because its IDAccount is copied into IDParentAccount.
		/// An unsaved parent throws EObjectNotInserted.
		/// </summary>
		internal Account(BusinessCore inBusinessCore, Account ParentAccount)
			: this(inBusinessCore)
		{
			if (ParentAccount.SaveState == EnumSaveState.INSERTED)
				throw new EObjectNotInserted("Parent account not saved!");
			_ParentAccount = ParentAccount;
			_Attributes.IDParentAccount = ParentAccount.IDAccount;
			_PersonalDataHolder = new PersonalDataHolder(inBusinessCore, EnumPersonalDataHolderType.ACCOUNT, 0);
			_AuxPersonalDataHolder = new PersonalDataHolder(inBusinessCore, EnumPersonalDataHolderType.ACCOUNT, 1);
			CryptRegisterCurrentAccount();
		}
		public Account(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
			: base((int)ISObjectTypeEnum.ACCOUNT, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
		{
			if (_SaveState == EnumSaveState.INSERTED)
			{
				_RightsHolder = new RightsHolder(_BusinessCore, EnumRightHolderType.ACCOUNT);
				_PersonalDataHolder = new PersonalDataHolder(inBusinessCore, EnumPersonalDataHolderType.ACCOUNT, 0);
				_AuxPersonalDataHolder = new PersonalDataHolder(inBusinessCore, EnumPersonalDataHolderType.ACCOUNT, 1);
			}
			CryptRegisterCurrentAccount();
		}

		/// <summary>
		/// Loads the account that owns the given holder, passing the holder's ID together with its
		/// group.
		/// </summary>
		public Account(BusinessCore _BusinessCore, PersonalDataHolder personalDataHolder, bool aux)
		{
			this._BusinessCore = _BusinessCore;
			LoadByPersonalDataHolder(personalDataHolder.IDPersonalDataHolder, personalDataHolder.Group);
		}

		#endregion

		#region Module meethods

		/// <summary>
		/// The GUEST account's primary key is cached, so guest lookups skip the database after the
		/// first read; other names always go to the database. When data is encrypted, the personal
		/// data key is opened before the read and closed in finally, even if the read throws. Any
		/// result other than FINISHED becomes an exception from GetExceptionByResult.
		/// </summary>
		protected void LoadByUserName(string UserName)
		{
			RESULT_STATE state;
			int PrimaryKey = int.MinValue;
			// The lookup key must match what SavePrimaryKeyForUserNameToCache writes with
			// upperCase true, which is why GUEST is upper-case here.
			if (UserName.ToUpper() == "GUEST")
				PrimaryKey = LoadPrimaryKeyForUserNameFromCache("GUEST");
			if (PrimaryKey == int.MinValue)
			{
				BaseData Data = AssignDataToMicroCore();
				AccountModule mod = _BusinessCore.MicroCore.Users.Accounts.Account;
				SimpleProcedure sp = GetProcedure("UserName");

				string PersonalDataKey = "PersonalDataKey";
				string PersonalDataCert = "PersonalDataCert";

				bool keyOpened = false;
				if (_BusinessCore.IsDataEncrypted)
				{
					_BusinessCore.OpenKey(PersonalDataKey, PersonalDataCert, _BusinessCore.PersonalDataKeyPassword);
					keyOpened = true;
				}
				try
				{
					state = mod.ReadAccountByUsername(UserName, _BusinessCore.IsDataEncrypted, PersonalDataKey, ref Data, sp.SqlName);
					if (state == RESULT_STATE.FINISHED)
					{
						_BusinessCore.DebugToDB("ReadAccountByUserName status=finished");
						Data.Data.Tables = sp.MappedTables;
						_Prefix = GetDataPrefix(Data);
						_BusinessCore.DebugToDB("GetDataPrefix completed");
						SetPrimaryKey(Data.Data);
						_BusinessCore.DebugToDB("SetPrimaryKey completed");
						// Only the guest's key is cached, with a 20-minute expiry.
						if (UserName.ToUpper() == "GUEST")
							SavePrimaryKeyForUserNameToCache(true);
						_BusinessCore.DebugToDB("SavePrimaryKeyForUserNameToCache completed");
						SaveDataToCache(Data.Data);
						_BusinessCore.DebugToDB("SaveDataToCache completed");
					}
					else
						throw _BusinessCore.GetExceptionByResult(state, mod.LastException);
				}
				finally
				{
					if (keyOpened)
						_BusinessCore.CloseKey(PersonalDataKey);
				}
			}
			else
				LoadByPrimaryKey(PrimaryKey);
		}

		/// <summary>
		/// Same flow as LoadByUserName with the AltUserName procedure, but no cache is involved, so
		/// every call reads the database.
		/// </summary>
		protected void LoadByAltUserName(string AltUserName)
		{
			RESULT_STATE state;
			int PrimaryKey = int.MinValue;
			if (PrimaryKey == int.MinValue)
			{
				BaseData Data = AssignDataToMicroCore();
				AccountModule mod = _BusinessCore.MicroCore.Users.Accounts.Account;
				SimpleProcedure sp = GetProcedure("AltUserName");

				string PersonalDataKey = "PersonalDataKey";
				string PersonalDataCert = "PersonalDataCert";

				bool keyOpened = false;
				if (_BusinessCore.IsDataEncrypted)
				{
					_BusinessCore.OpenKey(PersonalDataKey, PersonalDataCert, _BusinessCore.PersonalDataKeyPassword);
					keyOpened = true;
				}
				try
				{
					state = mod.ReadAccountByUsername(AltUserName, _BusinessCore.IsDataEncrypted, PersonalDataKey, ref Data, sp.SqlName);
					if (state == RESULT_STATE.FINISHED)
					{
						_BusinessCore.DebugToDB("ReadAccountByAltUserName status=finished");
						Data.Data.Tables = sp.MappedTables;
						_Prefix = GetDataPrefix(Data);
						_BusinessCore.DebugToDB("GetDataPrefix completed");
						SetPrimaryKey(Data.Data);
						_BusinessCore.DebugToDB("SetPrimaryKey completed");
						_BusinessCore.DebugToDB("SavePrimaryKeyForUserNameToCache completed");
						SaveDataToCache(Data.Data);
						_BusinessCore.DebugToDB("SaveDataToCache completed");
					}
					else
						throw _BusinessCore.GetExceptionByResult(state, mod.LastException);
				}
				finally
				{
					if (keyOpened)
						_BusinessCore.CloseKey(PersonalDataKey);
				}
			}
			else
				LoadByPrimaryKey(PrimaryKey);
		}



		/// <summary>
		/// Same flow with the Provider procedure and the provider name and ID pair.
		/// </summary>
		protected void LoadByProvider(string ProviderName, short ProviderID)
		{
			RESULT_STATE state;
			int PrimaryKey = int.MinValue;

			if (PrimaryKey == int.MinValue)
			{
				BaseData Data = AssignDataToMicroCore();
				AccountModule mod = _BusinessCore.MicroCore.Users.Accounts.Account;
				SimpleProcedure sp = GetProcedure("Provider");

				string PersonalDataKey = "PersonalDataKey";
				string PersonalDataCert = "PersonalDataCert";

				bool keyOpened = false;
				if (_BusinessCore.IsDataEncrypted)
				{
					_BusinessCore.OpenKey(PersonalDataKey, PersonalDataCert, _BusinessCore.PersonalDataKeyPassword);
					keyOpened = true;
				}
				try
				{
					state = mod.ReadAccountByProvider(ProviderName, ProviderID, ref Data, sp.SqlName, _BusinessCore.IsDataEncrypted, PersonalDataKey);
					if (state == RESULT_STATE.FINISHED)
					{
						_BusinessCore.DebugToDB("ReadAccountByProvider status=finished");
						Data.Data.Tables = sp.MappedTables;
						_Prefix = GetDataPrefix(Data);
						_BusinessCore.DebugToDB("GetDataPrefix completed");
						SetPrimaryKey(Data.Data);
						_BusinessCore.DebugToDB("SetPrimaryKey completed");
						_BusinessCore.DebugToDB("SavePrimaryKeyForUserNameToCache completed");
						SaveDataToCache(Data.Data);
						_BusinessCore.DebugToDB("SaveDataToCache completed");
					}
					else
						throw _BusinessCore.GetExceptionByResult(state, mod.LastException);
				}
				finally
				{
					if (keyOpened)
						_BusinessCore.CloseKey(PersonalDataKey);
				}
			}
			else
				LoadByPrimaryKey(PrimaryKey);
		}

		/// <summary>
		/// Same flow with the READBYPERSONALDATAHOLDER procedure; the group is passed along with
		/// the holder ID.
		/// </summary>
		protected void LoadByPersonalDataHolder(int idPersonalDataHolder, int group)
		{
			RESULT_STATE state;
			int PrimaryKey = int.MinValue;

			if (PrimaryKey == int.MinValue)
			{
				BaseData Data = AssignDataToMicroCore();
				AccountModule mod = _BusinessCore.MicroCore.Users.Accounts.Account;
				SimpleProcedure sp = GetProcedure("READBYPERSONALDATAHOLDER");

				string PersonalDataKey = "PersonalDataKey";
				string PersonalDataCert = "PersonalDataCert";

				bool keyOpened = false;
				if (_BusinessCore.IsDataEncrypted)
				{
					_BusinessCore.OpenKey(PersonalDataKey, PersonalDataCert, _BusinessCore.PersonalDataKeyPassword);
					keyOpened = true;
				}
				try
				{
					state = mod.ReadAccountByPersonalDataHolder(idPersonalDataHolder, group, ref Data, sp.SqlName, _BusinessCore.IsDataEncrypted, PersonalDataKey);
					if (state == RESULT_STATE.FINISHED)
					{
						_BusinessCore.DebugToDB("ReadAccountByPersonalDataHolder status=finished");
						Data.Data.Tables = sp.MappedTables;
						_Prefix = GetDataPrefix(Data);
						_BusinessCore.DebugToDB("GetDataPrefix completed");
						SetPrimaryKey(Data.Data);
						_BusinessCore.DebugToDB("SetPrimaryKey completed");
						SaveDataToCache(Data.Data);
						_BusinessCore.DebugToDB("SaveDataToCache completed");
					}
					else
						throw _BusinessCore.GetExceptionByResult(state, mod.LastException);
				}
				finally
				{
					if (keyOpened)
						_BusinessCore.CloseKey(PersonalDataKey);
				}
			}
			else
				LoadByPrimaryKey(PrimaryKey);
		}


		/// <summary>
		/// The guest account accepts the fixed password guest without a hash check. Otherwise the
		/// input is checked against the stored hash; on success it is kept in memory so
		/// RefreshHashPassword can later rehash it.
		/// </summary>
		public bool ValidatePassword(string password)
		{
			if (this.IsAnonymous && password == "guest")
				return true;
			bool valid = doValidatePassword(password, this.HashPassword);
			if (valid)
			{
				_insertedPassword = password;
			}
			return valid;
		}

		/// <summary>
		/// Znovuvytvori hash, pokud bylo heslo inicializovano pohybem a jde o hash chainovac nebo obsoletni
		/// </summary>
		/// <returns>Pokud doslo k refreshi hashe, True</returns>
		public bool RefreshHashPassword()
		{
			// Rehashes only when the stored hash is chained or obsolete and a non-blank plain
			// password from ValidatePassword or Password is available. Assigning Password builds a
			// single-link hash with the default method, replacing the chain. Otherwise returns
			// false and changes nothing.
			if (isHashMethodChainedOrObsoleted(this.HashPassword)
				&& !string.IsNullOrEmpty(_insertedPassword)
				&& !string.IsNullOrEmpty(_insertedPassword.Trim()))
			{
				// The plain password is rehashed exactly as it was validated, including any
				// surrounding spaces.
				Password = _insertedPassword;
				return true;
			}
			else
				return false;
		}


		/// <summary>
		/// Every link except the last hashes the running value with false as the second argument;
		/// the last link validates the result against the full stored hash. Example with the chain
		/// MD5 then BCRYPT: the input is MD5-hashed, then BCRYPT checks that value. A single-link
		/// chain validates the input directly; an empty chain throws.
		/// </summary>
		private bool doValidatePassword(string inputPassword, string correctHash)
		{
			List<HashPasswordMethod> usedHashMethods = HashPasswordMethod.getUsedHashMethods(correctHash);

			// projedem pres retez vsech pouzitych metod, kromě posledni, protoze to je current hasher (ten validuje s hashem bez hlavičky)
			string currentPassword = inputPassword;
			HashPasswordMethod m = null;
			if (usedHashMethods.Count > 1)
			{
				for (int i = 0; i < usedHashMethods.Count-1; i++)
				{
					m = usedHashMethods[i];
					string hash = m.CreatePasswordHash(currentPassword, false);
					currentPassword = hash;
				}
			}
			m = usedHashMethods[usedHashMethods.Count - 1];
			bool isValid = m.Validate(currentPassword, correctHash);

			return isValid;
		}


		protected override void SaveAttrs(bool CheckVersion)
		{
			// Accounts flagged FromOrder are saved only when new. An existing account reached
			// through an order is left unsaved here.
			if (!_FromOrder || _FromOrder && SaveState == EnumSaveState.INSERTED)
			{
				// The lock name is the fixed prefix plus the username.
				string idlock = "70A46E81-0EC1-4E33-A79B-7037F529926B" + this.Username;
				lock (_namedLocker.GetLock(idlock))
				{
					try
					{
						// Runs only for a new account in exchange mode on a core that is neither
						// in server mode nor importing from the server. A missing main holder is
						// created and registered as an inner object, and processing reasons are
						// auto-assigned if it has none. The aux holder gets the same treatment
						// only when the Subject has optional fields.
						if (!_BusinessCore.ServerMode && !_BusinessCore.ImportFromServer && _BusinessCore.ForExchange && _SaveState == EnumSaveState.INSERTED)
						{
							// Whether the holder is new must be read from the field before
							// EnsureMainPersonalDataHolder fills it; otherwise the new holder
							// would not be registered.
							bool inserted = _PersonalDataHolder == null;
							EnsureMainPersonalDataHolder();
							if (inserted)
								this.RegisterInnerObject(_PersonalDataHolder);

							if (this.PersonalDataHolder.ProcessingReasons.Count == 0)
								GDPRHelper.AutoAssignProcessingReasons(_BusinessCore, EnumMainAuxData.MAIN, this, this.PersonalDataHolder, EnumAutoAssignment.NORMAL);

							if (this.HasAuxData())
							{
								bool inserted2 = _AuxPersonalDataHolder == null;
								EnsureAuxPersonalDataHolder();
								if (inserted2)
									this.RegisterInnerObject(_AuxPersonalDataHolder);
								if (this.AuxPersonalDataHolder.ProcessingReasons.Count == 0)
									GDPRHelper.AutoAssignProcessingReasons(_BusinessCore, EnumMainAuxData.AUX, this, this.AuxPersonalDataHolder, EnumAutoAssignment.NORMAL);
							}
						}

						// For accounts already in the database, changes in the Subject can mark
						// the account to be sent even when its own columns are unchanged.
						if (!ObjectNotSaved)
							MarkAsChangedByDependantISObjectBases();
						// Owned objects are saved first, and each ID is copied into the account's
						// attributes before base.SaveAttrs writes the account row.
						if (_Subject != null)
						{
							_Subject.Save(CheckVersion);
							_Attributes.IDSubject = SetAttrribute(ref _Attributes.IDSubject, _Subject.IDSubject);
						}
						if (_RightsHolder != null)
						{
							this.RightsHolder.Save(CheckVersion);
							_Attributes.IDRightsHolder = SetAttrribute(ref _Attributes.IDRightsHolder, this.RightsHolder.IDRightsHolder);
						}
						if (_PersonalDataHolder != null)
						{
							this.PersonalDataHolder.Save(CheckVersion);
							_Attributes.IDPersonalDataHolder = SetAttrribute(ref _Attributes.IDPersonalDataHolder, this.PersonalDataHolder.IDPersonalDataHolder);
						}
						if (_AuxPersonalDataHolder != null)
						{
							this.AuxPersonalDataHolder.Save(CheckVersion);
							_Attributes.IDAuxPersonalDataHolder = SetAttrribute(ref _Attributes.IDAuxPersonalDataHolder, this.AuxPersonalDataHolder.IDPersonalDataHolder);
						}
						base.SaveAttrs(CheckVersion);
						// Collections are saved after the account row, since their rows refer to
						// the account.
						if (_AccountInAccountGroups != null)
							this._AccountInAccountGroups.SaveCollection(CheckVersion);
						if (_BookmarkedProductsColl != null)
							_BookmarkedProductsColl.SaveCollection(CheckVersion);
						if (_Invoices != null)
						{
							if (!IsAnonymous)
								_Invoices.SaveCollection(CheckVersion);
						}
					}
					catch (EAccountAlreadyExists ex)
					{
						// The exception gets both the current username and the first-read username
						// attached, then is rethrown unchanged.
						ex.Data.Add("Username", this.Username);
						ex.Data.Add("OrigUsername", this.OrigUsername);
						throw;
					}
				}
			}
		}

		protected override void RegisterInnerObjects()
		{
			base.RegisterInnerObjects();
			// Registers the owned objects so the base class tracks them; null fields are passed as
			// they are.
			this.RegisterInnerObject(_RightsHolder);
			this.RegisterInnerObject(_Subject);
			this.RegisterInnerObject(_PersonalDataHolder);
			this.RegisterInnerObject(_AuxPersonalDataHolder);
		}

		/// <summary>
		/// The account is marked to be sent when its Subject reports dependent changes, is not yet
		/// saved, or was updated after ISObject.ServerUpdating. Without a loaded Subject, nothing
		/// is marked.
		/// </summary>
		public override bool MarkAsChangedByDependantISObjectBases()
		{
			bool marked = false;
			if (_Subject != null)
			{
				marked = _Subject.MarkAsChangedByDependantISObjectBases();
				if (_Subject.ObjectNotSaved)
					marked = true;
				if (!marked)
				{
					DateTime newDate = _Subject.GetLastUpdateTime();
					if (newDate > ISObject.ServerUpdating)
						marked = true;
				}
			}
			if (marked)
				MarkAsSend();
			return marked;
		}

		protected override EnumSaveState GetPropertiesState()
		{
			// Every Write call runs, with none short-circuited, because each one also records save
			// infos. The state becomes CHANGED when any owned object or collection is not
			// UNCHANGED.
			EnumSaveState state = base.GetPropertiesState();
			state = WriteSinglePropertyToSaveInfos(_RightsHolder, "RightsHolder") == EnumSaveState.UNCHANGED ? state : EnumSaveState.CHANGED;
			state = WriteSinglePropertyToSaveInfos(_PersonalDataHolder, "PersonalDataHolder") == EnumSaveState.UNCHANGED ? state : EnumSaveState.CHANGED;
			state = WriteSinglePropertyToSaveInfos(_AuxPersonalDataHolder, "AuxPersonalDataHolder") == EnumSaveState.UNCHANGED ? state : EnumSaveState.CHANGED;
			state = WriteCollectionToSaveInfos(_AccountInAccountGroups, "_AccountInAccountGroups") == EnumSaveState.UNCHANGED ? state : EnumSaveState.CHANGED;
			state = WriteCollectionToSaveInfos(_BookmarkedProductsColl, "BookmarkedProducts") == EnumSaveState.UNCHANGED ? state : EnumSaveState.CHANGED;
			state = WriteCollectionToSaveInfos(_Invoices, "Invoices") == EnumSaveState.UNCHANGED ? state : EnumSaveState.CHANGED;
			return state;
		}
		#endregion

		#region Additional public methods

		/// <summary>
		/// The cache key is built from the runtime type name, so subclasses use their own entries.
		/// Each entry maps the username, upper-cased when asked, to IDAccount for 20 minutes at
		/// moderate priority.
		/// </summary>
		protected void SavePrimaryKeyForUserNameToCache(bool upperCase)
		{
			string Key = this.GetType().ToString().ToUpper();
			Key = string.Format("$$__{0}_ByUserName_&_", Key);
			int value = this.IDAccount;
			string pkey = this.Username;
			if (upperCase)
				pkey = pkey.ToUpper();
			this._BusinessCore.Cache.Add(Key, pkey, value, 0, 0, 0, 0, 0, (int)Quaretix.InShop.Misc.Cache.CacheManager.EnumCachePriority.MODERATE, DateTime.Now.AddMinutes(20));
		}

		/// <summary>
		/// Returns int.MinValue on a miss or when the cached value is not an int; LoadByUserName
		/// treats that as not cached.
		/// </summary>
		protected int LoadPrimaryKeyForUserNameFromCache(string UserName)
		{
			string Key = this.GetType().ToString().ToUpper();
			Key = string.Format("$$__{0}_ByUserName_&_", Key);
			object value = _BusinessCore.Cache.Get(Key, UserName, 0, 0, 0, 0, 0);
			if (value != null && value is int)
				return (int)value;
			else
				return int.MinValue;
		}

		/// <summary>
		/// Replaces any current Subject in the field only. IDSubject changes when SaveAttrs saves
		/// the new Subject.
		/// </summary>
		public Subject CreateNewSubject()
		{
			_Subject = new Subject(_BusinessCore);
			return _Subject;
		}

		public Account CreateSubAccount()
		{
			return new Account(_BusinessCore, this);
		}

		public AccountGroupCollection AccessGroups
		{
			get
			{
				// A view of the account's groups restricted to the access-group type.
				AccountGroupCollection agc = this.AccountGroupCollection.GetView() as AccountGroupCollection;
				agc.OnlyType = AccountGroup.EnumAccountGroupType.ACCESSGROUP;
				return agc;
			}
		}

		public AccountGroup AccessGroup
		{
			get
			{
				return this.AccountGroupCollection.FindAccountGroupByType(AccountGroup.EnumAccountGroupType.ACCESSGROUP);
			}
			// A null value with no current group does nothing. A current group is removed when the
			// value is null or has a different ID, and in the second case the new group is then
			// added. The same ID leaves things unchanged.
			set
			{
				AccountGroup currentAg = this.AccountGroupCollection.FindAccountGroupByType(AccountGroup.EnumAccountGroupType.ACCESSGROUP);
				if (currentAg == null)
				{
					if (value == null)
						return;
					else
						this.AddAccountGroup(value);
				}
				else
				{
					if (value == null)
						this.RemoveAccountGroup(currentAg);
					else if (currentAg.IDAccountGroup != value.IDAccountGroup)
					{
						this.RemoveAccountGroup(currentAg);
						this.AddAccountGroup(value);
					}
				}
			}
		}

		private AccountGroupCollectionForAccount _AccountGroupCollectionForAccount = null;
		public AccountGroupCollection AccountGroupCollection
		{
			get
			{
				if (_AccountGroupCollectionForAccount == null)
					_AccountGroupCollectionForAccount = new AccountGroupCollectionForAccount(_BusinessCore, "AccountGroupsForAccount", this);
				return _AccountGroupCollectionForAccount;
			}
		}

		/// <summary>
		/// Adding a group that is already linked returns null, not the existing link. Otherwise a
		/// new link is queued in AccountInAccountGroups to be saved with the account. The group is
		/// also added to AccountGroupCollection if that was already loaded.
		/// </summary>
		public AccountInAccountGroup AddAccountGroup(AccountGroup inAccountGroup)
		{
			AccountInAccountGroup AiaG = null;
			for (int i = 0; i < AccountInAccountGroups.Count; i++)
			{
				AccountInAccountGroup ACiAG = AccountInAccountGroups[i];
				if (ACiAG.IDAccountGroup == inAccountGroup.IDAccountGroup)
					return AiaG;
			}

			AiaG = new AccountInAccountGroup(_BusinessCore, this, inAccountGroup, true);
			AccountInAccountGroups.Add(AiaG);
			if (_AccountGroupCollectionForAccount != null)
				_AccountGroupCollectionForAccount.Add(inAccountGroup);
			return AiaG;
		}

		/// <summary>
		/// Idempotent: an existing bookmark for the product is returned as is. The read model is
		/// updated only if it has already been built.
		/// </summary>
		public BookmarkedProduct AddBookmarkedProduct(Product Product)
		{
			BookmarkedProduct bp = this.BookmarkedProductsColl.FindBookmark(Product.PrimaryKey);
			if (bp == null)
			{
				bp = new BookmarkedProduct(_BusinessCore, Product, this, true);
				this.BookmarkedProductsColl.Add(bp);
				if (_BookmarkedProducts != null)
					_BookmarkedProducts.Add(new SelectedProduct(_BusinessCore, bp.Product));
			}
			return bp;
		}

		public BookmarkedProduct AddBookmarkedProduct(int IDProduct)
		{
			Product p = new Product(_BusinessCore, IDProduct);
			return AddBookmarkedProduct(p);
		}

		/// <summary>
		/// Removes the stored bookmark and the first matching entry of the read model, if the model
		/// has been built.
		/// </summary>
		public void RemoveBookmarkedProduct(int IDProduct)
		{
			BookmarkedProductsColl.RemoveBookmark(IDProduct);
			if (_BookmarkedProducts != null)
			{
				for (int i = 0; i < _BookmarkedProducts.Count; i++)
				{
					if (_BookmarkedProducts[i].IDProduct == IDProduct)
					{
						_BookmarkedProducts.Remove(i);
						break;
					}
				}
			}
		}

		public void RemoveBookmarkedProduct(Product Product)
		{
			RemoveBookmarkedProduct(Product.IDProduct);
		}

		/// <summary>
		/// Unlike AddAccountGroup, removal is written at once: a link object for the pair is marked
		/// deleted and saved immediately. The cached group collection is then cleared;
		/// AccountInAccountGroups itself is not changed here.
		/// </summary>
		private void RemoveAccountGroup(AccountGroup AccountGroup)
		{
			AccountInAccountGroup AiaG = new AccountInAccountGroup(_BusinessCore, this, AccountGroup, false);
			AiaG.SignedAsDeleted(true);
			AiaG.Save();
			if (_AccountGroupCollectionForAccount != null)
				_AccountGroupCollectionForAccount.Clear();
		}

		public Order CreateNewOrder()
		{
			// Creates an order for this account without adding it to any collection.
			Order o = null;
			o = new Order(_BusinessCore, this);
			return o;
		}

		public Order CreateNewOrderAnAddToColl()
		{
			Order o = CreateNewOrder();
			this.Orders.Add(o);
			return o;
		}

		public LoyalityPointsAccount PointsAccount
		{
			get
			{
				if (_PointsAccount == null)
					_PointsAccount = new LoyalityPointsAccount(_BusinessCore, this);
				return _PointsAccount;
			}
		}

		LoyaltySetting _loyaltySetting = null;
		LoyaltySetting LoyaltySetting
		{
			get
			{
				if (_loyaltySetting == null)
					_loyaltySetting = new LoyaltySetting(_BusinessCore);
				return _loyaltySetting;
			}
		}
		/// <summary>
		/// Stored as a short in PointsAccountAccess. ENABLED is an alias of ACTIVE, and 0 is not a
		/// member but means unset.
		/// </summary>
		public enum EnumPointsAccountState
		{
			ACTIVE = 1,
			SUSPENDED = 2,
			DISABLED = 3,
			ENABLED = ACTIVE
		}

		public EnumPointsAccountState PointsAccountState
		{
			get
			{
				// 0 falls back to the loyalty setting's default state; any other stored number is
				// cast to the enum unchecked.
				return this.PointsAccountAccess == 0 ? this.LoyaltySetting.DefaultLoyaltyAccountState : (EnumPointsAccountState)PointsAccountAccess;
			}
			set
			{
				PointsAccountAccess = (short)value;
			}
		}

		/// <summary>
		/// Acts only from ACTIVE; any other starting state does nothing. With reset, waiting points
		/// are cancelled and a positive balance is zeroed by one admin transaction for the negative
		/// balance. For example, 150 points gives a transaction of -150 described as Account
		/// disabled plus the remark. The account is then saved.
		/// </summary>
		public void Disable(bool reset, string remark)
		{
			if (this.PointsAccountState == EnumPointsAccountState.ACTIVE)
			{
				string guid = System.Guid.NewGuid().ToString();
				this.PointsAccountState = EnumPointsAccountState.DISABLED;
				this.PointsAccount.Remark = remark;
				if (reset)
				{
					string udesc = "Account disabled";
					if (!string.IsNullOrEmpty(remark))
						udesc = udesc + ": " + remark;
					PointsAccount.CancelAllWaitingPoints(remark);

					if (PointsAccount.PointsValue > 0)
					{
						PointsAccount.makeAdminPointTransaction(-PointsAccount.PointsValue, udesc, true, guid);
					}
				}
				this.Save();
			}
		}

		/// <summary>
		/// Works from any state other than ACTIVE, so it re-enables both DISABLED and SUSPENDED
		/// accounts. Reset behaves as in Disable, with its own description.
		/// </summary>
		public void Enable(bool reset, string remark)
		{
			if (this.PointsAccountState != EnumPointsAccountState.ACTIVE)
			{
				string guid = System.Guid.NewGuid().ToString();
				this.PointsAccountState = EnumPointsAccountState.ACTIVE;
				this.PointsAccount.Remark = remark;
				if (reset)
				{
					string udesc = "Account reset and re-enabled";
					if (!string.IsNullOrEmpty(remark))
						udesc = udesc + ": " + remark;
					PointsAccount.CancelAllWaitingPoints(remark);
					if (PointsAccount.PointsValue > 0)
					{
						PointsAccount.makeAdminPointTransaction(-PointsAccount.PointsValue, udesc, true, guid);
					}
				}
				this.Save();
			}
		}

		/// <summary>
		/// Suspend acts only on ACTIVE accounts and Resume only on SUSPENDED ones, so a DISABLED
		/// account can come back only through Enable.
		/// </summary>
		public void Suspend(string remark)
		{
			if (this.PointsAccountState == EnumPointsAccountState.ACTIVE)
			{
				this.PointsAccount.Remark = remark;
				this.PointsAccountState = EnumPointsAccountState.SUSPENDED;
				this.Save();
			}
		}

		public void Resume(string remark)
		{
			if (this.PointsAccountState == EnumPointsAccountState.SUSPENDED)
			{
				this.PointsAccount.Remark = remark;
				this.PointsAccountState = EnumPointsAccountState.ACTIVE;
				this.Save();
			}
		}



		/// <summary>
		/// Any result other than FINISHED is turned into an exception.
		/// </summary>
		public void DisableNewPasswordReguest()
		{
			AccountModule Mod = (AccountModule)Get_Module();
			RESULT_STATE state;
			if (!((state = Mod.DisableRequestForNewPassword(IDAccount)) == RESULT_STATE.FINISHED))
				throw _BusinessCore.GetExceptionByResult(state, Mod.LastException);
		}

		public String WriteNewPasswordRequest()
		{
			// The code is a GUID in N format: 32 hexadecimal digits without hyphens. It is stored
			// for the account with the personal data key open when data is encrypted, then
			// returned for delivery.
			string code = Guid.NewGuid().ToString("N");
			AccountModule Mod = (AccountModule)Get_Module();
			RESULT_STATE state;
			bool keyOpened = false;
			string PersonalDataKey = "PersonalDataKey";
			string PersonalDataCert = "PersonalDataCert";
			if (_BusinessCore.IsDataEncrypted)
			{
				_BusinessCore.OpenKey(PersonalDataKey, PersonalDataCert, _BusinessCore.PersonalDataKeyPassword);
				keyOpened = true;
			}
			try
			{
				if ((state = Mod.WriteRequestForNewPassword(code, IDAccount, _BusinessCore.IsDataEncrypted, PersonalDataKey)) == RESULT_STATE.FINISHED)
					return code;
				else
					throw _BusinessCore.GetExceptionByResult(state, Mod.LastException);
			}
			finally
			{
				if (keyOpened)
					_BusinessCore.CloseKey(PersonalDataKey);
			}
		}

		/// <summary>
		/// A code is valid only while now is before the stored write time plus ValidityTime days,
		/// the codes match ignoring case, and the stored code is not empty. A code written at time
		/// T with ValidityTime 2 is accepted until just before T plus 48 hours.
		/// </summary>
		public bool ValidNewPasswordRequest(string Code, int ValidityTime)
		{
			bool result = false;
			AccountModule Mod = (AccountModule)Get_Module();
			RESULT_STATE state;
			String ResultCode = string.Empty;
			DateTime ResultWriteDate;
			bool keyOpened = false;
			string PersonalDataKey = "PersonalDataKey";
			string PersonalDataCert = "PersonalDataCert";
			if (_BusinessCore.IsDataEncrypted)
			{
				_BusinessCore.OpenKey(PersonalDataKey, PersonalDataCert, _BusinessCore.PersonalDataKeyPassword);
				keyOpened = true;
			}
			try
			{
				if ((state = Mod.ReadRequestForNewPassword(IDAccount, out ResultCode, out ResultWriteDate, _BusinessCore.IsDataEncrypted, PersonalDataKey)) == RESULT_STATE.FINISHED)
				{
					ResultWriteDate = ResultWriteDate.AddDays(ValidityTime);
					if (DateTime.Now < ResultWriteDate && ResultCode.ToLower().CompareTo(Code.ToLower()) == 0 && ResultCode != string.Empty)
						result = true;
					return result;
				}
				else
					throw _BusinessCore.GetExceptionByResult(state, Mod.LastException);
			}
			finally
			{
				if (keyOpened)
					_BusinessCore.CloseKey(PersonalDataKey);
			}
		}

		public bool FromOrder
		{
			get
			{
				return _FromOrder;
			}
			set
			{
				_FromOrder = value;
			}
		}

		public EnumAccountType GetAccountType()
		{
			// The dealer flag wins over everything else. A missing Subject, or a Subject whose
			// IDFirm is int.MinValue, means an end customer.
			if (this.IsDealer)
				return EnumAccountType.DEALER;
			else if (this.Subject == null || this.Subject.IDFirm == int.MinValue)
				return EnumAccountType.ENDCUSTOMER;
			else
				return EnumAccountType.COMPANY;
		}

		[ExchangeAttrs(true, "RightsHolder", "RightsHolder")]
		public DiscountForRightsHolderCollection Discounts
		{
			get
			{
				return this.RightsHolder.DiscountsForRightHolder;
			}
		}

		[ExchangeAttrs(true, "RightsHolder", "RightsHolder", CreateNewISObjectEnabled = true)]
		public DiscountForRightsHolderCollection SpecialDiscounts
		{
			get
			{
				return this.RightsHolder.SpecialDiscountsForRightHolder;
			}
		}


		public AccountGroup DefaultPriceGroup
		{
			get
			{
				if (this.DefaultInPriceGroup != null)
					return this.DefaultInPriceGroup.AccountGroup;
				else
					return null;
			}
			// Changing the default price group never replaces the link in place: the old link is
			// marked deleted and a new one is added. Null marks the current link deleted. With no
			// current link, a non-null value is simply added.
			set
			{
				AccountInAccountGroup AiaG = null;
				if (this.DefaultInPriceGroup != null)
				{
					if (value != null)
					{
						//jde o jiny priceGroup, nesmime replacovat v _AccountInAccountGroups, ale jit pres predchozi deletovani a pridavani
						if (value.IDAccountGroup != this.DefaultInPriceGroup.IDAccountGroup)
						{
							this.DefaultInPriceGroup.SignedAsDeleted(true);
							AiaG = AddAccountGroup(value);
						}
					}
					else
					{
						if (this.DefaultInPriceGroup != null)
							this.DefaultInPriceGroup.SignedAsDeleted(true);
					}
				}
				else
				{
					if (value != null)
					{
						AddAccountGroup(value);
					}
				}
			}
		}

		public AccountGroup DefaultStandardGroup
		{
			get
			{
				if (this.DefaultInStandardGroup != null)
					return this.DefaultInStandardGroup.AccountGroup;
				else
					return null;
			}
			set
			{
				AccountInAccountGroup AiaG = null;
				if (this.DefaultInStandardGroup != null)
				{
					if (value != null)
					{
						//jde o jiny priceGroup, nesmime replacovat v _AccountInAccountGroups, ale jit pres predchozi deletovani a pridavani
						if (value.IDAccountGroup != this.DefaultInStandardGroup.IDAccountGroup)
						{
							this.DefaultInStandardGroup.SignedAsDeleted(true);
							AiaG = AddAccountGroup(value);
						}
					}
					else
					{
						if (this.DefaultInStandardGroup != null)
							this.DefaultInStandardGroup.SignedAsDeleted(true);
					}
				}
				else
				{
					if (value != null)
					{
						AddAccountGroup(value);
					}
				}
			}
		}

		public AccountInAccountGroup DefaultInPriceGroup
		{
			get
			{
				// Caches the first link of the price-account type. The setter marks any previous
				// link deleted before storing the new one.
				if (_DefaultInPriceGroup == null)
				{
					_DefaultInPriceGroup = this.AccountInAccountGroups.FindFirstAccountGroupByType(AccountGroup.EnumAccountGroupType.PRICEACCOUNT);
				}
				return _DefaultInPriceGroup;
			}
			set
			{
				if (DefaultInPriceGroup == null)
					_DefaultInPriceGroup = value;
				else
				{
					_DefaultInPriceGroup.SignedAsDeleted(true);
					_DefaultInPriceGroup = value;
				}
			}
		}

		public AccountInAccountGroup DefaultInStandardGroup
		{
			get
			{
				if (_DefaultInStandardGroup == null)
				{
					_DefaultInStandardGroup = this.AccountInAccountGroups.FindFirstAccountGroupByType(AccountGroup.EnumAccountGroupType.STANDARD);
				}
				return _DefaultInStandardGroup;
			}
			set
			{
				if (DefaultInStandardGroup == null)
					_DefaultInStandardGroup = value;
				else
				{
					_DefaultInStandardGroup.SignedAsDeleted(true);
					_DefaultInStandardGroup = value;
				}
			}
		}


		public bool IsInAccountGroup(int IDGroup)
		{
			for (int i = 0; i < this.AccountInAccountGroups.Count; i++)
			{
				AccountInAccountGroup ag = this.AccountInAccountGroups[i];
				if (ag.IDAccountGroup == IDGroup)
					return true;
			}
			return false;
		}


		private AccountGroup _PriceGroupMaxDiscount = null;
		public AccountGroup PriceGroupMaxDiscount
		{
			get
			{
				// Picks the group with the strictly highest discount above 0, keeping the first
				// one on ties: discounts 5, 10, 10 give the first 10. If no discount is above 0,
				// the field stays null and the loop runs again on the next read.
				if (_PriceGroupMaxDiscount == null)
				{
					double d = 0.0;
					for (int i = 0; i < AccountInAccountGroups.Count; i++)
					{
						AccountGroup ag = AccountInAccountGroups[i].AccountGroup;
						if (ag.AccountGroupDiscount > d)
						{
							_PriceGroupMaxDiscount = ag;
							d = ag.AccountGroupDiscount;
						}
					}
				}
				return _PriceGroupMaxDiscount;
			}
		}



		public double PersonalDiscount
		{
			get
			{
				// No personal discount reads as the INT_NULL_VALUE sentinel.
				if (RightsHolder.PersonalDiscount == null)
					return DBEngine.INT_NULL_VALUE;
				else
					return RightsHolder.PersonalDiscount.Value;
			}
			set
			{
				// A missing discount is created only for a non-zero value; an existing one is
				// updated even to 0.
				Discount d = this.RightsHolder.PersonalDiscount;

				if (d == null)
				{
					if (value != 0)
					{
						d = this.RightsHolder.AddPersonalDiscount();
						d.Value = value;
					}
				}
				else
					d.Value = value;
			}
		}

		public double GroupDiscount
		{
			get
			{
				// Starts from the INT_NULL_VALUE sentinel, so an account with no groups returns
				// the sentinel. The loop condition reads the property first, which loads the
				// collection, so the field used in the body is set.
				double d = DBEngine.INT_NULL_VALUE;
				for (int i = 0; i < AccountInAccountGroups.Count; i++)
				{
					if (_AccountInAccountGroups[i].AccountGroup.AccountGroupDiscount > d)
						d = _AccountInAccountGroups[i].AccountGroup.AccountGroupDiscount;
				}

				return d;
			}
		}

		public PriceList GroupPriceList
		{
			get
			{
				// Returns the price list of the first group, in collection order, that has one.
				PriceList pl = null;
				if (AccountInAccountGroups != null)
				{
					for (int i = 0; i < _AccountInAccountGroups.Count; i++)
					{
						if (_AccountInAccountGroups[i].AccountGroup.PriceList != null)
						{
							pl = _AccountInAccountGroups[i].AccountGroup.PriceList;
							break;
						}
					}
				}

				return pl;
			}
		}

		public string ContactPersonSurname
		{
			get
			{
				// The contact accessors read null and ignore writes when there is no Subject or no
				// contact address.
				if (this.Subject != null && this.Subject.ContactAddress != null)
					return this.Subject.ContactAddress.Surname;
				else
					return null;
			}
			set
			{
				if (this.Subject != null && this.Subject.ContactAddress != null)
					this.Subject.ContactAddress.Surname = value;
			}
		}

		public string ContactPersonState
		{
			get
			{
				if (this.Subject != null && this.Subject.ContactAddress != null)
					return this.Subject.ContactAddress.State;
				else
					return null;
			}
			set
			{
				if (this.Subject != null && this.Subject.ContactAddress != null)
					this.Subject.ContactAddress.State = value;
			}
		}

		public string ContactPersonEmail
		{
			get
			{
				if (this.Subject != null && this.Subject.ContactAddress != null)
					return this.Subject.ContactAddress.Email;
				else
					return null;
			}
			set
			{
				if (this.Subject != null && this.Subject.ContactAddress != null)
					this.Subject.ContactAddress.Email = value;
			}
		}

		public string ContactPersonPhone
		{
			get
			{
				if (this.Subject != null && this.Subject.ContactAddress != null)
					return this.Subject.ContactAddress.Phone;
				else
					return null;
			}
			set
			{
				if (this.Subject != null && this.Subject.ContactAddress != null)
					this.Subject.ContactAddress.Phone = value;
			}
		}

		public string ContactPersonFax
		{
			get
			{
				if (this.Subject != null && this.Subject.ContactAddress != null)
					return this.Subject.ContactAddress.Fax;
				else
					return null;
			}
			set
			{
				if (this.Subject != null && this.Subject.ContactAddress != null)
					this.Subject.ContactAddress.Fax = value;
			}
		}

		public double ProcentualGroupValue
		{
			get
			{
				if (this.DefaultPriceGroup != null)
				{
					return DefaultPriceGroup.AccountGroupDiscount;
				}
				else
					return 0.0;
			}
			set
			{
				// Zero or the null sentinel clears the default price group. Any other value that
				// differs from the current discount is first matched to a group already linked
				// with that discount, then to a global price-account group. Only if neither exists
				// is a new group created and saved under a name built from the value, so 15 with
				// no existing group makes a new 15 percent group and links it. The previous group
				// is then removed through RemoveAccountGroup, which saves at once.
				if (value == 0 || value == DBEngine.INT_NULL_VALUE)
					DefaultPriceGroup = null;
				else
				{
					if (DefaultPriceGroup == null || DefaultPriceGroup.AccountGroupDiscount != value)
					{
						AccountGroup oldAg = DefaultPriceGroup;
						AccountGroup curAg = this.AccountInAccountGroups.FindAccountGroupByDiscount(value);
						if (curAg != null)
							DefaultPriceGroup = curAg;
						else
						{
							AccountGroup newAg = this._BusinessCore.GetAccountGroups(AccountGroup.EnumAccountGroupType.PRICEACCOUNT).FindAccountGroupByDiscount(value);
							if (newAg == null)
							{
								newAg = this._BusinessCore.CreateAccountGroup(AccountGroup.EnumAccountGroupType.PRICEACCOUNT);
								newAg.Name = String.Format("Skupina {0}%", value);
								newAg.AccountGroupDiscount = value;
								newAg.Save();
							}
							this.AddAccountGroup(newAg);
						}
						if (oldAg != null)
							this.RemoveAccountGroup(oldAg);
					}
				}
			}
		}

		public string ContactPersonFirstName
		{
			get
			{
				if (this.Subject != null && this.Subject.ContactAddress != null)
					return this.Subject.ContactAddress.FirstName;
				else
					return null;
			}
			set
			{
				if (this.Subject != null && this.Subject.ContactAddress != null)
					this.Subject.ContactAddress.FirstName = value;
			}
		}

		public bool IsAdmin
		{
			get
			{
				// The guest check comes first, so AccountRole is never loaded for the anonymous
				// account.
				return !this.IsAnonymous && AccountRole.IDRole == (int)EnumRole.ADMINISTRATOR;
			}
		}

		public bool IsMerchant
		{
			get
			{
				return !this.IsAnonymous && AccountRole.IDRole == (int)EnumRole.MERCHANT;
			}
		}

		private InvoiceCollection _Invoices;



		/// <summary>
		/// Reads order totals for one account. The query groups by currency and sorts by total
		/// price descending, but only the first row is read, so the result covers the currency with
		/// the largest total. Orders with intInnerOrderState 3 or 4 and deleted objects are
		/// excluded. With no rows, every value stays 0.
		/// </summary>
		public class AccountOrdersSummary
		{
			private double _Count = 0;
			protected int _IDAccount = 0;
			private double _TotalPrice = 0;
			private double _TotalPriceWithVAT = 0;
			private int _IDCurrency = 0;
			private double _OrderedItemsPrice = 0;
			private double _OrderedItemsPriceWithVat = 0;

			internal virtual void LoadOrdersSummary(DBEngine dbengine, int IDAccount)
			{
				StringBuilder sqlcmd = new StringBuilder();
				sqlcmd.Append("SELECT Count(*),Sum(numMerchantPrice) as OrderItemsPrice, Sum(numMerchantPriceWithVAt) as OrderItemsPriceWithVat ,Sum(numMerchantPriceAndPayment) as TotalPrice, Sum(numMerchantPriceAndPaymentWithVAT) as TotalPriceWithVat,intIDCurrency ");
				sqlcmd.Append(" FROM [Order] INNER JOIN ISOBJECT ON ISObject.intIDISObject = [Order].intIDISObject ");
				sqlcmd.Append(string.Format(" WHERE intIDOrderingAccount ={0}  and intInnerOrderState<>3 and  intInnerOrderState<>4 ", IDAccount));
				sqlcmd.Append(" AND IsNull(ISObject.bitIsDeleted,0)=0 ");
				sqlcmd.Append(" GROUP BY intIDCurrency ");
				sqlcmd.Append(" ORDER BY TotalPrice desc");

				DbDataReader reader = dbengine.ExecuteReader("AccountOrdersSummary", System.Data.CommandType.Text, sqlcmd.ToString());
				try
				{
					// NULL columns leave the matching value at 0.
					if (reader.Read())
					{
						if (!reader.IsDBNull(0))
							Count = reader.GetInt32(0);
						if (!reader.IsDBNull(1))
							OrderedItemsPrice = reader.GetDouble(1);
						if (!reader.IsDBNull(2))
							OrderedItemsPriceWithVat = reader.GetDouble(2);
						if (!reader.IsDBNull(3))
							TotalPrice = reader.GetDouble(3);
						if (!reader.IsDBNull(4))
							TotalPriceWithVAT = reader.GetDouble(4);
						if (!reader.IsDBNull(5))
							IDCurrency = reader.GetInt32(5);
					}
				}
				finally { reader.Close(); }
				_IDAccount = IDAccount;
			}

			public int IDAccount
			{
				get
				{
					return _IDAccount;
				}
			}

			public double Count
			{
				get
				{
					return _Count;
				}
				set
				{
					_Count = value;
				}
			}

			public double TotalPrice
			{
				get
				{
					return _TotalPrice;
				}
				set
				{
					_TotalPrice = value;
				}
			}
			public double TotalPriceWithVAT
			{
				get
				{
					return _TotalPriceWithVAT;
				}
				set
				{
					_TotalPriceWithVAT = value;
				}
			}
			public int IDCurrency
			{
				get
				{
					return _IDCurrency;
				}
				set
				{
					_IDCurrency = value;
				}
			}

			public double OrderedItemsPrice
			{
				get
				{
					return _OrderedItemsPrice;
				}
				set
				{
					_OrderedItemsPrice = value;
				}
			}
			public double OrderedItemsPriceWithVat
			{
				get
				{
					return _OrderedItemsPriceWithVat;
				}
				set
				{
					_OrderedItemsPriceWithVat = value;
				}
			}


		}

		/// <summary>
		/// Aggregates across currencies in two steps that must run in order. LoadOrdersSummary
		/// reads one row per root currency, with amounts multiplied by each order's stored
		/// conversion rate (1.0 when null). CalculateSummary then adds the rows onto the current
		/// totals, so a second call would count everything twice.
		/// </summary>
		public class MerchantAccountOrdersSummary : AccountOrdersSummary
		{
			List<AccountOrdersSummary> list = new List<AccountOrdersSummary>();
			internal void CalculateSummary(BusinessCore Core)
			{
				int rootCurrency = Core.PriceModule.DefaultCurrency.IDCurrency;
				for (int i = 0; i < list.Count; i++)
				{
					this.Count += list[i].Count;

					// Rows already in the default currency are added as they are. Others are
					// converted with the currency's current root exchange rate, or 1.0 when the
					// currency is not found.
					if (list[i].IDCurrency == rootCurrency) // bez prepoctu
					{
						this.OrderedItemsPrice += list[i].OrderedItemsPrice;
						this.OrderedItemsPriceWithVat += list[i].OrderedItemsPriceWithVat;
						this.TotalPrice += list[i].TotalPrice;
						this.TotalPriceWithVAT += list[i].TotalPriceWithVAT;
					}
					else //prepocet
					{
						double curExchangeRate = 1.0;
						Currency curCurrency = Core.GetCurrency(list[i].IDCurrency);
						if (curCurrency != null)
							curExchangeRate = curCurrency.GetRootCurrencyExchangeRate();
						this.OrderedItemsPrice += Quaretix.InShop.Modules.PriceModule.CalcPrice.ExchangeCurrency(list[i].OrderedItemsPrice, curExchangeRate);
						this.OrderedItemsPriceWithVat += Quaretix.InShop.Modules.PriceModule.CalcPrice.ExchangeCurrency(list[i].OrderedItemsPriceWithVat, curExchangeRate);
						this.TotalPrice += Quaretix.InShop.Modules.PriceModule.CalcPrice.ExchangeCurrency(list[i].TotalPrice, curExchangeRate);
						this.TotalPriceWithVAT += Quaretix.InShop.Modules.PriceModule.CalcPrice.ExchangeCurrency(list[i].TotalPriceWithVAT, curExchangeRate);

					}
				}

			}

			internal override void LoadOrdersSummary(DBEngine dbengine, int IDAccount)
			{
				this._IDAccount = IDAccount;

				StringBuilder sqlcmd = new StringBuilder();
				sqlcmd.Append("SELECT Count(*)," +
					"Sum(numMerchantPrice * IsNull(numExchangeRateUsedForConversion, 1.0)) as OrderItemsPrice, " +
					"Sum(numMerchantPriceWithVAt * IsNull(numExchangeRateUsedForConversion, 1.0)) as OrderItemsPriceWithVat ," +
					"Sum(numMerchantPriceAndPayment * IsNull(numExchangeRateUsedForConversion, 1.0)) as TotalPrice, " +
					"Sum(numMerchantPriceAndPaymentWithVAT * IsNull(numExchangeRateUsedForConversion, 1.0)) as TotalPriceWithVat," +
					"intIDRootCurrency ");
				sqlcmd.Append(" FROM [Order] INNER JOIN ISOBJECT ON ISObject.intIDISObject = [Order].intIDISObject ");
				sqlcmd.Append(string.Format(" WHERE intIDOrderingAccount ={0}  and intInnerOrderState<>3 and  intInnerOrderState<>4 ", IDAccount));
				sqlcmd.Append(" AND IsNull(ISObject.bitIsDeleted,0)=0 ");
				sqlcmd.Append(" GROUP BY intIDRootCurrency ");

				DbDataReader reader = dbengine.ExecuteReader("Account.LoadOrdersSummary", System.Data.CommandType.Text, sqlcmd.ToString());
				try
				{
					while (reader.Read())
					{
						AccountOrdersSummary aos = new AccountOrdersSummary();
						if (!reader.IsDBNull(0))
							aos.Count = reader.GetInt32(0);
						if (!reader.IsDBNull(1))
							aos.OrderedItemsPrice = reader.GetDouble(1);
						if (!reader.IsDBNull(2))
							aos.OrderedItemsPriceWithVat = reader.GetDouble(2);
						if (!reader.IsDBNull(3))
							aos.TotalPrice = reader.GetDouble(3);
						if (!reader.IsDBNull(4))
							aos.TotalPriceWithVAT = reader.GetDouble(4);
						if (!reader.IsDBNull(5))
							aos.IDCurrency = reader.GetInt32(5);
						list.Add(aos);
					}
				}
				finally { reader.Close(); }
			}
		}

		public AccountOrdersSummary OrderSummary
		{
			get
			{
				if (_OrdersSummary == null)
				{
					_OrdersSummary = new AccountOrdersSummary();
					// Loaded once per Account instance and cached; later order changes do not
					// refresh it.
					_OrdersSummary.LoadOrdersSummary(_BusinessCore.DBEngineMod, this.PrimaryKey);
				}
				return _OrdersSummary;
			}
		}

		public MerchantAccountOrdersSummary MerchantOrderSummary
		{
			get
			{
				if (_MerchantOrdersSummary == null)
				{
					_MerchantOrdersSummary = new MerchantAccountOrdersSummary();
					// Loading must come before CalculateSummary, which only sums the rows already
					// in the list.
					_MerchantOrdersSummary.LoadOrdersSummary(_BusinessCore.DBEngineMod, this.PrimaryKey);
					_MerchantOrdersSummary.CalculateSummary(_BusinessCore);
				}
				return _MerchantOrdersSummary;
			}
		}



		public bool IsAutoRegistered
		{

			get
			{
				// Example: the username U23-123456 matches, as does anything beginning with it,
				// because the pattern is anchored only at the start.
				return this.PasswordIsGenerated || IsAutogeneratedUsername(this.Username);
			}
		}

		private bool IsAutogeneratedUsername(string username)
		{
			Regex rx = new Regex("^U\\d{2}-\\d{6}");

			if (rx.IsMatch(username))
				return true;
			else
				return false;
		}

		/// <summary>
		/// The reference time is RegistrationDate when set, otherwise the object's creation time.
		/// With no recorded access, the account counts as used only if it has orders. Access before
		/// registration counts as unused. Otherwise more than one hour must lie between the two
		/// times: registering at 10:00 with last access at 10:45 is unused, at 11:30 used.
		/// </summary>
		public bool WasUsed
		{
			get
			{

				if (this.IsAnonymous)
					return false;
				else
				{
					DateTime registered = this.ISObject.CreatedOn;
					if (this.RegistrationDate > DBEngine.DATETIME_NULL_VALUE)
						registered = this.RegistrationDate;

					DateTime lastLogon = this.LastAccess;
					if (lastLogon == DBEngine.DATETIME_NULL_VALUE)
					{
						return this.Orders.Count > 0;
					}
					else if (lastLogon < registered)
						return false;
					else if ((lastLogon - registered).TotalHours > 1)
						return true;
					else
						return false;
				}

			}
		}


		public void CreateMainPersonalDataHolder()
		{
			// Acts only when neither an ID nor a cached holder exists. The holder goes through the
			// property setter, so its ID is tied to the attribute. The main holder also gets empty
			// processing reasons; the aux holder does not.
			if (IDPersonalDataHolder == int.MinValue && _PersonalDataHolder == null)
			{
				PersonalDataHolder = new PersonalDataHolder(this._BusinessCore, EnumPersonalDataHolderType.ACCOUNT, 0);
				PersonalDataHolder.CreateEmptyProcessingReasons();
			}
		}

		public void CreateAuxPersonalDataHolder()
		{
			if (IDAuxPersonalDataHolder == int.MinValue && _AuxPersonalDataHolder == null)
			{
				AuxPersonalDataHolder = new PersonalDataHolder(this._BusinessCore, EnumPersonalDataHolderType.ACCOUNT, 1);
			}
		}

		/// <summary>
		/// Returns null when there is no main holder. The code is a 32-digit GUID, followed by $
		/// and the consent text's code when there is one. The same code and a six-character hash of
		/// the email go to the main holder and, if present, the aux holder. The returned code is
		/// what ConfirmConsentRequest later receives.
		/// </summary>
		public string GenerateNewConsentRequest(string email, string[] processingReasonCodes, UserConsentText userConsentText)
		{
			if (this.PersonalDataHolder == null)
				return null;

			string textCode = string.Empty;
			if (userConsentText != null)
				textCode = userConsentText.Code;

			string code = Guid.NewGuid().ToString("N");

			if (!string.IsNullOrEmpty(textCode))
				code = code + "$" + textCode;

			string verifyCode = getEmailVerificationHash(email);

			this.PersonalDataHolder.SetUserConsentsVerificationCode(verifyCode, code, processingReasonCodes, userConsentText);
			if (this.AuxPersonalDataHolder != null)
				this.AuxPersonalDataHolder.SetUserConsentsVerificationCode(verifyCode, code, processingReasonCodes, userConsentText);

			return code;

		}

		public void MarkAsSentConsentRequests(DateTime preparingStart)
		{
			// A main holder is required here; the aux holder is optional.
			this.PersonalDataHolder.MarkUserConsentsVerificationCodeAsSent(preparingStart);
			if (this.AuxPersonalDataHolder != null)
				this.AuxPersonalDataHolder.MarkUserConsentsVerificationCodeAsSent(preparingStart);
		}

		/// <summary>
		/// An empty email returns false. A holder whose data is erased never counts, and the aux
		/// holder is asked only when the main one found nothing.
		/// </summary>
		public bool HasUnverifiedConsents(string verifyEmail, bool withWaiting, bool withRevoked)
		{
			bool has = false;
			if (string.IsNullOrEmpty(verifyEmail))
				return false;

			string verifyHash = getEmailVerificationHash(verifyEmail);

			if (this.PersonalDataHolder != null)
			{
				has = !this.PersonalDataHolder.IsDataErased
					&& this.PersonalDataHolder.HasUnverifiedConsents(verifyHash, withWaiting, withRevoked);
			}
			if (!has && this.AuxPersonalDataHolder != null)
			{
				has = !this.AuxPersonalDataHolder.IsDataErased
					&& this.AuxPersonalDataHolder.HasUnverifiedConsents(verifyHash, withWaiting, withRevoked);
			}

			return has;
		}


		/// <summary>
		/// Takes the first six characters of the MD5 method's hash of the email, with false as the
		/// second argument. The email is used exactly as given, without trimming or case folding,
		/// so callers must pass it in the same form each time.
		/// </summary>
		public static string getEmailVerificationHash(string verifyEmail)
		{
			MD5HashPasswordMethod pmHash = new MD5HashPasswordMethod();
			string verifyHash = pmHash.CreatePasswordHash(verifyEmail, false);
			verifyHash = verifyHash.Substring(0, 6);

			return verifyHash;
		}

		/// <summary>
		/// Email precedence is firm address, then contact address, then invoice address; each
		/// fallback happens only when the previous result is the empty string. The first two
		/// lookups swallow any exception. The third catches only EPrimaryKeyIsNull; anything else
		/// falls to the outer handler, which returns an empty string. A null Email from an earlier
		/// address is returned as null, because the fallbacks test only for the empty string.
		/// </summary>
		public string GetEmail()
		{
			string strEmail = string.Empty;
			try
			{
				if (this.Subject != null)
				{
					try
					{
						if (this.Subject.Firm != null && this.Subject.Firm.FirmAddress != null)
							strEmail = this.Subject.Firm.FirmAddress.Email;
					}
					// ocekavana chyba, pokud subject nema Firm
					catch (EPrimaryKeyIsNull)
					{ }
					catch (Exception)
					{ }
					try
					{
						if (strEmail == string.Empty)
							if (this.Subject.ContactAddress != null)
								strEmail = this.Subject.ContactAddress.Email;
					}
					// ocekavana chyba, pokud subject nema ContactAddress
					catch (EPrimaryKeyIsNull)
					{ }
					catch (Exception)
					{ }
					try
					{
						if (strEmail == string.Empty)
							if (this.Subject.InvoiceAddress != null)
								strEmail = this.Subject.InvoiceAddress.Email;
					}
					// ocekavana chyba, pokud subject nema InvoiceAddress
					catch (EPrimaryKeyIsNull)
					{ }
				}
				return strEmail;
			}
			catch (Exception)
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Plain auto-properties outside the attributes record, so they are not stored with the
		/// account.
		/// </summary>
		public DateTime? LoggedInDate { get; set; }
		public EnumProviderID? LoggedByProvider { get; set; }

		public enum EnumProviderID
		{
			NONE = 0,
			MOJEID = 1,
			GOOGLEID = 2,
			FACEBOOK = 3,
			SEZNAM = 4
		}

		/// <summary>
		/// Confirms consents for the given reason codes on the main holder and, if present, the aux
		/// holder, and returns true when either verified. The aux call comes before || verified, so
		/// it always runs.
		/// </summary>
		public bool ConfirmConsentRequest(String code, string[] processingReasonCodes, string fromIP)
		{
			/* priznak konta pro zobrazovani v diskuzi u klienta...
			 * 
			 */
			if (Array.IndexOf(processingReasonCodes, "ACCOUNT_PUBLIC") >= 0 && !this.PersonalDataHolder.IsLegacy)
			{
				// For ACCOUNT_PUBLIC on a non-legacy main holder, the reason is assigned if
				// missing and given a consent with a request under this code, so the verification
				// below has a request to match.
				ProcessingReason cr1 = new ProcessingReason(_BusinessCore, "ACCOUNT_PUBLIC");
				AssignedProcessingReason ar1 = this.PersonalDataHolder.FindReason(cr1);
				if (ar1 == null)
				{
					bool assigned = this.PersonalDataHolder.EnsureProcessingReasonKindAssigned("ACCOUNT_PUBLIC", "REASONKIND_ACCOUNT_PUBLIC",
						null, EnumAssignMean.AUTO_NORMAL, DataInputEventEnum.UNKNOWN);
					if (assigned)
					{
						ar1 = this.PersonalDataHolder.FindReason(cr1);
					}
				}
				if (ar1 != null && ar1.UserConsent == null)
				{
					ar1.UserConsent = new UserConsent(_BusinessCore, ar1);
					UserConsentText uct1 = new UserConsentText(_BusinessCore, "Souhlasím se zveřejněním adresy.", "", true);
					ar1.UserConsent.AddRequest(code, uct1);
				}
			}

			bool verified;
			verified = this.PersonalDataHolder.VerifyUserConsentsVerificationCode(code, processingReasonCodes, fromIP);
			if (this.AuxPersonalDataHolder != null)
				verified = this.AuxPersonalDataHolder.VerifyUserConsentsVerificationCode(code, processingReasonCodes, fromIP) || verified;

			return verified;
		}

		/// <summary>
		/// Each code is looked up on the main holder, then on the aux holder. A found reason
		/// without a consent gets one, so the revocation is recorded. Unknown codes are skipped,
		/// and true means at least one consent was revoked.
		/// </summary>
		public bool RevokeConsent(string code, string[] processingReasonCodes, string fromIP)
		{
			bool revoked = false;
			foreach (string codePR in processingReasonCodes)
			{
				ProcessingReason processingReason = new ProcessingReason(this._BusinessCore, codePR);
				AssignedProcessingReason apr = this.PersonalDataHolder.FindReason(processingReason);
				if (apr == null && this.AuxPersonalDataHolder != null)
					apr = this.AuxPersonalDataHolder.FindReason(processingReason);
				if (apr != null)
				{
					if (apr.UserConsent == null)
						apr.UserConsent = new UserConsent(this._BusinessCore, apr);
					apr.UserConsent.Revoke();

					revoked = true;
				}
			}

			return revoked;
		}
		public bool HasAuxData()
		{
			return this.Subject != null && this.Subject.SubjectOptionalFields.Count > 0;
		}

		public bool HasMissingConsents()
		{
			// A main holder is required. Holders whose data is erased never report missing
			// consents, and the aux holder is asked only when the main one reports none.
			bool has = !PersonalDataHolder.IsDataErased && PersonalDataHolder.HasMissingConsents();
			if (!has && AuxPersonalDataHolder != null)
				has = !AuxPersonalDataHolder.IsDataErased && AuxPersonalDataHolder.HasMissingConsents();
			return has;
		}

		/// <summary>
		/// Anonymizes the account, then each present part of its Subject: contact, delivery and
		/// invoice addresses, firm, firm address and optional fields. The account is saved here
		/// only while its main holder is still unsaved, so the log entry can refer to a stored
		/// holder. The log message uses OrigUsername, the name as first read. Always returns true.
		/// </summary>
		public bool Anonymize(EnumMainAuxData eAnonymizeDataType)
		{
			AnonymizeDataProvider.Anonymize(this, eAnonymizeDataType);			
			if (this.Subject != null)
			{
				if (this.Subject.ContactAddress != null)
				{
					AnonymizeDataProvider.Anonymize(this.Subject.ContactAddress, eAnonymizeDataType);
				}
				if (this.Subject.DeliveryAddress != null)
				{
					AnonymizeDataProvider.Anonymize(this.Subject.DeliveryAddress, eAnonymizeDataType);
				}
				if (this.Subject.InvoiceAddress != null)
				{
					AnonymizeDataProvider.Anonymize(this.Subject.InvoiceAddress, eAnonymizeDataType);
				}
				if (this.Subject.Firm != null)
				{
					AnonymizeDataProvider.Anonymize(this.Subject.Firm, eAnonymizeDataType);
					if (this.Subject.Firm.FirmAddress != null)
					{
						AnonymizeDataProvider.Anonymize(this.Subject.Firm.FirmAddress, eAnonymizeDataType);
					}
				}
				if (this.Subject.SubjectOptionalFields != null)
				{
					foreach (SubjectOptionalField sof in this.Subject.SubjectOptionalFields)
					{
						AnonymizeDataProvider.Anonymize(sof, eAnonymizeDataType);
					}
				}
			}
			LogDataProcessing ldp = new LogDataProcessing(_BusinessCore);
			if (this.PersonalDataHolder.IsInserted)
				this.Save();
			ldp.PersonalDataHolder = this.PersonalDataHolder;
			ldp.Type = LogDataProcessing.EnumLogDataProcessingType.ANONYMIZED;
			ldp.Message = "Account is anonymized, original username: " + OrigUsername;
			ldp.Save();
			return true;
		}


		public void FinishedProcessingReason(AssignedProcessingReason assignedReason)
		{
			// Only finished reasons are acted on. The two known codes clear the matching flag
			// without saving; any other code is ignored.
			if (!assignedReason.IsFinished)
				return;
			switch (assignedReason.Reason.Code)
			{
				case "ACCOUNT_SENDNEWS":
					this.SendNews = false;
					break;
				case "ACCOUNT_PUBLIC":
					this.PublicDeliveryAddress = false;
					break;
			}
		}

		/// <summary>
		/// An explicit language wins. Otherwise the language comes from the country of the contact,
		/// then the invoice, then the delivery address, with defLanguage as the last resort.
		/// </summary>
		public Language getAccountLanguage(Language defLanguage)
		{
			if (this.Language != null)
				return this.Language;
			return this.getLanguageByCountry(defLanguage);
		}

		private Language getLanguageByCountry(Language defLanguage)
		{
			Language lang = null;
			if (this.Subject != null)
			{
				if (this.Subject.ContactAddress != null)
					lang = getLanguageByCountry(this.Subject.ContactAddress);
				if (lang == null && this.Subject.InvoiceAddress != null)
					lang = getLanguageByCountry(this.Subject.InvoiceAddress);
				if (lang == null && this.Subject.DeliveryAddress != null)
					lang = getLanguageByCountry(this.Subject.DeliveryAddress);

			}
			if (lang == null)
				lang = defLanguage;

			return lang;
		}

		private static Language getLanguageByCountry(Address address)
		{
			// Prefers the country's default language, otherwise its first used language. The
			// address's Country must be non-null.
			Language lang = null;
			if (address.Country.DefaultLanguage != null)
				lang = address.Country.DefaultLanguage;
			else if (address.Country.UsedLanguages.Count > 0)
				lang = address.Country.UsedLanguages[0].Language;
			return lang;
		}

		internal DiscountCollection GetTreeDiscounts()
		{
			// Only discounts whose IDLevel is not 0.
			DiscountCollection dc = new DiscountCollectionForRightsHolder(_BusinessCore, "LevelDiscountsForAccount", this.RightsHolder);
			dc.setFilterCondition("IDLevel", 0, EnumCompareOperator.NOT_EQUAL);
			return dc;
		}


		internal bool IsFirmWithCompanyID()
		{
			if (this.Subject != null && this.Subject.Firm != null && !string.IsNullOrEmpty(this.Subject.Firm.CompanyID))
				return true;
			else
				return false;
		}

		public bool? HasOnlyEndPrices { get; set; }
		public bool GetHasSpecialPrices()
		{
			// Any role other than customer counts as having special prices. After that, the checks
			// in order are: a price list, a real personal discount (neither 0 nor the null
			// sentinel), membership in a price-account group, and special discounts.
			Role roleCustomer = this._BusinessCore.GetRole(EnumRole.CUSTOMER);
			if (this.IDRole != roleCustomer.IDRole)  // obchodnici, majitelé, kreditovaní pod stejny eshop
			{
				return true;
			}
			else if (this.IDPriceList > 0)
				return true;
			else if (this.PersonalDiscount != 0 && this.PersonalDiscount != DBEngine.INT_NULL_VALUE)
				return true;
			else if (IsInPriceAccountGroup())
			{
				return true;
			}
			else if (GetHasSpecialDiscounts())
			{
				return true;
			}
			return false;
		}

		private bool IsInPriceAccountGroup()
		{
			AccountInAccountGroup priceGroup = AccountInAccountGroups.FindFirstAccountGroupByType(AccountGroup.EnumAccountGroupType.PRICEACCOUNT);
			return priceGroup != null;
		}

		private bool GetHasSpecialDiscounts()
		{
			// When a personal discount exists, the code counts it as one entry of
			// DiscountsForRightHolder, so more than one entry is needed. A personal discount plus
			// one other gives 2 and counts as special.
			if (this.RightsHolder.PersonalDiscount != null)
			{
				return this.RightsHolder.DiscountsForRightHolder.Count>1;
			}
			else
				return this.RightsHolder.DiscountsForRightHolder.Count>0;
		}

		private Account _pricePrototyp;
		bool _pricePrototypFinding = false;
		/// <summary>
		/// Finds an account whose prices match this one. The guest account, and built-in accounts
		/// whose name starts with PROTOTYP, are their own prototype; &amp;&amp; binds tighter than
		/// ||, so the built-in test applies only to the name check. Merchants use the anonymous
		/// account. Accounts without special discounts get one matched by price group, personal
		/// discount and price list, and all others get null. The answer, null included, is memoized
		/// through _pricePrototypFinding.
		/// </summary>
		internal Account GetExistingPricePrototypAccount()
		{
			if (!_pricePrototypFinding)
			{
				if (this.IsAnonymous ||this.Username.StartsWith("PROTOTYP") && this.ISObject.BuiltIn)
				{
					_pricePrototyp = this;
					return this;
				}
				if (this.IsMerchant)
				{
					this._pricePrototyp = this._BusinessCore.GetAnonymousAccount();
					_pricePrototypFinding = true;
					return this._pricePrototyp;

				}
				else if (!GetHasSpecialDiscounts())
				{
					AccountGroup priceGroup = this.AccountGroupCollection.FindAccountGroupByType(AccountGroup.EnumAccountGroupType.PRICEACCOUNT);
					List<AccountGroup> otherPriceGroups = new List<AccountGroup>();
					if (priceGroup != null)
						otherPriceGroups.Add(priceGroup);
					Account account = this._BusinessCore.GetPrototypAccount(otherPriceGroups, this.PersonalDiscount, this.IDPriceList, false);
					this._pricePrototyp = account;
				}
				_pricePrototypFinding = true;
			}
			return this._pricePrototyp;
		}

		#endregion
		#region Private interface

		#endregion
		#endregion
	}
}
