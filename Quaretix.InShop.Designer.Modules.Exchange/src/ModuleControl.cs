/*
 * Drives a data-exchange panel: it shows the current transfer state and the result of the last
 * transfer, counts down to automatic exchanges, and starts manual, test and special exchanges
 * through an ExchangeForm whose client control does the work asynchronously. A regular run goes
 * StartExchange → PrepareExchangeProcess → RunActionAsync with its ExchangeProcessInfo as user
 * state, and ExchangeCompleted reads that state back to map the result, archive the protocol,
 * notify a finish handler or other modules, and restart the countdown. The one-second timer
 * decrements the countdown while waiting and refreshes the progress bar while transferring,
 * depending on status. MainExchangeProcess, status and lastTransferStatus are shared by all these
 * paths, and ExchangeRunning reads only MainExchangeProcess.
 */
namespace Quaretix.InShop.Designer.Modules.Exchange
{
    #region Using

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Data.Common;
    using System.Data.SqlClient;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.IO;
    using System.Text;
    using System.Threading;
    using System.Web.Services.Protocols;
    using System.Windows.Forms;
    using System.Xml;

    using Quaretix.InShop.Designer.Codebooks;
    using Quaretix.InShop.Designer.GUI.Components;
    using Quaretix.InShop.Designer.GUI.Dialogs;
    using  Quaretix.InShop.DataExchange;
    using Quaretix.InShop.DataTransfer;
    using Quaretix.InShop.Global;
    using Quaretix.InShop.Designer.Modules.Exchange.Properties;
    using Quaretix.InShop.DatabaseLayer;
    using Quaretix.InShop.Designer.GUI.ExchangeProtocol;

    #endregion Using

    /// <summary>
    /// Base user control for modules
    /// </summary>
    public partial class ModuleControl : UserControl
    {
        #region Private declarations

        /// <summary>
        /// Per-run state handed to the client control as user state and returned in the completion
        /// callback, so the single completion handler can tell which run finished and whom to
        /// notify.
        /// </summary>
        internal class ExchangeProcessInfo {
            private string _CurrentExchangeType;
            /// <summary>
            /// Exchange type text; IsExchangeOf searches it for a case-insensitive substring such
            /// as "ORDERS" to decide whether the Orders module is notified.
            /// </summary>
            public string CurrentExchangeType {
                get {
                    return _CurrentExchangeType;
                }
                set {
                    _CurrentExchangeType = value;
                }
            }
            private Quaretix.InShop.DataTransfer.EnumExchangeMode _CurrentExchangeMode;
            public Quaretix.InShop.DataTransfer.EnumExchangeMode CurrentExchangeMode {
                get {
                    return _CurrentExchangeMode;
                }
                set {
                    _CurrentExchangeMode = value;
                }
            }
            private bool _Autosync = false;
            /// <summary>
            /// When true, ExchangeCompleted never shows the result dialog for this run, and
            /// StartExchange opens the form minimized.
            /// </summary>
            public bool Autosync {
                get {
                    return _Autosync;
                }
                set {
                    _Autosync = value;
                }
            }
            private bool _ExchangeRunning;
            /// <summary>
            /// Set by ExchangeInit and cleared by ExchangeCompleted, DisposeExchangeForm and the
            /// error paths; when this instance is MainExchangeProcess, it decides CheckExchange and
            /// the public ExchangeRunning.
            /// </summary>
            public bool ExchangeRunning {
                get {
                    return _ExchangeRunning;
                    
                }
                set {
                    _ExchangeRunning = value;
                }
            }
            private Quaretix.InShop.DataExchange.EnumFinishState exchangeFormfinishState;
            /// <summary>
            /// Copied from the form's finishState in ExchangeCompleted and DisposeExchangeForm;
            /// ShowExchangeResult shows nothing when it is Canceled.
            /// </summary>
            public Quaretix.InShop.DataExchange.EnumFinishState ExchangeFormFinishState {
                get {
                    return exchangeFormfinishState;
                }
                set {
                    exchangeFormfinishState = value;
                }
            }
            /// <summary>
            /// Builds a label "yyyyMMdd-hhmmss-N" from the current local time (hh is the 12-hour
            /// clock) and a random int N; the Replace calls strip any spaces.
            /// PrepareExchangeProcess puts it into the protocol file name and uses it to name the
            /// preparation subdirectory.
            /// </summary>
            private static string generateGuid() {
                // generate printable guid
                System.Random rand = new System.Random(DateTime.Now.Ticks.GetHashCode());
                // Random.Next() returns a value from 0 up to int.MaxValue - 1, so the suffix never
                // carries a minus sign.
                int randomTicks = rand.Next();
                return DateTime.Now.ToString("yyyyMMdd-hhmmss").Replace(" ", "") + "-" + randomTicks.ToString().Replace(" ", "");
            }
            /// <summary>
            /// Evaluated once per instance, so each ExchangeProcessInfo gets its label at
            /// construction and keeps it for the whole run.
            /// </summary>
            public string guid = generateGuid();

            /// <summary>
            ///  displayed transfer form; only for runninf process not stored in protocol
            /// </summary>
            public ExchangeForm exchangeForm = null;

            /// <summary>
            ///  called after process is finished
            /// </summary>
            private System.EventHandler<TransferEventArgs> _finishHandler;
            /// <summary>
            /// Invoked by RaiseOnExchangeFinished with the mapped status; when set,
            /// ExchangeCompleted does not show the standard result dialog.
            /// </summary>
            public System.EventHandler<TransferEventArgs> OnFinishHandler {
                get {
                    return _finishHandler;
                }
                set {
                    _finishHandler = value;
                }
            }
        }

        /// <summary>
        /// Name of config entry for the shop web address.
        /// </summary>
        private const string WWW_ADDRESS = "WWWAddress";
        /// <summary>
        /// The run that ExchangeRunning, CheckExchange, the cancel button and the progress ticks
        /// refer to. StartExchange assigns it for every method except TESTCONNECTION and TESTFTP,
        /// so tests never block or replace a regular run; the direct upload and download methods
        /// reuse it or create it.
        /// </summary>
        private ExchangeProcessInfo MainExchangeProcess = null;
        /// <summary>
        /// Last transfer information.
        /// </summary>
        private TransferStatus lastTransferStatus = TransferStatus.Unknown;
        /// <summary>
        /// Method and protocol path of the last completed run, stored by ExchangeCompleted;
        /// GetLastTransferFromProtocol and btnShowProtocol_Click read the stored path instead of
        /// the primary file only when this method is TESTCONNECTION.
        /// </summary>
        private EnumExchangeMethod lastTransferMethod = EnumExchangeMethod.UNKNOWN;
        private string lastTransferProtocol = string.Empty;

        /// <summary>
        /// On-line transfer mode. 
        /// </summary>
        private bool isOnLineTransferMode = false;
        /// <summary>
        /// Transfer status.
        /// </summary>
        private TransferStatus status = TransferStatus.Inactive;
        /// <summary>
        /// Timer counter.
        /// </summary>
        private int onLineStopWatch = 0;
        /// <summary>
        /// Value after which transfer starts (sec)
        /// </summary>
        private int onLineStopWatchTimeOut = 5 * 60;
        /// <summary>
        /// Text of the broken licence restrictions, filled by CheckRestrictions and appended to the
        /// dialog shown when an automatic run is refused.
        /// </summary>
        private string brokenRestrictions = string.Empty;

        /// <summary>
        /// Active transfer status. running/waiting/inactive
        /// </summary>
        public TransferStatus Status { get { return status; } }
        #endregion

        #region ReadSettings

        /// <summary>
        /// Load values from settings for local auto synchronization.
        /// </summary>
        /// <returns>
        /// Object <see cref="PreExchange"/> with values for auto synchronization.
        /// </returns>
        private PreExchange ReadSettingForAutoSync(string subdir) {
            // Each setting falls back to a fixed default when its key is absent: SynchAgends 7,
            // store counts off, files on, multi-site off, and the customer check and both
            // multi-site types 0.
            PreExchange pe = new PreExchange();
            // Resolves to "Modules.Settings", the same section LoadSettings reads.
            String section = String.Format("Modules.{0}", "Settings");

            pe.SyncAgend = InstanceInfo.Infrastructure.SQLConfig.ValueExists(section, "SynchAgends") ? InstanceInfo.Infrastructure.SQLConfig.ReadInteger(section, "SynchAgends") : 7;
            pe.UpdateStoreCount = InstanceInfo.Infrastructure.SQLConfig.ValueExists(section, "SynchCountOnStoreEnabled") ? InstanceInfo.Infrastructure.SQLConfig.ReadBoolean(section, "SynchCountOnStoreEnabled") : false;
            pe.WithFiles = InstanceInfo.Infrastructure.SQLConfig.ValueExists(section, "SynchFilesEnabled") ? InstanceInfo.Infrastructure.SQLConfig.ReadBoolean(section, "SynchFilesEnabled") : true;
            pe.MultiSiteSync = InstanceInfo.Infrastructure.SQLConfig.ValueExists(section, "SynchMultiSiteEnabled") ? InstanceInfo.Infrastructure.SQLConfig.ReadBoolean(section, "SynchMultiSiteEnabled") : false;
            pe.CheckImportCustAndOrders = InstanceInfo.Infrastructure.SQLConfig.ValueExists(section, "SynchCheckCustomers") ? InstanceInfo.Infrastructure.SQLConfig.ReadInteger(section, "SynchCheckCustomers") : 0;
            pe.MultiSiteExportType = InstanceInfo.Infrastructure.SQLConfig.ValueExists(section, "SynchMultiSiteExport") ? InstanceInfo.Infrastructure.SQLConfig.ReadInteger(section, "SynchMultiSiteExport") : 0;
            pe.MultiSiteImportType = InstanceInfo.Infrastructure.SQLConfig.ValueExists(section, "SynchMultiSiteImport") ? InstanceInfo.Infrastructure.SQLConfig.ReadInteger(section, "SynchMultiSiteImport") : 0;
            // The exchange client folder is a sibling of the executable's folder, "<exe
            // folder>\..\ExchangeClient"; Path.Combine leaves the ".." unresolved.
            pe.ExchangeDir = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "..\\ExchangeClient");
            // StartExchange and PrepareExchangeProcess both pass exchangePI.guid as subdir, so
            // each run prepares its data under its own label.
            pe.PrepareExchangeForAutoSync(subdir);

            return pe;
        }

        #endregion

        #region Constructor and Settings methods

        /// <summary>
        /// Initializes a new instance of the <see cref="ModuleControl"/> class.
        /// </summary>
        public ModuleControl()
        {
            // Must run first because UpdateGUI writes into the labels and panels the designer code
            // creates.
            InitializeComponent();
            this.DoubleBuffered = true;
            // Runs while isOnLineTransferMode still has its initial false, so the first layout is
            // the off-line one; LoadSettings then calls StartWaiting, which redraws with the
            // stored mode. It also reads the last result once from the protocol file or the
            // database.
            UpdateGUI();
            
            LoadSettings();
        }


