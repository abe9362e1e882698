/*
 * Wizard page that runs a configured import and then shows its outcome. LoadConfig builds an
 * ExchangeClientControl from the ImportData settings, docks it into this control and starts the
 * import. When the client reports completion, clientControl_OnCompletedAction replaces it with an
 * ImportFinished view, sets the wizard buttons and marks the page finished. IsFinished drives
 * CanContinue and, unless events are locked, raises StateChanged, which the owning WizardPagesList
 * relays as PageStateChanged. CancelAction has something to cancel only after LoadConfig has added
 * the client control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.DataExchange;
using System.IO;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
    public partial class ImportUserFinish : UserControl, IWizzardItem
    {
        /// <summary>
        /// A counter rather than a flag, so nested lock/unlock pairs keep events suppressed until
        /// the outermost unlock; unlocking never takes it below zero.
        /// </summary>
        private int _eventsLock = 0;
        private void lockEvents() { _eventsLock++; }
        private void unlockEvents() { if (_eventsLock > 0) _eventsLock--; }
        private bool isEventsLocked() { return _eventsLock > 0; }

        /// <summary>
        /// Assigning a new value raises StateChanged unless events are locked; assigning the
        /// current value does nothing.
        /// </summary>
        internal bool IsFinished
        {
            get
            {
                return _IsFinished;
            }
            set
            {
                if (_IsFinished != value)
                {
                    _IsFinished = value;
                    RaiseStateChanged();
                }
            }
        }
    
        public ImportUserFinish()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Volano pri zruseni wizardu - muze implementovat stav, kdy cinnost nelze zrusit
        /// </summary>
        /// <returns>true-lze zrusit; false-nelze zrusit</returns>
        public bool CancelAction()
        {
            // The client control is a child only while the import runs; the completion handler
            // clears Controls, so once the import has completed, cancelling is allowed.
            if (this.Controls.Contains(clientControl))
            {
                // Asks the running import to stop, and its CancelPending answers whether the
                // wizard may close now.
                clientControl.btnCancel_Click(EventArgs.Empty);
                return clientControl.CancelPending;
            }
            else
                return true;
        }

        #region IWizzardItem Members
        public event EventHandler StateChanged;
        public WizardPagesList Pages
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// This page has no input to check, so it accepts every time.
        /// </summary>
        public bool ValidateForm()
        {
            return true;
        }
        ImportData _Data;

        private Quaretix.InShop.DataExchange.ExchangeClientControl clientControl = null;
        private ImportFinished finishControl = null;

        /// <summary>
        /// The wizard may move on only after the import has reported completion.
        /// </summary>
        public bool CanContinue
        {
            get
            {
                return IsFinished;            
            }
        }

        public void LoadConfig(IExchangeData ExchangeData)
        {
            // Locked so that resetting IsFinished below raises no StateChanged while the page is
            // rebuilt; the finally block releases the lock even if setup throws.
            lockEvents();
            try
            {
                IsFinished = false;
                // When the page is entered again after an import, the old result view is removed
                // before a new client control is added.
                if (finishControl != null)
                    if (this.Controls.Contains(finishControl))
                        this.Controls.Remove(finishControl);

                clientControl = new ExchangeClientControl();
                this.Controls.Add(clientControl);
                clientControl.VisibleCancelButton = false;
                clientControl.Dock = DockStyle.Fill;

                // Throws InvalidCastException unless the wizard passed an ImportData instance.
                _Data = (ImportData)ExchangeData;

                clientControl.InitCore(Path.Combine(InstanceInfo.Infrastructure.DesignerPaths.Config, "Config\\config.xml"),
                        InstanceInfo.Infrastructure.BusinessCore.UserSession.IDSession,
                        InstanceInfo.Infrastructure.WarehouseIndex.ToString(),
                        "ImportUserFinish.LoadConfig");

                // Example: an ImportFile of C:\data\items.xml gives an InputDir of C:\data.
                clientControl.InputDir = Path.GetDirectoryName(_Data.ImportFile);
                // An explicitly chosen language takes precedence; otherwise the designer's active
                // language is used.
                if (_Data.SelectedLang)
                    clientControl.IDSelectedlanguage = _Data.SelectedLangID;
                else
                    clientControl.IDSelectedlanguage = InstanceInfo.Infrastructure.BusinessCore.ActiveLanguage.IDLanguage;

                clientControl.ForcedImportType = _Data.ImportMode;
                clientControl.ExchangeMethod = EnumExchangeMethod.ONLYIMPORT;
                clientControl.WithFiles = _Data.WithFiles;
                // The same WithFiles flag both enables file transfer and asks the client to build
                // the import file list.
                clientControl.CreateImportFileList = _Data.WithFiles;
                clientControl.ImportFileInfoPath = Path.Combine(InshopInstaller.GetRoot(), "ExchangeClient\\importfileinfo.xml");
                clientControl.ImportFileRootDir = _Data.FileDir;
                clientControl.InsertImportDisabled = _Data.InsertDisabled;
                clientControl.ExportTypeFile = _Data.ExchangeFileType;

                // For XML, the schema root is named after the import file without its extension,
                // so items.xml gives items. For other types, the name comes from the first child
                // of the CSV schema's document element, which therefore has to exist.
                if (_Data.ExchangeFileType == EnumExchangeFile.XML)
                {
                    clientControl.ImportXmlSchema =
                        ImportHelper.CreateXmlSchema(_Data, Path.GetFileNameWithoutExtension(_Data.ImportFile), _Data.ExchangeName);

                    if (_Data.SpecialConds != null)
                    {
                        clientControl.SpecialImportData = _Data.SpecialConds;
                        // A positive SpecialWay also passes the exchange name as LevelImportFile.
                        if (_Data.SpecialConds.SpecialWay > 0)
                            clientControl.SpecialImportData.LevelImportFile = _Data.ExchangeName;
                    }
                }
                else
                {
                    clientControl.ImportXmlSchema =
                        ImportHelper.CreateXmlSchema(_Data, _Data.ImportCSVSchema.DocumentElement.ChildNodes[0].Name, _Data.ExchangeName);

                    clientControl.ImportCSVSchema = _Data.ImportCSVSchema;
                    clientControl.TxtExportAttrs.ColumnLabelsEnabled = _Data.ColumnLabelsEnabled;
                    clientControl.TxtExportAttrs.ColumnSeparator = _Data.ColumnSeparator;
                    clientControl.TxtExportAttrs.IdiomSeparator = _Data.IdiomSeparator;

                    if (_Data.SpecialConds != null)
                        clientControl.SpecialImportData = _Data.SpecialConds;
                }

                // The completion handler reads the protocol back from this same path, so the two
                // paths must stay the same.
                clientControl.ProtocolPath = Path.Combine(InstanceInfo.Infrastructure.DesignerPaths.LocalUser, "ExportProtocol.xml");
                clientControl.OnCompletedAction += new ExchangeClientControl.CompletedAction(clientControl_OnCompletedAction);
                
                //vysledna velikost thumbu u produktu
                var maxThumbSize = ImportHelper.getResizeBigProductThumbsSetting();
                // A null setting turns thumbnail resizing off and leaves the maximum width and
                // height unset.
                clientControl.ResizeBigProductThumbs = maxThumbSize != null;
                if (maxThumbSize != null)
                {
                    clientControl.MaxThumbWidth = maxThumbSize.Value.Width;
                    clientControl.MaxThumbHeight = maxThumbSize.Value.Height;
                }

                // Called last, after every setting and the completion handler are in place; the
                // outcome arrives through clientControl_OnCompletedAction.
                clientControl.RunActionAsync();
            }
            finally
            {
                unlockEvents();
            }
        }

        private bool _IsFinished = false;

        /// <summary>
        /// Tears down the client core, builds the result view from the client's record counts and
        /// updates the wizard buttons. IsFinished is set here outside any event lock, so
        /// StateChanged fires and CanContinue becomes true.
        /// </summary>
        public void clientControl_OnCompletedAction(ResultData Args)
        {
            clientControl.DeInitCore("Exchange.ImportUserFinish.clientControl_OnCompletedAction");
            finishControl = new ImportFinished();
            finishControl.ResultingData = clientControl.RecordCounts;
            // Clearing also removes clientControl, which is what makes later CancelAction calls
            // return true.
            this.Controls.Clear();
            this.Controls.Add(finishControl);
            finishControl.Dock = DockStyle.Fill;

            (ParentForm as WizzForm).NextButton.Visible = true;

            IsFinished = true;

            finishControl.SetProtocol(Path.Combine(InstanceInfo.Infrastructure.DesignerPaths.LocalUser, "ExportProtocol.xml"));
            finishControl.ImportState = Args.Result;
            (ParentForm as WizzForm).BackButton.Enabled = true;
            (ParentForm as WizzForm).BackButton.Visible = true;
            (ParentForm as WizzForm).NextButton.Visible = true;
            (ParentForm as WizzForm).NextButton.Enabled = false;

            // Back stays enabled and Next stays visible but disabled. Both success states and
            // FAILED also open the protocol. CANCELED hides Back and Next and opens no protocol.
            // Any other state sets no result text.
            switch (Args.Result)
            {
                case EnumFinishState.SUCCESS_WITH_ERRORS:
                    finishControl.Result = InstanceInfo.Infrastructure.LanguageManager.GetString(2327);
                    finishControl.ShowProtocol();
                    break;
                case EnumFinishState.ALL_SUCCESS:
                    finishControl.Result = InstanceInfo.Infrastructure.LanguageManager.GetString(2326);
                    finishControl.ShowProtocol();
                    break;
                case EnumFinishState.CANCELED:
                    finishControl.Result = InstanceInfo.Infrastructure.LanguageManager.GetString(2325);
                    (ParentForm as WizzForm).BackButton.Visible = false;
                    (ParentForm as WizzForm).NextButton.Visible = false;                   
                    break;
                case EnumFinishState.FAILED:
                    finishControl.Result = InstanceInfo.Infrastructure.LanguageManager.GetString(2327);
                    finishControl.ShowProtocol();
                    break;
            }
            Refresh();
            // After the import, cached data is cleared and the module manager is asked to invoke
            // Refresh and then RefreshData.
            InstanceInfo.Infrastructure.CacheManager.ClearCache();
            InstanceInfo.Infrastructure.ModuleManager.InvokeModuleMethod("__$$ModuleBroadcast$_", "Refresh");
            InstanceInfo.Infrastructure.ModuleManager.InvokeModuleMethod("__$$ModuleBroadcast$_", "RefreshData");
        }
        public void FillData()
        {
        }

        /// <summary>
        /// Does nothing while LoadConfig holds the event lock.
        /// </summary>
        private void RaiseStateChanged()
        {
            if (isEventsLocked())
                return;
            if (StateChanged != null)
                StateChanged(this, EventArgs.Empty);
        }
    }
}
