/*
 * Loads, edits and saves one catalogue property as a business object. Its fields live in a
 * PropertyAttributes record: most getters call CheckAttributes before reading, and setters store
 * what SetAttrribute returns. Related objects are loaded lazily into private fields and cached
 * there: the language-dependant texts, the default text value, group memberships, save rules and
 * text values. Name and Description read the active-language texts and fall back to the
 * default-language ones. SaveAttrs saves the LanguageDependant first so its ID can be stored, then
 * the texts, the record and the loaded collections. It then saves the default text value and
 * writes the record again to store that value's key. Refresh and RefreshAsync drop the cached
 * related objects so later reads load them again.
 */
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Catalogue.Properties;
using Quaretix.InShop.Misc;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Misc.General;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Catalogue property object built on ISObjectBase. It keeps its own attribute record, and each
    /// related object is loaded only when first read. A null field means that part is not loaded,
    /// and SaveAttrs and GetPropertiesState skip it.
    /// </summary>
    public class Property : ISObjectBase
    {
        /// <summary>
        /// The values of Type (EnumPropertyType) under the names of the property kinds.
        /// </summary>
        public enum EnumType : short
        {
            /// <summary>
            /// Each member takes its number from an EnumPropertyType member, so casting between the
            /// two enums keeps the stored short unchanged.
            /// </summary>
            PTLOGIC = EnumPropertyType.LOGICAL,
            PTNUMERIC = EnumPropertyType.NUMERIC,
            PTDATETIME = EnumPropertyType.DATETIME,
            PTTEXT = EnumPropertyType.STRING,
            PTINTERVALNUMERIC = EnumPropertyType.NUMERICINTERVAL,
            PTINTERVALDATETIME = EnumPropertyType.DATETIMEINTERVAL,
            PTCTEXTVALUE = EnumPropertyType.VALUELIST
        }

        /// <summary>
        /// The new modifier hides the base field of the same name. The Attributes override hands
        /// this instance to the base class, and SetObjectAttributes may replace it with a record
        /// supplied from outside.
        /// </summary>
        private new MicroCore.Catalogue.Properties.PropertyAttributes _Attributes = new Quaretix.InShop.MicroCore.Catalogue.Properties.PropertyAttributes();

        #region Atributy objektu
        /// <summary>
        /// Returns the key straight from the record, with no CheckAttributes call and no setter.
        /// </summary>
        public int IDProperty
        {
            get { return _Attributes.IDProperty; }
        }

        [ExchangeAttrs(true)]
        public string Unit
        {
            get
            {
                // The field name is passed to CheckAttributes before the value is read. The setter
                // passes the current field by ref to SetAttrribute and stores what it returns, and
                // the other attribute properties below follow the same pattern.
                CheckAttributes("Unit");
                return _Attributes.Unit;
            }

            set
            {
                _Attributes.Unit = SetAttrribute(ref _Attributes.Unit, value, "Unit");
            }
        }

        [ExchangeAttrs(true)]
        public bool ParamSearchDisabled
        {
            get
            {
                CheckAttributes("ParamSearchDisabled");
                return _Attributes.ParamSearchDisabled;
            }

            set
            {
                _Attributes.ParamSearchDisabled = SetAttrribute(ref _Attributes.ParamSearchDisabled, value, "ParamSearchDisabled");
            }
        }

        [ExchangeAttrs(true)]
        public Int16 ParamSearchControlType
        {
            get
            {
                CheckAttributes("ParamSearchControlType");
                return _Attributes.ParamSearchControlType;
            }

            set
            {
                _Attributes.ParamSearchControlType = SetAttrribute(ref _Attributes.ParamSearchControlType, value, "ParamSearchControlType");
            }
        }

        [ExchangeAttrs(true)]
        public bool MustChoose
        {
            get
            {
                CheckAttributes("MustChoose");
                return _Attributes.MustChoose;
            }

            set
            {
                _Attributes.MustChoose = SetAttrribute(ref _Attributes.MustChoose, value, "MustChoose");
            }
        }

        [ExchangeAttrs(true)]
        public bool AllowOwnTextValue
        {
            get
            {
                CheckAttributes("AllowOwnTextValue");
                return _Attributes.AllowOwnTextValue;
            }

            set
            {
                _Attributes.AllowOwnTextValue = SetAttrribute(ref _Attributes.AllowOwnTextValue, value, "AllowOwnTextValue");
            }
        }

        [ExchangeAttrs(true)]
        public bool WriteToOrder
        {
            get
            {
                CheckAttributes("WriteToOrder");
                return _Attributes.WriteToOrder;
            }

            set
            {
                _Attributes.WriteToOrder = SetAttrribute(ref _Attributes.WriteToOrder, value, "WriteToOrder");
            }
        }

        public Int32 Priority
        {
            get
            {
                CheckAttributes("Priority");
                return _Attributes.Priority;
            }

            set
            {
                _Attributes.Priority = SetAttrribute(ref _Attributes.Priority, value, "Priority");
            }
        }

        public Int16 Kind
        {
            get
            {
                CheckAttributes("Kind");
                return _Attributes.Kind;
            }

            set
            {
                _Attributes.Kind = SetAttrribute(ref _Attributes.Kind, value, "Kind");
            }
        }

        /// <summary>
        /// Typed view over Kind. The setter goes through Kind, so the change takes the same
        /// SetAttrribute path.
        /// </summary>
        public EnumPropertyKind KindEnum
        {
            get { return (EnumPropertyKind)this.Kind; }
            set { this.Kind = (short)value; }
        }

        public Boolean FulltextSearch
        {
            get
            {
                CheckAttributes("FulltextSearch");
                return _Attributes.FulltextSearch;
            }

            set
            {
                _Attributes.FulltextSearch = SetAttrribute(ref _Attributes.FulltextSearch, value, "FulltextSearch");
            }
        }

        /// <summary>
        /// The mode is stored in the record as a short. The getter casts it to the enum, and the
        /// setter casts back before handing it to SetAttrribute.
        /// </summary>
        public EnumPropertyFulltextMode FulltextMode
        {
            get
            {
                CheckAttributes("FullTextMode");
                return (EnumPropertyFulltextMode)this._Attributes.FulltextMode;
            }

            set
            {
                this._Attributes.FulltextMode = SetAttrribute(ref this._Attributes.FulltextMode, (short)value, "FulltextMode");
            }
        }

        public String FulltextOptions
        {
            get
            {
                CheckAttributes("FulltextOptions");
                return _Attributes.FulltextOptions;
            }

            set
            {
                _Attributes.FulltextOptions = SetAttrribute(ref _Attributes.FulltextOptions, value, "FulltextOptions");
            }
        }

        /// <summary>
        /// Shortcut that returns String.Empty when the key is absent.
        /// </summary>
        public string getFulltextOption(string key)
        {
            return getFulltextOption(key, String.Empty);
        }

        /// <summary>
        /// FulltextOptions is split on ';' into a dictionary on every call, and nothing is cached.
        /// A key that is not present yields defValue.
        /// </summary>
        public string getFulltextOption(string key, string defValue)
        {
            Dictionary<string, string> options = StaticFunctions.SplitLineToDictionary(FulltextOptions, ';');
            if (options.ContainsKey(key))
                return options[key];
            return defValue;
        }

        /// <summary>
        /// A null value removes an existing key, and a non-null value replaces or adds it. Absent
        /// key with null value leaves the dictionary unchanged, but the string is still rebuilt and
        /// assigned.
        /// </summary>
        public void setFulltextOption(string key, string value)
        {
            Dictionary<string, string> options = StaticFunctions.SplitLineToDictionary(FulltextOptions, ';');
            if (options.ContainsKey(key))
            {
                if (value != null)
                    options[key] = value;
                else
                    options.Remove(key);
            }
            else if (value != null)
                options.Add(key, value);

            // The rebuilt string goes through the FulltextOptions setter, so SetAttrribute sees
            // the change rather than the raw field.
            FulltextOptions = StaticFunctions.Join(options, ';');
        }
        #endregion

        #region Atributy do PropertyAttributes - LanguageDependant
        /// <summary>
        /// Read-only here. SaveAttrs copies the saved LanguageDependant's ID into the record.
        /// </summary>
        public int IDLanguageDependant
        {
            get
            {
                CheckAttributes("IDLanguageDependant");
                return _Attributes.IDLanguageDependant;
            }
        }
        /// <summary>
        /// Constructors for new objects create this holder, and the LanguageDependant property
        /// loads it otherwise. SaveAttrs saves it before anything else.
        /// </summary>
        private LanguageDependant _LanguageDependant = null;
        #endregion

        #region Atributy do PropertyAttributes - DefaultPropertyTextValue
        /// <summary>
        /// Short code of an EnumPropertyType value. PrefillValues sets it to VALUELIST for inserted
        /// objects, and PossiblePropertyTextValues and DefaultValue branch on it.
        /// </summary>
        [ExchangeAttrs(true)]
        public Int16 Type
        {
            get
            {
                CheckAttributes("Type");
                return _Attributes.Type;
            }
            set
            {
                _Attributes.Type = SetAttrribute(ref _Attributes.Type, value, "Type");
            }
        }

        // je vsude stand alone, je to jen obalka
        public EnumPropertyType TypeEnum
        {
            get { return (EnumPropertyType)this.Type; }
            set { this.Type = (short)value; }
        }

        [ExchangeAttrs(true)]
        public DateTime DateFrom
        {
            get
            {
                CheckAttributes("DateFrom");
                return _Attributes.DateFrom;
            }
            set
            {
                _Attributes.DateFrom = SetAttrribute(ref _Attributes.DateFrom, value, "DateFrom");
            }
        }

        [ExchangeAttrs(true)]
        public DateTime DateTo
        {
            get
            {
                CheckAttributes("DateTo");
                return _Attributes.DateTo;
            }
            set
            {
                _Attributes.DateTo = SetAttrribute(ref _Attributes.DateTo, value, "DateTo");
            }
        }

        [ExchangeAttrs(true)]
        public Double DateStep
        {
            get
            {
                CheckAttributes("DateStep");
                return _Attributes.DateStep;
            }
            set
            {
                _Attributes.DateStep = SetAttrribute(ref _Attributes.DateStep, value, "DateStep");
            }
        }

        [ExchangeAttrs(true)]
        public Double NumberFrom
        {
            get
            {
                CheckAttributes("NumberFrom");
                return _Attributes.NumberFrom;
            }
            set
            {
                _Attributes.NumberFrom = SetAttrribute(ref _Attributes.NumberFrom, value, "NumberFrom");
            }
        }

        [ExchangeAttrs(true)]
        public Double NumberTo
        {
            get
            {
                CheckAttributes("NumberTo");
                return _Attributes.NumberTo;
            }
            set
            {
                _Attributes.NumberTo = SetAttrribute(ref _Attributes.NumberTo, value, "NumberTo");
            }
        }

        [ExchangeAttrs(true)]
        public Double NumberStep
        {
            get
            {
                CheckAttributes("NumberStep");
                return _Attributes.NumberStep;
            }
            set
            {
                _Attributes.NumberStep = SetAttrribute(ref _Attributes.NumberStep, value, "NumberStep");
            }
        }

        [ExchangeAttrs(true)]
        public DateTime DefaultDate
        {
            get
            {
                CheckAttributes("DefaultDate");
                return _Attributes.DefaultDate;
            }
            set
            {
                _Attributes.DefaultDate = SetAttrribute(ref _Attributes.DefaultDate, value, "DefaultDate");
            }
        }

        [ExchangeAttrs(true)]
        public Double DefaultNumber
        {
            get
            {
                CheckAttributes("DefaultNumber");
                return _Attributes.DefaultNumber;
            }
            set
            {
                _Attributes.DefaultNumber = SetAttrribute(ref _Attributes.DefaultNumber, value, "DefaultNumber");
            }
        }

        [ExchangeAttrs(true)]
        public Boolean DefaultBool
        {
            get
            {
                CheckAttributes("DefaultBool");
                return _Attributes.DefaultBool;
            }
            set
            {
                _Attributes.DefaultBool = SetAttrribute(ref _Attributes.DefaultBool, value, "DefaultBool");
            }
        }

        /// <summary>
        /// Int32.MinValue here means no default text value. The DefaultPropertyTextValue getter and
        /// setter and ReCheckItemValidity write that value when the reference is cleared.
        /// </summary>
        public Int32 IDDefaultPropertyTextValue
        {
            get
            {
                CheckAttributes("IDDefaultPropertyTextValue");
                return _Attributes.IDDefaultPropertyTextValue;
            }
            private set
            {
                _Attributes.IDDefaultPropertyTextValue = SetAttrribute(ref _Attributes.IDDefaultPropertyTextValue, value);
            }
        }

        #endregion

        #region Objektove atributy
        public LanguageDependant LanguageDependant
        {
            get
            {
                // Hands the cached object and the stored ID to GetPropertyValue and caches
                // whatever comes back.
                return _LanguageDependant = (LanguageDependant)this.GetPropertyValue("LanguageDependant", this._LanguageDependant, this.IDLanguageDependant);
            }
        }


        [ExchangeAttrs(true, "Property", ExportableISObject = true)]
        public PropertyTextValue DefaultPropertyTextValue
        {
            get
            {
                // If loading fails with an inner EPrimaryKeyIsNull or EdbItmNotExists, the
                // reference is dropped and the ID reset to Int32.MinValue. Any other exception is
                // rethrown.
                try
                {
                    _DefaultPropertyTextValue = (PropertyTextValue)this.GetPropertyValue("DefaultPropertyTextValue", this._DefaultPropertyTextValue, this.IDDefaultPropertyTextValue);
                }
                catch (Exception ex)
                {
                    if ((ex.InnerException is EPrimaryKeyIsNull) || (ex.InnerException is EdbItmNotExists))
                    {
                        _DefaultPropertyTextValue = null;
                        this.IDDefaultPropertyTextValue = Int32.MinValue;
                    }
                    else
                    {
                        throw ex;
                    }
                }
                // The lookup runs again with the possibly reset ID, and that result is cached and
                // returned.
                return _DefaultPropertyTextValue = (PropertyTextValue)this.GetPropertyValue("DefaultPropertyTextValue", this._DefaultPropertyTextValue, this.IDDefaultPropertyTextValue);
            }
            set
            {
                // A value not yet saved, whose PrimaryKey is Int32.MinValue, joins
                // PropertyTextValues unless an equal one is already there. It is then saved with
                // that collection.
                if ((value != null) && (value.PrimaryKey == Int32.MinValue))
                    AddPropertyTextValueToProperty(value);

                // SetProperty receives the record's ID field by ref and the new ID, which is
                // Int32.MinValue when the value is null.
                _DefaultPropertyTextValue = (PropertyTextValue)SetProperty(_DefaultPropertyTextValue, value, ref _Attributes.IDDefaultPropertyTextValue, (value != null) ? value.IDPropertyTextValue : Int32.MinValue);

                // The stored ID is then synced through the private setter, either to the key of
                // the value kept or to Int32.MinValue.
                if (_DefaultPropertyTextValue == null)
                    this.IDDefaultPropertyTextValue = Int32.MinValue;
                else
                    this.IDDefaultPropertyTextValue = _DefaultPropertyTextValue.PrimaryKey;
            }
        }

        /// <summary>
        /// The getter prefers the active-language texts, falls back to the default language, and
        /// returns null if neither exists. The setter first makes sure texts exist for the active
        /// language; AddLanguageAttrs returns an existing entry if there is one.
        /// </summary>
        public string Name
        {
            get
            {
                if (SelectedLangAttrs != null)
                    return SelectedLangAttrs.Name;
                else if (DefaultLangAttrs != null)
                    return DefaultLangAttrs.Name;
                return null;
            }
            set
            {
                if (SelectedLangAttrs == null)
                    _SelectedLangAttrs = AddLanguageAttrs(_BusinessCore.ActiveLanguage);
                SelectedLangAttrs.Name = value;
            }
        }

        /// <summary>
        /// Same lookup and fallback as Name, applied to the description text.
        /// </summary>
        public String Description
        {
            get
            {
                if (SelectedLangAttrs != null)
                    return SelectedLangAttrs.Description;
                else if (DefaultLangAttrs != null)
                    return DefaultLangAttrs.Description;
                return null;
            }
            set
            {
                if (SelectedLangAttrs == null)
                    _SelectedLangAttrs = AddLanguageAttrs(_BusinessCore.ActiveLanguage);
                SelectedLangAttrs.Description = value;
            }
        }

        [ExchangeAttrs(true, "Property")]
        public PropertyInPropertyGroupCollection PropertyInPropertyGroups
        {
            get
            {
                // Created on first read with this property as owner. Until then the field stays
                // null, and SaveAttrs and GetPropertiesState skip it.
                if (_PropertyInPropertyGroups == null)
                    _PropertyInPropertyGroups =
                        new PropertyInPropertyGroupCollection(this._BusinessCore, "PropertyInPropertyGroups", this);

                return _PropertyInPropertyGroups;
            }
        }
        private PropertyInPropertyGroupCollection _PropertyInPropertyGroups;

        [ExchangeAttrs(true, "ISObject", "ISObject")]
        public ProductSaveRuleCollectionForProperty ProductSaveRules
        {
            get
            {
                // Lazily created like the group collection, with this property as owner.
                if (_ProductSaveRules == null)
                    _ProductSaveRules =
                        new ProductSaveRuleCollectionForProperty(_BusinessCore, "ProductSaveRulesForProperty", this);

                return _ProductSaveRules;
            }
        }
        private ProductSaveRuleCollectionForProperty _ProductSaveRules;
        #endregion

        #region Konstruktor
        /// <summary>
        /// Always throws, so every Property must be built through a constructor that takes a
        /// BusinessCore.
        /// </summary>
        public Property()
            : base()
        {
            throw new NotImplementedException("Nespravne uziti, tento konstruktor se nesmi pouzivat.");
        }

        public Property(BusinessCore inBusinessCore, Int32 PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
            // nic
        }


        /// <summary>
        /// Looks the object up by external ID. If the base marks it INSERTED, a fresh
        /// LanguageDependant is made so its texts can be saved along with it.
        /// </summary>
        public Property(BusinessCore inBusinessCore, String inExternalID, Int32 NestID, Boolean InvokeErrorOnMissing)
            : base((Int32)ISObjectTypeEnum.PROPERTY, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
        {
            if (_SaveState == EnumSaveState.INSERTED)
                _LanguageDependant = new LanguageDependant(this._BusinessCore);
        }

        //>>BPROP>>
		public Property(BusinessCore core, Quaretix.InShop.MicroCore.ObjectAttributes attrs) :
			base(core, attrs) {}
		//<<BPROP<<

        public Property(BusinessCore inBusinessCore, ObjectData Data, String Property)
            : base(inBusinessCore, Data, Property)
        {
            // nic
        }

        /// <summary>
        /// Constructor for a new object. It always creates a fresh LanguageDependant, which
        /// SaveAttrs saves first.
        /// </summary>
        public Property(BusinessCore inBusinessCore)
            : base((int)ISObjectTypeEnum.PROPERTY, inBusinessCore)
        {
            _LanguageDependant = new LanguageDependant(this._BusinessCore);
        }
        #endregion

        /// <summary>
        /// Exposes the hidden record so base-class load and save logic works on this object's
        /// fields.
        /// </summary>
        protected override BaseAttributes Attributes
        {
            get
            {
                return _Attributes;
            }
        }

        #region Metody BaseBusinessObject
        /// <summary>
        /// Returns the Properties.Property module of the MicroCore catalogue.
        /// </summary>
        protected override Quaretix.InShop.MicroCore.BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Catalogue.Properties.Property;
        }

        /// <summary>
        /// Adds nothing to the base decision.
        /// </summary>
        protected override Boolean IsObjectForUpdate()
        {
            return base.IsObjectForUpdate();
        }
        #endregion

        #region Metody ISObject
        /// <summary>
        /// Order matters here. The LanguageDependant ID must be in the record before the base save.
        /// The default text value must be saved before its key can be stored, which takes the
        /// second base save.
        /// </summary>
        protected override void SaveAttrs(Boolean CheckVersion)
        {
            if (_LanguageDependant != null)
            {
                // Saved first so that its ID exists before it is copied into the record.
                _LanguageDependant.Save();
                // The ID is copied only when the object is not UNCHANGED.
                if (SaveState != EnumSaveState.UNCHANGED)
                    _Attributes.IDLanguageDependant = _LanguageDependant.IDLanguageDependant;
            }

            // The current-language texts are saved after their LanguageDependant.
            if (_SelectedLangAttrs != null)
                _SelectedLangAttrs.Save(CheckVersion);

            // Writes the property's own record.
            base.SaveAttrs(CheckVersion);

            // Only collections that were loaded are saved, after the property's own record.
            if (_PropertyInPropertyGroups != null)
                _PropertyInPropertyGroups.SaveCollection(CheckVersion);
            if (_ProductSaveRules != null)
                _ProductSaveRules.SaveCollection(CheckVersion);
            if (_PropertyTextValues != null)
                _PropertyTextValues.SaveCollection(CheckVersion);

            // Ulozim defaultni hodnotu a zmenim si na ni referenci a ulozim znovu
            if (_DefaultPropertyTextValue != null)
            {
                // The default value is saved, its ID is read back through the
                // DefaultPropertyTextValue getter, and the record is written a second time.
                // Without this second write, a default value inserted during this save would not
                // be referenced by the stored record.
                _DefaultPropertyTextValue.Save(CheckVersion);
                IDDefaultPropertyTextValue = DefaultPropertyTextValue.IDPropertyTextValue;
                base.SaveAttrs(CheckVersion);
            }
        }

        /// <summary>
        /// Static, so one cached label is shared by all Property instances.
        /// </summary>
        private static string _primaryKeyLabelLower;

        protected override string GetPrimaryKeyLabelLower()
        {
            // An empty or null result is never cached, so the base method runs again on each call
            // until it returns text.
            if (!string.IsNullOrEmpty(_primaryKeyLabelLower))
                return _primaryKeyLabelLower;
            _primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
            return _primaryKeyLabelLower;
        }


        [ExchangeAttrs(true, "LanguageDependant", "LanguageDependant")]
        public LanguageAttrsCollection LanguageAttrs
        {
            // Reading this forces the LanguageDependant to load, then casts its text collection.
            get { return (LanguageAttrsCollection)this.LanguageDependant.LanguageAttrs; }
        }
        #endregion


        /// <summary>
        /// After the base refresh, the cached language texts, the default value, the
        /// LanguageDependant and the collections are set to null, so the next read loads them
        /// again.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();
            this._SelectedDefaultTextValue = null;
            _SelectedLangAttrs = null;
            _DefaultLangAttrs = null;

            this._DefaultPropertyTextValue = null;
            this._LanguageDependant = null;
            this._PropertyInPropertyGroups = null;
            this._ProductSaveRules = null;
            this._PropertyTextValues = null;
        }

        /// <summary>
        /// Same clearing as Refresh, done after the base refresh has been awaited.
        /// </summary>
        public override async Task RefreshAsync()
        {
            await base.RefreshAsync();
            this._SelectedDefaultTextValue = null;
            _SelectedLangAttrs = null;
            _DefaultLangAttrs = null;

            this._DefaultPropertyTextValue = null;
            this._LanguageDependant = null;
            this._PropertyInPropertyGroups = null;
            this._ProductSaveRules = null;
            this._PropertyTextValues = null;
        }
        #region LanugageAttrs

        private LanguageAttrs _SelectedLangAttrs;
        private LanguageAttrs _DefaultLangAttrs = null;

        /// <summary>
        /// Resolved again whenever nothing is cached or the cached texts belong to a language other
        /// than the active one, so switching the active language swaps texts on the next read. The
        /// result may be null.
        /// </summary>
        public LanguageAttrs SelectedLangAttrs
        {
            get
            {
                if (_SelectedLangAttrs == null || !(_SelectedLangAttrs.IDLanguage == _BusinessCore.ActiveLanguage.IDLanguage))
                   SetLangAttrs(_BusinessCore.ActiveLanguage);

                return _SelectedLangAttrs;
            }
        }

        /// <summary>
        /// Throws EActiveLanguageNotSet when there is no active language.
        /// </summary>
        private void SetLangAttrs(Language language)
        {
            if (_BusinessCore.ActiveLanguage != null)
            {
                if (_SelectedLangAttrs == null || !(_SelectedLangAttrs.IDLanguage == language.IDLanguage))
                {
                    // The lookup path is prefixed with this object's property name. An empty name
                    // gives "SelectedLangAttrs", and a name X gives "X.SelectedLangAttrs".
                    String propname = this.GetThisPropertyName();
                    propname = (propname == String.Empty) ? "SelectedLangAttrs" : propname + ".SelectedLangAttrs";
                    // Texts supplied with the object data are tried first, and a null key there
                    // leaves the field null.
                    if (IsExistsPropertyObjectData(propname))
                    {
                        try
                        {
                            _SelectedLangAttrs = new LanguageAttrs(this._BusinessCore, _ObjectData, propname);
                        }
                        catch (EPrimaryKeyIsNull)
                        {
                            _SelectedLangAttrs = null;
                        }
                    }
                    
                    // If the data gave nothing, or gave another language, the texts are loaded
                    // through the LanguageDependant. EObjectNotInserted or EdbItmNotExists leaves
                    // the field null.
                    if (_SelectedLangAttrs == null || !(_SelectedLangAttrs.IDLanguage == language.IDLanguage))
                    {
                        try
                        {
                            _SelectedLangAttrs = new LanguageAttrs(_BusinessCore, this.LanguageDependant, language);
                        }
                        catch (EObjectNotInserted)
                        {
                            _SelectedLangAttrs = null;
                        }
                        catch (EdbItmNotExists)
                        {
                            _SelectedLangAttrs = null;
                        }
                    }
                }
            }
            else
                throw new EActiveLanguageNotSet();
        }


        /// <summary>
        /// Loaded once while non-null. Unlike SelectedLangAttrs, it is not checked again for a
        /// change of language.
        /// </summary>
        public LanguageAttrs DefaultLangAttrs
        {
            get
            {
                if (_DefaultLangAttrs == null)
                    SetDefLangAttrs(_BusinessCore.GetDefaultLanguage());
                return _DefaultLangAttrs;
            }
        }


        /// <summary>
        /// Throws EActiveLanguageNotSet when GetDefaultLanguage returns null.
        /// </summary>
        private void SetDefLangAttrs(Language language)
        {
            if (_BusinessCore.GetDefaultLanguage() != null)
            {
                if (_DefaultLangAttrs == null || !(_DefaultLangAttrs.IDLanguage == language.IDLanguage))
                {

                    String propname = this.GetThisPropertyName();
                    propname = (propname == String.Empty) ? "DefaultLanguageAttrs" : propname + ".DefaultLanguageAttrs";
                    // Unlike SetLangAttrs, the LanguageDependant lookup runs only when no object
                    // data exists under "DefaultLanguageAttrs". If that data exists but has a null
                    // key, the field stays null.
                    if (IsExistsPropertyObjectData(propname))
                    {
                        try
                        {
                            _DefaultLangAttrs = new LanguageAttrs(this._BusinessCore, _ObjectData, propname);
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
                            _DefaultLangAttrs = new LanguageAttrs(this._BusinessCore, this.LanguageDependant, language);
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
            else
                throw new EActiveLanguageNotSet();
        }
        #endregion

        #region PropertyTextValue

        private PropertyTextValueCollection _PropertyTextValues = null;
        private PropertyTextValue _DefaultPropertyTextValue;

        private PropertyTextValueLangAttrs _SelectedDefaultTextValue;
        /// <summary>
        /// Loaded only when null. The getter does not compare the cached entry's language with the
        /// active one.
        /// </summary>
        public PropertyTextValueLangAttrs SelectedDefaultTextValue
        {
            get
            {
                if (_SelectedDefaultTextValue == null)
                    SetDefaultTextValueAttrs(_BusinessCore.ActiveLanguage);
                return _SelectedDefaultTextValue;
            }
        }

        /// <summary>
        /// Throws EActiveLanguageNotSet without an active language. It builds from object data
        /// under "SelectedDefaultTextValue" when present, else from DefaultPropertyTextValue for
        /// the given language. Neither constructor call is wrapped in a catch, so any exception
        /// reaches the caller.
        /// </summary>
        private void SetDefaultTextValueAttrs(Language language)
        {
            if (_BusinessCore.ActiveLanguage != null)
            {
                if (_SelectedDefaultTextValue == null || !(_SelectedDefaultTextValue.IDLanguage == language.IDLanguage))
                {
                    String propname = this.GetThisPropertyName();
                    propname = (propname == String.Empty) ? "SelectedDefaultTextValue" : propname + ".SelectedDefaultTextValue";
                    if (IsExistsPropertyObjectData(propname))
                        _SelectedDefaultTextValue = new PropertyTextValueLangAttrs(this._BusinessCore, _ObjectData, propname);
                    else
                        _SelectedDefaultTextValue = new PropertyTextValueLangAttrs(this._BusinessCore, this.DefaultPropertyTextValue, language);
                }
            }
            else
                throw new EActiveLanguageNotSet();
        }


        private PropertyTextValueLangAttrs _DefaultDefaultTextValue;
        /// <summary>
        /// Default-language counterpart of SelectedDefaultTextValue. It is loaded once while
        /// non-null.
        /// </summary>
        public PropertyTextValueLangAttrs DefaultDefaultTextValue
        {
            get
            {
                if (_DefaultDefaultTextValue == null)
                    SetDefaultDefaultTextValueAttrs(_BusinessCore.GetDefaultLanguage());
                return _DefaultDefaultTextValue;
            }
        }

        /// <summary>
        /// Throws EActiveLanguageNotSet when there is no default language. It follows
        /// SetDefLangAttrs: object data under "DefaultDefaultTextValue" if present, else the
        /// default text value for the language. EObjectNotInserted or EdbItmNotExists leaves the
        /// field null.
        /// </summary>
        private void SetDefaultDefaultTextValueAttrs(Language language)
        {
            if (_BusinessCore.GetDefaultLanguage() != null)
            {
                if (_DefaultDefaultTextValue == null || !(_DefaultDefaultTextValue.IDLanguage == language.IDLanguage))
                {
                    String propname = this.GetThisPropertyName();
                    propname = (propname == String.Empty) ? "DefaultDefaultTextValue" : propname + ".DefaultDefaultTextValue";
                    if (IsExistsPropertyObjectData(propname))
                    {
                        try
                        {
                            _DefaultDefaultTextValue = new PropertyTextValueLangAttrs(this._BusinessCore, _ObjectData, propname);
                        }
                        catch (EPrimaryKeyIsNull)
                        {
                            _DefaultDefaultTextValue = null;
                        }
                    }
                    else
                    {
                        try
                        {
                            _DefaultDefaultTextValue = new PropertyTextValueLangAttrs(this._BusinessCore, this.DefaultPropertyTextValue, language);
                        }
                        catch (EObjectNotInserted)
                        {
                            _DefaultDefaultTextValue = null;
                        }
                        catch (EdbItmNotExists)
                        {
                            _DefaultDefaultTextValue = null;
                        }
                    }
                }
            }
            else
                throw new EActiveLanguageNotSet();
        }
        #endregion

        #region Prace s LanguageAttrs
        /// <summary>
        /// Int32.MinValue means nothing has been cached yet.
        /// </summary>
        private Int32 _LangID = Int32.MinValue;
        private LanguageAttrs _LanguageAttrs = null;

        /// <summary>
        /// Single-entry cache keyed by language ID. Calls with IDs 1, 1, 2 load, reuse and then
        /// load again, and the third call replaces the entry for 1.
        /// </summary>
        public LanguageAttrs GetLanguageAttrs(Int32 IDLanguage)
        {
            if (_LangID == IDLanguage)
            {
                return _LanguageAttrs;
            }
            else
            {
                _LanguageAttrs = this.LanguageDependant.GetLanguageAttrs(IDLanguage);
                _LangID = IDLanguage;
                return _LanguageAttrs;
            }
        }
        #endregion

        #region Kolekce
        /// <summary>
        /// First access creates a PropertyTextValueForPropertyCollection and stores it in the
        /// shared field.
        /// </summary>
        [ExchangeAttrs(false, "Property")]
        public PropertyTextValueCollection PropertyTextValues
        {
            get
            {
                if (_PropertyTextValues == null)
                    _PropertyTextValues = new PropertyTextValueForPropertyCollection(this._BusinessCore, "PropertyTextValues", this);

                return _PropertyTextValues;
            }
        }

        /// <summary>
        /// Returns the same cached collection as PropertyTextValues, but only when Type is
        /// VALUELIST; for any other type it returns null.
        /// </summary>
        [ExchangeAttrs(false, "Property")]
        public PropertyTextValueCollection PossiblePropertyTextValues
        {
            get
            {
                if (Type == (int)EnumPropertyType.VALUELIST)
                {
                    if (_PropertyTextValues == null)
                        _PropertyTextValues = new PropertyTextValueForPropertyCollection(this._BusinessCore, "PropertyTextValues", this);

                    return _PropertyTextValues;
                }
                return null;
            }
        }
        #endregion

        //>>BPROP>>
		public string FriendlyName {get;set;}
		//<<BPROP<<


        public LanguageAttrs AddLanguageAttrs(Language Language)
        {
            // A linear search by IDLanguage returns the existing entry, so repeated calls for one
            // language yield the same object. Otherwise a new entry is created and added.
            for (Int32 i = 0; i < this.LanguageAttrs.Count; i++)
            {
                if (this.LanguageAttrs[i].IDLanguage == Language.IDLanguage)
                    return this.LanguageAttrs[i];
            }

            LanguageAttrs langAttrs = new LanguageAttrs(this._BusinessCore, this.LanguageDependant, Language, true);
            this.LanguageAttrs.Add(langAttrs);
            return langAttrs;
        }

        /// <summary>
        /// Returns the existing membership for that group ID, or creates one for this property and
        /// adds it.
        /// </summary>
        public PropertyInPropertyGroup AddPropertyToPropertyGroup(PropertyGroup propertyGroup)
        {
            for (Int32 i = 0; i < this.PropertyInPropertyGroups.Count; i++)
            {
                if (PropertyInPropertyGroups[i].IDPropertyGroup == propertyGroup.IDPropertyGroup)
                    return PropertyInPropertyGroups[i];
            }

            PropertyInPropertyGroup propertyInPropertyGroup = new PropertyInPropertyGroup(this._BusinessCore, this, propertyGroup, true);
            this.PropertyInPropertyGroups.Add(propertyInPropertyGroup);
            return propertyInPropertyGroup;
        }

        /// <summary>
        /// Always appends a new value, with no duplicate check. A null argument leaves Value as the
        /// constructor set it.
        /// </summary>
        public PropertyTextValue AddNewPropertyTextValueToProperty(String Value)
        {
            PropertyTextValue textValue = new PropertyTextValue(this._BusinessCore, this);
            if (Value != null)
                textValue.Value = Value;
            this.PropertyTextValues.Add(textValue);
            return textValue;
        }

        /// <summary>
        /// Skips the add when an entry already present returns true from Compare. The
        /// DefaultPropertyTextValue setter uses this path.
        /// </summary>
        private void AddPropertyTextValueToProperty(PropertyTextValue textValue)
        {
            for (Int32 i = 0; i < this.PropertyTextValues.Count; i++)
            {
                if (this.PropertyTextValues[i].Compare(textValue))
                    return;
            }
            this.PropertyTextValues.Add(textValue);
        }

        /// <summary>
        /// Starts from the base state, and any related part reporting other than UNCHANGED turns
        /// the result into CHANGED. For example, base UNCHANGED plus text values CHANGED gives
        /// CHANGED. All four parts are written every time.
        /// </summary>
        protected override EnumSaveState GetPropertiesState()
        {
            EnumSaveState result = base.GetPropertiesState();
            result = (WriteSinglePropertyToSaveInfos(this._LanguageDependant, "LanguageDependant") == EnumSaveState.UNCHANGED ? result : EnumSaveState.CHANGED);
            result = (WriteCollectionToSaveInfos(this._PropertyInPropertyGroups, "PropertyInPropertyGroups") == EnumSaveState.UNCHANGED ? result : EnumSaveState.CHANGED);
            result = (WriteCollectionToSaveInfos(this._ProductSaveRules, "ProductSaveRules") == EnumSaveState.UNCHANGED ? result : EnumSaveState.CHANGED);
            result = (WriteCollectionToSaveInfos(this._PropertyTextValues, "PropertyTextValues") == EnumSaveState.UNCHANGED ? result : EnumSaveState.CHANGED);
            return result;
        }

        /// <summary>
        /// Znovu zkontroluje validitu polozek.
        /// Vrací True, pokud byla provedena aktualizace základního objektu.
        /// Lze pomocí tohoto getteru testovat validitu objektu.
        /// eg: if (obj.ReCheckItemValidity())
        ///		logger.DebugInfo("Opravenena:" + obj.ToString());
        /// </summary>
        public override bool ReCheckItemValidity()
        {
            bool result = false;


            // The check runs only when a default text value ID is set.
            if (this.IDDefaultPropertyTextValue != Int32.MinValue)
            {
                if (this.IsInValidISObjectBase(typeof(PropertyTextValue), this.IDDefaultPropertyTextValue))
                {
                    // Clearing through the setter also resets the stored ID to Int32.MinValue.
                    this.DefaultPropertyTextValue = null;
                    result = true;
                }
            }

            // The text values are checked only if the collection was already loaded.
            if (this._PropertyTextValues != null)
                if (this.PropertyTextValues.ReCheckItemsValidity())
                {
                    result = true;
                }

            return result;
        }

        public override void PrepareForUpdate()
        {
            base.PrepareForUpdate();

            // Reading the default value here may load it before it is prepared too.
            if (DefaultPropertyTextValue != null)
                DefaultPropertyTextValue.PrepareForUpdate();
        }

        /// <summary>
        /// Returns the default matching Type, boxed: DATE and DATETIME give DefaultDate, LOGICAL
        /// gives DefaultBool, and NUMERIC and INT give DefaultNumber. STRING and VALUELIST give the
        /// default text's Value or String.Empty. Any other type code, such as an interval type,
        /// gives String.Empty. For example, Type NUMERIC with DefaultNumber 2.5 returns a boxed
        /// 2.5.
        /// </summary>
        public object DefaultValue
        {
            get
            {
                switch (this.Type)
                {
                    case ((short)EnumPropertyType.DATE):
                        return this.DefaultDate;
                    case ((short)EnumPropertyType.DATETIME):
                        return this.DefaultDate;
                    case (short)EnumPropertyType.LOGICAL:
                        return this.DefaultBool;
                    case (short)EnumPropertyType.NUMERIC:
                        return this.DefaultNumber;
                    case (short)EnumPropertyType.INT:
                        return this.DefaultNumber;
                    case (short)EnumPropertyType.STRING:
                        return (this.DefaultPropertyTextValue != null) ? this.DefaultPropertyTextValue.Value : String.Empty;
                    case (short)EnumPropertyType.VALUELIST:
                        return (this.DefaultPropertyTextValue != null) ? this.DefaultPropertyTextValue.Value : String.Empty;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Pokud je object prave INSERTovan, tak se vlozi do nej nejake default hodnoty.
        /// Tato metoda NEnastavuje hodnoty u novych objektu, coz je zpusobeno rozdilnym timto
        /// objektu a ostatnich ISObject. U techto objektu se hodnoty vytvareji okamzite pri zavolani
        /// konstruktoru. U tohoto objektu chvili (v metode) Save, kdy se testuje, zda se ukladat menny
        /// objekt (LanguageDependent) i jeho jazyková objektu (LanguageAttrs) nebo ne.
        /// </summary>
        public override void PrefillValues()
        {
            // Nastavim tip na enumeraci
            if ((this._SaveState == EnumSaveState.INSERTED))
            {
                // Acts only on INSERTED objects. It adds texts for the active language when one is
                // set, and writes Type straight to the record without going through SetAttrribute.
                if (this._BusinessCore.ActiveLanguage != null)
                    AddLanguageAttrs(this._BusinessCore.ActiveLanguage);
                this._Attributes.Type = (short)EnumPropertyType.VALUELIST;
            }
        }

        public override void CopyLangTexts(Language lang)
        {
            // Delegates to the LanguageDependant, loading it first if needed.
            this.LanguageDependant.CopyLangTexts(lang);
        }

        public override bool ExistLangTexts(Language lang)
        {
            return this.LanguageDependant.ExistLangTexts(lang);
        }

        /// <summary>
        /// The record is replaced only when objAttrs carries a PropertyAttributes instance. The
        /// base method runs only when there are child entries.
        /// </summary>
        protected override void SetObjectAttributes(ObjectAttributes objAttrs)
        {
            //>>BPROP>>
			if(objAttrs!=null && objAttrs.Attributes is MicroCore.Catalogue.Properties.PropertyAttributes) this._Attributes = objAttrs.Attributes as MicroCore.Catalogue.Properties.PropertyAttributes;
			//<<BPROP<<
            #region ChildObjects

            //>>BPROP>>
			if(objAttrs.children != null && objAttrs.children.Count>0) base.SetObjectAttributes(objAttrs);
			//<<BPROP<<
            #endregion
        }


        /// <summary>
        /// Asynchronous load of a property by its primary key
        /// </summary>
        internal static async Task<Property> GetByPrimaryKeyAsync(BusinessCore businessCore, int idProperty)
        {
            // Built through the new-object constructor, which creates a fresh LanguageDependant,
            // and then filled by an asynchronous load by key.
            Property obj = new Property(businessCore);
            await obj.LoadByPrimaryKeyAsync(idProperty);
            return obj;
        }

    }
}
