/*
 * Converts loosely typed setting values into bool, double, decimal or an enum, and falls back to a
 * default the caller supplies when a value is null, of a type the helper does not handle, or, for
 * the numeric helpers, a string that fails to parse. The settings classes in this namespace pass
 * what they read from global setting subsections through these helpers.
 */
using System;

namespace Quaretix.InShop.BusinessLayer.Loyalty
{
    class Functions
    {
        /// <summary>
        /// Handles only a boxed bool or a string. The string "1" or "true" in any letter case gives
        /// true; any other non-empty string, such as "yes", gives false rather than the default. An
        /// empty string gives the default.
        /// </summary>
        public static bool asBool(object value, bool defValue)
        {
            if (value != null && value is bool) return (bool)value;
            else
                if (value != null && value is string)
                {
                    if ((string)value == string.Empty) return defValue;
                    else return (value.ToString() == "1") || (value.ToString().ToLower() == "true");
                }
                else return defValue;
        }

        public static double asDouble(object value, double defValue)
        {
            if (value == null) return defValue;
            else
                if (value != null && value is double)
                {
                    return (double)value;
                }
                else
                {
                    if (value is string)
                    {
                        var str = value.ToString();
                        try
                        {
                            return Convert.ToDouble(str);
                        }
                        catch
                        {
                            return defValue;
                        }
                    }
                    return defValue;
                }
        }

        /// <summary>
        /// Like asDouble, but a boxed int is also accepted and widened to decimal.
        /// </summary>
        public static decimal asDecimal(object value, decimal defValue)
        {
            if (value == null) return defValue;
            else
                if (value != null && value is decimal)
                {
                    return (decimal)value;
                }
                else
                {
                    if (value is string)
                    {
                        var str = value.ToString();
                        try
                        {
                            return Convert.ToDecimal(str);
                        }
                        catch
                        {
                            return defValue;
                        }
                    }
                    if (value is int) return (int)value;
                    else
                        return defValue;
                }
        }

        /// <summary>
        /// T must be an enum, otherwise ArgumentException is thrown. Unlike the numeric helpers, a
        /// string that Enum.Parse rejects throws instead of returning defValue.
        /// </summary>
        public static T asEnum<T>(object value, T defValue) where T : struct, IConvertible
        {
            if (!typeof(T).IsEnum)
            {
                throw new ArgumentException("T must be an enumerated type");
            }
            else
            {
                if (value == null) return defValue;
                else
                {
                    T result;
                    if (value is T) result = (T)value;
                    else if (value is int) result = (T)value;
                    else if (value is string) result = (T)Enum.Parse(typeof(T), value as string); 
                    else result = defValue;
                    return result;
                }
            }
        }

    }
}
