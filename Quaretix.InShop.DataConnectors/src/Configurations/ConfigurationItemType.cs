namespace Quaretix.InShop.DataConnectors.Configurations
{
    /// <summary>
    /// Specifies the type of a part of the configuration file.
    /// </summary>
    public enum ConfigurationItemType
    {
        /// <summary>
        /// Represents the channels node of the configuration file.
        /// </summary>
        Channels,

        /// <summary>
        /// Represents the preferenceSections node that contains application settings
        /// of the configuration file.
        /// </summary>
        PreferenceSection,

        /// <summary>
        /// Represents the relational database node containing a connection string
        /// to the database of the configuration file.
        /// </summary>
        DefaultRelationDatabase
    } // enum ConfigurationItemType
}
