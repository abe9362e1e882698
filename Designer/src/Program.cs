using System;
using System.Collections;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Designer.Languages;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.Misc.Logging;

namespace Quaretix.InShop.Designer
{
    /// <summary>
    /// The program's start: reads the settings (App.config), creates the LanguageManager over the
    /// language folder, logs in to the business layer and opens the main window.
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
        /// folder), selects settings["Language"], logs in (see Login) and builds the main window over them.
        /// </summary>
        public static MainForm CreateMainWindow(NameValueCollection settings)
        {
            LanguageManager languageManager = new LanguageManager();
            languageManager.LanguageDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, settings["LanguageFolder"]);
            languageManager.LoadLanguages();
            languageManager.SelectLanguage(settings["Language"]);
            return new MainForm(languageManager, Login(settings));
        }

        /// <summary>
        /// Creates the business layer over settings["ConnectionString"] (its Provider key names the
        /// database provider) and the business config of settings["BusinessConfig"], logs in as
        /// settings["UserName"] with settings["Password"] in the nest "Server" and makes the default
        /// language the active one. Folders are relative to the program's folder (or absolute).
        /// </summary>
        public static BusinessCore Login(NameValueCollection settings)
        {
            string programDir = AppDomain.CurrentDomain.BaseDirectory;
            DBEngine db = new DBEngine(settings["ConnectionString"]);
            LogObject log = new LogObject(true, Path.Combine(programDir, settings["LogFolder"]));
            CacheManager cache = new CacheManager("Designer", null);
            Hashtable configTable = new Hashtable { { "ConfigPath", Path.Combine(programDir, settings["BusinessConfig"]) } };
            BusinessCore core = new BusinessCore(db, log, cache, configTable);
            Session session = core.Login(settings["UserName"], settings["Password"]);
            session.UserNest = core.GetNest("Server");
            core.ActiveLanguage = core.GetDefaultLanguage();
            return core;
        }
    }
}
