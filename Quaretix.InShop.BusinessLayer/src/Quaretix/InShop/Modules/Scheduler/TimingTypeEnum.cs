namespace Quaretix.InShop.Modules.Scheduler
{
    /// <summary>
    /// How a task timing repeats: TimeRestriction runs every period, except between RestrictedFrom
    /// and RestrictedTo.
    /// </summary>
    public enum TimingTypeEnum
    {
        TimeRestriction
    }
}
