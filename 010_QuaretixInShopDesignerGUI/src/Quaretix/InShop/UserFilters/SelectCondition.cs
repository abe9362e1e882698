using System.Collections.Generic;

namespace Quaretix.InShop.UserFilters
{
    /// <summary>
    /// One condition of a user filter: a constraint, the comparison and the value; PropertyUID
    /// names the product parameter of a parameter search. Additional conditions hold together
    /// with it.
    /// </summary>
    public class SelectCondition
    {
        public SelectCondition()
        {
            AdditionalConditions = new List<SelectCondition>();
        }

        public Constraint Constraint { get; set; }

        public EnumSearchOperator SearchOperator { get; set; }

        public object Value { get; set; }

        public string PropertyUID { get; set; }

        public List<SelectCondition> AdditionalConditions { get; set; }
    }
}
