using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Quaretix.InShop.Misc.Xml
{
    /// <summary>
    /// Fills an address template whose placeholders {0}, {1} ... stand for the address parts.
    /// Lines left empty by missing parts are dropped, and runs of spaces become one.
    /// </summary>
    public static class AddressFormatter
    {
        public static string Format(string template, object[] values)
        {
            string text = string.Format(CultureInfo.InvariantCulture, template.Replace("\r\n", "\n"), values);
            List<string> lines = new List<string>();
            foreach (string line in text.Split('\n'))
            {
                string l = Regex.Replace(line, " {2,}", " ").Trim();
                if (l.Trim(',', ' ').Length > 0) lines.Add(l);
            }
            return string.Join("\n", lines);
        }
    }
}
