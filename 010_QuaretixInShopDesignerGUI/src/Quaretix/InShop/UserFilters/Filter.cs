using System;
using System.ComponentModel;

namespace Quaretix.InShop.UserFilters
{
    /// <summary>
    /// A user's filter of a module's list: its levels of conditions. A fast filter is offered
    /// beside the search box and takes its value from there.
    /// </summary>
    public class Filter
    {
        private readonly BindingList<FilterLevel> levels = new BindingList<FilterLevel>();

        /// <summary>The filter's row (0 until it is saved).</summary>
        public int ID { get; set; }

        public Guid ModuleID { get; set; }

        /// <summary>The account the filter belongs to; 0 for everybody's.</summary>
        public int AccountID { get; set; }

        public string Name { get; set; }

        public bool IsFast { get; set; }

        public BindingList<FilterLevel> Levels
        {
            get { return levels; }
        }

        public bool IsParamSearch()
        {
            foreach (FilterLevel level in levels)
                if (level.IsParamSearch())
                    return true;
            return false;
        }

        /// <summary>Whether a condition of the filter tests the constraint (by name, any case).</summary>
        public bool ContainsConstraint(string constraintName)
        {
            foreach (FilterLevel level in levels)
                if (ContainsConstraint(level, constraintName))
                    return true;
            return false;
        }

        private static bool ContainsConstraint(FilterLevel level, string constraintName)
        {
            foreach (SelectCondition condition in level.SelectConditions)
                if (condition.Constraint != null && string.Equals(condition.Constraint.ConstraintName, constraintName, StringComparison.OrdinalIgnoreCase))
                    return true;
            foreach (FilterLevel child in level.ChildLevels)
                if (ContainsConstraint(child, constraintName))
                    return true;
            return false;
        }

        /// <summary>
        /// Gives every condition of the filter the value (the fast filter's value from the search box).
        /// </summary>
        public void SetValue(object value)
        {
            foreach (FilterLevel level in levels)
                SetValue(level, value);
        }

        private static void SetValue(FilterLevel level, object value)
        {
            foreach (SelectCondition condition in level.SelectConditions)
                condition.Value = value;
            foreach (FilterLevel child in level.ChildLevels)
                SetValue(child, value);
        }
    }
}
