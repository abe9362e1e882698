using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.LayoutModule
{
    /// <summary>
    /// Every tag group of the shop (LayoutModule.GetTagGroups).
    /// </summary>
    public class TagGroupsCollection : BasicCollection
    {
        public TagGroupsCollection(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName) { }

        public new TagGroups this[int index]
        {
            get { return (TagGroups)base[index]; }
        }

        /// <summary>
        /// The group of that name (any case); null when there is none.
        /// </summary>
        public TagGroups FindTagGroup(string name)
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
