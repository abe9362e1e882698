using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Designer.Languages;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.Misc.Configuration;
using Quaretix.InShop.Misc.Logging;

namespace Quaretix.InShop.Designer
{
    /// <summary>
    /// The program's start: reads the settings (App.config), creates the LanguageManager over the
    /// language folder, logs in to the business layer, loads the modules and opens the main window.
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
        /// folder), selects settings["Language"], logs in (see Login), builds the infrastructure of
        /// the modules (the configuration Config/config.xml of the program's folder, its warehouse
        /// settings["Warehouse"]), loads the modules of settings["ModuleFolder"] and builds the main
        /// window over them.
        /// </summary>
        public static MainForm CreateMainWindow(NameValueCollection settings)
        {
            string programDir = AppDomain.CurrentDomain.BaseDirectory;
            LanguageManager languageManager = new LanguageManager();
            languageManager.LanguageDirectory = Path.Combine(programDir, settings["LanguageFolder"]);
            languageManager.LoadLanguages();
            languageManager.SelectLanguage(settings["Language"]);
            BusinessCore core = Login(settings);
            ConfigManager config = new ConfigManager();
            config.LoadConfig(Path.Combine(programDir, "Config", "config.xml"));
            string userDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "InShop");
            DesignerPaths paths = new DesignerPaths(programDir, languageManager.LanguageDirectory, programDir, userDir, Path.Combine(Path.GetTempPath(), "InShop"));
            List<IDesignerModule> modules = new List<IDesignerModule>();
            DesignerInfrastructure infrastructure = new DesignerInfrastructure(core, languageManager, paths, config, int.Parse(settings["Warehouse"]), modules);
            // the language the user chose last (the status bar keeps it in core.Settings)
            if (infrastructure.SQLConfig.ValueExists("core.Settings", "ActiveLanguage"))
                core.ActiveLanguage = core.GetLanguage(infrastructure.SQLConfig.ReadInteger("core.Settings", "ActiveLanguage"));
            foreach (IDesignerModule module in LoadModules(Path.Combine(programDir, settings["ModuleFolder"])))
            {
                // a restricted module is left out for a user with none of its rights
                IRestrictedDesignerModule restricted = module as IRestrictedDesignerModule;
                if (restricted != null && !infrastructure.IsAccessGranted(string.Join("|", restricted.FunctionClasses))) continue;
                modules.Add(module);
                module.InitInfrastructure(infrastructure, module, infrastructure.InterModuleMethodInvoker);
            }
            return new MainForm(languageManager, infrastructure, modules);
        }

        /// <summary>
        /// Creates the business layer over settings["ConnectionString"] (its Provider key names the
        /// database provider) and the business config of settings["BusinessConfig"], logs in as
        /// settings["UserName"] with settings["Password"] in the nest "Server" (on an encrypted
        /// database with the personal-data key's password settings["PersonalDataKeyPassword"]) and makes the default
        /// language and the default shop profile the active ones. Folders are relative to the
        /// program's folder (or absolute).
        /// </summary>
        public static BusinessCore Login(NameValueCollection settings)
        {
            string programDir = AppDomain.CurrentDomain.BaseDirectory;
            DBEngine db = new DBEngine(settings["ConnectionString"]);
            LogObject log = new LogObject(true, Path.Combine(programDir, settings["LogFolder"]));
            CacheManager cache = new CacheManager("Designer", null);
            Hashtable configTable = new Hashtable { { "ConfigPath", Path.Combine(programDir, settings["BusinessConfig"]) } };
            BusinessCore core = new BusinessCore(db, log, cache, configTable);
            // on an encrypted database the accounts' personal data are read with the personal-data key
            if (!string.IsNullOrEmpty(settings["PersonalDataKeyPassword"]))
                core.PersonalDataKeyPassword = settings["PersonalDataKeyPassword"];
            Session session = core.Login(settings["UserName"], settings["Password"]);
            session.UserNest = core.GetNest("Server");
            core.ActiveLanguage = core.GetDefaultLanguage();
            core.ActiveProfile = core.GetDefaultProfile();
            return core;
        }

        /// <summary>
        /// A new instance of every public module class (IDesignerModule) of the folder's assemblies.
        /// </summary>
        private static List<IDesignerModule> LoadModules(string folder)
        {
            List<IDesignerModule> modules = new List<IDesignerModule>();
            foreach (string file in Directory.GetFiles(folder, "*.dll"))
                foreach (Type type in Assembly.LoadFrom(file).GetExportedTypes())
                    if (typeof(IDesignerModule).IsAssignableFrom(type) && type.IsClass && !type.IsAbstract)
                        modules.Add((IDesignerModule)Activator.CreateInstance(type));
            return modules;
        }
    }
}
