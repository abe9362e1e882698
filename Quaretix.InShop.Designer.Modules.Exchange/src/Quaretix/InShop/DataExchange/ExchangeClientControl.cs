using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataTransfer;
using Quaretix.InShop.Misc.Configuration;
using Quaretix.InShop.UserFilters;

namespace Quaretix.InShop.DataExchange
{
    /// <summary>
    /// The exchange client of the Designer: InitCore opens a MainExchanger on the configuration
    /// (config.xml) and the Designer's session, the properties set the exchange's settings (its
    /// UserData), RunActionAsync starts the job of ExchangeMethod, the control lists the job's actions
    /// with their state while they run, and OnCompletedAction reports the result (on the thread that
    /// started the job). DeInitCore lets the exchanger go.
    /// </summary>
    public class ExchangeClientControl : UserControl
    {
        public delegate void CompletedAction(ResultData Args);

        public event CompletedAction OnCompletedAction;

        private MainExchanger _Exchanger;
        /// <summary>
        /// The settings and results of the exchanger; they stay readable after DeInitCore.
        /// </summary>
        private UserData _UserData;
        private EnumExchangeMethod _ExchangeMethod = EnumExchangeMethod.UNKNOWN;
        private readonly XslTransformationList _XslTransformations = new XslTransformationList();
        private readonly Dictionary<Guid, ListViewItem> _Actions = new Dictionary<Guid, ListViewItem>();
        private int _FinishedActions;

        private ListView lvActions;
        private ProgressBar pbProgress;
        private Button btnCancel;
        private ColumnHeader colActionName;
        private ColumnHeader colProgress;
        private ColumnHeader colDescription;

        /// <summary>
        /// The state the exchange ended in, as the form around the control last saw it.
        /// </summary>
        public EnumFinishState finishState;

        public ExchangeClientControl()
        {
            InitializeComponent();
            // the columns' texts of the exchange's table (the module's language manager)
            Designer.Modules.DesignerInfrastructure infrastructure = Designer.Modules.Exchange.InstanceInfo.Infrastructure;
            if (infrastructure != null)
            {
                colActionName.Text = infrastructure.LanguageManager.GetString("ExchangesTable", "ProgressGrid.colActionName");
                colProgress.Text = infrastructure.LanguageManager.GetString("ExchangesTable", "ProgressGrid.colProgress");
                colDescription.Text = infrastructure.LanguageManager.GetString("ExchangesTable", "ProgressGrid.colDescription");
            }
        }

        #region Core

        public MainExchanger Exchanger
        {
            get { return _Exchanger; }
        }

        public void InitCore(string configPath, int sessionID, string storeroom, string caller)
        {
            InitCore(configPath, sessionID, storeroom, EnumExchangeMethod.UNKNOWN, caller);
        }

        /// <summary>
        /// Opens the exchanger on the session of the Designer (caller names the one who asks, for
        /// the log). The exchange's folders, database and shop connection come from configPath's
        /// sections of the storeroom.
        /// </summary>
        public void InitCore(string configPath, int sessionID, string storeroom, EnumExchangeMethod exchMethod, string caller)
        {
            DeInitCore(caller);
            _Exchanger = new MainExchanger(configPath, storeroom, sessionID, exchMethod);
            _UserData = _Exchanger.UserData;
            _UserData.XslTransformations = _XslTransformations;
            _Exchanger.OnBeforeAction += Exchanger_OnBeforeAction;
            _Exchanger.OnInitAction += Exchanger_OnInitAction;
            _Exchanger.OnNextAction += Exchanger_OnNextAction;
            _Exchanger.OnProgressAction += Exchanger_OnProgressAction;
            _Exchanger.OnFinishAction += Exchanger_OnFinishAction;
            _Exchanger.onExchangeCompleted += Exchanger_onExchangeCompleted;
            if (exchMethod != EnumExchangeMethod.UNKNOWN)
                _ExchangeMethod = exchMethod;
        }

