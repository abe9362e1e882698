/*
 * Variant of the manufacturer link collection whose owner-taking constructors accept only a
 * FilterForRightsHolder, so the compiler rules out other owner types. Indexing and lookups come
 * unchanged from the base collection.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    public class ManufacturerInFilterForRightsHolderCollectionForFilter : ManufacturerInFilterForRightsHolderCollection
    {
        public ManufacturerInFilterForRightsHolderCollectionForFilter(BasicCollection ParentCollection)
            : base(ParentCollection)
        {
        }

        public ManufacturerInFilterForRightsHolderCollectionForFilter(BusinessCore inpBussinessCore, string inpName, FilterForRightsHolder Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }

        /// <summary>
        /// Without an owner, this constructor behaves exactly like the base one.
        /// </summary>
        public ManufacturerInFilterForRightsHolderCollectionForFilter(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
            : base(inpBussinessCore, objAttrsList)
        {
        }

        public ManufacturerInFilterForRightsHolderCollectionForFilter(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList, FilterForRightsHolder Owner)
            : base(inpBussinessCore, objAttrsList, Owner)
        {
        }
    }
}
