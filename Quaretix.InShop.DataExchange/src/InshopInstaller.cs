/*
 * Installs, upgrades and repairs the SQL Server database behind the application, and loads its
 * seed data. A constructor reads the config file, or takes a ready BusinessCore. Public entry
 * points such as RunInstall, Upgrade, ApplySqlPatches, FixDBPermission and RegisterModules then do
 * the work through that core's DBEngineMod. SQL scripts are read line by line, split on GO lines,
 * have <NAME> placeholders filled from a replace table and run inside transactions, while XML
 * files go whole to spInstall* procedures and further data is imported by LocalImportAction and
 * UploadDBFilesAction. The schema version lives in APP_Version, applied patches in
 * DSG_SQL_PATCHES, and progress is reported through OnProgressInstall. An entry point must set
 * InstallDir before the helpers that read files from it run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Data.SqlClient;
using System.Xml;
using System.Data;
using System.Data.Common;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.DataTransfer;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.Misc.Configuration;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Misc.Logging;
using Quaretix.InShop.Misc.FileLog;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Text;
using System.Globalization;

namespace Quaretix.InShop.DataExchange
{
  /// <summary>
  /// Holds state that later calls depend on: InstallDir, _UserData and the cached encryption-key
  /// flag are set by one call and read by the next, so the order of calls on one instance matters.
  /// </summary>
  public class InshopInstaller
  {
    #region Konstanty pro sql skripty

    /// <summary>
    /// File names below are combined with InstallDir when read. installdb.sql itself only serves to
    /// find its companion installdb.sql.rep, which is the replace table that ApplySqlPatch loads.
    /// </summary>
    const string SQL_INSTALLDB = "installdb.sql";			//skripty jsou v koøenovém adresáøi instalace
    /// <summary>
    /// Key-creation script. RunInstall and UpgradeDbObjects run it through InstallEncryptionKeys,
    /// and only while IsEncryptionKeysInstalled is false.
    /// </summary>
    const string SQL_INSTALLDBKEYS = "installdbkeys.sql";
	  /// <summary>
	  /// Object script for a clean install. RunInstall appends upgrade_isobject_fields.sql to it
	  /// whenever that file exists.
	  /// </summary>
	  const string SQL_OBJECTSDB = "objectsdb.sql";
    /// <summary>
    /// RunInstall runs this after its main transaction has committed, with openTransaction false,
    /// so InstallDBObjects does not wrap these batches in a transaction of its own.
    /// </summary>
    const string SQL_FILESDB = "filesdb.sql";
    /// <summary>
    /// Prefix that GetVersionFromFile strips before parsing: upgradedb_3_2_1.sql leaves "_3_2_1",
    /// which splits into 3, 2 and 1.
    /// </summary>
    const string SQL_UPGRADEDB = "upgradedb";           //pro upgrady DB - množné èíslo, tak trochu zavádìjící
    /// <summary>
    /// Its whole text replaces every &lt;ISOBJECT_FIELDS&gt; tag in upgrade scripts (appendLines).
    /// InstallDBObjects also puts it into the replace table under ISOBJECT_FIELDS.
    /// </summary>
    const string SQL_ISOBJECTFIELDS = "isobjectfields.txt";   //pro doplnìní ISOBJECT_FIELDS do dodateèných objektù
    /// <summary>
    /// GetSqlUpgradeObjects appends this after the last upgrade script, but only when
    /// isobjectfields.txt exists and is not empty.
    /// </summary>
    const string SQL_UPGRADEISOBJECTFIELDS = "upgrade_isobject_fields.sql";
    /// <summary>
    /// Matched literally with string.Replace, so the tag must appear in exactly this case and form.
    /// </summary>
    const string TAG_ISOBJECTFIELDS = "<ISOBJECT_FIELDS>";
    /// <summary>
    /// Prefix of data-transformation files named transformdata_M_m_s.xml. Each file holds a
    /// SqlPatch that runs after the object upgrade reaching version M.m.s.
    /// </summary>
    const string SQL_TRANSFORMDATA = "transformdata";   //skripty pro upgrade dat + verze
    /// <summary>
    /// CreateFullTextObjects splits this script on GO lines and runs it batch by batch, with no
    /// placeholder replacement.
    /// </summary>
    const string SQL_FULLTEXTDB = "fulltextdb.sql";
    const string XML_ISOBJECTTYPES = "isobjecttype.xml";
    const string XML_DSGGRID = "DSG_Grid.xml";
    const string XML_DSGGRIDCOLUMN = "DSG_GridColumn.xml";
    const string XML_DSGFILTERCONSTRAINT = "DSG_Filters_Constraints.xml";
	  const string XML_DSGFILTERS = "DSG_Filters.xml";
    const string XML_DSGFILTERSCONDITIONS = "DSG_Filters_Conditions.xml";
	  const string XML_DSGFILTERSLEVELS = "DSG_Filters_Levels.xml";
	  const string XML_RESTRICTIONS = "GlobalRestrictions.xml";

	  /// <summary>
	  /// Progress steps reserved for start data. The value equals the thirteen Value increments
	  /// that InstallStartData makes, so progress totals built with it match the steps actually
	  /// reported.
	  /// </summary>
	  const int OTHER_ACTIONS = 13;
    #endregion

    /// <summary>
    /// Shared by every method. All SQL goes through its DBEngineMod, so a transaction opened by one
    /// helper is the active one for the next.
    /// </summary>
    BusinessCore _BusinessCore;
    /// <summary>
    /// Created by ReadConfig, or by InstallTemplates and UpgradeServerData when the instance was
    /// built from an existing core. The import actions read their folders, mode flags and
    /// ExchangerID from it.
    /// </summary>
    UserData _UserData;
    /// <summary>
    /// Main database name, taken from DATABASENAME. FixDBPermission builds its USE statements and
    /// the _FS_ names of the files databases from it.
    /// </summary>
    string _dbName;
    /// <summary>
    /// Only the forSA constructor fills this. FixDBPermission places its log file one folder above
    /// it.
    /// </summary>
    string _LogDir;
    /// <summary>
    /// Created by FixDBPermission. log() writes through it, so log() cannot run before
    /// FixDBPermission has created it.
    /// </summary>
    FileLog _logger;
    /// <summary>
    /// T-SQL that moves one batch of file contents with intIDDB 0 into DSG_SQLFS_File_Data of the
    /// current files database, then clears the moved blobs, stamps the rows with that database's id
    /// and recomputes its used space. The batch row count starts at total rows divided by the
    /// number of 50 MB batches, then drops to 70% until the first rows fit. Example: 1000 rows
    /// holding 200 MB give 4 batches of 250 rows; if those 250 rows hold 70 MB, the next try is
    /// 175.
    /// </summary>
    const string BATCH_COMMAND = @"/* davkovy presun souboru do jine DB - provadi se po jedne davce */
--databaze uz musi byt zalozena, protoze vytvareni databaze nemuze bezet ve stejne transakci

Declare @totalRowsCount int, @totalSize bigint, @countInBatch int, @batchSize bigint, @avgCountInBatch int, 
		@MaxBatchSize bigint, @avgBatchCount int, @prevCountInBatch int, @cmd nvarchar(max), @fsDBName nvarchar(255), @IDDB int


exec @IDDB = DSG_SQLFS_GetCurrentFilesDBID
SET @fsDBName = dbo.fnDSG_SQLFS_GetCurrentFilesDBName()
print 'fsDBName='+@fsDBName

--Maximalni velikost davky 50 MB
Set @maxBatchSize = 50 * 1024 * 1024

Select @totalRowsCount=count(*), @totalSize = Sum(cast(intSize as bigint)) from DSG_SQLFS_File where intIDDB = 0

print 'TotalRowsCount='+cast(IsNull(@totalRowsCount,0) as nvarchar(10))+', TotalSize='+cast(IsNull(@totalSize,0) as nvarchar(20))


if @TotalRowsCount > 0
	begin
	/* URCENI VELIKOSTI DAVKY - nemela by byt vetsi nez 50 MB */

	--stanovim prvni odhad velikosti davky
	--prumerny pocet davek
	Set @avgBatchCount = @TotalSize / @MaxBatchSize
	if (@avgBatchCount < 1)
		Set @avgBatchCount = 1

	Set @avgCountInBatch = @totalRowsCount / @avgBatchCount

	--dokud je suma velikosti prvnich N radku vetsi nez MaxBatchSize, budu davku zmensovat
	Set @batchSize = 3 * @MaxBatchSize
	Set @countInBatch = @avgCountInBatch
	Set @prevCountInBatch = @BatchSize + 1;

	while (@batchSize > @MaxBatchSize)
		begin
		Select @batchSize = sum(intSize)
		from(
			Select top (@countInBatch) intSize
			from DSG_SQLFS_File
			where intIDDB = 0
			) as T
		if @batchSize > @maxBatchSize
			begin
			Set @countInBatch = 7 * @countInBatch /10;

			if @countInBatch = @prevCountInBatch
				break;

			Set @prevCountInBatch = @countInBatch
			if @countInBatch <=1
				begin
				Set @countInBatch = 1
				break;
				end
			end
		end


	print 'AvgCountInBatch='+cast(@AvgCountInBatch as nvarchar(7))+', next CountInBatch='+cast(@countInBatch as nvarchar(10))+', next BatchSize='+cast(@BatchSize as nvarchar(20))

	/* ZPRACOVANI DAVKY */
	Declare @crlf char(2)
	Set @crlf = Char(13)+Char(10)

  --vlozim data davky souboru do urcene DB
	Set @cmd = 'INSERT INTO ['+@fsDBName+'].dbo.DSG_SQLFS_File_Data  '+@crlf
			+ ' select guidID, intIDRow, blobData, intDataHashCode FROM ('+@crlf
			+ '		SELECT TOP (@countInBatch) guidID, intIDRow, blobData, intDataHashCode '+@crlf
			+ '		FROM dbo.DSG_SQLFS_File '+@crlf
			+ '		WHERE intIDDB = 0 '+@crlf
			+ '   ORDER BY intIDRow '+@crlf
			+ ' ) as T'
	print @cmd
	exec sp_executesql @cmd, N'@countInBatch int', @countInBatch

  --smazu data davky souboru v hlavni DB
	update dbo.DSG_SQLFS_File
		Set intIDDB=@IDDB, blobData = null
	from dbo.DSG_SQLFS_File
		INNER JOIN (
			SELECT TOP (@countInBatch) guidID
			FROM dbo.DSG_SQLFS_File 
			WHERE intIDDB = 0 
			ORDER BY intIDRow 
		) as T 
			ON DSG_SQLFS_File.guidID = T.guidID
	WHERE intIDDB = 0

  --aktualizuji stav obsazeneho mista v pouzite DB
 	Update dbo.DSG_SQLFS_FilesDB
		Set intUsedSpace = UsedSpace
	FROM
		(
			Select Sum(cast(intSize as bigint)) as UsedSpace
			FROM dbo.DSG_SQLFS_File 
			WHERE
				intIDDB = @IDDB
		) as T
	WHERE intID = @IDDB

	end
else
	print 'already done'
