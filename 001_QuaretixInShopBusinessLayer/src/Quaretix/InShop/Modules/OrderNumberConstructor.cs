using System;
using System.Globalization;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Modules {
    /// <summary>
    /// Builds order document numbers from the "ORDERSETTINGS" section, subsection "ORDERNUMBER":
    /// MASK is a composite format with {0} = the counter, {1} = the customer's account ID and
    /// {2} = the current date (e.g. "OBJ{2:yyyy}{0:00000}"; default "{0}"), TYPE the counter kind
    /// (OrderNumberType, by name or number; default Inkrem) and RESET when the counter starts again
    /// (NONE, YEAR, MONTH or DAY; default NONE).
    /// </summary>
    public class OrderNumberConstructor {
        public const string SUBSECTION = "ORDERNUMBER";

        private readonly string _mask = "{0}";
        private readonly OrderNumberType _type = OrderNumberType.Inkrem;
        private readonly string _reset = "NONE";

        public OrderNumberConstructor(GlobalSettSection orderSettings) {
            if (orderSettings == null) return;
            string mask = Convert.ToString(orderSettings.FindValue(SUBSECTION, "MASK"), CultureInfo.InvariantCulture);
            if (!string.IsNullOrEmpty(mask)) _mask = mask;
            object type = orderSettings.FindValue(SUBSECTION, "TYPE");
            if (type != null) {
                OrderNumberType parsed;
                if (Enum.TryParse(type.ToString(), true, out parsed) && Enum.IsDefined(typeof(OrderNumberType), parsed)) _type = parsed;
            }
            string reset = Convert.ToString(orderSettings.FindValue(SUBSECTION, "RESET"), CultureInfo.InvariantCulture);
            if (!string.IsNullOrEmpty(reset)) _reset = reset.Trim().ToUpperInvariant();
        }

        public OrderNumberType GetOrderNumberType() {
            return _type;
        }

        /// <summary>
        /// The start of the current counter period: 1 January for YEAR, the 1st for MONTH, today for
        /// DAY, 1 January 1900 (all orders) for NONE.
        /// </summary>
        public DateTime GetNumericArrayResetDate() {
            DateTime now = DateTime.Now;
            switch (_reset) {
                case "YEAR": return new DateTime(now.Year, 1, 1);
                case "MONTH": return new DateTime(now.Year, now.Month, 1);
                case "DAY": return now.Date;
                default: return new DateTime(1900, 1, 1);
            }
        }

        /// <summary>
        /// The number for the counter value, e.g. mask "OBJ{2:yyyy}{0:00000}" and counter 42 give
        /// "OBJ202400042" in 2024.
        /// </summary>
        public string GetOrderNumber(int counter, int idAccount) {
            return string.Format(CultureInfo.InvariantCulture, _mask, counter, idAccount, DateTime.Now);
        }
    }
}
