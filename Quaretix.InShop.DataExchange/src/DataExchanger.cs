/*
 * Shared enums and interfaces for the data exchange, covering how an exchange finishes, its
 * direction, action and method, the export phases, and the import and feed-export modes. The
 * canonical members come first, with implicit or explicit numbers. The alias names that follow
 * reuse those numbers, so every alias compares equal to its canonical member. The import part
 * declares a position callback, an internal interface that reads object infos and their IDs, and a
 * public reader that fetches business objects by index.
 */
using System.Collections;
using System.Collections.Generic;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.DataExchangeConfig;
using Quaretix.InShop.Misc;
using Quaretix.InShop.Modules;

namespace Quaretix.InShop.DataExchange
{
#region Define exchange part

  /// <summary>
  /// Because aliases share values, a switch cannot list an alias and its canonical member as
  /// separate cases, and the language does not fix which name ToString returns for a shared value.
  /// </summary>
  public enum EnumFinishState
  {
    UNDEFINED,
    SUCCESS,
    WITHERRORS,
    ABORT,
    SKIPPED,
    CANCELLED,
    BROKEN_LICENCE,
    /// <summary>
    /// An action or sub-action still running (the state a sub-action starts with).
    /// </summary>
    PROGRESS,
    /// <summary>
    /// The connection to the shop failed its security (the module reports Backup_server_connection_failed).
    /// </summary>
    ConnectionSecurityError,
    /// <summary>
    /// Another exchange runs already (the module reports Data_transfer_block).
    /// </summary>
    AlreadyRunningError,

    // The names the callers use for the same states.
    None = UNDEFINED, NONE = UNDEFINED, NotSet = UNDEFINED, Unknown = UNDEFINED, Undefined = UNDEFINED, fsNone = UNDEFINED,
    /// <summary>
    /// BreakWithoutError equals UNDEFINED (0), not ABORT, so it matches a state that was never set.
    /// </summary>
    BreakWithoutError = UNDEFINED,
    OK = SUCCESS, Success = SUCCESS, ESSUCCESS = SUCCESS, DONE = SUCCESS, Finished = SUCCESS, FINISHED = SUCCESS,
    Finish = SUCCESS, Completed = SUCCESS, Normal = SUCCESS, AllActionsDone = SUCCESS, ALL_SUCCESS = SUCCESS,
    /// <summary>
    /// CompletedToLocalFile counts as plain SUCCESS (1).
    /// </summary>
    FS_ALLOK = SUCCESS, CompletedToLocalFile = SUCCESS,
    WITH_ERRORS = WITHERRORS, Warning = WITHERRORS, WARNING = WITHERRORS, FINISHED_WITH_ERROR = WITHERRORS,
    FinishedWithErrors = WITHERRORS, CompleteWithErrors = WITHERRORS, CompleteWithWarnings = WITHERRORS,
    CompletedWithWarnings = WITHERRORS, SUCCESS_WITH_ERRORS = WITHERRORS, OKWithErrors = WITHERRORS,
    /// <summary>
    /// FailWarning and PartialSuccess are WITHERRORS (2), not ABORT.
    /// </summary>
    PartialSuccess = WITHERRORS, FailWarning = WITHERRORS,
    Error = ABORT, ERROR = ABORT, Fail = ABORT, FAIL = ABORT, Failed = ABORT, FAILED = ABORT, FS_FAILURE = ABORT,
    ABORTED_ERROR = ABORT, FAILCRITICAL = ABORT, FAILINTERRUPT = ABORT, BREAK = ABORT, Break = ABORT,
    Cancelled = CANCELLED, Canceled = CANCELLED, CANCELED = CANCELLED, CANCEL = CANCELLED, Cancel = CANCELLED,
    ESCANCEL = CANCELLED, Stopped = CANCELLED, USERBREAK = CANCELLED,
    /// <summary>
    /// NOACTION and NOTPOSSIBLE fall under SKIPPED (4) rather than an error state.
    /// </summary>
    Skipped = SKIPPED, Skiped = SKIPPED, SKIP = SKIPPED, FS_SKIPPED = SKIPPED, NOACTION = SKIPPED, NOTPOSSIBLE = SKIPPED,
    Progress = PROGRESS, ESDOING = PROGRESS
  }

  /// <summary>
  /// None is 0, so default(ExportPhase) is None.
  /// </summary>
  public enum ExportPhase
  {
    None,
    ExportData,
    Transform,
    ReplaceDomain,
    SplitFile
  } 

  /// <summary>
  /// UNDEFINED gets 3, after the three directions.
  /// </summary>
  public enum EnumExchangeDirect
  {
    UPLOAD,
    DOWNLOAD,
    SYNCHRONISATION,
    /// <summary>
    /// No direction (the exchange module's templates then mark nothing as upload or download).
    /// </summary>
    UNDEFINED,
    Upload = UPLOAD, Download = DOWNLOAD
  }

  /// <summary>
  /// With no explicit values, default(EnumExchangeAction) is EXPORTDATAFROMDB (0).
  /// </summary>
  public enum EnumExchangeAction
  {
    EXPORTDATAFROMDB,
    UPLOADDATA,
    EXPORTFILESFROMDB,
    UPLOADFILES,
    IMPORTDATA
  }
  
