namespace Quaretix.InShop.DataExchange
{
    /// <summary>
    /// File format of exchange files
    /// </summary>
    public enum EnumExchangeFile
    {
        /// <summary>
        /// The order of these values defines their numbers, XML=0, CSV=1 and TXT=2, so new formats
        /// must be appended at the end.
        /// </summary>
        XML,
        CSV,
        TXT
    }
}
