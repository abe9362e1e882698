using System;
using Quaretix.InShop.Misc.LockTypes;

namespace Quaretix.InShop.Misc.Cache
{
    /// <summary>
    /// Counters of a cache; ClearCacheCounter grows each time the whole cache is cleared, and
    /// CacheCreatedOn is when it was created or last cleared.
    /// </summary>
    public class CacheStateAndStatistics
    {
        public CacheStateAndStatistics()
        {
            ClearCacheCounter = new LockLong(0);
            CacheCreatedOn = DateTime.Now;
        }

        public DateTime CacheCreatedOn { get; set; }

        public LockLong ClearCacheCounter { get; private set; }
    }
}
