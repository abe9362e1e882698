/*
 * Exports files stored in the database, mostly pictures, and uploads them to a remote server as
 * zip archives, which the server is then asked to unpack. ProcessAction can first rebuild the
 * picture list from products, then picks one of two paths. The step-by-step path writes every file
 * into a local folder, packs the folder, creates the remote directories, uploads everything, and
 * sends a login and an unpack request. The concurrent path streams each file into zip parts and
 * starts a background upload-and-unpack task as each part closes; those tasks run one at a time
 * behind a lock and report failures through a shared error bag and break flag that the export loop
 * checks.
 */
using System;
using System.IO;

using System.Xml;

using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;

using System.Threading.Tasks;

using System.Threading;


using System.Data;


using System.Data.Common;
using System.Data.SqlClient;

using Quaretix.InShop.Misc;
using Quaretix.InShop.Misc.LockTypes;
using Quaretix.InShop.Misc.FileLog;

using Quaretix.InShop.Modules;

using Quaretix.InShop.BusinessLayer;

using Quaretix.InShop.DataTransfer;

using Win32 = System.IO.Win32;

namespace Quaretix.InShop.DataExchange
{
    /// <summary>
    /// Export action built on BaseExchangeAction. Progress, cancellation and sub-action bookkeeping
    /// go through the base class's Next, RunNext, Progress and RunFinishSubAction calls, and
    /// through the upload and packing events this class subscribes to.
    /// </summary>
    public class DBFileExportAction : BaseExchangeAction
    {

        /// <summary>
        /// Base type for per-file export failures. Both export loops catch this type, log it with
        /// file details and carry on with the next file, while any other exception type is wrapped
        /// and rethrown, which ends the whole action.
        /// </summary>
        public class FileExportException : Exception
        {
            public FileExportException(string Message) : base(Message) { }
            public FileExportException(string Message, Exception InnerException) : base(Message, InnerException) { }
        }

        /// <summary>
        /// Holds the stored file's GUID; the message text is a format template whose {0} is
        /// replaced by that GUID.
        /// </summary>
        public class SQLFSException : FileExportException
        {
            public readonly string GUID;
            public SQLFSException(string GUID, string Message) : base(String.Format(Message, GUID)) { this.GUID = GUID; }
        }
        public class FileNotFoundInSQLFSException : SQLFSException
        {
            /// <summary>
            /// Thrown when the size query for the GUID returns no row.
            /// </summary>
            public FileNotFoundInSQLFSException(string GUID) : base(GUID, "Soubor {0} nebyl v databázi nalezen!") { }
        }
        public class FileContentNullInSQLFSException : SQLFSException
        {
            /// <summary>
            /// Declared for a null content column; the readers below log and return -1 in that case
            /// instead of throwing it.
            /// </summary>
            public FileContentNullInSQLFSException(string GUID) : base(GUID, "Nepodařilo se přečíst obsah souboru {0}, hodnota je NULL!") { }
        }
        public class FileSizeNullInSQLFSException : SQLFSException
        {
            /// <summary>
            /// Thrown when the row exists but its size column is NULL.
            /// </summary>
            public FileSizeNullInSQLFSException(string GUID) : base(GUID, "Nepodařilo se přečíst velikost souboru {0}, hodnota je NULL!") { }
        }
        public class InvalidFileSizeInSQLFSException : SQLFSException
        {
            public readonly int FileSize;
            /// <summary>
            /// The size is concatenated into the template before String.Format runs, so only {0}
            /// remains to be filled with the GUID.
            /// </summary>
            public InvalidFileSizeInSQLFSException(string GUID, int FileSize) : base(GUID, "Soubor {0} hlásí neplatnou velikost souboru " + FileSize + " B!") { this.FileSize = FileSize; }
        }

        /// <summary>
        /// Raised when the built local path fails the Win32 path check; the inner exception carries
        /// the reason that check reported.
        /// </summary>
        public class InvalidPathException : FileExportException
        {
            public readonly string Path;
            public InvalidPathException(string Path, Exception InnerException) : base("Invalid Path: " + Path, InnerException) { this.Path = Path; }
        }

        /// <summary>Ať uživatel konfiguruje jaký Action chce</summary>
        public bool UploadWithExportEnabled { get; set; } = false;

        /// <summary>
        /// Set when an upload fails while ContinueOnFilesUploadError is off. The export loop and
        /// the waiting upload tasks both read it and stop early, so it is shared across threads and
        /// held in a lock wrapper.
        /// </summary>
        private LockBool _IsBreakOnError = new LockBool(false);
        protected UserData _UserData;
        protected BusinessCore _Core;
        protected DataTransporter _Transfer;

        /// <summary>
        /// Created only when OutputDir is set, so every use goes through a null-conditional call.
        /// </summary>
        private FileLog _fileLog;

        /// <summary>
        /// Assigned to _Count in Load. It matches the six sub-actions the step-by-step path can
        /// start: export, packing, remote directories, upload, login and unpacking.
        /// </summary>
        private const int MAX_STEPS = 6;

        public bool CreateDirectories { get; internal set; } = true;

        /// <summary>
        /// Export list of picture, which are used in products, for creating our own product's picture suggestion
        /// </summary>
        public bool CreateProductPicturesListEnabled { get; set; } = false;

        private const byte MAX_CONCURRENT_UPLOADS = 1;
        private const int MAX_UPLOAD_ATTEMPTS = 5;
        /// <summary>
        /// Switches the transfer event handlers from per-action progress to cumulative byte
        /// progress for the concurrent path.
        /// </summary>
        private bool _uploadingConcurrently = false;
        /// <summary>
        /// Collects exceptions from background upload tasks; it is a concurrent bag because several
        /// tasks and the export loop touch it.
        /// </summary>
        private ConcurrentBag<Exception> _uploadErrorList;
        /// <summary>
        /// Wait handles are kept in groups of at most 64, because WaitHandle.WaitAll accepts no
        /// more than 64 handles per call; _uploadEvents is the group currently being filled.
        /// </summary>
        private List<List<EventWaitHandle>> _uploadEventsLists = new List<List<EventWaitHandle>>();
        private List<EventWaitHandle> _uploadEvents;
        /// <summary>
        /// Paths of zip parts already closed and handed to upload.
        /// </summary>
        private List<string> _zipFiles = new List<string>();
        /// <summary>
        /// Sum of the sizes of all closed zip parts, used as the total for concurrent upload
        /// progress. It grows as new parts close.
        /// </summary>
        private long _allZipFilesSize = 0;
        /// <summary>
        /// Bytes of zip parts already uploaded in full; together with the current file's position
        /// it gives cumulative progress.
        /// </summary>
        private LockLong _successSendBytes = new LockLong(0);
        private Guid _uploadSubactionId;

