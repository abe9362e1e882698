using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

using Quaretix.InShop.BusinessLayer.BusinessConfig;

namespace Quaretix.InShop.BusinessLayer.DynSql
{
    /// <summary>
    /// A group of conditions and groups joined by one operator. Searches go through the whole group,
    /// sub-groups included.
    /// </summary>
    public class FilterBindOperator : IFilter
    {
        private List<IFilter> _ChildItems = new List<IFilter>();

        public FilterBindOperator()
        {
        }

        public FilterBindOperator(EnumBindOperator op)
        {
            EnumOperator = op;
        }

        public EnumBindOperator EnumOperator { get; set; }

        public FilterBindOperator Parent { get; set; }

        public List<IFilter> ChildItems
        {
            get { return _ChildItems; }
        }

        /// <summary>
        /// Whether a fulltext search of the query covers the whole product group.
        /// </summary>
        public bool FullTextSearchInGroup { get; set; }

        /// <summary>
        /// Adds a condition on the constraint (Equal, no value yet).
        /// </summary>
        public WhereFilterValue AddFilterValue(ConstraintDef constraint)
        {
            if (constraint == null)
                throw new ArgumentNullException("constraint");
            WhereFilterValue value = new WhereFilterValue(constraint);
            value.Parent = this;
            _ChildItems.Add(value);
            OnChanged();
            return value;
        }

        /// <summary>
        /// A condition on constraint that holds together with the other conditions: they are put in
        /// one group joined by AND.
        /// </summary>
        public WhereFilterValue AddFilterValueWithAnotherConditions(ConstraintDef constraint, List<WhereFilterValue> anotherConditions)
        {
            FilterBindOperator group = AddFilterOperator(EnumBindOperator.And);
            WhereFilterValue value = group.AddFilterValue(constraint);
            if (anotherConditions != null)
                foreach (WhereFilterValue other in anotherConditions)
                {
                    other.Parent = group;
                    group._ChildItems.Add(other);
                }
            OnChanged();
            return value;
        }

        public FilterBindOperator AddFilterOperator(EnumBindOperator op)
        {
            FilterBindOperator group = new FilterBindOperator(op);
            group.Parent = this;
            _ChildItems.Add(group);
            OnChanged();
            return group;
        }

        /// <summary>
        /// Removes the condition from this group or any sub-group.
        /// </summary>
        public void RemoveFilterValue(WhereFilterValue value)
        {
            if (Remove(value))
                OnChanged();
        }

        /// <summary>
        /// Removes the condition; the search goes through the sub-groups either way.
        /// </summary>
        public void RemoveFilterValue(WhereFilterValue value, bool recursive)
        {
            RemoveFilterValue(value);
        }

        /// <summary>
        /// Removes the sub-group, wherever it stands below this group.
        /// </summary>
        public void RemoveFilterOperator(FilterBindOperator group)
        {
            if (Remove(group))
                OnChanged();
        }

        /// <summary>
        /// The first condition on the constraint with the operator, in this group or below; null when none.
        /// </summary>
        public WhereFilterValue IsAppliedConstr(string constraintName, EnumCompareOperator op)
        {
            return Find(v => string.Equals(v.ConstraintConfig.Name, constraintName, StringComparison.OrdinalIgnoreCase) && v.CompareOperator == op);
        }

        /// <summary>
        /// As IsAppliedConstr(name, op); the search goes through the sub-groups either way.
        /// </summary>
        public WhereFilterValue IsAppliedConstr(string constraintName, EnumCompareOperator op, bool recursive)
        {
            return IsAppliedConstr(constraintName, op);
        }

        /// <summary>
        /// The first condition on the constraint, whatever its operator; null when none.
        /// </summary>
        public WhereFilterValue IsAppliedConstr(string constraintName)
        {
            return Find(v => string.Equals(v.ConstraintConfig.Name, constraintName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The condition on the constraint with the SQL operator and the value (compared as text); null when none.
        /// </summary>
        public WhereFilterValue FindExactWhereValue(WhereConstraint constraint, object value)
        {
            string op = constraint.Operator == "!=" ? "<>" : constraint.Operator;
            return Find(v => string.Equals(v.ConstraintConfig.Name, constraint.Constraint, StringComparison.OrdinalIgnoreCase)
                && string.Equals(WhereFilterValue.GetSqlOperator(v.CompareOperator), op, StringComparison.OrdinalIgnoreCase)
                && (Equals(v.Value, value) || (v.Value != null && value != null
                    && Convert.ToString(v.Value, CultureInfo.InvariantCulture) == Convert.ToString(value, CultureInfo.InvariantCulture))));
        }

        public string ToText()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(EnumOperator.ToString()).Append('(');
            for (int i = 0; i < _ChildItems.Count; i++)
            {
                if (i > 0)
                    sb.Append(", ");
                sb.Append(_ChildItems[i].ToText());
            }
            return sb.Append(')').ToString();
        }

        /// <summary>
        /// A copy of the group and everything below it, without links to this tree.
        /// </summary>
        protected internal void CopyChildrenTo(FilterBindOperator target)
        {
            target.EnumOperator = EnumOperator;
            target.FullTextSearchInGroup = FullTextSearchInGroup;
            foreach (IFilter item in _ChildItems)
            {
                IFilter copy;
                if (item is WhereFilterValue)
                    copy = ((WhereFilterValue)item).Copy();
                else
                {
                    FilterBindOperator group = new FilterBindOperator();
                    ((FilterBindOperator)item).CopyChildrenTo(group);
                    copy = group;
                }
                copy.Parent = target;
                target._ChildItems.Add(copy);
            }
        }

        /// <summary>
        /// Called on every change below; the root passes it on.
        /// </summary>
        internal virtual void OnChanged()
        {
            if (Parent != null)
                Parent.OnChanged();
        }

        private bool Remove(IFilter item)
        {
            if (_ChildItems.Remove(item))
                return true;
            foreach (IFilter child in _ChildItems)
            {
                if (child is FilterBindOperator && ((FilterBindOperator)child).Remove(item))
                    return true;
            }
            return false;
        }

        private WhereFilterValue Find(Predicate<WhereFilterValue> match)
        {
            foreach (IFilter item in _ChildItems)
            {
                WhereFilterValue value = item as WhereFilterValue;
                if (value != null)
                {
                    if (match(value))
                        return value;
                }
                else
                {
                    value = ((FilterBindOperator)item).Find(match);
                    if (value != null)
                        return value;
                }
            }
            return null;
        }
    }
}
