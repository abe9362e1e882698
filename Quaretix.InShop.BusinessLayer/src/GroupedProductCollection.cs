/*
 * Narrows a coupled-product collection to rows whose CoupledProductSignificance is GROUPED or
 * AUTOGROUPED. The constructors pass straight to CoupledProductCollection. The one override builds
 * the same OR-joined pair of equality tests twice: once in the dynamic SQL filter and once in the
 * view filter, so both filters apply the same rule.
 */
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.BusinessLayer
{
	public class GroupedProductCollection : CoupledProductCollection
	{
		public GroupedProductCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner):base(inpBussinessCore, inpName, Owner)
		{
		}

		public GroupedProductCollection(BasicCollection inParentCollection):base(inParentCollection)
		{
		}

        public GroupedProductCollection(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName)
        {
        }

        /// <summary>
        /// Restricts the collection to products ordered with, or ordered together with, the owner,
        /// in both the SQL filter and the view filter.
        /// </summary>
        protected override void AddBasicConditions()
        {
            // An OR node under the SQL filter root: a row passes when either child test matches. A
            // row with significance GROUPED or AUTOGROUPED passes, and any other value fails.
            FilterBindOperator parentFOp = _DynamicSql.FilterRoot.AddFilterOperator(EnumBindOperator.BO_OR);
            WhereFilterValue fValue = parentFOp.AddFilterValue(_BusinessCore.Config.GetConstraint("CoupledProductSignificance"));
            fValue.CompareOperator = EnumCompareOperator.CO_EQUAL;
            // The enum member is cast to short before it is stored as the compared value.
            fValue.Value = (short)CoupledProduct.EnumCoupledSignficance.GROUPED;
            fValue = parentFOp.AddFilterValue(_BusinessCore.Config.GetConstraint("CoupledProductSignificance"));
            fValue.CompareOperator = EnumCompareOperator.CO_EQUAL;
            fValue.Value = (short)CoupledProduct.EnumCoupledSignficance.AUTOGROUPED;

            // The view filter gets its own OR node and its own two values; the values added to the
            // SQL filter are not reused here.
            parentFOp = ViewFilter.FilterRoot.AddFilterOperator(EnumBindOperator.BO_OR);
            // Both view values are added under the OR node, parentFOp.
            fValue = parentFOp.AddFilterValue(_BusinessCore.Config.GetConstraint("CoupledProductSignificance"));
            fValue.CompareOperator = EnumCompareOperator.CO_EQUAL;
            fValue.Value = (short)CoupledProduct.EnumCoupledSignficance.GROUPED;
            fValue = parentFOp.AddFilterValue(_BusinessCore.Config.GetConstraint("CoupledProductSignificance"));
            fValue.CompareOperator = EnumCompareOperator.CO_EQUAL;
            fValue.Value = (short)CoupledProduct.EnumCoupledSignficance.AUTOGROUPED;
        }

	}
}
