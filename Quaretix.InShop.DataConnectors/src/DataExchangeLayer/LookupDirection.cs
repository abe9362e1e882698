namespace Quaretix.InShop.DataConnectors.DataExchangeLayer
{
    /// <summary>
    /// Specifies the direction of search in a relation database.
    /// </summary>
    public enum LookupDirection
    {
        /// <summary>
        /// The search is done for the record identified by its database identifier.
        /// </summary>
        Forward,

        /// <summary>
        /// The search is done for the record identified by its external identifier.
        /// </summary>
        Reverse
    } // enum LookupDirection
}
