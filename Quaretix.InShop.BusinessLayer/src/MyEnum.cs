/*
 * Converts between enums and integers generically. Each helper first rejects type arguments that
 * are not enums, and the min and max helpers bound the defined values so AsEnum(int) can reject
 * out-of-range input before scanning for an exact member. AsEnum(object) sorts its input by
 * runtime type and sends strings, ints, shorts and other enums into the int overload. Whenever
 * nothing matches, it falls back to the caller's default.
 */
using System;
using System.Linq;

namespace Quaretix.InShop.BusinessLayer
{
    public static class MyEnum
    {
        public static TEnum GetMaxValue<TEnum>() where TEnum : IComparable, IConvertible, IFormattable
        {
            Type type = typeof(TEnum);
            if (!type.IsSubclassOf(typeof(Enum))) throw new InvalidCastException("Cannot cast '" + type.FullName + "' to System.Enum.");
            // Enum.GetValues orders members by the unsigned magnitude of their underlying value,
            // and the last of that sequence is returned; an enum without members makes Last throw
            // InvalidOperationException.
            return (TEnum)Enum.ToObject(type, Enum.GetValues(type).Cast<int>().Last<int>());
        }

        public static int GetMaxIntValue<TEnum>() where TEnum : IComparable, IConvertible, IFormattable
        {
            Type type = typeof(TEnum);
            if (!type.IsSubclassOf(typeof(Enum))) throw new InvalidCastException("Cannot cast '" + type.FullName + "' to System.Enum.");
            // Each value is widened to decimal so any underlying type compares exactly, then
            // clamped: a long member of 5,000,000,000 yields int.MaxValue. An enum without members
            // makes Max throw.
            return (int)Math.Min(int.MaxValue, Enum.GetValues(type).Cast<object>().Max(v => Convert.ToDecimal(v)));
        }

        public static int GetMinIntValue<TEnum>() where TEnum : IComparable, IConvertible, IFormattable
        {
            Type type = typeof(TEnum);
            if (!type.IsSubclassOf(typeof(Enum))) throw new InvalidCastException("Cannot cast '" + type.FullName + "' to System.Enum.");
            // The smallest defined value, limited to the int range.
            return (int)Math.Max(int.MinValue, Enum.GetValues(type).Cast<object>().Min(v => Convert.ToDecimal(v)));
        }


        /// <summary>
        /// The IsEnum test short-circuits first, so a non-enum TEnum returns defValue instead of
        /// reaching the guards that throw in the min and max helpers.
        /// </summary>
        public static TEnum AsEnum<TEnum>(int value, TEnum defValue) where TEnum : IComparable, IConvertible, IFormattable
        {
            // A quick range check using the smallest and largest defined values before searching for an
            // exact member.
            if (typeof(TEnum).IsEnum && (value >= MyEnum.GetMinIntValue<TEnum>()) && (value <= MyEnum.GetMaxIntValue<TEnum>()))
            {
                // With members 1 and 5, a value of 3 passes the range check but matches nothing,
                // so defValue comes back; for aliased values the first in GetValues order wins.
                foreach (TEnum item in Enum.GetValues(typeof(TEnum)).Cast<TEnum>())
                {
                    if (Convert.ToInt32(item) == value)
                    {
                        return item;
                    }
                }
                return defValue;
            }
            else
            {
                return defValue;
            }
        }

        public static TEnum AsEnum<TEnum>(object value, TEnum defValue) where TEnum : struct, IComparable, IConvertible, IFormattable
        {
            // Null, and any runtime type not handled below (such as long or byte), gives defValue.
            if (value == null) return defValue;
            if (value is string)
            {
                string strval = value.ToString();
                TEnum enumval;                
                if (Enum.TryParse(strval, out enumval)) return enumval;                                              
                // The first TryParse is case-sensitive; the upper-cased retry lets "red" match a
                // member named RED.
                if (Enum.TryParse(strval.ToUpper(), out enumval)) return enumval;
                int intval;
                // Text that neither parse accepts but that reads as an int is resolved through the
                // int overload.
                if (Int32.TryParse(strval, out intval)) return MyEnum.AsEnum(intval, defValue);
                else return defValue;
            }
            else if (value is int)
            {
                return MyEnum.AsEnum((int)value, defValue);
            }
            else if (value is Int16)
            {
                // The short widens to int, so overload resolution picks the int overload.
                return MyEnum.AsEnum((Int16)value, defValue);
            }
            else if (value.GetType().IsEnum)
            {
                // A value of the same enum type is returned as is; another enum is unboxed as int,
                // which succeeds only when its underlying type is int.
                if (value is TEnum) return (TEnum)value;
                else return MyEnum.AsEnum((int)value, defValue);
            }
            else
              return defValue;
        }
    }
}
