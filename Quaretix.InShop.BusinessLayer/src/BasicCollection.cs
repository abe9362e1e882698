/*
 * Holds the shared logic of a read-only business collection. On first use it builds a dynamic SQL
 * builder from the business core's config, user, parent object and language. ReadCountItems then
 * counts the items from the cache or from the database module and leaves the row data in
 * _ObjectDataList. Lookups, tree indexes and random selections then work over that row list and
 * over the loaded items. EnsureData, GetTopItem, WriteIndexes and GetIndexArray rely on the
 * _ObjectDataList, _loadedCountFromCache and treeIndexes state that the count read sets up. The
 * DynamicSql property has to be read before ReadCountItems runs, because ReadCountItems touches
 * the _DynamicSql field directly.
 */
using System;
using System.Text;
using System.Collections;
using System.Xml;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Data;
using System.IO.Compression;

using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;
using System.Data.Common;
using Quaretix.InShop.Modules;
using Quaretix.InShop.Misc.General;
using System.Collections.Concurrent;



namespace Quaretix.InShop.BusinessLayer {
    /// <summary>
    /// Výklovká trida pro ukládání atributu a ostatnich veci se somkou kolekci bez uvedeni do koretni herarchie. Typicky jen read-only informace
    /// </summary>
    public partial class BasicCollection : InShopCollection, IInShopCollection {

        public int ProgressStep {
            get {
                return _ProgressStep;
            }
            set {
                _ProgressStep = value;
            }
        }

        #region Properties
        public string Name {
            get {
                return _Name;
            }
        }

        /// <summary>
        /// ReadCountItems copies this flag to the SQL procedure only when the business core is
        /// grouping; otherwise false is sent whatever is set here.
        /// </summary>
        public bool ParamsSearchInAllGroup {
            get {
                return _ParamsSearchInAllGroup;
            }
            set {
                _ParamsSearchInAllGroup = value;
            }
        }

        public Filter ViewFilter {
            get {
                return _Filter;
            }
        }

        public BasicCollection ParentCollection {
            get {
                return _ParentCollection;
            }
        }

        /// <summary>
        /// The parent's primary key is passed to the DynSql constructor only when DynamicSql is
        /// first built, so setting a parent afterwards does not change that key.
        /// </summary>
        public BaseBusinessObject ParentObject {
            get {
                return _ParentObject;
            }
            internal set {
                _ParentObject = value;
            }
        }

        /// <summary>
        /// The base version handles nothing: it returns false and leaves Value as it was.
        /// Subclasses override it to supply their own unique ID for a node.
        /// </summary>
        protected internal virtual bool IsSpecialUniqueIDForExchange(string name, XmlNode node, ref object Value) {
            return false;
        }

        protected internal virtual bool IsSpecialAssociateUniqueIDForExchange(string name, XmlNode node, ref string Value) {
            return false;
        }

        public Quaretix.InShop.BusinessLayer.DynSql.DynSql DynamicSql {
            get {
                if (_DynamicSql == null) {
                    // The builder is created once, lazily. It is keyed by the upper-cased short
                    // type name, the user's account ID, the parent's primary key (int.MinValue
                    // when there is no parent) and the active language ID (0 when there is none).
                    // The three event handlers are attached only here, so they are never attached
                    // twice.
                    _DynamicSql = new Quaretix.InShop.BusinessLayer.DynSql.DynSql(_BusinessCore.Config, this.GetType().Name.ToUpper(), _BusinessCore.UserSession.UserAccount.IDAccount, _ParentObject == null ? int.MinValue : _ParentObject.PrimaryKey, _BusinessCore.ActiveLanguage == null ? 0 : _BusinessCore.ActiveLanguage.IDLanguage);
                    _DynamicSql.DefaultLangID = _BusinessCore.GetDefaultLanguageID();
                    _DynamicSql.ForCurrentLang = true;
                    _DynamicSql.OnChangedAttrs += new DynSql.DynSql.ChangeAttrs(ChangeConditions);
                    _DynamicSql.OnSelectingProcedure += new Action(ProcedureSelecting);
                    _DynamicSql.OnSelectedProcedure += new Action<SqlProcedure>(ProcedureSelected);
                }
                return _DynamicSql;
            }
        }

        public BusinessCore BusinessCore {
            get {
                return _BusinessCore;
            }
        }

        /// <summary>
        /// Počet záznamů v collekci které se maji čist
        /// </summary>
        public int PageSize {
            get {
                return _PageSize;
            }
            set {
                _PageSize = value;
            }
        }

