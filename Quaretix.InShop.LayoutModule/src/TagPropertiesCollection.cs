/*
 * A typed list of a tag's TagProperties. The indexer only casts the base item, so an item of
 * another type throws InvalidCastException on read.
 */
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.LayoutModule
{
    /// <summary>
    /// The properties of one tag.
    /// </summary>
    public class TagPropertiesCollection : BasicCollection
    {
        public TagPropertiesCollection(BusinessCore inpBussinessCore, string inpName, Tag Owner) : base(inpBussinessCore, inpName, Owner) { }

        public new TagProperties this[int index]
        {
            get { return (TagProperties)base[index]; }
        }
    }
}
