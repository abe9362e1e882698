/*
 * Represents one EET provider configuration as a persisted business object: its own attributes
 * (Active, Code, Name, ForAllCountries, CertChanged) plus four lazily created child collections of
 * basic attributes, merchant attributes, allowed countries and allowed payment methods. Most
 * settings are read through GetAttr, which looks in a cached case-insensitive dictionary built
 * from the basic attributes and then overlaid by the merchant attributes. SetMerchantAttr edits
 * the merchant collection in memory and drops that cache; nothing is written until the object is
 * saved. Saving and change detection extend the base object by handling each child collection that
 * has been loaded. Decision helpers answer whether EET applies to a domain, country or payment
 * method, and GetSettingAsString produces a text snapshot that EetProviderSimpleSetting parses
 * back for IsSeriousSettingChange.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;
using System.Security;
using System.Threading.Tasks;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// atributy tridy EetProvider
	/// </summary>
	internal class EetProviderAttributes : ISObjectBaseAttributes
	{
		/// <summary>
		/// Stays int.MinValue until a key is assigned through SetPrimaryKey.
		/// </summary>
		public int IDEETProvider = int.MinValue;
		public bool Active = false;
		public string Code = string.Empty;
		public string Name = string.Empty;
		public bool ForAllCountries = false;
		/// <summary>
		/// Starts as DBEngine.DATETIME_NULL_VALUE; the CertChanged setter copies the old value
		/// aside before replacing it.
		/// </summary>
		public DateTime CertChanged = DBEngine.DATETIME_NULL_VALUE;
		#region " BaseAttributes "
		public override int GetPrimaryKey()
		{
			return IDEETProvider;
		}
		public override void SetPrimaryKey(int Value)
		{
			IDEETProvider = Value;
		}
		#endregion //BaseAttributes
	} //EetProviderAttributes

	/// <summary>
	/// Trida pro praci s poskytovateli sluzby EET
	/// </summary>
	public class EetProvider : ISObjectBase
	{
		/// <summary>
		/// Enum for serious setting change
		/// </summary>
		public enum EnumEETSettingChange
		{
			/// <summary>no changes</summary>
			NONE,
			/// <summary>provider is active-> not active</summary>
			DEACTIVATED,
			/// <summary>testmode not active -> active</summary>
			TESTMODE_ACTIVATED,
			/// <summary>testmode active -> not active</summary>
			TESTMODE_DEACTIVATED,
			/// <summary>test playground not active -> active</summary>
			PLAYGROUND_ACTIVATED,
			/// <summary>test playground active -> not active</summary>
			PLAYGROUND_DEACTIVATED,
			/// <summary>warning email changed</summary>
			EMAIL_CHANGED,
		} //end enum EnumEETSettingChange

		/// <summary>
		/// name of cert property during exchange
		/// </summary>
		private const string CERTIFICATEFILE_PROPERTY = "certificatefile";

		/// <summary>
		/// heslo pro sifrovani hesel v sifrovanem <see cref="EetProviderMerchantAttrs"/>
		/// </summary>
		public const string KEYPASSPASS = "<ENCRYPTION_PASSPHRASE>";
		/// <summary>
		/// prvni cast soli pro sifrovani hesel v sifrovanem <see cref="EetProviderMerchantAttrs"/>
		/// </summary>
		internal const string SALT_SALT = "<SALT_PREFIX>";

		/// <summary>
		/// Konfigurovatelne atributy <see cref="EetProviderBasicAttrs"/>
		/// </summary>
		private EetProviderBasicAttrsCollection _BasicAttrs;
		/// <summary>
		/// atributy pro specificke nastaveni o merchantovi <see cref="EetProviderMerchantAttrs"/>
		/// </summary>
		private EetProviderMerchantAttrsCollection _MerchantAttrs;
		/// <summary>
		/// kteri kupujici (podle kraje) mohou platit tímto EET poskytovatelem <see cref="EetForCountry"/>
		/// </summary>
		private EetForCountryCollection _AllowedForCountries;
		/// <summary>
		/// kterymi obemi budou moc kupujici platit timto EET poskytovatelem <see cref="EetForPaymentMethod"/>
		/// </summary>
		private EetForPaymentMethodCollection _AllowedForPaymentMethods;

		/// <summary>
		/// predchozi cas modifikace certifikatu v EET poskynovateli
		/// </summary>
		private DateTime _prevCertChanged;

		#region security definitions
		/// <summary>
		/// name of security algorithm for passwords
		/// </summary>
		private const string RIJNDAEL_HASHALGORITHM = "SHA1";
		/// <summary>
		/// Number of iterations for passwords
		/// </summary>
		private const int RIJNDAEL_PASSWORDITERATION = 5;
		/// <summary>
		/// init vector
		/// </summary>
		private const string RIJNDAEL_INITVECTOR = "A3B5FF3CB23CA195";
		/// <summary>
		/// key size
		/// </summary>
		private const int RIJNDAEL_KEYSIZE = 256;
		#endregion

		/// <summary>
		/// Split, lower-cased domain lists, filled on the first read of ExceptDomains or
		/// AllowedDomains; SetMerchantAttr does not clear them, so they keep the values read the
		/// first time.
		/// </summary>
		private string[] _exceptDomains;
		private string[] _allowedDomains;

		#region " AO Properties "
		/// <summary>
		/// unikatni cislo typu EETProvideru
		/// </summary>
		public int IDEETProvider
		{
			// Read through Attributes, which returns _Attributes, so the key is the one stored
			// there by SetPrimaryKey.
			get { return Attributes.GetPrimaryKey(); }
		}
		/// <summary>
		/// uchovava, jestli se ma pouzivat EET poskytovatel, pokud neni aktivni, nemuze byt prirazen na plategni metodu a je povazovan jako NULL poskytovatel (zadny)
		/// </summary>
		public bool Active
		{
			get
			{
				CheckAttributes("Active");
				return _Attributes.Active;
			}
			set
			{
				_Attributes.Active = SetAttrribute(ref _Attributes.Active, value, "Active");
			}
		}
		/// <summary>
		/// urcuje, jestli je danny poskytovatel pouzitelny pro vsechny zeme
		/// pokud je false, tak obsahuje seznam povolenych zemi <see cref="AllowedForCountries"/>
		/// </summary>
		public bool ForAllCountries
		{
			get
			{
				CheckAttributes("ForAllCountries");
				return _Attributes.ForAllCountries;
			}
			set
			{
				_Attributes.ForAllCountries = SetAttrribute(ref _Attributes.ForAllCountries, value, "ForAllCountries");
			}
		}
		/// <summary>
		/// identifikacni kod poskytovatele sluzby EET
		/// </summary>
		public string Code
		{
			get
			{
				CheckAttributes("Code");
				return _Attributes.Code;
			}
			set
			{
				_Attributes.Code = SetAttrribute(ref _Attributes.Code, value, "Code");
			}
		}
		/// <summary>
		/// nazev EET poskytovatele
		/// </summary>
		public string Name
		{
			get
			{
				CheckAttributes("Name");
				return _Attributes.Name;
			}
			set
			{
				_Attributes.Name = SetAttrribute(ref _Attributes.Name, value, "Name");
			}
		}
		/// <summary>
		/// nastavi a vrati cas modifikace certifikatu v EET poskytovateli
		/// </summary>
		public DateTime CertChanged
		{
			get
			{
				CheckAttributes("CertChanged");
				return _Attributes.CertChanged;
			}
			set
			{
				// The value held before this assignment is kept in _prevCertChanged so SaveAttrs
				// can reject an incoming certificate time that is older than it.
				CheckAttributes("CertChanged");
				_prevCertChanged = _Attributes.CertChanged;
				_Attributes.CertChanged = SetAttrribute(ref _Attributes.CertChanged, value, "CertChanged");
			}
		}
		#endregion //AO Properties

		#region " Attibutes Implementation "
		/// <summary>
		/// atributy   EetProvider - k inicializaci se muze pouzit AO_Inicializer
		/// </summary>
		private EetProviderAttributes _Attributes = new EetProviderAttributes();

		/// <summary>
		/// All EET attributes (EetAttrs, Merchant, Basic)
		/// </summary>
		private Dictionary<string, string> _AllEetAttrs = null;
		#endregion //Attributes Implementation

		/// <summary>
		/// konstruktor pro novy objekt
		/// </summary>
		/// <param name="core">odkaz na hlavni objekt</param>
		/// <exception cref="EInvalidConstructor">neplatnost provedeni konstruktoru</exception>
		public EetProvider(BusinessCore core)
			: base(core)
		{
		}
		/// <summary>
		/// konstruktor pro existujici objekt
		/// </summary>
		/// <param name="core">odkaz na hlavni objekt</param>
		/// <param name="primaryKey">identifikacni cislo objektu</param>
		/// <exception cref="EInvalidConstructor">neplatnost provedeni konstruktoru</exception>
		/// <exception cref="EItemNotFoundException">objekt nenalezen</exception>
		/// <exception cref="EItemIDNotDefinedException">nebylo zadano ID objektu</exception>
		public EetProvider(BusinessCore core, int primaryKey)
			: base(core, primaryKey)
		{
		}
		/// <summary>
		/// konstruktor pro existujici objekt
		/// </summary>
		/// <param name="core">odkaz na hlavni objekt</param>
		/// <param name="code">kod poskytovatele EET (ISCFG_EET_PROVIDERS)</param>
		/// <exception cref="EInvalidConstructor">neplatnost provedeni konstruktoru</exception>
		/// <exception cref="EItemNotFoundException">objekt nenalezen</exception>
		public EetProvider(BusinessCore core, string code)
		{
			// This constructor chains to the parameterless base constructor, so the core is stored
			// here before LoadByCode looks up the provider by its code.
			_BusinessCore = core;
			LoadByCode(code, ISObjectTypeEnum.EETPROVIDER);
		}

		internal EetProvider(BusinessCore core, ObjectAttributes objAttributes)
			: base(core, objAttributes)
		{
		}

		/// <summary>
		/// konstruktor pro existujici objekt
		/// </summary>
		/// <param name="core">odkaz na hlavni objekt</param>
		/// <param name="objectData">Object data - xml handler to collection</param>
		/// <param name="propertyName">Property Name</param>
		/// <exception cref="EInvalidConstructor">neplatnost provedeni konstruktoru</exception>
		public EetProvider(BusinessCore core, ObjectData objectData, string propertyName)
			: base(core, objectData, propertyName)
		{
		}

		/// <summary>
		/// constructor pro expanze platnych objektu
		/// </summary>
		/// <param name="ISObjectType">typ objektu</param>
		/// <param name="inBusinessCore">odkaz na hlavni objekt</param>
		/// <param name="inExternalID">externi id objektu</param>
		/// <param name="NestID">typ adresare, pokud je objekt adresarem</param>
		/// <param name="InvokeErrorOnMissing">vyvolat vyjimku, pokud nebude objekt nalezen</param>
		public EetProvider(int ISObjectType, BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
			: base(10001, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
		{
		}

		/// <summary>
		/// constructor pro expanze objektu
		/// </summary>
		/// <param name="inBusinessCore">odkaz na hlavni objekt</param>
		/// <param name="inExternalID">externi id objektu</param>
		/// <param name="NestID">typ adresare, pokud je objekt adresarem</param>
		/// <param name="InvokeErrorOnMissing">vyvolat vyjimku, pokud nebude objekt nalezen</param>
		public EetProvider(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
			: base(10001, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
		{
		}

		#region "Basic attrs"
		/// <summary>
		/// je tohle testovaci nastaveni?
		/// </summary>
		/// <remarks>
		///     Hodnota atributu TestMode; default: false
		/// </remarks>
		/// EET: In exchange files in ISCFG_EET_PROVIDERS (TestMode attr)
		public bool IsTest
		{
			get
			{
				// Read from the merged attribute dictionary, so a merchant TestMode value wins
				// over a basic one; "1"/"true" give true, anything unreadable gives false.
				return GetBoolAttr("TestMode", false);
			}
		}

		/// <summary>
		/// je tohle ostry nebo testovaci playground system?
		/// Hodnota atributu IsPlayground; default: false
		/// </summary>
		/// EET: In exchange files in ISCFG_EET_PROVIDERS (IsPlayground attr)
		public bool IsPlayground
		{
			get
			{
				return GetBoolAttr("IsPlayground", false);
			}
		}

		/// <summary>
		/// email pro varovani v pripade, ze sluzba je nekoretkni
		/// </summary>
		/// EET: In exchange files in ISCFG_EET_PROVIDERS (WarningEmail attr)
		public string WarningEmail
		{
			get
			{
				// Empty string when neither basic nor merchant attributes define WarningEmail.
				return GetAttr("WarningEmail");
			}
		}

		/// <summary>
		/// Daňové identifikační číslo
		/// </summary>
		/// EET: In exchange files in ISCFG_EET_PROVIDERS (DIC attr)
		public string DIC
		{
			get
			{
				return GetAttr("DIC");
			}
		}

		/// <summary>
		/// pokladna
		/// </summary>
		/// EET: In exchange files in ISCFG_EET_PROVIDERS (Pokladna attr)
		public string Pokladna
		{
			get
			{
				return GetAttr("Pokladna");
			}
		}

		/// <summary>
		/// identifikátor provozovny
		/// </summary>
		/// EET: In exchange files in ISCFG_EET_PROVIDERS (ID_Provozovna attr)
		public string ID_Provozovna
		{
			get
			{
				return GetAttr("ID_Provozovna");
			}
		} 
		#endregion

		#region " AO Collections "
		/// <summary>
		/// Konfigurovatelne atributy <see cref="EetProviderBasicAttrs"/>
		/// </summary>
		/// EET: In exchange files in ISCFG_EET_PROVIDERS as SubElements (EETProviderBasicAttrs Elements)
		[ExchangeAttrs(true, "EETProvider")]
		public EetProviderBasicAttrsCollection BasicAttrs
		{
			get
			{
				// Created on first access with this provider as owner; SaveAttrs and
				// GetPropertiesState only handle collections that have been created this way.
				if (_BasicAttrs == null)
					_BasicAttrs = new EetProviderBasicAttrsCollectionForProvider(_BusinessCore, "EETProviderBasicAttrs", this);
				return _BasicAttrs;
			}
		}

		/// <summary>
		/// atributy pro specificke nastaveni o merchantovi <see cref="EetProviderMerchantAttrs"/>
		/// </summary>
		/// EET: In exchange files in ISCFG_EET_PROVIDERS as SubElements (EETProviderMerchantAttrs Elements)
		[ExchangeAttrs(true, "EETProvider")]
		public EetProviderMerchantAttrsCollection MerchantAttrs
		{
			get
			{
				// Merchant attributes are also created lazily; SetMerchantAttr goes through this
				// getter, so setting a value always brings the collection into being.
				if (_MerchantAttrs == null)
					_MerchantAttrs = new EetProviderMerchantAttrsCollectionForProvider(_BusinessCore, "EETProviderMerchantAttrs", this);
				return _MerchantAttrs;
			}
		}

		/// <summary>
		/// Vrátí slovník všech atributů, Merchant i Basic
		/// </summary>
		public Dictionary<string,string> AllEetAttrs
		{
			get
			{
				// Built once and reused; only SetMerchantAttr clears it, so edits made straight on
				// BasicAttrs or MerchantAttrs items are not seen until the cache is reset.
				if (_AllEetAttrs == null)
				{
					//nejdrive predvyplnime basic attrs
					_AllEetAttrs = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

					// Basic attributes are loaded first so that merchant attributes of the same
					// name, in any letter case, overwrite them; for example basic TestMode=1 and
					// merchant testmode=0 give TestMode "0".
					ReadEetAttrs(ref _AllEetAttrs);

					// následně pomocí merchant attrs přepíšeme
					for (int i = 0; i < MerchantAttrs.Count; ++i)
						_AllEetAttrs[MerchantAttrs[i].Name] = MerchantAttrs[i].Value;
				}
				return _AllEetAttrs;
			}
		}
		/// <summary>
		/// kteri kupujici (podle kraje) mohou platit tímto EET poskytovatelem <see cref="EetForCountry"/>
		/// </summary>
		/// EET: In exchange files in ISCFG_EET_PROVIDERS as SubElements (EetForCountry Elements)
		[ExchangeAttrs(true, "EETProvider")]
		public EetForCountryCollection AllowedForCountries
		{
			get
			{
				// Lazily created like the other child collections; IsEETForCountryEnabled consults
				// it only when ForAllCountries is false.
				if (_AllowedForCountries == null)
					_AllowedForCountries = new EetForCountryCollection(_BusinessCore, "AllowedForCountries", this);
				return _AllowedForCountries;
			}
		}

		/// <summary>
		/// kterymi obemi budou moc kupujici platit timto EET poskytovatelem <see cref="EetForPaymentMethod"/>
		/// </summary>
		/// EET: In exchange files in ISCFG_EET_PROVIDERS as SubElements (EetForPaymentMethod Elements)
		[ExchangeAttrs(true, "EETProvider")]
		public EetForPaymentMethodCollection AllowedForPaymentMethods
		{
			get
			{
				// Also read by IsEETForPaymentEnabled and IsEETForSomePaymentEnabled, which create
				// it on first use.
				if (_AllowedForPaymentMethods == null)
					_AllowedForPaymentMethods = new EetForPaymentMethodCollection(_BusinessCore, "AllowedForPaymentMethods", this);
				return _AllowedForPaymentMethods;
			}
		}
		#endregion //AO Collections

		#region base overrides
		/// <summary>
		/// This property returns EetProviderAttributes
		/// </summary>
		/// EET: In exchange files in ISCFG_EET_PROVIDERS as attributes in Element
		protected override BaseAttributes Attributes
		{
			get { return _Attributes; }
		}

		/// <summary>
		/// This method creates new BaseAttributes (is invoked from constructor)
		/// </summary>
		protected override void CreateAttributes()
		{
			// Creates the attribute holder only when none exists, so calling this again keeps the
			// current values.
			if (_Attributes == null)
				_Attributes = new EetProviderAttributes();
		}
		/// <summary>
		/// This method saves both BaseAttributes as sub objects and other child collections
		/// </summary>
		/// <remarks>Method ensure updating of modified items</remarks>
		/// <param name="CheckVersion">should check version (using timestamp)</param>
		protected override void SaveAttrs(bool CheckVersion)
		{
			// The certificate-time guard applies only to a server receiving exchange data outside
			// built-import mode and when conflicts are not set to be ignored.
			if (_BusinessCore.ServerMode && _BusinessCore.ForExchange && !_BusinessCore.BuiltImportMode && !_BusinessCore.IsMasterExchangeMode(BusinessCore.EnumMasterMode.IGNORECONFLICTS))
			{
				// An unset previous time (DateTime.MinValue) skips the check; otherwise data
				// carrying an older CertChanged than the one it replaces is refused with
				// EOldDataSentToServer before anything is written.
				if (_prevCertChanged > DateTime.MinValue && _prevCertChanged > CertChanged)
				{
					throw new EOldDataSentToServer(string.Format("EetProvider: Datum nastaveni certifikatu '{0}' je starsi nez na serveru '{1}'!", CertChanged, _prevCertChanged));
				}
			}


			// The provider's own attributes are saved first, then each child collection that was
			// loaded; collections never accessed stay null and are left as stored.
			base.SaveAttrs(CheckVersion);
			//aktualizace child kolekci
			if (_MerchantAttrs != null) _MerchantAttrs.SaveCollection(CheckVersion);
			if (_BasicAttrs != null) _BasicAttrs.SaveCollection(CheckVersion);
			if (_AllowedForCountries != null) _AllowedForCountries.SaveCollection(CheckVersion);
			if (_AllowedForPaymentMethods != null) _AllowedForPaymentMethods.SaveCollection(CheckVersion);
		}
		/// <summary>
		/// Indikuje jadro, ze se objekt zmenil od posledniho ulozeni
		/// </summary>
		/// <returns>Vraci EnumSaveState</returns>
		protected override EnumSaveState GetPropertiesState()
		{
			// Every collection is always passed to WriteCollectionToSaveInfos, even after a change
			// is found, and any result other than UNCHANGED turns the overall state into CHANGED.
			EnumSaveState Changes = base.GetPropertiesState();
			//kolekce
			Changes = (WriteCollectionToSaveInfos(_MerchantAttrs, "MerchantAttrs") == EnumSaveState.UNCHANGED? Changes: EnumSaveState.CHANGED);
			Changes = (WriteCollectionToSaveInfos(_BasicAttrs, "BasicAttrs") == EnumSaveState.UNCHANGED? Changes: EnumSaveState.CHANGED);
			Changes = (WriteCollectionToSaveInfos(_AllowedForCountries, "AllowedForCountries") == EnumSaveState.UNCHANGED? Changes: EnumSaveState.CHANGED);
			Changes = (WriteCollectionToSaveInfos(_AllowedForPaymentMethods, "AllowedForPaymentMethods") == EnumSaveState.UNCHANGED? Changes: EnumSaveState.CHANGED);
			
			return Changes;
		} 
		#endregion

		/// <summary>
		/// prevede cestu k certifikatu ulozenou v Merchant Attributes
		/// </summary>
		/// <param name="AbsolutePath">cesta k adresari se soubory pro expanzi</param>
		public override void ReUpdateFilePaths(string AbsolutePath)
		{
			// CertFileName comes from the merged attributes, but a changed path is written back as
			// a merchant attribute, which then overrides any basic value.
			string certpath = GetAttr("CertFileName");
			if (!string.IsNullOrEmpty(certpath))
			{
				// For example "C:\certs\shop.p12" becomes "shop.p12", and the merchant attribute
				// is only touched when the path actually changes.
				string newcertpath = ReUpdatePath(certpath, AbsolutePath);
				if (certpath != newcertpath) SetMerchantAttr("CertFileName", newcertpath);
			}
		}
		/// <summary>
		/// vraci cestu k prevedene / stazene cestu k souboru
		/// </summary>
		/// <param name="OldPath">puvodni cesta - relativni nebo absolutni</param>
		/// <param name="AbsolutePath">cesta k adresari se soubory pro expanzi</param>
		/// <returns>prevedena cesta</returns>
		public static string ReUpdatePath(string OldPath, string AbsolutePath)
		{
			if (OldPath.ToLower().StartsWith("http://") || OldPath.ToLower().StartsWith("https://"))
				return OldPath;
			else if (Path.IsPathRooted(OldPath))
			{
				// A rooted path is cut down to its file name whether or not the file exists.
				return Path.GetFileName(OldPath);
			}
			else
			{
				// A relative path is shortened to its file name only if the file exists under
				// AbsolutePath; for example "certs\shop.p12" found there becomes "shop.p12",
				// otherwise the path is returned as given.
				if (File.Exists(Path.Combine(AbsolutePath, OldPath)))
				{
					return Path.GetFileName(OldPath);
				}
				else
					return OldPath;
			}
		}
		/// <summary>
		/// Nastavi hodnotu GUID shodnou s odpovidajicim vzdalenym systemem. Volano pro kazdy LOCFILE atribut pri exchange
		/// </summary>
		/// <param name="Property">nazev LOCFILE atributu</param>
		/// <param name="guid">hodnota GUID pro tento atribut</param>
		public override void SetPictureGuid(string Property, string guid)
		{
			// Properties that the base class treats as file properties are passed on; the
			// certificate is handled here by storing the GUID in the IDCertFileName merchant
			// attribute.
			if (IsFilesProp(Property))
				base.SetPictureGuid(Property, guid);
			else
			{
				// The name is lower-cased, so the "CertificateFile" property announced by
				// GetPictureInfos matches CERTIFICATEFILE_PROPERTY; any other name is ignored.
				switch (Property.ToLower())
				{
					case CERTIFICATEFILE_PROPERTY: //InExchange only
						SetMerchantAttr("IDCertFileName", guid);
						break;
				}
			}
		}

		/// <summary>
		/// Nastavi hodnotu GUID shodnou s odpovidajicim vzdalenym systemem. Volano pro kazdy LOCFILE atribut pri exchange
		/// </summary>
		/// <param name="Property">nazev LOCFILE atributu</param>
		/// <param name="guid">hodnota GUID pro tento atribut</param>
		public override async Task SetPictureGuidAsync(string Property, string guid)
		{
			// Same routing as SetPictureGuid, awaiting only the base call; the certificate branch
			// finishes synchronously.
			if (IsFilesProp(Property))
				await base.SetPictureGuidAsync(Property, guid);
			else
			{
				switch (Property.ToLower())
				{
					case CERTIFICATEFILE_PROPERTY: //InExchange only
						SetMerchantAttr("IDCertFileName", guid);
						break;
				}
			}
		}

		/// <summary>
		/// Zjisti hodnotu GUID. Pouziva se pri exchange.
		/// </summary>
		/// <param name="Property">nazev LOCFILE atributu</param> 
		/// <returns>hodnota GUID</returns>
		public override string GetPictureGuid(string Property)
		{
			// Mirror of SetPictureGuid: the certificate GUID is read back from IDCertFileName, and
			// any other non-file property gives an empty string.
			if (IsFilesProp(Property))
				return base.GetPictureGuid(Property);
			else
			{
				switch (Property.ToLower())
				{
					case CERTIFICATEFILE_PROPERTY: //InExchange only
					return GetAttr("IDCertFileName");
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// Zjisti hodnotu GUID. Pouziva se pri exchange.
		/// </summary>
		/// <param name="Property">nazev LOCFILE atributu</param> 
		/// <returns>hodnota GUID</returns>
		public override async Task<string> GetPictureGuidAsync(string Property)
		{
			// Same lookup as GetPictureGuid, with only the base call awaited.
			if (IsFilesProp(Property)) 
				return await base.GetPictureGuidAsync(Property);

			switch (Property.ToLower())
			{
				case CERTIFICATEFILE_PROPERTY: //InExchange only
					return GetAttr("IDCertFileName");
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// This method can return list of contained images. It is used by Exchange routines
		/// </summary>
		/// <param name="source">Why GetPictureInfos is called</param>
		/// <returns>Array of contained PictureInfos</returns>
		public override PictureInfo[] GetPictureInfos(EnumPictureInfoSource? source)
		{
			// The base list is always requested with null, whatever source was passed in.
			PictureInfo[] baseResult = base.GetPictureInfos(null);
			PictureInfo[] result = baseResult;

			List<PictureInfo> infos = new List<PictureInfo>();

			// The certificate entry is always listed, even when CertFileName or IDCertFileName is
			// empty, and its Property name is the one SetPictureGuid and GetPictureGuid recognise.
			PictureInfo pi = new PictureInfo { Path = GetAttr("CertFileName"), PictureID = GetAttr("IDCertFileName"), Property = "CertificateFile", ObjectDef = @"ProtectedFiles\KeyStore", ExternalID = this.ISObject.ExternalID, IDISObjectType = this.ISObject.IDISObjectType, PropertyInPath = false };

			infos.Add(pi);
			// Because the certificate entry is always present, the result is always the
			// certificate first followed by any base entries.
			if ((infos.Count > 0) && (baseResult.Length > 0))
			{
				infos.AddRange(baseResult);
			}
			if (infos.Count > 0) result = infos.ToArray();
			return result;
		}

		#region encoding
		/// <summary>
		/// desifruje hodnotu
		/// </summary>
		/// <param name="encValue">zasifrovana hodnota</param>
		/// <param name="pass">heslo (klic)</param>
		/// <param name="salt">prislusny salt pro desifrovani tehle hodnoty</param>
		/// <returns>desifrovana hodnota</returns>
		private string decryptValue(string encValue, string pass, string salt)
		{
			// Must use exactly the same derivation parameters and the same SALT_SALT suffix as
			// encryptValue, or values written by one cannot be read by the other.
			string plainText = SimpleRijndael.Decrypt(encValue, pass, salt + SALT_SALT, "SHA1", 5,
			  "A3B5FF3CB23CA195", 256);
			return plainText;
		}

		/// <summary>
		/// zasifruje hodnotu
		/// </summary>
		/// <param name="value">hodnota k zasifrovani</param>
		/// <param name="pass">heslo (klic)</param>
		/// <param name="salt">prislusny salt pro zasifrovani teto hodnoty</param>
		/// <returns>zasifrovana hodnota</returns>
		private string encryptValue(string value, string pass, string salt)
		{
			// The per-value salt is extended with SALT_SALT before key derivation, so both the
			// stored salt and this constant are needed to decrypt.
			string encValue = SimpleRijndael.Encrypt(value, pass, salt + SALT_SALT, "SHA1", 5,
			  "A3B5FF3CB23CA195", 256);
			return encValue;
		}

		/// <summary>
		/// Vraci prislusnou desifrovanou hodnotu atributu
		/// </summary>
		/// <param name="name">nazev merchant attributu</param>
		/// <returns>desifrovana (plaintext) hodnota</returns>
		public string GetEncryptedAttr(string name)
		{
			// Only values wrapped in "{[" and "]}" are treated as encrypted; anything else,
			// including an empty value, is returned as stored.
			string encValue = GetAttr(name);
			if (!string.IsNullOrEmpty(encValue) && encValue.StartsWith("{[") && encValue.EndsWith("]}"))
			{
				// The salt lives in a companion attribute named after the value plus "_salt", as
				// written by SetEncryptedMerchantAttr.
				string salt = GetAttr(name + "_salt");
				// Strips the two-character markers at each end; for example "{[QUJD]}" leaves
				// "QUJD" as the Base64 cipher text.
				encValue = encValue.Substring(2, encValue.Length - 4);
				string plainText = decryptValue(encValue, KEYPASSPASS, salt);
				return plainText;
			}
			return encValue;
		}
		#endregion //encoding

		/// <summary>
		/// Vraci prislusnou hodnotu atributu,
		/// pokud atribut neexistuje, vraci prazdny retezec
		/// </summary>
		/// <param name="name">nazev EET/Merchant attributu</param>
		/// <returns>atribut nebo empty string</returns>
		public string GetAttr(string name)
		{
			// Missing attributes give an empty string rather than null.
			return GetAttr(name, string.Empty);
		}
		/// <summary>
		/// Vraci prislusnou hodnotu atributu,
		/// pokud atribut neexistuje nebo je null, vraci defValue
		/// </summary>
		/// <param name="name">nazev EET/Merchant attributu</param>
		/// <param name="defValue">hodnota, ktera se ma vratit v pripade, ze atribut neexistuje nebo je null</param>
		/// <returns>atribut nebo defValue</returns>
		public string GetAttr(string name, string defValue)
		{
			// The lookup is case-insensitive because AllEetAttrs is built with
			// InvariantCultureIgnoreCase.
			if (AllEetAttrs.ContainsKey(name) == true)
			{
				string val = AllEetAttrs[name];
				// A stored null is replaced by defValue, but a stored empty string is returned as
				// is.
				return val == null ? defValue : val;
			}
			return defValue;
		}
		
		/// <summary>
		/// ziska bool atribut a kdyz to neni mozne, tak vrati parametr defValue
		/// </summary>
		/// <param name="name">jmeno atributu k ziskani</param>
		/// <param name="defValue">vychozi hodnota pokud neni atribut definovan nebo jej nelze cist</param>
		/// <returns>ziskany boolean nebo defValue</returns>
		public bool GetBoolAttr(string name, bool defValue)
		{
			// Missing and empty values both give defValue.
			string val = GetAttr(name);
			if (string.IsNullOrEmpty(val)) return defValue;

			// Comparison is case-insensitive, so the "True"/"False" written by
			// SetMerchantAttr(string, bool) read back correctly; any other text such as "yes"
			// gives defValue.
			val = val.ToLower();
			if (val == "1" || val == "true")
				return true;
			else if (val == "0" || val == "false")
				return false;
			else
				return defValue;
		}

		/// <summary>
		/// ziska decimal atribut a kdyz to neni mozne, tak vrati parametr defValue
		/// </summary>
		/// <param name="name">jmeno atributu k ziskani</param>
		/// <param name="defValue">vychozi hodnota pokud neni atribut definovan nebo jej nelze cist</param>
		/// <returns>ziskany decimal nebo defValue</returns>
		public decimal GetDecimalAttr(string name, decimal defValue)
		{
			// Missing and empty values give defValue.
			string val = GetAttr(name);
			if (string.IsNullOrEmpty(val)) return defValue;

			decimal res = defValue;
			// decimal.TryParse uses the current culture, so whether "1,5" or "1.5" parses depends
			// on the running system; a failed parse returns defValue.
			if (!decimal.TryParse(val, out res)) return defValue;
			return res;
		}


		/// <summary>
		/// ziska double atribut a kdyz to neni mozne, tak vrati parametr defValue
		/// </summary>
		/// <param name="name">jmeno atributu k ziskani</param>
		/// <param name="defValue">vychozi hodnota pokud neni atribut definovan nebo jej nelze cist</param>
		/// <returns>ziskany double nebo defValue</returns>
		public double GetDDoubleAttr(string name, double defValue)
		{
			// Same pattern as GetDecimalAttr with double.TryParse and the current culture.
			string val = GetAttr(name);
			if (string.IsNullOrEmpty(val)) return defValue;

			double res = defValue;
			if (!double.TryParse(val, out res)) return defValue;
			return res;
		}

		/// <summary>
		/// nastavi pro danou zemi, jestli je nebo neni EET provider povolen
		/// </summary>
		/// <param name="country">zeme</param>
		/// <param name="allowed">povoleno nebo neni povoleno</param>
		public void SetCountryAllowed(Country country, bool allowed)
		{
			// The country is matched by IDCountry and only the first match is acted on, because
			// the loop breaks straight after it.
			bool found = false;
			for (int i = 0; i < AllowedForCountries.Count; ++i)
			{
				EetForCountry efc = AllowedForCountries[i];
				if (efc.IDCountry == country.IDCountry)
				{
					//uz je
					found = true;
					if (!allowed)
					{
						// Removing at i is safe here only because the loop stops right after, so
						// the shifted indexes are never visited.
						AllowedForCountries.RemoveAt(i);
					}
					break;
				}
			}
			// A new link is added only when none was found and the country is being allowed, so
			// allowing twice does not add a second entry.
			if (!found && allowed)
			{
				//neni a je potreba jej povolit pro tuhle zemi
				EetForCountry newEetForCuntry = new EetForCountry(_BusinessCore, this, country);
				AllowedForCountries.Add(newEetForCuntry);
			}
		}

		/// <summary>
		/// nastavi pro dany platebni zpusob, jestli je nebo neni EET povoleno
		/// </summary>
		/// <param name="paymentMethod">platebni zpusob</param>
		/// <param name="allowed">ano nebo ne</param>
		public void SetPaymentMethodAllowed(PaymentMethod paymentMethod, bool allowed)
		{
			// Same find, remove or add logic as SetCountryAllowed, matched on IDPaymentMethod.
			bool found = false;

			for (int i = 0; i < AllowedForPaymentMethods.Count; ++i)
			{
				EetForPaymentMethod efp = AllowedForPaymentMethods[i];
				if (efp.IDPaymentMethod == paymentMethod.IDPaymentMethod)
				{
					found = true;
					if (!allowed)
					{
						AllowedForPaymentMethods.RemoveAt(i);
					}
					break;
				}
			}
			if (!found && allowed)
			{
				EetForPaymentMethod newEetPayment = new EetForPaymentMethod(_BusinessCore, this, paymentMethod);
				AllowedForPaymentMethods.Add(newEetPayment);
			}
		}

		#region Exceptions and domains
		/// <summary>
		/// domeny, pro ktere se EET netyka
		/// (merchant attribut - ExceptDomains)
		/// </summary>
		private string[] ExceptDomains
		{
			get
			{
				// Read once from the merged attributes and cached in _exceptDomains.
				if (_exceptDomains == null)
				{
					_exceptDomains = GetAttrArray("ExceptDomains");
				}
				return _exceptDomains;
			}
		}
		/// <summary>
		/// domeny, pro ktere se EET bude vydavat 
		/// (merchant attribut - AllowedDomains)
		/// </summary>
		private string[] AllowedDomains
		{
			get
			{
				if (_allowedDomains == null)
				{
					// Read once from the AllowedDomains attribute and cached in _allowedDomains.
					_allowedDomains = GetAttrArray("AllowedDomains");
				}
				return _allowedDomains;
			}
		}

		/// <summary>
		/// jestli je eet povoleno pro doamnu daneho obchodu
		/// <code>
		/// DomainsRange - Selected (EET pro vybrane domeny v AllowedDomains), jinak All (EET pro vsechny domeny krome tech v ExceptDomains)
		/// ExceptForSubDomains|AllowedForSubDomains - kontrolovat i nadrazene domeny
		/// </code>
		/// </summary>
		/// <param name="domain">domena obchodu</param>
		/// <returns>true pokud je povoleno odesilani EET</returns>
		public bool IsEETForDomainEnabled(string domain)
		{
			// Any DomainsRange other than "SELECTED" in any case, including an empty or missing
			// one, falls into the ALL branch.
			string domainsRange = GetAttr("DomainsRange");
			bool mode = false;
			switch (domainsRange.ToUpper())
			{
				case "ALL":
				default:
					// In ALL mode EET is on unless the domain, or with ExceptForSubDomains
					// (default true) one of its parent domains, is listed in ExceptDomains.
					mode = GetBoolAttr("ExceptForSubDomains", true);
					bool inExceptArr = isDomainInArray(domain, ExceptDomains, mode);
					return !inExceptArr;
				case "SELECTED":
					// In SELECTED mode EET is on only when the domain or, with
					// AllowedForSubDomains (default true), one of its parents is listed; an empty
					// list turns EET off for every domain.
					mode = GetBoolAttr("AllowedForSubDomains", true);
					return isDomainInArray(domain, AllowedDomains, mode);
			}
		}

		/// <summary>
		/// jestli je pro dany platebni objekt povoleno vydavat EET
		/// </summary>
		/// <param name="payMethod">platebni zpusob</param>
		/// <returns>true/false</returns>
		public bool IsEETForPaymentEnabled(PaymentMethod payMethod)
		{
			// Only the presence of a link counts here; UsageEnabled on the payment method is not
			// looked at, unlike IsEETForSomePaymentEnabled.
			for (int i = 0; i < AllowedForPaymentMethods.Count; i++)
			{
				EetForPaymentMethod efp = AllowedForPaymentMethods[i];
				if (efp.IDPaymentMethod == payMethod.IDPaymentMethod)
					return true;
			}
			return false;
		}

		/// <summary>
		/// jestli je pro danou zeme povoleno vydavat EET
		/// </summary>
		/// <param name="country">zeme</param>
		/// <returns>true/false</returns>
		public bool IsEETForCountryEnabled(Country country)
		{
			// ForAllCountries overrides the list, so entries in AllowedForCountries are ignored
			// while it is true.
			if (ForAllCountries) return true;

			for (int i = 0; i < AllowedForCountries.Count; ++i)
			{
				EetForCountry efc = AllowedForCountries[i];
				if (efc.IDCountry == country.IDCountry)
					return true;
			}
			return false;
		}
		#endregion //Exceptions and domains

		#region SET attributes
		/// <summary>
		/// nastavi merchant attribut - ZDE se NIC NEUKLADA
		/// </summary>
		/// <param name="name">jmeno merchant attributu</param>
		/// <param name="value">hodnota merchant attributu</param>
		public void SetMerchantAttr(string name, bool value)
		{
			// bool.ToString writes "True" or "False", which GetBoolAttr reads back
			// case-insensitively.
			SetMerchantAttr(name, value.ToString());
		}

		/// <summary>
		/// nastavi merchant attribut - ZDE se NIC NEUKLADA
		/// </summary>
		/// <param name="name">jmeno merchant attributu</param>
		/// <param name="value">hodnota merchant attributu</param>
		public void SetMerchantAttr(string name, string value)
		{
			// The indexer returns null for a missing name, in which case a new merchant attribute
			// is created and added to the collection.
			EetProviderMerchantAttrs eetMerAttr = MerchantAttrs[name];
			if (eetMerAttr == null)
			{
				eetMerAttr = new EetProviderMerchantAttrs(_BusinessCore, this);
				eetMerAttr.Name = name;
				MerchantAttrs.Add(eetMerAttr);
			}
			eetMerAttr.Value = value;
			// Clearing the merged cache makes the next GetAttr rebuild it with the new value; the
			// object still has to be saved for the change to persist.
			_AllEetAttrs = null; //reset cache
		}

		/// <summary>
		/// Nastavi zasifrovanou hodnotu merchant attributu
		/// </summary>
		/// <param name="name">jmeno</param>
		/// <param name="value">hodnota pro sifrovani</param>
		public void SetEncryptedMerchantAttr(string name, string value)
		{
			// A fresh GUID salt is made on every call, so setting the same value twice gives
			// different cipher text.
			string salt = Guid.NewGuid().ToString();
			// The salt is stored before the value because GetEncryptedAttr needs both attributes
			// to decrypt.
			SetMerchantAttr(name + "_salt", salt);

			//zasifrujeme heslo
			string encValue = "{[" + encryptValue(value, KEYPASSPASS, salt) + "]}";

			SetMerchantAttr(name, encValue);
		}

		/// <summary>
		/// nahraje basic attributy do dictionary
		/// </summary>
		/// <param name="EetAttrs">dictionary, do ktereho se to nacitat ma</param>
		private void ReadEetAttrs(ref Dictionary<string, string> EetAttrs)
		{
			// Later basic attributes with the same name (in any letter case) overwrite earlier
			// ones in the dictionary.
			for (int i = 0; i < BasicAttrs.Count; ++i)
			{
				EetAttrs[BasicAttrs[i].Name] = BasicAttrs[i].Value;
			}
		}
		#endregion //SET attributes

		/// <summary>
		/// vraci pole stringu z dane hodnoty oddelene ';'
		/// </summary>
		/// <param name="name">jmeno attributu</param>
		/// <returns>pole stringu</returns>
		private string[] GetAttrArray(string name)
		{
			// Values are lower-cased and split on ';' with empty parts dropped; for example
			// "Shop.cz;;*.Test.cz" gives ["shop.cz", "*.test.cz"], and a missing attribute gives
			// an empty array.
			if (AllEetAttrs.ContainsKey(name))
				return AllEetAttrs[name].ToLower().Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

			return new string[0];
		}

		/// <summary>
		/// kontroluje, jestli je dana domena v poli, prip. jestli nektere parent domena je v poli
		/// </summary>
		/// <param name="domain">domena k prozkoumani</param>
		/// <param name="domains">pole domen</param>
		/// <param name="checkHigherOrderDomain">kontrolovat parent domeny</param>
		/// <returns>true/false</returns>
		private bool isDomainInArray(string domain, string[] domains, bool checkHigherOrderDomain)
		{
			// Walks from the full domain towards its parents; for example "eshop.example.cz" is
			// tried, then "example.cz", then "cz", stopping at the first match.
			string domainToCheck = domain;

			while (!string.IsNullOrEmpty(domainToCheck))
			{
				// Each level matches either an exact entry or a wildcard entry, so "*.example.cz"
				// in the list matches the domain "example.cz" itself and, through the walk, its
				// subdomains.
				if (isInArray(domainToCheck, domains) || isInArray("*." + domainToCheck, domains))
					return true;

				// Without parent checking only the exact domain and its wildcard form are tried.
				if (!checkHigherOrderDomain) return false;

				string parentDomain = getHigherOrderDomain(domainToCheck);
				// getHigherOrderDomain returns its input when no parent is left, which ends the
				// loop instead of repeating forever.
				if (parentDomain == domainToCheck)
				{
					break; //nadrazena domena uz neni
				}
				else
				{
					domainToCheck = parentDomain;
				}
			}

			return false;
		}

		/// <summary>
		/// vraci nadrazenou domenu
		/// </summary>
		/// <param name="domainName">jmeno domeny</param>
		/// <returns>nadrazena domena</returns>
		private string getHigherOrderDomain(string domainName)
		{
			// Drops everything up to the first dot; a name with no dot or starting with a dot is
			// returned unchanged, which is how the caller knows to stop.
			int idx = domainName.IndexOf('.');
			if (idx == -1 || idx == 0)
				return domainName;
			else
			{
				return domainName.Substring(idx + 1);
			}
		}

		/// <summary>
		/// kontroluje, jestli je dana hodnota v poli
		/// </summary>
		/// <param name="value">hodnota</param>
		/// <param name="arr">pole</param>
		/// <returns>true/false</returns>
		private bool isInArray(string value, string[] arr)
		{
			// Null or empty lists never contain the value.
			if (arr == null || arr.Length == 0) return false;
			try
			{
				// First throws InvalidOperationException when nothing matches, which is caught and
				// turned into false; the comparison ignores case.
				string found = arr.First(item => string.Compare(item, value, true) == 0);
				return !string.IsNullOrEmpty(found);
			}
			catch (InvalidOperationException) { return false; }
			catch (Exception) { return false; }
		}

		/// <summary>
		/// naparsuje retezec do enumu
		/// </summary>
		/// <param name="value">retezec k naparsovani</param>
		/// <returns>enum hodnota</returns>
		public static EnumEetCancelOrderMode strToCancelOrderMode(string value)
		{
			// Null and any unknown text both map to UNFINISHEDPAYMENT; "always" and "never" are
			// accepted in any letter case.
			if (value == null) return EnumEetCancelOrderMode.UNFINISHEDPAYMENT;
			switch (value.ToUpper())
			{
				case "ALWAYS": return EnumEetCancelOrderMode.ALWAYS;
				case "NEVER": return EnumEetCancelOrderMode.NEVER;
				default: return EnumEetCancelOrderMode.UNFINISHEDPAYMENT;
			}
		}

		/// <summary>
		/// Main currency ktereou chceme pouzivat v EET (merchant attribut MainCurrencyCode, default CZK)
		/// </summary>
		public Currency MainCurrency
		{
			get
			{
				// The "CZK" default applies only when the attribute is missing or null; an
				// attribute stored as an empty string makes this property return null.
				string mainCurr = GetAttr("MainCurrencyCode", "CZK");
				if (!string.IsNullOrEmpty(mainCurr))
					return _BusinessCore.GetCurrency(mainCurr);
				return null;
			}
		}

		/// <summary>
		/// jestli je pro nejake domeny zamerene EET povoleno
		/// </summary>
		/// <returns>true/false</returns>
		public bool IsEETForSomeDomainEnabled()
		{
			// Matches IsEETForDomainEnabled: any range other than SELECTED means all domains, so
			// this returns true.
			string domainsRange = GetAttr("DomainsRange");
			switch (domainsRange.ToUpper())
			{
				case "ALL":
				default:
					return true;
				case "SELECTED":
					return (this.AllowedDomains != null && this.AllowedDomains.Length > 0);
			}
		}

		/// <summary>
		/// jestli je pro jakykoliv nastaveny platebni zpusob povoleno 
		/// </summary>
		/// <returns>true/false</returns>
		public bool IsEETForSomePaymentEnabled()
		{
			// Unlike IsEETForPaymentEnabled, a linked payment method counts only when its
			// UsageEnabled is true.
			for (int i = 0; i < AllowedForPaymentMethods.Count; i++)
			{
				PaymentMethod pm = AllowedForPaymentMethods[i].PaymentMethod;
				if (pm.UsageEnabled)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// jestli je pro nejake zeme povoleno
		/// </summary>
		/// <returns>true/false</returns>
		public bool IsEETForSomeCountryEnabled()
		{
			// With ForAllCountries off, at least one linked country that is not Disabled is
			// needed.
			if (ForAllCountries) return true;

			for (int i = 0; i < AllowedForCountries.Count; ++i)
			{
				EetForCountry efc = AllowedForCountries[i];
				if (!efc.Country.Disabled)
					return true;
			}
			return false;
		}

		#region pro pomocnou tridu EetProviderSimpleSetting
		/// <summary>
		/// return string represenatation setting for diagnostic purpose
		/// </summary>
		/// <returns>nastaveni jako retezec</returns>
		public string GetSettingAsString()
		{
			// The labels written here must match the keys EetProviderSimpleSetting.parseItem
			// recognises (Active, IsTest, IsPlayground, WarningEmail); renaming one stops that
			// value from being compared in IsSeriousSettingChange.
			string str = Code + ": ";

			str += "Active=" + Active.ToString();
			str += "; ";
			str += "IsTest=" + IsTest.ToString();
			str += "; ";
			str += "IsPlayground=" + GetBoolAttr("IsPlayground", false).ToString();
			str += "; ";
			str += "WarningEmail=" + GetAttr("WarningEmail");
			str += "; ";

			// Either "ForAllCountries=1" or the comma-separated country TextCodes is written,
			// never both.
			if (ForAllCountries)
				str += "ForAllCountries=1";
			else
			{
				str += "SelectedCountries=";
				for (int i = 0; i < AllowedForCountries.Count; ++i)
				{
					if (i > 0)
						str += ",";
					str += AllowedForCountries[i].Country.TextCode;
				}
			}

			str += "; ";
			str += "AllowedForPayments=";
			for (int i = 0; i < AllowedForPaymentMethods.Count; ++i)
			{
				if (i > 0)
					str += ", ";

				str += AllowedForPaymentMethods[i].PaymentMethod.UniqueID + " (" + AllowedForPaymentMethods[i].PaymentMethod.Name +")";
			}
			str += ";  ";

			// The merged attributes are appended last, with raw stored values, so encrypted values
			// appear in their wrapped cipher form.
			str += "ALLATTRS: ";
			string allattrs = string.Empty;
			foreach (string key in AllEetAttrs.Keys)
			{
				if (!string.IsNullOrEmpty(allattrs))
					allattrs += ",  ";

				allattrs += key + "='" + AllEetAttrs[key] + "'";
			}
			str += allattrs;

			return str;
		}

		/// <summary>
		/// jestli se zmenilo neco vazneho v nastaveni zposobu platby
		/// </summary>
		/// <param name="prevSetting">predchozi nastaveni</param>
		/// <param name="change">co se zmenilo v nastaveni</param>
		/// <returns>true/false</returns>
		public bool IsSeriousSettingChange(EetProviderSimpleSetting prevSetting, out EetProvider.EnumEETSettingChange change)
		{
			// The comparison order decides which change is reported when several apply:
			// deactivation first, then test mode, playground and warning e-mail.
			change = EnumEETSettingChange.NONE;

			// prvni muze prijit od deaktivace
			if (prevSetting.Active == true && this.Active == false)
			{
				change = EnumEETSettingChange.DEACTIVATED;
				// Deactivation is reported before anything else; once inactive, later differences
				// are not reported.
				return true;
			}

			// dalsi nasleduje pokud je aktivni
			if (!this.Active) return false;

			// testovaci -> ostry
			if (prevSetting.IsTest == true && this.GetBoolAttr("TestMode", false) == false) //testovani deakt
			{
				// Switching test mode off sets change but does not return, so a later check can
				// overwrite it; if none fires the method returns false while change still holds
				// TESTMODE_DEACTIVATED.
				change = EnumEETSettingChange.TESTMODE_DEACTIVATED;
			}

			// ostry -> testovaci
			if (prevSetting.IsTest == false && this.GetBoolAttr("TestMode", false) == true) //testovani aktiv
			{
				change = EnumEETSettingChange.TESTMODE_ACTIVATED;
				return true;
			}

			// playground -> ostry
			if (prevSetting.IsPlayground == true && this.GetBoolAttr("IsPlayground", false) == false) //playground deakt
			{
				// Like test mode, leaving the playground only sets change without returning, so
				// the result is false unless a later check reports something.
				change = EnumEETSettingChange.PLAYGROUND_DEACTIVATED;
			}

			// ostry -> playground
			if (prevSetting.IsPlayground == false && this.GetBoolAttr("IsPlayground", false) == true) //playground aktiv
			{
				change = EnumEETSettingChange.PLAYGROUND_ACTIVATED;
				return true;
			}

			// zmena varovneho emailu je vazna zmena
			if (!string.IsNullOrEmpty(prevSetting.WarningEmail) && prevSetting.WarningEmail != this.GetAttr("WarningEmail"))
			{
				change = EnumEETSettingChange.EMAIL_CHANGED;
				return true;
			}

			return false;
		}
		#endregion //pro pomocnou tridu EetProviderSimpleSetting

		#region " security class "
		/// <summary>
		/// Symmetric helper: a key of keySize/8 bytes (32 for 256) is derived from the passphrase,
		/// salt, hash name and iteration count with PasswordDeriveBytes, then Rijndael in CBC mode
		/// with the UTF-8 bytes of initVector as IV encrypts UTF-8 text and returns Base64.
		/// </summary>
		private class SimpleRijndael
		{
			/// <summary>
			/// sifrovani
			/// </summary>
			/// <param name="plainText">otevreny text</param>
			/// <param name="passPhrase">heslo</param>
			/// <param name="saltValue">salt</param>
			/// <param name="hashAlgorithm">algoritmus pro hesla</param>
			/// <param name="passwordIterations">pocet iteraci algoritmu pro hesla</param>
			/// <param name="initVector">string</param>
			/// <param name="keySize">keysize</param>
			/// <returns>zasifrovany text</returns>
			public static string Encrypt(string plainText, string passPhrase, string saltValue, string hashAlgorithm, int passwordIterations, string initVector, int keySize)
			{
				// Convert strings into byte arrays.
				// Let us assume that strings only contain ASCII codes.
				// If strings include Unicode characters, use Unicode, UTF7, or UTF8 
				// encoding.

				byte[] initVectorBytes = Encoding.UTF8.GetBytes(initVector);
				// The salt bytes feed the key derivation, so encrypting and decrypting must use
				// the same salt string.
				byte[] saltValueBytes = Encoding.UTF8.GetBytes(saltValue);

				byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);

				// First, we must create a password, from which the key will be derived.
				PasswordDeriveBytes password = new PasswordDeriveBytes(passPhrase, saltValueBytes, hashAlgorithm, passwordIterations);

				// Use password to generate pseudo-random bytes for encryption key.
				byte[] keyBytes = password.GetBytes(keySize / 8);

				// Create uninitialized Rijndael encryption object.
				RijndaelManaged symmetricKey = new RijndaelManaged();

				// It is reasonable to set encryption mode to Cipher Block Chaining
				// (CBC). Use default options for other symmetric key parameters.
				symmetricKey.Mode = CipherMode.CBC;

				// Generate encryptor from the existing key bytes and initialization 
				// vector. Key size will be defined based on the number of the key 
				// bytes.
				ICryptoTransform encryptor = symmetricKey.CreateEncryptor(keyBytes, initVectorBytes);

				// Define memory stream which will be used to hold encrypted data.
				MemoryStream memoryStream = new MemoryStream();

				// Define cryptographic stream (always use Write mode for encryption).
				CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);

				// Start encrypting.
				cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);

				// Finish encrypting.
				cryptoStream.FlushFinalBlock();

				// Convert our encrypted data from a memory stream into a byte array.
				byte[] cipherTextBytes = memoryStream.ToArray();

				// Close both streams.
				memoryStream.Close();
				// The cipher bytes were copied out with ToArray before the streams are closed.
				cryptoStream.Close();

				// Convert encrypted data into a base64-encoded string.
				string cipherText = Convert.ToBase64String(cipherTextBytes);

				// Return encrypted string.
				return cipherText;
			}

			/// <summary>
			/// desifrovani
			/// </summary>
			/// <param name="cipherText">chiper</param>
			/// <param name="passPhrase">heslo</param>
			/// <param name="saltValue">salt</param>
			/// <param name="hashAlgorithm">alg pro hesla</param>
			/// <param name="passwordIterations">pocet iteraci alg pro hesla</param>
			/// <param name="initVector">string</param>
			/// <param name="keySize">keysize</param>
			/// <returns>plaintext</returns>
			public static string Decrypt(string cipherText, string passPhrase, string saltValue, string hashAlgorithm, int passwordIterations, string initVector, int keySize)
			{
				// Convert strings defining encryption key characteristics into byte
				// arrays. Let us assume that strings only contain ASCII codes.
				// If strings include Unicode characters, use Unicode, UTF7, or UTF8
				// encoding.
				byte[] initVectorBytes = Encoding.UTF8.GetBytes(initVector);
				// Convert.FromBase64String throws a FormatException if the text between the
				// markers is not valid Base64.
				byte[] saltValueBytes = Encoding.UTF8.GetBytes(saltValue);

				// Convert our ciphertext into a byte array.
				byte[] cipherTextBytes = Convert.FromBase64String(cipherText);

				// First, we must create a password, from which the key will be 
				// derived. This password will be generated from the specified 
				// passphrase and salt value. The password will be created using
				// the specified hash algorithm. Password creation can be done in
				// several iterations.
				PasswordDeriveBytes password = new PasswordDeriveBytes(passPhrase, saltValueBytes, hashAlgorithm, passwordIterations);

				// Use the password to generate pseudo-random bytes for the encryption
				// key. Specify the size of the key in bytes (instead of bits).
				byte[] keyBytes = password.GetBytes(keySize / 8);

				// Create uninitialized Rijndael encryption object.
				RijndaelManaged symmetricKey = new RijndaelManaged();

				// It is reasonable to set encryption mode to Cipher Block Chaining
				// (CBC). Use default options for other symmetric key parameters.
				symmetricKey.Mode = CipherMode.CBC;

				// Generate decryptor from the existing key bytes and initialization 
				// vector. Key size will be defined based on the number of the key 
				// bytes.
				ICryptoTransform decryptor = symmetricKey.CreateDecryptor(keyBytes, initVectorBytes);

				// Define memory stream which will be used to hold encrypted data.
				MemoryStream memoryStream = new MemoryStream(cipherTextBytes);

				// Define cryptographic stream (always use Read mode for decryption).
				CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);

				// Since at this point we don't know what the size of decrypted data
				// will be, allocate the buffer long enough to hold ciphertext;
				// plaintext is never longer than ciphertext.
				byte[] plainTextBytes = new byte[cipherTextBytes.Length];

				// Start decrypting.
				int decryptedByteCount = cryptoStream.Read(plainTextBytes, 0, plainTextBytes.Length);

				// Close both streams.
				memoryStream.Close();
				// Only decryptedByteCount bytes of the buffer are turned back into text below.
				cryptoStream.Close();

				// Convert decrypted data into a string. 
				// Let us assume that the original plaintext string was UTF8-encoded.
				string plainText = Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount);

				// Return decrypted string.
				return plainText;
			}
		} 
		#endregion //security
	} //EetProvider
} //Quaretix.InShop.BusinessLayer
