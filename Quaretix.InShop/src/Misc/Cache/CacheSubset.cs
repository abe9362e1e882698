namespace Quaretix.InShop.Misc.Cache
{
    /// <summary>
    /// A named group an entry belongs to (a zone such as "L-0", "Segment-7").
    /// </summary>
    public class CacheSubset
    {
        public CacheSubset(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
