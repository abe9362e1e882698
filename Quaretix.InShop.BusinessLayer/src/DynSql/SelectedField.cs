using Quaretix.InShop.BusinessLayer.BusinessConfig;

namespace Quaretix.InShop.BusinessLayer.DynSql
{
    /// <summary>
    /// A constraint's value the query selects as an extra column of each row.
    /// </summary>
    public class SelectedField : AvalaibleSelectField
    {
        public SelectedField(ConstraintDef constraint) : base(constraint)
        {
        }
    }
}
