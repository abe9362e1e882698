using System.ComponentModel;

namespace Quaretix.InShop.UserFilters
{
    /// <summary>
    /// A level of a user filter: its conditions, joined by LogicalOperator, and the levels under it.
    /// </summary>
    public class FilterLevel
    {
        private readonly BindingList<SelectCondition> selectConditions = new BindingList<SelectCondition>();
        private readonly BindingList<FilterLevel> childLevels = new BindingList<FilterLevel>();

        public EnumLogicalOperator LogicalOperator { get; set; }

        public BindingList<SelectCondition> SelectConditions
        {
            get { return selectConditions; }
        }

        public BindingList<FilterLevel> ChildLevels
        {
            get { return childLevels; }
        }

        /// <summary>
        /// Whether a condition of this level or of a level under it searches by product parameters.
        /// </summary>
        public bool IsParamSearch()
        {
            foreach (SelectCondition condition in selectConditions)
                if (condition.Constraint != null && condition.Constraint.IsParamSearch())
                    return true;
            foreach (FilterLevel level in childLevels)
                if (level.IsParamSearch())
                    return true;
            return false;
        }
    }
}
