using System;
using System.Collections.Generic;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Bases;
using Quaretix.InShop.BusinessLayer.BusinessConfig;


namespace Quaretix.InShop.BusinessLayer
{
	#region Language

	/// <summary>
	/// Language je řeč, ve které je možné zobrazit text/název/popisek/... Defacto může jít i o jiná data v závislosti na jazyku.
	/// <para>
	/// Na objektu Language je možné vyvolat metodu <see cref="LanguageDependant.SelectedLangAttrs" /> pro první
	/// lokalizovaný atribut, nebo <see cref="LanguageDependant.GetLangAttr" /> - pak vybrán textový záznam v definovaném jazyce.
	/// </para>
	/// </summary>
	public class Language : ISObjectBase
	{
		#region Attributes

		/// <summary>
		/// This holder carries every attribute value. CreateAttributes only builds a new one when
		/// it is null.
		/// </summary>
		private LanguageAttributes _Attributes = new LanguageAttributes();

		/// <summary>
		/// Attribut primarniho klice jazyka
		/// </summary>
		public Int32 IDLanguage
		{
			get { return _Attributes.IDLanguage; }
		}

		/// <summary>
		/// Nazev tridy/jazyka
		/// </summary>
		[ExchangeAttrs(true)]
		public string Name
		{
			get
			{
				CheckAttributes();
				return _Attributes.Name;
			}
			// SetAttrribute takes the field by ref and returns the value that gets stored, so the
			// base class can track the change for saving.
			set { _Attributes.Name = SetAttrribute(ref _Attributes.Name, value, "Name"); }
		}


		/// <summary>
		/// Je-<c>true</c> jde-li o výchozí jazyk pro IS. Výchozí je tehdy, pokud se o tomto atributu
		/// neví nic jiného - pak se předpokládá, že je výchozí.
		/// </summary>
		/// <remarks>
		/// Výchozí jazyk může/nemusí být ten, do kterého načítá ISAdministrace.
		/// Výchozí jazyk <b>nemusí</b> být nastaven pro <see cref="BusinessCore.GetActiveProfile()" />.
		/// </remarks>
		[ExchangeAttrs(true)]
		public bool IsDefault
		{
			get
			{
				CheckAttributes("IsDefault");
				return _Attributes.IsDefault;
			}
			set
			{
				_Attributes.IsDefault = SetAttrribute(ref _Attributes.IsDefault, value, "IsDefault");
				// Changing the default flag resets the core's cached default-language ID to 0, so
				// the next lookup has to work it out again.
				_BusinessCore.DefaultLangIDForCacheDisabled = 0;
			}
		}


		/// <summary>
		/// Atribut cizího klíče aktivní měny
		/// </summary>
		public Int32 IDCurrency
		{
			get
			{
				CheckAttributes("IDCurrency");
				return _Attributes.IDCurrency;
			}
		}

		/// <summary>
		/// Locale code jazyka
		/// </summary>
		public string Code
		{
			// The locale code is simply the object's UniqueID; there is no separate stored field
			// for it.
			get { return UniqueID; }
		}
		#endregion // Attributes

		#region Object Variables

		private Currency _Currency;
		private PropertyTextValueLangAttrsCollection _related_PropertyTextValueLangAttrss;
		private URLReferenceLangAttrsCollection _related_URLReferenceLangAttrss;
		private LanguageAttrsCollection _related_LanguageAttrss;
		private LevelLangAttrsCollection _related_LevelLangAttrss;
		private ProductBaseLangAttrsCollection _related_ProductBaseLangAttrss;
		private AccountCollection _related_Accounts;
		private CurrenciesForLanguageCollection _EnabledCurrencies = null;

		#endregion // Object Variables
		#region Object Properties

        /// <summary>
        /// Aktivní měna jazyka. Je možné v případě změny nastavit novou měnu pro daný jazyk,
        /// ale nejsou žádné kontroly - výchozí podmínkou je, že je  daný jazyk povolen pro použití
        /// aktuální měny.
        /// </summary>
		public Currency Currency
		{
			get
			{
				// The Currency object is loaded lazily from IDCurrency and cached in _Currency for
				// later reads.
				_Currency = (Currency) GetPropertyValue("Currency", _Currency, IDCurrency);
				return _Currency;
			}
			set
			{
				// Setting null writes Int32.MinValue as the foreign key, which is the "no value"
				// key used throughout this layer. Nothing checks that the currency is in
				// EnabledCurrencies.
				_Currency = (Currency) SetProperty(_Currency, value, ref _Attributes.IDCurrency,
												   value != null
													   ? value.IDCurrency
													   : Int32.MinValue, "Currency");
			}
		}


