using System;
using System.Collections.Generic;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.Modules
{
    /// <summary>
    /// The named parameters of a module's tag or action (names in any case).
    /// </summary>
    public class InShopModuleParametersTable : Dictionary<string, object>
    {
        public InShopModuleParametersTable() : base(StringComparer.OrdinalIgnoreCase) { }

        /// <summary>
        /// The parameter converted to type; defaultValue when it is missing, null or not convertible.
        /// </summary>
        public object GetValue(string name, Type type, object defaultValue)
        {
            object value;
            if (!TryGetValue(name, out value) || value == null || value == DBNull.Value)
                return defaultValue;
            try
            {
                return StaticFunctions.ConvertToSystemType(value, type);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }
    }
}
