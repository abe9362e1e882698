namespace Quaretix.InShop.DataConnectors.DataExchangeLayer
{
    /// <summary>
    /// Specifies type of item from the exchange channels package - import, export.
    /// </summary>
    public enum ChannelsItemType
    {
        /// <summary>
        /// Represents specific import node.
        /// </summary>
        Import,

        /// <summary>
        /// Represents specific export node.
        /// </summary>
        Export
    } // enum ChannelsItemType
}
