namespace Quaretix.InShop.Misc.Cache
{
    /// <summary>
    /// How an entry is meant to be kept: an object, data kept in memory and then on file, or data
    /// with a fixed time to live. This cache keeps every kind in memory until it expires.
    /// </summary>
    public enum CacheType
    {
        CACHE_TYPE_OBJECT,
        MemoryThenFile,
        TTL
    }
}
