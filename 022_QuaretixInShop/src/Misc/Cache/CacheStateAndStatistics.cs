using Quaretix.InShop.Misc.LockTypes;

namespace Quaretix.InShop.Misc.Cache
{
    /// <summary>
    /// Counters of a cache; ClearCacheCounter grows each time the whole cache is cleared.
    /// </summary>
    public class CacheStateAndStatistics
    {
        public CacheStateAndStatistics()
        {
            ClearCacheCounter = new LockLong(0);
        }

        public LockLong ClearCacheCounter { get; private set; }
    }
}
