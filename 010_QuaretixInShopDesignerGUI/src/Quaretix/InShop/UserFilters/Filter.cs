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
        /// <summary>
        /// Reads a range typed by the user: "a-b" (op "between", value1 a, value2 b), "&gt;a",
        /// "&gt;=a", "&lt;a", "&lt;=a", "=a", "&lt;&gt;a" (op and value1 a) or "a" (op "=").
        /// </summary>
        public static void SplitRange(string text, ref string value1, ref string value2, ref string op)
        {
            text = (text ?? string.Empty).Trim();
            foreach (string prefix in new[] { ">=", "<=", "<>", "!=", ">", "<", "=" })
            {
                if (text.StartsWith(prefix, StringComparison.Ordinal))
                {
                    op = prefix;
                    value1 = text.Substring(prefix.Length).Trim();
                    value2 = string.Empty;
                    return;
                }
            }
            int dash = text.IndexOf('-', 1 < text.Length ? 1 : 0);
            if (dash > 0)
            {
                op = "between";
                value1 = text.Substring(0, dash).Trim();
                value2 = text.Substring(dash + 1).Trim();
                return;
            }
            op = "=";
            value1 = text;
            value2 = string.Empty;
        }

        /// <summary>
        /// The search operator of a comparison sign ("=", "&lt;&gt;", "&lt;", "&lt;=", "&gt;", "&gt;="); Equal for
        /// any other text.
        /// </summary>
        public static EnumSearchOperator StringToSearchOperator(string op)
        {
            switch ((op ?? string.Empty).Trim())
            {
                case "<>":
                case "!=":
                    return EnumSearchOperator.NotEqual;
                case "<":
                    return EnumSearchOperator.Less;
                case "<=":
                    return EnumSearchOperator.LessEqual;
                case ">":
                    return EnumSearchOperator.More;
                case ">=":
                    return EnumSearchOperator.MoreEqual;
                default:
                    return EnumSearchOperator.Equal;
            }
        }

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
