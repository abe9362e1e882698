/*
 * Groups a collection's business objects into lists keyed by an int, which is either each object's
 * PrimaryKey or the value of a named property. Later lookups then read one list instead of
 * scanning the whole collection.
 */
using System.Collections.Generic;
using System.Reflection;

namespace Quaretix.InShop.BusinessLayer
{
    internal class HashedCollection
    {
        Dictionary<int, List<BaseBusinessObject>> _table;
        public HashedCollection(BasicCollection source, string keyProperty)
        {
            _table=new Dictionary<int, List<BaseBusinessObject>>();

            for (int i = 0; i < source.Count; i++)
            {
                // Items that are not a BaseBusinessObject are skipped.
                BaseBusinessObject obj = source[i] as BaseBusinessObject;
                if (obj != null)
                {
                    int key;
                    //Zjisti klic
                    if (string.IsNullOrEmpty(keyProperty))
                    {
                        key = obj.PrimaryKey;
                    }
                    else
                    {
                        PropertyInfo pi = obj.GetType().GetProperty(keyProperty);
                        // The property is looked up on each object's runtime type and must return
                        // an int; a missing property or a non-int value throws.
                        key = (int)pi.GetValue(obj, null);
                    }

                    List<BaseBusinessObject> list;

                    if (_table.ContainsKey(key))
                    {
                        list = _table[key];
                    }
                    else
                    {
                        list = new List<BaseBusinessObject>();
                        _table.Add(key, list);
                    }

                    // Objects with the same key share one list, kept in source order.
                    list.Add(obj);

                }

            }
        }






        /// <summary>
        /// Returns the stored list itself, not a copy, or null for an unknown key. The key is
        /// whichever one the constructor used, not always the primary key.
        /// </summary>
        public List<BaseBusinessObject> GetCollectionForPrimaryKey(int primaryKey)
        {
            if (_table.ContainsKey(primaryKey))
                return _table[primaryKey];
            else
                return null;
        }

    }
}