        public DateTime CacheExpirationTime {
            get {
                return _cacheExpirationTime;
            }
            set {
                _cacheExpirationTime = value;
            }
        }

        public TimeSpan MinCacheLifeTime {
            get {
                return _minCacheLifeTime;
            }
            set {
                _minCacheLifeTime = value;
            }
        }

        #endregion

        /// <summary>
        /// Metoda zjisti konfiguraci pro tuto kouekci
        /// </summary>
        public BusinessCollectionConfig GetConfig() {
            // The config key is the upper-cased short type name, the same key passed to DynSql.
            // The cast expects the entry to be a BusinessCollectionConfig.
            string className = this.GetType().Name.ToUpper();
            return (BusinessCollectionConfig)_BusinessCore.Config.Collections[className];
        }

        /// <summary>
        /// Metoda zjisti konfiguraci pro tuto kouekci
        /// </summary>
        public static BusinessCollectionConfig GetConfig(BusinessCore core, System.Type collType) {
            // Static form of the same lookup for when only the collection type is known and no
            // instance exists.
            string className = collType.Name.ToUpper();
            return (BusinessCollectionConfig)core.Config.Collections[className];
        }

        /// <summary>
        /// pokud jsou data v kolekci mimo pamet, zajisti jejich načtení (při načtení z cache se nacitaji jen z cache, nikoli z DB)
        /// </summary>
        private void EnsureData() {
            //pokud byl z cache načten jen počet, je potřeba načíst data
            if (_loadedCountFromCache) {
                //pokud je mapovani sloupcu prazdne, musime nactist data
                if (_ObjectDataList.ColumnMapping == null || _ObjectDataList.ColumnMapping.Count == 0) ReadItemsFromCache(0, 0);
            }
        }

        public int GetTopItem() {
            int count = Count;
            EnsureData();
            if (_ObjectDataList.Count > 0) {
                int lvlIndex = -1;
                // Rows are matched by a column named "lvl", and top-level rows carry level 0. For
                // example, rows with levels [1, 0, 1] give the result 1, and -1 means no row has
                // level 0 or the list is empty.
                if (_ObjectDataList.ColumnMapping.Count > 0) lvlIndex = _ObjectDataList.ColumnMapping["lvl"];
                for (int i = 0; i < _ObjectDataList.Count; i++) {
                    if (Convert.ToInt32(_ObjectDataList[i].Data[lvlIndex]) == 0) {
                        return i;
                    }
                }
            }
            return -1;
        }

        public virtual bool CanBeCached() {
            // The default form also refuses caching for manually filled collections.
            return CanBeCached(true);
        }

        public virtual bool CanBeCached(bool withManuallyFilled) {
            // Caching is switched off completely in XML feed mode and in editing mode.
            if (_BusinessCore.XmlFeedMode || _BusinessCore.EditingMode) return false;
            else {
                // Because && binds tighter than ||, a random selection (RandomCount of 1 or more)
                // is cacheable only when random caching is enabled on this collection, the user is
                // anonymous and the cache allows random collections. Fast export mode always
                // blocks caching.
                bool OK = DynamicSql.ExportMode != EnumExportMode.Fast && (DynamicSql.RandomCount < 1 || _randomCollectionCachingEnabled && _BusinessCore.UserSession.UserAccount.IsAnonymous && _BusinessCore.Cache.RandomCollectionCaching);
                // Passing false lets a caller ask whether the query itself is cacheable while
                // ignoring the ManuallyFilled state.
                if (OK && withManuallyFilled) OK = !ManuallyFilled;
                return OK;
            }
        }

