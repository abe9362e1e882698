namespace Quaretix.InShop.DataExchange
{
    /// <summary>
    /// Result of checking the password of the personal data key
    /// </summary>
    public enum EnumCheckPersonalDataKeyPassword
    {
        /// <summary>
        /// VALID is 0, so an uninitialized value counts as valid.
        /// </summary>
        VALID = 0,
        MISSING = 1,
        INVALID = 2
    }
}
