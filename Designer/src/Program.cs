using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Languages;

namespace Quaretix.InShop.Designer
{
    /// <summary>
    /// The program's start: reads the settings (App.config), creates the LanguageManager over the
    /// language folder and opens the main window.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(CreateMainWindow(ConfigurationManager.AppSettings));
        }

        /// <summary>
        /// Loads the language plug-ins of settings["LanguageFolder"] (relative to the program's
        /// folder), selects settings["Language"] and builds the main window over them.
        /// </summary>
        public static MainForm CreateMainWindow(NameValueCollection settings)
        {
            LanguageManager languageManager = new LanguageManager();
            languageManager.LanguageDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, settings["LanguageFolder"]);
            languageManager.LoadLanguages();
            languageManager.SelectLanguage(settings["Language"]);
            return new MainForm(languageManager);
        }
    }
}
