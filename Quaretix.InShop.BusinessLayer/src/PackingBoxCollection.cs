/*
 * Loads packing boxes through BasicCollection's dynamic SQL, sorted by the configured Ordering
 * constraint unless the core works for exchange, and optionally filtered by size and strength
 * categories. Setting SizeCategories or StrengthCategories rebuilds the matching filter in two
 * trees kept in step, DynamicSql.FilterRoot and ViewFilter.FilterRoot. First the old Equals
 * conditions for that constraint are removed, then one Or group is added with an Equals condition
 * per category. A null or empty array only removes the conditions, and a manually filled
 * collection stores the array without adding any.
 */
using System;
using ZI3DElib;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Kolekce krabic pro baleni
    /// </summary>
    public class PackingBoxCollection : BasicCollection
    {
        /// <summary>
        /// Last arrays given to the category setters. They are returned as given, even when no
        /// filter was built from them.
        /// </summary>
        private short[] _SizeCategories;
        private short[] _StrengthCategories;

        public PackingBoxCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        { }
        public PackingBoxCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        { }

        public PackingBoxCollection(BasicCollection inParentCollection)
            : base(inParentCollection)
        { }

        internal override BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Bases.BaseModule;
        }
        /// <summary>
        /// Casts the GetObject result, so every loaded item has to be a PackingBox.
        /// </summary>
        public new PackingBox this[int index]
        {
            get
            {
                return (PackingBox)GetObject(index);
            }
        }
        protected override void AddBasicConditions()
        {
            base.AddBasicConditions();
            // Sorting by Ordering is left out for exchange work; the category filters are added
            // separately by the setters.
            if (!_BusinessCore.ForExchange)
            {
                BusinessConfig.ConstraintDef OrderingConstraint = _BusinessCore.Config.GetConstraint("Ordering");
                _DynamicSql.Ordering.Add(new DynSql.Ordering(OrderingConstraint));
            }
        }

        public short[] SizeCategories
        {
            get { return _SizeCategories; }
            // SetSizeCategoryCondition removes before it adds, so each assignment replaces the
            // filter rather than extending it. Example: {2, 5} gives an Or group of SizeCategory =
            // 2 and SizeCategory = 5 in both trees, and a later empty array removes them again.
            // When ManuallyFilled is true, a non-empty array changes nothing in the filters, so
            // any conditions built earlier stay.
            set
            {
                _SizeCategories = value;
                if (value != null && value.Length > 0)
                {
                    if (!ManuallyFilled) SetSizeCategoryCondition(value);
                }
                else
                {
                    RemoveSizeCategoryConditions();
                }
            }
        }
        public short[] StrengthCategories
        {
            get { return _StrengthCategories; }
            // Same rules as SizeCategories, applied to the StrengthCategory constraint.
            set
            {
                _StrengthCategories = value;
                if (value != null && value.Length > 0)
                {
                    if (!ManuallyFilled) SetStrengthCategoryCondition(value);
                }
                else
                {
                    RemoveStrengthCategoryConditions();
                }
            }
        }

        private void SetSizeCategoryCondition(short category)
        {
            DynSql.WhereFilterValue FilterValue;
            if ((FilterValue = (DynamicSql.FilterRoot).IsAppliedConstr("SizeCategory", EnumCompareOperator.Equals)) == null)
                FilterValue = (DynamicSql.FilterRoot).AddFilterValue(_BusinessCore.Config.GetConstraint("SizeCategory"));
            FilterValue.Value = category;
            FilterValue.CompareOperator = EnumCompareOperator.Equals;

            if ((FilterValue = (ViewFilter.FilterRoot).IsAppliedConstr("SizeCategory", EnumCompareOperator.Equals)) == null)
                FilterValue = (ViewFilter.FilterRoot).AddFilterValue(_BusinessCore.Config.GetConstraint("SizeCategory"));
            FilterValue.Value = category;
            FilterValue.CompareOperator = EnumCompareOperator.Equals;
        }
        /// <summary>
        /// Adds a fresh Or operator under each root and one Equals value per category to both, so
        /// the two trees get the same conditions. Duplicate categories produce duplicate
        /// conditions, which leave the Or result unchanged.
        /// </summary>
        private void SetSizeCategoryCondition(short[] categories)
        {
            RemoveSizeCategoryConditions();

            FilterBindOperator FilterOp = DynamicSql.FilterRoot;
            FilterOp = FilterOp.AddFilterOperator(EnumBindOperator.Or);
            FilterBindOperator FilterOpView = ViewFilter.FilterRoot;
            FilterOpView = FilterOpView.AddFilterOperator(EnumBindOperator.Or);

            foreach (var category in categories)
            {
                DynSql.WhereFilterValue FilterValue;
                FilterValue = FilterOp.AddFilterValue(_BusinessCore.Config.GetConstraint("SizeCategory"));
                FilterValue.Value = category;
                FilterValue.CompareOperator = EnumCompareOperator.Equals;

                FilterValue = FilterOpView.AddFilterValue(_BusinessCore.Config.GetConstraint("SizeCategory"));
                FilterValue.Value = category;
                FilterValue.CompareOperator = EnumCompareOperator.Equals;
            }

        }

        /// <summary>
        /// Clears SizeCategory Equals conditions from each tree separately. The loop repeats the
        /// root lookup until it finds none, removing through the root each time, and remembers the
        /// parent operator of the last value removed.
        /// </summary>
        private void RemoveSizeCategoryConditions()
        {
            FilterBindOperator FilterLastOperator = null;
            DynSql.WhereFilterValue FilterValueCatSize;
            while ((FilterValueCatSize = (DynamicSql.FilterRoot).IsAppliedConstr("SizeCategory", EnumCompareOperator.Equals)) != null)
            {
                FilterLastOperator = FilterValueCatSize.Parent;
                (DynamicSql.FilterRoot).RemoveFilterValue(FilterValueCatSize);
            }
            // If that parent is a nested Or operator, it is then detached from its own parent, so
            // the group emptied by the loop does not remain in the tree. A condition that sat
            // directly on the root leaves nothing to detach. Example: after {2, 5} the loop
            // removes two values, then the Or group.
            if (FilterLastOperator != null && FilterLastOperator != (DynamicSql.FilterRoot) && FilterLastOperator.EnumOperator == EnumBindOperator.Or)
            {
                FilterLastOperator.Parent.RemoveFilterOperator(FilterLastOperator);
            }

            // Reset so that the view tree's cleanup cannot act on the operator found in the
            // DynamicSql tree.
            FilterLastOperator = null;
            while ((FilterValueCatSize = (ViewFilter.FilterRoot).IsAppliedConstr("SizeCategory", EnumCompareOperator.Equals)) != null)
            {
                FilterLastOperator = FilterValueCatSize.Parent;
                (ViewFilter.FilterRoot).RemoveFilterValue(FilterValueCatSize);
            }
            if (FilterLastOperator != null && FilterLastOperator != (ViewFilter.FilterRoot) && FilterLastOperator.EnumOperator == EnumBindOperator.Or)
            {
                FilterLastOperator.Parent.RemoveFilterOperator(FilterLastOperator);
            }
        }

        private void SetStrengthCategoryCondition(short category)
        {
            DynSql.WhereFilterValue FilterValue;
            if ((FilterValue = (DynamicSql.FilterRoot).IsAppliedConstr("StrengthCategory", EnumCompareOperator.Equals)) == null)
                FilterValue = (DynamicSql.FilterRoot).AddFilterValue(_BusinessCore.Config.GetConstraint("StrengthCategory"));
            FilterValue.Value = category;
            FilterValue.CompareOperator = EnumCompareOperator.Equals;

            if ((FilterValue = (ViewFilter.FilterRoot).IsAppliedConstr("StrengthCategory", EnumCompareOperator.Equals)) == null)
                FilterValue = (ViewFilter.FilterRoot).AddFilterValue(_BusinessCore.Config.GetConstraint("StrengthCategory"));
            FilterValue.Value = category;
            FilterValue.CompareOperator = EnumCompareOperator.Equals;
        }
        /// <summary>
        /// Mirror of the size version for StrengthCategory. It removes the old conditions, then
        /// adds one Or group per tree with an Equals value per category.
        /// </summary>
        private void SetStrengthCategoryCondition(short[] categories)
        {
            RemoveStrengthCategoryConditions();

            FilterBindOperator FilterOp = DynamicSql.FilterRoot;
            FilterOp = FilterOp.AddFilterOperator(EnumBindOperator.Or);
            FilterBindOperator FilterOpView = ViewFilter.FilterRoot;
            FilterOpView = FilterOpView.AddFilterOperator(EnumBindOperator.Or);

            foreach (var category in categories)
            {
                DynSql.WhereFilterValue FilterValue;
                FilterValue = FilterOp.AddFilterValue(_BusinessCore.Config.GetConstraint("StrengthCategory"));
                FilterValue.Value = category;
                FilterValue.CompareOperator = EnumCompareOperator.Equals;

                FilterValue = FilterOpView.AddFilterValue(_BusinessCore.Config.GetConstraint("StrengthCategory"));
                FilterValue.Value = category;
                FilterValue.CompareOperator = EnumCompareOperator.Equals;
            }

        }

        /// <summary>
        /// Same removal as RemoveSizeCategoryConditions for the StrengthCategory constraint. That
        /// includes detaching the nested Or group and resetting the remembered operator between the
        /// two trees.
        /// </summary>
        private void RemoveStrengthCategoryConditions()
        {
            FilterBindOperator FilterLastOperator = null;
            DynSql.WhereFilterValue FilterValueCatSize;
            while ((FilterValueCatSize = (DynamicSql.FilterRoot).IsAppliedConstr("StrengthCategory", EnumCompareOperator.Equals)) != null)
            {
                FilterLastOperator = FilterValueCatSize.Parent;
                (DynamicSql.FilterRoot).RemoveFilterValue(FilterValueCatSize);
            }
            if (FilterLastOperator != null && FilterLastOperator != (DynamicSql.FilterRoot) && FilterLastOperator.EnumOperator == EnumBindOperator.Or)
            {
                FilterLastOperator.Parent.RemoveFilterOperator(FilterLastOperator);
            }

            FilterLastOperator = null;
            while ((FilterValueCatSize = (ViewFilter.FilterRoot).IsAppliedConstr("StrengthCategory", EnumCompareOperator.Equals)) != null)
            {
                FilterLastOperator = FilterValueCatSize.Parent;
                (ViewFilter.FilterRoot).RemoveFilterValue(FilterValueCatSize);
            }
            if (FilterLastOperator != null && FilterLastOperator != (ViewFilter.FilterRoot) && FilterLastOperator.EnumOperator == EnumBindOperator.Or)
            {
                FilterLastOperator.Parent.RemoveFilterOperator(FilterLastOperator);
            }
        }
    }
}
