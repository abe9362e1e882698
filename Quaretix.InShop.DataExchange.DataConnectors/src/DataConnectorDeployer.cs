/*
 * Deploys a data connector's files onto the machine and builds its settings object over the copied
 * configuration. Deploy and MultiDeploy create per-user application-data folders and
 * common-document folders (optionally under a warehouse subfolder), copy XSLT templates and the
 * connector's config XML into them, then construct the setuper type T through its single-string
 * constructor and fill in its log, import and export folders. The other public members derive the
 * same paths for callers, list available config identities and compare stylesheet folders. The
 * common-documents root is read once from the registry and cached in a static field shared by all
 * path helpers.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using Microsoft.Win32;

using Quaretix.InShop.DataConnectors.Configurations.Designer;


namespace Quaretix.InShop.DataExchange.DataConnectors
{
    public static class DataConnectorDeployer
    {
        /// <summary>
        /// Folder name appended, with a trailing backslash, to a document root to form the log
        /// folder.
        /// </summary>
        public const string LogFolderName = "Logovací služba";
        /// <summary>
        /// Key under HKEY_LOCAL_MACHINE whose "Common Documents" value getCommonDocumentsFolder
        /// reads.
        /// </summary>
        private const string RegShellPath = @"Software\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders";
        /// <summary>
        /// Process-wide cache of the common-documents root; null until getCommonDocumentsFolder
        /// first runs, after which it is never reset.
        /// </summary>
        private static string _commonDocumentsFolder = null;

        public static T Deploy<T>(Type connectorType, string ScheduleWarehouseSubdir) where T : BaseSetuper
        {
            // A null identity makes PrepareFiles copy every *.xslt template and the unsuffixed
            // {Name}.config.xml.
            return Deploy<T>(connectorType, null, ScheduleWarehouseSubdir);
        }

        /// <summary>
        /// Nasadí konektor, přičemž vznikne kopie konfigurace a šablon s názvem {ConfigIdentityName}. 
        /// </summary>
        /// <param name="ConfigIdentityName">Název konfigurace, ze které se má vycházet.</param>
        public static T Deploy<T>(Type connectorType, string ConfigIdentityName, string ScheduleWarehouseSubdir) where T : BaseSetuper
        {
            // With a non-empty subdir, the Get*Folder helpers already create the folder;
            // CreateFolder also covers the case with no subdir.
            string appFolder = CreateFolder(GetDefaultAppFolder(connectorType, ScheduleWarehouseSubdir));
            string documentRootFolder = CreateFolder(GetDocumentRootFolder(connectorType, ScheduleWarehouseSubdir));
            string stylesheetFolder = CreateFolder(Path.Combine(documentRootFolder, @"Šablony\Výchozí šablony\"));

            // For a named identity, the "Default" templates and config are copied first, so the
            // default set exists alongside the requested one; with a null identity this pass is
            // skipped.
            if (ConfigIdentityName != null)
            {
                //Příprava default konfigurace.
                PrepareFiles(connectorType, "Default", stylesheetFolder, ScheduleWarehouseSubdir);
            }

            //Kopie požadované konfigurace a šablon.
            string configPath = PrepareFiles(connectorType, ConfigIdentityName, stylesheetFolder, ScheduleWarehouseSubdir);

            //Vytvoříme instanci nastavení nad zkopírovanou konfigurací.
            T result;
            // T must declare a public constructor taking exactly one string; otherwise
            // GetConstructor returns null and the Invoke call throws NullReferenceException.
            result = (T)typeof(T).GetConstructor(new Type[] { typeof(string) }).Invoke(new object[] { configPath });
            // The log folder ignores ScheduleWarehouseSubdir, so every warehouse subfolder of a
            // connector shares one log folder under the common-documents root.
            result.LogFolder = CreateFolder(GetRootLogFolder(connectorType));
            result.OldLogFolder = GetOldRootLogFolder(connectorType);
            result.IsLogServiceEnable = true;
            result.IsBackupIsEnable = true;
            // Runs before the two assignments below, which replace whatever PrepareLocations may
            // have put into StylesheetLocation with the shared template folder.
            PrepareLocations(result, appFolder);
            result.ImportLocations.StylesheetLocation = stylesheetFolder;
            result.ExportLocations.StylesheetLocation = stylesheetFolder;

            return result;
        }

        /// <summary>
        /// Copies the templates and config for one identity and returns the config's destination
        /// path, which matches GetConfigPath for the same arguments.
        /// </summary>
        private static string PrepareFiles(Type connectorType, string ConfigIdentityName, string stylesheetFolder, string ScheduleWarehouseSubdir)
        {
            string name = connectorType.Name;
            string stylePattern;
            string configFileName;
            string configPath;
            if (ConfigIdentityName == null)
            {
                // Null identity: pattern "*.xslt" takes every template and the config is
                // {Name}.config.xml.
                stylePattern = @"*.xslt";
                configFileName = string.Format("{0}.config.xml", connectorType.Name);
                configPath = GetConfigPath(connectorType, null, ScheduleWarehouseSubdir);

            }
            else
            {
                // Example: type name AbcConnector and identity "Default" give the pattern
                // "*Default.xslt" and the config name AbcConnectorDefault.config.xml.
                stylePattern = @"*" + ConfigIdentityName + ".xslt";
                configFileName = string.Format("{0}{1}.config.xml", connectorType.Name, ConfigIdentityName);
                configPath = GetConfigPath(connectorType, ConfigIdentityName, ScheduleWarehouseSubdir);

            }
            FileInfo[] templates;
            // Templates come from ..\UsersFilesES\{Name}Templates next to the application's base
            // directory when that folder exists. That folder is then used alone, even if nothing
            // in it matches, and the application's own {Name}Templates is ignored. If neither
            // folder exists, GetFiles throws DirectoryNotFoundException.
            string usersfilesTemplates = System.IO.Path.Combine(System.IO.Path.Combine(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ".."), "UsersFilesES"), name + "Templates");
            if (Directory.Exists(usersfilesTemplates))
                templates = new DirectoryInfo(usersfilesTemplates).GetFiles(stylePattern);
            else
                templates = new DirectoryInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name + "Templates")).GetFiles(stylePattern);
            foreach (FileInfo file in templates)
            {
                // Overwrites existing files, so redeploying replaces any edited template with the
                // same name.
                File.Copy(file.FullName, Path.Combine(stylesheetFolder, file.Name), true);
            }
            // The config override is chosen per file, not per folder: a missing UsersFilesES
            // config falls back to the one in the base directory. File.Copy throws if that is
            // missing too.
            string usersFilesConfig = Path.Combine(System.IO.Path.Combine(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ".."), "UsersFilesES"), configFileName);
            if (File.Exists(usersFilesConfig))
                File.Copy(usersFilesConfig, configPath, true);
            else
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, configFileName), configPath, true);
            return configPath;
        }

        /// <summary>
        /// Deploys one named instance. All folders get an extra specificInstanceName level, and
        /// sources come only from {Name}ConfigAndTemplates\{instance} in the base directory, with
        /// no UsersFilesES override.
        /// </summary>
        public static T MultiDeploy<T>(Type connectorType, string specificInstanceName, string ScheduleWarehouseSubdir) where T : BaseSetuper
        {
            string name = connectorType.Name;
            string appFolder = CreateFolder(Path.Combine(GetDefaultAppFolder(connectorType, ScheduleWarehouseSubdir), specificInstanceName));
            string documentRootFolder = CreateFolder(Path.Combine(GetDocumentRootFolder(connectorType, ScheduleWarehouseSubdir), specificInstanceName));
            string stylesheetFolder = CreateFolder(Path.Combine(documentRootFolder, @"Šablony\Výchozí šablony\"));

            // Throws DirectoryNotFoundException when the instance has no ConnectorTemplates
            // folder.
            FileInfo[] templates = new DirectoryInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name + "ConfigAndTemplates", specificInstanceName, "ConnectorTemplates")).GetFiles(@"*.xslt");
            foreach (FileInfo file in templates)
            {
                File.Copy(file.FullName, Path.Combine(stylesheetFolder, file.Name), true);
            }
            string configPathBase = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name + "ConfigAndTemplates", specificInstanceName);
            string configFilename = string.Format("{0}.config.xml", connectorType.Name); 
            // Same path that GetMultiConfigPath returns for these arguments.
            string configPath = Path.Combine(documentRootFolder, configFilename);
            File.Copy(Path.Combine(configPathBase, configFilename), configPath, true);

            //Vytvoříme instanci nastavení nad zkopírovanou konfigurací.
            T result;
            result = (T)typeof(T).GetConstructor(new Type[] { typeof(string) }).Invoke(new object[] { configPath });
            // Unlike Deploy, each instance logs inside its own document folder, and this path is
            // not created here.
            result.LogFolder = Path.Combine(documentRootFolder, string.Format(@"{0}\", LogFolderName));
            result.OldLogFolder = string.Empty;
            result.IsLogServiceEnable = true;
            result.IsBackupIsEnable = true;
            PrepareLocations(result, appFolder);
            result.ImportLocations.StylesheetLocation = stylesheetFolder;
            result.ExportLocations.StylesheetLocation = stylesheetFolder;

            return result;
        }

        /// <summary>
        /// Gives each property of ImportLocations and ExportLocations its own created folder,
        /// rootLocationsFolder\Import\{PropertyName} or Export\{PropertyName}. Properties whose
        /// name contains "SchemaFileName" are skipped because they hold file names rather than
        /// folders. SetValue throws for any public property without a setter or of a type other
        /// than string.
        /// </summary>
        public static void PrepareLocations(BaseSetuper setuper, string rootLocationsFolder)
        {
            PropertyInfo[] properties = setuper.ImportLocations.GetType().GetProperties();
            foreach (PropertyInfo pi in properties)
            {
                if (pi.Name.Contains("SchemaFileName"))
                    continue;
                pi.SetValue(setuper.ImportLocations, CreateFolder(Path.Combine(rootLocationsFolder, @"Import\" + pi.Name)), null);
            }
            PropertyInfo[] propertiesExp = setuper.ExportLocations.GetType().GetProperties();
            foreach (PropertyInfo pi in propertiesExp)
            {
                if (pi.Name.Contains("SchemaFileName"))
                    continue;
                pi.SetValue(setuper.ExportLocations, CreateFolder(Path.Combine(rootLocationsFolder, @"Export\" + pi.Name)), null);
            }
        }
        
        public static string GetRootLogFolder(Type connectorType)
        {
            // Always uses the document root without a warehouse subfolder.
            return Path.Combine(GetDocumentRootFolder(connectorType, null), string.Format(@"{0}\", LogFolderName));
        }

        /// <summary>
        /// Same relative layout, but under the current user's Personal documents folder instead of
        /// the common root.
        /// </summary>
        public static string GetOldRootLogFolder(Type connectorType)
        {
            return Path.Combine(GetPersonalDocumentRootFolder(connectorType), string.Format(@"{0}\", LogFolderName));
        }

        public static string GetConfigPath(Type connectorType, string ConfigIdentityName, string ScheduleWarehouseSubdir)
        {
            // Must stay in step with the configPath naming in PrepareFiles.
            if (ConfigIdentityName == null)
                return Path.Combine(GetDocumentRootFolder(connectorType, ScheduleWarehouseSubdir), string.Format("{0}.config.xml", connectorType.Name));
            else
                return Path.Combine(GetDocumentRootFolder(connectorType, ScheduleWarehouseSubdir), string.Format("{0}{1}.config.xml", connectorType.Name, ConfigIdentityName));
        }

        public static string GetMultiConfigPath(Type connectorType, string specificInstanceName, string ScheduleWarehouseSubdir)
        {
            return Path.Combine(GetDocumentRootFolder(connectorType, ScheduleWarehouseSubdir), specificInstanceName, string.Format("{0}.config.xml", connectorType.Name));
        }

        /// <summary>
        /// Returns the identity suffix of each {Name}*.config.xml in the base directory, followed
        /// by those in ..\UsersFilesES when that folder exists. The unsuffixed {Name}.config.xml
        /// yields an empty string, and a name found in both folders appears twice.
        /// </summary>
        public static List<string> GetAllConfigIdentityNames(Type connectorType)
        {
            List<string> names = new List<string>();

            string endsWith = ".config.xml";

            FileInfo[] fileInfos = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).GetFiles(string.Format("{0}.config.xml", connectorType.Name + @"*"));
            foreach (FileInfo fileInfo in fileInfos)
            {
                // The search pattern is matched case-insensitively by the file system, while
                // StartsWith and EndsWith are case-sensitive, so names differing only in case are
                // dropped here.
                if (fileInfo.Name.StartsWith(connectorType.Name) && fileInfo.Name.EndsWith(endsWith))
                {
                    // Example: AbcConnectorDefault.config.xml has 30 characters; removing 12 for
                    // AbcConnector and 11 for .config.xml leaves "Default" (start 12, length 7).
                    names.Add(fileInfo.Name.Substring(connectorType.Name.Length, fileInfo.Name.Length - connectorType.Name.Length - endsWith.Length));
                }
            }
            string usersfilesTemplates = System.IO.Path.Combine(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ".."), "UsersFilesES");
            if (Directory.Exists(usersfilesTemplates))
            {
                fileInfos = new DirectoryInfo(System.IO.Path.Combine(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ".."), "UsersFilesES")).GetFiles(string.Format("{0}.config.xml", (connectorType.Name + @"*")));
                foreach (FileInfo fileInfo in fileInfos)
                {
                    if (fileInfo.Name.StartsWith(connectorType.Name) && fileInfo.Name.EndsWith(endsWith))
                    {
                        names.Add(fileInfo.Name.Substring(connectorType.Name.Length, fileInfo.Name.Length - connectorType.Name.Length - endsWith.Length));
                    }
                }
            }
            return names;
        }

        /// <summary>
        /// Zjistí kořenový adresář konektoru ve společných dokumentech.
        /// </summary>
        public static string GetDocumentRootFolder(Type connectorType , string ScheduleWarehouseSubdir)
        {
            // The relative part ends in a backslash, so paths built on it keep a trailing
            // separator.
            string result = Path.Combine(getCommonDocumentsFolder(), string.Format(@"InShop4\Datové konektory\{0}\", connectorType.Name));
            // Side effect: a non-empty subdir is created on disk, whereas without one the returned
            // folder is not created.
            if (!String.IsNullOrEmpty(ScheduleWarehouseSubdir))
                    result = CreateFolder(Path.Combine(result, ScheduleWarehouseSubdir));
            return result;
        }
        public static string GetPersonalDocumentRootFolder(Type connectorType)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), string.Format(@"InShop4\Datové konektory\{0}\", connectorType.Name));
        }

        public static string GetDefaultAppFolder(Type connectorType, string ScheduleWarehouseSubdir)
        {
            // Per-user roaming application data, while the document root is shared by all users.
            string result = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), string.Format(@"Quaretix InShop Manager\Datové konektory\{0}\", connectorType.Name));
            if (!String.IsNullOrEmpty(ScheduleWarehouseSubdir)) { result = CreateFolder(Path.Combine(result, ScheduleWarehouseSubdir)); }            
            return result;
        }

        /// <summary>
        /// Returns the path unchanged; CreateDirectory also creates any missing parent folders.
        /// </summary>
        public static string CreateFolder (string path)
        {
            if (!Directory.Exists(path)) { Directory.CreateDirectory(path); }
            return path;
        }

        /// <summary>
        /// Společné dokumenty. Najde root, kde by měly být všechny soubory, pokud to není možné, pak vrátí složku společných dat aplikací.
        /// </summary>
        /// <returns>Root složka pro data</returns>
        private static string getCommonDocumentsFolder()
        {
            // An empty cached value counts as not cached, so the lookup repeats.
            if (!String.IsNullOrEmpty(_commonDocumentsFolder)) { return _commonDocumentsFolder; } //Pokud existuje cache, vrať cache.

            try
            {
                // A missing key leaves rkShellFolders null. The resulting exception, like any
                // registry access error, is swallowed, and the fallback below is used.
                RegistryKey rkShellFolders = Registry.LocalMachine.OpenSubKey(RegShellPath, false);
                _commonDocumentsFolder = rkShellFolders.GetValue("Common Documents") as string;
            }
            catch (Exception)
            { }     
     
            if (String.IsNullOrEmpty(_commonDocumentsFolder)) //V případě, že není nic nalezeno, použijeme společná data aplikací
            {
                // Fallback when the registry gives nothing: the machine-wide application data
                // folder.
                _commonDocumentsFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            }
            return _commonDocumentsFolder; 
        }

        /// <summary>
        /// Porovná dvě cesty ke složkám.
        /// </summary>
        /// <returns>true, pokud jsou cesty shodné, přičemž složka "public" nebo "all users" na třetí úrovni se považuje za shodnou</returns>
        public static bool IsStylesheetFolderEqual(string AllUsersFolder, string UserFolder)
        {
            // Both paths are lowercased and split on either slash, with empty segments removed, so
            // doubled and trailing separators do not matter.
            string[] AllUsersFolders = AllUsersFolder.ToLower().Split(new char[]{ '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);
            string[] UserFolders = UserFolder.ToLower().Split(new char[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);

            if (AllUsersFolders.Length != UserFolders.Length) { return false; }
            for (int i = 0; i < AllUsersFolders.Length ; i++)
            {
                string s1 = AllUsersFolders[i];
                string s2 = UserFolders[i];
                if (!string.Equals(s1, s2))
                {
                    if ((i == 2) && (string.Equals(s1, "public") || string.Equals(s1, "all users")))
                    {
                        continue;
                    }
                    return false;
                }

            }
            return true;
        }

        public static bool IsStylesheetFolderDefault(Type connectorType, string StylesheetFolder)
        {
            // Null or empty input is never the default folder.
            if (!String.IsNullOrEmpty(StylesheetFolder))
            {
                string documentRootFolder = GetDocumentRootFolder(connectorType, null);
                string stylesheetFolder = Path.Combine(documentRootFolder, @"Šablony\Výchozí šablony\");
                // A plain case-insensitive string comparison against the subdir-less default
                // folder, so the trailing backslash and separators must match exactly.
                if (string.Compare(stylesheetFolder, StylesheetFolder, true) == 0) { return true; }
            }
            return false;

        }

    }

}
