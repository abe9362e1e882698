namespace Quaretix.InShop.Modules {
    /// <summary>
    /// A fixed text in the order number, e.g. "OBJ".
    /// </summary>
    public class OrderNumberUserText : IOrderNumberElement {
        public string Text { get; set; } = string.Empty;

        public OrderNumberElementType ElementType { get { return OrderNumberElementType.UserText; } }

        public object Tag { get; set; }

        public string Format() {
            return Text;
        }
    }
}
