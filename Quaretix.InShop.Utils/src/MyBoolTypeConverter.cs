using System;
using System.ComponentModel;
using System.Globalization;

namespace Quaretix.InShop.Utils
{
    /// <summary>
    /// Shows a bool in a property grid as "Ano"/"Ne" and reads those back (true/false too).
    /// </summary>
    public class MyBoolTypeConverter : BooleanConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value is bool && destinationType == typeof(string))
                return (bool)value ? "Ano" : "Ne";
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string text && (text == "Ano" || text == "Ne"))
                return text == "Ano";
            return base.ConvertFrom(context, culture, value);
        }
    }
}
