/*
 * Overrides only the string conversions of EnumConverter. ConvertTo finds the member's name and
 * passes it through describe, which returns the Description attribute's text or else the name
 * itself. ConvertFrom compares the text with each member's shown text in Enum.GetNames order and
 * parses the first exact match; other values and unmatched text go to EnumConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace Quaretix.InShop.Utils
{
    /// <summary>
    /// Shows an enum member in a property grid by its [Description] text (its name where it has
    /// none) and reads either back.
    /// </summary>
    public class MyEnumTypeConverter : EnumConverter
    {
        readonly Type _enumType;

        public MyEnumTypeConverter(Type type) : base(type)
        {
            _enumType = type;
        }

        string describe(string name)
        {
            FieldInfo field = _enumType.GetField(name);
            DescriptionAttribute attr = field != null ? field.GetCustomAttribute<DescriptionAttribute>() : null;
            return attr != null ? attr.Description : name;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value != null && value.GetType() == _enumType && destinationType == typeof(string))
                return describe(Enum.GetName(_enumType, value) ?? value.ToString());
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string text)
            {
                foreach (string name in Enum.GetNames(_enumType))
                {
                    // The comparison is exact and case-sensitive; when two members show the same
                    // text, the first in Enum.GetNames order wins.
                    if (describe(name) == text)
                        return Enum.Parse(_enumType, name);
                }
            }
            return base.ConvertFrom(context, culture, value);
        }
    }
}
