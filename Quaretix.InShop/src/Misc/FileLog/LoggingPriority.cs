namespace Quaretix.InShop.Misc.FileLog
{
    /// <summary>
    /// The priority of a FileLog line, and the least priority a FileLog writes (Nothing lets every
    /// line through; Not is a line of no particular priority).
    /// </summary>
    public enum LoggingPriority
    {
        Nothing = 0,
        Not = Nothing,
        Debug = 1,
        HIGH = 2
    }
}