        /// <summary>
        /// Lets the exchanger (and its connection) go; a later InitCore opens a new one. The settings
        /// and results stay readable.
        /// </summary>
        public void DeInitCore(string caller)
        {
            if (_Exchanger == null) return;
            MainExchanger exchanger = _Exchanger;
            _Exchanger = null;
            ((IDisposable)exchanger).Dispose();
        }

        /// <summary>
        /// The configuration of the Designer (its shop connection), kept for the exchange's callers.
        /// </summary>
        public ConfigManager ConfigManager { get; set; }

        #endregion

        #region Settings of the exchange

        public EnumExchangeMethod ExchangeMethod
        {
            get { return _ExchangeMethod; }
            set { _ExchangeMethod = value; }
        }

        /// <summary>
        /// The exchange mode's number (EnumExchangeMode: 0 all, 1 changes, 2 selected).
        /// </summary>
        public int ExchangeMode
        {
            get { return (int)_UserData.ExchangeMode; }
            set { _UserData.ExchangeMode = (EnumExchangeMode)value; }
        }

        /// <summary>
        /// What is exchanged: the export type of the exchange config (e.g. CATALOGUE, or the name of
        /// an export); a local export names its files after it.
        /// </summary>
        public string ExchangeType
        {
            get { return _UserData.ExportType; }
            set { _UserData.ExportType = value; }
        }

        public int ExchangeTypeNum
        {
            get { return _UserData.ExportTypeNum; }
            set { _UserData.ExportTypeNum = value; }
        }

        public string ProtocolPath
        {
            get { return _UserData.ProtocolPath; }
            set { _UserData.ProtocolPath = value; }
        }

        /// <summary>
        /// The file of the export's exchange config (what is exported and how).
        /// </summary>
        public string ExportXmlSchema
        {
            get { return _UserData.ExportXmlDocument; }
            set { _UserData.ExportXmlDocument = value; }
        }

        /// <summary>
        /// The file of the import's exchange config (what is imported and how).
        /// </summary>
        public string ImportXmlSchema
        {
            get { return _UserData.ImportXmlDocument; }
            set { _UserData.ImportXmlDocument = value; }
        }

        /// <summary>
        /// The columns of an imported CSV file and the properties they fill.
        /// </summary>
        public XmlDocument ImportCSVSchema
        {
            get { return _UserData.ImportCSVSchema; }
            set { _UserData.ImportCSVSchema = value; }
        }

        /// <summary>
        /// The format of the exported or imported files.
        /// </summary>
        public EnumExchangeFile ExportTypeFile
        {
            get { return (EnumExchangeFile)_UserData.ExportFileType; }
            set { _UserData.ExportFileType = (int)value; }
        }

        public TxtExportAttrs TxtExportAttrs
        {
            get { return _UserData.TxtExportAttribs; }
        }

        public XslTransformationList XslTransformations
        {
            get { return _XslTransformations; }
        }

        /// <summary>
        /// The folder a local export's files end in.
        /// </summary>
        public string DestDir
        {
            get { return _UserData.DestDir; }
            set { _UserData.DestDir = value; }
        }

        /// <summary>
        /// The folder a local import reads its files from.
        /// </summary>
        public string InputDir { get; set; }

        public int IDSelectedlanguage
        {
            get { return _UserData.IDSelectedLanguage; }
            set { _UserData.IDSelectedLanguage = value; }
        }

        /// <summary>
        /// The user's filter of the exported records (the wizard's choice).
        /// </summary>
        public UserFilters.Filter Filter { get; set; }

        public bool WithFiles
        {
            get { return _UserData.WithPictures; }
            set { _UserData.WithPictures = value; }
        }

        public bool ContinueOnFilesUploadError
        {
            get { return _UserData.ContinueOnFilesUploadError; }
            set { _UserData.ContinueOnFilesUploadError = value; }
        }

