/*
 * Holds JSON members as an ordered list of key-value pairs, so insertion order is kept and
 * duplicate keys are allowed. GetValuesAsString and AddValueToStringList call each other
 * recursively to flatten every value, however deeply nested, into one list of strings.
 */
using System.Collections.Generic;

namespace Quaretix.InShop.Utils.JSON
{
    public class JSONItemsList : List<KeyValuePair<string, object>>
    {
        /// <summary>
        /// Goes straight to the inherited List.Add, so duplicate or null keys are not checked.
        /// </summary>
        public void Add(string key, object value)
        {
            KeyValuePair<string, object> pair = new KeyValuePair<string, object>(key, value);
            Add(pair);
        }
        /// <summary>
        /// Keys are dropped and only values are collected, in list order.
        /// </summary>
        public List<string> GetValuesAsString()
        {
            var res = new List<string>();
            for (int i = 0; i < Count; i++)
            {
                var pair = this[i];
                // One value may add zero or many strings, so the result length can differ from
                // Count.
                AddValueToStringList(pair.Value, res);
            }
            return res;
        }

        /// <summary>
        /// Flattens nested lists and arrays depth first into one list, keeping their order. Strings
        /// are added as they are and any other value goes through JSONObject.valueToString.
        /// </summary>
        void AddValueToStringList(object value, List<string> list)
        {
            if (value is JSONItemsList)
            {
                // Nested pairs contribute only their values, flattened in order.
                JSONItemsList itemList = (JSONItemsList)value;
                var asStringsList = itemList.GetValuesAsString();
                list.AddRange(asStringsList);
            }
            else if (value is IEnumerable<JSONItemsList>)
            {
                IEnumerable<JSONItemsList> itemsArray = value as IEnumerable<JSONItemsList>;
                foreach (var item in itemsArray)
                {
                    AddValueToStringList(item, list);
                }
            }
            else if (value is object[])
            {
                // Recursion handles mixed nesting. For example, object[] { "a", new int[] { 1, 2 }
                // } adds "a", then each int through JSONObject.valueToString.
                object[] itemsArray = value as object[];
                foreach (var item in itemsArray)
                {
                    AddValueToStringList(item, list);
                }
            }
            else if (value is int[])
            {
                // An int[] is not an object[], because array covariance does not apply to value
                // types, so it needs its own branch.
                int[] itemsArray = value as int[];
                foreach (var item in itemsArray)
                {
                    AddValueToStringList(item, list);
                }
            }
            else if (value is string[])
            {
                string[] itemsArray = value as string[];
                foreach (var item in itemsArray)
                {
                    AddValueToStringList(item, list);
                }
            }
            else
            {
                if (value is string)
                    list.Add((string)value);
                else
                {
                    list.Add(JSONObject.valueToString(value));
                }
            }
        }
    }
}
