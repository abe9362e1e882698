using System;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.BusinessLayer.GDPR
{
    using System;

    /// <summary>
    /// Business object for one processing reason. The number 12003 passed to the base in three
    /// constructors is the object type identifier that those constructors share; the primary-key
    /// and ObjectData constructors pass none.
    /// </summary>
    public class ProcessingReason : LangISObjectBase
    {

        #region Atributy
        /// <summary>
        /// Holds the native columns; the base class reaches them through Attributes, and this class
        /// reaches them through MyAttributes.
        /// </summary>
        private ProcessingReasonAttributes _Attributes;
        /// <summary>
        /// Holds the consent title and description texts. It is saved before the reason itself so
        /// that its identifier can be stored in IDConsentLanguageDependant.
        /// </summary>
        private LanguageDependant _ConsentLanguageDependant;
        #endregion

        /// <summary>
        /// Vytvoření atributů podle dané třídy
        /// </summary>
        protected override void CreateAttributes()
        {
            _Attributes = new ProcessingReasonAttributes();
        }

        /// <summary>
        /// Vrácení atributů jako abstraktní objekt
        /// </summary>
        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        /// <summary>
        /// Vrácení atributů
        /// </summary>
        private ProcessingReasonAttributes MyAttributes
        {
            get { return _Attributes; }
        }

        /// <summary>
        /// Uložení atributů pomocí uložení interních objektů
        /// </summary>
        protected override void SaveAttrs(bool CheckVersion)
        {
            // The consent texts must be saved first. The reason row stores
            // IDConsentLanguageDependant, and a new LanguageDependant has no identifier until its
            // own save, so reversing the order would save a reason that points to nothing.
            if (_ConsentLanguageDependant != null)
            {
                _ConsentLanguageDependant.Save(CheckVersion);
                // Copy the identifier only after Save, because that is when a newly inserted
                // LanguageDependant gets its key.
                IDConsentLanguageDependant = _ConsentLanguageDependant.IDLanguageDependant;
            }
            // The base save runs last, so the copied foreign key is already in the attributes it
            // writes.
            base.SaveAttrs(CheckVersion);
        }

        /// <summary>
        /// Vrátí informaci o stavu objektu z hlediska mého udržování jeho konzistence s využitím fulldisconnected režimu
        /// </summary>
        /// <remarks>Všechny nezbytné změny v interních objektech propisuje do SaveInfos, aby se ten užíval pro uložení</remarks>
        /// <returns>Informace o tom, zda došlo ke změnám objektu nebo jeho vlastností vyjádřená pomocí EnumSaveState</returns>
        /// <exception cref="System.ArgumentException">některý obsažený atribut nemá deklarovaný jednoznačný stav </exception>
        protected override EnumSaveState GetPropertiesState()
        {
            // The UNREAD value is overwritten at once by the base state.
            EnumSaveState result = EnumSaveState.UNREAD;
            result = base.GetPropertiesState();

            // Any change in the consent texts marks the whole reason as CHANGED. An UNCHANGED
            // consent part keeps whatever state the base reported.
            result = (WriteSinglePropertyToSaveInfos(_ConsentLanguageDependant, "ConsentLanguageDependant") == EnumSaveState.UNCHANGED ? result : EnumSaveState.CHANGED);
            return result;
        }

        #region Konstruktory

        /// <summary>
        /// Defaultní konstruktor
        /// </summary>
        /// <param name="core">objekt core</param>
        public ProcessingReason(BusinessCore core) : base(12003, core)
        {
            // A new reason gets an empty consent container right away, so the setters and the save
            // have something to write into.
            _ConsentLanguageDependant = new LanguageDependant(core);
        }

        /// <summary>
        /// Konstruktor na základě kódu
        /// </summary>
        /// <param name="core">objekt core</param>
        /// <param name="code">kód podle kterého se má objekt Konfigurace načíst z data vrstvy</param>
        public ProcessingReason(BusinessCore core, string code)
            : base(12003, core, code)
        {
        }

        /// <summary>
        /// Konstruktor s předáním primary klíče
        /// </summary>
        /// <param name="core">objekt core</param>
        /// <param name="PrimaryKey">primary klíč</param>
        public ProcessingReason(BusinessCore core, int PrimaryKey)
            : base(core, PrimaryKey)
        {
        }

        /// <summary>
        /// Konstruktor hodnotami z ObjectData
        /// </summary>
        /// <param name="core">objekt core</param>
        /// <param name="data">objekt data</param>
        /// <param name="Property">Jméno vlastnosti pro kterou se hledá ve ObjectData</param>
        public ProcessingReason(BusinessCore core, ObjectData data, string Property) : base(core, data, Property)
        {
        }

        /// <summary>
        /// Contructor that should be used by all Businesslayer classes wich want to do Diff-Import and be qble to Compare entries order
        /// </summary>
        /// <param name="inBusinessCore"></param>
        /// <param name="inExternalID">unique row is defined by the ExternalID field (such as 'Code' or <see cref="OrderCartIdentifier"/>) and the <see cref="NestID"/> filed</param>
        /// <param name="NestID"><see cref="inExternalID"/> witin the <see cref="NestID"/> scope defines effective row</param>
        /// <param name="InvokeErrorOnMissing">if ture an errror will be thrown if no row will be found in DB </param>
        public ProcessingReason(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
            : base(12003, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
        {
            // Only a reason that is not yet in the database (INSERTED) gets a fresh consent
            // container. A reason found by code and nest keeps its stored
            // IDConsentLanguageDependant and loads the texts lazily through
            // ConsentLanguageDependant.
            if (SaveState == EnumSaveState.INSERTED) _ConsentLanguageDependant = new LanguageDependant(inBusinessCore);
        }
        #endregion

        /// <summary>
        /// Nativni pole tridy
        /// </summary>
        private class ProcessingReasonAttributes : LangISObjectBaseAttributes
        {
            /// <summary>
            /// int.MinValue and an empty string mark fields that have not been set or loaded yet. A
            /// reason with IDProcessingReason still at int.MinValue has no primary key.
            /// </summary>
            public int IDProcessingReason = int.MinValue;
            /// <summary>Unique string constant to identify OC in Customer/Debitor system </summary>
            public string Code = System.String.Empty;
            ///<summary>ID for mulitlingual identifier of a reason </summary>
            public int IDConsentLanguageDependant = int.MinValue;
            /// <summary>Ordering of the reason </summary>
            /// <remarks>Used for sorting</remarks>
            public int Ordering = int.MinValue;


            /// <summary>
            /// Should return primary key of the object that defines the object uniqness
            /// </summary>
            public override int GetPrimaryKey()
            {
                // IDProcessingReason is the key the base class uses to tell whether this object
                // exists in the database.
                return IDProcessingReason;
            }

            /// <summary>
            /// Should set primary key
            /// </summary>
            public override void SetPrimaryKey(int Value)
            {
                IDProcessingReason = Value;
            }
        }

        /// <summary>
        /// Cache for the default-language texts, filled on first read of ConsentDefaultLangAttrs.
        /// </summary>
        LanguageAttrs _ConsentDefaultLangAttrs = null;
        #region Vlastnosti objektu

        /// <summary>
        /// primární klíč
        /// </summary>
        public int IDProcessingReason
        {
            get
            {
                // Reads the key directly, without CheckAttributes, so it can be asked for even
                // before the other attributes are loaded.
                return _Attributes.GetPrimaryKey();
            }
        }

        /// <summary>
        /// Unique string constant to identify OC in Customer/Debitor system 
        /// </summary>
        public string Code
        {
            get
            {
                // CheckAttributes runs before the field is read so that a lazily loaded object has
                // its values in place.
                CheckAttributes("Code"); return MyAttributes.Code;
            }
            set
            {
                // SetAttrribute both returns the new value and takes the field by reference, so
                // change tracking sees the write.
                MyAttributes.Code = SetAttrribute(ref MyAttributes.Code, value);
            }
        }

        /// <summary>
        /// Foreign key of the consent texts. It is also written by SaveAttrs and by the
        /// ConsentLanguageDependant setter, so a manual value can be overwritten on save.
        /// </summary>
        public int IDConsentLanguageDependant
        {
            get
            {
                CheckAttributes("IDConsentLanguageDependant"); return MyAttributes.IDConsentLanguageDependant;
            }
            set
            {
                MyAttributes.IDConsentLanguageDependant = SetAttrribute(ref MyAttributes.IDConsentLanguageDependant, value);
            }
        }
        /// <summary>
        /// Ordering of the reason 
        /// </summary>
        /// <remarks>Used for sorting</remarks>
        public int Ordering
        {
            get
            {
                CheckAttributes("Ordering"); return MyAttributes.Ordering;
            }
            set
            {
                MyAttributes.Ordering = SetAttrribute(ref MyAttributes.Ordering, value);
            }
        }

        public LanguageDependant ConsentLanguageDependant
            {
                get
                {
                    // Loads the consent texts lazily by IDConsentLanguageDependant and keeps the
                    // result in the field for later reads.
                    _ConsentLanguageDependant = (LanguageDependant)GetPropertyValue("ConsentLanguageDependant", _ConsentLanguageDependant, IDConsentLanguageDependant);
                    return _ConsentLanguageDependant;
                }
                set
                {
                    // Assigning null sets the foreign key to int.MinValue, which unlinks the
                    // consent texts.
                    _ConsentLanguageDependant = (LanguageDependant)SetProperty(_ConsentLanguageDependant, value, ref MyAttributes.IDConsentLanguageDependant, value != null ? value.IDLanguageDependant : int.MinValue);
                }
            }

        /// <summary>Kolekce jednotlivych jazykovych mutaci</summary>
        [ExchangeAttrs(true, "LanguageDependant", "ConsentLanguageDependant")]
        public LanguageAttrsCollection ConsentLanguageAttrs
        {
            get
            {
                // Returns null when the reason has no consent container, so callers must check
                // before indexing.
                if (ConsentLanguageDependant != null) return ConsentLanguageDependant.LangAttributes;
                else return null;
            }
        }

        public LanguageAttrs ConsentSelectedLangAttrs
        {
            get
            {
                // Null when there are no consent language rows. Otherwise it returns the row for
                // the selected language, which can itself be null.
                if (ConsentLanguageAttrs != null) return ConsentLanguageDependant.SelectedLangAttrs;
                else return null;
            }
        }

        public LanguageAttrs ConsentDefaultLangAttrs
        {
            get
            {
                // The default-language row is looked up only once, while the cache is empty. Later
                // changes of the shop's default language are not picked up.
                if (_ConsentDefaultLangAttrs == null && ConsentLanguageDependant != null) SetConsentDefLangAttrs(_BusinessCore.GetDefaultLanguage());
                return _ConsentDefaultLangAttrs;
            }
        }

        /// <summary>Naplní výchozí jazykové atributy parametrem language</summary>
        /// <param name="language">objekt třídy Language</param>
        /// <remarks>Atributy nastavené parametrem mohou být implicitní - typicky se používají pro húčka pokud není výchozí jazyk vyplňen (EN?)</remarks>
        /// <exception cref="Misc.Exceptions.EActiveLanguageNotSet">pokud parameter language nemá platější referenci (null)</exception>        
        private void SetConsentDefLangAttrs(Language language)
        {
            // A default language must be configured; without one, EActiveLanguageNotSet is thrown
            // even if language was passed in.
            if (_BusinessCore.GetDefaultLanguage() != null)
            {
                // The lookup is repeated only when nothing is cached yet or the cached row belongs
                // to another language.
                if (_ConsentDefaultLangAttrs == null || _ConsentDefaultLangAttrs.IDLanguage != language.IDLanguage)
                {
                    string vStrField;
                    vStrField = GetThisPropertyName();
                    // Builds the ObjectData path: for example, property name "Reason" gives
                    // "Reason.DefaultLanguageAttrs", and an empty name gives just
                    // "DefaultLanguageAttrs".
                    vStrField = vStrField == string.Empty ? "DefaultLanguageAttrs" : vStrField + ".DefaultLanguageAttrs";
                    // Data that is already loaded in ObjectData is preferred over a separate
                    // lookup.
                    if (IsExistsPropertyObjectData(vStrField))
                    {
                        try
                        {
                            _ConsentDefaultLangAttrs = new LanguageAttrs(_BusinessCore, _ObjectData, vStrField);
                        }
                        catch (Misc.Exceptions.EPrimaryKeyIsNull)
                        {
                            // A missing key in the preloaded data means there is no
                            // default-language row, not an error.
                            _ConsentDefaultLangAttrs = null;
                        }
                    }
                    else
                    {
                        try
                        {
                            // false is passed here, and AddConsentLanguageAttrs passes true for a
                            // newly created row.
                            _ConsentDefaultLangAttrs = new LanguageAttrs(_BusinessCore, this.ConsentLanguageDependant, language, false);
                        }
                        catch (Misc.Exceptions.EObjectNotInserted)
                        {
                            // A consent container that is not saved yet, or a language without a
                            // row, both leave the default as null, so the title getters fall back
                            // to returning null.
                            _ConsentDefaultLangAttrs = null;
                        }
                        catch (EdbItmNotExists)
                        {
                            _ConsentDefaultLangAttrs = null;
                        }
                    }
                }
            }
            else throw new Misc.Exceptions.EActiveLanguageNotSet();
        }
        /// <summary>Vrací/Nastavuje vybraný název OC v závislosti na nastaveném jazyku (MultilingualAttrs)</summary>        
        public string ConsentTitle
        {
            get
            {
                // The selected-language name is used first, then the default-language name. Null
                // is returned when neither exists.
                if (ConsentSelectedLangAttrs != null) return ConsentSelectedLangAttrs.Name;
                else if (ConsentDefaultLangAttrs != null) return ConsentDefaultLangAttrs.Name;
                else return null;
            }
            set
            {
                if (this.ConsentLanguageDependant == null)
                {
                    _ConsentLanguageDependant = new LanguageDependant(_BusinessCore);
                }
                // When the active language has no row yet, one is added first, so the assignment
                // below has a target.
                if (ConsentSelectedLangAttrs == null) this.ConsentLanguageDependant.AddLanguageAttrs(_BusinessCore.ActiveLanguage);
                ConsentSelectedLangAttrs.Name = value;
            }
        }
        /// <summary>Vrací/Nastavuje vybraný název OC v závislosti na nastaveném jazyku (MultilingualAttrs)</summary>        
        public string ConsentDescription
        {
            get
            {
                // Reads Description, the counterpart of the Name field used by ConsentTitle.
                if (ConsentSelectedLangAttrs != null) return ConsentSelectedLangAttrs.Description;
                else if (ConsentDefaultLangAttrs != null) return ConsentDefaultLangAttrs.Description;
                else return null;
            }
            set
            {
                if (this.ConsentLanguageDependant == null)
                {
                    _ConsentLanguageDependant = new LanguageDependant(_BusinessCore);
                }
                // When the active language has no row yet, one is added before the value is
                // stored.
                if (ConsentSelectedLangAttrs == null) this.ConsentLanguageDependant.AddLanguageAttrs(_BusinessCore.ActiveLanguage);
                ConsentSelectedLangAttrs.Description = value;
            }
        }

        /// <summary>výchozí název OC v češtině</summary> 
        public string DefaultConsentTitleCS
        {
            get
            {
                // Returns an empty string rather than null when there is no consent container,
                // unlike ConsentTitle.
                if (this.ConsentLanguageDependant != null) return this.ConsentLanguageDependant.DefaultNameCS;
                else return string.Empty;
            }
            set
            {
                if (this.ConsentLanguageDependant == null)
                {
                    _ConsentLanguageDependant = new LanguageDependant(_BusinessCore);
                }
                // The setter creates the consent container when it is missing, so setting a
                // default title on a reason read from the database with no texts still works.
                this.ConsentLanguageDependant.DefaultNameCS = value;
            }
        }

        /// <summary>výchozí název OC v slovenštině</summary> 
        public string DefaultConsentTitleSK
        {
            get
            {
                if (this.ConsentLanguageDependant != null) return this.ConsentLanguageDependant.DefaultNameSK;
                else return string.Empty;
            }
            set
            {
                if (this.ConsentLanguageDependant == null)
                {
                    _ConsentLanguageDependant = new LanguageDependant(_BusinessCore);
                }
                this.ConsentLanguageDependant.DefaultNameSK = value;
            }
        }

        /// <summary>výchozí název OC v němčině</summary> 
        public string DefaultConsentTitleDE
        {
            get
            {
                if (this.ConsentLanguageDependant != null) return this.ConsentLanguageDependant.DefaultNameDE;
                else return string.Empty;
            }
            set
            {
                if (this.ConsentLanguageDependant == null)
                {
                    _ConsentLanguageDependant = new LanguageDependant(_BusinessCore);
                }
                this.ConsentLanguageDependant.DefaultNameDE = value;
            }
        }

        /// <summary>výchozí název OC v angličtině</summary> 
        public string DefaultConsentTitleEN
        {
            get
            {
                if (this.ConsentLanguageDependant != null) return this.ConsentLanguageDependant.DefaultNameEN;
                else return string.Empty;
            }
            set
            {
                if (this.ConsentLanguageDependant == null)
                {
                    _ConsentLanguageDependant = new LanguageDependant(_BusinessCore);
                }
                this.ConsentLanguageDependant.DefaultNameEN = value;
            }
        }

        /// <summary>výchozí Description v češtině</summary> 
        public string DefaultConsentDescriptionCS
        {
            get
            {
                // The language codes passed here are "CS", "SK", "DE" and "EN"; the sibling
                // properties use the same forms.
                if (this.ConsentLanguageDependant != null) return this.ConsentLanguageDependant.GetDefaultDescription("CS");
                else return string.Empty;
            }
            set
            {
                // The consent container is created on demand, just as in the default-title
                // setters.
                if (this.ConsentLanguageDependant == null) _ConsentLanguageDependant = new LanguageDependant(_BusinessCore);
                this.ConsentLanguageDependant.SetDefaultDescription("CS", value);
            }
        }

        /// <summary>výchozí Description v slovenštině</summary> 
        public string DefaultConsentDescriptionSK
        {
            get
            {
                if (this.ConsentLanguageDependant != null) return this.ConsentLanguageDependant.GetDefaultDescription("SK");
                else return string.Empty;
            }
            set
            {
                if (this.ConsentLanguageDependant == null) _ConsentLanguageDependant = new LanguageDependant(_BusinessCore);
                this.ConsentLanguageDependant.SetDefaultDescription("SK", value);
            }
        }

        /// <summary>výchozí Description v němčině</summary> 
        public string DefaultConsentDescriptionDE
        {
            get
            {
                if (this.ConsentLanguageDependant != null) return this.ConsentLanguageDependant.GetDefaultDescription("DE");
                else return string.Empty;
            }
            set
            {
                if (this.ConsentLanguageDependant == null) _ConsentLanguageDependant = new LanguageDependant(_BusinessCore);
                this.ConsentLanguageDependant.SetDefaultDescription("DE", value);
            }
        }

        /// <summary>výchozí Description v angličtině</summary> 
        public string DefaultConsentDescriptionEN
        {
            get
            {
                if (this.ConsentLanguageDependant != null) return this.ConsentLanguageDependant.GetDefaultDescription("EN");
                else return string.Empty;
            }
            set
            {
                if (this.ConsentLanguageDependant == null) _ConsentLanguageDependant = new LanguageDependant(_BusinessCore);
                this.ConsentLanguageDependant.SetDefaultDescription("EN", value);
            }
        }

        /// <summary>
        /// A new reason starts with an empty text row for the active language, if there is one, so
        /// that the title can be filled in straight away.
        /// </summary>
        public override void PrefillValues()
        {
            base.PrefillValues();

            //simply copy active language if any
            if (_BusinessCore.ActiveLanguage != null) AddConsentLanguageAttrs(_BusinessCore.ActiveLanguage);
        }

        /// <summary>Přidá prázdné atributy s jednoznačnou vazbou na jazyk, pokud již existují pro daný jazyk, pak je vrátí</summary>
        /// <param name="Language"></param>
        public LanguageAttrs AddConsentLanguageAttrs(Language Language)
        {
            // Makes sure the consent container exists before ConsentLanguageAttrs is read. If the
            // getter still returned null here, Count would fail.
            if (ConsentLanguageDependant == null) _ConsentLanguageDependant = new LanguageDependant(_BusinessCore);
            LanguageAttrs NewLangAttrs;
            // A language never gets two rows: if a row for it already exists, that row is returned
            // instead of a duplicate being added.
            for (int I = 0; I < ConsentLanguageAttrs.Count; I++)
            {
                if (ConsentLanguageAttrs[I].IDLanguage == Language.IDLanguage) return ConsentLanguageAttrs[I];
            }
            // true is passed here, and the default-language lookup passes false.
            NewLangAttrs = new LanguageAttrs(_BusinessCore, this.ConsentLanguageDependant, Language, true);
            this.ConsentLanguageAttrs.Add(NewLangAttrs);
            return NewLangAttrs;
        }
        #endregion
    }
}