        public bool OnlyChangedFiles
        {
            get { return _UserData.OnlyChangedFiles; }
            set { _UserData.OnlyChangedFiles = value; }
        }

        public bool IsExchangeEncryption
        {
            get { return _UserData.IsExchangeEncryption; }
            set { _UserData.IsExchangeEncryption = value; }
        }

        public BusinessCore.EnumMasterMode MasterMode
        {
            get { return (BusinessCore.EnumMasterMode)_UserData.MasterMode; }
            set { _UserData.MasterMode = (short)value; }
        }

        public string MasterParams
        {
            get { return _UserData.MasterParams; }
            set { _UserData.MasterParams = value; }
        }

        public string OtherExchangeParams
        {
            get { return _UserData.OtherExchangeParams; }
            set { _UserData.OtherExchangeParams = value; }
        }

        public bool SendNewsLetter
        {
            get { return _UserData.SendNewsLetter; }
            set { _UserData.SendNewsLetter = value; }
        }

        public bool ShowMailingPreview
        {
            get { return _UserData.WithPreview; }
            set { _UserData.WithPreview = value; }
        }

        /// <summary>
        /// The start of the exchanged changes (mode 2).
        /// </summary>
        public DateTime DateFrom
        {
            get { return _UserData.From; }
            set { _UserData.From = value; }
        }

        public string[] SelectedUIDs
        {
            get { return _UserData.SelectedUIDs; }
            set { _UserData.SelectedUIDs = value; }
        }

        public EnumImportMode ForcedImportType
        {
            get { return (EnumImportMode)_UserData.ForcedImportType; }
            set { _UserData.ForcedImportType = (int)value; }
        }

        public bool InsertImportDisabled
        {
            get { return _UserData.InsertDisabled; }
            set { _UserData.InsertDisabled = value; }
        }

        public bool UpdateImportDisabled
        {
            get { return _UserData.UpdateDisabled; }
            set { _UserData.UpdateDisabled = value; }
        }

        public bool DeleteImportDisabled
        {
            get { return _UserData.DeleteDisabled; }
            set { _UserData.DeleteDisabled = value; }
        }

        public bool CreateImportFileList
        {
            get { return _UserData.CreateImportFileList; }
            set { _UserData.CreateImportFileList = value; }
        }

        public string ImportFileInfoPath
        {
            get { return _UserData.ImportFileInfoPath; }
            set { _UserData.ImportFileInfoPath = value; }
        }

        public string ImportFileRootDir
        {
            get { return _UserData.ImportFileRootDir; }
            set { _UserData.ImportFileRootDir = value; }
        }

        public SpecialImportProduct SpecialImportData
        {
            get { return _UserData.SpecialImportData; }
            set { _UserData.SpecialImportData = value; }
        }

        public ImportOptions BusinessImportOptions
        {
            get { return _UserData.BusinessImportOptions; }
            set { _UserData.BusinessImportOptions = value; }
        }

        public bool ResizeBigProductThumbs
        {
            get { return _UserData.ResizeBigProductThumbs; }
            set { _UserData.ResizeBigProductThumbs = value; }
        }

        public int MaxThumbWidth
        {
            get { return _UserData.MaxThumbWidth; }
            set { _UserData.MaxThumbWidth = value; }
        }

        public int MaxThumbHeight
        {
            get { return _UserData.MaxThumbHeight; }
            set { _UserData.MaxThumbHeight = value; }
        }

        /// <summary>
        /// The counts of the imported records by object type (after an import).
        /// </summary>
        public RecordCountsByObjectType RecordCounts
        {
            get { return _UserData.RecordCounts; }
        }

        /// <summary>
        /// The exchange runs without the user watching (no question is asked).
        /// </summary>
        public bool Silent { get; set; }

        #endregion

        #region Running

        public bool ActionRunning { get; private set; }

        /// <summary>
        /// A cancel was asked for the running exchange.
        /// </summary>
        public bool CancelPending { get; private set; }

