using System;
using System.Collections;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.Misc.Cache
{
    /// <summary>
    /// Access to one cache entry found by CacheManager.GetEx. DataDeleted turns true once the entry
    /// is removed or has expired; the getters then give null.
    /// </summary>
    public class CacheDataMaker
    {
        private readonly CacheManager.CacheEntry _entry;

        internal CacheDataMaker(CacheManager.CacheEntry entry)
        {
            _entry = entry;
        }

        public bool DataDeleted
        {
            get { return _entry.Removed || _entry.IsExpired(DateTime.Now); }
        }

        /// <summary>
        /// The whole data when it is of the given type, else null (a DataList as the caller's own
        /// copy, see CacheManager.OwnCopy).
        /// </summary>
        public object GetTypeData(Type type)
        {
            if (DataDeleted) return null;
            object data = _entry.Touch(DateTime.Now);
            return type.IsInstanceOfType(data) ? CacheManager.OwnCopy(data) : null;
        }

        /// <summary>
        /// The data when it is of the given type and holds the rows first .. first+count-1 (as far
        /// as it reaches), else null.
        /// </summary>
        public object GetIndexData(int first, int count, Type type)
        {
            object data = GetTypeData(type);
            IList list = data as IList;
            if (list == null) return data;
            if (first < 0 || first >= list.Count) return null;
            int end = Math.Min(first + count, list.Count);
            for (int i = first; i < end; i++)
            {
                if (list[i] == null) return null;
            }
            return data;
        }

        /// <summary>
        /// The count and load time of a cached DataList, or null for other data.
        /// </summary>
        public object GetPartData()
        {
            DataList list = GetTypeData(typeof(DataList)) as DataList;
            return list == null ? null : new DataListCachePartData(list.Count, list.DataLoadedFromDBTime);
        }
    }
}
