namespace Quaretix.InShop.Misc.Logging
{
    /// <summary>
    /// The log file a message goes to.
    /// </summary>
    public enum LogFileIdentifier
    {
        BusinessLayer,
        Debug,
        File
    }
}
