namespace Quaretix.InShop.DataConnectors.DataExchangeLayer
{
    /// <summary>
    /// Specifies the type of an item from an exchange channel.
    /// </summary>
    public enum ChannelItemType
    {
        /// <summary>
        /// Represents a specific binding node.
        /// </summary>
        Binding,

        /// <summary>
        /// Represents a specific universalBindings node.
        /// </summary>
        UniversalBindings,

        /// <summary>
        /// Represents a specific universalBindings node identified
        /// by its value in the name attribute.
        /// </summary>
        UniversalBindingsByName,

        /// <summary>
        /// Represents a specific entities node.
        /// </summary>
        Entites,

        /// <summary>
        /// Represents a specific entites node identified by its value
        /// in the name attribute.
        /// </summary>
        EntitesByName,

        /// <summary>
        /// Represents location information about the channel.
        /// </summary>
        Location
    } // enum ChannelItemType
}
