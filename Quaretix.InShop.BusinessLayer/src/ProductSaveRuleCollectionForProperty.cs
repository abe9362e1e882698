/*
 * A save rule collection whose owner is typed as Property; its three constructors pass their
 * arguments unchanged to ProductSaveRuleCollection, and it defines no other members.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    public class ProductSaveRuleCollectionForProperty : ProductSaveRuleCollection
    {
        public ProductSaveRuleCollectionForProperty(BusinessCore inpBussinessCore, string inpName, Property Owner)
            : base(inpBussinessCore, inpName, Owner) { }
        public ProductSaveRuleCollectionForProperty(BasicCollection inParentCollection)
            : base(inParentCollection) { }
        public ProductSaveRuleCollectionForProperty(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
            : base(inpBussinessCore, objAttrsList) { }
    }
}
