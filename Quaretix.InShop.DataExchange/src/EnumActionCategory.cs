namespace Quaretix.InShop.DataExchange
{
    /// <summary>
    /// Category of an action to correctly initialize a ProgressinDialog form.
    /// </summary>
    public enum EnumActionCategory
    {
        /// <summary>
        /// The default value when no category is set.
        /// </summary>
        UNDEFINED = 0,
        IMPORT,
        EXPORT,
        PACKING,
        UNPACKING,
        TRANSFER
    }
}