        /// <summary>
        /// Load values from settings.
        /// </summary>
        public void LoadSettings()
        {
            String section = String.Format("Modules.{0}", "Settings");

            // A missing key means automatic exchange is off.
            if (InstanceInfo.Infrastructure.SQLConfig.ValueExists(section, "AutomaticSynchEnabled"))
            {
                isOnLineTransferMode = InstanceInfo.Infrastructure.SQLConfig.ReadBoolean(section, "AutomaticSynchEnabled");
            }
            else
            {
                isOnLineTransferMode = false;
            }

            if (InstanceInfo.Infrastructure.SQLConfig.ValueExists(section, "SynchInterval"))
            {
                // Stored in minutes and converted to seconds, the unit the one-second timer counts
                // down: a value of 10 gives 600 ticks. Convert.ToInt32 throws FormatException for
                // text that is not a number.
                onLineStopWatchTimeOut = Convert.ToInt32(InstanceInfo.Infrastructure.SQLConfig.ReadValue(section, "SynchInterval")) * 60;
            }
            else
            {
                // Default of 30 minutes (1800 seconds); both branches overwrite the 300 from the
                // field initializer, so that value is replaced before any tick.
                onLineStopWatchTimeOut = 30 * 60;
            }
            // Restarts the countdown only if the timer is stopped, so a new interval set while a
            // countdown runs applies from the next reset.
            StartWaiting();
        }

        /// <summary>
        /// Save values into settings.
        /// </summary>
        public void SaveSettings()
        {
        }

