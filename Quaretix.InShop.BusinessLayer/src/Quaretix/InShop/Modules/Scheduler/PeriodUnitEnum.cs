namespace Quaretix.InShop.Modules.Scheduler
{
    /// <summary>
    /// The unit of a task timing's period.
    /// </summary>
    public enum PeriodUnitEnum
    {
        Minute
    }
}
