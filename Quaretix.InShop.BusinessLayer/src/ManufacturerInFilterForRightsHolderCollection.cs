/*
 * Typed collection of manufacturer-to-filter link rows that casts items from the base collection
 * and finds a link by manufacturer ID. The constructors only forward their arguments to
 * BasicCollection.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    public class ManufacturerInFilterForRightsHolderCollection : BasicCollection
    {
        public ManufacturerInFilterForRightsHolderCollection(BasicCollection ParentCollection)
            : base(ParentCollection)
        {
        }

        public ManufacturerInFilterForRightsHolderCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }

        public ManufacturerInFilterForRightsHolderCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }

        public ManufacturerInFilterForRightsHolderCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
            : base(inpBussinessCore, objAttrsList)
        {
        }

        public ManufacturerInFilterForRightsHolderCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList, BaseBusinessObject Owner)
            : base(inpBussinessCore, objAttrsList, Owner)
        {
        }

        /// <summary>
        /// Items are cast from GetObject, so every stored item must be a
        /// ManufacturerInFilterForRightsHolder.
        /// </summary>
        public ManufacturerInFilterForRightsHolder this[int index]
        {
            get
            {
                return (ManufacturerInFilterForRightsHolder)GetObject(index);
            }
        }

        /// <summary>
        /// Linear scan that returns the first row whose IDManufacturer matches, or null when none
        /// does or the collection is empty. Reading IDManufacturer goes through CheckAttributes on
        /// each row.
        /// </summary>
        internal ManufacturerInFilterForRightsHolder FindByManufacturer(int iDManufacturer)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].IDManufacturer == iDManufacturer)
                    return this[i];
            }
            return null;
        }
    }
}
