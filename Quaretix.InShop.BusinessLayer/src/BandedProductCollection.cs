/*
 * Narrows a coupled-product collection to BANDED couplings. Its only override adds an equality
 * condition on the configured CoupledProductSignificance constraint to both the generated SQL
 * filter and the view filter. As a result, queried rows and the view both use significance 1.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    public class BandedProductCollection : CoupledProductCollection
    {
        public BandedProductCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner) { }

        public BandedProductCollection(BasicCollection inParentCollection)
            : base(inParentCollection) { }

        public BandedProductCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName) { }

        public BandedProductCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
            : base(inpBussinessCore, objAttrsList) { }

        /// <summary>
        /// base.AddBasicConditions is not called, so conditions from the base classes are not added
        /// here. That includes the AUTOGROUPED exclusion in editing or exchange mode. Only the
        /// BANDED condition is applied.
        /// </summary>
        protected override void AddBasicConditions()
        {
            var filterValueWhere = _DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("CoupledProductSignificance"));
            filterValueWhere.CompareOperator = Quaretix.InShop.BusinessLayer.DynSql.EnumCompareOperator.equal;
            filterValueWhere.Value = (Int16)CoupledProduct.EnumCoupledSignficance.BANDED;

            // Repeats the condition on ViewFilter, so the view filter carries the same
            // significance restriction as the SQL filter.
            filterValueWhere = ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("CoupledProductSignificance"));
            filterValueWhere.CompareOperator = Quaretix.InShop.BusinessLayer.DynSql.EnumCompareOperator.equal;
            filterValueWhere.Value = (Int16)CoupledProduct.EnumCoupledSignficance.BANDED;
        }
    }
}
