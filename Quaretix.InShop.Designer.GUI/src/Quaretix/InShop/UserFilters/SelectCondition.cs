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

        /// <summary>
        /// The value as text (invariant culture); a text set is converted to the constraint's type.
        /// </summary>
        public string ValueAsString
        {
            get { return Value == null ? string.Empty : System.Convert.ToString(Value, System.Globalization.CultureInfo.InvariantCulture); }
            set
            {
                if (value != null && Constraint != null && Constraint.DataType != null && Constraint.DataType != typeof(string))
                    Value = System.Convert.ChangeType(value.Replace(',', '.'), Constraint.DataType, System.Globalization.CultureInfo.InvariantCulture);
                else
                    Value = value;
            }
        }

        public string PropertyUID { get; set; }

        public List<SelectCondition> AdditionalConditions { get; set; }
    }
}
