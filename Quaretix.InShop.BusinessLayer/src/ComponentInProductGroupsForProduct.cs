/*
 * A collection derived from ComponentInProductGroup that, when built from a business core, adds
 * the IsDefaultComponent constraint to the fields selected by both its SQL query and its view
 * filter.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class ComponentInProductGroupsForProduct: ComponentInProductGroup
    {
        #region "instance"
        /// <summary>
        /// Passes the owning product on to the base; otherwise it does the same as the constructor
        /// below.
        /// </summary>
        public ComponentInProductGroupsForProduct(BusinessCore inpBussinessCore, string inpName, Product Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
            DynamicSql.SelectedFields.Add(_BusinessCore.Config.GetConstraint("IsDefaultComponent"));
            ViewFilter.SelectedFields.Add(_BusinessCore.Config.GetConstraint("IsDefaultComponent"));
        }
        public ComponentInProductGroupsForProduct(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
            DynamicSql.SelectedFields.Add(_BusinessCore.Config.GetConstraint("IsDefaultComponent"));
            ViewFilter.SelectedFields.Add(_BusinessCore.Config.GetConstraint("IsDefaultComponent"));
        }

        /// <summary>
        /// Adds no IsDefaultComponent field itself.
        /// </summary>
        public ComponentInProductGroupsForProduct(BasicCollection inParentCollection): base(inParentCollection)
        {
        }
        #endregion
    }
}
