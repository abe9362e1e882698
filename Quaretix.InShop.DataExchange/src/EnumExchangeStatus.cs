namespace Quaretix.InShop.DataExchange
{
    /// <summary>
    /// Status of Exchange
    /// </summary>
    public enum EnumExchangeStatus
    {
        /// <summary>
        /// not closed
        /// </summary>
        PROCESSING = 0,
        /// <summary>
        /// sucessfully done
        /// </summary>
        SUCCESS = 100,
        /// <summary>
        /// aborted
        /// </summary>
        CANCELLED = -3,
        /// <summary>
        /// ValidatationOfActionFailed
        /// </summary>
        ANYITEMSERROR = -1,
        /// <summary>
        /// App After action was not closed
        /// </summary>
        ERROR = -2,
        FAILED = ANYITEMSERROR,
    }
}
