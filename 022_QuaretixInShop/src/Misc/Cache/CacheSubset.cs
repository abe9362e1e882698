namespace Quaretix.InShop.Misc.Cache
{
    /// <summary>
    /// A named group an entry belongs to (a zone such as "L-0", "Segment-7"), so related entries
    /// can be found together.
    /// </summary>
    public class CacheSubset
    {
        public CacheSubset(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
