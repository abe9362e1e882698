namespace Quaretix.InShop.BusinessLayer.DynSql
{
    /// <summary>
    /// How a condition compares its constraint with its value. The code spells each operator several
    /// ways; the spellings are aliases of the first twelve values.
    /// </summary>
    public enum EnumCompareOperator
    {
        Equal,
        NotEqual,
        Greater,
        GreaterOrEqual,
        Less,
        LessOrEqual,
        Like,
        NotLike,
        /// <summary>IS NULL.</summary>
        IsNull,
        /// <summary>IS NOT NULL.</summary>
        NotNull,
        /// <summary>Some bit of the value is set in the constraint.</summary>
        BitAnd,
        /// <summary>The constraint is one of the values of a list.</summary>
        InOr,
        /// <summary>Differs from the value or is NULL.</summary>
        NotEqualOrNull,

        Equals = Equal, IEqual = Equal, EQUAL = Equal, EQ = Equal, eq = Equal, equal = Equal, IsEqual = Equal, CO_EQUAL = Equal, coOpEqual = Equal, opEqual = Equal,
        NOTEQUAL = NotEqual, NOT_EQUAL = NotEqual, NE = NotEqual, notEqual = NotEqual, IsNotEqual = NotEqual, DIFFERENT = NotEqual,
        GT = Greater, More = Greater, GreaterThen = Greater, BIGGER = Greater, LARGE = Greater, coOpGreaterThan = Greater,
        GE = GreaterOrEqual, MoreEqual = GreaterOrEqual, GreaterEqual = GreaterOrEqual, GreaterThanEqual = GreaterOrEqual, IsGreaterThanOrEqual = GreaterOrEqual, LARGE_EQUAL = GreaterOrEqual,
        LT = Less, LESS = Less, LessThan = Less, LessThen = Less,
        LE = LessOrEqual, le = LessOrEqual, LESS_EQUAL = LessOrEqual, LessEqual = LessOrEqual, LessThanEqual = LessOrEqual, IsLessThanOrEqual = LessOrEqual, LowerOrEqual = LessOrEqual,
        LIKE = Like, like = Like, LK = Like,
        notLike = NotLike,
        Has = BitAnd,
        isnull = IsNull, IsEmpty = IsNull, opIs = IsNull,
        IsNotEmpty = NotNull,
        rbEqual = Equal, EqualTo = Equal,
        rbIsNot = NotEqual, DifferentFrom = NotEqual, NotEqualTo = NotEqual, neq = NotEqual,
        rbGreater = Greater, gt = Greater,
        rbNotLess = GreaterOrEqual, rbHigherOrEqualValue = GreaterOrEqual, GreaterThanOrEqual = GreaterOrEqual,
        rbNotHigherValue = LessOrEqual,
        NotEqualToOrNull = NotEqualOrNull
    }
}