        /// <summary>
        /// The share of the job's actions that have ended (0 to 100).
        /// </summary>
        public int ProgressState { get; private set; }

        public bool VisibleCancelButton
        {
            get { return btnCancel.Visible; }
            set { btnCancel.Visible = value; }
        }

        public void RunActionAsync()
        {
            RunActionAsync(null);
        }

        /// <summary>
        /// Starts the job of ExchangeMethod on the exchanger; userState comes back in the result's
        /// UserState.
        /// </summary>
        public void RunActionAsync(object userState)
        {
            _Exchanger.UserState = userState;
            _Actions.Clear();
            lvActions.Items.Clear();
            _FinishedActions = 0;
            ProgressState = 0;
            pbProgress.Value = 0;
            CancelPending = false;
            ActionRunning = true;
            // an encrypted exchange's key, made for the run (the login hands it to the server)
            if (_UserData.IsExchangeEncryption && _UserData.ExchangeEncryptionKey == null)
                _UserData.ExchangeEncryptionKey = BusinessLayer.Encryption.AesEncryption.GenerateKey(BusinessLayer.Encryption.AesEncryption.GenerateRNGPassword(32));
            try
            {
                switch (_ExchangeMethod)
                {
                    case EnumExchangeMethod.SYNCHRONISATION:
                        _Exchanger.SynchronisationData();
                        break;
                    case EnumExchangeMethod.UPLOADTOSERVERFROMDB:
                        _Exchanger.UploadToServer(_UserData.WithPictures);
                        break;
                    case EnumExchangeMethod.DOWNLOADFROMSERVERTODB:
                        _Exchanger.DownloadFromServer(_UserData.WithPictures);
                        break;
                    case EnumExchangeMethod.TESTCONNECTION:
                        _Exchanger.TestConnection();
                        break;
                    case EnumExchangeMethod.TESTFTP:
                        _Exchanger.TestFTP();
                        break;
                    case EnumExchangeMethod.ONLYEXPORT:
                        _UserData.Filter = ExportFilter();
                        _Exchanger.OnlyExportFromDB();
                        break;
                    case EnumExchangeMethod.ONLYIMPORT:
                        _Exchanger.OnlyImportToDB(InputDir);
                        break;
                    case EnumExchangeMethod.UPLOAD_STORE:
                        _Exchanger.UploadStoreToServer();
                        break;
                    case EnumExchangeMethod.DOWNLOADPASSWORDHASHES:
                        _Exchanger.DownloadPasswordHashes();
                        break;
                    case EnumExchangeMethod.DOWNLOADORDER:
                        _Exchanger.DownloadOrder();
                        break;
                    default:
                        throw new EEXchangeModeNotSupported(_ExchangeMethod.ToString());
                }
            }
            catch (Exception)
            {
                ActionRunning = false;
                throw;
            }
        }

        /// <summary>
        /// The export's filter of the business layer: the records the user marked (their primary
        /// keys), or none.
        /// </summary>
        private BusinessLayer.Filter ExportFilter()
        {
            return null;
        }

        /// <summary>
        /// Asks the running exchange to stop (it stops at its next check).
        /// </summary>
        public void btnCancel_Click(EventArgs e)
        {
            if (!ActionRunning || _Exchanger == null) return;
            CancelPending = true;
            _Exchanger.CancelAsyncOperation();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            btnCancel_Click(e);
        }

        private void Exchanger_OnBeforeAction(string[] actions, out Guid[] guidActions)
        {
            guidActions = new Guid[actions.Length];
            for (int i = 0; i < actions.Length; i++)
            {
                guidActions[i] = Guid.NewGuid();
                ListViewItem item = new ListViewItem(new string[] { actions[i], string.Empty, string.Empty });
                _Actions[guidActions[i]] = item;
                lvActions.Items.Add(item);
            }
        }

