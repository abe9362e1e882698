using System;
using System.Reflection;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Bases;
using Quaretix.InShop.BusinessLayer.BusinessConfig;

// generovano 05.01.2011 14:07:32
namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Trida implementujici lokalizovane texty.
	/// </summary> 
	public class LanguageAttrs : BaseBusinessObject
	{
		#region Attributes
		/// <summary>
		/// All stored values live in this holder. IDLanguage and IDLanguageDependant together
		/// identify one text row.
		/// </summary>
		private LanguageAttrsAttributes _Attributes = new LanguageAttrsAttributes();
		
		/// <summary>
		/// Attribut primarniho klice <c>LanguageAttrs</c>
		/// </summary>
		public Int32 IDRow
		{
			get
			{ return _Attributes.IDRow; }
		}

		/// <summary>
		/// Lokalizovany text
		/// </summary>
		[ExchangeAttrs(true)]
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
		/// Lokalizovany text
		/// </summary>
		[ExchangeAttrs(true)]
		public string Description
		{
			get
			{ 
				CheckAttributes("Description");
				return _Attributes.Description; 
			}
			set
			{ 
				_Attributes.Description = SetAttrribute(ref _Attributes.Description, value, "Description"); 
			}
		}

		/// <summary>
		/// Priznak zakazani jazykove verze
		/// </summary>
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
				_Attributes.Disabled = SetAttrribute(ref _Attributes.Disabled, value, "Disabled");
			}
		}

		/// <summary>
		/// Atribut obsahujici primarni klic jazyka
		/// </summary>
		public Int32 IDLanguage
		{
			get
			{ 
				CheckAttributes("IDLanguage");
				return _Attributes.IDLanguage; 
			}
		}
		/// <summary>
		/// Atribut obsahujici primarni klic lok. textu
		/// </summary>
		public Int32 IDLanguageDependant
		{
			get
			{ 
				// The check is made under the name "IDLanguage" even though this getter returns
				// IDLanguageDependant.
				CheckAttributes("IDLanguage");
				return _Attributes.IDLanguageDependant; 
			}
		}
		#endregion // Attributes
		#region Object Variables
		private Language _Language;
		private LanguageDependant _LanguageDependant;
		#endregion // Object Variables
		#region Object Properties
		/// <summary>
		/// Instance jazyka
		/// </summary>
		[ExchangeAttrs(true)]
		public Language Language
		{
			get
			{
				_Language = (Language)GetPropertyValue("Language", _Language, this.IDLanguage);
				return _Language;
			}
			internal set
			{
				// A null language writes Int32.MinValue as the foreign key. The setter is
				// internal, so only this assembly can move a text row to another language.
				_Language = (Language)SetProperty(_Language, value, 
								ref _Attributes.IDLanguage, 
								(value != null? value.IDLanguage : System.Int32.MinValue), "Language");
			}
		}
		
		/// <summary>
		/// Instance objektu pro ktery jsou dosazovane lokalizovane texty
		/// </summary>
		public LanguageDependant LanguageDependant
		{
			get
			{
				_LanguageDependant = (LanguageDependant)GetPropertyValue("LanguageDependant", _LanguageDependant, this.IDLanguageDependant);
				return _LanguageDependant;
			}
			internal set
			{
				// Unlike the Language setter, no property name is passed to SetProperty here.
				_LanguageDependant = (LanguageDependant)SetProperty(_LanguageDependant, value, 
								ref _Attributes.IDLanguageDependant, 
								(value != null? value.IDLanguageDependant : System.Int32.MinValue));
			}
		}
		#endregion // Object Properties
		#region Constructors 
		/// <summary>
		/// Konstruktor pro jiz naloadovane sloupce
		/// </summary>
		/// <param name="inBusinessCore">odkaz na zakladni objekt business layer</param>
		/// <param name="PrimaryKey">primarni klic</param>
		public LanguageAttrs(BusinessCore inBusinessCore, int PrimaryKey)
			: base(inBusinessCore, PrimaryKey)
		{ 
			
		}


		/// <summary>
		/// Konstruktor pro uzivatelem identifikovane sloupce - podle PK jazyku a PK
		/// lokalizovaneho textu
		/// </summary>
		/// <param name="inBusinessCore">odkaz na zakladni objekt business layer</param>
		/// <param name="IDLanguage">vstupni parametr identifikace jazyka</param>
		/// <param name="IDLanguageDependant">vstupni parametr identifikace lokalizov. textu</param>
		public LanguageAttrs(BusinessCore inBusinessCore, int IDLanguage, int IDLanguageDependant)
			: base(inBusinessCore)
		{
			string[] keyName = new string[]{
					"intIDLanguage",
					"intIDLanguageDependant"};
			object[] keyValue = new object[]{
					IDLanguage,
					IDLanguageDependant};

			// The row is found by the pair (language, dependant). The key names must match the
			// micro-core column names given in the array above.
			LoadByForeignKeys(keyName, keyValue);
		}
		/// <summary>
		/// Inicializační konstruktor podle spadnutych dat
		/// </summary>
		/// <param name="inBusinessCore">odkaz na zakladni objekt business layer</param>
		/// <param name="Data">mikrojadru objekt s daty</param>
		/// <param name="Property">klic indexace pro data v mikrojadru</param>
		public LanguageAttrs(BusinessCore inBusinessCore, ObjectData Data, string Property)
			: base(inBusinessCore, Data, Property)
		{ 
			
		}
		/// <summary>
		/// Inicializacni konstruktor vynuceni pouziti kolekce LanguageAttrsCollection
		/// </summary>
		/// <param name="inBusinessCore">odkaz na zakladni objekt business layer</param>
		internal LanguageAttrs(BusinessCore inBusinessCore)
			: base(inBusinessCore)
		{ 
			
		}
		
		/// <summary>
		/// Loads the texts of the language; a missing row is not created (EdbItmNotExists, or
		/// EObjectNotInserted when an owner is unsaved).
		/// </summary>
		internal LanguageAttrs(BusinessCore inBusinessCore, LanguageDependant inLanguageDependant, Language inLanguage)
			: this(inBusinessCore, inLanguageDependant, inLanguage, false)
		{
		}

		/// <summary>
		/// Konstruktor pomoci parametru lokalizovaneho objektu a jazyka
		/// </summary>
		/// <param name="inBusinessCore"></param>
		/// <param name="inLanguageDependant"></param>
		/// <param name="inLanguage"></param>
		/// <param name="CreateNewIfNotExists"></param>
		internal LanguageAttrs(BusinessCore inBusinessCore, LanguageDependant inLanguageDependant, 
									Language inLanguage, bool CreateNewIfNotExists)
			: base(inBusinessCore)
		{
			// Both owners are needed, because the key of the row is built from both of their IDs.
			if( inLanguageDependant == null || inLanguage == null)
				throw new ENullObject();

			// Int32.MinValue means the ID is not assigned yet, so either owner may be unsaved and
			// nothing can be loaded. The else branch below handles that case.
			if(inLanguageDependant.IDLanguageDependant != int.MinValue && inLanguage.IDLanguage != int.MinValue)
			{
				string[] keyName = new string[]{
						"intIDLanguage",
						"intIDLanguageDependant"};
				object[] keyValue = new object[]{
						inLanguage.IDLanguage,
						inLanguageDependant.IDLanguageDependant};
						
				try
				{
					LoadByForeignKeys(keyName, keyValue);
				}
				catch(EdbItmNotExists e)
				{
					// A row that is missing in the database becomes a new one only when the caller
					// allows it; otherwise the original exception is thrown again.
					if (CreateNewIfNotExists)
						CreateNew(inLanguageDependant, inLanguage);
					else
						throw e;
				}
			}
			else
			{
				if (CreateNewIfNotExists)
					CreateNew(inLanguageDependant, inLanguage);
				else
					throw new EObjectNotInserted();
			}

			// Change logging is taken over from the owner, so the owner's logging setting also
			// applies to its texts.
			if(inLanguageDependant.LogChangesEnabled)
				SetLogChangesEnabled();
		}

		/// <summary>
		/// Inicializační konstruktor pro dědění objektem. Nastavuje atributy dle primárního klíče objektu, 
        /// který z toho konstruktoru dědí. Pro určení zdroje primárního klíče slouží pole <c>propertyInfos</c>,
        /// ve kterém je uloženo mapování properties, ze kterých je získán primární klíč, 
        /// proti <c>KeyObjects</c>, který obsahuje objekty, ve kterých se klíč nachází - ty jsou pak pomocí 
        /// <c>LoadByForeignKeys</c> načteny do mikrojádra - v metodě <see cref="BaseBusinessObject.LoadByForeignKeys"/>.
		/// </summary>
		/// <param name="inBusinessCore">Odkaz na zakladni objekt business layer.</param>
		/// <param name="propertyInfos">Pole prop<c>PropertyInfo[]</c>.</param>
		/// <param name="KeyObjects">Pole referenci <c>BaseBusinessObject[]</c>.</param>
		public LanguageAttrs(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
				: base(inBusinessCore, propertyInfos, KeyObjects)
		{ 
			
		}
		
		/// <summary>
		/// Inicializační konstruktor pro dědění objektem. Nastavuje atributy dle primárního klíče objektu, 
        /// který z toho konstruktoru dědí. Pro určení zdroje primárního klíče slouží pole <c>propertyInfos</c>,
        /// ve kterém je uloženo mapování properties, ze kterých je získán primární klíč, 
        /// proti <c>KeyObjects</c>, který obsahuje objekty, které slouží k načtení prim. klíče přímo v mikrojádru. 
        /// Všechny objekty předané v <c>KeyObjects</c> budou využity k načtení klíče, 
        /// bez ohledu na fakt z validních objektu je klíč skutečně načten nebo ne.
        /// Pokud pro načtení nejsou vyžadovány žádné podmínky
        /// (klíč nemá FK, takže se načítá selectem ze všech řádků), je zde později předán <c>null</c> objekt
        /// a v mikrojádře dojde k chybě. Pro dědění klíčů s FK vazbou je možné použít
        /// <c>BaseBusinessObject</c> metodu <see cref="BaseBusinessObject.LoadByForeignKeys"/>.
        /// <example>
        /// Klíč odvozenému objektu <c>LanguageAttrs</c> je dán kombinací primárního klíče jazyka a 
        /// lokalizovaného textu lokalizovatelného objektu. Jsou předány obě tyto instance.
        /// </example>
		/// <example>
        /// Klíč odvozenému objektu <c>LanguageAttrs</c> je dán kombinací primárního klíče jazyka a 
        /// lokalizovaného textu lokalizovatelného objektu. Jsou předány objekty <c>Language</c> 
        /// a <c>LanguageDependant</c>. Metoda, která lokalizovatelný objekt selektuje,
        /// by měla také výchozí jazyk.
        /// </example>
		/// </summary>
		/// <param name="inBusinessCore">Odkaz na zakladni objekt business layer.</param>
		/// <param name="propertyInfos">Pole prop<c>PropertyInfo[]</c>.</param>
		/// <param name="KeyObjects">Pole object<c>Object[]</c>.</param>
		public LanguageAttrs(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, object[] KeyObjects)
				: base(inBusinessCore, propertyInfos, KeyObjects)
		{ 
			
		}

		/// <summary>
		/// Tato metoda vytvoří nový objekt s daným jazykem a lok. textem
		/// </summary>
		/// <param name="inLanguageDependant">Lok. text</param>
		/// <param name="inLanguage">Jazyk</param>
		private void CreateNew(LanguageDependant inLanguageDependant, Language inLanguage)
		{
			_Language = inLanguage;
			_LanguageDependant = inLanguageDependant;
			// The IDs are copied now; if an owner is still unsaved they stay Int32.MinValue until
			// it gets a key.
			_Attributes.IDLanguage = inLanguage.IDLanguage;
			_Attributes.IDLanguageDependant = inLanguageDependant.IDLanguageDependant;
			// Marking the row INSERTED makes the next save insert it. ExistLangTexts treats rows
			// in this state as not existing yet.
			_SaveState = EnumSaveState.INSERTED;
		}

        #endregion //Constructors
        #region Cache
 		/// <summary>
		/// Uloží primární klíč - IDLanguage a IDLanguageDependant - do speciální mezipaměti - keše,
		/// pro případnou kontrolu, jestli už není v keší v IS aplikaci načten nový objekt, v tomto
		/// případě s unikátním klíčem IDLanguage a IDLanguageDependant.
		/// </summary>
		/// <param name="IDLanguage">prik. klic pro klic obdobneho objektu</param>
		/// <param name="IDLanguageDependant">prik. klic pro klic obdobneho objektu v 2. hierarchii</param>
		protected void SavePrimaryKeyForBindsToCache(int IDLanguage, int IDLanguageDependant)
		{
			// The cache key holds the upper-cased type name, so subclasses get separate entries.
			// Entries are kept for 20 minutes.
			string key = String.Format("$$__{0}_ByBinds_&_",
				GetType().ToString().ToUpper());
			// The item key joins both IDs with "_"; for example language 3 and dependant 17 give
			// "3_17".
			_BusinessCore.Cache.Add(key, IDLanguage.ToString() + "_" + IDLanguageDependant.ToString(),
									this.Attributes.GetPrimaryKey(),
									System.DateTime.Now.AddMinutes(20));
		}
		
		/// <summary>
		/// Načte primární klíč z keše, podle unikátního klíče, 
		/// který je tvořen IDLanguage a IDLanguageDependant.
		/// </summary>
		/// <param name="IDLanguage">Primární klíč jazyka</param>
		/// <param name="IDLanguageDependant">Primární klíč lok. textu</param>
		/// <returns>primární klíč - v případě not found vrací <c>int.MinValue</c></returns>
		protected int LoadPrimaryKeyForBindsFromCache(int IDLanguage, int IDLanguageDependant)
		{
			string key = String.Format("$$__{0}_ByBinds_&_",
				GetType().ToString().ToUpper());
			// This must build the same key and the same item key as SavePrimaryKeyForBindsToCache,
			// or cached keys are never found.
			object res = _BusinessCore.Cache.Get(key, IDLanguage.ToString() + "_" + IDLanguageDependant.ToString());
			if (res != null && res is int)
				return (int)res;
			// Int32.MinValue, the usual "no key" value, stands for a miss or a cached value that
			// is not an int.
			return Int32.MinValue;
		}
		#endregion // Cache
		#region Serialization
		/// <summary>
		/// Vrací atributy definované ve třídě do které patří.
		/// </summary>
		protected override BaseAttributes Attributes
		{
			get { return this._Attributes; }
		}
        /// <summary>
        /// Vrací kolekci objektů v mikrojádru které odpovídají odvozenému objektu.
        /// </summary>
        protected override BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.LangDependant;
        }
		/// <summary>
		/// Serializes objekt; overridem se na dedenych objektech pripadne 
		/// serializuji dalsi pozadovane atributy
		/// </summary>
		/// <param name="CheckVersion">true => kontroluje se verze</param>
		protected override void SaveAttrs(bool CheckVersion)
		{
			// No extra data is saved; only the base attributes are written.
			base.SaveAttrs(CheckVersion);
		}
		#endregion // Serialization

		/// <summary>
		/// This cache is static and shared by every LanguageAttrs. An empty result from the base
		/// class is not kept.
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
}
