/*
 * Models a country record whose plain attributes (text code, flags, address format, currency link)
 * sit in a CountryAttributes block, while its names and descriptions sit in a separate
 * LanguageDependant object reached through IDLanguageDependant. Its VAT rates, enabled delivery
 * methods and used languages are collections created on first access and bound to this country as
 * owner. Saving runs through SaveAttrs: first the language-dependent record, then the base
 * attributes, then the used-language rows. GetPropertiesState folds the language record and that
 * collection into the change state. CountryCollection adds typed index access and case-insensitive
 * lookup by text code.
 */
using System;

using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;

#pragma warning disable 1591 // The publicly exported type

namespace Quaretix.InShop.BusinessLayer
{
	public class Country : ISObjectBase
	{
		/// <summary>
		/// Filled on first read of the LanguageDependant property, or set to a fresh object by the
		/// constructors that build a new country.
		/// </summary>
		private LanguageDependant _LanguageDependant;
		/// <summary>
		/// Static, so one cached label is shared by every Country instance once it has been
		/// computed.
		/// </summary>
		static string _primaryKeyLabelLower;

		protected override Quaretix.InShop.MicroCore.BaseAttributes Attributes{get{ return _Attributes; }}

		protected override BaseModule Get_Module()
		{
			return _BusinessCore.MicroCore.Users.Subjects.Country;
		}

		protected override void CreateAttributes()
		{
			if(_Attributes != null) _Attributes = new Quaretix.InShop.MicroCore.Users.Subjects.CountryAttributes();
		}

		/// <summary>
		/// The language record is saved before the base attributes and the used-language rows after
		/// them; each step is skipped when its object was never created or loaded.
		/// </summary>
		protected override void SaveAttrs(bool CheckVersion)
		{
			if(_LanguageDependant != null) _LanguageDependant.Save(CheckVersion);

			base.SaveAttrs(CheckVersion);
            
			if(_UsedLanguages != null) _UsedLanguages.SaveCollection(CheckVersion);
		}

		protected override EnumSaveState GetPropertiesState()
		{
			EnumSaveState state = base.GetPropertiesState();
			// Any result other than UNCHANGED from the language record forces CHANGED, whatever
			// the base state was.
			state = (WriteSinglePropertyToSaveInfos(_LanguageDependant, "LanguageDependant") == EnumSaveState.UNCHANGED ? state : EnumSaveState.CHANGED);
            
			// The used-language collection is written to the save infos only when nothing has
			// changed yet; if the base or the language record already changed, this step is
			// skipped and the state stays CHANGED.
			if(state == EnumSaveState.UNCHANGED)
			{
				state = WriteCollectionToSaveInfos(_UsedLanguages, "UsedLanguages");
			}

			return state;
		}

		protected override string GetPrimaryKeyLabelLower()
		{
			// An empty or null label is not treated as cached, so the base method is asked again
			// on the next call.
			if(!string.IsNullOrEmpty(_primaryKeyLabelLower)) return _primaryKeyLabelLower;

			_primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
			return _primaryKeyLabelLower;
		}
		
		#region Public Properties
		/// <summary>
		/// Unlike the other getters, this one reads the key directly, without CheckAttributes.
		/// </summary>
		public int IDCountry{get{return _Attributes.IDCountry;}}
		[ExchangeAttrs(true)]
		public string TextCode{get{CheckAttributes("TextCode"); return _Attributes.TextCode;} set{_Attributes.TextCode = SetAttrribute<string>(ref _Attributes.TextCode, value, "TextCode");}}
		[ExchangeAttrs(true)]
		public bool Disabled {get{CheckAttributes("Disabled"); return _Attributes.Disabled;} set{_Attributes.Disabled = SetAttrribute<bool>(ref _Attributes.Disabled, value, "Disabled");}}
		[ExchangeAttrs(true)]
		public bool IsEUMember {get{CheckAttributes("IsEUMember"); return _Attributes.IsEUMember;} set{_Attributes.IsEUMember = SetAttrribute<bool>(ref _Attributes.IsEUMember, value, "IsEUMember");}}
		[ExchangeAttrs(true)]
		public bool UseCountryVAT {get{CheckAttributes("UseCountryVAT"); return _Attributes.UseCountryVAT;} set{_Attributes.UseCountryVAT = SetAttrribute(ref _Attributes.UseCountryVAT, value, "UseCountryVAT");}}
		[ExchangeAttrs(true)]
		public string AddressFormat {get{CheckAttributes("AddressFormat"); return _Attributes.AddressFormat;} set{_Attributes.AddressFormat = SetAttrribute(ref _Attributes.AddressFormat, value, "AddressFormat");}}
		public int IDLanguageDependant{get{CheckAttributes("IDLanguageDependant"); return _Attributes.IDLanguageDependant;}}

