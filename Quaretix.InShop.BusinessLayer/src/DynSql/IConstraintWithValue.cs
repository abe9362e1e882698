namespace Quaretix.InShop.BusinessLayer.DynSql
{
    /// <summary>
    /// A condition given by name: constraint, operator and value.
    /// </summary>
    public interface IConstraintWithValue
    {
        string Constraint { get; }

        string ConstraintValue { get; }

        EnumCompareOperator Operator { get; }
    }
}
