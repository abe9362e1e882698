/*
 * Caches the lower-cased form of field names in a dictionary that threads can share, keyed by the
 * field's name alone.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Reflection;



namespace Quaretix.InShop.BusinessLayer
{
    internal static class FieldInfoExt
    {
        static ConcurrentDictionary<string, string> _table=new ConcurrentDictionary<string, string>();
        public static string GetFieldLName(this FieldInfo fieldInfo)
        {
            string res=string.Empty;
            if (!_table.TryGetValue(fieldInfo.Name, out res))
            {
                res = fieldInfo.Name.ToLower();
                // A TryAdd that loses a race is harmless, since both threads computed the same
                // lower-cased string.
                _table.TryAdd(fieldInfo.Name, res);
            }
            
            return res;
        }
    }
}
