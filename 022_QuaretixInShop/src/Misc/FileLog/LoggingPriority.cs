namespace Quaretix.InShop.Misc.FileLog
{
    /// <summary>
    /// The level a FileLog writes at.
    /// </summary>
    public enum LoggingPriority
    {
        Debug
    }
}
