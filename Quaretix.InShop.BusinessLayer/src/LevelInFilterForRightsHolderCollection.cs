/*
 * Typed collection of level-to-filter link rows that casts items from the base collection and
 * finds a link by level ID. The constructors only forward their arguments to BasicCollection.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    public class LevelInFilterForRightsHolderCollection : BasicCollection
    {
        public LevelInFilterForRightsHolderCollection(BasicCollection ParentCollection)
            : base(ParentCollection)
        {
        }

        public LevelInFilterForRightsHolderCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }

        public LevelInFilterForRightsHolderCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }

        public LevelInFilterForRightsHolderCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
            : base(inpBussinessCore, objAttrsList)
        {
        }

        public LevelInFilterForRightsHolderCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList, BaseBusinessObject Owner)
            : base(inpBussinessCore, objAttrsList, Owner)
        {
        }

        /// <summary>
        /// Items are cast from GetObject, so every stored item must be a
        /// LevelInFilterForRightsHolder.
        /// </summary>
        public LevelInFilterForRightsHolder this[int index]
        {
            get
            {
                return (LevelInFilterForRightsHolder)GetObject(index);
            }
        }

        /// <summary>
        /// Linear scan that returns the first row whose IDLevel matches, or null. Reading IDLevel
        /// goes through CheckAttributes on each row.
        /// </summary>
        internal LevelInFilterForRightsHolder FindByLevel(int iDLevel)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].IDLevel == iDLevel)
                    return this[i];
            }
            return null;
        }
    }
}
