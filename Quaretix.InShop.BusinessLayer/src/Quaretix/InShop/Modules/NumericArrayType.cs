namespace Quaretix.InShop.Modules {
    /// <summary>
    /// When the order counter (the number series) starts again: never, each year, month or day, or
    /// each year on an own date (day and month).
    /// </summary>
    public enum NumericArrayType {
        NONE,
        YEAR,
        MONTH,
        DAY,
        OWNDATE
    }
}
