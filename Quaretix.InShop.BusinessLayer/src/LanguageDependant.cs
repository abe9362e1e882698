using System;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Bases;


// generovano 05.01.2011 14:07:32
namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Objekt slouzi k identifikaci vsech objektu majicich lehce lokalizovatelne atributy.
	/// </summary> 
	public class LanguageDependant : BaseBusinessObject, ILanguageDependant
	{
		#region Attributes
		private LanguageDependantAttributes _Attributes = new LanguageDependantAttributes();
		
		/// <summary>
		/// Attribut primarniho klice <c>LanguageDependant</c>
		/// </summary>
		public Int32 IDLanguageDependant
		{
			get
			{ return _Attributes.IDLanguageDependant; }
		}
		#endregion // Attributes
		#region Object Variables
		private LanguageAttrsCollection _LanguageAttrs;
		private LanguageAttrs _SelectedLangAttrs;
		#endregion // Object Variables
		#region Constructors 
		/// <summary>
		/// Konstruktor pro jiz naloadovane sloupce
		/// </summary>
		/// <param name="inBusinessCore">odkaz na zakladni objekt business layer</param>
		/// <param name="PrimaryKey">primarni klic</param>
		public LanguageDependant(BusinessCore inBusinessCore, int PrimaryKey)
			: base(inBusinessCore, PrimaryKey)
		{ 
			
		}
		/// <summary>
		/// Inicializační konstruktor podle spadnutych dat
		/// </summary>
		/// <param name="inBusinessCore">odkaz na zakladni objekt business layer</param>
		/// <param name="Data">mikrojadru objekt s daty</param>
		/// <param name="Property">klic indexace pro data v mikrojadru</param>
		public LanguageDependant(BusinessCore inBusinessCore, ObjectData Data, string Property)
			: base(inBusinessCore, Data, Property)
		{ 
		}
		/// <summary>
		/// Inicializacni konstruktor vynuceni pouziti kolekce LanguageDependantCollection
		/// </summary>
		/// <param name="inBusinessCore">odkaz na zakladni objekt business layer</param>
		internal LanguageDependant(BusinessCore inBusinessCore)
			: base(inBusinessCore)
		{ 
			
		}
		#endregion // Constructors 
		#region Related objects
		/// <summary>
		/// Je pohled na kolekci hodnot. Ma-li objekt LanguageDependant  v mikrojadru 
		/// vygenerovy potomci, ktery je z teto tridy zdedeny, pak i atribut s vybranym jazykem
		/// LanguageAttrsAttributes se na danem objektu uchova.
		/// </summary>
		public LanguageAttrsCollection LangAttributes
		{
			get
			{
				if (_LanguageAttrs == null)
					_LanguageAttrs = new LanguageAttrsCollectionForLangDependant(_BusinessCore, "LanguageAttrsForLangDependant", this);
				return _LanguageAttrs;
			}
		}

		/// <summary>
		/// Je pohled na kolekci hodnot. Ma-li objekt LanguageDependant  v mikrojadru 
		/// vygenerovy potomci, ktery je z teto tridy zdedeny, pak i atribut s vybranym jazykem
		/// LanguageAttrsAttributes se na danem objektu uchova.
		/// </summary>
		public BasicCollection LanguageAttrs
		{
			get
			{
				if (_LanguageAttrs == null)
					_LanguageAttrs = new LanguageAttrsCollectionForLangDependant(_BusinessCore, "LanguageAttrsForLangDependant", this);
				return _LanguageAttrs;
			}
		}
		
		/// <summary>
		/// Metoda umožňuje přidat nový jazyk pro lokalizovaný objekt.
		/// <para>
		/// Metoda automaticky ponechává dosavadní jazyk, pokud je stejný jako přidávaný (pokud
		/// se s tímto jazykem již nepracuje).
		/// </para>
		/// </summary>
		/// <param name="inLanguage">Nový jazyk.</param>
		/// <returns>Instance nově vytvořeného objektu jazykové verze.</returns>
		/// <remarks>Nastavuje se pouze v případě, je-li <c>_SelectedX</c> rovno <c>null</c></remarks>
		public BaseBusinessObject AddNewLanguageAttrs(Language inLanguage)
		{
			// A new row is always created, even when one for this language already exists in the
			// collection; AddLanguageAttrs avoids that duplicate.
			LanguageAttrs oLangAttr = new LanguageAttrs(_BusinessCore, this, inLanguage, true);
			this.LanguageAttrs.Add(oLangAttr);
			// The selection is only set when nothing is selected yet and the new row is in the
			// active language, so an existing selection is never replaced.
			if (_SelectedLangAttrs == null
				&& _BusinessCore.ActiveLanguage != null
				&& oLangAttr.IDLanguage == _BusinessCore.ActiveLanguage.IDLanguage
				)
				_SelectedLangAttrs = oLangAttr;

			return oLangAttr;
		}
		
		
		/// <summary>
		/// Metoda zjišťuje zda nemá objekt již nastavený danýjazyk a v případě že ne, tak vytvoří nový objekt
		/// s daným jazykem
		/// </summary>
		/// <param name="inLanguage">Jazyk</param>
		/// <returns>Nově vytvořený objekt</returns>
		public BaseBusinessObject AddLanguageAttrs(Language inLanguage)
		{
			LanguageAttrs oLangAttr = null;
			// The existing row for this language is reused, so calling this again adds no
			// duplicate.
			for(int i = 0; i < this.LangAttributes.Count; i++)
			{
				if(this.LangAttributes[i].IDLanguage == inLanguage.IDLanguage)
				{
					oLangAttr = this.LangAttributes[i];
					break;
				}
			}
			if(oLangAttr == null)
			{
				oLangAttr = new LanguageAttrs(_BusinessCore, this, inLanguage, true);
				this.LanguageAttrs.Add(oLangAttr);
			}
			if (_SelectedLangAttrs == null
				&& _BusinessCore.ActiveLanguage != null
				&& oLangAttr.IDLanguage == _BusinessCore.ActiveLanguage.IDLanguage
				)
				_SelectedLangAttrs = oLangAttr;

			return oLangAttr;
		}
		

		/// <summary>
		/// <para>
		/// Poskytuje současně platný lokalizovaný atribut. Načtení do cache je provedeno automaticky
		/// a první požadavek se řeší v kolekci - první nalezený vyhovující v cache a, pokud se nenajde,
		/// pak selekcí v databázi. Zjistí-li se, že není v databázi aplikovatelný žádný zdroj, pak se	
		/// vrací <c>null</c>.
		/// </para>
		/// <para>
		/// V poslední verzi je také testováno, je-li objekt načten z databáze, aktuálně
		/// platný jazyk v IS a nastaveno mikrojádro tak, aby hledalo lok. texty v odstředěných
		/// atributech.
		/// <para>
		/// Poté (byly-li atributy nastaveny) metoda prvně testuje, je-li jazyk v odstřeď.
		/// atributu platný. Nevyhoví-li, pak hledá podle platného jazyka.
		/// </para>
		/// <para>
		/// Není-li nalezen platný jazyk pro aktuální event a jde o výchozí jazyk, pak metoda
		/// vytvoří dynamicky nový jazykový atribut a nastaví jej pro aktuální jazyk.
		/// </para>
		/// </para>
		/// </summary>
		/// <exception cref="EActiveLanguageNotSet">Pokud aktivní jazyk je nastaven tak, 
		/// že neexistuje (je indexní a mimo rozsah).</exception>
		public LanguageAttrs SelectedLangAttrs
		{
			get
			{
				// The selection is resolved lazily for the active language and then kept. A later
				// change of the active language does not reselect it.
				if (_SelectedLangAttrs == null)
					SetLangAttrs(_BusinessCore.ActiveLanguage);

				return _SelectedLangAttrs;
			}
		}

		/// <summary>
		/// Metoda vybere z kolekce jednotlivých variant lok. textů takový,
		/// který obsahuje texty v daném jazyku. Pro nastavení se používa
		/// vlastnost <see cref="SelectedLangAttrs" />.
		/// </summary>
		/// <param name="language">Jazyk pro načtení textu.</param>
		/// <exception cref="EActiveLanguageNotSet">Pokud není nastaven pro IS
		/// momenálně platný jazyk.</exception>
		private void SetLangAttrs(Language language)
		{
			if (_BusinessCore.ActiveLanguage != null)
			{
				// language is dereferenced without a null check; the guard above only covers
				// ActiveLanguage. Work is skipped when the selection already matches.
				if (_SelectedLangAttrs == null || (_SelectedLangAttrs.IDLanguage != language.IDLanguage))
				{
					if (_LanguageAttrs != null)
					{
						// Rows already loaded in memory are searched first, so no database read
						// happens for them.
						_SelectedLangAttrs = _LanguageAttrs.FindValueByLanguage(language.IDLanguage);
					}

					if (_SelectedLangAttrs == null || (_SelectedLangAttrs.IDLanguage != language.IDLanguage))
					{
						//test existence odstrediny
						if (IsExistsPropertyObjectData("SelectedLangAttrs"))
						{
							try
							{
								_SelectedLangAttrs = new LanguageAttrs(_BusinessCore, this._ObjectData,
																       "SelectedLangAttrs");
							}
							catch (EPrimaryKeyIsNull e)
							{
								// An empty key in that data means there is no text, and the result
								// is null.
								_SelectedLangAttrs = null;
							}
						}
						else
						{
							try
							{
								_SelectedLangAttrs = new LanguageAttrs(_BusinessCore, this, language, false);
							}
							catch (EdbItmNotExists e)
							{
								_SelectedLangAttrs = null;
							}
							catch (EObjectNotInserted e)
							{
								// For an unsaved owner, a new row is created only for the default
								// language; other languages give null.
								if (language.IDLanguage == base._BusinessCore.GetDefaultLanguageID())
									_SelectedLangAttrs = new LanguageAttrs(_BusinessCore, this, language, true);
								else
									_SelectedLangAttrs = null;
							}
						}
					}
				}
			}
			else
			{
				throw new EActiveLanguageNotSet();
			}
		}

		/// <summary>
		/// Vraci jazykovy atribut ze seznamu jazykovych atributu k daneho jazyka.
		/// Pokud neni vybran, pak null
		/// </summary>
		/// <param name="IDLanguage">Prim. klic jazyka</param>
		/// <returns>Odpovidajici jazyk. atribut pri nenaydeni <c>null</c></returns>
		public LanguageAttrs GetLanguageAttrs(int IDLanguage)
		{
			try
			{
				// The row is always read from the database by (language, this ID); rows added in
				// memory are ignored, and a missing row gives null.
				return new LanguageAttrs(_BusinessCore, IDLanguage, this.IDLanguageDependant);
			}
			catch(EdbItmNotExists e)
			{				
				return null;
			}
		}

		/// <summary>
		/// Nazev v ceskem jazyce.
		/// </summary>
		/// <remarks>Je-li jen jedna jazyková verze, pak u definičního jazyka se jedná o nesprávnou Header. 
		/// Pokud by se na definičním jazyku překládala, pak by se objevila</remarks>
		public string DefaultNameCS
		{
			get
			{
				// The language is looked up by external ID "CS"; when it is not configured, both
				// get and set do nothing.
				Language defaultLanguage = _BusinessCore.GetLanguageByExtID("CS");
				
				if (defaultLanguage != null)
				{
					LanguageAttrs attr = this.LangAttributes.FindValueByLanguage(defaultLanguage.IDLanguage);
					return (attr == null) ? null : attr.Name;
				}
				return null;
			}
			set
			{
				Language defaultLanguage = _BusinessCore.GetLanguageByExtID("CS");
				if (defaultLanguage != null)
				{
					LanguageAttrs attr = this.LangAttributes.FindValueByLanguage(defaultLanguage.IDLanguage);
					// The CS setter only writes when the name is missing or empty, so an existing
					// name is never overwritten.
					if (attr == null || string.IsNullOrEmpty(attr.Name))
					{
						if (attr == null)
							attr = (LanguageAttrs)AddNewLanguageAttrs(defaultLanguage);
						attr.Name = value;
					}
				}
			}
		}

		/// <summary>
		/// Nazev v anglickem jazyce.
		/// </summary>
		/// <remarks>Je-li jen jedna jazyková verze, pak u definičního jazyka se jedná o nesprávnou Header. 
		/// Pokud by se na definičním jazyku překládala, pak by se objevila</remarks>
		public string DefaultNameEN
		{
			get
			{
				Language defaultLanguage = _BusinessCore.GetLanguageByExtID("EN");
				
				if (defaultLanguage != null)
				{
					LanguageAttrs attr = this.LangAttributes.FindValueByLanguage(defaultLanguage.IDLanguage);
					return (attr == null) ? null : attr.Name;
				}
				return null;
			}
			set
			{
				Language defaultLanguage = _BusinessCore.GetLanguageByExtID("EN");
				if (defaultLanguage != null)
				{
					LanguageAttrs attr = this.LangAttributes.FindValueByLanguage(defaultLanguage.IDLanguage);
					// Unlike the CS setter, an existing row is left alone even when its name is
					// empty; only a newly added row gets the value.
					if (attr == null)
					{
						attr = (LanguageAttrs)AddNewLanguageAttrs(defaultLanguage);
						attr.Name = value;
					}
				}
			}
		}
		/// <summary>
		/// Nazev v nemeckem jazyce.
		/// </summary>
		/// <remarks>Je-li jen jedna jazyková verze, pak u definičního jazyka se jedná o nesprávnou Header. 
		/// Pokud by se na definičním jazyku překládala, pak by se objevila</remarks>
		public string DefaultNameDE
		{
			get
			{
				Language defaultLanguage = _BusinessCore.GetLanguageByExtID("DE");
				
				if (defaultLanguage != null)
				{
					LanguageAttrs attr = this.LangAttributes.FindValueByLanguage(defaultLanguage.IDLanguage);
					return (attr == null) ? null : attr.Name;
				}
				return null;
			}
			set
			{
				Language defaultLanguage = _BusinessCore.GetLanguageByExtID("DE");
				if (defaultLanguage != null)
				{
					LanguageAttrs attr = this.LangAttributes.FindValueByLanguage(defaultLanguage.IDLanguage);
					if (attr == null)
					{
						attr = (LanguageAttrs)AddNewLanguageAttrs(defaultLanguage);
						attr.Name = value;
					}
				}
			}
		}
		/// <summary>
		/// Nazev ve slovenskem jazyce.
		/// </summary>
		/// <remarks>Je-li jen jedna jazyková verze, pak u definičního jazyka se jedná o nesprávnou Header. 
		/// Pokud by se na definičním jazyku překládala, pak by se objevila</remarks>
		public string DefaultNameSK
		{
			get
			{
				Language defaultLanguage = _BusinessCore.GetLanguageByExtID("SK");
				
				if (defaultLanguage != null)
				{
					LanguageAttrs attr = this.LangAttributes.FindValueByLanguage(defaultLanguage.IDLanguage);
					return (attr == null) ? null : attr.Name;
				}
				return null;
			}
			set
			{
				Language defaultLanguage = _BusinessCore.GetLanguageByExtID("SK");
				if (defaultLanguage != null)
				{
					LanguageAttrs attr = this.LangAttributes.FindValueByLanguage(defaultLanguage.IDLanguage);
					if (attr == null)
					{
						attr = (LanguageAttrs)AddNewLanguageAttrs(defaultLanguage);
						attr.Name = value;
					}
				}
			}
		}

		/// <summary>
		/// Returns the description in the language with this external ID. It is null when that
		/// language or its row does not exist.
		/// </summary>
		public string GetDefaultDescription(string langCode)
		{
			Language defaultLanguage = _BusinessCore.GetLanguageByExtID(langCode);

			if (defaultLanguage != null)
			{
				LanguageAttrs attr = this.LangAttributes.FindValueByLanguage(defaultLanguage.IDLanguage);
				return (attr == null) ? null : attr.Description;
			}
			return null;
		}

		/// <summary>
		/// Writes the description only when it is missing or empty, and adds the language row when
		/// needed; an existing text is kept.
		/// </summary>
		public void SetDefaultDescription(string langCode, string value)
		{
			Language defaultLanguage = _BusinessCore.GetLanguageByExtID(langCode);
			if (defaultLanguage != null)
			{
				LanguageAttrs attr = this.LangAttributes.FindValueByLanguage(defaultLanguage.IDLanguage);
				if (attr == null || string.IsNullOrEmpty(attr.Description))
				{
					if (attr == null)
						attr = (LanguageAttrs)AddNewLanguageAttrs(defaultLanguage);
					attr.Description = value;
				}
			}
		}
		#endregion // Related objects
		#region Serialization

		/// <summary>
		/// Vrati jazykovou verzi pro dany jazyk, pripadne pro vychozi jazyk.
		/// </summary>
		/// <param name="Language">hledany jazyk</param>
		/// <returns>jazykova verze nebo <c>null</c></returns>
		public LanguageAttrs GetLangAttr(Language Language)
		{
			// First looks for the requested language, then falls back to the default language. It
			// is null when neither exists, and a null Language throws.
			LanguageAttrs result = this.LangAttributes.FindValueByLanguage(Language.IDLanguage);
			if (result == null)
				result = this.LangAttributes.FindValueByLanguage(_BusinessCore.GetDefaultLanguageID());
			return result;
		}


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
		/// Serializuje objekt; overridem se na dedenych objektech pripadne
		/// serializuji dalsi pozadovane atributy
		/// </summary>
		/// <param name="CheckVersion">true => kontroluje se verze</param>
		protected override void SaveAttrs(bool CheckVersion)
		{
			base.SaveAttrs(CheckVersion);
			// The collection is saved before the selected row. The selected row may also be in the
			// collection, so it can be saved twice.
			if (this._LanguageAttrs != null)
			{
				this._LanguageAttrs.SaveCollection(CheckVersion);
			}
			if(this._SelectedLangAttrs != null)
				this._SelectedLangAttrs.Save(CheckVersion);
		}

		/// <summary>
		/// Metoda kontroluje zda doslo ke zmeně jak v hlavním objektu, tak v nevyhodnoceném
		/// self::this._SelectedLangAttrs. Metoda kontroluje zda doslo ke zmeně a nastavuje atributy do stavu
		/// <c><see cref="EnumSaveState" /> SAVE_STATE_INSERT</c> nebo
		/// <c>SAVE_STATE_UPDATE</c>, kdkoli kdyz je provedena neplatna adresace
		/// je volana vyjimka <see cref="EPropertyIsNull" />
		/// </summary>
		/// <returns>Vraci stav</returns>
		protected override EnumSaveState GetPropertiesState()
		{
			EnumSaveState state = base.GetPropertiesState();
			// The selected row is only checked while the owner itself is unchanged; once it is
			// dirty, the state is already UPDATED.
			if(this._SelectedLangAttrs != null && state == EnumSaveState.UNCHANGED)
			{
				EnumSaveState cstate = WriteSinglePropertyToSaveInfos(this._SelectedLangAttrs, "SelectedLangAttrs");
				if (cstate != EnumSaveState.UNCHANGED)
					state = EnumSaveState.UPDATED;
			}
			state = (WriteCollectionToSaveInfos( this._LanguageAttrs, "LangAttributes") == EnumSaveState.UNCHANGED) ? 
							state : EnumSaveState.UPDATED;
			return state;
		}

		#endregion // Serialization

		#region IDataCopyHost implementation

		/// <summary>
		/// Vytvori pro objekt jazykovou verzi a nakopiruje texty z defaultniho jazyku
		/// do daneho jazyku.
		/// </summary>
		/// <param name="lang">Jazyk do ktereho se maji zkopirovat texty.</param>
		public override void CopyLangTexts(Language lang)
		{
			// The source is the default language's row. When it is missing, nothing is copied and
			// no row is created.
			LanguageAttrs srcLang = this.LangAttributes.FindValueByLanguage(base._BusinessCore.GetDefaultLanguage().IDLanguage);
			if (srcLang != null)
			{
				LanguageAttrs destLang = AddLanguageAttrs(lang) as LanguageAttrs;
				// CloneItem copies every field, the language included, so the line after it sets
				// the target language back.
				srcLang.CloneItem(destLang);
				destLang.Language = lang;
			}
		}

		/// <summary>
		/// A row that is only INSERTED and not yet saved does not count as existing text.
		/// </summary>
		public override bool ExistLangTexts(Language lang)
		{
			BaseBusinessObject objLang = this.LangAttributes.FindValueByLanguage(lang.IDLanguage);
			return objLang != null && objLang.SaveState != EnumSaveState.INSERTED;
		}

		#endregion
	}
}
