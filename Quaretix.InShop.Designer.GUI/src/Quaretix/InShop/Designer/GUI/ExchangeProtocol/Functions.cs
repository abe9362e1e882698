using System;
using System.Globalization;
using System.Xml;

namespace Quaretix.InShop.Designer.GUI.ExchangeProtocol
{
    /// <summary>
    /// Reading values of the protocol's XML.
    /// </summary>
    internal static class Functions
    {
        /// <summary>
        /// The text of the node or attribute xpath selects under node; an empty string when none.
        /// </summary>
        public static string getNodeValue(XmlNode node, string xpath)
        {
            XmlNode found = node.SelectSingleNode(xpath);
            return found == null ? string.Empty : found.InnerText;
        }

        /// <summary>
        /// A time as the exchange wrote it (its own culture's format, else an invariant one);
        /// DateTime.MinValue when it reads as neither.
        /// </summary>
        public static DateTime AsDate(string text)
        {
            DateTime result;
            if (DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out result)
                || DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
                return result;
            return DateTime.MinValue;
        }

        /// <summary>
        /// The integer text holds, or defaultValue when it holds none.
        /// </summary>
        public static int AsIntegerDef(string text, int defaultValue)
        {
            int result;
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
        }
    }
}
