/*
 * Holds the per-instance state of the business layer core: the configuration read at construction,
 * the database engine, cache, logging and micro-core modules, and the active language, profile,
 * skin and session that the rest of the partial class reads. The constructor reads the config path
 * from the passed table, connects the micro core and snapshots the cache clear counter, so an
 * instance depends on those steps having finished. External IDs of imported objects are resolved
 * through a lazily filled cache with one dictionary per type and property, loaded either through a
 * READEXTIDBYPROP procedure or through a default column lookup. Change records collected during an
 * exchange are written inside one transaction, and the async variant retries a failed commit.
 * Flags for server, exchange, editing and import-from-server mode decide which lookup path runs
 * and which data parts may be partially updated.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.BusinessLayer.EventListener;
using Quaretix.InShop.BusinessLayer.FileRemoving;
using Quaretix.InShop.BusinessLayer.GDPR;
using Quaretix.InShop.BusinessLayer.TempProductReservations;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Misc.Logging;
using Quaretix.InShop.Misc.Xml;
using Quaretix.InShop.Modules;
using Quaretix.InShop.Modules.PriceModule;
using Quaretix.InShop.MicroCore;
using System.Data.SqlClient;

namespace Quaretix.InShop.BusinessLayer
{
    public partial class BusinessCore
    {
        public string CallingModule { get; set; } = String.Empty;
        public string CurrentEvent { get; set; } = String.Empty;
        /// <summary>
        /// Raised through CallAfterChangeObject after an object is saved or changed, so listeners
        /// receive the key, save state, CLR type and optional parent ID.
        /// </summary>
        public event ISObjectBase.AfterSaveHandler AfterChangeObject;

        /// <summary>
        /// Forwards the change notification to subscribers, and does nothing when no handler is
        /// attached.
        /// </summary>
        internal void CallAfterChangeObject(int Key, EnumSaveState actionState, Type objectType, int? ParentID)
        {
            if (AfterChangeObject != null)
                AfterChangeObject(Key, actionState, objectType, ParentID);
        }

        private Language _ActiveLanguage = null;
        private Quaretix.InShop.Modules.PriceModule.PriceModule _PriceModule = null;
        private Quaretix.InShop.Modules.OrderNumberConstructor _OrderNumber = null;
        private IInShopCryptoProvider _CryptoProvider = null;

        private DatabaseLayer.DBEngine _DBEngine;
        private Dictionary<int, ISObjectType> _isObjectTypeTable = new Dictionary<int, ISObjectType>();
        private Quaretix.InShop.Misc.Cache.CacheManager _Cache;
        /// <summary>
        /// Snapshot of the cache's clear counter, taken as the last step of the constructor, after
        /// the micro core is connected.
        /// </summary>
        private long _startingCacheClearCounter;
        private Quaretix.InShop.MicroCore.MicroCoreModule _MicroCore;
        private ISObjectBase _ActiveProfile = null;
        public ISObjectBase ActiveProfile
        {
            get
            {
                return _ActiveProfile;
            }
            set
            {
                _ActiveProfile = value;
            }
        }

        private ISObjectBase _ActiveSkin = null;
        public ISObjectBase ActiveSkin
        {
            get
            {
                return _ActiveSkin;
            }
            set
            {
                _ActiveSkin = value;
            }
        }

        private Session _Session;
        private Hashtable _ConfigTable;
        BusinessLayerConfig _Config;
        public BusinessLayerConfig Config
        {
            get
            {
                return _Config;
            }
        }
        private IGetFileRemover _getFileRemover = null;
        public IGetFileRemover FileRemovers
        {
            get { return _getFileRemover; }
            set { _getFileRemover = value; }
        }

        public Language ActiveLanguage
        {
            get
            {
                return _ActiveLanguage;
            }
            set
            {
                _ActiveLanguage = value;
            }
        }

        /// <summary>
        /// Re-entrancy guard for ChangeLogSetting: while the setting is being built, nested reads
        /// of the property get null instead of starting a second load.
        /// </summary>
        private bool _ChangeLogSettingLoading = false;
        /// <summary>
        /// Returns false when no change-log setting is available, which also covers reads made
        /// while the setting is still being loaded.
        /// </summary>
        public bool IsObjectChangeLogEnabled(ISObjectBase forObject)
        {
            if (this.ChangeLogSetting != null)
            {
                return this.ChangeLogSetting.IsLoggingEnabled(forObject);
            }
            return false;
        }
        private ChangeLogSetting _ChangeLogSetting = null;
        internal ChangeLogSetting ChangeLogSetting
        {
            get
            {
                // The setting is built on first access and then reused. A null here means it has
                // not been loaded yet or the last load failed.
                if (_ChangeLogSetting == null)
                {
                    // A read made during construction, for example from code run by
                    // GetGlobalSettSection, lands here and gets null, which stops endless
                    // recursion.
                    if (_ChangeLogSettingLoading)
                        return null;
                    _ChangeLogSettingLoading = true;
                    try
                    {
                        // Built from the "LOGGING" global settings section. If construction
                        // throws, the field stays null, the finally block clears the guard, and
                        // the next read tries again.
                        _ChangeLogSetting = new ChangeLogSetting(this.GetGlobalSettSection("LOGGING"));
                    }
                    finally
                    {
                        _ChangeLogSettingLoading = false;
                    }
                }
                return _ChangeLogSetting;
            }
        }

        public Quaretix.InShop.Misc.Cache.CacheManager Cache
        {
            get
            {
                return _Cache;
            }
            set
            {
                _Cache = value;
            }
        }

        public Quaretix.InShop.Misc.Cache.CacheManager AnotherCache { get; set; }

        public Quaretix.InShop.DatabaseLayer.DBEngine DBEngineMod
        {
            get
            {
                return _DBEngine;
            }
        }

        private bool _BuiltImportMode;

        public IInShopCryptoProvider CryptoProvider
        {
            get
            {
                return _CryptoProvider;
            }
            set
            {
                _CryptoProvider = value;
            }
        }

        /// <summary>
        /// Setting the mode also clears the cached _logSourceType, so a value cached under the
        /// previous import mode is not reused.
        /// </summary>
        public bool BuiltImportMode
        {
            get
            {
                return _BuiltImportMode;
            }
            set
            {
                _BuiltImportMode = value;
                _logSourceType = null;
            }
        }

        #region "Nactene databaze jmen importovanych objektu"
        /// <summary>
        /// Cache of external-ID tables. The key is the lower-cased type name and property name
        /// joined by an underscore, so "Product" and "Code" give "product_code". Each value is a
        /// StringDictionary that maps the XmlFormatter string of a property value to an external
        /// ID. The cache is created on first use.
        /// </summary>
        private Hashtable _CacheExternalIDS = null;
        /// <summary>
        /// Returns the external ID stored for an object whose Property equals Value. The whole
        /// table for the type and property is loaded on the first call and served from memory
        /// afterwards. Returns an empty string when no entry matches.
        /// </summary>
        public string GetExternalIDByProperty(string myType, string Property, object Value)
        {
            string result = string.Empty;
            //nacteme slovnik

            if (_CacheExternalIDS == null)
                _CacheExternalIDS = new Hashtable();
            // Both parts are lower-cased, so calls that differ only in letter case share one
            // cached table.
            string key = myType.ToLower() + "_" + Property.ToLower();
            if (!_CacheExternalIDS.ContainsKey(key))
            {
                //nemame nacteno
                StringDictionary dict = GetStringTableForProperty(myType, Property);
                _CacheExternalIDS.Add(key, dict);                
            }
            StringDictionary dict1 = _CacheExternalIDS[key] as StringDictionary;
            // Lookups compare the XmlFormatter string form of Value. StringDictionary keys are
            // case-insensitive, so values that differ only in case hit the same entry.
            string dummy = XmlFormatter.Format(Value);
            if (dict1.ContainsKey(dummy))
                result = dict1[dummy];
            return result;
        }


        /// <summary>
        /// Async counterpart of GetExternalIDByProperty. It uses the same cache and key scheme and
        /// loads a missing table through GetStringTableForPropertyAsync.
        /// </summary>
        public async Task<string> GetExternalIDByPropertyAsync(string myType, string Property, object Value)
        {
            string result = string.Empty;
            //nacteme slovnik

            if (_CacheExternalIDS == null)
                _CacheExternalIDS = new Hashtable();
            string key = myType.ToLower() + "_" + Property.ToLower();
            if (!_CacheExternalIDS.ContainsKey(key))
            {
                //nemame nacteno
                StringDictionary dict = await GetStringTableForPropertyAsync(myType, Property);
                _CacheExternalIDS.Add(key, dict);
            }
            StringDictionary dict1 = _CacheExternalIDS[key] as StringDictionary;
            string dummy = XmlFormatter.Format(Value);
            if (dict1.ContainsKey(dummy))
                result = dict1[dummy];
            return result;
        }


        /// <summary>
        /// Records a new value-to-external-ID pair in the cached table. The table is loaded from
        /// the database first, so the new entry joins the existing ones and is not the only entry.
        /// </summary>
        public void AddExternaIDByProperty(string myType, string Property, object Value, string extid)
        {
            //nacteme slovnik

            if (_CacheExternalIDS == null)
                _CacheExternalIDS = new Hashtable();
            string key = myType.ToLower() + "_" + Property.ToLower();
            if (!_CacheExternalIDS.ContainsKey(key))
            {
                //nemame nacteno
                StringDictionary dict = GetStringTableForProperty(myType, Property);
                _CacheExternalIDS.Add(key, dict);
            }
            StringDictionary dict1 = _CacheExternalIDS[key] as StringDictionary;
            string dummy = XmlFormatter.Format(Value);
            // StringDictionary.Add throws ArgumentException when the formatted value is already
            // present, so adding a value twice for the same type and property fails.
            dict1.Add(dummy, extid);
        }

        /// <summary>
        /// Async counterpart of AddExternaIDByProperty. The duplicate-key rule is the same.
        /// </summary>
        public async Task AddExternaIDByPropertyAsync(string myType, string Property, object Value, string extid)
        {
            //nacteme slovnik

            if (_CacheExternalIDS == null)
                _CacheExternalIDS = new Hashtable();
            string key = myType.ToLower() + "_" + Property.ToLower();
            if (!_CacheExternalIDS.ContainsKey(key))
            {
                //nemame nacteno
                StringDictionary dict = await GetStringTableForPropertyAsync(myType, Property);
                _CacheExternalIDS.Add(key, dict);
            }
            StringDictionary dict1 = _CacheExternalIDS[key] as StringDictionary;
            string dummy = XmlFormatter.Format(Value);
            dict1.Add(dummy, extid);
        }

        #endregion

        /// <summary>
        /// Decides whether a partial update of the given data part is allowed. Outside server mode
        /// it is refused only when importing from the server. In server mode during an exchange
        /// that is not in editing mode, only data part 2 passes. Every other case is allowed.
        /// Example: ServerMode true, ForExchange true, EditingMode false and dataPart 1 give false,
        /// and dataPart 2 gives true.
        /// </summary>
        internal bool IsPartialUpdateEnabled(short dataPart)
        {
            if(!ServerMode)
            {
                if (ImportFromServer)
                    return false;
                return true;
            }
            if (ForExchange && !EditingMode)
            {
                if (dataPart == 2)
                    return true;
                return false;
            }
            return true;
        }

        private bool _ForExchange = false;

        //vrati dictionary pozadovane vlastnosti vsech objektu pozadovaneho typu
        public StringDictionary GetStringTableForProperty(string myType, string Property)
        {
            StringDictionary result = null;
            BusinessObjectConfig boCfg = (BusinessObjectConfig)this.Config.BusinessObjects[myType.ToUpper()];
            string cName;
            MappedColumn col;
            SimpleProcedure proc = boCfg.FindProcedureByType("READEXTIDBYPROP");
            // No dedicated procedure: Property must be a column mapped in the type's config, and
            // it is read from the type's SQL table by the default loader. An unmapped property
            // throws EInvalidReferField.
            if (proc == null)
            {
                //muzeme jen na zaklade default verze readextidbyprop a pri predpokladu property = jmeno sloupecku
                col = boCfg.FindColumn(Property);
                if (col == null)
                    throw new EInvalidReferField(Property);
                this.MicroCore.Bases.BaseModule.LoadExtIDByPropDefault(col.Name, boCfg.SqlTable, ref result);

            }
            else
            {
                //jmeno parametru mame, ale v zavislosti na prirazeni vlastnosti a sloupecku kontrolujeme ho v cfg souboru
                int pos = Property.LastIndexOf('.');
                // No dot, so Property refers directly to the type itself.
                if (pos < 0)
                {
                    //jednoduchy pripad
                    col = boCfg.FindColumn(Property);
                    cName = Property;
                    // The property has no mapped column, so the column name is derived from the
                    // CLR property type found by reflection on the configured item type. A string
                    // property Code becomes "strCode", Int32 or Int16 gives an "int" prefix and
                    // Double gives "num". Any other type keeps the bare property name.
                    if (col == null)
                    {
                        //nemame v configu daneho jmena, musime najit typ property a podle nej urcit jmeno dat - pokud muzeme
                        Assembly assembly = Assembly.Load(boCfg.Assembly);
                        Type target = assembly.GetType(boCfg.ItemType, true, true);
                        Type prop = BaseBusinessObject.GetPropertyType(target, Property);
                        switch (prop.Name.ToLower())
                        {
                            case "string": cName = "str" + Property;break;
                            case "int32" :cName = "int" + Property;
                                break;
                            case "int16": cName = "int" + Property;
                                break;
                            case "double" : cName="num" + Property;
                                break;
                        }
                        
                    }
                    else
                        cName = col.Name;
                    // Needs ActiveLanguage to be set, because its IDLanguage is passed to the
                    // procedure. A result other than OK is turned into ESQLError carrying the
                    // micro core's last error and exception.
                    if(this.MicroCore.Bases.BaseModule.LoadExtIDByProp(cName, proc.SqlName,ActiveLanguage.IDLanguage , ref result) != RESULT_STATE.OK )
                        throw new ESQLError(_MicroCore.LastError, _MicroCore.LastException);
                }
                else
                {
                    //parametr je class.property, kde property je neco jako main, group, skin,
                    // ptame se nejdriv ze zbytku property jakeho je typu
                    string ParentProp = Property.Substring(0, pos);
                    Assembly assembly = Assembly.Load(boCfg.Assembly);
                    Type target = assembly.GetType(boCfg.ItemType, true, true);
                    Type ParentType = BaseBusinessObject.GetPropertyType( target, ParentProp );
                    //podle typu najdem jeho konfiguraci a v ni hledame nazev sloupecku pro zadanou vlastnost
                    BusinessObjectConfig boPropCfg = (BusinessObjectConfig) this.Config.BusinessObjects[ParentType.Name.ToLower()];
                    col = boPropCfg.FindColumn(Property);
                    if (col == null)
                        throw new EInvalidReferField(Property);
                    //k nazvu sloupecku pripojime prefix z procedury pro dany typ
                    string colprefix = null;
                    // Takes the prefix of the first table mapped in the procedure for the parent
                    // property. It stays null when no mapping matches, which leads to
                    // EInvalidReferField for ParentProp.
                    for (int i = 0; i < proc.MappedTables.Count; i++)
                        if (proc.MappedTables[i].Property == ParentProp)
                        {
                            colprefix = proc.MappedTables[i].Prefix;
                            break;
                        }
                    if (colprefix != null)
                    {
                        // An empty prefix means the column is used unqualified. Otherwise prefix
                        // "g" and column "strName" give "g.strName".
                        string col1 = colprefix == string.Empty ? col.Name : colprefix + "." + col.Name;
                        this.MicroCore.Bases.BaseModule.LoadExtIDByProp(col1, proc.SqlName, ActiveLanguage.IDLanguage, ref result);
                    }
                    else
                        throw new EInvalidReferField(ParentProp);
                }
            }
            return result;
        }

        /// <summary>
        /// Async counterpart of GetStringTableForProperty, with the same three paths and the same
        /// column-name derivation. The loaders return an object that carries both the dictionary
        /// and the result state.
        /// </summary>
        public async Task<StringDictionary> GetStringTableForPropertyAsync(string myType, string Property)
        {
            StringDictionary result = null;
            BusinessObjectConfig boCfg = (BusinessObjectConfig)this.Config.BusinessObjects[myType.ToUpper()];
            string cName;
            MappedColumn col;
            SimpleProcedure proc = boCfg.FindProcedureByType("READEXTIDBYPROP");
            if (proc == null)
            {
                //muzeme jen na zaklade default verze readextidbyprop a pri predpokladu property = jmeno sloupecku
                col = boCfg.FindColumn(Property);
                if (col == null)
                    throw new EInvalidReferField(Property);
                // The default loader's result state is not consulted. Only its dictionary is
                // taken.
                var res = await this.MicroCore.Bases.BaseModule.LoadExtIDByPropDefaultAsync(col.Name, boCfg.SqlTable);
                result = res.Dict;

            }
            else
            {
                //jmeno parametru mame, ale v zavislosti na prirazeni vlastnosti a sloupecku kontrolujeme ho v cfg souboru
                int pos = Property.LastIndexOf('.');
                if (pos < 0)
                {
                    //jednoduchy pripad
                    col = boCfg.FindColumn(Property);
                    cName = Property;
                    if (col == null)
                    {
                        //nemame v configu daneho jmena, musime najit typ property a podle nej urcit jmeno dat - pokud muzeme
                        Assembly assembly = Assembly.Load(boCfg.Assembly);
                        Type target = assembly.GetType(boCfg.ItemType, true, true);
                        Type prop = BaseBusinessObject.GetPropertyType(target, Property);
                        switch (prop.Name.ToLower())
                        {
                            case "string":
                                cName = "str" + Property;
                                break;
                            case "int32":
                                cName = "int" + Property;
                                break;
                            case "int16":
                                cName = "int" + Property;
                                break;
                            case "double":
                                cName = "num" + Property;
                                break;
                        }

                    }
                    else
                        cName = col.Name;


                    var res = await this.MicroCore.Bases.BaseModule.LoadExtIDByPropAsync(cName, proc.SqlName, ActiveLanguage.IDLanguage);
                    result = res.Dict;
                    // The dictionary is taken before the state check, but a non-OK state still
                    // throws ESQLError, so the method returns nothing in that case.
                    if (res.ResultState != RESULT_STATE.OK)
                        throw new ESQLError(_MicroCore.LastError, _MicroCore.LastException);
                }
                else
                {
                    //parametr je class.property, kde property je neco jako main, group, skin,
                    // ptame se nejdriv ze zbytku property jakeho je typu
                    string ParentProp = Property.Substring(0, pos);
                    Assembly assembly = Assembly.Load(boCfg.Assembly);
                    Type target = assembly.GetType(boCfg.ItemType, true, true);
                    Type ParentType = BaseBusinessObject.GetPropertyType(target, ParentProp);
                    //podle typu najdem jeho konfiguraci a v ni hledame nazev sloupecku pro zadanou vlastnost
                    BusinessObjectConfig boPropCfg = (BusinessObjectConfig)this.Config.BusinessObjects[ParentType.Name.ToLower()];
                    col = boPropCfg.FindColumn(Property);
                    if (col == null)
                        throw new EInvalidReferField(Property);
                    //k nazvu sloupecku pripojime prefix z procedury pro dany typ
                    string colprefix = null;
                    for (int i = 0; i < proc.MappedTables.Count; i++)
                        if (proc.MappedTables[i].Property == ParentProp)
                        {
                            colprefix = proc.MappedTables[i].Prefix;
                            break;
                        }
                    if (colprefix != null)
                    {
                        string col1 = colprefix == string.Empty ? col.Name : colprefix + "." + col.Name;
                        var res = await this.MicroCore.Bases.BaseModule.LoadExtIDByPropAsync(col1, proc.SqlName, ActiveLanguage.IDLanguage);
                        result = res.Dict;
                    }
                    else
                        throw new EInvalidReferField(ParentProp);
                }
            }
            return result;
        }

        #region "Kontrola verze konfigurace"
        /// <summary>
        /// Delegates the version comparison to the loaded configuration, so Config must already be
        /// read, which the constructor does.
        /// </summary>
        public void CheckConfigVersion(System.Version appVersion)
        {
            Config.CheckVersion(appVersion);
        }

        #endregion

        //vraci genericgroup podle externiho identifikatoru
        public GenericGroup GetGenericGroupByExternalID(string groupUID)
        {
            // In server mode, outside an exchange or when in XML feed mode, the group is resolved
            // through the typed fast searcher. Otherwise it is constructed from the logged-in
            // user's nest, which requires a session because UserSession throws EUserNotLogin.
            if (_ServerMode && (!_ForExchange || XmlFeedMode))
            {
                var fastSearcher = this.GetFastSearcher<GenericGroup>();
                return fastSearcher.FindByExternalID(groupUID);
            }

            Nest n = UserSession.UserNest;
            return new GenericGroup(this, groupUID, n.IDNest, true);
        }

        //vraci info o aktivnim uzivateli
        public Session UserSession
        {
            get
            {
                // Callers that only need to know whether a session exists should use IsLoggedIn,
                // which does not throw.
                if (_Session == null)
                    throw new EUserNotLogin();
                return _Session;
            }
        }

        //Vrací, true pokud je přihlášen někdo k aplikaci
        public bool IsLoggedIn
        {
            get
            {
                return _Session != null;
            }
        }

        public bool ForExchange
        {
            get
            {
                return _ForExchange;
            }
            set
            {
                _ForExchange = value;
            }
        }

        #region "client runtime management"
        /// <summary>
        /// Static, so one value is shared by every BusinessCore in the process. It is computed on
        /// the first read in client mode and then reused.
        /// </summary>
        private static string _ClientID;
        public string ClientID
        {
            get
            {
                // Server mode has no client identity, so it returns an empty string and leaves the
                // static field untouched.
                if (ServerMode)
                    return string.Empty;
                else
                {
                    if (string.IsNullOrEmpty(_ClientID))
                    {
                        _ClientID = getClientID();
                    }
                    return _ClientID;
                }
            }
        }

        /// <summary>
        /// Joins the machine name and the entry executable's file name with "|", for example
        /// "PC1|Shop.exe". It hashes that string with MD5 and keeps the first eight characters with
        /// spaces removed. The same program on the same machine therefore always gets the same ID.
        /// </summary>
        private static string getClientID()
        {
            string cMachine = System.Environment.MachineName;
            Assembly assemblyForName = Assembly.GetEntryAssembly();
            string cApp;
            // When there is no managed entry assembly, the file name of the process's main module
            // is used instead.
            if(assemblyForName != null)
                cApp = System.IO.Path.GetFileName(assemblyForName.Location);
            else
                cApp = System.IO.Path.GetFileName(Process.GetCurrentProcess().MainModule.FileName);

            string param = string.Join("|", cMachine, cApp);
            string md5 = StringUtils.getMD5Hash(param);
            string result = md5.Substring(0, 8);
            result = result.Replace(" ", "");
            return result.ToString();
        }

        #endregion

        /// <summary>
        /// The dictionary is created on the first registration. TryAdd keeps the first validator
        /// registered for a type and silently ignores later ones.
        /// </summary>
        public void RegisterMaxCountValidator(Type type, IMaxCountValidator validator)
        {
            if (_maxCountValidators == null)
                _maxCountValidators = new ConcurrentDictionary<Type, IMaxCountValidator>();
            _maxCountValidators.TryAdd(type, validator);
        }

        public void RegisterCollectionValidator(Type collType, ICollectionValidator validator)
        {
            if (_collectionValidators == null)
                _collectionValidators = new ConcurrentDictionary<Type, ICollectionValidator>();
            _collectionValidators.TryAdd(collType, validator);
        }

        private ConcurrentDictionary<Type, IMaxCountValidator> _maxCountValidators = null;
        private ConcurrentDictionary<Type, ICollectionValidator> _collectionValidators = null;

        /// <summary>
        /// Matched on the object's exact runtime type, so a validator registered for a base class
        /// does not apply to subclasses. Returns null when nothing was registered.
        /// </summary>
        internal IMaxCountValidator GetMaxCountValidator(BaseBusinessObject obj)
        {
            if (_maxCountValidators != null)
            {
                IMaxCountValidator result = null;
                _maxCountValidators.TryGetValue(obj.GetType(), out result);
                return result;
            }
            return null;
        }

        /// <summary>
        /// Same exact-type rule as GetMaxCountValidator, applied to the collection's runtime type.
        /// </summary>
        internal ICollectionValidator GetCollectionValidator(BasicCollection coll)
        {
            if (_collectionValidators != null)
            {
                ICollectionValidator result = null;
                _collectionValidators.TryGetValue(coll.GetType(), out result);
                return result;
            }
            return null;
        }

        /// <summary>
        /// Defaults to DateTime.MaxValue until a caller sets an export limit.
        /// </summary>
        private DateTime _LimitExportTo = DateTime.MaxValue;
        public DateTime LimitExportTo
        {
            get
            {
                return _LimitExportTo;
            }
            set
            {
                _LimitExportTo = value;
            }
        }

        private List<ChangeObjectInfo> _ChangeObjects = null;
        //pouziva se k ukladani informaci o zmenenych objektech pri exportu. Pokud je nastaveno, pak se uklada i DataPart aktualizovaneho objektu
        public List<ChangeObjectInfo> ChangeObjects
        {
            get
            {
                return _ChangeObjects;
            }
            set
            {
                _ChangeObjects = value;
            }
        }

        private string _ExchangeID;
        /// <summary>
        /// Setting an exchange ID turns on exchange mode and replaces the change list with a new
        /// empty one, discarding any entries not yet written. It must be set before objects are
        /// saved if their changes are to be collected.
        /// </summary>
        public string ExchangeID
        {
            get
            {
                return _ExchangeID;
            }
            set
            {
                _ExchangeID = value;
                _ForExchange = true;
                _ChangeObjects = new List<ChangeObjectInfo>();
            }
        }


        /// <summary>
        /// In server mode, writes every confirmed entry of the change list through
        /// sp_insert_changeobjects, tagged with the current exchange ID. Unconfirmed entries are
        /// skipped. The flag from BeginTransaction decides whether this method commits or rolls
        /// back. On any failure the transaction is rolled back, the exception is rethrown and the
        /// list is kept.
        /// </summary>
        public void WriteChangeObjects()
        {
            if (_ChangeObjects != null && ServerMode)
            {
                bool isTrans = DBEngineMod.BeginTransaction();
                try
                {

                    for (int i = 0; i < _ChangeObjects.Count; i++)
                    {
                        if (_ChangeObjects[i].IsConfirmed)
                        {
                            SqlParameter[] myParams = new SqlParameter[6];

                            myParams[0] = new SqlParameter("@strExternalID", _ChangeObjects[i].ExternalID);
                            myParams[1] = new SqlParameter("@intVersionID", _ChangeObjects[i].VersionID);
                            myParams[2] = new SqlParameter("@intISObjectType", _ChangeObjects[i].ISObjectType);
                            myParams[3] = new SqlParameter("@intPrimaryKey", _ChangeObjects[i].PrimaryKey);
                            myParams[4] = new SqlParameter("@ExchangeID", _ExchangeID);
                            myParams[5] = new SqlParameter("@intDataPart", _ChangeObjects[i].DataPart);

                            DBEngineMod.ExecuteNonQuery("sp_insert_changeobjects", System.Data.CommandType.StoredProcedure, "sp_insert_changeobjects", myParams);
                        }
                    }
                    // The list is cleared only after every insert succeeded, so a failed write
                    // leaves the entries in place for another attempt.
                    _ChangeObjects.Clear();
                }
                catch
                {
                    if (isTrans)
                    {
                        // Clearing the flag before the rollback keeps the finally block from also
                        // committing.
                        isTrans = false;
                        DBEngineMod.RollbackTransaction();
                    }
                    throw;
                }
                finally
                {
                    if (isTrans)
                        DBEngineMod.CommitTransaction();
                }
            }
        }

        /// <summary>
        /// Writes this instance's own change list, using its exchange ID through the static writer.
        /// </summary>
        public async Task WriteChangeObjectsAsync()
        {
            await WriteChangeObjectsAsync(this, _ChangeObjects);
        }

        /// <summary>
        /// Entry point for the retrying writer. It starts at attempt 1, and the exchange ID comes
        /// from the passed core.
        /// </summary>
        public static async Task WriteChangeObjectsAsync(BusinessCore core, List<ChangeObjectInfo> changeObjects)
        {
            await writeChangeObjectsAsync(core, changeObjects,1);
        }

        private static async Task writeChangeObjectsAsync(BusinessCore core, List<ChangeObjectInfo> changeObjects, int attempt)
        { 
            // A null or empty list, or client mode, writes nothing and opens no transaction.
            if(changeObjects != null && core.ServerMode && changeObjects.Count > 0)
            {
                bool isTrans = core.DBEngineMod.BeginTransaction();
                try
                {

                    for (int i = 0; i < changeObjects.Count; i++)
                    {
                        if (changeObjects[i].IsConfirmed)
                        {
                            SqlParameter[] myParams = new SqlParameter[6];

                            myParams[0] = new SqlParameter("@strExternalID", changeObjects[i].ExternalID);
                            myParams[1] = new SqlParameter("@intVersionID", changeObjects[i].VersionID);
                            myParams[2] = new SqlParameter("@intISObjectType", changeObjects[i].ISObjectType);
                            myParams[3] = new SqlParameter("@intPrimaryKey", changeObjects[i].PrimaryKey);
                            myParams[4] = new SqlParameter("@ExchangeID", core.ExchangeID);
                            myParams[5] = new SqlParameter("@intDataPart", changeObjects[i].DataPart);

                            await core.DBEngineMod.ExecuteNonQueryAsync("sp_insert_changeobjects", System.Data.CommandType.StoredProcedure, "sp_insert_changeobjects", myParams);
                        }
                    }
                    // When BeginTransaction did not start a transaction for this call, the list is
                    // cleared at once. Otherwise clearing waits until the commit succeeds.
                    if (!isTrans)
                        changeObjects.Clear(); 
                }
                catch
                {
                    if (isTrans)
                    {
                        isTrans = false;
                        core.DBEngineMod.RollbackTransaction();
                    }
                    throw;
                }
                    finally
                    {
                        if (isTrans)
                        {
                            try
                            {
                                // The list is cleared only after a successful commit, so a failed
                                // commit leaves every entry for the retry.
                                core.DBEngineMod.CommitTransaction();
                                changeObjects.Clear();
                            }
                            catch (Exception)
                            {
                                // A failed commit reruns the whole write, which begins a new
                                // transaction and inserts the confirmed entries again. Failures on
                                // attempts 1 and 2 retry, and a failure on attempt 3 rethrows.
                                // That gives at most three commits.
                                if(attempt <= 2)
                                    await writeChangeObjectsAsync(core, changeObjects, attempt+1);
                                else
                                    throw;
                            }
                        }
                        
                    }
              }
        }

        public byte[] ExchangeEncryptionKey { get; set; }
        public bool IsExchangeEncryption { get; set; }

        private bool _isCacheRemovingDelayed = false;

        private bool _isDelayedCacheRemovingEnabled = false;
        private bool _XmlFeedMode = false;

        bool _GenerateAutoFriendlyNameDisabled = false;


        //cachovane informace pouzite pro vyber vhodneho profilu pro aktivniho uzivatele
        private DateTime _DateLastOrdersDownloaded = DateTime.MinValue;
        private Role custRole = null;
        /// <summary>
        /// identifikator profilu , ktery se tyka defaultu pri exportu/importu
        /// </summary>
        private ISObjectBase _defaultProfile;
        /// <summary>
        /// Loaded on the first call and cached on the instance. A null lookup result is not cached,
        /// so the next call queries again.
        /// </summary>
        public ISObjectBase GetDefaultProfile()
        {
            if(_defaultProfile == null)
                _defaultProfile = GetISObjectByExternalID(GetISObjectType(5000), "DEFAULTPROFILE"); //ObjectType.Profile
            return _defaultProfile;
        }

        private List<string> _typesForCacheRemoving;
        private Dictionary<string, bool> _typesForCacheRemovingTable;

        public Quaretix.InShop.Misc.Logging.LogObject LogModule
        {
            get { return _LogModule; }
        }
        public Quaretix.InShop.MicroCore.MicroCoreModule MicroCore
        {
            get { return _MicroCore; }
        }

        internal BusinessCoreContainer Container = new BusinessCoreContainer();
        Country _DefaultCountry = null;
        private Quaretix.InShop.Misc.Logging.LogObject _LogModule;
        XmlFeedSettings _XmlFeedSettings = null;

        public int ContainerGetCount = 0;
        public int ContainerHitCount = 0;
        int _IDMainStoreroom = 0;
        bool _ImportFromServer = false;
        ManufacturerCollection mc = null;
        internal Language _DefaultLanguage = null;
        private int _DefaultLangIDForCacheDisabled = 0;
        public short ExchangeForDataPart = 0;

        const string ANONYMOUS_USER = "GUEST";

        DeliverySetting _DeliverySettings = null;
        TempProductReservationsSettings _TempProductReservationsSettings = null;
        DeliveryTimeSetting _DeliveryTimeSettings = null;
        OrderSetting _OrderSettings = null;
        private Quaretix.InShop.BusinessLayer.BusinessConfig.EnumExportMode _ExportMode = BusinessConfig.EnumExportMode.NORAML;
        private bool? _autoGroupingEnabled = null;
        private GlobalSettSection _autoGroupingSection = null;
        private bool _autoGroupingSectionLoaded = false;

        Dictionary<Type, object> _fastSearchers = null;

        bool _ForCurrentLanguageDefault = true;

        internal Hashtable CollectionStore = null;
        private Level _LevelRoot = null;

        private Dictionary<Tuple<int, int>, Level> _LevelCache = null;
        private ConcurrentDictionary<string, System.Reflection.PropertyInfo> _ReflexeTable = new ConcurrentDictionary<string, PropertyInfo>();

        private Dictionary<EnumDiscountType, DiscountCollection> _discountsByType = null;

        // Obsahuje stav, zda-li je pouzit server
        private bool _ServerMode = false;

        EnumMasterMode _MasterExchangeMode;

        bool _ExchangeAllMode = false; // v Exchange Rezimu, zda maji se exportovat vsechny objekty typu
        PriceList _ImportEndPriceList = null;
        PriceList _ImportBuyingPriceList = null;
        PriceList _ImportRecommendedPriceList = null;
        PriceList _ImportPriceListA = null;
        PriceList _ImportPriceListB = null;
        PriceList _ImportPriceListC = null;
        PriceList _ImportPriceListD = null;

        string _TargetWebAppDomain = null;
        string _WebAppDomain = null;

        bool _ProductSegmentationDisabled = false;
        bool _SegmentationLockFailed = false;
        Tracer _tracer = null;

        private bool _wasError = false;

        LanguageCollection langs = null;

        
        /// <summary>
        /// Requires configTable to hold a "ConfigPath" entry and inCache to be non-null, because
        /// its clear counter is read. The config is read first because connecting the micro core
        /// comes after it. The cache snapshot is taken last.
        /// </summary>
        public BusinessCore(
           Quaretix.InShop.DatabaseLayer.DBEngine inDBEngine,
           Quaretix.InShop.Misc.Logging.LogObject inLogModule,
           Quaretix.InShop.Misc.Cache.CacheManager inCache,
           Hashtable configTable)
        {
            _LogModule = inLogModule;
            _DBEngine = inDBEngine;
            _Cache = inCache;
            _ConfigTable = configTable;

            ReadConfig((string)_ConfigTable["ConfigPath"], true);
            _MicroCore = ConnectMicroCore();
            _startingCacheClearCounter = _Cache.CacheStateAndStatistics.ClearCacheCounter.Long;
        }

        public MissingKeyImportMode DefaultMissingKeyImportMode {get;set;} = MissingKeyImportMode.IGNORE;

        Quaretix.InShop.Modules.UrlPath2 _UrlPath = new Quaretix.InShop.Modules.UrlPath2();
        string _DomainForSEO = String.Empty;


        IFriendlyURLManager _FriendlyUrlManager = null;

        SpecialProductImport _SpecialProductImport = null;
        SpecialPriceImportCond _SpecialPriceImportConds = null;

        Quaretix.InShop.BusinessLayer.EventListener.EventListener _EventListener = null;

        private Dictionary<ISObjectTypeEnum, SaveRulesList> _saveRules = null;

        Language _CSLang;
        Language _ENLang;
        Language _DELang;
        Language _SKLang;

        DateTime ? _dateImportStart;

        OrderStateMappings _orderStateMappings = null;

        CustomOrderState[] _customOrderStates = null;

        /// <summary>
        /// These static fields are shared by every BusinessCore in the process, unlike the instance
        /// fields around them, so a value cached by one instance is seen by all.
        /// </summary>
        private static ConcurrentDictionary<int, Double> _StoreReservedAmountTable = null;

        private static ProductSegmentation _ProductSegmentation = null;

        private static bool? _IsGrouping = null;

        FunctionClassCollection _AllFunctions = null;

        static bool? _debugLangAttrsEnabled = null;

        static bool? _SubtractReservedFromAmountInStore = null;

        static bool? _IsDataEncrypted = null;
        static bool? _IsDataEncryptionRequired = null;

        bool? _isPersonalDataKeyPasswordValid = null;

        GDPRBasicSetting _GDPRBasicSetting = null;

        DeliveryMethodCollection _enabledDeliveriesForEndCustomer = null;
        PaymentMethodCollection _enabledPaymentsForEndCustomer = null;
        PaymentMethodCollection _enabledCODPaymentsForEndCustomer = null;

        ElectronicGoodsSetting _electronicGoodsSetting = null;

        #region cachovane informace o ambiguite v generovani nazvu fotografii produktu a urovne
        
        /// <summary>
        /// Pouziva se pro Cache, ma pro produkty nulovaOpakovani u jednotlivych hodnot implikuje zda-li se jednotlive informace nacetla
        /// </summary>
        ProductPictureAmbiguityInfo _productPictureAmbiguity = null;
        ProductPictureAmbiguityInfo _productPictureIDAmbiguity = null;
        ProductPictureAmbiguityInfo _productThumbnailAmbiguity = null;
        ProductPictureAmbiguityInfo _productThumbnailIDAmbiguity = null;

        /// <summary>
        /// Pouziva se pro Cache, ma pro urovnedisplay nulova,  opakovani u jednotlivych hodnot implikuje zda-li se jednotlive informace nacetla
        /// </summary>
        LevelPictureAmbiguityInfo _levelPictureAmbiguity = null;
        LevelPictureAmbiguityInfo _levelPictureIDAmbiguity = null;
        LevelPictureAmbiguityInfo _levelThumbnailAmbiguity = null;
        LevelPictureAmbiguityInfo _levelThumbnailIDAmbiguity = null;
        #endregion

        #region "uchovava informace o ovlivnenych kategoriich"
        Dictionary<int, bool> _affectedLevelsTable = null;
        List<int> _affectedLevels = null;

        Dictionary<int,bool> _affectedLevelsWithParentsTable = null;
        List<int> _affectedLevelsWithParents = null;
        #endregion

        // priznak zda-li se cachuji slevy podle stromove struktury objektu
        private bool? _cacheTreeDiscountsEnabled = null;


        TreeStructure _treeStructure = null;


        bool? _IsCombinedPropertyKeyEnabled = null;


        /// <summary>
        /// Dictionary Indexed by PropertyID, it holds info about table of already imported property values
        /// </summary>
        private Dictionary<int, Dictionary<string, int>> _propertyTextValuesTables = null;


        Nest _ServerNest = null;

        Dictionary<string, bool> _AllowedQueries = null;

        /// <summary>
        /// Nullable cache of the log source type. The BuiltImportMode setter resets it to null.
        /// </summary>
        EnumLogSourceType? _logSourceType = null;
        private bool _VATEURulesDisabled = false;

    }
}
