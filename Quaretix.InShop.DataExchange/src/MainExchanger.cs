/*
 * Drives data exchange jobs for one shop storeroom. The constructors read the configuration file,
 * build a BusinessCore over the storeroom's database, log in or reuse a session, and create one
 * DataTransporter. Most job methods then fill the shared UserData with local and remote folder
 * paths, pick an ExchangeConfig, ask GetActionList for an ordered chain of BaseExchangeAction
 * objects, and start a new ProcessBackgroundWorker with that chain. processWorker_DoWork runs the
 * chain in order, stops it on failure or cancellation, closes the protocol files and returns a
 * ResultData, which reaches onExchangeCompleted. Progress reports are forwarded to the typed
 * events, and OnBeforeAction subscribers must be attached before a job starts, because action
 * Guids are assigned before the worker runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.IO.Win32;
using System.Runtime.Remoting;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.FileRemoving;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataConnectors.Log.File;
using Quaretix.InShop.DataTransfer;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc;
using Quaretix.InShop.Misc.Configuration;
using Quaretix.InShop.Misc.Monitoring;
using Quaretix.InShop.Designer.FilesRemoving;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Misc.Logging;

namespace Quaretix.InShop.DataExchange
{
    /// <summary>
    /// One instance holds a single BusinessCore, DataTransporter, ImportErrorTable and UserData for
    /// its whole life. ReadConfig runs once per constructor, so the ExchangerID stays the same for
    /// every job started on the same instance, and so do the in and out folder names built from it.
    /// Job methods overwrite UserData fields such as WithPictures, ExportType, ExchangeDirect or
    /// ForcedImportType, and those values remain in place for later jobs on the instance.
    /// </summary>
    public class MainExchanger: IDisposable
    {      
        #region Delegates

        /// <summary>
        /// Signatures of the public events declared further down. The typed ones (InitAction,
        /// NextAction, ProgressAction, ProgressPreloadingAction, FinishAction, FinishSubAction) are
        /// raised by processWorker_ProgressChanged according to the type of a report's UserState.
        /// They are also raised directly by the action_ methods, InitUploadFiles, InitDownloadFiles
        /// and UpdateClientDB.
        /// </summary>
        public delegate void InitAction(InitActionArgs args);
        public delegate void NextAction(NextActionArgs args);
        public delegate void ProgressAction(ProgressActionArgs args);
        public delegate void ProgressPreloadingAction(ProgressPreloadingActionArgs args);
        public delegate void FinishAction(FinishActionArgs args);
        public delegate void FinishSubAction(FinishSubActionArgs args);
        /// <summary>
        /// The handler receives the runtime type names of the job's actions in execution order, for
        /// example DataCheckAction, then LocalExportAction. It must return a Guid for each name in
        /// the same position, because SendActionListToClient stores guids[i] on actions[i].
        /// </summary>
        public delegate void BeforeAction(string[] Actions, out Guid[] GuidActions);
        public delegate void DurationAction(DurationActionArgs args);
        /// <summary>
        /// Receives DoWork's result cast with as to ResultData, so a handler gets null whenever the
        /// worker's Result holds any other object.
        /// </summary>
        public delegate void ExchangeCompleted(ResultData resultData);
        /// <summary>
        /// Receives the ErrorTable of a FinishDownloadAction's UserData. CheckServerSyncResult
        /// raises it for the import-type chains that hook OnCheckResult in GetActionList.
        /// </summary>
        public delegate void SyncImportError(DataTable ErrorTable);

        #endregion

        #region Private fields

        /// <summary>
        /// Created by InitBusinessCore in every constructor and shared by all actions built in
        /// GetActionList, by the stored procedure calls in this class, and by Dispose, which
        /// releases its connection.
        /// </summary>
        private Quaretix.InShop.BusinessLayer.BusinessCore _BusinessCore;

        /// <summary>
        /// Filled by ReadConfig from the storeroom's database section. When non-null, it seeds
        /// DataStore, which InitProtocol writes into every protocol header as the DATASTORE
        /// element.
        /// </summary>
        private Quaretix.InShop.Misc.Configuration.WarehouseInfo _warehouseInfo;

        /// <summary>
        /// Absolute path of the exchange configuration file as resolved by ReadConfig. Job methods
        /// pass it, together with UserData.ExportType, to ExchangeConfig whenever UserData holds no
        /// XML document of its own.
        /// </summary>
        private string _ConfigExchangeFile;

        /// <summary>
        /// One table per instance, built with the ExchangerID. Every LocalImportAction,
        /// CSVTransform and FinishDownloadAction made by GetActionList receives this same object,
        /// so import errors of successive jobs on one instance go into one table.
        /// </summary>
        private ImportErrorTable _ImportErrorTable;

        /// <summary>
        /// Server-side folders, relative to the remote working folder. Job methods append the
        /// ExchangerID, and the RemoteZip paths add \zip, so the zip upload target becomes
        /// ..\Inshop_Data\in\&lt;ExchangerID&gt;\zip.
        /// </summary>
        private const string REMOTEIMPORTSDIR = "..\\Inshop_Data\\Imports";
        private const string REMOTEINDIR = "..\\Inshop_Data\\in";
        private const string REMOTEOUTDIR = "..\\Inshop_Data\\out";
        #endregion

        #region Properties

        /// <summary>
        /// Written into every protocol header as DATASTORE when set. A caller may replace it, or
        /// set it to null so InitProtocol leaves that element out.
        /// </summary>
        public DataStoreInfo DataStore { get; set; }

        public Quaretix.InShop.BusinessLayer.BusinessCore BusinessCore
        {
            get { return _BusinessCore; }
        }

        public string ConfigExchangeFile
        {
            get { return _ConfigExchangeFile; }
        }

        /// <summary>
        /// Returns the live object that every job method mutates and every action receives. Callers
        /// set options such as ExportType, WithPictures, ProtocolPath, the XML documents or
        /// IDSelectedLanguage on it before starting a job.
        /// </summary>
        public Quaretix.InShop.DataTransfer.UserData UserData
        {
            get { return _UserData; }
        }

        /// <summary>
        /// Parameter that will be send to result data, it is not used inside Exchanger logic
        /// </summary>
        public object UserState { get; set; }
        /// <summary>
        /// Read only by InitProtocol, which writes it as INVOKEINFO. The scheduled task id and run
        /// id are added only when InvokeType is Scheduled.
        /// </summary>
        public ExchangeInvokeInfo InvokeInfo { get; set; }
        #endregion

        /// <summary>
        /// Constructor for exchanger in Asp.Net environments with Server user and password
        /// </summary>
        /// <param name="ConfigPath">Path to config file</param>
        /// <param name="Storeroom">Storeroom identification</param>
        /// <param name="User">InShop user</param>
        /// <param name="Password">InShop password</param>
        /// <param name="ServerUser">ServerUser</param>
        /// <param name="ServerPassword">ServerPassword</param>
        /// <param name="exchMethod">exchange method</param>
        public MainExchanger(string ConfigPath, string Storeroom, string User, string Password, string ServerUser, string ServerPassword, EnumExchangeMethod exchMethod)
            : this(ConfigPath, Storeroom, User, Password, exchMethod)
        {
            // These overwrite the ServerUser and ServerPassword that ReadConfig took from the
            // Shop.Connection section. They are assigned only after the chained constructor has
            // finished, including the login, InitTransporter and RegisterDBSessionContext.
            _UserData.ServerPassword = ServerPassword;
            _UserData.ServerUser = ServerUser;
        }

        /// <summary>
        /// Constructor for exchanger in Asp.Net environments with Server user and password
        /// </summary>
        /// <param name="ConfigPath">Path to config file</param>
        /// <param name="Storeroom">Storeroom identification</param>
        /// <param name="SessionID">InShop Session ID</param>
        /// <param name="ServerUser">ServerUser</param>
        /// <param name="ServerPassword">ServerPassword</param>
        /// <param name="exchMethod">exchange method</param>
        public MainExchanger(string ConfigPath, string Storeroom, int SessionID, string ServerUser, string ServerPassword, EnumExchangeMethod exchMethod)
            : this(ConfigPath, Storeroom, SessionID, exchMethod)
        {
            // Same override as in the user and password variant. It runs after the session has
            // been connected, the transporter built and the session context registered.
            _UserData.ServerPassword = ServerPassword;
            _UserData.ServerUser = ServerUser;
        }

        /// <summary>
        /// Single transporter built from _UserData in the constructors. Every upload, download,
        /// test, page and mailing action made by GetActionList receives this one instance.
        /// </summary>
        private DataTransporter datatransfer = null;
        private string _OutputDir = string.Empty;

        /// <summary>
        /// Created by ReadConfig in the constructors and not replaced afterwards. The UserData
        /// property returns this same object.
        /// </summary>
        private UserData _UserData = null;
        /// <summary>
        /// Replaced by every job method, so CancelAsyncOperation and the busy check in
        /// DownloadFromServer see only the most recently started worker.
        /// </summary>
        private ProcessBackgroundWorker processWorker = null;

        /// <summary>
        /// DeleteOldDirectories removes nothing until the in folder or the out folder holds at
        /// least this many GUID-like subfolders. With 9 in and 3 out nothing is removed. With 10 in
        /// and 0 out, both folders are scanned and old entries are deleted.
        /// </summary>
        private const int MIN_OLD_DIRECTORIES_TO_DELETE = 10;

        /// <summary>
        /// Set to true by OnlyExportFromDB, SynchronisationData, DownloadPages and
        /// DownloadFromServer, and reset by processWorker_RunWorkerCompleted. ExchangeAlreadyRuning
        /// returns true while it is set without querying the database. The other job methods leave
        /// it unchanged.
        /// </summary>
        private bool _ActionRuning = false;
        /// <summary>
        /// Set by CancelAsyncOperation when a worker exists. Nothing in this class resets it, so
        /// CancelAction stays true for the rest of the instance's life once a cancel was requested.
        /// </summary>
        private bool _CancelAction = false;
        private bool _SaveProtocolToDb = true;
        /// <summary>
        /// Every RunInExThread assignment in GetActionList uses the negation of this flag. While it
        /// is true, those file actions get RunInExThread false and run inline, in list order, on
        /// the main worker thread.
        /// </summary>
        private bool MultiThreadingDisabled = true;

        /// <summary>
        /// COnstructor of exchanger - for Asp.Net
        /// </summary>
        /// <param name="ConfigPath"></param>
        /// <param name="Storeroom"></param>
        /// <param name="SessionID"></param>
        /// <param name="exchMethod"></param>
        public MainExchanger(string ConfigPath, string Storeroom, int SessionID, EnumExchangeMethod exchMethod)
        {
            // Called at the start of both base constructors, before the configuration is read or
            // any database or network object is created.
            SecureCommunicationManager.Init();

            string connString;
            string logDir;
            string cacheDir;
            string businessConfigDir;
            string personalDataKeyPassword;
            ConfigManager cfgManager;
            // The config file is read before the business core is built, because the connection
            // string, folders and crypto settings all come from it.
            _UserData = ReadConfig(ConfigPath, Storeroom, out connString, out logDir, out cacheDir, out businessConfigDir, out _ConfigExchangeFile, out personalDataKeyPassword, out cfgManager, out _warehouseInfo);
            if (_warehouseInfo != null)
                DataStore = new DataStoreInfo(_warehouseInfo.DBServerName, _warehouseInfo.DBName, _warehouseInfo.ShopName);
            // InitBusinessCore already stores the new core in _BusinessCore. The assignment here
            // stores the same object again.
            _BusinessCore = InitBusinessCore(connString, businessConfigDir, logDir, cacheDir, personalDataKeyPassword, cfgManager, exchMethod);
            // The core carries the same ExchangerID that names this run's folders, is written as
            // the protocol ID element and is sent to sp_Exch_create_protocol.
            _BusinessCore.ExchangeID = _UserData.ExchangerID;
            // Copied from the UseClientIDForImportTables configuration key, which ReadConfig reads
            // with false as the fallback.
            _BusinessCore.UseClientIDForImportTables = _UserData.ConfigTable.UseClientIDForImportTables;
            // The session-id constructor connects to an existing session before the transporter is
            // created. The user/password constructor logs in after building the import error
            // table.
            ConnectionCore(SessionID);
            datatransfer = InitTransporter();
            _ImportErrorTable = new ImportErrorTable(_BusinessCore, _UserData.ExchangerID);
            // Registered last, once the session is established.
            _BusinessCore.RegisterDBSessionContext();
        }

        /// <summary>
        /// Constructor of exchanger - Windows application
        /// </summary>
        /// <param name="ConfigPath"></param>
        /// <param name="Storeroom"></param>
        /// <param name="User"></param>
        /// <param name="Password"></param>
        /// <param name="exchMethod"></param>
        public MainExchanger(string ConfigPath, string Storeroom, string User, string Password, EnumExchangeMethod exchMethod)
        {
            SecureCommunicationManager.Init();

            string connString;
            string logDir;
            string cacheDir;
            string businessConfigDir;
            string personalDataKeyPassword;
            ConfigManager cfgManager;
            _UserData = ReadConfig(ConfigPath, Storeroom, out connString, out logDir, out cacheDir, out businessConfigDir, out _ConfigExchangeFile, out personalDataKeyPassword, out cfgManager, out _warehouseInfo);
            if (_warehouseInfo != null)
                DataStore = new DataStoreInfo(_warehouseInfo.DBServerName, _warehouseInfo.DBName, _warehouseInfo.ShopName);
            _BusinessCore = InitBusinessCore(connString, businessConfigDir, logDir, cacheDir, personalDataKeyPassword, cfgManager, exchMethod);
            _BusinessCore.ExchangeID = _UserData.ExchangerID;
            _BusinessCore.UseClientIDForImportTables = _UserData.ConfigTable.UseClientIDForImportTables;
            _ImportErrorTable = new ImportErrorTable(_BusinessCore, _UserData.ExchangerID);
            // If Login throws, the exception leaves the constructor, and the transporter and
            // session context are never set up.
            LoginToCore(User, Password);
            datatransfer = InitTransporter();
            _BusinessCore.RegisterDBSessionContext();
        }

        #region Read configuration

        /// <summary>
        /// Convenience overload that keeps only the UserData. It still has every side effect of the
        /// full overload: it creates the log, cache and data folders, and on first use it writes a
        /// new NestID back into the configuration file.
        /// </summary>
        public static UserData ReadConfig(string configPath, string storeroom)
        {            
            string connstring;
            string logDir;
            string cacheDir;
            string businessConfigDir;
            string configExchangeFile;
            string personalDataKeyPassword;          
            WarehouseInfo warehouseInfo;


            return ReadConfig(configPath, storeroom, out connstring, out logDir, out cacheDir, out businessConfigDir, out configExchangeFile, out personalDataKeyPassword, out warehouseInfo);
        }

        /// <summary>
        /// Read configuration from configPath for storeroom
        /// </summary>
        /// <param name="configPath"></param>
        /// <param name="storeroom"></param>
        /// <param name="connstring"></param>
        /// <param name="logDir"></param>
        /// <param name="cacheDir"></param>
        /// <param name="configExchangeFile"></param>
        /// <param name="personalDataKeyPassword"></param>
        /// <param name="warehouseInfo"></param>
        /// <returns></returns>
        public static UserData ReadConfig(string configPath, string storeroom, out string connstring, out string logDir, out string cacheDir, out string configDir, out string configExchangeFile, out string personalDataKeyPassword, out WarehouseInfo warehouseInfo)
        {
            ConfigManager cfgManager;           
            // Passes straight through to the full overload and drops the ConfigManager it returns.
            return ReadConfig(configPath,storeroom,out connstring,out logDir,out  cacheDir,out configDir, out configExchangeFile, out personalDataKeyPassword, out cfgManager, out warehouseInfo);
        }

        /// <summary>
        /// Read configuration from configPath for storeroom
        /// </summary>
        /// <param name="configPath"></param>
        /// <param name="storeroom"></param>
        /// <param name="connstring"></param>
        /// <param name="logDir"></param>
        /// <param name="cacheDir"></param>
        /// <param name="businessConfigDir"></param>
        /// <param name="configExchangeFile"></param>
        /// <param name="personalDataKeyPassword"></param>
        /// <param name="configManager">cfg configManager-outer http://msdn.microsoft.com/en-us/library/ttw7t8t6.aspx</param>
        /// <param name="warehouseInfo"></param>
        /// <returns></returns>
        public static UserData ReadConfig(string configPath, string storeroom, out string connstring, out string logDir, out string cacheDir, out string businessConfigDir, out string configExchangeFile, out string personalDataKeyPassword, out ConfigManager configManager, out WarehouseInfo warehouseInfo)
        {
            // Reads in this order: general exchange options, the storeroom's database section, the
            // local folders, NestID, the exchange configuration path, the data folder, a new
            // ExchangerID, and finally the optional connection section. It throws and returns
            // nothing if LoadConfig fails or the storeroom is not numeric.
            LocalPaths localPaths = new LocalPaths();
            
            ConfigManager cfgManager = new ConfigManager();
            configManager = cfgManager;          
            UserData userData = new UserData(new ConfigTable());
            // The version is cached for the whole process by GetManagerVersion, so every UserData
            // built here gets the same value.
            userData.ManagerVersion = MainExchanger.GetManagerVersion();
            userData.ClientComputerName = MainExchanger.GetComputerName();
            userData.ClientUserName = MainExchanger.GetUserName();
            
            // Loaded after the client details are filled in and before any value is read. A load
            // failure propagates out of ReadConfig.
            cfgManager.LoadConfig(configPath);

            // Read first because every later folder check and folder creation in this method
            // passes the flag. true is passed as the fallback to ConvertToBool, as it is for
            // OptimizeFilesUpload below.
            userData.AllowLongPathNames = StaticFunctions.ConvertToBool(cfgManager.ReadValue("Shop.Exchange.Config", "AllowLongPathNames"), true);

            // The OptimizeFilesUpload key fills UploadFilesConcurrently, which GetActionList
            // checks before choosing the combined export-and-import path for CATALOGUE uploads.
            userData.UploadFilesConcurrently = StaticFunctions.ConvertToBool(cfgManager.ReadValue("Shop.Exchange.Config", "OptimizeFilesUpload"), true);
            
            string scurrentValue = cfgManager.ReadValue("Shop.Exchange.Config", "ImportPagingEnabled");
            // Accepts "1" or "true" in any letter case. Any other value leaves the paging option
            // unset.
            if (!string.IsNullOrEmpty(scurrentValue) && (scurrentValue == "1" || scurrentValue.ToLower() == "true"))
                userData.ActionParams["ImportPagingEnabled"] = true;

            // For example, "500" stores 500 in ActionParams, while "abc" or a missing value adds
            // no entry, because int.TryParse returns false for null and for non-numeric text.
            scurrentValue = cfgManager.ReadValue("Shop.Exchange.Config", "ImportChangeLimitCount");
            int nCount;
            // Set only for a value that parses as an integer.
            if (int.TryParse(scurrentValue, out nCount))
                userData.ActionParams["ImportChangeLimitCount"] = nCount;

            // For storeroom "3" the section is Shop.DatabaseLayer.ConnectionString.3. The
            // connection string, server, database, shop name and key password are all read from
            // it.
            string sNode = "Shop.DatabaseLayer.ConnectionString." + storeroom;

            // Passed on to the DBEngine constructor in InitBusinessCore.
            personalDataKeyPassword = cfgManager.ReadValue(sNode, "PersonalDataKeyPassword");

            // GetConnectionString receives the whole section name built above, not the bare
            // storeroom id.
            connstring = GetConnectionString(cfgManager, sNode);
            string dbserverName = cfgManager.ReadValue(sNode, "SQLSERVER");
            string dbName = cfgManager.ReadValue(sNode, "DATABASENAME");
            string shopName = cfgManager.ReadValue(sNode, "ShopName");
            // The storeroom must be a numeric string, or this throws a FormatException.
            int warehouseId = int.Parse(storeroom);

            // The parsed storeroom number becomes the warehouse id. The constructors turn this
            // object into DataStore.
            warehouseInfo = new WarehouseInfo(warehouseId, dbserverName, dbName, shopName);

            Hashtable dirs = cfgManager.ReadValues("Shop.Directories");

            // The log and cache folders come from LocalPaths, not from the configuration file, and
            // are created when missing.
            logDir = localPaths.LogDir;
           
            if (!DirectoryFunctions.Exists(logDir, userData.AllowLongPathNames))             
                DirectoryFunctions.CreateDirectory(logDir, userData.AllowLongPathNames);

            cacheDir = localPaths.CacheRootDir;
          
            if (!DirectoryFunctions.Exists(cacheDir, userData.AllowLongPathNames))             
                DirectoryFunctions.CreateDirectory(cacheDir, userData.AllowLongPathNames);
            
            // A missing key keeps UseClientIDForImportTables false, which the constructors then
            // copy to the business core.
            userData.ConfigTable.UseClientIDForImportTables = StaticFunctions.BoolFromString(cfgManager.ReadValue("Shop.Exchange.Config", "UseClientIDForImportTables"), false);
            // A drive-rooted value such as C:\cfg does not start with a backslash, so it goes
            // through Path.Combine. Path.Combine returns a rooted second argument unchanged, so it
            // stays C:\cfg, while a value like cfg becomes <install root>\cfg.
            businessConfigDir = cfgManager.ReadValue("Shop.Directories.BusinessCore", "Config");

            // Relative paths, meaning those without a leading backslash, are resolved against the
            // installation root.
            if (!businessConfigDir.StartsWith("\\"))
                businessConfigDir = Path.Combine(InshopInstaller.GetRoot(), businessConfigDir);

            userData.ConfigTable.NestID = cfgManager.ReadValue("Shop.Exchange.Config", "NestID");
            // On first run a NestID is generated and saved back to the config file, so later runs
            // reuse the same id.
            if (userData.ConfigTable.NestID == String.Empty)
            {
                userData.ConfigTable.NestID = Guid.NewGuid().ToString();
                cfgManager.WriteValue("Shop.Exchange.Config", "NestID", userData.ConfigTable.NestID);
                cfgManager.SaveConfig(configPath);
            }
            // Resolved by the same rule as the business configuration folder, so a relative value
            // is placed under the installation root.
            configExchangeFile = cfgManager.ReadValue("Shop.Exchange.Config", "ConfigFile");

            if (!configExchangeFile.StartsWith("\\"))
                configExchangeFile = Path.Combine(InshopInstaller.GetRoot(), configExchangeFile);

            // The configured data folder is combined with LocalPaths.LocalUserData, unless the
            // configured value is itself rooted, in which case Path.Combine returns it as given.
            // The per-run in and out folders are built under it.
            userData.ConfigTable.DataDir = Path.Combine(localPaths.LocalUserData, cfgManager.ReadValue("Shop.Exchange.Config", "DataDir"));

            if (!DirectoryFunctions.Exists(userData.ConfigTable.DataDir, userData.AllowLongPathNames))
                DirectoryFunctions.CreateDirectory(userData.ConfigTable.DataDir, userData.AllowLongPathNames);
            
            // A fresh ExchangerID is made for every configuration read. It names this run's in and
            // out directories locally and on the server.
            userData.ExchangerID = System.Guid.NewGuid().ToString();
            
            // The connection section is optional. Without it, the FTP, WWW, server credential and
            // proxy settings keep the defaults of the new ConfigTable and UserData.
            if (cfgManager.SectionExists("Shop.Connection."+ storeroom))
            {
                dirs = cfgManager.ReadValues("Shop.Connection." + storeroom);
                userData.ConfigTable.FtpAddress = ((string)dirs["FtpAddress"]).StartsWith("ftp://") ? ((string)dirs["FtpAddress"] + "/inshop") : "ftp://" + ((string)dirs["FtpAddress"]) + "/inshop";                
                userData.ConfigTable.FtpEnabled = StaticFunctions.BoolFromString((string)dirs["FtpIsEnabled"]);
                userData.ConfigTable.FtpUID = (string)dirs["FtpUser"];
                userData.ConfigTable.FtpPassword = (string)dirs["FtpPassword"];
                if (dirs.ContainsKey("FTPSIsEnabled"))
                    userData.ConfigTable.FTPSIsEnabled = StaticFunctions.BoolFromString((string)dirs["FTPSIsEnabled"]);
                if (dirs.ContainsKey("HTTPSIsEnabled"))
                    userData.ConfigTable.HTTPSIsEnabled = StaticFunctions.BoolFromString((string)dirs["HTTPSIsEnabled"]);
                userData.ConfigTable.WWWAddress = ((string)dirs["WWWAddress"]).StartsWith("http://") ? ((string)dirs["WWWAddress"]) : "http://" + ((string)dirs["WWWAddress"]);
                if (userData.ConfigTable.HTTPSIsEnabled)
                {
                    userData.ConfigTable.WWWAddress = userData.ConfigTable.WWWAddress.Replace("http:", "https:");
                }
                // These server credentials can be overwritten afterwards by the constructors that
                // take ServerUser and ServerPassword arguments.
                userData.ServerPassword = (string)dirs["ServerPassword"];
                userData.ServerUser = (string)dirs["ServerUser"];

                // Each optional key below is applied only when present, so absent keys keep the
                // ProxySettings defaults.
                if (dirs.ContainsKey("PassiveMode"))
                    userData.ConfigTable.PassiveMode = StaticFunctions.BoolFromString(dirs["PassiveMode"].ToString());

                // An empty value keeps the current default. A non-numeric value makes int.Parse
                // throw.
                if (dirs.ContainsKey("ProxyMode"))
                    userData.ConfigTable.ProxySettings.ProxyMode = (ProxyModeEnum)StringToInt32(dirs["ProxyMode"].ToString(), (int)userData.ConfigTable.ProxySettings.ProxyMode);

                if (dirs.ContainsKey("ProxyCredentialsMode"))
                    userData.ConfigTable.ProxySettings.ProxyCredentialsMode = (ProxyCredentialsModeEnum)StringToInt32(dirs["ProxyCredentialsMode"].ToString(), (int)userData.ConfigTable.ProxySettings.ProxyCredentialsMode);

                if (dirs.ContainsKey("WwwProxyHost"))
                    userData.ConfigTable.ProxySettings.WwwProxyHost = dirs["WwwProxyHost"].ToString();

                // An empty value keeps the current port, and "3128" sets 3128. StringToInt32
                // throws FormatException for any other non-numeric text, which ends ReadConfig.
                if (dirs.ContainsKey("WwwProxyPort"))
                    userData.ConfigTable.ProxySettings.WwwProxyPort = StringToInt32(dirs["WwwProxyPort"].ToString(), userData.ConfigTable.ProxySettings.WwwProxyPort);

                if (dirs.ContainsKey("FtpProxyHost"))
                    userData.ConfigTable.ProxySettings.FtpProxyHost = dirs["FtpProxyHost"].ToString();

                if (dirs.ContainsKey("FtpProxyPort"))
                    userData.ConfigTable.ProxySettings.FtpProxyPort = StringToInt32(dirs["FtpProxyPort"].ToString(), userData.ConfigTable.ProxySettings.FtpProxyPort);

                if (dirs.ContainsKey("ProxyUsername"))
                    userData.ConfigTable.ProxySettings.ProxyUsername = dirs["ProxyUsername"].ToString();

                if (dirs.ContainsKey("ProxyPassword"))
                    userData.ConfigTable.ProxySettings.ProxyPassword = dirs["ProxyPassword"].ToString();

                if (dirs.ContainsKey("ProxyDomain"))
                    userData.ConfigTable.ProxySettings.ProxyDomain = dirs["ProxyDomain"].ToString();

                if (dirs.ContainsKey("FtpProxyEnabled"))
                    userData.ConfigTable.ProxySettings.FtpProxyEnabled = StaticFunctions.BoolFromString(dirs["FtpProxyEnabled"].ToString());

                // The proxy objects are rebuilt only after every setting above has been applied.
                userData.ConfigTable.ProxySettings.RebuildWWWProxy();
                userData.ConfigTable.ProxySettings.RebuildFTPProxy();
            }
            return userData;
        }

        #endregion

        /// <summary>
        /// Static, so after a successful read the version is fetched at most once per process, and
        /// the cached value is shared by every instance.
        /// </summary>
        private static string _ManagerVersionID = null;
        /// <summary>
        /// Supplies UserData.ManagerVersion and the version passed to both ProtocolWriter
        /// constructors.
        /// </summary>
        internal static string GetManagerVersion()
        {
            // Read once from Manager.exe next to this assembly and cached. Any failure caches
            // "UNKNOWN" for the whole process.
            if (_ManagerVersionID == null)
            {
                try
                {
                    string MyPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
                    MyPath = Path.GetDirectoryName(MyPath);
                    MyPath = Path.Combine(MyPath, "Manager.exe");
                    // GetAssemblyName reads the manifest of the file without loading it for
                    // execution. A missing file, or one that is not an assembly, throws and ends
                    // in the catch below.
                    System.Reflection.AssemblyName MyName = System.Reflection.AssemblyName.GetAssemblyName(MyPath);
                    _ManagerVersionID = MyName.Version.ToString();                   
                }
                catch
                {
                    _ManagerVersionID = "UNKNOWN";
                }
            }
            return _ManagerVersionID;
        }

        /// <summary>
        /// The identity of the current thread, including an impersonated identity when
        /// impersonation is active, stored as UserData.ClientUserName.
        /// </summary>
        private static string GetUserName()
        {
            return WindowsIdentity.GetCurrent().Name;
        }

        /// <summary>
        /// The NetBIOS name of the local computer, stored as UserData.ClientComputerName.
        /// </summary>
        private static string GetComputerName()
        {
            return Environment.MachineName;
        }

        /// <summary>
        /// Returns the default for null or empty input. Any other non-integer input throws.
        /// </summary>
        private static int StringToInt32(string S, int Default)
        {
            // StringToInt32("", 8080) returns 8080, and StringToInt32("3128", 8080) returns 3128.
            // " 12 " also parses, since int.Parse accepts surrounding white space.
            if (string.IsNullOrEmpty(S))
                return Default;
            else
                return int.Parse(S); 
        }

        /// <summary>
        /// Creates Output directory with generated path
        /// </summary>
        /// <returns></returns>
        public string CreateOutputDirectory()
        {
            // Builds DataDir\out\<ExchangerID>, the same folder the upload methods compute. It
            // only returns the path and does not store it in UserData.OutputDir.
            string Output = System.IO.Path.Combine(_UserData.ConfigTable.DataDir, "out");
            Output = System.IO.Path.Combine(Output, _UserData.ExchangerID);          
            DirectoryFunctions.CreateDirectory(Output, _UserData.AllowLongPathNames);
            return Output;
        }

        /// <summary>
        /// Creates Input directory with generated path
        /// </summary>
        /// <returns></returns>
        public string CreateInputDirectory()
        {
            // Builds DataDir\in\<ExchangerID>, matching the LocalInDir used by the download
            // methods. The path is returned, not stored in UserData.
            string Input = Path.Combine(_UserData.ConfigTable.DataDir, "in");
            Input = Path.Combine(Input, _UserData.ExchangerID);           
            DirectoryFunctions.CreateDirectory(Input, _UserData.AllowLongPathNames);
            return Input;
        }

        /// <summary>
        /// Generates import table
        /// </summary>
        /// <param name="exchCfg"></param>
        /// <returns></returns>
        private List<ImportObjectTable> CreateImportObjectTable(ExchangeConfig exchCfg)
        {
            // One entry per child node of the configuration element, in document order, each named
            // after its node. Enumerating an XmlNode visits every child node, so comment nodes
            // would also become entries.
            List<ImportObjectTable> Table = new List<ImportObjectTable>(exchCfg.Configuration.ChildNodes.Count);
            foreach (XmlNode node in exchCfg.Configuration)
            {
                Table.Add(new ImportObjectTable(node.Name));
            }
            return Table;
        }

        /// <summary>
        /// Job methods call SendActionListToClient only when this event has a subscriber. Without
        /// one, actions keep the Guid they were built with and OnActionsCreated is not raised.
        /// </summary>
        public event BeforeAction OnBeforeAction;

        /// <summary>
        /// Needs an OnBeforeAction subscriber, which must return at least one Guid per action,
        /// matched by index. A shorter array throws IndexOutOfRangeException.
        /// </summary>
        private void SendActionListToClient(List<BaseExchangeAction> actions)
        {
            // Runs on the caller's thread before RunWorkerAsync, so every Guid is in place before
            // the first action reports progress.
            System.Collections.ArrayList stringActions = new System.Collections.ArrayList();
            Guid[] guids;
            for (int i = 0; i < actions.Count; i++)
            {
                stringActions.Add(actions[i].GetType().Name);
            }
            // With several subscribers, the out array comes from the last handler invoked, because
            // each handler writes to the same out variable.
            OnBeforeAction((string[])stringActions.ToArray(typeof(string)), out guids);
            for (int i = 0; i < actions.Count; i++)
            {
                actions[i].Guid = guids[i];
            }
            // Raised after the Guids are assigned, so the ActionInfo entries built in
            // ActionsCreatedEventArgs carry them.
            if (OnActionsCreated != null)
            {
                ActionsCreatedEventArgs args = new ActionsCreatedEventArgs(actions);
                OnActionsCreated(this, args);
            }
        }

        /// <summary>
        /// Prenasi suborov na server
        /// </summary>
        public void UploadToServer()
        {
            // Uses the WithPictures value currently held in UserData, which an earlier job may
            // have changed.
            UploadToServer(_UserData.WithPictures);
        }

        /// <summary>
        /// Odstrani zaostale adresare
        /// </summary>
        private void DeleteOldDirectories()
        {
            // Runs at the start of several jobs. Candidate folders match *-*-*, the shape of an
            // ExchangerID, and a folder is removed only when it was created more than a day ago,
            // so recent folders are kept. Example: with 12 folders under in and 2 under out, both
            // lists are scanned, and each folder older than 24 hours is deleted.
            if (!string.IsNullOrEmpty(_UserData.ConfigTable.DataDir))
            {
                string fin = Path.Combine(_UserData.ConfigTable.DataDir, "in");
                string fout = Path.Combine(_UserData.ConfigTable.DataDir, "out");

                string[] dirs1 = GetDirsForDeletion(fin);
                string[] dirs2 = GetDirsForDeletion(fout);


                if (Math.Max(dirs1.Length, dirs2.Length) >= MIN_OLD_DIRECTORIES_TO_DELETE)
                {
                    foreach (string dir1 in dirs1)
                    {
                        string fullpath = Path.Combine(fin, dir1);
                        System.IO.DirectoryInfo di = new DirectoryInfo(fullpath);
                        // Compares against the local clock: a folder created 23 hours ago is kept,
                        // and one created 25 hours ago is removed.
                        if (di.CreationTime < DateTime.Now.AddDays(-1))
                        {
                            try
                            {
                                // Recursive delete. Any exception, such as a file still held open,
                                // is swallowed, so the new job starts regardless.
                                DirectoryFunctions.Delete(fullpath, true, _UserData.AllowLongPathNames);
                            }
                            catch (System.Exception)
                            {
                                //lebo je zamknuty, alebo zakazany zaciatok exchange chyba kedze nebudu odstraneny vsetky zastare priecinky                      
                            }
                        }
                    }

                    // Same age rule, applied to the out folder.
                    foreach (string dir2 in dirs2)
                    {
                        string fullpath = Path.Combine(fout, dir2);
                        System.IO.DirectoryInfo di = new DirectoryInfo(fullpath);
                        if (di.CreationTime < DateTime.Now.AddDays(-1))
                        {
                            try
                            {
                                DirectoryFunctions.Delete(fullpath, true, _UserData.AllowLongPathNames);
                            }
                            catch (System.Exception)
                            {
                                //lebo je zamknuty, alebo zakazany zaciatok exchange chyba kedze nebudu odstraneny vsetky zastare priecinky
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// A missing folder is created and reported as empty. Because Path.Combine returns its
        /// second argument when that argument is rooted, the caller builds the right path whether
        /// names or full paths come back.
        /// </summary>
        private string[] GetDirsForDeletion(string Path)
        {
            if (DirectoryFunctions.Exists(Path, _UserData.AllowLongPathNames))
                return DirectoryFunctions.GetDirectories(Path, "*-*-*", System.IO.SearchOption.TopDirectoryOnly, _UserData.AllowLongPathNames);
            else
            {
                DirectoryFunctions.CreateDirectory(Path, _UserData.AllowLongPathNames);
                return new string[] { };
            }
        }
        /// <summary>
        /// These return the relative remote roots. Callers append the ExchangerID and, for zip
        /// folders, \zip.
        /// </summary>
        public static string GetRemoteImportsDir()
        {
            return REMOTEIMPORTSDIR;
        }
        public static string GetRemoteInDir()
        {
            return REMOTEINDIR;
        }
        public static string GetRemoteOutDir()
        {
            return REMOTEOUTDIR;
        }


        /// <summary>
        /// Prenasi celu databazi serverovych dat na server
        /// </summary>
        public void UploadStoreToServer()
        {
            // Sets WithPictures to false in the shared UserData. The value stays false for later
            // jobs that read it, such as the parameterless UploadToServer.
            DeleteOldDirectories();
            _UserData.WithPictures = false;
            _UserData.ExchangeDirect = (int)EnumExchangeDirect.UPLOAD;

            // Builds DataDir\out\<ExchangerID> and its zip subfolder. Both are created below,
            // before the configuration is loaded.
            _UserData.OutputDir = Path.Combine(_UserData.ConfigTable.DataDir, "out");
            _UserData.OutputDir = Path.Combine(_UserData.OutputDir, _UserData.ExchangerID);
            _UserData.ZipOutputDir = Path.Combine(_UserData.OutputDir, "zip");

            // Server paths are relative to the remote working folder and end with this run's
            // ExchangerID. The zip folder sits beneath it.
            string RemoteInDir = _UserData.RemoteInDir = Path.Combine(GetRemoteInDir(), _UserData.ExchangerID);
            // Plain string concatenation, giving for example ..\Inshop_Data\in\<ExchangerID>\zip.
            _UserData.RemoteZipInDir = _UserData.RemoteInDir + "\\zip";

            DirectoryFunctions.CreateDirectory(_UserData.OutputDir, _UserData.AllowLongPathNames);
            DirectoryFunctions.CreateDirectory(_UserData.ZipOutputDir, _UserData.AllowLongPathNames);

            ExchangeConfig exchCfg = null;
            // An empty or null ExportXmlDocument falls back to the exchange config file filtered
            // by ExportType.
            if (!String.IsNullOrEmpty(_UserData.ExportXmlDocument))
                exchCfg = new ExchangeConfig(_UserData.ExportXmlDocument);
            else
                exchCfg = new ExchangeConfig(_ConfigExchangeFile, _UserData.ExportType);

            // The chain is export, upload, remote import, pregeneration and a finishing step that
            // skips the IS object update, as built in GetActionList.
            List<BaseExchangeAction> ActionList = GetActionList(EnumExchangeMethod.UploadStoreToServer, exchCfg);

            // Every job creates a new worker. InitProtocol and InitProtocolSec open the protocol
            // files now, on the caller's thread, and DoWork closes them. Handlers are attached
            // before RunWorkerAsync, so no report is lost.
            processWorker = new ProcessBackgroundWorker();
            processWorker.ProtocolWriter = InitProtocol(EnumExchangeMethod.UploadStoreToServer);
            processWorker.ProtocolWriterSec = InitProtocolSec(EnumExchangeMethod.UploadStoreToServer);

            processWorker.WorkerReportsProgress = true;
            // CancelAsyncOperation calls CancelAsync, which a BackgroundWorker accepts only when
            // WorkerSupportsCancellation is true.
            processWorker.WorkerSupportsCancellation = true;

            processWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(processWorker_RunWorkerCompleted);
            processWorker.ProgressChanged += new ProgressChangedEventHandler(processWorker_ProgressChanged);
            processWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(processWorker_DoWork);
            if (OnBeforeAction != null)
                SendActionListToClient(ActionList);
            // Returns at once. The result arrives through onExchangeCompleted after
            // processWorker_RunWorkerCompleted runs. This method does not set _ActionRuning.
            processWorker.RunWorkerAsync(ActionList);
        }

        /// <summary>
        /// Prenasi suborov na server
        /// </summary>
        /// <param name="WithPictures">S obrazkami True/False</param>
        public void UploadToServer(bool WithPictures)
        {
            // Raised synchronously on the caller's thread, before any folder work.
            if (OnDebug != null) OnDebug(this, new DebugEventArgs() { Message = "UploadToServer starting" });
            DeleteOldDirectories();
            _UserData.WithPictures = WithPictures;
            _UserData.ExchangeDirect = (int)EnumExchangeDirect.UPLOAD;

            _UserData.OutputDir = Path.Combine(_UserData.ConfigTable.DataDir, "out");
            _UserData.OutputDir = Path.Combine(_UserData.OutputDir, _UserData.ExchangerID);
            _UserData.ZipOutputDir = Path.Combine(_UserData.OutputDir, "zip");

            string RemoteInDir = _UserData.RemoteInDir = Path.Combine(GetRemoteInDir(), _UserData.ExchangerID);
            _UserData.RemoteZipInDir = _UserData.RemoteInDir + "\\zip";

            DirectoryFunctions.CreateDirectory(_UserData.OutputDir, _UserData.AllowLongPathNames);
            DirectoryFunctions.CreateDirectory(_UserData.ZipOutputDir, _UserData.AllowLongPathNames);

            ExchangeConfig exchCfg = null;
            // Here only the empty string selects the configuration file. A null ExportXmlDocument
            // takes the first branch and is passed to ExchangeConfig as it is.
            if (_UserData.ExportXmlDocument != String.Empty)
                exchCfg = new ExchangeConfig(_UserData.ExportXmlDocument);
            else
                exchCfg = new ExchangeConfig(_ConfigExchangeFile, _UserData.ExportType);

            // The UploadToRemote chain depends on UploadFilesConcurrently, ExportType,
            // ExchangeMode and WithPictures. GetActionList builds one of two variants from these.
            List<BaseExchangeAction> ActionList = GetActionList(EnumExchangeMethod.UploadToRemote, exchCfg);

            processWorker = new ProcessBackgroundWorker();
            processWorker.ProtocolWriter = InitProtocol(EnumExchangeMethod.UploadToRemote);
            processWorker.ProtocolWriterSec = InitProtocolSec(EnumExchangeMethod.UploadToRemote);

            processWorker.WorkerReportsProgress = true;
            processWorker.WorkerSupportsCancellation = true;

            processWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(processWorker_RunWorkerCompleted);
            processWorker.ProgressChanged += new ProgressChangedEventHandler(processWorker_ProgressChanged);
            processWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(processWorker_DoWork);
            if (OnBeforeAction != null)
                SendActionListToClient(ActionList);
            processWorker.RunWorkerAsync(ActionList);
        }

        /// <summary>
        /// Writes the export to DataDir\out\&lt;ExchangerID&gt; only. No zip folder or remote path
        /// is set, and the protocol stays on disk.
        /// </summary>
        public void OnlyExportFromDB()
        {
            DeleteOldDirectories();
            
            _UserData.ExchangeDirect = (int)EnumExchangeDirect.UPLOAD;
            _UserData.OutputDir = Path.Combine(_UserData.ConfigTable.DataDir, "out");
            _UserData.OutputDir = Path.Combine(_UserData.OutputDir, _UserData.ExchangerID);

           
            DirectoryFunctions.CreateDirectory(_UserData.OutputDir, _UserData.AllowLongPathNames);

            
            ExchangeConfig exchCfg;
            if (_UserData.ExportXmlDocument != String.Empty)
                exchCfg = new ExchangeConfig(_UserData.ExportXmlDocument);
            else
                exchCfg = new ExchangeConfig(_ConfigExchangeFile, _UserData.ExportType);

            // The LocalExportAction chain adds XSL transforms, CSV conversion and file export,
            // depending on UserData.
            List<BaseExchangeAction> ActionList = GetActionList(EnumExchangeMethod.LocalExportAction, exchCfg);

            processWorker = new ProcessBackgroundWorker();
            processWorker.ProtocolWriter = InitProtocol(EnumExchangeMethod.LocalExportAction);
            processWorker.ProtocolWriterSec = InitProtocolSec(EnumExchangeMethod.LocalExportAction);

            // Local-only jobs keep their protocol on disk and never write it to the database.
            processWorker.WriteProtocolToDbEnabled = false;
            processWorker.WorkerReportsProgress = true;
            processWorker.WorkerSupportsCancellation = true;

            processWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(processWorker_RunWorkerCompleted);
            processWorker.ProgressChanged += new ProgressChangedEventHandler(processWorker_ProgressChanged);
            processWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(processWorker_DoWork);
            if (OnBeforeAction != null)
                SendActionListToClient(ActionList);
            // Marked as running only here, just before the start. processWorker_RunWorkerCompleted
            // clears the flag.
            _ActionRuning = true;
            processWorker.RunWorkerAsync(ActionList);
        }

        /// <summary>
        /// Prenasi suborov zo servera
        /// </summary>
        public void DownloadFromServer()
        {
            // Uses the WithPictures value currently held in UserData.
            DownloadFromServer(_UserData.WithPictures);
        }

        /// <summary>
        /// Testuje pripojenie k serveru
        /// </summary>
        public void TestConnection()
        {
            // Runs a single TestConnectionAction. No folders or configuration are needed, so null
            // is passed as the ExchangeConfig.
            DeleteOldDirectories();
            
            List<BaseExchangeAction> ActionList = GetActionList(EnumExchangeMethod.TestConnection, null);

            processWorker = new ProcessBackgroundWorker();
            processWorker.ProtocolWriter = InitProtocol(EnumExchangeMethod.TestConnection);
            processWorker.ProtocolWriterSec = InitProtocolSec(EnumExchangeMethod.TestConnection);

            processWorker.WorkerReportsProgress = true;
            processWorker.WorkerSupportsCancellation = true;

            processWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(processWorker_RunWorkerCompleted);
            processWorker.ProgressChanged += new ProgressChangedEventHandler(processWorker_ProgressChanged);
            processWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(processWorker_DoWork);
            if (OnBeforeAction != null)
                SendActionListToClient(ActionList);
            processWorker.RunWorkerAsync(ActionList);
        }

        /// <summary>
        /// Test FTP connection
        /// </summary>
        public void TestFTP()
        {
            DeleteOldDirectories();

            // TestConnectionAction is built with true here and with false in TestConnection. It is
            // the only action of this job.
            List<BaseExchangeAction> ActionList = GetActionList(EnumExchangeMethod.TestFTP, null);

            processWorker = new ProcessBackgroundWorker();
            processWorker.ProtocolWriter = InitProtocol(EnumExchangeMethod.TestFTP);
            processWorker.ProtocolWriterSec = InitProtocolSec(EnumExchangeMethod.TestFTP);

            processWorker.WorkerReportsProgress = true;
            processWorker.WorkerSupportsCancellation = true;

            processWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(processWorker_RunWorkerCompleted);
            processWorker.ProgressChanged += new ProgressChangedEventHandler(processWorker_ProgressChanged);
            processWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(processWorker_DoWork);
            if (OnBeforeAction != null)
                SendActionListToClient(ActionList);
            processWorker.RunWorkerAsync(ActionList);
        }

        /// <summary>
        /// Pouziva sa na upravu dat a vlastnu syncronizaciu databazy
        /// </summary>
        public void DataTransformation()
        {
            // Starts without clearing old folders or setting any paths. The single
            // XslTransformAction works with whatever UserData already holds.
            List<BaseExchangeAction> ActionList = GetActionList(EnumExchangeMethod.DataTransformation, null);

            processWorker = new ProcessBackgroundWorker();
            processWorker.ProtocolWriter = InitProtocol(EnumExchangeMethod.DataTransformation);
            processWorker.ProtocolWriterSec = InitProtocolSec(EnumExchangeMethod.DataTransformation);

            processWorker.WorkerReportsProgress = true;
            processWorker.WorkerSupportsCancellation = true;

            processWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(processWorker_RunWorkerCompleted);
            processWorker.ProgressChanged += new ProgressChangedEventHandler(processWorker_ProgressChanged);
            processWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(processWorker_DoWork);
            if (OnBeforeAction != null)
                SendActionListToClient(ActionList);
            processWorker.RunWorkerAsync(ActionList);
        }

        /// <summary>
        /// Uplne prejde vsetky kategorie a preposle spravu pre subscrpibnutych pouzivatelov
        /// </summary>
        public void CompleteMailing()
        {
            // GetActionList sets UserData.CompleteMailing to true for this method, and the flag
            // stays set afterwards.
            List<BaseExchangeAction> ActionList = GetActionList(EnumExchangeMethod.CompleteMalling, null);

            processWorker = new ProcessBackgroundWorker();
            processWorker.ProtocolWriter = InitProtocol(EnumExchangeMethod.CompleteMalling);
            processWorker.ProtocolWriterSec = InitProtocolSec(EnumExchangeMethod.CompleteMalling);

            processWorker.WorkerReportsProgress = true;
            processWorker.WorkerSupportsCancellation = true;

            processWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(processWorker_RunWorkerCompleted);
            processWorker.ProgressChanged += new ProgressChangedEventHandler(processWorker_ProgressChanged);
            processWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(processWorker_DoWork);
            if (OnBeforeAction != null)
                SendActionListToClient(ActionList);
            processWorker.RunWorkerAsync(ActionList);
        }


        /// <summary>
        /// Koordinuje aukcie na e-shope
        /// </summary>
        public void UploadAuctions()
        {
            // Uses UserData.ExportXmlDocument directly, with no fallback to the configuration
            // file. It creates no folders and only stores the paths in UserData.
            ExchangeConfig exchCfg = new ExchangeConfig(_UserData.ExportXmlDocument);

            _UserData.OutputDir = Path.Combine(_UserData.ConfigTable.DataDir, "out");
            _UserData.OutputDir = Path.Combine(_UserData.OutputDir, _UserData.ExchangerID);
            _UserData.ZipOutputDir = Path.Combine(_UserData.OutputDir, "zip");

            string RemoteInDir = _UserData.RemoteInDir = Path.Combine(GetRemoteInDir(), _UserData.ExchangerID);
            _UserData.RemoteZipInDir = _UserData.RemoteInDir + "\\zip";

            List<BaseExchangeAction> ActionList = GetActionList(EnumExchangeMethod.UploadAuctions, exchCfg);
            processWorker = new ProcessBackgroundWorker();
            processWorker.ProtocolWriter = InitProtocol(EnumExchangeMethod.UploadAuctions);
            processWorker.ProtocolWriterSec = InitProtocolSec(EnumExchangeMethod.UploadAuctions);

            processWorker.WorkerReportsProgress = true;
            processWorker.WorkerSupportsCancellation = true;

            processWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(processWorker_RunWorkerCompleted);
            processWorker.ProgressChanged += new ProgressChangedEventHandler(processWorker_ProgressChanged);
            processWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(processWorker_DoWork);
            if (OnBeforeAction != null)
                SendActionListToClient(ActionList);
            processWorker.RunWorkerAsync(ActionList);
        }

        /// <summary>
        /// Sťahuje aktualne informacie o aukciacia zo vzdialeneho servera
        /// </summary>
        public void DownloadAuctions()
        {
            // The worker is created before the action list here, unlike most jobs, but nothing
            // runs until RunWorkerAsync, so the order has no effect.
            ExchangeConfig exchCfg = new ExchangeConfig(_UserData.ExportXmlDocument);

            processWorker = new ProcessBackgroundWorker();

            // The DOWNLOAD direction and the in and zip paths stay in UserData after the job.
            _UserData.ExchangeDirect = (int)EnumExchangeDirect.DOWNLOAD;
            _UserData.LocalInDir = Path.Combine(_UserData.ConfigTable.DataDir, "in");
            _UserData.LocalInDir = Path.Combine(_UserData.LocalInDir, _UserData.ExchangerID);
            _UserData.LocalZipInDir = Path.Combine(_UserData.LocalInDir, "zip");

            string RemoteOutDir = _UserData.RemoteOutDir = Path.Combine(GetRemoteOutDir(), _UserData.ExchangerID);
            _UserData.RemoteZipOutDir = _UserData.RemoteOutDir + "\\zip";

            List<BaseExchangeAction> ActionList = GetActionList(EnumExchangeMethod.DownloadAuctions, exchCfg);

            processWorker.ProtocolWriter = InitProtocol(EnumExchangeMethod.DownloadAuctions);
            processWorker.ProtocolWriterSec = InitProtocolSec(EnumExchangeMethod.DownloadAuctions);

            processWorker.WorkerReportsProgress = true;
            processWorker.WorkerSupportsCancellation = true;

            processWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(processWorker_RunWorkerCompleted);
            processWorker.ProgressChanged += new ProgressChangedEventHandler(processWorker_ProgressChanged);
            processWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(processWorker_DoWork);
            if (OnBeforeAction != null)
                SendActionListToClient(ActionList);
            processWorker.RunWorkerAsync(ActionList);
        }

        /// <summary>
        /// Downloads new passwords for sql server clients
        /// </summary>
        public void DownloadPasswordHashes()
        {
            ExchangeConfig exchCfg = new ExchangeConfig(_UserData.ExportXmlDocument);

            processWorker = new ProcessBackgroundWorker();

            _UserData.ExchangeDirect = (int)EnumExchangeDirect.DOWNLOAD;
            _UserData.LocalInDir = Path.Combine(_UserData.ConfigTable.DataDir, "in");
            _UserData.LocalInDir = Path.Combine(_UserData.LocalInDir, _UserData.ExchangerID);
            _UserData.LocalZipInDir = Path.Combine(_UserData.LocalInDir, "zip");

            string RemoteOutDir = _UserData.RemoteOutDir = Path.Combine(GetRemoteOutDir(), _UserData.ExchangerID);
            _UserData.RemoteZipOutDir = _UserData.RemoteOutDir + "\\zip";

            // ForcedImportType is set to CHANGES for this import and remains set in UserData for
            // later jobs.
            _UserData.ForcedImportType = (int)EnumImportMode.CHANGES;

            List<BaseExchangeAction> ActionList = GetActionList(EnumExchangeMethod.DownloadPasswordHashes, exchCfg);

            processWorker.ProtocolWriter = InitProtocol(EnumExchangeMethod.DownloadPasswordHashes);
            processWorker.ProtocolWriterSec = InitProtocolSec(EnumExchangeMethod.DownloadPasswordHashes);

            processWorker.WorkerReportsProgress = true;
            processWorker.WorkerSupportsCancellation = true;

            processWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(processWorker_RunWorkerCompleted);
            processWorker.ProgressChanged += new ProgressChangedEventHandler(processWorker_ProgressChanged);
            processWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(processWorker_DoWork);
            if (OnBeforeAction != null)
                SendActionListToClient(ActionList);
            processWorker.RunWorkerAsync(ActionList);
        }

        /// <summary>
        /// Same path setup and forced CHANGES import as DownloadPasswordHashes, with the
        /// DownloadOrder chain.
        /// </summary>
        public void DownloadOrder()
        {
            ExchangeConfig exchCfg = new ExchangeConfig(_UserData.ExportXmlDocument);

            processWorker = new ProcessBackgroundWorker();

            _UserData.ExchangeDirect = (int)EnumExchangeDirect.DOWNLOAD;
            _UserData.LocalInDir = Path.Combine(_UserData.ConfigTable.DataDir, "in");
            _UserData.LocalInDir = Path.Combine(_UserData.LocalInDir, _UserData.ExchangerID);
            _UserData.LocalZipInDir = Path.Combine(_UserData.LocalInDir, "zip");

            string RemoteOutDir = _UserData.RemoteOutDir = Path.Combine(GetRemoteOutDir(), _UserData.ExchangerID);
            _UserData.RemoteZipOutDir = _UserData.RemoteOutDir + "\\zip";

            _UserData.ForcedImportType = (int)EnumImportMode.CHANGES;

            List<BaseExchangeAction> ActionList = GetActionList(EnumExchangeMethod.DownloadOrder, exchCfg);

            processWorker.ProtocolWriter = InitProtocol(EnumExchangeMethod.DownloadOrder);
            processWorker.ProtocolWriterSec = InitProtocolSec(EnumExchangeMethod.DownloadOrder);

            processWorker.WorkerReportsProgress = true;
            processWorker.WorkerSupportsCancellation = true;

            processWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(processWorker_RunWorkerCompleted);
            processWorker.ProgressChanged += new ProgressChangedEventHandler(processWorker_ProgressChanged);
            processWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(processWorker_DoWork);
            if (OnBeforeAction != null)
                SendActionListToClient(ActionList);
            processWorker.RunWorkerAsync(ActionList);
        }

        /// <summary>
        /// Zmaze eviduuce zasielky pre objednavky
        /// </summary>
        public void CancelDeliveringParcelsForOrders()
        {
            // Parcel jobs set local and remote paths in both directions, because their chains
            // first upload a change and then download the server's state back. ExchangeDirect is
            // not set here, so it keeps whatever the previous job left.
            ExchangeConfig exchCfg = new ExchangeConfig(_UserData.ExportXmlDocument);
            processWorker = new ProcessBackgroundWorker();


            _UserData.LocalInDir = Path.Combine(_UserData.ConfigTable.DataDir, "in");
            _UserData.LocalInDir = Path.Combine(_UserData.LocalInDir, _UserData.ExchangerID);
            _UserData.LocalZipInDir = Path.Combine(_UserData.LocalInDir, "zip");

            _UserData.OutputDir = Path.Combine(_UserData.ConfigTable.DataDir, "out");
            _UserData.OutputDir = Path.Combine(_UserData.OutputDir, _UserData.ExchangerID);
            _UserData.ZipOutputDir = Path.Combine(_UserData.OutputDir, "zip");

            _UserData.RemoteInDir = Path.Combine(GetRemoteInDir(), _UserData.ExchangerID);
            _UserData.RemoteZipInDir = _UserData.RemoteInDir + "\\zip";

            _UserData.RemoteOutDir = Path.Combine(GetRemoteOutDir(), _UserData.ExchangerID);
            _UserData.RemoteZipOutDir = _UserData.RemoteOutDir + "\\zip";

            List<BaseExchangeAction> ActionList = GetActionList(EnumExchangeMethod.CancelDeliveringParcels, exchCfg);
            processWorker.ProtocolWriter = InitProtocol(EnumExchangeMethod.CancelDeliveringParcels);
            processWorker.ProtocolWriterSec = InitProtocolSec(EnumExchangeMethod.CancelDeliveringParcels);

            processWorker.WorkerReportsProgress = true;
            processWorker.WorkerSupportsCancellation = true;

            processWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(processWorker_RunWorkerCompleted);
            processWorker.ProgressChanged += new ProgressChangedEventHandler(processWorker_ProgressChanged);
            processWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(processWorker_DoWork);
            if (OnBeforeAction != null)
                SendActionListToClient(ActionList);
            processWorker.RunWorkerAsync(ActionList);
        }

        /// <summary>
        /// Zmaze eviduuci identification zasielky
        /// </summary>
        public void CancelDeliveringParcel()
        {
            // Same paths as CancelDeliveringParcelsForOrders. The chain starts with
            // CancelDeliveringParcelAction instead of a local export.
            ExchangeConfig exchCfg = new ExchangeConfig(_UserData.ExportXmlDocument);
            processWorker = new ProcessBackgroundWorker();


            _UserData.LocalInDir = Path.Combine(_UserData.ConfigTable.DataDir, "in");
            _UserData.LocalInDir = Path.Combine(_UserData.LocalInDir, _UserData.ExchangerID);
            _UserData.LocalZipInDir = Path.Combine(_UserData.LocalInDir, "zip");

            _UserData.OutputDir = Path.Combine(_UserData.ConfigTable.DataDir, "out");
            _UserData.OutputDir = Path.Combine(_UserData.OutputDir, _UserData.ExchangerID);
            _UserData.ZipOutputDir = Path.Combine(_UserData.OutputDir, "zip");

            _UserData.RemoteInDir = Path.Combine(GetRemoteInDir(), _UserData.ExchangerID);
            _UserData.RemoteZipInDir = _UserData.RemoteInDir + "\\zip";

            _UserData.RemoteOutDir = Path.Combine(GetRemoteOutDir(), _UserData.ExchangerID);
            _UserData.RemoteZipOutDir = _UserData.RemoteOutDir + "\\zip";

            List<BaseExchangeAction> ActionList = GetActionList(EnumExchangeMethod.CancelDeliveringParcel, exchCfg);
            processWorker.ProtocolWriter = InitProtocol(EnumExchangeMethod.CancelDeliveringParcel);
            processWorker.ProtocolWriterSec = InitProtocolSec(EnumExchangeMethod.CancelDeliveringParcel);

            processWorker.WorkerReportsProgress = true;
            processWorker.WorkerSupportsCancellation = true;

            processWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(processWorker_RunWorkerCompleted);
            processWorker.ProgressChanged += new ProgressChangedEventHandler(processWorker_ProgressChanged);
            processWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(processWorker_DoWork);
            if (OnBeforeAction != null)
                SendActionListToClient(ActionList);
            processWorker.RunWorkerAsync(ActionList);
        }


        /// <summary>
        /// Vytvara (a odosli) eviduce identifikacie zasielok pre objednavky
        /// </summary>
        public void UploadDeliveringParcelsForOrders()
        {
            // Same paths as the other parcel jobs. The chain uploads the local export, runs
            // EditDeliveringParcelsAction, and then downloads and imports the server's data.
            ExchangeConfig exchCfg = new ExchangeConfig(_UserData.ExportXmlDocument);
            processWorker = new ProcessBackgroundWorker();

            _UserData.LocalInDir = Path.Combine(_UserData.ConfigTable.DataDir, "in");
            _UserData.LocalInDir = Path.Combine(_UserData.LocalInDir, _UserData.ExchangerID);
            _UserData.LocalZipInDir = Path.Combine(_UserData.LocalInDir, "zip");

            _UserData.OutputDir = Path.Combine(_UserData.ConfigTable.DataDir, "out");
            _UserData.OutputDir = Path.Combine(_UserData.OutputDir, _UserData.ExchangerID);
            _UserData.ZipOutputDir = Path.Combine(_UserData.OutputDir, "zip");

            _UserData.RemoteInDir = Path.Combine(GetRemoteInDir(), _UserData.ExchangerID);
            _UserData.RemoteZipInDir = _UserData.RemoteInDir + "\\zip";

            _UserData.RemoteOutDir = Path.Combine(GetRemoteOutDir(), _UserData.ExchangerID);
            _UserData.RemoteZipOutDir = _UserData.RemoteOutDir + "\\zip";
            List<BaseExchangeAction> ActionList = GetActionList(EnumExchangeMethod.UploadDeliveringParcels, exchCfg);

            processWorker.ProtocolWriter = InitProtocol(EnumExchangeMethod.UploadDeliveringParcels);
            processWorker.ProtocolWriterSec = InitProtocolSec(EnumExchangeMethod.UploadDeliveringParcels);

            processWorker.WorkerReportsProgress = true;
            processWorker.WorkerSupportsCancellation = true;

            processWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(processWorker_RunWorkerCompleted);
            processWorker.ProgressChanged += new ProgressChangedEventHandler(processWorker_ProgressChanged);
            processWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(processWorker_DoWork);
            if (OnBeforeAction != null)
                SendActionListToClient(ActionList);
            processWorker.RunWorkerAsync(ActionList);
        }


        /// <summary>
        /// Vytvara (bez posielania) eviduuce identifikacie zasielok pre objednavky
        /// </summary>
        public void CreateDeliveringParcelsForOrders()
        {
            // CreateDeliveringParcelsAction runs first, then the upload is finished and the
            // server's data is downloaded and imported.
            ExchangeConfig exchCfg = new ExchangeConfig(_UserData.ExportXmlDocument);
            processWorker = new ProcessBackgroundWorker();

            _UserData.LocalInDir = Path.Combine(_UserData.ConfigTable.DataDir, "in");
            _UserData.LocalInDir = Path.Combine(_UserData.LocalInDir, _UserData.ExchangerID);
            _UserData.LocalZipInDir = Path.Combine(_UserData.LocalInDir, "zip");

            _UserData.OutputDir = Path.Combine(_UserData.ConfigTable.DataDir, "out");
            _UserData.OutputDir = Path.Combine(_UserData.OutputDir, _UserData.ExchangerID);
            _UserData.ZipOutputDir = Path.Combine(_UserData.OutputDir, "zip");

            string RemoteInDir = _UserData.RemoteInDir = Path.Combine(GetRemoteInDir(), _UserData.ExchangerID);
            _UserData.RemoteZipInDir = _UserData.RemoteInDir + "\\zip";

            _UserData.RemoteOutDir = Path.Combine(GetRemoteOutDir(), _UserData.ExchangerID);
            _UserData.RemoteZipOutDir = _UserData.RemoteOutDir + "\\zip";



            List<BaseExchangeAction> ActionList = GetActionList(EnumExchangeMethod.CreateDeliveringParcels, exchCfg);

            processWorker.ProtocolWriter = InitProtocol(EnumExchangeMethod.CreateDeliveringParcels);
            processWorker.ProtocolWriterSec = InitProtocolSec(EnumExchangeMethod.CreateDeliveringParcels);

            processWorker.WorkerReportsProgress = true;
            processWorker.WorkerSupportsCancellation = true;

            processWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(processWorker_RunWorkerCompleted);
            processWorker.ProgressChanged += new ProgressChangedEventHandler(processWorker_ProgressChanged);
            processWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(processWorker_DoWork);
            if (OnBeforeAction != null)
                SendActionListToClient(ActionList);
            processWorker.RunWorkerAsync(ActionList);
        }

        /// <summary>
        /// Vytvara eviduce identifikacie zasielok pre objednavky
        /// </summary>
        public void UploadAndOrderDeliveringParcelSets()
        {
            // Uploads the export, runs OrderDeliveringParcelSetsAction, then downloads and imports
            // the server's data.
            ExchangeConfig exchCfg = new ExchangeConfig(_UserData.ExportXmlDocument);
            processWorker = new ProcessBackgroundWorker();


            _UserData.LocalInDir = Path.Combine(_UserData.ConfigTable.DataDir, "in");
            _UserData.LocalInDir = Path.Combine(_UserData.LocalInDir, _UserData.ExchangerID);
            _UserData.LocalZipInDir = Path.Combine(_UserData.LocalInDir, "zip");

            _UserData.OutputDir = Path.Combine(_UserData.ConfigTable.DataDir, "out");
            _UserData.OutputDir = Path.Combine(_UserData.OutputDir, _UserData.ExchangerID);
            _UserData.ZipOutputDir = Path.Combine(_UserData.OutputDir, "zip");

            _UserData.RemoteInDir = Path.Combine(GetRemoteInDir(), _UserData.ExchangerID);
            _UserData.RemoteZipInDir = _UserData.RemoteInDir + "\\zip";

            _UserData.RemoteOutDir = Path.Combine(GetRemoteOutDir(), _UserData.ExchangerID);
            _UserData.RemoteZipOutDir = _UserData.RemoteOutDir + "\\zip";
            List<BaseExchangeAction> ActionList = GetActionList(EnumExchangeMethod.UploadAndOrderDeliveringParcelSets, exchCfg);

            processWorker.ProtocolWriter = InitProtocol(EnumExchangeMethod.UploadAndOrderDeliveringParcelSets);
            processWorker.ProtocolWriterSec = InitProtocolSec(EnumExchangeMethod.UploadAndOrderDeliveringParcelSets);

            processWorker.WorkerReportsProgress = true;
            processWorker.WorkerSupportsCancellation = true;

            processWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(processWorker_RunWorkerCompleted);
            processWorker.ProgressChanged += new ProgressChangedEventHandler(processWorker_ProgressChanged);
            processWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(processWorker_DoWork);
            if (OnBeforeAction != null)
                SendActionListToClient(ActionList);
            processWorker.RunWorkerAsync(ActionList);
        }

        /// <summary>
        /// Zasle nove nastavenie mailingu na server
        /// </summary>
        public void SendNewMailing()
        {
            // GetActionList switches WithPictures on and sets ExportType to MAILING while building
            // this chain. Both values remain in UserData.
            ExchangeConfig exchCfg = new ExchangeConfig(_UserData.ExportXmlDocument);

            _UserData.OutputDir = Path.Combine(_UserData.ConfigTable.DataDir, "out");
            _UserData.OutputDir = Path.Combine(_UserData.OutputDir, _UserData.ExchangerID);
            _UserData.ZipOutputDir = Path.Combine(_UserData.OutputDir, "zip");

            string RemoteInDir = _UserData.RemoteInDir = Path.Combine(GetRemoteInDir(), _UserData.ExchangerID);
            _UserData.RemoteZipInDir = _UserData.RemoteInDir + "\\zip";

            List<BaseExchangeAction> ActionList = GetActionList(EnumExchangeMethod.NewMailingToServer, exchCfg);

            processWorker = new ProcessBackgroundWorker();
            processWorker.ProtocolWriter = InitProtocol(EnumExchangeMethod.NewMailingToServer);
            processWorker.ProtocolWriterSec = InitProtocolSec(EnumExchangeMethod.NewMailingToServer);

            processWorker.WorkerReportsProgress = true;
            processWorker.WorkerSupportsCancellation = true;

            processWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(processWorker_RunWorkerCompleted);
            processWorker.ProgressChanged += new ProgressChangedEventHandler(processWorker_ProgressChanged);
            processWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(processWorker_DoWork);
            if (OnBeforeAction != null)
                SendActionListToClient(ActionList);
            processWorker.RunWorkerAsync(ActionList);
        }

        /// <summary>
        /// Only export, upload and remote import run. There is no pregeneration, finishing step or
        /// mailing action.
        /// </summary>
        public void SendMailingConfig()
        {
            ExchangeConfig exchCfg = new ExchangeConfig(_UserData.ExportXmlDocument);

            _UserData.OutputDir = Path.Combine(_UserData.ConfigTable.DataDir, "out");
            _UserData.OutputDir = Path.Combine(_UserData.OutputDir, _UserData.ExchangerID);
            _UserData.ZipOutputDir = Path.Combine(_UserData.OutputDir, "zip");

            _UserData.RemoteInDir = Path.Combine(GetRemoteInDir(), _UserData.ExchangerID);
            _UserData.RemoteZipInDir = _UserData.RemoteInDir + "\\zip";


            List<BaseExchangeAction> ActionList = GetActionList(EnumExchangeMethod.SendMailingConfig, exchCfg);

            processWorker = new ProcessBackgroundWorker();
            processWorker.ProtocolWriter = InitProtocol(EnumExchangeMethod.SendMailingConfig);
            processWorker.ProtocolWriterSec = InitProtocolSec(EnumExchangeMethod.SendMailingConfig);

            processWorker.WorkerReportsProgress = true;
            processWorker.WorkerSupportsCancellation = true;

            processWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(processWorker_RunWorkerCompleted);
            processWorker.ProgressChanged += new ProgressChangedEventHandler(processWorker_ProgressChanged);
            processWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(processWorker_DoWork);
            if (OnBeforeAction != null)
                SendActionListToClient(ActionList);
            processWorker.RunWorkerAsync(ActionList);
        }

        /// <summary>
        /// Naimportuje hodnoty a buf na serveri aleoo lokalne
        /// </summary>
        /// <param name="Path"></param>
        public void OnlyImportToDB(string Path)
        {
            // The parameter named Path hides System.IO.Path inside this method, which is why the
            // Combine call below is fully qualified.
            _UserData.ExchangeDirect = (int)EnumExchangeDirect.DOWNLOAD;
            // Imports straight from the given folder. No ExchangerID subfolder or zip folder is
            // involved.
            _UserData.LocalInDir = Path;

            // With no selected language, the default language is used so imported values can still
            // be checked.
            if (UserData.IDSelectedLanguage > 0)
            {
                // hm... toto je asi blbost... ide o prednastavenie jazyka v zmysle toho, ze to moze vyuzit nase core pri validacii hodnot
                _BusinessCore.ActiveLanguage = _BusinessCore.GetLanguage(UserData.IDSelectedLanguage);
            }
            else
            {
                _BusinessCore.ActiveLanguage = _BusinessCore.GetDefaultLanguage();
            }
            // For Path D:\import this gives D:\import\Files\Files.
            _UserData.LocalFilesInDir = System.IO.Path.Combine(_UserData.LocalInDir, "Files\\Files");

            ExchangeConfig exchCfg;
            // The file type picks the configuration source. XML uses ImportXmlDocument, or falls
            // back to the configuration file filtered by ExportType, and any other type uses
            // ImportCSVSchema.
            if (UserData.ExportFileType == (int)EnumExchangeFile.XML)
            {
                if (_UserData.ImportXmlDocument != String.Empty)
                    exchCfg = new ExchangeConfig(_UserData.ImportXmlDocument);
                else
                    exchCfg = new ExchangeConfig(_ConfigExchangeFile, _UserData.ExportType);
            }
            else
                exchCfg = new ExchangeConfig(_UserData.ImportCSVSchema);

            // For a non-XML file type the chain starts with CSVTransform. The final
            // FinishDownloadAction works only from files and reports its error table to
            // OnSyncImportError.
            List<BaseExchangeAction> ActionList = GetActionList(EnumExchangeMethod.LocalImportToDBAction, exchCfg);

            processWorker = new ProcessBackgroundWorker();
            processWorker.ProtocolWriter = InitProtocol(EnumExchangeMethod.LocalImportToDBAction);
            processWorker.ProtocolWriterSec = InitProtocolSec(EnumExchangeMethod.LocalImportToDBAction);

            processWorker.WorkerReportsProgress = true;
            processWorker.WorkerSupportsCancellation = true;
            processWorker.WriteProtocolToDbEnabled = false;

            processWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(processWorker_RunWorkerCompleted);
            processWorker.ProgressChanged += new ProgressChangedEventHandler(processWorker_ProgressChanged);
            processWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(processWorker_DoWork);
            if (this.OnBeforeAction != null)
                SendActionListToClient(ActionList);
            processWorker.RunWorkerAsync(ActionList);

        }

        /// <summary>
        /// Raises OnDebug on the calling thread, unlike the worker's debug reports, which arrive
        /// through processWorker_ProgressChanged.
        /// </summary>
        private void debugMessage(string msg)
        {
            if (OnDebug!=null) OnDebug(this, new DebugEventArgs() { Message = msg });
        }

        public void ImportFromESToInShop(string InputDir)
        {
            _UserData.LocalInDir = InputDir;
            _UserData.ExchangeDirect = (int)EnumExchangeDirect.DOWNLOAD;

            // Unlike OnlyImportToDB, this leaves ActiveLanguage untouched when no language is
            // selected.
            if (UserData.IDSelectedLanguage > 0)
            {
                _BusinessCore.ActiveLanguage = _BusinessCore.GetLanguage(UserData.IDSelectedLanguage);
            }

            ExchangeConfig exchCfg;
            if (UserData.ExportFileType == (int)EnumExchangeFile.XML)
            {
                if (_UserData.ImportXmlDocument != String.Empty)
                    exchCfg = new ExchangeConfig(_UserData.ImportXmlDocument);
                else
                    exchCfg = new ExchangeConfig(_ConfigExchangeFile, _UserData.ExportType);
            }
            else
                exchCfg = new ExchangeConfig(_UserData.ImportCSVSchema);


            // The chain starts with ImportFromESToInshop, waits for files when WithPictures is
            // set, imports locally and finishes from files.
            List<BaseExchangeAction> ActionList = GetActionList(EnumExchangeMethod.ImportFromESToInshop, exchCfg);
            
            // Sent before the worker is created, so ProtocolPath is logged even if protocol setup
            // fails afterwards.
            debugMessage(string.Format("starting ImportFromESToInshop, protocolPath: {0}, inputDir: {1}", _UserData.ProtocolPath, InputDir));

            processWorker = new ProcessBackgroundWorker();
            processWorker.ProtocolWriter = InitProtocol(EnumExchangeMethod.ImportFromESToInshop);
            processWorker.ProtocolWriterSec = InitProtocolSec(EnumExchangeMethod.ImportFromESToInshop);

            processWorker.WorkerReportsProgress = true;
            processWorker.WorkerSupportsCancellation = true;
            processWorker.WriteProtocolToDbEnabled = false;

            processWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(processWorker_RunWorkerCompleted);
            processWorker.ProgressChanged += new ProgressChangedEventHandler(processWorker_ProgressChanged);
            processWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(processWorker_DoWork);
            if (this.OnBeforeAction != null)
                SendActionListToClient(ActionList);
            processWorker.RunWorkerAsync(ActionList);
        }

        public void ExportFromInShopToES()
        {
            _UserData.ExchangeDirect = (int)EnumExchangeDirect.UPLOAD;
            _UserData.OutputDir = Path.Combine(_UserData.ConfigTable.DataDir, "out");
            // Previous ES export entries are cleared before the new export fills them.
            _UserData.ESLastExports.Clear();

            // IsEsExchange, and the Synchronisation mode set below, stay in UserData after this
            // job.
            _UserData.IsEsExchange = true;

            _UserData.OutputDir = Path.Combine(_UserData.OutputDir, _UserData.ExchangerID);
            DirectoryFunctions.CreateDirectory(_UserData.OutputDir, _UserData.AllowLongPathNames);

            UserData.ExchangeMode = EnumExchangeMode.Synchronisation;

            if (UserData.IDSelectedLanguage > 0)
            {
                _BusinessCore.ActiveLanguage = _BusinessCore.GetLanguage(UserData.IDSelectedLanguage);
            }
            ExchangeConfig exchCfg;
            // For a non-XML file type, ImportCSVSchema is used as the configuration even though
            // this job exports.
            if (UserData.ExportFileType == (int)EnumExchangeFile.XML)
            {
                if (_UserData.ExportXmlDocument != String.Empty)
                    exchCfg = new ExchangeConfig(_UserData.ExportXmlDocument);
                else
                    exchCfg = new ExchangeConfig(_ConfigExchangeFile, _UserData.ExportType);
            }
            else
                exchCfg = new ExchangeConfig(_UserData.ImportCSVSchema);
   
            // The chain ends with ExportFromInshopToES, after FinishLocalExportAction.
            List<BaseExchangeAction> ActionList = GetActionList(EnumExchangeMethod.ExportFromInShopFromES, exchCfg);
            
            debugMessage(string.Format("starting ExportFromInShopToES, protocolPath: {0}, outputDir: {1}", _UserData.ProtocolPath, _UserData.OutputDir));

            processWorker = new ProcessBackgroundWorker();
            processWorker.ProtocolWriter = InitProtocol(EnumExchangeMethod.ExportFromInShopFromES);
            processWorker.ProtocolWriterSec = InitProtocolSec(EnumExchangeMethod.ExportFromInShopFromES);

            processWorker.WorkerReportsProgress = true;
            processWorker.WorkerSupportsCancellation = true;
            processWorker.WriteProtocolToDbEnabled = false;

            processWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(processWorker_RunWorkerCompleted);
            processWorker.ProgressChanged += new ProgressChangedEventHandler(processWorker_ProgressChanged);
            processWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(processWorker_DoWork);
            if (this.OnBeforeAction != null)
                SendActionListToClient(ActionList);
            processWorker.RunWorkerAsync(ActionList);
        }

        /// <summary>
        /// Naplni testovimi datami databazu
        /// </summary>
        public void FillDemoData()
        {
            // Loads data from the demodata folder under the common application data path, in
            // Replace mode with ForcedImportType ALL. RemoteOutDir points at the same local
            // folder, so the chain uses no server path.
            _UserData.ExchangeDirect = (int)EnumExchangeDirect.DOWNLOAD;
            _UserData.ExchangeMode = EnumExchangeMode.Replace;
            _UserData.InsertDisabled = false;
            _UserData.ForcedImportType = (int)EnumImportMode.ALL;
            _UserData.LocalInDir = Path.Combine(Application.CommonAppDataPath, "demodata");
            _UserData.RemoteOutDir = _UserData.LocalInDir;
            // ImportXmlDocument is now non-empty, so for XML file types the branch below picks
            // activeimport.xml.
            _UserData.ImportXmlDocument = Path.Combine(_UserData.LocalInDir, "activeimport.xml");
            // The active language is built directly from primary key 1, not read from
            // UserData.IDSelectedLanguage.
            BusinessCore.ActiveLanguage = new Quaretix.InShop.BusinessLayer.Language(BusinessCore, 1);
            _UserData.ImportFileRootDir = Path.Combine(_UserData.LocalInDir, "FILES");
            UserData.ImportFileInfoPath = Path.Combine(_UserData.LocalInDir, "FILES\\fileinfos.xml");
            _UserData.CreateImportFileList = false;
            _UserData.WithPictures = true;
            _UserData.LocalFilesInDir = Path.Combine(_UserData.LocalInDir, "FILES");

            ExchangeConfig exchCfg;
            if (UserData.ExportFileType == (int)EnumExchangeFile.XML)
            {
                if (_UserData.ImportXmlDocument != String.Empty)
                    exchCfg = new ExchangeConfig(_UserData.ImportXmlDocument);
                else
                    exchCfg = new ExchangeConfig(_ConfigExchangeFile, _UserData.ExportType);
            }
            else
                exchCfg = new ExchangeConfig(_UserData.ImportCSVSchema);

            // A second configuration is built from fileinfos.xml and passed to GetActionList as
            // the import configuration, which it gives to UploadDBFilesAction.
            ExchangeConfig exchImportFileCfg = new ExchangeConfig(UserData.ImportFileInfoPath);
            List<BaseExchangeAction> ActionList = GetActionList(EnumExchangeMethod.FillDemoData, exchCfg, exchImportFileCfg);

            processWorker = new ProcessBackgroundWorker();
            processWorker.ProtocolWriter = InitProtocol(EnumExchangeMethod.FillDemoData);
            processWorker.ProtocolWriterSec = InitProtocolSec(EnumExchangeMethod.FillDemoData);

            processWorker.WorkerReportsProgress = true;
            processWorker.WorkerSupportsCancellation = true;
            processWorker.WriteProtocolToDbEnabled = false;

            processWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(processWorker_RunWorkerCompleted);
            processWorker.ProgressChanged += new ProgressChangedEventHandler(processWorker_ProgressChanged);
            processWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(processWorker_DoWork);
            if (OnBeforeAction != null)
                SendActionListToClient(ActionList);
            processWorker.RunWorkerAsync(ActionList);
        }

        /// <summary>
        /// Builds its one-action list directly, because GetActionList's ServerDataConsistencyCheck
        /// case adds nothing. isContextCheck is passed to DataCheckAction.
        /// </summary>
        public void DataConsistencyCheck(bool isContextCheck)
        {
            // A default protocol path makes InitProtocol return a writer, which
            // processWorker_DoWork reads on its first line.
            if (string.IsNullOrEmpty(_UserData.ProtocolPath))
                _UserData.ProtocolPath = Path.Combine(Application.LocalUserAppDataPath, "protocol.xml");

            List<BaseExchangeAction> ActionList = new List<BaseExchangeAction>();
            ActionList.Add(new DataCheckAction(_BusinessCore, _UserData, isContextCheck));

            processWorker = new ProcessBackgroundWorker();
            processWorker.ProtocolWriter = InitProtocol(EnumExchangeMethod.ServerDataConsistencyCheck);
            processWorker.ProtocolWriterSec = InitProtocolSec(EnumExchangeMethod.ServerDataConsistencyCheck);

            processWorker.WorkerReportsProgress = true;
            processWorker.WorkerSupportsCancellation = true;
            processWorker.WriteProtocolToDbEnabled = false;

            processWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(processWorker_RunWorkerCompleted);
            processWorker.ProgressChanged += new ProgressChangedEventHandler(processWorker_ProgressChanged);
            processWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(processWorker_DoWork);
            if (OnBeforeAction != null)
                SendActionListToClient(ActionList);
            processWorker.RunWorkerAsync(ActionList);
        }

        /// <summary>
        /// True from the start of a job that sets it until processWorker_RunWorkerCompleted runs.
        /// </summary>
        public bool ActionRuning
        {
            get { return _ActionRuning; }
        }

        public bool CancelAction
        {
            get { return _CancelAction; }
        }

        public bool ProfileEnabled { get; set; }
        /// <summary>
        /// Syncronizacia dat
        /// </summary>

        public void SynchronisationData()
        {
            // Runs the upload half and the download half in one chain. The local in and out
            // folders and their zip subfolders are all created here.
            DeleteOldDirectories();
            _ActionRuning = true;

            UserData.ExchangeMode = EnumExchangeMode.Synchronisation;
            // 0. Download from server to local in zip dir
            _UserData.ExchangeDirect = (int)EnumExchangeDirect.SYNCHRONISATION;
            _UserData.LocalInDir = Path.Combine(_UserData.ConfigTable.DataDir, "in");
            _UserData.LocalInDir = Path.Combine(_UserData.LocalInDir, _UserData.ExchangerID);
            _UserData.LocalZipInDir = Path.Combine(_UserData.LocalInDir, "zip");

            string RemoteOutDir = _UserData.RemoteOutDir = Path.Combine(GetRemoteOutDir(), _UserData.ExchangerID);
            _UserData.RemoteZipOutDir = _UserData.RemoteOutDir + "\\zip";

            DirectoryFunctions.CreateDirectory(_UserData.LocalInDir, _UserData.AllowLongPathNames);
            DirectoryFunctions.CreateDirectory(_UserData.LocalZipInDir, _UserData.AllowLongPathNames);

            // 1. Upload local zip to remote in zip dir        
            _UserData.ExchangeDirect = (int)EnumExchangeDirect.UPLOAD;

            // ExchangeDirect now holds UPLOAD, replacing the SYNCHRONISATION value set above, and
            // UPLOAD is the value the actions see.
            _UserData.OutputDir = Path.Combine(_UserData.ConfigTable.DataDir, "out");
            _UserData.OutputDir = Path.Combine(_UserData.OutputDir, _UserData.ExchangerID);
            _UserData.ZipOutputDir = Path.Combine(_UserData.OutputDir, "zip");

            string RemoteInDir = _UserData.RemoteInDir = Path.Combine(GetRemoteInDir(), _UserData.ExchangerID);
            _UserData.RemoteZipInDir = _UserData.RemoteInDir + "\\zip";

            DirectoryFunctions.CreateDirectory(_UserData.OutputDir, _UserData.AllowLongPathNames);
            DirectoryFunctions.CreateDirectory(_UserData.ZipOutputDir, _UserData.AllowLongPathNames);

            ExchangeConfig exchCfg;
            if (_UserData.ExportXmlDocument != String.Empty)
                exchCfg = new ExchangeConfig(_UserData.ExportXmlDocument);
            else
                exchCfg = new ExchangeConfig(_ConfigExchangeFile, _UserData.ExportType);
            // The import configuration falls back to the same file and ExportType as the export
            // one, so without ImportXmlDocument both halves use one configuration.
            ExchangeConfig exchCfgImport;
            if (_UserData.ImportXmlDocument != String.Empty)
                exchCfgImport = new ExchangeConfig(_UserData.ImportXmlDocument);
            else
                exchCfgImport = new ExchangeConfig(_ConfigExchangeFile, _UserData.ExportType);

            List<BaseExchangeAction> ActionList = GetActionList(EnumExchangeMethod.DataSynchronisation, exchCfg, exchCfgImport);
            processWorker = new ProcessBackgroundWorker();
            processWorker.ProtocolWriter = InitProtocol(EnumExchangeMethod.DataSynchronisation);
            processWorker.ProtocolWriterSec = InitProtocolSec(EnumExchangeMethod.DataSynchronisation);

            processWorker.WorkerReportsProgress = true;
            processWorker.WorkerSupportsCancellation = true;

            processWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(processWorker_RunWorkerCompleted);
            processWorker.ProgressChanged += new ProgressChangedEventHandler(processWorker_ProgressChanged);
            processWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(processWorker_DoWork);
            if (OnBeforeAction != null)
                SendActionListToClient(ActionList);
            processWorker.RunWorkerAsync(ActionList);

        }

        /// <summary>
        /// Stiahne obsah adresara(Contents) zo servera
        /// </summary>
        public void DownloadPages(string PageDirectory)
        {
            // Overwrites UserData.ProtocolPath with the default path, even when the caller set
            // one. It neither clears old folders nor checks for a running worker.
            _ActionRuning = true;
            _UserData.WithPictures = false;
            _UserData.ExchangeDirect = (int)EnumExchangeDirect.DOWNLOAD;

            _UserData.LocalInDir = Path.Combine(_UserData.ConfigTable.DataDir, "in");
            _UserData.ProtocolPath = Path.Combine(Application.LocalUserAppDataPath, "protocol.xml");
            _UserData.LocalZipInDir = Path.Combine(_UserData.LocalInDir, "zip");
            // LocalInDir is replaced by the page folder after LocalZipInDir has been derived from
            // the data folder, so the zip folder stays under DataDir.
            _UserData.LocalInDir = PageDirectory;

            // The remote paths still use the ExchangerID folder.
            string RemoteOutDir = _UserData.RemoteOutDir = Path.Combine(GetRemoteOutDir(), _UserData.ExchangerID);
            _UserData.RemoteZipOutDir = _UserData.RemoteOutDir + "\\zip";

            DirectoryFunctions.CreateDirectory(_UserData.LocalInDir, _UserData.AllowLongPathNames);
            DirectoryFunctions.CreateDirectory(_UserData.LocalZipInDir, _UserData.AllowLongPathNames);

            // No configuration is needed, because PageDownloadAction is built without one.
            ExchangeConfig exchCfg = null;
            List<BaseExchangeAction> ActionList = GetActionList(EnumExchangeMethod.DownloadPageContents, exchCfg);

            processWorker = new ProcessBackgroundWorker();
            // Page downloads log with the DownloadFromRemote method name.
            processWorker.ProtocolWriter = InitProtocol(EnumExchangeMethod.DownloadFromRemote);
            processWorker.ProtocolWriterSec = InitProtocolSec(EnumExchangeMethod.DownloadFromRemote);


            processWorker.WorkerReportsProgress = true;
            processWorker.WorkerSupportsCancellation = true;

            processWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(processWorker_RunWorkerCompleted);
            processWorker.ProgressChanged += new ProgressChangedEventHandler(processWorker_ProgressChanged);
            processWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(processWorker_DoWork);
            if (OnBeforeAction != null)
                SendActionListToClient(ActionList);
            processWorker.RunWorkerAsync(ActionList);
        }

        /// <summary>
        /// Stiahne vsetky udaje zo servera
        /// </summary>
        /// <param name="WithPictures">S obrazkami True/False</param>
        public void DownloadFromServer(bool WithPictures)
        {
            // Returns at once, starting nothing, when an earlier worker is still running.
            if (processWorker != null && processWorker.IsBusy)
                return;

            // Old folders are cleared before this run's folders are created. The new folders are
            // less than a day old and survive clean-ups on the same day.
            DeleteOldDirectories();
            // Set only after the busy check, so a rejected call leaves the flag unchanged.
            _ActionRuning = true;
            _UserData.WithPictures = WithPictures;
            _UserData.ExchangeDirect = (int)EnumExchangeDirect.DOWNLOAD;

            _UserData.LocalInDir = Path.Combine(_UserData.ConfigTable.DataDir, "in");
            _UserData.LocalInDir = Path.Combine(_UserData.LocalInDir, _UserData.ExchangerID);
            _UserData.LocalZipInDir = Path.Combine(_UserData.LocalInDir, "zip");

            string RemoteOutDir = _UserData.RemoteOutDir = Path.Combine(GetRemoteOutDir(), _UserData.ExchangerID);
            _UserData.RemoteZipOutDir = _UserData.RemoteOutDir + "\\zip";

            DirectoryFunctions.CreateDirectory(_UserData.LocalInDir, _UserData.AllowLongPathNames);
            DirectoryFunctions.CreateDirectory(_UserData.LocalZipInDir, _UserData.AllowLongPathNames);

            ExchangeConfig exchCfg = null;
            // Download uses the import document, falling back to the configuration file filtered
            // by ExportType.
            if (_UserData.ImportXmlDocument != String.Empty)
                exchCfg = new ExchangeConfig(_UserData.ImportXmlDocument);
            else
                exchCfg = new ExchangeConfig(_ConfigExchangeFile, _UserData.ExportType);

            List<BaseExchangeAction> ActionList = GetActionList(EnumExchangeMethod.DownloadFromRemote, exchCfg);

            processWorker = new ProcessBackgroundWorker();
            processWorker.ProtocolWriter = InitProtocol(EnumExchangeMethod.DownloadFromRemote);
            processWorker.ProtocolWriterSec = InitProtocolSec(EnumExchangeMethod.DownloadFromRemote);


            processWorker.WorkerReportsProgress = true;
            processWorker.WorkerSupportsCancellation = true;

            processWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(processWorker_RunWorkerCompleted);
            processWorker.ProgressChanged += new ProgressChangedEventHandler(processWorker_ProgressChanged);
            processWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(processWorker_DoWork);
            if (OnBeforeAction != null)
                SendActionListToClient(ActionList);
            processWorker.RunWorkerAsync(ActionList);
        }

        public event ExchangeCompleted onExchangeCompleted;

        /// <summary>
        /// When DoWork ended with an exception, reading e.Result rethrows it as a
        /// TargetInvocationException. With a subscriber attached, this handler then throws instead
        /// of raising onExchangeCompleted.
        /// </summary>
        public void processWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Cleared before any subscriber runs, so inside the handler the local running flag
            // already reads as idle.
            _ActionRuning = false;
            if (onExchangeCompleted != null)
            {
                // UserState is attached only when the result is a ResultData. The event is still
                // raised with null otherwise.
                if (e.Result is ResultData)
                    (e.Result as ResultData).UserState = UserState;
                onExchangeCompleted(e.Result as ResultData);
            }
        }

        /// <summary>
        /// Receives every non-debug progress report, as the raw ProgressChangedEventArgs, before
        /// the typed event for that report.
        /// </summary>
        public event EventHandler<ProgressChangedEventArgs> OnProgressChanged;
        /// <summary>
        /// Receives the worker's DebugEventArgs reports, the messages from debugMessage, and the
        /// start message of UploadToServer.
        /// </summary>
        public event EventHandler<DebugEventArgs> OnDebug;

        /// <summary>
        /// Sets the cancel flag and requests cancellation from both the main worker and its extra
        /// worker. Actions stop at their next cancellation check.
        /// </summary>
        public void CancelAsyncOperation()
        {
            // Does nothing before the first job. Otherwise it sets the flag even when that worker
            // has already finished.
            if (processWorker != null)
            {
                _CancelAction = true;
                processWorker.CancelAsync();
                if (processWorker.ExtWorker != null)
                    processWorker.ExtWorker.CancelAsync();
            }
        }

        /// <summary>
        /// Returns null when ProtocolPath is empty. Otherwise it writes the header elements in this
        /// order: DATASTORE and INVOKEINFO when available, then SETTINGS, USER-OPTIONS and PROXY,
        /// and flushes. Each element is closed in a finally block, so an exception while writing a
        /// value still leaves the XML nesting balanced.
        /// </summary>
        private ProtocolWriter InitProtocol(EnumExchangeMethod method)
        {
            ProtocolWriter protocol = null;
            if (!String.IsNullOrEmpty(_UserData.ProtocolPath))
            {
                protocol = new ProtocolWriter(_UserData.ProtocolPath, GetManagerVersion());
                // The protocol starts with the datastore, the invocation source and the settings.
                // The task and run ids are written only for scheduled runs.
                if (DataStore != null)
                {
                    protocol.Writer.WriteStartElement("DATASTORE");
                    try
                    {
                        protocol.Writer.WriteElementString("DBServerName", DataStore.DBServerName);
                        protocol.Writer.WriteElementString("DBName", DataStore.DBName);
                        protocol.Writer.WriteElementString("ShopName", DataStore.ShopName);
                    }
                    finally
                    {
                        protocol.Writer.WriteEndElement();
                    }
                }
                if (InvokeInfo != null)
                {
                    protocol.Writer.WriteStartElement("INVOKEINFO");
                    try
                    {
                        protocol.Writer.WriteElementString("INVOKED", InvokeInfo.InvokeType.ToString());
                        if (InvokeInfo.InvokeType==EnumExchangeInvokeType.Scheduled)
                        {
                            protocol.Writer.WriteElementString("IDScheduledTask",InvokeInfo.IDScheduledTask.ToString());
                            protocol.Writer.WriteElementString("IDRun", InvokeInfo.IDRun.ToString());
                        }
                    }
                    finally
                    {
                        protocol.Writer.WriteEndElement();
                    }
                }
                protocol.Writer.WriteStartElement("SETTINGS");
                try
                {
                    protocol.Writer.WriteElementString("METHOD", method.ToString());
                    protocol.Writer.WriteElementString("MODE", _UserData.ExchangeMode.ToString());
                    // XmlWriter.WriteElementString writes an empty element when the value is null,
                    // so an unset ExportType gives an empty TYPE element.
                    protocol.Writer.WriteElementString("TYPE", _UserData.ExportType);
                    protocol.Writer.WriteElementString("WITHFILES", _UserData.WithPictures.ToString());
                    protocol.Writer.WriteElementString("ID", _UserData.ExchangerID);
                    protocol.Writer.WriteElementString("MASTERMODE", _UserData.MasterMode.ToString());
                    protocol.Writer.WriteElementString("MASTERPARAMS", _UserData.MasterParams);
                    protocol.Writer.WriteElementString("OTHEREXCHANGEPARAMS", _UserData.OtherExchangeParams);                    
                }
                finally
                {
                    protocol.Writer.WriteEndElement();
                }

                protocol.Writer.WriteStartElement("USER-OPTIONS");
                try
                {
                    protocol.Writer.WriteElementString("AllowLongPathNames", _UserData.AllowLongPathNames.ToString());
                    // For example, a ZipMaxSize of 1048576 is written as 1048576 B.
                    protocol.Writer.WriteElementString("DataPacking-MaxSize", _UserData.ConfigTable.ZipMaxSize.ToString() + " B");
                    protocol.Writer.WriteElementString("PassiveMode", _UserData.ConfigTable.PassiveMode.ToString());
                    protocol.Writer.WriteStartElement("PROXY-OPTIONS");
                    try
                    {
                        protocol.Writer.WriteElementString("ProxyMode", _UserData.ConfigTable.ProxySettings.ProxyMode.ToString());
                        protocol.Writer.WriteElementString("ProxyCredentialsMode", _UserData.ConfigTable.ProxySettings.ProxyCredentialsMode.ToString());
                        protocol.Writer.WriteElementString("WwwProxyHost", _UserData.ConfigTable.ProxySettings.WwwProxyHost);
                        protocol.Writer.WriteElementString("WwwProxyPort", _UserData.ConfigTable.ProxySettings.WwwProxyPort.ToString());
                        protocol.Writer.WriteElementString("FtpProxyHost", _UserData.ConfigTable.ProxySettings.FtpProxyHost);
                        protocol.Writer.WriteElementString("FtpProxyPort", _UserData.ConfigTable.ProxySettings.FtpProxyPort.ToString());
                        protocol.Writer.WriteElementString("ProxyUsername", _UserData.ConfigTable.ProxySettings.ProxyUsername);
                        // Only the presence of a proxy password is logged, as a fixed mask.
                        protocol.Writer.WriteElementString("ProxyPassword", String.IsNullOrEmpty(_UserData.ConfigTable.ProxySettings.ProxyPassword) ? String.Empty : "********");
                        protocol.Writer.WriteElementString("ProxyDomain", _UserData.ConfigTable.ProxySettings.ProxyDomain);
                        protocol.Writer.WriteElementString("FtpProxyEnabled", _UserData.ConfigTable.ProxySettings.FtpProxyEnabled.ToString());
                    }
                    finally
                    {
                        protocol.Writer.WriteEndElement(); // PROXY-OPTIONS
                    }
                }
                finally
                {
                    protocol.Writer.WriteEndElement(); // USER-OPTIONS
                }

                // A proxy probe error is written into the PROXY element instead of aborting the
                // job.
                protocol.Writer.WriteStartElement("PROXY");
                try
                {
                    // The system default proxy is probed for both the WWW and the FTP address, and
                    // the configured proxies are probed next.
                    WriteProxyToProtocol(System.Net.WebRequest.DefaultWebProxy, System.Net.WebRequest.DefaultWebProxy, "DEFAULT-PROXY", protocol);
                    WriteProxyToProtocol(_UserData.ConfigTable.ProxySettings.WWWProxy, _UserData.ConfigTable.ProxySettings.FTPProxy, "CURRENT-PROXY", protocol);
                }
                catch (Exception ex)
                {
                    protocol.Writer.WriteElementString("Proxy-Detection-Failed", ex.Message);
                }
                // Closed after the catch, so PROXY is closed whether or not the probe failed.
                protocol.Writer.WriteEndElement();

                // Flushed so the header is on disk before the worker starts.
                protocol.Writer.Flush();
            }
            return protocol;
        }

        /// <summary>
        /// Writes &lt;ProxyName&gt;&lt;WWW-Proxy/&gt;&lt;FTP-Proxy/&gt;&lt;/ProxyName&gt;, probing
        /// each proxy against the matching configured address.
        /// </summary>
        private void WriteProxyToProtocol(System.Net.IWebProxy WWWProxy, System.Net.IWebProxy FTPProxy, string ProxyName, ProtocolWriter result)
        {
            result.Writer.WriteStartElement(ProxyName ?? "UnknownProxy");
            try
            {
                WriteProxyUriToProtocol(WWWProxy, _UserData.ConfigTable.WWWAddress, "WWW", result);
                WriteProxyUriToProtocol(FTPProxy, _UserData.ConfigTable.FtpAddress, "FTP", result);
            }
            finally
            {
                result.Writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Produces one of three results: No-Proxy for a null proxy, a fixed message for an empty
        /// address, or a Uri attribute followed by either Proxy-Bypassed or the proxy class and the
        /// proxied address.
        /// </summary>
        private void WriteProxyUriToProtocol(System.Net.IWebProxy Proxy, string URL, string ProxyName, ProtocolWriter result)
        {
            result.Writer.WriteStartElement((ProxyName ?? "UnknownProxy") + "-Proxy");
            try
            {
                if (Proxy == null)
                {
                    result.Writer.WriteString("No-Proxy"); 
                }
                else if (String.IsNullOrEmpty(URL))
                {
                    result.Writer.WriteString("Detection failed: Address is empty.");
                }
                else
                {
                    // An address that is not a valid URI throws here. The caller records the
                    // exception under Proxy-Detection-Failed.
                    string DetectedURI = new System.Uri(URL).ToString();
                    // All values are computed before anything is written. The attribute can then
                    // follow the start element directly, where XmlWriter requires attributes, and
                    // a failing probe leaves the element empty.
                    string ProxyClass = Proxy.GetType().FullName;
                    bool IsBypassed = Proxy.IsBypassed(new Uri(URL));
                    string ProxiedURI = Proxy.GetProxy(new System.Uri(URL)).ToString();

                    result.Writer.WriteAttributeString("Uri", DetectedURI);
                    if (IsBypassed)
                        result.Writer.WriteElementString("Proxy-Bypassed", "True");
                    else
                    {
                        result.Writer.WriteElementString("Proxy-Class", ProxyClass);
                        result.Writer.WriteElementString("Proxied-Uri", ProxiedURI);
                    }
                }
            }
            finally
            {
                result.Writer.WriteEndElement();
            }
        }


        /// <summary>
        /// Opens the secondary protocol only when ProtocolPathSec is not the empty string, and adds
        /// nothing beyond what the ProtocolWriter constructor writes before the flush.
        /// </summary>
        private ProtocolWriter InitProtocolSec(EnumExchangeMethod method)
        {
            ProtocolWriter protocol = null;
            if (UserData.ProtocolPathSec != string.Empty)
            {
                protocol = new ProtocolWriter(_UserData.ProtocolPathSec, GetManagerVersion());
                protocol.Flush();

            }
            return protocol;
        }

        /// <summary>
        /// Runs on the worker thread with the list passed to RunWorkerAsync. It calls RunAction and
        /// then RunCheckResult for each inline action, and it stores the first failure or
        /// cancellation in the worker. It then builds the ResultData that RunWorkerCompleted
        /// receives.
        /// </summary>
        public void processWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The file name is read before the try block so the finally block can still pass it to
            // WriteProtocolToDB after the writer is closed. This line needs a ProtocolWriter.
            // InitProtocol returns null when ProtocolPath is empty, and then this throws before
            // any action runs.
            string protocolFile = (sender as ProcessBackgroundWorker).ProtocolWriter.FileName;
            try
            {
                // The cast matches the List<BaseExchangeAction> that every job method passes to
                // RunWorkerAsync.
                List<BaseExchangeAction> Actions = e.Argument as List<BaseExchangeAction>;
                (sender as ProcessBackgroundWorker).ExThreadRun = false;
                // Kept across iterations. RunBackgroundWorker receives the previous extra worker
                // and returns the one to keep.
                MyBackgroundWorker extWorker = null;
                (sender as ProcessBackgroundWorker).ExActions = new List<BaseExchangeAction>();

                // Runs the actions strictly in list order. Actions flagged RunInExThread are
                // handed to an extra worker. If that worker is already busy, they are queued in
                // ExActions instead of running here.
                for (int i = 0; i < Actions.Count; i++)
                {
                    // Every action, including those handed to the extra worker, writes into the
                    // primary protocol.
                    Actions[i].Protocol = (sender as ProcessBackgroundWorker).ProtocolWriter;
                    // Once Continue is false, no further action is started. The break at the
                    // bottom of the loop ends the loop on the same pass.
                    if ((sender as ProcessBackgroundWorker).Continue)
                    {
                        if (Actions[i].RunInExThread)
                        {

                            if ((sender as ProcessBackgroundWorker).ExThreadRun)
                            {
                                (sender as ProcessBackgroundWorker).ExActions.Add(Actions[i]);

                            }
                            else
                            {
                                extWorker = ((sender as ProcessBackgroundWorker).RunBackgroundWorker(extWorker, Actions[i]));
                            }
                        }
                        else
                        {
                            // An action with WaitToFinishThread polls every 100 ms until the extra
                            // worker thread finishes. This keeps steps such as FinishUploadAction
                            // from running while file transfers are still in progress.
                            while (Actions[i].WaitToFinishThread && (sender as ProcessBackgroundWorker).ExThreadRun)
                            {
                                System.Threading.Thread.Sleep(100);
                            }

                            // These handlers belong to the worker, not to this class's action_
                            // methods. They are attached each time an action runs inline.
                            Actions[i].OnInitAction += new BaseExchangeAction.InitAction((sender as ProcessBackgroundWorker).action_OnInitAction);
                            Actions[i].OnNext += new BaseExchangeAction.NextSubAction((sender as ProcessBackgroundWorker).action_OnNext);
                            Actions[i].OnProcessing += new BaseExchangeAction.Processing((sender as ProcessBackgroundWorker).action_OnProcessing);
                            Actions[i].OnPreloading += new BaseExchangeAction.Preloading((sender as ProcessBackgroundWorker).action_OnPreloading);
                            Actions[i].OnFinishAction += new BaseExchangeAction.FinishAction((sender as ProcessBackgroundWorker).action_OnFinishAction);
                            Actions[i].OnFinishSubAction += new BaseExchangeAction.FinishSubAction((sender as ProcessBackgroundWorker).action_FinishSubAction);


                            // RunCheckResult always runs after RunAction, so any OnCheckResult
                            // handler, such as CheckServerSyncResult, sees the finished action.
                            Actions[i].RunAction();
                            Actions[i].RunCheckResult();
                            // Finished and NotSet leave the worker's state untouched, and the loop
                            // goes on to the next action.
                            switch (Actions[i].FinishState)
                            {
                                // On cancellation, keeps asking the extra worker to cancel,
                                // without sending the request twice, until it stops. Only then is
                                // the chain stopped, so no thread is left running after DoWork
                                // returns.
                                case EnumFinishState.Cancelled:

                                    while ((sender as ProcessBackgroundWorker).ExThreadRun)
                                    {
                                        if (!(sender as ProcessBackgroundWorker).CancellationPending)
                                        {
                                            (sender as ProcessBackgroundWorker).CancelAsync();
                                        }
                                        System.Threading.Thread.Sleep(100);
                                    }
                                    (sender as ProcessBackgroundWorker).Continue = false;
                                    (sender as ProcessBackgroundWorker).FinishState = EnumFinishState.Cancelled;
                                    break;
                                // On failure, waits for the extra worker the same way. It then
                                // copies the action's Error and LastPhase into the worker so they
                                // reach ResultData.
                                case EnumFinishState.Failed:
                                    while ((sender as ProcessBackgroundWorker).ExThreadRun)
                                    {
                                        if (!(sender as ProcessBackgroundWorker).CancellationPending)
                                        {
                                            (sender as ProcessBackgroundWorker).CancelAsync();
                                        }
                                        System.Threading.Thread.Sleep(100);
                                    }
                                    (sender as ProcessBackgroundWorker).FinishState = EnumFinishState.Failed;
                                    (sender as ProcessBackgroundWorker).Error = Actions[i].Error;
                                    (sender as ProcessBackgroundWorker).LastPhase = Actions[i].LastPhase;
                                    (sender as ProcessBackgroundWorker).Continue = false;
                                    break;
                                // FinishedWithErrors does not clear Continue, so later actions
                                // still run. A later action finishing the same way overwrites
                                // MissingUIDs. Error is replaced only when the action reports one.
                                case EnumFinishState.FinishedWithErrors:
                                    (sender as ProcessBackgroundWorker).FinishState = EnumFinishState.FinishedWithErrors;
                                    if (Actions[i].Error != null)
                                        (sender as ProcessBackgroundWorker).Error = Actions[i].Error;
                                    (sender as ProcessBackgroundWorker).MissingUIDs = Actions[i].MissingUIDs;
                                    break;
                            }

                        }
                        if (!(sender as ProcessBackgroundWorker).Continue)
                        { 
                            break; 
                        }
                    }
                }

                // Built only when the loop ends without an exception. Otherwise e.Result stays
                // unset and the exception reaches RunWorkerCompleted as the error.
                ResultData result = new ResultData();
                // NotSet after the loop means no action set another state, so the job is reported
                // as Finished.
                if ((sender as ProcessBackgroundWorker).FinishState == EnumFinishState.NotSet)
                    (sender as ProcessBackgroundWorker).FinishState = EnumFinishState.Finished;
                result.Result = (sender as ProcessBackgroundWorker).FinishState;
                // Errors is whatever UserData.ErrorTable holds when the loop ends.
                result.Errors = _UserData.ErrorTable;
                result.Error = (sender as ProcessBackgroundWorker).Error;
                result.Phase = (sender as ProcessBackgroundWorker).LastPhase;
                result.MissingUIDs = (sender as ProcessBackgroundWorker).MissingUIDs;

                e.Result = result;

            }
            finally
            {
                (sender as ProcessBackgroundWorker).ProtocolWriterSec.Close();
                (sender as ProcessBackgroundWorker).ProtocolWriter.Close();                
                // The protocol is written to the database only after both writers are closed, so
                // the files are complete when they are read. This uses ProtocolWriterSec.FileName,
                // so it also needs a secondary writer. InitProtocolSec returns null when
                // ProtocolPathSec is empty.
                if ((sender as ProcessBackgroundWorker).WriteProtocolToDbEnabled)
                    WriteProtocolToDB((sender as ProcessBackgroundWorker).FinishState, protocolFile, (sender as ProcessBackgroundWorker).ProtocolWriterSec.FileName);
            }


        }

        /// <summary>
        /// Stores both protocol files through sp_Exch_create_protocol with the job's final status
        /// as an int. Any exception is swallowed, so a failure here never changes the exchange
        /// result. The primary protocol file is deleted only after the stored procedure call
        /// returns.
        /// </summary>
        private void WriteProtocolToDB(EnumFinishState totalstate, string protocolFile, string ProtocolSecFile)
        {
            // Both files are read in full into NText parameters before the call. A missing or
            // unreadable file throws, the exception is swallowed, and nothing is stored. The
            // secondary file is not deleted here.
            try
            {
                SqlParameter[] sqlParameters = new SqlParameter[5];
                sqlParameters[0] = new SqlParameter("@strExchangeID", _UserData.ExchangerID);
                sqlParameters[1] = new SqlParameter("@strProtocol", System.Data.SqlDbType.NText);
                sqlParameters[1].Value = System.IO.Win32.FileFunctions.ReadAllText(protocolFile, _UserData.AllowLongPathNames);
                sqlParameters[2] = new SqlParameter("@strProtocolSec", System.Data.SqlDbType.NText);
                sqlParameters[2].Value = System.IO.Win32.FileFunctions.ReadAllText(ProtocolSecFile, _UserData.AllowLongPathNames);
                sqlParameters[3] = new SqlParameter("@strDescription", _UserData.ExportType);
                sqlParameters[4] = new SqlParameter("@intStatus", (int)totalstate);
                _BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.StoredProcedure, "sp_Exch_create_protocol", sqlParameters);
                System.IO.Win32.FileFunctions.Delete(protocolFile, _UserData.AllowLongPathNames);
            }
            catch (Exception)
            {
            }

        }

        public void processWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Debug messages go only to OnDebug and never reach OnProgressChanged or the typed
            // handlers.
            if (e.UserState is DebugEventArgs)
            {
                if (OnDebug != null)
                    OnDebug(this,e.UserState as DebugEventArgs);
                return;
            }

            // OnProgressChanged receives every non-debug report. The typed handler that matches
            // the UserState type is also called, and only the first match runs.
            if (OnProgressChanged != null)
            {
                OnProgressChanged(this, e);
            }
			
            if (e.UserState is InitActionArgs && OnInitAction != null)
            {
                OnInitAction(e.UserState as InitActionArgs);
                return;
            }

            if (e.UserState is NextActionArgs && OnNextAction != null)
            {
                OnNextAction(e.UserState as NextActionArgs);
                return;
            }

            // ProgressPreloadingActionArgs derives from ProgressActionArgs, so it must be tested
            // first. Otherwise preload reports would go to OnProgressAction.
            if (e.UserState is ProgressPreloadingActionArgs && OnProgressPreloadAction != null)
            {
                OnProgressPreloadAction(e.UserState as ProgressPreloadingActionArgs);
                return;
            }
            if (e.UserState is ProgressActionArgs && OnProgressAction != null)
            {
                OnProgressAction(e.UserState as ProgressActionArgs);
                return;
            }

            if (e.UserState is FinishActionArgs && OnFinishAction != null)
            {
                OnFinishAction(e.UserState as FinishActionArgs);
                return;
            }
            if (e.UserState is FinishSubActionArgs && OnFinishSubAction != null)
            {
                OnFinishSubAction(e.UserState as FinishSubActionArgs);
                return;
            }
        }

        /// <summary>
        /// Builds InitActionArgs from the action's Guid and its Count, used as MaxValue, and for
        /// the listed types it adds the action's table as UserData. The checks are independent ifs,
        /// so a type matching several takes the last match. Other types, such as LocalImportAction,
        /// send null UserData.
        /// </summary>
        public void action_OnInitAction(BaseExchangeAction sender)
        {
            if (OnInitAction != null)
            {
                InitActionArgs args = new InitActionArgs();
                args.GuidAction = sender.Guid;
                args.MaxValue = sender.Count;
                if (sender is LocalExportAction)
                    args.UserData = (sender as LocalExportAction).Table;
                if (sender is RemoteImportAction)
                    args.UserData = (sender as RemoteImportAction).Table;
                if (sender is RemoteExportAction)
                    args.UserData = (sender as RemoteExportAction).Table;
                if (sender is LocalExportRemoteImportAction)
                    args.UserData = (sender as LocalExportRemoteImportAction).ExportTable;
                if (sender is XslTransformAction)
                    args.UserData = (sender as XslTransformAction).Table;
                OnInitAction(args);
            }
        }

        public void action_OnFinishAction(BaseExchangeAction sender)
        {
            // Carries the action's own Guid, unlike the single-argument FinishActionArgs
            // constructor, which makes a random one.
            if (OnFinishAction != null)
                OnFinishAction(new FinishActionArgs(sender.FinishState, sender.Guid));
        }

        /// <summary>
        /// Cancel and subactionId are always assigned. Without an OnNextAction subscriber,
        /// subactionId is the sender's previous CurrentGuid.
        /// </summary>
        public void action_OnNext(BaseExchangeAction sender, string ActionName, EnumActionCategory category, long Count, bool isFileSize, EnumFinishState PreviousState, out bool Cancel, out Guid subactionId)
        {
            // Example: a LocalImportAction with Cursor 2 sends the Guid of Table[2]. If the
            // OnNextAction handler replaces args.Guid, that value becomes CurrentGuid and is
            // returned as subactionId.
            Cancel = false;
            if (OnNextAction != null)
            {
                NextActionArgs args = new NextActionArgs();
                args.Action = ActionName;
                args.MaxActionValue = Count;
                args.ParentGuid = sender.Guid;
                args.IsFileSize = isFileSize;
                args.PreviousState = PreviousState;
                args.ActionCategory = category;
                // The sub-action id comes from the table row at the sender's Cursor. When several
                // of these checks match, the last matching one wins, so RemoteExportAction and
                // XslTransformAction override ISubactionsByCategories.
                if (sender is LocalExportAction)
                    args.Guid = (sender as LocalExportAction).Table[sender.Cursor].guid;
                if (sender is LocalImportAction)
                    args.Guid = (sender as LocalImportAction).Table[sender.Cursor].Guid;
                if (sender is RemoteImportAction)
                    args.Guid = (sender as RemoteImportAction).Table[sender.Cursor].Guid;
                if (sender is ISubactionsByCategories)
                {
                    ISubactionsByCategories categorizedAction = sender as ISubactionsByCategories;
                    args.Guid = categorizedAction.GetNextSubactionId(category);
                }
                if (sender is RemoteExportAction)
                    args.Guid = (sender as RemoteExportAction).Table[sender.Cursor].guid;
                if (sender is XslTransformAction)
                    args.Guid = (sender as XslTransformAction).Table[sender.Cursor].guid;
                OnNextAction(args);
                // CurrentGuid is stored after the handler runs, so a handler that changes
                // args.Guid decides the id used by the following progress reports.
                sender.CurrentGuid = args.Guid;
                Cancel = args.Cancel;
            }
            subactionId = sender.CurrentGuid;
        }

        /// <summary>
        /// Without an OnProgressAction subscriber, the method only sets Cancel to false. Otherwise
        /// Cancel is whatever the handler left in args.Cancel.
        /// </summary>
        public void action_OnProcessing(BaseExchangeAction sender, Guid? subactionId, long Position, long? FullCount, string Description, object Details, out bool Cancel)
        {
            Cancel = false;
            if (OnProgressAction != null)
            {
                ProgressActionArgs args = new ProgressActionArgs();
                args.Description = Description;
                args.Position = Position;
                args.FullCount = FullCount;
                // A null or empty sub-action id falls back to the sender's current sub-action.
                if (subactionId.HasValue && subactionId.Value != Guid.Empty)
                    args.Guid = subactionId.Value;
                else
                    args.Guid = sender.CurrentGuid;
                args.Details = Details;
                OnProgressAction(args);
                Cancel = args.Cancel;
            }
        }

        /// <summary>
        /// Preload reports use the sender's CurrentGuid, which action_OnNext updates only when
        /// OnNextAction had a subscriber. Cancel is returned from the handler the same way as in
        /// action_OnProcessing.
        /// </summary>
        public void action_OnPreloading(BaseExchangeAction sender, long Position, long maxCount, string Description, out bool Cancel)
        {
            Cancel = false;
            if (OnProgressPreloadAction != null)
            {
                ProgressPreloadingActionArgs args = new ProgressPreloadingActionArgs();
                args.Description = Description;
                args.Position = Position;
                args.MaxCount = maxCount;
                args.Guid = sender.CurrentGuid;
                OnProgressPreloadAction(args);
                Cancel = args.Cancel;
            }
        }

        /// <summary>
        /// Count is narrowed to int without a check. In the default unchecked context,
        /// 3,000,000,000 becomes -1,294,967,296. GuidAction stays Guid.Empty.
        /// </summary>
        private void InitUploadFiles(long Count)
        {
            if (OnInitAction != null)
            {
                InitActionArgs args = new InitActionArgs();
                args.MaxValue = (int)Count;
                OnInitAction(args);
            }
        }

        /// <summary>
        /// Same narrowing and empty GuidAction as InitUploadFiles.
        /// </summary>
        private void InitDownloadFiles(long Count)
        {
            if (OnInitAction != null)
            {
                InitActionArgs args = new InitActionArgs();
                args.MaxValue = (int)Count;
                OnInitAction(args);
            }
        }

        /// <summary>
        /// Calls sp_update_isobject_versioninfo once per row of the first table. The table must
        /// hold the columns intVersion, intISobjectType, strExternalID and intIDServerPrimaryKey,
        /// or the ordinal lookups throw. A DataSet with no tables does nothing and raises no
        /// events.
        /// </summary>
        private void UpdateClientDB(DataSet dst)
        {
            // Only the array is reused. Each row gets four new SqlParameter objects before the
            // call.
            SqlParameter[] sqlParameters = new SqlParameter[4];
            if (dst.Tables.Count > 0)
            {
                DurationActionArgs durationArgs = null;
                if (OnInitAction != null)
                {
                    InitActionArgs initArgs = new InitActionArgs();
                    initArgs.MaxValue = dst.Tables[0].Rows.Count;
                    OnInitAction(initArgs);
                }
                // One DurationActionArgs object is reused for every report, and only Position
                // changes.
                if (OnDurationAction != null)
                    durationArgs = new DurationActionArgs();

                // Ordinals are looked up once by name, before the row loop.
                int versionColumn = dst.Tables[0].Columns["intVersion"].Ordinal;
                int objectTypeColumn = dst.Tables[0].Columns["intISobjectType"].Ordinal;
                int externalIDColumn = dst.Tables[0].Columns["strExternalID"].Ordinal;
                int serverKeyColumn = dst.Tables[0].Columns["intIDServerPrimaryKey"].Ordinal;

                for (int row = 0; row < dst.Tables[0].Rows.Count; row++)
                {
                    sqlParameters[0] = new SqlParameter("@intServerVersionID", dst.Tables[0].Rows[row][versionColumn]);
                    sqlParameters[1] = new SqlParameter("@intIDISobjectType", dst.Tables[0].Rows[row][objectTypeColumn]);
                    sqlParameters[2] = new SqlParameter("@strExternalID", dst.Tables[0].Rows[row][externalIDColumn]);
                    sqlParameters[3] = new SqlParameter("@intServerPrimaryKey", dst.Tables[0].Rows[row][serverKeyColumn]);
                    _BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.StoredProcedure, "sp_update_isobject_versioninfo", sqlParameters);
                    // Reports duration at rows 0, 100, 200 and so on. For 250 rows, positions 0,
                    // 100 and 200 are sent.
                    if (OnDurationAction != null && row % 100 == 0)
                    {
                        durationArgs.Position = row;
                        OnDurationAction(durationArgs);
                    }
                }
                // This FinishActionArgs gets a new random Guid, so it matches no listed action.
                if (OnFinishAction != null)
                    OnFinishAction(new FinishActionArgs(EnumFinishState.Finished));
            }
        }

        /// <summary>
        /// The parameter is the whole section name, not a storeroom id. Placeholders in the CS
        /// template are replaced from the same section. For example,
        /// "Server=%SQLSERVER%;Database=%DATABASENAME%" becomes "Server=db1;Database=shop" when
        /// SQLSERVER is db1 and DATABASENAME is shop.
        /// </summary>
        private static string GetConnectionString(ConfigManager cfgMan, string storeroom)
        {
            // Replacements run in a fixed order on the CS template. If a ReadValue call returns
            // null, String.Replace removes that placeholder.
            string connectionString = cfgMan.ReadValue(storeroom, "CS");
            connectionString = connectionString.Replace("%SQLSERVER%", cfgMan.ReadValue(storeroom, "SQLSERVER"));
            connectionString = connectionString.Replace("%DATABASENAME%", cfgMan.ReadValue(storeroom, "DATABASENAME"));
            connectionString = connectionString.Replace("%UID%", cfgMan.ReadValue(storeroom, "UID"));
            connectionString = connectionString.Replace("%PWD%", cfgMan.ReadValue(storeroom, "PWD"));
            return connectionString;
        }

        private Quaretix.InShop.BusinessLayer.BusinessCore InitBusinessCore(string ConnectionString, string BusinessConfigPath, string LogDir, string CacheDir, string personalDataKeyPassword, ConfigManager cfgManager, EnumExchangeMethod exchMethod)
        {
            // The application name is set so the SQL server can tell test-connection sessions from
            // exchange sessions.
            // The engine's connection string names its provider (DBEngine); "Application Name" is
            // a key of SqlClient and of Npgsql alike.
            System.Data.Common.DbConnectionStringBuilder builder = new System.Data.Common.DbConnectionStringBuilder();
            // DbConnectionStringBuilder parses the string into key and value pairs. Assigning
            // Application Name replaces any value already given in the configuration, and
            // ConnectionString serialises the pairs again.
            builder.ConnectionString = ConnectionString;
            if (exchMethod != EnumExchangeMethod.TestConnection && exchMethod != EnumExchangeMethod.TestFTP)
                builder["Application Name"] = "inShopDataEchanger";
            else
                builder["Application Name"] = "inShopTestConnection";
            ConnectionString = builder.ConnectionString;

            LogObject log = new LogObject(true, LogDir);
            log.MinimalMessagePriority = 10;

            Quaretix.InShop.Misc.Cache.CacheManager cache = new Quaretix.InShop.Misc.Cache.CacheManager("cacheempty", (string)null);
            cache.CacheDirectory = CacheDir;

            // The key password read from the storeroom section goes to the database engine with
            // the adjusted connection string and the log.
            DBEngine dbEngine = new DBEngine(ConnectionString, personalDataKeyPassword, log, (PerformanceCounterProvider)null, "MainExchanger");

            // The business core receives its configuration folder through this table, under the
            // ConfigPath key.
            Hashtable businessConfig = new Hashtable();
            businessConfig.Add("ConfigPath", BusinessConfigPath);

            // Assigned to the field here as well as returned. The constructors store the same
            // object again.
            _BusinessCore = new Quaretix.InShop.BusinessLayer.BusinessCore(dbEngine, log, cache, businessConfig);
            _BusinessCore.FileRemovers = new ManagerFileRemover(dbEngine);
            _BusinessCore.ForExchange = true;
            // Both constructors pass the ConfigManager from ReadConfig, so a crypto provider is
            // looked up whenever one is configured.
            if (cfgManager != null)
            {
                createCryptoProvider(_BusinessCore, cfgManager);
            }
            return _BusinessCore;
        }

        /// <summary>
        /// Loads the crypto provider named in Shop.CryptoProvider. A Type value of "Name, Assembly"
        /// supplies the assembly when Assembly is empty. Without any assembly name, nothing is
        /// loaded. Always returns null. The provider is handed over through
        /// businessCore.CryptoProvider, and load errors are only logged.
        /// </summary>
        private IInShopCryptoProvider createCryptoProvider(Quaretix.InShop.BusinessLayer.BusinessCore businessCore, ConfigManager configManager)
        {
            try
            {
                string typeName = configManager.ReadValue("Shop.CryptoProvider", "Type");
                if (string.IsNullOrEmpty(typeName))
                    typeName = "IInShopCryptoProvider";
                string assemblyName = configManager.ReadValue("Shop.CryptoProvider", "Assembly");
                // Example: Type "MyNs.Provider, MyLib" with no Assembly value yields the type
                // MyNs.Provider from the assembly MyLib. The value is split on every comma, so any
                // third comma-separated part is ignored.
                if (typeName.Contains(","))
                {
                    string[] typeParts = typeName.Split(new char[] { ',' });
                    if (typeParts.Length > 1)
                    {
                        typeName = typeParts[0].Trim();
                        if (string.IsNullOrEmpty(assemblyName))
                            assemblyName = typeParts[1].Trim();
                    }
                }
                if (!string.IsNullOrEmpty(assemblyName))
                {
                    // Activator.CreateInstance with an assembly name and a type name loads the
                    // assembly by display name and calls the type's public parameterless
                    // constructor. Its exceptions land in the catch below.
                    ObjectHandle handle = Activator.CreateInstance(assemblyName, typeName);
                    if (handle != null)
                    {
                        IInShopCryptoProvider provider = handle.Unwrap() as IInShopCryptoProvider;
                        if (provider != null)
                            provider.Initialize(businessCore, this);
                        // Assigned even when the unwrapped object is not an IInShopCryptoProvider,
                        // in which case CryptoProvider becomes null.
                        businessCore.CryptoProvider = provider;
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                businessCore.WriteMessage("Exception initializing CryptoProvider: " + ex.Message, 1, LogRequestType.Error);
                return null;
            }
        }

        private void LoginToCore(string User, string Password)
        {
            // Login opens the session, and the nest named Server is then attached to it.
            Session session = _BusinessCore.Login(User, Password);
            Nest nest = _BusinessCore.GetNest("Server");
            session.UserNest = nest;
        }

        private void ConnectionCore(int IDSession)
        {
            // Reuses an existing session by id instead of logging in. The Server nest is attached
            // the same way.
            Session session = _BusinessCore.ConnectSession(IDSession);
            Nest nest = _BusinessCore.GetNest("Server");
            session.UserNest = nest;
        }

        private DataTransporter InitTransporter()
        {
            // The transporter receives the UserData object itself.
            return new DataTransporter(_UserData);
        }

        /// <summary>
        /// Typed progress events, raised from processWorker_ProgressChanged for worker reports and
        /// directly by the action_ methods, InitUploadFiles, InitDownloadFiles and UpdateClientDB.
        /// </summary>
        public event InitAction OnInitAction;
        public event NextAction OnNextAction;
        public event DurationAction OnDurationAction;
        /// <summary>
        /// Raised from SendActionListToClient after the Guids are assigned, with a tree of
        /// ActionInfo built from the actions.
        /// </summary>
        public event EventHandler<ActionsCreatedEventArgs> OnActionsCreated;
        public event ProgressAction OnProgressAction;
        public event ProgressPreloadingAction OnProgressPreloadAction;
        public event FinishAction OnFinishAction;
        public event FinishSubAction OnFinishSubAction;




        /// <summary>
        /// Tree of action descriptions sent with OnActionsCreated. It is marked serializable, and
        /// so are its entries.
        /// </summary>
        [Serializable()]
        public class ActionInfoList : List<ActionInfo>
        {
            /// <summary>
            /// Searches only top-level entries. FindGuidDeep also searches sub-actions.
            /// </summary>
            public ActionInfo FindGuid(Guid value)
            {
                foreach (ActionInfo item in this)
                {
                    if (item.GUID.Equals(value))
                        return item;
                }
                return null;
            }

            /// <summary>
            /// Depth-first search: each top-level entry is tested itself before its sub-actions,
            /// and the first match in list order is returned.
            /// </summary>
            public ActionInfo FindGuidDeep(Guid value)
            {
                foreach (ActionInfo item in this)
                {
                    ActionInfo result = item.FindSubactionGuid(value);
                    if (result != null)
                        return result;
                }
                return null;
            }
        }

        /// <summary>
        /// Description of one action or one table entry. An action's Subactions are built from its
        /// export table, or from its import table when it has none.
        /// </summary>
        [Serializable()]
        public class ActionInfo
        {
            public Guid GUID;
            public Guid ParentGUID;
            public string Name;
            public string Label;
            public ActionInfoList Subactions;
            public long MaxValue = -1;

            private ObjectTable tab;
            private ImportObjectTable tab_2;

            /// <summary>
            /// The type checks form an else-if chain, so only the first matching type supplies
            /// tables. LocalExportRemoteImportAction is the one case that supplies both.
            /// </summary>
            public ActionInfo(BaseExchangeAction action)
            {
                GUID = action.Guid;
                Name = action.GetType().Name;
                List<ObjectTable> table = null;
                List<ImportObjectTable> table2 = null;
                if (action is LocalExportAction)
                {
                    table = (action as LocalExportAction).Table;
                }
                else if (action is LocalImportAction)
                {
                    table2 = (action as LocalImportAction).Table;
                }
                else if (action is RemoteExportAction)
                {
                    table = (action as RemoteExportAction).Table;
                }
                else if (action is LocalExportRemoteImportAction)
                {
                    table = (action as LocalExportRemoteImportAction).ExportTable;
                    table2 = (action as LocalExportRemoteImportAction).ImportTable;
                }
                else if (action is RemoteImportAction)
                {
                    table2 = (action as RemoteImportAction).Table;
                }
                else if (action is XslTransformAction)
                {
                    table = (action as XslTransformAction).Table;
                }

                if (table != null)
                {
                    Subactions = new ActionInfoList();
                    foreach (ObjectTable item in table)
                    {
                        ActionInfo subAction = new ActionInfo(item);
                        subAction.ParentGUID = action.Guid;
                        Subactions.Add(subAction);
                    }
                }

                if (table2 != null)
                {
                    // The import table is used only when no export table was found, so
                    // LocalExportRemoteImportAction lists only its export sub-actions.
                    if (Subactions == null)
                    {
                        Subactions = new ActionInfoList();
                        foreach (ImportObjectTable item in table2)
                        {
                            ActionInfo subAction = new ActionInfo(item);
                            subAction.ParentGUID = action.Guid;
                            Subactions.Add(subAction);
                        }
                    }
                }
            }

            /// <summary>
            /// Entries built from tables have no Subactions, and their ParentGUID stays empty until
            /// the action constructor sets it.
            /// </summary>
            public ActionInfo(ObjectTable table)
            {
                GUID = table.guid;
                Name = table.ConfigName;
                Label = table.Description;
            }

            public ActionInfo(ImportObjectTable importTable)
            {
                GUID = importTable.Guid;
                Name = importTable.ConfigName;
                Label = importTable.Description;
            }

            /// <summary>
            /// Pre-order search: this node first, then each sub-action in turn. Returns null when
            /// nothing matches.
            /// </summary>
            internal ActionInfo FindSubactionGuid(Guid value)
            {
                if (GUID.CompareTo(value) == 0)
                    return this;
                else
                {
                    if (Subactions != null)
                    {
                        foreach (ActionInfo item in Subactions)
                        {
                            ActionInfo result = item.FindSubactionGuid(value);
                            if (result != null)
                                return result;
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Export-side entry for one configured object. guid stays Guid.Empty until its owner sets
        /// it.
        /// </summary>
        public class ObjectTable
        {
            public XmlNode ExchNode { get; internal set; }
            public string ConfigName = String.Empty;
            /// <summary>
            /// MinValue marks a count that has not been set yet.
            /// </summary>
            public long MaxCount = Int32.MinValue;
            public long position = 0;
            public Guid guid;
            public string Description;
            public string DescriptionID;
            public ObjectTable(string name)
            {
                ConfigName = name;
            }

            public ObjectTable()
            {
            }            
        }

        /// <summary>
        /// Import-side entry with per-table counters. CountForUpdate, CountForInsert and
        /// MaxProgress start at Int32.MinValue, while the other counters start at zero.
        /// </summary>
        public class ImportObjectTable
        {
            public Guid Guid;
            public XmlNode ExchNode { get; internal set; }
            public string ConfigName = String.Empty;
            public int SuccessUpdate = 0;
            public int UnSuccessUpdate = 0;
            public int SuccessInserted = 0;
            public int SuccessDeleted = 0;
            public int UnSuccessInserted = 0;
            public int FailedCount = 0;
            public int CountForUpdate = Int32.MinValue;
            public int CountForInsert = Int32.MinValue;
            public int Updated = 0;
            public int Inserted = 0;
            public int Unchanged = 0;
            public int Edited = 0;
            public int MaxProgress = Int32.MinValue;
            public int Position = 0;
            public int PreloadingPosition = 0;
            public int PreloadingMaxCount = 0;
            public string Description;
            public string UniqueImportTag;
            public int State = 0;
            public bool Skip = false;

            public ImportObjectTable(string name)
            {
                ConfigName = name;
            }
        }

        /// <summary>
        /// Init report variant carrying an import table list. Each instance starts with an empty
        /// list.
        /// </summary>
        public class ImportInitActionArgs : InitActionArgs
        {
            public List<ImportObjectTable> Table = new List<ImportObjectTable>();          
        }

        /// <summary>
        /// Init report variant carrying an export table list. Each instance starts with an empty
        /// list.
        /// </summary>
        public class ExportInitActionArgs : InitActionArgs
        {
            public List<ObjectTable> Table = new List<ObjectTable>();
        }

        [Serializable()]
        public class MaxActionValueSetEventArgs : EventArgs
        {
            public long MaxValue;
            public Guid GuidAction;
        }

        /// <summary>
        /// Converts the live actions into serializable ActionInfo entries, in list order.
        /// </summary>
        [Serializable()]
        public class ActionsCreatedEventArgs : EventArgs
        {
            public ActionInfoList Actions;
            public ActionsCreatedEventArgs(List<BaseExchangeAction> actions)
            {
                Actions = new ActionInfoList();
                foreach (BaseExchangeAction item in actions)
                {
                    ActionInfo action = new ActionInfo(item);
                    Actions.Add(action);
                }
            }
        }

        /// <summary>
        /// MaxValue is an int, so InitUploadFiles and InitDownloadFiles narrow their long counts to
        /// fit.
        /// </summary>
        public class InitActionArgs : EventArgs
        {
            public Guid GuidAction;
            public int MaxValue;
            public bool Cancel;
            public object UserData;
            /// <summary>
            /// Lets a handler signal that it has finished handling the init report.
            /// </summary>
            public readonly AutoResetEvent InitFinishedSignal = new AutoResetEvent(false);            
        }

        /// <summary>
        /// Returned to the action through action_OnNext: Guid becomes the sender's CurrentGuid, and
        /// Cancel is copied to the out parameter.
        /// </summary>
        public class NextActionArgs : EventArgs
        {
            public string Action;
            private Guid _Guid;
            public Guid Guid { get { return _Guid; } set { _Guid = value; } }
            public EnumActionCategory ActionCategory = EnumActionCategory.UNDEFINED;
            public long MaxActionValue;
            public bool IsFileSize;
            public bool Cancel;
            public object UserData;
            public EnumFinishState PreviousState;
            public Guid ParentGuid;
        }

        /// <summary>
        /// Report for the end of one sub-action, passed on to OnFinishSubAction by
        /// processWorker_ProgressChanged.
        /// </summary>
        public class FinishSubActionArgs : EventArgs
        {
            private Guid _Guid;
            public Guid Guid { get { return _Guid; } set { _Guid = value; } }
            public bool Cancel;
            public EnumFinishState State;
            public Guid ParentGuid;
        }

        /// <summary>
        /// Cancel is set by the handler and returned to the action by action_OnProcessing.
        /// </summary>
        public class ProgressActionArgs : EventArgs
        {
            public string Description;
            public long Position;
            public long? FullCount = null;
            public bool Cancel;
            public Guid Guid;
            public object Details;
        }

        /// <summary>
        /// Subclass of ProgressActionArgs, so a preload report also matches ProgressActionArgs type
        /// tests.
        /// </summary>
        public class ProgressPreloadingActionArgs : ProgressActionArgs
        {
            public long MaxCount;
        }

        /// <summary>
        /// Reused across reports in UpdateClientDB, where Position is the zero-based row index.
        /// </summary>
        public class DurationActionArgs : EventArgs
        {
            public int Position;
            public bool Cancel;
            public string Description;
        }

        public class FinishActionArgs : EventArgs
        {
            public EnumFinishState FinishState = EnumFinishState.NotSet;
            public string Description = String.Empty;
            public Guid Guid;

            /// <summary>
            /// Without a guid, a new random guid is used, so the event matches no listed action.
            /// </summary>
            public FinishActionArgs(EnumFinishState state) : this(state, Guid.NewGuid(), null) { }
            /// <summary>
            /// Used by action_OnFinishAction to keep the action's own Guid.
            /// </summary>
            public FinishActionArgs(EnumFinishState state, Guid guid) : this(state, guid, null) { }
            /// <summary>
            /// Description with a new random Guid, so the report matches no listed action.
            /// </summary>
            public FinishActionArgs(EnumFinishState state, string description) : this(state, Guid.NewGuid(), description) { }
            public FinishActionArgs(EnumFinishState state, Guid guid, string description)
            {
                FinishState = state; Guid = guid; Description = description;
            }
        }

        /// <summary>
        /// True when this instance is already running a job. Otherwise, true when CheckConnection
        /// reports more than one exchanging host, which counts this host as one of them. hostnames
        /// stays null when the local flag alone decides the result.
        /// </summary>
        public bool ExchangeAlreadyRuning(out bool isRemoteExchange, out List<string> hostnames, ILogger logger)
        {
            // Example: if CheckConnection returns one host, the result is false and hostnames
            // holds that one name. Two hosts give true with isRemoteExchange true, and an empty
            // list gives false.
            isRemoteExchange = false;
            hostnames = null;
            bool Result = _ActionRuning;
            if (!Result)
            {
                // The local flag is checked first, so the database is queried only while this
                // instance is idle.
                CheckConnection cnn = new CheckConnection(_BusinessCore.DBEngineMod);
                List<string> servers = cnn.GetExchangeCount(logger);
                // With exactly one host reported, the exchange is not counted as remote.
                Result = servers.Count > 1;
                hostnames = servers;
                if (Result)
                    isRemoteExchange = true;

            }
            return Result;
        }

        /// <summary>
        /// Zisti, ci je v systeme nastavene ES
        /// </summary>
        /// <returns></returns>
        public bool IsESEnabled()
        {
            // Only a boxed bool true enables ES, so a string "true" counts as disabled.
            bool Enabled = false;
            // Returns false when the ESSETTINGS section or its ESEnabled value is missing.
            GlobalSettSection gss = _BusinessCore.GetGlobalSettSection("ESSETTINGS");
            if (gss != null)
            {                
                object tmp = gss.FindValue("ESSETTINGS", "ESEnabled");
                if (tmp != null)
                {
                    if (tmp is bool)
                        Enabled = (bool)tmp;
                }
                if (Enabled)
                {
                    // Sets the selected language as a side effect, using the DEFLANG external id
                    // of a language.
                    tmp = gss.FindValue("ESSETTINGS", "DEFLANG");
                    if (tmp!=null)
                        UserData.IDSelectedLanguage = _BusinessCore.GetISObjectByExternalID(_BusinessCore.GetISObjectType((int)ISObjectTypeEnum.LANGUAGE), tmp.ToString()).PrimaryKey;

                }
            }
          
            return Enabled;
        }

        /// <summary>
        /// Only valid for a FinishDownloadAction sender, because it casts without checking. It
        /// raises OnSyncImportError with that action's error table.
        /// </summary>
        public void CheckServerSyncResult(BaseExchangeAction Action)
        {
            // Raised only when a subscriber exists. The FinishDownloadAction cast is needed to
            // reach the action's UserData error table.
            if (OnSyncImportError != null)
                OnSyncImportError(((Action as FinishDownloadAction).UserData).ErrorTable);
        }

        public event SyncImportError OnSyncImportError;

        #region  IDisposable Members

        /// <summary>
        /// Explicit interface implementation, so it is reachable only through an IDisposable
        /// reference, for example a using statement.
        /// </summary>
        void IDisposable.Dispose()
        {
            // Only the database connection is released. Running workers are not stopped.
            _BusinessCore.DBEngineMod.DisposeConnection();
        }

        #endregion

        /// <summary>
        /// Wires an action to this class's action_ methods, which raise the public events directly
        /// on the thread running the action. OnFinishSubAction is not wired here.
        /// </summary>
        private void AssignEventMethods(BaseExchangeAction action)
        {
            action.OnInitAction += new BaseExchangeAction.InitAction(action_OnInitAction);
            action.OnFinishAction += new BaseExchangeAction.FinishAction(action_OnFinishAction);
            action.OnNext += new BaseExchangeAction.NextSubAction(action_OnNext);
            action.OnProcessing += new BaseExchangeAction.Processing(action_OnProcessing);
            action.OnPreloading += new BaseExchangeAction.Preloading(action_OnPreloading);
        }
        private List<BaseExchangeAction> GetActionList(EnumExchangeMethod exchangeMethod, ExchangeConfig exchCfg)
        {
            // Uses no separate import configuration.
            return GetActionList(exchangeMethod, exchCfg, null);
        }
        
        /// <summary>
        /// Builds the ordered action chain for one method. The order is the execution order used by
        /// processWorker_DoWork. exchCfgImport is used only by DataSynchronisation and
        /// FillDemoData. Unlisted methods get an empty list.
        /// </summary>
        private List<BaseExchangeAction> GetActionList(EnumExchangeMethod exchangeMethod, ExchangeConfig exchCfg, ExchangeConfig exchCfgImport)
        {
            List<BaseExchangeAction> actionList = new List<BaseExchangeAction>();
            BaseExchangeAction action;


            // Besides building the list, several cases set flags on the business core or on
            // UserData, such as UploadToServer, ImportFromServer, CompleteMailing, WithPictures or
            // ExportType. All of them are set before the worker starts, whatever their position
            // among the Add calls.
            switch (exchangeMethod)
            {
                case EnumExchangeMethod.ServerDataConsistencyCheck:
                    break;
                case EnumExchangeMethod.UploadToRemote: //Prenasi suboru na server

                    // UploadToServer stays set on the shared business core after this job.
                    _BusinessCore.UploadToServer = true;
                    // Every UploadToRemote chain starts with DataCheckAction.
                    actionList.Add(new DataCheckAction(_BusinessCore, _UserData));

                    // The combined export-and-import path needs concurrent upload switched on and
                    // an export type containing CATALOGUE, in any letter case.
                    bool useReasonableExchAction = _UserData.UploadFilesConcurrently &&
                                                   _UserData.ExportType != null &&
                                                   _UserData.ExportType.ToUpper().Contains("CATALOGUE");

                    // Example of the combined path with WithPictures on, Replace mode and
                    // ExportType Catalogue: DataCheck, DBFileExport with upload and picture list,
                    // LocalExportRemoteImport without folder creation, RemotePregenerate, a second
                    // DBFileExport without folder creation, FinishUpload, and Mailing when
                    // SendNewsLetter is set.
                    if (useReasonableExchAction)
                    {
                        // The combined action is built even when it is then discarded. Outside
                        // Replace mode, its IsUseReasonable property decides.
                        LocalExportRemoteImportAction qAction = new LocalExportRemoteImportAction(_BusinessCore, _UserData, exchCfg, datatransfer);
                        // The combined action is kept only in Replace mode or when it reports
                        // IsUseReasonable. Otherwise the flag is cleared and the separate export,
                        // upload and import chain below is used.
                        if (_UserData.ExchangeMode == EnumExchangeMode.Replace || qAction.IsUseReasonable)
                        {
                            // vysledok jednej akcie sa vypisuje do protokolu..
                            if (_UserData.WithPictures)
                            {
                                DBFileExportAction fileexpAction = new DBFileExportAction(_UserData, _BusinessCore);
                                fileexpAction.UploadWithExportEnabled = true;
                                fileexpAction.CreateProductPicturesListEnabled = true;
                                actionList.Add(fileexpAction);

                                // When the file export runs first, it creates the directories, so
                                // the combined action must not create them again.
                                qAction.CreateDirectoriesEnabled = false;
                            }
                            action = qAction;
                            actionList.Add(action);
                        }
                        else
                        {
                            useReasonableExchAction = false;
                        }
                    }

                    // Example of the separate chain with WithPictures on: DataCheck, LocalExport,
                    // DBFileExport, UploadData, RemoteImport, RemotePregenerate, FinishUpload, and
                    // Mailing when SendNewsLetter is set.
                    if (!useReasonableExchAction)
                    {

                        action = new LocalExportAction(_BusinessCore, _UserData, exchCfg);
                        actionList.Add(action);

                        // kvoli zopar bytom v protokole by sme tu pre nahradzajuci export stratili velke mnozstvo casu..
                        if (_UserData.WithPictures)
                        {
                            action = new DBFileExportAction(_UserData, _BusinessCore);
                            (action as DBFileExportAction).UploadWithExportEnabled = true;
                            action.RunInExThread = !MultiThreadingDisabled;
                            actionList.Add(action);
                        }

                        action = new UploadDataAction(datatransfer, _UserData);

                        actionList.Add(action);
                        action = new RemoteImportAction(datatransfer, _UserData, exchCfg);
                        actionList.Add(action);
                    }

                    action = new RemotePregenerateAction(datatransfer, _UserData, _BusinessCore);
                    actionList.Add(action);

                    // In the combined path, files are uploaded after pregeneration, with directory
                    // creation off.
                    if (_UserData.WithPictures && useReasonableExchAction)
                    {
                        action = new DBFileExportAction(_UserData, _BusinessCore);
                        (action as DBFileExportAction).UploadWithExportEnabled = true;
                        (action as DBFileExportAction).CreateDirectories = false;
                        action.RunInExThread = !MultiThreadingDisabled;
                        actionList.Add(action);
                    }

                    // Must wait for any file-upload thread, because finishing the upload before
                    // the files arrive would leave the server incomplete.
                    action = new FinishUploadAction(datatransfer, _UserData, exchCfg, _BusinessCore);
                    action.WaitToFinishThread = true;
                    actionList.Add(action);

                    // The mailing step runs only when SendNewsLetter is set, and it also waits for
                    // any extra thread.
                    if (_UserData.SendNewsLetter)
                    {
                        action = new MailingAction(datatransfer, _UserData);
                        action.WaitToFinishThread = true;
                        actionList.Add(action);
                    }
                    break;
                case EnumExchangeMethod.UploadStoreToServer:

                    // This chain uploads only data: there is no DataCheckAction, no file step and
                    // no mailing, and FinishUploadAction skips the IS object update.
                    _BusinessCore.UploadToServer = true;                    
                    action = new LocalExportAction(_BusinessCore, _UserData, exchCfg);
                    actionList.Add(action);                    

                    action = new UploadDataAction(datatransfer, _UserData);
                    actionList.Add(action);
                    action = new RemoteImportAction(datatransfer, _UserData, exchCfg);
                    actionList.Add(action);
                    action = new RemotePregenerateAction(datatransfer, _UserData, _BusinessCore);
                    actionList.Add(action);
                    action = new FinishUploadAction(datatransfer, _UserData, exchCfg, _BusinessCore);
                    (action as FinishUploadAction).DisableUpdateISObject = true;
                    action.WaitToFinishThread = true;
                    actionList.Add(action);

                    break;
                case EnumExchangeMethod.DownloadPageContents:
                    // Single action, working from the page folder set in DownloadPages.
                    actionList.Add(new PageDownloadAction(_UserData, datatransfer));
                    break;
                case EnumExchangeMethod.DownloadFromRemote:          //Presun suboru na klienta

                    // With WithPictures on, the order is DataCheck, RemoteExport, DownLoadData,
                    // DownloadFiles, LocalImport, UploadDBFiles, FinishDownload and, when
                    // configured, CopyDownloadedFiles. Without files, the two file steps are left
                    // out.
                    actionList.Add(new DataCheckAction(_BusinessCore, _UserData));
                    action = new RemoteExportAction(_UserData, datatransfer, exchCfg, _BusinessCore);
                    actionList.Add(action);
                    // Set before the import actions run, so the business core treats the following
                    // imports as coming from the server.
                    _BusinessCore.ImportFromServer = true;
                    action = new DownLoadDataAction(_UserData, datatransfer, exchCfg);
                    actionList.Add(action);
                    if (_UserData.WithPictures)
                    {
                        action = new DownloadFilesAction(_UserData, exchCfg);
                        action.RunInExThread = !MultiThreadingDisabled;
                        actionList.Add(action);
                    }

                    action = new LocalImportAction(_UserData, exchCfg, _BusinessCore, _ImportErrorTable);
                    actionList.Add(action);
                    if (_UserData.WithPictures)
                    {
                        action = new UploadDBFilesAction(_UserData, _BusinessCore, exchCfg);
                        action.RunInExThread = !MultiThreadingDisabled;
                        actionList.Add(action);
                    }
                    action = new FinishDownloadAction(_BusinessCore, _UserData, datatransfer, _ImportErrorTable);
                    action.WaitToFinishThread = true;
                    actionList.Add(action);
                    // Copying downloaded XML happens only when the option is set and a destination
                    // directory is given.
                    if (_UserData.CopyDownloadedXMLs)
                    {
                        if (!String.IsNullOrEmpty(_UserData.CopyDownloadedXMLsDestDir))
                        {
                            action = new CopyDownloadedFilesAction(_UserData, exchCfg);
                            action.WaitToFinishThread = true;
                            actionList.Add(action);
                        }
                    }
                    break;
                // Example: XML output with two XSL transforms and no files gives LocalExport,
                // XslTransform, FinishLocalExport.
                case EnumExchangeMethod.LocalExportAction:
                    action = new LocalExportAction(_BusinessCore, _UserData, exchCfg);
                    actionList.Add(action);
                    if (_UserData.XslTransformations != null && _UserData.XslTransformations.Count > 0)
                    {
                        action = new XslTransformAction(_UserData);
                        actionList.Add(action);
                    }
                    if (_UserData.ExportFileType != (int)EnumExchangeFile.XML)
                    {
                        action = new ConvertToCSVAction(_UserData, exchCfg, _BusinessCore);
                        actionList.Add(action);
                    }
                    if (_UserData.WithPictures)
                    {
                        action = new DBFileExportToDir(_UserData, _BusinessCore);
                        action.RunInExThread = !MultiThreadingDisabled;
                        actionList.Add(action);
                    }
                    action = new FinishLocalExportAction(_UserData);
                    actionList.Add(action);
                    break;
                // Same steps as the LocalExportAction chain without the XSL transform, followed by
                // ExportFromInshopToES.
                case EnumExchangeMethod.ExportFromInShopFromES:          //Presun suboru na klienta
                    action = new LocalExportAction(_BusinessCore, _UserData, exchCfg);
                    actionList.Add(action);
                    if (_UserData.ExportFileType != (int)EnumExchangeFile.XML)
                    {
                        action = new ConvertToCSVAction(_UserData, exchCfg, _BusinessCore);
                        actionList.Add(action);
                    }
                    if (_UserData.WithPictures)
                    {
                        action = new DBFileExportToDir(_UserData, _BusinessCore);
                        action.RunInExThread = !MultiThreadingDisabled;
                        actionList.Add(action);
                    }
                    action = new FinishLocalExportAction(_UserData);
                    actionList.Add(action);
                    action = new ExportFromInshopToES(_UserData, exchCfg, _BusinessCore);
                    actionList.Add(action);
                    break;
                // Non-XML files pass through CSVTransform first. XML files go straight to
                // LocalImportAction.
                case EnumExchangeMethod.LocalImportToDBAction:
                    if (UserData.ExportFileType != (int)EnumExchangeFile.XML)
                    {
                        action = new CSVTransform(_BusinessCore, _UserData, exchCfg, _ImportErrorTable);
                        actionList.Add(action);
                    }
                    action = new LocalImportAction(_UserData, exchCfg, _BusinessCore, _ImportErrorTable);
                    actionList.Add(action);
                    if (_UserData.WithPictures)
                    {
                        action = new UploadDBFilesAction(_UserData, _BusinessCore, exchCfg);
                        action.RunInExThread = !MultiThreadingDisabled;
                        actionList.Add(action);
                    }
                    action = new FinishDownloadAction(_BusinessCore, _UserData, datatransfer, _ImportErrorTable);
                    action.WaitToFinishThread = true;
                    (action as FinishDownloadAction).OnlyFromFile = true;
                    // Import-type jobs report the FinishDownloadAction error table to
                    // OnSyncImportError after the action runs.
                    action.OnCheckResult += new BaseExchangeAction.CheckResult(CheckServerSyncResult);

                    actionList.Add(action);
                    break;
                // ImportDownloadFilesWaiting is added without setting RunInExThread here.
                case EnumExchangeMethod.ImportFromESToInshop:
                    action = new ImportFromESToInshop(_UserData, exchCfg, _BusinessCore);
                    actionList.Add(action);
                    if (_UserData.WithPictures)
                    {
                        action = new ImportDownloadFilesWaiting(_UserData, exchCfg, _BusinessCore);
                        actionList.Add(action);
                    }
                    action = new LocalImportAction(_UserData, exchCfg, _BusinessCore, _ImportErrorTable);
                    actionList.Add(action);
                    if (_UserData.WithPictures)
                    {
                        action = new UploadDBFilesAction(_UserData, _BusinessCore, exchCfg);
                        action.RunInExThread = !MultiThreadingDisabled;
                        actionList.Add(action);
                    }
                    action = new FinishDownloadAction(_BusinessCore, _UserData, datatransfer, _ImportErrorTable);
                    action.WaitToFinishThread = true;
                    (action as FinishDownloadAction).OnlyFromFile = true;
                    action.OnCheckResult += new BaseExchangeAction.CheckResult(CheckServerSyncResult);

                    actionList.Add(action);
                    break;
                case EnumExchangeMethod.TestConnection:              //Testuje pripojenie k serveru
                    action = new TestConnectionAction(datatransfer, _UserData, false);
                    actionList.Add(action);
                    break;
                case EnumExchangeMethod.TestFTP:
                    action = new TestConnectionAction(datatransfer, _UserData, true);
                    actionList.Add(action);
                    break;
                // CompleteMailing is set on UserData for MailingAction and is not reset
                // afterwards.
                case EnumExchangeMethod.CompleteMalling:
                    _UserData.CompleteMailing = true;
                    action = new MailingAction(datatransfer, _UserData);
                    actionList.Add(action);
                    break;
                case EnumExchangeMethod.NewMailingToServer:
                    action = new LocalExportAction(_BusinessCore, _UserData, exchCfg);
                    actionList.Add(action);
                    // UploadDataAction gets AlreadyLogin in this chain, as in the auction, parcel,
                    // mailing-config and synchronisation chains. UploadToRemote and
                    // UploadStoreToServer leave its default.
                    action = new UploadDataAction(datatransfer, _UserData);
                    (action as UploadDataAction).AlreadyLogin = true;
                    actionList.Add(action);
                    action = new RemoteImportAction(datatransfer, _UserData, exchCfg);
                    actionList.Add(action);
                    // Mailing uploads always include files. ExportType is changed to MAILING
                    // before pregeneration, and both changes stay in UserData after the job.
                    _UserData.WithPictures = true;
                    action = new DBFileExportAction(_UserData, _BusinessCore);
                    action.RunInExThread = !MultiThreadingDisabled;
                    actionList.Add(action);

                    _UserData.ExportType = "MAILING";
                    action = new RemotePregenerateAction(datatransfer, _UserData, _BusinessCore);
                    actionList.Add(action);
                    action = new MailingAction(datatransfer, _UserData);

                    actionList.Add(action);
                    break;
                // Auction download has no DataCheckAction and no file steps.
                case EnumExchangeMethod.DownloadAuctions:      //Stiahne suboru zo serveru URL udaj pre 
                    action = new RemoteExportAction(_UserData, datatransfer, exchCfg, _BusinessCore);
                    actionList.Add(action);
                    _BusinessCore.ImportFromServer = true;
                    action = new DownLoadDataAction(_UserData, datatransfer, exchCfg);
                    actionList.Add(action);
                    action = new LocalImportAction(_UserData, exchCfg, _BusinessCore, _ImportErrorTable);
                    actionList.Add(action);

                    action = new FinishDownloadAction(_BusinessCore, _UserData, datatransfer, _ImportErrorTable);
                    action.WaitToFinishThread = true;
                    actionList.Add(action);
                    break;
                // FinishUploadAction here does not wait for the extra thread, while the
                // AuctionPublishAction that follows it does.
                case EnumExchangeMethod.UploadAuctions:          //Prenasi suboru na server
                    _BusinessCore.UploadToServer = true;
                    action = new LocalExportAction(_BusinessCore, _UserData, exchCfg);
                    actionList.Add(action);
                    action = new UploadDataAction(datatransfer, _UserData);
                    (action as UploadDataAction).AlreadyLogin = true;
                    actionList.Add(action);
                    action = new RemoteImportAction(datatransfer, _UserData, exchCfg);
                    actionList.Add(action);
                    action = new FinishUploadAction(datatransfer, _UserData, exchCfg, _BusinessCore);
                    actionList.Add(action);

                    action = new AuctionPublishAction(_BusinessCore, _UserData);
                    action.WaitToFinishThread = true;
                    actionList.Add(action);
                    break;
                // Same chain as DownloadAuctions. The caller differs by forcing a CHANGES import.
                case EnumExchangeMethod.DownloadPasswordHashes: //Stiahne nove hesla na serveru
                    action = new RemoteExportAction(_UserData, datatransfer, exchCfg, _BusinessCore);
                    actionList.Add(action);
                    _BusinessCore.ImportFromServer = true;
                    action = new DownLoadDataAction(_UserData, datatransfer, exchCfg);
                    actionList.Add(action);

                    action = new LocalImportAction(_UserData, exchCfg, _BusinessCore, _ImportErrorTable);
                    actionList.Add(action);
                    action = new FinishDownloadAction(_BusinessCore, _UserData, datatransfer, _ImportErrorTable);
                    action.WaitToFinishThread = true;
                    actionList.Add(action);
                    break;
                case EnumExchangeMethod.DownloadOrder: //Stiahne objednavku za serveru
                    action = new RemoteExportAction(_UserData, datatransfer, exchCfg, _BusinessCore);
                    actionList.Add(action);
                    _BusinessCore.ImportFromServer = true;
                    action = new DownLoadDataAction(_UserData, datatransfer, exchCfg);
                    actionList.Add(action);

                    action = new LocalImportAction(_UserData, exchCfg, _BusinessCore, _ImportErrorTable);
                    actionList.Add(action);

                    action = new FinishDownloadAction(_BusinessCore, _UserData, datatransfer, _ImportErrorTable);
                    action.WaitToFinishThread = true;
                    actionList.Add(action);
                    break;

                case EnumExchangeMethod.CancelDeliveringParcels:        //Vymaze eviduuce identifikacie zasielok z databazy a servera
                    // Order: local export forced to Upload, upload, remote import,
                    // CancelDeliveringParcelsAction, FinishUpload, then RemoteExport forced to
                    // Download, download, local import and FinishDownload. Only the cancel action
                    // waits for the extra thread.
                    _BusinessCore.UploadToServer = true;
                    action = new LocalExportAction(_BusinessCore, _UserData, exchCfg);
                    (action as LocalExportAction).ForceDirection = EnumExchangeDirect.Upload;
                    actionList.Add(action);
                    action = new UploadDataAction(datatransfer, _UserData);
                    (action as UploadDataAction).AlreadyLogin = true;
                    actionList.Add(action);
                    action = new RemoteImportAction(datatransfer, _UserData, exchCfg);
                    actionList.Add(action);

                    action = new CancelDeliveringParcelsAction(_BusinessCore, datatransfer, _UserData);
                    action.WaitToFinishThread = true;
                    actionList.Add(action);

                    action = new FinishUploadAction(datatransfer, _UserData, exchCfg, _BusinessCore);
                    actionList.Add(action);

                    // After the local change is uploaded, these parcel methods download the
                    // server's current state back and import it locally.
                    action = new RemoteExportAction(_UserData, datatransfer, exchCfg, _BusinessCore);
                    (action as RemoteExportAction).ForceDirection = EnumExchangeDirect.Download;
                    actionList.Add(action);
                    action = new DownLoadDataAction(_UserData, datatransfer, exchCfg);
                    actionList.Add(action);
                    // Setting ImportFromServer after the download action is added changes nothing
                    // at run time, since the whole list is built before the worker starts.
                    _BusinessCore.ImportFromServer = true;

                    action = new LocalImportAction(_UserData, exchCfg, _BusinessCore, _ImportErrorTable);
                    actionList.Add(action);

                    action = new FinishDownloadAction(_BusinessCore, _UserData, datatransfer, _ImportErrorTable);
                    actionList.Add(action);

                    break;
                case EnumExchangeMethod.CancelDeliveringParcel:         //Vymeze eviduuci identifikaciu ziasielky zdatabazy a serveru
                    // Starts with the cancel action itself, with no local export or upload.
                    // FinishUploadAction runs between the remote export and the download.
                    action = new CancelDeliveringParcelAction(_BusinessCore, datatransfer, _UserData);
                    action.WaitToFinishThread = true;
                    actionList.Add(action);

                    action = new RemoteExportAction(_UserData, datatransfer, exchCfg, _BusinessCore);
                    (action as RemoteExportAction).ForceDirection = EnumExchangeDirect.Download;
                    actionList.Add(action);
                    action = new FinishUploadAction(datatransfer, _UserData, exchCfg, _BusinessCore);
                    actionList.Add(action);

                    action = new DownLoadDataAction(_UserData, datatransfer, exchCfg);
                    actionList.Add(action);
                    _BusinessCore.ImportFromServer = true;

                    action = new LocalImportAction(_UserData, exchCfg, _BusinessCore, _ImportErrorTable);
                    actionList.Add(action);

                    action = new FinishDownloadAction(_BusinessCore, _UserData, datatransfer, _ImportErrorTable);
                    actionList.Add(action);

                    break;
                case EnumExchangeMethod.UploadDeliveringParcels:                //Vytvori (a odosla) eviduuce identifikacie zasielok pre objednavky   
                    // Like CancelDeliveringParcels, except that EditDeliveringParcelsAction runs
                    // after FinishUploadAction instead of before it.
                    _BusinessCore.UploadToServer = true;
                    action = new LocalExportAction(_BusinessCore, _UserData, exchCfg);
                    (action as LocalExportAction).ForceDirection = EnumExchangeDirect.Upload;
                    actionList.Add(action);
                    action = new UploadDataAction(datatransfer, _UserData);
                    (action as UploadDataAction).AlreadyLogin = true;
                    actionList.Add(action);
                    action = new RemoteImportAction(datatransfer, _UserData, exchCfg);
                    actionList.Add(action);
                    action = new FinishUploadAction(datatransfer, _UserData, exchCfg, _BusinessCore);
                    actionList.Add(action);

                    action = new EditDeliveringParcelsAction(_BusinessCore, datatransfer, _UserData);
                    action.WaitToFinishThread = true;
                    actionList.Add(action);


                    action = new RemoteExportAction(_UserData, datatransfer, exchCfg, _BusinessCore);
                    (action as RemoteExportAction).ForceDirection = EnumExchangeDirect.Download;
                    actionList.Add(action);
                    action = new DownLoadDataAction(_UserData, datatransfer, exchCfg);
                    actionList.Add(action);
                    _BusinessCore.ImportFromServer = true;

                    action = new LocalImportAction(_UserData, exchCfg, _BusinessCore, _ImportErrorTable);
                    actionList.Add(action);

                    action = new FinishDownloadAction(_BusinessCore, _UserData, datatransfer, _ImportErrorTable);
                    actionList.Add(action);

                    break;
                case EnumExchangeMethod.CreateDeliveringParcels:        //Vytvori eviduoce identifikacie zasielok pre objednavky    
                    // No local export or upload: CreateDeliveringParcelsAction runs first, then
                    // FinishUpload and the download half.
                    _BusinessCore.UploadToServer = true;
                    action = new CreateDeliveringParcelsAction(_BusinessCore, datatransfer, _UserData);
                    action.WaitToFinishThread = true;
                    actionList.Add(action);

                    action = new FinishUploadAction(datatransfer, _UserData, exchCfg, _BusinessCore);
                    actionList.Add(action);

                    action = new RemoteExportAction(_UserData, datatransfer, exchCfg, _BusinessCore);
                    (action as RemoteExportAction).ForceDirection = EnumExchangeDirect.Download;
                    actionList.Add(action);
                    action = new DownLoadDataAction(_UserData, datatransfer, exchCfg);
                    actionList.Add(action);
                    _BusinessCore.ImportFromServer = true;

                    action = new LocalImportAction(_UserData, exchCfg, _BusinessCore, _ImportErrorTable);
                    actionList.Add(action);

                    action = new FinishDownloadAction(_BusinessCore, _UserData, datatransfer, _ImportErrorTable);
                    actionList.Add(action);
                    break;
                case EnumExchangeMethod.UploadAndOrderDeliveringParcelSets:            //Vytvara eviduce identifikacie zasielok pre objednavky     
                    // Unlike the other parcel chains that export locally, this one does not set
                    // UploadToServer on the business core.
                    action = new LocalExportAction(_BusinessCore, _UserData, exchCfg);
                    (action as LocalExportAction).ForceDirection = EnumExchangeDirect.Upload;
                    actionList.Add(action);
                    action = new UploadDataAction(datatransfer, _UserData);
                    (action as UploadDataAction).AlreadyLogin = true;
                    actionList.Add(action);
                    action = new RemoteImportAction(datatransfer, _UserData, exchCfg);
                    actionList.Add(action);
                    action = new FinishUploadAction(datatransfer, _UserData, exchCfg, _BusinessCore);
                    actionList.Add(action);

                    action = new OrderDeliveringParcelSetsAction(_BusinessCore, datatransfer, _UserData);
                    action.WaitToFinishThread = true;
                    actionList.Add(action);
                    action = new RemoteExportAction(_UserData, datatransfer, exchCfg, _BusinessCore);
                    (action as RemoteExportAction).ForceDirection = EnumExchangeDirect.Download;
                    actionList.Add(action);
                    action = new DownLoadDataAction(_UserData, datatransfer, exchCfg);
                    actionList.Add(action);
                    _BusinessCore.ImportFromServer = true;

                    action = new LocalImportAction(_UserData, exchCfg, _BusinessCore, _ImportErrorTable);
                    actionList.Add(action);

                    action = new FinishDownloadAction(_BusinessCore, _UserData, datatransfer, _ImportErrorTable);
                    actionList.Add(action);
                    break;
                // Three actions only: export, upload and remote import.
                case EnumExchangeMethod.SendMailingConfig:
                    actionList.Add(new LocalExportAction(_BusinessCore, _UserData, exchCfg));
                    action = new UploadDataAction(datatransfer, _UserData);
                    (action as UploadDataAction).AlreadyLogin = true;
                    actionList.Add(action);
                    actionList.Add(new RemoteImportAction(datatransfer, _UserData, exchCfg));
                    break;
                case EnumExchangeMethod.DataSynchronisation:   //Syncronizuje udaje medzi klientom a serverom
                    // Example with WithPictures on: DataCheck, LocalExport, DBFileExport,
                    // UploadData, RemoteImport, FinishUpload, RemotePregenerate, RemoteExport,
                    // DownloadFiles, DownLoadData, LocalImport, UploadDBFiles, FinishDownload, and
                    // Mailing when SendNewsLetter is set. Pregeneration comes after FinishUpload
                    // here, unlike in UploadToRemote.
                    actionList.Add(new DataCheckAction(_BusinessCore, _UserData));
                    _BusinessCore.UploadToServer = true;
                    action = new LocalExportAction(_BusinessCore, _UserData, exchCfg);
                    (action as LocalExportAction).ForceDirection = EnumExchangeDirect.Upload;
                    actionList.Add(action);

                    if (_UserData.WithPictures)
                    {
                        action = new DBFileExportAction(_UserData, _BusinessCore);
                        action.RunInExThread = !MultiThreadingDisabled;
                        actionList.Add(action);
                    }

                    action = new UploadDataAction(datatransfer, _UserData);
                    (action as UploadDataAction).AlreadyLogin = true;
                    actionList.Add(action);
                    action = new RemoteImportAction(datatransfer, _UserData, exchCfg);
                    actionList.Add(action);

                    action = new FinishUploadAction(datatransfer, _UserData, exchCfg, _BusinessCore);
                    action.WaitToFinishThread = true;
                    actionList.Add(action);
                    actionList.Add(new RemotePregenerateAction(datatransfer, _UserData, _BusinessCore));

                    _BusinessCore.ImportFromServer = true;
                    // The download half of synchronisation uses the import configuration, not the
                    // export configuration.
                    action = new RemoteExportAction(_UserData, datatransfer, exchCfgImport, _BusinessCore);
                    (action as RemoteExportAction).ForceDirection = EnumExchangeDirect.Download;
                    actionList.Add(action);

                    if (_UserData.WithPictures)
                    {
                        // DownloadFiles is added before DownLoadData in this chain, whereas the
                        // DownloadFromRemote chain adds it after.
                        action = new DownloadFilesAction(_UserData, exchCfgImport);
                        action.RunInExThread = !MultiThreadingDisabled;
                        actionList.Add(action);
                    }

                    action = new DownLoadDataAction(_UserData, datatransfer, exchCfgImport);
                    actionList.Add(action);
                    action = new LocalImportAction(_UserData, exchCfgImport, _BusinessCore, _ImportErrorTable);
                    actionList.Add(action);
                    if (_UserData.WithPictures)
                    {
                        action = new UploadDBFilesAction(_UserData, _BusinessCore, exchCfgImport);
                        action.RunInExThread = !MultiThreadingDisabled;
                        actionList.Add(action);
                    }
                    action = new FinishDownloadAction(_BusinessCore, _UserData, datatransfer, _ImportErrorTable);
                    action.WaitToFinishThread = true;
                    action.OnCheckResult += new BaseExchangeAction.CheckResult(CheckServerSyncResult);

                    actionList.Add(action);
                    if (_UserData.SendNewsLetter)
                    {
                        action = new MailingAction(datatransfer, _UserData);
                        action.WaitToFinishThread = true;
                        actionList.Add(action);
                    }
                    break;
                case EnumExchangeMethod.DataTransformation:    //Upravi XML subory, pomocou zadanych (pos)XSLT transformacii
                    // Single XslTransformAction.
                    actionList.Add(new XslTransformAction(_UserData));

                    break;
                case EnumExchangeMethod.FillDemoData:          //Naplni demo udajmi
                    // There are no download steps: the import reads the local demo folder
                    // directly.
                    action = new LocalImportAction(_UserData, exchCfg, _BusinessCore, _ImportErrorTable);
                    actionList.Add(action);

                    if (_UserData.WithPictures)
                    {
                        // FillDemoData passes the file-info configuration here as the import
                        // configuration.
                        action = new UploadDBFilesAction(_UserData, _BusinessCore, exchCfgImport);
                        action.RunInExThread = !MultiThreadingDisabled;
                        actionList.Add(action);
                    }
                    action = new FinishDownloadAction(_BusinessCore, _UserData, datatransfer, _ImportErrorTable);
                    action.WaitToFinishThread = true;
                    (action as FinishDownloadAction).OnlyFromFile = true;

                    action.OnCheckResult += new BaseExchangeAction.CheckResult(CheckServerSyncResult);

                    actionList.Add(action);

                    break;
            }

            // An unlisted method, and ServerDataConsistencyCheck, return an empty list, which
            // DoWork completes as Finished.
            return actionList;
        }
    }
}
