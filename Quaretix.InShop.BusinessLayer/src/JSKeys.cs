/*
 * List of JSKey conditions that parses and prints a comma-separated form, optionally wrapped in
 * square brackets. It can also merge several key lists into one list of negated conditions, one
 * per key name.
 */
using System.Collections.Generic;

namespace Quaretix.InShop.BusinessLayer
{

    public class JSKeys : List<JSKey>
    {
        public JSKeys() { }

        public JSKeys(string line)
        {
            // Outer brackets are removed, then the text is split on every comma, so
            // "[a:1,b:[2|3]]" yields "a:1" and "b:[2|3]". Each part is parsed by JSKey, which
            // throws FormatException for a part without a name.
            string[] queryParts = JSKey.RemoveSquareBrackets(line).Split(',');

            foreach (string queryPart in queryParts)
            {
                JSKey key = new JSKey(queryPart);
                Add(key);
            }

        }

        public JSKey FindName(string aName)
        {
            foreach (JSKey key in this)
            {
                // The name match ignores case. The first matching key wins, and null is returned
                // when none matches.
                if (string.Compare(key.Name, aName, true) == 0)
                    return key;
            }
            return null;
        }

        public static JSKeys GetAnotherKeys(List<JSKeys> listOfJSKeys)
        {
            // musim tady spojit hodnoty
            Dictionary<string, List<string>> result = new Dictionary<string, List<string>>(System.StringComparer.CurrentCultureIgnoreCase);
            Dictionary<string, bool> uniqueIDs = new Dictionary<string, bool>(System.StringComparer.CurrentCultureIgnoreCase);
            foreach (JSKeys jsKeys in listOfJSKeys)
            {
                foreach (JSKey key in jsKeys)
                {
                    List<string> keyValues = null;
                    if (result.ContainsKey(key.Name))
                        keyValues = result[key.Name];
                    else
                    {
                        keyValues = new List<string>();
                        result.Add(key.Name, keyValues);
                        uniqueIDs.Add(key.Name, key.ISUniqueID);
                    }
                    keyValues.AddRange(key.Values);
                }
            }
            JSKeys anotherKeys = new JSKeys();
            foreach (string keyName in result.Keys)
            {
                JSKey key = new JSKey(keyName, result[keyName], true);
                key.ISUniqueID = uniqueIDs[keyName];
                anotherKeys.Add(key);
            }

            return anotherKeys;
        }

        public override string ToString()
        {
            string result = string.Empty;

            foreach (JSKey key in this)
            {
                string keyStrValue = key.ToString();
                if (!string.IsNullOrEmpty(result))
                    result += ",";
                result += keyStrValue;
            }
            return result;
        }

    }
}
