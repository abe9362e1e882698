using System;

namespace Quaretix.InShop.UserFilters
{
    /// <summary>
    /// What a condition of a user filter tests: a constraint of the business config by name, with
    /// the type of its values. A parameter search constraint tests the products' parameters.
    /// </summary>
    public class Constraint
    {
        public int ID { get; set; }

        public string ConstraintName { get; set; }

        /// <summary>The caption shown in the filter editor (the name when empty).</summary>
        public string Caption { get; set; }

        public Type DataType { get; set; }

        public bool ParamSearch { get; set; }

        public bool IsParamSearch()
        {
            return ParamSearch;
        }

        public override string ToString()
        {
            return string.IsNullOrEmpty(Caption) ? ConstraintName : Caption;
        }
    }
}
