/*
 * Holds one level's texts for one language and moves them between the database, a cache and the
 * rest of the business layer. A row is found by level and language in one of two ways: through
 * LoadByForeignKeys in the constructor, or through LoadByBindObjects, which first tries a cached
 * primary key and falls back to a module read. CreateNew turns a missing row into an unsaved
 * object. Loaded string columns pass through SetAttributeValue, and a short load reads only a
 * reduced field list built when the type loads. Before a changed object is saved, friendly names
 * may be regenerated, and FriendlyName keeps its pre-change value for FriendlyNameChanged.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using System.Reflection;
using Quaretix.InShop.Misc.Exceptions;
using System.Linq;
using Quaretix.InShop.MicroCore.Catalogue.Levels;
using Quaretix.InShop.MicroCore.Catalogue.Products;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Per-language texts of one category: name, SEO fields, friendly URL and banner.
    /// </summary>
    public class LevelLangAttrs : BaseBusinessObject
    {
        /// <summary>
        /// Guards the building of both field lists and of _config; the field lists reach it from
        /// their own static initializers.
        /// </summary>
        private static object _initLock = new object();
        /// <summary>
        /// Both field lists are built once per type, when the class is loaded.
        /// </summary>
        private static EnhFieldInfo[] _attrFieldInfos = initAttrFieldInfos(false);

        private static EnhFieldInfo[] _shortAttrFieldInfos = initAttrFieldInfos(true);

        /// <summary>
        /// Stays null until CreateAttributes runs; every property reads and writes the object's
        /// values through this one instance.
        /// </summary>
        LevelLangAttributes _Attributes;

        /// <summary>
        /// Cached related objects; the Level and Language getters fill them on demand from the
        /// stored ids, and CreateNew sets them directly.
        /// </summary>
        Level _Level;
        Language _Language;
        /// <summary>
        /// Null until FriendlyName is first assigned; FriendlyNameChanged treats null as no change.
        /// </summary>
        string _prevFriendlyName;

        /// <summary>
        /// Hands the base class the same instance the properties use, so loads and saves work on
        /// one set of values.
        /// </summary>
        protected override MicroCore.BaseAttributes Attributes
        {
            get
            {
                return _Attributes;
            }
        }
        /// <summary>
        /// Shared by all instances; filled on the first call and reused after that.
        /// </summary>
        static string _primaryKeyLabelLower;

        /// <summary>
        /// The null check keeps an existing instance, so a second call does not drop values already
        /// loaded.
        /// </summary>
        protected override void CreateAttributes()
        {
            if(this._Attributes == null)
                _Attributes = new LevelLangAttributes();
        }       

        /// <summary>
        /// The catalogue's level module; LoadByBindObjects casts it to LevelModule to read a row by
        /// level and language.
        /// </summary>
        protected override BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Catalogue.Levels.Level;
        }

        /// <summary>
        /// A null or empty stored value counts as not yet computed, so the base method is asked
        /// again; any other result stays in the static field for all instances.
        /// </summary>
        protected override string GetPrimaryKeyLabelLower() {
            if (!string.IsNullOrEmpty(_primaryKeyLabelLower))
                return _primaryKeyLabelLower;
            _primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
            return _primaryKeyLabelLower;
        }
        /// <summary>
        /// Construction by primary key, by object data and by key objects is done entirely by the
        /// base class.
        /// </summary>
        public LevelLangAttrs(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }
        public LevelLangAttrs(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

        /// <summary>
        /// Creates an object with no ids set; Level and Language can then each be assigned once.
        /// </summary>
        internal LevelLangAttrs(BusinessCore inBusinessCore) : base(inBusinessCore) { }
        /// <summary>
        /// Loads the row for the level and language; with CreateNewIfNotExists a missing row
        /// becomes a new unsaved object instead of an exception.
        /// </summary>
        internal LevelLangAttrs(BusinessCore inBusinessCore, Level inLevel, Language inLanguage, bool CreateNewIfNotExists)
            : base(inBusinessCore)
        {

            // Both objects are needed; either one null throws ENullObject.
            if (inLevel == null || inLanguage == null) throw new ENullObject();
            // int.MinValue marks an unsaved id, and with no stored id there is nothing to look up
            // in the database.
            if ((inLevel.IDLevel != int.MinValue) && (inLanguage.IDLanguage != int.MinValue))
            {

                // Names and values pair by position: intIDLanguage with the language id,
                // intIDLevel with the level id.
                string[] fNames = { "intIDLanguage", "intIDLevel" };
                object[] fValues = { inLanguage.IDLanguage, inLevel.IDLevel };

                try
                {
                    // This path reads by foreign keys directly and never consults the primary-key
                    // cache that LoadByBindObjects uses.
                    this.LoadByForeignKeys(fNames, fValues);
                }
                catch (EdbItmNotExists ex)
                {
                    // Without CreateNewIfNotExists, the not-found exception is thrown on to the
                    // caller.
                    if (CreateNewIfNotExists)
                        CreateNew(inLevel, inLanguage);
                    else
                        throw ex;
                }
            }
            else
            {
                // Here at least one id is int.MinValue, so the only outcomes are a new object or
                // EObjectNotInserted.
                if (CreateNewIfNotExists)
                    CreateNew(inLevel, inLanguage);
                else
                    throw new EObjectNotInserted();
            }
        }

        public LevelLangAttrs(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        { }
        public LevelLangAttrs(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, object[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        { }

        /// <summary>
        /// Looks in the cache for the primary key first; only on a miss does it read by level and
        /// language from the database, and on success it stores both the key and the data.
        /// </summary>
        void LoadByBindObjects(Level inLevel, Language inLanguage, bool CreateNewIfNotExists)
        {
            RESULT_STATE State = RESULT_STATE.FAILED;
            // int.MinValue means no cached key.
            int primaryKey = LoadPrimaryKeyForBindsFromCache(inLevel.IDLevel, inLanguage.IDLanguage);
            if (primaryKey == int.MinValue) {
                // LSResult receives the data read by the module call below.
                BaseData LSResult = AssignDataToMicroCore();
                LevelModule ModLevel = (LevelModule)Get_Module();
                // The procedure configured as ByBindObjects supplies two things: the SQL name
                // passed to the read and, after a hit, the table mapping.
                SimpleProcedure SProcedure = this.GetProcedure("ByBindObjects");
                State = ModLevel.ReadLevelLangAttrsByLevelAndLanguage(inLevel.IDLevel, inLanguage.IDLanguage, SProcedure.SqlName, LSResult);

                if (State == RESULT_STATE.ITEM_DATA_LOADED)
                {
                    // The mapping is applied first, and the prefix and primary key are then taken
                    // from the same LSResult.
                    LSResult.Data.Tables = SProcedure.MappedTables;
                    _Prefix = GetDataPrefix(LSResult);
                    this.SetPrimaryKey(LSResult.Data);
                    _Language = inLanguage;
                    _Level = inLevel;
                    // Must come after SetPrimaryKey, because the value cached is read back from
                    // Attributes.GetPrimaryKey(); a later load for the same pair then skips the
                    // module read.
                    SavePrimaryKeyForBindsFromCache(inLevel.IDLevel, inLanguage.IDLanguage);
                    SaveDataToCache(LSResult.Data);
                }
                else
                {
                    // Only a missing row can become a new object. Any other state, or a missing
                    // row without creation, becomes the exception from GetExceptionByResult.
                    if (State == RESULT_STATE.ITEM_DOESNT_EXISTS && CreateNewIfNotExists)
                    {
                        CreateNew(inLevel, inLanguage);
                    }
                    else
                        throw _BusinessCore.GetExceptionByResult(State);
                }
            }
            else
                LoadByPrimaryKey(primaryKey);
        }



        /// <summary>
        /// Only fills the two ids and marks the object INSERTED; nothing is written until it is
        /// saved.
        /// </summary>
        private void CreateNew(Level inLevel, Language inLanguage)
        {
            // Both the objects and the ids are set, so the Level and Language getters start from
            // these objects.
            _Language = inLanguage;
            _Level = inLevel;

            this._Attributes.IDLanguage = inLanguage.IDLanguage;
            this._Attributes.IDLevel = inLevel.IDLevel;
            _SaveState = EnumSaveState.INSERTED;
        }

        private int LoadPrimaryKeyForBindsFromCache(int IDLevel, int IDLanguage)
        {
            // Built from the runtime type, so a subclass gets cache entries separate from this
            // class.
            string strKey = GetType().ToString().ToUpper();
            // The key holds the upper-case type name, and the sub-key is "level__language", e.g.
            // "12__3".
            strKey = string.Format("$$__{0}_ByBinds_&_", strKey);
            object cacheData = _BusinessCore.Cache.Get(strKey, IDLevel.ToString() + "__" + IDLanguage.ToString());
            // An entry that is not a boxed int reads the same as a missing one: no cached key.
            if (cacheData != null && cacheData is int)
                return (int)cacheData;
            else
                return int.MinValue;
        }

        /// <summary>
        /// Stores this object's primary key under the same key and sub-key that
        /// LoadPrimaryKeyForBindsFromCache builds; the two formats must stay in step or every
        /// lookup misses.
        /// </summary>
        private void SavePrimaryKeyForBindsFromCache(int IDLevel, int IDLanguage)
        {
            string strKey = GetType().ToString().ToUpper();
            strKey = string.Format("$$__{0}_ByBinds_&_", strKey);
            // The cached key expires 20 minutes after it is stored.
            _BusinessCore.Cache.Add(strKey, IDLevel.ToString() + "__" + IDLanguage.ToString(), this.Attributes.GetPrimaryKey(), (int)Quaretix.InShop.Misc.Cache.CacheManager.EnumCachePriority.normal, DateTime.Now.AddMinutes(20));
        }

        /// <summary>
        /// Friendly names are generated before base.SaveAttrs is called, so the generated values
        /// are already in the attributes when the save runs.
        /// </summary>
        protected override void SaveAttrs(bool CheckVersion)
        {
            if (SaveState != EnumSaveState.UNCHANGED)
            {
                // Friendly names are regenerated only for changed objects, and only when a URL
                // manager exists and generation is enabled.
                if (_BusinessCore.FriendlyUrlManager != null && !_BusinessCore.GenerateAutoFriendlyNameDisabled)
                {
                    _BusinessCore.FriendlyUrlManager.GenerateAutoFriendlyNames(this);
                }
            }

            // Runs for every save state, including UNCHANGED.
            base.SaveAttrs(CheckVersion);
        }

        /// <summary>
        /// With onlyShortData, only Name, IDLevel, IDLanguage, IDRow, FriendlyName and
        /// AutoFriendlyName are kept, for short loads.
        /// </summary>
        static EnhFieldInfo[] initAttrFieldInfos(bool onlyShortData)
        {
            // The lock object is checked for null because this runs from the static field
            // initializers, which run in textual order.
            if (_initLock == null)
                _initLock = new object();
            // The same lock also wraps the fill of _config in GetConfig.
            lock (_initLock)
            {

                List<EnhFieldInfo> efInfo = new List<EnhFieldInfo>();
                Type type = typeof(LevelLangAttributes);

                // GetFields() with no binding flags returns only public fields, so private members
                // of LevelLangAttributes never enter either list.
                FieldInfo[] fInfos = type.GetFields();

                foreach (FieldInfo fInfo in fInfos)
                {

                    // Names are matched case-sensitively; a field renamed in LevelLangAttributes
                    // would no longer appear in the short list.
                    if (!onlyShortData || fInfo.Name.Equals("Name") || fInfo.Name.Equals("IDLevel") || fInfo.Name.Equals("IDLanguage") || fInfo.Name.Equals("IDRow") || fInfo.Name.Equals("FriendlyName") || fInfo.Name.Equals("AutoFriendlyName"))
                    {
                        EnhFieldInfo efinfo = new EnhFieldInfo(fInfo);
                        efInfo.Add(efinfo);
                    }
                }

                // The array ends up in a static field shared by all instances.
                return efInfo.ToArray();
            }
        }

        protected override IEnumerable<FieldInfo> GetAttributeFields()
        {
            // Short-data loads read only the reduced field set.
            if (_ObjectData != null && this._ObjectData.OnlyShortData)
                return _shortAttrFieldInfos;
            // Also used when no object data is attached.
            return _attrFieldInfos;
        }

        private static BusinessObjectConfig _config;

        /// <summary>
        /// Vráci práva obejktu. <see cref="BusinessObjectConfig"/>
        /// </summary>
        /// <returns></returns>
        public override BusinessObjectConfig GetConfig()
        {
            // The null check sits outside the lock, so once _config is filled, calls return it
            // without locking.
            if (_config == null)
            {
                lock (_initLock)
                {
                    // The result is shared by every instance of this type.
                    _config = base.GetConfig();
                }
            }

            return _config;
        }

        protected override void SetAttributeValue(FieldInfo fInfo, object colData)
        {
            // Non-string fields are left to the base class; only strings take the branch below.
            if (fInfo.FieldType != typeof(string))
            {
                base.SetAttributeValue(fInfo, colData);
            }
            else
            {

                // A non-string value, including DB null, becomes an empty string, so string fields
                // are never null after a load.
                string val = string.Empty;
                // For example, DBNull or an int gives string.Empty, while a stored "Shoes" is kept
                // as is.
                if (colData is String)
                    val = (string)colData;

                // String fields not listed here are ignored.
                switch (fInfo.Name)
                {
                    case "Name":
                        _Attributes.Name = val;
                        break;
                    case "Description":
                        _Attributes.Description = val;
                        break;
                    case "Keywords":
                        _Attributes.Keywords = val;
                        break;
                    case "EnhancedDescription":
                        _Attributes.EnhancedDescription = val;
                        break;
                    case "Title":
                        _Attributes.Title = val;
                        break;
                    case "PageDescription":
                        _Attributes.PageDescription = val;
                        break;
                    case "FriendlyName":
                        _Attributes.FriendlyName = val;
                        break;
                    case "AutoFriendlyName":
                        _Attributes.AutoFriendlyName = val;
                        break;
                    case "Text1":
                        _Attributes.Text1 = val;
                        break;
                    case "Text2":
                        _Attributes.Text2 = val;
                        break;
                    case "Text3":
                        _Attributes.Text3 = val;
                        break;
                    case "Text4":
                        _Attributes.Text4 = val;
                        break;
                    case "Text5":
                        _Attributes.Text5 = val;
                        break;
                    case "Banner":
                        _Attributes.Banner = val;
                        break;
                    // IDBanner is written directly here, without the clearing rule the Banner
                    // setter applies.
                    case "IDBanner":
                        _Attributes.IDBanner = val;
                        break;
                    case "OldUrl":
                        _Attributes.OldUrl = val;
                        break;

                }
            }
        }

        //--------------------------------------------
        #region Properties
        //--------------------------------------------
        [ExchangeAttrs(true)]
        public string Name
        {
            get
            {
                // Each getter calls CheckAttributes with its field name before reading the field,
                // as in the rest of this region.
                CheckAttributes("Name");
                return _Attributes.Name;
            }
            // SetAttrribute receives the field by ref and returns a value that is then stored in
            // the same field; the other setters follow this pattern.
            set { _Attributes.Name = SetAttrribute<string>(ref _Attributes.Name, value); }
        }

        /// <summary>
        /// Goes through the Language property, so the language may be loaded from IDLanguage on
        /// first use.
        /// </summary>
        public string GetLangCode()
        {
            return Language.Code;
        }

        [ExchangeAttrs(true)]
        public string Keywords
        {
            get
            {
                CheckAttributes("Keywords");
                return _Attributes.Keywords;
            }
            set { _Attributes.Keywords = SetAttrribute<string>(ref _Attributes.Keywords, value); }
        }
        
        [ExchangeAttrs(true)]
        public string Banner
        {
            get
            {
                CheckAttributes("Banner");
                return _Attributes.Banner;
            }
            set
            { 
                _Attributes.Banner = SetAttrribute<string>(ref _Attributes.Banner, value);
                // Clearing the banner also clears its id, so the id never points to a removed
                // banner.
                if(string.IsNullOrEmpty(_Attributes.Banner))
                    IDBanner = string.Empty;
            }
        }
        [ExchangeAttrs(true)]
        public string IDBanner
        {
            get
            {
                CheckAttributes("IDBanner");
                return _Attributes.IDBanner;
            }
            set
            {
                // Setting IDBanner directly does not change Banner.
                _Attributes.IDBanner = SetAttrribute<string>(ref _Attributes.IDBanner, value);
            }
        }

        [ExchangeAttrs(true)]
        public bool Disabled
        {
            get
            {
                CheckAttributes("Disabled");
                return _Attributes.Disabled;
            }
            set { _Attributes.Disabled = SetAttrribute<bool>(ref _Attributes.Disabled, value); }
        }

        [ExchangeAttrs(true)]
        public string Description
        {
            get
            {
                CheckAttributes("Description");
                return _Attributes.Description;
            }
            set { _Attributes.Description = SetAttrribute<string>(ref _Attributes.Description, value); }
        }  
        
        [ExchangeAttrs(true)]
        public string EnhancedDescription
        {
            get
            {
                CheckAttributes("EnhancedDescription");
                return _Attributes.EnhancedDescription;
            }
            set { _Attributes.EnhancedDescription = SetAttrribute<string>(ref _Attributes.EnhancedDescription, value); }
        }

        public string FriendlyName
        {
            get {
                this.CheckAttributes("FriendlyName");
                return this._Attributes.FriendlyName;
            }
            set
            {
                // Called before the previous value is captured, so the captured name is the loaded
                // one.
                this.CheckAttributes("FriendlyName");
                // Keeps the first value seen before any change, so FriendlyNameChanged compares
                // against that loaded value even after several assignments.
                if(string.IsNullOrEmpty(this._prevFriendlyName))
                    this._prevFriendlyName = this._Attributes.FriendlyName ?? string.Empty;
                this._Attributes.FriendlyName =
                    this.SetAttrribute<string>(ref this._Attributes.FriendlyName, value);
            }
        }

        public bool FriendlyNameChanged {
            // False until the setter has run, since _prevFriendlyName is null before that. For
            // example, with "shoes" loaded, setting "boots" and then "shoes" gives false, because
            // the captured value stays "shoes".
            get { return this._prevFriendlyName != null && this.FriendlyName != this._prevFriendlyName; }
        }

        public string AutoFriendlyName
        {
            get
            {
                CheckAttributes("AutoFriendlyName");
                return _Attributes.AutoFriendlyName;
            }
            // Changes here are not tracked the way FriendlyName changes are;
            // AutoFriendlyNameChanged is a separate flag.
            set { _Attributes.AutoFriendlyName = SetAttrribute<string>(ref _Attributes.AutoFriendlyName, value); }
        }


        public string OldUrl
        {
            get
            {
                CheckAttributes("OldUrl");
                return _Attributes.OldUrl;
            }
            set { _Attributes.OldUrl = SetAttrribute<string>(ref _Attributes.OldUrl, value); }
        }

        /// <summary>
        /// Title, PageDescription, OldUrl, the Text fields and both friendly names carry no
        /// ExchangeAttrs attribute, unlike Name or Keywords.
        /// </summary>
        public string Title
        {
            get
            {
                CheckAttributes("Title");
                return _Attributes.Title;
            }
            set { _Attributes.Title = SetAttrribute<string>(ref _Attributes.Title, value); }
        }

        public string PageDescription
        {
            get
            {
                CheckAttributes("PageDescription");
                return _Attributes.PageDescription;
            }
            set { _Attributes.PageDescription = SetAttrribute<string>(ref _Attributes.PageDescription, value); }
        }

        /// <summary>
        /// Text1 to Text5 are plain string columns with the same load and set rules as Name.
        /// </summary>
        public string Text1
        {
            get
            {
                CheckAttributes("Text1");
                return _Attributes.Text1;
            }
            set { _Attributes.Text1 = SetAttrribute<string>(ref _Attributes.Text1, value); }
        }


        public string Text2
        {
            get
            {
                CheckAttributes("Text2");
                return _Attributes.Text2;
            }
            set { _Attributes.Text2 = SetAttrribute<string>(ref _Attributes.Text2, value); }
        }


        public string Text3
        {
            get
            {
                CheckAttributes("Text3");
                return _Attributes.Text3;
            }
            set { _Attributes.Text3 = SetAttrribute<string>(ref _Attributes.Text3, value); }
        }


        public string Text4
        {
            get
            {
                CheckAttributes("Text4");
                return _Attributes.Text4;
            }
            set { _Attributes.Text4 = SetAttrribute<string>(ref _Attributes.Text4, value); }
        }


        public string Text5
        {
            get
            {
                CheckAttributes("Text5");
                return _Attributes.Text5;
            }
            set { _Attributes.Text5 = SetAttrribute<string>(ref _Attributes.Text5, value); }
        }

        /// <summary>
        /// Read-only here; the id is set only by the Level setter, CreateNew or loading.
        /// </summary>
        public int IDLevel
        {
            get
            {
                CheckAttributes("IDLevel");
                return _Attributes.IDLevel;
            }
        }

        public int IDLanguage
        {
            get
            {
                CheckAttributes("IDLanguage");
                return _Attributes.IDLanguage;
            }
        }

        /// <summary>
        /// Unlike the other ids, this getter makes no CheckAttributes call.
        /// </summary>
        public int IDRow
        {
            get
            {
                return _Attributes.IDRow;
            }
        }

        /// <summary>
        /// Uroven, ke ktere atributy patri. 
        /// Lze je pouze zadat, ne zmenit!
        /// </summary>
        public Level Level
        {
            // The object returned is stored back in _Level, so later reads reuse it.
            get { return _Level = (Level)GetPropertyValue("Level", _Level, IDLevel); }
            // Set only while the level id is unassigned; after that, assignments are ignored.
            set { if (_Attributes.IDLevel == int.MinValue) _Level = (Level)SetProperty(_Level, value, ref _Attributes.IDLevel, (value != null) ? value.IDLevel : int.MinValue); }
        }

        [ExchangeAttrs(true)]
        public Language Language
        {
            // As with Level, the result is kept in _Language for later reads.
            get { return _Language = (Language)GetPropertyValue("Language", _Language, IDLanguage); }
            // Like Level, the language can be set only once.
            set { if (_Attributes.IDLanguage == int.MinValue) _Language = (Language)SetProperty(_Language, value, ref _Attributes.IDLanguage, (value != null) ? value.IDLanguage : int.MinValue); }
        }

        #endregion properties

        

        /// <summary>
        /// A plain flag with no logic behind it; unlike FriendlyNameChanged, it is not derived from
        /// stored values.
        /// </summary>
        public bool AutoFriendlyNameChanged { get; set; }
    }
}