";

    /// <summary>
    /// Folder holding the install scripts and XML files. Entry points set it before calling
    /// InsertData, FillISObjectTypes, InsertDesignerData or InstallDBObjects, which all read from
    /// it. When it is empty, InstallDBObjects skips the ISOBJECT_FIELDS lookup.
    /// </summary>
    string InstallDir;
    /// <summary>
    /// Description texts that reach the user through OnProgressInstall.
    /// </summary>
    const string INSTALLOBJECTS = "Vytvářím objekty databáze...";
    const string INSTALLINGKEYS = "Vytvářím šifrovací klíče...";
    const string WRITEDATA = "Zapisuji data aplikace...";
    const string REHASHINGPASSWORDS = "Zabezpečuji hesla...";
      
    /// <summary>
    /// Path of the exchange configuration. ReadConfig makes it absolute; at load time it is
    /// combined with GetRoot again, which leaves an absolute path unchanged.
    /// </summary>
    string _ConfigExchangeFile = string.Empty;
    /// <summary>
    /// When true, a batch that fails with SQL Server's "already an object named" message makes
    /// InstallDBObjects ask the user whether to go on, instead of failing at once.
    /// </summary>
    bool _canContinueOnExistingObject = false;

    /// <summary>
    /// Value and Max drive a progress bar. Max is -1 when ApplySqlPatch has no count command.
    /// </summary>
    public delegate void ProgressInstall(int Value, int Max, string Description);
    /// <summary>
    /// Every raise is guarded by a null check, so no subscriber is required.
    /// </summary>
    public event ProgressInstall OnProgressInstall;

    /// <summary>
    /// Connects with the storeroom's configured credentials. The log directory goes straight to the
    /// logger and is not kept in _LogDir.
    /// </summary>
    public InshopInstaller(string ConfigPath, string Storeroom, string User, string Password)
    {
      string connstring, LogDir, CacheDir, businessConfigDir, personalDataKeyPassword;
      this.ReadConfig(ConfigPath, Storeroom, false, string.Empty, string.Empty, out connstring, out LogDir, out CacheDir, out businessConfigDir, out personalDataKeyPassword);
      _BusinessCore = InitBusinessCore(connstring, businessConfigDir, LogDir, CacheDir, personalDataKeyPassword);
    }

    /// <summary>
    /// With forSA true, the connection string comes from a fixed template with the given
    /// administrator login instead of the configured CS entry. The log directory is kept in _LogDir
    /// for FixDBPermission.
    /// </summary>
    public InshopInstaller(string ConfigPath, string Storeroom, bool forSA, string saUser, string saPassword)
    {
      string connstring, CacheDir, businessConfigDir, personalDataKeyPassword;
      this.ReadConfig(ConfigPath, Storeroom, forSA, saUser, saPassword, out connstring, out _LogDir, out CacheDir, out businessConfigDir, out personalDataKeyPassword);
      _BusinessCore = InitBusinessCore(connstring, businessConfigDir, _LogDir, CacheDir, personalDataKeyPassword);
    }

    /// <summary>
    /// Reuses a core that is already connected; ConfigPath is a folder holding exchange_cfg.xml. No
    /// config file is read and _UserData stays null, so methods that read _UserData need
    /// InstallTemplates or UpgradeServerData to create it first.
    /// </summary>
    public InshopInstaller(BusinessCore core, string ConfigPath)
    {
      _BusinessCore = core;
      _ConfigExchangeFile = Path.Combine(ConfigPath, "exchange_cfg.xml");
    }

    /// <summary>
    /// Builds the logger, cache, database engine and BusinessCore, and stores the core in
    /// _BusinessCore as well as returning it. ForExchange and InstallerMode are set before
    /// RegisterDBSessionContext is called.
    /// </summary>
    private BusinessCore InitBusinessCore(string ConnectionString, string ConfigPath, string LogDir, string CacheDir, string personalDataKeyPassword)
    {
      LogObject logger = new LogObject(true, LogDir);
      logger.MinimalMessagePriority = 10;

      CacheManager cache = new CacheManager(null, null);
      cache.CacheDirectory = CacheDir;

      DBEngine engine = new DBEngine(ConnectionString, personalDataKeyPassword, logger, null, "InshopInstaller");
      Hashtable htconsts = new Hashtable();
      // ConfigPath reaches the core only through this constants table.
      htconsts.Add("ConfigPath", ConfigPath);

      _BusinessCore = new BusinessCore(engine, logger, cache, htconsts);
      _BusinessCore.ForExchange = true;
      _BusinessCore.InstallerMode = true;
      _BusinessCore.RegisterDBSessionContext();

      return _BusinessCore;
    }

    /// <summary>
    /// Expands the storeroom's CS template by replacing %SQLSERVER%, %DATABASENAME%, %UID% and
    /// %PWD% with the values of the same-named keys. Example: "Server=%SQLSERVER%" with
    /// SQLSERVER=db01 gives "Server=db01".
    /// </summary>
    private string GetConnectionString(ConfigManager cfgMan, string storeroom)
    {
      string result = cfgMan.ReadValue(storeroom, "CS");
      result = result.Replace("%SQLSERVER%", cfgMan.ReadValue(storeroom, "SQLSERVER"));
      result = result.Replace("%DATABASENAME%", cfgMan.ReadValue(storeroom, "DATABASENAME"));
      result = result.Replace("%UID%", cfgMan.ReadValue(storeroom, "UID"));
      result = result.Replace("%PWD%", cfgMan.ReadValue(storeroom, "PWD"));
      
      return result;
    }

    /// <summary>
    /// Builds an administrator connection string from a fixed template, taking only server and
    /// database from the storeroom section. An empty login name falls back to sa, and the template
    /// enables MultipleActiveResultSets.
    /// </summary>
    private string GetSAConnectionString(ConfigManager cfgMan, string storeroom, string saUser, string saPassword)
    {
      const string TemplateCS = "Data Source=%SQLSERVER%;Initial Catalog=%DATABASENAME%;User ID=%UID%;Password=%PWD%;Connection Timeout=60;MultipleActiveResultSets=True";

      string result = TemplateCS;

      string SqlServer = cfgMan.ReadValue(storeroom, "SQLSERVER");
      string DbName = cfgMan.ReadValue(storeroom, "DATABASENAME");

      result = result.Replace("%SQLSERVER%", SqlServer);
      result = result.Replace("%DATABASENAME%", DbName);

      //sql user
      if (String.IsNullOrEmpty(saUser))
        saUser = "sa";
      result = result.Replace("%UID%", saUser);

      //sql password
      if (String.IsNullOrEmpty(saPassword))
        saPassword = "<SA_PASSWORD>";

      result = result.Replace("%PWD%", saPassword);

      return result;
    }

    /// <summary>
    /// Loads the config file and fills the out values plus _UserData, _dbName and
    /// _ConfigExchangeFile. It creates the log, cache and data folders on disk, and writes a new
    /// NestID back to the config file when none is set. A new ExchangerID is drawn on every call
    /// and passed to every ImportErrorTable created later.
    /// </summary>
    private void ReadConfig(string ConfigPath, string Storeroom, bool forSA, string saUser, string saPassword, out string connstring, out string LogDir, out string CacheDir, out string businessConfigDir, out string personalDataKeyPassword)
    {
      LocalPaths lpaths = new LocalPaths();

      ConfigManager cfgMan = new ConfigManager();
      _UserData = new UserData(new ConfigTable());
      cfgMan.LoadConfig(ConfigPath);

      // Section name for one storeroom: Storeroom "Main" reads section
      // Shop.DatabaseLayer.ConnectionString.Main.
      string storeroomConfigKey = "Shop.DatabaseLayer.ConnectionString." + Storeroom;
      if (!forSA)
        connstring = GetConnectionString(cfgMan, storeroomConfigKey);
      else
        connstring = GetSAConnectionString(cfgMan, storeroomConfigKey, saUser, saPassword);
      _dbName = cfgMan.ReadValue(storeroomConfigKey, "DATABASENAME");
      personalDataKeyPassword = cfgMan.ReadValue(storeroomConfigKey, "PersonalDataKeyPassword");

      Hashtable htDir = cfgMan.ReadValues("Shop.Directories");

      LogDir = lpaths.LogDir;
      System.IO.Directory.CreateDirectory(LogDir);

      CacheDir = Path.Combine(lpaths.CacheRootDir, "Cache");
      System.IO.Directory.CreateDirectory(CacheDir);

      businessConfigDir = cfgMan.ReadValue("Shop.Directories.BusinessCore", "Config");
      // A value starting with a backslash is kept as is; any other value is taken relative to
      // GetRoot().
      if (!businessConfigDir.StartsWith(@"\"))
        businessConfigDir = Path.Combine(GetRoot(), businessConfigDir);

      _UserData.ConfigTable.NestID = cfgMan.ReadValue("Shop.Exchange.Config", "NestID");
      _UserData.InstallDBDir = cfgMan.ReadValue("Shop.Directories", "UpgradeDB");

      // On the first run a NestID is generated and saved, so later runs reuse the same value.
      if (_UserData.ConfigTable.NestID == string.Empty)
      {
        _UserData.ConfigTable.NestID = System.Guid.NewGuid().ToString();
        cfgMan.WriteValue("Shop.Exchange.Config", "NestID", _UserData.ConfigTable.NestID);
        cfgMan.SaveConfig(ConfigPath);
      }

      _ConfigExchangeFile = cfgMan.ReadValue("Shop.Exchange.Config", "ConfigFile");
      if (!_ConfigExchangeFile.StartsWith(@"\"))
        _ConfigExchangeFile = Path.Combine(GetRoot(), _ConfigExchangeFile);
      // The configured DataDir is combined with the local user-data folder and created if missing.
      _UserData.ConfigTable.DataDir = Path.Combine(lpaths.LocalUserData, cfgMan.ReadValue("Shop.Exchange.Config", "DataDir"));
      Directory.CreateDirectory(_UserData.ConfigTable.DataDir);
      _UserData.ExchangerID = System.Guid.NewGuid().ToString();
    }


    /// <summary>
    /// Returns CLEAN when there is no APP_Version row or it holds major and minor 0. Otherwise it
    /// compares the given application version with the database version, which is also handed back
    /// through dbVersion. Example: application 3.2.0 against database 3.1.5 stops at the minor part
    /// (2 &gt; 1) and gives OLDDB.
    /// </summary>
    public EnumVersionStatus CheckVersion(int MajorVersion, int MinorVersion, int SubVersion, out VersionInfo dbVersion)
    {
      VersionInfo _dbVersion = GetDBVersion();

      dbVersion = _dbVersion;

      VersionInfo _AppVersion = new VersionInfo();
      _AppVersion.MajorVersion = MajorVersion;
      _AppVersion.MinorVersion = MinorVersion;
      _AppVersion.SubVersion = SubVersion;

      if ((_dbVersion.MinorVersion == 0) && (_dbVersion.MajorVersion == 0))
      {
        return EnumVersionStatus.CLEAN;
      }
      else
      {
        return CompareVersion(_AppVersion, _dbVersion);
      }
    }

    /// <summary>
    /// Compares part by part, and the first differing part decides. Only when all three parts match
    /// are the data flags checked: DataSuccess false gives UNSUCCESSDATA. That result then hides a
    /// false DataConversionFinished, which would otherwise give UNFINISHEDDATACONVERSION.
    /// </summary>
    EnumVersionStatus CompareVersion(VersionInfo AppVersion, VersionInfo DBVersion)
    {
      EnumVersionStatus result;
      result = CompareVersionPart(AppVersion.MajorVersion, DBVersion.MajorVersion);
      if (result == EnumVersionStatus.OK)
      {
        result = CompareVersionPart(AppVersion.MinorVersion, DBVersion.MinorVersion);
        if (result == EnumVersionStatus.OK)
          result = CompareVersionPart(AppVersion.SubVersion, DBVersion.SubVersion);
      }

      if (result == EnumVersionStatus.OK && !DBVersion.DataSuccess)
      {
        result = EnumVersionStatus.UNSUCCESSDATA;
      }

      if (result == EnumVersionStatus.OK && !DBVersion.DataConversionFinished)
      {
        result = EnumVersionStatus.UNFINISHEDDATACONVERSION;
      }

      return result;

    }
    /// <summary>
    /// Returns OLDAPP when the database part is higher and OLDDB when it is lower.
    /// </summary>
    EnumVersionStatus CompareVersionPart(int AppVersion, int DBVersion)
    {
      if (DBVersion == AppVersion)
        return EnumVersionStatus.OK;
      else if (DBVersion > AppVersion)
        return EnumVersionStatus.OLDAPP;
      else
        return EnumVersionStatus.OLDDB;
    }


    /// <summary>
    /// Reads the DB row of APP_Version, checking sys.objects first so a database without the table
    /// returns 0.0 instead of raising a SQL error. Columns are read by position, and the later ones
    /// are optional by FieldCount to accept older table layouts. A missing sub-version column gives
    /// 0, a missing data-success column gives true, and a missing conversion column gives false.
    /// </summary>
    VersionInfo GetDBVersion()
    {
      VersionInfo dbVersion = new VersionInfo();
      dbVersion.MajorVersion = 0;
      dbVersion.MinorVersion = 0;

      bool bExistsVersionTable;
      using (DbDataReader dr = _BusinessCore.DBEngineMod.ExecuteReader(CommandType.Text, "SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[APP_Version]') AND type in (N'U')"))
      {
        bExistsVersionTable = dr.Read();
      };

      if (bExistsVersionTable)
      {
        using (DbDataReader dr = _BusinessCore.DBEngineMod.ExecuteReader(CommandType.Text, "SELECT * FROM [APP_Version] WHERE strKey = 'DB'"))
        {
          if (dr.Read())
          {
            if (!dr.IsDBNull(0))
              dbVersion.MajorVersion = dr.GetInt32(1);
            if (!dr.IsDBNull(1))
              dbVersion.MinorVersion = dr.GetInt32(2);
            if (dr.FieldCount > 3)
            {
              if (!dr.IsDBNull(3))
                dbVersion.SubVersion = dr.GetInt32(3);
            }
            else
              dbVersion.SubVersion = 0;

            if (dr.FieldCount > 4)
            {
              // Convert.ToBoolean accepts both bit and integer storage for this column.
              if (!dr.IsDBNull(4))
                dbVersion.DataSuccess = Convert.ToBoolean(dr.GetValue(4));
            }
            else
              dbVersion.DataSuccess = true;
            if (dr.FieldCount > 5)
            {
              if (!dr.IsDBNull(5))
                dbVersion.IsServer = dr.GetBoolean(5);
            }
            // A NULL or missing conversion flag counts as unfinished, which makes Upgrade first
            // run the transformation for the current database version.
            if (dr.FieldCount > 6)
            {
              if (!dr.IsDBNull(6))
                dbVersion.DataConversionFinished = dr.GetBoolean(6);
              else
                dbVersion.DataConversionFinished = false;
            }
            else
              dbVersion.DataConversionFinished = false;
          }
        }
      }

      return dbVersion;
    }

    /// <summary>
    /// InstallDBObjects reads this only when a batch fails because an object already exists.
    /// </summary>
    public bool CanContinueOnExistingObject
    {
      get { return _canContinueOnExistingObject; }
      set { _canContinueOnExistingObject = value; }
    }

    /// <summary>
    /// Parent of the executable's folder, returned without normalising: an executable in X\bin
    /// gives "X\bin\..". Relative config paths and install folders are resolved against it.
    /// </summary>
    public static string GetRoot()
    {
      return Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "..");
    }

    void UpdateVersion(string InstallDir)
    {
      XmlDocument doc = new XmlDocument();
      string FileName = Path.Combine(InstallDir, "VersionInfo.xml");
      doc.Load(FileName);
      XmlNode node = doc.DocumentElement.SelectSingleNode("ACTUALVERSION");
      XmlNode attrib = node.Attributes.GetNamedItem("MajorVersion");
      int MajorVersion = Convert.ToInt32(attrib.Value);
      attrib = node.Attributes.GetNamedItem("MinorVersion");
      int MinorVersion = Convert.ToInt32(attrib.Value);
      SqlParameter[] param = new SqlParameter[2];
      param[0] = new SqlParameter("@MajorVersion", MajorVersion);
      param[1] = new SqlParameter("@MinorVersion", MinorVersion);
      _BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.StoredProcedure, "UpdateVersionInfo", param);
    }

    /// <summary>
    /// Stores major, minor and sub version through UpdateVersionInfo. The data flags of VersionInfo
    /// are not passed.
    /// </summary>
    void UpdateVersion(VersionInfo VersionInfo)
    {
      SqlParameter[] param = new SqlParameter[3];
      param[0] = new SqlParameter("@MajorVersion", VersionInfo.MajorVersion);
      param[1] = new SqlParameter("@MinorVersion", VersionInfo.MinorVersion);
      param[2] = new SqlParameter("@SubVersion", VersionInfo.SubVersion);
      _BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.StoredProcedure, "UpdateVersionInfo", param);
    }

    /// <summary>
    /// Upgrade order: finish any pending data transformation of the current database version, then
    /// run all newer upgrade scripts group by group, reload start data, write the target version,
    /// import the UPGRADE data set, and rehash old password hashes of built-in accounts.
    /// UpgradeDbObjects replaces maxCount with the script line count, and the progress Value
    /// continues from there.
    /// </summary>
    public void Upgrade(string UserName, string Password, int MajorVersion, int MinorVersion, int SubVersion)
    {
      int maxCount = OTHER_ACTIONS + 1;
      int Value = 0;

      InstallDir = Path.Combine(GetRoot(), _UserData.InstallDBDir);

      VersionInfo vDB = GetDBVersion();
      // Runs before any object script, so the transformation still sees the schema of the database
      // version it is named after.
      if (!vDB.DataConversionFinished)
      {
        int maxCountSql = 0;
        int valSql = 0;
        UpgradeTransformData(InstallDir, vDB, ref maxCountSql, ref valSql, vDB);
      }
      try
      {
        UpgradeDbObjects(InstallDir, MajorVersion, MinorVersion, SubVersion, ref maxCount, ref Value, vDB);
        Value = InstallStartData(maxCount, Value, false);
        VersionInfo vi = new VersionInfo();

        vi.MajorVersion = MajorVersion;
        vi.MinorVersion = MinorVersion;
        vi.SubVersion = SubVersion;
        // The new version is stored before the data import, so a failure in UpgradeData leaves the
        // schema version already advanced.
        UpdateVersion(vi);

        UpgradeData(UserName, Password, InstallDir, vi);
        Value++;
        if (OnProgressInstall != null)
          OnProgressInstall(Value, maxCount, REHASHINGPASSWORDS);

        // all=false: only built-in accounts, and at most 20 changed hashes in this run.
        RehashPasswords(false, false);

      }
      catch (Exception)
      {
        throw;
      }
    }

    /// <summary>
    /// Re-imports data with an empty version, so _UserData.DBVersion is left as it was.
    /// </summary>
    public void UpgradeData(string UserName, string Password)
    {
      InstallDir = Path.Combine(GetRoot(), _UserData.InstallDBDir);
      UpgradeData(UserName, Password, InstallDir, new VersionInfo());
    }

    #region FixDBPermission
    /// <summary>
    /// Repair routine that logs each step to FixDBPermission.log instead of throwing. It checks and
    /// opens the connection, gives the dbcreator role to BUILTIN\Users and to a second fixed login
    /// when those exist, and creates a database user for BUILTIN\Users. It then recreates missing
    /// registered files databases, makes both principals db_owner in each, checks their data tables
    /// and moves pending blobs. Failures raise the errors count, and even the early returns pass
    /// through finally to write the summary line.
    /// </summary>
    public void FixDBPermission()
    {
      bool passed = false;
      int errors = 0;
      string errorMessage;
      string userProfile = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
      string sql = string.Empty;
      // The log sits one folder above _LogDir. An existing log is rotated by backupLogFile first.
      string logfile = Path.Combine(_LogDir, @"..\FixDBPermission.log");
      if (File.Exists(logfile))
      {
        backupLogFile(logfile);
      }
      _logger = new FileLog(logfile, 5000, LoggingPriority.HIGH, (int)(5 * Math.Pow(10, 6)));
      log("Starting FixDBPermission");
      try
      {
        bool passedCheckConn = _BusinessCore.DBEngineMod.CheckConnectionString(_BusinessCore.DBEngineMod.ConnectionString, out errorMessage);
        if (!passedCheckConn)
        {
          log("CheckConnectionString FAILED. ConnectionString=" + HidePassword(_BusinessCore.DBEngineMod.ConnectionString) + "\n   Error: " + errorMessage);
          errors++;
          return;
        }
        log("CheckConnectionString PASSED. ConnectionString=" + HidePassword(_BusinessCore.DBEngineMod.ConnectionString));
        try
        {
          _BusinessCore.DBEngineMod.OpenConnection();
          log("Openning DB connection PASSED");
        }
        catch (Exception _Ex)
        {
          log("Openning DB connection FAILED. Error: " + _Ex.Message);
          errors++;
          return;
        }



        // rolemember dbcreator  permissions for user BUILTIN\Users  
        sql = "USE Master; if exists(select * from dbo.syslogins where name='BUILTIN\\Users') SELECT 1 else SELECT 0";
        // The login lookup in master returns 1 or 0 as a scalar.
        int ieUserBuilin = Convert.ToInt32(_BusinessCore.DBEngineMod.ExecuteScalar(CommandType.Text, sql));
        bool isLoginBuilin = ieUserBuilin == 1;
        if (isLoginBuilin)
          log("Login BUILTIN\\Users EXISTS");
        else
          log("Login BUILTIN\\Users DOES NOT EXIST");

        if (isLoginBuilin)
        {
          // pridani do role dbcreator uzivateli BUILTIN\Users
          sql = "USE Master; exec sp_addsrvrolemember 'BUILTIN\\Users', 'dbcreator'";
          passedCheckConn = RunCmd(sql, out errorMessage);
          if (passedCheckConn)
            log("Assigning Role member SUCCESS - dbcreator assigned to login 'BUILTIN\\Users'");
          else
          {
            log("Assigning Role member FAILED - dbcreator NOT assigned to login 'BUILTIN\\Users', error: " + errorMessage);
            errors++;
          }

          // Autorizace seskupení "BUILTIN/Users" (všichni uživatelé systému Windows) ve všech databazich prostredi (FS)
          sql = "USE [" + QuoteName(_dbName) + "]; CREATE USER [Users] FOR LOGIN [BUILTIN\\Users]";
          passedCheckConn = RunCmd(sql, out errorMessage);
          if (passedCheckConn)
            log("Create user 'Users' SUCCESS for login 'BUILTIN\\Users'");
          else
          {
            log("Create user 'Users' FAILED for login 'BUILTIN\\Users'. Error: " + errorMessage);
            errors++;
          }
        }

        // rolemember dbcreator  permissions for user inshop  FIX server
        sql = "USE Master; if exists(select * from dbo.syslogins where name='inshop') SELECT 1 else SELECT 0";
        int ieUserInshop = Convert.ToInt32(_BusinessCore.DBEngineMod.ExecuteScalar(CommandType.Text, sql));
        bool isLoginInshop = ieUserInshop == 1;
        if (isLoginInshop)
        {
          log("Login 'inshop' EXISTS");
          sql = "USE Master; EXEC sp_addsrvrolemember 'inshop', 'dbcreator'";
          passedCheckConn = RunCmd(sql, out errorMessage);
          if (passedCheckConn)
            log("Assigning Role member SUCCESS - dbcreator assigned to login 'inshop'");
          else
          {
            log("Assigning Role member FAILED - dbcreator NOT assigned to login 'inshop', error: " + errorMessage);
            errors++;
          }
        }
        else
          log("Login 'inshop' DOES NOT EXIST !!");

        List<string> filesDBs = GetFilesDBs(_dbName);
        log(string.Format("CHECK FileDBs - Found {0} file DBs: ", filesDBs.Count, string.Join(", ", filesDBs)));
      
        //kontrola ze kazdy zaznam v tabulce DSG_SQLFS_FilesDB ma prislusnou databazi FileDB
        // Pokud chybí databáze FileDB, která je uvedena v DSG_SQLFS_FilesDB, tak ji založím

        List<string> registeredFilesDBs = GetRegisteredFilesDBs(_dbName);
        // Only the counts are compared first, and names are matched only when the counts differ.
        // Example: registered X_FS_1 and X_FS_2, with only X_FS_1 on the server, give one missing
        // database, X_FS_2, which is then created with an empty DSG_SQLFS_File_Data table.
        if (registeredFilesDBs.Count != filesDBs.Count)
        {
          List<string> missingFileDBs = new List<string>();
          string[] fileArr = filesDBs.ToArray();
          foreach (string regFileDB in registeredFilesDBs)
          {
            if (StaticFunctions.IndexInArray(fileArr, regFileDB) == -1)
              missingFileDBs.Add(regFileDB);
          }
          log(string.Format("  BUT registered {0} fileDBs, MISSING {1} FileDBs: {2}", registeredFilesDBs.Count, missingFileDBs.Count, string.Join(", ", missingFileDBs)));
          
          foreach (string missingDB in missingFileDBs)
          {
            // QuoteName doubles any closing bracket, so the name stays inside its [ ] quotes.
            sql = string.Format("USE master; CREATE DATABASE [{0}]", QuoteName(missingDB));
            passedCheckConn = RunCmd(sql, out errorMessage);
            if (passedCheckConn)
            {
              log("..PASSED created missing FileDB: " + missingDB);
              // Added to the list so the role assignments and table check below also cover the new
              // database.
              filesDBs.Add(missingDB);

              // Same column layout that BATCH_COMMAND inserts into.
              sql = string.Format("Create table [{0}].dbo.DSG_SQLFS_File_Data ( guidID uniqueidentifier not null, intIDRow int not null, blobData varbinary(max) null, intDataHashCode bigint null, PRIMARY KEY ( guidID))", QuoteName(missingDB));
              passedCheckConn = RunCmd(sql, out errorMessage);
              if (!passedCheckConn)
                log("..FAILED creating table DSG_SQLFS_File_Data in DB: " + missingDB);
            }
            else
              log("..FAILED creating missing FileDB: " + missingDB + ", error: " + errorMessage);
          }
        }

        // pridani do role db_owner uzivateli Users k databazich filedb   and  inshop
        foreach (string fileDB in filesDBs)
        {
          // Each files database makes both principals db_owner. A failure is counted and the loop
          // goes on to the next step.
          sql = "USE [{0}]; EXEC sp_addrolemember 'db_owner', 'Users'";
          sql = string.Format(sql, QuoteName(fileDB));
          passedCheckConn = RunCmd(sql, out errorMessage);
          if (passedCheckConn)
            log("Assign rolemember 'db_owner' to 'Users' - SUCCESS");
          else
          {
            log("Assign rolemember 'db_owner' to 'Users' - FAILED. Error: " + errorMessage);
            errors++;
          }

          sql = "USE [{0}]; EXEC sp_addrolemember 'db_owner', 'inshop'";
          sql = string.Format(sql, QuoteName(fileDB));
          passedCheckConn = RunCmd(sql, out errorMessage);
          if (passedCheckConn)
            log("Assign rolemember 'db_owner' to 'inshop' - SUCCESS");
          else
          {
            log("Assign rolemember 'db_owner' to 'inshop' - FAILED. Error: " + errorMessage);
            errors++;
          }

          //kontrola existence tabulky DSG_SQLFS_File_Data ve FilesDB
          sql = "USE [{0}]; Select top 1 * from dbo.DSG_SQLFS_File_Data";
          sql = string.Format(sql, QuoteName(fileDB));
          // Selecting from the table serves as the existence test. A failure here is only logged
          // and not counted in errors.
          passedCheckConn = RunCmd(sql, out errorMessage);
          if (!passedCheckConn)
          {
            log(string.Format("  FAILED NOT FOUND table DSG_SQLFS_File_Data in DB {0}. Error: {1}", fileDB, errorMessage));
          }
          else
            log(string.Format("  PASSED EXISTS table DSG_SQLFS_File_Data in DB {0}. Error: {1}", fileDB, errorMessage));
        }

        //presun souboru z tabulky DSG_SQLFS_File (intIDDB==0) to FsDB
        sql = "USE [{0}]; Select count(*) from dbo.DSG_SQLFS_File where intIDDB=0";
        sql = string.Format(sql, QuoteName(_dbName));
        // An int.MinValue result from RunCmdScalar means the count could not be read.
        int cntSQLFSFiles = RunCmdScalar(sql, out errorMessage);
        if (!(cntSQLFSFiles == int.MinValue))
        {
          if (cntSQLFSFiles > 0)
          {
            // nalezeny obrazky v tabulke DSG_SQLFS_File (intIDDB==0)
            log(string.Format("Checking invalid records in DSG_SQLFS_File - FOUND. Found {0} records in DSG_SQLFS_File with intIDDB=0", cntSQLFSFiles));
            // Moves the rows with intIDDB 0 in batches; see MoveSQLFSFilesInFilesDB.
            MoveSQLFSFilesInFilesDB();
          }
          else if (cntSQLFSFiles == 0)
          {
            // pri kontrole nebyly nalezeny obrazky v tabulce DSG_SQLFS_File (intIDDB==0)
            log("Checking invalid records in DSG_SQLFS_File - PASSED, No records in DSG_SQLFS_File with intIDDB=0");
          }
        }
        else
        {
          log("Checking invalid records in DSG_SQLFS_File - FAILED. Command: " + sql + ". Error: " + errorMessage);
        }

        // passed only shows that no exception reached the outer catch. Single failed commands show
        // up in errors instead.
        passed = true;
      }
      catch (Exception _Ex)
      {
        log("ERROR " + _Ex.Message + "\n   Last command: " + sql);
        errors++;
      }
      finally
      {
        log("End of FixDBPermission, passed=" + passed + ", Errors: " + errors);
      }
    }

    /// <summary>
    /// Masks the password for logging. A string that SqlConnectionStringBuilder cannot parse yields
    /// an empty string rather than the raw text.
    /// </summary>
    private static string HidePassword(string connectionString)
    {
      try
      {
        SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(connectionString);
        if (!string.IsNullOrEmpty(builder.Password))
          builder.Password = "*****";
        return builder.ConnectionString;
      }
      catch (Exception)
      {
        return string.Empty;
      }
    }

    /// <summary>
    /// Escapes a name for use inside [ ]: a]b becomes a]]b. Null is returned unchanged.
    /// </summary>
    private static string QuoteName(string name)
    {
      return name == null ? name : name.Replace("]", "]]");
    }

    /// <summary>
    /// Escapes a value for use inside a '...' literal: it's becomes it''s. Null is returned
    /// unchanged.
    /// </summary>
    private static string EscapeLiteral(string value)
    {
      return value == null ? value : value.Replace("'", "''");
    }

    /// <summary>
    /// Builds the expected files database names from the ids in DSG_SQLFS_FilesDB, in id order.
    /// Example: main database Main with id 2 gives Main_FS_2.
    /// </summary>
    private List<string> GetRegisteredFilesDBs(string mainDBName)
    {
      List<string> result = new List<string>();

      string sql = string.Format("USE [{0}]; Select intID from dbo.DSG_SQLFS_FilesDB order by intID", QuoteName(mainDBName));
      using (DbDataReader reader = _BusinessCore.DBEngineMod.ExecuteReader(CommandType.Text, sql))
      {
        while (reader.Read())
        {
          int currBufferDBIndex = reader.GetInt32(0);
          result.Add(string.Format("{0}_FS_{1}", mainDBName, currBufferDBIndex));
        }
      }
      return result;
    }

    /// <summary>
    /// Calls DSG_SQLFS_Check_FilesDB, then runs BATCH_COMMAND repeatedly, re-counting rows with
    /// intIDDB 0 after each batch, until none remain or 100 batches have run. Returns false when
    /// the FilesDB count, the current-id lookup, the check procedure or a batch fails. Returns true
    /// once the loop ends, which also happens after 100 batches with rows still left.
    /// </summary>
    private bool MoveSQLFSFilesInFilesDB()
    {
      log("Starting MoveSQLFSFilesInFilesDB");
      string errorMessage;

      string sql = @"Select count(*) FROM DSG_SQLFS_FilesDB";
      int cntDBs = RunCmdScalar(sql, out errorMessage);
      if (!(cntDBs == int.MinValue))
      {
        log("Count of rows in DSG_SQLFS_FilesDB: " + cntDBs);
        sql = "Select count(*) from dbo.DSG_SQLFS_File where intIDDB=0";
        int totalRows = RunCmdScalar(sql, out errorMessage);

        sql = "Declare @id int; exec @id = DSG_SQLFS_GetCurrentFilesDBID; select @ID;";
        // cntDBs is reused here to hold the current files database id returned by the procedure.
        cntDBs = RunCmdScalar(sql, out errorMessage);

        if (!(cntDBs == int.MinValue))
        {

          log("..CurrentFilesDBID: " + cntDBs);

          // Runs before any move. The current id is read and logged again after it succeeds.
          sql = @"exec DSG_SQLFS_Check_FilesDB";
          bool passedCheckConn = RunCmd(sql, out errorMessage);
          if (!passedCheckConn)
          {
            log("DSG_SQLFS_Check_FilesDB - FAILED. Error: " + errorMessage);
            return false;
          }
          else
          {
            log("DSG_SQLFS_Check_FilesDB - SUCCESS.");

            sql = @"Declare @id int; exec @id = DSG_SQLFS_GetCurrentFilesDBID; select @ID;";
            cntDBs = RunCmdScalar(sql, out errorMessage);
            log("..now is CurrentFilesDBID: " + cntDBs);
            log("..Starting moving files in current FileDB");

            int maxPar = 100;
            int numPar = 0;
            while (totalRows > 0 && numPar < maxPar)
            {
              numPar++;
              passedCheckConn = RunCmd(BATCH_COMMAND, out errorMessage);
              if (passedCheckConn)
              {
                log(string.Format("..Moving {0}. batch SUCCEEDED", numPar));
                sql = "Select count(*) from dbo.DSG_SQLFS_File where intIDDB=0";
                totalRows = RunCmdScalar(sql, out errorMessage);
                log("..remaining rows to move: " + totalRows);
              }
              else
              {
                log(string.Format("..Moving {0}. batch FAILED. Error: " + errorMessage, numPar));
                return false;
              }
            }
            return true;
          }
        }
        else
          log("Getting count of rows in DSG_SQLFS_FilesDB failed. Error: " + errorMessage);
      }
      return false;

    }

    /// <summary>
    /// Runs a text command and turns any exception into false plus its message, so callers can
    /// count errors and continue.
    /// </summary>
    private bool RunCmd(string command, out string errorMessage)
    {
      try
      {
        _BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.Text, command);
        errorMessage = string.Empty;
        return true;
      }
      catch (Exception _Ex)
      {
        errorMessage = _Ex.Message;
        return false;
      }
    }

    /// <summary>
    /// Returns the scalar as int. It returns int.MinValue with a message when the call throws,
    /// returns null, or returns something Convert.ToInt32 rejects, such as DBNull. Callers compare
    /// against int.MinValue, so a real result of that value reads as failure.
    /// </summary>
    private int RunCmdScalar(string command, out string errorMessage)
    {
      try
      {
        object o = _BusinessCore.DBEngineMod.ExecuteScalar(CommandType.Text, command);
        errorMessage = string.Empty;
        if (o != null)
        {
          try
          {
            return Convert.ToInt32(o);
          }
          catch (Exception)
          {
            errorMessage = "returned value is not int: " + o.ToString();
            return int.MinValue;
          }
        }
        else
        {
          errorMessage = "result is null";
          return int.MinValue;
        }
      }
      catch (Exception _Ex)
      {
        errorMessage = _Ex.Message;
        return int.MinValue;
      }
    }

    /// <summary>
    /// Lists databases named after the main name followed by _FS_. The underscores are written as
    /// [_] because a bare _ in LIKE matches any character, so main name Main matches Main_FS_0 and
    /// Main_FS_12 but not MainXFSY.
    /// </summary>
    private List<string> GetFilesDBs(string mainDB)
    {
      // DBs sql file system is started by MainDBName_FS_0           - Bufferdb
      // and for next DBs is added suffix like MainDBName_FS_1...    - FileDBs
      string sql = @"USE Master; select name from dbo.sysdatabases where name like '{0}[_]FS[_]%'";
      sql = string.Format(sql, EscapeLiteral(mainDB));

      List<string> result = new List<string>();
      using (DbDataReader reader = _BusinessCore.DBEngineMod.ExecuteReader(CommandType.Text, sql))
      {
        while (reader.Read())
        {
          string fileDBName = reader.GetString(0);
          result.Add(fileDBName);
        }
      }
      return result;
    }

    /// <summary>
    /// Shifts numbered backups up by one, recursing to the first free slot. With log~ and log~1
    /// present, log~1 moves to log~2, then log~ moves to log~1. A file already in slot 5 is
    /// deleted, so at most five numbered copies remain.
    /// </summary>
    private static void renameBackupFile(string backupFile, int newIndex, string baseFileName)
    {
      string newBackupFile = baseFileName + newIndex.ToString();
      if (File.Exists(newBackupFile))
      {
        if (newIndex == 5)
          File.Delete(newBackupFile);
        else
          renameBackupFile(newBackupFile, newIndex + 1, baseFileName);
      }
      File.Move(backupFile, newBackupFile);
    }

    /// <summary>
    /// Makes room for a new log: the previous backup log~ is shifted into the numbered chain, then
    /// the current log becomes log~.
    /// </summary>
    private static void backupLogFile(string logFile)
    {
      string initBackupFile = logFile + "~";
      if (File.Exists(initBackupFile))
      {
        renameBackupFile(initBackupFile, 1, initBackupFile);
      }

      File.Move(logFile, initBackupFile);
    }
    private void log(string message)
    {
      _logger.Write(message);
    }

    #endregion FixDBPermission

    public void ApplySqlPatches(System.Version version)
    {
      VersionInfo vInfo = new VersionInfo(version.Major, version.Minor, version.Build);
      ApplySqlPatches(vInfo);
    }

    /// <summary>
    /// Applies each patchsql*.xml in the install folder whose version range covers versionInfo and
    /// whose guid is not yet in DSG_SQL_PATCHES. A check-code mismatch throws EPatchIsNotValid and
    /// stops the loop. Patches applied before it stay applied, because each one commits on its own.
    /// </summary>
    public void ApplySqlPatches(VersionInfo versionInfo)
    {
      EnsureSqlPatchingSystemInstalled();

      string installDBDir = Path.Combine(GetRoot(), _UserData.InstallDBDir);

      var patches = readPatchesForVersion(installDBDir, versionInfo);

      foreach (SqlPatch patch in patches)
      {
        if (!IsPatchApplied(patch.Id))
        {
          if (patch.IsValidCheckCode())
          {
            ApplySqlPatch(patch, versionInfo);
          }
          else
            throw new EPatchIsNotValid(String.Format("Záplatu '{0}' se nepodařilo ověřit.", patch.Name));
        }
      }

    }

    /// <summary>
    /// Uses the version stored in the database as the version the patch must fit.
    /// </summary>
    public void ApplySqlPatch(Guid patchGuid, string patchDir)
    {
      VersionInfo vInfo = GetDBVersion();
      ApplySqlPatch(vInfo, patchGuid, patchDir);
    }

    /// <summary>
    /// Looks for one patch by guid among those files in patchDir, taken relative to GetRoot, that
    /// fit the version. A patch outside the version range is therefore reported as not found, and a
    /// patch already recorded returns quietly.
    /// </summary>
    public void ApplySqlPatch(VersionInfo versionInfo, Guid patchGuid, string patchDir)
    {
      EnsureSqlPatchingSystemInstalled();

      bool patchFound = false;
      string fullPatchDir = Path.Combine(GetRoot(), patchDir);
      List<SqlPatch> patches = readPatchesForVersion(fullPatchDir, versionInfo);
      foreach (SqlPatch patch in patches)
      {
        if (patch.Id.Equals(patchGuid))
        {
          patchFound = true;
          if (!IsPatchApplied(patch.Id))
          {
            if (patch.IsValidCheckCode())
            {
              ApplySqlPatch(patch, versionInfo);
            }
            else
              throw new EPatchIsNotValid(String.Format("Záplatu '{0}' se nepodařilo ověřit.", patch.Name));
          }
          break;
        }
      }
      if(!patchFound)
        throw new EPatchNotFound(String.Format("Záplata '{0}' pro verzi {1} nebyla nalezena", patchGuid, versionInfo.ToString()));
    }

    /// <summary>
    /// Creates the patch journal when it is missing. The unique index on guid means a patch can be
    /// recorded only once.
    /// </summary>
    private void EnsureSqlPatchingSystemInstalled()
    {
      string sql =  @"IF OBJECT_ID('dbo.DSG_SQL_PATCHES') IS NULL 
  BEGIN 
  CREATE TABLE dbo.DSG_SQL_PATCHES ( intID int not null identity(1,1) primary key, 
   guid uniqueidentifier not null, 
   strName nvarchar(200) null, 
   datAppliedOn datetime not null default(GetDate()), 
   strOnVersion nvarchar(20) null 
  ) 
  create unique index ix_DSG_SQL_PATCHES_guid on dbo.DSG_SQL_PATCHES(guid) 
  END";

      _BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.Text, sql);
    }

    /// <summary>
    /// A patch counts as applied when a row with its guid exists. Identity ids start at 1, so any
    /// id found is above 0.
    /// </summary>
    private bool IsPatchApplied(Guid id)
    {
      string sqlIsApplied = @"Select intID from dbo.DSG_SQL_PATCHES where guid=@Guid";
      object result = _BusinessCore.DBEngineMod.ExecuteScalar(CommandType.Text, sqlIsApplied, new SqlParameter("@Guid", id));
      if (result != null && result != DBNull.Value && result is int)
      {
        int patchId = (int) result;
        return (patchId > 0);
      }
      else 
        return false;
    }

    private Dictionary<string, string> LoadReplaceTable(string fileName)
    {
      Dictionary<string, string> replaceTable = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
      string replaceFileName = fileName + ".rep";
      if (File.Exists(replaceFileName))
      {
        using (StreamReader reader = new StreamReader(replaceFileName))
        {
          replaceTable.Clear();
          while (!reader.EndOfStream)
          {
            string line = reader.ReadLine();
            int pos = line.IndexOf('=');
            //pokud je v nazvu souboru '=', pøedpokládá se že se jedná o pojmenovaný parametr, který se má nahradit hodnotou za '='
            if (pos < 0)
              continue;

            string value = line.Substring(0, pos).Trim();
            string repValue = line.Substring(pos+1, line.Length-pos-1).Trim();

            if (value != string.Empty)
              replaceTable.Add(value, repValue);
          }
        }
      }
      return replaceTable;
    }

    /// <summary>
    /// Runs one patch in this order: always-pre command, condition, count command, pre command
    /// (only if the condition holds), sql0 and sql, post command (only if sql ran), always-post
    /// command, then the journal row. sql0 and sql run once, or repeatedly while the condition
    /// stays true when Repeat is set. With AllInTransaction the run is committed or rolled back
    /// here, but only if this call's BeginTransaction returned true. Any error is rethrown as
    /// EInstallDataError with the patch name.
    /// </summary>
    private bool ApplySqlPatch(SqlPatch patch, VersionInfo currentVersion)
    {
      bool localTransactionStarted = false;
      if (patch.AllInTransaction)
      {
        localTransactionStarted = _BusinessCore.DBEngineMod.BeginTransaction();
      }
      try
      {

        bool condResult = true;

        string installDBDir = Path.Combine(GetRoot(), _UserData.InstallDBDir);
        string installSqlFile = Path.Combine(installDBDir, SQL_INSTALLDB);
        Dictionary<string, string> replaceTable = LoadReplaceTable(installSqlFile);
        // Added after the .rep entries. A .rep file that also defines PERSONALDATAKEYPASSWORD, in
        // any letter case, makes this Add throw.
        replaceTable.Add("PERSONALDATAKEYPASSWORD", PersonalDataKeyPassword);
                
        string condCmd = null;

        if (!string.IsNullOrEmpty(patch.AlwaysPreCommand))
        {
          // Pre, post and always commands are filled from the replace table with
          // StringUtils.Format and run as scalars whose results are ignored.
          string preCmdAl = StringUtils.Format(patch.AlwaysPreCommand, replaceTable);
          this.getBoolExecCommand(preCmdAl);
        }
        
        //pokud je zadan condition, aplikuji patch jen kdyz podminka vraci true
        if (!string.IsNullOrEmpty(patch.Condition))
        {
          condResult = false;

          condCmd = StringUtils.Format(patch.Condition, replaceTable);
          
          // Only a scalar int 1 or bool true lets the patch run. Anything else, including no row,
          // skips the main part.
          condResult = getBoolExecCommand(condCmd);
        }


        //count
        int countRows = -1;
        // The count command runs as written, with no replacement. A result of -1 means no count,
        // which also switches off the per-object progress below.
        if (!string.IsNullOrEmpty(patch.CountCommand))
          countRows = getIntExecCommand(patch.CountCommand);
        int Value = 0;
        int numApplied = 0;
        bool mainActionFound = false;

        if (condResult)
        {
          if (!string.IsNullOrEmpty(patch.PreCommand))
          {
            string preCmd = StringUtils.Format(patch.PreCommand, replaceTable);
            this.getBoolExecCommand(preCmd);
          }
        }

        // Without Repeat the body runs once. With Repeat the condition is re-evaluated after each
        // pass; with Repeat but no condition the loop stops after one pass, because condResult is
        // set to false.
        while (condResult)
        {
          if (patch.Repeat && OnProgressInstall != null)
            OnProgressInstall(Value, countRows, patch.Name);

          if (!string.IsNullOrEmpty(patch.Command0))
          {
            // Empty lines are dropped when splitting, but GO lines still divide the text into
            // batches.
            string[] objects = patch.Command0.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);

            int maxCountObj = objects.Length;
            if (countRows != -1)
              maxCountObj = -1;       //progress bar na instalci aplikacniho patche nema smysl

            // sql0 goes through InstallDBObjects with openTransaction false, so that call never
            // opens a transaction itself.
            InstallDBObjects(objects, maxCountObj, 0, replaceTable, null, false);
          }

          //vyvolani hlavniho skriptu patche
          mainActionFound = true;

          string[] objectsToBuild = patch.CommandText.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);

          int maxCount = objectsToBuild.Length;
          if (countRows != -1)
            maxCount = -1;       //progress bar na instalci aplikacniho patche nema smysl

          // The main sql uses the default overload chain, so InstallDBObjects opens a transaction
          // only when none is active.
          InstallDBObjects(objectsToBuild, maxCount, 0, replaceTable);


          numApplied++;
          if (!patch.Repeat)
          {
            break;
          }

          //zvolna mohlo pribudnout novych radku -- zvlast pocitam Value, bo se tyka zobrazeni progress baru
          if (!string.IsNullOrEmpty(condCmd))
            condResult = getBoolExecCommand(condCmd);
          else
            condResult = false;

          if (countRows > 0)
          {
            int restRows = getIntExecCommand(patch.CountCommand);

            // Value is the number of rows already handled: countRows 500 with 320 left gives 180.
            Value = countRows - restRows;
          }

          // Hard cap of ten million passes in case the condition never turns false.
          if (patch.Repeat && numApplied > 10000000)
          {
            //nikdy se nebude providet - moc mnoho cyklu ... kdyby nahodou skript nebyl spravne napsan...
            break;
          }
        }


        if (mainActionFound && !string.IsNullOrEmpty(patch.PostCommand))
        {
          string postCmd = StringUtils.Format(patch.PostCommand, replaceTable);
          this.getBoolExecCommand(postCmd);
        }

        if (!string.IsNullOrEmpty(patch.AlwaysPostCommand))
        {
          string postCmdAl = StringUtils.Format(patch.AlwaysPostCommand, replaceTable);
          this.getBoolExecCommand(postCmdAl);
        }

        // strOnVersion stores versionInfo.ToString(), for example "3.2.7". The unique guid index
        // rejects this insert if the patch is already recorded.
        string sqlInsertPatch = @"INSERT INTO dbo.DSG_SQL_PATCHES (guid, strName, strOnVersion) VALUES (@guid, @strName, @strOnVersion)";
        _BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.Text, sqlInsertPatch, new SqlParameter[]{
          new SqlParameter("@guid", patch.Id),
          new SqlParameter("@strName", patch.Name),
          new SqlParameter("@strOnVersion", currentVersion.ToString())
          });

        if (localTransactionStarted)
          _BusinessCore.DBEngineMod.CommitTransaction();

        return true;
      }
      catch (Exception _Ex)
      {
        if (localTransactionStarted)
          _BusinessCore.DBEngineMod.RollbackTransaction();

        throw new EInstallDataError(_Ex, String.Format("Chyba při spouštění záplaty DB '{0}': {1}", patch.Name, _Ex.Message));
      }
    }

    /// <summary>
    /// Returns true only for a scalar int 1 or bool true; a bit column arrives as bool. Null,
    /// DBNull, other numbers and other types give false.
    /// </summary>
    private bool getBoolExecCommand(string condCmd)
    {
      bool condResult = false;
      object oResultCond = _BusinessCore.DBEngineMod.ExecuteScalar(CommandType.Text, condCmd);
      if (oResultCond != null)
      {
        if (oResultCond is int)
        {
          condResult = (int)oResultCond == 1;
        }
        else if (oResultCond is bool)
          condResult = (bool)oResultCond;
      }
      return condResult;
    }

    /// <summary>
    /// Reads the first column of the first row as int. No row or NULL gives -1, and a non-int
    /// column makes GetInt32 throw.
    /// </summary>
    private int getIntExecCommand(string condCmd)
    {
      using (DbDataReader sdr = _BusinessCore.DBEngineMod.ExecuteReader(CommandType.Text, condCmd))
      {
        if (sdr.Read())
        {
          if (!sdr.IsDBNull(0))
            return sdr.GetInt32(0);
        }
      }
      return -1;
    }

    /// <summary>
    /// Loads each patchsql*.xml in patchesDir and keeps those whose inclusive version range covers
    /// currentVersion. The list follows the order Directory.GetFiles returns, with no sorting here.
    /// </summary>
    private List<SqlPatch> readPatchesForVersion(string patchesDir, VersionInfo currentVersion)
    {
      List<SqlPatch> patches = new List<SqlPatch>();
      string[] xmlFiles = Directory.GetFiles(patchesDir, "patchsql*.xml");
      foreach (string xmlFile in xmlFiles)
      {
        SqlPatch patch = new SqlPatch();
        patch.LoadFromFile(xmlFile);

        //vykoñat jen ty, které se vztahují k verzi aplikace
        if (patch.IsForVersion(currentVersion))
          patches.Add(patch);
      }
      return patches;
    }

    /// <summary>
    /// One-off script sql_upgrade.sql runs in a single transaction and is deleted only after it
    /// succeeds. A failing delete is ignored, so the file would run again on the next call.
    /// </summary>
    public void SpecialUpgradeDb()
    {
      InstallDir = Path.Combine(GetRoot(), _UserData.InstallDBDir);
      string FileName = Path.Combine(InstallDir, "sql_upgrade.sql");
      if (File.Exists(FileName))
      {
        UpgradeDbObjects(FileName);
        try
        {
          File.Delete(FileName);
        }
        catch (Exception)
        {
        }
      }
    }

    /// <summary>
    /// Imports the SPECIALUPGRADE section from the SpecialData folder, with file upload and without
    /// logging in again (Connected true).
    /// </summary>
    public void SpecialUpgradeData(string UserName, string Password)
    {
      InstallDir = Path.Combine(GetRoot(), _UserData.InstallDBDir);
      InstallSpecialData(UserName, Password, "SPECIALUPGRADE", true, false, true);
    }

    /// <summary>
    /// Reloads start data and imports the UPGRADE section. An empty InstallDir falls back to the
    /// configured install folder under GetRoot.
    /// </summary>
    public void UpgradeData(string UserName, string Password, string InstallDir, VersionInfo versionInfo)
    {
      int maxCount = OTHER_ACTIONS;
      int Value = 0;

      if (!String.IsNullOrEmpty(InstallDir))
        this.InstallDir = InstallDir;
      else
        this.InstallDir = Path.Combine(GetRoot(), _UserData.InstallDBDir);
      InstallStartData(maxCount, Value, false);
      InstallOtherData(UserName, Password, "UPGRADE", versionInfo);
    }

    /// <summary>
    /// Server variant. It creates _UserData with the core's ExchangeID when the instance was built
    /// from a core, passes Server true so designer data is skipped, and imports UPGRADESERVER
    /// without file upload.
    /// </summary>
    public void UpgradeServerData(string UserName, string Password, string InstallDir)
    {
      int maxCount = OTHER_ACTIONS;
      int Value = 0;

      this.InstallDir = InstallDir;
      if (_UserData == null)
      {
        ConfigTable configTable = new ConfigTable();
        this._UserData = new UserData(configTable);
        _UserData.ExchangerID = this._BusinessCore.ExchangeID;
      }
      _UserData.InstallDBDir = InstallDir;
      InstallStartData(maxCount, Value, true);
      InstallOtherServerData(UserName, Password, "UPGRADESERVER", true, true);
    }

    /// <summary>
    /// Runs a whole script file in one transaction. Any error rolls it back and is rethrown.
    /// </summary>
    void UpgradeDbObjects(string FileName)
    {
      SortedList sqlsIndex = new SortedList();
      string[] sqlCommands = File.ReadAllLines(FileName);
      int maxCount = sqlCommands.Length;

      _BusinessCore.DBEngineMod.BeginTransaction();
      try
      {
        InstallDBObjects(sqlCommands, maxCount);
        _BusinessCore.DBEngineMod.CommitTransaction();
      }
      catch (Exception exc)
      {
        _BusinessCore.DBEngineMod.RollbackTransaction();
        throw exc;
      }

    }

    /// <summary>
    /// Returns the companion script with _mng before the extension if it exists, else an empty
    /// string; upgradedb_3_2_1.sql pairs with upgradedb_3_2_1_mng.sql. The companion also matches
    /// upgradedb*.sql, but its name has four parts, so GetVersionFromFile rejects it as an upgrade
    /// file of its own.
    /// </summary>
    private string getAddonSqlUpgradeFile(string fileName)
    {
      string dir = Path.GetDirectoryName(fileName);
      string ext = Path.GetExtension(fileName);
      if (!ext.StartsWith("."))
        ext = "." + ext;
      string fileNameOnly = Path.GetFileNameWithoutExtension(fileName);
      string managedUpgradeOnlyFile = fileNameOnly + "_mng" + ext;
      managedUpgradeOnlyFile = Path.Combine(dir, managedUpgradeOnlyFile);

      if (File.Exists(managedUpgradeOnlyFile))
        return managedUpgradeOnlyFile;
      else
        return string.Empty;
    }

    /// <summary>
    /// Picks upgradedb_M_m_s.sql files newer than the database, orders them by version and groups
    /// their lines. A group closes after each version that has a transformdata_M_m_s.xml and
    /// carries that patch and version; the rest, plus upgrade_isobject_fields.sql, form the last
    /// group. Example: database 3.1.0 with scripts 3.1.0, 3.1.2 and 3.2.0 and a transform for 3.1.2
    /// gives groups [3.1.2 with transform] and [3.2.0].
    /// </summary>
    private List<SqlUpgradeObjects> GetSqlUpgradeObjects(string InstallDir, int MajorVersion, int MinorVersion, int SubVersion, VersionInfo vDB)
    {
      string[] UpgradeFiles = Directory.GetFiles(InstallDir, @"upgradedb*.sql");
      SortedList sqlsIndex = new SortedList();

      VersionInfo vFile = new VersionInfo(1, 1, 1);

      //porovnas kazdy file a seradis podle verze obsazene v nazvu souboru
      foreach (string FileName in UpgradeFiles)
      {
        if (GetVersionFromFile(FileName, SQL_UPGRADEDB, out vFile))
        {
          // OLDDB here means the file version is above the database version, so a file equal to it
          // is left out. Two files that parse to the same version make SortedList.Add throw.
          if (CompareVersion(vFile, vDB) == EnumVersionStatus.OLDDB)
          {
            string key = getSortableKey(vFile);
            sqlsIndex.Add(key, FileName);
          }
        }
      }

      List<SqlUpgradeObjects> result = new List<SqlUpgradeObjects>();
      List<string> sqlLines = new List<string>();
      
      //cteni sql souboru ve spravnem poradi
      string isObjectFieldsAllFileName = Path.Combine(InstallDir, SQL_ISOBJECTFIELDS);
      string isObjectFieldsUpgrFileName = Path.Combine(InstallDir, SQL_UPGRADEISOBJECTFIELDS);
      string isObjectFields = string.Empty;
      if (File.Exists(isObjectFieldsAllFileName))
      {
        isObjectFields = File.ReadAllText(isObjectFieldsAllFileName);
      }

      for (int i = 0; i < sqlsIndex.Count; i++)
      {
        string fileName = (string)sqlsIndex.GetByIndex(i);
        string[] objects = File.ReadAllLines(fileName);

        appendLines(sqlLines, objects, isObjectFields);

        GetVersionFromFile(fileName, SQL_UPGRADEDB, out vFile);
        string managedSqlFile = getAddonSqlUpgradeFile(fileName);
        // The _mng companion is appended without ISOBJECT_FIELDS replacement.
        if (!string.IsNullOrEmpty(managedSqlFile))
        {
          objects = File.ReadAllLines(managedSqlFile);
          sqlLines.AddRange(objects);
        }

        string fileTransformData = "transformdata_" + String.Join("_", new object[] { vFile.MajorVersion, vFile.MinorVersion, vFile.SubVersion }) + ".xml";
        fileTransformData = Path.Combine(InstallDir, fileTransformData);
        bool hasTransformData = File.Exists(fileTransformData);
        if (hasTransformData)
        {
          SqlUpgradeObjects newSqlUpgr = new SqlUpgradeObjects();
          newSqlUpgr.UpToVersion = vFile;
          newSqlUpgr.DataTransformation = new SqlPatch();
          newSqlUpgr.DataTransformation.LoadFromFile(fileTransformData);
          // The group takes this list object, so a new list is started for the lines of later
          // versions.
          newSqlUpgr.SqlLines = sqlLines;
          result.Add(newSqlUpgr);

          //zacni novy plnit prikazy (pripadne budou nasledovat transformace pro dalsi verze + dalsi prikazy)
          sqlLines = new List<string>();
        }

      }

      if (!string.IsNullOrEmpty(isObjectFields) && File.Exists(isObjectFieldsUpgrFileName))
      {
        string[] objects = File.ReadAllLines(isObjectFieldsUpgrFileName);
        appendLines(sqlLines, objects, isObjectFields);
      }

      //uzavreni posledni verze sql prikazu
      if (sqlLines.Count > 0)
      {
        SqlUpgradeObjects newSqlUpgr = new SqlUpgradeObjects();
        newSqlUpgr.SqlLines = sqlLines;
        newSqlUpgr.UpToVersion = vFile;
        result.Add(newSqlUpgr);
      }

      return result;
    }

    /// <summary>
    /// Copies the lines, replacing &lt;ISOBJECT_FIELDS&gt; in each line when a field list was
    /// loaded.
    /// </summary>
    static void appendLines(List<string> sqlLines, string[] objects, string isObjectFields)
    {
      if (!string.IsNullOrEmpty(isObjectFields))
      {
        foreach (string line in objects)
        {
          sqlLines.Add(line.Replace(TAG_ISOBJECTFIELDS, isObjectFields));
        }
      }
      else
        sqlLines.AddRange(objects);
    }

    /// <summary>
    /// Zero-pads each part to four digits so string order equals version order: 3.10.2 gives
    /// 0003|0010|0002, which sorts after 0003|0009|0005.
    /// </summary>
    string getSortableKey(VersionInfo vFile)
    {
      string majorVer = vFile.MajorVersion.ToString().PadLeft(4, '0');

      string minorVer = vFile.MinorVersion.ToString().PadLeft(4, '0');
      string subVer = vFile.SubVersion.ToString().PadLeft(4, '0');

      return String.Join("|", new string[] { majorVer, minorVer, subVer });
    }

    /// <summary>
    /// Runs each group from GetSqlUpgradeObjects in its own transaction together with its version
    /// update, so a failure leaves the database at the last fully committed version. A group's data
    /// transformation runs after that commit, as a separate patch.
    /// </summary>
    void UpgradeDbObjects(string InstallDir, int MajorVersion, int MinorVersion, int SubVersion, ref int maxCount, ref int Value, VersionInfo vDB)
    {
      List<SqlUpgradeObjects> listOfUpgrades = GetSqlUpgradeObjects(InstallDir, MajorVersion, MinorVersion, SubVersion, vDB);

      maxCount = getLinesCount(listOfUpgrades);
      //count encrypted key
      string[] dbKeys = null;
      // Missing encryption keys are installed after all groups, with encryption activated and the
      // upgrade flag set, and their lines count toward maxCount.
      if (!IsEncryptionKeysInstalled)
      {
        dbKeys = File.ReadAllLines(Path.Combine(InstallDir, SQL_INSTALLDBKEYS));
        maxCount += dbKeys.Length;
      }

      foreach (SqlUpgradeObjects sqlUpg in listOfUpgrades)
      {
        _BusinessCore.DBEngineMod.BeginTransaction();
        try
        {
          InstallDBObjects(sqlUpg.SqlLines.ToArray(), maxCount);
          UpdateVersion(sqlUpg.UpToVersion);

          _BusinessCore.DBEngineMod.CommitTransaction();
        }
        catch (Exception exc)
        {
          _BusinessCore.DBEngineMod.RollbackTransaction();
          throw exc;
        }

        //transformace dat by mìla být niterì ošetøena svým konceptem + mìla by být odèlena od bloku sql
        if (sqlUpg.DataTransformation != null)
        {
          ApplySqlPatch(sqlUpg.DataTransformation, sqlUpg.UpToVersion);
        }
      }


      if (dbKeys != null)
        Value = InstallEncryptionKeys(dbKeys, maxCount, Value, true, true);
    }

    /// <summary>
    /// Progress total: the lines of all groups.
    /// </summary>
    private int getLinesCount(List<SqlUpgradeObjects> listOfUpgrades)
    {
      int result = 0;
      foreach (SqlUpgradeObjects sqlUpg in listOfUpgrades)
      {
        result += sqlUpg.SqlLines.Count;
      }
      return result;
    }

    void UpgradeDbObjects_OBSOLETE(string InstallDir, int MajorVersion, int MinorVersion, int SubVersion, ref int maxCount, ref int Value, VersionInfo vDB)
    {
      string[] files = Directory.GetFiles(InstallDir, "upgradedb*.sql");
      string[] dbKeys = null;
      if (!IsEncryptionKeysInstalled)
      {
        dbKeys = File.ReadAllLines(Path.Combine(InstallDir, SQL_INSTALLDBKEYS));
      }

      VersionInfo vFile;

      SortedList sqlsIndex = new SortedList();
      string key;
      string[] list;
      foreach (string FileName in files)
      {
        if (GetVersionFromFile(FileName, SQL_UPGRADEDB, out vFile))
        {
          if (CompareVersion(vFile, vDB) == EnumVersionStatus.OLDDB)
          {
            key = (vFile.MajorVersion * 1000000 + vFile.MinorVersion * 1000 + vFile.SubVersion).ToString();
            sqlsIndex.Add(key, FileName);

            string managedPatch = this.getAddonSqlUpgradeFile(FileName);
            if (!string.IsNullOrEmpty(managedPatch))
              sqlsIndex.Add(key + "-mng", managedPatch);
          }
        }
      }

      for (int i = 0; i < sqlsIndex.Count; i++)
      {
        list = File.ReadAllLines((string)sqlsIndex.GetByIndex(i));
        maxCount = maxCount + list.Length;
      }
      if (dbKeys != null)
        maxCount = maxCount + dbKeys.Length;

      _BusinessCore.DBEngineMod.BeginTransaction();
      try
      {
        for (int i = 0; i < sqlsIndex.Count; i++)
        {
          list = File.ReadAllLines((string)sqlsIndex.GetByIndex(i));
          Value = InstallDBObjects(list, maxCount, Value);
        }
        if (dbKeys != null)
          Value = InstallEncryptionKeys(dbKeys, maxCount, Value, true, true);
        _BusinessCore.DBEngineMod.CommitTransaction();
      }
      catch (Exception exc)
      {
        _BusinessCore.DBEngineMod.RollbackTransaction();
        throw exc;
      }
    }

    /// <summary>
    /// Applies the transformdata file of the given version, if present, from the configured install
    /// folder.
    /// </summary>
    public void UpgradeTransformData(VersionInfo version)
    {
      InstallDir = Path.Combine(GetRoot(), _UserData.InstallDBDir);

      int maxCount = 0;
      int Value = 0;

      VersionInfo vDB = version;

      UpgradeTransformData(InstallDir, version, ref maxCount, ref Value, vDB);
    }

    /// <summary>
    /// Builds the file name from vDB (3.1.2 gives transformdata_3_1_2.xml) and applies it through
    /// ApplySqlPatch, recording appVersion in the journal. The applied and check-code tests that
    /// ApplySqlPatches makes are not done here, and a missing file does nothing.
    /// </summary>
    void UpgradeTransformData(string InstallDir, VersionInfo appVersion, ref int maxCount, ref int Value, VersionInfo vDB)
    {
      string fileName = "transformdata_" + String.Join("_", new object[] { vDB.MajorVersion, vDB.MinorVersion, vDB.SubVersion }) + ".xml";
      fileName = Path.Combine(InstallDir, fileName);
      if (File.Exists(fileName))
      {
        SqlPatch patch = new SqlPatch();
        patch.LoadFromFile(fileName);
        ApplySqlPatch(patch, appVersion);
      }
    }

    void UpgradeTransformDataMultiple(string InstallDir, VersionInfo appVersion, ref int maxCount, ref int Value, VersionInfo vDB)
    {
      string[] files = Directory.GetFiles(InstallDir, @"transformdata*.xml");
      VersionInfo vFile;

      SortedList transformsIndex = new SortedList();
      string key;
      foreach (string fileName in files)
      {
        if (GetVersionFromFile(fileName, SQL_TRANSFORMDATA, out vFile))
        {
          if (CompareVersion(vFile, vDB) == EnumVersionStatus.OLDDB)
          {
            key = (vFile.MajorVersion * 1000000 + vFile.MinorVersion * 1000 + vFile.SubVersion).ToString();
      
            transformsIndex.Add(key, fileName);
          }
        }
      }

      try
      {
        for (int i = 0; i < transformsIndex.Count; i++)
        {
          string fileName = (string)transformsIndex.GetByIndex(i);
          SqlPatch patch = new SqlPatch();
          patch.LoadFromFile(fileName);

          //vykoñat jen ty, které se vztahují k verzi aplikace
          if (patch.IsForVersion(appVersion))
            ApplySqlPatch(patch, appVersion);
        }
      }
      catch (Exception)
      {
        throw;
      }
    }

    /// <summary>
    /// Strips prefix from the bare file name and expects exactly three numeric parts separated by
    /// underscores. It returns true only when the third part parses: upgradedb_3_2_1 gives 3.2.1
    /// and true, while upgradedb_3_2 and upgradedb_3_x_1 give false.
    /// </summary>
    bool GetVersionFromFile(string FileName, string prefix, out VersionInfo version)
    {
      bool result = false;
      version = new VersionInfo();
      string str = Path.GetFileNameWithoutExtension(FileName);
      str = str.Substring(prefix.Length);

      char[] delimiterChars = { '_' };
      string[] words = str.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);
      if (words.Length == 3)
      {
        int val;
        for (int i = 0; i < words.Length; i++)
        {
          if (Int32.TryParse(words[i], out val))
          {
            switch (i)
            {
              case 0:
                version.MajorVersion = val;
                break;
              case 1:
                version.MinorVersion = val;
                break;
              case 2:
                version.SubVersion = val;
                result = true;
                break;
            }
          }
          else
          {
            break;
          }
        }
      }


      return result;
    }

    /// <summary>
    /// Fresh install. The object script, full-text script, missing keys, start data, basic app data
    /// and version run in one transaction, so a failure leaves none of them. Then the files script
    /// runs outside that transaction, followed by the INSTALL import with login and upload, the
    /// INSTALLOTHER import without upload, rehashing of all passwords with encryption forced, and a
    /// last version write.
    /// </summary>
    public void RunInstall(string UserName, string Password, int MajorVersion, int MinorVersion, int SubVersion)
    {
      int maxCount;
      VersionInfo vInfo = new VersionInfo();
      vInfo.MajorVersion = MajorVersion;
      vInfo.MinorVersion = MinorVersion;
      vInfo.SubVersion = SubVersion;

      bool withPictures = true;

      InstallDir = Path.Combine(GetRoot(), _UserData.InstallDBDir);
      string[] objectList = File.ReadAllLines(Path.Combine(InstallDir, SQL_OBJECTSDB));
      string fileUpIsObjFields = Path.Combine(InstallDir, SQL_UPGRADEISOBJECTFIELDS);
      if (File.Exists(fileUpIsObjFields))
      {
        //doêten poslední aktualizace ISOBJECT_FIELDS
        string[] lastFullFields = File.ReadAllLines(fileUpIsObjFields);
        List<string> all = new List<string>(objectList);
        all.AddRange(lastFullFields);
        objectList = all.ToArray();
      }
      string[] fulltext = File.ReadAllLines(Path.Combine(InstallDir, SQL_FULLTEXTDB));
      string[] dbKeys = File.ReadAllLines(Path.Combine(InstallDir, SQL_INSTALLDBKEYS));
      int Value = 0;

      // Progress total is script lines plus the 13 start-data steps plus one, plus key lines when
      // keys are missing. Example: 4000 object lines and 20 full-text lines give 4034, or 4084
      // with 50 key lines.
      maxCount = objectList.Length + fulltext.Length + OTHER_ACTIONS + 1;
      if (!IsEncryptionKeysInstalled)
        maxCount += dbKeys.Length;
      if (OnProgressInstall != null)
        OnProgressInstall(Value, maxCount, INSTALLOBJECTS);

      // The transaction opened here is already active when InstallDBObjects runs, so it does not
      // open its own.
      _BusinessCore.DBEngineMod.BeginTransaction();
      try
      {
        Value = InstallDBObjects(objectList, maxCount);
        objectList = null;
        Value = CreateFullTextObjects(fulltext, maxCount, Value);
        fulltext = null;
        // IsEncryptionKeysInstalled is cached, so this check sees the same answer as the maxCount
        // check above.
        if (!IsEncryptionKeysInstalled)
          Value = InstallEncryptionKeys(dbKeys, maxCount, Value, withPictures, false);
        dbKeys = null;
        Value = InstallStartData(maxCount, Value, false);
        InsertBasicAppData();
        Value++;
        if (OnProgressInstall != null)
          OnProgressInstall(Value, maxCount, INSTALLOBJECTS);
        UpdateVersion(vInfo);
        _BusinessCore.DBEngineMod.CommitTransaction();
      }
      catch (Exception exc)
      {
        _BusinessCore.DBEngineMod.RollbackTransaction();
        // InstallDBObjects wraps SQL errors in an Exception that carries the query text;
        // rethrowing the inner exception gives callers the original error type.
        if (exc.InnerException != null)
          throw exc.InnerException;
        else
          throw;
      }

      objectList = File.ReadAllLines(Path.Combine(InstallDir, SQL_FILESDB));
      // Progress continues from maxCount toward maxCount plus this file's line count;
      // openTransaction is false here.
      int Value2 = InstallDBObjects(objectList, maxCount + objectList.Length, maxCount, null, null, false);
      Value = Value + Value2 + 1;
      if (OnProgressInstall != null)
        OnProgressInstall(Value, maxCount, INSTALLOBJECTS);

      InstallOtherData(UserName, Password, "INSTALL", new VersionInfo(MajorVersion, MinorVersion, SubVersion));
      InstallOtherData(UserName, Password, "INSTALLOTHER", false, true, new VersionInfo(MajorVersion, MinorVersion, SubVersion));
      Value += 1;
      if (OnProgressInstall != null)
        OnProgressInstall(Value, maxCount, REHASHINGPASSWORDS);
      RehashPasswords(true, withPictures);

      vInfo.DataSuccess = true;
      UpdateVersion(vInfo);
    }

    /// <summary>
    /// Runs installdbkeys.sql with placeholders for the master key password and the personal-data
    /// key password, which must be set or ArgumentNullException is thrown. ACTIVATEENCRYPTION and
    /// ISUPGRADE are added as 1 only when requested. Returns 0 without running anything when keys
    /// are already installed.
    /// </summary>
    private int InstallEncryptionKeys(string[] dbKeys, int maxCount, int startingValue, bool activateEncryption, bool isUpgrade)
    {
      if (!IsEncryptionKeysInstalled)
      {
        Dictionary<string, string> replaceTable = new Dictionary<string, string>();
        replaceTable.Add("MASTERKEYPASSWORD", "<MASTER_KEY_PASSWORD>");
        if (String.IsNullOrEmpty(_BusinessCore.PersonalDataKeyPassword))
          throw new ArgumentNullException("Není vytvořené heslo k certifikátu na ochranu osobních údajů!");
        replaceTable.Add("PERSONALDATAKEYPASSWORD", _BusinessCore.PersonalDataKeyPassword);

        if (activateEncryption)
          replaceTable.Add("ACTIVATEENCRYPTION", "1");
        if (isUpgrade)
          replaceTable.Add("ISUPGRADE", "1");

        return InstallDBObjects(dbKeys, maxCount, startingValue, replaceTable, INSTALLINGKEYS);
      }
      else
        return 0;
    }

    /// <summary>
    /// all=true rehashes every account; all=false limits the run to built-in accounts and 20
    /// changed hashes.
    /// </summary>
    private void RehashPasswords(bool all, bool forceEncryption)
    {
      RehashPasswords(all, !all, forceEncryption, 20);
    }
    /// <summary>
    /// Does nothing unless the core is logged in. Loads accounts, narrowed to old hashes when the
    /// IsOldHash constraint exists; partial mode also narrows to built-in accounts, orders them by
    /// id and caps the rows at maxCount. Each account whose hash changes is saved through
    /// sp_write_account_hashpassword, and partial mode stops after maxCount changes. EncryptionLog
    /// gets a count row, and EncryptionStatus is marked fully rehashed when finishedAll stays true.
    /// </summary>
    private void RehashPasswords(bool all, bool onlyBuiltIn, bool forceEncryption, int maxCount)
    {
      if (!_BusinessCore.IsLoggedIn)
        return;

      AccountCollection accounts = _BusinessCore.GetAccountCollection();
      int accountsCount = accounts.Count;

      accounts = _BusinessCore.GetAccountCollection();

      ConstraintDef constraint = _BusinessCore.Config.GetConstraint("IsOldHash");
      if (constraint != null)
      {
        WhereFilterValue fvOldHash = (WhereFilterValue)accounts.DynamicSql.FilterRoot.AddFilterValue(constraint);
        fvOldHash.CompareOperator = EnumCompareOperator.EQ;
        fvOldHash.Value = 1;
      }

      if (!all)
      {
        if (onlyBuiltIn)
        {
          //jen built-in ucty
          constraint = _BusinessCore.Config.GetConstraint("AccountBuiltIn");

          WhereFilterValue fv = (WhereFilterValue)accounts.DynamicSql.FilterRoot.AddFilterValue(constraint);
          fv.CompareOperator = EnumCompareOperator.EQ;
          fv.Value = 1;
        }

        if (maxCount > 0)
          accounts.MaxCount = maxCount;


        accounts.DynamicSql.Ordering.Add(new Ordering(_BusinessCore.Config.GetConstraint("AccountID")));
      }

      int passwordsRehashedCount = 0;

      // finishedAll starts true only when the filtered list is as long as the full one; 12 old
      // built-in hashes out of 30 accounts give false.
      bool finishedAll = accounts.Count == accountsCount;

      bool failedDecryption = false;
      if (accounts.Count > 0)
      {
          Account acc = accounts[0];
      }

      if (forceEncryption || _BusinessCore.IsDataEncrypted)
      {
        _BusinessCore.OpenKey("PersonalDataKey", "PersonalDataCert", _BusinessCore.PersonalDataKeyPassword);
        // failedDecryption is set once the key is open and tells the finally block to close it.
        failedDecryption = true;
      }

      
      try
      {
        for (int i = 0; i < accounts.Count; i++)
        {
          Account account = accounts[i];

          string oldHashPassword = account.HashPassword;
          account.RehashPasswordHash();

          if (account.HashPassword != oldHashPassword)
          {
            //specializovana funkce sp_write_account_hashpassword
            // aktualizuje jen vypocitane sloupce a aktualni uzivatel v Account a Account_AUD
            _BusinessCore.DBEngineMod.ExecuteProcedureNonQuery("sp_write_account_hashpassword",
              new SqlParameter("@intIDAccount", account.IDAccount),
              new SqlParameter("@strOldHash", oldHashPassword),
              new SqlParameter("@strNewHash", account.HashPassword));

            passwordsRehashedCount++;

            if (!all)
            {
              if (passwordsRehashedCount >= maxCount)
              {
                finishedAll = false;
                break;
              }
            }
          }
        }
      }
      finally
      {
        if (failedDecryption)
          _BusinessCore.CloseKey("PersonalDataKey");
      }




      if (passwordsRehashedCount > 0)
      {
        string sql = @"INSERT INTO dbo.EncryptionLog (intType, strMessage, strDetails)
VALUES(2, 'PASSWORDS REHASHED', 'Rehashed count: '+cast(@intRehashedCount as nvarchar(5))+' from '+cast(@intTotalCount as nvarchar(5)))";
        _BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.Text, sql, new SqlParameter("@intRehashedCount", passwordsRehashedCount), new SqlParameter("@intTotalCount", accounts.Count));
      }

      if(finishedAll)
      {
        string sql = @"Update dbo.EncryptionStatus 
  Set bitPasswordsRehashed=1, bitPasswordHashesDownloaded=1, intRemainingOldHashes=0;
INSERT INTO dbo.EncryptionLog (intType, strMessage) VALUES(2, 'ALL PASSWORDS REHASHED BY INSTALLER')
";
        _BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.Text, sql);
      }
    }

    /// <summary>
    /// Loads start data from XML files in InstallDir through their spInstall* procedures, advancing
    /// Value once per step, 13 steps in all. PriceCalculationLevelRepair.xml is optional, and
    /// designer data loads only when Server is false. Returns the advanced Value.
    /// </summary>
    int InstallStartData(int maxCount, int Value, bool Server)
    {
      _BusinessCore.RegisterDBSessionContext();

      FillISObjectTypes();
      Value += 1;
      if (OnProgressInstall != null)
        OnProgressInstall(Value, maxCount, INSTALLOBJECTS);

      // TLACITKA
      string sql = "spInstallImageIdentifier";
      InsertData(sql, "LAY_ImageIdentifier.xml");
      Value += 1;
      if (OnProgressInstall != null)
        OnProgressInstall(Value, maxCount, INSTALLOBJECTS);

      // STATICKE BLOKY
      sql = "spInstallTemplateUsageType";
      InsertData(sql, "LAY_TemplateUsageType.xml");
      Value += 1;
      if (OnProgressInstall != null)
        OnProgressInstall(Value, maxCount, INSTALLOBJECTS);

      sql = "spInstallPriceCalculationLevel";
      InsertData(sql, "PriceCalculationLevel.xml");
      Value += 1;
      if (OnProgressInstall != null)
        OnProgressInstall(Value, maxCount, INSTALLOBJECTS);
      InsertData(sql, "PriceCalculationLevelRepair.xml", false);
      Value += 1;
      if (OnProgressInstall != null)
        OnProgressInstall(Value, maxCount, INSTALLOBJECTS);
      sql = "spInstallDiscountType";
      InsertData(sql, "DiscountType.xml");
      Value += 1;
      if (OnProgressInstall != null)
        OnProgressInstall(Value, maxCount, INSTALLOBJECTS);
      sql = "spInstallStat_Config";
      InsertData(sql, "STAT_Config.xml");
      Value += 1;
      if (OnProgressInstall != null)
        OnProgressInstall(Value, maxCount, INSTALLOBJECTS);
      sql = "spInstallSTAT_Views";
      InsertData(sql, "STAT_Views.xml");
      Value += 1;
      if (OnProgressInstall != null)
        OnProgressInstall(Value, maxCount, INSTALLOBJECTS);
      sql = "spInstallSTAT_Reports";
      InsertData(sql, "STAT_Reports.xml");
      Value += 1;
      if (OnProgressInstall != null)
        OnProgressInstall(Value, maxCount, INSTALLOBJECTS);
      sql = "spInstallSTAT_SearchEngines";
      InsertData(sql, "STAT_SearchEngines.xml");
      Value += 1;
      if (OnProgressInstall != null)
        OnProgressInstall(Value, maxCount, INSTALLOBJECTS);
      sql = "spInstallSTAT_View_Report";
      InsertData(sql, "STAT_View_Report.xml");
      Value += 1;
      if (OnProgressInstall != null)
        OnProgressInstall(Value, maxCount, INSTALLOBJECTS);
      sql = "spInstallSTAT_View_Report_Options";
      InsertData(sql, "STAT_View_Report_Options.xml");
      Value += 1;
      if (OnProgressInstall != null)
        OnProgressInstall(Value, maxCount, INSTALLOBJECTS);

      if (OnProgressInstall != null)
        OnProgressInstall(Value, maxCount, INSTALLOBJECTS);
      if (!Server)
        InsertDesignerData(Server);
      Value += 1;
      if (OnProgressInstall != null)
        OnProgressInstall(Value, maxCount, INSTALLOBJECTS);
      return Value;
    }

    public void RunInstallSkin(string UserName, string Password, string Directory)
    {
      InstallSkinData(UserName, Password, Directory);
    }

    /// <summary>
    /// Logs in and attaches the Server nest to the new session.
    /// </summary>
    private void LoginToCore(string User, string Password)
    {
      Session session = _BusinessCore.Login(User, Password);
      Nest nest = _BusinessCore.GetNest("Server");
      session.UserNest = nest;
    }

    /// <summary>
    /// Imports the TEMPLATES section from installdir using exchange_cfg.xml in configpath. A fresh
    /// _UserData replaces any earlier one, no login is made, and the empty version leaves DBVersion
    /// unset.
    /// </summary>
    public void InstallTemplates(string configpath, string installdir)
    {
      string config = "TEMPLATES";

      _ConfigExchangeFile = Path.Combine(configpath, @"exchange_cfg.xml");

      _UserData = new UserData(new ConfigTable());
      _UserData.InstallDBDir = installdir;
      this.InstallDir = installdir;

      InstallOtherData(string.Empty, string.Empty, config, true, true, true, new VersionInfo());
    }

    /// <summary>
    /// Built-in mode, with login and file upload.
    /// </summary>
    void InstallOtherData(string UserName, string Password, string config, VersionInfo versionInfo)
    {
      this.InstallOtherData(UserName, Password, config, true, false, versionInfo);
    }

    /// <summary>
    /// Server import: logs in unless Connected, replaces an enabled cache with a disabled empty
    /// one, imports without files, and sets bitDataSucces in APP_Version after a clean result.
    /// Import errors go to protocol.xml one folder above the install folder and are then thrown as
    /// EInstallDataError.
    /// </summary>
    void InstallOtherServerData(string UserName, string Password, string config, bool BuiltIn, bool Connected)
    {
      if (!Connected)
        LoginToCore(UserName, Password);

      if (_BusinessCore.Cache.Enabled)
      {
        _BusinessCore.Cache = new CacheManager("CacheEmpty", "CacheEmpty");
        _BusinessCore.Cache.Enabled = false;
      }

      _UserData.LocalInDir = Path.Combine(GetRoot(), _UserData.InstallDBDir);
      _UserData.LocalFilesInDir = Path.Combine(_UserData.LocalInDir, "FILES");
      _UserData.BuiltMode = BuiltIn;
      _UserData.WithPictures = false;
      ProtocolWriter _ProtocolWriter = new ProtocolWriter(Path.Combine(_UserData.InstallDBDir, @"..\protocol.xml"), string.Empty);

      try
      {
        string fullConfigFile = Path.Combine(GetRoot(), _ConfigExchangeFile);
        ExchangeConfig _ExchConfig = new ExchangeConfig(fullConfigFile, config);

        ImportErrorTable _errorTable = new ImportErrorTable(_BusinessCore, _UserData.ExchangerID);
        _errorTable.Create();

        LocalImportAction _LocalImportAction = new LocalImportAction(_UserData, _ExchConfig, _BusinessCore, _errorTable);
        _LocalImportAction.OnInitAction += new BaseExchangeAction.InitAction(action_OnInitAction);
        _LocalImportAction.OnNext += new BaseExchangeAction.NextSubAction(action_OnNext);
        _LocalImportAction.OnFinishAction += new BaseExchangeAction.FinishAction(action_OnFinishAction);
        _ProtocolWriter.AddActionElement(_LocalImportAction.GetType().Name);
        _LocalImportAction.RunAction();
        switch (_LocalImportAction.FinishState)
        {
          case EnumFinishState.ABORTED_ERROR:
            _ProtocolWriter.WriteException(_LocalImportAction.Error);
            throw _LocalImportAction.Error;
          case EnumFinishState.CANCELED:
            throw new EInstallDataError("Cancelled");
          default:
            // chyby pri importu zapsat do protokolu
            _UserData.ErrorTable = _errorTable.ReadErrors();
            WriteErrorTable(_UserData.ErrorTable, _ProtocolWriter);
            // Any recorded import error aborts here, before the success flag is written, and the
            // error table is not destroyed.
            if (_UserData.ErrorTable.Rows.Count > 0)
              throw new EInstallDataError("WithErrors");
            string sql = "Update App_Version SET  bitDataSucces = 1 WHERE strKEY ='DB'";
            _BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.Text, sql);

            _ProtocolWriter.EndActionElement();

            _errorTable.Destroy();

            break;
        }
      }
      finally
      {
        _ProtocolWriter.Close();
      }
    }

    void InstallOtherData(string UserName, string Password, string config, bool BuiltIn, bool Connected, VersionInfo versionInfo)
    {
      InstallOtherData(UserName, Password, config, BuiltIn, Connected, true, versionInfo);
    }

    /// <summary>
    /// Same import flow for the SpecialData folder, with an optional upload of referenced files
    /// that keeps unreferenced ones.
    /// </summary>
    void InstallSpecialData(string UserName, string Password, string config, bool BuiltIn, bool Connected, bool WithPictures)
    {
      if (!Connected)
        LoginToCore(UserName, Password);

      _UserData.LocalInDir = Path.Combine(GetRoot(), "SpecialData");
      _UserData.LocalFilesInDir = Path.Combine(_UserData.LocalInDir, "FILES");
      _UserData.BuiltMode = BuiltIn;
      ProtocolWriter _ProtocolWriter = new ProtocolWriter(Path.Combine(Application.LocalUserAppDataPath, "protocol.xml"), string.Empty);

      try
      {
        string fullConfigFile = Path.Combine(GetRoot(), _ConfigExchangeFile);
        ExchangeConfig _ExchConfig = new ExchangeConfig(fullConfigFile, config);
        ImportErrorTable _errorTable = new ImportErrorTable(_BusinessCore, _UserData.ExchangerID);
        _errorTable.Create();
        LocalImportAction _LocalImportAction = new LocalImportAction(_UserData, _ExchConfig, _BusinessCore, _errorTable);
        _LocalImportAction.OnInitAction += new BaseExchangeAction.InitAction(action_OnInitAction);
        _LocalImportAction.OnNext += new BaseExchangeAction.NextSubAction(action_OnNext);
        _LocalImportAction.OnFinishAction += new BaseExchangeAction.FinishAction(action_OnFinishAction);
        _ProtocolWriter.AddActionElement(_LocalImportAction.GetType().Name);
        _LocalImportAction.RunAction();
        switch (_LocalImportAction.FinishState)
        {
          case EnumFinishState.ABORTED_ERROR:
            _ProtocolWriter.WriteException(_LocalImportAction.Error);
            throw new EInstallDataError(_LocalImportAction.Error, "Aborted");
          case EnumFinishState.CANCELED:
            throw new EInstallDataError("Cancelled");
          default:
            // chyby pri importu zapsat do protokolu
            _UserData.ErrorTable = _errorTable.ReadErrors();
            WriteErrorTable(_UserData.ErrorTable, _ProtocolWriter);
            if (_UserData.ErrorTable.Rows.Count > 0)
              throw new EInstallDataError("WithErrors");

            _ProtocolWriter.EndActionElement();
            if (WithPictures)
            {
              UploadDBFilesAction _UploadFilesAction;
              _UploadFilesAction = new UploadDBFilesAction(_UserData, _BusinessCore, _ExchConfig);
              _UploadFilesAction.DeleteUnreferencedFiles = false;
              _UploadFilesAction.OnInitAction += new BaseExchangeAction.InitAction(action_OnInitAction);
              _UploadFilesAction.OnNext += new BaseExchangeAction.NextSubAction(action_OnNext);
              _UploadFilesAction.OnFinishAction += new BaseExchangeAction.FinishAction(action_OnFinishAction);
              _ProtocolWriter.AddActionElement(_UploadFilesAction.GetType().Name);
              _UploadFilesAction.RunAction();
              switch (_UploadFilesAction.FinishState)
              {
                case EnumFinishState.ABORTED_ERROR:
                  _ProtocolWriter.WriteException(_UploadFilesAction.Error);
                  throw new EInstallDataError(_UploadFilesAction.Error, "Aborted");
                case EnumFinishState.CANCELED:
                  throw new EInstallDataError("Cancelled");
                case EnumFinishState.WITH_ERRORS:
                  _UserData.ErrorTable = _errorTable.ReadErrors();
                  WriteErrorTable(_UserData.ErrorTable, _ProtocolWriter);
                  throw new EInstallDataError("WithErrors");
                case EnumFinishState.OK:
                  break;
              }
              _ProtocolWriter.EndActionElement();
            }
            _errorTable.Destroy();
            break;
        }
      }
      finally
      {
        _ProtocolWriter.Close();
      }
    }
    /// <summary>
    /// Main data import. It logs in unless Connected, points _UserData at the install folder,
    /// switches the core into built-in import mode when BuiltIn, and records the version when it is
    /// not empty. It then runs LocalImportAction and, with WithPictures, UploadDBFilesAction.
    /// bitDataSucces is set only after a successful upload, so a run without files leaves it
    /// unchanged. The protocol goes to protocol.xml in the local app-data folder.
    /// </summary>
    private void InstallOtherData(string UserName, string Password, string config, bool BuiltIn, bool Connected, bool WithPictures, VersionInfo versionInfo)
    {
      if (!Connected)
        LoginToCore(UserName, Password);
      _UserData.LocalInDir = Path.Combine(GetRoot(), _UserData.InstallDBDir);
      _UserData.LocalFilesInDir = Path.Combine(_UserData.LocalInDir, "FILES");
      _UserData.BuiltMode = BuiltIn;

      if (BuiltIn)
        _BusinessCore.BuiltImportMode = true;
      // Registered again after BuiltImportMode may have changed.
      _BusinessCore.RegisterDBSessionContext();

      if (!versionInfo.Empty)
        _UserData.DBVersion = versionInfo.ToString();

      ProtocolWriter _ProtocolWriter = new ProtocolWriter(Path.Combine(Application.LocalUserAppDataPath, "protocol.xml"), string.Empty);

      try
      {
        string fullConfigFile = Path.Combine(GetRoot(), _ConfigExchangeFile);
        ExchangeConfig _ExchConfig = new ExchangeConfig(fullConfigFile, config);

        ImportErrorTable _errorTable = new ImportErrorTable(_BusinessCore, _UserData.ExchangerID);
        _errorTable.Create();

        LocalImportAction _LocalImportAction = new LocalImportAction(_UserData, _ExchConfig, _BusinessCore, _errorTable);
        _LocalImportAction.OnInitAction += new BaseExchangeAction.InitAction(action_OnInitAction);
        _LocalImportAction.OnNext += new BaseExchangeAction.NextSubAction(action_OnNext);
        _LocalImportAction.OnFinishAction += new BaseExchangeAction.FinishAction(action_OnFinishAction);
        _ProtocolWriter.AddActionElement(_LocalImportAction.GetType().Name);
        _LocalImportAction.RunAction();
        switch (_LocalImportAction.FinishState)
        {
          case EnumFinishState.ABORTED_ERROR:
            _ProtocolWriter.WriteException(_LocalImportAction.Error);
            throw new EInstallDataError(_LocalImportAction.Error, "Aborted");
          case EnumFinishState.CANCELED:
            throw new EInstallDataError("Cancelled");
          default:
            // chyby pri importu zapsat do protokolu
            _UserData.ErrorTable = _errorTable.ReadErrors();
            WriteErrorTable(_UserData.ErrorTable, _ProtocolWriter);
            if (_UserData.ErrorTable.Rows.Count > 0)
              throw new EInstallDataError("WithErrors");
            _ProtocolWriter.EndActionElement();
            if (WithPictures)
            {
              UploadDBFilesAction _UploadFilesAction;
              _UploadFilesAction = new UploadDBFilesAction(_UserData, _BusinessCore, _ExchConfig);
              _UploadFilesAction.DeleteUnreferencedFiles = false;
              _UploadFilesAction.OnInitAction += new BaseExchangeAction.InitAction(action_OnInitAction);
              _UploadFilesAction.OnNext += new BaseExchangeAction.NextSubAction(action_OnNext);
              _UploadFilesAction.OnFinishAction += new BaseExchangeAction.FinishAction(action_OnFinishAction);
              _ProtocolWriter.AddActionElement(_UploadFilesAction.GetType().Name);
              _UploadFilesAction.RunAction();
              switch (_UploadFilesAction.FinishState)
              {
                case EnumFinishState.ABORTED_ERROR:
                  _ProtocolWriter.WriteException(_UploadFilesAction.Error);
                  throw new EInstallDataError(_UploadFilesAction.Error, "Aborted");
                case EnumFinishState.CANCELED:
                  throw new EInstallDataError("Cancelled");
                case EnumFinishState.WITH_ERRORS:
                  _UserData.ErrorTable = _errorTable.ReadErrors();
                  WriteErrorTable(_UserData.ErrorTable, _ProtocolWriter);
                  throw new EInstallDataError("WithErrors");
                case EnumFinishState.OK:
                  string sql = "Update App_Version SET  bitDataSucces = 1 WHERE strKEY ='DB'";
                  _BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.Text, sql);
                  break;
              }
              _ProtocolWriter.EndActionElement();
            }
            _errorTable.Destroy();
            break;
        }
      }
      finally
      {
        _ProtocolWriter.Close();
      }
    }
    /// <summary>
    /// Skin import from a folder under GetRoot, with files taken from FILES\FILES. The file upload
    /// always runs.
    /// </summary>
    private void InstallSkinData(string UserName, string Password, string SkinData)
    {
      LoginToCore(UserName, Password);
      _UserData.LocalInDir = Path.Combine(GetRoot(), SkinData);

      _UserData.LocalFilesInDir = Path.Combine(_UserData.LocalInDir, @"FILES\FILES");
      ProtocolWriter _ProtocolWriter = new ProtocolWriter(Path.Combine(Application.LocalUserAppDataPath, "protocol.xml"), string.Empty);
      try
      {

        string fullConfigFile = Path.Combine(GetRoot(), _ConfigExchangeFile);
        ExchangeConfig _ExchConfig = new ExchangeConfig(fullConfigFile, "INSTALLSKIN");

        ImportErrorTable _errorTable = new ImportErrorTable(_BusinessCore, _UserData.ExchangerID);
        _errorTable.Create();

        LocalImportAction _LocalImportAction = new LocalImportAction(_UserData, _ExchConfig, _BusinessCore, _errorTable);
        _LocalImportAction.OnInitAction += new BaseExchangeAction.InitAction(action_OnInitAction);
        _LocalImportAction.OnNext += new BaseExchangeAction.NextSubAction(action_OnNext);
        _LocalImportAction.OnFinishAction += new BaseExchangeAction.FinishAction(action_OnFinishAction);
        _ProtocolWriter.AddActionElement(_LocalImportAction.GetType().Name);
        _LocalImportAction.RunAction();
        switch (_LocalImportAction.FinishState)
        {
          case EnumFinishState.ABORTED_ERROR:
            throw new EInstallDataError(_LocalImportAction.Error, "Aborted");
          case EnumFinishState.CANCELED:
            throw new EInstallDataError("Cancelled");
          case EnumFinishState.WITH_ERRORS:
            _UserData.ErrorTable = _errorTable.ReadErrors();
            WriteErrorTable(_UserData.ErrorTable, _ProtocolWriter);
            throw new EInstallDataError("WithErrors");

          default:
            // chyby pri importu zapsat do protokolu
            _UserData.ErrorTable = _errorTable.ReadErrors();
            WriteErrorTable(_UserData.ErrorTable, _ProtocolWriter);
            if (_UserData.ErrorTable.Rows.Count > 0)
              throw new EInstallDataError("WithErrors");

            _ProtocolWriter.EndActionElement();
            UploadDBFilesAction _UploadFilesAction;

            _UploadFilesAction = new UploadDBFilesAction(_UserData, _BusinessCore, _ExchConfig);
            _UploadFilesAction.DeleteUnreferencedFiles = false;
            _UploadFilesAction.OnInitAction += new BaseExchangeAction.InitAction(action_OnInitAction);
            _UploadFilesAction.OnNext += new BaseExchangeAction.NextSubAction(action_OnNext);
            _UploadFilesAction.OnFinishAction += new BaseExchangeAction.FinishAction(action_OnFinishAction);
            _ProtocolWriter.AddActionElement(_UploadFilesAction.GetType().Name);
            _UploadFilesAction.RunAction();
            switch (_UploadFilesAction.FinishState)
            {
              case EnumFinishState.ABORTED_ERROR:
                throw new EInstallDataError(_UploadFilesAction.Error, "Aborted");
              case EnumFinishState.CANCELED:
                throw new EInstallDataError("Cancelled");
              case EnumFinishState.WITH_ERRORS:
                _UserData.ErrorTable = _errorTable.ReadErrors();
                WriteErrorTable(_UserData.ErrorTable, _ProtocolWriter);
                throw new EInstallDataError("WithErrors");

              default:
                _errorTable.Destroy();
                break;
            }
            break;
        }
      }
      finally
      {
        _ProtocolWriter.Close();
      }
    }

    /// <summary>
    /// Writes one INVALIDITEMS element with an ITEM per row and one child per column, named after
    /// the column. The writer is flushed even when there are no errors.
    /// </summary>
    private void WriteErrorTable(DataTable errorTable, ProtocolWriter _ProtocolWriter)
    {
      if ((errorTable != null) && (errorTable.Rows.Count > 0))
      {
        _ProtocolWriter.Writer.WriteStartElement("INVALIDITEMS");
        for (int i = 0; i < errorTable.Rows.Count; i++)
        {
          _ProtocolWriter.Writer.WriteStartElement("ITEM");
          for (int j = 0; j < errorTable.Columns.Count; j++)
          {
            if (errorTable.Rows[i][j] != null)
              _ProtocolWriter.WriteSingleNode(errorTable.Columns[j].ColumnName, errorTable.Rows[i][j].ToString());
          }
          _ProtocolWriter.Writer.WriteEndElement();
        }
        _ProtocolWriter.Writer.WriteEndElement();
      }
      _ProtocolWriter.Flush();
    }

    /// <summary>
    /// Reports the action as complete.
    /// </summary>
    public void action_OnFinishAction(BaseExchangeAction sender)
    {
      if (OnProgressInstall != null)
        OnProgressInstall(sender.Count, sender.Count, WRITEDATA);
    }

    /// <summary>
    /// Starts the bar at 0 of the action's count.
    /// </summary>
    public void action_OnInitAction(BaseExchangeAction sender)
    {
      if (OnProgressInstall != null)
        OnProgressInstall(0, sender.Count, WRITEDATA);
    }

    /// <summary>
    /// Never cancels. Reports the cursor position and returns the next subaction id, taken per
    /// category when the sender implements ISubactionsByCategories.
    /// </summary>
    public void action_OnNext(BaseExchangeAction sender, string ActionName, EnumActionCategory category, long Count, bool isFileSize, EnumFinishState previousstate, out bool Cancel, out Guid subactionId)
    {
      Cancel = false;
      if (OnProgressInstall != null)
        OnProgressInstall((int)sender.Cursor, sender.Count, WRITEDATA);

      subactionId = sender.CurrentGuid;
      if (sender is ISubactionsByCategories)
      {
        var subActionsCategoriesSender = sender as ISubactionsByCategories;
        subactionId = subActionsCategoriesSender.GetNextSubactionId(category);
      }
    }

    /// <summary>
    /// Fills basic application rows through spInsertBasicAppData; RunInstall calls it inside its
    /// install transaction.
    /// </summary>
    void InsertBasicAppData()
    {
      string sql = "spInsertBasicAppData";
      _BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.StoredProcedure, sql);
    }

    /// <summary>
    /// Loads the designer tables in a fixed order: grids, grid columns, filter constraints,
    /// filters, filter levels, filter conditions, then global restrictions when not on a server.
    /// Each file is required, so a missing one throws from XmlDocument.Load.
    /// </summary>
    void InsertDesignerData(bool Server)
    {
      XmlDocument doc = new XmlDocument();
      doc.Load(Path.Combine(InstallDir, XML_DSGGRID));
      SqlParameter par = new SqlParameter("@xmltext", doc.OuterXml);
      string sql = "spInstallDSGGrid";
      _BusinessCore.DBEngineMod.ExecuteProcedureNonQuery(sql, par);

      doc = new XmlDocument();
      doc.Load(Path.Combine(InstallDir, XML_DSGGRIDCOLUMN));
      par = new SqlParameter("@xmltext", doc.OuterXml);
      sql = "spInstallDSGGrid_Column";
      _BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.StoredProcedure, sql, par);

      doc = new XmlDocument();
      doc.Load(Path.Combine(InstallDir, XML_DSGFILTERCONSTRAINT));
      par = new SqlParameter("@xmltext", doc.OuterXml);
      sql = "spInstallDSGFiltersConstraints";
      _BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.StoredProcedure, sql, par);

      doc = new XmlDocument();
      doc.Load(Path.Combine(InstallDir, XML_DSGFILTERS));
      par = new SqlParameter("@xmltext", doc.OuterXml);
      sql = "spInstallDSGFilters";
      _BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.StoredProcedure, sql, par);

		  doc = new XmlDocument();
		  doc.Load(Path.Combine(InstallDir, XML_DSGFILTERSLEVELS));
		  par = new SqlParameter("@xmltext", doc.OuterXml);
		  sql = "spInstallDSGFiltersLevels";
		  _BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.StoredProcedure, sql, par);

		  doc = new XmlDocument();
      doc.Load(Path.Combine(InstallDir, XML_DSGFILTERSCONDITIONS));
      par = new SqlParameter("@xmltext", doc.OuterXml);
      sql = "spInstallDSGFiltersConditions";
      _BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.StoredProcedure, sql, par);
      // pokud je hraci Server, akce se neprovadi
      if (!Server)
      {
        doc = new XmlDocument();
        doc.Load(Path.Combine(InstallDir, XML_RESTRICTIONS));
        par = new SqlParameter("@xmltext", doc.OuterXml);
        sql = "spInstallGlobalRestrictions";
        _BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.StoredProcedure, sql, par);
      }
    }

    /// <summary>
    /// First start-data step: isobjecttype.xml goes to spInstallISObjectType.
    /// </summary>
    void FillISObjectTypes()
    {
      XmlDocument doc = new XmlDocument();
      doc.Load(Path.Combine(InstallDir, XML_ISOBJECTTYPES));
      SqlParameter par = new SqlParameter("@xmltext", doc.OuterXml);
      string sql = "spInstallISObjectType";
      _BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.StoredProcedure, sql, par);
    }

    /// <summary>
    /// Joins lines up to each line that reads GO after trimming and upper-casing, runs each batch
    /// on its own, then runs any text after the last GO. Lines [A, B, GO, C] run "A\nB\n" and then
    /// "C\n", and return Value+4. No transaction or placeholder replacement is applied here.
    /// </summary>
    int CreateFullTextObjects(string[] sqls, int MaxCount, int Value)
    {
      int MaxProgress = Value;

      //prikazy oddelene GO se spousti kazdy zvlast

      string text = string.Empty;
      foreach (string sql in sqls)
      {
        MaxProgress++;
        if (sql.Trim().ToUpper().CompareTo("GO") == 0)
        {
          _BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.Text, text);
          if (OnProgressInstall != null)
            OnProgressInstall(MaxProgress, MaxCount, INSTALLOBJECTS);
          text = string.Empty;
        }
        else
          text = text + sql + "\n";
      }

      if (text != string.Empty)
      {
        _BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.Text, text);
        if (OnProgressInstall != null)
          OnProgressInstall(MaxProgress, MaxCount, INSTALLOBJECTS);
      }

      return MaxProgress;
    }

    void InsertData(string sql, string file)
    {
      InsertData(sql, file, true);
    }

    /// <summary>
    /// With fileRequired false a missing file is skipped; otherwise XmlDocument.Load throws.
    /// </summary>
    void InsertData(string sql, string file, bool fileRequired)
    {
      string FileName = Path.Combine(InstallDir, file);

      if (!fileRequired && !File.Exists(FileName))
        return;

      XmlDocument doc = new XmlDocument();
      doc.Load(FileName);
      SqlParameter par = new SqlParameter("@xmltext", doc.OuterXml);
      _BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.StoredProcedure, sql, par);
    }

    /// <summary>
    /// Overload chain defaults: start value 0, no replace table, the INSTALLOBJECTS caption and
    /// openTransaction true.
    /// </summary>
    int InstallDBObjects(string[] sqls, int MaxCount)
    {
      return InstallDBObjects(sqls, MaxCount, 0);
    }

    int InstallDBObjects(string[] sqls, int MaxCount, int StartValue)
    {
      return InstallDBObjects(sqls, MaxCount, StartValue, null);
    }

    int InstallDBObjects(string[] sqls, int MaxCount, int StartValue, Dictionary<string, string> replaceTable)
    {
      return InstallDBObjects(sqls, MaxCount, StartValue, replaceTable, INSTALLOBJECTS);
    }

    int InstallDBObjects(string[] sqls, int MaxCount, int StartValue, Dictionary<string, string> replaceTable, string message)
    {
      return InstallDBObjects(sqls, MaxCount, StartValue, replaceTable, message, true);
    }

    /// <summary>
    /// Splits sqls into batches at GO lines, fills &lt;NAME&gt; placeholders from replaceTable and
    /// runs each non-empty batch. Returns StartValue plus the number of lines, so [CREATE TABLE,
    /// GO, CREATE VIEW, GO] from 0 returns 4. A transaction is opened only when openTransaction is
    /// set and none is active, and it is committed only if opened here.
    /// </summary>
    int InstallDBObjects(string[] sqls, int MaxCount, int StartValue, Dictionary<string, string> replaceTable, string message, bool openTransaction)
    {
      int MaxProgress = StartValue;
      int count = 0;
      string text = string.Empty;

      if (!String.IsNullOrEmpty(InstallDir))
      {
        string isObjectFieldsAllFileName = Path.Combine(InstallDir, SQL_ISOBJECTFIELDS);
        string isObjectFieldsUpgrFileName = Path.Combine(InstallDir, SQL_UPGRADEISOBJECTFIELDS);
        string isObjectFieldsList = string.Empty;

        if (File.Exists(isObjectFieldsAllFileName))
        {
          isObjectFieldsList = File.ReadAllText(isObjectFieldsAllFileName);
          if (!String.IsNullOrEmpty(isObjectFieldsList))
          {
            // The caller's dictionary gets ISOBJECT_FIELDS added and keeps it; a key already
            // present is left untouched.
            if (replaceTable == null)
              replaceTable = new Dictionary<string, string>();
            if (!replaceTable.ContainsKey("ISOBJECT_FIELDS"))
              replaceTable.Add("ISOBJECT_FIELDS", isObjectFieldsList);
          }
        }
      }

      try
      {
        bool localTransactionStarted = false;
        if (!_BusinessCore.DBEngineMod.IsTransactionActive & openTransaction)
        {
          _BusinessCore.DBEngineMod.BeginTransaction();
          localTransactionStarted = true;
        }

        foreach (string sql in sqls)
        {
          MaxProgress++;
          if (sql.Trim().ToUpper().CompareTo("GO") == 0)
          {
            if (text.Trim() != string.Empty)
            {
              // Placeholders are written as <NAME> in the script and are replaced from
              // replaceTable just before execution, including the text after the last GO.
              if (replaceTable != null)
                text = StringUtils.Format(text, "<", ">", replaceTable, false);

              try
              {
                _BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.Text, text);
              }
              catch (SqlException exc)
              {
                //zde se pokracuje dle volby - existuje objekt
                if (_canContinueOnExistingObject && exc.Message.Contains("There is already an object named"))
                {
                  string objectName = getObjectName(exc.Message);

                  string msg = string.Format("Chyba, objekt '{0}' již v databázi existuje. Pokračovat?", objectName);
                  if (MessageBox.Show(msg, "Chyba při vytváření objektu v DB", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                    throw;
                }
                else
                {
                  // The failing batch text and the line position travel with the exception; the
                  // position is StartValue plus the index of the GO line, counted from 1.
                  exc.Data["sql"] = text;
                  exc.Data["RowNumber"] = MaxProgress;
                  throw;
                }
              }
            }

            text = string.Empty;
            count++;
            // Progress is reported every tenth batch; MaxCount -1 suppresses it.
            if (MaxCount > -1)
              if (OnProgressInstall != null && count % 10 == 0)
                OnProgressInstall(MaxProgress, MaxCount, INSTALLOBJECTS);
          }
          else
            text = text + sql + "\n";
        }
        //zbytek prikazu za poslednim GO
        if (text.Trim() != string.Empty)
        {
          if (replaceTable != null)
            text = StringUtils.Format(text, "<", ">", replaceTable, false);

          try
          {
            _BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.Text, text);
          }
          catch (SqlException exc)
          {
            if (_canContinueOnExistingObject && exc.Message.Contains("There is already an object named"))
            {
              string objectName = getObjectName(exc.Message);

              string msg = string.Format("Chyba, objekt '{0}' již v databázi existuje. Pokračovat?", objectName);
              if (MessageBox.Show(msg, "Chyba při vytváření objektu v DB", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                throw;
            }
            else
            {
              throw;
            }
          }
        }

        if (localTransactionStarted)
          _BusinessCore.DBEngineMod.CommitTransaction();
      }
      catch (Exception exc)
      {
        // Rolls back the engine's transaction and rethrows a new Exception with the failing batch
        // text appended; RunInstall unwraps it again.
        _BusinessCore.DBEngineMod.RollbackTransaction();
        throw new Exception(exc.Message + "\r\nDotaz:'" + text + "'", exc);
      }
      return MaxProgress;
    }

    /// <summary>
    /// Extrakce jména objektu z chybové vlastnosti Message u chyb typu TheIsAlreadyAnObject z Data.Exception.Message
    /// </summary>
    /// <param name="message"></param>
    /// <returns></returns>
    private string getObjectName(string message)
    {
      // Takes the text between the quotes after "object named". "There is already an object named
      // 'Orders' in the database." gives Orders, and no match gives an empty string.
      Regex regex = new Regex("object named '([^']+)'");
      Match _match = regex.Match(message);
      if (_match.Groups != null && _match.Groups.Count > 1)
        return _match.Groups[1].Value;
      else
        return string.Empty;
    }

    #region Funkce pro ulozeni configu
    /// <summary>
    /// Serialises a parameter default for the module tables. Null becomes the text of int.MinValue,
    /// matching System.Int32 from GetTypeFullName. bool becomes 1 or 0, float and double use en-US
    /// formatting (2.5 gives "2.5"), DateTime becomes its tick count, and any other type gives an
    /// empty string.
    /// </summary>
    private string GetStringRepresentationOfValue(object value)
    {
      if (value == null)
        return Int32.MinValue.ToString();
      else if ((value.GetType() == typeof(string)) || (value.GetType() == typeof(short)) || (value.GetType() == typeof(int)) || (value.GetType() == typeof(long)))
        return Convert.ToString(value);
      else if (value.GetType() == typeof(bool))
        return (bool)value ? "1" : "0";
      else if (value.GetType() == typeof(float))
        return ((float)value).ToString(new CultureInfo("en-US"));
      else if (value.GetType() == typeof(double))
        return ((double)value).ToString(new CultureInfo("en-US"));
      else if (value.GetType() == typeof(DateTime))
        return ((DateTime)value).Ticks.ToString();

      return string.Empty;
    }

    private string GetTypeFullName(object value)
    {
      string result = string.Empty;
      if (value != null)
        result = value.GetType().FullName;
      else
        result = typeof(Int32).FullName;

      return result;
    }
    #endregion

    /// <summary>
    /// Registers one module assembly, skipping the interface assembly by file name. It takes the
    /// first public non-abstract type implementing IInShopModule; with none, nothing is written and
    /// true is returned. Otherwise one transaction deletes the old registration for the file name
    /// and inserts the module, event interfaces, tag processors with tags and parameters, and
    /// action processors with actions, parameters, page identifiers and event interfaces. An error
    /// there rolls back and returns false; errors while loading propagate.
    /// </summary>
    bool RegisterModule(string moduleFileName)
    {
      bool result = true;
      DBEngine dbEngine = _BusinessCore.DBEngineMod;

      if (Path.GetFileName(moduleFileName).ToLower().CompareTo("InShopModuleInterface.dll".ToLower()) == 0)
        return result;

      Assembly asm;
      asm = Assembly.LoadFrom(moduleFileName);

      Type[] types;
      types = asm.GetTypes();

      /***** Zjisteni, zda jakakoli trida ve Assembly implementuje interface InShopModule *****/

      bool moduleInterfaceFound = false;
      Type moduleClassType = null;
      foreach (Type type in types)
      {
        if (type.IsPublic)
          if (!type.IsAbstract)
            if (type.GetInterface(@"Quaretix.InShop.Modules.IInShopModule") != null)
            {
              moduleInterfaceFound = true;
              moduleClassType = type;
              break;
            }
      }

      if ((moduleInterfaceFound) & (result) & (moduleClassType != null))
      {
        Quaretix.InShop.Modules.IInShopModule shopModule;
        shopModule = (Quaretix.InShop.Modules.IInShopModule)Activator.CreateInstance(moduleClassType);

        dbEngine.BeginTransaction();
        try
        {
          dbEngine.ExecuteSP("SMA_InShopModule_Delete", Path.GetFileName(moduleFileName));

          SqlParameter[] parms = new SqlParameter[9];

          parms[0] = new SqlParameter("@strModuleName", SqlDbType.NVarChar, 255);
          parms[0].Value = shopModule.GetModuleName();
          parms[1] = new SqlParameter("@strModuleFileName", SqlDbType.NVarChar, 255);
          parms[1].Value = Path.GetFileName(moduleFileName);
          parms[2] = new SqlParameter("@strModuleDescription", SqlDbType.NVarChar, 2048);
          parms[2].Value = shopModule.GetModuleDescription();
          parms[3] = new SqlParameter("@intModuleMajorVersion", SqlDbType.Int);
          parms[3].Value = shopModule.GetMajorVersion();
          parms[4] = new SqlParameter("@intModuleMinorVersion", SqlDbType.Int);
          parms[4].Value = shopModule.GetMinorVersion();
          parms[5] = new SqlParameter("@strAuthor", SqlDbType.NVarChar, 255);
          parms[5].Value = shopModule.GetAuthor();
          parms[6] = new SqlParameter("@strCompany", SqlDbType.NVarChar, 255);
          parms[6].Value = shopModule.GetCompany();
          parms[7] = new SqlParameter("@strCopyright", SqlDbType.NVarChar, 255);
          parms[7].Value = shopModule.GetCopyright();
          parms[8] = new SqlParameter("@strActivationKey", SqlDbType.NVarChar, 255);
          parms[8].Value = shopModule.GetActivationKey();

          int moduleID = Convert.ToInt32(dbEngine.ExecuteScalar(CommandType.StoredProcedure, "SMA_InShopModule_Insert", parms));

          //*******************  Registrace Event Processoru  ***************/
          foreach (Type type in types)
          {
            // Public interfaces that extend IInshopEventProcessor are recorded as event
            // interfaces; GetInterface on an interface type finds only the interfaces it inherits.
            if (type.IsPublic)
              if (type.IsInterface)
                if (type.GetInterface(@"Quaretix.InShop.Modules.IInshopEventProcessor") != null)
                {
                  if ((type.IsInterface) && (type.GetInterface("Quaretix.InShop.Modules.IInshopEventProcessor") != null))
                  {

                    int interfaceID = Convert.ToInt32(dbEngine.ExecuteScalar(CommandType.StoredProcedure, "SMA_InShopModuleEventInterface_Insert",
                      new SqlParameter("@intModuleID", moduleID), new SqlParameter("@strClassName", type.FullName)));
                  }
                }

            if (type.IsPublic)
              if (!type.IsAbstract)
              {
                if (type.GetInterface("Quaretix.InShop.Modules.IInShopModuleTagProcessor") != null)
                {
                  int tagProcessorID = Convert.ToInt32(dbEngine.ExecuteScalar(CommandType.StoredProcedure, "SMA_InShopModuleTagProcessor_Insert",
                    new SqlParameter("@intModuleID", moduleID), new SqlParameter("@strClassName", type.FullName)));

                  Quaretix.InShop.Modules.IInShopModuleTagProcessor p;
                  // Activator.CreateInstance needs a public parameterless constructor on the
                  // processor type.
                  p = (Quaretix.InShop.Modules.IInShopModuleTagProcessor)Activator.CreateInstance(type);
                  List<Quaretix.InShop.Modules.InShopModuleTagInfo> tags = p.GetSupportedTags();
                  if (tags != null)
                    foreach (Quaretix.InShop.Modules.InShopModuleTagInfo tag in tags)
                    {
                      int tagID = Convert.ToInt32(dbEngine.ExecuteScalar(CommandType.StoredProcedure, "SMA_InShopModuleTag_Insert",
                        new SqlParameter("@intTagProcessorID", tagProcessorID),
                        new SqlParameter("@strTagName", tag.TagName),
                        new SqlParameter("@strTagDescription", (tag.TagDescription == null) ? string.Empty : tag.TagDescription),
                        new SqlParameter("@intTagType", (int)tag.TagType),
                        new SqlParameter("@intPrecompilableType", (int)tag.PrecompilableType)
                      ));

                      foreach (Quaretix.InShop.Modules.InShopModuleTagInfoParam param in tag.TagParameters)
                      {
                        dbEngine.ExecuteProcedureNonQuery("SMA_InShopModuleTagParameter_Insert",
                          new SqlParameter("@intTagID", tagID),
                          new SqlParameter("@strParamName", param.ParamName),
                          new SqlParameter("@strParamDescription", (param.ParamDescription == null) ? string.Empty : param.ParamDescription),
                          new SqlParameter("@strParamType", GetTypeFullName(param.DefaultValue)),
                          new SqlParameter("@strDefaultValue", GetStringRepresentationOfValue(param.DefaultValue)),
                          new SqlParameter("@bitRequired", param.Required));
                      }
                    }
                }
                if (type.GetInterface("Quaretix.InShop.Modules.IInShopModuleActionProcessor") != null)
                {
                  int actionprocessorID = Convert.ToInt32(dbEngine.ExecuteScalar(CommandType.StoredProcedure, "SMA_InShopModuleActionProcessor_Insert",
                    new SqlParameter("@intModuleID", moduleID), new SqlParameter("@strClassName", type.FullName)));

                  Quaretix.InShop.Modules.IInShopModuleActionProcessor p;
                  p = (Quaretix.InShop.Modules.IInShopModuleActionProcessor)Activator.CreateInstance(type);
                  List<Quaretix.InShop.Modules.InShopModuleActionInfo> actions = p.GetSupportedActions();

                  if (actions != null)
                    foreach (Quaretix.InShop.Modules.InShopModuleActionInfo action in actions)
                    {
                      int actionID = Convert.ToInt32(dbEngine.ExecuteScalar(CommandType.StoredProcedure, "SMA_InShopModuleAction_Insert",
                        new SqlParameter("@intActionProcessorID", actionprocessorID),
                        new SqlParameter("@strActionName", action.ActionName),
                        new SqlParameter("@strActionDescription", action.ActionDescription)));

                      foreach (Quaretix.InShop.Modules.InShopModuleActionInfoParam param in action.ActionParameters)
                      {
                        dbEngine.ExecuteProcedureNonQuery("SMA_InShopModuleActionParameter_Insert",
                          new SqlParameter("@intActionID", actionID),
                          new SqlParameter("@strParamName", param.ParamName),
                          new SqlParameter("@strParamDescription", (param.ParamDescription == null) ? string.Empty : param.ParamDescription),
                          new SqlParameter("@strParamType", GetTypeFullName(param.DefaultValue)),
                          new SqlParameter("@strDefaultValue", GetStringRepresentationOfValue(param.DefaultValue)),
                          new SqlParameter("@bitRequired", param.Required));
                      }
                    }

                  List<Quaretix.InShop.Modules.InshopModulePageIdentifierInfo> pageIdents = p.GetSupportedPageIdentifiers();
                  if (pageIdents != null)
                    foreach (Quaretix.InShop.Modules.InshopModulePageIdentifierInfo info in pageIdents)
                    {
                      dbEngine.ExecuteProcedureNonQuery("SMA_InShopModulePageIdentifier_Insert",
                        new SqlParameter("@strPageIdentName", info.PageIdentName),
                        new SqlParameter("@intModuleID", moduleID),
                        new SqlParameter("@bitDefault", info.IsDefault),
                        new SqlParameter("@strPageIdentDescription", (info.PageIdentDescription == null) ? string.Empty : info.PageIdentDescription),
                        new SqlParameter("@strKeyword", (info.Keyword == null) ? string.Empty : info.Keyword));
                    }

                  // Interfaces of the action processor that themselves extend
                  // IInshopEventProcessor are linked to it as event processors.
                  Type[] interfaces = type.GetInterfaces();
                  foreach (Type i in interfaces)
                  {
                    if (i.GetInterface("Quaretix.InShop.Modules.IInshopEventProcessor") != null)
                    {
                      dbEngine.ExecuteProcedureNonQuery("SMA_InShopModuleEventProcessor_Insert",
                        new SqlParameter("@intIDActionProcessor", actionprocessorID),
                        new SqlParameter("@interface", i.FullName));
                    }
                  }

                }
              }
          }

          dbEngine.CommitTransaction();
        }
        catch (Exception)
        {
          dbEngine.RollbackTransaction();
          result = false;
        }
        shopModule = null;
      }

      asm = null;
      return result;
    }

    /// <summary>
    /// Registers each file named in modules.txt from ModuleDir. A false result for one module does
    /// not stop the others.
    /// </summary>
    public void RegisterModules(string ModuleDir, string InstallDir)
    {
      this.InstallDir = InstallDir;
      string FileName = Path.Combine(InstallDir, "modules.txt");
      string[] modules = File.ReadAllLines(FileName);

      string ModuleFile;
      foreach (string module in modules)
      {
        ModuleFile = Path.Combine(ModuleDir, module);
        RegisterModule(ModuleFile);
      }
    }

    /// <summary>
    /// Rehashes up to 10 built-in accounts when EncryptionStatus says passwords are not yet
    /// rehashed. It skips server databases and runs only when logged in, and a failing server
    /// lookup counts as not a server.
    /// </summary>
    public void CheckPasswordsRehashed()
    {
      string sql = "Select TOP 1 bitIsServer from APP_Version";
      bool isServer = false;
      try
      {
        isServer = Convert.ToBoolean(_BusinessCore.DBEngineMod.ExecuteScalar(CommandType.Text, sql));
      }
      catch
      {
      }
      if (!isServer)
      {
        if (_BusinessCore.IsLoggedIn)
        {
            sql = "select bitPasswordsRehashed from dbo.EncryptionStatus where intID=1";
            int passwordsRehashed = Convert.ToInt32(_BusinessCore.DBEngineMod.ExecuteScalar(CommandType.Text, sql));
            if (passwordsRehashed == 0)
            {
              if (OnProgressInstall != null)
                OnProgressInstall(0, 1, REHASHINGPASSWORDS);
              RehashPasswords(false, true, false, 10);
            }
        }
      }
    }
    /// <summary>
    /// Read once and then cached for the life of the instance.
    /// </summary>
    private bool? _IsEncryptionKeysInstalled = null;
    public bool IsEncryptionKeysInstalled
    {
      get
      {
        if (!_IsEncryptionKeysInstalled.HasValue)
        {
          _IsEncryptionKeysInstalled = getIsEncryptionKeysInstalled();
        }
        return _IsEncryptionKeysInstalled.Value;
      }
    }
    /// <summary>
    /// Any error, such as a missing EncryptionStatus table, counts as keys not installed.
    /// </summary>
    private bool getIsEncryptionKeysInstalled()
    {
      try
      {
        string sql = @"select bitKeysGenerated from dbo.EncryptionStatus where intID=1";
        return Convert.ToBoolean(_BusinessCore.DBEngineMod.ExecuteScalar(CommandType.Text, sql));
      }
      catch (Exception)
      {
        return false;
      }
    }

    /// <summary>
    /// Passes through to the core; ApplySqlPatch reads it for PERSONALDATAKEYPASSWORD.
    /// </summary>
    public string PersonalDataKeyPassword
    {
      get
      {
        return this._BusinessCore.PersonalDataKeyPassword;
      }
      set
      {
        _BusinessCore.PersonalDataKeyPassword = value;
      }
    }
    /// <summary>
    /// Kontrola jestli heslo muze byt pouito pro prevod na certifikaty v DB
    /// </summary>
    /// <param name="password"></param>
    /// <returns>INVALID - heslo neplati, nelze skutecn odemknout maer v DB, MISSING - heslo je null (neinicializovano), VALID - heslo je v poradku a certifikat z nej lze otevrit</returns>
    public EnumCheckPersonalDataKeyPassword CheckPersonalDataKeyPassword(string password)
    {
        if (String.IsNullOrEmpty(password))
        {
            return EnumCheckPersonalDataKeyPassword.MISSING;
        }
        else
        {
            if (!_BusinessCore.getIsPersonalDataKeyPasswordValid(password))
                return EnumCheckPersonalDataKeyPassword.INVALID;
            else
                return EnumCheckPersonalDataKeyPassword.VALID;
        }
    }

    /// <summary>
    /// Patch definition read from XML. Before the installer runs it, CheckCode must equal the
    /// SHA-256 hash that GetCheckCode computes from the loaded fields.
    /// </summary>
    public class SqlPatch
    {
      public Guid Id;
      public string Name;
      public VersionInfo MaxVersion;
      public VersionInfo MinVersion;
      public bool Repeat { get; set; }
      public bool AllInTransaction { get; set; }

      public string Command0;
      public string CommandText;
      public string CheckCode;
      public string Condition;
      public string CountCommand;
      public string AlwaysPreCommand;
      public string PreCommand;
      public string PostCommand;
      public string AlwaysPostCommand;

      /// <summary>
      /// Needs a root &lt;patch&gt; element with an id attribute that parses as a Guid, and a
      /// minversion element. maxversion defaults to 9999.0.0, repeat to false and allintransaction
      /// to true.
      /// </summary>
      public void LoadFromFile(string fileName)
      {
        XmlDocument doc = new XmlDocument();
        doc.Load(fileName);

        XmlNode root = doc.SelectSingleNode("patch");
        Id = new Guid(StaticFunctions.GetAttributeValue(root, "id"));
        Name = StaticFunctions.GetNodeValue(root, "name");
        
        //prerequisities to version range
        MaxVersion = new VersionInfo(9999,0,0);
        string vMaxStr = StaticFunctions.GetNodeValue(root, "maxversion");
        if (!string.IsNullOrEmpty(vMaxStr))
          MaxVersion = VersionInfo.FromString(vMaxStr);

        string vMinStr = StaticFunctions.GetNodeValue(root, "minversion");
        MinVersion = VersionInfo.FromString(vMinStr);

        Command0 = StaticFunctions.GetNodeValue(root, "sql0");
        CommandText = StaticFunctions.GetNodeValue(root, "sql");
        
        CheckCode = StaticFunctions.GetNodeValue(root, "checkcode");

        Condition = StaticFunctions.GetNodeValue(root, "condition");
        Repeat = StaticFunctions.ConvertToBool(StaticFunctions.GetNodeValue(root, "repeat"), false);
        AllInTransaction = StaticFunctions.ConvertToBool(StaticFunctions.GetNodeValue(root, "allintransaction"), true);
        CountCommand = StaticFunctions.GetNodeValue(root, "countcommand");
        AlwaysPreCommand = StaticFunctions.GetNodeValue(root, "alwaysprecommand");
        PreCommand = StaticFunctions.GetNodeValue(root, "precommand");
        PostCommand = StaticFunctions.GetNodeValue(root, "postcommand");
        AlwaysPostCommand = StaticFunctions.GetNodeValue(root, "alwayspostcommand");
      }


      /// <summary>
      /// Normalises whitespace before hashing: tabs become spaces, runs of spaces collapse, line
      /// ends become \r and blank lines collapse. "a\t\tb\r\n\r\nc" becomes "a b\rc".
      /// </summary>
      private string toCanonical(string sql)
      {
        string lines0 = sql.Replace("\t", " ");
        while (true)
        {
          string linesA = lines0.Replace("  ", " ");
          if (linesA == lines0)
          {
            break;
          }
          lines0 = linesA;
        }
        lines0 = lines0.Replace("\r\n", "\r");
        lines0 = lines0.Replace("\n", "\r");
        while (true)
        {
          string linesA = lines0.Replace("\r\r", "\r");
          if (linesA == lines0)
          {
            break;
          }
          lines0 = linesA;
        }
        return lines0;
      }

      /// <summary>
      /// Exact, case-sensitive comparison of the stored CheckCode with the freshly computed hash.
      /// </summary>
      public bool IsValidCheckCode()
      {
        string code = GetCheckCode();

        //porovnani, vraceni vysledku
        if (code == CheckCode)
          return true;
        else
          return false;


      }

      /// <summary>
      /// Hashes id, name, max and min version and the canonical main sql, joined by |. Each
      /// non-empty optional command follows with its label (0:, count:, alpre:, pre:, post:,
      /// apost:), while the condition has none. Repeat and AllInTransaction are not hashed, so
      /// changing them does not invalidate CheckCode.
      /// </summary>
      public string GetCheckCode()
      {

        //CheckCode 
        string check = Id + "|" +
          Name + "|" +
          MaxVersion.ToString() + "|" +
          MinVersion.ToString() + "|" +
          toCanonical(CommandText);

        if (!string.IsNullOrEmpty(Condition))
          check += "|" + toCanonical(Condition);
        if (!string.IsNullOrEmpty(Command0))
          check += "|0:" + toCanonical(Command0);
        if (!string.IsNullOrEmpty(CountCommand))
          check += "|count:" + toCanonical(CountCommand);
        if (!string.IsNullOrEmpty(AlwaysPreCommand))
          check += "|alpre:" + toCanonical(AlwaysPreCommand);
        if (!string.IsNullOrEmpty(PreCommand))
          check += "|pre:" + toCanonical(PreCommand);
        if (!string.IsNullOrEmpty(PostCommand))
          check += "|post:" + toCanonical(PostCommand);
        if (!string.IsNullOrEmpty(AlwaysPostCommand))
          check += "|apost:" + toCanonical(AlwaysPostCommand);

        return StringUtils.GetSHA256Hash(check);
      }

      /// <summary>
      /// Both bounds are inclusive: with min 3.0.0 and the default max, 3.2.1 fits and 2.9.9 does
      /// not.
      /// </summary>
      public bool IsForVersion(VersionInfo version)
      {
        if (version.CompareTo(MinVersion) >= 0 && version.CompareTo(MaxVersion) <= 0)
          return true;
        else
          return false;
      }
    }

    /// <summary>
    /// One set of upgrade lines run in one transaction, the version stored after it, and an
    /// optional data transformation run next.
    /// </summary>
    private class SqlUpgradeObjects
    {
      public List<string> SqlLines;
      public SqlPatch DataTransformation;
      public VersionInfo UpToVersion;
    }


    /// <summary>
    /// Mutable value type. Its default is 0.0.0 with all flags false, which Empty and CheckVersion
    /// treat as no version.
    /// </summary>
    public struct VersionInfo
    {
      public int MajorVersion;
      public int MinorVersion;
      public int SubVersion;
      public bool DataSuccess;
      public bool DataConversionFinished;
      public bool IsServer;

      public VersionInfo(int major, int minor, int sub)
      {
        this.MajorVersion = major;
        this.MinorVersion = minor;
        this.SubVersion = sub;
        this.DataSuccess = false;
        this.DataConversionFinished = false;
        this.IsServer = false;
      }

      public bool Empty
      {
        get
        {
          return (MajorVersion == 0 && MinorVersion == 0 && SubVersion == 0);
        }
      }

      public override string ToString()
      {
        return this.MajorVersion.ToString() + "." + this.MinorVersion.ToString() + "." + this.SubVersion.ToString();
      }


      public static VersionInfo FromString(string value)
      {
        if (string.IsNullOrEmpty(value))
          throw new System.FormatException("Version is not in correct format: " + value);

        string[] parts = value.Split('.');
        if (parts.Length < 3 || parts.Length > 4)
          throw new System.FormatException("Version is not in correct format: " + value);

        return new VersionInfo() { MajorVersion = Convert.ToInt32(parts[0]), MinorVersion = Convert.ToInt32(parts[1]), SubVersion = Convert.ToInt32(parts[2]) };
      }

      /// <summary>
      /// Orders by major, minor, then sub version; the flags take no part.
      /// </summary>
      public int CompareTo(VersionInfo item)
      {
        int result;
        result = MajorVersion.CompareTo(item.MajorVersion);
        if (result == 0)
        {
          result = MinorVersion.CompareTo(item.MinorVersion);
          if (result == 0)
            result = SubVersion.CompareTo(item.SubVersion);
        }
        return result;
      }
    }
  }
}
