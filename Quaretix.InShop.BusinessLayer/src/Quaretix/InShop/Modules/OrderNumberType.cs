namespace Quaretix.InShop.Modules {
    /// <summary>
    /// How the counter of an order number runs (passed to spGetLastOrderCounter as @OrderType):
    /// one increasing series, a decreasing one, per customer, or the order's own ID.
    /// </summary>
    public enum OrderNumberType {
        Inkrem = 0,
        Exkrement = 1,
        CustomerID = 2,
        OrderId = 3
    }
}
