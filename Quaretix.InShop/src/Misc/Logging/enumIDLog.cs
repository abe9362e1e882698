namespace Quaretix.InShop.Misc.Logging
{
    /// <summary>
    /// Message priorities by name; a lower number is more important.
    /// </summary>
    public enum enumIDLog
    {
        enLogCriticalError = 0
    }
}
