using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;

namespace Quaretix.InShop.Designer.Languages
{
    /// <summary>
    /// A language plug-in. LanguageManager.LoadLanguages finds the public classes that implement
    /// this interface (by its full name) in the DLLs of the language folder and creates them with
    /// their parameterless constructor.
    /// </summary>
    public interface IInShopLanguage
    {
        string LanguageName { get; }
        string ENLanguageName { get; }
        string LanguageCode { get; }
        string LanguageAuthor { get; }
        Bitmap LanguageFlag { get; }
        /// <summary>
        /// The plug-in's assembly, set on selection; the text tables are read from it.
        /// </summary>
        Assembly Assembly { get; set; }

        string GetString(int stringID);
        string GetString(string stringKey);
        string GetString(string table, int stringID);
        string GetString(string table, string stringKey);
        Dictionary<string, string> GetStrings(string table, string prefix);

        string FormatNumber(double value, string unit);
        string FormatNumber(double value, string unit, int numOfDecimalPlaces);
        string FormatCountString(string format, params object[] parameters);

        void LoadAllTables(Assembly assembly);
        void ExportAllTables(Assembly assembly, string path, string languageName, IInShopLanguage secondLanguage, string secondLanguageName);
    }
}