		#region related items
		private PropertyTextValueLangAttrsCollection related_PropertyTextValueLangAttrss
		{
			get { return _related_PropertyTextValueLangAttrss; }
			set { _related_PropertyTextValueLangAttrss = value; }
		}
		private URLReferenceLangAttrsCollection related_URLReferenceLangAttrss
		{
			get { return _related_URLReferenceLangAttrss; }
			set { _related_URLReferenceLangAttrss = value; }
		}
		private LanguageAttrsCollection related_LanguageAttrss
		{
			get { return _related_LanguageAttrss; }
			set { _related_LanguageAttrss = value; }
		}
		private LevelLangAttrsCollection related_LevelLangAttrss
		{
			get { return _related_LevelLangAttrss; }
			set { _related_LevelLangAttrss = value; }
		}
		private ProductBaseLangAttrsCollection related_ProductBaseLangAttrss
		{
			get { return _related_ProductBaseLangAttrss; }
			set { _related_ProductBaseLangAttrss = value; }
		}
		private AccountCollection related_Accounts
		{
			get { return _related_Accounts; }
			set { _related_Accounts = value; }
		}
		#endregion


		/// <summary>
		/// Sada měn, které mohou být použity pro daný jazyk. Do aktuální verze <b>nemůže</b> být jazyk pro
		/// určitou měnu použitý. Jde o konfiguraci, která by tedy měla být spíše na úrovni profilu projektu.
		/// </summary>
		[ExchangeAttrs(true, "Language")]
		public CurrenciesForLanguageCollection EnabledCurrencies
		{
			get
			{
				// The collection is built on first use. SaveAttrs and GetPropertiesState skip it
				// while it is still null, so an untouched collection is never saved.
				if (_EnabledCurrencies == null)
					_EnabledCurrencies = new CurrenciesForLanguageCollection(_BusinessCore, "EnabledCurrencies", this);

				return _EnabledCurrencies;
			}
		}

