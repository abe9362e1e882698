namespace Quaretix.InShop.UserFilters
{
    /// <summary>
    /// How the conditions of a filter level join: AND, OR, or their negations; OrGroup puts the
    /// level's OR in a group of its own.
    /// </summary>
    public enum EnumLogicalOperator
    {
        AND,
        AND_NOT,
        OR,
        OR_NOT,
        OrGroup,

        And = AND,
        Or = OR
    }
}
