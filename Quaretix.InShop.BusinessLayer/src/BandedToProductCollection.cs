/*
 * Narrows a coupled-product collection to BANDED couplings, like BandedProductCollection but as a
 * separate type. AddBasicConditions places one equality condition on the
 * CoupledProductSignificance constraint into the SQL filter and a second one into the view filter.
 * CoupledProductCollection.IsValidItemType checks this type to accept only BANDED items.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    public class BandedToProductCollection : CoupledProductCollection
    {
        public BandedToProductCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner) { }

        public BandedToProductCollection(BasicCollection inParentCollection)
            : base(inParentCollection) { }

        public BandedToProductCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName) { }

        public BandedToProductCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
            : base(inpBussinessCore, objAttrsList) { }

        /// <summary>
        /// Replaces the inherited conditions without calling base, so the AUTOGROUPED exclusion
        /// from CoupledProductCollection is not added for this collection.
        /// </summary>
        protected override void AddBasicConditions()
        {
            var filterValueWhere = _DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("CoupledProductSignificance"));
            filterValueWhere.CompareOperator = Quaretix.InShop.BusinessLayer.DynSql.EnumCompareOperator.equal;
            filterValueWhere.Value = (Int16)CoupledProduct.EnumCoupledSignficance.BANDED;

            // The view filter gets its own copy of the condition. Removing it would leave the view
            // unrestricted by significance.
            filterValueWhere = ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("CoupledProductSignificance"));
            filterValueWhere.CompareOperator = Quaretix.InShop.BusinessLayer.DynSql.EnumCompareOperator.equal;
            filterValueWhere.Value = (Int16)CoupledProduct.EnumCoupledSignficance.BANDED;
        }
    }
}
