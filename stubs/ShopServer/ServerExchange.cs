// Stand-in for the shop's web server (see ShopServer.cs): one data exchange of a client with the
// shop, done with the exchange's own import, export and packing code on the shop's database.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Xml;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataExchange;
using Quaretix.InShop.DataTransfer;
using Quaretix.InShop.Misc.General;

namespace ShopServer
{
    /// <summary>
    /// One exchange (the client's ExchangeID): the shop's business core logged in as the client's
    /// server user, the exchange's folders on the shop's FTP (..\Inshop_Data\in\&lt;id&gt; what the
    /// client uploads, ..\Inshop_Data\out\&lt;id&gt; what it downloads) and their local copies, the
    /// imports' error table and the objects imported, the state of the export.
    /// </summary>
    public class ServerExchange
    {
        private readonly ShopFtp _ftp;
        private readonly string _workDir;
        private readonly Func<BusinessCore> _newCore;
        private BusinessCore _core;
        private ImportErrorTable _importErrors;
        private readonly DataTable _imported = new DataTable("Objects");
        private readonly XmlDocument _exportState = new XmlDocument();

        /// <param name="newCore">makes the exchange's business core when it first needs one</param>
        public ServerExchange(string id, Func<BusinessCore> newCore, ShopFtp ftp)
        {
            ID = id;
            _newCore = newCore;
            _ftp = ftp;
            _workDir = Path.Combine(Path.GetTempPath(), "ShopServer", id);
            _imported.Columns.Add("strExternalID", typeof(string));
            _imported.Columns.Add("intISObjectType", typeof(int));
            _imported.Columns.Add("intDataPart", typeof(short));
            _exportState.AppendChild(_exportState.CreateElement("STATE"));
        }

        public string ID { get; private set; }

        /// <summary>
        /// When the exchange began (the client's first call of it).
        /// </summary>
        public DateTime Started { get; private set; } = DateTime.Now;

        /// <summary>
        /// The shop's business core of the exchange (logged in as the client's server user).
        /// </summary>
        public BusinessCore Core
        {
            get
            {
                lock (_imported)
                {
                    if (_core == null)
                        UseCore(_newCore());
                    return _core;
                }
            }
        }

        /// <summary>
        /// The error table of the exchange's imports (on its core).
        /// </summary>
        private ImportErrorTable ImportErrors
        {
            get
            {
                BusinessCore core = Core;
                return _importErrors;
            }
        }

        /// <summary>
        /// Gives the exchange a core when it has none yet; false when it has one (the core given is
        /// not taken).
        /// </summary>
        public bool UseCore(BusinessCore core)
        {
            lock (_imported)
            {
                if (_core != null)
                    return false;
                _core = core;
                _core.ExchangeID = ID;
                _importErrors = new ImportErrorTable(core, ID);
                return true;
            }
        }

        /// <summary>
        /// Lets the core's connection go.
        /// </summary>
        public void Close()
        {
            lock (_imported)
            {
                if (_core != null)
                    _core.DBEngineMod.DisposeConnection();
            }
        }

        public int Mode { get; set; }

        public int Direct { get; set; }

        public string ExchangeType { get; set; }

        public byte[] EncryptionKey { get; set; }

        public string RemoteInDir
        {
            get { return Path.Combine(MainExchanger.GetRemoteInDir(), ID); }
        }

        public string RemoteOutDir
        {
            get { return Path.Combine(MainExchanger.GetRemoteOutDir(), ID); }
        }

        private string InDir
        {
            get { return Path.Combine(_workDir, "in"); }
        }

        private string OutDir
        {
            get { return Path.Combine(_workDir, "out"); }
        }

        /// <summary>
        /// Makes the exchange's folders on the FTP for its direction: the client uploads its data
        /// into in\&lt;id&gt;\zip and downloads from out\&lt;id&gt;\zip (the folder for files,
        /// in\&lt;id&gt;\FILES, the client's file export makes itself).
        /// </summary>
        public void MakeFolders()
        {
            if (Direct != (int)EnumExchangeDirect.Download)
                _ftp.MakeDirectories(RemoteInDir + "\\zip");
            if (Direct != (int)EnumExchangeDirect.Upload)
                _ftp.MakeDirectories(RemoteOutDir + "\\zip");
        }

        /// <summary>
        /// Takes the zipped data the client uploaded and unpacks them for the imports.
        /// </summary>
        public void UnpackUpload()
        {
            string zips = Path.Combine(_workDir, "inzip");
            _ftp.Download(RemoteInDir + "\\zip", zips, false);
            new DataPacking { Directory = InDir, Comprime = true }.UnPack(zips);
        }

