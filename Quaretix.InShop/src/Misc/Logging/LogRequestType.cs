namespace Quaretix.InShop.Misc.Logging
{
    /// <summary>
    /// What kind of event a log message reports.
    /// </summary>
    public enum LogRequestType
    {
        ltDebug,
        ltError,
        ltProduction,
        eltBusinessLayer,
        OuterRequest,
        Design,
        WriteLogRecord,
        Event,
        NETWORK,
        ProductPropertiesChanged,
        WARNING,
        INFORMATION,
        InfoMsg = INFORMATION,
        Error = ltError,
        InformationShort = INFORMATION
    }
}