        /// <summary>
        /// Update labels and texts.
        /// </summary>
        private void UpdateGUI()
        {
            tpMain.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(1183); // Exchange data
            tpSlimMain.Text =" " + InstanceInfo.Infrastructure.LanguageManager.GetString(1184); // Automatic transfer control
            lblOnLineExhangeStopWatchInfo.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(1185); //Next transfer will be in:
            lblExchangeState.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(1189); // Transfer
            btnStartOnLineExchange.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(1187); // Transfer now
            // The licence notice and restart button texts are loaded here as well; the notice
            // stays hidden until an automatic run is refused.
            lblLicenceInformation.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3843);
            btnRestart.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3844);
            UpdateStatusGUI();
            UpdateLastExchangeStatusGUI();
            ThemeColorManager.ThemeForm(this);
            ProtocolSender.Infrastructure = InstanceInfo.Infrastructure;
        }

        /// <summary>
        /// Update transfer status.
        /// </summary>
        private void UpdateStatusGUI()
        {
            // Callers such as ExchangeCompleted may run on another thread; Control.Invoke runs
            // this method again synchronously on the control's own thread, where WinForms controls
            // must be touched.
            if (InvokeRequired)
            {
                Invoke(new Action(UpdateStatusGUI));
            }
            else
            {
                // Layout is suspended so the panels swapping visibility re-dock once instead of
                // after each change.
                pnlClientArea.SuspendLayout();
                pbImage.Image = GetTranferStatusImage(Status);
                lblStatus.Text = GetTranferStatusText(Status);

                // Data_transfer and Stopped show only the progress panel; any other status shows
                // exactly one of the countdown panel and the start-button panel, chosen by
                // isOnLineTransferMode.
                if (Status == TransferStatus.Data_transfer || Status == TransferStatus.Stopped)
                {
                    pnlOnLineExchange.Visible = pnlOffLineExchange.Visible = false;
                    pnlTransferProgress.Visible = true;
                }
                else
                {
                    if (isOnLineTransferMode)
                    {
                        pnlOnLineExchange.Visible = true;
                        pnlOffLineExchange.Visible = false;
                    }
                    else
                    {
                        pnlOnLineExchange.Visible = false;
                        pnlOffLineExchange.Visible = true;
                    }
                    pnlTransferProgress.Visible = false;
                }
                pnlClientArea.ResumeLayout();
                // Pumps pending messages so the new state paints at once even when the caller
                // keeps the UI thread busy afterwards.
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Update on-line transfer stopwatch.
        /// </summary>
        private void UpdateStopWatch()
        {
            // Splits the remaining seconds: 125 gives minutes 2 and seconds 5 for format string
            // 1186, while 45 has zero minutes and uses 1188 with seconds only.
            if ((onLineStopWatch / 60) > 0)
                lblOnLineExchangeStopWatch.Text = string.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(1186), onLineStopWatch / 60, onLineStopWatch % 60);
            else
                lblOnLineExchangeStopWatch.Text = string.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(1188), onLineStopWatch % 60);
        }

        /// <summary>
        /// Gets last transfer from database protocol and update gui.
        /// </summary>
        private void UpdateLastExchangeStatusGUI()
        {
            // Only an unknown status triggers a lookup; once ExchangeCompleted has stored a
            // result, that value is shown without reading the protocol or database again.
            if (lastTransferStatus == TransferStatus.Unknown)
            {
                // The protocol file is asked first; the database is queried only when the protocol
                // gives Unknown, for example when the file is missing or cancelled.
                lastTransferStatus = GetLastTransferFromProtocol();
                if (lastTransferStatus == TransferStatus.Unknown)
                    lastTransferStatus = GetLastTransferFromDB(lastTransferStatus);
            }

            // Still unknown after both sources, such as no protocol file and an unmapped database
            // code, hides the whole last-exchange panel.
            if (lastTransferStatus == TransferStatus.Unknown)
            {
                pnlLastExchange.Visible = false;
            }
            else
            {
                pbLastExchangeStatus.Image = GetTranferStatusImage(lastTransferStatus);
                lblLastExchangeStatus.Text = GetTranferStatusText(lastTransferStatus);
                pnlLastExchange.Visible = true;
            }
        }

        /// <summary>
        /// Derives the last result from the local protocol pair. Main protocol: WasError gives
        /// potential error, otherwise error items give "with exceptions", otherwise correct; a
        /// cancelled protocol gives Unknown. The secondary file can only worsen the result: an
        /// error forces potential error, and error items turn "correct" into "with exceptions".
        /// </summary>
        private TransferStatus GetLastTransferFromProtocol()
        {
            TransferStatus ret = TransferStatus.Unknown;
            string protoPath = System.IO.Path.Combine(InstanceInfo.Infrastructure.DesignerPaths.LocalUser, "ExchangeProtocol.xml");
            string protoSecPath = System.IO.Path.Combine(InstanceInfo.Infrastructure.DesignerPaths.LocalUser, "ExchangeProtocol_sec.xml");

            // After a connection test the stored path points at the test protocol, which is read
            // alone; the empty protoSecPath makes File.Exists false so no secondary file is
            // merged. TESTFTP runs do not take this branch and the primary files are read.
            if (!string.IsNullOrEmpty(this.lastTransferProtocol) && this.lastTransferProtocol != protoPath && this.lastTransferMethod == EnumExchangeMethod.TESTCONNECTION) {
                // test connection
                protoSecPath = string.Empty;
                protoPath = this.lastTransferProtocol;
            }

            if (System.IO.File.Exists(protoPath)) {
                ExchangeProtocol prot = new ExchangeProtocol(protoPath, InstanceInfo.Infrastructure.LanguageManager);
                if (!prot.Cancelled) {
                    if (prot.WasError) {
                        ret = TransferStatus.Potential_data_transfer_error__verify;
                    }
                    else
                        if (prot.WithErrorItems) {
                        ret = TransferStatus.Data_transfer_concluded_with_exceptions;
                    }
                    else {
                        ret = TransferStatus.Data_transfer_concluded_correctly;
                    }

                    // Example: main correct plus secondary with error items gives "with
                    // exceptions"; main "with exceptions" plus secondary WasError gives potential
                    // error.
                    if (System.IO.File.Exists(protoSecPath)) {
                        ExchangeProtocol protSec = new ExchangeProtocol(protoSecPath, InstanceInfo.Infrastructure.LanguageManager);
                        if (protSec.WasError)
                            ret = TransferStatus.Potential_data_transfer_error__verify;
                        if (ret == TransferStatus.Data_transfer_concluded_correctly && protSec.WithErrorItems) {
                            ret = TransferStatus.Data_transfer_concluded_with_exceptions;
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns false only when the checker lists invalid restrictions; a demo licence, unloaded
        /// restriction data or any exception all yield true, the last because retVal starts as true
        /// and the catch only logs.
        /// </summary>
        private bool CheckRestrictions()
        {
            bool retVal = true;
            try
            {
                // Cleared first so text from an earlier failed check is not shown after a passing
                // one.
                this.brokenRestrictions = string.Empty;
                MSRestrictions.Instance.TryLoadData(true);
                if (MSRestrictions.Instance.IsDemo || !MSRestrictions.Instance.Loaded)
                {
                    return true; //demo version need not check
                }

                RestrictionsInfo restrictionsInfo = RestrictionChecker.CheckRestrictions(InstanceInfo.Infrastructure.BusinessCore, InstanceInfo.Infrastructure.DbEngine);
                if (restrictionsInfo.InvalidRestrictions != null && restrictionsInfo.InvalidRestrictions.Count > 0)
                {
                    retVal = false;
                    // Infrastructure is assigned just before GetBrokenRestrictionsText when it has
                    // not been set yet.
                    if (MSRestrictions.Instance.Infrastructure == null) MSRestrictions.Instance.Infrastructure = InstanceInfo.Infrastructure;
                    this.brokenRestrictions = MSRestrictions.Instance.GetBrokenRestrictionsText(restrictionsInfo.InvalidRestrictions);
                }
                else
                {
                    retVal = true;
                }
            }
            catch (Exception ex)
            {
                Codebooks.ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
            return retVal;
        }
        
        /// <summary>
        /// Shows progress of transfer.
        /// </summary>
        /// <param name="exchangeForm">exchange form</param>
        private void UpdateProgressStatus(ExchangeForm exchangeForm)
        {
            // A null form, such as one already released, leaves the window title and progress bar
            // unchanged.
            if (exchangeForm != null)
            {
                // Title format 1196 gets the current progress; when a connection section exists
                // for the warehouse, the shop's web address is appended after " - ".
                exchangeForm.Text = String.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(1196), exchangeForm.ExchangeClientControl.ProgressState);
                string sectionName = "Shop.Connection." + InstanceInfo.Infrastructure.WarehouseIndex.ToString();
                if (InstanceInfo.Infrastructure.ConfigManager.SectionExists(sectionName))
                {
                    exchangeForm.Text = exchangeForm.Text + " - " + InstanceInfo.Infrastructure.ConfigManager.ReadValue(sectionName, WWW_ADDRESS);
                }
                // ProgressBar.Value throws ArgumentOutOfRangeException outside Minimum..Maximum (0
                // to 100 by default); from the timer tick such an exception lands in its catch,
                // which stops the timer.
                pbProgress.Value = exchangeForm.ExchangeClientControl.ProgressState;
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Starts waiting for next on-line exchange.
        /// </summary>
        private void StartWaiting()
        {
            // In on-line mode the countdown is reset only when the timer is stopped; while it
            // already runs, for example during a manual transfer started by StartExchange, nothing
            // changes here. Off-line mode just shows Unknown and leaves the timer as it is.
            if (isOnLineTransferMode)
            {
                if (!tmStopWatch.Enabled)
                {
                    status = TransferStatus.Wait_for_data_transfer;
                    UpdateStatusGUI();
                    this.hideLicenceInformation();
                    // The countdown starts from the full interval: with SynchInterval 10 the first
                    // automatic run comes after 600 ticks.
                    onLineStopWatch = onLineStopWatchTimeOut;
                    tmStopWatch.Enabled = true;
                }
            }
            else
            {
                status = TransferStatus.Unknown;
                UpdateStatusGUI();
            }
        }

        /// <summary>
        /// Marshals to the UI thread the same way as UpdateStatusGUI before hiding the licence
        /// notice.
        /// </summary>
        private void hideLicenceInformation()
        {
            if (this.InvokeRequired) this.Invoke(new Action(hideLicenceInformation)); else
            lblLicenceInformation.Visible = false;
        }

        #endregion


        #region Exchange methods

        /// <summary>
        /// Marks the run as started; every start path calls it before RunActionAsync, so
        /// ExchangeRunning is true while the client control works.
        /// </summary>
        internal void ExchangeInit(ExchangeProcessInfo exchangePI)
        {
            exchangePI.ExchangeRunning = true;
        }

        /// <summary>
        /// Guard for manual starts: throws ELocalExchangeRunning while the main run is unfinished;
        /// tests never become MainExchangeProcess and so never trigger it.
        /// </summary>
        internal void CheckExchange() {
            if (MainExchangeProcess != null && MainExchangeProcess.ExchangeRunning)
                throw new ELocalExchangeRunning(Quaretix.InShop.DataExchange.Texts.OtherStrings[1]);
        }

        public bool CheckCommunicationSettings() {
            bool allExists = false;
            if (InstanceInfo.Infrastructure.ConfigManager.SectionExists("Shop.Connection." + InstanceInfo.Infrastructure.WarehouseIndex)) {
                System.Collections.Hashtable values = InstanceInfo.Infrastructure.ConfigManager.ReadValues("Shop.Connection." + InstanceInfo.Infrastructure.WarehouseIndex);
                const string ftp = "ftp://";
                const string http = "http://";
                string ftpRaw = (string)values["FtpAddress"];
                string ftpAddress = string.IsNullOrEmpty(ftpRaw) ? string.Empty : (ftpRaw.StartsWith(ftp) ? ftpRaw + "/inshop" : ftp + ftpRaw + "/inshop");
                string ftpUser = (string)values["FtpUser"];
                string ftfPassword = (string)values["FtpPassword"];
                string wwwRaw = (string)values[WWW_ADDRESS];
                string wwwAddress = string.IsNullOrEmpty(wwwRaw) ? string.Empty : (wwwRaw.StartsWith(http) ? wwwRaw : http + wwwRaw);
                string serverPassword = (string)values["ServerPassword"];
                string serverUser = (string)values["ServerUser"];
                allExists = !string.IsNullOrEmpty(ftpAddress) && !string.IsNullOrEmpty(ftpUser) && !string.IsNullOrEmpty(ftfPassword) && !string.IsNullOrEmpty(wwwAddress) && !string.IsNullOrEmpty(serverPassword) && !string.IsNullOrEmpty(serverUser);
            }
            return allExists;
        }

        /// <summary>
        /// Starts new exchange process thread.
        /// </summary>
        /// <param name="AutoSync">is autosync launch</param>
        /// <param name="preExchange">exchange settings or null to load from setting</param>
        private void StartExchange(bool AutoSync, PreExchange preExchange) {
            // Convenience overload that drops the returned process info.
            StartExchange(AutoSync, preExchange, null);
        }
        /// <summary>
        /// Always non-silent: failures are reported in dialogs instead of being rethrown.
        /// </summary>
        private ExchangeProcessInfo StartExchange(bool AutoSync, PreExchange preExchange, EventHandler<TransferEventArgs> handler) {
            return StartExchange(AutoSync, false, preExchange, handler);
        }
        /// <summary>
        /// Core start path. The order matters: settings are checked, a new ExchangeProcessInfo is
        /// created so its label can name the protocol file, the form is prepared, the run is marked
        /// running and only then started asynchronously. Returns null when connection settings are
        /// incomplete and the call is not silent; silent calls throw instead.
        /// </summary>
        private ExchangeProcessInfo StartExchange(bool AutoSync, bool silent, PreExchange preExchange, EventHandler<TransferEventArgs> handler) {
            // Set before the check so a failed check can replace it with the error status.
            status = TransferStatus.Transfer_starting;

            // check server Connetction Settings
            if (!CheckCommunicationSettings()) {
                // Non-silent callers get a dialog and a null return; silent callers get
                // ECommunicationSettingError after the status is set to potential error.
                if (!silent)
                    Quaretix.InShop.Designer.GUI.Dialogs.StandardHTMLDialog.Show(InstanceInfo.Infrastructure.LanguageManager.GetString(0), InstanceInfo.Infrastructure.LanguageManager.GetString(2667),
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                else {
                    status = TransferStatus.Potential_data_transfer_error__verify;
                    throw new InShop.DataExchange.ECommunicationSettingError(InstanceInfo.Infrastructure.LanguageManager.GetString(2667));
                }
                status = TransferStatus.Potential_data_transfer_error__verify;
                return null;
            }

            PreExchange pe = null;
            EnumExchangeMethod exchangeMethod = EnumExchangeMethod.UNKNOWN;
            ExchangeProcessInfo exchangePI = new ExchangeProcessInfo();
            // A null preExchange marks an automatic run: settings come from the config and are
            // prepared in a subdirectory named by the run label.
            if (preExchange == null) {
                // load transfer settings
                pe = ReadSettingForAutoSync(exchangePI.guid);
                exchangeMethod = pe.ExchangeMethod;
            }
            else
                exchangeMethod = preExchange.ExchangeMethod;

            // The form belongs to this run alone; DisposeExchangeForm closes and releases it when
            // the run ends or fails.
            ExchangeForm exchangeForm = new ExchangeForm(exchangeMethod);
            exchangePI.exchangeForm = exchangeForm;
            exchangePI.OnFinishHandler = handler;

            // Connection and FTP tests run beside the main process instead of replacing it, so
            // they never change ExchangeRunning.
            if (exchangeMethod != EnumExchangeMethod.TESTCONNECTION && exchangeMethod != EnumExchangeMethod.TESTFTP)
            // connection tests do not run as the main exchange process
                MainExchangeProcess = exchangePI;
            exchangePI.Autosync = AutoSync;

            if (preExchange != null) {
                exchangePI.CurrentExchangeType = preExchange.ExchangeType;
                exchangePI.CurrentExchangeMode = (Quaretix.InShop.DataTransfer.EnumExchangeMode)preExchange.ExchangeMode;
            }
            else {
                exchangePI.CurrentExchangeType = pe.ExchangeType;
                exchangePI.CurrentExchangeMode = (Quaretix.InShop.DataTransfer.EnumExchangeMode)pe.ExchangeMode;
                // From here on preExchange is never null, which PrepareExchangeProcess and the
                // method checks below rely on.
                preExchange = pe;
            }
            // Enabled so that ticks refresh the progress bar while status is Data_transfer.
            tmStopWatch.Enabled = true;
            status = TransferStatus.Data_transfer;

            try {
                UpdateStatusGUI();
                // Subscribes ExchangeCompleted and copies the settings onto the client control
                // before ExchangeInit marks the run as running.
                PrepareExchangeProcess(exchangePI, AutoSync, silent, preExchange);
                try {
                    ExchangeInit(exchangePI);
                    // Automatic runs start minimized; manual ones show the client control filling
                    // the form.
                    if (AutoSync) exchangeForm.WindowState = FormWindowState.Minimized;
                    else {
                        exchangeForm.WindowState = FormWindowState.Normal;
                        exchangeForm.ExchangeClientControl.Dock = DockStyle.Fill;
                        exchangeForm.Refresh();
                    }
                    exchangeForm.ExchangeClientControl.ConfigManager = InstanceInfo.Infrastructure.ConfigManager;
                    // Silent runs never show the form, but the form still owns the client control
                    // doing the work.
                    if (!silent) exchangeForm.Show(this.ParentForm);
                    // Tests are not announced to other modules. Other runs whose type contains
                    // "ORDERS" notify only the Orders module; all others go to the broadcast
                    // target. Both receive an ExchangeInfo with finish state Unknown and no error.
                    if (!(preExchange.ExchangeMethod == EnumExchangeMethod.TESTCONNECTION 
                          || preExchange.ExchangeMethod == EnumExchangeMethod.TESTFTP)) {
                        if (IsExchangeOf("ORDERS", preExchange.ExchangeType))
                            InstanceInfo.Infrastructure.ModuleManager.InvokeModuleMethod("Orders", true, "ExchangeStarted", new Object[] {
                            getExchangeInfo(preExchange.ExchangeMethod, preExchange.ExchangeType, exchangePI.CurrentExchangeMode, EnumFinishState.Unknown, null, null)});
                        else
                            InstanceInfo.Infrastructure.ModuleManager.InvokeModuleMethod("__$$ModuleBroadcast$_", false, "ExchangeStarted", new Object[] {
                            getExchangeInfo(preExchange.ExchangeMethod, preExchange.ExchangeType, exchangePI.CurrentExchangeMode, EnumFinishState.Unknown, null, null) });
                    }
                    // start data transfer
                    exchangeForm.ExchangeClientControl.RunActionAsync(exchangePI);
                }
                catch (ERemoteExchangeRunning ex) {
                    // A run blocked on the server side releases its form and clears its running
                    // flag before reporting or rethrowing, so it does not block a later start.
                    DisposeExchangeForm(exchangePI);
                    exchangePI.ExchangeRunning = false;
                    status = TransferStatus.Potential_data_transfer_error__verify;
                    if (!silent) MessageBox.Show(ex.Message, InstanceInfo.Infrastructure.LanguageManager.GetString(2137), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    else throw;
                }
            }
            catch (ELocalExchangeRunning ex) {
                // Same cleanup for a local conflict; silent callers receive the exception.
                DisposeExchangeForm(exchangePI);
                exchangePI.ExchangeRunning = false;
                status = TransferStatus.Potential_data_transfer_error__verify;
                if (!silent) MessageBox.Show(ex.Message, InstanceInfo.Infrastructure.LanguageManager.GetString(2137), MessageBoxButtons.OK, MessageBoxIcon.Error);
                else throw;
            }
            // Also returned after a handled error, in which case its ExchangeRunning is false.
            return exchangePI;
        }

        // is exchange running - public
        public bool ExchangeRunning {
            get {
                // Only the main run counts; a running connection test reports false.
                if (MainExchangeProcess == null) return false;
                else return MainExchangeProcess.ExchangeRunning;
            }
            set {
                // Creates an empty process info when none exists, so the flag can be set before
                // any run has started.
                if (MainExchangeProcess == null) MainExchangeProcess = new ExchangeProcessInfo();
                MainExchangeProcess.ExchangeRunning = value;
            }
        }

        /// <summary>
        /// Prepars exchange form before transfer.
        /// </summary>
        /// <param name="exchangePI">exchange information</param>
        /// <param name="AutoSync">is it transfer from auto transfer launch</param>
        private void PrepareExchangeProcess(ExchangeProcessInfo exchangePI, bool AutoSync, bool silent, PreExchange preExchange)
        {
            ExchangeForm exchangeForm = exchangePI.exchangeForm;
            // Each form gets its own subscription; ExchangeCompleted is the single completion path
            // for all runs.
            exchangeForm.ExchangeClientControl.OnCompletedAction += new Quaretix.InShop.DataExchange.ExchangeClientControl.CompletedAction(ExchangeCompleted);
            // Tests write fixed protocol files; regular runs write "ExchangeProtocol_<label>.xml"
            // in the user folder, e.g. label "yyyyMMdd-hhmmss-42" gives
            // "ExchangeProtocol_yyyyMMdd-hhmmss-42.xml". BackupServerExchangeProtocol later copies
            // that file over ExchangeProtocol.xml and archives it.
            if (preExchange != null && preExchange.ExchangeMethod == EnumExchangeMethod.TESTFTP)
                exchangeForm.ExchangeClientControl.ProtocolPath = System.IO.Path.Combine(InstanceInfo.Infrastructure.DesignerPaths.LocalUser, "TestFTPProtocol.xml");
            else  if (preExchange != null && preExchange.ExchangeMethod == EnumExchangeMethod.TESTCONNECTION)
                exchangeForm.ExchangeClientControl.ProtocolPath = System.IO.Path.Combine(InstanceInfo.Infrastructure.DesignerPaths.LocalUser, "TestConnectionProtocol.xml");
            else {
                string protPath = System.IO.Path.Combine(InstanceInfo.Infrastructure.DesignerPaths.LocalUser, "ExchangeProtocol.xml");
                if (exchangePI != null) { // guid
                    string protPath_dir = System.IO.Path.GetDirectoryName(protPath);
                    string protPath_filename = System.IO.Path.GetFileNameWithoutExtension(protPath);
                    string protPath_extension = System.IO.Path.GetExtension(protPath);
                    string protPath_filename_new = protPath_filename + "_" + exchangePI.guid + protPath_extension;
                    protPath = System.IO.Path.Combine(protPath_dir, protPath_filename_new);
                }
                exchangeForm.ExchangeClientControl.ProtocolPath = protPath;
            }
            PreExchange pe;
            // Automatic runs read the settings again from the config; manual runs use the
            // PreExchange passed in, which must not be null on this branch.
            if (AutoSync) {
                pe = ReadSettingForAutoSync(exchangePI.guid);
            }
            else {
                pe = preExchange;
                // Same ExchangeClient folder as ReadSettingForAutoSync uses.
                pe.ExchangeDir = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "..\\ExchangeClient");
                // Prepares the run in the subdirectory named by the run label.
                pe.PrepareExchange(exchangePI.guid);
            }

            // The encryption flag is applied only to synchronisation and the two database
            // transfers; for other methods the client control keeps its own value.
            if (pe.ExchangeMethod == EnumExchangeMethod.SYNCHRONISATION || pe.ExchangeMethod == EnumExchangeMethod.DOWNLOADFROMSERVERTODB || pe.ExchangeMethod == EnumExchangeMethod.UPLOADTOSERVERFROMDB)
                exchangeForm.ExchangeClientControl.IsExchangeEncryption = pe.IsEncryption;
            exchangeForm.ExchangeClientControl.MasterMode = pe.MasterMode;
            exchangeForm.ExchangeClientControl.MasterParams = pe.MasterParams;
            exchangeForm.ExchangeClientControl.OtherExchangeParams = pe.OtherExchangeParams;

            exchangeForm.ExchangeClientControl.SendNewsLetter = pe.SendNewsLetter;
            exchangeForm.ExchangeClientControl.ShowMailingPreview = pe.ShowPreview;
            exchangeForm.ExchangeClientControl.ImportXmlSchema = pe.ImportTemplate;
            exchangeForm.ExchangeClientControl.ExportXmlSchema = pe.ExportTemplate;
            exchangeForm.ExchangeClientControl.ExchangeMethod = pe.ExchangeMethod;
            exchangeForm.ExchangeClientControl.ExchangeMode = pe.ExchangeMode;
            // DateFrom is passed only in SELECTED mode and left untouched otherwise.
            if (pe.ExchangeMode == (int)Quaretix.InShop.DataTransfer.EnumExchangeMode.SELECTED)
                exchangeForm.ExchangeClientControl.DateFrom = pe.DateFrom;
            exchangeForm.ExchangeClientControl.ExchangeType = pe.ExchangeType;
            exchangeForm.ExchangeClientControl.ExchangeTypeNum = pe.ExchangeTypeNum;
            exchangeForm.ExchangeClientControl.WithFiles = pe.WithFiles;
            exchangeForm.ExchangeClientControl.ContinueOnFilesUploadError = pe.ContinueOnFilesUploadError;
            // A global setting can switch off the changed-files-only upload; without the key only
            // changed files are uploaded.
            if (InstanceInfo.Infrastructure.SQLConfig.ValueExists(SQLConfig.GlobalSettingSection, SQLConfig.UploadOnlyChangedFilesInChangeMode))
                exchangeForm.ExchangeClientControl.OnlyChangedFiles = InstanceInfo.Infrastructure.SQLConfig.ReadBoolean(SQLConfig.GlobalSettingSection, SQLConfig.UploadOnlyChangedFilesInChangeMode);
            else
                exchangeForm.ExchangeClientControl.OnlyChangedFiles = true;
            // Read back in ExchangeCompleted to suppress dialogs and in DisposeExchangeForm to
            // skip the confirmation.
            exchangeForm.ExchangeClientControl.Silent = silent;
                exchangeForm.ExchangeClientControl.SelectedUIDs = pe.SelectedUIDs;
        }

        /// <summary>
        /// Disposes exchange window and allocated ressources.
        /// </summary>
        private void DisposeExchangeForm(ExchangeProcessInfo exchangePI)
        {
            // Returns at once for a null process info, and does nothing when the form has already
            // been released.
            if (exchangePI == null) return;
            ExchangeForm exchangeForm = exchangePI.exchangeForm;
            if (exchangeForm != null)
            {
                // Copied before the form closes so ShowExchangeResult can still read it
                // afterwards.
                exchangePI.ExchangeFormFinishState = exchangeForm.finishState;
                // An action still running and not cancelled needs confirmation (text 3643) before
                // the form is torn down; silent runs take Yes. On No, the form and the running
                // flag stay as they are.
                if (exchangeForm.ExchangeClientControl.ActionRunning && exchangeForm.finishState != EnumFinishState.Canceled)
                {
                    DialogResult dr = System.Windows.Forms.DialogResult.Yes;
                    if (!exchangeForm.ExchangeClientControl.Silent) dr = Quaretix.InShop.Designer.GUI.Dialogs.StandardHTMLDialog.Show(InstanceInfo.Infrastructure.LanguageManager.GetString(0), InstanceInfo.Infrastructure.LanguageManager.GetString(3643), MessageBoxButtons.YesNo);
                    if (dr == System.Windows.Forms.DialogResult.Yes)
                    {
                        try
                        {
                            // DeInitCore receives a tag string naming the branch that called it.
                            exchangeForm.ExchangeClientControl.DeInitCore("Exchange.ModuleControl.DisposeExchangeForm1");
                            exchangeForm.Close();
                            exchangePI.ExchangeRunning = false;
                        }
                        catch (Exception)
                        {
                        }
                        finally
                        {
                            // Exceptions from DeInitCore or Close are discarded; ExchangeRunning
                            // then keeps its previous value, but the form is still disposed and
                            // detached from the process info.
                            if (exchangeForm != null && !exchangeForm.IsDisposed) exchangeForm.Dispose();
                            exchangePI.exchangeForm = null;
                        }
                    }
                }
                else
                {
                    try
                    {
                        // Finished or cancelled actions get the same teardown without asking.
                        exchangeForm.ExchangeClientControl.DeInitCore("Exchange.ModuleControl.DisposeExchangeForm2");
                        exchangeForm.Close();
                        exchangePI.ExchangeRunning = false;
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        if (exchangeForm != null && !exchangeForm.IsDisposed) exchangeForm.Dispose();
                        exchangePI.exchangeForm = null;
                    }
                }
            }
        }

        // Data exchange complete.
        private void ExchangeCompleted(ResultData Args)
        {
            // Falls back to MainExchangeProcess when the callback carries no ExchangeProcessInfo;
            // every start path in this class passes one.
            ExchangeProcessInfo exchangePI = MainExchangeProcess;   // default process info - overide with UserData
            if (Args.UserState != null && Args.UserState is ExchangeProcessInfo) 
                exchangePI = Args.UserState as ExchangeProcessInfo;
            // Cleared first so the run no longer blocks new ones, even when its form is already
            // gone.
            exchangePI.ExchangeRunning = false;
            
            ExchangeForm exchangeForm = exchangePI.exchangeForm;

            // With no form left, nothing else happens: no status, protocol archive or
            // notification.
            if (exchangeForm != null)
            {
                exchangeForm.finishState = Args.Result;
                exchangePI.ExchangeFormFinishState = exchangeForm.finishState;
                // Maps the client result to the status shown in the last-exchange panel: Finished
                // to correct, Warning to "with exceptions", Canceled and ConnectionSecurityError
                // to backup server connection failed, AlreadyRunningError to transfer blocked,
                // anything else to potential error. Placing default between cases does not change
                // the matching.
                switch (Args.Result)
                {
                    case EnumFinishState.Canceled:
                        try {
                            lastTransferStatus = TransferStatus.Backup_server_connection_failed;
                            exchangePI.ExchangeRunning = false;
                        }
                        catch (Exception ex) { ProtocolSender.Instance.LogException(ex); }
                        break;
                    default:
                        lastTransferStatus = TransferStatus.Potential_data_transfer_error__verify;
                        break;
                    case EnumFinishState.Warning:
                        lastTransferStatus = TransferStatus.Data_transfer_concluded_with_exceptions;
                        break;
                    case EnumFinishState.Finished:
                        lastTransferStatus = TransferStatus.Data_transfer_concluded_correctly;
                        break;
                    case EnumFinishState.ConnectionSecurityError:
                        lastTransferStatus = TransferStatus.Backup_server_connection_failed;
                        break;
                    case EnumFinishState.AlreadyRunningError:
                        lastTransferStatus = TransferStatus.Data_transfer_block;
                        break;
                }

                // Read before DisposeExchangeForm, which closes the form and sets
                // exchangePI.exchangeForm to null.
                string protPath = exchangeForm.ExchangeClientControl.ProtocolPath;
                EnumExchangeMethod currMethod = exchangeForm.ExchangeClientControl.ExchangeMethod;
                string currExchangeType = exchangeForm.ExchangeClientControl.ExchangeType;
                bool currSilent = exchangeForm.ExchangeClientControl.Silent;

                DisposeExchangeForm(exchangePI);
                // Stored for GetLastTransferFromProtocol and the protocol viewer, which switch to
                // the test protocol after a connection test.
                lastTransferMethod = currMethod;
                lastTransferProtocol = protPath;
                // Called once the form is gone; true means a handler took over reporting, which
                // suppresses the result dialog below.
                bool finishHandled = RaiseOnExchangeFinished(lastTransferStatus, Args);


                // Tests report through another module, identified by a fixed GUID, unless silent:
                // the first flag is true for success, the second for the cancelled or
                // connection-failure status.
                if (currMethod == EnumExchangeMethod.TESTCONNECTION ||
                    currMethod == EnumExchangeMethod.TESTFTP) {
                    if (!currSilent) {
                        object[] parameters = { lastTransferStatus == TransferStatus.Data_transfer_concluded_correctly,
                                              lastTransferStatus == TransferStatus.Backup_server_connection_failed};
                        InstanceInfo.Infrastructure.InterModuleMethodInvoker.InvokeModuleMethod(new Guid("{7EFB0106-BCE1-4b41-B918-4DE4D9D6FAA0}"), "ShowTestConnectionResult", parameters);
                    }
                }
                else {
                    // Only these four methods archive the protocol and may show the result dialog;
                    // other methods, such as order or password-hash downloads, write straight to
                    // ExchangeProtocol.xml and show neither.
                    switch (currMethod) {
                        case EnumExchangeMethod.SYNCHRONISATION:
                        case EnumExchangeMethod.UPLOAD_STORE:
                        case EnumExchangeMethod.DOWNLOADFROMSERVERTODB:
                        case EnumExchangeMethod.UPLOADTOSERVERFROMDB:
                        // Archiving happens for automatic and silent runs too, and before any
                        // result dialog.
                        BackupServerExchangeProtocol(currMethod, protPath);
                        if (!exchangePI.Autosync) {
                            // The result dialog is shown only when no finish handler is attached.
                            // When there is one, RaiseOnExchangeFinished returned true above and the
                            // handler's owner reports the outcome. Auto-sync runs never show it.
                            if (!finishHandled) { // Event.OnFinish is null in protocols (new data exchanger control)
                                // Flags traced from the status: Finished gives (true, false),
                                // Canceled gives (false, true), Warning gives (false, false),
                                // which asks whether to open the protocol.
                                if (!currSilent) ShowExchangeResult(exchangePI, lastTransferStatus == TransferStatus.Data_transfer_concluded_correctly, lastTransferStatus == TransferStatus.Backup_server_connection_failed);
                            }
                        }
                        break;
                    }
                }
                // The timer is stopped first because StartWaiting resets the countdown only when
                // the timer is off; each completed run thus starts a fresh full interval.
                if (isOnLineTransferMode) {
                    //Exchange process ended!
                    tmStopWatch.Enabled = false;
                    StartWaiting();
                }
                else {
                    // Off-line mode leaves the timer running; its ticks do nothing while status is
                    // Unknown and the mode is off-line.
                    status = TransferStatus.Unknown;
                }
                UpdateStatusGUI();
                // After FTP tests the last-exchange panel is not refreshed; otherwise the refresh
                // shows the result just mapped, since lastTransferStatus is no longer Unknown.
                if (currMethod != EnumExchangeMethod.TESTFTP)  // no auto refresh
                    UpdateLastExchangeStatusGUI();

                // Non-test runs clear the cache and ask all modules to reload their data; runs
                // whose type contains "ORDERS" also send ExchangeFinished with the result, error
                // and missing UIDs to the Orders module.
                if (InstanceInfo.Instance != null) {
                    if (currMethod != EnumExchangeMethod.TESTCONNECTION &&
                        currMethod != EnumExchangeMethod.TESTFTP) {
                        InstanceInfo.Infrastructure.CacheManager.ClearCache();
                        InstanceInfo.Infrastructure.ModuleManager.InvokeModuleMethod("__$$ModuleBroadcast$_", false, "RefreshData", new object[] { });
                        InstanceInfo.Infrastructure.ModuleManager.InvokeModuleMethod("__$$ModuleBroadcast$_", false, "Refresh", new object[] { });
                        if (IsExchangeOf("ORDERS", currExchangeType)) {
                            InstanceInfo.Infrastructure.ModuleManager.InvokeModuleMethod("Orders", "ExchangeFinished",  
                                 new Object[] {getExchangeInfo(currMethod, currExchangeType, exchangePI.CurrentExchangeMode, Args.Result, Args.Error, Args.MissingUIDs)});
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Archives a finished server exchange protocol. A per-run file is first copied over
        /// ExchangeProtocol.xml, and its "_sec" partner over ExchangeProtocol_sec.xml, so the
        /// viewer and status lookup see the latest run; it is then moved into a timestamped backup.
        /// When the run wrote ExchangeProtocol.xml itself, it is copied instead so the primary file
        /// remains.
        /// </summary>
        private void BackupServerExchangeProtocol(EnumExchangeMethod method, string protocolPath) {
            if (System.IO.File.Exists(protocolPath)) {
                string protFilePath = System.IO.Path.Combine(InstanceInfo.Infrastructure.DesignerPaths.LocalUser, "ExchangeProtocol.xml");
                string protSecFilePath = System.IO.Path.Combine(InstanceInfo.Infrastructure.DesignerPaths.LocalUser, "ExchangeProtocol_sec.xml");
                // The run's secondary protocol, e.g. "ExchangeProtocol_G.xml" becomes
                // "ExchangeProtocol_G_sec.xml".
                string protocolPath_sec = addFileNameSuffix(protocolPath);
                bool isNew = true;
                if (protocolPath != protFilePath) {
                    // copy the current protocol over the primary protocol file
                    try {
                        // Existing targets are deleted first because File.Copy without overwrite
                        // throws IOException when the target exists.
                        if (System.IO.File.Exists(protFilePath))
                            System.IO.File.Delete(protFilePath);
                        System.IO.File.Copy(protocolPath, protFilePath);
                        // Set only after the main copy succeeded; if the copy throws, isNew stays
                        // true and the per-run file is copied, not moved, below.
                        isNew = false;
                        if (System.IO.File.Exists(protSecFilePath))
                            System.IO.File.Delete(protSecFilePath);
                        if (System.IO.File.Exists(protocolPath_sec))
                            System.IO.File.Copy(protocolPath_sec, protSecFilePath);

                    }
                    catch (System.IO.IOException) { }
                }
                // The extension is normalised to start with a dot, with ".xml" when the path has
                // none.
                string extension = System.IO.Path.GetExtension(protocolPath);
                if (string.IsNullOrEmpty(extension)) extension = ".xml";
                if (!extension.StartsWith(".")) extension = "." + extension;
                string dir = Path.GetDirectoryName(protocolPath);
                // Backup name uses a 24-hour timestamp, e.g.
                // "ServerExchangeProtocol__yyyy-MM-dd-HH-mm-ss.xml", in the same folder as the
                // run's protocol.
                string protName = "ServerExchangeProtocol" + "__" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");
                string backupFilePath = System.IO.Path.Combine(dir, protName + extension);
                int ix = 0;
                // Clashes within the same second get a number appended to the name, 1, 2 and so on
                // up to 11; after that the loop stops and the last candidate is deleted and
                // reused.
                while (File.Exists(backupFilePath)) {
                    backupFilePath = System.IO.Path.Combine(dir, protName + (ix + 1).ToString() + extension);
                    ix++;
                    if (ix > 10) {
                        break;
                    }
                }
                if (File.Exists(backupFilePath))
                    File.Delete(backupFilePath);
                // isNew true means the source is ExchangeProtocol.xml itself or its copy failed,
                // so the source is kept; otherwise the per-run file is moved and disappears.
                if (isNew)
                    System.IO.File.Copy(protocolPath, backupFilePath);
                else
                    System.IO.File.Move(protocolPath, backupFilePath);
                string path_dir = System.IO.Path.GetDirectoryName(backupFilePath);
                // The mask "ServerExchangeProtocol_*.xml" matches the "__" backups; at most 100
                // are kept, none older than 3 days.
                RemoveOldBackupFiles(path_dir, ("ServerExchangeProtocol_" + "*" + extension), 100, 3);
            }
        }

        /// <summary>
        /// Inserts "_sec" before the extension, keeping the directory.
        /// </summary>
        private static string addFileNameSuffix(string fullFilePath) {
            string path_sec = Path.Combine(Path.GetDirectoryName(fullFilePath),
                                    Path.GetFileNameWithoutExtension(fullFilePath) + "_sec" + Path.GetExtension(fullFilePath));
            return path_sec;
        }

        /// <summary>
        /// Two passes: with maxDays above 0, files last written before now minus maxDays are
        /// deleted and the rest kept; if more than maxCount remain, the oldest are deleted until
        /// maxCount are left. Example: 103 recent files with maxCount 100 delete the 3 oldest.
        /// maxDays of 0 or less skips the age pass.
        /// </summary>
        private void RemoveOldBackupFiles(string dir, string mask, int maxCount, int maxDays) {
            List<string> files = new List<string>();
            string[] files0 = Directory.GetFiles(dir, mask);
            if (maxDays > 0) {
                // remove old files - older than maxDays
                foreach (string f in files0) {
                    System.DateTime lastMod = System.IO.File.GetLastWriteTime(f);
                    if (lastMod < DateTime.Now.AddDays(-maxDays)) {
                        File.Delete(f);
                    }
                    else files.Add(f); // not so old
                }
            }
            else {
                files.AddRange(files0);
            }
            if (files.Count > maxCount) {
                // too many old files - remove some old, but not old than maxDays
                List<System.IO.FileInfo> fileInfos = new List<System.IO.FileInfo>();
                foreach (string f in files) {
                    System.IO.FileInfo fInfo = new System.IO.FileInfo(f);
                    fileInfos.Add(fInfo);
                }
                // Sorted oldest first by last write time, so deletion starts with the oldest file.
                fileInfos.Sort(compareFilesByTime);
                int removeCnt = files.Count - maxCount;
                for (int i = 0; i < fileInfos.Count; i++) {
                    // FullName is already rooted, so Path.Combine returns it unchanged.
                    string f = Path.Combine(fileInfos[i].DirectoryName, fileInfos[i].FullName);
                    File.Delete(f);
                    removeCnt--;
                    if (removeCnt == 0)
                        break;
                }
            }
        }

        /// <summary>
        /// Ascending by LastWriteTime: 1 when fi1 is newer, -1 when older, 0 when equal.
        /// </summary>
        private int compareFilesByTime(System.IO.FileInfo fi1, System.IO.FileInfo fi2) {
            if (fi1.LastWriteTime > fi2.LastWriteTime) return 1;
            else if (fi2.LastWriteTime > fi1.LastWriteTime) return -1;
            else return 0;
        }
                                       
        /// <summary>
        /// Calls the run's OnFinishHandler with this control as sender, passing the mapped status
        /// plus the error details, phase and missing UIDs of the result. Returns true only when a
        /// handler existed and was called; results without an ExchangeProcessInfo or without a
        /// handler return false. The handler runs synchronously on the thread that delivered the
        /// completion.
        /// </summary>
        private bool RaiseOnExchangeFinished(TransferStatus status, ResultData resultData)
        {
            if (resultData.UserState != null) {
                if (resultData.UserState is ExchangeProcessInfo) {
                    ExchangeProcessInfo exchangeProccess = resultData.UserState as ExchangeProcessInfo;
                    EventHandler<TransferEventArgs> exchangeProcessFinish = exchangeProccess.OnFinishHandler;
                    if (exchangeProcessFinish != null) {
                        TransferEventArgs trfArgs = new TransferEventArgs();
                        trfArgs.Status = status;
                        trfArgs.Error = resultData.Error;
                        trfArgs.Errors = resultData.Errors;
                        trfArgs.Phase = resultData.Phase;
                        trfArgs.MissingUIDs = resultData.MissingUIDs;
                        exchangeProcessFinish(this, trfArgs);
                        return true;
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// Bundles what the Orders module or broadcast target receives: ExchangeStarted passes
        /// finish state Unknown with no error or UIDs, ExchangeFinished passes the real ones.
        /// </summary>
        private ExchangeInfo getExchangeInfo(EnumExchangeMethod method, string exchangeType, Quaretix.InShop.DataTransfer.EnumExchangeMode mode,
             EnumFinishState finishState, System.Exception error, List<string> missingUIDs) {

            ExchangeInfo trfinfo = new ExchangeInfo() { 
                Method = method,
                ExchangeType = exchangeType,
                Mode = mode,
                FinishState = finishState,
                Error=error};
            trfinfo.MissingUIDs = missingUIDs;

            return trfinfo; 
        }

        /// <summary>
        /// Check if given exchange content was transfered for explicit exchange.
        /// </summary>
        /// <param name="agend">aren-exID of exchange content</param>
        /// <param name="exchangeProcessInfo">process with info on exchange</param>
        /// <returns>true if is exchange of given content; false if not</returns>
        private bool IsExchangeOf(string agend, ExchangeProcessInfo exchangeProcessInfo)
        {
            // Reads the type from the process info and applies the same substring test.
            return IsExchangeOf(agend, exchangeProcessInfo.CurrentExchangeType);
        }

        /// <summary>
        /// Case-insensitive substring test: "ORDERS" matches "orders" or any longer type containing
        /// it, but not "ORDER"; null or empty types never match.
        /// </summary>
        private static bool IsExchangeOf(string agend, string exchangeType) {
            if (!string.IsNullOrEmpty(exchangeType)) {
                if (exchangeType.ToUpper().Contains(agend.ToUpper())) return true;
            }
            return false;
        }

        #endregion Exchange methods

        #region Exchange UI methods

        /// <summary>
        /// Displays exchange results in message box.
        /// </summary>
        /// <param Name="Completed">True if completed without errors and cancelation</param>
        /// <param Name="Cancel">True if cancelation occured</param>
        internal void ShowExchangeResult(ExchangeProcessInfo exchangePI, bool Completed, bool Cancel)
        {
            string text = string.Empty;
            string caption = InstanceInfo.Infrastructure.LanguageManager.GetString(2262);
            string sectionName = "Shop.Connection." + InstanceInfo.Infrastructure.WarehouseIndex.ToString();
            // The caption gets the shop's web address when a connection section exists for the
            // warehouse.
            if (InstanceInfo.Infrastructure.ConfigManager.SectionExists(sectionName))
            {
                caption = caption + " - " + InstanceInfo.Infrastructure.ConfigManager.ReadValue(sectionName, WWW_ADDRESS);
            }
            // A run whose form finished as Canceled shows nothing, whatever the two flags say.
            if (exchangePI.ExchangeFormFinishState != EnumFinishState.Canceled)
            {
                if (Completed) //exit with no errors
                {
                    // Success is shown with the connection-ok image instead of a standard icon.
                    text = InstanceInfo.Infrastructure.LanguageManager.GetString(2259);
                    Quaretix.InShop.Designer.GUI.Dialogs.StandardHTMLDialog.Show(caption, text, MessageBoxButtons.OK, Quaretix.InShop.Designer.Modules.Exchange.Properties.Resources.test_connection_ok);
                }
                else
                    if (Cancel) // Canceled by user or by error
                {
                    // Cancelled by the user or stopped by a connection failure.
                    text = InstanceInfo.Infrastructure.LanguageManager.GetString(2260);
                    Quaretix.InShop.Designer.GUI.Dialogs.StandardHTMLDialog.Show(caption, text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else // Completed with errors - may be, but probably there is no need for check
                {
                    // Neither success nor cancel: errors are possible, and answering Yes opens the
                    // protocol through another module identified by a fixed GUID.
                    text = InstanceInfo.Infrastructure.LanguageManager.GetString(2261);
                    if (Quaretix.InShop.Designer.GUI.Dialogs.StandardHTMLDialog.Show(caption, text, MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.Yes)
                    {
                        InstanceInfo.Infrastructure.InterModuleMethodInvoker.InvokeModuleMethod(new Guid("{7A95AC5A-FF04-47c9-87EE-EC47F435BBCF}"), "ShowProtocol");
                    }
                }
            }
        }

        /// <summary>
        /// Starts transfer form ececution.
        /// </summary>
        public void StartExchangeFromAgend(PreExchange preInitExchange) {
            // Shows the settings dialog first, never silent, with no finish handler.
            StartExchangeFromAgend(preInitExchange, null, false, false);
        }

        /// <summary>
        /// Starts a run prepared by another module. A running main exchange is refused with a
        /// dialog, or with ERemoteExchangeRunning when silent. Otherwise the ExchangeProps dialog
        /// lets the user confirm or change the settings, unless immediatelly is true, in which case
        /// preInitExchange is used as it stands.
        /// </summary>
        public void StartExchangeFromAgend(PreExchange preInitExchange,
                                           EventHandler<TransferEventArgs> handler, bool immediatelly, bool silent) {
            if (ExchangeRunning) {
                if (!silent) Quaretix.InShop.Designer.GUI.Dialogs.StandardHTMLDialog.Show(InstanceInfo.Infrastructure.LanguageManager.GetString(0), InstanceInfo.Infrastructure.LanguageManager.GetString(2206),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                else throw new Quaretix.InShop.DataExchange.ERemoteExchangeRunning(InstanceInfo.Infrastructure.LanguageManager.GetString(2206));
            }
            else {
                // Initialised from preInitExchange even when it is not shown, since SaveSettings
                // reads from it only on the dialog path.
                ExchangeProps dialogExchangeProps = new ExchangeProps();
                dialogExchangeProps.InitForm(preInitExchange);
                DialogResult dialogResult = DialogResult.OK;
                if (!immediatelly)
                    dialogResult = dialogExchangeProps.ShowDialog(this);
                if (dialogResult == DialogResult.OK)
                {
                    PreExchange pe;
                    if (!immediatelly)
                        pe = dialogExchangeProps.SaveSettings(); // wizzard settings
                    else
                        pe = preInitExchange; // direct testConnection settings
                    // SelectedUIDs are taken from preInitExchange on both paths, replacing
                    // whatever the dialog produced.
                    pe.SelectedUIDs = preInitExchange.SelectedUIDs;
                    ExchangeProcessInfo exchangePI = null;
                    try {
                        // The three-argument overload is never silent, so StartExchange reports
                        // its own errors in message boxes; silent here only governs the dialogs
                        // and rethrows of this method.
                        exchangePI = StartExchange(false, pe, handler);
                    } 
                    catch (ERemoteExchangeRunning) {
                        if (!silent) Quaretix.InShop.Designer.GUI.Dialogs.StandardHTMLDialog.Show(InstanceInfo.Infrastructure.LanguageManager.GetString(0), InstanceInfo.Infrastructure.LanguageManager.GetString(2206),
                              MessageBoxButtons.OK, MessageBoxIcon.Error);
                        // When StartExchange throws, the assignment above never completes and
                        // exchangePI is still null, so these cleanup calls do nothing;
                        // StartExchange has already released its own form.
                        DisposeExchangeForm(exchangePI);
                        if (exchangePI != null) exchangePI.ExchangeRunning = false;
                        if (silent) throw;
                    }
                    catch (ELocalExchangeRunning) {
                        if (!silent) Quaretix.InShop.Designer.GUI.Dialogs.StandardHTMLDialog.Show(InstanceInfo.Infrastructure.LanguageManager.GetString(0), InstanceInfo.Infrastructure.LanguageManager.GetString(2206),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        DisposeExchangeForm(exchangePI);
                        if (exchangePI != null) exchangePI.ExchangeRunning = false;
                        if (silent) throw;
                    }
                }
            }
        }


        /// <summary>
        /// Tests the connection to the shop server.
        /// </summary>
        public void TestConnectionToServer() {
            // Non-silent test without a finish handler.
            TestConnectionToServer(false, null);
        }

        public void TestConnectionToServer(EventHandler<TransferEventArgs> handler) {
            TestConnectionToServer(false, handler);
        }
        /// <summary>
        /// Builds a minimal PreExchange carrying only the TESTCONNECTION method; StartExchange
        /// keeps such runs out of MainExchangeProcess and writes TestConnectionProtocol.xml.
        /// </summary>
        public void TestConnectionToServer(bool silent, EventHandler<TransferEventArgs> handler) {
            PreExchange pe = new PreExchange();
            pe.ExchangeMethod = EnumExchangeMethod.TESTCONNECTION;
            StartExchange(false, silent, pe, handler);
        }

        /// <summary>
        /// Same for TESTFTP, which writes TestFTPProtocol.xml; after it completes the last-exchange
        /// panel is not refreshed.
        /// </summary>
        public void TestFTP(bool silent, EventHandler<TransferEventArgs> handler) {
            PreExchange pe = new PreExchange();
            pe.ExchangeMethod = EnumExchangeMethod.TESTFTP;
            StartExchange(false, silent, pe, handler);
        }

        /// <summary>
        /// Starts a store upload directly, without StartExchange: no connection check, status
        /// change, timer start or ExchangeStarted notice. It reuses or creates MainExchangeProcess
        /// and replaces its form; other fields of a reused process info, including OnFinishHandler
        /// and Autosync, keep their earlier values. The protocol goes straight to
        /// ExchangeProtocol.xml, so the archive step copies it rather than moving it.
        /// </summary>
        public void UploadStoreToServer() {
            ExchangeForm exchangeForm = new ExchangeForm();
            exchangeForm.ExchangeClientControl.OnCompletedAction += new Quaretix.InShop.DataExchange.ExchangeClientControl.CompletedAction(ExchangeCompleted);
            exchangeForm.ExchangeClientControl.ProtocolPath = System.IO.Path.Combine(InstanceInfo.Infrastructure.DesignerPaths.LocalUser, "ExchangeProtocol.xml");
            string exportFileName = "uploadstore_cfg.xml";
            exportFileName = System.IO.Path.Combine(InstanceInfo.Infrastructure.DesignerPaths.ApplicationRoot, "ExchangeClient");
            exportFileName = System.IO.Path.Combine(exportFileName, "uploadstore_cfg.xml");
            exchangeForm.ExchangeClientControl.SendNewsLetter = false;
            exchangeForm.ExchangeClientControl.ShowMailingPreview = false;
            exchangeForm.ExchangeClientControl.ExportXmlSchema = exportFileName;
            exchangeForm.ExchangeClientControl.ExchangeMethod = EnumExchangeMethod.UPLOAD_STORE;
            exchangeForm.ExchangeClientControl.ExchangeMode = (int)Quaretix.InShop.DataTransfer.EnumExchangeMode.CHANGES;
            exchangeForm.ExchangeClientControl.ExchangeType = "STORE";
            exchangeForm.ExchangeClientControl.WithFiles = false;
            if (MainExchangeProcess == null) MainExchangeProcess = new ExchangeProcessInfo();
            MainExchangeProcess.exchangeForm = exchangeForm;
            try {
                ExchangeInit(MainExchangeProcess);

                exchangeForm.WindowState = FormWindowState.Normal;
                exchangeForm.ExchangeClientControl.Dock = DockStyle.Fill;
                exchangeForm.Refresh();
                exchangeForm.ExchangeClientControl.ConfigManager = InstanceInfo.Infrastructure.ConfigManager;
                exchangeForm.Show(this.ParentForm);

                // Same user-state convention as StartExchange, so ExchangeCompleted finds
                // MainExchangeProcess in the result.
                exchangeForm.ExchangeClientControl.RunActionAsync(MainExchangeProcess);
            }
            catch (ERemoteExchangeRunning ex) {
                // A remote conflict releases the form, clears the flag and shows the message;
                // other exceptions reach the caller.
                DisposeExchangeForm(MainExchangeProcess);
                MainExchangeProcess.ExchangeRunning = false;
                MessageBox.Show(ex.Message, InstanceInfo.Infrastructure.LanguageManager.GetString(2137), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #endregion Exchange UI methods

        #region External interface

        /// <summary>
        /// Re-reads mode and interval; see LoadSettings for when a new interval applies to a
        /// running countdown.
        /// </summary>
        public void OnSettingsChanged()
        {
            LoadSettings();
        }

        /// <summary>
        /// Opens the same viewer as the protocol button.
        /// </summary>
        public void ShowProtocol()
        {
            btnShowProtocol_Click(this, new EventArgs());
        }

        #endregion

        #region InitExchange private methods

        /// <summary>
        /// Maps the code returned by sp_Exch__getlastprotocolstatus: 1 correct, 2 with exceptions,
        /// 3 potential error, 4 inactive, 5 backup server connection failed; any other value
        /// returns ActiveStatus, which UpdateLastExchangeStatusGUI passes as Unknown.
        /// Convert.ToInt32 turns a null scalar into 0, so no result also returns ActiveStatus.
        /// </summary>
        private TransferStatus GetLastTransferFromDB(TransferStatus ActiveStatus)
        {
            switch (Convert.ToInt32(InstanceInfo.Infrastructure.DbEngine.ExecuteScalar(CommandType.StoredProcedure, "sp_Exch__getlastprotocolstatus", null)))
            {
                case 3:
                    return TransferStatus.Potential_data_transfer_error__verify;
                case 5:
                    return TransferStatus.Backup_server_connection_failed;
                case 4:
                    return TransferStatus.Inactive;
                case 2:
                    return TransferStatus.Data_transfer_concluded_with_exceptions;
                case 1:
                    return TransferStatus.Data_transfer_concluded_correctly;
                default:
                    return ActiveStatus;
            }
        }

        /// <summary>
        /// Several statuses share images: Inactive and "with exceptions" use the stopped image,
        /// Data_transfer and Stopped the active one; Unknown, blocked, starting and connection
        /// failure fall to default.
        /// </summary>
        private Image GetTranferStatusImage(TransferStatus status)
        {
            switch (status)
            {
                case TransferStatus.Inactive:
                    return Quaretix.InShop.Designer.Modules.Exchange.Properties.Resources.stav_datove_vymeny_stopped_nadpis;
                case TransferStatus.Data_transfer:
                    return Quaretix.InShop.Designer.Modules.Exchange.Properties.Resources.stav_datove_vymeny_active_nadpis;
                case TransferStatus.Potential_data_transfer_error__verify:
                    return Quaretix.InShop.Designer.Modules.Exchange.Properties.Resources.stav_datove_vymeny_off_nadpis;
                case TransferStatus.Data_transfer_concluded_with_exceptions:
                    return Quaretix.InShop.Designer.Modules.Exchange.Properties.Resources.stav_datove_vymeny_stopped_nadpis;
                case TransferStatus.Data_transfer_concluded_correctly:
                    return Quaretix.InShop.Designer.Modules.Exchange.Properties.Resources.stav_datove_vymeny_nadpis;
                case TransferStatus.Wait_for_data_transfer:
                    return Quaretix.InShop.Designer.Modules.Exchange.Properties.Resources.stav_datove_vymeny_waiting_nadpis;
                case TransferStatus.Stopped:
                    return Quaretix.InShop.Designer.Modules.Exchange.Properties.Resources.stav_datove_vymeny_active_nadpis;

                default:
                    return Quaretix.InShop.Designer.Modules.Exchange.Properties.Resources.stav_datove_vymeny_off_nadpis;
            }
        }

        /// <summary>
        /// Transfer_starting has no case of its own and shows "&lt;unknown&gt;"; Unknown itself has
        /// localized text 1544.
        /// </summary>
        private string GetTranferStatusText(TransferStatus status)
        {
            switch (status)
            {
                case TransferStatus.Data_transfer:
                    return InstanceInfo.Infrastructure.LanguageManager.GetString(1177);//   "Data transfer in progress";
                case TransferStatus.Inactive:
                    return InstanceInfo.Infrastructure.LanguageManager.GetString(1178);//   "Data transfer is switched off.";
                case TransferStatus.Potential_data_transfer_error__verify:
                    return InstanceInfo.Infrastructure.LanguageManager.GetString(1179);//   "Potential data transfer error. Verify data transfer";
                case TransferStatus.Data_transfer_concluded_with_exceptions:
                    return InstanceInfo.Infrastructure.LanguageManager.GetString(1180);//   "Data transfer concluded with exceptions";
                case TransferStatus.Data_transfer_concluded_correctly:
                    return InstanceInfo.Infrastructure.LanguageManager.GetString(1181);//   "Data transfer concluded correctly";
                case TransferStatus.Wait_for_data_transfer:
                    return InstanceInfo.Infrastructure.LanguageManager.GetString(1182);//   "Waiting for data transfer";
                case TransferStatus.Stopped:
                    return InstanceInfo.Infrastructure.LanguageManager.GetString(1190);
                case TransferStatus.Backup_server_connection_failed:
                    return InstanceInfo.Infrastructure.LanguageManager.GetString(1194);
                case TransferStatus.Data_transfer_block:
                    return InstanceInfo.Infrastructure.LanguageManager.GetString(1195);
                case TransferStatus.Unknown:
                    return InstanceInfo.Infrastructure.LanguageManager.GetString(1544);
                default:
                    return "<unknown>";
            }
        }
        #endregion
        
        #region GUI events

        /// <summary>
        /// Fills the client area with the themed gradient; the brush is disposed after each paint
        /// by the using block.
        /// </summary>
        private void pnlClientArea_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                ColorElementData colorData = ThemeColorManager.GetColorElementData(ColorElement.MAIN_BACKGROUND1_COLOR2);

                // LinearGradientBrush throws ArgumentException for a rectangle of zero width or
                // height, for example while the control is collapsed; the catch logs it so
                // painting goes on.
                using (LinearGradientBrush br = new LinearGradientBrush(((Panel)sender).ClientRectangle,
                                                                                      colorData.FirstColor,
                                                                                      colorData.SecondColor,
                                                                                      colorData.GradientAngle))
                {
                    e.Graphics.FillRectangle(br, ((Panel)sender).ClientRectangle);
                }
            }
            catch (Exception ex)
            {
                Codebooks.ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        /// <summary>
        /// Attached in the designer to both pnlDescription and pnlLastExchangeStatus, yet always
        /// sizes and fills by pnlDescription's client rectangle; both panels are docked to the top
        /// at 32 pixels high, so the left-to-right fade from a very light colour to transparent
        /// lines up on both.
        /// </summary>
        private void pnlDescription_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                using (LinearGradientBrush br = new LinearGradientBrush(pnlDescription.ClientRectangle,
                                                                        ControlPaint.LightLight(System.Drawing.SystemColors.ControlLight),
                                                                        Color.Transparent,
                                                                        0.0F))
                {
                    e.Graphics.FillRectangle(br, pnlDescription.ClientRectangle);
                }
            }
            catch (Exception ex)
            {
                Codebooks.ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        /// <summary>
        /// The one-second tick serves two states: while waiting in on-line mode it counts down and
        /// starts an automatic run at zero; while transferring it refreshes the progress of the
        /// main run.
        /// </summary>
        private void tmStopWatch_Tick(object sender, EventArgs e)
        {
            try
            {
                // Unknown is turned into waiting when on-line mode is on, so the countdown resumes
                // from the current counter value.
                if (status == TransferStatus.Unknown)
                {
                    if (isOnLineTransferMode)
                        status = TransferStatus.Wait_for_data_transfer;
                }
                if (status == TransferStatus.Wait_for_data_transfer)
                {
                    if (isOnLineTransferMode)
                    {
                        // One decrement per 1000 ms tick; with 600 seconds the run starts on the
                        // 600th tick.
                        onLineStopWatch--;
                        if (onLineStopWatch <= 0)
                        {
                            // Licence restrictions are checked only when the countdown expires.
                            // Passing starts an automatic run with settings read from the config;
                            // failing stops the timer, shows the licence notice, enables the
                            // restart button and lists the broken restrictions in one dialog.
                            if (CheckRestrictions()) {
                                lblLicenceInformation.Visible = false;
                                StartExchange(true, null);
                            }
                            else
                                if (this.tmStopWatch.Enabled) {
                                    tmStopWatch.Stop();
                                    lblLicenceInformation.Visible = true;
                                    btnRestart.Enabled = true;
                                    Quaretix.InShop.Designer.GUI.Dialogs.StandardHTMLDialog.Show(InstanceInfo.Infrastructure.LanguageManager.GetString(0), InstanceInfo.Infrastructure.LanguageManager.GetString(3842) + "<BR><BR>" + InstanceInfo.Infrastructure.LanguageManager.GetString(3845) + "<BR>" + this.brokenRestrictions, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                }
                        }

                        // Also runs at zero or below, where the label shows 0 seconds through
                        // format 1188 until StartWaiting resets the counter.
                        UpdateStopWatch();
                    }
                    else
                    {
                        // On-line mode was switched off while waiting, so the status returns to
                        // Unknown and the whole GUI is redrawn with the off-line panel.
                        status = TransferStatus.Unknown;
                        UpdateGUI();
                    }
                }
                else
                    if (status == TransferStatus.Data_transfer)
                {
                    // Only the main run's form feeds the progress bar; tests are not tracked here.
                    if (MainExchangeProcess != null)
                        UpdateProgressStatus(MainExchangeProcess.exchangeForm);
                }
            }
            catch (Exception ex)
            {
                // Any failure stops the timer and enables restart, so the user can resume the
                // countdown with btnRestart.
                tmStopWatch.Enabled = false;
                btnRestart.Enabled = true;
                Codebooks.ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        /// <summary>
        /// Shows the latest protocol pair: the primary files in the user folder, or the test
        /// protocol alone after a connection test, by the same rule as GetLastTransferFromProtocol.
        /// When no primary file exists, both texts come from the first row of
        /// sp_Exch_Get_Last_protocol, with NULL columns giving empty strings.
        /// </summary>
        private void btnShowProtocol_Click(object sender, EventArgs e)
        {
            try
            {
                string protPath = System.IO.Path.Combine(InstanceInfo.Infrastructure.DesignerPaths.LocalUser, "ExchangeProtocol.xml");
                string protSecPath = System.IO.Path.Combine(InstanceInfo.Infrastructure.DesignerPaths.LocalUser, "ExchangeProtocol_sec.xml");
                if (!string.IsNullOrEmpty(this.lastTransferProtocol) && this.lastTransferProtocol != protPath && this.lastTransferMethod == EnumExchangeMethod.TESTCONNECTION) {
                    // test connection
                    protSecPath = string.Empty;
                    protPath = this.lastTransferProtocol;
                }
                string content = string.Empty;
                string contentSec = string.Empty;
                if (System.IO.File.Exists(protPath))
                {
                    content = System.IO.File.ReadAllText(protPath);
                    // The secondary file is read only when the primary one exists.
                    if (System.IO.File.Exists(protSecPath))
                        contentSec = System.IO.File.ReadAllText(protSecPath);
                }
                else
                {
                    // Used only when the primary protocol file is missing.
                    DbDataReader dr = InstanceInfo.Infrastructure.DbEngine.ExecuteReader(CommandType.StoredProcedure, "sp_Exch_Get_Last_protocol", null);
                    try
                    {
                        if (dr.Read())
                        {
                            int ordinal = dr.GetOrdinal("strProtocol");
                            if (!dr.IsDBNull(ordinal))
                                content = dr.GetString(ordinal);
                            ordinal = dr.GetOrdinal("strProtocolSec");
                            if (!dr.IsDBNull(ordinal))
                                contentSec = dr.GetString(ordinal);
                        }
                    }
                    finally
                    {
                        // Closed in finally so a failed read does not leave the reader open.
                        dr.Close();
                    }
                }
                ProtocolForm pf = new ProtocolForm();
                pf.Protocol = content;
                pf.ProtocolSec = contentSec;
                pf.ShowDialog(this);
            }
            catch (Exception ex)
            {
                Codebooks.ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        private void ModuleControl_Resize(object sender, EventArgs e)
        {
            try
            {
                // Invalidate(true) also invalidates child controls, so every gradient panel
                // repaints at the new size.
                Invalidate(true);
            }
            catch (Exception ex)
            {
                Codebooks.ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        /// <summary>
        /// Opens the import wizard for product data from an XML file; any failure is logged.
        /// </summary>
        private void Test_Click(object sender, EventArgs e)
        {
            try
            {
                
                WizzForm form = new WizzForm();
                form.ExchangeDirect = EnumExchangeDirect.DOWNLOAD;
                form.ImportData.ExchangeName = "PRODUCT";
                form.ImportData.ImportFileType = EnumExchangeFile.XML;
                form.Initialize();
                form.ShowDialog();
            }
            catch (Exception ex)
            {
                Codebooks.ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        /// <summary>
        /// Same wizard as Test_Click but for a CSV file.
        /// </summary>
        private void button2_Click_1(object sender, EventArgs e)
        {
            try
            {
                WizzForm form = new WizzForm();
                form.ExchangeDirect = EnumExchangeDirect.DOWNLOAD;
                form.ImportData.ExchangeName = "PRODUCT";
                form.ImportData.ImportFileType = EnumExchangeFile.CSV;
                form.Initialize();
                form.ShowDialog();
            }
            catch (Exception ex)
            {
                Codebooks.ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        /// <summary>
        /// Handler for both start buttons, the one on the countdown panel and the one on the
        /// off-line panel. The exchange dialog comes first; a running main exchange then shows a
        /// message instead of starting.
        /// </summary>
        private void btnStartOnLineExchange_Click(object sender, EventArgs e)
        {
            try
            {
                ExchangeProps dialogExchangeProps = new ExchangeProps();

                DialogResult dialogResult = dialogExchangeProps.ShowDialog(this);
                if (dialogResult == DialogResult.OK)
                {
                    // Licence restrictions apply only to exports and import-with-export; a pure
                    // import starts without the check.
                    if ((dialogExchangeProps.SelectedExchangeType == ExchangeProps.EnumDataExchangeType.EXPORT
                        || dialogExchangeProps.SelectedExchangeType == ExchangeProps.EnumDataExchangeType.IMPORT_AND_EXPORT)
                        && !CheckRestrictions())
                    {
                        Quaretix.InShop.Designer.GUI.Dialogs.StandardHTMLDialog.Show(InstanceInfo.Infrastructure.LanguageManager.GetString(0), InstanceInfo.Infrastructure.LanguageManager.GetString(3842), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        PreExchange pe = dialogExchangeProps.SaveSettings(); // wizzard settings
                        try
                        {
                            // Checked before StartExchange builds a form, so nothing is created
                            // while the main run is busy.
                            CheckExchange();
                            StartExchange(false, pe);
                        } 
                        catch (ELocalExchangeRunning ex)
                        {
                            MessageBox.Show(ex.Message, InstanceInfo.Infrastructure.LanguageManager.GetString(2137), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Codebooks.ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        #endregion

        /// <summary>
        /// Cancels through the client control of the main run; without a main run or its form the
        /// click does nothing.
        /// </summary>
        private void btnCancelSync_Click(object sender, EventArgs e) {
            try {
                if (MainExchangeProcess != null && MainExchangeProcess.exchangeForm != null)
                    MainExchangeProcess.exchangeForm.ExchangeClientControl.btnCancel_Click(new EventArgs());
            }
            catch (Exception ex) {
                Codebooks.ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        /// <summary>
        /// Disabled first so it cannot be pressed twice; every path that enables it also stops the
        /// timer, so StartWaiting resets the countdown to the full interval.
        /// </summary>
        private void btnRestart_Click(object sender, EventArgs e) {
            try {
                this.btnRestart.Enabled = false;
                StartWaiting();
            }
            catch (Exception ex) {
                Codebooks.ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        /// <summary>
        /// Downloads password hashes through the main process info in the same way as
        /// UploadStoreToServer, but sets the finish handler and uses mode ALL. The method is not in
        /// the archive list of ExchangeCompleted, so its protocol stays in ExchangeProtocol.xml and
        /// no result dialog appears.
        /// </summary>
        internal void DownloadPasswordHashes(EventHandler<TransferEventArgs> handler) {
            ExchangeForm exchangeForm = new ExchangeForm();
            exchangeForm.ExchangeClientControl.OnCompletedAction += new Quaretix.InShop.DataExchange.ExchangeClientControl.CompletedAction(ExchangeCompleted);
            exchangeForm.ExchangeClientControl.ProtocolPath = System.IO.Path.Combine(InstanceInfo.Infrastructure.DesignerPaths.LocalUser, "ExchangeProtocol.xml");
            string exportFileName = "PasswordHashes.xml";
            exportFileName = System.IO.Path.Combine(InstanceInfo.Infrastructure.DesignerPaths.ApplicationRoot, "ExchangeClient");
            exportFileName = System.IO.Path.Combine(exportFileName, "PasswordHashes.xml");
            exchangeForm.ExchangeClientControl.SendNewsLetter = false;
            exchangeForm.ExchangeClientControl.ShowMailingPreview = false;
            exchangeForm.ExchangeClientControl.ExportXmlSchema = exportFileName;
            exchangeForm.ExchangeClientControl.ExchangeMethod = EnumExchangeMethod.DOWNLOADPASSWORDHASHES;
            exchangeForm.ExchangeClientControl.ExchangeMode = (int)Quaretix.InShop.DataTransfer.EnumExchangeMode.ALL;
            exchangeForm.ExchangeClientControl.ExchangeType = "PASSWORDS";
            exchangeForm.ExchangeClientControl.WithFiles = false;
            if (MainExchangeProcess == null) MainExchangeProcess = new ExchangeProcessInfo();
            MainExchangeProcess.exchangeForm = exchangeForm;
            MainExchangeProcess.OnFinishHandler = handler;
            try {
                ExchangeInit(MainExchangeProcess);

                exchangeForm.WindowState = FormWindowState.Normal;
                exchangeForm.ExchangeClientControl.Dock = DockStyle.Fill;
                exchangeForm.Refresh();
                exchangeForm.ExchangeClientControl.ConfigManager = InstanceInfo.Infrastructure.ConfigManager;
                exchangeForm.Show(this.ParentForm);

                exchangeForm.ExchangeClientControl.RunActionAsync(MainExchangeProcess);
            }
            catch (ERemoteExchangeRunning ex) {
                DisposeExchangeForm(MainExchangeProcess);
                MainExchangeProcess.ExchangeRunning = false;
                MessageBox.Show(ex.Message, InstanceInfo.Infrastructure.LanguageManager.GetString(2137), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Downloads only the given orders: the UIDs go onto the exchanger's user data before the
        /// run, with mode SELECTED and type "ORDER". Silent runs hide the form and the conflict
        /// message; other exceptions reach the caller. The type does not contain "ORDERS", so
        /// completion reaches the caller through the handler and not through ExchangeFinished.
        /// </summary>
        internal void DownloadSelectedOrders(string[] orderUIDs, bool silent, EventHandler<TransferEventArgs> handler) {
            ExchangeForm exchangeForm = new ExchangeForm();
            exchangeForm.ExchangeClientControl.Exchanger.UserData.SelectedUIDs = orderUIDs;
            exchangeForm.ExchangeClientControl.OnCompletedAction += new Quaretix.InShop.DataExchange.ExchangeClientControl.CompletedAction(ExchangeCompleted);
            exchangeForm.ExchangeClientControl.ProtocolPath = System.IO.Path.Combine(InstanceInfo.Infrastructure.DesignerPaths.LocalUser, "ExchangeProtocol.xml");
            string exportFileName = "orders_cfg.xml";
            // The three-part Path.Combine gives "<application
            // root>\ExchangeClient\orders_cfg.xml".
            exportFileName = System.IO.Path.Combine(InstanceInfo.Infrastructure.DesignerPaths.ApplicationRoot, "ExchangeClient", exportFileName);
            exchangeForm.ExchangeClientControl.SendNewsLetter = false;
            exchangeForm.ExchangeClientControl.ShowMailingPreview = false;
            exchangeForm.ExchangeClientControl.ExportXmlSchema = exportFileName;
            exchangeForm.ExchangeClientControl.ExchangeMethod = EnumExchangeMethod.DOWNLOADORDER;
            exchangeForm.ExchangeClientControl.ExchangeMode = (int)Quaretix.InShop.DataTransfer.EnumExchangeMode.SELECTED;
            exchangeForm.ExchangeClientControl.ExchangeType = "ORDER";
            exchangeForm.ExchangeClientControl.WithFiles = false;
            if (MainExchangeProcess == null) MainExchangeProcess = new ExchangeProcessInfo();
            MainExchangeProcess.exchangeForm = exchangeForm;
            MainExchangeProcess.OnFinishHandler = handler;
            try {
                ExchangeInit(MainExchangeProcess);

                exchangeForm.WindowState = FormWindowState.Normal;
                exchangeForm.ExchangeClientControl.Dock = DockStyle.Fill;
                exchangeForm.Refresh();
                exchangeForm.ExchangeClientControl.ConfigManager = InstanceInfo.Infrastructure.ConfigManager;
                // Set before Show so DisposeExchangeForm and ExchangeCompleted see the flag and
                // skip their dialogs.
                exchangeForm.ExchangeClientControl.Silent = silent;
                if (!silent) exchangeForm.Show(this.ParentForm);

                exchangeForm.ExchangeClientControl.RunActionAsync(MainExchangeProcess);
            }
            catch (ERemoteExchangeRunning ex) {
                DisposeExchangeForm(MainExchangeProcess);
                MainExchangeProcess.ExchangeRunning = false;
                if  (!silent) MessageBox.Show(ex.Message, InstanceInfo.Infrastructure.LanguageManager.GetString(2137), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
