namespace Quaretix.InShop.Modules {
    /// <summary>
    /// The kinds of parts an order number is built of (OrderNumberConstructor.Elements). The
    /// order's counter is the incremental (or decremental) part of the number; a customer number
    /// and an order number may stand in the number once each.
    /// </summary>
    public enum OrderNumberElementType {
        UserText,
        DateTime,
        CustomerNumber,
        OrderNumber,
        IncrementalPart = OrderNumber,
        ExkrementalPart = OrderNumber,
        oneCustomerNumber = CustomerNumber,
        oneOrderNumber = OrderNumber
    }
}
