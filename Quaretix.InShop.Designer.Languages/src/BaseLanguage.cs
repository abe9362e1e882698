using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Xml;

namespace Quaretix.InShop.Designer.Languages
{
    /// <summary>
    /// Base of the language plug-ins. The texts are text tables of the plug-in's assembly: classes
    /// with a static string[] "strings" of "[Key]=Text" entries. Table "X" is the class X, XTable
    /// or XTextTable (any namespace, names and keys case-insensitive). A missing table or key gives
    /// an empty string. The plug-in supplies the identity members and the numbered texts.
    /// </summary>
    public abstract class BaseLanguage
    {
        private readonly Dictionary<string, Dictionary<string, string>> tables = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

        public Assembly Assembly { get; set; }

        public abstract string GetString(int stringID);

        public string GetString(string stringKey)
        {
            return GetString("Normal", stringKey);
        }

        public string GetString(string table, int stringID)
        {
            string[] strings = getTableStrings(findTable(table));
            if (strings == null || stringID < 0 || stringID >= strings.Length)
                return string.Empty;
            return strings[stringID];
        }

        public string GetString(string table, string stringKey)
        {
            string text;
            return getTexts(table).TryGetValue(stringKey, out text) ? text : string.Empty;
        }

        /// <summary>
        /// The texts whose key starts with prefix + ".", keyed by the rest of the key; a new
        /// dictionary on each call, so the caller may add to it.
        /// </summary>
        public Dictionary<string, string> GetStrings(string table, string prefix)
        {
            Dictionary<string, string> result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (KeyValuePair<string, string> text in getTexts(table))
                if (text.Key.StartsWith(prefix + ".", StringComparison.OrdinalIgnoreCase))
                    result[text.Key.Substring(prefix.Length + 1)] = text.Value;
            return result;
        }

        public string FormatNumber(double value, string unit)
        {
            return FormatNumber(value, unit, 2);
        }

        /// <summary>
        /// The number with group separators and at most numOfDecimalPlaces decimals, then the unit.
        /// </summary>
        public string FormatNumber(double value, string unit, int numOfDecimalPlaces)
        {
            string number = value.ToString("#,##0." + new string('#', numOfDecimalPlaces), Culture);
            return string.IsNullOrEmpty(unit) ? number : number + " " + unit;
        }

        public string FormatCountString(string format, params object[] parameters)
        {
            return string.Format(Culture, format, parameters);
        }

        public void LoadAllTables(Assembly assembly)
        {
            Assembly = assembly;
            foreach (Type type in getTableTypes())
                getTexts(type.Name);
        }

        /// <summary>
        /// Writes every table of the assembly as XML: per key this language's text and, when a
        /// second language is given, its text for the same table and key.
        /// </summary>
        public void ExportAllTables(Assembly assembly, string path, string languageName, IInShopLanguage secondLanguage, string secondLanguageName)
        {
            LoadAllTables(assembly);
            using (XmlWriter writer = XmlWriter.Create(path, new XmlWriterSettings { Indent = true }))
            {
                writer.WriteStartElement("Languages");
                foreach (Type type in getTableTypes())
                {
                    writer.WriteStartElement("Table");
                    writer.WriteAttributeString("name", type.Name);
                    foreach (KeyValuePair<string, string> text in getTexts(type.Name))
                    {
                        writer.WriteStartElement("Text");
                        writer.WriteAttributeString("key", text.Key);
                        writeValue(writer, languageName, text.Value);
                        if (secondLanguage != null)
                            writeValue(writer, secondLanguageName, secondLanguage.GetString(type.Name, text.Key));
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        private static void writeValue(XmlWriter writer, string languageName, string text)
        {
            writer.WriteStartElement("Value");
            writer.WriteAttributeString("language", languageName);
            writer.WriteString(text);
            writer.WriteEndElement();
        }

        private CultureInfo Culture
        {
            get
            {
                IInShopLanguage language = this as IInShopLanguage;
                return language != null ? CultureInfo.GetCultureInfo(language.LanguageCode) : CultureInfo.CurrentCulture;
            }
        }

        private Assembly TableAssembly
        {
            get { return Assembly ?? GetType().Assembly; }
        }

        private IEnumerable<Type> getTableTypes()
        {
            foreach (Type type in TableAssembly.GetTypes())
                if (getTableStrings(type) != null)
                    yield return type;
        }

        private Type findTable(string table)
        {
            foreach (string name in new[] { table, table + "Table", table + "TextTable" })
                foreach (Type type in getTableTypes())
                    if (string.Equals(type.Name, name, StringComparison.OrdinalIgnoreCase))
                        return type;
            return null;
        }

        private static string[] getTableStrings(Type type)
        {
            FieldInfo field = type == null ? null : type.GetField("strings", BindingFlags.Public | BindingFlags.Static);
            return field == null ? null : field.GetValue(null) as string[];
        }

        /// <summary>
        /// The "[Key]=Text" entries of the table, parsed once; entries of another form are
        /// skipped, and of a key given twice the first text counts.
        /// </summary>
        private Dictionary<string, string> getTexts(string table)
        {
            Dictionary<string, string> texts;
            if (tables.TryGetValue(table, out texts))
                return texts;
            texts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string[] strings = getTableStrings(findTable(table));
            if (strings != null)
            {
                foreach (string entry in strings)
                {
                    int pos = entry.IndexOf("]=");
                    if (entry.StartsWith("[") && pos > 0 && !texts.ContainsKey(entry.Substring(1, pos - 1)))
                        texts.Add(entry.Substring(1, pos - 1), entry.Substring(pos + 2));
                }
            }
            tables.Add(table, texts);
            return texts;
        }
    }
}
