/*
 * Typed collections of PropertyInPropertyGroup link rows. The base class needs an owning business
 * object, and its indexer casts whatever GetObject returns. The derived class adds no members;
 * PropertyGroup creates it under the name "PropertyInPropertyGroups" with itself as owner.
 */
namespace Quaretix.InShop.BusinessLayer
{
    using Quaretix.InShop.Misc;
    using Quaretix.InShop.Misc.Exceptions;

    /// <summary>
    /// zakladni kolekce - kolekce PropertiesInPropertyGroup nemuze existovat samostatne
    /// </summary>
    public class PropertyInPropertyGroupCollection : BasicCollection
    {

        public PropertyInPropertyGroupCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }


        public PropertyInPropertyGroupCollection(BasicCollection inParentCollection) : base(inParentCollection)
        {
        }

        public PropertyInPropertyGroup this[int index]
        {
            get
            {
                return (PropertyInPropertyGroup)GetObject(index);
            }
        }
    }

    /// <summary>
    /// Distinct type for the collection owned by a PropertyGroup; both constructors pass straight
    /// to the base.
    /// </summary>
    public class PropertyInPropertyGroupCollectionForPropertyGroup : PropertyInPropertyGroupCollection
    {
        public PropertyInPropertyGroupCollectionForPropertyGroup(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }

        public PropertyInPropertyGroupCollectionForPropertyGroup(BasicCollection inParentCollection) : base(inParentCollection)
        {
        }

    }

}
