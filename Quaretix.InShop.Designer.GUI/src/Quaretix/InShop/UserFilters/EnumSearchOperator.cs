namespace Quaretix.InShop.UserFilters
{
    /// <summary>
    /// How a condition of a user filter compares its constraint with the value (I...: ignoring
    /// case; LastDays/LastMonths: the value is a count of days back from today).
    /// </summary>
    public enum EnumSearchOperator
    {
        Equal,
        IEqual,
        NotEqual,
        INotEqual,
        Less,
        LessEqual,
        ILessEqual,
        More,
        MoreEqual,
        IMoreEqual,
        Contains,
        StartsWith,
        HasMask,
        LastDays,
        LastMonths,
        MoreOrEqual = MoreEqual,
        LessOrEqual = LessEqual
    }
}