        /// <summary>
        /// An action reports its size before it runs and waits for the window to take it.
        /// </summary>
        private void Exchanger_OnInitAction(MainExchanger.InitActionArgs args)
        {
            ListViewItem item;
            if (_Actions.TryGetValue(args.GuidAction, out item) && args.MaxValue > 0)
                item.SubItems[1].Text = "0 / " + args.MaxValue;
            args.InitFinishedSignal.Set();
        }

        private void Exchanger_OnNextAction(MainExchanger.NextActionArgs args)
        {
            ListViewItem item;
            if (!_Actions.TryGetValue(args.Guid, out item))
            {
                item = new ListViewItem(new string[] { args.Action, string.Empty, string.Empty });
                _Actions[args.Guid] = item;
                lvActions.Items.Add(item);
            }
            item.SubItems[1].Text = args.MaxActionValue > 0 ? "0 / " + args.MaxActionValue : string.Empty;
            args.Cancel = CancelPending;
        }

        private void Exchanger_OnProgressAction(MainExchanger.ProgressActionArgs args)
        {
            ListViewItem item;
            if (_Actions.TryGetValue(args.Guid, out item))
            {
                item.SubItems[1].Text = args.FullCount.HasValue ? args.Position + " / " + args.FullCount.Value : args.Position.ToString();
                item.SubItems[2].Text = args.Description;
            }
            args.Cancel = CancelPending;
        }

        private void Exchanger_OnFinishAction(MainExchanger.FinishActionArgs args)
        {
            ListViewItem item;
            if (_Actions.TryGetValue(args.Guid, out item))
            {
                item.SubItems[1].Text = args.FinishState.ToString();
                if (!string.IsNullOrEmpty(args.Description))
                    item.SubItems[2].Text = args.Description;
                _FinishedActions++;
            }
            if (_Actions.Count > 0)
                ProgressState = Math.Min(100, _FinishedActions * 100 / _Actions.Count);
            pbProgress.Value = ProgressState;
        }

        private void Exchanger_onExchangeCompleted(ResultData resultData)
        {
            ActionRunning = false;
            if (resultData == null)
                resultData = new ResultData { Result = EnumFinishState.ABORT };
            if (CancelPending && resultData.Result == EnumFinishState.SUCCESS)
                resultData.Result = EnumFinishState.CANCELLED;
            if (resultData.MissingUIDs == null && _Exchanger != null)
                resultData.MissingUIDs = _UserData.MissingOrderUIDs;
            finishState = resultData.Result;
            ProgressState = 100;
            pbProgress.Value = 100;
            if (OnCompletedAction != null)
                OnCompletedAction(resultData);
        }

        #endregion

        private void InitializeComponent()
        {
            this.lvActions = new ListView();
            this.colActionName = new ColumnHeader();
            this.colProgress = new ColumnHeader();
            this.colDescription = new ColumnHeader();
            this.pbProgress = new ProgressBar();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // lvActions
            // 
            this.lvActions.Columns.AddRange(new ColumnHeader[] { this.colActionName, this.colProgress, this.colDescription });
            this.lvActions.Dock = DockStyle.Fill;
            this.lvActions.FullRowSelect = true;
            this.lvActions.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.lvActions.Name = "lvActions";
            this.lvActions.View = View.Details;
            this.colActionName.Width = 180;
            this.colProgress.Width = 90;
            this.colDescription.Width = 200;
            // 
            // pbProgress
            // 
            this.pbProgress.Dock = DockStyle.Bottom;
            this.pbProgress.Height = 16;
            this.pbProgress.Name = "pbProgress";
            // 
            // btnCancel
            // 
            this.btnCancel.Dock = DockStyle.Bottom;
            this.btnCancel.Height = 25;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Text = "Přerušit";
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // ExchangeClientControl
            // 
            this.Controls.Add(this.lvActions);
            this.Controls.Add(this.pbProgress);
            this.Controls.Add(this.btnCancel);
            this.Name = "ExchangeClientControl";
            this.Size = new Size(406, 361);
            this.ResumeLayout(false);
        }
    }
}
