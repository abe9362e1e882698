/*
 * Provides a Languages folder under the tests' base directory that holds a copy of the assembly
 * defining Czech.Czech, plus a LanguageManager loaded from that folder with cs-CZ selected. Path
 * is set once by the static initializer, so the folder is prepared the first time the class is
 * used.
 */
using System;
using System.IO;
using Quaretix.InShop.Designer.Languages;

namespace Quaretix.InShop.Tests.Languages
{
    /// <summary>
    /// A Languages folder next to the tests holding only the Czech plug-in, as the Designer's does.
    /// </summary>
    public static class CzechLanguageFolder
    {
        public static readonly string Path = create();

        private static string create()
        {
            string dir = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Languages");
            string source = typeof(global::Czech.Czech).Assembly.Location;
            string target = System.IO.Path.Combine(dir, "Czech.dll");
            Directory.CreateDirectory(dir);
            // The copy is overwritten only when it is missing or older than the built assembly, so
            // a rebuilt plug-in replaces a stale copy.
            if (!File.Exists(target) || File.GetLastWriteTimeUtc(target) < File.GetLastWriteTimeUtc(source))
                File.Copy(source, target, true);
            return dir;
        }

        /// <summary>
        /// Every call returns a new manager with the languages loaded and Czech selected.
        /// </summary>
        public static LanguageManager CreateManager()
        {
            LanguageManager languageManager = new LanguageManager { LanguageDirectory = Path };
            languageManager.LoadLanguages();
            languageManager.SelectLanguage("cs-CZ");
            return languageManager;
        }
    }
}