        /// <summary>
        /// Wires the transfer events before any upload can start. When an output directory is
        /// configured, it opens a log file there whose name carries the start timestamp.
        /// </summary>
        public DBFileExportAction(UserData userData, BusinessCore Core)
        {
            _UserData = userData;
            _Core = Core;
            _Transfer = new DataTransporter(_UserData);
            _Transfer.OnInitUploadFiles += new DataTransporter.InitUploadFiles(_Transfer_OnInitUploadFiles);
            _Transfer.OnUploadingFiles += new DataTransporter.UploadingFiles(_Transfer_OnUploadingFiles);
            if (!string.IsNullOrEmpty(_UserData.OutputDir))
                _fileLog = new FileLog(
                    System.IO.Path.Combine(_UserData.OutputDir, "ExportLog_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".log"),
                    10,
                    LoggingPriority.Nothing,
                    1000
                );
        }

        /// <summary>
        /// Fires when a bulk upload begins. On the step-by-step path it opens the UPLOADDATA
        /// sub-action with the file count. On the concurrent path that sub-action was already
        /// opened in ProcessConcurrently, so nothing is done here.
        /// </summary>
        public void _Transfer_OnInitUploadFiles(long Count)
        {
            if(!_uploadingConcurrently)
                RunNext(EnumAction.UPLOADDATA.ToString(), Count, true, EnumFinishState.Success, out this._Cancel);
        }

        /// <summary>
        /// Every call refreshes the last-progress time that the upload wait loop uses for its
        /// 60-minute timeout. In concurrent mode, progress is reported as completed bytes plus the
        /// current position against the total of all closed parts; for example, 30 MB already sent
        /// plus 5 MB into the current part reports 35 MB.
        /// </summary>
        public void _Transfer_OnUploadingFiles(long Position, out bool Cancel, string Name)
        {
            _uploadProgressTime.DateTime = DateTime.Now;
            if(!_uploadingConcurrently)
                Progress(Position, Name, out this._Cancel);
            else
                Progress(_uploadSubactionId,_successSendBytes.Long + Position, _allZipFilesSize, Name, null, out this._Cancel);
            // Hands the cancellation state back to the transfer so that it can stop mid-file.
            Cancel = this._Cancel;
        }

        /// <summary>
        /// Sets the total step count before the base load runs.
        /// </summary>
        protected override void Load()
        {
            _Count = MAX_STEPS;
            base.Load();
        }

        /// <summary>
        /// Lets subclasses run the base load without the step count this class sets.
        /// </summary>
        protected void BaseLoad()
        {
            base.Load();
        }

        /// <summary>
        /// Wraps a failed file's exception in a new one whose Data holds the list size, the index
        /// and the PictureInfo fields, so the protocol entry identifies the file. Entries of the
        /// inner exception's Data are copied into the passed exception's Data, which the wrapper
        /// holds as its InnerException.
        /// </summary>
        protected Exception PrepareException(List<PictureInfo> Files, int i, Exception ex)
        {
            Exception e = new Exception("Export picture failed.", ex);
            e.Data.Add("_Files.Count", Files.Count.ToString());
            e.Data.Add("i", i.ToString());
            e.Data.Add("File.ExternalID", Files[i].ExternalID);
            e.Data.Add("File.ObjectDef", Files[i].ObjectDef);
            e.Data.Add("File.Path", Files[i].Path);
            e.Data.Add("File.PictureID", Files[i].PictureID);
            e.Data.Add("File.Property", Files[i].Property);
            e.Data.Add("File.PropertyInPath", Files[i].PropertyInPath.ToString());
            e.Data.Add("File.ThubsEnabled", Files[i].ThubsEnabled.ToString());
            if(ex.InnerException != null)
                foreach (object o in ex.InnerException.Data.Keys)
                {
                    if(ex.InnerException.Data[o] != null)
                        ex.Data.Add("InnerException." + o.ToString(), ex.InnerException.Data[o].ToString());
                }
            return e;
        }

        /// <summary>
        /// Runs the optional picture-list rebuild, then either the concurrent or the step-by-step
        /// path, then flushes and disposes the log. A non-success result from the list rebuild
        /// returns at once, so no export runs on a partial list.
        /// </summary>
        protected override EnumFinishState ProcessAction()
        {
            EnumFinishState result = EnumFinishState.Progress;

            if (CreateProductPicturesListEnabled)
            {
                result = doExportProductPicturesList();
                if (result != EnumFinishState.Success)
                    return result;
            }

            bool only_sequetional_process = false;

            // only_sequetional_process is false here, so the concurrent path runs only when both
            // UploadWithExportEnabled and the user's UploadFilesConcurrently setting are on.
            if (UploadWithExportEnabled && (only_sequetional_process || _UserData.UploadFilesConcurrently))
            {
                _fileLog?.Write("ProcessConcurrently");
                result = this.ProcessConcurrently();
            }
            else
            {
                _fileLog?.Write("ProcessStepByStep");
                result = this.ProcessStepByStep();
            }
            bool exportOnlyInfos = false;
            if (exportOnlyInfos) // Exportuje pouze informace
            {
                this.savePictureInfos(string.Empty);
            }

            // The log is closed at the end of each run, since the file writer would otherwise hold
            // the log open.
            if (_fileLog != null)
            {
                _fileLog.Flush();
                _fileLog.Dispose(true);
            }

            return result;
        }

        /// <summary>
        /// Writes fileinfos.xml into OutputDir with one FILE element per stored file, skipping web
        /// references, and each path built from the given target directory.
        /// </summary>
        private void savePictureInfos(string targetDir)
        {
            List<PictureInfo> _Files = _UserData.DBFileInfos as List<PictureInfo>;

            XmlDocument xDoc = new XmlDocument();
            XmlNode newNode = xDoc.CreateElement("LIST");
            xDoc.AppendChild(newNode);

            // The list must be a List<PictureInfo>; the as cast yields null for any other type.
            foreach (PictureInfo info in _Files)
            {
                if (!info.IsWebRef)
                {
                    XmlNode fileNode = xDoc.CreateElement("FILE");
                    savePictureInfo(info, fileNode, targetDir);
                    newNode.AppendChild(fileNode);
                }
            }
            var tdir = _UserData.OutputDir;
            var fpath = Path.Combine(tdir, "fileinfos.xml");
            xDoc.Save(fpath);
        }

        /// <summary>
        /// Builds the target path as targetDir\ObjectDef[\Property]\Path. The Property level is
        /// included only when PropertyInPath is set.
        /// </summary>
        private void savePictureInfo(PictureInfo info, XmlNode node, string targetDir)
        {
            XmlDocument doc = node.OwnerDocument;

            string fPath = targetDir;
            fPath = Path.Combine(fPath, info.ObjectDef);
            if (info.PropertyInPath)
                fPath = Path.Combine(fPath, info.Property);
            fPath = Path.Combine(fPath, info.Path);

            XmlNode xNode = doc.CreateElement("Path");
            xNode.InnerText = fPath;
            node.AppendChild(xNode);

            xNode = doc.CreateElement("Name");
            xNode.InnerText = info.Path;
            node.AppendChild(xNode);

            xNode = doc.CreateElement("ExternalID");
            xNode.InnerText = info.ExternalID;
            node.AppendChild(xNode);

            xNode = doc.CreateElement("ISObjectType");
            xNode.InnerText = info.IDISObjectType.ToString();
            node.AppendChild(xNode);

            xNode = doc.CreateElement("Property");
            xNode.InnerText = info.Property;
            node.AppendChild(xNode);

            // The node is appended here and again by the caller. XmlNode.AppendChild moves a node
            // that is already in the tree, so each FILE element ends up once under LIST.
            doc.DocumentElement.AppendChild(node);
        }

        /// <summary>
        /// Rebuilds _UserData.DBFileInfos from product pictures, with one progress step per
        /// product. The finally block closes the sub-action with the final state on every exit. If
        /// the constructor or the filter throws before Next runs, it closes it with Guid.Empty.
        /// </summary>
        private EnumFinishState doExportProductPicturesList()
        {
            Guid localGuid = Guid.Empty;
            EnumFinishState localResult = EnumFinishState.Failed;
            try
            {
                var products = new ProductCollection(_Core, "ChangedProducts");

                // In Update mode only products that are changed and not yet sent are scanned;
                // otherwise the whole collection is.
                if (_UserData.ExchangeMode == EnumExchangeMode.Update)// Update
                {
                    products.setBoolFilterCondition("IsChangedAndNotSend", true);
                }

                localGuid = Next(EnumAction.EXPORTPICTURESLIST.ToString(), products.Count, EnumFinishState.Progress, out this._Cancel);

                List<PictureInfo> pictures = new List<PictureInfo>();
                localResult = EnumFinishState.Success;
                for (int i = 0; i < products.Count; i++)
                {
                    var item = products[i] as Product;
                    Progress(localGuid, i, null, null, out bool cancel);
                    // On cancel the loop stops, but the pictures gathered so far are still stored
                    // below and Canceled is returned.
                    if (cancel)
                    {
                        localResult = EnumFinishState.Canceled;
                        break;
                    }
                    // Products with neither a picture ID nor a thumbnail ID add nothing.
                    if (!string.IsNullOrEmpty(item.IDPicture) || !string.IsNullOrEmpty(item.IDThumbnail))
                    {
                        pictures.AddRange(item.GetPictureInfos(EnumPictureInfoSource.ProductPictures));
                    }
                }

                // Replaces the previous list outright, so the export paths see only these product
                // pictures.
                _UserData.DBFileInfos = pictures;

                return localResult;
            }
            catch (Exception ex)
            {

                Protocol.WriteException(ex);
                localResult = EnumFinishState.Failed;
            }
            finally
            {
                RunFinishSubAction(localResult, localGuid);
            }
            return localResult;
        }
        /// <summary>
        /// Sequential export. Every file is written under OutputDir\FILES\FILES, the folder is
        /// packed into zip parts, remote directories are created, and all parts are sent. Then a
        /// login request and an UNPACK request for the remote FILES folder follow. Each stage
        /// checks Cancel before the next begins.
        /// </summary>
        private EnumFinishState ProcessStepByStep()
        {
            _fileLog?.Write("ProcesStepByStep running . . . ");
            List<PictureInfo> _Files = _UserData.DBFileInfos as List<PictureInfo>;

            Next(EnumAction.EXPORTPICTURESFROMDB.ToString(), _Files.Count, EnumFinishState.Progress, out this._Cancel);
            if (Cancel)
                return EnumFinishState.Canceled;

            string fileName = null;
            var onlyError = false;

            _fileLog?.Write($"Export Setting: OnlyChangesFiles={this._UserData.OnlyChangedFiles}; ExchangeMode={this._UserData.ExchangeMode}; UploadFilesConcurrently={this._UserData.UploadFilesConcurrently}");

            // A FileExportException marks only this file as failed and the loop goes on. Any other
            // exception is wrapped with file details and aborts the action.
            for (var i = 0; i < _Files.Count; i++)
            {
                try
                {
                    fileName = SaveFile(_Files, i);
                    if (Cancel)
                        return EnumFinishState.Canceled;
                }
                catch (FileExportException ex_Export)
                {
                    if (Protocol != null)
                    {
                        Exception exx = PrepareException(_Files, i, ex_Export);
                        Protocol.WriteException(exx);
                    }
                    onlyError = true;
                }
                catch (Exception ex)
                {
                    Exception exx = PrepareException(_Files, i, ex);
                    throw exx;
                }
            }

            // The file loop can allocate large chunk buffers for big files; a collection is forced
            // before packing starts.
            GC.Collect();

            // Closes the export sub-action, marking it Error if any single file failed.
            if (onlyError)
                RunFinishSubAction(EnumFinishState.Error);
            else
                RunFinishSubAction(EnumFinishState.Success);

            var fspath = Path.Combine(_UserData.OutputDir, "FILES");
            if (Cancel)
                return EnumFinishState.Canceled;
            // Packing opens its own sub-action from the first packing_OnOperation callback, so the
            // finish call below closes the packing sub-action.
            var _length = PackingData(fspath);

            RunFinishSubAction(EnumFinishState.Success);

            // Default remote target when directories are not created; MakeDirectories returns the
            // same RemoteInDir\FILES path.
            var target = _UserData.RemoteInDir + @"\FILES";
            if (CreateDirectories)
            {
                Next(EnumAction.REMOTEMAKEDIRECTORY.ToString(), 2, EnumFinishState.Success, out this._Cancel);
                target = MakeDirectories();
                RunFinishSubAction(EnumFinishState.Success);

                if (Cancel)
                    return EnumFinishState.Canceled;
            }

            List<Exception> exceptions = null;
            // Sends every zip part from the local FILES folder. The UPLOADDATA sub-action is
            // opened by the OnInitUploadFiles handler during this call and closed by the finish
            // call that follows, with Error when sending reports failure.
            if (_Transfer.SendFiles(fspath,target,
                _UserData.ContinueOnFilesUploadError,
                out exceptions))
                RunFinishSubAction(EnumFinishState.Success);
            else
            {
                if (exceptions != null)
                {
                    foreach (var e in exceptions)
                        Protocol.WriteException(e);
                }
                RunFinishSubAction(EnumFinishState.Error);
            }

            // The server is sent a login request before the unpack request; the upload phase
            // itself does not depend on it.
            Next(EnumAction.LOGIN.ToString(), 1, EnumFinishState.Success, out this._Cancel);
            if (Cancel)
                return EnumFinishState.Canceled;
            _Transfer.SendWWWRequest(DataTransporter.EnumWWWAction.LOGIN, null);
            RunFinishSubAction(EnumFinishState.Success);

            var parameters = new Hashtable();

            // The source is the remote FILES folder relative to the server's input directory; the
            // destination is left empty.
            parameters.Add("Source", _UserData.RemoteInDir + @"\FILES");
            parameters.Add("Destination", string.Empty);


            // The unpacking sub-action is sized by the byte length returned from packing.
            Next(EnumAction.UNPACKING.ToString(), EnumActionCategory.UNPACKING, _length,true, EnumFinishState.Success, out this._Cancel);
            if (Cancel)
                return EnumFinishState.Canceled;
            _Transfer.SendWWWRequest(DataTransporter.EnumWWWAction.UNPACK, parameters);
            RunFinishSubAction(EnumFinishState.Success);

            _fileLog?.Write("ProcessStepByStep done.");

            return EnumFinishState.Success;
        }

        /// <summary>
        /// Concurrent export. Remote directories are created first, because uploads begin while
        /// export is still running. Each file is read from the database into memory and added to
        /// the current zip part. When a part closes, PackingConcurrently_OnZipFileClosed starts its
        /// upload. After the loop, the method waits for every upload handle and then derives the
        /// final state from local errors and upload errors.
        /// </summary>
        private EnumFinishState ProcessConcurrently()
        {
            _fileLog?.Write("ProcessConcurrently running . . . ");
            _uploadingConcurrently = true;

            List<PictureInfo> _Files = _UserData.DBFileInfos as List<PictureInfo>;
            
            _fileLog?.Write($"Export Setting: OnlyChangesFiles={this._UserData.OnlyChangedFiles}; ExchangeMode={this._UserData.ExchangeMode}; UploadFilesConcurrently={this._UserData.UploadFilesConcurrently}");

            if (this.CreateDirectories)
            {
                Next(EnumAction.REMOTEMAKEDIRECTORY.ToString(), 2, EnumFinishState.Success, out this._Cancel);
                var dir = MakeDirectories();
                RunFinishSubAction(EnumFinishState.Success);

                if (Cancel)
                    return EnumFinishState.Canceled;
            }

            // Opens two sub-actions that run side by side: export per file, and upload with an
            // unknown count (-1) reported in bytes.
            var guid = Next(EnumAction.EXPORTPICTURESFROMDB.ToString(), EnumActionCategory.EXPORT, _Files.Count, false, EnumFinishState.Progress, out this._Cancel);
            _uploadSubactionId = RunNext(EnumAction.UPLOADDATA.ToString(), -1, true, EnumFinishState.Progress, out this._Cancel);

            this.CurrentGuid = guid;

            if (Cancel)
                return EnumFinishState.Canceled;

            var onlyError = false;

            string fileName = null;

            var fspath = Path.Combine(_UserData.OutputDir, "FILES");

            // Uses the same packing setup as the sequential path, but fills zip parts from memory
            // instead of packing a folder.
            var packing = this.createDataPacking(fspath);

            packing.OnZipFileClosed += PackingConcurrently_OnZipFileClosed;
            _uploadErrorList = new ConcurrentBag<Exception>();
            _uploadEvents = new List<EventWaitHandle>();
            _uploadEventsLists.Add(_uploadEvents);
            bool allFilesWasAdded = false;
            // Part numbering starts at 0; AddDataToZipStream advances part and the running size
            // and returns the zip stream to use next, which may be a new part once MaxSize is
            // reached.
            DataPacking.ZipOutputStreamFile currentZipFile = packing.CreateZipOutputStream(0);
            try
            {

                int part = 0;
                long zip_size_sum = 0;
                // This is the root SaveDBFileToStream builds paths under, OutputDir\FILES\FILES;
                // stripping it gives the entry name inside the zip.
                string size_fspath = System.IO.Path.Combine(fspath, "FILES");
                for (var i = 0; i < _Files.Count; i++)
                {
                    try
                    {
                        using (var ms = new MemoryStream())
                        {
                            var pictureInfo = _Files[i];
                            // např. při exportu inzerátů některé inzeráty zůstanou ve stavu Zrušeno, aniž by kdy byl na serveru vygenerován obrázek - pak nemohou být do zip souborů přiřazeny
                            if (string.IsNullOrEmpty(pictureInfo.PictureID))
                                continue;
                            fileName = SaveDBFileToStream(pictureInfo, i, false, ms);
                            if (Cancel)
                                return EnumFinishState.Canceled;

                            // An empty name means the file was skipped as unchanged or is a web
                            // reference; nothing goes into the zip for it.
                            if (!string.IsNullOrEmpty(fileName))
                            {
                                var filePathForAddZipFile = fileName;
                                // The comparison ignores case. For example,
                                // C:\out\FILES\FILES\Product\a.jpg becomes the zip entry
                                // Product\a.jpg once the root and the leading separator are
                                // removed.
                                if (filePathForAddZipFile.ToLower().StartsWith(size_fspath.ToLower()))
                                {
                                    filePathForAddZipFile = filePathForAddZipFile.Substring(size_fspath.Length);
                                    if (filePathForAddZipFile.StartsWith("/") || filePathForAddZipFile.StartsWith("\\"))
                                        filePathForAddZipFile = filePathForAddZipFile.Substring(1);
                                }
                                currentZipFile = packing.AddDataToZipStream(ms.ToArray(), filePathForAddZipFile, ref part, ref zip_size_sum, currentZipFile);
                                Progress(i, pictureInfo.Path, out this._Cancel);
                                if (Cancel)
                                    return EnumFinishState.Canceled;

                                // An upload task failed and errors must not be ignored; stopping
                                // here keeps further parts from being built, and the flag makes
                                // waiting tasks give up.
                                if (_uploadErrorList.Count > 0 && !_UserData.ContinueOnFilesUploadError)
                                {
                                    _IsBreakOnError.Change(true);
                                    break;
                                }
                            }
                        }
                    }
                    catch (FileExportException ex_Export)
                    {
                        if (Protocol != null)
                        {
                            Exception exx = this.PrepareException(_Files, i, ex_Export);
                            Protocol.WriteException(exx);
                        }
                        onlyError = true;
                    }
                    catch (Exception ex)
                    {
                        onlyError = true;
                        Exception exx = this.PrepareException(_Files, i, ex);
                        throw exx;
                    }
                }

                // Reached only when the loop runs to its end or breaks on an upload error. Returns
                // and rethrows skip it, and the finally block then drops the close handler so that
                // the last part is not uploaded.
                allFilesWasAdded = true;
            }
            finally
            {
                if(currentZipFile != null)
                {
                    if(this.Cancel || !allFilesWasAdded)
                        packing.OnZipFileClosed -= this.PackingConcurrently_OnZipFileClosed; // Closing zip file is no more notifying
                    // Closing the last part raises OnZipFileClosed while the handler is still
                    // attached, which starts the upload of that final part.
                    packing.CloseZipOutputStream(currentZipFile);
                }
                
            }

            // The export sub-action is closed here only when the loop finished. Canceled is used
            // when it stopped on an upload error, so that state is distinct from per-file export
            // errors.
            if (allFilesWasAdded)
            {
                if(this._IsBreakOnError.Bool)
                    RunFinishSubAction(EnumFinishState.Canceled, guid);
                else if(onlyError)
                    RunFinishSubAction(EnumFinishState.Error, guid);
                else
                    RunFinishSubAction(EnumFinishState.Success, guid);
            }
            
            // Blocks until every started upload task, and every part whose upload was not started,
            // has set its handle. The handles are waited on group by group so that no call exceeds
            // 64 handles.
            foreach (var uploadEventList in this._uploadEventsLists)
            {
                if (uploadEventList != null && uploadEventList.Count > 0)
                {
                    var uploadEvents = uploadEventList.ToArray();
                    WaitHandle[] waitHandles = uploadEvents;
                    WaitHandle.WaitAll(waitHandles);
                }
            }
            // Starts as Failed, so with upload errors and the break flag set the upload sub-action
            // closes as Failed. Errors without the flag give Error, and no errors give Success.
            var finish_state = EnumFinishState.Failed; 
            if (this._uploadErrorList.Count > 0)
            {
                if(!this._IsBreakOnError.Bool)
                    finish_state = EnumFinishState.Error;
                foreach (var e in this._uploadErrorList.ToArray())
                    Protocol.WriteException(e);
            }
            else
                finish_state = EnumFinishState.Success;
            RunFinishSubAction(finish_state, this._uploadSubactionId);

            if (Cancel)
                return EnumFinishState.Canceled;

            _fileLog?.Write("ProcessConcurrently done.");

            // Upload errors with ContinueOnFilesUploadError off fail the whole action. Otherwise
            // any file or upload error gives Error.
            if (this._uploadErrorList.Count > 0 && !this._UserData.ContinueOnFilesUploadError)
                return EnumFinishState.Failed;

            if (onlyError || this._uploadErrorList.Count > 0)
                return EnumFinishState.Error;

            return EnumFinishState.Success;
        }

        /// <summary>
        /// Called by the packer each time a zip part is closed. It records the part, adds its size
        /// to the progress total, registers a wait handle, and starts a background
        /// upload-and-unpack task unless the action is canceled or breaking on error.
        /// </summary>
        private void PackingConcurrently_OnZipFileClosed(object sender, FileEventArgs e)
        {
            string source = e.FileName;

            if (this._zipFiles.IndexOf(source) >= 0)
            {
                // To by se v této souběžné variantě nemělo stát --- není již nutné
            }
            this._zipFiles.Add(source);

            FileInfo fileInfo = new FileInfo(source);
            _allZipFilesSize += fileInfo.Length;

            var target = _UserData.RemoteInDir + @"\FILES";

            bool wasThreadStarted = false;
            ManualResetEvent syncHandle = null;
            try
            {
                if (_uploadEvents != null)
                {
                    syncHandle = new ManualResetEvent(false);
                    // Starts a new group when the current one holds 64 handles, the limit of
                    // WaitHandle.WaitAll.
                    if (_uploadEvents.Count == 64)
                    {
                        this._uploadEvents = new List<EventWaitHandle>();
                        _uploadEventsLists.Add(_uploadEvents);
                    }
                    _uploadEvents.Add(syncHandle);
                }

                if (!Cancel && !_IsBreakOnError.Bool)
                {
                    // The task is not awaited; completion is signaled only through syncHandle,
                    // which UploadAndUnpackFileAsync sets in its finally block.
                    Task.Run(async () =>
                    {
                        await UploadAndUnpackFileAsync(source, target, syncHandle);
                    });
                    wasThreadStarted = true;
                }

            }
            finally
            {
                // If no task was started, the handle is set here so the final WaitAll does not
                // block on it.
                if(!wasThreadStarted)
                    syncHandle?.Set();
            }
        }

        /// <summary>
        /// Lock built on a long value: 0 means free and 1 means held. TryLock moves the value from
        /// 0 to 1 only by compare-and-swap, so exactly one caller wins even when several try at
        /// once.
        /// </summary>
        private class MyLock : LockLong
        {
            /// <summary>
            /// A compare-exchange of 0 with 0 never changes the value and returns its current
            /// content, which serves as an atomic read.
            /// </summary>
            public bool IsZero()
            {
                // compare to zero
                return Interlocked.CompareExchange(ref _value, 0, 0) == 0;
            }
            public bool IsLocked()
            {
                return !IsZero();
            }

            public bool TryLock()
            {
                // Změnit pouze z nuly na 1, jinak ne
                long original = Interlocked.CompareExchange(ref _value, 1, 0);
                if (original == 0)
                {
                    // Locked
                    return true;
                }
                else
                    return false;
            }

            /// <summary>
            /// Decrements only while the value is non-zero, so an extra Unlock leaves a free lock
            /// at 0.
            /// </summary>
            public void Unlock()
            {
                if (IsLocked())
                    Dec();
            }
        }

        /// <summary>
        /// Lets one upload run at a time across all background tasks.
        /// </summary>
        private MyLock _uploadLock = new MyLock();
        /// <summary>
        /// Counts uploads in progress and tasks waiting for the lock; these are changed only by Inc
        /// and Dec calls in UploadAndUnpackFileAsync.
        /// </summary>
        private LockLong _runningUploadsCounter = new LockLong(0);

        private LockLong _waitingUploadsCounter = new LockLong(0);

        /// <summary>
        /// File being uploaded right now, reported in the timeout message of waiting tasks.
        /// </summary>
        private string _runningUploadFile = string.Empty;
        /// <summary>
        /// Track zip parts by state: queued for upload, uploaded, and failed after all attempts.
        /// </summary>
        private List<string> _preparedUploadsList = new List<string>();
        private List<string> _finishedUploadsList = new List<string>();
        private List<string> _failedUploadsList = new List<string>();

        /// <summary>
        /// Čas posledního progresu uploadu
        /// </summary>
        private LockDateTime _uploadProgressTime = new LockDateTime(DateTime.MinValue);

        /// <summary>
        /// Čas zahájení uploadu aktuálně či posledně uploadovaného souboru
        /// </summary>
        private LockDateTime _uploadFileStartTime = new LockDateTime(DateTime.MinValue);
        /// <summary>
        /// Uploads one zip part, then asks the server to unpack it. Each attempt waits for the
        /// single upload lock, polling every 100 ms, and gives up on cancel or break-on-error. A
        /// call that completes ends the retry loop whatever it returned; only an exception leads to
        /// another attempt, after a 5-second pause, for up to MAX_UPLOAD_ATTEMPTS tries. Every
        /// failure goes into _uploadErrorList, and syncHandle is always set on exit.
        /// </summary>
        protected async Task UploadAndUnpackFileAsync(string source, string targetDir, EventWaitHandle syncHandle)
        {
            try
            {
                var attempts = 0;
                var success = false;

                var fi = new System.IO.FileInfo(source);

                this._preparedUploadsList.Add(source);

                var fileSize = fi.Length;

                List<Exception> errors = new List<Exception>();

                do
                {
                    // Čeká na svou možnost běhu
                    this._waitingUploadsCounter.Inc();

                    // No pause before the first attempt; with MAX_UPLOAD_ATTEMPTS at 5, attempts 2
                    // to 5 each start after 5 seconds.
                    if (attempts > 0 && attempts < MAX_UPLOAD_ATTEMPTS)
                    {
                        await Task.Delay(5000);
                    }
                    // kdy jsme se poprvé zařadili do čekajících
                    var startWating = DateTime.Now;

                    // aktivně čekáme na naše UploadFile lock
                    while (!this._uploadLock.TryLock())
                    {
                        await Task.Delay(100);
                        // Both early returns lower the waiting counter they raised, and the outer
                        // finally still sets the handle.
                        if (this.Cancel)
                        {
                            this._waitingUploadsCounter.Dec();
                            return;
                        }
                        if(this._IsBreakOnError.Bool)
                        {
                            this._waitingUploadsCounter.Dec();
                            return;
                        }
                        var elapsedWaiting = DateTime.Now - startWating; // od prvotního požadavku na start

                        // pokud čekáme na místo už moc dlouho
                        if (elapsedWaiting.TotalSeconds > 160)
                        {
                            var sinceLastProgress = DateTime.Now - this._uploadProgressTime.DateTime;
                            if (sinceLastProgress.TotalMinutes > 60)
                            {
                                // The message includes how long the current upload has been
                                // running, measured from the start time set when that upload took
                                // the lock.
                                var duration = DateTime.Now - this._uploadFileStartTime.DateTime;
                                // práh 1 hodina
                                throw new TimeoutException($"Timeout 60 min elapsed since last progress while waiting for upload file: {source}. Currently uploading file: {this._runningUploadFile}, duration: {duration.ToString()}");
                            }
                        }
                    }

                    try
                    {
                        // zkusíme spustit upload
                        this._waitingUploadsCounter.Dec();
                        this._runningUploadsCounter.Inc();

                        try
                        {
                            // init
                            attempts++;
                            this._runningUploadFile = source;
                            // Both times are reset at the start so that the wait timeout of other
                            // tasks is measured from this upload.
                            this._uploadProgressTime.DateTime = DateTime.Now;
                            this._uploadFileStartTime.DateTime = DateTime.Now;

                            success = await this._Transfer.SendFileByFtpAsync(source, targetDir);
                            this._preparedUploadsList.Remove(source);

                            // The break leaves the do-while loop, but the finally blocks still
                            // run, so the counters are restored and the lock is released.
                            break;
                        }
                        catch (Exception ex)
                        {
                            // Only the first recorded error becomes the inner exception of the
                            // final failure.
                            errors.Add(ex);
                        }
                        finally
                        {
                            // finally
                            this._uploadFileStartTime.DateTime = DateTime.Now;
                            this._uploadProgressTime.DateTime = DateTime.Now;
                            this._runningUploadFile = string.Empty;
                            this._runningUploadsCounter.Dec();
                        }
                    }
                    finally
                    {
                        // Runs after every attempt, successful or not, so the next waiting task
                        // can take the lock.
                        this._uploadLock.Unlock();
                    }
                }
                while (!success && attempts < MAX_UPLOAD_ATTEMPTS);

                if (!success)
                {
                    this._failedUploadsList.Add(source);
                    // Reports the number of attempts made; for example, five failed tries give
                    // "Error uploading file 5 times".
                    Exception exception = new Exception(String.Format("Error uploading file {0} times. Source: {1}", attempts, source), errors.Count > 0 ? errors[0] : null);
                    throw exception;
                }

                this._finishedUploadsList.Add(source);

                // Counted only after success, so cumulative progress in _Transfer_OnUploadingFiles
                // moves forward by whole parts.
                this._successSendBytes.Add(fileSize);
                // The local zip part is removed once it is on the server.
                System.IO.File.Delete(source);

                Hashtable requestParams = new Hashtable();
                // Unpacking is requested for this single part, given by its file name under the
                // remote FILES folder.
                var sourceFile = @"FILES\" + System.IO.Path.GetFileName(source);
                requestParams.Add("Source", sourceFile);
                requestParams.Add("Destination", string.Empty);
                _Transfer.SendWWWRequest(DataTransporter.EnumWWWAction.UNPACKFILE, requestParams);
            }
            catch (Exception ex)
            {
                if (this._uploadErrorList != null)
                    this._uploadErrorList.Add(ex);
                // With ContinueOnFilesUploadError off, the first failed part stops the export loop
                // and all tasks still waiting for the lock.
                if (!this._UserData.ContinueOnFilesUploadError)
                    this._IsBreakOnError.Change(true);


            }
            finally
            {
                syncHandle?.Set();
            }
        }

        /// <summary>
        /// Writes with progress reporting on.
        /// </summary>
        protected virtual string SaveFile(List<PictureInfo> _Files, int i)
        {
            return SaveFile(_Files, i, true);
        }
        /// <summary>
        /// Writes one stored file to disk under OutputDir\FILES\FILES and returns its full path.
        /// Web references are not written, and their own Path is returned. Files skipped as
        /// unchanged return an empty string. A path that fails validation throws
        /// InvalidPathException, which the export loop logs per file.
        /// </summary>
        protected virtual string SaveFile(List<PictureInfo> _Files, int i, bool raiseProgress)
        {
            string result;
            PictureInfo info = _Files[i];
            if (!info.IsWebRef)
            {
                // The skip applies only in Update mode with OnlyChangedFiles on. Both dates must
                // be set and the file must have changed before the object's last server update;
                // DBFileExportToDir instances always export.
                if (_UserData.OnlyChangedFiles 
                    && _UserData.ExchangeMode == EnumExchangeMode.Update
                    && info.ObjectServerUpdating > DateTime.MinValue
                    && info.ChangedOn > DateTime.MinValue
                    && info.ChangedOn < info.ObjectServerUpdating
                    && !(this is DBFileExportToDir))
                {
                    _fileLog?.Write("No Export File.", LoggingPriority.Not);
                    return string.Empty;
                }

                result = Path.Combine(_UserData.OutputDir, "FILES\\FILES");
                _fileLog?.Write("File name: " + info.FileNameWithPath, LoggingPriority.Not);

                // Forward slashes become backslashes, and the eight-character prefix tested next
                // is dropped so that it does not appear in the local tree.
                var objectDef = info.ObjectDef.Replace('/', '\\');
                if (objectDef.ToLower().StartsWith(@"\inshop\"))
                    objectDef = objectDef.Substring(8);

                result = Path.Combine(result, objectDef);
                if (info.PropertyInPath)
                {
                    result = Path.Combine(result, info.Property);
                    objectDef = Path.Combine(objectDef, info.Property);
                }

                // Creates the ObjectDef[\Property] folder up front; AllowLongPathNames selects the
                // long-path variant of the Win32 helpers.
                Win32.DirectoryFunctions.CreateDirectory(result, _UserData.AllowLongPathNames);

                // If the file's own path repeats the object folder after the same prefix, only the
                // file name is kept so that the folder is not nested twice. For example, a path
                // whose directory after the prefix is Product, with objectDef Product, shrinks to
                // its bare file name, such as a.jpg.
                var spath = _Files[i].Path.Replace('/', '\\');
                var dirfname = Path.GetDirectoryName(spath);
                if (!string.IsNullOrEmpty(dirfname) && spath.ToLower().StartsWith(@"\inshop\"))
                {
                    dirfname = dirfname.Length > 8 ? dirfname.Substring(8) : string.Empty;
                    if (string.Compare(dirfname, objectDef, true) == 0 || (dirfname.ToLower().EndsWith(objectDef.ToLower())))
                        spath = Path.GetFileName(spath);
                }
                result = Path.Combine(result, spath);

                Exception exception = null;
                var dir = string.Empty;

                dir = Win32.PathFunctions.GetDirectoryName(result, _UserData.AllowLongPathNames);
                // The parent folder is created only when its path passes validation. A creation
                // failure is rethrown with the folder and file paths attached to its Data.
                if (Win32.FileFunctions.IsValidPath(dir, _UserData.AllowLongPathNames, out exception))
                {
                    try
                    {
                        if (!string.IsNullOrEmpty(dir) && !Win32.DirectoryFunctions.Exists(dir, _UserData.AllowLongPathNames))
                            Win32.DirectoryFunctions.CreateDirectory(dir, _UserData.AllowLongPathNames);
                    }
                    catch (Exception ex)
                    {
                        ex.Data.Add("Dir", dir);
                        ex.Data.Add("fPath", result);

                        throw;
                    }
                }

                if (Win32.FileFunctions.IsValidPath(result, _UserData.AllowLongPathNames, out exception))
                {
                    // The byte count returned by SaveFileData is not used here; an empty PictureID
                    // writes nothing and still returns the path.
                    SaveFileData(result, _Files[i].PictureID);
                    if (raiseProgress)
                        Progress(i, _Files[i].Path, out this._Cancel);
                    return result;
                }

                throw new InvalidPathException(result, exception);

            }
            return _Files[i].Path;
        }

        /// <summary>
        /// Same path rules and unchanged-file skip as SaveFile, but the content goes into
        /// outputStream. The built path is used only for the zip entry name and the log. It returns
        /// an empty string for web references and skipped files, and callers treat that as nothing
        /// to add.
        /// </summary>
        protected virtual string SaveDBFileToStream(PictureInfo pictureInfo, int i, bool raiseProgress, Stream outputStream)
        {
            string result;
            PictureInfo info = pictureInfo;
            if (!info.IsWebRef)
            {
                if (_UserData.OnlyChangedFiles 
                    && _UserData.ExchangeMode == EnumExchangeMode.Update
                    && info.ObjectServerUpdating > DateTime.MinValue
                    && info.ChangedOn > DateTime.MinValue
                    && info.ChangedOn < info.ObjectServerUpdating
                    && !(this is DBFileExportToDir))
                {
                    _fileLog?.Write("No Export File.", LoggingPriority.Not);
                    return string.Empty;
                }

                result = Path.Combine(_UserData.OutputDir, "FILES\\FILES");
                _fileLog?.Write("File name: " + info.FileNameWithPath, LoggingPriority.Not);

                var objectDef = info.ObjectDef.Replace('/', '\\');
                if (objectDef.ToLower().StartsWith(@"\inshop\"))
                    objectDef = objectDef.Substring(8);

                result = Path.Combine(result, objectDef);
                if (info.PropertyInPath)
                {
                    result = Path.Combine(result, info.Property);
                    objectDef = Path.Combine(objectDef, info.Property);
                }

                // The local folder is still created, although content is written only to the
                // stream.
                Win32.DirectoryFunctions.CreateDirectory(result, _UserData.AllowLongPathNames);

                var spath = info.Path.Replace('/', '\\');
                var dirfname = Path.GetDirectoryName(spath);
                if (!string.IsNullOrEmpty(dirfname) && spath.ToLower().StartsWith(@"\inshop\"))
                {
                    dirfname = dirfname.Length > 8 ? dirfname.Substring(8) : string.Empty;
                    if (string.Compare(dirfname, objectDef, true) == 0 || (dirfname.ToLower().EndsWith(objectDef.ToLower())))
                        spath = Path.GetFileName(spath);
                }
                result = Path.Combine(result, spath);

                Exception exception = null;
                var dir = string.Empty;

                dir = Win32.PathFunctions.GetDirectoryName(result, _UserData.AllowLongPathNames);
                // The result of this check is discarded; only the validity of the full file path
                // decides below.
                Win32.FileFunctions.IsValidPath(dir, _UserData.AllowLongPathNames, out exception);

                if (Win32.FileFunctions.IsValidPath(result, _UserData.AllowLongPathNames, out exception))
                {
                    SaveFileDataToStream(result, info.PictureID, outputStream);
                    if (raiseProgress)
                        Progress(i, info.Path, out this._Cancel);
                    return result;
                }

                throw new InvalidPathException(result, exception);

            }
            return string.Empty;
        }

        /// <summary>
        /// Creates the remote RemoteInDir, RemoteInDir\zip and RemoteInDir\FILES folders, trying
        /// each up to three times, and returns the FILES path. A failure on the root or the zip
        /// folder is only recorded in the error list. Only a failure on the FILES folder is thrown,
        /// and it carries every collected message in its Data under "Errors".
        /// </summary>
        public string MakeDirectories()
        {
            const int MAX_TRY = 3;

            var errors = new List<string>();
            var error = string.Empty;

            for (var i = 0; i < MAX_TRY; i++)
            {
                try
                {
                    _Transfer.MakeDirectory(_UserData.RemoteInDir);
                    error = string.Empty;
                }
                catch (System.Net.WebException ex)
                {
                    // Messages carry the attempt number, and FTP failures use the server's status
                    // text and code, for example "2: WebException: <status description>, status
                    // code: <code>".
                    error = (i + 1) + ": " + ex.Message;
                    if (ex.Response is System.Net.FtpWebResponse)
                    {
                        using (System.Net.FtpWebResponse response = ex.Response as System.Net.FtpWebResponse)
                        {
                            error = (i + 1) + ": WebException: " + response.StatusDescription + ", status code: " + response.StatusCode;
                        }
                    }
                    errors.Add(error);
                    continue;
                }
                catch (Exception ex)
                { // Exception do not write description of error!
                    error = (i + 1) + ": " + ex.Message;
                    errors.Add(error);
                    continue;
                }
                // Reached only when MakeDirectory did not throw, so the retries end at the first
                // success and error is left empty.
                break;
            }

            // When the last attempt failed with a message containing "System error", one more
            // attempt is made, and a failure there is only recorded.
            if (!string.IsNullOrEmpty(error) && error.Contains("System error"))
            {
                try
                {
                    _Transfer.MakeDirectory(_UserData.RemoteInDir);
                }
                catch (System.Net.WebException ex)
                {
                    error = "Next error:" + ex.Message;
                    if (ex.Response is System.Net.FtpWebResponse)
                    {
                        using (System.Net.FtpWebResponse response = ex.Response as System.Net.FtpWebResponse)
                        {
                            error = "Next WebException: " + response.StatusDescription + ", status code: " + response.StatusCode;
                        }
                    }
                    errors.Add(error);
                }
                catch (Exception ex)
                { // Exception do not write description of error!
                    error = "Next error: " + ex.Message;
                    errors.Add(error);
                }
            }

            var remoteDir = _UserData.RemoteInDir;
            remoteDir = _UserData.RemoteInDir + @"\zip";

            var firstTryError = string.Empty;
            Exception ex2 = null;

            // A WebException is retried until the third attempt, after which it is wrapped with
            // the first and the current error. Any other exception is wrapped at once and ends the
            // loop.
            for (var i = 0; i < MAX_TRY; i++)
            {
                try
                {
                    _Transfer.MakeDirectory(remoteDir);
                }
                catch (System.Net.WebException ex)
                {
                    error = ex.Message;
                    if (ex.Response is System.Net.FtpWebResponse)
                    {
                        using (System.Net.FtpWebResponse response = ex.Response as System.Net.FtpWebResponse)
                        {
                            error = response.StatusDescription;
                        }
                    }
                    errors.Add(error);
                    if (string.IsNullOrEmpty(firstTryError))
                        firstTryError = error;
                    if (i >= (MAX_TRY - 1))
                    {
                        ex2 = new Exception(String.Format("Error creating directory \"{0}\", first error: \"{1}\", current error: \"{2}\"", remoteDir, firstTryError, error), ex);
                        break;
                    }

                    continue;
                }
                catch (Exception ex)
                {
                    ex2 = new Exception(String.Format("Error creating directory \"{0}\", first error: \"{1}\", current error: \"{2}\"", remoteDir, firstTryError, ex.Message), ex);
                }
                break;
            }

            remoteDir = _UserData.RemoteInDir + @"\FILES";

            firstTryError = string.Empty;
            // The zip folder's result is cleared here, so a failure to create it is never thrown.
            ex2 = null;

            for (var i = 0; i < MAX_TRY; i++)
            {
                try
                {
                    _Transfer.MakeDirectory(remoteDir);
                }
                catch (System.Net.WebException ex)
                {
                    error = ex.Message;
                    if (ex.Response is System.Net.FtpWebResponse)
                    {
                        using (System.Net.FtpWebResponse response = ex.Response as System.Net.FtpWebResponse)
                        {
                            error = response.StatusDescription;
                        }
                    }
                    errors.Add(error);
                    if (string.IsNullOrEmpty(firstTryError))
                        firstTryError = error;
                    if (i >= (MAX_TRY - 1))
                    {
                        ex2 = new Exception(String.Format("Error creating directory \"{0}\", first error: \"{1}\", current error: \"{2}\"", remoteDir, firstTryError, error), ex);
                        break;
                    }

                    continue;
                }
                catch (Exception ex)
                {
                    ex2 = new Exception(String.Format("Error creating directory \"{0}\", first error: \"{1}\", current error: \"{2}\"", remoteDir, firstTryError, ex.Message), ex);
                }
                break;
            }

            if (ex2 != null)
            {
                ex2.Data.Add("Errors", string.Join(" | \r\n", errors));
                throw ex2;
            }


            return remoteDir;
        }

        /// <summary>
        /// Packs everything under fPath\FILES into zip parts and returns the length RecursivePack
        /// reports, which is used to size the unpacking sub-action.
        /// </summary>
        public long PackingData(string fPath)
        {
            var packing = createDataPacking(fPath);
            return packing.RecursivePack();
        }

        private Boolean isInitializePacking = false;
        /// <summary>
        /// Sets up packing from fPath\FILES into fPath\output.zip, with parts split at the
        /// configured ZipMaxSize and compression off. It resets the flag so that the next packing
        /// callback opens a new packing sub-action.
        /// </summary>
        private DataPacking createDataPacking(string fPath)
        {
            isInitializePacking = false;
            var result = new DataPacking();
            result.AllowLongPathNames = this._UserData.AllowLongPathNames;
            result.OnOperation += new DataPacking.RunOperation(packing_OnOperation);
            result.Comprime = false;

            result.Directory = Path.Combine(fPath, "FILES");
            // Created here so that the source folder exists even when no file was exported.
            Win32.DirectoryFunctions.CreateDirectory(result.Directory, _UserData.AllowLongPathNames);

            result.MaxSize = _UserData.ConfigTable.ZipMaxSize;
            result.ZipFile = Path.Combine(fPath, "output.zip");
            return result;
        }

        private void TransferData(string Source, string Destination)
        {
            var parameters = new Hashtable();
            parameters.Add("Source", @"data\in\" + _UserData.ExchangerID + @"\FILES");
            parameters.Add("Destination", @"files");
        }

        /// <summary>
        /// The first callback opens the DATAPACKING sub-action with the total count. Later
        /// callbacks report positions as byte progress, and cancellation is passed back to the
        /// packer.
        /// </summary>
        public void packing_OnOperation(long position, long count, string filename, out bool cancel)
        {
            if (!isInitializePacking)
            {
                RunNext(EnumAction.DATAPACKING.ToString(), count, true, EnumFinishState.Success, out this._Cancel);
                isInitializePacking = true;
            }
            else
            {
                FileProgressInfo fileInfo = new FileProgressInfo(position);
                fileInfo.IsFileSize = true;
                Progress(position, filename, fileInfo, out this._Cancel);
            }
            cancel = this._Cancel;
        }

        /// <summary>
        /// Copies one stored file from the database into a local file and returns the byte count.
        /// It returns 0 for an empty GUID and -1 when the content row is missing or NULL. A missing
        /// size row, a NULL size or a negative size throws the matching FileExportException. On any
        /// error it deletes the partial file, adds the file name to the exception's Data, and
        /// rethrows.
        /// </summary>
        protected long SaveFileData(String filename, String guid)
        {
            if (guid != String.Empty)
            {
                try
                {
                    // new Guid throws FormatException for text that is not a GUID, and that goes
                    // through the catch below like any other error.
                    String strSQL = "SELECT intSize FROM [DSG_SQLFS_File] WHERE guidID = '" + new Guid(guid).ToString() + "'";
                    using (DbDataReader dataReader = _Core.DBEngineMod.ExecuteReader(CommandType.Text, strSQL, CommandBehavior.SingleRow | CommandBehavior.SequentialAccess))
                    {
                        if (!dataReader.Read())
                            throw new FileNotFoundInSQLFSException(guid);

                        if (dataReader.IsDBNull(0))
                            throw new FileSizeNullInSQLFSException(guid);

                        Int32 fileSize = dataReader.GetInt32(0);

                        if (fileSize < 0)
                            throw new InvalidFileSizeInSQLFSException(guid, fileSize);

                        // Buffer size follows the stored size, clamped between 4096 bytes and 1
                        // MB. For example, 500 bytes gives 4096 and 2,000,000 bytes gives
                        // 1,048,576. A zero size gives 1 MB, and anything above 100 MB gives 4 MB.
                        int chunk = Math.Max(4096, Math.Min(fileSize, 1048576));

                        if (fileSize == 0)
                            chunk = 1048576;
                        else if (fileSize > 104857600)
                            chunk = 4194304;

                        // The content comes from a stored procedure keyed by the same GUID, not
                        // from the size query.
                        using (DbDataReader dataReader2 = _Core.DBEngineMod.ExecuteReader(CommandType.StoredProcedure, "DSG_SQLFS_File_GetRawData", new SqlParameter[] { new SqlParameter("@guidID", new Guid(guid)) }))
                        {
                            if (dataReader2.Read())
                            {
                                if (dataReader2.IsDBNull(0))
                                {
                                    _fileLog?.Write("No data");
                                    return -1;
                                }

                                _fileLog?.Write("Write to file: " + filename);
                                using (FileStream fileStream = Win32.FileFunctions.Create(filename, chunk, _UserData.AllowLongPathNames))
                                {
                                    byte[] bblob = new byte[chunk];
                                    long retval;
                                    long startIndex = 0;
                                    // Reads the content column in chunk-sized slices at increasing
                                    // offsets until GetBytes returns 0, so the whole value is
                                    // never held in memory at once.
                                    while ((retval = dataReader2.GetBytes(0, startIndex, bblob, 0, chunk)) > 0)
                                    {
                                        fileStream.Write(bblob, 0, (int)retval);
                                        startIndex += retval;
                                    }

                                    _fileLog?.Write("Total bytes: " + startIndex);

                                    return startIndex;
                                }
                            }

                            _fileLog?.Write("dataReader.Read() returns false.");
                            return -1;
                        }
                    }

                }
                catch (Exception ex)
                {
                    _fileLog?.LogException(ex);
                    // Deletion errors are swallowed so that the original exception is the one
                    // rethrown.
                    try
                    {
                        if (File.Exists(filename))
                            File.Delete(filename);
                    }
                    catch { }

                    ex.Data.Add("FileName", filename);

                    throw;
                }
            }

            return 0;
        }

        /// <summary>
        /// Same size checks, chunking and return values as SaveFileData, but the bytes go into the
        /// given stream. filename is used only for logging and for deleting any file at that path
        /// on error.
        /// </summary>
        protected long SaveFileDataToStream(String filename, String guid, Stream stream)
        {
            if (guid != String.Empty)
            {
                try
                {
                    String strSQL = "SELECT intSize FROM [DSG_SQLFS_File] WHERE guidID = '" + new Guid(guid).ToString() + "'";
                    using (DbDataReader dataReader = _Core.DBEngineMod.ExecuteReader(CommandType.Text, strSQL, CommandBehavior.SingleRow | CommandBehavior.SequentialAccess))
                    {
                        if (!dataReader.Read())
                            throw new FileNotFoundInSQLFSException(guid);

                        if (dataReader.IsDBNull(0))
                            throw new FileSizeNullInSQLFSException(guid);

                        Int32 fileSize = dataReader.GetInt32(0);

                        if (fileSize < 0)
                            throw new InvalidFileSizeInSQLFSException(guid, fileSize);

                        // Same clamp as in SaveFileData: 4 KB to 1 MB, 1 MB for zero, 4 MB above
                        // 100 MB.
                        int chunk = Math.Max(4096, Math.Min(fileSize, 1048576));

                        if (fileSize == 0)
                            chunk = 1048576;
                        else if (fileSize > 104857600)
                            chunk = 4194304;

                        using (DbDataReader dataReader2 = _Core.DBEngineMod.ExecuteReader(CommandType.StoredProcedure, "DSG_SQLFS_File_GetRawData", new SqlParameter[] { new SqlParameter("@guidID", new Guid(guid)) }))
                        {
                            if (dataReader2.Read())
                            {
                                if (dataReader2.IsDBNull(0))
                                {
                                    _fileLog?.Write("No data");
                                    return -1;
                                }

                                _fileLog?.Write("Write to stream");

                                byte[] bblob = new byte[chunk];
                                long retval;
                                long startIndex = 0;
                                // Writes into the caller's stream in slices; the stream is left
                                // open and its position is left at the end of the data.
                                while ((retval = dataReader2.GetBytes(0, startIndex, bblob, 0, chunk)) > 0)
                                {
                                    stream.Write(bblob, 0, (int)retval);
                                    startIndex += retval;
                                }

                                _fileLog?.Write("Total bytes: " + startIndex);

                                return startIndex;
                            }

                            _fileLog?.Write("dataReader.Read() returns false.");
                            return -1;
                        }
                    }

                }
                catch (Exception ex)
                {
                    _fileLog?.LogException(ex);
                    try
                    {
                        if (File.Exists(filename))
                            File.Delete(filename);
                    }
                    catch { }

                    ex.Data.Add("FileName", filename);

                    throw;
                }
            }

            return 0;
        }
    }
}
