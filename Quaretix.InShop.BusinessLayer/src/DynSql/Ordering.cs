/*
 * Ordering pairs a ConstraintDef with a sort direction and renders the pair as one ORDER BY item.
 */
using Quaretix.InShop.BusinessLayer.BusinessConfig;

namespace Quaretix.InShop.BusinessLayer.DynSql
{
    /// <summary>
    /// One sort key: a constraint's SQL, ascending or descending.
    /// </summary>
    public class Ordering
    {
        public Ordering(ConstraintDef constraint)
        {
            Constraint = constraint;
        }

        public Ordering(ConstraintDef constraint, bool isDesc)
            : this(constraint)
        {
            IsDesc = isDesc;
        }

        public ConstraintDef Constraint { get; private set; }

        public bool IsDesc { get; set; }

        public string ToText()
        {
            // The constraint's name serves as the sort expression. Ascending adds nothing, so a
            // descending key on Price reads "Price DESC".
            return Constraint.Name + (IsDesc ? " DESC" : string.Empty);
        }
    }
}
