/*
 * Provides a Czech language pack with a flag image read from an embedded resource, native and
 * English names, a culture code, and table strings looked up by index.
 */
using System;
using Quaretix.InShop.Designer.Languages;
using System.Drawing;
using System.Reflection;

namespace Czech
{
    public class Czech : BaseLanguage, IInShopLanguage
    {

        public System.Drawing.Bitmap LanguageFlag
        {
        	// The resource name is the class's namespace plus ".flag.flag.bmp"; the "as" cast
        	// yields null if the decoded image is not a Bitmap.
        	get { return System.Drawing.Image.FromStream(GetType().Assembly.GetManifestResourceStream(GetType().Namespace + ".flag.flag.bmp")) as System.Drawing.Bitmap; }
        }
        
        public string LanguageName
        {
            get { return "Čeština"; }
        }
        
        public string ENLanguageName
        {
            get { return "Czech"; }
        }
        
        public string LanguageCode
        {
            get { return "cs-CZ"; }
        }
        
        public string LanguageAuthor
        {
            get { return "QUARETIX Software"; }
        }
        
        
        public override string GetString(int stringID)
        {
            // If the table holds 10 strings, IDs 0 to 9 return the prefixed entry, while -1 or 10
            // return String.Empty.
            if (stringID < 0 | stringID > LegacyStringTable.strings.Length - 1){ return String.Empty; } else { return _crosses + LegacyStringTable.strings[stringID]; }
            
        }

        public Czech()
        {
            
        }

        /// <summary>
        /// This prefix is prepended to every string GetString returns from the table.
        /// </summary>
        string _crosses = String.Empty;
    }
}
