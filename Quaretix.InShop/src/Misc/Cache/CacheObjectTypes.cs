namespace Quaretix.InShop.Misc.Cache
{
    /// <summary>
    /// Object types of cache entries shared by the whole program.
    /// </summary>
    public static class CacheObjectTypes
    {
        /// <summary>
        /// The business layer configuration read from the config directory.
        /// </summary>
        public const string BsConfig = "$$__BSCONFIG__";
    }
}
