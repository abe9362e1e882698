using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.LayoutModule
{
    /// <summary>
    /// The values of one tag property, one per shop profile.
    /// </summary>
    public class TagPropertiesValuesCollection : BasicCollection
    {
        public TagPropertiesValuesCollection(BusinessCore inpBussinessCore, string inpName, TagProperties Owner) : base(inpBussinessCore, inpName, Owner) { }

        public new TagPropertiesValues this[int index]
        {
            get { return (TagPropertiesValues)base[index]; }
        }

        /// <summary>
        /// The value of the profile; null when it has none.
        /// </summary>
        public TagPropertiesValues FindByProfile(int idProfile)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].IDProfile == idProfile)
                    return this[i];
            }
            return null;
        }
    }
}