        /// <summary>
        /// Returns sorted, distinct, 1-based positions that pick RandomCount items out of count.
        /// rndVersion selects one of _maxRandomCount cached variants, so that with caching on,
        /// users share a limited set of random selections instead of a new one per request.
        /// </summary>
        private int[] CreateRndIndexs(int count) {
            Random rnd = new Random();
            int rndVersion = rnd.Next(_maxRandomCount);

            int[] lstRandomIndex;
            if (_randomCollectionCachingEnabled) {
                object rndIndexes = getCachedRndIndexes(rndVersion);
                // A cached array found under this version is returned as it is, and no new draw is
                // made.
                if (rndIndexes != null && rndIndexes is int[]) return (int[])rndIndexes;
            }

            lstRandomIndex = null;
            if (DynamicSql.RandomCount > 0) {
                // When at least as many items are requested as exist, every position 1..count is
                // taken in order. For example, count 3 gives [1, 2, 3].
                if (DynamicSql.RandomCount >= count) {
                    lstRandomIndex = new int[count];
                    for (int i = 0; i < lstRandomIndex.Length; i++) lstRandomIndex[i] = i + 1;
                } else {
                    double avgIndexValue = (double)DynamicSql.RandomCount / (double)count;
                    Hashtable lstRandomHashtable = new Hashtable();
                    int iRndTemp, iRefIndex;
                    for (int i = 0; i < DynamicSql.RandomCount; i++) {
                        // On a collision the code probes upward to count and then wraps from 1.
                        // For example, with count 5, {3, 4, 5} taken and a draw of 4, slot 5 is
                        // taken, so 1 is added. Since RandomCount < count, a free slot always
                        // exists, so exactly RandomCount positions result.
                        iRndTemp = rnd.Next(count) + 1;
                        if (!lstRandomHashtable.ContainsKey(iRndTemp)) lstRandomHashtable.Add(iRndTemp, iRndTemp);
                        else {
                            bool isOK = false;
                            for (int j = iRndTemp + 1; j < count + 1; j++) {
                                if (!lstRandomHashtable.ContainsKey(j)) {
                                    lstRandomHashtable.Add(j, j);
                                    isOK = true;
                                    break;
                                }
                            }
                            if (!isOK) {
                                for (int j = 1; j < iRndTemp; j++) {
                                    if (!lstRandomHashtable.ContainsKey(j)) {
                                        lstRandomHashtable.Add(j, j);
                                        isOK = true;
                                        break;
                                    }
                                }
                            }


                        }
                    }
                    lstRandomIndex = new int[lstRandomHashtable.Count];
                    iRefIndex = 0;
                    foreach (object value in lstRandomHashtable.Values) {
                        lstRandomIndex[iRefIndex] = (int)value;
                        iRefIndex++;
                    }

                    // Sorting puts the picked positions into collection order, because the
                    // hashtable enumerates its values in no set order.
                    Array.Sort(lstRandomIndex);
                }
            }

            if (_randomCollectionCachingEnabled) {
                // The array is null when RandomCount is below 1, and it is passed to the cache in
                // that state too.
                saveRandomIndexesToCache(rndVersion, lstRandomIndex);
            }

            return lstRandomIndex;
        }

        private object getCachedRndIndexes(int rndVersion) {
            // The cache key is the lower-cased full type name wrapped in "$$__...__" with
            // ".rndindexes". The condition string joins the getHash result for this version with
            // RandomCount, and the entry is stored per account ID. saveRandomIndexesToCache builds
            // the same key and condition so that the two calls meet.
            string withHash = getHash(false, true, rndVersion);
            string conditionDescr = withHash + ".RandomCount=" + DynamicSql.RandomCount.ToString();
            string iText = String.Format("$$__{0}__", this.GetType().ToString().ToLower() + ".rndindexes");
            // cache lze pouzit pouze pro anonymni uzivatele pro ktere jsou kategorie stejne
            object cachedValue;
            cachedValue = _BusinessCore.Cache.Get(iText, conditionDescr, _BusinessCore.UserSession.IDAccount, 0, 0, 0, 0);
            return cachedValue;
        }

        private void saveRandomIndexesToCache(int rndVersion, int[] indexes) {
            //ulozit do cache s pevnym timeoutem, protoze vazba na data je pouze pres obsah formulare nebo cislo loginu
            string withHash = getHash(false, true, rndVersion);
            string conditionDescr = withHash + ".RandomCount=" + DynamicSql.RandomCount.ToString();
            string cacheId = String.Format("$$__{0}__", this.GetType().ToString().ToLower() + ".rndindexes");
            int priority = 1;
            // Priority 1 with a TTL-type entry, so the stored indexes expire by time alone.
            bool added = _BusinessCore.Cache.Add(cacheId, conditionDescr, indexes, _BusinessCore.UserSession.IDAccount, 0, 0, 0, 0, priority, 24 * 1.0d, Quaretix.InShop.Misc.Cache.CacheType.TTL);
        }

        /// <summary>
        /// Per-instance copy of ContainsProductData; null until it is first computed.
        /// </summary>
        private bool? _ContainsProductData;
        public const string CONSTRAINT_PREFIX = "CONSTRAINT_";