		/// <summary>
		/// Odebere měnu ze sady povolených měn jazyka.
		/// </summary>
		/// <param name="currency">Odebíraná měna.</param>
		/// <returns><c>true</c>, pokud byla měna nalezena a odebrána.</returns>
		public bool RemoveEnabledCurrency(Currency currency)
		{
			// FindByCurrency returns -1 when the currency is missing, and then nothing is removed.
			int pos = EnabledCurrencies.FindByCurrency(currency);
			if (pos > -1)
			{
				EnabledCurrencies.Remove(pos);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Metoda slouží k přidání měny do sady povolených měn pro použití v IS. Pozor na nastavení -
		/// přidáním měny se automatocky tato měna použije jako aktivní pro jazyk! Dále je nutné ihned
		/// po přidání měny provést nastavení IDCurrency - jazyk by pak neměl být konzistentní.
		/// </summary>
		/// <param name="inpCurrency">Měna přidávaná do sady povolených měn.</param>
		public void AddEnabledCurrency(Currency inpCurrency)
		{
			// A duplicate add is ignored. The constructor's last argument is true, and per the
			// summary above the added currency also becomes the language's active one.
			if(EnabledCurrencies.FindByCurrency(inpCurrency) == -1)
				EnabledCurrencies.Add(new CurrenciesForLanguage(_BusinessCore, inpCurrency, this, true));
		}

		/// <summary>
		/// Vrací <c>true</c>, pokud je jazyk n enabled pro active profile. ACtive profile nemusí být nastaven.
		/// </summary>
		/// <exception cref="EActiveProfileNotSet">Pokud není aktivní profil nastaven.</exception>
		public bool IsEnabledInActiveProfile
		{
			get
			{
				// The answer depends on the core's active profile; per the doc comment it throws
				// EActiveProfileNotSet when no profile is set.
				return _BusinessCore.IsLanguageEnabledInActiveProfile(this);
			}
			set
			{
				_BusinessCore.SetIsLanguageEnabledInActiveProfile(this, value);
			}
		}


		/// <summary>
		/// Vrací <c>true</c>, pokud je jazyk nastaven default pro active profile. ACtive profile nemusí být nastaven.
		/// </summary>
		/// <exception cref="EActiveProfileNotSet">Pokud není aktivní profil nastaven.</exception>
		public bool IsDefaultInActiveProfile
		{
			get
			{
				return _BusinessCore.IsLanguageDefaultInActiveProfile(this);
			}
			set
			{
				_BusinessCore.SetIsLanguageDefaultInActiveProfile(this, value);
			}
		}
		#endregion // Object Properties

		#region Constructors 

		/// <summary>
		/// Nepouzivat - neimplementovano
		/// </summary>
		public Language() 
		{ 
			// This constructor always throws, so a Language cannot be created without a business
			// core.
			throw new NotImplementedException("Nespravne uziti, tento konstruktor se nemsi volat");
		}

		/// <summary>
		/// Konstruktor pro jiz naloadovane jazyky
		/// </summary>
		/// <param name="inBusinessCore">odkaz na zakladni objekt business layer</param>
		/// <param name="PrimaryKey">primarni klic jazyka</param>
		public Language(BusinessCore inBusinessCore, int PrimaryKey)
			: base(inBusinessCore, PrimaryKey)
		{ 
			
		}
		
		/// <summary>
		/// Inicializační konstruktor pro nový jazyk.
		/// </summary>
		/// <param name="inBusinessCore">odkaz na zakladni objekt business layer</param>
		public Language(BusinessCore inBusinessCore)
			: base((int)ISObjectTypeEnum.LANGUAGE, inBusinessCore)
		{ 
			
		}
		/// <summary>
		/// Inicializační konstruktor podle spadnutych dat
		/// </summary>
		/// <param name="inBusinessCore">odkaz na zakladni objekt business layer</param>
		/// <param name="Data">mikrojadru objekt s daty</param>
		/// <param name="Property">klic indexace pro data v mikrojadru</param>
		public Language(BusinessCore inBusinessCore, ObjectData Data, string Property)
			: base(inBusinessCore, Data, Property)
		{
			
		}

		

		/// <summary>
		/// Konstruktor pro zprofiltrovani jazyku podle externiho ID z ciselniku,
		/// spadnuti jazyka
		/// </summary>
		/// <param name="inBusinessCore"></param>
		/// <param name="inExternalID"></param>
		/// <param name="NestID"></param>
		/// <param name="InvokeErrorOnMissing"></param>
		public Language(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
			: base((int)ISObjectTypeEnum.LANGUAGE, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
		{
			
		}

		/// <summary>
		/// Inicializační konstruktor podle atributů objektu.
		/// </summary>
		/// <param name="core">odkaz na zakladni objekt business layer</param>
		/// <param name="attrs">atributy objektu</param>
		public Language(BusinessCore core, ObjectAttributes attrs)
			: base(core, attrs)
		{
		}
		#endregion // Constructors 

        #region Getters & Setters

        /// <summary>
        /// Vrací modul pro komunikaci s mikrojádrem.
        /// </summary>
        /// <returns>Modul pro komunikaci s mikrojádrem.</returns>
        protected override BaseModule Get_Module()
        {
            // Every load and save of a Language goes through the micro-core Language module.
            return _BusinessCore.MicroCore.Language;
        }

        #endregion // Getters & Setters       

        #region Serialization

        /// <summary>
        /// Vrací atributy definované ve třídě do které patří.
        /// </summary>
        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        /// <summary>
        /// Vytvoří atributy nového objektu.
        /// </summary>
        protected override void CreateAttributes()
        {
            // A new holder is only made when none exists, so attributes already set are never
            // replaced.
            if (_Attributes == null)
                _Attributes = new LanguageAttributes();
        }
        
        /// <summary>
        /// Serializes objekt; overridem se na dedenych objektech pripadne 
        /// serializuji dalsi pozadovane atributy
        /// </summary>
        /// <param name="CheckVersion">true => kontroluje se verze</param>
        protected override void SaveAttrs(bool CheckVersion)
        {
            base.SaveAttrs(CheckVersion);
            // The enabled currencies are saved right after the language's own attributes, and only
            // if the collection was ever opened.
            if (_EnabledCurrencies != null)
                _EnabledCurrencies.SaveCollection(CheckVersion);

            // After a save the core's cached default language is cleared, because IsDefault may
            // have changed.
            _BusinessCore._DefaultLanguage = null;
        }

        /// <summary>
        /// Metoda kontroluje zda doslo ke zmeně a nastavuje atributy do stavu
        /// <c><see cref="EnumSaveState" /> SAVE_STATE_INSERT</c> nebo
        /// <c>SAVE_STATE_UPDATE</c>, kdkoli kdyz je provedena neplatna adresace
        /// je volana vyjimka <see cref="EPropertyIsNull" />
        /// </summary>
        /// <returns>Vraci stav</returns>
        protected override EnumSaveState GetPropertiesState()
        {
            EnumSaveState state = base.GetPropertiesState();
            // Any change in the currency collection marks the language as UPDATED, even when its
            // own fields are unchanged.
            state = (WriteCollectionToSaveInfos(_EnabledCurrencies, "EnabledCurrencies") == EnumSaveState.UNCHANGED)
                        ? state
                        : EnumSaveState.UPDATED;
            return state;
        }

		#endregion // Serialization

		/// <summary>
		/// This cache is static and shared by every Language. It is filled on the first call, and
		/// an empty value from the base class makes it be asked again each time.
		/// </summary>
		private static string _primaryKeyLabelLower = null;
		/// <summary>
        /// Prvotni klic v radkovem tvaru pouzity pro slovnik unikatnich klicu.
        /// </summary>
        protected override string GetPrimaryKeyLabelLower()
        {
			if (!string.IsNullOrEmpty(_primaryKeyLabelLower))
				return _primaryKeyLabelLower;
			_primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
			return _primaryKeyLabelLower;
		}
	}

	#endregion //Language
}
