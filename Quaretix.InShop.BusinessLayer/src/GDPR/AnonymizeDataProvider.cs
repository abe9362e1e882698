/*
 * Blanks out personal data on any object by reflection. Anonymize takes the public properties
 * marked with CanBeAnonymized, keeps those whose attribute is enabled and matches the requested
 * data type, and overwrites their current values in place. A string becomes a new GUID string or
 * is cut to its first two characters, and int and double values become zero. Null values and
 * values of other types stay as they are. The private helpers hold the replacement rule for each
 * type.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;

namespace Quaretix.InShop.BusinessLayer.GDPR
{
    public static class AnonymizeDataProvider
    {
        /// <summary>
        /// The object must not be null, because its runtime type is read first. A property
        /// qualifies when its attribute Value is true and one of these holds: eDataType is BOTH,
        /// the attribute's DataType is BOTH or equals eDataType, or DataType is unset and eDataType
        /// is MAIN. Example: a property tagged [CanBeAnonymized(true)] is processed for MAIN or
        /// BOTH but skipped for any other eDataType. The method returns true whenever it returns
        /// normally.
        /// </summary>
        public static bool Anonymize(object o, EnumMainAuxData eDataType)
        {
            //Získat pouze proměnné s vlastností [CanBeAnonymized]
            List<PropertyInfo> lProp = o.GetType().GetProperties().Where(prop => Attribute.IsDefined(prop, typeof(CanBeAnonymized))).ToList();
            foreach (PropertyInfo prop in lProp)
            {

                // Získat atribut [CanBeAnonymized]
                CanBeAnonymized attr = (CanBeAnonymized)prop.GetCustomAttributes(typeof(CanBeAnonymized), false)[0];

                EnumMainAuxData eDefaultForBoth = EnumMainAuxData.MAIN;
                if (eDefaultForBoth == EnumMainAuxData.BOTH)
                    eDefaultForBoth = EnumMainAuxData.MAIN;

                if (
                        (attr.Value == true)
                        &&
                        (
                            (eDataType == EnumMainAuxData.BOTH)
                            ||
                            (
                                (attr.DataType == EnumMainAuxData.BOTH)
                                ||
                                (attr.DataType == eDataType)
                            )
                            ||
                            (
                                (!attr.DataType.HasValue)
                                &&
                                (
                                    (eDataType == EnumMainAuxData.BOTH)
                                    ||
                                    (eDataType == eDefaultForBoth)
                                )
                            )
                        )
                    )
                {
                    // Read-only and write-only properties are skipped silently, because the value
                    // must be read to learn its type and then written back.
                    if ((prop.CanRead) && (prop.CanWrite))
                    {
                        //Anonymizace
                        object val = prop.GetValue(o, null);
                        if (val != null)
                        {
                            if (val is string)
                            {
                                string sSave = null;
                                if (attr.SwapToNewGUID)
                                {
                                    sSave = Guid.NewGuid().ToString();
                                }
                                else
                                {
                                    sSave = AnonymizeString(val as string);
                                }
                                prop.SetValue(o, sSave, null);
                            }
                            else if (val is int)
                            {
                                int i = AnonymizeNumber((int)val);
                                prop.SetValue(o, i, null);
                            }
                            else if (val is double)
                            {
                                double d = AnonymizeNumber((double)val);
                                prop.SetValue(o, d, null);
                            }
                        }
                    }
                }
            }
            return true;
        }

        private static string AnonymizeString(string s)
        {
            // Null and strings of length 0 or 1 come back unchanged. Example: "Prague" becomes
            // "Pr".
            if ((s != null) && (s.Length >= 2))
            {
                s = s.Substring(0, 2);
            }
            return s;
        }

        private static int AnonymizeNumber(int i)
        {
            return 0;
        }

        private static double AnonymizeNumber(double i)
        {
            return 0.0;
        }
    }
}
