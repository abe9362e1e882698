/*
 * Holds one language module with its name, code, author, flag bitmap, the loaded IInShopLanguage
 * instance, and public Path and Assembly fields. It also declares three exceptions that report no
 * selected language, no loaded languages, or no module found. Each exception returns a fixed
 * message instead of one passed in.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.Languages
{
    /// <summary>
    /// Obsahuje jazykový modul s jeho metadaty.
    /// </summary>
    public class LanguageInfo
    {
        private string languageName;
        private string languageCode;
        private string languageAuthor;
        private Bitmap languageFlag;
        /// <summary>
        /// Every setter below stores its value as given, with no checks, so null is accepted and
        /// each field stays null until a caller assigns it.
        /// </summary>
        private IInShopLanguage instance;

        /// <summary>
        /// Path and Assembly are plain public fields, unlike the properties around them. Nothing
        /// here sets them.
        /// </summary>
        public string Path;

        public string LanguageName
        {
            get
            {
                return languageName;
            }
            set
            {
                languageName = value;
            }
        }

        public string LanguageCode
        {
            get
            {
                return languageCode;
            }
            set
            {
                languageCode = value;
            }
        }

        public string LanguageAuthor
        {
            get
            {
                return languageAuthor;
            }
            set
            {
                languageAuthor = value;
            }
        }

        public Bitmap LanguageFlag
        {
            get
            {
                return languageFlag;
            }
            set
            {
                languageFlag = value;
            }
        }
        public IInShopLanguage Instance { get => instance; set => instance = value; }
        public Assembly Assembly;
    }

    /// <summary>
    /// Vyjímka signalizuje situaci, když nebyl 
    /// vybrán ani jeden jazykový modul
    /// </summary>
    public class ENoLanguageSelected : Exception
    {
        /// <summary>
        /// Overriding Message makes every instance report the same text, whatever the base
        /// constructor received.
        /// </summary>
        public override string Message
        {
            get { return "No active language selected!"; }
        }
    }

    /// <summary>
    /// Vyjímka signalizuje, že nebyly ještě načteny jazyky
    /// </summary>
    public class ENoLanguagesLoaded : Exception
    {
        public override string Message
        {
            // The text tells callers that LoadLanguages() has to run before the language list can
            // be used.
            get { return "No languages loaded yet! You must first fire 'LoadLanguages()' method."; }
        }
    }

    /// <summary>
    /// Vyjímka signalizuje, že nebyl na disku nalezen ani jeden jazykový modul
    /// </summary>
    public class ENoLanguagesAvailable : Exception
    {
        public override string Message
        {
            // This case differs from the one above: languages were looked for, but no module was
            // found.
            get { return "No any language module available."; }
        }
    }
}
