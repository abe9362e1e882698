using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.Misc.Cache
{
    /// <summary>
    /// The shared in-memory cache of the business layer. An entry is found by its object type
    /// (compared without case), id, owner id and the user / language / role / group / session it
    /// belongs to (0 = any). It expires at an absolute time, after a sliding idle time, or both.
    /// A Type stands for the object type "$$__&lt;full type name&gt;__" (collections); business
    /// objects keep their data under "$$__&lt;FULL TYPE NAME&gt;_&amp;_" and "$$__CODE:&lt;...&gt;_&amp;_".
    /// The priorities, subsets and cache types the callers give do not matter here.
    /// </summary>
    public class CacheManager
    {
        public enum EnumCachePriority
        {
            normal = 3,
            high = 5,
            CACHEPRIORITYDEFAULT = normal,
            MODERATE = normal
        }

        public enum Expiration
        {
            ciAbsolute
        }

        public static class Item
        {
            /// <summary>
            /// Priority of entries that are never to be kept beyond memory.
            /// </summary>
            public const int ITEM_TAG_NONPERSISTENT = 0;
        }

        internal class CacheEntry
        {
            public string ObjectType;
            public string ID;
            public string OwnerID;
            public object Data;
            public DateTime AbsoluteExpiration = DateTime.MaxValue;
            public TimeSpan SlidingExpiration = TimeSpan.Zero;
            public DateTime LastAccess;
            public bool Removed;

            public bool IsExpired(DateTime now)
            {
                return now >= AbsoluteExpiration || (SlidingExpiration > TimeSpan.Zero && now - LastAccess >= SlidingExpiration);
            }

            public object Touch(DateTime now)
            {
                LastAccess = now;
                return Data;
            }
        }

        private readonly ConcurrentDictionary<string, CacheEntry> _entries = new ConcurrentDictionary<string, CacheEntry>();
        private readonly object _logLock = new object();

        /// <summary>
        /// name identifies the cache (in its log); fileCacheConfig names settings of a file stage,
        /// which this memory-only cache does not have.
        /// </summary>
        public CacheManager(string name, string fileCacheConfig)
        {
            Name = name;
            Enabled = true;
            CacheStateAndStatistics = new CacheStateAndStatistics();
        }

        /// <summary>
        /// A cache of the web application (its settings in section Shop.Cache): the names of the
        /// disk and memory stages and the directory; this memory-only cache takes the memory name.
        /// </summary>
        public CacheManager(string diskImplementationName, string memoryImplementationName, string cacheDirectory)
            : this(memoryImplementationName, diskImplementationName)
        {
            CacheDirectory = cacheDirectory;
        }

        public string Name { get; private set; }

        // The sizing and weighting settings of the section Shop.Cache; this memory-only cache keeps
        // every entry until it is removed or expires, so they are kept as given.
        public int MaxCacheMemoryCapacity { get; set; }
        public int MaxCacheDiskCapacity { get; set; }
        public int RemoveFactorMemory { get; set; }
        public int RemoveFactorDisk { get; set; }
        public int UsageWeight { get; set; }
        public int PriorityWeight { get; set; }
        public bool UseMemoryTableTypes { get; set; }
        public bool UseDiskTableTypes { get; set; }

        /// <summary>
        /// Whether a cached collection keeps the query it was read with.
        /// </summary>
        public bool CollectionSaveUsedQuery { get; set; }

        public bool Enabled { get; set; }

        /// <summary>
        /// Where the cache writes its log.
        /// </summary>
        public string CacheDirectory { get; set; }

        /// <summary>
        /// Whether collections of randomly picked items may be cached.
        /// </summary>
        public bool RandomCollectionCaching { get; set; }

        /// <summary>
        /// Whether a collection whose caching failed is to be removed from the cache.
        /// </summary>
        public bool RemoveUnsavedCollection { get; set; }

        public CacheStateAndStatistics CacheStateAndStatistics { get; private set; }

        #region keys

        public static string GetObjectType(Type type)
        {
            return string.Format("$$__{0}__", type.ToString().ToLower());
        }

        private static string[] GetObjectTypes(Type type)
        {
            string name = type.ToString().ToUpper();
            return new string[] { string.Format("$$__{0}_&_", name), string.Format("$$__CODE:{0}_&_", name), GetObjectType(type) };
        }

        private static string MakeKey(string objectType, string id, string ownerID, int userID, int languageID, int userRoleID, int userGroupID, int sessionID)
        {
            return string.Join("\u001f", (objectType ?? string.Empty).ToUpperInvariant(), id ?? string.Empty, ownerID ?? string.Empty,
                userID.ToString(), languageID.ToString(), userRoleID.ToString(), userGroupID.ToString(), sessionID.ToString());
        }

        #endregion

        #region Get

        private CacheEntry GetEntry(string objectType, string id, string ownerID, int userID, int languageID, int userRoleID, int userGroupID, int sessionID)
        {
            if (!Enabled) return null;
            string key = MakeKey(objectType, id, ownerID, userID, languageID, userRoleID, userGroupID, sessionID);
            CacheEntry entry;
            if (!_entries.TryGetValue(key, out entry)) return null;
            if (entry.IsExpired(DateTime.Now))
            {
                RemoveKey(key);
                return null;
            }
            return entry;
        }

        public object Get(string objectType)
        {
            return Get(objectType, null, null, 0, 0, 0, 0, 0);
        }

        public object Get(string objectType, string id)
        {
            return Get(objectType, id, null, 0, 0, 0, 0, 0);
        }

        public object Get(string objectType, string id, int userID, int languageID = 0, int userRoleID = 0, int userGroupID = 0, int sessionID = 0)
        {
            return Get(objectType, id, null, userID, languageID, userRoleID, userGroupID, sessionID);
        }

        public object Get(string objectType, string id, string ownerID, int userID, int languageID, int userRoleID, int userGroupID, int sessionID)
        {
            CacheEntry entry = GetEntry(objectType, id, ownerID, userID, languageID, userRoleID, userGroupID, sessionID);
            return entry == null ? null : OwnCopy(entry.Touch(DateTime.Now));
        }

        /// <summary>
        /// A DataList (a collection's rows) is kept and handed out as a copy of the list, its rows
        /// shared: a collection that adds or removes items in its own list changes neither the
        /// cached list nor the lists of other collections read from it.
        /// </summary>
        internal static object OwnCopy(object data)
        {
            DataList list = data as DataList;
            if (list == null) return data;
            DataList copy = new DataList { ColumnMapping = list.ColumnMapping, DataLoadedFromDBTime = list.DataLoadedFromDBTime,
                UsedQuery = list.UsedQuery, IDLanguage = list.IDLanguage, ReadAll = list.ReadAll };
            copy.AddRange(list);
            return copy;
        }

        /// <summary>
        /// The data only when it is of the expected type.
        /// </summary>
        public object Get(string objectType, string id, string ownerID, int userID, int languageID, int userRoleID, int userGroupID, int sessionID, Type expectedType)
        {
            object data = Get(objectType, id, ownerID, userID, languageID, userRoleID, userGroupID, sessionID);
            return expectedType.IsInstanceOfType(data) ? data : null;
        }

        /// <summary>
        /// Access to an entry for reading it whole, by rows, or only its size; null when there is none.
        /// </summary>
        public CacheDataMaker GetEx(string objectType, string id, string ownerID, int userID, int languageID, int userRoleID, int userGroupID, int sessionID)
        {
            CacheEntry entry = GetEntry(objectType, id, ownerID, userID, languageID, userRoleID, userGroupID, sessionID);
            return entry == null ? null : new CacheDataMaker(entry);
        }

        #endregion

        #region Add

        private bool AddEntry(string objectType, string id, string ownerID, object data, int userID, int languageID, int userRoleID, int userGroupID, int sessionID,
            DateTime absoluteExpiration, TimeSpan slidingExpiration)
        {
            if (!Enabled) return false;
            DateTime now = DateTime.Now;
            CacheEntry entry = new CacheEntry
            {
                ObjectType = objectType,
                ID = id ?? string.Empty,
                OwnerID = ownerID ?? string.Empty,
                Data = OwnCopy(data),
                AbsoluteExpiration = absoluteExpiration,
                SlidingExpiration = slidingExpiration,
                LastAccess = now
            };
            string key = MakeKey(objectType, id, ownerID, userID, languageID, userRoleID, userGroupID, sessionID);
            _entries.AddOrUpdate(key, entry, (k, old) =>
            {
                old.Removed = true;
                return entry;
            });
            return true;
        }

        private static DateTime AfterHours(double hours)
        {
            return DateTime.Now.AddHours(hours);
        }

        /// <summary>
        /// Kept until removed.
        /// </summary>
        public bool Add(string objectType, object data)
        {
            return AddEntry(objectType, null, null, data, 0, 0, 0, 0, 0, DateTime.MaxValue, TimeSpan.Zero);
        }

        /// <summary>
        /// Kept until removed.
        /// </summary>
        public bool Add(string objectType, string id, object data)
        {
            return AddEntry(objectType, id, null, data, 0, 0, 0, 0, 0, DateTime.MaxValue, TimeSpan.Zero);
        }

        public bool Add(string objectType, string id, object data, DateTime expiration)
        {
            return AddEntry(objectType, id, null, data, 0, 0, 0, 0, 0, expiration, TimeSpan.Zero);
        }

        public bool Add(string objectType, string id, object data, int priority, DateTime expiration)
        {
            return AddEntry(objectType, id, null, data, 0, 0, 0, 0, 0, expiration, TimeSpan.Zero);
        }

        /// <summary>
        /// Kept while used within slidingTicks and at most absoluteTicks (both in ticks) from now.
        /// </summary>
        public bool Add(string objectType, string id, object data, long slidingTicks, long absoluteTicks)
        {
            return AddEntry(objectType, id, null, data, 0, 0, 0, 0, 0, DateTime.Now.AddTicks(absoluteTicks), new TimeSpan(slidingTicks));
        }

        public bool Add(string objectType, string id, object data, int userID, int languageID, int userRoleID, int userGroupID, int sessionID, int priority, DateTime expiration)
        {
            return AddEntry(objectType, id, null, data, userID, languageID, userRoleID, userGroupID, sessionID, expiration, TimeSpan.Zero);
        }

        public bool Add(string objectType, string id, object data, int userID, int languageID, int userRoleID, int userGroupID, int sessionID, int priority, DateTime expiration,
            List<CacheSubset> subsets)
        {
            return AddEntry(objectType, id, null, data, userID, languageID, userRoleID, userGroupID, sessionID, expiration, TimeSpan.Zero);
        }

        /// <summary>
        /// Kept while used within expirationMinutes; dependency is not supported (must be null).
        /// userID is the same key part as in Get(type, id, userID).
        /// </summary>
        public bool Add(string objectType, string id, object data, System.Web.Caching.CacheDependency dependency, System.Web.Caching.CacheItemPriority priority,
            double expirationMinutes, int userID = 0)
        {
            if (dependency != null) throw new NotSupportedException("Cache dependencies are not supported.");
            return AddEntry(objectType, id, null, data, userID, 0, 0, 0, 0, DateTime.MaxValue, TimeSpan.FromMinutes(expirationMinutes));
        }

        public bool Add(string objectType, string id, object data, int userID, int languageID, int userRoleID, int userGroupID, int sessionID, Expiration expirationType, DateTime expiration)
        {
            return AddEntry(objectType, id, null, data, userID, languageID, userRoleID, userGroupID, sessionID, expiration, TimeSpan.Zero);
        }

        public bool Add(string objectType, string id, object data, int userID, int languageID, int userRoleID, int userGroupID, int sessionID, int priority, int expirationHours)
        {
            return AddEntry(objectType, id, null, data, userID, languageID, userRoleID, userGroupID, sessionID, AfterHours(expirationHours), TimeSpan.Zero);
        }

        public bool Add(string objectType, string id, object data, int userID, int languageID, int userRoleID, int userGroupID, int sessionID, int priority, double expirationHours, CacheType cacheType)
        {
            return AddEntry(objectType, id, null, data, userID, languageID, userRoleID, userGroupID, sessionID, AfterHours(expirationHours), TimeSpan.Zero);
        }

        public bool Add(string objectType, string id, string ownerID, object data, int userID, int languageID, int userRoleID, int userGroupID, int sessionID, int priority, DateTime expiration)
        {
            return AddEntry(objectType, id, ownerID, data, userID, languageID, userRoleID, userGroupID, sessionID, expiration, TimeSpan.Zero);
        }

        public bool Add(string objectType, string id, string ownerID, object data, int userID, int languageID, int userRoleID, int userGroupID, int sessionID,
            int priority, int expirationHours, CacheType cacheType, List<CacheSubset> subsets)
        {
            return AddEntry(objectType, id, ownerID, data, userID, languageID, userRoleID, userGroupID, sessionID, AfterHours(expirationHours), TimeSpan.Zero);
        }

        public bool Add(string objectType, string id, string ownerID, object data, int userID, int languageID, int userRoleID, int userGroupID, int sessionID,
            int priority, int expirationHours, CacheType cacheType, bool hasRandomData, List<CacheSubset> subsets = null)
        {
            return AddEntry(objectType, id, ownerID, data, userID, languageID, userRoleID, userGroupID, sessionID, AfterHours(expirationHours), TimeSpan.Zero);
        }

        public bool Add(Type type, string id, string ownerID, object data, int userID, int languageID, int userRoleID, int userGroupID, int sessionID,
            int priority, int expirationHours, CacheType cacheType, bool hasRandomData, List<CacheSubset> subsets = null)
        {
            return Add(GetObjectType(type), id, ownerID, data, userID, languageID, userRoleID, userGroupID, sessionID, priority, expirationHours, cacheType, hasRandomData, subsets);
        }

        #endregion

        #region Remove

        private void RemoveKey(string key)
        {
            CacheEntry entry;
            if (_entries.TryRemove(key, out entry)) entry.Removed = true;
        }

        private void RemoveWhere(Func<CacheEntry, bool> match)
        {
            foreach (KeyValuePair<string, CacheEntry> pair in _entries.ToArray())
            {
                if (match(pair.Value)) RemoveKey(pair.Key);
            }
        }

        /// <summary>
        /// Returns true: afterwards there is no such entry.
        /// </summary>
        public bool Remove(string objectType, string id)
        {
            return Remove(objectType, id, null, 0, 0, 0, 0, 0);
        }

        public bool Remove(string objectType, string id, int userID, int languageID, int userRoleID, int userGroupID, int sessionID)
        {
            return Remove(objectType, id, null, userID, languageID, userRoleID, userGroupID, sessionID);
        }

        public bool Remove(string objectType, string id, string ownerID, int userID, int languageID, int userRoleID, int userGroupID, int sessionID)
        {
            RemoveKey(MakeKey(objectType, id, ownerID, userID, languageID, userRoleID, userGroupID, sessionID));
            return true;
        }

        public bool Remove(Type type, string id, string ownerID, int userID, int languageID, int userRoleID, int userGroupID, int sessionID)
        {
            return Remove(GetObjectType(type), id, ownerID, userID, languageID, userRoleID, userGroupID, sessionID);
        }

        /// <summary>
        /// timeout (ms) is how long a removal may wait for the entry; removal here never waits.
        /// </summary>
        public bool Remove(Type type, string id, string ownerID, int userID, int languageID, int userRoleID, int userGroupID, int sessionID, int timeout)
        {
            return Remove(type, id, ownerID, userID, languageID, userRoleID, userGroupID, sessionID);
        }

        /// <summary>
        /// Clear under the name the Designer's modules call after saving settings.
        /// </summary>
        public void ClearCache()
        {
            Clear();
        }

        /// <summary>
        /// Every entry of the type's objects and of its collections, whatever their ids.
        /// </summary>
        public void RemoveAllByObjectType(Type type)
        {
            RemoveAllByObjectTypes(GetObjectTypes(type));
        }

        /// <summary>
        /// Every entry of the object type as the cache names it ("$$__name__"; any case).
        /// </summary>
        public void RemoveAllByObjectType(string objectType)
        {
            RemoveAllByObjectTypes(new string[] { objectType });
        }

        public void RemoveAllByObjectTypes(Type[] types)
        {
            foreach (Type type in types)
                RemoveAllByObjectType(type);
        }

        public void RemoveAllByObjectTypeAndID(Type type, long id)
        {
            HashSet<string> types = new HashSet<string>(GetObjectTypes(type), StringComparer.OrdinalIgnoreCase);
            string sid = id.ToString();
            RemoveWhere(e => types.Contains(e.ObjectType) && e.ID == sid);
        }

        /// <summary>
        /// Every entry of the given object types, including a collection's "-attrs" entries.
        /// </summary>
        public void RemoveAllByObjectTypes(string[] objectTypes)
        {
            HashSet<string> types = new HashSet<string>(objectTypes, StringComparer.OrdinalIgnoreCase);
            RemoveWhere(e => types.Contains(e.ObjectType) || e.ObjectType.EndsWith("-attrs", StringComparison.OrdinalIgnoreCase)
                && types.Contains(e.ObjectType.Substring(0, e.ObjectType.Length - 6)));
        }

        public void RemoveAllByObjectTypesAndOwnerID(string[] objectTypes, string ownerID)
        {
            HashSet<string> types = new HashSet<string>(objectTypes, StringComparer.OrdinalIgnoreCase);
            RemoveWhere(e => types.Contains(e.ObjectType) && e.OwnerID == (ownerID ?? string.Empty));
        }

        public void RemoveAllByObjectTypesAndOwnerID(Type[] types, string ownerID)
        {
            RemoveAllByObjectTypesAndOwnerID(types.Select(GetObjectType).ToArray(), ownerID);
        }

        /// <summary>
        /// Empties the cache and counts the clearing (and its time) in CacheStateAndStatistics.
        /// </summary>
        public void Clear()
        {
            RemoveWhere(e => true);
            CacheStateAndStatistics.ClearCacheCounter.Inc();
            CacheStateAndStatistics.CacheCreatedOn = DateTime.Now;
        }

        #endregion

        /// <summary>
        /// Appends a line to CacheManager.log in CacheDirectory (or beside the program).
        /// </summary>
        public void WriteMessageToFileLog(string message)
        {
            string dir = string.IsNullOrEmpty(CacheDirectory) ? AppDomain.CurrentDomain.BaseDirectory : CacheDirectory;
            lock (_logLock)
            {
                Directory.CreateDirectory(dir);
                File.AppendAllText(Path.Combine(dir, "CacheManager.log"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + "\t" + Name + "\t" + message + Environment.NewLine);
            }
        }
    }
}
