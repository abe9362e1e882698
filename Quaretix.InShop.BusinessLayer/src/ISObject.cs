/*
 * Defines a stored record of typed extra data attached to an ISObject, with five slots each of
 * int, double, date and text plus a code and a name, along with its per-language text rows and the
 * collections that hold both. ISObjectInfo keeps its column values in a private attributes object
 * whose int.MinValue and DATETIME_NULL_VALUE defaults mark unset values, and GetValue reports
 * those as null. Localized texts live in ISObjectInfoLangAttrs rows keyed by IDISObjectInfo and
 * IDLanguage. The Lang* properties read the active language's row, fall back to the default
 * language's row, and on write create the active-language row through AddNewLanguageAttrs. Saving
 * writes the info's own attributes first and then, if the LangAttrs collection was ever created,
 * the language rows, in both the sync and async paths.
 */
using System;
using System.Reflection;
using System.Threading.Tasks;

using Quaretix.InShop.MicroCore;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer {
    public class ISObjectInfo : BaseBusinessObject, ISaveAsyncBusinessObject {
         /// <summary>
         /// Column storage for one ISObjectInfo row; the base class reaches it only through the
         /// Attributes override, and every public property reads or writes one of these fields.
         /// </summary>
         private class ISObjectInfoAttributes : BaseAttributes {
            /// <summary>
            /// int.MinValue is the "no value" marker for every int field here; GetValue turns it
            /// into null.
            /// </summary>
            public int IDISObjectInfo = int.MinValue;
            public int IDISObject = int.MinValue;
            public int InfoType = int.MinValue;
            public string Guid = string.Empty;
            public int Int1 = int.MinValue;
            public int Int2 = int.MinValue;
            public int Int3 = int.MinValue;
            public int Int4 = int.MinValue;
            public int Int5 = int.MinValue;

            /// <summary>
            /// The double slots use the same int.MinValue marker, stored as exactly -2147483648.0,
            /// so the double check in GetValue matches an untouched slot.
            /// </summary>
            public double Num1 = int.MinValue;
            public double Num2 = int.MinValue;
            public double Num3 = int.MinValue;
            public double Num4 = int.MinValue;
            public double Num5 = int.MinValue;

            /// <summary>
            /// Dates start at DBEngine.DATETIME_NULL_VALUE, which GetValue also reports as null.
            /// </summary>
            public DateTime Date1 = DBEngine.DATETIME_NULL_VALUE;
            public DateTime Date2 = DBEngine.DATETIME_NULL_VALUE;
            public DateTime Date3 = DBEngine.DATETIME_NULL_VALUE;
            public DateTime Date4 = DBEngine.DATETIME_NULL_VALUE;
            public DateTime Date5 = DBEngine.DATETIME_NULL_VALUE;

            public string Code = string.Empty;
            public string Name = string.Empty;
            public string Text1 = string.Empty;
            public string Text2 = string.Empty;
            public string Text3 = string.Empty;
            public string Text4 = string.Empty;
            public string Text5 = string.Empty;
            /// <summary>
            /// IDISObjectInfo is the primary key, so the base class fills it through this method
            /// and IDISObjectInfo has no public setter.
            /// </summary>
            public override void SetPrimaryKey(int Value) {
                IDISObjectInfo = Value;
            }

            public override int GetPrimaryKey() {
                return IDISObjectInfo;
            }
        }

         /// <summary>
         /// Plain value bag taken by the Info-based constructor; its defaults equal the attribute
         /// defaults, so a slot the caller leaves alone is copied across as "no value".
         /// </summary>
         public class Info {
             public int Int1 = int.MinValue;
             public int Int2 = int.MinValue;
             public int Int3 = int.MinValue;
             public int Int4 = int.MinValue;
             public int Int5 = int.MinValue;
             public double Num1 = int.MinValue;
             public double Num2 = int.MinValue;
             public double Num3 = int.MinValue;
             public double Num4 = int.MinValue;
             public double Num5 = int.MinValue;
             public DateTime Date1 = DBEngine.DATETIME_NULL_VALUE;
             public DateTime Date2 = DBEngine.DATETIME_NULL_VALUE;
             public DateTime Date3 = DBEngine.DATETIME_NULL_VALUE;
             public DateTime Date4 = DBEngine.DATETIME_NULL_VALUE;
             public DateTime Date5 = DBEngine.DATETIME_NULL_VALUE;
             public string Code = string.Empty;
             public string Name = string.Empty;
             public string Text1 = string.Empty;
             public string Text2 = string.Empty;
             public string Text3 = string.Empty;
             public string Text4 = string.Empty;
             public string Text5 = string.Empty;
        }

        /// <summary>
        /// Created by CreateAttributes; the constructors write into it right after the base
        /// constructor, so they depend on it already existing by then.
        /// </summary>
        private ISObjectInfoAttributes _Attributes;
        /// <summary>
        /// Cached owner object, set when the owner is passed in; the ISObject getter hands it to
        /// GetPropertyValue together with IDISObject.
        /// </summary>
        private ISObject _ISObject;

        protected override void CreateAttributes() {
			_Attributes = new ISObjectInfoAttributes();
        }

        protected override BaseAttributes Attributes {
            get { return _Attributes; }
        }


        /// <summary>
        /// Finds the info row for this owner, info type and guid, or prepares a new one. Example:
        /// owner ID 7, type 3, guid "a" loads by the foreign-key columns intIDISObject, intInfoType
        /// and strGuid with values 7, 3, "a".
        /// </summary>
        public ISObjectInfo(BusinessCore core, ISObject inOwner, int infoType, string guid, bool CreateNewIfNotExists)
            : base(core) {
            if (inOwner == null)
                throw new ENullObject();

            // An owner that has no ID yet cannot have stored infos, so the lookup is skipped; the
            // result is a new row when creation is allowed, otherwise EObjectNotInserted.
            if (inOwner.IDISObject != int.MinValue) {
                string[] props = { "intIDISObject", "intInfoType", "strGuid" };
                object[] values = { inOwner.IDISObject, infoType, guid };
                try {
                    LoadByForeignKeys(props, values);
                }
                catch (EdbItmNotExists) {
                    // When the row is missing and creation is not allowed, the EdbItmNotExists is
                    // not rethrown; the object is left with its default attributes and nothing
                    // marked for insert.
                    if (CreateNewIfNotExists)
                        CreateNew(inOwner, infoType, guid);
                }
            }
            else if (CreateNewIfNotExists)
                CreateNew(inOwner, infoType, guid);
            else
                throw new EObjectNotInserted();
        }

        /// <summary>
        /// Always builds a new unsaved info from the given values, with a freshly generated guid;
        /// inOwner and data are dereferenced without a check, so both must be non-null.
        /// </summary>
        public ISObjectInfo(BusinessCore core, ISObject inOwner, int infoType, Info data)
            : base(core) {
            _ISObject = inOwner;
            // Copies the owner's current ID; for an owner not yet stored this is int.MinValue.
            _Attributes.IDISObject = inOwner.IDISObject;
            // The guid goes through the Guid property setter, while the remaining values are
            // written straight into the attributes object.
            this.Guid = System.Guid.NewGuid().ToString();
            _Attributes.InfoType = infoType;
            _Attributes.Int1 = data.Int1;
            _Attributes.Int2 = data.Int2;
            _Attributes.Int3 = data.Int3;
            _Attributes.Int4 = data.Int4;
            _Attributes.Int5 = data.Int5;
            _Attributes.Name = data.Name;
            _Attributes.Code = data.Code;
            _Attributes.Date1 = data.Date1;
            _Attributes.Date2 = data.Date2;
            _Attributes.Date3 = data.Date3;
            _Attributes.Date4 = data.Date4;
            _Attributes.Date5 = data.Date5;
            _Attributes.Num1 = data.Num1;
            _Attributes.Num2 = data.Num2;
            _Attributes.Num3 = data.Num3;
            _Attributes.Num4 = data.Num4;
            _Attributes.Num5 = data.Num5;
            _Attributes.Text1 = data.Text1;
            _Attributes.Text2 = data.Text2;
            _Attributes.Text3 = data.Text3;
            _Attributes.Text4 = data.Text4;
            _Attributes.Text5 = data.Text5;
            // Marks the object for insert on the next save, the same as CreateNew does.
            _SaveState = EnumSaveState.INSERTED;
        }



        /// <summary>
        /// Prepares a new row for the given owner, type and guid; all other slots keep their "no
        /// value" defaults.
        /// </summary>
        private void CreateNew(ISObject inOwner, int infoType, string guid) {
            _ISObject = inOwner;
            _Attributes.IDISObject = inOwner.IDISObject;
            _Attributes.InfoType= infoType;
            _Attributes.Guid = guid;

            _SaveState = EnumSaveState.INSERTED;
        }


        /// <summary>
        /// Loads an existing row by its primary key through the base class.
        /// </summary>
        public ISObjectInfo(BusinessCore core, int PrimaryKey)
            : base(core, PrimaryKey) { }

        /// <summary>
        /// Builds the object from already loaded object data under the given property path;
        /// SetLangAttrs uses the same pattern for the language rows.
        /// </summary>
        public ISObjectInfo(BusinessCore core, ObjectData objectData, string Property)
            : base(core, objectData, Property) { }

        /// <summary>
        /// Loads by the given key properties matched against the key objects.
        /// </summary>
        public ISObjectInfo(BusinessCore core, PropertyInfo[] props, BaseBusinessObject[] keyObjects)
            : base(core, props, keyObjects) { }

        /// <summary>
        /// Loads by the given key properties matched against plain key values.
        /// </summary>
        public ISObjectInfo(BusinessCore core, PropertyInfo[] props, object[] keyValues)
            : base(core, props, keyValues) { }

        /// <summary>
        /// Foreign key of the owning ISObject; the ISObject setter also writes it, so the two stay
        /// in step.
        /// </summary>
        public int IDISObject {
            get { CheckAttributes("IDISObject"); return _Attributes.IDISObject; }
            set { _Attributes.IDISObject = SetAttrribute(ref _Attributes.IDISObject, value); }
        }

        /// <summary>
        /// Read-only to callers; it is filled through SetPrimaryKey.
        /// </summary>
        public int IDISObjectInfo {
            get { CheckAttributes("IDISObjectInfo"); return _Attributes.IDISObjectInfo; }
        }

        /// <summary>
        /// druh
        /// hlavní kategorie: 
        ///     * příslušenství
        ///     * extra
        ///     * vlastnost
        ///     * hodnocení
        /// </summary>
        public int InfoType {
            get { CheckAttributes("InfoType"); return _Attributes.InfoType; }
            set { _Attributes.InfoType = SetAttrribute(ref _Attributes.InfoType, value); }
        }

        public string Guid {
            get { CheckAttributes("Guid"); return _Attributes.Guid; }
            set { _Attributes.Guid = SetAttrribute(ref _Attributes.Guid, value); }
        }

        /// <summary>
        /// Atribut1 dle typu info - int
        /// </summary>
        public int Int1 {
            get { CheckAttributes("Int1"); return _Attributes.Int1; }
            set { _Attributes.Int1 = SetAttrribute(ref _Attributes.Int1, value); }
        }

        /// <summary>
        /// Atribut2 dle typu info - int
        /// </summary>
        public int Int2 {
            get { CheckAttributes("Int2"); return _Attributes.Int2; }
            set { _Attributes.Int2 = SetAttrribute(ref _Attributes.Int2, value); }
        }

        /// <summary>
        /// Atribut3 dle typu infa - int
        /// </summary>
        public int Int3 {
            get { CheckAttributes("Int3"); return _Attributes.Int3; }
            set { _Attributes.Int3 = SetAttrribute(ref _Attributes.Int3, value); }
        }

        /// <summary>
        /// Atribut4 dle typu info - int
        /// </summary>
        public int Int4 {
            get { CheckAttributes("Int4"); return _Attributes.Int4; }
            set { _Attributes.Int4 = SetAttrribute(ref _Attributes.Int4, value); }
        }


        /// <summary>
        /// Atribut5 dle typu info - int
        /// </summary>
        public int Int5 {
            get { CheckAttributes("Int5"); return _Attributes.Int5; }
            set { _Attributes.Int5 = SetAttrribute(ref _Attributes.Int5, value); }
        }

        /// <summary>
        /// Atribut1 dle typu info - double
        /// </summary>
        public double Num1 {
            get { CheckAttributes("Num1"); return _Attributes.Num1; }
            set { _Attributes.Num1 = SetAttrribute(ref _Attributes.Num1, value); }
        }

        /// <summary>
        /// Atribut2 dle typu info - double
        /// </summary>
        public double Num2 {
            get { CheckAttributes("Num2"); return _Attributes.Num2; }
            set { _Attributes.Num2 = SetAttrribute(ref _Attributes.Num2, value); }
        }

        /// <summary>
        /// Atribut3 dle typu infa - double
        /// </summary>
        public double Num3 {
            get { CheckAttributes("Num3"); return _Attributes.Num3; }
            set { _Attributes.Num3 = SetAttrribute(ref _Attributes.Num3, value); }
        }

        /// <summary>
        /// Atribut4 dle typu info - double
        /// </summary>
        public double Num4 {
            get { CheckAttributes("Num4"); return _Attributes.Num4; }
            set { _Attributes.Num4 = SetAttrribute(ref _Attributes.Num4, value); }
        }


        /// <summary>
        /// Atribut5 dle typu info - double
        /// </summary>
        public double Num5 {
            get { CheckAttributes("Num5"); return _Attributes.Num5; }
            set { _Attributes.Num5 = SetAttrribute(ref _Attributes.Num5, value); }
        }


        /// <summary>
        /// Atribut dle typu info - datum / čas
        /// </summary>
        public DateTime Date1 {
            get { CheckAttributes("Date1"); return _Attributes.Date1; }
            set { _Attributes.Date1 = SetAttrribute(ref _Attributes.Date1, value); }
        }

        /// <summary>
        /// Atribut dle typu info - datum / čas
        /// </summary>
        public DateTime Date2 {
            get { CheckAttributes("Date2"); return _Attributes.Date2; }
            set { _Attributes.Date2 = SetAttrribute(ref _Attributes.Date2, value); }
        }

        /// <summary>
        /// Atribut dle typu info - datum / čas
        /// </summary>
        public DateTime Date3 {
            get { CheckAttributes("Date3"); return _Attributes.Date3; }
            set { _Attributes.Date3 = SetAttrribute(ref _Attributes.Date3, value); }
        }

        /// <summary>
        /// Atribut dle typu info - datum / čas
        /// </summary>
        public DateTime Date4 {
            get { CheckAttributes("Date4"); return _Attributes.Date4; }
            set { _Attributes.Date4 = SetAttrribute(ref _Attributes.Date4, value); }
        }

        /// <summary>
        /// Atribut dle typu info - datum / čas
        /// </summary>
        public DateTime Date5 {
            get { CheckAttributes("Date5"); return _Attributes.Date5; }
            set { _Attributes.Date5 = SetAttrribute(ref _Attributes.Date5, value); }
        }

        /// <summary>
        /// Kód ...
        /// </summary>
        public string Code {
            get { CheckAttributes("Code"); return _Attributes.Code; }
            set { _Attributes.Code = SetAttrribute(ref _Attributes.Code, value); }
        }

        /// <summary>
        /// Jméno ...
        /// </summary>
        public string Name {
            get { CheckAttributes("Name"); return _Attributes.Name; }
            set { _Attributes.Name = SetAttrribute(ref _Attributes.Name, value); }
        }

        /// <summary>
        /// Atribut1 dle typu info - text
        /// </summary>
        public string Text1 {
            get { CheckAttributes("Text1"); return _Attributes.Text1; }
            set { _Attributes.Text1 = SetAttrribute(ref _Attributes.Text1, value); }
        }

        public string Text2 {
            get { CheckAttributes("Text2"); return _Attributes.Text2; }
            set { _Attributes.Text2 = SetAttrribute(ref _Attributes.Text2, value); }
        }

        public string Text3 {
            get { CheckAttributes("Text3"); return _Attributes.Text3; }
            set { _Attributes.Text3 = SetAttrribute(ref _Attributes.Text3, value); }
        }

        public string Text4 {
            get { CheckAttributes("Text4"); return _Attributes.Text4; }
            set { _Attributes.Text4 = SetAttrribute(ref _Attributes.Text4, value); }
        }

        public string Text5 {
            get { CheckAttributes("Text5"); return _Attributes.Text5; }
            set { _Attributes.Text5 = SetAttrribute(ref _Attributes.Text5, value); }
        }

        public ISObject ISObject {
            // Passes both the cached owner and its ID, so GetPropertyValue has the ID to work with
            // when nothing is cached.
            get { return (ISObject)GetPropertyValue("ISObject", _ISObject, IDISObject); }
            // Writes the owner and its IDISObject together; value.IDISObject is read before
            // SetProperty is called, so assigning null throws.
            set { _ISObject = (ISObject)SetProperty(_ISObject, value, ref _Attributes.IDISObject, value.IDISObject); }
        }


        #region LangAttrs
        /// <summary>
        /// Navrací kolekci všech jazykových atributů pro aktuální objekt.
        /// </summary>
        [ExchangeAttrs(true, "ISObjectInfo")]
        public ISObjectInfoLangAttrsCollection LangAttrs {
            // Lazily creates the collection of language rows owned by this info. Until something
            // touches LangAttrs, _AllLangAttrs stays null and saving skips language rows entirely.
            get {
                if (_AllLangAttrs == null)
                    _AllLangAttrs = new ISObjectInfoLangAttrsCollection(_BusinessCore, "ISObjectInfoLangAttrs", this);
                return _AllLangAttrs;
            }
        }

        /// <summary>
        /// Vrací/nastavuje lokalizovaný název
        /// </summary>
        public string LangName {
            // Reads the active language's row, then the default language's row, and returns an
            // empty string when neither exists.
            get {
                if (SelectedLangAttrs != null)
                    return SelectedLangAttrs.Name;
                else if (DefaultLangAttrs != null)
                    return DefaultLangAttrs.Name;
                return string.Empty;
            }
            set {
                // Writing in a language that has no row yet creates one through
                // AddNewLanguageAttrs, which also adds it to LangAttrs so it is saved with this
                // info.
                if (SelectedLangAttrs == null)
                    _SelectedLangAttrs = (ISObjectInfoLangAttrs)AddNewLanguageAttrs(_BusinessCore.ActiveLanguage);
                SelectedLangAttrs.Name = value;
            }
        }

        /// <summary>
        /// LangText1 through LangText5 repeat the LangName pattern for the text slots: same
        /// fallback on read, same row creation on write.
        /// </summary>
        public string LangText1 {
            get {
                if (SelectedLangAttrs != null)
                    return SelectedLangAttrs.Text1;
                else if (DefaultLangAttrs != null)
                    return DefaultLangAttrs.Text1;
                return string.Empty;
            }
            set {
                if (SelectedLangAttrs == null)
                    _SelectedLangAttrs = (ISObjectInfoLangAttrs)AddNewLanguageAttrs(_BusinessCore.ActiveLanguage);
                SelectedLangAttrs.Text1 = value;
            }
        }

        public string LangText2 {
            get {
                if (SelectedLangAttrs != null)
                    return SelectedLangAttrs.Text2;
                else if (DefaultLangAttrs != null)
                    return DefaultLangAttrs.Text2;
                return string.Empty;
            }
            set {
                if (SelectedLangAttrs == null)
                    _SelectedLangAttrs = (ISObjectInfoLangAttrs)AddNewLanguageAttrs(_BusinessCore.ActiveLanguage);
                SelectedLangAttrs.Text2 = value;
            }
        }

        public string LangText3 {
            get {
                if (SelectedLangAttrs != null)
                    return SelectedLangAttrs.Text3;
                else if (DefaultLangAttrs != null)
                    return DefaultLangAttrs.Text3;
                return string.Empty;
            }
            set {
                if (SelectedLangAttrs == null)
                    _SelectedLangAttrs = (ISObjectInfoLangAttrs)AddNewLanguageAttrs(_BusinessCore.ActiveLanguage);
                SelectedLangAttrs.Text3 = value;
            }
        }

        public string LangText4 {
            get {
                if (SelectedLangAttrs != null)
                    return SelectedLangAttrs.Text4;
                else if (DefaultLangAttrs != null)
                    return DefaultLangAttrs.Text4;
                return string.Empty;
            }
            set {
                if (SelectedLangAttrs == null)
                    _SelectedLangAttrs = (ISObjectInfoLangAttrs)AddNewLanguageAttrs(_BusinessCore.ActiveLanguage);
                SelectedLangAttrs.Text4 = value;
            }
        }

        public string LangText5 {
            get {
                if (SelectedLangAttrs != null)
                    return SelectedLangAttrs.Text5;
                else if (DefaultLangAttrs != null)
                    return DefaultLangAttrs.Text5;
                return string.Empty;
            }
            set {
                if (SelectedLangAttrs == null)
                    _SelectedLangAttrs = (ISObjectInfoLangAttrs)AddNewLanguageAttrs(_BusinessCore.ActiveLanguage);
                SelectedLangAttrs.Text5 = value;
            }
        }
        #endregion LangAttrs


        #region protected
        /// <summary>
        /// Lazily created list of all language rows; SaveAttrs and GetPropertiesState use it only
        /// when it is not null.
        /// </summary>
        ISObjectInfoLangAttrsCollection _AllLangAttrs = null;
        /// <summary>
        /// Cache for the active language's row; null means not loaded or not found.
        /// </summary>
        ISObjectInfoLangAttrs _SelectedLangAttrs = null;
        /// <summary>
        /// Cache for the default language's row, filled by SetDefaultLangAttrs.
        /// </summary>
        ISObjectInfoLangAttrs _DefaultLangAttrs = null;

        /// <summary>
        /// Reloads whenever the cache is empty or belongs to another language than the active one.
        /// Example: cached row for language 1, active language switched to 2, so SetLangAttrs runs
        /// for language 2 and may leave the cache null if no row exists.
        /// </summary>
        private ISObjectInfoLangAttrs SelectedLangAttrs {
            get {
                if ((_SelectedLangAttrs == null) || (_SelectedLangAttrs.IDLanguage != _BusinessCore.ActiveLanguage.IDLanguage))
                    SetLangAttrs(_BusinessCore.ActiveLanguage);
                return _SelectedLangAttrs;
            }
        }

        /// <summary>
        /// Returns the cached default-language row, loading it through SetDefaultLangAttrs with the
        /// core's default language when the cache is empty or its language ID differs from the
        /// active one.
        /// </summary>
        private ISObjectInfoLangAttrs DefaultLangAttrs {
            get {
                if ((_DefaultLangAttrs == null) || (_DefaultLangAttrs.IDLanguage != _BusinessCore.ActiveLanguage.IDLanguage))
                    SetDefaultLangAttrs(_BusinessCore.GetDefaultLanguage());
                return _DefaultLangAttrs;
            }
        }

        /// <summary>
        /// Finds this info's row for the given language without creating one. It first tries object
        /// data preloaded under the SelectedLangAttrs path, then falls back to a database lookup,
        /// and leaves _SelectedLangAttrs null when no row exists.
        /// </summary>
        private void SetLangAttrs(Language language) {
            // An unset active language stops here with EActiveLanguageNotSet.
            if (_BusinessCore.ActiveLanguage != null) {
                if ((_SelectedLangAttrs == null) || (_SelectedLangAttrs.IDLanguage != language.IDLanguage)) {
                    string propName = GetThisPropertyName();
                    // Builds the data path for preloaded rows: an empty own path gives
                    // "SelectedLangAttrs", an own path "X" gives "X.SelectedLangAttrs".
                    propName = (propName == string.Empty) ? "SelectedLangAttrs" : propName + ".SelectedLangAttrs";
                    if (IsExistsPropertyObjectData(propName)) {
                        try {
                            _SelectedLangAttrs = new ISObjectInfoLangAttrs(_BusinessCore, _ObjectData, propName);
                        }
                        catch (EPrimaryKeyIsNull) {
                            // Preloaded data without a key means no row came with the data; the
                            // cache is cleared so the database lookup below runs.
                            _SelectedLangAttrs = null;
                        }
                        catch (Exception ex) {
                            // Any other load failure is rethrown with the info ID and language ID
                            // added to the message, keeping the original as the inner exception.
                            throw new Exception("Chyba při načítání jazykových atributů v ISObjectInfo: " + ex.Message + ", IDISObjectInfo=" + IDISObjectInfo + ", IDLanguage=" + language.IDLanguage, ex);
                        }
                    }
                    // Runs when there was no preloaded data, when it had no key, or when it
                    // belonged to another language.
                    if ((_SelectedLangAttrs == null) || (_SelectedLangAttrs.IDLanguage != language.IDLanguage)) {
                        try {
                            // false means lookup only: a missing row or an info or language
                            // without an ID ends up as null, and LangName then falls back to the
                            // default language.
                            _SelectedLangAttrs = new ISObjectInfoLangAttrs(_BusinessCore, this, language, false);
                        }
                        catch (EObjectNotInserted) {
                            _SelectedLangAttrs = null;
                        }
                        catch (EdbItmNotExists) {
                            _SelectedLangAttrs = null;
                        }

                    }

                }
            }
            else
                throw new EActiveLanguageNotSet();
        }

        /// <summary>
        /// Same lookup as SetLangAttrs but for the default-language cache, using the
        /// "DefaultLevelLangAttrs" data path.
        /// </summary>
        private void SetDefaultLangAttrs(Language language) {
            if (_BusinessCore.ActiveLanguage != null) {
                if ((_DefaultLangAttrs == null) || (_DefaultLangAttrs.IDLanguage != language.IDLanguage)) {
                    string propName = GetThisPropertyName();
                    propName = (propName == string.Empty) ? "DefaultLevelLangAttrs" : propName + ".DefaultLevelLangAttrs";
                    // Unlike SetLangAttrs, the database lookup runs only when no preloaded data
                    // exists for the path; preloaded data without a key just leaves the cache
                    // null, and other load errors are not wrapped.
                    if (IsExistsPropertyObjectData(propName)) {
                        try {
                            _DefaultLangAttrs = new ISObjectInfoLangAttrs(_BusinessCore, _ObjectData, propName);
                        }
                        catch (EPrimaryKeyIsNull) {
                            _DefaultLangAttrs = null;
                        }
                    }
                    else {
                        try {
                            // Lookup only, as in SetLangAttrs; missing rows or missing IDs give
                            // null.
                            _DefaultLangAttrs = new ISObjectInfoLangAttrs(_BusinessCore, this, language, false);
                        }
                        catch (EObjectNotInserted) {
                            _DefaultLangAttrs = null;
                        }
                        catch (EdbItmNotExists) {
                            _DefaultLangAttrs = null;
                        }

                    }

                }
            }
            else
                throw new EActiveLanguageNotSet();
        }
        #endregion protected


        /// <summary>
        /// přidá nové jazykové atributy pro jazyk 'inLanguage'
        /// </summary>
        /// <param name="inLanguage"></param>
        /// <returns></returns>
        public BaseBusinessObject AddNewLanguageAttrs(Language inLanguage) {
            // Returns the row for the language, creating and adding one when absent, so repeated
            // calls for the same language give the same row. The linear search also matches
            // IDISObjectInfo; for an unsaved info both sides hold int.MinValue, so a row added
            // earlier is still found.
            ISObjectInfoLangAttrs lsItem = null;
            for (int i = 0; i < LangAttrs.Count; i++) {
                if (LangAttrs[i].IDLanguage == inLanguage.IDLanguage && LangAttrs[i].IDISObjectInfo == this.IDISObjectInfo) {
                    lsItem = LangAttrs[i];
                    break;
                }
            }
            if (lsItem == null) {
                // With true, the constructor either loads an existing stored row or prepares a new
                // one; either way it is added to LangAttrs so the next save includes it.
                lsItem = new ISObjectInfoLangAttrs(_BusinessCore, this, inLanguage, true);
                LangAttrs.Add(lsItem);
            }
            return lsItem;
        }


        /// <summary>
        /// Vrací jazykové atributy pro daný jazyk
        /// </summary>
        /// <param name="lang"></param>
        /// <returns></returns>
        public ISObjectInfoLangAttrs GetLangAttrs(Language lang) {
            // Tries the requested language first, then the core's default language; the result is
            // null when neither row is in the collection.
            ISObjectInfoLangAttrs lAttrs = LangAttrs.FindValueByLanguage(lang.IDLanguage);
            if (lAttrs == null)
                lAttrs = LangAttrs.FindValueByLanguage(_BusinessCore.GetDefaultLanguageID());
            return lAttrs;
        }

        /// <summary>
        /// Vrací jazykové atributy pro daný jazyk
        /// </summary>
        /// <param name="IDLanguage"></param>
        /// <returns></returns>
        public ISObjectInfoLangAttrs GetLangAttrs(int IDLanguage) {
            // Exact language only, no fallback; null when the collection has no row for that ID.
            return LangAttrs.FindValueByLanguage(IDLanguage);
        }


        #region override
        /// <summary>
        /// Reports the "no value" markers as null so callers see empty values instead of the
        /// markers. Example: an untouched Num2 holds -2147483648.0 and comes back as null, while
        /// Int1 = 0 comes back as 0.
        /// </summary>
        public override object GetValue(string Name) {
            object retVal = base.GetValue(Name);
            if (retVal != null) {
                if (retVal is Int32 && (int)retVal == int.MinValue)
                    return null;
                // The double marker is compared exactly; -2147483648.0 is representable exactly,
                // so an untouched slot always matches, while a computed value near it would not.
                if (retVal is Double && (double)retVal == int.MinValue)
                    return null;
                // A date equal to DBEngine.DATETIME_NULL_VALUE is likewise treated as unset.
                if (retVal is DateTime && (DateTime)retVal == DBEngine.DATETIME_NULL_VALUE)
                    return null;
            }
            return retVal;
        }
        #endregion

        #region override Save
        protected override void SaveAttrs(bool CheckVersion) {
            // The info's own row is saved first, and the language rows follow.
            base.SaveAttrs(CheckVersion);
            // Language rows are saved only when LangAttrs was ever accessed; rows never loaded are
            // left as stored.
            if (_AllLangAttrs != null) {
                _AllLangAttrs.SaveCollection(CheckVersion);
            }
           
        }
        /// <summary>
        /// Async twin of SaveAttrs with the same order; the language collection is awaited only
        /// after the base save completes.
        /// </summary>
        protected override async Task SaveAttrsAsync(bool CheckVersion) {
            await base.SaveAttrsAsync(CheckVersion);
            if (_AllLangAttrs != null) {
                await _AllLangAttrs.SaveCollectionAsync(CheckVersion);
            }

        }

        /// <summary>
        /// Combines the info's own change state with that of its language rows.
        /// </summary>
        protected override EnumSaveState GetPropertiesState() {
            EnumSaveState retVal = base.GetPropertiesState();
            // The collection is consulted only when the own fields are unchanged, so an edited
            // language text alone is enough to make the info count as changed.
            if (retVal == EnumSaveState.UNCHANGED) {
                if (_AllLangAttrs != null)
                    retVal = WriteCollectionToSaveInfos(_AllLangAttrs, "AllLangAttrs");
            }
            return retVal;
        }
        #endregion override
    }


    /// <summary>
    /// Collection of ISObjectInfo items with a lookup by code.
    /// </summary>
    public class ISObjectInfoCollection : BasicCollection {
        public ISObjectInfoCollection(BusinessCore core, string Name)
            : base(core, Name) { }
        /// <summary>
        /// Owner-bound constructor kept protected; the ForISObject subclass exposes it.
        /// </summary>
        protected ISObjectInfoCollection(BusinessCore core, string Name, ISObject owner)
            : base(core, Name, owner) { }

        public ISObjectInfoCollection(BasicCollection parentCollection)
            : base(parentCollection) { }

        #region public methods
        /// <summary>
        /// Vrátí položku s daným kódem
        /// </summary>
        /// <param name="code">unikátní kód</param>
        public ISObjectInfo FindByCode(string code) {
            // Linear scan that returns the first item whose Code equals the argument ignoring
            // case, or null when none matches.
            for (int i = 0; i < Count; i++ ) {
                ISObjectInfo pinfo = this[i] as ISObjectInfo;
                if (String.Compare(pinfo.Code, code, true) == 0)
                    return pinfo;
            }
            return null;
        }

        #endregion
    }

    /// <summary>
    /// Variant bound to one owning ISObject; it adds nothing beyond the public owner constructor.
    /// </summary>
    public class ISObjectInfoCollectionForISObject : ISObjectInfoCollection {
        public ISObjectInfoCollectionForISObject(BusinessCore core, string Name, ISObject owner)
            : base(core, Name, owner) { }

        public ISObjectInfoCollectionForISObject(BasicCollection parentCollection)
            : base(parentCollection) { }
    }


    /// <summary>
    /// Base collection for the ISObject-to-info link objects; it adds only constructors.
    /// </summary>
    public class ISObjectToISObjectInfoCollection : BasicCollection {
        public ISObjectToISObjectInfoCollection(BusinessCore core, string Name)
            : base(core, Name) { }
        protected ISObjectToISObjectInfoCollection(BusinessCore core, string Name, ISObject owner)
            : base(core, Name, owner) { }

        public ISObjectToISObjectInfoCollection(BasicCollection parentCollection)
            : base(parentCollection) { }

    }

    public class ISObjectToISObjectInfoCollectionForISObject : ISObjectToISObjectInfoCollection {
        public ISObjectToISObjectInfoCollectionForISObject(BusinessCore core, string Name, ISObject owner)
            : base(core, Name, owner) { }

        public ISObjectToISObjectInfoCollectionForISObject(BasicCollection parentCollection)
            : base(parentCollection) { }
    }

    /// <summary>
    /// Link collection whose items are ISObjectToProductInfo, with exchange-import handling and a
    /// lookup by product and type.
    /// </summary>
    public class ISObjectToProductInfoCollection : ISObjectToISObjectInfoCollection {
        public ISObjectToProductInfoCollection(BusinessCore core, string Name)
            : base(core, Name) { }
        protected ISObjectToProductInfoCollection(BusinessCore core, string Name, ISObject owner)
            : base(core, Name, owner) { }

        public ISObjectToProductInfoCollection(BasicCollection parentCollection)
            : base(parentCollection) { }

        /// <summary>
        /// Supplies the unique ID used to resolve a reference during exchange import. For the names
        /// "isobject2" and "product_isobject", compared ignoring case, it takes the UniqueID
        /// attribute of the PRODUCT node found under the current node and returns true.
        /// </summary>
        protected internal override bool IsSpecialAssociateUniqueIDForExchange(string name, System.Xml.XmlNode node, ref string Value) {
            if (string.Compare(name, "isobject2", true) == 0) {
                System.Xml.XmlElement element = Misc.General.StaticFunctions.GetNode(node, "PRODUCT") as System.Xml.XmlElement;
                // When no PRODUCT element is found, Value stays untouched and the method goes on
                // to return false.
                if (element != null) {
                    Value = element.GetAttribute("UniqueID");
                    return true;
                }
            }
            if (string.Compare(name, "product_isobject", true) == 0) {
                System.Xml.XmlElement element = Misc.General.StaticFunctions.GetNode(node, "PRODUCT") as System.Xml.XmlElement;
                if (element != null) {
                    Value = element.GetAttribute("UniqueID");
                    return true;
                }
            }
            // Every other name, or a missing PRODUCT element, returns false and leaves Value
            // unchanged.
            return false;
        }

        /// <summary>
        /// Returns the first item with the given info type whose product has the given ID, or null;
        /// the product is read only for items whose type already matches.
        /// </summary>
        internal ISObjectToProductInfo GetFirstValueForProduct(int IDProduct,int infoType){
            for (int i = 0; i < this.Count; i++) {
                ISObjectToProductInfo isobjInfo = this[i] as ISObjectToProductInfo;
                if (isobjInfo.InfoType == infoType) {
                    if (isobjInfo.Product.IDProduct == IDProduct) return isobjInfo;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Owner-bound variant of the product link collection; it adds nothing beyond the public owner
    /// constructor.
    /// </summary>
    public class ISObjectToProductInfoCollectionForISObject : ISObjectToProductInfoCollection {
        public ISObjectToProductInfoCollectionForISObject(BusinessCore core, string Name, ISObject owner)
            : base(core, Name, owner) { }

        public ISObjectToProductInfoCollectionForISObject(BasicCollection parentCollection)
            : base(parentCollection) { }
    }

    /// <summary>
    /// Stored per-language texts (name and Text1 to Text5) for one ISObjectInfo; each row is keyed
    /// by IDISObjectInfo and IDLanguage.
    /// </summary>
    public class ISObjectInfoLangAttrs : BaseBusinessObject, ISaveAsyncBusinessObject {
         private class ISObjectInfoLangAttrsAttributes : BaseAttributes {
            /// <summary>
            /// IDRow is the primary key, filled through SetPrimaryKey.
            /// </summary>
            public int IDRow = int.MinValue;
            public int IDISObjectInfo = int.MinValue;
            public int IDLanguage = int.MinValue;
            public string Name = string.Empty;
            public string Text1 = string.Empty;
            public string Text2 = string.Empty;
            public string Text3 = string.Empty;
            public string Text4 = string.Empty;
            public string Text5 = string.Empty;
            public override void SetPrimaryKey(int Value) {
                IDRow = Value;
            }

            public override int GetPrimaryKey() {
                return IDRow;
            }
        }

        /// <summary>
        /// Column storage for one language row, created by CreateAttributes.
        /// </summary>
        private ISObjectInfoLangAttrsAttributes _Attributes;
        /// <summary>
        /// Cached owning info, set by CreateNew or the ISObjectInfo setter.
        /// </summary>
        private ISObjectInfo _ISObjectInfo;
        /// <summary>
        /// Cached language, set by CreateNew or the Language setter.
        /// </summary>
        private Language _Language;

        protected override void CreateAttributes() {
			_Attributes = new ISObjectInfoLangAttrsAttributes();
        }

        protected override BaseAttributes Attributes {
            get { return _Attributes; }
        }


        /// <summary>
        /// Same pattern as the ISObjectInfo constructor. Both the owner and the language must
        /// already have IDs for a lookup, otherwise a new row is created or EObjectNotInserted is
        /// thrown. With a stored owner and language but no row and no create permission, the
        /// EdbItmNotExists exception is passed on to the caller.
        /// </summary>
        public ISObjectInfoLangAttrs(BusinessCore core, ISObjectInfo inOwner, Language inLanguage, bool CreateNewIfNotExists)
            : base(core) {
            if (inOwner == null || inLanguage == null)
                throw new ENullObject();

            // Both IDs must be real values before the database is queried; int.MinValue on either
            // side means the row cannot exist yet.
            if (inOwner.IDISObjectInfo != int.MinValue && inLanguage.IDLanguage != int.MinValue) {
                string[] props = { "intIDISObjectInfo", "intIDLanguage" };
                object[] values = { inOwner.IDISObjectInfo, inLanguage.IDLanguage };
                try {
                    LoadByForeignKeys(props, values);
                }
                catch (EdbItmNotExists) {
                    // Rethrowing here is what SetLangAttrs and SetDefaultLangAttrs catch to end up
                    // with a null cache.
                    if (CreateNewIfNotExists)
                        CreateNew(inOwner, inLanguage);
                    else
                        throw;
                }
            }
            else if (CreateNewIfNotExists)
                CreateNew(inOwner, inLanguage);
            else
                throw new EObjectNotInserted();
        }

        /// <summary>
        /// Prepares an unsaved row for the owner and language; all texts start empty.
        /// </summary>
        private void CreateNew(ISObjectInfo inOwner, Language inLanguage) {
            _Language = inLanguage;
            _ISObjectInfo = inOwner;
            // Copies the owner's ID as it is now; for an unsaved owner this is int.MinValue, which
            // AddNewLanguageAttrs relies on when it matches rows.
            _Attributes.IDISObjectInfo = inOwner.IDISObjectInfo;
            _Attributes.IDLanguage = inLanguage.IDLanguage;
            _SaveState = EnumSaveState.INSERTED;
        }


        public ISObjectInfoLangAttrs(BusinessCore core, int PrimaryKey)
            : base(core, PrimaryKey) { }

        public ISObjectInfoLangAttrs(BusinessCore core, ObjectData objectData, string Property)
            : base(core, objectData, Property) { }

        public ISObjectInfoLangAttrs(BusinessCore core, PropertyInfo[] props, BaseBusinessObject[] keyObjects)
            : base(core, props, keyObjects) { }

        public ISObjectInfoLangAttrs(BusinessCore core, PropertyInfo[] props, object[] keyValues)
            : base(core, props, keyValues) { }

        /// <summary>
        /// Foreign key to the owning info; the ISObjectInfo setter writes it as well.
        /// </summary>
        public int IDISObjectInfo {
            get { CheckAttributes("IDISObjectInfo"); return _Attributes.IDISObjectInfo; }
            set { _Attributes.IDISObjectInfo = SetAttrribute(ref _Attributes.IDISObjectInfo, value); }
        }

        /// <summary>
        /// Foreign key to the language; the Language setter writes it as well, and the lang-attrs
        /// lookups compare against it.
        /// </summary>
        public int IDLanguage {
            get { CheckAttributes("IDLanguage"); return _Attributes.IDLanguage; }
            set { _Attributes.IDLanguage = SetAttrribute(ref _Attributes.IDLanguage, value); }
        }

        /// <summary>
        /// Read-only primary key, filled through SetPrimaryKey.
        /// </summary>
        public int IDRow {
            get { CheckAttributes("IDRow"); return _Attributes.IDRow; }
        }

        public string Name {
            get { CheckAttributes("Name"); return _Attributes.Name; }
            set { _Attributes.Name = SetAttrribute(ref _Attributes.Name, value); }
        }

        public string Text1 {
            get { CheckAttributes("Text1"); return _Attributes.Text1; }
            set { _Attributes.Text1 = SetAttrribute(ref _Attributes.Text1, value); }
        }

        public string Text2 {
            get { CheckAttributes("Text2"); return _Attributes.Text2; }
            set { _Attributes.Text2 = SetAttrribute(ref _Attributes.Text2, value); }
        }

        public string Text3 {
            get { CheckAttributes("Text3"); return _Attributes.Text3; }
            set { _Attributes.Text3 = SetAttrribute(ref _Attributes.Text3, value); }
        }

        public string Text4 {
            get { CheckAttributes("Text4"); return _Attributes.Text4; }
            set { _Attributes.Text4 = SetAttrribute(ref _Attributes.Text4, value); }
        }

        public string Text5 {
            get { CheckAttributes("Text5"); return _Attributes.Text5; }
            set { _Attributes.Text5 = SetAttrribute(ref _Attributes.Text5, value); }
        }

        public ISObjectInfo ISObjectInfo {
            // Resolves the owning info from the cache or from IDISObjectInfo via GetPropertyValue.
            get { return (ISObjectInfo)GetPropertyValue("ISObjectInfo", _ISObjectInfo, IDISObjectInfo); }
            // Sets the owner and its ID together; value.IDISObjectInfo is read first, so null
            // throws.
            set { _ISObjectInfo = (ISObjectInfo)SetProperty(_ISObjectInfo, value, ref _Attributes.IDISObjectInfo, value.IDISObjectInfo); }
        }

        public Language Language {
            // Resolves the language from the cache or from IDLanguage via GetPropertyValue.
            get { return (Language)GetPropertyValue("Language", _Language, IDLanguage); }
            // Sets the language and IDLanguage together; a null value throws when its ID is read.
            set { _Language = (Language)SetProperty(_Language, value, ref _Attributes.IDLanguage, value.IDLanguage); }
        }
    }
}
