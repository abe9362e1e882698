using System;
using System.Threading.Tasks;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Collection that caches SObjects and allows fast retrieval of any object by its primary key (GUID, long, int) or optionally by its UniqueID (code).
    /// The differences from the plain BasicCollection:
    /// 1) Basic collection can create the objects (its items) on demand (i.e. when GetObjectAt() or Indexer property is used), 
    ///        and does not cache them; this collection caches them after the first retrieval.
    /// 2) FindByPrimaryKey(), which is used internally, loads the collection to a mem-table, and the search then uses the mem-table.
    ///        BasicCollection does only server search for each found object, which is slower.
    /// </summary>
    /// <remarks>
    /// It is necessary to dispose the collection once it is no more needed. Objects within hold references to the collection, so the collection 
    /// will not be released by the GarbageCollector until it is explicitly disposed.
    /// </remarks>
    public class FastSearcheableCollection<T> where T : ISObjectBase, new()
    {
        /// <summary>
        /// Underlying collection
        /// </summary>
        private BasicCollection _collection;

        /// <summary>
        /// Business core used to create instances and to read the collection
        /// </summary>
        private BusinessCore _BusinessCore;

        /// <summary>
        /// Time of the last reload of the table by ID. Prevents re-loading when the object is not found (it might not exist in the Inshop object collection)
        /// </summary>
        private DateTime _lastFillTimeByID = DateTime.MinValue;
        /// <summary>
        /// Table of the collection items ordered by their UniqueIDs
        /// </summary>
        private System.Collections.Generic.Dictionary<string, ObjectAttributes> _tableByUniqueID;
        /// <summary>
        /// Table of the collection items ordered by their IDs
        /// </summary>
        private System.Collections.Generic.Dictionary<int, ObjectAttributes> _tableByID;
        /// <summary>
        /// Table of the collection items ordered by their long IDs
        /// </summary>
        private System.Collections.Generic.Dictionary<long, ObjectAttributes> _tableByLongID;
        /// <summary>
        /// Table of the collection items ordered by their actual Code
        /// </summary>
        private System.Collections.Generic.Dictionary<string, ObjectAttributes> _tableByCode;
        /// <summary>
        /// Cache of the actual objects (not just their atributes); they are retrieved from the database on first search and then cached
        /// </summary>
        private System.Collections.Generic.Dictionary<int, T> _objectsByID;
        /// <summary>
        /// Cache of the actual objects (not just their atributes); they are retrieved from the database on first search and then cached
        /// </summary>
        private System.Collections.Generic.Dictionary<long, T> _objectsByLongID;
        /// <summary>
        /// Cache of the actual objects (not just their atributes); they are retrieved from the database on first search and then cached
        /// </summary>
        private System.Collections.Generic.Dictionary<string, T> _objectsByUID;
        /// <summary>
        /// Cache of the actual objects (not just their atributes); they are retrieved from the database on first search and then cached
        /// </summary>
        private System.Collections.Generic.Dictionary<string, T> _objectsByCode;
        /// <summary>
        /// Flag - indicates whether the object instance created on first search should be cached so that they are returned from cache for consecutive searches. Default is true.
        /// </summary>
        private bool _instanceCachingEnabled = true;

        /// <summary>
        /// Creates the collection for the given BasicCollection that provides the actual data.
        /// </summary>
        /// <param name="collection">The data container</param>
        /// <param name="core">core that provides the DataProvider and is used to create object instances</param>
        public FastSearcheableCollection(BusinessCore core, BasicCollection collection)
        {
            this._collection = collection;
            this._BusinessCore = core;
        }

        /// <summary>
        /// Force to use this even in non-server (admin) mode. Exists because in the future we use that also in external apps (API) that use also the admin-mode.
        /// </summary>
        public bool UseAlways
        {
            get;
            set;
        }

        /// <summary>
        /// Reloads the internal table, if it's not cached yet
        /// </summary>
        private void EnsureTableByUniqueID()
        {
            // Once the field is set, this instance never goes back to the cache, even if the cache
            // entry is later replaced.
            if (this._tableByUniqueID == null)
            {
                //collection rozsireni o Instancni cache zkontroluj nejdrive ji - rozsireni jiz je reseno v instancni cache dodatecnou kolekci
                string hash = "UniqueIDTable-" + this._collection.getHash(false);
                // The cache key is built from the collection hash, so two instances over
                // collections with equal hashes share this table and see each other's contents.
                _tableByUniqueID = _BusinessCore.Cache.Get(hash) as System.Collections.Generic.Dictionary<string, ObjectAttributes>;
                if (_tableByUniqueID == null)
                {
                    fillTableByUniqueID();
                    _BusinessCore.Cache.Add(hash, this._tableByUniqueID);
                }
            }
        }

        /// <summary>
        /// Reloads the internal table, if it's not cached yet
        /// </summary>
        private void EnsureTableByID()
        {
            if (this._tableByID == null)
            {
                //collection rozsireni o Instancni cache zkontroluj nejdrive ji - rozsireni jiz je reseno v instancni cache dodatecnou kolekci
                string hash = "IDTable-" + this._collection.getHash(false);
                // Reads the shared application cache first, so every instance over a collection
                // with the same hash reuses one table and only the first one pays for the full
                // load.
                _tableByID = _BusinessCore.Cache.Get(hash) as System.Collections.Generic.Dictionary<int, ObjectAttributes>;
                if (_tableByID == null)
                {
                    fillTableByID();
                    // The table is added only after it has been fully built, so other instances
                    // never get a partly filled table from the cache.
                    _BusinessCore.Cache.Add(hash, this._tableByID);
                }
            }
        }

        /// <summary>
        /// Reloads the internal table, if it's not cached yet
        /// </summary>
        private void EnsureTableByLongID()
        {
            if (this._tableByLongID == null)
            {
                //collection rozsireni o Instancni cache zkontroluj nejdrive ji - rozsireni jiz je reseno v instancni cache dodatecnou kolekci
                string hash = "LongIDTable-" + this._collection.getHash(false);
                // The long table uses its own cache key prefix, kept apart from the int table.
                _tableByLongID = _BusinessCore.Cache.Get(hash) as System.Collections.Generic.Dictionary<long, ObjectAttributes>;
                if (_tableByLongID == null)
                {
                    fillTableByLongID();
                    _BusinessCore.Cache.Add(hash, this._tableByLongID);
                }
            }
        }

        private async System.Threading.Tasks.Task EnsureTableByIDAsync()
        {
            if (this._tableByID == null)
            {
                //collection rozsireni o Instancni cache zkontroluj nejdrive ji - rozsireni jiz je reseno v instancni cache dodatecnou kolekci
                string hash = "IDTable-" + this._collection.getHash(false);
                _tableByID = _BusinessCore.Cache.Get(hash) as System.Collections.Generic.Dictionary<int, ObjectAttributes>;
                if (_tableByID == null)
                {
                    await fillTableByIDAsync();
                    _BusinessCore.Cache.Add(hash, this._tableByID);
                }
            }
        }

        private async System.Threading.Tasks.Task EnsureTableByLongIDAsync()
        {
            if (this._tableByLongID == null)
            {
                //collection rozsireni o Instancni cache zkontroluj nejdrive ji - rozsireni jiz je reseno v instancni cache dodatecnou kolekci
                string hash = "LongIDTable-" + this._collection.getHash(false);
                _tableByLongID = _BusinessCore.Cache.Get(hash) as System.Collections.Generic.Dictionary<long, ObjectAttributes>;
                if (_tableByLongID == null)
                {
                    await fillTableByLongIDAsync();
                    _BusinessCore.Cache.Add(hash, this._tableByLongID);
                }
            }
        }

        /// <summary>
        /// Reloads the internal table, if it's not cached yet
        /// </summary>
        private void EnsureTableByCode()
        {
            if (this._tableByCode == null)
            {
                //collection rozsireni o Instancni cache zkontroluj nejdrive ji - rozsireni jiz je reseno v instancni cache dodatecnou kolekci
                string hash = "CodeTable-" + this._collection.getHash(false);
                _tableByCode = _BusinessCore.Cache.Get(hash) as System.Collections.Generic.Dictionary<string, ObjectAttributes>;
                if (_tableByCode == null)
                {
                    fillTableByCode();
                    _BusinessCore.Cache.Add(hash, this._tableByCode);
                }
            }
        }

        private void fillTableByUniqueID()
        {
            // UniqueID lookups ignore case, so "abc" and "ABC" both find the same row.
            var table = new System.Collections.Generic.Dictionary<string, ObjectAttributes>(StringComparer.InvariantCultureIgnoreCase);
            for (int i = 0; i < _collection.Count; i++)
            {
                // Items marked as deleted are left out of the table, so they cannot be found by
                // UniqueID.
                ISObjectBase obj = _collection[i] as ISObjectBase;
                try
                {
                    if (!obj.ISObject.IsDeleted)
                        table.Add(obj.UniqueID, obj.GetObjectAttributes());
                }
                catch (ArgumentException)
                {
                    //ignore those duplicates
                }
            }
            _tableByUniqueID = table;
        }

        private void fillTableByID()
        {
            // The fill time is set before the loop, so the 5-second window in FindByPrimaryKey
            // starts when loading begins.
            _lastFillTimeByID = DateTime.Now;
            System.Collections.Generic.Dictionary<int, ObjectAttributes> table = new System.Collections.Generic.Dictionary<int, ObjectAttributes>();
            for (int i = 0; i < _collection.Count; i++)
            {
                var obj = _collection[i] as ISObjectBase;
                // Dictionary.Add throws on a duplicate primary key, so two items with the same key
                // stop the fill and leave the table unset.
                table.Add(obj.PrimaryKey, obj.GetObjectAttributes());
            }
            _tableByID = table;
        }

        private void fillTableByLongID()
        {
            System.Collections.Generic.Dictionary<long, ObjectAttributes> table = new System.Collections.Generic.Dictionary<long, ObjectAttributes>();
            for (int i = 0; i < _collection.Count; i++)
            {
                var obj = _collection[i] as ISObjectBase;
                table.Add(obj.LongPrimaryKey, obj.GetObjectAttributes());
            }
            _tableByLongID = table;
        }

        private async System.Threading.Tasks.Task fillTableByIDAsync()
        {
            System.Collections.Generic.Dictionary<int, ObjectAttributes> dict = new System.Collections.Generic.Dictionary<int, ObjectAttributes>();
            // The count is read once before the loop, so items added while the table is loading
            // are not included.
            int limit = await _collection.GetCountAsync();
            for (int i = 0; i < limit; i++)
            {
                var obj = (ISObjectBase)await _collection.GetObjectAsync(i);
                dict.Add(obj.PrimaryKey, obj.GetObjectAttributes());
            }
            this._tableByID = dict;
        }

        private async System.Threading.Tasks.Task fillTableByLongIDAsync()
        {
            System.Collections.Generic.Dictionary<long, ObjectAttributes> dict = new System.Collections.Generic.Dictionary<long, ObjectAttributes>();
            int limit = await _collection.GetCountAsync();
            for (int i = 0; i < limit; i++)
            {
                var obj = (ISObjectBase)await _collection.GetObjectAsync(i);
                dict.Add(obj.LongPrimaryKey, obj.GetObjectAttributes());
            }
            this._tableByLongID = dict;
        }

        private void fillTableByCode()
        {
            // Code lookups are case-sensitive, unlike UniqueID lookups, so the code must be typed
            // exactly.
            System.Collections.Generic.Dictionary<string, ObjectAttributes> table = new System.Collections.Generic.Dictionary<string, ObjectAttributes>();
            for (int i = 0; i < _collection.Count; i++)
            {
                var obj = _collection[i] as ISObjectBase;
                var code = obj.GetValue("code") as string;
                // Items with a null or empty code are skipped and cannot be found through
                // FindByCode.
                if (!string.IsNullOrEmpty(code))
                    table.Add(code, obj.GetObjectAttributes());
            }
            _tableByCode = table;
        }

        /// <summary>
        /// Finds the object by its UniqueID - the value typically displayed as code
        /// </summary>
        /// <param name="externalID">value of the UniqueID or Code to find the object</param>
        /// <returns>An instance of the bDO object (or derived class) representing the object, or null if the object was not found</returns>
        public T FindByExternalID(string externalID)
        {
            // UseAlways only changes this method, and the primary key and code searches check
            // ServerMode alone.
            if ((UseAlways) || (_BusinessCore.ServerMode && !_BusinessCore.ForExchange))
            {
                T obj;
                // Instances built earlier are handed back as they are, so every caller shares the
                // same object for a given key.
                if (_objectsByUID != null && _objectsByUID.TryGetValue(externalID, out obj))
                    return obj;                
                this.EnsureTableByUniqueID();
                ObjectAttributes att;
                if (_tableByUniqueID.TryGetValue(externalID, out att))
                {
                    var parameters = new object[] { _BusinessCore, att };
                    // T must have a public constructor taking (BusinessCore, ObjectAttributes);
                    // without one, CreateInstance throws at run time.
                    obj = (T)System.Activator.CreateInstance(typeof(T), parameters);
                    if (this._instanceCachingEnabled)
                    {
                        if (this._objectsByUID == null)
                            this._objectsByUID = new System.Collections.Generic.Dictionary<string, T>(StringComparer.CurrentCultureIgnoreCase);
                        // Add throws if the key is already present. Two callers asking for the
                        // same missing key at the same time can collide, because nothing here is
                        // locked.
                        this._objectsByUID.Add(externalID, obj);
                    }
                    return obj;
                }
            }
            else
                return (T)_collection.FindByUniqueID(externalID);
            return default(T);
        }

        /// <summary>
        /// Finds the object by its primary key value.
        /// </summary>
        /// <remarks>Note that first search loads whole collection to the memory. The subsequent searches are rather fast becaue they use the cached copy (applies only to server mode).</remarks>
        /// <param name="primaryKey">The value of the primary key</param>
        /// <returns>An instance of the bDO object (or derived class) representing the object, or null if the object was not found</returns>
        public T FindByPrimaryKey(int primaryKey)
        {
            if ((_BusinessCore.ServerMode && !_BusinessCore.ForExchange))
            {
                T res;
                if (_objectsByID != null && _objectsByID.TryGetValue(primaryKey, out res))
                    return res;
                this.EnsureTableByID();
                res = findInPrimaryKeyTable(primaryKey);
                // Zero and negative keys never cause a reload, so looking up an unset key costs
                // nothing beyond the table search.
                if (res == null && primaryKey > 0)
                {
                    // A key that is still missing triggers a refresh of the collection and a
                    // rebuild of the table, at most once per 5 seconds. For example, a miss 3
                    // seconds after the last fill returns null with no reload, while a miss 6
                    // seconds after it reloads once.
                    if ((DateTime.Now - _lastFillTimeByID).TotalSeconds > 5)
                    {
                        // Refresh reloads the underlying collection, so the object that was not
                        // found can show up if it was created after the last fill.
                        this._collection.Refresh();
                        // Only the local table is replaced here, and the shared cache entry keeps
                        // the older table for other instances.
                        fillTableByID();
                        res = findInPrimaryKeyTable(primaryKey);
                    }
                }
                return res;
            }
            else
                return (T)_collection.FindByPrimaryKey(primaryKey);
        }

        public T FindByPrimaryKey(long primaryKey)
        {
            if (_BusinessCore.ServerMode && !_BusinessCore.ForExchange)
            {
                T res;
                if (_objectsByLongID != null && _objectsByLongID.TryGetValue(primaryKey, out res))
                    return res;
                this.EnsureTableByLongID();
                // The long-key search never retries on a miss, unlike the int overload.
                return this.findInLongPrimaryKeyTable(primaryKey);
            }
            else
                return (T)_collection.FindByLongPrimaryKey(primaryKey);
        }

        /// <summary>
        /// Finds the object by its primary key value.
        /// </summary>
        /// <remarks>Note that first search loads whole collection to the memory. The subsequent searches are rather fast becaue they use the cached copy (applies only to server mode).</remarks>
        /// <param name="primaryKey">The value of the primary key</param>
        /// <returns>An instance of the bDO object (or derived class) representing the object, or null if the object was not found</returns>
        public async Task<T> FindByPrimaryKeyAsync(int primaryKey)
        {
            if ((_BusinessCore.ServerMode && !_BusinessCore.ForExchange))
            {
                T res;
                if (_objectsByID != null && _objectsByID.TryGetValue(primaryKey, out res))
                    return res;
                await this.EnsureTableByIDAsync();
                // The async variant also skips the timed reload, so a newly created object stays
                // unfound until the table is rebuilt.
                return this.findInPrimaryKeyTable(primaryKey);
            }
            else
                return (T)await _collection.FindByPrimaryKeyAsync(primaryKey);
        }

        public async Task<T> FindByLongPrimaryKeyAsync(long primaryKey)
        {
            if (_BusinessCore.ServerMode && !_BusinessCore.ForExchange)
            {
                T res;
                if (_objectsByLongID != null && _objectsByLongID.TryGetValue(primaryKey, out res))
                    return res;
                await this.EnsureTableByLongIDAsync();
                return this.findInLongPrimaryKeyTable(primaryKey);
            }
            else
                return (T)await _collection.FindByLongPrimaryKeyAsync(primaryKey);
        }

        private T findInPrimaryKeyTable(int primaryKey)
        {
            ObjectAttributes att;
            if (_tableByID.TryGetValue(primaryKey, out att))
            {
                T obj;
                var parameters = new object[] { _BusinessCore, att };
                // A new instance is built from the stored attributes, and it is kept only when
                // instance caching is enabled.
                obj = (T)System.Activator.CreateInstance(typeof(T), parameters);
                if (this._instanceCachingEnabled)
                {
                    if (this._objectsByID == null)
                        this._objectsByID = new System.Collections.Generic.Dictionary<int, T>();
                    this._objectsByID.Add(primaryKey, obj);
                }
                return obj;
            }
            else
                return default(T);
        }

        private T findInLongPrimaryKeyTable(long primaryKey)
        {
            ObjectAttributes att;
            if (_tableByLongID.TryGetValue(primaryKey, out att))
            {
                T obj;
                var parameters = new object[] { _BusinessCore, att };
                obj = (T)System.Activator.CreateInstance(typeof(T), parameters);
                if (this._instanceCachingEnabled)
                {
                    if (this._objectsByLongID == null)
                        this._objectsByLongID = new System.Collections.Generic.Dictionary<long, T>();
                    this._objectsByLongID.Add(primaryKey, obj);
                }
                return obj;
            }
            else
                return default(T);
        }
        /// <summary>
        /// Finds an item in the collection by its code.
        /// </summary>
        /// <remarks>Note that first search loads whole collection to the memory. The subsequent searches are rather fast because they use the cached copy (applies only to server mode).</remarks>
        /// <param name="code">The code (must be typed exactly)</param>
        /// <returns>An instance of the bDO object (or derived class) representing the object, or null if the object was not found</returns>
        internal T FindByCode(string code)
        {
            if (_BusinessCore.ServerMode && !_BusinessCore.ForExchange)
            {
                T obj;
                if (_objectsByCode != null && _objectsByCode.TryGetValue(code, out obj))
                    return obj;
                this.EnsureTableByCode();
                ObjectAttributes att;
                if (_tableByCode.TryGetValue(code, out att))
                {
                    var parameters = new object[] { _BusinessCore, att };
                    obj = (T)System.Activator.CreateInstance(typeof(T), parameters);
                    if (this._instanceCachingEnabled)
                    {
                        if (this._objectsByCode == null)
                            this._objectsByCode = new System.Collections.Generic.Dictionary<string, T>();
                        this._objectsByCode.Add(code, obj);
                    }
                    return obj;
                }
                else
                    return default(T);
            }
            else
                return this._collection.FindByCode<T>(code);
        }

    }
}
