namespace Quaretix.InShop.BusinessLayer.BusinessConfig
{
    /// <summary>
    /// A constraint's value selected as an extra result column.
    /// </summary>
    public class AvalaibleSelectField
    {
        public AvalaibleSelectField(ConstraintDef constraint)
        {
            ConstraintDef = constraint;
        }

        public ConstraintDef ConstraintDef { get; private set; }

        /// <summary>
        /// Alias of the result column; null until the query assigns it.
        /// </summary>
        public string SqlFieldName { get; set; }
    }
}
