/*
 * Business object for a firm, plus a collection that lists firms through the Firm module. Firm
 * exposes stored attributes through checked getters and tracked setters. A non-MANUAL tax
 * verification stops counting once VerifiedTaxID differs from TaxID, and TaxIDVerified also
 * requires a recent verification time. The firm's address is prepared, registered, saved and dated
 * along with the firm. SaveAttrs saves the address first so that its ID can be copied into the
 * firm's attributes before the base save.
 */
using System;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// The indexer casts each item to Firm.
	/// </summary>
	public class FirmCollection : BasicCollection
	{
		public FirmCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName)
		{}

		//ZADAVAM modul pro tuto kolekci.
		internal override BaseModule Get_Module()
		{ return _BusinessCore.MicroCore.Users.Subjects.Firm; }

		/// <summary>
		/// Předefinovaný indexerem, posunuty soucastí BaseBusinessObject
		/// </summary>
		public new Firm this[int index] { get { return (Firm)GetObject(index); } }

	}

	public class Firm : ISObjectBase
	{
		#region Constructors

		public Firm(BusinessCore inBusinessCore, int PrimaryKey)
			: base(inBusinessCore, PrimaryKey)
		{ }

		public Firm(BusinessCore inBusinessCore)
			: base((int)ISObjectTypeEnum.FIRM, inBusinessCore)
		{ }

		public Firm(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
			: base((int)ISObjectTypeEnum.FIRM, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
		{ }

		public Firm(BusinessCore inBusinessCore, ObjectData Data, string Property)
			: base(inBusinessCore, Data, Property)
		{ }

		#endregion Constructors

		#region attributes

		/// <summary>
		/// Created by CreateAttributes only while Attributes is null.
		/// </summary>
		private Quaretix.InShop.MicroCore.Users.Subjects.FirmAttributes _Attributes;

		public int IDFirm { get { return _Attributes.IDFirm; } }

		//CompanyName
		[ExchangeAttrs(true)]
		public string CompanyName
		{
			get
			{
				CheckAttributes("CompanyName");
				return _Attributes.CompanyName;
			}
			set
			{
				_Attributes.CompanyName = SetAttrribute(ref _Attributes.CompanyName, value, "CompanyName");
			}
		}

		//CompanyID
		[ExchangeAttrs(true)]
		public string CompanyID
		{
			get
			{
				CheckAttributes("CompanyID");
				return _Attributes.CompanyID;
			}
			set
			{
				_Attributes.CompanyID = SetAttrribute(ref _Attributes.CompanyID, value, "CompanyID");
			}
		}

		//TaxID
		[ExchangeAttrs(true)]
		public string TaxID
		{
			get
			{
				CheckAttributes("TaxID");
				return _Attributes.TaxID;
			}
			set
			{
				_Attributes.TaxID = SetAttrribute(ref _Attributes.TaxID, value, "TaxID");
			}
		}

		//IDFirmAddress
		public int IDFirmAddress
		{
			get
			{
				CheckAttributes("IDFirmAddress");
				return _Attributes.IDFirmAddress;
			}
		}

		//TaxPayer
		[ExchangeAttrs(true)]
		public bool TaxPayer
		{
			get
			{
				CheckAttributes("TaxPayer");
				return _Attributes.TaxPayer;
			}
			set
			{
				_Attributes.TaxPayer = SetAttrribute(ref _Attributes.TaxPayer, value, "TaxPayer");
			}
		}

		//TaxPayerVerification
		[ExchangeAttrs(true)]
		public short TaxPayerVerification
		{
			get
			{
				CheckAttributes("TaxPayerVerification");
				// A verification other than MANUAL only counts while VerifiedTaxID still equals
				// TaxID. After the tax ID changes, 0 is reported.
				if ((_Attributes.TaxPayerVerification != (short)EnumTaxPayerVerificationLevel.MANUAL) && (VerifiedTaxID != TaxID))
					return 0;
				return _Attributes.TaxPayerVerification;
			}
			set
			{
				_Attributes.TaxPayerVerification = SetAttrribute(ref _Attributes.TaxPayerVerification, value, "TaxPayerVerification");
			}
		}

		//VerifiedTaxID
		[ExchangeAttrs(true)]
		public string VerifiedTaxID
		{
			get
			{
				CheckAttributes("VerifiedTaxID");
				return _Attributes.VerifiedTaxID;
			}
			set
			{
				_Attributes.VerifiedTaxID = SetAttrribute(ref _Attributes.VerifiedTaxID, value, "VerifiedTaxID");
			}
		}

		[ExchangeAttrs(true)]
		public DateTime TaxPayerVerifiedOn
		{
			get
			{
				CheckAttributes("TaxPayerVerifiedOn");
				// The date is shown only while TaxPayerVerification is non-zero, so a verification
				// dropped by a TaxID change reports DateTime.MinValue.
				return TaxPayerVerification != 0 ? _Attributes.TaxPayerVerifiedOn : DateTime.MinValue;
			}
			set
			{
				_Attributes.TaxPayerVerifiedOn = SetAttrribute(ref _Attributes.TaxPayerVerifiedOn, value, "TaxPayerVerifiedOn");
			}
		}

		//TaxIDVerificationCode
		[ExchangeAttrs(true)]
		public string TaxIDVerificationCode
		{
			get
			{
				CheckAttributes("TaxIDVerificationCode");
				return _Attributes.TaxIDVerificationCode;
			}
			set
			{
				_Attributes.TaxIDVerificationCode = SetAttrribute(ref _Attributes.TaxIDVerificationCode, value, "TaxIDVerificationCode");
			}
		}

		public bool TaxIDVerified
		{
			get
			{
				EnumTaxPayerVerificationLevel verificationLevel = (EnumTaxPayerVerificationLevel)this.TaxPayerVerification;
				// The check relies on enum order: the firm's level must be at least the configured
				// one. Non-MANUAL levels also expire after 24 hours, so a check made 25 hours ago
				// returns false.
				if (verificationLevel >= _BusinessCore.PriceModule.TaxPayerVerificationLevel)
				{
					if ((verificationLevel != EnumTaxPayerVerificationLevel.MANUAL) && (this.TaxPayerVerifiedOn < DateTime.Now.AddHours(-24)))
						return false;
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Held only in this field, outside the attribute record that the other properties use.
		/// </summary>
		private EnumTaxIDVerificationState _taxIDVerificationState = EnumTaxIDVerificationState.NONE;
		public EnumTaxIDVerificationState TaxIDVerificationState
		{
			get
			{
				// Uses the same rule as TaxPayerVerification: the state resets to NONE while the
				// verified ID differs from the current TaxID, unless the level is MANUAL.
				if ((_Attributes.TaxPayerVerification != (short)EnumTaxPayerVerificationLevel.MANUAL) && (VerifiedTaxID != TaxID))
					return EnumTaxIDVerificationState.NONE;
				return _taxIDVerificationState;
			}
			set
			{
				_taxIDVerificationState = value;
			}
		}

		#endregion attributes

		private Address _FirmAddress;

		[ExchangeAttrs(true)]
		public Address FirmAddress
		{
			// The result is cached in _FirmAddress, and that cached value is passed back to
			// GetPropertyValue on later reads.
			get { return _FirmAddress = (Address)GetPropertyValue("FirmAddress", _FirmAddress, IDFirmAddress); }
			set
			{
				_FirmAddress = (Address)SetProperty(_FirmAddress, value, ref _Attributes.IDFirmAddress,
													value != null ? value.IDAddress : Int32.MinValue);
			}
		}

		protected override BaseAttributes Attributes { get { return _Attributes; } }

		protected override void CreateAttributes()
		{ if (Attributes == null) _Attributes = new Quaretix.InShop.MicroCore.Users.Subjects.FirmAttributes(); }

		protected override BaseModule Get_Module()
		{ return _BusinessCore.MicroCore.Users.Subjects.Firm; }

		public override void PrepareForUpdate()
		{
			base.PrepareForUpdate();
			if (FirmAddress != null)
				FirmAddress.PrepareForUpdate();
		}

		/// <summary>
		/// The firm counts as changed if its address reports dependant changes or hasn't been
		/// saved. Only then is MarkAsSend called.
		/// </summary>
		public override bool MarkAsChangedByDependantISObjectBases()
		{
			bool changed = false;

			if (_FirmAddress != null)
			{
				changed = _FirmAddress.MarkAsChangedByDependantISObjectBases();
				if (_FirmAddress.ObjectNotSaved)
					changed = true;
			}

			if (changed)
				MarkAsSend();

			return changed;
		}

		protected override void SaveAttrs(bool CheckVersion)
		{
			// Only firms already saved gather changes from their dependants before saving.
			if (!this.ObjectNotSaved)
				this.MarkAsChangedByDependantISObjectBases();

			if (_FirmAddress != null)
			{
				// The address is saved first so that its IDAddress exists and can be copied into
				// the firm's attributes before the base save.
				_FirmAddress.Save(CheckVersion);
				_Attributes.IDFirmAddress = SetAttrribute(ref _Attributes.IDFirmAddress, FirmAddress.IDAddress);
			}

			base.SaveAttrs(CheckVersion);
		}

		internal override bool CanSaveInLoadFromXml(BaseBusinessObject parent)
		{
			// When a Subject is the parent during an XML load, the firm isn't saved on its own.
			if (parent != null && parent is Subject)
			{/*Pokud je load od Subjectu, tak se Firm nemá ukládat */
				return false;
			}
			else
				return true;
		}

		protected override void RegisterInnerObjects()
		{
			base.RegisterInnerObjects();

			RegisterInnerObject(this._FirmAddress);
		}

		internal override DateTime GetLastUpdateTime()
		{
			// The result is the later of the firm's own update time and its address's.
			DateTime max = base.GetLastUpdateTime();

			if (this._FirmAddress != null)
			{
				DateTime value = this._FirmAddress.GetLastUpdateTime();
				if (value > max)
					max = value;
			}

			return max;
		}

		#region Public

		/// <summary>
		/// Metoda pro vytvoření nového objektu adresy firmy a nastavení ho jako adresu v BO Firmy
		/// </summary>
		public Address CreateNewFirmAddress()
		{
			// The field is set directly, bypassing SetProperty, so IDFirmAddress gets the new
			// address's ID only when SaveAttrs runs.
			this._FirmAddress = new Address(this._BusinessCore);
			this._FirmAddress.PrefillValues();

			return _FirmAddress;
		}

		#endregion Public
	}
}
