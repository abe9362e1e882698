/*
 * Holds the configuration and running state that one data exchange is driven by: local, remote,
 * zipped and XSL directories, import and export options, version rules, credentials, client
 * identification and result tables. An instance is created around a ConfigTable that cannot be
 * replaced afterwards, and nearly everything else is a plain get/set value that callers fill in
 * first and read later. Only a few members carry behaviour. The exported-files counter changes
 * only through ResetExportedFilesCount and IncExportedFilesCount. ProtocolPathSec derives a second
 * protocol path from ProtocolPath on first read and caches it.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.DataConnectors;
using System.Data;
using System.Xml;
using System.Collections;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.DataTransfer
{
	public class UserData
    {
        /// <summary>
        /// Reads as DateTime.MinValue through ExportStartTime until a caller assigns a start time.
        /// </summary>
        private System.DateTime _exportStartTime = DateTime.MinValue;
        /// <summary>
        /// Null until the Filter setter is used, so readers of Filter must handle null.
        /// </summary>
        private Filter _filter = null;
        private DataConnector _DataConnector;
        private bool _SendNewsLetter;
        private bool _ImportFromInshop3;
        private string _CSVImportPictureFile;
        private XmlDocument _ImportCSVSchema;
        private string _LanguageCode;
        private bool _CreateImportFileList;
        private bool _IsESExchange = false;
        private object _DBFileInfos;
        private string _InstallDir;
        private string _InstallDBDir;
        private DataSet _ResultData;
        private DataTable _ErrorTable;
        private string _ProtocolPath;
        private string _DestDir;
        private ConfigTable _ConfigTable;
        private string _InputDir;
        private string _OutputDir;
        private string _RemoteZipOutDir;
        private string _RemoteOutDir;
        private string _LocalInDir;
        private string _LocalZipInDir;
        private string _RemoteZipInDir;
        private string _RemoteInDir;
        private string _ZipOutputDir;
        private int _ExchangeDirect;
        private DateTime _LastModifiedDate;
        /// <summary>
        /// Backs the From property; the field name is spelled differently from the property.
        /// </summary>
        private DateTime _Form;
        private string _ExportType;
        private int _ExportTypeNum;
        private string _ExchangerID;
        private DateTime _ExportDateTime;
        /// <summary>
        /// Counter behind the read-only ExportedFilesCount. It is private and has no setter, so it
        /// changes only via ResetExportedFilesCount and IncExportedFilesCount.
        /// </summary>
        private int _ExportedFilesCount = 0;
        private SpecialImportProduct _SpecialImportData = null;
        /// <summary>
        /// Created once with the object. ActionParams returns this same table and has no setter, so
        /// callers add and remove entries in place instead of replacing it.
        /// </summary>
        private Hashtable _ActionParams = new Hashtable();
        /// <summary>
        /// Profile name returned by ActiveProfile until another one is assigned.
        /// </summary>
        private string _ActiveProfile = "DEFAULTPROFILE";
        /// <summary>
        /// Backs ESLastExports. It starts empty and uses the default case-sensitive string
        /// comparer, unlike the case-insensitive DatesInSVRGarbage below.
        /// </summary>
        private Dictionary<string, DateTime> _LastExports = new Dictionary<string, DateTime>();
        /// <summary>
        /// These four strings start as string.Empty rather than null, so readers get an empty value
        /// unless a caller explicitly assigns null.
        /// </summary>
        private string _TxtTransformAssembly = string.Empty;
        private string _TxtTransformType = string.Empty;
        private string _ImportFileInfoPath = string.Empty;
        private string _ImportFileRootDir = string.Empty;
        /// <summary>
        /// An instance exists from construction, so TxtExportAttribs is non-null unless a caller
        /// sets it to null.
        /// </summary>
        private TxtExportAttrs _TxtExportAttrs = new TxtExportAttrs();
        /// <summary>
        /// ForcedImportType reads -1 until a caller assigns another number.
        /// </summary>
        private int _ForcedImportType = -1;
        private int _IDSelectedLanguage = 0;
        private bool _BuiltMode = false;
        private int _ExportfileType = 0;
        private string _ImportXmlDocument = string.Empty;
        private string _ExportXmlDocument = string.Empty;
        /// <summary>
        /// Cache for ProtocolPathSec. It has no setter, so only that getter fills it, and
        /// string.Empty marks it as not yet derived.
        /// </summary>
        private string _ProtocolPathSec = string.Empty;
        /// <summary>
        /// Starting rules returned by ServerRule and LocalRule until they are set.
        /// </summary>
        private EnumServerImportVersionRule _ServerRule = EnumServerImportVersionRule.LEAVESERVERVERSION;
        private EnumLocalImportVersionRule _LocalRule = EnumLocalImportVersionRule.ASKBEFOREREWRITE;
        private bool _InShop3Emulation = false;
        /// <summary>
        /// ExchangeMode reads CHANGES until a caller chooses another mode.
        /// </summary>
        private EnumExchangeMode _ExchangeMode = EnumExchangeMode.CHANGES;
        private DateTime _DateChanged = DateTime.MinValue;
        private bool _WithPictures = false;
        private string _LocalFilesZipInDir;
        private string _LocalFilesInDir;
        private string _ServerPassword;
        private string _ServerUser;
        private bool _WithPreview = false;
        private bool _CompleteMailing = false;
        
        /// <summary>
        /// No list is created here; XslTransformations stays null until assigned.
        /// </summary>
        private XslTransformationList _XslTransformations;
        private string _XslTransformationTemplatesDir;
        private string _XslInputDir;
        private string _XslOutputDir;
        private bool _AllowLongPathNames = false;
        private bool _CopyDownloadedXMLs = false;
        /// <summary>
        /// Explicitly null, unlike the string fields initialised to string.Empty above.
        /// </summary>
        private string _CopyDownloadedXMLsDestDir = null;

        public DateTime ExportStartTime
        {
            get { return _exportStartTime; }
            set { _exportStartTime = value; }
        }
        public Filter Filter
        {
            get { return _filter; }
            set { _filter = value; }
        }
        public bool IsEsExchange
        {
            get { return _IsESExchange; }
            set { _IsESExchange = value; }
        }

        /// <summary>
        /// Starts at 0 for every new instance and can only be read here.
        /// </summary>
        public int ExportedFilesCount { get { return _ExportedFilesCount; } }

        /// <summary>
        /// This is the only constructor, so every instance gets its ConfigTable here. The argument
        /// is stored as passed without a null check, and ConfigTable has no setter to swap it
        /// later.
        /// </summary>
        public UserData(ConfigTable cfgTable)
        {
            _ConfigTable = cfgTable;
        }

        public DataConnector DataConnector
        {
            get { return _DataConnector; }
            set { _DataConnector = value; }
        }

        public SpecialImportProduct SpecialImportData
        {
            get { return _SpecialImportData; }
            set { _SpecialImportData = value; }
        }

        public Hashtable ActionParams
        {
            get { return _ActionParams; }
        }

        /// <summary>
        /// Public fields, not properties, that stay null until a caller assigns them.
        /// </summary>
        public string ManagerVersion;
        public string DBVersion;
        /// <summary>
        /// This has no initializer, so RecordCounts is null until set.
        /// </summary>
        public RecordCountsByObjectType RecordCounts { get; set; }

        public string ActiveProfile
        {
            get { return _ActiveProfile; }
            set { _ActiveProfile = value; }
        }

        /// <summary>
        /// The setter replaces the whole dictionary; code still holding the previous instance keeps
        /// seeing the old entries.
        /// </summary>
        public Dictionary<string, DateTime> ESLastExports
        {
            get { return _LastExports; }
            set { _LastExports = value; }
        }

        public bool SendNewsLetter
        {
            get { return _SendNewsLetter; }
            set { _SendNewsLetter = value; }
        }

        public bool ImportFromInshop3
        {
            get { return _ImportFromInshop3; }
            set { _ImportFromInshop3 = value; }
        }

        public string CSVImportPictureFile
        {
            get { return _CSVImportPictureFile; }
            set { _CSVImportPictureFile = value; }
        }

        public string TxtTransformAssembly
        {
            get { return _TxtTransformAssembly; }
            set { _TxtTransformAssembly = value; }
        }
        public string TxtTransformType
        {
            get { return _TxtTransformType; }
            set { _TxtTransformType = value; }
        }
        public XmlDocument ImportCSVSchema
        {
            get { return _ImportCSVSchema; }
            set { _ImportCSVSchema = value; }
        }
        public string LanguageCode
        {
            get { return _LanguageCode; }
            set { _LanguageCode = value; }
        }
        public string ImportFileInfoPath
        {
            get { return _ImportFileInfoPath; }
            set { _ImportFileInfoPath = value; }
        }
        public string ImportFileRootDir
        {
            get { return _ImportFileRootDir; }
            set { _ImportFileRootDir = value; }
        }
        public TxtExportAttrs TxtExportAttribs
        {
            get { return _TxtExportAttrs; }
            set { _TxtExportAttrs = value; }
        }
        public int ForcedImportType
        {
            get { return _ForcedImportType; }
            set { _ForcedImportType = value; }
        }
        /// <summary>
        /// These three switches are auto-properties and start as false.
        /// </summary>
        public bool InsertDisabled { get; set; }
        public bool UpdateDisabled { get; set; }
        public bool DeleteDisabled { get; set; }

        public bool CreateImportFileList
        {
            get { return _CreateImportFileList; }
            set { _CreateImportFileList = value; }
        }
        public int IDSelectedLanguage
        {
            get { return _IDSelectedLanguage; }
            set { _IDSelectedLanguage = value; }
        }

        public bool BuiltMode
        {
            get { return _BuiltMode; }
            set { _BuiltMode = value; }
        }
        public int ExportFileType
        {
            get { return _ExportfileType; }
            set { _ExportfileType = value; }
        }
        public string ImportXmlDocument
        {
            get { return _ImportXmlDocument; }
            set { _ImportXmlDocument = value; }
        }
        public string ExportXmlDocument
        {
            get { return _ExportXmlDocument; }
            set { _ExportXmlDocument = value; }
        }

        /// <summary>
        /// Typed as object, so readers must cast back to whatever type the writer stored.
        /// </summary>
        public object DBFileInfos
        {
            get { return _DBFileInfos; }
            set { _DBFileInfos = value; }
        }

        public string InstallDir
        {
            get { return _InstallDir; }
            set { _InstallDir = value; }
        }

        public string InstallDBDir
        {
            get { return _InstallDBDir; }
            set { _InstallDBDir = value; }
        }

        public DataSet ResultData
        {
            get { return _ResultData; }
            set { _ResultData = value; }
        }

        public DataTable ErrorTable
        {
            get { return _ErrorTable; }
            set { _ErrorTable = value; }
        }

        public string ProtocolPath
        {
            get { return _ProtocolPath; }
            set { _ProtocolPath = value; }
        }

        /// <summary>
        /// Derives a sibling of ProtocolPath in the same directory with "_sec" added before the
        /// extension. It is computed on first successful read and then returned from the cache.
        /// </summary>
        public string ProtocolPathSec
        {
            get
            {
                // The path is built only while nothing is cached. Once it is set, later changes to
                // ProtocolPath no longer affect what this returns.
                if (_ProtocolPathSec == string.Empty)
                {
                    // Without a ProtocolPath, the getter returns string.Empty and leaves the cache
                    // empty, so a later read after ProtocolPath is set still derives the path.
                    if (!string.IsNullOrEmpty(_ProtocolPath))
                    {
                        string dir = System.IO.Path.GetDirectoryName(_ProtocolPath);
                        string name = System.IO.Path.GetFileNameWithoutExtension(_ProtocolPath);
                        // For C:\logs\import.log the name becomes import_sec.log, and the result
                        // is C:\logs\import_sec.log. A path without an extension, such as
                        // C:\logs\import, gives C:\logs\import_sec.
                        name = name + "_sec" + System.IO.Path.GetExtension(_ProtocolPath);
                        _ProtocolPathSec = System.IO.Path.Combine(dir, name);
                    }
                }

                return _ProtocolPathSec;
            }
        }

        public string DestDir
        {
            get { return _DestDir; }
            set { _DestDir = value; }
        }

		/// <summary>
		/// These are two independent auto-properties; nothing in this class fills TimeStamp when
		/// AppendTimeStampToDestFiles is set.
		/// </summary>
		public bool AppendTimeStampToDestFiles { get; set;  }
		public string TimeStamp { get; set; }

        public EnumServerImportVersionRule ServerRule
        {
            get { return _ServerRule; }
            set { _ServerRule = value; }
        }

        public EnumLocalImportVersionRule LocalRule
        {
            get { return _LocalRule; }
            set { _LocalRule = value; }
        }

        /// <summary>
        /// There is no setter, so the table given to the constructor stays for the object's whole
        /// lifetime.
        /// </summary>
        public ConfigTable ConfigTable
        {
            get { return _ConfigTable; }
        }

        public string InputDir
        {
            get { return _InputDir; }
            set { _InputDir = value; }
        }

        public string OutputDir
        {
            get { return _OutputDir; }
            set { _OutputDir = value; }
        }

        public string RemoteZipOutDir
        {
            get { return _RemoteZipOutDir; }
            set { _RemoteZipOutDir = value; }
        }

        public string RemoteOutDir
        {
            get { return _RemoteOutDir; }
            set { _RemoteOutDir = value; }
        }

        public string LocalInDir
        {
            get { return _LocalInDir; }
            set { _LocalInDir = value; }
        }

        public string LocalZipInDir
        {
            get { return _LocalZipInDir; }
            set { _LocalZipInDir = value; }
        }

        public string RemoteZipInDir
        {
            get { return _RemoteZipInDir; }
            set { _RemoteZipInDir = value; }
        }

        public string RemoteInDir
        {
            get { return _RemoteInDir; }
            set { _RemoteInDir = value; }
        }

        public string ZipOutputDir
        {
            get { return _ZipOutputDir; }
            set { _ZipOutputDir = value; }
        }

        public bool InShop3Emulation
        {
            get { return _InShop3Emulation; }
            set { _InShop3Emulation = value; }
        }

        public EnumExchangeMode ExchangeMode
        {
            get { return _ExchangeMode; }
            set { _ExchangeMode = value; }
        }

        public int ExchangeDirect
        {
            get { return _ExchangeDirect; }
            set { _ExchangeDirect = value; }
        }

        public DateTime LastModifiedDate
        {
            get { return _LastModifiedDate; }
            set { _LastModifiedDate = value; }
        }

        /// <summary>
        /// Reads and writes the _Form field.
        /// </summary>
        public DateTime From
        {
            get { return _Form; }
            set { _Form = value; }
        }

        public string ExportType
        {
            get { return _ExportType; }
            set { _ExportType = value; }
        }

        public int ExportTypeNum 
        {
            get { return _ExportTypeNum; }
            set { _ExportTypeNum = value; }
        }

        public string ExchangerID
        {
            get { return _ExchangerID; }
            set { _ExchangerID = value; }
        }

        public DateTime ExportDateTime
        {
            get { return _ExportDateTime; }
            set { _ExportDateTime = value; }
        }

        public DateTime DateChanged
        {
            get { return _DateChanged; }
            set { _DateChanged = value; }
            
        }

        public string LocalFilesZipInDir
        {
            get { return _LocalFilesZipInDir; }
            set { _LocalFilesZipInDir = value; }
        }
        public string LocalFilesInDir
        {
            get { return _LocalFilesInDir; }
            set { _LocalFilesInDir = value; }
        }

        public string ServerPassword
        {
            get { return _ServerPassword; }
            set { _ServerPassword = value; }
        }

        public bool WithPictures
        {
            get { return _WithPictures; }
            set { _WithPictures = value; }
        }

        public string ServerUser
        {
            get { return _ServerUser; }
            set { _ServerUser = value; }
        }

        public string ShopDomain { get; set; }

        /// <summary>
        /// Starts true, unlike most other switches in this class, which start false.
        /// </summary>
        private bool _FilePathWithObjectDef = true;
        public bool FilePathWithObjectDef
        {
            get { return _FilePathWithObjectDef; }
            set { _FilePathWithObjectDef = value; }
        }

        public bool WithPreview
        {
            get { return _WithPreview; }
            set { _WithPreview = value; }
        }
        
        /// <summary>
        /// This has no initializer, so AccountGroups is null until a list is assigned.
        /// </summary>
        public List<string> AccountGroups
        {
            get;
            set;
        }

        public bool CompleteMailing
        {
            get { return _CompleteMailing; }
            set { _CompleteMailing = value; }
        }

        public XslTransformationList XslTransformations
        {
            get { return _XslTransformations; }
            set { _XslTransformations = value; }
        }

        public string XslTransformationTemplatesDir
        {
            get { return _XslTransformationTemplatesDir; }
            set { _XslTransformationTemplatesDir = value; }
        }

        public string XslInputDir
        {
            get { return _XslInputDir; }
            set { _XslInputDir = value; }
        }

        public string XslOutputDir
        {
            get { return _XslOutputDir; }
            set { _XslOutputDir = value; }
        }

        public bool AllowLongPathNames
        {
            get { return _AllowLongPathNames; }
            set { _AllowLongPathNames = value; }
        }

        public bool CopyDownloadedXMLs
        {
            get { return _CopyDownloadedXMLs; }
            set { _CopyDownloadedXMLs = value; }
        }

        public string CopyDownloadedXMLsDestDir
        {
            get { return _CopyDownloadedXMLsDestDir; }
            set { _CopyDownloadedXMLsDestDir = value; }
        }
        
        /// <summary>
        /// Puts the counter back to 0. After a reset and three calls to IncExportedFilesCount,
        /// ExportedFilesCount reads 3.
        /// </summary>
        public void ResetExportedFilesCount()
        {
            _ExportedFilesCount = 0;
        }
        
        /// <summary>
        /// Adds one per call, with no upper limit checked.
        /// </summary>
        public void IncExportedFilesCount()
        {
            _ExportedFilesCount++;
        }

        public bool IsExchangeEncryption { get; set; }
        private byte[] _ExchangeEncryptionKey;
        /// <summary>
        /// The getter hands out the stored array itself, so changing its bytes changes the key held
        /// by this object as well.
        /// </summary>
        public byte[] ExchangeEncryptionKey
        {
            get { return _ExchangeEncryptionKey; }
            set { _ExchangeEncryptionKey = value; }
        }

        /// <summary>
        /// These default to false and 0, and no range is checked for the maximum width or height
        /// when they are set.
        /// </summary>
        public bool ResizeBigProductThumbs { get; set; }
        public int MaxThumbWidth { get; set; }
        public int MaxThumbHeight { get; set; }

		/// <summary>
		/// Created with a current-culture, case-insensitive comparer, so keys that differ only in
		/// letter case hit the same entry. A dictionary assigned through the setter brings its own
		/// comparer instead.
		/// </summary>
		public Dictionary<string, DateTime> DatesInSVRGarbage { get; set; } = new Dictionary<string, DateTime>(StringComparer.CurrentCultureIgnoreCase);

		public bool TemplatePrecompileRequired { get; set; }

        public string ClientIP { get; set; }

        public bool FilesDownloadSkipped { get; set; }

        /// <summary>
        /// OnlyChangedFiles reads true until a caller turns it off.
        /// </summary>
        private bool _OnlyChangedFiles = true;
        public bool OnlyChangedFiles
        {
            get { return _OnlyChangedFiles; }
            set { _OnlyChangedFiles = value; }
        }

        public bool ForceFilesUpdateInDB { get; set; } = false;

        /// <summary>
        /// SelectedUIDs, RemotelyImportedFiles and MissingOrderUIDs have no initializers and read
        /// null until assigned.
        /// </summary>
        public string[] SelectedUIDs { get; set; }
        public bool AllowDuplicateCatalogueNumberFromDifferentStorerooms { get; set; }
        public List<string> RemotelyImportedFiles { get; set; }

        public bool ContinueOnFilesUploadError { get; set; }

        public bool ExportIncludeAnonymizedAccounts { get; set; }

        public bool UploadFilesConcurrently { get; set; }

        public List<string> MissingOrderUIDs { get; set; }

        /// <summary>
        /// This has no initializer, so BusinessImportOptions is null until a caller supplies an
        /// ImportOptions instance.
        /// </summary>
        public ImportOptions BusinessImportOptions { get; set; }
        /// <summary>
        /// Client identification and master settings are public fields without defaults: the
        /// strings start null and MasterMode starts at 0.
        /// </summary>
        public string ClientID;
        public  string ClientComputerName;
        public  string ClientUserName;
        public short MasterMode;
        public string MasterParams;
        public string OtherExchangeParams;
    }
}
