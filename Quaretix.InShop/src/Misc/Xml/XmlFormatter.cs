using System;
using System.Globalization;
using System.Xml;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.Misc.Xml
{
    /// <summary>
    /// Values as culture-independent text (XML Schema forms: dates "2024-01-31T10:20:30",
    /// booleans "true"/"false", numbers with '.'), and back.
    /// </summary>
    public static class XmlFormatter
    {
        /// <summary>
        /// null gives an empty string; enums give their name.
        /// </summary>
        public static string Format(object value)
        {
            if (value == null || value == DBNull.Value) return string.Empty;
            if (value is string) return (string)value;
            if (value is DateTime) return XmlConvert.ToString((DateTime)value, XmlDateTimeSerializationMode.Unspecified);
            if (value is bool) return XmlConvert.ToString((bool)value);
            if (value is double) return XmlConvert.ToString((double)value);
            if (value is float) return XmlConvert.ToString((float)value);
            if (value is TimeSpan) return ((TimeSpan)value).ToString("c");
            if (value is IFormattable) return ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture);
            return value.ToString();
        }

        /// <summary>
        /// Like Format, but null (and DBNull) give null instead of an empty string.
        /// </summary>
        public static string FormatWithNull(object value)
        {
            if (value == null || value == DBNull.Value) return null;
            return Format(value);
        }

        /// <summary>
        /// null gives null; empty text gives "" for a string and null for other types.
        /// </summary>
        public static object Parse(string value, Type type)
        {
            if (value == null) return null;
            if (type == typeof(string)) return value;
            if (value.Length == 0) return null;
            Type t = Nullable.GetUnderlyingType(type) ?? type;
            if (t == typeof(DateTime)) return XmlConvert.ToDateTime(value, XmlDateTimeSerializationMode.Unspecified);
            if (t == typeof(bool)) return XmlConvert.ToBoolean(value.Trim().ToLowerInvariant());
            return StaticFunctions.ConvertToSystemType(value, t);
        }
    }
}
