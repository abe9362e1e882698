using System;
using System.Collections;

namespace Quaretix.InShop.Modules
{
    /// <summary>
    /// Named parameters handed to a shop module (a tag's or an action's parameters, a domain's
    /// start-up conditions); names are compared without regard to case.
    /// </summary>
    public class InShopModuleParametersTable : Hashtable
    {
        public InShopModuleParametersTable()
            : base(StringComparer.OrdinalIgnoreCase)
        {
        }

        /// <summary>
        /// The parameter converted to the type, or defaultValue when it is missing or empty.
        /// </summary>
        public object GetValue(string name, Type type, object defaultValue)
        {
            object value = this[name];
            if (value == null || value == DBNull.Value || (value is string && ((string)value).Length == 0))
                return defaultValue;
            if (type.IsInstanceOfType(value))
                return value;
            return Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
