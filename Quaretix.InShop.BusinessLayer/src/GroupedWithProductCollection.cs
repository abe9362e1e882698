/*
 * Narrows a coupled-product collection to rows whose CoupledProductSignificance is GROUPED or
 * AUTOGROUPED, and ties rows to the owner through intIDCoupledProduct. The constructors only
 * forward to CoupledProductCollection. AddBasicConditions adds two OR-joined equality tests to the
 * dynamic SQL filter and the same two, built separately, to the view filter. getParentIDFieldName
 * supplies the parent column that links the rows to their owner.
 */
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.BusinessLayer
{
	public class GroupedWithProductCollection : CoupledProductCollection
	{
        public GroupedWithProductCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
		}

        public GroupedWithProductCollection(BasicCollection inParentCollection): base(inParentCollection)
		{
		}

        public GroupedWithProductCollection(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName)
        {
        }

        /// <summary>
        /// Same significance filter as GroupedProductCollection; this collection differs only in
        /// its parent ID field.
        /// </summary>
        protected override void AddBasicConditions()
        {
            // The OR node lets a row pass when its significance equals either value; a row with
            // any other significance is left out.
            FilterBindOperator parentFOp = _DynamicSql.FilterRoot.AddFilterOperator(EnumBindOperator.BO_OR);
            WhereFilterValue fValue = parentFOp.AddFilterValue(_BusinessCore.Config.GetConstraint("CoupledProductSignificance"));
            fValue.CompareOperator = EnumCompareOperator.CO_EQUAL;
            fValue.Value = (short)CoupledProduct.EnumCoupledSignficance.GROUPED;
            fValue = parentFOp.AddFilterValue(_BusinessCore.Config.GetConstraint("CoupledProductSignificance"));
            fValue.CompareOperator = EnumCompareOperator.CO_EQUAL;
            fValue.Value = (short)CoupledProduct.EnumCoupledSignficance.AUTOGROUPED;

            // The view filter is built from new filter values rather than sharing those of the SQL
            // filter, so each filter tree owns its own nodes.
            parentFOp = ViewFilter.FilterRoot.AddFilterOperator(EnumBindOperator.BO_OR);
            fValue = parentFOp.AddFilterValue(_BusinessCore.Config.GetConstraint("CoupledProductSignificance"));
            fValue.CompareOperator = EnumCompareOperator.CO_EQUAL;
            fValue.Value = (short)CoupledProduct.EnumCoupledSignficance.GROUPED;
            fValue = parentFOp.AddFilterValue(_BusinessCore.Config.GetConstraint("CoupledProductSignificance"));
            fValue.CompareOperator = EnumCompareOperator.CO_EQUAL;
            fValue.Value = (short)CoupledProduct.EnumCoupledSignficance.AUTOGROUPED;
        }


        /// <summary>
        /// GroupedProductCollection does not override this method and keeps the inherited parent
        /// field; this override is what ties the two collections to different columns.
        /// </summary>
        public override string getParentIDFieldName()
        {
            // Rows are linked to the parent through the coupled product column rather than the
            // default field.
            return "intIDCoupledProduct";
        }
    }
}
