namespace Quaretix.InShop.BusinessLayer.Loyalty
{
    /// <summary>
    /// State of a loyalty points transaction. Stored as short.
    /// </summary>
    public enum EnumPointsTransactionState
    {
        PREPARED = 0,
        COMMITTED,
        CANCELED,
        NOT_VALID
    }

    /// <summary>
    /// Kind of a loyalty points transaction. Stored as short.
    /// </summary>
    public enum EnumPointsTransactionType
    {
        OTHER = 0,
        ORDER_BONUS,
        POINTS_PAY,
        ADMINISTRATOR
    }

    /// <summary>
    /// Error code of a loyalty points transaction (stored as short; no code is named by the callers).
    /// </summary>
    public enum EnumPointsTransactionError
    {
    }

    /// <summary>
    /// A product's own setting whether it can be bought for points (Product.CanBuyForPoints).
    /// </summary>
    public enum CanBuyForPointsEnum
    {
        DEFAULT = 0,
        ENABLED
    }

    /// <summary>
    /// When the points gained for an order are committed (stored by name).
    /// </summary>
    public enum OrderPointsSubmittingEnum
    {
        WHENEXECUTED = 0
    }

    /// <summary>
    /// Where the customer's points coefficient is applied (stored by name).
    /// </summary>
    public enum CustomerCoefficientUsageEnum
    {
        ONREQUIREDPRICE = 0,
        ONGAINEDPOINTS
    }
}
