using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace Quaretix.InShop.Misc.General
{
    /// <summary>
    /// Text helpers: hashes, character counts and cleaning.
    /// </summary>
    public static class StringUtils
    {
        /// <summary>
        /// MD5 of the UTF-8 text as 32 lower-case hex digits.
        /// </summary>
        public static string getMD5Hash(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                return ToHex(md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty)));
            }
        }

        /// <summary>
        /// SHA-256 of the UTF-8 text as 64 lower-case hex digits.
        /// </summary>
        public static string GetSHA256Hash(string text)
        {
            using (SHA256 sha = SHA256.Create())
            {
                return ToHex(sha.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty)));
            }
        }

        private static string ToHex(byte[] bytes)
        {
            StringBuilder sb = new StringBuilder(bytes.Length * 2);
            foreach (byte b in bytes) sb.Append(b.ToString("x2"));
            return sb.ToString();
        }

        public static int GetCharCount(string text, char c)
        {
            int count = 0;
            if (text == null) return 0;
            foreach (char x in text)
            {
                if (x == c) count++;
            }
            return count;
        }

        /// <summary>
        /// The index of the n-th (1-based) occurrence of c at or after start, or -1.
        /// </summary>
        public static int GetNCharPosition(string text, char c, int n, int start)
        {
            int index = start - 1;
            for (int i = 0; i < n; i++)
            {
                index = text.IndexOf(c, index + 1);
                if (index < 0) return -1;
            }
            return index;
        }

        /// <summary>
        /// A hash of the text that is the same in every process and on every platform.
        /// </summary>
        public static int GetHashCodeInvariant(string text)
        {
            unchecked
            {
                int hash = 17;
                foreach (char c in text ?? string.Empty) hash = hash * 31 + c;
                return hash;
            }
        }

        /// <summary>
        /// Drops the characters XML 1.0 does not allow.
        /// </summary>
        public static string RemoveInvalidXmlChars(string text)
        {
            if (string.IsNullOrEmpty(text)) return text;
            StringBuilder sb = new StringBuilder(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (char.IsHighSurrogate(c) && i + 1 < text.Length && char.IsLowSurrogate(text[i + 1]))
                {
                    sb.Append(c).Append(text[++i]);
                }
                else if (c == '\t' || c == '\n' || c == '\r' || c >= 0x20 && c <= 0xD7FF || c >= 0xE000 && c <= 0xFFFD)
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Replaces the placeholders &lt;NAME&gt; of the text by their values in the table.
        /// </summary>
        public static string Format(string text, IDictionary<string, string> values)
        {
            return Format(text, "<", ">", values, false);
        }

        /// <summary>
        /// Replaces each placeholder (a name between the start and end marks) by its value in the
        /// table (names as the table compares them); a name not in the table stays as written, or
        /// is removed with removeUnknown.
        /// </summary>
        public static string Format(string text, string start, string end, IDictionary<string, string> values, bool removeUnknown)
        {
            if (string.IsNullOrEmpty(text)) return text;
            StringBuilder result = new StringBuilder();
            int pos = 0;
            while (pos < text.Length)
            {
                int open = text.IndexOf(start, pos, StringComparison.Ordinal);
                int close = open < 0 ? -1 : text.IndexOf(end, open + start.Length, StringComparison.Ordinal);
                if (close < 0)
                {
                    result.Append(text, pos, text.Length - pos);
                    break;
                }
                string name = text.Substring(open + start.Length, close - open - start.Length);
                string value;
                result.Append(text, pos, open - pos);
                if (values.TryGetValue(name, out value))
                {
                    result.Append(value);
                    pos = close + end.Length;
                }
                else if (removeUnknown)
                    pos = close + end.Length;
                else
                {
                    result.Append(start);
                    pos = open + start.Length;
                }
            }
            return result.ToString();
        }

        /// <summary>
        /// Splits a text such as "10 x 20 cm" into its leading number, the text after it, the next
        /// number and the rest (10, " x ", 20, " cm"); a missing number is 0, a missing text empty.
        /// A decimal point or comma belongs to the number.
        /// </summary>
        public static Tuple<double, string, double, string> SplitNumberTextNumber(string text)
        {
            text = text ?? string.Empty;
            int pos = 0;
            double first = ReadNumber(text, ref pos);
            int textStart = pos;
            while (pos < text.Length && !char.IsDigit(text[pos])) pos++;
            string middle = text.Substring(textStart, pos - textStart);
            double second = ReadNumber(text, ref pos);
            return Tuple.Create(first, middle, second, text.Substring(pos));
        }

        private static double ReadNumber(string text, ref int pos)
        {
            int start = pos;
            while (pos < text.Length && (char.IsDigit(text[pos]) || (pos > start && (text[pos] == '.' || text[pos] == ',') && pos + 1 < text.Length && char.IsDigit(text[pos + 1]))))
                pos++;
            double value;
            return double.TryParse(text.Substring(start, pos - start).Replace(',', '.'), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value) ? value : 0;
        }
    }
}