		public Quaretix.InShop.BusinessLayer.LanguageDependant LanguageDependant
		{
			get
			{
				// The result of GetPropertyValue is stored back in the field, so later reads pass
				// the cached object in again.
				return _LanguageDependant = (LanguageDependant)GetPropertyValue("LanguageDependant", _LanguageDependant, this.IDLanguageDependant);
			}
		}

		//related collections:
		PostageIntervalLumpPriceToCountryCollection _related_PostageIntervalLumpPriceToCountries;
		PostageIntervalLumpPriceToCountryCollection related_PostageIntervalLumpPriceToCountries
		{
			get{ return _related_PostageIntervalLumpPriceToCountries; }
			set{ _related_PostageIntervalLumpPriceToCountries = value; }
		}
		WeightIntervalPriceToCountryCollection _related_WeightIntervalPriceToCountries;
		WeightIntervalPriceToCountryCollection related_WeightIntervalPriceToCountries
		{
			get{ return _related_WeightIntervalPriceToCountries; }
			set{ _related_WeightIntervalPriceToCountries = value; }
		}
		CountryForbiddenDeliveryMethodCollection _related_CountryForbiddenDeliveryMethods;
		CountryForbiddenDeliveryMethodCollection related_CountryForbiddenDeliveryMethods
		{
			get{ return _related_CountryForbiddenDeliveryMethods; }
			set{ _related_CountryForbiddenDeliveryMethods = value; }
		}

		CountryVATRateCollection _CountryVATRates = null;
		public CountryVATRateCollection CountryVATRates
		{
			get
			{
				// Built once and then reused, until SetZeroVatRates replaces it.
				if(_CountryVATRates == null) _CountryVATRates = new CountryVATRateCollectionForCountry(_BusinessCore, "CountryVatRate", this);
				return _CountryVATRates;
			}
		}
		/// <summary>
		/// Replaces the VAT-rate collection with a manually filled one holding one zero-rate entry
		/// per shop VAT rate. For example, three shop rates give three CountryVATRate objects, each
		/// with Rate 0.0. Only the count of shop rates is used; nothing else is copied from them.
		/// </summary>
		public void SetZeroVatRates()
		{
			_CountryVATRates = new CountryVATRateCollection(_BusinessCore, "ZeroVatRates", this);
			_CountryVATRates.ManuallyFilled = true;
			VATRateCollection inshopVatRates = _BusinessCore.GetVatRates();
			for(int i = 0; i < inshopVatRates.Count; i++)
			{
				CountryVATRate newrate = new CountryVATRate(_BusinessCore, this);
				newrate.Rate = 0.0;
				_CountryVATRates.Add(newrate);
			}
		}

		//AddressForm related 
		AddressCollection _related_Addresss;
		AddressCollection related_Addresss
		{
			get{ return _related_Addresss; }
			set{ _related_Addresss = value; }
		}


		#endregion Public Properties

		#region Interni promenne
		Quaretix.InShop.MicroCore.Users.Subjects.CountryAttributes _Attributes = new Quaretix.InShop.MicroCore.Users.Subjects.CountryAttributes();
		#endregion Interni promenne

		/// <summary>
		/// Always throws, so every instance has to come from one of the constructors that take a
		/// BusinessCore.
		/// </summary>
		public Country()
		{
			throw new Exception("Nespravne uziti, tento konstruktor se nesmi volat!");
		}

