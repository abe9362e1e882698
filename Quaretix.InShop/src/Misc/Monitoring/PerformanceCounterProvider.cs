namespace Quaretix.InShop.Misc.Monitoring
{
    /// <summary>
    /// The performance counters a database engine reports to; an engine made without one (null)
    /// reports to none.
    /// </summary>
    public class PerformanceCounterProvider
    {
    }
}
