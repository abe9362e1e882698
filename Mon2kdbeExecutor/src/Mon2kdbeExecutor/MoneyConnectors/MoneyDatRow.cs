namespace Mon2kdbeExecutor.MoneyConnectors
{
    /// <summary>
    /// A record read from a DAT table; each kind of table has its own row class.
    /// </summary>
    abstract class MoneyDatRow
    {
    }
}
