/*
 * Turns JSON text into JSONObject instances and arrays along two separate paths. Parse,
 * splitParts, the internal ParseArray and addItemToList cut the text into raw key/value and item
 * strings, and nested objects and arrays are handled by recursing on those substrings. Parse2 and
 * ParseArray with a callback instead read the tokens once through the mutually recursive
 * readObject and readArray, building values directly and reporting each nested object to an
 * optional callback with a slash-separated path. The file loaders read the text and hand it to
 * Parse2. Each call creates its own StringTokenizer, so calls share no state.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Threading.Tasks;

namespace Quaretix.InShop.Utils.JSON
{
    public static class JSONParser
    {
        /// <summary>
        /// Loads file from file system and parse contents as JSON
        /// </summary>
        /// <param name="filePath">Path to file as JSON file</param>
        /// <returns>Filled JSONObject</returns>
        public static JSONObject ParseFromFile(string filePath)
        {
            // A missing file returns null instead of throwing; an existing file that cannot be
            // read leaves sFile empty, so Parse2 then throws ArgumentException.
            if (File.Exists(filePath))
            {
                string sFile = string.Empty;
                try
                {
                    sFile = File.ReadAllText(filePath);
                }
                catch { }
                return Parse2(sFile);
            }

            return null;
        }

        /// <summary>
        /// Loads file from file system and parse contents as JSON
        /// </summary>
        /// <param name="filePath">Path to file as JSON file</param>
        /// <returns>Filled JSONObject</returns>
        public static async Task<JSONObject> ParseFromFileAsync(string filePath)
        {
            // Same contract as ParseFromFile: null for a missing path, and a read failure caught
            // by the empty catch surfaces as ArgumentException from Parse2 on the empty text.
            if (File.Exists(filePath))
            {
                string sFile = string.Empty;
                try
                {
                    // The reader and the stream are disposed before parsing starts; if
                    // ReadToEndAsync throws, sFile keeps its empty value.
                    using (FileStream fs = File.OpenRead(filePath))
                    {
                        using (StreamReader sr = new StreamReader(fs))
                        {
                            sFile = await sr.ReadToEndAsync();
                        }
                    }
                }
                catch { }
                return Parse2(sFile);
            }

            return null;
        }

        /// <summary>
        /// Parse JSON string and parse it to JSONObject class with properties
        /// </summary>
        /// <param name="jsonText">JSON string to parse</param>
        /// <returns>JSONObject</returns>
        public static JSONObject Parse(string jsonText)
        {
            if (string.IsNullOrEmpty(jsonText) || string.IsNullOrEmpty(jsonText.Trim()))
                throw new ArgumentException("jsonText cannot be empty");

            jsonText = jsonText.Trim();
            if (!jsonText.StartsWith("{") || !jsonText.EndsWith("}"))
                throw new JSONParseException("Opening or closing bracket missing");
            // Both braces are removed here, e.g. '{ "a":1 }' becomes '"a":1'.
            string text = jsonText.Substring(1, jsonText.Length - 2) // remove bracket chars
                .Trim(); // remove prepending and trailing whitespaces
            List<KeyValuePair<string, string>> parts = splitParts(text);
            JSONObject result = new JSONObject();
            foreach (KeyValuePair<string, string> p in parts)
            {
                result.AddItem(p.Key, p.Value);
            }
            return result;
        }

        /// <summary>
        /// The path is a chain of unquoted property names joined by '/', with '[]' for each array
        /// level; index is the object's position in its array, or -1 for an object held by a
        /// property.
        /// </summary>
        public delegate void ReportProgressDelegate(string path, JSONObject parsedObject, int index);

        /// <summary>
        /// Overload without a progress callback; ParseFromFile and ParseFromFileAsync both go
        /// through it.
        /// </summary>
        public static JSONObject Parse2(string jsonText)
        {
            return Parse2(jsonText, null);
        }

        public static JSONObject Parse2(string jsonText, ReportProgressDelegate onProgress)
        {
            if (string.IsNullOrEmpty(jsonText) || string.IsNullOrEmpty(jsonText.Trim()))
                throw new ArgumentException("jsonText cannot be empty");

            jsonText = jsonText.Trim();
            if (!jsonText.StartsWith("{") || !jsonText.EndsWith("}"))
                throw new JSONParseException("Opening or closing bracket missing");
            // Only the opening brace is removed: readObject stops on the closing '}' token, and
            // without it readObject reaches EOF and throws FormatException.
            string text = jsonText.Substring(1)  // remove opening bracket char
                .Trim();
            // Comma, braces, brackets and colon are set as symbol characters, matching the Symbol
            // cases that readObject and readArray switch on.
            StringTokenizer st = new StringTokenizer(text);
            st.QuoteString = true;
            st.SymbolChars = new char[] { ',', '{', '}', '[', ']', ':' };
            st.IgnoreWhiteSpace = true;
            st.IgnoreEscapeQuotationInQuoteString = true;
            // The root call starts with an empty path, so top-level members get paths like
            // '/name', and the root object itself is never passed to the callback.
            return readObject(st, string.Empty, onProgress);
        }

        /// <summary>
        /// Requires text wrapped in '[' and ']' and returns the elements as an Array whose items
        /// are JSONObject instances, nested arrays, unquoted strings or whatever
        /// JSONObject.CastValue returns.
        /// </summary>
        public static Array ParseArray(string jsonText, ReportProgressDelegate onProgress)
        {
            if (string.IsNullOrEmpty(jsonText) || string.IsNullOrEmpty(jsonText.Trim()))
                throw new ArgumentException("jsonText cannot be empty");

            jsonText = jsonText.Trim();
            if (!jsonText.StartsWith("[") || !jsonText.EndsWith("]"))
                throw new JSONParseException("Opening or closing bracket missing");
            // As in Parse2, the closing ']' is left in place for readArray to stop on.
            string text = jsonText.Substring(1) // remove opening bracket char
                .Trim();
            StringTokenizer st = new StringTokenizer(text);
            st.QuoteString = true;
            st.SymbolChars = new char[] { ',', '{', '}', '[', ']', ':' };
            st.IgnoreWhiteSpace = true;
            st.IgnoreEscapeQuotationInQuoteString = true;
            return readArray(st, string.Empty, onProgress);
        }

        /// <summary>
        /// Splits an object body whose braces are already removed into key/value text pairs without
        /// building nested values. Before ':' tokens accumulate into the key; after it they
        /// accumulate into the value until a ',' at depth zero. A value starting with '{' or '[' is
        /// copied whole while objCount or itemCount tracks depth, so inner commas do not end the
        /// pair. Example: '"a":1,"b":[1,[2,3]]' gives ("a","1") and ("b","[1,[2,3]]").
        /// </summary>
        private static List<KeyValuePair<string, string>> splitParts(string text)
        {
            List<KeyValuePair<string, string>> result = new List<KeyValuePair<string, string>>();
            StringTokenizer st = new StringTokenizer(text);
            st.QuoteString = true;
            st.SymbolChars = new char[] { ',', '{', '}', '[', ']', ':' };
            st.IgnoreWhiteSpace = true;
            st.IgnoreEscapeQuotationInQuoteString = true;
            bool isObject = false;
            int objCount = 0;
            bool isArray = false;
            int itemCount = 0;
            bool isApos = false;
            Token token;
            // first is true while a value is being read, after ':', and false while a key is being
            // read.
            bool first = false;
            KeyValuePair<string, string> kvp;
            string prop = string.Empty;
            StringBuilder value = new StringBuilder();
            while ((token = st.Next()) != null)
            {
                if (token.Kind == TokenKind.EOF)
                {
                    break;
                }
                else
                {
                    if (first)
                    {
                        if (isObject)
                        {
                            value.Append(token.Value);
                            if (token.Kind == TokenKind.Symbol)
                            {
                                // The value ends only when the '}' matching its first '{' brings
                                // objCount back to zero; '{"x":{"y":1}}' counts 1, 2, 1, 0.
                                if (token.Value == "}")
                                {
                                    objCount--;
                                    if (objCount == 0)
                                    {
                                        isObject = false;
                                    }
                                }
                                else if (token.Value == "{")
                                {
                                    objCount++;
                                }
                            }
                            continue;
                        }
                        else if (isArray)
                        {
                            value.Append(token.Value);
                            if (token.Kind == TokenKind.Symbol)
                            {
                                // Same depth rule for arrays: '[1,[2,3]]' counts 1, 2, 1, 0, and
                                // only then does a ',' end the pair again.
                                if (token.Value == "]")
                                {
                                    itemCount--;
                                    if (itemCount == 0)
                                    {
                                        isArray = false;
                                    }
                                }
                                else if (token.Value == "[")
                                {
                                    itemCount++;
                                }
                            }
                            continue;
                        }
                        else if (isApos)
                        {
                            if (token.Value == "'")
                            {
                                value.Append("\"");
                                isApos = false;
                            }
                            else
                            {
                                value.Append(token.Value);
                            }
                            continue;
                        }
                        // At depth zero, scalar tokens are appended to the value as they come, and
                        // among symbols only '{', '[' and ',' have an effect; any other symbol,
                        // such as a stray ':', is dropped.
                        switch (token.Kind)
                        {
                            case TokenKind.Identifier:
                                value.Append(token.Value);
                                break;
                            case TokenKind.Symbol:
                                switch (token.Value[0])
                                {
                                    case '{':
                                        // A nested object must begin the value; anything collected
                                        // before '{' makes the input malformed and throws.
                                        if (value.Length > 0)
                                            throw new JSONParseException("Invalid char '{' in value " + value.ToString() + " of property " + prop);
                                        value = new StringBuilder("{");
                                        isObject = true;
                                        objCount = 1;
                                        break;
                                    case '[':
                                        if (value.Length > 0)
                                            throw new JSONParseException("Invalid char '[' in value " + value.ToString() + " of property " + prop);
                                        value = new StringBuilder("[");
                                        isArray = true;
                                        itemCount = 1;
                                        break;
                                    case ',':
                                        first = false;
                                        // Surrounding double quotes are stripped from the key
                                        // only; the value text is stored as collected.
                                        if (prop != null && prop.StartsWith("\"") && prop.EndsWith("\"")) prop = prop.Substring(1, prop.Length - 2);
                                        kvp = new KeyValuePair<string, string>(prop, value.ToString());
                                        result.Add(kvp);
                                        prop = string.Empty;
                                        value = new StringBuilder();
                                        break;
                                }
                                break;
                            default:
                                value.Append(token.Value);
                                break;
                        }
                    }
                    else
                    {
                        // EOL tokens before a key are skipped; every other token, including
                        // symbols other than ':', is concatenated into the key.
                        if (token.Kind == TokenKind.EOL)
                        {
                            continue;
                        }
                        if (token.Kind == TokenKind.Symbol)
                        {
                            if (token.Value == ":")
                            {
                                first = true;
                                value = new StringBuilder();
                            }
                            else
                                prop += token.Value;
                        }
                        else
                            prop += token.Value;
                    }
                }
            }
            // The last pair has no trailing comma, so it is committed here; a body that is empty
            // or ends right after a comma leaves prop empty and adds nothing.
            if (!string.IsNullOrEmpty(prop))
            {
                if (prop != null && prop.StartsWith("\"") && prop.EndsWith("\"")) prop = prop.Substring(1, prop.Length - 2);
                kvp = new KeyValuePair<string, string>(prop, value.ToString());
                result.Add(kvp);
            }
            return result;
        }

        /// <summary>
        /// Reads one object's members after its '{' has been consumed and returns on the matching
        /// '}', leaving the tokenizer just past it so the caller can continue. It alternates
        /// between a key phase (firstAfter false), which accepts only a quoted-string key, ':' or
        /// '}', and a value phase, which collects one value and commits the pair on ','. The member
        /// closed by '}' instead of ',' is committed after the loop.
        /// </summary>
        private static JSONObject readObject(StringTokenizer tokenizer, string parentPath, ReportProgressDelegate onProgress)
        {
            bool inApos = false;
            Token token = null;
            bool firstAfter = false;
            KeyValuePair<string, object> kvp;
            string prop = string.Empty;
            string value = string.Empty;
            JSONObject resultObject = null;
            List<KeyValuePair<string, object>> result = new List<KeyValuePair<string, object>>();
            object parsed = null;
            // bFirst is set once a quoted-string value has been read; together with parsed it
            // decides whether the raw value text still has to go through CastValue.
            bool bFirst = false;
            bool bBreak = false;
            while (!bBreak && (token = tokenizer.Next()) != null)
            {
                if (token.Kind == TokenKind.EOF)
                {
                    // Unlike readArray, running out of tokens inside an object is an error, and
                    // the message reports the line and column where the '}' was expected.
                    throw new FormatException($"Neočekávaný konec textu, chybí '}}'. Řádek: {token.Line}, sloupec: {token.Column}");
                }
                else if (firstAfter)
                {
                    if (inApos)
                    {
                        if (token.Value == "'")
                        {
                            parsed += "\"";
                            inApos = false;
                        }
                        else
                        {
                            value += token.Value;
                            bFirst = true;
                        }
                    }
                    else
                    {
                        switch (token.Kind)
                        {
                            case TokenKind.Symbol:
                                switch (token.Value[0])
                                {
                                    case '{':
                                        // The nested path adds the unquoted key, e.g. key
                                        // "address" under "/customer" gives "/customer/address".
                                        // The callback fires only after the inner object is
                                        // complete, so children are reported before their parent.
                                        string objPath = parentPath + "/" + prop.Trim('"');
                                        JSONObject innerObj = readObject(tokenizer, objPath, onProgress);
                                        parsed = innerObj;
                                        RaiseOnProgress(objPath, innerObj, -1, onProgress);
                                        value = "JSONObject";
                                        break;
                                    case '[':
                                        string arrayPath = parentPath + "/" + prop.Trim('"');
                                        // Arrays are not reported to the callback themselves; only
                                        // the objects inside them are.
                                        parsed = readArray(tokenizer, arrayPath, onProgress);
                                        value = string.Empty;
                                        break;
                                    case '}':
                                        // '}' closes this object; the pending member is committed
                                        // after the loop.
                                        bBreak = true;
                                        break;
                                    case ',':
                                        firstAfter = false;
                                        if (prop != null && prop.StartsWith("\"") && prop.EndsWith("\"")) prop = prop.Substring(1, prop.Length - 2);
                                        // Raw unquoted text (numbers, true, false, null and the
                                        // like) is converted only when the member is complete; a
                                        // ',' with neither a parsed value nor raw text throws
                                        // FormatException.
                                        if (!bFirst && parsed == null)
                                        {
                                            if (!string.IsNullOrEmpty(value))
                                                parsed = JSONObject.CastValue(value);
                                            else
                                                throw new FormatException($"Neočekávaný znak ',', chybí hodnota vlastnosti {prop}. Řádek: {token.Line}, sloupec: {token.Column}");
                                        }
                                        kvp = new KeyValuePair<string, object>(prop, parsed);
                                        result.Add(kvp);
                                        prop = string.Empty;
                                        parsed = string.Empty;
                                        break;
                                }
                                break;
                            // A quoted value keeps its type as a string after quote removal and
                            // unescaping, so "123" stays the string "123" and is not cast to a
                            // number.
                            case TokenKind.QuotedString:
                                value = token.Value;
                                if (!string.IsNullOrEmpty(value) && value.StartsWith("\"") && value.EndsWith("\"")) value = value.Substring(1, value.Length - 2);
                                value = JSONObject.UnescapeCharacters(value);
                                parsed = value;
                                bFirst = true;
                                break;
                            case TokenKind.EOL:
                                break;
                            default:
                                // Unquoted tokens are concatenated into value and go through
                                // CastValue only when the member is committed.
                                value += token.Value;
                                break;
                        }
                    }
                }
                else
                {
                    if (token.Kind == TokenKind.Symbol)
                    {
                        if (token.Value == ":")
                        {
                            // ':' starts the value phase and clears all value state left over from
                            // the previous member.
                            firstAfter = true;
                            value = string.Empty;
                            parsed = null;
                            bFirst = false;
                        }
                        else if (token.Value == "}")
                        {
                            // '}' in the key phase ends the object with no pending member, which
                            // covers both '{}' and a trailing comma such as '{"a":1,}'.
                            prop = string.Empty;
                            break;
                        }
                        else
                            throw new FormatException($"Neočekávaný znak '{token.Value}', na řádku {token.Line}, sloupec: {token.Column}. Je očekáván identifikátor v uvozovkách.");
                    }
                    else
                    {
                        // Whitespace and line-end tokens between members are skipped; a
                        // quoted-string token becomes the key, and any other token throws
                        // FormatException.
                        if (token.Kind == TokenKind.WhiteSpace || token.Kind == TokenKind.EOL)
                            continue;
                        else if (token.Kind == TokenKind.QuotedString)
                            prop = token.Value;
                        else
                            throw new FormatException($"Neočekávaný text '{token.Value}', na řádku {token.Line}, sloupec: {token.Column}. Je očekáván identifikátor v uvozovkách.");
                    }
                }
            }
            // Commits the member closed by '}' with the same conversion and missing-value rules as
            // the ',' case; token is null here only if the tokenizer returned null.
            if (!string.IsNullOrEmpty(prop))
            {
                if (prop != null && prop.StartsWith("\"") && prop.EndsWith("\"")) prop = prop.Substring(1, prop.Length - 2);
                // Example: '"n": 5 }' ends with prop n, parsed null and value "5", so the member
                // becomes ("n", CastValue("5")).
                if (!bFirst && parsed == null)
                {
                    if (!string.IsNullOrEmpty(value))
                        parsed = JSONObject.CastValue(value);
                    else
                    {
                        if (token != null)
                            throw new FormatException($"Neočekávaný konec objektu, chybí hodnota vlastnosti {prop}. Řádek: {token.Line}, sloupec: {token.Column}");
                        else
                            throw new FormatException($"Neočekávaný konec objektu");
                    }
                }
                kvp = new KeyValuePair<string, object>(prop, parsed);
                result.Add(kvp);
            }
            resultObject = new JSONObject(result);
            return resultObject;
        }

        /// <summary>
        /// Invokes the callback only when one was supplied, so the readers can call this without
        /// checking.
        /// </summary>
        private static void RaiseOnProgress(string path, JSONObject jsonObject, int index, ReportProgressDelegate onProgress)
        {
            if (onProgress != null)
            {
                onProgress(path, jsonObject, index);
            }
        }

        /// <summary>
        /// Reads array elements after the opening '[' has been consumed and returns on the matching
        /// ']', leaving the tokenizer just past it. Each element is committed on ',' and the last
        /// one after the loop. Nested objects and arrays recurse with the path extended by '/[]'.
        /// Reaching EOF ends the array instead of throwing.
        /// </summary>
        private static Array readArray(StringTokenizer tokenizer, string parentPath, ReportProgressDelegate onProgress)
        {
            List<object> result = new List<object>();
            bool inApos = false;
            Token token;
            object parsed = null;
            string value = string.Empty;
            bool firstValueInString = false;
            bool bBreak = false;
            while (!bBreak && (token = tokenizer.Next()) != null)
            {
                if (token.Kind == TokenKind.EOF)
                {
                    // end of text
                    break;
                }
                else if (inApos)
                {
                    if (token.Value == "'")
                    {
                        value += "\"";
                        inApos = false;
                    }
                    else
                    {
                        value += token.Value;
                        firstValueInString = true;
                    }
                }
                else
                {
                    switch (token.Kind)
                    {
                        case TokenKind.Symbol:
                            switch (token.Value[0])
                            {
                                case '{':
                                    // Members of an object inside an array get paths under parent
                                    // + '/[]', but the object itself is reported with the array's
                                    // path and its index; result.Count is the index it will take
                                    // once committed. Example: the second object in "/items" is
                                    // reported as ("/items", obj, 1).
                                    string objPath = parentPath + "/[]";
                                    JSONObject innerObj = readObject(tokenizer, objPath, onProgress);
                                    parsed = innerObj;
                                    RaiseOnProgress(parentPath, innerObj, result.Count, onProgress);
                                    break;
                                case '[':
                                    parsed = readArray(tokenizer, parentPath + "/[]", onProgress);
                                    break;
                                case ']':
                                    bBreak = true;
                                    break;
                                case ',':
                                    // An element with no parsed value comes from raw text: quoted
                                    // text stays a string and other non-empty text goes through
                                    // CastValue; with neither, null is added, so '[1,,2]' yields
                                    // CastValue("1"), null, CastValue("2").
                                    if (parsed == null)
                                    {
                                        if (firstValueInString) parsed = value;
                                        else if (!string.IsNullOrEmpty(value)) parsed = JSONObject.CastValue(value);
                                    }
                                    result.Add(parsed);
                                    parsed = null;
                                    value = string.Empty;
                                    firstValueInString = false;
                                    break;
                            }
                            break;
                        case TokenKind.QuotedString:
                            // firstValueInString stops a quoted element from being passed to
                            // CastValue later.
                            firstValueInString = true;
                            value = token.Value;
                            if (!string.IsNullOrEmpty(value) && value.StartsWith("\"") && value.EndsWith("\"")) value = value.Substring(1, value.Length - 2);
                            value = JSONObject.UnescapeCharacters(value);
                            parsed = value;
                            break;
                        case TokenKind.EOL:
                            break;
                        default:
                            value += token.Value;
                            break;
                    }
                }
            }
            // The last element is added only if something was read after the final ',' or the
            // opening '[', so '[]' returns an empty array and '[1,]' returns one element.
            if (parsed != null || !string.IsNullOrEmpty(value))
            {
                if ((parsed == null) && (!string.IsNullOrEmpty(value)))
                {
                    if (firstValueInString) parsed = value;
                    else parsed = JSONObject.CastValue(value);
                }
                result.Add(parsed);
            }
            return result.ToArray();
        }

        /// <summary>
        /// Splits array text whose brackets are already removed into items at commas at depth zero,
        /// copying nested objects and arrays whole with depth counters, and hands each item to
        /// addItemToList, which recurses through Parse or this method. Example:
        /// '1,{"a":[2,3]},[4,5]' yields three items: 1, the object text and [4,5].
        /// </summary>
        internal static object[] ParseArray(string text)
        {
            List<object> result = new List<object>();
            StringTokenizer st = new StringTokenizer(text);
            st.IgnoreEscapeQuotationInQuoteString = true;
            Token token;
            StringBuilder item = new StringBuilder();
            bool isInObj = false;
            bool isInArray = false;
            bool isInApos = false;
            int arrayCount = 0;
            int objCount = 0;
            while ((token = st.Next()) != null && token.Kind != TokenKind.EOF)
            {
                if (isInObj)
                {
                    // Inside a nested object every token, brackets included, is copied until the
                    // '}' matching the first '{' brings objCount back to zero.
                    item.Append(token.Value);
                    if (token.Kind == TokenKind.Symbol)
                    {
                        if (token.Value == "}")
                        {
                            objCount--;
                            if (objCount == 0)
                            {
                                isInObj = false;
                            }
                        }
                        else if (token.Value == "{")
                        {
                            objCount++;
                        }
                    }
                    continue;
                }
                else if (isInArray)
                {
                    item.Append(token.Value);
                    if (token.Kind == TokenKind.Symbol)
                    {
                        if (token.Value == "]")
                        {
                            arrayCount--;
                            if (arrayCount == 0)
                            {
                                isInArray = false;
                            }
                        }
                        else if (token.Value == "[")
                        {
                            arrayCount++;
                        }
                    }
                    continue;
                }
                else if (isInApos)
                {
                    // The closing apostrophe is written as a double quote, so 'abc' is stored as
                    // "abc", matching the double quote written when the item started.
                    if (token.Value == "'")
                    {
                        item.Append("\"");
                        isInApos = false;
                    }
                    else
                    {
                        item.Append(token.Value);
                    }
                    continue;
                }
                if (token.Kind == TokenKind.Symbol)
                {
                    switch (token.Value[0])
                    {
                        case '{':
                            if (item.Length > 0)
                                throw new JSONParseException("Invalid char '{' in array item " + item.ToString());
                            item = new StringBuilder("{");
                            isInObj = true;
                            objCount = 1;
                            break;
                        case '[':
                            if (item.Length > 0)
                                throw new JSONParseException("Invalid char '[' in array item " + item.ToString());
                            item = new StringBuilder("[");
                            isInArray = true;
                            arrayCount = 1;
                            break;
                        case '\'':
                            // An apostrophe must start the item; any text collected before it
                            // throws JSONParseException.
                            if (item.Length > 0)
                                throw new JSONParseException("Invalid char \"'\" in array item " + item.ToString());
                            isInApos = true;
                            item = new StringBuilder("\"");
                            break;
                        case ',':
                            addItemToList(result, item.ToString());
                            item = new StringBuilder();
                            break;
                    }
                }
                else
                {
                    // Whitespace-only tokens are skipped until the item has content; after that
                    // every token is kept, so inner and trailing whitespace stays in the item
                    // text.
                    if (item.Length > 0 || token.Value.Trim() != string.Empty)
                        item.Append(token.Value);
                }
            }
            // The item after the last comma has no terminator and is committed here; empty text,
            // or text ending in a comma, adds nothing more.
            if (item.Length > 0)
                addItemToList(result, item.ToString());
            return result.ToArray();
        }

        /// <summary>
        /// Object text goes through Parse, and array text goes through ParseArray after its
        /// brackets are removed, so nesting is handled by recursion; any other item is passed
        /// untrimmed to CastValue.
        /// </summary>
        private static void addItemToList(List<object> List, string item)
        {
            // Object and array items are both checked after trimming, so whitespace around
            // {..} or [..] does not change how the item is parsed.
            if (item != null && item.Trim().StartsWith("{") && item.Trim().EndsWith("}"))
            {
                JSONObject obj = JSONParser.Parse(item.Trim());
                List.Add(obj);
            }
            else if (item != null && item.Trim().StartsWith("[") && item.Trim().EndsWith("]"))
            {
                string itemArr = item.Trim().Substring(1, item.Trim().Length - 2);
                object[] obj = JSONParser.ParseArray(itemArr);
                List.Add(obj);
            }
            else
            {
                object val = JSONObject.CastValue(item);
                List.Add(val);
            }
        }
    }
}
