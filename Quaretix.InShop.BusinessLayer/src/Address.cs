/*
 * Represents a customer address whose fields live in an AddressAttributes record. Fields are read
 * through CheckAttributes and written through SetAttrribute, while ZipCode and Fax are stored
 * encrypted and decrypted on read. The Country link is resolved lazily from IDCountry and falls
 * back to the price module's default country, and CountryTextCode can look up a country by code or
 * create and save one. GetFormatAddress fills a per-country template from global settings and
 * caches the result per primary key and version. The tax-ID verification properties report no
 * verification once TaxID stops matching VerifiedTaxID, and Equals and GetChanges compare the same
 * seventeen fields.
 */
using System;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Users.Subjects;

using Quaretix.InShop.BusinessLayer.GDPR;

namespace Quaretix.InShop.BusinessLayer
{
  /**
  * <summary>
  * Hold information abouth customer address.
  * </summary>
  */
  public class Address : ISObjectBase
  {
    #region Variables
    /// <summary>
    /// Global-setting section that GetFormatAddress reads templates from; within it the key is the
    /// country's AddressFormat and the name is the FormatAddressType member name.
    /// </summary>
    public const string FORMAT_ADDRESS_SECTION = "ADDRESSFORMATS";

    /// <summary>
    /// Backing store for all persisted fields; the property accessors read and write it instead of
    /// separate fields, and CreateAttributes recreates it when it is null.
    /// </summary>
    AddressAttributes _Attributes = new AddressAttributes();
    /// <summary>
    /// Cached Country object; the Country getter re-resolves it from IDCountry and replaces it with
    /// the default country when that yields null.
    /// </summary>
    Country _Country = null;

    /// <summary>
    /// GetFormatAddress uses the member names as text, via ToString, for both the setting name and
    /// the cache suffix, so renaming a member changes which template and which cache entry are
    /// used.
    /// </summary>
    public enum FormatAddressType {
      NAME,
      STREETADDRESS,
      CITYADDRESS,
      ADDRESS,
      POSTCODE,
      FULLADDRESS,
    }

    /// <summary>
    /// Returns a display label for an address field. With langCode "EN" the field name comes back
    /// unchanged; any other code gets a fixed Czech label matched case-insensitively, and names not
    /// in the list fall through unchanged. For example ("ZipCode", "CZ") lowercases to "zipcode"
    /// and returns "PSČ". The language code itself is compared exactly, so "en" takes the
    /// translated branch.
    /// </summary>
    internal static string GetFieldName(string fieldName, string langCode) {
      if (langCode == "EN") {
        return fieldName; //disabled automatic translations
      }
      else {
        switch (fieldName.ToLower()) {

          case "invoiceaddress": return "Fakturační adresa";
          case "deliveryaddress": return "Dodací adresa";
          case "firstname": return "jméno";
          case "surname": return "příjmení";
          case "firmname": return "firma";

          case "companyid": return "IČ";
          case "taxid": return "DIČ";

          case "street": return "ulice";
          case "streetno": return "č.p.";
          case "streetno2": return "č.o.";
          case "city": return "město";
          case "zipcode": return "PSČ";

          case "email": return "email";
          case "phone": return "telefon";
          case "cellphone": return "mobil";
          case "countrytextcode": return "země";
          case "state": return "stát";
          case "bankaccount": return "č. účtu";

          default: return fieldName;
        }
      }
    }

    #endregion


    #region Constructors
    /// <summary>
    /// Loads an existing address by primary key.
    /// </summary>
    public Address(BusinessCore inBusinessCore, int PrimaryKey)
      : base(inBusinessCore, PrimaryKey)
    {
    }

    /// <summary>
    /// Creates a new, unsaved address of object type ADDRESS.
    /// </summary>
    public Address(BusinessCore inBusinessCore)
      : base((int)ISObjectTypeEnum.ADDRESS, inBusinessCore)
    {
    }

    public Address(BusinessCore inBusinessCore, MicroCore.ObjectData Data, string Property)
      : base(inBusinessCore, Data, Property)
    {
    }

