namespace Quaretix.InShop.Modules {
    /// <summary>
    /// The order's date in the order number, in a .NET date format (e.g. "yyyyMMdd").
    /// </summary>
    public class OrderNumberDateTime : IOrderNumberElement {
        public string DateFormat { get; set; } = "yyyyMMdd";

        public OrderNumberElementType ElementType { get { return OrderNumberElementType.DateTime; } }

        public object Tag { get; set; }

        public string Format() {
            return System.DateTime.Now.ToString(DateFormat);
        }
    }
}
