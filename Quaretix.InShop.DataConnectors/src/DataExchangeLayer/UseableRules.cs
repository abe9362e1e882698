namespace Quaretix.InShop.DataConnectors.DataExchangeLayer
{
    /// <summary>
    /// Specifies the rule for exchange transfer operations (whether to export or import
    /// entity records).
    /// </summary>
    public enum UseableRules
    {
        /// <summary>
        /// The rule is always applied.
        /// </summary>
        Always,

        /// <summary>
        /// The rule is applied only on a new record.
        /// </summary>
        OnlyNew,

        /// <summary>
        /// The rule is applied only on an exising record.
        /// </summary>
        OnlyUpdate,

        /// <summary>
        /// The rule is not applied.
        /// </summary>
        None
    } // enum UseableRules
}