        /// <summary>
        /// Linear search that compares lower-cased unique IDs, so it ignores case. Items that are
        /// not ISObjectBase are skipped, the first match wins, and null means no match.
        /// </summary>
        public ISObjectBase FindByUniqueID(string uniqueID) {
            ISObjectBase result = null;

            for (int i = 0; i < Count; i++) {
                if (this[i] is ISObjectBase) {
                    if ((this[i] as ISObjectBase).UniqueID.ToLower() == uniqueID.ToLower()) {
                        result = this[i] as ISObjectBase;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Reports the cleared-from-memory flag only when the flag array exists and the index is
        /// below List.Count; in every other case it returns false.
        /// </summary>
        public bool IsClearedFromMemory(int index) {
            if (_arrayItemClearedFromMemory != null && index < List.Count) {
                return _arrayItemClearedFromMemory[index];
            } else {
                return false;
            }
        }

        protected bool ContainsProductData {
            get {
                // Two levels of memo: the instance field first, then a map shared by all instances
                // and keyed by the runtime type. getContainsProductData therefore runs once per
                // type unless two instances miss the shared map at the same time.
                if (!_ContainsProductData.HasValue) {
                    bool containsProductData = false;
                    if (!_ContainsProductDataByType.TryGetValue(this.GetType(), out containsProductData)) {
                        containsProductData = getContainsProductData();
                        _ContainsProductDataByType.TryAdd(this.GetType(), containsProductData);
                    }
                    _ContainsProductData = containsProductData;
                    return containsProductData;
                } else {
                    return _ContainsProductData.Value;
                }
            }
        }

        /// <summary>
        /// By default the answer comes from the IsProductData setting of the sub-item config;
        /// subclasses may decide differently.
        /// </summary>
        protected virtual bool getContainsProductData() {
            BusinessObjectConfig subItemConfig = this.GetSubItemConfig();
            return subItemConfig.IsProductData;
        }

        public bool LoadedFromCache {
            get {
                return _loadedFromCache;
            }
        }

        /// <summary>
        /// Case-insensitive match on each item's "code" value; items with an empty or missing code
        /// never match. Returns the first match, or null.
        /// </summary>
        internal virtual IInShopItem FindByCode(string code) {
            for (int i = 0; i < Count; i++) {
                IInShopItem item = this[i] as IInShopItem;
                string itemCode = item.GetValue("code") as string;
                if (!string.IsNullOrEmpty(itemCode) && string.Compare(code, itemCode, true) == 0) return item;
            }
            return null;
        }

        /// <summary>
        /// Unlike the non-generic form, this one throws as soon as it meets an item that is not a
        /// T, even if a later item would have matched. It returns null when no code matches.
        /// </summary>
        internal T FindByCode<T>(string code) where T : BaseBusinessObject {
            for (int i = 0; i < Count; i++) {
                T item = this[i] as T;
                if (item != null) {
                    string itemCode = item.GetValue("code") as string;
                    if (!string.IsNullOrEmpty(itemCode) && string.Compare(code, itemCode, true) == 0) return item;
                } else {
                    throw new InvalidCastException("Items in collection are not in requested type!");
                }
            }
            return default(T);
        }

        public DateTime DataLoadedFromDBTime {
            get {
                // DateTime.MinValue stands for "no data list yet".
                if (_ObjectDataList != null) return _ObjectDataList.DataLoadedFromDBTime;
                else return DateTime.MinValue;
            }
        }

        public void DisableRemovingFromCache() {
            // The collection flag is set first, then pushed down to each BaseBusinessObject item,
            // with false passed to each item.
            _removingFromCacheDisabled = true;
            for (int i = 0; i < Count; i++) {
                if (this[i] is BaseBusinessObject) ((BaseBusinessObject)this[i]).DisableRemovingFromCache(false);
            }
        }

        /// <summary>
        /// Invalid indexes are collected first and removed from the highest down, so each removal
        /// leaves the lower indexes still pointing at the right items. For example, invalid [1, 3]
        /// removes 3 and then 1. Returns whether anything was removed.
        /// </summary>
        public bool ReCheckItemsValidity() {
            bool removed = false;
            List<int> invalidIndexes = new List<int>();
            for (int i = 0; i < Count; i++) {
                if ((this[i] as BaseBusinessObject).IsInValidObject()) invalidIndexes.Add(i);
            }
            removed = invalidIndexes.Count > 0;
            for (int i = invalidIndexes.Count - 1; i >= 0; i--) {
                ClearItemFromMemoryAndList(invalidIndexes[i]);
            }
            return removed;
        }

        /// <summary>
        /// Returns the first item whose primary key matches, or -1; items that are not
        /// BaseBusinessObject are skipped.
        /// </summary>
        public int IndexOf(int PrimaryKey) {
            int result = -1;
            for (int i = 0; i < Count; i++) {
                if (this[i] is BaseBusinessObject && (this[i] as BaseBusinessObject).PrimaryKey == PrimaryKey) {
                    result = i;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Matches by reference identity only, so an equal but separate object is not found.
        /// </summary>
        public int IndexOf(BaseBusinessObject item) {
            int result = -1;
            for (int i = 0; i < Count; i++) {
                if (this[i] is BaseBusinessObject && ReferenceEquals(this[i], item)) {
                    result = i;
                    break;
                }
            }
            return result;
        }

        public const int LOG_PRIORITY_OF_TAG = 7;



        protected int _PageSize;
        private string _Name;
        bool _ParamsSearchInAllGroup;
        protected Filter _Filter;

        protected BaseBusinessObject _ParentObject;
        protected BasicCollection _ParentCollection;

        protected BusinessCore _BusinessCore;

        protected BusinessCollectionConfig _Config;

        /// <summary>
        /// Reset to null whenever ReadCountItems loads a count, whether from the cache or from the
        /// database.
        /// </summary>
        private int[] _primaryKeys;
        private int _primaryKeysForPage;
        private int _MaxCount;
        private const string CRLF = "\r\n";
        protected List<PatchCollection> _patchCollections;
        protected BasicCollection _selectedFromColl;
        protected List<BasicCollection> _subSelections;
        private JSKeys _keys;

        #region ITT - kolekce pro atributovy / kategoriovy tree

        /// <summary>
        /// Groups row positions by the value in the tree-parent column, giving a map from parent
        /// key to an ArrayList of row indexes. Only int values are grouped, so rows with any other
        /// value, such as a root row, are left out. For example, parent values [null, 5, 5, 7] give
        /// {5: [1, 2], 7: [3]}.
        /// </summary>
        BasicCollection.TreeIndexes WriteIndexes(MappedColumn treeParent) {
            TreeIndexes idxs = new TreeIndexes();
            idxs.PropertyName = treeParent.Name;
            EnsureData();
            if (_ObjectDataList.Count > 0) {
                int indexOfBaseDataParent, index;
                indexOfBaseDataParent = _ObjectDataList.ColumnMapping[treeParent.LName];

                for (int i = 0; i < _ObjectDataList.Count; i++) {
                    if (_ObjectDataList[i].Data[indexOfBaseDataParent] is int) {
                        index = (int)_ObjectDataList[i].Data[indexOfBaseDataParent];
                        if (!idxs.Indexes.ContainsKey(index)) idxs.Indexes[index] = new ArrayList();
                        (idxs.Indexes[index] as ArrayList).Add(i);
                    }
                }
            }
            return idxs;
        }

        /// <summary>
        /// Returns the positions of the rows whose tree parent equals ParentObject.PrimaryKey. One
        /// TreeIndexes entry is built lazily per tree-parent property. An ArrayList bucket is
        /// turned into int[] on its first request and stored back, so later calls return the stored
        /// array.
        /// </summary>
        public int[] GetIndexArray(BaseBusinessObject ParentObject) {
            EnsureData();

            BusinessObjectConfig _SubItemConfig = _Config.SubItemConfig;
            MappedColumn treeParentCfg = _SubItemConfig.GetTreeParent();

            if (treeIndexes == null) treeIndexes = new List<TreeIndexes>();
            int iIndexes = -1;

            // The loop does not stop at a match, so if several entries have the same property
            // name, the last one is used.
            for (int i = 0; i < treeIndexes.Count; i++) {
                if (String.Compare(treeIndexes[i].LPropertyName, treeParentCfg.LName) == 0) {
                    iIndexes = i;
                }
            }

            if (iIndexes >= 0) {
                // When the parent key has no bucket, this yields null and a new empty array is
                // returned; that empty result is not stored.
                object lstItemIndex = treeIndexes[iIndexes].Indexes[ParentObject.PrimaryKey];
                if (lstItemIndex != null && lstItemIndex is int[])
                    return (int[])lstItemIndex;
                else if (lstItemIndex != null && lstItemIndex is ArrayList) {
                    ArrayList lstIndex = lstItemIndex as ArrayList;
                    int[] lstInt = (int[])lstIndex.ToArray(typeof(int));
                    treeIndexes[iIndexes].Indexes[ParentObject.PrimaryKey] = lstInt;
                    return lstInt;
                } else {
                    //vytvorit se prazdny index
                    return new int[0];
                }
            }

            //dosud nahodou tréář to není, je je nutno nejdřive vytvořit
            TreeIndexes newIndexes = WriteIndexes(treeParentCfg);
            treeIndexes.Add(newIndexes);
            ArrayList lst = newIndexes.Indexes[ParentObject.PrimaryKey] as ArrayList; // muze zde byt nulovej objekt, pokud nemame data treeParent
            if (lst == null) {
                //vytvorit se prazdny index
                return new int[0];
            }
            int[] itm = (int[])lst.ToArray(typeof(int));
            newIndexes.Indexes[ParentObject.PrimaryKey] = itm;
            return itm;
        }
        #endregion

        List<BasicCollection> _CacheViewColls;
        List<SubQueryCollection> _SubQueries;
        SubQueryCollection _ParentSubQueryCollection;
        /// <summary>
        /// Passed as is to the module's ReadCollectionCount together with CountMethodDisabled.
        /// </summary>
        public int MinCountForCountMethod { get; set; }
        public bool CountMethodDisabled { get; set; }

        #region Zjištění collekce CombinedProperties a varianty posílání jejich klíče do QueryGeneratoru
        string _combinedPropertyKey;
        bool? _isCombinedPropertyKeyEnabled;



        /// <summary>
        /// ReadCountItems uses this key only when IsCombinedPropertyKeyQueryEnabled is true and the
        /// key is not empty.
        /// </summary>
        public string CombinedPropertyKey {
            get {
                return _combinedPropertyKey;
            }
            set {
                _combinedPropertyKey = value;
            }
        }
        public int CombinedPropertyCount {
            get; set;
        }
        /// <summary>
        /// Parameterised lookup of a single key. Returns the string from the first row, or null
        /// when no row matches.
        /// </summary>
        private string getSVRGarbageValue(string key) {
            string query = "Select strValue from SVR_Garbage where strKey = @key";
            using (DbDataReader dr = _BusinessCore.DBEngineMod.ExecuteReader(CommandType.Text, query, new SqlParameter("@key", key))) {
                if (dr.Read()) {
                    return dr.GetString(0);
                }
            }
            return null;
        }
        /// <summary>
        /// The value is the stored last step plus one, cached for 10 minutes with priority 5. For
        /// example, a stored "3" gives 4. If the conversion falls back to -1, the result is 0.
        /// </summary>
        protected virtual int getMaxCombinedPropertiesCounted() {
            object countCache = _BusinessCore.Cache.Get("MAXCOMBINEDPROPERTIES", "COUNT");
            if (countCache is int) {
                return (int)countCache;
            } else {
                string lastSteps = getSVRGarbageValue("COMBINEDPROPERTIES.LASTSTEP");
                int maxCountCache = StaticFunctions.ConvertToInt(lastSteps, -1);
                int totalCacheCount = maxCountCache + 1;

                _BusinessCore.Cache.Add("MAXCOMBINEDPROPERTIES", "COUNT", totalCacheCount, expiration: Convert.ToDateTime(DateTime.Now.AddMinutes(10.0d)), priority: 5);
                return totalCacheCount;
            }
        }

        /// <summary>
        /// Prepares the SQL procedure and gets the item count along one of three paths. First comes
        /// a count-only cache hit, which leaves placeholder rows behind. Second is a database read
        /// through the module, which fills _ObjectDataList and saves it to the cache. Third is a
        /// full read from the cache. A missing SQL procedure throws instead.
        /// </summary>
        protected virtual int ReadCountItems() {
            // Two timers: guidWithParent covers the whole call and guid covers only the database
            // path, so that they can be logged apart.
            Guid guid = Guid.NewGuid();
            Guid guidWithParent = Guid.NewGuid();

            MicroCore.BaseModule micro = Get_Module();

            int outCount = 0;
            if (OnReadCountInit != null) OnReadCountInit(EventArgs.Empty);
            // Uses the _DynamicSql field directly, so the DynamicSql property must already have
            // been read at least once.
            _DynamicSql.CountOnly = CountOnly;

            if (IsCombinedPropertyKeyQueryEnabled && !string.IsNullOrEmpty(CombinedPropertyKey)) {
                setupForCombinedPropertyKey();
            }

            _DynamicSql.AllowedQueries = _BusinessCore.AllowedQueries;
            if (_DynamicSql.SqlProcedure != null) {
                if (_BusinessCore.LogDurationEnabled()) {
                    if (ParentObject == null) _BusinessCore.LogFunctionDuration("ReadCountItems", "Type: " + this.GetType().ToString(), ref guidWithParent);
                    else _BusinessCore.LogFunctionDuration("ReadCountItems", "Type: " + this.GetType().ToString() + " for parenta " + ParentObject.PrimaryKey.ToString(), ref guidWithParent);
                }

                DynamicSql.SqlProcedure.LevelsCount = DynamicSql.LevelsCount;
                DynamicSql.SqlProcedure.IsPreviewMode = _BusinessCore.PreviewMode;
                //k tomuto bodu se pristoupi kdyz se ma spustit proc

                if (CacheEnabled && ReadItemsCountFromCache(out outCount)) {
                    if (OnReadCountFinish != null) OnReadCountFinish(EventArgs.Empty);
                    _BusinessCore.LogFunctionDuration(guidWithParent);
                    _loadedCountFromCache = true;
                    _primaryKeys = null;
                    if (_ObjectDataList == null || _ObjectDataList.Count != outCount) {
                        _ObjectDataList = new DataList();
                        BaseBusinessObject[] bob = new BaseBusinessObject[outCount];
                        _ObjectDataList.AddRange(bob);
                    }
                    return outCount;
                } else if (!CacheEnabled || !ReadItemsFromCache(0, 0)) {
                    if (_BusinessCore.LogDurationEnabled()) {
                        if (ParentObject == null) _BusinessCore.LogFunctionDuration("ReadCountItemsFromDB", "Type: " + this.GetType().ToString(), ref guid);
                        else _BusinessCore.LogFunctionDuration("ReadCountItemsFromDB", "Type: " + this.GetType().ToString() + " for parenta " + ParentObject.PrimaryKey.ToString(), ref guid);
                    }

                    // The language, price context, VAT country, target country and currency are
                    // copied onto the procedure only where the business core provides them.
                    if (_BusinessCore.ActiveLanguage != null) {
                        DynamicSql.CurrentLangID = _BusinessCore.ActiveLanguage.IDLanguage;
                        DynamicSql.SqlProcedure.CurrentLanguageID = _BusinessCore.ActiveLanguage.IDLanguage;
                    }
                    if (DynamicSql.SqlProcedure.QueryConfig.PriceContextNeeded) {
                        DynamicSql.SqlProcedure.PriceContextID = _BusinessCore.PriceModule.IDPriceContext;
                        if (_BusinessCore.PriceModule.ActiveVatCountry != null) DynamicSql.SqlProcedure.VatCountryID = _BusinessCore.PriceModule.ActiveVatCountry.IDCountry;
                    }
                    if (_BusinessCore.PriceModuleCreated) {
                        DynamicSql.SqlProcedure.TargetCountryID = _BusinessCore.PriceModule.TargetCountry.IDCountry;
                        if (_BusinessCore.PriceModule.ActiveCurrency != null) DynamicSql.SqlProcedure.CurrencyID = _BusinessCore.PriceModule.ActiveCurrency.IDCurrency;
                    }

                    // Searching within groups is switched on only in grouping mode; otherwise both
                    // flags are forced off.
                    if (_BusinessCore.IsGrouping) {
                        DynamicSql.SqlProcedure.ParamsSearchInAllGroup = ParamsSearchInAllGroup;
                        DynamicSql.SqlProcedure.FilterRoot.FullTextSearchInGroup = true;
                    } else {
                        DynamicSql.SqlProcedure.ParamsSearchInAllGroup = false;
                        DynamicSql.SqlProcedure.FilterRoot.FullTextSearchInGroup = false;
                    }

                    DynamicSql.SqlProcedure.SqlParameters = DynamicSql.SqlParameters;

                    DynamicSql.SqlProcedure.FulltextOptions = FulltextOptions;
                    DynamicSql.SqlProcedure.FilterRoot.SearchPhrase = DynamicSql.FilterRoot.SearchPhrase;
                    DynamicSql.SqlProcedure.LevelsCount = DynamicSql.LevelsCount;

                    // The selected fields take part in the count query only when they ask for it
                    // and at least one field is selected.
                    if (DynamicSql.SelectedFields.UseInCountQuery && DynamicSql.SelectedFields.Count > 0) DynamicSql.SqlProcedure.SelectedFieldsForCount = true;

                    int maxCount = 0;
                    // maxCount stays 0 unless _MaxCount is positive and the page-size test passes;
                    // in that case _MaxCount is passed.
                    if (_MaxCount > 0 && (_PageSize == 0 || PageSize >= maxCount)) maxCount = _MaxCount;
                    DateTime start = DateTime.Now;

                    string privDataSymetricKey = "PersonalDataKey";
                    string privDataCertificateStr = "PersonalDataCert";
                    bool opened = false;
                    // The personal-data key is opened only for encrypted data when the procedure
                    // uses encryption, and the finally block closes it even if the read throws.
                    if (_BusinessCore.IsDataEncrypted && DynamicSql.SqlProcedure.UsesDataEncryption) {
                        _BusinessCore.OpenKey(privDataSymetricKey, privDataCertificateStr, _BusinessCore.PersonalDataKeyPassword);
                        opened = true;
                    }
                    try {
                        object[] selectedValues;

                        // The module replaces _ObjectDataList through the out parameter, so any
                        // rows held before are dropped here.
                        RESULT_STATE result = micro.ReadCollectionCount(DynamicSql.SqlProcedure, OnlyShortDataRequired, out _ObjectDataList, out outCount, maxCount, MinCountForCountMethod, CountMethodDisabled, out selectedValues);

                        // The query config name is put in front as a SQL comment line, so that the
                        // logged query shows which config produced it.
                        UsedQuery = "--" + DynamicSql.SqlProcedure.QueryConfig.Name + "\n" + _ObjectDataList.UsedQuery;
                        OpeningTime += (DateTime.Now - start);

                        if (OnReadCountFinish != null) OnReadCountFinish(EventArgs.Empty);
                        // A failed result becomes an exception carrying the message, the limits,
                        // the procedure name and the query. It is recorded as the core's last
                        // error before it is thrown.
                        if (result != RESULT_STATE.OK) {
                            Exception ex = _BusinessCore.GetExceptionByResult(result, micro.LastException);
                            ex.Data.Add("message", micro.LastException.Message);
                            ex.Data.Add("maxCount", maxCount);
                            ex.Data.Add("outCount", outCount);
                            if (DynamicSql != null && DynamicSql.SqlProcedure != null && DynamicSql.SqlProcedure.QueryConfig != null) ex.Data.Add("DynamicSql-Name", DynamicSql.SqlProcedure.QueryConfig.Name);
                            ex.Data.Add("UsedQuery", UsedQuery);

                            _BusinessCore.SetLastError(ex);
                            throw ex;
                        }
                        if (selectedValues != null) {
                            // The selected values must line up by position with SelectedFields.
                            // They are stored under each field's constraint name in a dictionary
                            // that ignores case.
                            if (selectedValues.Length != DynamicSql.SelectedFields.Count) throw new Exception("Seznam hodnot neodpovídá seznamu SelectedFields");
                            SelectedFieldsForCount = new Dictionary<string, object>(StringComparer.CurrentCultureIgnoreCase);
                            for (int i = 0; i < DynamicSql.SelectedFields.Count; i++) {
                                SelectedField sf = DynamicSql.SelectedFields[i];
                                SelectedFieldsForCount.Add(sf.ConstraintDef.Name, selectedValues[i]);
                            }
                        }
                    } finally {
                        if (opened) _BusinessCore.CloseKey(privDataSymetricKey);
                    }

                    // The load time recorded is the moment before the query started, not the
                    // moment it finished.
                    if (_ObjectDataList != null && _ObjectDataList.Count > 0) _ObjectDataList.DataLoadedFromDBTime = start;

                    if (_ObjectDataList != null && _ObjectDataList.Count > 0) {
                        FillConstraintToMappedColumns(DynamicSql.SqlProcedure.SelectedFields, _ObjectDataList.ColumnMapping);
                    }
                    _primaryKeys = null;

                    // A fresh database result is saved to the cache straight away, so the next
                    // matching call can take a cache path.
                    SaveCollectionToCache();

                    _BusinessCore.LogFunctionDuration(guid);
                    _BusinessCore.LogFunctionDuration(guidWithParent);
                    return outCount;
                } else {
                    // The full read from the cache succeeded. The count is the raw row count,
                    // unless attributes were loaded from the cache, in which case List.Count is
                    // returned.
                    if (_ObjectDataList.Count > 0) FillConstraintToMappedColumns(DynamicSql.SqlProcedure.SelectedFields, _ObjectDataList.ColumnMapping);
                    if (OnReadCountFinish != null) OnReadCountFinish(EventArgs.Empty);
                    _BusinessCore.LogFunctionDuration(guidWithParent);
                    if (!_loadedAttributesFromCache) return _ObjectDataList.Count;
                    else return List.Count;
                }
            } else throw new ESQLQueryForCollectionNotFound(String.Format("Query for collection {0} not found for conditions:{1}", this.ToString(), ToText()));
        }
        #endregion
    }
}
