using System;
using System.Windows.Forms;
using System.IO;
using System.Configuration;

namespace Quaretix.InShop.DataExchange
{
    /// <summary>
    /// Lokální cesty programu s podporou multiuser módu.
    /// </summary>
    /// <remarks>
    /// <para>
    /// V multiuser módu jsou logy, dočasné soubory a konfigurace v uživatelském datovém adresáři.
    /// </para>
    /// <para>
    /// V single user módu je konfigurace ve složce bin\config pod kořenovým adresářem programu.
    /// </para>
    /// </remarks>
    public class LocalPaths
    {
        /// <summary>
        /// Globální systémová složka dat.
        /// </summary>
        public string CommonAppData { get; private set; }

        /// <summary>
        /// Persistentní datový adresář uživatele.
        /// </summary>
        public string LocalUserData { get; private set; }

        /// <summary>
        /// Lokální uložiště log souborů.
        /// </summary>
        public string LogDir { get; private set; }
        /// <summary>
        /// Lokální složka dočasných souborů.
        /// </summary>
        public string TempRootDir { get; private set; }
        /// <summary>
        /// Lokální složka cachovaých souborů.
        /// </summary>
        public string CacheRootDir { get; private set; }

        /// <summary>
        /// Lokální složka konfiguračních souborů.
        /// </summary>
        public string ConfigRootDir { get; private set; }

        /// <summary>
        /// Evaluated once per process and cached in _isMultiUserMode; later changes to arguments or
        /// configuration are not seen.
        /// </summary>
        public static bool MultiUserMode
        {
            get
            {
                return getIsMultiUserMode();
            }
        }

        /// <summary>
        /// Konstruktor.
        /// </summary>
        public LocalPaths()
            : this(MultiUserMode)
        {
        }

        /// <summary>
        /// Konstruktor umožňující explicitně specifikovat, že jde o multiuživatelský režim. Viz i getIsMultiUserMode().
        /// </summary>
        /// <param name="multiUser"></param>
        public LocalPaths(bool multiUser)
        {
            // Application.CommonAppDataPath ends with a version folder, and reading it creates
            // that folder if missing.
            string localProgramData = Application.CommonAppDataPath;
            if (Directory.Exists(localProgramData))
            {
                try
                {
                    // If the common data folder has no demodata subfolder, the whole folder is
                    // deleted recursively; any failure, such as files in use, is swallowed so
                    // construction continues.
                    string unexistDemodataDir = Path.Combine(localProgramData, "demodata");
                    if (!Directory.Exists(unexistDemodataDir))
                        Directory.Delete(localProgramData, true);
                }
                catch (Exception)
                {
                };
            }

            // Cuts off the last path segment, so C:\ProgramData\Co\App\1.0 becomes
            // C:\ProgramData\Co\App and data is shared across program versions.
            CommonAppData = localProgramData.Substring(0, localProgramData.LastIndexOf(Path.DirectorySeparatorChar));

            string localUserData = Application.LocalUserAppDataPath;
            // The same cut applied to the per-user local data path.
            LocalUserData = localUserData.Substring(0, localUserData.LastIndexOf(Path.DirectorySeparatorChar));

            if (!multiUser)
            {
                // Single user: logs go to the shared data folder, temp and cache to the system
                // temp folder, configuration to bin\config under the program root.
                LogDir = Path.Combine(CommonAppData, "Logs");
                TempRootDir = Path.GetTempPath();
                CacheRootDir = TempRootDir;
                ConfigRootDir = Path.Combine(GetRoot(), @"bin\config");
            }
            else
            {
                // Multi user: everything lives under the user's folder, so each user has separate
                // logs, temp and configuration.
                LogDir = Path.Combine(LocalUserData, "Logs");
                TempRootDir = Path.Combine(LocalUserData, "Temp");
                CacheRootDir = TempRootDir;
                ConfigRootDir = LocalUserData;
            }
            // Only the log and cache folders are created; ConfigRootDir must already exist. In
            // single-user mode the cache is the system temp folder, which normally exists.
            if (!Directory.Exists(LogDir))
                Directory.CreateDirectory(LogDir);
            if (!Directory.Exists(CacheRootDir))
                Directory.CreateDirectory(CacheRootDir);
        }


        /// <summary>
        /// Kořenový adresář programu.
        /// </summary>
        public static string GetRoot()
        {
            // The root is the parent of the executable's folder, e.g. C:\Prog\bin\app.exe gives
            // C:\Prog.
            string root = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), @"..");
            root = Path.GetFullPath(root);
            return root;
        }

        private static bool? _isMultiUserMode = null;

        /// <summary>
        /// Multiuser mód podle parametru příkazové řádky runmode nebo konfiguračního souboru, standardně single user režim.
        /// </summary>
        /// <returns></returns>
        private static bool getIsMultiUserMode()
        {
            // The command line beats the AppRunMode setting; both comparisons ignore case and
            // accept either the hyphenated or the plain spelling.
            if (_isMultiUserMode.HasValue)
                return _isMultiUserMode.Value;

            bool res = false;

            //parametr příkazové řádky runmode=<multiuser|singleuser>
            string cmdRunMode = GetAppParam("runmode");
            // An unrecognised runmode value falls through to the configuration setting rather than
            // being rejected.
            if (!string.IsNullOrEmpty(cmdRunMode))
            {
                cmdRunMode = cmdRunMode.ToLower();
                if (cmdRunMode == "multiuser" || cmdRunMode == "multi-user")
                {
                    res = true;
                    _isMultiUserMode = res;
                    return res;
                }

                else if (cmdRunMode == "singleuser" || cmdRunMode == "single-user")
                {
                    res = false;
                    _isMultiUserMode = res;
                    return res;
                }
            }

            //pokud není definováno na příkazové řádce, použije se nastavení AppRunMode z konfigurace
            object o = ConfigurationManager.AppSettings["AppRunMode"];
            // An unknown or missing AppRunMode leaves res false, so the default is single-user
            // mode.
            if (o != null)
            {
                cmdRunMode = o.ToString().ToLower();
                if (cmdRunMode == "multiuser" || cmdRunMode == "multi-user")
                    res = true;
                else if (cmdRunMode == "singleuser" || cmdRunMode == "single-user")
                    res = false;
            }
            _isMultiUserMode = res;
            return res;
        }


        private static string GetAppParam(string aName)
        {
            if (Environment.GetCommandLineArgs() == null)
                return null;

            // The command-line args include the executable path as the first element, which is
            // matched like any other.
            foreach (string param in Environment.GetCommandLineArgs())
            {
                if (param.Contains("="))
                {
                    // Only the first '=' separates name from value; a=b=c yields value b and drops
                    // the rest.
                    string[] peaces = param.Split(new char[] { '=' });
                    string left = peaces[0];
                    string right = peaces[1];
                    if (left.ToLower() == aName.ToLower())
                        return right;
                }
                else
                {
                    // Bare flags such as /runmode, -runmode or runmode return the parameter name
                    // itself, so runmode alone does not select a mode.
                    if (param.StartsWith("/"))
                    {
                        if (param.ToLower() == "/" + aName.ToLower())
                            return aName;
                    }
                    else if (param.StartsWith("-"))
                    {
                        if (param.ToLower() == "-" + aName.ToLower())
                            return aName;
                    }
                    else
                    {
                        if (param.ToLower() == aName.ToLower())
                            return aName;
                    }
                }
            }

            return null;
        }
    }
}