        /// <summary>
        /// Starts the import of one collection of the upload (the client's config node, its data
        /// file DataFile: unpacked here, or by the client's UnPackFile into the exchange's in folder).
        /// </summary>
        public ServerImport StartImport(XmlElement config, string dataFile)
        {
            if (!File.Exists(Path.Combine(InDir, dataFile)))
            {
                try
                {
                    _ftp.DownloadFile(RemoteInDir + "\\" + dataFile, Path.Combine(InDir, dataFile));
                }
                catch (WebException)
                {
                    // not uploaded: the import's config says whether it may be missing
                }
            }
            XmlDocument document = new XmlDocument();
            XmlElement node = (XmlElement)document.AppendChild(document.CreateElement("IMPORT")).AppendChild(document.ImportNode(config, true));
            if (!node.HasAttribute("XmlFile"))
                node.SetAttribute("XmlFile", dataFile);
            UserData data = NewUserData();
            data.LocalInDir = InDir;
            data.ExchangeDirect = (int)EnumExchangeDirect.Upload;
            LocalImportAction action = new LocalImportAction(data, new ExchangeConfig(document), Core, ImportErrors);
            return new ServerImport(action, () => AddImported(Path.Combine(InDir, dataFile), StaticFunctions.GetAttributeValue(config, "ISObjectType", typeof(string), config.Name)));
        }

        /// <summary>
        /// The objects of an imported data file (their UniqueID) for the import's status.
        /// </summary>
        private void AddImported(string dataFile, string isObjectType)
        {
            if (!File.Exists(dataFile))
                return;
            List<DefaultProps> props;
            ISObjectType type = StaticFuncs.GetIsObjectTypeOrNull(Core, isObjectType, out props);
            XmlDocument data = new XmlDocument();
            data.Load(dataFile);
            lock (_imported)
            {
                foreach (XmlNode node in data.DocumentElement.ChildNodes)
                    if (node is XmlElement && ((XmlElement)node).HasAttribute("UniqueID"))
                        _imported.Rows.Add(((XmlElement)node).GetAttribute("UniqueID"), type == null ? 0 : type.PrimaryKey, (short)0);
            }
        }

        /// <summary>
        /// The imports' status: the objects imported (table 0) and the import errors (table 1).
        /// </summary>
        public DataSet ImportStatus()
        {
            DataSet status = new DataSet("ImportStatus");
            lock (_imported)
                status.Tables.Add(_imported.Copy());
            ImportErrors.Create();
            DataTable errors = ImportErrors.ReadErrors().Copy();
            errors.TableName = "Errors";
            status.Tables.Add(errors);
            return status;
        }

        /// <summary>
        /// Ends the upload: the import's error table and the uploaded files go.
        /// </summary>
        public void FinishUpload()
        {
            if (_importErrors != null)
                _importErrors.Destroy();
            DeleteLocal(InDir);
            DeleteLocal(Path.Combine(_workDir, "inzip"));
            if (Directory.Exists(_workDir) && Directory.GetFileSystemEntries(_workDir).Length == 0)
                Directory.Delete(_workDir);
            _ftp.Delete(RemoteInDir);
        }

        /// <summary>
        /// Exports one collection (the client's config node) into the exchange's out folder.
        /// </summary>
        public void Export(int mode, XmlElement config, DateTime dateFrom, bool withPictures, List<string> selectedUIDs)
        {
            XmlDocument document = new XmlDocument();
            document.AppendChild(document.CreateElement("EXPORT")).AppendChild(document.ImportNode(config, true));
            UserData data = NewUserData();
            data.OutputDir = OutDir;
            data.ExchangeDirect = (int)EnumExchangeDirect.Download;
            data.ExchangeMode = (EnumExchangeMode)mode;
            data.WithPictures = withPictures;
            data.DateChanged = dateFrom;
            if (selectedUIDs != null)
                data.SelectedUIDs = selectedUIDs.ToArray();
            XmlElement state;
            lock (_exportState)
            {
                state = (XmlElement)_exportState.DocumentElement.AppendChild(_exportState.CreateElement(config.Name));
                state.SetAttribute("POSITION", "0");
            }
            LocalExportAction action = new LocalExportAction(Core, data, new ExchangeConfig(document));
            action.OnNext += delegate (BaseExchangeAction sender, string name, EnumActionCategory category, long count, bool isFileSize, EnumFinishState previous, out bool cancel, out Guid id)
            {
                cancel = false;
                id = Guid.NewGuid();
                lock (_exportState)
                    state.SetAttribute("COUNT", count.ToString());
            };
            action.OnProcessing += delegate (BaseExchangeAction sender, Guid? id, long position, long? count, string description, object details, out bool cancel)
            {
                cancel = false;
                lock (_exportState)
                    state.SetAttribute("POSITION", position.ToString());
            };
            action.RunAction();
            lock (_exportState)
            {
                if (!state.HasAttribute("COUNT"))
                    state.SetAttribute("COUNT", "0");
                state.SetAttribute("POSITION", state.GetAttribute("COUNT"));
            }
            if (action.FinishState == EnumFinishState.ABORT)
                throw action.Error ?? new InvalidOperationException("The export of " + config.Name + " failed.");
            if (withPictures && data.DBFileInfos != null)
                _pictures.AddRange((List<PictureInfo>)data.DBFileInfos);
        }

