using System.Globalization;

namespace Quaretix.InShop.Modules {
    /// <summary>
    /// The order's counter in the order number, in a .NET number format (e.g. "00000"): how it
    /// runs (OrderNumberType) and when its series starts again (NumericArrayType; OWNDATE: each
    /// year on OwnDateDay.OwnDateMonth). Format shows it for the sample counter 12345.
    /// </summary>
    public class OrderNumberOrderNumber : IOrderNumberElement {
        public const int SampleValue = 12345;

        public string ValueFormat { get; set; } = string.Empty;
        public OrderNumberType OrderNumberType { get; set; } = OrderNumberType.Inkrem;
        public NumericArrayType NumericArrayType { get; set; } = NumericArrayType.NONE;
        public int OwnDateDay { get; set; } = 1;
        public int OwnDateMonth { get; set; } = 1;

        public OrderNumberElementType ElementType { get { return OrderNumberElementType.OrderNumber; } }

        public object Tag { get; set; }

        public string Format() {
            return SampleValue.ToString(ValueFormat, CultureInfo.InvariantCulture);
        }
    }
}