    /// <summary>
    /// Looks up an address by external ID within the given nest; InvokeErrorOnMissing is passed
    /// through to the base lookup.
    /// </summary>
    public Address(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
      : base((int)ISObjectTypeEnum.ADDRESS, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
    {
    }
    #endregion

    /// <summary>
    /// Returns the address rendered in the requested format, first from the core's object container
    /// and otherwise by filling the country's template and caching the result. The cache key
    /// combines the primary key and ISObject.VersionID. For example, key 42 at version 3 with
    /// FULLADDRESS uses "42_3" and "ADDRESS_FULLADDRESS", so entries stored under another version
    /// aren't returned. Any exception during the lookup, template read or formatting makes the
    /// method return an empty string, and that empty result is not cached.
    /// </summary>
    public string GetFormatAddress( FormatAddressType FormatType )
    {
      try {
        object returnObject = _BusinessCore.GetObjectFromContainer( PrimaryKey.ToString() + "_" + ISObject.VersionID.ToString(), "ADDRESS_" + FormatType.ToString(), this.GetType() );

        // Only a cached string counts as a hit; anything else in that slot falls through to
        // rebuilding.
        if ( returnObject != null && returnObject is string) {
          return (string)returnObject;
        }

      // The template is keyed by the country's AddressFormat, so countries that share a format
      // value share templates.
      GlobalSettValue ga = _BusinessCore.GetGlobalSettingValue(FORMAT_ADDRESS_SECTION, Country.AddressFormat, FormatType.ToString());

      string streetStr = Street;

      // Street2 is appended to Street with " | " for STREETADDRESS, keeping that format on one
      // line, and with a newline for every other format. For example, "Main 1" and "Block B" give
      // "Main 1 | Block B" for STREETADDRESS.
      if (!string.IsNullOrEmpty(Street2)) {
        string sep = " | ";
        if (FormatType != FormatAddressType.STREETADDRESS)
          sep = "\n";

        streetStr += sep + Street2;
      }



      // The array is passed positionally to the formatter, so its order is fixed: FirstName at
      // index 0 through TaxID at 13, with the combined street text at index 4 and the country's
      // TextID at 10.
      object[] o = new object[]
        {
          FirstName, Surname, PreAcademic, PostAcademic, streetStr, StreetNo, StreetNo2, ZipCode,
          City, State, Country.ISObject.TextID, FirmName, CompanyID, TaxID
        };

          // The stored setting value is used unless its text is empty, in which case the setting's
          // DefaultValue supplies the template.
          string value = Misc.Xml.AddressFormatter.Format(ga.GetSettValue().ToString() == string.Empty ? ga.DefaultValue.ToString() : ga.GetSettValue().ToString(), o);

          _BusinessCore.AddObjectToContainer(PrimaryKey.ToString() + "_" + ISObject.VersionID.ToString(), "ADDRESS_" + FormatType.ToString(), GetType(), value);

          return value;
      }
      catch (Exception ) {
        return string.Empty;
      }
    }

    /// <summary>
    /// Exposes the linked country's UniqueID; assigning a code relinks the address to a matching
    /// country, or to a newly created one when none matches.
    /// </summary>
    public string CountryTextCode
    {
      get
      {
        if (this.Country != null)
          return this.Country.UniqueID;
        else
          return null;
      }

      set
      {
        // A null or empty code resets the address to the price module's default country.
        if (string.IsNullOrEmpty(value))
        {
          this.Country = _BusinessCore.PriceModule.DefaultCountry;
        }
        else
        {
          bool proceed = true;

          // Codes compare case-insensitively, so assigning the current code in a different case
          // changes nothing.
          if (this.Country != null)
            proceed = (this.Country.UniqueID.ToLower() != value.ToLower());

          if (proceed)
          {
            bool exist = false;

            // Linear scan of all countries for a UniqueID equal to the code, ignoring case; the
            // first match wins.
            CountryCollection oCountries = _BusinessCore.GetCountries();
            for (int i = 0; i < oCountries.Count; i++)
            {
              if (oCountries[i].UniqueID.ToLower() == value.ToLower())
              {
                exist = true;
                this.Country = oCountries[i];
                break;
              }
            }

            // With no match, a new country is built from the code and named via
            // ZI3DElib.Conversions.GetCountryName. It gets a language entry for the default
            // language with the same name and is saved before it is linked, so assigning an
            // unknown code writes a country record as a side effect.
            if (!exist)
            {
              Country ocountry = _BusinessCore.CreateCountry();
              ocountry.TextCode = value;
              ocountry.PrefillValues();
              ocountry.PrepareForUpdate();
              ocountry.ISObject.ExternalID = value;
              ocountry.TextID = ZI3DElib.Conversions.GetCountryName(value);
              LanguageAttrs ola = ocountry.AddLanguageAttrs(_BusinessCore.GetDefaultLanguage());
              ola.Name = ocountry.TextID;
              ocountry.Save();

              this.Country = ocountry;
            }
          }
        }
      }
    }

    /// <summary>
    /// True only when CompanyID, TaxID and FirmName are all null or empty.
    /// </summary>
    public bool FirmIsEmpty
    {
      get
      {
        return string.IsNullOrEmpty(CompanyID) && string.IsNullOrEmpty(TaxID) && string.IsNullOrEmpty(FirmName);
      }
    }

    /// <summary>
    /// The tax ID that was last verified; TaxIDVerificationState and TaxPayerVerification compare
    /// it against the current TaxID.
    /// </summary>
    public string VerifiedTaxID
    {
      get
      {
        CheckAttributes("VerifiedTaxID");
        return _Attributes.VerifiedTaxID;
      }
      set
      {
        _Attributes.VerifiedTaxID = SetAttrribute(ref _Attributes.VerifiedTaxID, value);
      }
    }

    /// <summary>
    /// Held only on this instance, outside _Attributes, so it is not part of the stored attribute
    /// record.
    /// </summary>
    EnumTaxIDVerificationState _taxIDVerificationState = EnumTaxIDVerificationState.NONE;
    /// <summary>
    /// vlastnost indikujici jestli je DIC overene a v jakem stavu
    /// </summary>
    public EnumTaxIDVerificationState TaxIDVerificationState
    {
      // Reads NONE whenever TaxID differs from VerifiedTaxID, so editing TaxID after verification
      // hides the stored state without clearing it; restoring the verified value makes the state
      // visible again.
      get
      {
        // pouzije se jen pokud neni current different with verified.
        if (this.TaxID != this.VerifiedTaxID)
          return EnumTaxIDVerificationState.NONE;

        return _taxIDVerificationState;
      }

      set
      {
        _taxIDVerificationState = value;
      }
    }

    #region overrides
    protected override BaseAttributes Attributes
    {
      get
      {
        return _Attributes;
      }
    }

    protected override void CreateAttributes()
    {
      if (_Attributes == null)
        _Attributes = new AddressAttributes();
    }

    protected override Quaretix.InShop.MicroCore.BaseModule Get_Module()
    {
      return _BusinessCore.MicroCore.Users.Subjects.Address;
    }

    /// <summary>
    /// Returns false when the address is loaded from XML under a Subject, Firm or Order parent, and
    /// true for any other parent, including null.
    /// </summary>
    internal override bool CanSaveInLoadFromXml(BaseBusinessObject parent)
    {
      if (parent != null && (parent is Subject || parent is Firm || parent is Order))
        return false;

      return true;
    }
    #endregion

    #region ISObject Implementation

    #region ISObject Implementation

    #region Public Properties
    public int IDAddress
    {
      get
      {
        return this._Attributes.IDAddress;
      }
    }

    [ExchangeAttrs(true)]
    [CanBeAnonymized(true)]
    public string FirstName
    {
      get
      {
        CheckAttributes("FirstName");
        return _Attributes.FirstName;
      }
      set
      {
        _Attributes.FirstName = SetAttrribute(ref _Attributes.FirstName, value, "FirstName");
      }
    }
    [ExchangeAttrs(true)]
    [CanBeAnonymized(true)]
    public string FirmName
    {
      get
      {
        CheckAttributes("FirmName");
        return _Attributes.FirmName;
      }
      set
      {
        _Attributes.FirmName = SetAttrribute(ref _Attributes.FirmName, value, "FirmName");
      }
    }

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

    [ExchangeAttrs(true)]
    public Int16 TaxPayerVerification
    {
      get
      {
        CheckAttributes("TaxPayerVerification");
        // A non-MANUAL level reads as NONE once TaxID differs from VerifiedTaxID; a MANUAL level
        // is still reported after the tax ID changes.
        if (_Attributes.TaxPayerVerification != (Int16)EnumTaxPayerVerificationLevel.MANUAL && this.VerifiedTaxID != this.TaxID)
        {
          return (Int16)EnumTaxPayerVerificationLevel.NONE;
        }
        else
        {
          return _Attributes.TaxPayerVerification;
        }
      }
      set
      {
        _Attributes.TaxPayerVerification = SetAttrribute(ref _Attributes.TaxPayerVerification, value, "TaxPayerVerification");
      }
    }

    [ExchangeAttrs(true)]
    public DateTime TaxPayerVerifiedOn
    {
      get
      {
        CheckAttributes("TaxPayerVerifiedOn");
        return _Attributes.TaxPayerVerifiedOn;
      }
      set
      {
        _Attributes.TaxPayerVerifiedOn = SetAttrribute(ref _Attributes.TaxPayerVerifiedOn, value, "TaxPayerVerifiedOn");
      }
    }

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

    /// <summary>
    /// Vlastnost říkající zda je TaxID ověřeno podle konfigurace obchodu
    /// </summary>
    public bool TaxIDVerified
    {
      // True when the effective TaxPayerVerification level is at least the level the price module
      // requires, and that level is either MANUAL or was verified within the last 24 hours. The >=
      // compares enum members by their numeric values. For example, a non-manual level that meets
      // the requirement but has TaxPayerVerifiedOn 30 hours ago gives false, while the same level
      // verified 2 hours ago gives true.
      get
      {
        EnumTaxPayerVerificationLevel verificationLevel = (EnumTaxPayerVerificationLevel)this.TaxPayerVerification;

        if (verificationLevel >= this._BusinessCore.PriceModule.TaxPayerVerificationLevel)
        {
          if (verificationLevel == EnumTaxPayerVerificationLevel.MANUAL || this.TaxPayerVerifiedOn >= DateTime.Now.AddHours(-24))
            return true;
        }
        return false;
      }
    }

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

    [ExchangeAttrs(true)]
    [CanBeAnonymized(true)]
    public string Surname
    {
      get
      {
        CheckAttributes("Surname");
        return _Attributes.Surname;
      }
      set
      {
        _Attributes.Surname = SetAttrribute(ref _Attributes.Surname, value, "Surname");
      }
    }

    [ExchangeAttrs(true)]
    public string PostAcademic
    {
      get
      {
        CheckAttributes();
        return _Attributes.PostAcademic;
      }
      set
      {
        _Attributes.PostAcademic = SetAttrribute(ref _Attributes.PostAcademic, value, "PostAcademic");
      }
    }

    [ExchangeAttrs(true)]
    public string PreAcademic
    {
      get
      {
        CheckAttributes();
        return _Attributes.PreAcademic;
      }
      set
      {
        _Attributes.PreAcademic = SetAttrribute(ref _Attributes.PreAcademic, value, "PreAcademic");
      }
    }

    [ExchangeAttrs(true)]
    [CanBeAnonymized(true)]
    public string Street
    {
      get
      {
        CheckAttributes("Street");
        return _Attributes.Street;
      }
      set
      {
        _Attributes.Street = SetAttrribute(ref _Attributes.Street, value, "Street");
      }
    }

    [ExchangeAttrs(true)]
    [CanBeAnonymized(true)]
    public string Street2
    {
      get
      {
        CheckAttributes("Street2");
        return _Attributes.Street2;
      }
      set
      {
        _Attributes.Street2 = SetAttrribute(ref _Attributes.Street2, value, "Street2");
      }
    }

    [ExchangeAttrs(true)]
    [CanBeAnonymized(true)]
    public string StreetNo
    {
      get
      {
        CheckAttributes("StreetNo");
        return _Attributes.StreetNo;
      }
      set
      {
        _Attributes.StreetNo = SetAttrribute(ref _Attributes.StreetNo, value, "StreetNo");
      }
    }

    [ExchangeAttrs(true)]
    [CanBeAnonymized(true)]
    public string StreetNo2
    {
      get
      {
        CheckAttributes("StreetNo2");
        return _Attributes.StreetNo2;
      }
      set
      {
        _Attributes.StreetNo2 = SetAttrribute(ref _Attributes.StreetNo2, value, "StreetNo2");
      }
    }

    [ExchangeAttrs(true)]
    public string City
    {
      get
      {
        CheckAttributes("City");
        return _Attributes.City;
      }
      set
      {
        _Attributes.City = SetAttrribute(ref _Attributes.City, value, "City");
      }
    }

    string getEncryptionPassword()
    {
      return _BusinessCore.UserSession.UserAccount.Password;
    }

    [ExchangeAttrs(true)]
    public string ZipCode
    {
      get
      {
        CheckAttributes("ZipCode");
        // The stored value is encrypted; this getter returns it decrypted, while EncryptedZipCode
        // returns the stored form.
        return GetAttributeDecrypted(_Attributes.ZipCode, "ZipCode");
      }
      set
      {
        // When a crypto provider exists and the incoming value isn't already encrypted, the plain
        // text is kept in _insertedZipCode before encryption so InsertedZipCode can return what
        // was entered. Already-encrypted values leave _insertedZipCode untouched.
        if (_BusinessCore.CryptoProvider != null && !_BusinessCore.CryptoProvider.getIsEncrypted(value))
        {
          _insertedZipCode = value;
        }

        CheckAttributes();
        _Attributes.ZipCode = SetAttributeEncrypted(_Attributes.ZipCode, value, "ZipCode");
      }
    }

    /// <summary>
    /// Plain zip code from the last unencrypted assignment on this instance; null until such an
    /// assignment.
    /// </summary>
    string _insertedZipCode;
    public string InsertedZipCode { get { return _insertedZipCode; } }

    public string EncryptedZipCode
    {
      get
      {
        CheckAttributes("ZipCode");
        return _Attributes.ZipCode;
      }
    }

    [ExchangeAttrs(true)]
    public string State
    {
      get
      {
        CheckAttributes("State");
        return _Attributes.State;
      }
      set
      {
        _Attributes.State = SetAttrribute(ref _Attributes.State, value, "State");
      }
    }

    [ExchangeAttrs(true)]
    [CanBeAnonymized(true)]
    public string Email
    {
      get
      {
        CheckAttributes("Email");
        return _Attributes.Email;
      }
      set
      {
        _Attributes.Email = SetAttrribute(ref _Attributes.Email, value, "Email");
      }
    }

    [ExchangeAttrs(true)]
    [CanBeAnonymized(true)]
    public string Fax
    {
      get
      {
        CheckAttributes("Fax");
        // Fax follows the same scheme as ZipCode: it is decrypted on read and encrypted on write,
        // with the plain input kept in _insertedFax.
        return GetAttributeDecrypted(_Attributes.Fax, "Fax");
      }
      set
      {
        if (_BusinessCore.CryptoProvider != null && !_BusinessCore.CryptoProvider.getIsEncrypted(value))
        {
          _insertedFax = value;
        }

        CheckAttributes();
        _Attributes.Fax = SetAttributeEncrypted(_Attributes.Fax, value, "Fax");
      }
    }

    string _insertedFax = null;
    public string InsertedFax { get { return _insertedFax; } }

    [ExchangeAttrs(true)]
    [CanBeAnonymized(true)]
    public string Phone
    {
      get
      {
        CheckAttributes("Phone");
        return _Attributes.Phone;
      }
      set
      {
        _Attributes.Phone = SetAttrribute(ref _Attributes.Phone, value, "Phone");
      }
    }

    [ExchangeAttrs(true)]
    [CanBeAnonymized(true)]
    public string CellPhone
    {
      get
      {
        CheckAttributes("CellPhone");
        return _Attributes.CellPhone;
      }
      set
      {
        _Attributes.CellPhone = SetAttrribute(ref _Attributes.CellPhone, value, "CellPhone");
      }
    }

    [ExchangeAttrs(true)]
    [CanBeAnonymized(true)]
    public string Www
    {
      get
      {
        CheckAttributes("Www");
        return _Attributes.Www;
      }
      set
      {
        _Attributes.Www = SetAttrribute(ref _Attributes.Www, value, "Www");
      }
    }

    [ExchangeAttrs(true)]
    [CanBeAnonymized(true)]
    public string BankAccount
    {
      get
      {
        CheckAttributes("BankAccount");
        return _Attributes.BankAccount;
      }
      set
      {
        _Attributes.BankAccount = SetAttrribute(ref _Attributes.BankAccount, value, "BankAccount");
      }
    }

    /////////////////////////////////////// Composite
    public int IDCountry
    {
      get
      {
        CheckAttributes("IDCountry");

        // Int32.MinValue marks an unset country; on first read it is replaced by the default
        // country's ID, written directly into _Attributes.
        if (_Attributes.IDCountry == Int32.MinValue)
        {
          _Attributes.IDCountry = _BusinessCore.PriceModule.DefaultCountry.IDCountry;
        }

        return _Attributes.IDCountry;
      }
    }

    [ExchangeAttrs(true)]
    public Country Country
    {
      get
      {
        // Resolves the Country object from IDCountry, which never reads as unset, and falls back
        // to the default country when resolution yields null.
        _Country = (Country)GetPropertyValue("Country", _Country, IDCountry);

        if (_Country == null) _Country = _BusinessCore.PriceModule.DefaultCountry;

        return _Country;

      }
      set
      {
        // Assigning null stores Int32.MinValue as IDCountry, which the IDCountry getter later
        // turns into the default country's ID.
        _Country = (Country)SetProperty(_Country, value, ref _Attributes.IDCountry, (value != null ? value.IDCountry : Int32.MinValue), "Country");
      }
    }

    #endregion

    public override void PrefillValues()
    {
      // Links the default country only when the price module has one.
      if (_BusinessCore.PriceModule.DefaultCountry != null)
        Country = _BusinessCore.PriceModule.DefaultCountry;
    }

    /// <summary>
    /// Checks eight fields only. Street2, StreetNo, StreetNo2, State, the country and the tax
    /// fields don't count, so an address holding only a street number still reads as empty.
    /// </summary>
    public bool AddressIsEmpty()
    {
      return string.IsNullOrEmpty(FirstName) && string.IsNullOrEmpty(FirmName) && string.IsNullOrEmpty(Surname) && string.IsNullOrEmpty(Street)
        && string.IsNullOrEmpty(ZipCode) && string.IsNullOrEmpty(Email) && string.IsNullOrEmpty(City) && string.IsNullOrEmpty(Phone);
    }

    /// <summary>
    /// For the account named guest, compared ignoring case, the type depends on FirmName: empty
    /// gives ENDCUSTOMER and non-empty gives COMPANY. Every other user gets the account's own type.
    /// </summary>
    public EnumAccountType GetAccountType()
    {
      if (_BusinessCore.UserSession.UserAccount.Username.ToLower() == "guest")
      {
        if (string.IsNullOrEmpty(FirmName))
          return EnumAccountType.ENDCUSTOMER;
        else
          return EnumAccountType.COMPANY;
      }
      else
      {
        return _BusinessCore.UserSession.UserAccount.GetAccountType();
      }
    }



    #endregion
    #endregion

    #region Compare
    /// <summary>
    /// Two Address objects are equal when the same seventeen fields match exactly, using
    /// case-sensitive string comparison. ZipCode and Fax compare decrypted, the country compares by
    /// CountryTextCode, and Street2, Www and the academic titles are ignored. Any other object goes
    /// to base.Equals.
    /// </summary>
    public override bool Equals(object obj)
    {
      if (obj is Address && obj != null)
      {

        Address other = (obj as Address);

        if (other.FirmName != this.FirmName) return false;
        if (other.CompanyID != this.CompanyID) return false;
        if (other.TaxID != this.TaxID) return false;
        if (other.FirstName != this.FirstName) return false;
        if (other.Surname != this.Surname) return false;
        if (other.Street != this.Street) return false;
        if (other.StreetNo != this.StreetNo) return false;
        if (other.StreetNo2 != this.StreetNo2) return false;
        if (other.City != this.City) return false;
        if (other.ZipCode != this.ZipCode) return false;
        if (other.Email != this.Email) return false;
        if (other.Phone != this.Phone) return false;
        if (other.CellPhone != this.CellPhone) return false;
        if (other.CountryTextCode != this.CountryTextCode) return false;
        if (other.Fax != this.Fax) return false;
        if (other.BankAccount != this.BankAccount) return false;
        if (other.State != this.State) return false;

        return true;
      }
      else
      {
        return base.Equals(obj);
      }
    }

    /// <summary>
    /// Returns one entry per differing field over the same seventeen fields Equals checks, keyed by
    /// property name with (original, updated) values. For example, if only City changes from "A" to
    /// "B", the result is a single entry "City" → ("A", "B"). Identical addresses give an empty
    /// dictionary.
    /// </summary>
    public static System.Collections.Generic.Dictionary<string, System.Tuple<string, string>> GetChanges(Address original, Address updated)
    {
      System.Collections.Generic.Dictionary<string, System.Tuple<string, string>> o =
        new System.Collections.Generic.Dictionary<string, System.Tuple<string, string>>();

      if (original.FirmName != updated.FirmName) o.Add("FirmName", new System.Tuple<string, string>(original.FirmName, updated.FirmName));
      if (original.CompanyID != updated.CompanyID) o.Add("CompanyID", new System.Tuple<string, string>(original.CompanyID, updated.CompanyID));
      if (original.TaxID != updated.TaxID) o.Add("TaxID", new System.Tuple<string, string>(original.TaxID, updated.TaxID));
      if (original.FirstName != updated.FirstName) o.Add("FirstName", new System.Tuple<string, string>(original.FirstName, updated.FirstName));
      if (original.Surname != updated.Surname) o.Add("Surname", new System.Tuple<string, string>(original.Surname, updated.Surname));
      if (original.Street != updated.Street) o.Add("Street", new System.Tuple<string, string>(original.Street, updated.Street));
      if (original.StreetNo != updated.StreetNo) o.Add("StreetNo", new System.Tuple<string, string>(original.StreetNo, updated.StreetNo));
      if (original.StreetNo2 != updated.StreetNo2) o.Add("StreetNo2", new System.Tuple<string, string>(original.StreetNo2, updated.StreetNo2));
      if (original.City != updated.City) o.Add("City", new System.Tuple<string, string>(original.City, updated.City));
      if (original.ZipCode != updated.ZipCode) o.Add("ZipCode", new System.Tuple<string, string>(original.ZipCode, updated.ZipCode));
      if (original.Email != updated.Email) o.Add("Email", new System.Tuple<string, string>(original.Email, updated.Email));
      if (original.Phone != updated.Phone) o.Add("Phone", new System.Tuple<string, string>(original.Phone, updated.Phone));
      if (original.CellPhone != updated.CellPhone) o.Add("CellPhone", new System.Tuple<string, string>(original.CellPhone, updated.CellPhone));
      if (original.CountryTextCode != updated.CountryTextCode) o.Add("CountryTextCode", new System.Tuple<string, string>(original.CountryTextCode, updated.CountryTextCode));
      if (original.Fax != updated.Fax) o.Add("Fax", new System.Tuple<string, string>(original.Fax, updated.Fax));
      if (original.BankAccount != updated.BankAccount) o.Add("BankAccount", new System.Tuple<string, string>(original.BankAccount, updated.BankAccount));
      if (original.State != updated.State) o.Add("State", new System.Tuple<string, string>(original.State, updated.State));

      return o;
    }
    #endregion

    protected override bool IsRemoveFromCacheOnInsertNeeded()
    {
      return false;
    }

  }
}
