namespace Quaretix.InShop.DataConnectors.DataExchangeLayer
{
    /// <summary>
    /// Specifies the type of an item from the exchange entity package.
    /// </summary>
    public enum ExchangeEntityItemType
    {
        /// <summary>
        /// Represents a transfers node.
        /// </summary>
        Transfers,

        /// <summary>
        /// Represents a transfers node identified by the ID value in its attribute.
        /// </summary>
        TransfersById,

        /// <summary>
        /// Represents list of attributes from the transfers node identified
        /// by the ID value in its attribute.
        /// </summary>
        TransferElements
    } // enum ExchangeEntityItemType
}
