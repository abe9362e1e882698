namespace Quaretix.InShop.Modules {
    /// <summary>
    /// One part of an order number: its kind, a sample of its text (Format) and a tag its editor
    /// keeps with it.
    /// </summary>
    public interface IOrderNumberElement {
        OrderNumberElementType ElementType { get; }
        object Tag { get; set; }
        string Format();
    }
}
