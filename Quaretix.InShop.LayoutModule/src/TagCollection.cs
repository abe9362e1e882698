using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.LayoutModule
{
    /// <summary>
    /// The tags of one tag group.
    /// </summary>
    public class TagCollection : BasicCollection
    {
        public TagCollection(BusinessCore inpBussinessCore, string inpName, TagGroups Owner) : base(inpBussinessCore, inpName, Owner) { }

        public new Tag this[int index]
        {
            get { return (Tag)base[index]; }
        }

        /// <summary>
        /// The tag of that name (any case); null when the group has none.
        /// </summary>
        public Tag FindTag(string name)
        {
            for (int i = 0; i < Count; i++)
            {
                if (string.Equals(this[i].Name, name, System.StringComparison.OrdinalIgnoreCase))
                    return this[i];
            }
            return null;
        }
    }
}
