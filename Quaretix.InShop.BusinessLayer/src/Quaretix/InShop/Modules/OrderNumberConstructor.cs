using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Modules {
    /// <summary>
    /// Builds order document numbers from the "ORDERSETTINGS" section, subsection "ORDERNUMBER":
    /// MASK is a composite format with {0} = the counter, {1} = the customer's account ID and
    /// {2} = the current date (e.g. "OBJ{2:yyyy}{0:00000}"; default "{0}"), TYPE the counter kind
    /// (OrderNumberType, by name or number; default Inkrem) and RESET when the counter starts again
    /// (NONE, YEAR, MONTH, DAY or OWNDATE, each year on RESETDAY.RESETMONTH; default NONE).
    /// Elements is the mask as its parts (texts, the date, the customer number and the counter),
    /// as the settings page edits it; WriteElements stores them back.
    /// </summary>
    public class OrderNumberConstructor {
        public const string SUBSECTION = "ORDERNUMBER";

        private static readonly Regex MaskPart = new Regex(@"\{\{|\}\}|\{([0-2])(?::([^}]*))?\}|[^{}]+");

        private readonly GlobalSettSection _section;
        private string _mask = "{0}";
        private OrderNumberType _type = OrderNumberType.Inkrem;
        private string _reset = "NONE";
        private int _resetDay = 1;
        private int _resetMonth = 1;

        public OrderNumberConstructor(GlobalSettSection orderSettings) {
            Elements = new List<IOrderNumberElement>();
            _section = orderSettings;
            if (orderSettings != null) {
                string mask = Convert.ToString(orderSettings.FindValue(SUBSECTION, "MASK"), CultureInfo.InvariantCulture);
                if (!string.IsNullOrEmpty(mask)) _mask = mask;
                object type = orderSettings.FindValue(SUBSECTION, "TYPE");
                if (type != null) {
                    OrderNumberType parsed;
                    if (Enum.TryParse(type.ToString(), true, out parsed) && Enum.IsDefined(typeof(OrderNumberType), parsed)) _type = parsed;
                }
                string reset = Convert.ToString(orderSettings.FindValue(SUBSECTION, "RESET"), CultureInfo.InvariantCulture);
                if (!string.IsNullOrEmpty(reset)) _reset = reset.Trim().ToUpperInvariant();
                object day = orderSettings.FindValue(SUBSECTION, "RESETDAY");
                if (day != null) _resetDay = Convert.ToInt32(day, CultureInfo.InvariantCulture);
                object month = orderSettings.FindValue(SUBSECTION, "RESETMONTH");
                if (month != null) _resetMonth = Convert.ToInt32(month, CultureInfo.InvariantCulture);
            }
            ReadElements();
        }

        /// <summary>
        /// The parts of the number in their order.
        /// </summary>
        public List<IOrderNumberElement> Elements { get; private set; }

        public OrderNumberType GetOrderNumberType() {
            return _type;
        }

        /// <summary>
        /// The start of the current counter period: 1 January for YEAR, the 1st for MONTH, today for
        /// DAY, the last RESETDAY.RESETMONTH up to today for OWNDATE, 1 January 1900 (all orders)
        /// for NONE.
        /// </summary>
        public DateTime GetNumericArrayResetDate() {
            DateTime now = DateTime.Now;
            switch (_reset) {
                case "YEAR": return new DateTime(now.Year, 1, 1);
                case "MONTH": return new DateTime(now.Year, now.Month, 1);
                case "DAY": return now.Date;
                case "OWNDATE":
                    DateTime own = OwnDate(now.Year);
                    return own <= now.Date ? own : OwnDate(now.Year - 1);
                default: return new DateTime(1900, 1, 1);
            }
        }

        private DateTime OwnDate(int year) {
            int month = Math.Max(1, Math.Min(12, _resetMonth));
            return new DateTime(year, month, Math.Max(1, Math.Min(DateTime.DaysInMonth(year, month), _resetDay)));
        }

        /// <summary>
        /// The number for the counter value, e.g. mask "OBJ{2:yyyy}{0:00000}" and counter 42 give
        /// "OBJ202400042" in 2024.
        /// </summary>
        public string GetOrderNumber(int counter, int idAccount) {
            return string.Format(CultureInfo.InvariantCulture, _mask, counter, idAccount, DateTime.Now);
        }

        /// <summary>
        /// Splits the mask into its parts: fixed texts ({{ and }} stand for braces), {2:format} the
        /// date, {1:format} the customer number, {0:format} the counter (which carries the type and
        /// reset of the series).
        /// </summary>
        private void ReadElements() {
            Elements.Clear();
            foreach (Match part in MaskPart.Matches(_mask)) {
                if (!part.Groups[1].Success) {
                    string text = part.Value == "{{" ? "{" : part.Value == "}}" ? "}" : part.Value;
                    OrderNumberUserText last = Elements.Count > 0 ? Elements[Elements.Count - 1] as OrderNumberUserText : null;
                    if (last != null) last.Text += text;
                    else Elements.Add(new OrderNumberUserText { Text = text });
                    continue;
                }
                string format = part.Groups[2].Success ? part.Groups[2].Value : string.Empty;
                switch (part.Groups[1].Value) {
                    case "0":
                        NumericArrayType reset;
                        if (!Enum.TryParse(_reset, true, out reset)) reset = NumericArrayType.NONE;
                        Elements.Add(new OrderNumberOrderNumber { ValueFormat = format, OrderNumberType = _type, NumericArrayType = reset,
                            OwnDateDay = _resetDay, OwnDateMonth = _resetMonth });
                        break;
                    case "1":
                        Elements.Add(new OrderNumberCustomerNumber { ValueFormat = format });
                        break;
                    default:
                        Elements.Add(new OrderNumberDateTime { DateFormat = format });
                        break;
                }
            }
        }

        /// <summary>
        /// Stores Elements as the mask (and the counter's type and reset) and saves the section.
        /// </summary>
        public void WriteElements() {
            StringBuilder mask = new StringBuilder();
            foreach (IOrderNumberElement element in Elements) {
                switch (element.ElementType) {
                    case OrderNumberElementType.UserText:
                        mask.Append(((OrderNumberUserText)element).Text.Replace("{", "{{").Replace("}", "}}"));
                        break;
                    case OrderNumberElementType.DateTime:
                        mask.Append(Placeholder(2, ((OrderNumberDateTime)element).DateFormat));
                        break;
                    case OrderNumberElementType.CustomerNumber:
                        mask.Append(Placeholder(1, ((OrderNumberCustomerNumber)element).ValueFormat));
                        break;
                    case OrderNumberElementType.OrderNumber:
                        OrderNumberOrderNumber counter = (OrderNumberOrderNumber)element;
                        mask.Append(Placeholder(0, counter.ValueFormat));
                        _type = counter.OrderNumberType;
                        _reset = counter.NumericArrayType.ToString();
                        _resetDay = counter.OwnDateDay;
                        _resetMonth = counter.OwnDateMonth;
                        break;
                }
            }
            _mask = mask.ToString();
            _section.SetValue(SUBSECTION, "MASK", _mask, true);
            _section.SetValue(SUBSECTION, "TYPE", _type.ToString(), true);
            _section.SetValue(SUBSECTION, "RESET", _reset, true);
            _section.SetValue(SUBSECTION, "RESETDAY", _resetDay, true);
            _section.SetValue(SUBSECTION, "RESETMONTH", _resetMonth, true);
            _section.PrepareForUpdate();
            _section.Save();
        }

        private static string Placeholder(int index, string format) {
            return string.IsNullOrEmpty(format) ? "{" + index + "}" : "{" + index + ":" + format + "}";
        }
    }
}
