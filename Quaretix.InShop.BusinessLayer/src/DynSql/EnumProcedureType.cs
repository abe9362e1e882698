namespace Quaretix.InShop.BusinessLayer.DynSql
{
    /// <summary>
    /// Form of the SQL a SqlProcedure gives: every row, the row count, one row of
    /// aggregates of the query's select list, or a named query read for a list of keys.
    /// </summary>
    public enum EnumProcedureType
    {
        Common,
        Count,
        Aggregate,
        CommonSecondStage
    }
}
