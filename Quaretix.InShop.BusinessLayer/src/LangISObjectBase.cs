using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Bazova trida pro jazykove zavisle ISObjekty
    /// </summary>
    public abstract class LangISObjectBase : ISObjectBase
    {
        /// <summary>
        /// Pro objekty, ktere maji nepovinne LanguageDependant
        /// vychozi pro backward compatibility je false
        /// </summary>
        protected virtual bool IsLanguageAttrsOptional { get; set; } = false;
        /// <summary>
        /// Vlastnost kontejneru pro lokalizaci
        /// </summary>
        protected LanguageDependant _LanguageDependant;
        /// <summary>
        /// Vlastnost uchovavajici informace odpovidajici implicitnimu jazyku
        /// </summary>
        private LanguageAttrs _DefaultLangAttrs = null;
        /// <summary>
        /// Vlastnost uchovava sekvence jazyku. protoze ziskani dostupnych jazyku je casove narocne. Uchovava se v pouzitem objektu. 
        /// Je to kvuli tomu, ze pri volani se snazi vubec nenacitat kolekci LanguageAttrs ale provest prirazeni na RDBMS
        /// </summary>
        private LanguageCollection _Languages;
        #region Konstruktory
        /// <summary>
        /// Konstruktor pro dedeni. 
        /// Nevytvari zadnou instance ani na zakladne dat, ani na zakladne nastaveni v busines core.
        /// </summary>
        protected LangISObjectBase()
        {
        }
        /// <summary>
        /// Konstruktor vytvari na zakladne dat - jazykove zavisla kolekce je prazdna
        /// </summary>
        /// <param name="ISObjectType">Typ ukladaneho objektu - standardne Quaretix.InShop.ISObjects.Types</param>
        /// <param name="core">Business core, nad kterym se provadi prace</param>
        /// <param name="code">Kod ukladaneho objektu</param>
        protected LangISObjectBase(int ISObjectType, BusinessCore core, string code) : base(ISObjectType, core, code) { }
        /// <summary>
        /// Konstruktor vytvari na zakladne dat - jazykove zavisla kolekce je prazdna
        /// </summary>
        /// <param name="ISObjectType">Typ ukladaneho objektu - standardne Quaretix.InShop.ISObjects.Types</param>
        /// <param name="core">Business core, nad kterym se provadi prace</param>
        /// <param name="type">Typ obchodniho objektu</param>
        /// <param name="code">Kod ukladaneho objektu</param>
        protected LangISObjectBase(int ISObjectType, BusinessCore core, Int16 type, string code) : base(ISObjectType, core, type, code) { }
        /// <summary>
        /// Confiugracni konstruktor. 
        /// Vytvari objekt na zaklade predaneho PrimaryKey
        /// Zpusob realizace zalezi na konkretnim objektu.
        /// </summary>
        /// <param name="inBusinessCore">Business core, nad kterym se provadi prace</param>
        /// <param name="PrimaryKey">Primarni klic</param>
        protected LangISObjectBase(BusinessCore inBusinessCore, int PrimaryKey): base(inBusinessCore, PrimaryKey)
        { }
        
        /// <summary>
        /// Confiugracni konstruktor. 
        /// Vytvari objekt na zaklade predaneho PrimaryKey
        /// Zpusob realizace zalezi na konkretnim objektu.
        /// </summary>
        /// <param name="inBusinessCore">Business core, nad kterym se provadi prace</param>
        /// <param name="PrimaryKey">Primarni klic</param>
        protected LangISObjectBase(BusinessCore inBusinessCore, long PrimaryKey) : base(inBusinessCore, PrimaryKey)
        { }

        /// <summary>
        /// Konstruktor vytvari na zaklade dat - jazykove zavisla kolekce je vytvorena ze zaklade nacteni z base module polozek obsazujicich informace o konkretnim jazyku
        /// </summary>
        /// <param name="isObjectType">Typ ukladaneho objektu - standardne Quaretix.InShop.ISObjects.Types</param>
        /// <param name="inBusinessCore">Business core, nad kterym se provadi prace</param>
        /// <param name="inExternalID">Cizi klic podle ktereho se objekt pouziva - jinak pro objekt bez specifickych moznosti se pouziva hash nad hodnotou tohoto ciziho klice</param>
        /// <param name="NestID">Id kontejneru NestedObjects formou, kterou vyzaduje zvoleny typ polozek (standardne Nest_ID_ISObject)</param>
        /// <param name="InvokeErrorOnMissing">Zda se ma provest vyvolani chyby, pokud bude objekt nenalezen</param>
        protected LangISObjectBase(int isObjectType, BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
            : base(isObjectType, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
        {
            // Only a freshly inserted object gets an empty container here. A loaded object gets
            // its container lazily through the LanguageDependant property, and an object whose
            // language data is optional gets none at all.
            if(_SaveState == EnumSaveState.INSERTED && !IsLanguageAttrsOptional)
                _LanguageDependant = new LanguageDependant(inBusinessCore);
        }

        /// <summary>
        /// Confiugracni konstruktor. 
        /// Vytvari objekt na zaklade predaneho objektu definujiciho kolekci predajich atributu.
        /// Zpusob realizace zalezi na konkretnim objektu.
        /// </summary>
        /// <param name="inBusinessCore">Business core, nad kterym se provadi prace</param>
        /// <param name="Data">objekt definujici kolekci predavanych atributu</param>
        /// <param name="Property">korenova cesta ke vsem ukladanym atributum - v konfiguracnim konstruktoru se uvazuje vzdy ""</param>
        protected LangISObjectBase(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base (inBusinessCore, Data, Property)
        {

        }
        
        /// <summary>
        /// Konstruktor vytvari na zaklade dat - jazykove zavisla kolekce je prazdna
        /// </summary>
        /// <param name="isObjectType">Typ ukladaneho objektu - standardne Quaretix.InShop.ISObjects.Types</param>
        /// <param name="inBusinessCore">Business core, nad kterym se provadi prace</param>
        protected LangISObjectBase(int isObjectType, BusinessCore inBusinessCore)
            : base(isObjectType, inBusinessCore)
        {
            // A new object always starts with an empty container unless language data is optional.
            if (!IsLanguageAttrsOptional)
                _LanguageDependant = new LanguageDependant(inBusinessCore);
        }

        /// <summary>
        /// Confiugracni konstruktor. 
        /// Vytvari objekt na zaklade predaneho objektu definujiciho atributy. Pouziva se pri dedicnosti
        /// </summary>
        /// <param name="core">Business core, nad kterym se provadi prace</param>
        /// <param name="objAttributes">objekt definujici predavane atributy</param>
        internal LangISObjectBase(BusinessCore core, ObjectAttributes objAttributes)
            : base(core, objAttributes)
        {}


        #endregion
        #region Vlastnosti

        /// <summary>
        /// Vlastnost vraci atributy obsazujici informace pouze o tomto core - bez vazby na partnery
        /// K dispozici v regularnim pruchodu funkci PrefillValues a CheckValues
        /// </summary>
        private LangISObjectBaseAttributes LangAttributes
        {
            get
            {
                // The cast assumes that derived classes supply LangISObjectBaseAttributes as their
                // Attributes.
                return (LangISObjectBaseAttributes)Attributes;
            }
        }

        /// <summary>
        /// ID jazykove zavisleho kontejneru
        /// </summary>
        public int IDLanguageDependant
        {
            get
            {
                CheckAttributes("IDLanguageDependant");
                return LangAttributes.IDLanguageDependant;
            }
        }

        /// <summary>
        /// Vlastnost reprezentujici povinny zaklad pro LanguageDependant
        /// </summary>
        public LanguageDependant LanguageDependant
        {
            get
            {
                // Loads the container through the foreign key on first access. If nothing is found
                // and language data is mandatory, a new unsaved container is created, so this
                // getter returns null only for optional objects.
                _LanguageDependant = (LanguageDependant)GetPropertyValue("LanguageDependant", _LanguageDependant, IDLanguageDependant);
                if (_LanguageDependant == null && !IsLanguageAttrsOptional)
                {
                    _LanguageDependant = new LanguageDependant(_BusinessCore);
                    if (_logChangesEnabled)
                        _LanguageDependant.SetLogChangesEnabled();
                }
                return _LanguageDependant;
            }
        }

        /// <summary>
        /// Vlastnost uchovava sekvenci jazyku. protoze ziskani dostupnych jazyku je casove narocne. Uchovava se v pouzitem objektu. 
        /// Je to kvuli tomu, ze pri volani se snazi vubec nenacitat kolekci LanguageAttrs ale provest prirazeni na RDBMS
        /// </summary>
        private LanguageCollection Languages
        {
            get
            {
                return _Languages;
            }
            set
            {
                _Languages = value;
            }
        }

        #endregion

        #region Metody
        /// <summary>
        /// Pretizena metoda - vraci globalni modul pro menu
        /// </summary>
        /// <returns>Modul pro menu</returns>
        protected override BaseModule Get_Module()
        {
            // Returns the currency module as the base module of language objects.
            return _BusinessCore.MicroCore.Catalogue.Prices.Currency;
        }
        #region Save

        /// <summary>
        /// Save atributu systemu - Metoda funguje individualne, 
        /// </summary>
        protected override void SaveAttrs(bool CheckVersion)
        {
            // ulozeni jazykove zavisleho kontejneru
            if (_LanguageDependant != null)
            {
                // The container is saved before the object's own attributes, because a newly
                // inserted container gets its ID only now and that ID must be stored on the
                // object.
                _LanguageDependant.Save(CheckVersion);
                // pokud ID nebylo zadano, tak pri INSERTu zjistime jeho hodnotu z RDBMS a pak muzeme testovat na UPDATE
                if (LangAttributes.IDLanguageDependant < 0)
                {
                    // A negative ID means the container had not been inserted. An UNCHANGED object
                    // is marked UPDATED so that the new foreign key is written by base.SaveAttrs.
                    LangAttributes.IDLanguageDependant = _LanguageDependant.IDLanguageDependant;
                    // bylo provedeno INSERT
                    if (_SaveState == EnumSaveState.UNCHANGED)
                        _SaveState = EnumSaveState.UPDATED;
                }
            }
            base.SaveAttrs(CheckVersion);
        }

        protected override EnumSaveState GetPropertiesState()
        {
            EnumSaveState state = base.GetPropertiesState();
            // A change in the container alone is enough to mark the whole object as UPDATED.
            state = (WriteSinglePropertyToSaveInfos(_LanguageDependant, "LanguageDependant") == EnumSaveState.UNCHANGED ? state : EnumSaveState.UPDATED);
            return state;
        }

        /// <summary>
        /// Pokud neni vytvoren jazykove zavisly kontejner, vytvori ho
        /// </summary>
        public void EnsureLanguageDependant()
        {
            // Reading LanguageDependant may already create the container for mandatory objects, so
            // a new container is created here only for optional ones.
            if (LanguageDependant == null)
            {
                _LanguageDependant = new LanguageDependant(_BusinessCore);
                if (_logChangesEnabled)
                    _LanguageDependant.SetLogChangesEnabled();
            }
        }

        #endregion

        /// <summary>
        /// Metoda vraci kolekci jazyky
        /// </summary>
        [ExchangeAttrs(true, "LanguageDependant", "LanguageDependant", CreateCollectionMethod="EnsureLanguageDependant")]
        public LanguageAttrsCollection LanguageAttrs
        {
            get
            {
                if(LanguageDependant == null)
                    return null;
                
                return (LanguageAttrsCollection)LanguageDependant.LanguageAttrs;
            }
        }

        /// <summary>
        /// Vlastnost uchovava sekvenci LangAttrs odpovidajici aktualnimu jazyku
        /// </summary>
        public LanguageAttrs SelectedLangAttrs
        {
            get
            {
                if (this.LanguageDependant != null)
                    return this.LanguageDependant.SelectedLangAttrs;
                else
                    return null;
            }
        }

        /// <summary>
        /// Vlastnost uchovava jmeno odpovidajici aktualnimu jazyku
        /// </summary>
        /// <remarks>Jediny zpusob jak je hodnota nastavena presunout do databaze je pouzit metoda save</remarks>
        public string Name
        {
            get
            {
                if (SelectedLangAttrs != null)
                    return SelectedLangAttrs.Name;
                else if (DefaultLangAttrs != null)
                    return DefaultLangAttrs.Name;
                else
                    return null;
            }
            set
            {
                // The setter writes to SelectedLangAttrs, not DefaultLangAttrs. It adds a record
                // for the active language first, and assumes the container then selects that
                // record.
                if (SelectedLangAttrs == null)
                {
                    EnsureLanguageDependant();
                    LanguageDependant.AddLanguageAttrs(_BusinessCore.ActiveLanguage);
                }
                SelectedLangAttrs.Name = value;
            }
        }

        public override void PrefillValues()
        {
            // Adds a record for the active language to new mandatory objects, so Name and
            // Description can be set at once.
            if (_BusinessCore.ActiveLanguage != null && !IsLanguageAttrsOptional)
                AddLanguageAttrs(_BusinessCore.ActiveLanguage);
        }

        

        /// <summary>
        /// Vlastnost uchovava popis odpovidajici aktualnimu jazyku
        /// </summary>
        /// <remarks>Jediny zpusob jak je hodnota nastavena presunout do databaze je pouzit metoda save</remarks>
        public string Description
        {
            get
            {
                if (SelectedLangAttrs != null)
                    return SelectedLangAttrs.Description;
                else if (DefaultLangAttrs != null)
                    return DefaultLangAttrs.Description;
                else
                    return null;
            }
            set
            {
                if (SelectedLangAttrs == null)
                {
                    EnsureLanguageDependant();
                    LanguageDependant.AddLanguageAttrs(_BusinessCore.ActiveLanguage);
                }
                SelectedLangAttrs.Description = value;
            }
        }

        /// <summary>
        /// Metoda realizuje pridani noveho zaznamu v Language specifickych datech odpovidajici pouzitemu jazyku (atribut LCID) 
        /// </summary>
        /// <param name="Language">Jazyk, ktery se doplnuje</param>
        /// <returns>Instance odpovidajiciho zaznamu</returns>
        public LanguageAttrs AddLanguageAttrs(Language Language)
        {
            // A record for the language is created only if none exists, so repeated calls with the
            // same language return the same instance.
            EnsureLanguageDependant();

            // nejdrive se najde existujici odpovidajici zaznam pro formular id*language
            for (int i = 0; i < LanguageAttrs.Count; i++)
            {
                if (LanguageAttrs[i].IDLanguage == Language.IDLanguage)
                    return LanguageAttrs[i];
            }

            LanguageAttrs languageAttrs = new LanguageAttrs(_BusinessCore, LanguageDependant, Language, true);
            LanguageAttrs.Add(languageAttrs);
            return languageAttrs;
        }

        /// <summary>
        /// Vlastnost uchovava jmeno ceske verze UpgradeTemplate, pokud neexistuje zaznam v LanguageAttrs odpovidajici jazyku CS
        /// </summary>
        public string DefaultNameCS
        {
            get
            {
                if (LanguageDependant != null)
                    return LanguageDependant.DefaultNameCS;
                return null;
            }
            set
            {
                // Setting an empty or null value never creates the container, so clearing a name
                // on an object without language data does nothing.
                if (!String.IsNullOrEmpty(value))
                    EnsureLanguageDependant();

                if (LanguageDependant != null)
                    LanguageDependant.DefaultNameCS = value;
            }
        }

        /// <summary>
        /// Vlastnost uchovava jmeno slovenske verze UpgradeTemplate, pokud neexistuje zaznam v LanguageAttrs odpovidajici jazyku SK
        /// </summary>
        public string DefaultNameSK
        {
            get
            {
                if (LanguageDependant != null)
                    return LanguageDependant.DefaultNameSK;
                return null;
            }
            set
            {
                if (!String.IsNullOrEmpty(value))
                    EnsureLanguageDependant();

                if (LanguageDependant != null)
                    LanguageDependant.DefaultNameSK = value;
            }
        }

        /// <summary>
        /// Vlastnost uchovava anglicke jmeno UpgradeTemplate, pokud neexistuje zaznam v LanguageAttrs odpovidajici jazyku EN
        /// </summary>
        public string DefaultNameEN
        {
            get
            {
                if (LanguageDependant != null)
                    return LanguageDependant.DefaultNameEN;
                return null;
            }
            set
            {
                if (!String.IsNullOrEmpty(value))
                    EnsureLanguageDependant();

                if (LanguageDependant != null)
                    LanguageDependant.DefaultNameEN = value;
            }
        }

        /// <summary>
        /// Vlastnost uchovava jmeno DE verze UpgradeTemplate, pokud neexistuje zaznam v LanguageAttrs odpovidajici jazyku DE
        /// </summary>
        public string DefaultNameDE
        {
            get
            {
                if (LanguageDependant != null)
                    return LanguageDependant.DefaultNameDE;
                return null;
            }
            set
            {
                if (!String.IsNullOrEmpty(value))
                    EnsureLanguageDependant();

                if (LanguageDependant != null)
                    LanguageDependant.DefaultNameDE = value;
            }
        }

        /// <summary>
        /// Vlastnost uchovava popis v cestine, pokud neexistuje zaznam v LanguageAttrs odpovidajici jazyku CS.
        /// </summary>
        /// <remarks>U novych objektu muze byt uvedena pouze v pripade, ze jsou core implicitne nastaven na cs!</remarks>
        public string DefaultDescriptionCS
        {
            get
            {
                if (LanguageDependant != null)
                    return LanguageDependant.GetDefaultDescription("CS");
                else
                    return null;
            }
            set
            {
                if (!String.IsNullOrEmpty(value))
                    EnsureLanguageDependant();

                if (LanguageDependant != null)
                    LanguageDependant.SetDefaultDescription("CS", value);
            }
        }

        /// <summary>
        /// Vlastnost uchovava popis v SK, pokud neexistuje zaznam v LanguageAttrs odpovidajici jazyku SK.
        /// </summary>
        /// <remarks>U novych objektu muze byt uvedena pouze v pripade, ze jsou core implicitne nastaven na sk!</remarks>
        public string DefaultDescriptionSK
        {
            get
            {
                if (LanguageDependant != null)
                    return LanguageDependant.GetDefaultDescription("SK");
                else
                    return null;
            }
            set
            {
                if (!String.IsNullOrEmpty(value))
                    EnsureLanguageDependant();

                if (LanguageDependant != null)
                    LanguageDependant.SetDefaultDescription("SK", value);
            }
        }

        /// <summary>
        /// Vlastnost uchovava popis v DE, pokud neexistuje zaznam v LanguageAttrs odpovidajici jazyku DE.
        /// </summary>
        /// <remarks>U novych objektu muze byt uvedena pouze v pripade, ze jsou core implicitne nastaven na de!</remarks>
        public string DefaultDescriptionDE
        {
            get
            {
                if (LanguageDependant != null)
                    return LanguageDependant.GetDefaultDescription("DE");
                else
                    return null;
            }
            set
            {
                if (!String.IsNullOrEmpty(value))
                    EnsureLanguageDependant();

                if (LanguageDependant != null)
                    LanguageDependant.SetDefaultDescription("DE", value);
            }
        }

        /// <summary>
        /// Vlastnost uchovava popis v EN, pokud neexistuje zaznam v LanguageAttrs odpovidajici jazyku EN.
        /// </summary>
        /// <remarks>U novych objektu muze byt uvedena pouze v pripade, ze jsou core implicitne nastaven na en!</remarks>
        public string DefaultDescriptionEN
        {
            get
            {
                if (LanguageDependant != null)
                    return LanguageDependant.GetDefaultDescription("EN");
                else
                    return null;
            }
            set
            {
                if (!String.IsNullOrEmpty(value))
                    EnsureLanguageDependant();

                if (LanguageDependant != null)
                    LanguageDependant.SetDefaultDescription("EN", value);
            }
        }

        /// <summary>
        /// Vlastnost uchovava sekvenci LangAttrs odpovidajici implicitnimu jazyku
        /// </summary>
        public LanguageAttrs DefaultLangAttrs
        {
            // The result is cached. If it cannot be found, it stays null and the lookup is
            // repeated on the next read.
            get
            {
                // pokud neexistuje odpovidajici - nastavime si ho do _DefaultLangAttrs
                if (_DefaultLangAttrs == null)
                    SetDefLangAttrs(_BusinessCore.GetDefaultLanguage());

                return _DefaultLangAttrs;
            }
        }

        /// <summary>
        /// Nastavi _DefaultLangAttrs pro zadany jazyk - bud z nactenych dat objektu, nebo z jazykove zavisleho kontejneru.
        /// Pokud se zaznam nepodari ziskat, zustava _DefaultLangAttrs nedefinovany.
        /// </summary>
        private void SetDefLangAttrs(Language language)
        {
            // Throws EActiveLanguageNotSet when the core has no default language. DefaultLangAttrs
            // reaches this only after GetDefaultLanguage, so that getter can throw too.
            if (_BusinessCore.GetDefaultLanguage() != null)
            {
                // kontrola, jestli je potreba znovu cist data nebo nikoli
                if (_DefaultLangAttrs == null || _DefaultLangAttrs.IDLanguage != language.IDLanguage)
                {
                    string propName = this.GetThisPropertyName();
                    // Default language attributes preloaded with the object data are preferred to
                    // a separate read through the container. The property path is prefixed when
                    // this object is itself nested in another object.
                    propName = (propName == string.Empty ? "DefaultLanguageAttrs" : propName + ".DefaultLanguageAttrs");

                    if (IsExistsPropertyObjectData(propName))
                    {
                        try
                        {
                            _DefaultLangAttrs = new LanguageAttrs(_BusinessCore, _ObjectData, propName);
                            if (this.LogChangesEnabled)
                                _DefaultLangAttrs.SetLogChangesEnabled();
                        }
                        catch (Quaretix.InShop.Misc.Exceptions.EPrimaryKeyIsNull)
                        {
                            _DefaultLangAttrs = null;
                        }
                    }
                    else if (LanguageDependant != null)
                    {
                        try
                        {
                            // Missing, uninserted or keyless records are not errors; the default
                            // stays null and Name and Description then fall back to null.
                            _DefaultLangAttrs = new LanguageAttrs(_BusinessCore, LanguageDependant, language, false);
                        }
                        catch (Quaretix.InShop.Misc.Exceptions.EObjectNotInserted)
                        {
                            _DefaultLangAttrs = null;
                        }
                        catch (Quaretix.InShop.Misc.Exceptions.EdbItmNotExists)
                        {
                            _DefaultLangAttrs = null;
                        }
                    }
                    else
                        _DefaultLangAttrs = null;

                }
            }
            else
                throw new Quaretix.InShop.Misc.Exceptions.EActiveLanguageNotSet();
        }

        /// <summary>
        /// Metoda vytvori pro danny jazyk kopii textu k hodnote v implicitnim jazyku pokud uvedeny jazyk neexistuje
        /// </summary>
        /// <param name="lang">Jazyk do ktereho overit a kopirovat hodnoty</param>
        public override void CopyLangTexts(Language lang)
        {
            // Like the other members, this checks for a missing container. For an optional
            // object without language data there is nothing to copy.
            if (LanguageDependant != null)
                LanguageDependant.CopyLangTexts(lang);
        }

        /// <summary>
        /// Metoda vraci informaci o existenci jazyka
        /// </summary>
        /// <param name="lang">Jazyk, u ktereho probiha zjisteni</param>
        /// <returns>Existuji teze pro dani jazyk?</returns>
		public override bool ExistLangTexts(Language lang)
        {
            if (LanguageDependant != null)
                return LanguageDependant.ExistLangTexts(lang);
            return false;
        }

        #endregion
        #region Internal

        /// <summary>
        /// Vrati modifikovane vlastnosti objektu.
        /// </summary>
        /// <param name="prefix">Prefix, ktery se prida k nazvu modifikovane property.</param>
        /// <returns>Seznam modifikovanych property.</returns>
        internal override string[] GetUpdatedProperties(string prefix)
        {
            System.Collections.Generic.List<string> udpdatedProps = new System.Collections.Generic.List<string>();

            udpdatedProps.AddRange(base.GetUpdatedProperties(prefix));

            // Container changes are reported under the prefix "LanguageDependant.", so callers see
            // nested property paths.
            if ((_LanguageDependant != null) && (_LanguageDependant.GetTotalSaveState() == EnumSaveState.UPDATED))
            {
                udpdatedProps.AddRange(_LanguageDependant.GetUpdatedProperties(prefix + "LanguageDependant."));
            }

            return udpdatedProps.ToArray();
        }
        #endregion
    }
}
