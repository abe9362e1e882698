/*
 * Gives the business collection its item storage and its link to the shared cache. Items sit in
 * List, with a parallel DataList slot for each one. Query results are read from and written to
 * BusinessCore.Cache under a key built from the SQL procedure hash, the owner id, the account and
 * the language. The constructors wire the collection to its BusinessCore, owner object or parent
 * collection, and copy exchange and export settings into DynamicSql. They also work out whether
 * the data depend on a product, so the core can register the collection. Reads go through
 * ReadItemsOrCountFromCache, writes through SaveCollectionToCache, and both use getHash and
 * GetOwnerIDForCache for the key.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Modules;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.Misc;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.BusinessLayer.BusinessConfig;


namespace Quaretix.InShop.BusinessLayer
{
    #region BasicCollection
    public partial class BasicCollection : InShopCollection, IInShopCollection
    {
        private TimeSpan _openingTime = new TimeSpan(0);
        /// <summary>
        /// Exposed read-only through AttributesCachingEnabled and never set in this class, so while
        /// it stays false a read never tries the attribute-list cache.
        /// </summary>
        private bool _attributesCachingEnabled = false;
        /// <summary>
        /// Set only when a read from the cache succeeds, and reset by Clear.
        /// </summary>
        protected bool _loadedFromCache = false;
        /// <summary>
        /// Reentrancy guard for ReadItemsOrCountFromCache: while it is true, a nested call returns
        /// true at once without reading anything.
        /// </summary>
        private bool _loading = false;
        /// <summary>
        /// Load time carried by the cached DataList; a patch collection in PARENTCACHEEXPIRED mode
        /// compares it with its own invalidation time.
        /// </summary>
        private DateTime _dataLoadedFromDBTime = DateTime.MinValue;
        public EnumCollectionCachingType CachingType { get; set; } = EnumCollectionCachingType.ObjectDataList;
        /// <summary>
        /// MinValue means no expiration. When set, its ticks become part of the key in getHash, and
        /// the read path checks cached entries against it for staleness.
        /// </summary>
        private DateTime _cacheExpirationTime = DateTime.MinValue;
        /// <summary>
        /// Age a cached entry may reach before it is rejected; the limit applies only to entries
        /// loaded before CacheExpirationTime.
        /// </summary>
        private TimeSpan _minCacheLifeTime = new TimeSpan(0);
        private bool _CacheEnabled = true;
        /// <summary>
        /// True when the items came from the attributes cache; SaveCollectionToCache then writes
        /// nothing.
        /// </summary>
        private bool _loadedAttributesFromCache = false;
        private bool _loadedCountFromCache = false;
        protected bool _objectsFilled = false;
        private bool _removingFromCacheDisabled = false;

        private BitArray _arrayItemClearedFromMemory = null;        
        /// <summary>
        /// Items taken out of the collection; AddEx drops the matching entry again when an object
        /// with the same positive key is added back.
        /// </summary>
        protected ArrayList _RemovedItems = null;
        protected int _ProgressStep = 100;
        public int LastReleasedIndex { get; private set; } = -1;
        private bool _ManuallyFilled = false;
        public virtual bool CacheEnabled
        {
            get { return _CacheEnabled; }
            set { _CacheEnabled = value; }
        }
        /// <summary>
        /// When true, a failed cache removal is retried, and a failed save also removes the entry
        /// stored under the same key.
        /// </summary>
        private bool _clearFromCacheOnError = false;
        public bool ClearFromCacheOnError
        {
            get { return _clearFromCacheOnError; }
            set { _clearFromCacheOnError = value; }
        }
        /// <summary>
        /// Set by RegisterProductDependentCollection or copied from a parent collection;
        /// GetOwnerIDForCache and GetCacheSubsets branch on it.
        /// </summary>
        internal EnumProductDependency ProductDependency = EnumProductDependency.NONE;

        private bool _isSaving = false;

        /// <summary>
        /// Holds one slot per item in List, at the same index. Add, AddEx and Insert put a null
        /// slot in step with each item, and a cache read replaces the whole list.
        /// </summary>
        protected DataList _ObjectDataList = new DataList();

        /// <summary>
        /// Set by SetHash; getHash returns it only for a manually filled collection that has no SQL
        /// procedure.
        /// </summary>
        private string _ExternalHash = string.Empty;
        /// <summary>
        /// Cache handle reused between reads until it is cleared or its data are deleted; see
        /// GetDataListCacheMaker.
        /// </summary>
        private CacheDataMaker _dataListCacheMaker = null;

        private bool IsInitializeForUpdate = false;

        protected bool isCleared = true;

        #region DynamicSql
        protected DynSql.DynSql _DynamicSql = null;
        #endregion

        /// <summary>
        /// When false, a random collection (IsRandom) is never read from the cache.
        /// </summary>
        private bool _randomCollectionCachingEnabled = true;
        private List<BasicCollection.TreeIndexes> treeIndexes = null;
        private int _ParentSubQueryItemIndex = 1;
        private Hashtable BinarySearchProperties = null;
        private Type _SubItemType = null;
        private bool _OnlyShortDataRequired = false;
        private int _maxRandomCount = 50;


        /// <summary>
        /// Appends each item of coll, in index order, through this collection's Add; each element
        /// is passed as BaseBusinessObject.
        /// </summary>
        public virtual void AddRange(BasicCollection coll)
        {
            for (int i = 0; i < coll.Count; i++)
            {
                this.Add(coll[i] as BaseBusinessObject);
            }
        }

        /// <summary>
        /// When this collection was selected from another one with keys, objects that do not match
        /// those keys are dropped without any signal.
        /// </summary>
        protected virtual void AddEx(BaseBusinessObject businessObject)
        {
            if(_selectedFromColl != null && _keys != null)
            {
                if (!businessObject.MatchesKeys(_keys)) return;
            }
            int length = this.Count;
            int index = List.Add(businessObject);
            // A null slot keeps _ObjectDataList the same length as List, so the DataList index of
            // an item stays equal to its List index.
            if (_ObjectDataList != null) _ObjectDataList.Add(null);
            businessObject.ParentCollection = this;
            businessObject.CollectionIndex = index;
            // Re-adding an object cancels its pending removal: the first removed entry with the
            // same key is taken out of _RemovedItems. Only keys greater than zero are matched, so
            // an object with key 0 or below never touches the list.
            if (_RemovedItems != null && _RemovedItems.Count > 0)
            {
                // The key compared is PrimaryKey or LongPrimaryKey, depending on IsLongPrimaryKey.
                if (!businessObject.IsLongPrimaryKey)
                {
                    if (businessObject.PrimaryKey > 0)
                    {
                        foreach (BaseBusinessObject bbo in _RemovedItems)
                        {
                            if (bbo.PrimaryKey == businessObject.PrimaryKey)
                            {
                                _RemovedItems.Remove(bbo);
                                // Leaving the loop right after Remove matters, because continuing
                                // a foreach over an ArrayList that has just changed throws
                                // InvalidOperationException.
                                break;
                            }
                        }
                    }
                }
                else
                {
                    if (businessObject.LongPrimaryKey > 0)
                    {
                        foreach (BaseBusinessObject bbo in _RemovedItems)
                        {
                            if (bbo.LongPrimaryKey == businessObject.LongPrimaryKey)
                            {
                                _RemovedItems.Remove(bbo);
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when the runtime type's full name, as Type.ToString gives it, equals
        /// the configured SubItem string, ignoring case.
        /// </summary>
        internal virtual bool IsValidItemType(BaseBusinessObject businessObject)
        {
            String testObjectType = businessObject.GetType().ToString().ToLower();
            String objectType = this.GetConfig().SubItem.ToLower();
            return testObjectType.CompareTo(objectType) == 0;
        }

        /// <summary>
        /// Items of any other type than the configured SubItem are ignored without an error. Unlike
        /// AddEx, this sets neither ParentCollection nor CollectionIndex, and it does not check
        /// keys or _RemovedItems.
        /// </summary>
        public virtual void Add(IInShopItem item)
        {
            int length = this.Count;
            if (item.GetType().ToString().ToLower().CompareTo(this.GetConfig().SubItem.ToLower()) == 0)
            {
                int index = List.Add(item);
                if (_ObjectDataList != null) _ObjectDataList.Add(null);
            }
        }
        /// <summary>
        /// Puts the item and a null DataList slot at the same position, so both lists stay
        /// index-aligned, and records that position on the object.
        /// </summary>
        public void Insert(BaseBusinessObject businessObject, int position)
        {
            int length = this.Count;
            if (businessObject.GetType().ToString().ToLower().CompareTo(this.GetConfig().SubItem.ToLower()) == 0)
            {
                List.Insert(position, businessObject);
                if (_ObjectDataList != null) _ObjectDataList.Insert(position, null);
                businessObject.ParentCollection = this;
                businessObject.CollectionIndex = position;
            }
        }

        /// <summary>
        /// Resets every cache flag and drops the held cache handle, so the next read fetches a
        /// fresh handle from the cache. It also replaces the DataList and marks the collection
        /// cleared with no objects filled.
        /// </summary>
        protected virtual void Clear()
        {
            _loadedFromCache = false;
            _loadedCountFromCache = false;
            _loadedAttributesFromCache = false;
            DataListCacheMakerClear();
            _loading = false;
            _dataLoadedFromDBTime = DateTime.MinValue;
            List.Clear();
            _ObjectDataList = new DataList();
            treeIndexes = null;
            isCleared = true;
            _objectsFilled = false;
        }
        /// <summary>
        /// Removes items from the last index down to zero, so each RemoveAt leaves the indexes
        /// still to be visited unchanged.
        /// </summary>
        public void ClearItems()
        {
            if (Count > 0)
            {
                for (int i = Count - 1; i > -1; i--) RemoveAt(i);
            }
        }

        /// <summary>
        /// _PageSize 0 means no paging. Exchange and export settings are copied from the core into
        /// DynamicSql. ExportTo is limited only in server mode, for exchange, when ExportMode is
        /// ALL.
        /// </summary>
        public BasicCollection(BusinessCore inpBussinessCore, string Name) : this()
        {
            _PageSize = 0;
            _BusinessCore = inpBussinessCore;
            DynamicSql.ForExchange = _BusinessCore.ForExchange;
            DynamicSql.ExportMode = _BusinessCore.ExportMode;
            DynamicSql.ServerMode = _BusinessCore.ServerMode;
            DynamicSql.ExchangeID = _BusinessCore.ExchangeID;
            DynamicSql.ClientID = _BusinessCore.ClientID;
            if (_BusinessCore.ServerMode == true && _BusinessCore.ForExchange == true && _BusinessCore.ExportMode == EnumExportMode.ALL)
            {
                DynamicSql.ExportTo = _BusinessCore.LimitExportTo;
            }
            _Name = Name;
            _Config = GetConfig();
            // The filter is built from Copy() of the DynamicSql ordering, filter roots and
            // selected fields, after _Name and _Config are assigned.
            _Filter = new Filter(DynamicSql.Ordering.Copy(), DynamicSql.FilterRoot.Copy(), DynamicSql.ParamsFilterRoot.Copy(), DynamicSql.SelectedFields.Copy());
            ResetCollectionConditions();
        }

        /// <summary>
        /// An owner is subscribed to only when it exists, is already inserted and the core is not
        /// in XmlFeedMode. When it saves, the handler puts its new key into DynamicSql.IDOwner.
        /// </summary>
        public BasicCollection(BusinessCore inpBussinessCore, string Name, BaseBusinessObject Owner) : this()
        {
            _PageSize = 0;
            _BusinessCore = inpBussinessCore;
            _Name = Name;
            _Config = GetConfig();
            _ParentObject = Owner;
            if (_ParentObject != null && !_BusinessCore.XmlFeedMode && _ParentObject.IsInserted)
            {
                _ParentObject.OnSave += _ParentObject_OnSave;
            }
            DynamicSql.ForExchange = _BusinessCore.ForExchange;
            DynamicSql.ServerMode = _BusinessCore.ServerMode;
            DynamicSql.ExchangeID = _BusinessCore.ExchangeID;
            DynamicSql.ExportMode = _BusinessCore.ExportMode;
            DynamicSql.ClientID = _BusinessCore.ClientID;
            if (_BusinessCore.ServerMode == true && _BusinessCore.ForExchange == true && _BusinessCore.ExportMode == EnumExportMode.ALL)
            {
                DynamicSql.ExportTo = _BusinessCore.LimitExportTo;
            }
            _Filter = new Filter(DynamicSql.Ordering.Copy(), DynamicSql.FilterRoot.Copy(), DynamicSql.ParamsFilterRoot.Copy(), DynamicSql.SelectedFields.Copy());
            ResetCollectionConditions();
            // Runs last, once _ParentObject and _Config are in place, because the dependency is
            // worked out from the owner chain.
            RegisterProductDependentCollection();
        }

        /// <summary>
        /// Decides whether the collection's data belong to a product. The checks run in order and
        /// the first match wins: a Level owner leaves NONE, then Product, ProductBase, an ISObject
        /// of PRODUCT type, and finally any Product or SelectedProduct ancestor. A result other
        /// than NONE is registered with the core for this collection type.
        /// </summary>
        private void RegisterProductDependentCollection()
        {

            if (_ParentObject is Quaretix.InShop.BusinessLayer.Level) return;
            if (_ParentObject is Quaretix.InShop.BusinessLayer.Product)
            {
                ProductDependency = EnumProductDependency.PRODUCT;
            }
            else if (_ParentObject is Quaretix.InShop.BusinessLayer.ProductBase)
            {
                ProductDependency = EnumProductDependency.PRODUCTBASE;
            }
            else if (_ParentObject is Quaretix.InShop.BusinessLayer.ISObject)
            {
                Quaretix.InShop.BusinessLayer.ISObject _isObject = _ParentObject as Quaretix.InShop.BusinessLayer.ISObject;
                // Only product ISObjects count as product dependent.
                if (_isObject.IDISObjectType == (int)ISObjectTypeEnum.PRODUCT)
                {
                    ProductDependency = EnumProductDependency.ISOBJECT;
                }
            }
            else
            {
                Quaretix.InShop.BusinessLayer.Product product = GetParent<Product>();
                if (product != null)
                {
                    ProductDependency = EnumProductDependency.PRODUCT;
                }
                else
                {
                    Quaretix.InShop.BusinessLayer.SelectedProduct selectedProduct = GetParent<SelectedProduct>();
                    if (selectedProduct != null) ProductDependency = EnumProductDependency.PRODUCT;
                }
            }
            if (ProductDependency != EnumProductDependency.NONE) 
                _BusinessCore.RegisterProductDependentCollection(this.GetType(), ProductDependency);
        }

        /// <summary>
        /// Returns _ParentObject when it is a T. Otherwise it climbs ParentCollection.ParentObject
        /// links until it meets a T or the chain ends. For example, an owner whose ParentCollection
        /// is owned by a Product yields that Product. It returns null when there is no owner or no
        /// match.
        /// </summary>
        internal T GetParent<T>() where T:BaseBusinessObject
        {
            if (_ParentObject != null)
            {
                T tt;
                tt = default(T);
                if (_ParentObject is T)
                {
                    tt = _ParentObject as T;
                    return tt;
                }
                BaseBusinessObject parent = _ParentObject;
                while (parent != null && parent.ParentCollection != null && parent.ParentCollection.ParentObject != null)
                {
                    parent = parent.ParentCollection.ParentObject;
                    if (parent != null && parent is T)
                    {
                        tt = parent as T;
                        return tt;
                    }
                }
            }
            return null;
        }

        private void _ParentObject_OnSave(int Key)
        {
            DynamicSql.IDOwner = Key;
        }


        /// <summary>
        /// Rebuilds _Filter from the current DynamicSql state, including SQL parameters when
        /// present, the language flag and RandomCount.
        /// </summary>
        public void CopyDynSqlToFilter()
        {
            _Filter = new Filter(DynamicSql.Ordering.Copy(), DynamicSql.FilterRoot.Copy(), DynamicSql.ParamsFilterRoot.Copy(),DynamicSql.SelectedFields.Copy());
            if (DynamicSql.SqlParameters != null) _Filter.SqlParameters = DynamicSql.SqlParameters.Copy();
            _Filter.ForCurrentLang = DynamicSql.ForCurrentLang;
            _Filter.RandomCount = DynamicSql.RandomCount;
        }

        #region Constructors
        /// <summary>
        /// Runs the owner constructor first, with the parent's core, name and owner. It then
        /// overwrites the ProductDependency worked out there with the parent collection's value.
        /// </summary>
        public BasicCollection(BasicCollection inParentCollection) : this(inParentCollection.BusinessCore, inParentCollection.Name, inParentCollection.ParentObject)
        {
            _ParentCollection = inParentCollection;
            this.ProductDependency = this._ParentCollection.ProductDependency;
            _PageSize = ParentCollection._PageSize;
            OnlyShortDataRequired = ParentCollection.OnlyShortDataRequired;
            _Config = ParentCollection.GetConfig();
            this.CombinedPropertyKey = inParentCollection.CombinedPropertyKey;
            this.CombinedPropertyCount = inParentCollection.CombinedPropertyCount;
            // Query parts come from the parent's ViewFilter, not its DynamicSql, and each one is
            // taken through Copy(). The inner filter may be null and stays null.
            FilterRoot _testFilter = ParentCollection.ViewFilter.FilterRoot.Copy();
            FilterRoot _testParamFilter = ParentCollection.ViewFilter.ParamFilterRoot.Copy();
            FilterRoot _testInnerFilter = ParentCollection.ViewFilter.InnerFilterRoot == null ? null : ParentCollection.ViewFilter.InnerFilterRoot.Copy();
            SelectedFields _testSelected = ParentCollection.ViewFilter.SelectedFields.Copy();
            OrderingSet _testOrdering = ParentCollection.ViewFilter.Ordering.Copy();
            // An owner id of 0 stands for no owner, and a language id of 0 for no active language.
            int ownerId = _ParentObject == null ? 0 : _ParentObject.PrimaryKey;
            _DynamicSql = new DynSql.DynSql(_BusinessCore.Config, _Config.Name, _BusinessCore.UserSession.UserAccount.IDAccount, ownerId, _BusinessCore.ActiveLanguage == null ? 0 :
                _BusinessCore.ActiveLanguage.IDLanguage, _testFilter, _testParamFilter, _testInnerFilter, _testOrdering, _testSelected);
            _DynamicSql.DefaultLangID = _BusinessCore.GetDefaultLanguageID();
            _DynamicSql.ForCurrentLang = ParentCollection.ViewFilter.ForCurrentLang;
            // The new DynSql replaces the one used during construction, so the event handlers and
            // the exchange settings below are attached to it again.
            _DynamicSql.OnSelectedProcedure += new Action<SqlProcedure>(ProcedureSelected);
            _DynamicSql.OnSelectingProcedure += new Action(ProcedureSelecting);

            this.DynamicSql.ForExchange = _BusinessCore.ForExchange;
            this.DynamicSql.ServerMode = _BusinessCore.ServerMode;
            this.DynamicSql.ExchangeID = _BusinessCore.ExchangeID;
            this.DynamicSql.ExportMode = _BusinessCore.ExportMode;
            this.DynamicSql.ClientID = _BusinessCore.ClientID;


            if (ParentCollection.ViewFilter.SqlParameters != null) this.DynamicSql.SqlParameters = ParentCollection.ViewFilter.SqlParameters.Copy();

            if (_BusinessCore.ServerMode == true && _BusinessCore.ForExchange == true && _BusinessCore.ExportMode == EnumExportMode.ALL)
            {
                DynamicSql.ExportTo = _BusinessCore.LimitExportTo;
            }

            // InArgs is assigned from the parent's DynamicSql directly, without a Copy() call,
            // unlike the filter parts.
            this.DynamicSql.InArgs = inParentCollection.DynamicSql.InArgs;

            this.DynamicSql.OnChangedAttrs += ChangeConditions;

            this.ManuallyFilled = inParentCollection.ManuallyFilled;
            _ParamsSearchInAllGroup = inParentCollection.ParamsSearchInAllGroup;
            _Filter = new Filter(_testOrdering.Copy(), _testFilter.Copy(), _testParamFilter.Copy(), _testSelected.Copy());
            this.DynamicSql.RandomCount = _ParentCollection.ViewFilter.RandomCount;
            this.MaxRandomCount = _ParentCollection.MaxRandomCount; 
            // Random index data are built only when a random count is set and the parent holds at
            // least two items; they come from CreateRndIndexs using the parent's Count.
            if (this.DynamicSql.RandomCount > 0 && (_ParentCollection.Count > 1)) this.DynamicSql.RndIndexs = CreateRndIndexs(_ParentCollection.Count);

            this._Filter.ForCurrentLang = _DynamicSql.ForCurrentLang;
        }

        /// <summary>
        /// Every public constructor chains here; it sets MinCountForCountMethod to 30 and enables
        /// the count method.
        /// </summary>
        protected BasicCollection()
        {
            MinCountForCountMethod = 30;
            CountMethodDisabled = false;
        }

        [Obsolete("Constructor bez parametru Name nepodporuje ukladani do cache")]
        public BasicCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList) : this()
        {
            _PageSize = 0;
            _BusinessCore = inpBussinessCore;
            DynamicSql.ForExchange = _BusinessCore.ForExchange;
            DynamicSql.ExportMode = _BusinessCore.ExportMode;
            DynamicSql.ServerMode = _BusinessCore.ServerMode;
            DynamicSql.ExchangeID = _BusinessCore.ExchangeID;
            DynamicSql.ClientID = _BusinessCore.ClientID;
            if (_BusinessCore.ServerMode == true && _BusinessCore.ForExchange == true && _BusinessCore.ExportMode == EnumExportMode.ALL)
            {
                DynamicSql.ExportTo = _BusinessCore.LimitExportTo;
            }

            _Name = Name;
            _Config = GetConfig();
            _Filter = new Filter(DynamicSql.Ordering.Copy(), DynamicSql.FilterRoot.Copy(), DynamicSql.ParamsFilterRoot.Copy(), DynamicSql.SelectedFields.Copy());
            ResetCollectionConditions();

            // The list is sized first, and then each non-null ObjectAttributes entry becomes a
            // sub-object at the same index. A null entry leaves its slot as ReDimCollection left
            // it.
            ReDimCollection(objAttrsList.Count);

            for (int i = 0; i < objAttrsList.Count; i++)
            {
                ObjectAttributes objAttrs = objAttrsList[i];
                if (objAttrs != null)
                {
                    List[i] = GetSubObject(objAttrs);
                }
            }
        }

        [Obsolete("Constructor bez parametru Name nepodporuje ukladani do cache")]
        public BasicCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList, BaseBusinessObject Owner)
            : this(inpBussinessCore, objAttrsList)
        {
            _ParentObject = Owner;
            if (_ParentObject != null && !_BusinessCore.XmlFeedMode && _ParentObject.IsInserted)
            {
                _ParentObject.OnSave += _ParentObject_OnSave;
            }
            RegisterProductDependentCollection();
        }
        #endregion

        /// <summary>
        /// Does nothing without a SQL procedure; the key comes from the procedure hash for MaxCount
        /// and the owner id.
        /// </summary>
        protected virtual void ClearCollectionFromCache()
        {
            if (DynamicSql.SqlProcedure != null)
            {
                String hash = _DynamicSql.SqlProcedure.ToHash(MaxCount);
                String ownerData = GetOwnerIDForCache();
                ClearCollectionFromCache(hash, ownerData);
            }
        }

        protected virtual void ClearCollectionFromCache(string identity, string ownerID)
        {
            if (DynamicSql.SqlProcedure != null)
            {
                int langid = 0;
                Type type = this.GetType();
                // The language id is added only when the query is per language, to match the key
                // used when the entry was stored.
                if (DynamicSql.ForCurrentLang) langid = _BusinessCore.ActiveLanguage.IDLanguage;
                bool removed = _BusinessCore.Cache.Remove(type, identity, ownerID, _BusinessCore.UserSession.IDAccount, langid, 0, 0, 0);
                int II = 0;
                // When _clearFromCacheOnError is set, a failed removal is retried up to three more
                // times, so there are at most four attempts. The retries pass an extra argument of
                // 1000.
                while (!removed && II < 3 && _clearFromCacheOnError)
                {
                    removed = _BusinessCore.Cache.Remove(type, identity, ownerID, _BusinessCore.UserSession.IDAccount, langid, 0, 0, 0, 1000);
                    II++;
                }
            }
        }


        /// <summary>
        /// Wrapper that reads item data for the page containing ItemIndex; the count result is
        /// thrown away.
        /// </summary>
        protected virtual bool ReadItemsFromCache(int ItemIndex, int inPageSize)
        {
            int countItems;
            return ReadItemsOrCountFromCache(ItemIndex, inPageSize, false, out countItems);
        }

        /// <summary>
        /// Wrapper that reads only the cached item count; -1 for the index and page size marks that
        /// no page is wanted.
        /// </summary>
        bool ReadItemsCountFromCache(out int countItems)
        {
            return ReadItemsOrCountFromCache(-1,-1, true, out countItems);
        }

        /// <summary>
        /// countItems stays -1 unless the count path finds an entry. A false result means nothing
        /// usable was read, and the caller must load from the database.
        /// </summary>
        bool ReadItemsOrCountFromCache(int ItemIndex, int inPageSize, bool readOnlyCountItems, out int countItems)
        {
            countItems = -1;

            if (!_BusinessCore.Cache.Enabled) return false;
            // A call that arrives while another read on this collection is running reports success
            // without touching the cache.
            if (_loading) return true;
            
            bool result = false;
            _loading = true;
            try
            {
                // Reading is skipped for collections with no SQL procedure, manually filled ones,
                // the AllAvailable export mode, and random collections when random caching is off.
                if (DynamicSql.SqlProcedure != null
                    && !ManuallyFilled
                    && DynamicSql.ExportMode != Quaretix.InShop.BusinessLayer.BusinessConfig.EnumExportMode.AllAvailable
                    && (!IsRandom || _randomCollectionCachingEnabled))
                {
                    // An owner with a negative key is not saved yet, so its collection has no
                    // cache entry.
                    if (ParentObject != null && ParentObject.PrimaryKey < 0) return false;
                    int langid = 0;
                    // A per-language query with no active language cannot build its key, so the
                    // read fails.
                    if (DynamicSql.ForCurrentLang)
                        if (_BusinessCore.ActiveLanguage != null)
                            langid = _BusinessCore.ActiveLanguage.IDLanguage;
                        else return false;

                    // Level count, price context, VAT country, target country and currency are set
                    // on the procedure before getHash is called below.
                    DynamicSql.SqlProcedure.LevelsCount = DynamicSql.LevelsCount;
                    if (DynamicSql.SqlProcedure.QueryConfig.PriceContextNeeded)
                    {
                        DynamicSql.SqlProcedure.PriceContextID = _BusinessCore.PriceModule.IDPriceContext;
                        if (_BusinessCore.PriceModule.ActiveVatCountry != null)
                            DynamicSql.SqlProcedure.VatCountryID = _BusinessCore.PriceModule.ActiveVatCountry.IDCountry;
                    }
                    if (_BusinessCore.PriceModuleCreated)
                    {
                        DynamicSql.SqlProcedure.TargetCountryID = _BusinessCore.PriceModule.TargetCountry.IDCountry;
                        if (_BusinessCore.PriceModule.ActiveCurrency != null)
                            DynamicSql.SqlProcedure.CurrencyID = _BusinessCore.PriceModule.ActiveCurrency.IDCurrency;
                    }
                    string identity = getHash();
                    // Same form as GetObjectTypeForCache: for a type X.Y the result is
                    // "$$__x.y__".
                    string objectType = string.Format("$$__{0}__", GetType().ToString().ToLower());
                    bool canReadAttr = false;
                    string ownerID = GetOwnerIDForCache();
                    // Reading from the attributes cache is allowed only for collections of
                    // SelectedProduct that are not random.
                    if (SubItemType == typeof(SelectedProduct))
                    {
                        canReadAttr = !IsRandom;
                    }
                    if (readOnlyCountItems)
                    {
                        DateTime dataLoadedFromDBTime;
                        result = ReadDataListCountFromCache(ItemIndex, inPageSize, langid, identity, objectType, ownerID, out countItems, out dataLoadedFromDBTime);
                        if (result)
                        {
                            // An entry counts as stale only when CacheExpirationTime is set, is
                            // later than the entry's load time, and the entry is older than
                            // MinCacheLifeTime. For example, data loaded at 10:00 with expiration
                            // 10:30 and a minimum life of 5 minutes are rejected at 10:07 (age 7
                            // minutes) but still used at 10:03.
                            if (CacheExpirationTime > DateTime.MinValue && CacheExpirationTime > dataLoadedFromDBTime)
                            {
                                TimeSpan dataAge = DateTime.Now - dataLoadedFromDBTime;
                                if (dataAge > MinCacheLifeTime)
                                    result = false;
                            }
                        }
                    }
                    else
                    {
                        if (_attributesCachingEnabled && canReadAttr)
                        {
                            System.Diagnostics.Stopwatch r2 = System.Diagnostics.Stopwatch.StartNew();
                            result = ReadAttributesListFromCache(ItemIndex, inPageSize, langid, identity, objectType, ownerID);
                            _loadedAttributesFromCache = result;
                            r2.Stop();
                            var sa = r2.ElapsedMilliseconds.ToString();
                        }

                        // The DataList cache is the fallback whenever the attributes cache is off,
                        // not allowed or misses.
                        if (!result)
                        {
                            result = ReadDataListFromCache(ItemIndex, inPageSize, langid, identity, objectType, ownerID);
                        }
                        if (result)
                        {
                            // The same staleness rule as the count path, measured against the
                            // cached DataList's load time.
                            if (CacheExpirationTime > DateTime.MinValue && CacheExpirationTime > _ObjectDataList.DataLoadedFromDBTime)
                            {
                                TimeSpan dataAge = DateTime.Now - _ObjectDataList.DataLoadedFromDBTime;
                                if (dataAge > MinCacheLifeTime)
                                    result = false;
                            }
                        }
                        if (result)
                        {
                            _loadedFromCache = true;
                            _dataLoadedFromDBTime = _ObjectDataList.DataLoadedFromDBTime;
                            // Uses the column mapping of the cached DataList, which may differ
                            // from the current selected fields.
                            FillConstraintToMappedColumns(DynamicSql.SqlProcedure.SelectedFields, _ObjectDataList.ColumnMapping);
                            if (_patchCollections != null)
                            {
                                // The items are resized to the cached row count before the patch
                                // collections load their page into them.
                                ReDimCollection(_ObjectDataList.Count);
                                foreach (PatchCollection pc in _patchCollections)
                                {
                                    //Lze opravit jen pokud mam stare data, postupně se mi to doplní
                                    bool loadRequired = true;
                                    if(pc.LoadingMode == PatchCollection.LoadingModeEnum.PARENTCACHEEXPIRED)
                                    {
                                        // For example, cached data loaded at 10:00 with a patch
                                        // invalidated at 10:05 gives 10:00 <= 10:05, so that patch
                                        // reloads; data loaded at 10:10 would skip it. Other
                                        // loading modes always reload.
                                        loadRequired = _dataLoadedFromDBTime <= pc.LastInvalidationTime;
                                    }
                                    if (loadRequired)
                                    {
                                        pc.LoadData(true, GetPageIndex(ItemIndex));
                                    }
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                // Clearing the guard in finally also covers the early returns and any exception
                // thrown inside the try.
                _loading = false;
            }

            return result;
        }

        /// <summary>
        /// The stored handle is returned whatever arguments are passed. Only
        /// DataListCacheMakerClear, called from Clear, or DataDeleted on the handle leads to a new
        /// GetEx lookup. A null result is stored too, so the next call looks again.
        /// </summary>
        CacheDataMaker GetDataListCacheMaker(string objectType, string id, string ownerID, int userID, int languageID, int userRoleID, int userGroupID, int sessionID)
        {
            if (_dataListCacheMaker != null && !_dataListCacheMaker.DataDeleted) return _dataListCacheMaker;
            _dataListCacheMaker = _BusinessCore.Cache.GetEx(objectType, id, ownerID, userID, languageID, userRoleID, userGroupID, sessionID);
            return _dataListCacheMaker;
        }

        void DataListCacheMakerClear()
        {
            _dataListCacheMaker = null;
        }

        bool ReadDataListCountFromCache(int ItemIndex, int inPageSize, int langid, string identity, string objectType, string ownerID, out int dataListCount, out DateTime dataLoadedFromDBTime)
        {
            dataListCount = -1;
            dataLoadedFromDBTime = DateTime.MinValue;
            CacheDataMaker cacheMaker = GetDataListCacheMaker(objectType, identity, ownerID, _BusinessCore.UserSession.IDAccount, langid, 0, 0, 0);
            if (cacheMaker == null) return false;
            // A direct cast, so part data of any other type throws InvalidCastException instead of
            // counting as a miss.
            DataListCachePartData dlcpd = (DataListCachePartData)cacheMaker.GetPartData();
            if (dlcpd != null)
            {
                dataListCount = dlcpd.Count;
                dataLoadedFromDBTime = dlcpd.DataLoadedFromDBTime;
                return true;
            }
            return false;
        }

        bool ReadDataListFromCache(int ItemIndex, int inPageSize, int langid, string identity, string objectType, string ownerID)
        {
            CacheDataMaker cacheMaker = GetDataListCacheMaker(objectType, identity, ownerID, _BusinessCore.UserSession.IDAccount, langid, 0, 0, 0);
            if (cacheMaker == null) return false;
            bool result = false;
            object o = null;
            // Page size 0 reads the whole DataList. Otherwise only the page that holds ItemIndex
            // is read, starting at that page's first index.
            if (inPageSize == 0)
            {
                o = cacheMaker.GetTypeData(typeof(DataList));
            }
            else
            {
                o = cacheMaker.GetIndexData(GetFirstIndexOnPage(GetPageIndex(ItemIndex)), inPageSize, typeof(DataList));
             
            }
            if (o != null && o is DataList)
            {                
                _ObjectDataList = (DataList)o;
                // The current language id is stamped on the cached list only for per-language
                // queries.
                if (langid > 0) _ObjectDataList.IDLanguage = langid;
                UsedQuery = _ObjectDataList.UsedQuery;
                result = true;
            }
            return result;
        }

        public bool AttributesCachingEnabled
        {
            get{ return _attributesCachingEnabled;}
        }

        /// <summary>
        /// Always writes the DataList form, whatever the CachingType property holds.
        /// </summary>
        protected virtual void SaveCollectionToCache()
        {
            SaveCollectionToCache(EnumCollectionCachingType.ObjectDataList);
        }


        public virtual void SaveCollectionToCache(EnumCollectionCachingType cachingType)
        {
            // Nothing is written without a SQL procedure, when CanBeCached is false, when the data
            // just came from the attributes cache, or when the cache is missing or disabled.
            if (DynamicSql.SqlProcedure != null && CanBeCached() && !_loadedAttributesFromCache && _BusinessCore.Cache != null && _BusinessCore.Cache.Enabled)
            {
                // imH is 2, or 3 when random index data exist, and is passed to the cache as
                // stated.
                int imH = 2;
                if (this.DynamicSql.RndIndexs != null) imH = 3;

                int langid = 0;
                if (DynamicSql.ForCurrentLang && _BusinessCore.ActiveLanguage != null) langid = _BusinessCore.ActiveLanguage.IDLanguage;
                string identity = getHash();
                string objectType = GetObjectTypeForCache();
                Type type = this.GetType();
                string ownerID = GetOwnerIDForCache();
                bool hasRndData = this.DynamicSql.RndIndexs != null;
                var cacheSubSets = GetCacheSubsets();
                bool result = false;
                if (cachingType == EnumCollectionCachingType.ObjectDataList)
                    result = _BusinessCore.Cache.Add(type, identity, ownerID, _ObjectDataList, _BusinessCore.UserSession.IDAccount, langid, 0, 0, 0,
                        imH, 24, CacheType.MemoryThenFile, hasRndData, cacheSubSets);
                else
                {
                    System.Diagnostics.Stopwatch r2 = System.Diagnostics.Stopwatch.StartNew();
                    var attrs = getObjectAttributesList();
                    // Attributes are stored under the type key with "-attrs" appended. A null
                    // attributes list (see getObjectAttributesList) leaves result false.
                    if (attrs != null) result = _BusinessCore.Cache.Add(objectType + "-attrs", ownerID, identity, attrs, _BusinessCore.UserSession.IDAccount, langid, 0, 0, 0,
                        imH, 24, CacheType.MemoryThenFile, hasRndData);
                    r2.Stop();
                    var s3 = r2.ElapsedMilliseconds.ToString();
                }
                // After a failed write, the entry under the same key is removed when the cache
                // allows it, so an older entry is not served in place of the new data.
                if (!result && _clearFromCacheOnError && _BusinessCore.Cache.RemoveUnsavedCollection)
                {
                    ClearCollectionFromCache(identity, ownerID);
                }
            }
        }

        public virtual List<CacheSubset> GetCacheSubsets()
        {
            return GetCacheSubsets(String.Empty, true);
        }

        /// <summary>
        /// Builds the zone tags attached to a cache entry. A Level owner gives one tag, the prefix
        /// plus "L-" plus its id; for example, an empty prefix and level 7 give "L-7".
        /// </summary>
        public virtual List<CacheSubset> GetCacheSubsets(string prefix, bool includeL0)
        {
            List<CacheSubset> cacheSubsets = new List<CacheSubset>();

            if(ParentObject != null && ParentObject is Level)
            {
                var LevelParent = (ParentObject as Level);
                string zoneCode = prefix + "L-" + LevelParent.IDLevel.ToString();
                cacheSubsets.Add(new CacheSubset(zoneCode));
                return cacheSubsets;
            }
            if (ProductDependency != EnumProductDependency.NONE)
            {
                string ownerIDInner = GetOwnerIDForCache();
                if (String.IsNullOrEmpty(ownerIDInner) && includeL0) cacheSubsets.Add(new CacheSubset("L-0"));
            }
            // Applies only when ContainsProductData is true, no tag has been added yet and there
            // is no owner id. The tags are then taken from a parent product collection.
            if(ContainsProductData && cacheSubsets.Count == 0 && String.IsNullOrEmpty(GetOwnerIDForCache()))
            {
                // nejsem vlastnikem, jsem závislý na kolekci, v níž jsem
                if (_ParentCollection != null)
                {
                    if (_ParentCollection is SelectedProductCollection || _ParentCollection is ProductCollection)
                    {
                        cacheSubsets = _ParentCollection.GetCacheSubsets(prefix, includeL0);
                    }
                }
                // The parent's override may return null, so an empty list is made before the "L-0"
                // fallback is added.
                if (cacheSubsets == null) cacheSubsets = new List<CacheSubset>();
                if(cacheSubsets.Count == 0) 
                {
                    cacheSubsets.Add(new CacheSubset("L-0"));
                }
                return cacheSubsets; // L-0 by ale měl fungovat intuitivně jako fallback, takže _ParentCollection nemusí být...
            }
            return null;
        }

        protected virtual string GetObjectTypeForCache()
        {
            return string.Format("$$__{0}__", this.GetType().ToString().ToLower());
        }

        /// <summary>
        /// For PRODUCT, the id comes from the nearest Product ancestor, or from a SelectedProduct
        /// when no Product exists. PRODUCTBASE and ISOBJECT use only the direct owner. Each id is
        /// used only when it is above zero; for example, IDProduct 15 gives "15".
        /// </summary>
        public virtual string GetOwnerIDForCache()
        {
            if (ProductDependency != EnumProductDependency.NONE)
            {
                switch (ProductDependency)
                {
                    case EnumProductDependency.PRODUCT:
                        Product product = GetParent<Product>();
                        if (product != null)
                        {
                            // A Product with an id of 0 or below does not fall through to
                            // SelectedProduct; the switch just breaks.
                            if (product.IDProduct > 0) return product.IDProduct.ToString();
                        }
                        else
                        {
                            SelectedProduct selectedProduct = GetParent<SelectedProduct>();
                            if (selectedProduct != null && selectedProduct.IDProduct > 0) return selectedProduct.IDProduct.ToString();
                        }
                        break;
                    case EnumProductDependency.PRODUCTBASE:
                        if (ParentObject is ProductBase)
                        {
                            ProductBase productBase = ParentObject as ProductBase;
                            if (productBase.IDProductBase > 0) return productBase.IDProductBase.ToString();
                        }
                        break;
                    case EnumProductDependency.ISOBJECT:
                        if (ParentObject is ISObject)
                        {
                            ISObject isObject = ParentObject as ISObject;
                            if (isObject.IDISObject > 0) return isObject.IDISObject.ToString();
                        }
                        break;
                }
            }
            // Product data with no id of their own take the parent collection's owner id. The
            // reference check stops a collection from asking itself. With no id found, the result
            // is empty.
            if (ParentCollection != null && !object.ReferenceEquals(ParentCollection, this) && ContainsProductData)
            {
                return ParentCollection.GetOwnerIDForCache();
            }
            return string.Empty;
        }

        internal ObjectAttributesList getObjectAttributesList()
        {
            return getObjectAttributesList(0);
        }

        /// <summary>
        /// Returns null past depth 7, or past depth 1 when there are more than 30 items; for
        /// example, depth 2 with 31 items gives null, while depth 1 with 31 items goes on.
        /// </summary>
        internal ObjectAttributesList getObjectAttributesList(int deepLevel)
        {
            if (deepLevel > 7 || (deepLevel > 1 && Count > 30)) return null;
            ObjectAttributesList attrsList = new ObjectAttributesList();
            for (int i = 0; i < Count; i++)
            {
                ObjectAttributes objAttrs = null;
                if (List[i] != null)
                {
                    BaseBusinessObject businessObject = List[i] as BaseBusinessObject;
                    if (businessObject != null)
                    {
                        objAttrs = businessObject.GetObjectAttributes(deepLevel);
                        // A single object without attributes makes the whole list null, so a
                        // partial list is never cached.
                        if (objAttrs == null || objAttrs.Attributes == null) return null;
                    }
                }
                // Null items keep their position as null entries.
                attrsList.Add(objAttrs);
            }
            attrsList.ReadAll = ReadAll;
            return attrsList;
        }

        public void SetHash(string hash)
        {
            _ExternalHash = hash;
        }

        public string getHash()
        {
            return getHash(true, true, null);
        }

        /// <summary>
        /// AllowedQueries and CountOnly are set on the DynSql before the procedure is checked. With
        /// no procedure, a manually filled collection returns the external hash and any other
        /// returns an empty string.
        /// </summary>
        public virtual string getHash(bool withRndIndexes, bool withOrdering, int? version)
        {
            _DynamicSql.AllowedQueries = _BusinessCore.AllowedQueries;
            _DynamicSql.CountOnly = CountOnly;
            if (_DynamicSql.SqlProcedure == null)
            {
                if (this.ManuallyFilled) return _ExternalHash;
                return string.Empty;
            }

            _DynamicSql.SqlProcedure.IsPreviewMode = _BusinessCore.PreviewMode;
            // The preview update time is set only in preview mode with a real time, before the
            // procedure is hashed.
            if (_BusinessCore.PreviewMode && _BusinessCore.PreviewModeUpdatedTime > DateTime.MinValue) 
            {
                _DynamicSql.SqlProcedure.PreviewModeUpdatedTime = _BusinessCore.PreviewModeUpdatedTime;
            }

            String hash = _DynamicSql.SqlProcedure.ToHash(MaxCount, withRndIndexes, withOrdering);
            // For example, a procedure hash "abc" with version 2 and an expiration set gives
            // "abc#2:" followed by the expiration's ticks. A new CacheExpirationTime therefore
            // gives a new key, and entries stored under the old one are no longer found.
            if (version.HasValue) hash = hash + "#" + version.Value.ToString();
            if (CacheExpirationTime > DateTime.MinValue) hash = hash + ":" + CacheExpirationTime.Ticks.ToString();
            return hash;
        }
    }
    #endregion BasicCollection
}
