namespace Quaretix.InShop.Modules.Scheduler
{
    /// <summary>
    /// The result of a scheduled task's run. Stored as an int; a run without a result holds
    /// int.MinValue (the business layer's "no value"), which no member names.
    /// </summary>
    public enum TaskRunResultEnum
    {
        Unknown,
        Success,
        Warning,
        Error,
        Skip,
        Cancelled,
        SaveError,
        Timeout
    }
}
