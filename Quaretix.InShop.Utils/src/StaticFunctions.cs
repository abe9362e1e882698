using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Quaretix.InShop.Utils
{
    public static class StaticFunctions
    {
        /// <summary>
        /// Hours (not limited to 24), minutes, seconds and milliseconds, e.g. "0:01:02.345".
        /// </summary>
        public static string FormatDuration(TimeSpan duration)
        {
            return ((int)duration.TotalHours).ToString() + duration.ToString(@"\:mm\:ss\.fff");
        }

        /// <summary>
        /// Splits "name=value" pairs separated by separator into a dictionary whose keys ignore
        /// case; empty parts are skipped and a later pair of the same name wins.
        /// </summary>
        public static Dictionary<string, string> SplitLineToDictionary(string line, char separator)
        {
            var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string part in (line ?? string.Empty).Split(separator))
            {
                if (part.Trim().Length == 0)
                    continue;
                string[] nameValue = SplitNameValue(part, '=');
                result[nameValue[0]] = nameValue[1];
            }
            return result;
        }

        /// <summary>
        /// Splits text at the first separator into two trimmed parts; without a separator the
        /// second part is empty.
        /// </summary>
        public static string[] SplitNameValue(string text, char separator)
        {
            int i = text.IndexOf(separator);
            if (i < 0)
                return new string[] { text.Trim(), string.Empty };
            return new string[] { text.Substring(0, i).Trim(), text.Substring(i + 1).Trim() };
        }

        public static int ConvertToInt(string text, int defaultValue)
        {
            return int.TryParse(text, out int result) ? result : defaultValue;
        }

        /// <summary>
        /// Converts text written by a value's ToString (current culture) back to type.
        /// </summary>
        public static object ConvertToSystemType(string text, Type type)
        {
            return TypeDescriptor.GetConverter(type).ConvertFromString(text);
        }
    }
}