  public enum EnumExchangeMethod
  {
    SYNCHRONISATION,
    UPLOADTOSERVERFROMDB,
    DOWNLOADFROMSERVERTODB,
    TESTCONNECTION,
    ONLYEXPORT,
    ONLYIMPORT,
    COMPLETEMAILING,
    SENDNEWMAILING,
    MAILINGCONFIG,
    DATATRANSFORMATION,
    DOWNLOADPAGES,
    IMPORTFROMESTOINSHOP,
    EXPORTFROMINSHOPTOES,
    /// <summary>
    /// EXPORTFROMINSHOPTOES is 12 and DATACHECK is set to 14, so 13 has no name. The members after
    /// it count on from 15 to DOWNLOADORDER at 26. Inserting members anywhere before the end
    /// renumbers every later member.
    /// </summary>
    DATACHECK = 14,
    UPLOADAUCTIONS,
    DOWNLOADAUCTIONS,
    UPLOAD_STORE,
    FILLDEMODATA,
    TESTFTP,
    DOWNLOADPASSWORDHASHES,
    CREATEDELIVERINGPARCELSFORORDERS,
    UPLOADDELIVERINGPARCELS,
    CANCELDELIVERINGPARCELSFORORDERS,
    UPLOADANDORDERPARCELSETS,
    CANCELDELIVERINGPARCEL,
    DOWNLOADORDER,
    /// <summary>
    /// UNKNOWN is pinned at 1000, well above the implicit run, so adding methods after
    /// DOWNLOADORDER does not collide with it.
    /// </summary>
    UNKNOWN = 1000,

    // The names MainExchanger uses for the same methods.
    DataSynchronisation = SYNCHRONISATION, UploadToRemote = UPLOADTOSERVERFROMDB, DownloadFromRemote = DOWNLOADFROMSERVERTODB,
    TestConnection = TESTCONNECTION, LocalExportAction = ONLYEXPORT, LocalImportToDBAction = ONLYIMPORT,
    CompleteMalling = COMPLETEMAILING, NewMailingToServer = SENDNEWMAILING, SendMailingConfig = MAILINGCONFIG,
    DataTransformation = DATATRANSFORMATION, DownloadPageContents = DOWNLOADPAGES, ImportFromESToInshop = IMPORTFROMESTOINSHOP,
    ExportFromInShopFromES = EXPORTFROMINSHOPTOES, ServerDataConsistencyCheck = DATACHECK, UploadAuctions = UPLOADAUCTIONS,
    DownloadAuctions = DOWNLOADAUCTIONS, UploadStoreToServer = UPLOAD_STORE, FillDemoData = FILLDEMODATA, TestFTP = TESTFTP,
    DownloadPasswordHashes = DOWNLOADPASSWORDHASHES, CreateDeliveringParcels = CREATEDELIVERINGPARCELSFORORDERS,
    UploadDeliveringParcels = UPLOADDELIVERINGPARCELS, CancelDeliveringParcels = CANCELDELIVERINGPARCELSFORORDERS,
    UploadAndOrderDeliveringParcelSets = UPLOADANDORDERPARCELSETS, CancelDeliveringParcel = CANCELDELIVERINGPARCEL,
    DownloadOrder = DOWNLOADORDER
  }
#endregion

  #region Import part
  #region Interfaces

  public delegate void ReadIdentities(int position);

  internal interface IImportItems
  {

    List<BaseObjectInfo> BaseObjectInfos { get; }
    Hashtable IDs { get; }
    event ReadIdentities OnReadIdentities;
    void ReadObjectInfo(DuplicateXmlRecordMergeMode mergeMode);
    System.Threading.Tasks.Task ReadObjectInfoAsync(DuplicateXmlRecordMergeMode mergeMode);
  }

  /// <summary>
  /// Items are addressed by int index alongside Count, and both GetObject and Count have
  /// Task-returning counterparts.
  /// </summary>
  public interface IObjectReader
  {
    BaseBusinessObject GetObject(int index);

    System.Threading.Tasks.Task<BaseBusinessObject> GetObjectAsync(int index);

    List<DefaultProps> DefaultProps { get; set; }

    int Count { get; }

    System.Threading.Tasks.Task<int> GetCountAsync();

    void ChangeExchangeConfig(Exporter.ExportConfigEventArgs args);

    void ClearItemFromMemory(int index);

    BasicCollection Collection { get; }
  }
  #endregion

  /// <summary>
  /// UNDEFINED is -1, so an unset default(EnumImportMode) is ALL (0), not UNDEFINED.
  /// </summary>
  public enum EnumImportMode
  {
    UNDEFINED = -1,
    ALL = 0,
    CHANGES = 1,
    INSERT = 2
  }
  #endregion

  /// <summary>
  /// NORMAL is 0 and therefore the default.
  /// </summary>
  public enum EnumFeedExportMode
  {
    NORMAL,
    CONTINUE
  }
}
