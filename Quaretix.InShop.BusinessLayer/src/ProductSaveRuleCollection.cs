/*
 * Collections of product save rules. The base collection refuses to remove protected rules,
 * reports whether any rule is active, and asks the business core to refresh its product save rules
 * after saving. The level variant only narrows the owner type to Level.
 */
using System.Collections.Generic;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Jednoduchá neseřizena kolekce
    /// </summary>
    public class ProductSaveRuleCollection : BasicCollection
    {
        public ProductSaveRuleCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }

        public ProductSaveRuleCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }

        public ProductSaveRuleCollection(BasicCollection inParentCollection)
            : base(inParentCollection)
        {
        }

        public ProductSaveRuleCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
            : base(inpBussinessCore, objAttrsList)
        {
        }

        public ProductSaveRule this[int index]
        {
            get
            {
                return (ProductSaveRule)GetObject(index);
            }
        }

        /// <summary>
        /// Protected rules are silently kept, and nothing tells the caller that the removal did not
        /// happen.
        /// </summary>
        public override void Remove(BaseBusinessObject item)
        {
            ProductSaveRule saveRule = item as ProductSaveRule;
            if (!saveRule.Protected)
                base.Remove(item);
        }

        /// <summary>
        /// Returns true as soon as one rule is active, and false for an empty collection.
        /// </summary>
        public bool IsAnyActive()
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Active)
                    return true;
            }
            return false;
        }

        public override void SaveCollection(bool CheckVersion)
        {
            base.SaveCollection(CheckVersion);
            // The refresh runs only after the base save completes, so it is skipped if that save
            // throws.
            _BusinessCore.RefreshSaveRules(ISObjectTypeEnum.PRODUCT);
        }
    }

    public class ProductSaveRuleCollectionForLevel : ProductSaveRuleCollection
    {
        /// <summary>
        /// Accepts only a Level as owner; the other constructors pass straight through to the base
        /// collection.
        /// </summary>
        public ProductSaveRuleCollectionForLevel(BusinessCore inpBussinessCore, string inpName, Level Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }

        public ProductSaveRuleCollectionForLevel(BasicCollection inParentCollection)
            : base(inParentCollection)
        {
        }

        public ProductSaveRuleCollectionForLevel(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
            : base(inpBussinessCore, objAttrsList)
        {
        }
    }
}
