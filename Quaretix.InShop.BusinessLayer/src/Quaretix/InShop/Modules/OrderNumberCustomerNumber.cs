using System.Globalization;

namespace Quaretix.InShop.Modules {
    /// <summary>
    /// The customer's (account's) number in the order number, in a .NET number format (e.g.
    /// "00000"); Format shows it for the sample customer 142.
    /// </summary>
    public class OrderNumberCustomerNumber : IOrderNumberElement {
        public const int SampleValue = 142;

        public string ValueFormat { get; set; } = "00000";

        public OrderNumberElementType ElementType { get { return OrderNumberElementType.CustomerNumber; } }

        public object Tag { get; set; }

        public string Format() {
            return SampleValue.ToString(ValueFormat, CultureInfo.InvariantCulture);
        }
    }
}
