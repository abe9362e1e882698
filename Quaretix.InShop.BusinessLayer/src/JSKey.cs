/*
 * Parses, matches and prints one key condition of the form name:value. The value may be a
 * bracketed list of alternatives joined by '|', negated with a leading '!', and wrapped in braces
 * to mark unique IDs. The parsing constructor decodes each value through
 * BaseBusinessObject.DecodeKeyValue. MatchesValue tests a property value against the alternatives,
 * and ToString rebuilds the text form from Name, Values, Not and ISUniqueID.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer
{
    public class JSKey
    {
        public string Name { get; set; }

        public List<string> Values { get; set; }

        public bool Not { get; set; }

        public bool ISUniqueID { get; set; }

        /// <summary>
        /// Example: "color:![{a}|{b}]" gives Name "color", Not true, inner text "{a}|{b}",
        /// ISUniqueID true, and Values decoded from "a" and "b". The name ends at the first colon,
        /// so any later colons stay in the value. A missing colon, or a colon at position 0, throws
        /// FormatException.
        /// </summary>
        public JSKey(string line)
        {
            int keyseparator = line.IndexOf(':');
            if (keyseparator > 0)
            {
                Name = line.Substring(0, keyseparator);
                Values = new List<string>();

                string value = line.Substring(keyseparator + 1);
                // Negation is recognised only as '!' directly before '['. A value like "!x" keeps
                // the '!' as part of a single value, and Not stays false.
                if (value.StartsWith("!["))
                {
                    value = value.Substring(1);
                    Not = true;
                }

                if (value.StartsWith("[") && value.EndsWith("]"))
                {
                    value = value.Substring(1, value.Length - 2);
                    // Braces are tested on the whole inner text, so "{a}|{b}" counts as unique IDs
                    // while "a|{b}" does not. Each part is still stripped of its own braces below.
                    ISUniqueID = HasBraces(value);

                    string[] valuesParts = value.Split('|');
                    foreach (string part in valuesParts)
                    {
                        Values.Add(BaseBusinessObject.DecodeKeyValue(RemoveBraces(part)));
                    }
                }
                else
                {
                    ISUniqueID = HasBraces(value);
                    Values.Add(BaseBusinessObject.DecodeKeyValue(RemoveBraces(value)));
                }
            }
            else
                throw new FormatException("JSKey is not in valid format: " + line);
        }

        public JSKey(string name, List<string> values, bool not)
        {
            Name = name;
            Values = values;
            Not = not;
        }

        public JSKey(string name, string value, bool not)
        {
            Name = name;
            Values = new List<string>();
            Values.Add(value);
            Not = not;
        }

        private static string RemoveBraces(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;
            else if (HasBraces(value))
            {
                return value.Substring(1, value.Length - 2);
            }
            else
                return value;
        }

        private static bool HasBraces(string value)
        {
            return value.StartsWith("{") && value.EndsWith("}");
        }


        private static string AddBraces(string value)
        {
            if (!HasBraces(value))
                return "{" + value + "}";
            else
                return value;
        }

        internal static string RemoveSquareBrackets(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;
            else if (value.StartsWith("[") && value.EndsWith("]"))
            {
                return value.Substring(1, value.Length - 2);
            }
            else
                return value;
        }


        /// <summary>
        /// Compares one property value with one text value. Business objects match on UniqueID, and
        /// null matches only a null text value. Primitive, enum and string values match after the
        /// text is converted to the property's type. Any other type never matches, including
        /// decimal and DateTime, which are not primitive.
        /// </summary>
        private static bool MatchesKeyValue(object propValue, string keyValue)
        {
            if (propValue is ISObjectBase)
            {
                // tady je propId vetsinou skalarni hodnota - id, nemelo by se stat, ze je to samo ISObject
                ISObjectBase isObject = propValue as ISObjectBase;
                if (isObject.UniqueID != keyValue)
                {
                    return false;
                }
            }
            else if (propValue == null)
            {
                if (keyValue != null)
                    return false;
            }
            else
            {
                if (keyValue == null)
                    return false;

                Type propType = propValue.GetType();

                // pokud to neni struktura, nebo retezec, pak to musi byt primitivni typ nebo
                // enum a lze nacast konvertovat
                if (propType.IsPrimitive || propType.IsEnum || propType == typeof(string))
                {
                    // je treba pretypovat String na skutecny typ provnaci hodnoty
                    object convertedValue = InShop.Misc.General.StaticFunctions.ConvertToSystemType(keyValue, propType);

                    if (!convertedValue.Equals(propValue))
                        return false;
                }
                else
                {
                    return false;
                }
            }

            return true;
        }


        /// <summary>
        /// Matches if any alternative matches, then inverts the result when Not is set. With an
        /// empty Values list the result is false, or true when Not is set. Example: Values
        /// ["1","2"] with Not set and a property value of 2 gives false.
        /// </summary>
        public bool MatchesValue(object propValue)
        {
            bool result = false;
            if (Values.Count == 1)
                result = MatchesKeyValue(propValue, Values[0]);
            else
            {
                foreach (string keyValue in Values)
                {
                    if (MatchesKeyValue(propValue, keyValue))
                    {
                        result = true;
                        break;
                    }
                }
            }
            if (Not)
                result = !result;
            return result;
        }

        /// <summary>
        /// Rebuilds the value text. Alternatives are joined by '|', and each is wrapped in braces
        /// when ISUniqueID is set. The result is enclosed in square brackets when there is more
        /// than one value or Not is set, with '!' in front for Not. Example: ["a","b"] with
        /// ISUniqueID and Not gives "![{a}|{b}]", while a single "a" without Not gives "a".
        /// </summary>
        private string getStrValues()
        {
            string values = string.Empty;

            foreach (string value in Values)
            {
                if (!string.IsNullOrEmpty(values))
                    values = values + "|";
                if (ISUniqueID)
                    values = values + AddBraces(value);
                else
                    values = values + value;
            }
            if (Values.Count > 1 || Not)
            {
                values = "[" + values + "]";
                if (Not)
                    values = "!" + values;
            }
            return values;
        }

        public string StrValues { get { return getStrValues(); } }

        public override string ToString()
        {
            return Name + ":" + StrValues;
        }

    }
}
