/*
 * Exports local data to one XML file per enabled configuration node, packs the files into zip
 * batches, uploads each zip by FTP, asks the remote side to unpack it, and then starts a remote
 * import for each XML entry. ProcessAction runs the export on the calling thread and starts the
 * packing task when the first file is registered. Closing a zip can start the upload task, each
 * successful upload starts its own unpack task, and the first finished unpack can start the remote
 * import task, which may pass files on to a grouped import task. The stages hand work over through
 * concurrent queues and coordinate through shared lock-wrapped flags (export finished, zip
 * finished, cancel, abort on error), and every stage adds its exceptions to one shared error list.
 * ProcessAction polls until the remote import reports finished and turns cancel, abort and import
 * errors into its returned finish state.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Globalization;
using System.Net;
using System.Reflection;
using System.IO;
using System.IO.Win32;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;

using Quaretix.InShop.Misc.General;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.DataTransfer;
using DataTransfer = Quaretix.InShop.DataTransfer;
using LockTypes = Quaretix.InShop.Misc.LockTypes;

namespace Quaretix.InShop.DataExchange
{
    /// <summary>
    /// Per-category subaction ids come from GetNextSubactionId. On the export side _Cursor walks
    /// _ExportTable in configuration order; on the import side _ImportCursor is looked up by
    /// configuration node name. The flags, counters and queues below start as false, zero or empty,
    /// and nothing in this class resets them, so all of them carry state across the whole run of
    /// one ProcessAction call.
    /// </summary>
    public class LocalExportRemoteImportAction : BaseExchangeAction, ISubactionsByCategories
    {
        #region Private fields

        private UserData _Data = null;
        private BusinessCore _Core = null;
        private ExchangeConfig _ExchCfg = null;

        /// <summary>
        /// Injected transporter that the main import task uses for the DataReceiving, Login, Import
        /// and ImportStatus requests; its OnProcessingWWWRequest event feeds import progress.
        /// Uploads and remote unpacking each create their own DataTransporter from _Data instead.
        /// </summary>
        private DataTransfer.DataTransporter _Transfer = null;

        /// <summary>
        /// When set, ProcessAction writes this direction into _Data.ExchangeDirect as an int before
        /// any export starts.
        /// </summary>
        private EnumExchangeDirect? _ForceDirection = null;
        /// <summary>
        /// Stays -1 until StartImport looks up a node by name. FindIndex also returns -1 for a name
        /// that is not in _ImportTable, and GetNextSubactionId indexes the list with this value.
        /// </summary>
        private int _ImportCursor = -1;

        /// <summary>
        /// Built lazily by Load or by the ExportTable and ImportTable getters from the
        /// configuration children, skipping nodes flagged as disabled. Their order matches the
        /// configuration order, which the export loop relies on when it advances _Cursor.
        /// </summary>
        private List<MainExchanger.ObjectTable> _ExportTable = null;
        private List<MainExchanger.ImportObjectTable> _ImportTable = null;

        private List<PictureInfo> _Pictures = null;

        /// <summary>
        /// Name of the configuration node most recently sent to the remote import. The progress
        /// handler only applies status nodes with exactly this name.
        /// </summary>
        private string _importingActionName;
        private bool initRequest = false;
        /// <summary>
        /// Filled by every stage before it raises _isAbortOnError. ProcessAction writes each entry
        /// to the protocol when it returns ABORT.
        /// </summary>
        private List<Exception> _Errors = new List<Exception>();

        /// <summary>
        /// Full paths of exported XML files. registerFileForZip fills it and doMainZipTask drains
        /// it.
        /// </summary>
        private ConcurrentQueue<string> _filesForZip = new ConcurrentQueue<string>();
        /// <summary>
        /// Every closed zip goes into both of these queues. The upload task drains the first one.
        /// The remote import task drains the second in closing order, but only after that zip's
        /// unpack has finished.
        /// </summary>
        private ConcurrentQueue<ZipFileContent> _zipFilesForUpload = new ConcurrentQueue<ZipFileContent>();
        private ConcurrentQueue<ZipFileContent> _zipFilesForImport = new ConcurrentQueue<ZipFileContent>();
        /// <summary>
        /// Maps a bare XML file name to its configuration node, ignoring case, so the import task
        /// can find the node for each zip entry. TryAdd keeps the first node if the same file name
        /// is registered twice.
        /// </summary>
        private ConcurrentDictionary<string, XmlNode> _cfgNodesForFiles = new ConcurrentDictionary<string, XmlNode>(StringComparer.CurrentCultureIgnoreCase);

        private const string MAIN_ZIP_TASK_NAME = "MainZipTask";
        /// <summary>
        /// One-way flags, each flipped from false to true: ProcessAction sets the export one when
        /// its node loop ends, and the packing task sets the zip one in its finally block. The
        /// upload task sets its two flags at start and end. Either the main import task or the
        /// group import task sets _isRemoteImportFinished, which is what ProcessAction waits on.
        /// </summary>
        private LockTypes.LockBool _isExportFinished = new LockTypes.LockBool(false);
        private LockTypes.LockBool _isZipFinished = new LockTypes.LockBool(false);
        private LockTypes.LockBool _isUploadStarted = new LockTypes.LockBool(false);
        private LockTypes.LockBool _isUploadFinished = new LockTypes.LockBool(false);
        private LockTypes.LockBool _isRemoteImportFinished = new LockTypes.LockBool(false);
        /// <summary>
        /// Set when any single import returns FINISHED_WITH_ERROR. At the end it turns an otherwise
        /// FINISHED run into FINISHED_WITH_ERROR.
        /// </summary>
        private LockTypes.LockBool _isRemoteImportWithErrors = new LockTypes.LockBool(false);

        /// <summary>
        /// Guards that start the upload task and the main import task at most once. The first
        /// Change(true) call is expected to return false, and later calls return true.
        /// </summary>
        private LockTypes.LockBool _isUploadTaskStarted = new LockTypes.LockBool(false);
        private LockTypes.LockBool _isRemoteImportTaskStarted = new LockTypes.LockBool(false);
        private LockTypes.LockBool _isMainRemoteImportTaskFinished = new LockTypes.LockBool(false);
        /// <summary>
        /// Raised by any stage that catches an exception or gives up. Every wait loop checks it
        /// together with _isCancel and stops.
        /// </summary>
        private LockTypes.LockBool _isAbortOnError = new LockTypes.LockBool(false);
        private LockTypes.LockBool _isCancel = new LockTypes.LockBool(false);

        private LockTypes.LockBool _isZipStarted = new LockTypes.LockBool(false);
        /// <summary>
        /// 1048576 bytes is 1 MiB. Product or price XML files above this size are packed into a zip
        /// of their own. doMainZipTask also assigns this value to the packer's MaxSize, replacing
        /// the ZipMaxSize that createDataPacking reads from the configuration.
        /// </summary>
        private const int PRODUCTSXML_SIZE_ALONE_BORDER = 1048576;
        /// <summary>
        /// Goes up for each successful upload and down when that upload's unpack task ends, so it
        /// counts unpack tasks in flight.
        /// </summary>
        private LockTypes.LockLong _unpackingCounter = new LockTypes.LockLong(0);
        private const string MAIN_UPLOAD_TASK_NAME = "MainUploadTask";
        private const string UNPACK_TASK_NAME = "RemoteUnpack";
        private const string MAIN_REMOTE_IMPORT_TASK_NAME = "MainRemoteImport";

        private LockTypes.LockBool _isRemoteImportStarted = new LockTypes.LockBool(false);
        /// <summary>
        /// Number of zips closed so far. The import task compares the number of zips it has
        /// processed against it. It also numbers the packing batch label and is part of the upload
        /// idle check.
        /// </summary>
        private LockTypes.LockLong _zipFilesCounter = new LockTypes.LockLong(0);
        /// <summary>
        /// Sum of the sizes of all registered XML files. Minus _xmlFilesFullSizeInZip, it gives the
        /// packing progress total.
        /// </summary>
        private LockTypes.LockLong _zipFilesFullSize = new LockTypes.LockLong(0);
        private LockTypes.LockLong _xmlFilesFullSize = new LockTypes.LockLong(0);
        /// <summary>
        /// Set once a node named PRODUCT starts exporting. From then on the packing task treats
        /// every file as big while it is still writing the first zip (index 0).
        /// </summary>
        private LockTypes.LockBool _IsProductExportStarted = new LockTypes.LockBool(false);
        private LockTypes.LockLong _xmlFilesFullSizeInZip = new LockTypes.LockLong(0);
        private LockTypes.LockLong _successSendBytes = new LockTypes.LockLong(0);
        private LockTypes.LockLong _successPackedXmlBytes = new LockTypes.LockLong(0);

        private Guid _exportSubactionId = Guid.Empty;
        private Guid _uploadSubactionId = Guid.Empty;
        /// <summary>
        /// Replaced by a new Guid each time the packer creates a zip and cleared to Guid.Empty when
        /// that zip closes.
        /// </summary>
        private Guid _packingSubactionId = Guid.Empty;
        private Guid _unpackingSubactionId = Guid.NewGuid();
        /// <summary>
        /// Timestamp refreshed by every RunNext, Progress and RunFinishSubAction call. The upload
        /// task uses it to decide that packing has gone quiet.
        /// </summary>
        private LockTypes.LockDateTime _lastProgress = new LockTypes.LockDateTime();
        /// <summary>
        /// Incremented by RunNext and decremented by RunFinishSubAction, so it tracks subactions
        /// opened here and not yet finished.
        /// </summary>
        private LockTypes.LockLong _runningSubactions = new LockTypes.LockLong();
        /// <summary>
        /// Names of background tasks that are running. Each task adds its name at start and removes
        /// it in finally.
        /// </summary>
        private List<string> _runningTasks = new List<string>();

        private Guid _remoteImportSubactionId = Guid.Empty;
        /// <summary>
        /// Time of logging in
        /// </summary>
        /// <remarks>For better control of the lifetime of the remote session</remarks>
        private DateTime _loginTime = DateTime.MinValue;

        /// <summary>
        /// Files waiting for grouped import when ConcurrentImportCount is above 1. Consecutive
        /// files with the same ImportGroup share one queue entry.
        /// </summary>
        private XmlGroupsQueue _xmlGroupsForImport = new XmlGroupsQueue();
        private LockTypes.LockBool _importGroupsTaskRun = new LockTypes.LockBool(false);
        /// <summary>
        /// Incremented before each remote import starts and decremented in
        /// runOneRemoteImportAsync's finally, so it counts imports in flight on both the sequential
        /// and the grouped path.
        /// </summary>
        private LockTypes.LockLong _runningImportsCounter = new LockTypes.LockLong(0);

        #endregion

        #region Constructors

        /// <summary>
        /// Stores the collaborators without copying them. A null data skips the encryption step,
        /// but ProcessAction later uses _Data without a null check. With encryption requested, the
        /// core's encryption is switched on and the key is copied; a null key throws
        /// ArgumentNullException.
        /// </summary>
        public LocalExportRemoteImportAction(BusinessCore Core, UserData data, ExchangeConfig exchCfg, DataTransfer.DataTransporter dataTransporter):base()
        {
            _Core = Core;
            _Data = data;
            _ExchCfg = exchCfg;
            _Transfer = dataTransporter;

            if (data != null && data.IsExchangeEncryption)
            {
                _Core.IsExchangeEncryption = true;
                if (data.ExchangeEncryptionKey == null) throw new ArgumentNullException("ExchangeEncryptionKey");
                _Core.ExchangeEncryptionKey = data.ExchangeEncryptionKey;
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// True when more than 500 products carry the changed-and-not-sent flag: 500 gives false
        /// and 501 gives true. Each read builds a new product collection, so the count is queried
        /// again on every access.
        /// </summary>
        public bool IsUseReasonable
        {
            get
            {
                int changedProductsCount = getChangedProductsCount();
                return changedProductsCount > 500;
            }
        }

        private int getChangedProductsCount()
        {
            // The collection is named "ChangedProducts" and filtered with a boolean condition,
            // IsChangedAndNotSend = true. Its Count is the result.
            var cChanges = new ProductCollection(_Core, "ChangedProducts");
            cChanges.setBoolFilterCondition("IsChangedAndNotSend", true);
            return cChanges.Count;
        }

        #endregion

        #region Properties

        public EnumExchangeDirect? ForceDirection
        {
            get { return _ForceDirection; }
            set { _ForceDirection = value; }
        }

        /// <summary>
        /// When true, the upload task first creates the remote In directory and its zip and FILES
        /// subdirectories through MakeDirectories.
        /// </summary>
        public bool CreateDirectoriesEnabled { get; set; } = true;

        /// <summary>
        /// With 1 or less, the main import task imports each XML entry itself, one after another.
        /// Above 1, entries go to the group queue, and this value caps how many imports of one
        /// named group run at once.
        /// </summary>
        public int ConcurrentImportCount { get; set; } = 3;

        #endregion

        #region Protected methods

        /// <summary>
        /// _Count is the number of configuration children, disabled ones included, while the two
        /// tables hold only enabled nodes. Existing tables are kept, so the Guids already given out
        /// stay valid.
        /// </summary>
        protected override void Load()
        {
            _Count = _ExchCfg.Configuration.ChildNodes.Count;
            if (_ImportTable == null) _ImportTable = CreateImportObjectTable(_ExchCfg);
            if (_ExportTable == null) _ExportTable = CreateObjectTable(_ExchCfg);

            base.Load();
        }

        #endregion

        #region Export methods
        /// <summary>
        /// Handler for the exporter's per-object progress. Progress writes the user's cancel answer
        /// into _Cancel, and args.Cancel is then read from the inherited Cancel property so the
        /// exporter can stop mid-file.
        /// </summary>
        private void exporter_OnExport(Exporter.ExportEventArgs args)
        {
            Progress(_exportSubactionId, args.Position, string.Empty, null, out _Cancel);
            args.Cancel = Cancel;
        }

        #endregion

        #region Implemented properties

        public List<MainExchanger.ObjectTable> ExportTable
        {
            get
            {
                // Lazy build, so the table is available before Load has run.
                if (_ExportTable == null) _ExportTable = CreateObjectTable(_ExchCfg);
                return _ExportTable;
            }
        }

        public List<MainExchanger.ImportObjectTable> ImportTable
        {
            get
            {
                if (_ImportTable == null) _ImportTable = CreateImportObjectTable(_ExchCfg);
                return _ImportTable;
            }
        }

        public List<PictureInfo> Pictures
        {
            get
            {
                return _Pictures;
            }
        }

        #endregion

        #region Implemented methods

        /// <summary>
        /// Makes one entry per enabled node, in configuration order. The Description attribute
        /// falls back to the node name, and each entry gets a fresh Guid that GetNextSubactionId
        /// returns as the export subaction id. The capacity counts every child, disabled ones
        /// included.
        /// </summary>
        private List<MainExchanger.ObjectTable> CreateObjectTable(ExchangeConfig exchCfg)
        {
            List<MainExchanger.ObjectTable> List = new List<MainExchanger.ObjectTable>(exchCfg.Configuration.ChildNodes.Count);
            foreach (XmlNode Node in exchCfg.Configuration)
            {
                bool isDisabled = getIsDisabledNode(Node);    // check global disabled flag in configuration
                if (!isDisabled)
                {
                    MainExchanger.ObjectTable t = new MainExchanger.ObjectTable(Node.Name);

                    t.Description = (string)StaticFunctions.GetAttributeValue(Node, "Description", typeof(string), Node.Name);
                    t.guid = Guid.NewGuid();
                    t.ExchNode = Node;
                    List.Add(t);
                }
            }
            return List;
        }

        /// <summary>
        /// Same filtering and order as CreateObjectTable, but builds import entries.
        /// FindImportAction and the progress handler find these entries by ConfigName, which is
        /// built from the node name.
        /// </summary>
        private List<MainExchanger.ImportObjectTable> CreateImportObjectTable(ExchangeConfig exchCfg)
        {
            List<MainExchanger.ImportObjectTable> List = new List<MainExchanger.ImportObjectTable>(exchCfg.Configuration.ChildNodes.Count);
            foreach (XmlNode Node in exchCfg.Configuration)
            {
                bool isDisabled = getIsDisabledNode(Node);    // check global disabled flag in configuration
                if (!isDisabled)
                {
                    MainExchanger.ImportObjectTable t = new MainExchanger.ImportObjectTable(Node.Name);

                    t.Description = (string)StaticFunctions.GetAttributeValue(Node, "Description", typeof(string), Node.Name);
                    t.Guid = Guid.NewGuid();
                    t.ExchNode = Node;
                    List.Add(t);
                }
            }
            return List;
        }

        /// <summary>
        /// Maps a category to the id of the subaction now running in it. EXPORT and IMPORT index
        /// their tables with _Cursor and _ImportCursor, so those cursors must already point at an
        /// entry; a -1 cursor makes the List indexer throw ArgumentOutOfRangeException. Packing,
        /// transfer and unpacking return the id stored by their stage, and any other category falls
        /// back to CurrentGuid.
        /// </summary>
        public Guid GetNextSubactionId(EnumActionCategory category)
        {
            switch (category)
            {
                case EnumActionCategory.EXPORT:
                    return _ExportTable[_Cursor].guid;
                case EnumActionCategory.IMPORT:
                    return _ImportTable[_ImportCursor].Guid;

                case EnumActionCategory.PACKING:
                    return _packingSubactionId;
                case EnumActionCategory.TRANSFER:
                    return _uploadSubactionId;
                case EnumActionCategory.UNPACKING:
                    return _unpackingSubactionId;
                default:
                    return CurrentGuid;
            }
        }

        /// <summary>
        /// Goes through the overridden Next, which advances _Cursor, so it must be called once per
        /// exported node. The finally block copies a cancel answer into the shared flag even though
        /// the id is still returned, so the background stages stop too.
        /// </summary>
        private Guid StartNextExport(long Count)
        {
            bool Cancel = false;
            try
            {
                return Next(string.Empty, EnumActionCategory.EXPORT, Count, false, EnumFinishState.UNDEFINED, out Cancel);
            }
            finally
            {
                if (Cancel)
                {
                    _isCancel.Change(true);
                }
            }
        }

        private readonly object _ImportCursorLock = new object();
        /// <summary>
        /// The lock keeps the cursor lookup and its RunNext call paired. The group import task
        /// calls this from several tasks at once, and without the lock one import could move
        /// _ImportCursor between another's lookup and its subaction start. An unknown name leaves
        /// the cursor at -1.
        /// </summary>
        private Guid StartImport(long Count, string actionName)
        {
            bool Cancel = false;
            try
            {
                lock (_ImportCursorLock)
                {
                    _ImportCursor = FindImportAction(actionName);
                    return RunNext("Import " + actionName, EnumActionCategory.IMPORT, Count, false, EnumFinishState.UNDEFINED, out Cancel);
                }
            }
            finally
            {
                if (Cancel)
                {
                    _isCancel.Change(true);
                }
            }
        }

        private int FindImportAction(string name)
        {
            // Matches ignoring case, using string.Compare with ignoreCase true. Returns the index
            // of the first match or -1.
            return _ImportTable.FindIndex(item => (string.Compare(item.ConfigName, name, true) == 0));
        }

        /// <summary>
        /// Advances _Cursor before using it and stores Count as that entry's MaxCount. The
        /// subaction is labelled "Export " plus the entry's ConfigName. Cancel is reset to false
        /// and then set by RunNext.
        /// </summary>
        protected override Guid Next(string ActionName, EnumActionCategory category, long Count, bool isFileSize, EnumFinishState PreviousState, out bool Cancel)
        {
            Cancel = false;
            _Cursor++;
            _ExportTable[_Cursor].MaxCount = Count;

            return RunNext("Export " + _ExportTable[_Cursor].ConfigName, category, Count, isFileSize, PreviousState, out Cancel);
        }

        /// <summary>
        /// Walks the import table in order, unlike StartImport, which jumps to the entry found by
        /// name. It passes the inherited Count as the subaction size.
        /// </summary>
        protected Guid NextImport(string ActionName, out bool Cancel)
        {
            Cancel = false;
            _ImportCursor++;

            return RunNext("Import " + _ImportTable[_ImportCursor].ConfigName, EnumActionCategory.IMPORT, Count, false, EnumFinishState.UNDEFINED, out Cancel);
        }

        /// <summary>
        /// Handler for the exporter's init event, raised once per exported node. The user's filter
        /// is applied to the collection before the subaction opens, and the returned id is stored
        /// so exporter_OnExport reports progress against this node.
        /// </summary>
        public void OnInitExport(Exporter.InitEventArgs args)
        {
            if (_Data.Filter != null)
            {
                _Data.Filter.ApplyFilter(args.collection, _Core);
            }
            _exportSubactionId = StartNextExport(args.Count);
        }

        /// <summary>
        /// Reads last export date for object from table [SVR_GARBAGE] using given equality 
        /// "strKEY"='key' where argument key will be utilized for strKEY
        /// </summary>
        /// <param name="key">The value for WHERE clause for column strKEY</param>
        private DateTime ReadLastExportForObject(string key)
        {
            // Starts from the smallest value SQL datetime can hold, not DateTime.MinValue. A
            // missing row or an unparsable value returns this minimum, so a changes export based
            // on it includes everything.
            DateTime lastExportDate = SqlDateTime.MinValue.Value;
            string sqlQuery = @"SELECT strValue From [SVR_GARBAGE] WHERE strKEY=@key";
            // The key goes in as a SQL parameter, not by string concatenation. A null result,
            // meaning no matching row, keeps the minimum.
            object result = _Core.DBEngineMod.ExecuteScalar(CommandType.Text, sqlQuery, new SqlParameter[] { new SqlParameter("@key", key) });

            if (result != null)
            {
                string strLastExportDate = result.ToString();
                {
                    try
                    {
                        // Tries the fixed sortable layout "yyyy-MM-ddTHH:mm:ss" first; a null
                        // provider means the current culture.
                        lastExportDate = DateTime.ParseExact(strLastExportDate, "yyyy-MM-ddTHH:mm:ss", null);
                    }
                    catch
                    {
                        // Falls back to a looser parse with en-US date conventions. TryParse
                        // writes DateTime.MinValue to the out value on failure, which is why the
                        // SQL minimum is put back afterwards.
                        var parsed = DateTime.TryParse(strLastExportDate,
                            CultureInfo.GetCultureInfo("en-US").DateTimeFormat,
                            DateTimeStyles.None, out lastExportDate);
                        if (!parsed)
                        {
                            lastExportDate = SqlDateTime.MinValue.Value;
                        }
                    }
                }
            }

            return lastExportDate;
        }

        /// <summary>
        /// Reads last export date for object from table [SVR_GARBAGE]
        /// </summary>
        /// <param name="isobjecttype">Used for constructing key according to underlying DBModel design</param>
        private DateTime GetLastESExport(string isobjecttype)
        {
            // The key is ES_EXPORT_ followed by the upper-cased object type, so "order" reads the
            // row ES_EXPORT_ORDER.
            return ReadLastExportForObject(string.Format("ES_EXPORT_{0}", isobjecttype.ToUpper()));
        }

        /// <summary>
        /// True if we are running the export in the context of e-shop exchange
        /// </summary>
        public bool IsESExchange
        {
            get
            {
                return _Data.IsEsExchange;
            }
        }

        public int ImportCursor { get { return _ImportCursor; } }

        protected override EnumFinishState ProcessAction()
        {
            // Nesting is turned off on the protocol before any subaction opens. Export, packing,
            // upload, unpack and import subactions overlap in time in this action.
            if (Protocol != null)
            {
                Protocol.DisableSubactionsNesting();
            }
            if (_ForceDirection.HasValue) _Data.ExchangeDirect = (int)_ForceDirection;

            // A start time that the caller has already set is kept.
            if (_Data.ExportStartTime == DateTime.MinValue) _Data.ExportStartTime = DateTime.Now;

            EnumFinishState ret = EnumFinishState.UNDEFINED;
            EnumFinishState endState = EnumFinishState.FINISHED;
            // One exporter serves all nodes. Only its output file, active node, picture mode and
            // change settings are changed per node in the loop below.
            var exporter = new Exporter(_Core, _Data);

            exporter.WriteObjectsImmediately = true;
            exporter.IncludeAnonymizedAccounts = _Data.ExportIncludeAnonymizedAccounts;

            _Data.LastModifiedDate = DateTime.Now;
            exporter.OnInitExport += new Exporter.InitExport(OnInitExport);
            exporter.TemplatePrecompileRequired = false;
            if (_Data.Filter != null) exporter.AppliedFilter = true;
            exporter.OnExport += new Exporter.Export(exporter_OnExport);
            // Outside an e-shop exchange the exporter is prepared once for the whole run, and its
            // LastModifiedDate becomes ExportDateTime. The e-shop path prepares again per node in
            // changes mode instead.
            if (!_Data.IsEsExchange)
            {
                exporter.PrepareExport();
                _Data.ExportDateTime = exporter.LastModifiedDate;
            }
            exporter.ExportDocument = _ExchCfg.Configuration.OwnerDocument;
            var outputDir = _Data.OutputDir;
            string objectType = "";
            if (_Data.IDSelectedLanguage > 0) _Core.ActiveLanguage = _Core.GetLanguage(_Data.IDSelectedLanguage);
            // Directory.CreateDirectory does nothing when the directory already exists, so
            // repeated runs do not fail here.
            Directory.CreateDirectory(_Data.OutputDir);
            if (_Data.ZipOutputDir != null) Directory.CreateDirectory(_Data.ZipOutputDir);

            _Data.ResetExportedFilesCount();

            // Makes sure only one packing task is started, when the first exported file is
            // registered.
            bool mainZipTaskStarted = false;
            foreach (var expTbl in _ExportTable)
            {
                var Node = expTbl.ExchNode;
                if (Cancel) return EnumFinishState.CANCEL;
                initRequest = false;

                // Each node writes "<NodeName>.xml" into OutputDir. The same bare name is later
                // the key in _cfgNodesForFiles and the DataFile sent to the remote import.
                exporter.OutputFile = Path.Combine(outputDir, Node.Name + ".xml");
                exporter.ActiveNode = Node.Name;

                bool isProductExport = false;
                // The comparison ignores case through ToUpper. The flag set here changes how the
                // packing task splits zips from then on.
                if (Node.Name.ToUpper() == "PRODUCT")
                {
                    _IsProductExportStarted.Change(true);
                    isProductExport = true;
                }
                // The object type comes from the ISOBJECTTYPE attribute and defaults to the node
                // name. It can be replaced by the Collection attribute in ALL mode.
                objectType = (string)StaticFunctions.GetAttributeValue(Node, "ISOBJECTTYPE", typeof(string), Node.Name);
                var specificCollectionName = (string)StaticFunctions.GetAttributeValue(Node, "Collection", typeof(string), string.Empty);
                Boolean bn = getIsDisabledNode(Node);
                ///Rewtite Exportu změn. Nastavení na True způsobí, že se v exportu použijou i nainserovné záznamy temp tabulky
                exporter.InsertedMode = (bool)StaticFunctions.GetAttributeValue(Node, "ExportInserted", typeof(bool), false);

                bool exportFilesDisabled = (bool)StaticFunctions.GetAttributeValue(Node, "ExportFilesDisabled", typeof(bool), false);
                // Pictures are exported only when the user asked for them and the node does not
                // set ExportFilesDisabled.
                exporter.WithPictures = _Data.WithPictures && !exportFilesDisabled;
                var picmode = StaticFunctions.GetAttributeValue(Node, "PicturesExportMode");
                // For products, picture info always comes from the product. PicturesExportMode
                // "SELF", in any case, turns picture export off for this node.
                if (isProductExport)
                {
                    exporter.PicturesExportMode = EnumPictureInfoSource.PICTURESFORPRODUCT;
                    if (!string.IsNullOrEmpty(picmode) && picmode.ToUpper() == "SELF")
                        exporter.WithPictures = false;
                }
                else
                {
                    //Přiřazení proměnné PicturesExportMode na základě stringu čteného z konfigurace.
                    exporter.PicturesExportMode = null;
                    // Other nodes get a picture mode only when the attribute is present. Otherwise
                    // it stays null, which is the value set just above.
                    if (!string.IsNullOrEmpty(picmode))
                        exporter.PicturesExportMode = StaticFunctions.ConvertTo<EnumPictureInfoSource>(picmode);
                }
                //Configurable partial data updates
                var partialUpdateKey = (string)StaticFunctions.GetAttributeValue(Node, "PartialDataUpdate", typeof(string),
                    string.Empty);
                exporter.PartialDataUpdate = partialUpdateKey;

                // Checks the cancel answer from the last progress call before starting this node's
                // export.
                if (_Cancel)
                {
                    _isCancel.Change(true);
                    return EnumFinishState.CANCEL;
                }

                #region Individual export tasks for each file
                if (!bn) //export pouze pokud není Disabled = yes
                {
                    // Starts from the user's mode. A node-level ExchangeMode of ALL or CHANGES
                    // overrides it, in any case; any other value, including a missing attribute,
                    // keeps the user's mode.
                    EnumExchangeMode exchMode = _Data.ExchangeMode;

                    string s = ((string)StaticFunctions.GetAttributeValue(Node, "ExchangeMode", typeof(string), string.Empty)).ToString();

                    switch (s.ToUpper())
                    {
                        case "ALL":
                            exchMode = EnumExchangeMode.ALL;
                            break;
                        case "CHANGES":
                            exchMode = EnumExchangeMode.CHANGES;
                            break;
                    }

                    //pokud má konfigurace ExchangeMode = CHANGES
                    if (exchMode == EnumExchangeMode.CHANGES)
                    {
                        //pokud je v datech za platné změny URI (například != null), je použit EnumExchangeMode.SELECTED  
                        if (_Data.SelectedUIDs != null)
                        {
                            exchMode = EnumExchangeMode.SELECTED;
                        }
                    }

                    DateTime lastExport = SqlDateTime.MinValue.Value; // pokud bude nastavena proměnná implicitně na MinValue, a v některé z větví se pak nečte z DB, exportuje se vše!
                    bool exportAll = true;
                    bool orderChanges = false;
                    bool onlyBasicPictures = (bool)StaticFunctions.GetAttributeValue(Node, "OnlyBasicPictures", typeof(bool), false); //Příznak zda exportovat pouze základní fotografie
                    //pokud se má vyexportovat jenom BasicPictures, je nastaven příznak IgnoreOutputXML - tzn., že XML beze změny
                    bool ignoreOutputXML = (bool)StaticFunctions.GetAttributeValue(Node, "IgnoreOutputXML", typeof(bool), false);

                    // For e-shop order nodes whose connector uses the order preference date, ALL
                    // is turned into CHANGES with exportAll false. lastExport then skips both
                    // DateChanged and the stored export date, and only the OrderDateTimeIgnoreTo
                    // floor can raise it; without a parsable preference it stays at the SQL
                    // minimum, and everything is exported.
                    if (_Data.IsEsExchange && (objectType == "ORDER" || objectType == "ORDEREDPRODUCT" || objectType == "ORDERDELIVERYMETHOD" || objectType == "ORDERPAYMENTMETHOD"))
                    {
                        if (_Data.DataConnector != null && _Data.DataConnector.useOrderPreferenceLastChangeDate)
                        {
                            if (exchMode == EnumExchangeMode.ALL)
                            {
                                exportAll = false;
                                exchMode = EnumExchangeMode.CHANGES;
                            }
                            orderChanges = true;
                        }
                    }

                    switch (exchMode)
                    {
                        //pokud konfigurace povoluje export změn a v datech je vyplněn seznam UID, bude proveden export podle tohoto seznamu
                        case EnumExchangeMode.SELECTED:
                            // Exports only the given UIDs. Cancel returns straight away.
                            ret = exporter.ExportSelected(_Data.SelectedUIDs, objectType);
                            if (ret == EnumFinishState.CANCEL)
                            {
                                return EnumFinishState.CANCEL;
                            }
                            // The precompile request is moved to _Data and cleared on the
                            // exporter, so the next node's export starts with the flag false.
                            if (exporter.TemplatePrecompileRequired)
                            {
                                _Data.TemplatePrecompileRequired = true;
                                exporter.TemplatePrecompileRequired = false;
                            }
                            break;

                        case EnumExchangeMode.ALL:
                            // When a Collection attribute is present and the object type cannot be
                            // resolved to an IS object type, the collection name is used as the
                            // object type instead.
                            if (!string.IsNullOrEmpty(specificCollectionName))
                            {
                                List<DefaultProps> defaultPropsList;
                                ISObjectType isot = StaticFuncs.GetIsObjectTypeOrNull(_Core, objectType, out defaultPropsList);
                                if (isot == null) // nenašli jsme objectType proto zkusíme collection
                                {
                                    objectType = specificCollectionName;
                                }
                            }
                            ret = exporter.ExportAll(objectType);
                            if (ret == EnumFinishState.CANCEL)
                            {
                                RunFinishSubAction(ret);
                                return EnumFinishState.CANCEL;
                            }
                            // Records the completion time in memory, keyed by the upper-cased
                            // object type. It is set only for FINISHED, not for
                            // FINISHED_WITH_ERROR.
                            if (ret == EnumFinishState.FINISHED && _Data.IsEsExchange)
                                _Data.ESLastExports[objectType.ToUpper()] = DateTime.Now;
                            if (exporter.TemplatePrecompileRequired)
                            {
                                _Data.TemplatePrecompileRequired = true;
                                exporter.TemplatePrecompileRequired = false;
                            }
                            break;

                        case EnumExchangeMode.CHANGES:
                            // The non-e-shop changes date is the user's DateChanged. For an e-shop
                            // exchange it is replaced below by the date read from SVR_GARBAGE.
                            if (exportAll)
                                lastExport = _Data.DateChanged;

                            if (_Data.IsEsExchange)
                            {
                                if (exportAll)
                                {
                                    lastExport = GetLastESExport(objectType);
                                    Notes.Add("LastESExportDate_" + objectType + "=" + lastExport.ToString());
                                }
                                if (orderChanges)
                                {
                                    // The preference value is parsed with the current culture.
                                    // lastExport only moves forward to it: with a stored date
                                    // earlier than the preference, export starts at the
                                    // preference; with a later stored date, the stored date is
                                    // kept.
                                    var orderChangesPref = _Data.DataConnector.Configuration.getPreference("OrderDateTimeIgnoreTo");
                                    if (orderChangesPref != null)
                                    {
                                        Notes.Add("Pref.OrderDateTimeIgnoreTo=" + orderChangesPref.Value.ToString());
                                        DateTime prefDateTime;
                                        if (DateTime.TryParse(orderChangesPref.Value, out prefDateTime))
                                        {
                                            Notes.Add("Parsed Pref.OrderDateTimeIgnoreTo=" + prefDateTime.ToString());
                                            if (lastExport < prefDateTime)
                                            {
                                                lastExport = prefDateTime;
                                            }
                                        }
                                    }
                                }
                                Notes.Add("LastModifiedDate=" + lastExport.ToString());

                                // The e-shop path prepares the exporter again for each node, with
                                // that node's own date.
                                exporter.LastModifiedDate = lastExport;
                                exporter.PrepareExport(true);
                            }
                            else if (_Data.From == lastExport && lastExport > DateTime.MinValue)
                            {
                                exporter.LastModifiedDate = lastExport;
                                exporter.PrepareExport(true);
                            }
                            // When the error text anywhere in the exception chain mentions
                            // ##tmp_change_isobjects, the exporter is prepared again and the
                            // export is retried once. A failure on the retry, or any other error,
                            // leaves ProcessAction through the exception. The catch blocks are
                            // ordered from specific to general, as C# requires.
                            try
                            {
                                ret = exporter.ExportChanges(lastExport, objectType);
                            }
                            catch (TargetInvocationException tiex)
                            {
                                if (exceptionMessageContains(tiex, "##tmp_change_isobjects"))
                                {
                                    exporter.PrepareExport(_Data.IsEsExchange);
                                    ret = exporter.ExportChanges(lastExport, objectType);
                                }
                                else
                                    throw;
                            }
                            catch (ESQLError esqlex)
                            {
                                if (exceptionMessageContains(esqlex, "##tmp_change_isobjects"))
                                {
                                    exporter.PrepareExport(_Data.IsEsExchange);
                                    ret = exporter.ExportChanges(lastExport, objectType);
                                }
                                else
                                    throw;
                            }
                            catch (Exception ex)
                            {
                                if (exceptionMessageContains(ex, "##tmp_change_isobjects"))
                                {
                                    exporter.PrepareExport(_Data.IsEsExchange);
                                    ret = exporter.ExportChanges(lastExport, objectType);
                                }
                                else
                                    throw;
                            }

                            if (ret == EnumFinishState.CANCEL)
                            {
                                RunFinishSubAction(ret);
                                _isCancel.Change(true);
                                return EnumFinishState.CANCEL;
                            }

                            // An export that finished with no objects is neither zipped nor
                            // counted. Its node is marked IsDisabled="temp" in the configuration
                            // document, and callRemoteImportAsync resets such a node to false when
                            // it meets it as disabled.
                            if (exporter.OutputCount == 0 && ret == EnumFinishState.FINISHED)
                            {
                                ignoreOutputXML = true;
                                StaticFunctions.SetAttributeValue(Node, "IsDisabled", "temp");
                            }
                            else
                                _Data.IncExportedFilesCount();

                            if (ret == EnumFinishState.FINISHED && _Data.IsEsExchange)
                                _Data.ESLastExports[objectType.ToUpper()] = DateTime.Now;
                            if (exporter.TemplatePrecompileRequired)
                            {
                                _Data.TemplatePrecompileRequired = true;
                                exporter.TemplatePrecompileRequired = false;
                            }
                            break;
                        default:
                            //vrací hlášení o nepodporovaném exportním modu
                            throw new EEXchangeModeNotSupported();
                    }

                    // Once a node finishes with errors, the whole run ends at best as
                    // FINISHED_WITH_ERROR; later nodes do not reset it.
                    if (ret == EnumFinishState.FINISHED_WITH_ERROR) endState = EnumFinishState.FINISHED_WITH_ERROR;
                    // The break leaves the node loop. With the cancel flag set, the wait loop
                    // below returns CANCEL at once, or endState is CANCEL when no zip task was
                    // started.
                    if (_isCancel.Bool || _Cancel)
                    {
                        _isCancel.Change(true);
                        endState = EnumFinishState.CANCEL;
                        break;
                    }
                    // Only files meant for import are queued for packing. The packing task is
                    // started on the first one and then keeps polling the queue for the rest.
                    if (!ignoreOutputXML)
                    {
                        registerFileForZip(exporter.OutputFile, Node);
                        if (!mainZipTaskStarted)
                        {
                            mainZipTaskStarted = true;
                            startZipTask();
                        }
                    }
                    RunFinishSubAction(ret, _exportSubactionId);
                }
                else
                {
                    // Disabled nodes never call StartNextExport, so the cursor is advanced here to
                    // keep _Cursor equal to this node's index in _ExportTable for the nodes that
                    // follow.
                    _Cursor++;
                    _CurrentGuid = _ExportTable[_Cursor].guid;
                    RunFinishSubAction(EnumFinishState.NOTPOSSIBLE, _exportSubactionId);
                }
                #endregion
            }

            // Tells the packing task that no more files will be queued, so it can close the last
            // zip once the queue is empty.
            _isExportFinished.Change(true);

            _Data.DBFileInfos = exporter.PictureInfos;
            // When nothing was queued for packing, no upload or import ever runs and endState is
            // returned directly. Otherwise the loop polls every 100 ms until an import task
            // reports finished, returning early on cancel, or on abort after writing every
            // collected error to the protocol.
            if (mainZipTaskStarted)
            {
                while (!_isRemoteImportFinished.Bool)
                {
                    if (_isCancel.Bool || _Cancel)
                    {
                        return EnumFinishState.CANCEL;
                    }
                    if (_isAbortOnError.Bool)
                    {
                        foreach (var err in _Errors)
                            Protocol.WriteError(err.Message, err.ToString());
                        return EnumFinishState.ABORT;
                    }
                    Thread.Sleep(100);
                    if (!_isZipStarted.Bool)
                        continue;
                    if (!_isUploadStarted.Bool)
                        continue;
                }
                // Downgrades a clean export when the last import status has error rows or when any
                // single import reported errors.
                if (endState == EnumFinishState.FINISHED)
                {
                    if ((_Data.ErrorTable != null && _Data.ErrorTable.Rows.Count > 0) || _isRemoteImportWithErrors.Bool)
                    {
                        endState = EnumFinishState.FINISHED_WITH_ERROR;
                    }
                }
            }
            return endState;
        }

        /// <summary>
        /// Add xml file for zip and upload
        /// </summary>
        /// <param name="dataFile"></param>
        /// <param name="cfgNode">config node from xml config file</param>
        private void registerFileForZip(string dataFile, XmlNode cfgNode)
        {
            // The size is added before the file is queued, so the packing progress total already
            // includes the file when the packer picks it up. The dictionary key is the bare file
            // name, which is how zip entries are looked up later.
            var filename = Path.GetFileName(dataFile);
            var fileSize = GetFileSize(dataFile);
            _xmlFilesFullSize.Add(fileSize);
            _cfgNodesForFiles.TryAdd(filename, cfgNode);
            _filesForZip.Enqueue(dataFile);
        }

        private void startZipTask()
        {
            // A cancel seen before packing starts is passed to the shared flag, and no task is
            // started.
            if (_Cancel)
            {
                _isCancel.Change(true);
                return;
            }
            // Fire-and-forget. The task signals its end only through _isZipFinished and reports
            // failures through _Errors and _isAbortOnError.
            Task.Run(() => doMainZipTask());
        }

        /// <summary>
        /// Every stage starts its subactions here, so the idle timestamp and the open-subaction
        /// count cover all of them.
        /// </summary>
        protected override Guid RunNext(string actionName, EnumActionCategory category, Int64 count, bool isFileSize, EnumFinishState state, out bool cancel)
        {
            _lastProgress.DateTime = DateTime.Now;
            _runningSubactions.Inc();
            return base.RunNext(actionName, category, count, isFileSize, state, out cancel);
        }

        protected override void Progress(Guid subactionId, Int64 position, Int64? fullCount, string description, object details, out bool cancel)
        {
            _lastProgress.DateTime = DateTime.Now;
            base.Progress(subactionId, position, fullCount, description, details, out cancel);
        }

        /// <summary>
        /// Decrements the count that RunNext increased. Calls that end no open subaction still
        /// decrement it.
        /// </summary>
        public override void RunFinishSubAction(EnumFinishState state, Guid subactionId)
        {
            _lastProgress.DateTime = DateTime.Now;
            _runningSubactions.Dec();
            base.RunFinishSubAction(state, subactionId);
        }

        /// <summary>
        /// Pulls exported files from _filesForZip into numbered zip streams until the export has
        /// finished and the queue is empty. Zip creation and closing are reported through the
        /// packer's events, which open the packing subaction and hand each closed zip to upload and
        /// import. Exceptions set the abort flag instead of leaving the task.
        /// </summary>
        private async Task doMainZipTask()
        {
            _isZipStarted.Change(true);
            _runningTasks.Add(MAIN_ZIP_TASK_NAME);

            var outputDir = _Data.ZipOutputDir;
            DataPacking pc = null;
            var result = EnumFinishState.UNDEFINED;
            DataPacking.ZipOutputStreamFile zipoutstream = null;

            // The packer is set up inside the try block, so a failing setup (e.g. no zip output
            // directory) aborts the exchange like any other packing error.
            try
            {
                pc = createDataPacking(outputDir);

                // Replaces the configured ZipMaxSize with the 1 MiB border.
                pc.MaxSize = PRODUCTSXML_SIZE_ALONE_BORDER;
                // Closed zips go to the upload and import queues through Packing_OnZipFileClosed,
                // and each new zip opens a packing subaction through Packing_OnZipFileCreated.
                pc.OnZipFileClosed += Packing_OnZipFileClosed;
                pc.OnZipFileCreated += Packing_OnZipFileCreated;
                int currentFileIndex = 0;   // 1. soubor první, další s číslem za názvem souboru
                Int64 currentPosition = 0;
                pc.ResetCounterForNewFile = true;

                // Zip numbering starts at 0. currentPosition holds the bytes written into the
                // current zip and is returned to 0 whenever a new zip starts.
                zipoutstream = pc.CreateZipOutputStream(0);

                while (true)
                {
                    if (_isCancel.Bool)
                    {
                        result = EnumFinishState.CANCEL;
                        return;
                    }
                    if (_isAbortOnError.Bool)
                    {
                        result = EnumFinishState.ABORT;
                        return;
                    }
                    // Sleeps in 100 ms steps while the queue is empty and the export is still
                    // running.
                    while (_filesForZip.IsEmpty && !_isExportFinished.Bool)
                    {
                        if (_isCancel.Bool || _isAbortOnError.Bool)
                        {
                            return;
                        }
                        await Task.Delay(100);
                    }

                    string dataFile;

                    // An empty queue after the export has finished means every file has been
                    // packed; the break leads to FINISHED.
                    if (!_filesForZip.TryDequeue(out dataFile))
                    {
                        if (_isExportFinished.Bool)
                            break;
                        else
                            continue;
                    }

                    var xmlFile = Path.GetFileName(dataFile);
                    bool cancel;
                    // The total is the registered XML bytes minus the bytes already in closed
                    // zips. For example, 3,000,000 registered and 1,000,000 closed gives
                    // 2,000,000.
                    Progress(_packingSubactionId, currentPosition, _xmlFilesFullSize.Long - _xmlFilesFullSizeInZip.Long, xmlFile, null, out cancel);
                    if (cancel)
                    {
                        _isCancel.Change(true);
                        result = EnumFinishState.ABORT;
                        return;
                    }

                    // A file counts as big when it is over 1 MiB and its name contains PRODUCT or
                    // PRICE in any case, so a 2,000,000-byte Price.xml is big. Once product export
                    // has started, any file is also big while the first zip is still open, so even
                    // a 500,000-byte Product.xml is big then.
                    var fileSize = GetFileSize(dataFile);
                    var bigFile = fileSize > PRODUCTSXML_SIZE_ALONE_BORDER &&
                                  (xmlFile.ToUpper().Contains("PRODUCT") || xmlFile.ToUpper().Contains("PRICE"));
                    bigFile = bigFile || (_IsProductExportStarted.Bool && currentFileIndex == 0);

                    // When the current zip's EntriesLength is over 50000, it is closed before a
                    // big file is added, so the big file starts a fresh zip.
                    if (bigFile && zipoutstream.EntriesLength > 50000)
                    {
                        bigFile = true;
                        pc.CloseZipOutputStream(zipoutstream);
                        currentFileIndex++;
                        zipoutstream = pc.CreateZipOutputStream(currentFileIndex);
                        currentPosition = 0;
                    }


                    // The packer may switch to another stream while adding, and it updates the
                    // index and position through the ref arguments, so the returned stream
                    // replaces the current one.
                    zipoutstream = pc.AddFileToZipStream(dataFile, xmlFile, ref currentFileIndex, ref currentPosition, zipoutstream);

                    Progress(_packingSubactionId, currentPosition, _xmlFilesFullSize.Long - _xmlFilesFullSizeInZip.Long, xmlFile, null, out cancel);

                    // product file in zips...
                    if (bigFile)
                    {
                        // Only a big file that is itself over 1 MiB closes its zip right after
                        // being added, so it travels alone. A file marked big only by the
                        // first-zip rule leaves its zip open for more files.
                        if (fileSize >
                            PRODUCTSXML_SIZE_ALONE_BORDER) // velký product.xml samostatně do zip - architektonicky jinak lze jen těžko
                        {
                            pc.CloseZipOutputStream(zipoutstream);
                            currentFileIndex++;
                            zipoutstream = pc.CreateZipOutputStream(currentFileIndex);
                            currentPosition = 0;
                        }
                    }

                    // The cancel answer from the second progress call is acted on only after any
                    // close above.
                    if (cancel)
                    {
                        _isCancel.Change(true);
                        result = EnumFinishState.ABORT;
                        return;
                    }
                    xmlFile = null;
                }
                result = EnumFinishState.FINISHED;
            }
            catch (Exception ex)
            {
                // The close handler is detached before finally closes the open stream, so a partly
                // written zip is not queued for upload after a failure.
                _Errors.Add(ex);
                _isAbortOnError.Change(true);
                result = EnumFinishState.ABORT;
                if (pc != null) pc.OnZipFileClosed -= Packing_OnZipFileClosed;
            }
            finally
            {
                // The open stream is closed before _isZipFinished is set, so a zip queued by the
                // close handler is already in the queues when the upload and import loops see
                // packing as done.
                RunFinishSubAction(result, _packingSubactionId);
                if (zipoutstream != null) pc.CloseZipOutputStream(zipoutstream);

                _isZipFinished.Change(true);
                _runningTasks.Remove(MAIN_ZIP_TASK_NAME);
            }
        }

        /// <summary>
        /// Each new zip gets a new packing subaction id before RunNext opens it. The label numbers
        /// batches from 1 by adding one to the count of zips closed so far.
        /// </summary>
        private void Packing_OnZipFileCreated(object sender, FileEventArgs e)
        {
            _packingSubactionId = Guid.NewGuid();
            bool cancel;
            RunNext(EnumAction.DATAPACKING.ToString() + $" {_zipFilesCounter.Int + 1}. dávka", EnumActionCategory.PACKING, -1, true, EnumFinishState.UNDEFINED, out cancel);
        }

        /// <summary>
        /// Entries come from the event data as a list of names, or null if the data is not a
        /// List&lt;string&gt;. The counter is incremented before the zip is queued, so the import
        /// loop can briefly see a higher count than the queue holds and waits for it. Only the
        /// first closed zip starts the upload task.
        /// </summary>
        private void Packing_OnZipFileClosed(object sender, FileEventArgs e)
        {
            var zipFileContent = new ZipFileContent()
            {
                ZipFileName = e.FileName,
                Entries = e.Data as List<string>,
                ContentLength = e.Length
            };
            _zipFilesCounter.Inc();

            RunFinishSubAction(EnumFinishState.FINISHED, _packingSubactionId);
            _packingSubactionId = Guid.Empty;

            _xmlFilesFullSizeInZip.Add(zipFileContent.ContentLength);
            Int64 zipSize = GetFileSize(e.FileName);
            _zipFilesFullSize.Add(zipSize);

            _zipFilesForUpload.Enqueue(zipFileContent);
            _zipFilesForImport.Enqueue(zipFileContent);

            if (!_isUploadTaskStarted.Change(true)) startUploadTask();
        }

        private static long GetFileSize(string fileName)
        {
            // FileInfo.Length throws FileNotFoundException when the file does not exist.
            var fi = new FileInfo(fileName);
            return fi.Length;
        }

        private void startUploadTask()
        {
            // Fire-and-forget, like the packing task. The upload task reports its end through
            // _isUploadFinished.
            var uploadTask = Task.Run(() => doMainUploadTask());
        }

        /// <summary>
        /// Takes closed zips from the upload queue, sends each by FTP with up to five attempts, and
        /// starts a remote unpack for each file that arrives. The loop ends when packing has
        /// finished and the queue is empty, or when an idle rule or the timeout below decides.
        /// Exceptions set the abort flag; _isUploadFinished is set in every case.
        /// </summary>
        private async Task doMainUploadTask()
        {
            _isUploadStarted.Change(true);
            _runningTasks.Add(MAIN_UPLOAD_TASK_NAME);

            EnumFinishState result = EnumFinishState.UNDEFINED;
            try
            {
                // Uses its own transporter, separate from _Transfer, which the main import task
                // uses at the same time.
                var Transfer = new DataTransfer.DataTransporter(_Data);

                if (CreateDirectoriesEnabled)
                    MakeDirectories(Transfer);
                Transfer.OnUploadingFiles += new DataTransfer.DataTransporter.UploadingFiles(Transfer_OnUploadingFiles);

                var uploadCount = 0;

                while (true)
                {
                    if (_isCancel.Bool)
                    {
                        result = EnumFinishState.CANCEL;
                        return;
                    }
                    if (_isAbortOnError.Bool)
                    {
                        result = EnumFinishState.ABORT;
                        return;
                    }
                    // While waiting for the next zip, the task ends as FINISHED when it has waited
                    // over 300 seconds, every closed zip has already been uploaded, at least one
                    // upload has succeeded, and no subaction progress has happened for over 5
                    // minutes. After 240 minutes of waiting it throws TimeoutException, which
                    // aborts the run. For example, 4 zips closed, 4 uploaded, 6 minutes idle ends
                    // the task.
                    var startWaitTime = DateTime.Now;
                    while (_zipFilesForUpload.IsEmpty && !_isZipFinished.Bool)
                    {
                        if (_isCancel.Bool)
                        {
                            result = EnumFinishState.CANCEL;
                            return;
                        }
                        if (_isAbortOnError.Bool)
                        {
                            result = EnumFinishState.ABORT;
                            return;
                        }
                        await Task.Delay(100);
                        var elapsedWaiting = DateTime.Now - startWaitTime;
                        if (elapsedWaiting.TotalSeconds > 300 && _zipFilesCounter.Int <= uploadCount && uploadCount > 0)
                        {
                            var sinceLastProgress = (DateTime.Now - _lastProgress.DateTime);
                            if (sinceLastProgress.TotalMinutes > 5)
                            {
                                // ukončíme čekání na ZIPování postupně v průběhu asi 5 minut od posledního ZIPování;
                                // teď už asi nic dalšího do Zipu nepribude (jen malé XMLka nebo nahravaní selhalo asi na konci importu po odhlášení)
                                result = EnumFinishState.FINISHED;
                                return;
                            }
                        }
                        if (elapsedWaiting.TotalMinutes > 240)
                        {
                            var error = new TimeoutException("Timeout waiting for ZIP-file to upload");
                            throw error;
                        }
                    }
                    // Reached only after packing has finished; an empty queue then means
                    // everything has been uploaded.
                    if (_zipFilesForUpload.IsEmpty)
                        break;
                    ZipFileContent zipFileContent;
                    if (!_zipFilesForUpload.TryDequeue(out zipFileContent))
                        continue;
                    {
                        var destination = _Data.RemoteZipInDir;
                        bool success = false;
                        int attempts = 0;
                        Int64 fileSize = GetFileSize(zipFileContent.ZipFileName);
                        var fileName = Path.GetFileName(zipFileContent.ZipFileName);

                        _uploadSubactionId = Guid.NewGuid();
                        bool cancel;
                        // The id returned by RunNext replaces the Guid made just before it, and
                        // Transfer_OnUploadingFiles reports upload progress against it.
                        _uploadSubactionId = RunNext("Upload " + fileName, EnumActionCategory.TRANSFER, fileSize, true, EnumFinishState.UNDEFINED, out cancel);
                        if (cancel)
                        {
                            result = EnumFinishState.CANCEL;
                            _isCancel.Change(true);
                            break;
                        }

                        List<Exception> errors = new List<Exception>();
                        // Each failed attempt's exception is kept, and the loop stops at the first
                        // success or after 5 attempts.
                        while (!success && attempts < 5)
                        {
                            try
                            {
                                // A cancel ends only the retry loop. The outer loop's flag check
                                // then returns CANCEL.
                                if (_isCancel.Bool)
                                {
                                    result = EnumFinishState.CANCEL;
                                    _isCancel.Change(true);
                                    RunFinishSubAction(result, _uploadSubactionId);
                                    break;
                                }
                                if (_isAbortOnError.Bool)
                                {
                                    result = EnumFinishState.ABORT;
                                    RunFinishSubAction(result, _uploadSubactionId);
                                    return;
                                }
                                attempts++;
                                // After a successful send, the zip is marked uploaded, the
                                // in-flight unpack count goes up, and the remote unpack starts as
                                // a separate task. Unpacks therefore run in parallel with later
                                // uploads.
                                await Transfer.SendFileByFtpAsync(zipFileContent.ZipFileName, destination);
                                zipFileContent.IsUploadFinished.Change(true);
                                _unpackingCounter.Inc();
                                _successSendBytes.Add(fileSize);
                                Task.Run(async () => await remoteUnpackZipAsync(zipFileContent));
                                success = true;
                                uploadCount++;
                                RunFinishSubAction(EnumFinishState.FINISHED, _uploadSubactionId);
                            }
                            catch (Exception ex)
                            {
                                errors.Add(ex);
                            }
                        }
                        // The summary exception takes the first failure as its inner exception and
                        // lists every attempt under UploadError-1, UploadError-2 and so on in its
                        // Data, along with the source file and size.
                        if (!success && errors.Count > 0)
                        {
                            var err = new Exception(string.Format("Upload failed {0} times. File: {1}", attempts, fileName), errors[0]);
                            err.Data.Add("SourceFile", zipFileContent.ZipFileName);
                            err.Data.Add("FileSize", fileSize);
                            for (int i = 0; i < errors.Count; i++)
                            {
                                var error = errors[i];
                                err.Data.Add("UploadError-" + (i + 1).ToString(), error);
                            }
                            _Errors.Add(err);
                            _isAbortOnError.Change(true);
                            result = EnumFinishState.ABORT;
                            RunFinishSubAction(result, _uploadSubactionId);
                            return;
                        }
                    }
                }
                result = EnumFinishState.FINISHED;
            }
            catch (Exception ex)
            {
                _Errors.Add(ex);
                _isAbortOnError.Change(true);
                result = EnumFinishState.ABORT;
            }
            finally
            {
                _isUploadFinished.Change(true);
                _runningTasks.Remove(MAIN_UPLOAD_TASK_NAME);
            }
        }

        /// <summary>
        /// Creates RemoteInDir, then RemoteInDir\zip, then RemoteInDir\FILES, reporting progress
        /// from 0 to 3 against a size of 3. Failures on the base directory are only recorded. The
        /// zip and FILES directories fail the step on the third WebException, or at once on any
        /// other exception, and the method then throws with all collected errors. The subaction is
        /// finished in finally with whatever state was reached.
        /// </summary>
        private void MakeDirectories(DataTransfer.DataTransporter transfer)
        {
            EnumFinishState state = EnumFinishState.UNDEFINED;
            bool cancel;
            Guid subactionId = RunNext(EnumAction.REMOTEMAKEDIRECTORY.ToString(), EnumActionCategory.TRANSFER, 3, false, EnumFinishState.UNDEFINED, out cancel);
            try
            {
                if (cancel)
                {
                    _isCancel.Change(true);
                    state = EnumFinishState.CANCEL;
                    return;
                }
                string lastError = string.Empty;
                List<string> errors = new List<string>();
                for (int attempt = 0; attempt < 3; attempt++)
                {
                    try
                    {
                        Progress(0, (string)null, out cancel);
                        if (cancel)
                        {
                            _isCancel.Change(true);
                            state = EnumFinishState.CANCEL;
                            return;
                        }
                        transfer.MakeDirectory(_Data.RemoteInDir);
                        lastError = string.Empty;
                        Progress(1, (string)null, out cancel);
                        if (cancel)
                        {
                            _isCancel.Change(true);
                            state = EnumFinishState.CANCEL;
                            return;
                        }
                        break;
                    }
                    catch (WebException wex)
                    {
                        // The FTP response, when present, replaces the generic message with its
                        // status description and code, and the using block disposes it.
                        lastError = (attempt + 1).ToString() + ": " + wex.Message;
                        var ftpResponse = wex.Response as FtpWebResponse;
                        if (ftpResponse != null)
                        {
                            using (ftpResponse)
                            {
                                lastError = (attempt + 1).ToString() + ": WebException: " + ftpResponse.StatusDescription + ", status code: " + ftpResponse.StatusCode.ToString();
                            }
                        }
                        errors.Add(lastError);
                    }
                    catch (Exception ex)
                    {
                        lastError = (attempt + 1).ToString() + ": " + ex.Message;
                        errors.Add(lastError);
                    }
                }
                // lastError is cleared after a success, so this extra attempt runs only when the
                // last of the three tries failed with a message containing "System error". A
                // non-web failure here sets ABORT, which later skips the FILES directory.
                if (!string.IsNullOrEmpty(lastError) && lastError.Contains("System error"))
                {
                    try
                    {
                        transfer.MakeDirectory(_Data.RemoteInDir);
                        Progress(1, (string)null, out cancel);
                        if (cancel)
                        {
                            _isCancel.Change(true);
                            state = EnumFinishState.CANCEL;
                            return;
                        }
                    }
                    catch (WebException wex)
                    {
                        lastError = "Next error:" + wex.Message;
                        var ftpResponse = wex.Response as FtpWebResponse;
                        if (ftpResponse != null)
                        {
                            using (ftpResponse)
                            {
                                lastError = "Next WebException: " + ftpResponse.StatusDescription + ", status code: " + ftpResponse.StatusCode.ToString();
                            }
                        }
                        errors.Add(lastError);
                    }
                    catch (Exception ex)
                    {
                        lastError = "Next error: " + ex.Message;
                        errors.Add(lastError);
                        state = EnumFinishState.ABORT;
                    }
                }

                // The zip subdirectory is where uploads land, and remote unpacking reads its
                // source from there.
                string directory = _Data.RemoteInDir + "\\zip";
                string currentError = string.Empty;
                string firstError = string.Empty;
                Exception failure = null;
                for (int attempt = 0; attempt < 3; attempt++)
                {
                    try
                    {
                        Progress(1, (string)null, out cancel);
                        if (cancel)
                        {
                            _isCancel.Change(true);
                            state = EnumFinishState.CANCEL;
                            return;
                        }
                        transfer.MakeDirectory(directory);
                        Progress(2, (string)null, out cancel);
                        if (cancel)
                        {
                            _isCancel.Change(true);
                            state = EnumFinishState.CANCEL;
                            return;
                        }
                        break;
                    }
                    catch (WebException wex)
                    {
                        currentError = wex.Message;
                        var ftpResponse = wex.Response as FtpWebResponse;
                        if (ftpResponse != null)
                        {
                            using (ftpResponse)
                            {
                                currentError = ftpResponse.StatusDescription;
                            }
                        }
                        errors.Add(currentError);
                        if (string.IsNullOrEmpty(firstError)) firstError = currentError;
                        // Only the third WebException becomes a failure; earlier ones are retried.
                        // firstError keeps the first message seen across all stages for the
                        // summary.
                        if (attempt >= 2)
                        {
                            failure = new Exception(string.Format("Error creating directory \"{0}\", first error: \"{1}\", current error: \"{2}\"", directory, firstError, currentError), wex);
                            state = EnumFinishState.ABORT;
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        failure = new Exception(string.Format("Error creating directory \"{0}\", first error: \"{1}\", current error: \"{2}\"", directory, firstError, ex.Message), ex);
                        state = EnumFinishState.ABORT;
                        break;
                    }
                }

                // The FILES directory is attempted only when the zip step did not abort. FINISHED
                // is set only by its success.
                directory = _Data.RemoteInDir + "\\FILES";
                if (state != EnumFinishState.ABORT)
                {
                    for (int attempt = 0; attempt < 3; attempt++)
                    {
                        try
                        {
                            Progress(2, (string)null, out cancel);
                            if (cancel)
                            {
                                _isCancel.Change(true);
                                state = EnumFinishState.CANCEL;
                                return;
                            }
                            transfer.MakeDirectory(directory);
                            Progress(3, (string)null, out cancel);
                            if (cancel)
                            {
                                _isCancel.Change(true);
                                state = EnumFinishState.CANCEL;
                                return;
                            }
                            state = EnumFinishState.FINISHED;
                            break;
                        }
                        catch (WebException wex)
                        {
                            currentError = wex.Message;
                            var ftpResponse = wex.Response as FtpWebResponse;
                            if (ftpResponse != null)
                            {
                                using (ftpResponse)
                                {
                                    currentError = ftpResponse.StatusDescription;
                                }
                            }
                            errors.Add(currentError);
                            if (string.IsNullOrEmpty(firstError)) firstError = currentError;
                            if (attempt >= 2)
                            {
                                failure = new Exception(string.Format("Error creating directory \"{0}\", first error: \"{1}\", current error: \"{2}\"", directory, firstError, currentError), wex);
                                break;
                            }
                        }
                        catch (Exception ex)
                        {
                            failure = new Exception(string.Format("Error creating directory \"{0}\", first error: \"{1}\", current error: \"{2}\"", directory, firstError, ex.Message), ex);
                            break;
                        }
                    }
                }

                if (failure != null)
                {
                    // The collected messages are joined with " | " and a line break under the key
                    // "Errors". The upload task catches the thrown exception and aborts.
                    failure.Data.Add("Errors", string.Join(" | \r\n", errors));
                    state = EnumFinishState.ABORT;
                    throw failure;
                }
            }
            finally
            {
                RunFinishSubAction(state, subactionId);
            }
        }

        /// <summary>
        /// Forwards transporter upload progress to the current upload subaction. The cancel answer
        /// goes back to the transporter through the out parameter.
        /// </summary>
        private void Transfer_OnUploadingFiles(long Position, out bool Cancel, string Name)
        {
            Progress(_uploadSubactionId, Position, Name, null, out Cancel);
        }

        /// <summary>
        /// Asks the remote side to unzip one uploaded file. The source is the file name under
        /// "zip", joined by Path.Combine, and the destination is RemoteInDir. On success the zip is
        /// marked unpacked, and the first unpack to finish starts the main import task. Any
        /// exception records an error and raises the abort flag.
        /// </summary>
        private async Task remoteUnpackZipAsync(ZipFileContent zipFileContent)
        {
            var result = EnumFinishState.UNDEFINED;
            var Transfer = new DataTransfer.DataTransporter(_Data);
            var fileName = Path.GetFileName(zipFileContent.ZipFileName);
            var taskName = UNPACK_TASK_NAME + ": " + fileName;
            _runningTasks.Add(taskName);

            try
            {
                var requestParams = new Hashtable();
                var sourceFile = Path.Combine("zip", fileName);
                var destDir = _Data.RemoteInDir;

                requestParams.Add("Source", sourceFile);
                requestParams.Add("Destination", destDir);
                var fileSize = GetFileSize(zipFileContent.ZipFileName);
                Guid unzipActionId = Guid.Empty;
                try
                {
                    _unpackingSubactionId =  Guid.NewGuid();
                    bool cancel;
                    unzipActionId = RunNext(EnumAction.REMOTEUNPACKING.ToString() + " " + fileName, EnumActionCategory.UNPACKING, fileSize, true, EnumFinishState.UNDEFINED, out cancel);
                    if (cancel)
                    {
                        result = EnumFinishState.CANCEL;
                        _isCancel.Change(true);
                        return;
                    }
                    // result is set to ABORT just before the request, so an exception from the
                    // request finishes the subaction as ABORT. It becomes FINISHED only once the
                    // request returns.
                    result = EnumFinishState.ABORT;
                    Transfer.SendWWWRequest(DataTransfer.DataTransporter.EnumWWWAction.UnZip, requestParams);
                    result = EnumFinishState.FINISHED;
                }
                finally
                {
                    RunFinishSubAction(result, unzipActionId);
                }
                zipFileContent.IsUnpackFinished.Change(true);
                if (!_isRemoteImportTaskStarted.Change(true))
                {
                    startRemoteImportTask();
                }
            }
            catch (Exception ex)
            {
                var sourceFile = Path.GetFileName(zipFileContent.ZipFileName);
                var err = new Exception("Error unpacking ZIP file: " + sourceFile + ", Message: " + ex.Message, ex);
                _Errors.Add(err);
                _isAbortOnError.Change(true);
            }
            finally
            {
                // Runs on every path, including cancel, so the in-flight unpack count stays
                // balanced.
                _unpackingCounter.Dec();
                _runningTasks.Remove(taskName);
            }
        }

        /// <summary>
        /// Opens the remote session with a DataReceiving request and then a Login request,
        /// recording the login time in between. It then subscribes import progress and dispatches
        /// each unpacked zip's XML entries either to a direct import or to the group queue.
        /// Exceptions raise the abort flag, and finally marks this task finished.
        /// </summary>
        private async Task doMainRemoteImportTask()
        {
            _runningTasks.Add(MAIN_REMOTE_IMPORT_TASK_NAME);
            try
            {
                _isRemoteImportStarted.Change(true);
                var requestParams = new Hashtable();
                _Transfer.SendWWWRequest(DataTransfer.DataTransporter.EnumWWWAction.DataReceiving, requestParams);
                _loginTime = DateTime.Now;
                _Transfer.SendWWWRequest(DataTransfer.DataTransporter.EnumWWWAction.Login, requestParams);
                _Transfer.OnProcessingWWWRequest += _Transfer_OnProcessingImportWWWRequest;
                int unpackedZipCounter = 0;
                // The loop runs until both the export and the packing are finished and every zip
                // closed is imported. Zips that close after the inner loop has drained are picked
                // up on a later pass; the task starts after the first unpack, when a small export
                // may have finished already.
                while (!_isExportFinished.Bool || !_isZipFinished.Bool || unpackedZipCounter < _zipFilesCounter.Int)
                {
                    if (_isCancel.Bool || _isAbortOnError.Bool)
                        break;
                    if (_zipFilesForImport.IsEmpty)
                    {
                        await Task.Delay(50);
                    }
                    // Handles zips in closing order. The head of the queue is only peeked until
                    // its unpack is done, and only then dequeued, so imports follow zip order even
                    // though unpack tasks finish in any order.
                    while (unpackedZipCounter < _zipFilesCounter.Int)
                    {
                        if (_isCancel.Bool || _isAbortOnError.Bool)
                            return;
                        if (_zipFilesForImport.IsEmpty)
                        {
                            await Task.Delay(100);
                            continue;
                        }
                        ZipFileContent zipFileContent;
                        if (!_zipFilesForImport.TryPeek(out zipFileContent))
                            continue;
                        while (!zipFileContent.IsUnpackFinished.Bool)
                        {
                            if (_isCancel.Bool || _isAbortOnError.Bool)
                                return;
                            await Task.Delay(100);
                        }
                        if (!_zipFilesForImport.TryDequeue(out zipFileContent))
                            continue;
                        foreach (var xmlFile in zipFileContent.Entries)
                        {
                            var filename = Path.GetFileName(xmlFile);
                            // The indexer throws KeyNotFoundException when an entry name was not
                            // registered by registerFileForZip. The exception reaches the outer
                            // catch and aborts the run.
                            var cfgNode = _cfgNodesForFiles[xmlFile];
                            // Above one concurrent import, entries only go into the group queue
                            // and return at once. Otherwise each entry is imported and awaited
                            // here before the next, and an ABORT or error result sets the matching
                            // shared flag.
                            if (ConcurrentImportCount > 1)
                                addXmlToImportGroupsQueue(filename, cfgNode);
                            else
                            {
                                _runningImportsCounter.Inc();
                                var oneResult = await runOneRemoteImportAsync(xmlFile, cfgNode, _runningImportsCounter);
                                if (oneResult == EnumFinishState.ABORT)
                                {
                                    _isAbortOnError.Change(true);
                                }
                                else if (oneResult == EnumFinishState.FINISHED_WITH_ERROR)
                                {
                                    _isRemoteImportWithErrors.Change(true);
                                }
                            }
                            if (_isCancel.Bool || _isAbortOnError.Bool)
                                return;
                        }

                        // Counts the zip as processed once all its entries are dispatched; grouped
                        // imports from it may still be running.
                        unpackedZipCounter++;
                    }
                    if (_isCancel.Bool || _isAbortOnError.Bool)
                        break;
                }
            }
            catch (Exception ex)
            {
                _Errors.Add(ex);
                _isAbortOnError.Change(true);
            }
            finally
            {
                _isMainRemoteImportTaskFinished.Change(true);
                if (ConcurrentImportCount <= 1 || !_importGroupsTaskRun.Bool) // group import finish change _isRemoteImportFinished
                    _isRemoteImportFinished.Change(true);
                _runningTasks.Remove(MAIN_REMOTE_IMPORT_TASK_NAME);
            }
        }

        /// <summary>
        /// Only the main import task calls this, so the check and set of _importGroupsTaskRun do
        /// not race. The group task is started on the first file that is queued.
        /// </summary>
        private void addXmlToImportGroupsQueue(string xmlFile, XmlNode cfgNode)
        {
            var xmlForImport = new XmlForImport(xmlFile, cfgNode);
            _xmlGroupsForImport.Add(xmlForImport);
            if (!_importGroupsTaskRun.Bool)
            {
                _importGroupsTaskRun.Change(true);
                Task.Run(() => doRemoteImportByGroups());
            }
        }

        /// <summary>
        /// One file waiting for grouped import. GroupName comes from the node's ImportGroup
        /// attribute and is empty when the attribute is missing.
        /// </summary>
        class XmlForImport
        {
            public string XmlFileName { get; private set; }
            public XmlNode CfgNode { get; private set; }
            public string GroupName { get; private set; }

            public XmlForImport(string xmlFile, XmlNode cfgNode)
            {
                XmlFileName = xmlFile;
                CfgNode = cfgNode;
                GroupName = StaticFunctions.GetAttributeValue(cfgNode, "ImportGroup", string.Empty);
            }

            public override string ToString()
            {
                return XmlFileName;
            }
        }

        /// <summary>
        /// Files of one import group, in arrival order. The group task may still be dequeuing from
        /// it while Add appends more.
        /// </summary>
        class XmlGroupForImport : ConcurrentQueue<XmlForImport>
        {
            public string GroupName { get; private set; }

            public XmlGroupForImport(string groupName)
            {
                GroupName = groupName;
            }

            public override string ToString()
            {
                return $"ImportGroup: {GroupName}, Files: {Count}";
            }
        }

        /// <summary>
        /// Queue of groups. Consecutive files with the same non-empty group name, compared ignoring
        /// case, join the tail group held in _lastItem. Every other file starts a new group. Add
        /// and GetNext share one lock.
        /// </summary>
        class XmlGroupsQueue : ConcurrentQueue<XmlGroupForImport>
        {
            private object _locker = new object();
            private XmlGroupForImport _lastItem = null;

            /// <summary>
            /// Also counts as empty when only one group remains and it has no files. That group is
            /// kept so later files of the same name can still join it.
            /// </summary>
            public new bool IsEmpty
            {
                get
                {
                    if (base.IsEmpty) return true;
                    lock (_locker)
                    {
                        XmlGroupForImport group;
                        if (Count == 1 && TryPeek(out group))
                        {
                            if (group.IsEmpty)
                                return true;
                        }
                        return false;
                    }
                }
            }

            /// <summary>
            /// Example: A(G), B(G), C(no group), D(G) gives [G: A, B], [C], [G: D], because C's
            /// unnamed tail breaks the run. A named file whose group name differs from a lone,
            /// drained tail group first removes that group. Unnamed files always get a group of
            /// their own, so such groups hold exactly one file.
            /// </summary>
            public void Add(XmlForImport item)
            {
                lock (_locker)
                {
                    bool added = false;
                    if (!string.IsNullOrEmpty(item.GroupName))
                    {
                        var group = _lastItem;
                        if (group != null && !string.IsNullOrEmpty(group.GroupName))
                        {
                            if (string.Compare(group.GroupName, item.GroupName, true) == 0)
                            {
                                group.Enqueue(item);
                                added = true;
                            }
                            else
                            {
                                if (Count == 1 && group.IsEmpty)
                                    TryDequeue(out group);
                            }
                        }
                    }
                    if (!added)
                    {
                        var group2 = new XmlGroupForImport(item.GroupName);
                        group2.Enqueue(item);
                        Enqueue(group2);
                        _lastItem = group2;
                    }
                }
            }

            /// <summary>
            /// When the head group is empty and it is the only group with a name, it returns false
            /// and waits, since more files may still join it. Otherwise an empty head is removed
            /// and the next group is returned if it has files. A non-empty named head stays queued
            /// so later files added to it are found on the next call, while unnamed groups are
            /// removed when returned. _lastItem is cleared once the queue is empty.
            /// </summary>
            public bool GetNext(out XmlGroupForImport item)
            {
                item = null;
                lock (_locker)
                {
                    try
                    {
                        XmlGroupForImport group;
                        if (TryPeek(out group))
                        {
                            if (group.IsEmpty)
                            {
                                if (Count == 1 && !string.IsNullOrEmpty(group.GroupName))
                                {
                                    // Čekáme až bude přidán další, protože může být ve skupině 
                                    return false;
                                }
                                else
                                {
                                    if (!TryDequeue(out group))
                                        return false;
                                    if (TryPeek(out group) && !group.IsEmpty)
                                    {
                                        if (string.IsNullOrEmpty(group.GroupName))
                                        {
                                            TryDequeue(out group);
                                        }
                                        item = group;
                                        return true;
                                    }
                                    return false;
                                }
                            }
                            else
                            {
                                if (string.IsNullOrEmpty(group.GroupName))
                                {
                                    TryDequeue(out group);
                                }
                                item = group;
                                return true;
                            }
                        }
                        return false;
                    }
                    finally
                    {
                        if (Count == 0)
                            _lastItem = null;
                    }
                }
            }
        }

        /// <summary>
        /// Runs until the main import task has finished and the group queue is empty. Files inside
        /// one group are imported in parallel, and the group's tasks are all awaited before the
        /// next group starts, so groups run one after another. Exceptions raise the abort flag, and
        /// finally always marks the remote import finished.
        /// </summary>
        private async Task doRemoteImportByGroups()
        {
            _runningTasks.Add("RemoteImportByGroups");
            try
            {
                while (!_isMainRemoteImportTaskFinished.Bool || !_xmlGroupsForImport.IsEmpty)
                {
                    if (_isCancel.Bool || _isAbortOnError.Bool)
                        break;
                    if (_xmlGroupsForImport.IsEmpty)
                    {
                        await Task.Delay(10);
                    }
                    XmlGroupForImport xmlGroup = null;
                    while (_xmlGroupsForImport.GetNext(out xmlGroup))
                    {
                        // An unnamed group gets a single slot, which is enough because such groups
                        // hold one file each.
                        int maxRunningTasks = ConcurrentImportCount;
                        if (string.IsNullOrEmpty(xmlGroup.GroupName))
                            maxRunningTasks = 1; // pokud XML soubor nebude ve skupině je potřeba ho zpracovat samostatně
                        var runningTasks = new Task[maxRunningTasks];
                        for (int i = 0; i < maxRunningTasks; i++)
                            runningTasks[i] = Task.CompletedTask;
                        XmlForImport xmlForImport;
                        while (!xmlGroup.IsEmpty)
                        {
                            if (xmlGroup.TryDequeue(out xmlForImport))
                            {
                                // When the in-flight count has reached the limit, the loop waits
                                // for any slot's task to complete and then reuses the first
                                // completed slot. For example, with a limit of 3 and a group of 5
                                // files, files 1 to 3 fill the slots and file 4 waits for one of
                                // them.
                                if (_runningImportsCounter.Int >= ConcurrentImportCount)
                                    await Task.WhenAny(runningTasks);
                                var index = Array.FindIndex(runningTasks, task => task.IsCompleted || task.IsCanceled);

                                var xmlFileName = xmlForImport.XmlFileName;
                                var cfgNode = xmlForImport.CfgNode;
                                _runningImportsCounter.Inc();
                                runningTasks[index] = Task.Run(async () =>
                                {
                                    var oneResult = await runOneRemoteImportAsync(xmlFileName, cfgNode, _runningImportsCounter);
                                    if (oneResult == EnumFinishState.ABORT)
                                    {
                                        _isAbortOnError.Change(true);
                                    }
                                    else if (oneResult == EnumFinishState.FINISHED_WITH_ERROR)
                                    {
                                        _isRemoteImportWithErrors.Change(true);
                                    }
                                });
                                // After any import aborts, no further files of the group are
                                // started. The running ones are awaited before returning.
                                if (_isAbortOnError.Bool) // Pokud došlo k chybě v některé z pracujících Task a je _isAbortOnError, tak neospravedlňujeme další vytváření Task v rámci pracující skupiny
                                {
                                    await Task.WhenAll(runningTasks);
                                    return;
                                }
                            }
                        }
                        if (_runningImportsCounter.Int > 0) // Nemusí to být nutné, protože se něco nespustí
                        {
                            await Task.WhenAll(runningTasks);
                        }
                        xmlForImport = null;
                    }
                    xmlGroup = null;
                }
            }
            catch (Exception ex)
            {
                _Errors.Add(ex);
                _isAbortOnError.Change(true);
            }
            finally
            {
                // Only ends ProcessAction's wait once the grouped path itself is done, since the
                // main task leaves this flag to this task when it has started.
                _isRemoteImportFinished.Change(true);
                _runningTasks.Remove("RemoteImportByGroups");
            }
        }

        /// <summary>
        /// Opens the import subaction by looking up the node's name in the import table. A cancel
        /// skips the remote request. The finally block finishes the subaction with the result and
        /// decrements the in-flight counter that the caller incremented before the call.
        /// </summary>
        private async Task<EnumFinishState> runOneRemoteImportAsync(string xmlFile, XmlNode cfgNode, LockTypes.LockLong counter)
        {
            Guid thisImportSubactionId = StartImport(-1, cfgNode.Name);
            EnumFinishState result = EnumFinishState.UNDEFINED;
            try
            {
                if (_isCancel.Bool)
                {
                    result = EnumFinishState.CANCEL;
                    _isCancel.Change(true);
                }
                else
                    result = await callRemoteImportAsync(xmlFile, cfgNode, _Transfer, thisImportSubactionId);
                return result;
            }
            finally
            {
                RunFinishSubAction(result, thisImportSubactionId);
                if (counter != null)
                    counter.Dec();
            }
        }

        /// <summary>
        /// Sends one Import request for the node and then an ImportStatus request. The status
        /// dataset's second table becomes _Data.ErrorTable. No error rows gives FINISHED and any
        /// rows give FINISHED_WITH_ERROR, but a defined ResultState from the import call replaces
        /// either. Any exception is recorded and returns ABORT.
        /// </summary>
        private async Task<EnumFinishState> callRemoteImportAsync(string xmlFile, XmlNode node, DataTransfer.DataTransporter transporter, Guid subactionId)
        {
            var requestParams = new Hashtable();
            var isDisabled = getIsDisabledNode(node);    // check global disabled flag in configuration
            EnumFinishState result = EnumFinishState.UNDEFINED;
            if (!isDisabled)
            {
                try
                {
                    string objectType = (string)StaticFunctions.GetAttributeValue(node, "ISOBJECTTYPE", typeof(string), node.Name);
                    requestParams.Clear();
                    requestParams.Add("ISObjectType", objectType);
                    requestParams.Add("ActionName", node.Name);
                    _importingActionName = node.Name;
                    // The data file name is built from the node name, the same way ProcessAction
                    // names its export output.
                    requestParams.Add("DataFile", node.Name + ".xml");
                    requestParams.Add("Config", node);
                    if (_Data.RemotelyImportedFiles == null) _Data.RemotelyImportedFiles = new List<string>();
                    _Data.RemotelyImportedFiles.Add(node.Name + ".xml");

                    requestParams.Add("SubactionId", subactionId);
                    DataTransfer.WWWClient.AsyncImportRequestResult ret = transporter.SendWWWRequest(DataTransfer.DataTransporter.EnumWWWAction.Import, requestParams) as DataTransfer.WWWClient.AsyncImportRequestResult;

                    EnumFinishState endState = EnumFinishState.FINISHED_WITH_ERROR;

                    transporter.SendWWWRequest(DataTransfer.DataTransporter.EnumWWWAction.ImportStatus, null);

                    DataSet dsRes = transporter.ImportStatus;

                    _Data.ResultData = dsRes;
                    // Each import replaces ResultData and ErrorTable, so after several imports
                    // only the last status is kept when ProcessAction checks for errors.
                    _Data.ErrorTable = dsRes.Tables[1];
                    if (dsRes.Tables[1].Rows.Count == 0) endState = EnumFinishState.FINISHED;

                    if (ret != null && ret.ResultState.ToString() != "UNDEFINED")
                    {
                        endState = ret.ResultState;
                    }
                    result = endState;
                }
                catch (Exception err)
                {
                    var err2 = new Exception(string.Format("Error importing file: {0}, Message: {1}", xmlFile, err.Message), err);
                    _Errors.Add(err2);
                    _isAbortOnError.Change(true);
                    result = EnumFinishState.ABORT;
                }
            }
            else
            {
                // For a disabled node the export cursor is advanced and the result is NOTPOSSIBLE.
                // A node marked IsDisabled="temp" by the export is reset to false in the
                // configuration document.
                _Cursor++;
                if (getIsTempDisabledNode(node))
                {
                    StaticFunctions.SetAttributeValue(node, "IsDisabled", false);
                }
                result = EnumFinishState.NOTPOSSIBLE;
            }
            return result;
        }

        /// <summary>
        /// Applies remote import status to the matching import-table entry and reports it as
        /// progress on the given subaction. Only child nodes named after the node last sent for
        /// import are used. Missing attributes keep the entry's current value or fall back to the
        /// fixed default shown.
        /// </summary>
        public void _Transfer_OnProcessingImportWWWRequest(System.Xml.XmlNode UserData, Guid subactionId)
        {
            if (!_IsRunning)
                return;

            if (UserData == null)
                return;

            foreach (XmlNode node in UserData.ChildNodes)
            {
                if (node.Name != _importingActionName) // testování uzlu podle jména aktuální importní tabulky
                    continue;
                var item = ImportTable.Find(delegate (MainExchanger.ImportObjectTable tableItem)
                {
                    return (string.Compare(node.Name, tableItem.ConfigName, true) == 0);
                });
                if (item != null)
                {
                    item.CountForInsert = (int)(StaticFunctions.GetAttributeValue(node, "INSERTCOUNT", typeof(int), item.CountForInsert));
                    item.CountForUpdate = (int)(StaticFunctions.GetAttributeValue(node, "UPDATECOUNT", typeof(int), item.CountForUpdate));

                    item.SuccessInserted = (int)(StaticFunctions.GetAttributeValue(node, "INSERTSUCCESS", typeof(int), item.SuccessInserted));
                    item.SuccessUpdate = (int)(StaticFunctions.GetAttributeValue(node, "UPDATESUCCESS", typeof(int), item.SuccessUpdate));
                    item.SuccessDeleted = (int)(StaticFunctions.GetAttributeValue(node, "DELETED", typeof(int), 0));
                    item.FailedCount = (int)(StaticFunctions.GetAttributeValue(node, "FAILED", typeof(int), 0));

                    item.UnSuccessInserted = (int)(StaticFunctions.GetAttributeValue(node, "INSERTUNSUCCESS", typeof(int), item.UnSuccessInserted));
                    item.UnSuccessUpdate = (int)(StaticFunctions.GetAttributeValue(node, "UPDATEUNSUCCESS", typeof(int), item.UnSuccessUpdate));

                    item.Inserted = (int)(StaticFunctions.GetAttributeValue(node, "INSERTED", typeof(int), item.UnSuccessInserted));
                    item.Updated = (int)(StaticFunctions.GetAttributeValue(node, "UPDATED", typeof(int), 0));
                    item.Unchanged = (int)(StaticFunctions.GetAttributeValue(node, "UNCHANGED", typeof(int), 0));
                    item.Edited = (int)(StaticFunctions.GetAttributeValue(node, "EDITED", typeof(int), item.SuccessUpdate));
                    item.MaxProgress = (int)(StaticFunctions.GetAttributeValue(node, "MAXPROGRESS", typeof(int), int.MinValue));
                    item.Position = (int)(StaticFunctions.GetAttributeValue(node, "POSITION", typeof(int), item.Position));
                    item.State = (int)(StaticFunctions.GetAttributeValue(node, "STATE", typeof(int), 0));

                    // The reported state only decides the progress position. A defined state with
                    // unsuccessful inserts or updates becomes FINISHED_WITH_ERROR, so only a clean
                    // FINISHED shows a full bar.
                    EnumFinishState state = (EnumFinishState)item.State;
                    if (state != EnumFinishState.UNDEFINED)
                    {
                        if (item.UnSuccessInserted > 0 || item.UnSuccessUpdate > 0) state = EnumFinishState.FINISHED_WITH_ERROR;
                    }
                    MyRecordCounts myCounts = new MyRecordCounts();
                    myCounts.Current = item.Position;
                    myCounts.AddedCount = item.SuccessInserted;
                    myCounts.EditedCount = item.Edited;
                    myCounts.UnchangedCount = item.Unchanged;
                    myCounts.DeletedCount = item.SuccessDeleted;

                    // A maximum of -1 falls back to the update count. For example, MAXPROGRESS -1
                    // and UPDATECOUNT 200 give a maximum of 200, and a FINISHED state then reports
                    // position 200 of 200.
                    if (item.MaxProgress == -1 && item.CountForUpdate > 0) item.MaxProgress = item.CountForUpdate;
                    bool Cancel;
                    if (state == EnumFinishState.FINISHED)
                        Progress(subactionId, item.MaxProgress, item.MaxProgress, null, myCounts, out Cancel);
                    else
                    Progress(subactionId, item.Position, item.MaxProgress, null, myCounts, out Cancel);
                    // The cancel answer only sets the shared flag, which the import loops check
                    // before their next file.
                    if (Cancel)
                    {
                        _isCancel.Change(true);
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Record counts attached to import progress. ToString shows the current position and then,
        /// in brackets, only the counts above zero, each with its marker. For example, Current 120,
        /// Added 3, Edited 5 gives "120 (+3, ~5)", and with all counts zero it gives just "120".
        /// </summary>
        private class MyRecordCounts
        {
            public int Current { get; set; }
            public int AddedCount { get; set; }
            public int EditedCount { get; set; }
            public int DeletedCount { get; set; }
            public int UnchangedCount { get; set; }
            public int AllIgnoredCount { get; set; }
            public int FailedCount { get; set; }

            public override string ToString()
            {
                string s = string.Empty;
                string ss = string.Empty;

                s = Current.ToString();

                string separator = ", ";

                if (AddedCount > 0)
                    ss += "+" + AddedCount.ToString();
                if (EditedCount > 0)
                {
                    if (!string.IsNullOrEmpty(ss)) ss += separator;
                    ss += "~" + EditedCount.ToString();
                }
                if (DeletedCount > 0)
                {
                    if (!string.IsNullOrEmpty(ss)) ss += separator;
                    ss += "×" + DeletedCount.ToString();
                }
                if (UnchangedCount > 0)
                {
                    if (!string.IsNullOrEmpty(ss)) ss += separator;
                    ss += "=" + UnchangedCount.ToString();
                }
                if (AllIgnoredCount > 0)
                {
                    if (!string.IsNullOrEmpty(ss)) ss += separator;
                    ss += "*" + AllIgnoredCount.ToString();
                }
                int f = FailedCount;
                if (f > 0)
                {
                    if (!string.IsNullOrEmpty(ss)) ss += separator;
                    ss += "Chyby: " + f.ToString();
                }

                if (!string.IsNullOrEmpty(ss))
                {
                    ss = "(" + ss + ")";
                    s = s + " " + ss;
                }
                return s;
            }

        }

        /// <summary>
        /// One closed zip shared by the upload, unpack and import stages. IsUnpackFinished is what
        /// the import task waits on. ContentLength comes from the close event and is counted as
        /// packed XML bytes.
        /// </summary>
        class ZipFileContent
        {
            public string ZipFileName;
            public List<string> Entries = new List<string>();
            public LockTypes.LockBool IsUploadFinished = new LockTypes.LockBool(false);
            public LockTypes.LockBool IsUnpackFinished = new LockTypes.LockBool(false);
            public long ContentLength = 0;
        }

        /// <summary>
        /// Compares ignoring case and walks down the InnerException chain. A match in a wrapped
        /// inner exception, such as one inside a TargetInvocationException, therefore counts.
        /// </summary>
        private Boolean exceptionMessageContains(Exception ex, string value)
        {
            if (ex.Message != null &&
                ex.Message.ToLower().Contains(value.ToLower()))
                return true;
            else if (ex.InnerException != null)
                return exceptionMessageContains(ex.InnerException, value);
            else
                return false;
        }

        /// <summary>
        /// Creates the output directory, with long-path support taken from the user data. The zip
        /// file name is output.zip in that directory, and the configured ZipMaxSize set here is
        /// later replaced by the 1 MiB border.
        /// </summary>
        private DataPacking createDataPacking(string outputDir)
        {
            var pk = new DataPacking();

            pk.AllowLongPathNames = _Data.AllowLongPathNames;
            pk.Comprime = true;
            pk.Directory = outputDir;
            DirectoryFunctions.CreateDirectory(pk.Directory, _Data.AllowLongPathNames);
            pk.MaxSize = _Data.ConfigTable.ZipMaxSize;
            pk.ZipFile = Path.Combine(outputDir, "output.zip");

            return pk;
        }

        private void startRemoteImportTask()
        {
            // Fire-and-forget. The main import task reports its end through
            // _isMainRemoteImportTaskFinished and, when no group task has started, through
            // _isRemoteImportFinished.
            Task.Run(async () => await doMainRemoteImportTask());
        }

    }
}