        private readonly List<PictureInfo> _pictures = new List<PictureInfo>();

        /// <summary>
        /// The export's state: per collection its count and the position reached.
        /// </summary>
        public XmlElement ExportState()
        {
            lock (_exportState)
                return (XmlElement)_exportState.DocumentElement.CloneNode(true);
        }

        /// <summary>
        /// Packs the exported data and puts them on the FTP for the client (out\&lt;id&gt;\zip).
        /// </summary>
        public void PackExport()
        {
            Pack(OutDir, Path.Combine(_workDir, "outzip"), RemoteOutDir + "\\zip", false);
        }

        /// <summary>
        /// Exports the files of the exported objects and puts them packed on the FTP
        /// (out\&lt;id&gt;\files\zip) with their list (out\&lt;id&gt;\files\fileinfos.xml).
        /// </summary>
        public void PackFiles()
        {
            string filesDir = Path.Combine(_workDir, "files");
            UserData data = NewUserData();
            data.OutputDir = filesDir;
            data.DBFileInfos = _pictures;
            DBFileExportToDir action = new DBFileExportToDir(data, Core);
            action.RunAction();
            if (action.Error != null)
                throw action.Error;
            string files = Path.Combine(filesDir, "FILES");
            Directory.CreateDirectory(files);
            Pack(files, Path.Combine(_workDir, "fileszip"), RemoteOutDir + "\\files\\zip", true);
            string list = Path.Combine(filesDir, "fileinfos.xml");
            if (!File.Exists(list))
                new XmlDocument { InnerXml = "<FILES />" }.Save(list);
            _ftp.UploadFile(list, RemoteOutDir + "\\files\\fileinfos.xml");
        }

        /// <summary>
        /// Packs a folder of the web (relative to its root, e.g. layout\pages) for the client to
        /// download (out\&lt;id&gt;\zip).
        /// </summary>
        public void PackWebFolder(string folder)
        {
            string local = Path.Combine(_workDir, "web");
            DeleteLocal(local);
            _ftp.Download(folder.Replace('\\', '/'), local, true);
            Pack(local, Path.Combine(_workDir, "webzip"), RemoteOutDir + "\\zip", true);
            DeleteLocal(_workDir);
        }

        /// <summary>
        /// Takes zipped files the client uploaded (a folder of zips or one zip file) and unpacks
        /// them into a folder of the web (relative to its root; empty: the root).
        /// </summary>
        public void UnpackIntoWeb(string source, string destination, bool oneFile)
        {
            string zips = Path.Combine(_workDir, "webinzip"), unpacked = Path.Combine(_workDir, "webin");
            DeleteLocal(zips);
            DeleteLocal(unpacked);
            if (oneFile)
                _ftp.DownloadFile(source, Path.Combine(zips, Path.GetFileName(source.Replace('\\', '/'))));
            else
                _ftp.Download(source, zips, false);
            if (Directory.Exists(zips))
                new DataPacking { Directory = unpacked, Comprime = true }.UnPack(zips);
            Directory.CreateDirectory(unpacked);
            _ftp.Upload(unpacked, string.IsNullOrEmpty(destination) ? "." : destination.Replace('\\', '/'));
            DeleteLocal(zips);
            DeleteLocal(unpacked);
        }

        /// <summary>
        /// Ends the download: the exported data go.
        /// </summary>
        public void FinishDownload()
        {
            DeleteLocal(_workDir);
            _ftp.Delete(RemoteOutDir);
        }

        private void Pack(string directory, string zipDir, string remoteDir, bool subfolders)
        {
            DeleteLocal(zipDir);
            Directory.CreateDirectory(zipDir);
            Directory.CreateDirectory(directory);
            DataPacking packing = new DataPacking { Directory = directory, ZipFile = Path.Combine(zipDir, "output.zip"), Comprime = true };
            if (subfolders)
                packing.RecursivePack();
            else
                packing.Pack();
            _ftp.Upload(zipDir, remoteDir);
        }

        private UserData NewUserData()
        {
            UserData data = new UserData(new ConfigTable());
            data.ExchangerID = ID;
            data.ExportType = ExchangeType;
            data.AllowLongPathNames = false;
            if (EncryptionKey != null)
            {
                data.IsExchangeEncryption = true;
                data.ExchangeEncryptionKey = EncryptionKey;
            }
            return data;
        }

        private static void DeleteLocal(string directory)
        {
            if (Directory.Exists(directory))
                Directory.Delete(directory, true);
        }
    }
}
