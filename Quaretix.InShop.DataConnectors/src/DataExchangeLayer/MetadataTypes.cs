namespace Quaretix.InShop.DataConnectors.DataExchangeLayer
{
    /// <summary>
    /// Specifies the type of a piece of metadata.
    /// </summary>
    public enum MetadataTypes
    {
        /// <summary>
        /// Default first member, value zero, used when the metadata type is not known.
        /// </summary>
        Uknow,

        /// <summary>
        /// Represents a name of a configuration file.
        /// </summary>
        IniFile,

        /// <summary>
        /// Represents a name of a log file.
        /// </summary>
        LogFile,

        /// <summary>
        /// Represents a directory for the log files.
        /// </summary>
        LogFolder,

        /// <summary>
        /// Represents a name of an output file.
        /// </summary>
        OutputFile,

        /// <summary>
        /// Represents a file the external system itself writes (its own log).
        /// </summary>
        MetadataSupported
    } // enum MetadataTypes
}
