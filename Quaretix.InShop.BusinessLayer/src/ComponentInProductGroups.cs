/*
 * Extends the component collection so that its SQL query and its view filter also select the
 * IsDefaultComponent constraint, which IsDefault then reads for each item.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class ComponentInProductGroups: ComponentOfProductCollection
	{
        #region "instance"
        public ComponentInProductGroups(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
            // The field is added to both the SQL and the view filter; the constructor that takes a
            // parent collection adds neither.
            DynamicSql.SelectedFields.Add(_BusinessCore.Config.GetConstraint("IsDefaultComponent"));
            ViewFilter.SelectedFields.Add(_BusinessCore.Config.GetConstraint("IsDefaultComponent"));
        }

        public ComponentInProductGroups(BasicCollection inParentCollection): base(inParentCollection)
        {
        }


        /// <summary>
        /// Any nonzero stored value counts as default: 1 gives true, 0 gives false.
        /// </summary>
        public bool IsDefault(int Index)
        {
            int res;
            res = Convert.ToInt32(this[Index].GetConstraintValue(_BusinessCore.Config.GetConstraint("IsDefaultComponent")));
            return res!=0;
        }
        #endregion
	}
}
