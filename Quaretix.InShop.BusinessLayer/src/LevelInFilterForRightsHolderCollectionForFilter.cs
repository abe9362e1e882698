/*
 * Variant of the level link collection whose owner-taking constructors accept only a
 * FilterForRightsHolder, so the compiler rules out other owner types. Indexing and lookups come
 * unchanged from the base collection.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    public class LevelInFilterForRightsHolderCollectionForFilter : LevelInFilterForRightsHolderCollection
    {
        public LevelInFilterForRightsHolderCollectionForFilter(BasicCollection ParentCollection)
            : base(ParentCollection)
        {
        }

        public LevelInFilterForRightsHolderCollectionForFilter(BusinessCore inpBussinessCore, string inpName, FilterForRightsHolder Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }

        /// <summary>
        /// Without an owner, this constructor behaves exactly like the base one.
        /// </summary>
        public LevelInFilterForRightsHolderCollectionForFilter(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
            : base(inpBussinessCore, objAttrsList)
        {
        }

        public LevelInFilterForRightsHolderCollectionForFilter(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList, FilterForRightsHolder Owner)
            : base(inpBussinessCore, objAttrsList, Owner)
        {
        }
    }
}
