using System;
using System.ComponentModel;
using System.Globalization;
using System.Xml;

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

        /// <summary>
        /// The filter takes its conditions' value from outside (a fast filter: the search box, the
        /// export wizard's value).
        /// </summary>
        public bool NeedValue
        {
            get { return IsFast; }
        }

        /// <summary>
        /// The value given from outside (SetValueInConditions).
        /// </summary>
        public object ExternalValue { get; set; }

        /// <summary>
        /// The primary keys of the marked records the filter stands for (the export of marked
        /// records); null for a filter of conditions.
        /// </summary>
        public int[] SelectedIDs { get; set; }

        /// <summary>
        /// The hint of the value field: the filter's name.
        /// </summary>
        public string ToolTip
        {
            get { return Name; }
        }

        /// <summary>
        /// Gives every condition the value; external: the value is kept as the filter's ExternalValue.
        /// </summary>
        public void SetValueInConditions(object value, bool external)
        {
            if (external)
                ExternalValue = value;
            SetValue(value);
        }

        /// <summary>
        /// Makes target a copy of this filter with copies of its levels and conditions (so a value
        /// set in the copy leaves this filter as it is).
        /// </summary>
        public void CopyTo(Filter target)
        {
            target.ID = ID;
            target.ModuleID = ModuleID;
            target.AccountID = AccountID;
            target.Name = Name;
            target.IsFast = IsFast;
            target.ExternalValue = ExternalValue;
            target.SelectedIDs = SelectedIDs == null ? null : (int[])SelectedIDs.Clone();
            target.levels.Clear();
            foreach (FilterLevel level in levels)
                target.levels.Add(CopyLevel(level));
        }

        private static FilterLevel CopyLevel(FilterLevel level)
        {
            FilterLevel copy = new FilterLevel();
            copy.LogicalOperator = level.LogicalOperator;
            foreach (SelectCondition condition in level.SelectConditions)
                copy.SelectConditions.Add(CopyCondition(condition));
            foreach (FilterLevel child in level.ChildLevels)
                copy.ChildLevels.Add(CopyLevel(child));
            return copy;
        }

        private static SelectCondition CopyCondition(SelectCondition condition)
        {
            SelectCondition copy = new SelectCondition();
            copy.Constraint = condition.Constraint;
            copy.SearchOperator = condition.SearchOperator;
            copy.Value = condition.Value;
            copy.PropertyUID = condition.PropertyUID;
            foreach (SelectCondition additional in condition.AdditionalConditions)
                copy.AdditionalConditions.Add(CopyCondition(additional));
            return copy;
        }

        /// <summary>
        /// Writes which filter this is (its id, module and name), its outside value and the marked
        /// records' keys under the node; its conditions stay with the saved filter (FilterManager).
        /// </summary>
        public void ToXml(XmlNode node)
        {
            AppendNode(node, "ID", ID.ToString(CultureInfo.InvariantCulture));
            AppendNode(node, "ModuleID", ModuleID.ToString());
            AppendNode(node, "Name", Name);
            AppendNode(node, "IsFast", IsFast.ToString());
            if (ExternalValue != null)
                AppendNode(node, "ExternalValue", Convert.ToString(ExternalValue, CultureInfo.InvariantCulture));
            if (SelectedIDs != null)
                AppendNode(node, "SelectedIDs", string.Join(",", Array.ConvertAll(SelectedIDs, id => id.ToString(CultureInfo.InvariantCulture))));
        }

        /// <summary>
        /// Reads what ToXml wrote.
        /// </summary>
        public void LoadFromXml(XmlNode node)
        {
            ID = Convert.ToInt32(NodeText(node, "ID") ?? "0", CultureInfo.InvariantCulture);
            string moduleID = NodeText(node, "ModuleID");
            ModuleID = string.IsNullOrEmpty(moduleID) ? Guid.Empty : new Guid(moduleID);
            Name = NodeText(node, "Name");
            IsFast = string.Equals(NodeText(node, "IsFast"), bool.TrueString, StringComparison.OrdinalIgnoreCase);
            ExternalValue = NodeText(node, "ExternalValue");
            string ids = NodeText(node, "SelectedIDs");
            SelectedIDs = ids == null ? null : Array.ConvertAll(ids.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries),
                id => Convert.ToInt32(id, CultureInfo.InvariantCulture));
        }

        private static void AppendNode(XmlNode node, string name, string value)
        {
            XmlNode child = node.OwnerDocument.CreateElement(name);
            child.InnerText = value ?? string.Empty;
            node.AppendChild(child);
        }

        private static string NodeText(XmlNode node, string name)
        {
            XmlNode child = node.SelectSingleNode(name);
            return child == null ? null : child.InnerText;
        }
    }
}