		public Country(BusinessCore inBusinessCore,  int PrimaryKey)
			:base(inBusinessCore, PrimaryKey)
		{
		}

		public Country(BusinessCore inBusinessCore)
			:base(9, inBusinessCore)
		{
            // A brand-new country gets its own empty language record at once, so SaveAttrs has one
            // to save with it.
            _LanguageDependant = new LanguageDependant(_BusinessCore);
		}

		public Country(BusinessCore inBusinessCore, ObjectData Data, string Property)
			: base (inBusinessCore, Data, Property)
		{
		}
        
 		public Country(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
			:base(9, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
		{
            // Only when the base constructor leaves the object in INSERTED state does it get a
            // fresh language record; otherwise the record is loaded on first access.
            if (_SaveState == EnumSaveState.INSERTED) _LanguageDependant = new LanguageDependant(_BusinessCore);
		}

		public Country(BusinessCore core, Quaretix.InShop.MicroCore.ObjectAttributes attrs):base(core, attrs) { }


        /// <summary>
        /// Cache for DefaultLangAttrs. When the lookup yields null it stays null, so every later
        /// read tries the lookup again.
        /// </summary>
        LanguageAttrs _DefaultLangAttrs = null;

		/// <summary>
		/// Language attributtes of this Country for the active language in BusinessCore 
		/// (if there are none this group will return Null)
		/// </summary>
		public LanguageAttrs SelectedLangAttrs{	get{ return LanguageDependant.SelectedLangAttrs; } }

		/// <summary>
		/// Default language attributtes will always return language attributes for language specified in
		/// "defaultlanguage" atribute of the global settings 
		/// </summary>
		public LanguageAttrs DefaultLangAttrs
		{
			get
			{
				if(_DefaultLangAttrs == null) SetDefLangAttrs(_BusinessCore.GetDefaultLanguage());
				return (_DefaultLangAttrs);
			}
		}

		/// <summary>
		/// Builds the default-language attributes, but only when nothing is cached yet or the
		/// cached ones belong to another language. It throws EActiveLanguageNotSet when the core
		/// has no default language.
		/// </summary>
		private void SetDefLangAttrs(Language language)
		{
			if(_BusinessCore.GetDefaultLanguage() != null)
			{
				if(_DefaultLangAttrs == null || _DefaultLangAttrs.IDLanguage != language.IDLanguage)
				{
					string externprops = this.GetThisPropertyName();
					// For example, an empty property name gives "DefaultLanguageAttrs", and
					// "Country" gives "Country.DefaultLanguageAttrs".
					externprops = (externprops == string.Empty ? "DefaultLanguageAttrs" : externprops + ".DefaultLanguageAttrs");
					// Preloaded object data under that path is preferred; a missing primary key
					// there leaves the cache null.
					if (this.IsExistsPropertyObjectData(externprops))
					{
						try
						{
							_DefaultLangAttrs = new LanguageAttrs(_BusinessCore, _ObjectData, externprops);
						}
						catch (EPrimaryKeyIsNull)
						{
							_DefaultLangAttrs = null;
						}
					}
					else
					{
						try
						{
							// Otherwise the attributes are read for the given language through the
							// language record; an unsaved or missing record leaves the cache null
							// instead of throwing.
							_DefaultLangAttrs = new LanguageAttrs(_BusinessCore, LanguageDependant, language, false);
						}
						catch (EObjectNotInserted)
						{
							_DefaultLangAttrs = null;
						}
						catch (EdbItmNotExists)
						{
							_DefaultLangAttrs = null;
						}
					}
				}
			} 
			else throw new EActiveLanguageNotSet();
		}
		
		/// <summary>
		/// Collection of language attribute for all lanquages from global setings
		/// </summary>
		[ExchangeAttrs(true, "LanguageDependant", "LanguageDependant")]
		public LanguageAttrsCollection  LanguageAttrs
		{
			get{ return (LanguageAttrsCollection) LanguageDependant.LanguageAttrs; }
		}

		

		DeliveryMethodCollection _DeliveryMethods = null;
		public DeliveryMethodCollection EnabledDeliveryMethods
		{
			get
			{
				if (_DeliveryMethods == null)
				{
					// Created once on first read and bound to this country as owner.
					_DeliveryMethods = new DeliveryMethodCollectionForCountry(_BusinessCore, "EnabledDeliveryMethods", this);
				}
				return _DeliveryMethods;
			}
		}
        
		LanguageInCountryCollection _UsedLanguages;
		[ExchangeAttrs(true, "Country")]
		public LanguageInCountryCollection UsedLanguages
		{
			get
			{
				if(_UsedLanguages == null)
				{
					// Created once on first read; SaveAttrs saves it only after this has happened.
					_UsedLanguages = new LanguageInCountryCollectionForCountry(_BusinessCore, "UsedLanguagesInCountry", this);
				}


				return _UsedLanguages;
			}
		}

		/// <summary>
		/// Cache for DefaultLanguage. A null result is not cached, so the used languages are
		/// scanned again on each read until a default is found.
		/// </summary>
		Language _DefaultLanguage;
		public Language DefaultLanguage
		{
			get
			{
				if (_DefaultLanguage != null)  return _DefaultLanguage;
				// The first used language with IsDefault set wins; when none is marked, the getter
				// returns null.
				for (int i = 0; i < UsedLanguages.Count; i++)
				{
					if (UsedLanguages[i].IsDefault)
					{
						_DefaultLanguage = UsedLanguages[i].Language;
						break;
					}
				}
				return _DefaultLanguage;
			}
			// Example: with used languages A (default) and B, setting C clears both flags and
			// appends a new LanguageInCountry for C with IsDefault true. Setting B instead marks B
			// and clears A. Setting null clears every flag.
			set
			{
				if (value != null)
				{
					// This reads the getter, which may fill the cache from the current flags
					// before the comparison.
					if (DefaultLanguage == null || DefaultLanguage.IDLanguage != value.IDLanguage)
					{
						bool found = false;
						for (int i = 0; i < UsedLanguages.Count; i++)
						{
							if (UsedLanguages[i].IDLanguage == value.IDLanguage)
							{
								UsedLanguages[i].IsDefault = true;
								found = true;
							}
							else
							{
								UsedLanguages[i].IsDefault = false;
							}
						}
						if (!found)
						{
							LanguageInCountry languageInCountry = new LanguageInCountry(_BusinessCore, this, value, true);
							languageInCountry.IsDefault = true;
							UsedLanguages.Add(languageInCountry);
						}
					}
					else
					{
						//old value = new value --> do nothing
					}
				}
				else
				{
					for (int i = 0; i < UsedLanguages.Count; i++)
					{
						UsedLanguages[i].IsDefault = false;
					}
				}
				// The cache is set last, so it holds the new value even when the flags were left
				// as they were.
				_DefaultLanguage = value;
			}
		}
        
		Currency _Currency;
		[ExchangeAttrs(true)]
		public Quaretix.InShop.BusinessLayer.Currency Currency
		{ 
			get
			{
				return(_Currency = (Currency) GetPropertyValue("Currency", _Currency, _Attributes.IDCurrency));
			}
			set
			{
				// A null currency stores int.MinValue as the currency ID, the value this code uses
				// for "no ID" throughout.
				_Currency = (Currency)SetProperty(_Currency, value, ref _Attributes.IDCurrency, (value != null ? value.IDCurrency : int.MinValue));
			}
		}
		#region Attributes Helpers
		public string Name
		{
			get
			{
				// Falls back from the active language to the default language, then to null.
				if(SelectedLangAttrs != null) return SelectedLangAttrs.Name;
				else if(DefaultLangAttrs != null) return DefaultLangAttrs.Name;
				else return null;
			}
			set
			{
				// When the active language has no attributes yet, they are created through
				// AddLanguageAttrs before the value is assigned.
				if(SelectedLangAttrs == null) AddLanguageAttrs(_BusinessCore.ActiveLanguage);
				SelectedLangAttrs.Name = value;
			}
		}
		public string Description
		{
			get
			{
				if(SelectedLangAttrs != null) return SelectedLangAttrs.Description;
				else if(DefaultLangAttrs != null) return DefaultLangAttrs.Description;
				else return null;
			}
			set
			{
				if(SelectedLangAttrs == null) AddLanguageAttrs(_BusinessCore.ActiveLanguage);
				SelectedLangAttrs.Description = value;
			}
		}

		public override void PrefillValues()
		{
            // Gives a new country an attribute entry for the active language, when one is set.
            if (_BusinessCore.ActiveLanguage != null) AddLanguageAttrs(_BusinessCore.ActiveLanguage);
		}

		/// <summary>
		/// Returns the existing entry whose IDLanguage matches; only when none matches is a new
		/// entry created and added, so repeated calls do not add duplicates.
		/// </summary>
		public LanguageAttrs AddLanguageAttrs(Language Language)
		{
			LanguageAttrs Attrs;
			for(int i = 0 ; i < this.LanguageAttrs.Count ; i ++)
			{
				if (this.LanguageAttrs[i].IDLanguage == Language.IDLanguage)	return (this.LanguageAttrs[i]);
			}

			Attrs = new LanguageAttrs(_BusinessCore, this.LanguageDependant, Language, true);
			this.LanguageAttrs.Add(Attrs);
			return (Attrs);
		}

		public string DefaultNameCS
		{
			get { return LanguageDependant.DefaultNameCS; }
			set { LanguageDependant.DefaultNameCS = value; }
		}
		public string DefaultNameEN
		{
			get { return LanguageDependant.DefaultNameEN; }
			set { LanguageDependant.DefaultNameEN = value; }
		}
		public string DefaultNameSK
		{
			get { return LanguageDependant.DefaultNameSK; }
			set { LanguageDependant.DefaultNameSK = value; }
		}
		public string DefaultNameDE
		{
			get { return LanguageDependant.DefaultNameDE; }
			set { LanguageDependant.DefaultNameDE = value; }
		}

		public override void CopyLangTexts(Language lang)
		{
			LanguageDependant.CopyLangTexts(lang);
		}

		public override bool ExistLangTexts(Language lang)
		{
			return LanguageDependant.ExistLangTexts(lang);
		}

		/// <summary>
		/// Returns the existing entry for the language when there is one, leaving its IsDefault
		/// flag untouched; otherwise it creates and adds a new one.
		/// </summary>
		public LanguageInCountry AddUsedLanguage(Language lang)	//vraci existujici v kolekci, nebo novy
		{
			LanguageInCountry uc = null;
			for (int i = 0; i < UsedLanguages.Count; i++)
			{
				if (UsedLanguages[i].IDLanguage == lang.IDLanguage)
				{
					return UsedLanguages[i];
				}
			}
			uc = new LanguageInCountry(_BusinessCore, this, lang, true);
			UsedLanguages.Add(uc);


			return uc;
		}
		#endregion Attributes Helpers
	}

    public class CountryCollection : BasicCollection
	{
		public CountryCollection(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName)
		{
		}
		public CountryCollection(BasicCollection parentCollection):base(parentCollection)
		{
			
		}
		internal override BaseModule Get_Module()
		{
			return _BusinessCore.MicroCore.Users.Subjects.Country;
		}

		public new Country this[int index]
		{
			get
			{
				return (Country)GetObject(index);
			}
		}

		public new Country this[string code]
		{
			get 
			{
				return FindByTextCode(code);
			}
		}

		/// <summary>
		/// Linear, case-insensitive comparison on TextCode. It returns the first match, or null
		/// when there is none or the collection is empty.
		/// </summary>
		private Country FindByTextCode(string code)
		{
			for (int i = 0; i < Count; i++)
			{
				if (string.Compare(this[i].TextCode, code, true) == 0) return this[i];
			}
			return null;
		}
	}
}
