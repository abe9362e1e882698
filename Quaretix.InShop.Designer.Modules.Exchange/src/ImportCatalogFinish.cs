/*
 * Runs the catalog import as the last wizard page and then shows its result. LoadConfig takes the
 * ImportCatalogData built by the earlier pages, saves it as a profile, and places a new
 * ExchangeClientControl over the whole page. It configures that control from the data (language,
 * allowed import modes, mappings, file options, XML schema, thumbnail limits) and starts the
 * import without waiting for it. When the import ends, clientControl_OnCompletedAction replaces
 * the client with an ImportFinished view and resets the wizard buttons. IsFinished drives
 * CanContinue and raises StateChanged, except while LoadConfig holds the event lock.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataExchange;
using Quaretix.InShop.Designer.Modules;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms.Design;
using Quaretix.InShop.DataTransfer;


namespace Quaretix.InShop.Designer.Modules.Exchange
{
    public partial class ImportCatalogFinish : UserControl, IWizzardItem
    {
        /// <summary>
        /// A counter rather than a flag, so locks can nest and each lockEvents needs a matching
        /// unlockEvents. unlockEvents never goes below zero, so an extra unlock does nothing, and
        /// events are suppressed while the count is above zero.
        /// </summary>
        private int _eventsLock = 0;
        void lockEvents() { _eventsLock++; }
        void unlockEvents() { if (_eventsLock > 0) _eventsLock--; }
        bool isEventsLocked() { return _eventsLock > 0; }

        private ImportCatalogData _Data;
        private ExchangeClientControl clientControl = null;
        private ImportFinished finishControl = null;

        /// <summary>
        /// The setter raises StateChanged only when the value really changes, and RaiseStateChanged
        /// drops even that while events are locked.
        /// </summary>
        internal bool IsFinished
        {
            get { return _IsFinished; }
            set { if (_IsFinished != value) { _IsFinished = value; RaiseStateChanged(); } }
        }

        private bool _IsFinished = false;

        public ImportCatalogFinish()
        {
            InitializeComponent();
        }

        /// <summary>
        /// While the client control is on the page, this asks it to cancel and allows the step only
        /// if a cancel is pending. Once the completion handler has cleared the page's controls,
        /// Contains is false and cancelling is always allowed.
        /// </summary>
        public bool CancelAction()
        {
            if (Controls.Contains(clientControl))
            {
                clientControl.btnCancel_Click(EventArgs.Empty);
                if (clientControl.CancelPending)
                    return true;
                else
                    return false;
            }
            else
                return true;
        }

        public WizardPagesList Pages { get; set; }

        public event EventHandler StateChanged;

        public bool ValidateForm()
        {
            return true;
        }

        /// <summary>
        /// The wizard can move on only after the import has reported completion and set IsFinished.
        /// </summary>
        public bool CanContinue { get { return IsFinished; } }

        public void LoadConfig(IExchangeData ExchangeData)
        {
            // Locking here keeps the IsFinished = false reset below from raising StateChanged
            // during setup. The finally block unlocks even if setup throws.
            lockEvents();
            try
            {
                IsFinished = false;

                _Data = ExchangeData as ImportCatalogData;
                // The profile is saved before the run starts, so saving happens however the import
                // ends.
                ProfileHelper.SaveImportCatalogProfile(new ImportCatalogProfile(_Data, "$Last"));

                // On a repeat visit, this removes the result view of the earlier run before a
                // fresh client control is added.
                if (finishControl != null && this.Controls.Contains(finishControl))
                    this.Controls.Remove(finishControl);

                clientControl = new Quaretix.InShop.DataExchange.ExchangeClientControl();
                this.Controls.Add(clientControl);
                clientControl.VisibleCancelButton = false;
                clientControl.Dock = DockStyle.Fill;
                _Data = (ImportCatalogData)ExchangeData;

                clientControl.InitCore(
                    Path.Combine(InstanceInfo.Infrastructure.DesignerPaths.Config, @"Config\config.xml"),
                    InstanceInfo.Infrastructure.BusinessCore.UserSession.IDSession,
                    InstanceInfo.Infrastructure.WarehouseIndex.ToString(),
                    "ImportCatalogFinish.LoadConfig");

                clientControl.InputDir = Path.GetDirectoryName(_Data.ImportXmlFile);
                // A positive SelectedLangID wins. For example, 0 or a negative value falls back to
                // the active language of the business core.
                if (_Data.SelectedLangID > 0)
                    clientControl.IDSelectedlanguage = _Data.SelectedLangID;
                else
                    clientControl.IDSelectedlanguage = InstanceInfo.Infrastructure.BusinessCore.ActiveLanguage.IDLanguage;
                List<DatasetImportSetting> settingsForDatasets = _Data.GetAllSettingsForDatasets();
                // With a common setting, mode ALL is forced and each operation is switched off by
                // the import type. UPDATEONLY blocks inserts, ADDONLY blocks updates, and deletes
                // are blocked unless RemoveOldEnabled is set. For example, ADDONLY with
                // RemoveOldEnabled false leaves only inserts.
                if (_Data.UseCommonSetting)
                {
                    clientControl.ForcedImportType = EnumImportMode.ALL;
                    clientControl.InsertImportDisabled = _Data.CommonSetting.ImportType == ImportTypeEnum.UPDATEONLY;
                    clientControl.UpdateImportDisabled = _Data.CommonSetting.ImportType == ImportTypeEnum.ADDONLY;
                    clientControl.DeleteImportDisabled = !_Data.CommonSetting.RemoveOldEnabled;
                }
                clientControl.BusinessImportOptions = new ImportOptions();
                clientControl.BusinessImportOptions.ISObjectsMappings = _Data.Mappings;
                // Missing currency keys become CREATENEW only if the currency dataset setting
                // allows them. Otherwise they become ERROR.
                clientControl.BusinessImportOptions.CurrencyMissingMode = GetMissingKeyMode(settingsForDatasets, ISObjectTypeEnum.CURRENCY);

                clientControl.ExchangeMethod = EnumExchangeMethod.ONLYIMPORT;
                clientControl.WithFiles = _Data.WithFiles;
                clientControl.CreateImportFileList = _Data.WithFiles;
                clientControl.ImportFileInfoPath = Path.Combine(InshopInstaller.GetRoot(), @"ExchangeClient\importfileinfo.xml");
                clientControl.ImportFileRootDir = _Data.FilesDir;
                clientControl.ExportTypeFile = _Data.ExchangeFileType;

                // If no import schema exists yet, one is built from the data and mappings.
                // Otherwise the existing activeimport.xml in the local user folder is used.
                if (!_Data.IsImportSchemaCreated)
                {
                    clientControl.ImportXmlSchema = ImportHelper.CreateXmlSchema(_Data, Path.GetFileNameWithoutExtension(_Data.ImportXmlFile), _Data.ExchangeName, settingsForDatasets, _Data.Mappings);
                }
                else
                {
                    string designerSettings = InstanceInfo.Infrastructure.DesignerPaths.LocalUser;
                    string xmlSchemaFile = Path.Combine(designerSettings, @"activeimport.xml");
                    clientControl.ImportXmlSchema = xmlSchemaFile;
                }

                // The completion handler hands the same ExportProtocol.xml path to SetProtocol, so
                // the two paths must stay equal.
                clientControl.ProtocolPath = Path.Combine(InstanceInfo.Infrastructure.DesignerPaths.LocalUser, "ExportProtocol.xml");
                // The handler is attached to the client control newly created in this call.
                clientControl.OnCompletedAction += new ExchangeClientControl.CompletedAction(clientControl_OnCompletedAction);

                // Resizing is on only when the setting returns a size, and only then are the width
                // and height limits copied.
                var thumbSize = ImportHelper.getResizeBigProductThumbsSetting();
                clientControl.ResizeBigProductThumbs = thumbSize.HasValue;
                if (thumbSize.HasValue)
                {
                    clientControl.MaxThumbWidth = thumbSize.Value.Width;
                    clientControl.MaxThumbHeight = thumbSize.Value.Height;
                }
                (ParentForm as Quaretix.InShop.Designer.WizzForm).BackButton.Enabled = false;

                // The call returns at once and the outcome arrives through
                // clientControl_OnCompletedAction. Because of that, the finally block unlocks
                // events before the import ends.
                clientControl.RunActionAsync();
            }
            finally
            {
                unlockEvents();
            }
        }

        private void RaiseStateChanged()
        {
            if (isEventsLocked())
                return;

            StateChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Returns CREATENEW only when a setting for the type exists and has AllowMissingKeys. A
        /// missing setting, or one that disallows missing keys, gives ERROR.
        /// </summary>
        private MissingKeyImportMode GetMissingKeyMode(List<DatasetImportSetting> settingsForDataset, ISObjectTypeEnum isObjectType)
        {
            DatasetImportSetting setting = settingsForDataset.Find(item => item.ISObjectType == isObjectType);
            if (setting == null)
                return MissingKeyImportMode.ERROR;
            else
                if (setting.AllowMissingKeys)
                return MissingKeyImportMode.CREATENEW;
            else
                return MissingKeyImportMode.ERROR;
        }

        /// <summary>
        /// This swaps the running client for a result view that holds the client's record counts
        /// and the protocol.
        /// </summary>
        public void clientControl_OnCompletedAction(Quaretix.InShop.DataExchange.ResultData Args)
        {
            clientControl.DeInitCore("Exchange.ImportUserFinish.clientControl_OnCompletedAction");
            finishControl = new ImportFinished();
            finishControl.ResultingData = clientControl.RecordCounts;
            // Clearing removes the client control from the page, so a later CancelAction returns
            // true without touching it.
            this.Controls.Clear();
            this.Controls.Add(finishControl);
            finishControl.Dock = DockStyle.Fill;

            (ParentForm as  Quaretix.InShop.Designer.WizzForm).NextButton.Visible = true;

            // CanContinue becomes true, and StateChanged fires here because the lock from
            // LoadConfig is already released.
            IsFinished = true;

            finishControl.SetProtocol(Path.Combine(InstanceInfo.Infrastructure.DesignerPaths.LocalUser, "ExportProtocol.xml"));
            finishControl.ImportState = Args.Result;

            (ParentForm as Quaretix.InShop.Designer.WizzForm).BackButton.Enabled = true;
            (ParentForm as Quaretix.InShop.Designer.WizzForm).BackButton.Visible = true;
            (ParentForm as Quaretix.InShop.Designer.WizzForm).NextButton.Visible = true;
            (ParentForm as Quaretix.InShop.Designer.WizzForm).NextButton.Enabled = false;
            // After the button reset above, Back is usable and Next is visible but disabled. A
            // cancelled run hides both buttons and shows no protocol, while every other state
            // shows the protocol. Each message is looked up by a numeric text ID.
            switch (Args.Result)
            {
                case EnumFinishState.Completed:
                    finishControl.Result = InstanceInfo.Infrastructure.LanguageManager.GetString(2326);
                    finishControl.ShowProtocol();
                    break;
                case EnumFinishState.CompletedWithWarnings:
                    finishControl.Result = InstanceInfo.Infrastructure.LanguageManager.GetString(2327);
                    finishControl.ShowProtocol();
                    break;
                case EnumFinishState.Cancelled:
                    finishControl.Result = InstanceInfo.Infrastructure.LanguageManager.GetString(2325);
                    (ParentForm as Quaretix.InShop.Designer.WizzForm).BackButton.Visible = false;
                    (ParentForm as Quaretix.InShop.Designer.WizzForm).NextButton.Visible = false;
                    break;
                case EnumFinishState.Failed:
                    finishControl.Result = InstanceInfo.Infrastructure.LanguageManager.GetString(2327);
                    finishControl.ShowProtocol();
                    break;
            }
            this.Refresh();
            // After the result is shown, the cache is cleared and all modules are asked to run
            // Refresh, then RefreshData.
            InstanceInfo.Infrastructure.CacheManager.ClearCache();

            InstanceInfo.Infrastructure.ModuleManager.InvokeModuleMethod("__$$ModuleBroadcast$_", "Refresh");
            InstanceInfo.Infrastructure.ModuleManager.InvokeModuleMethod("__$$ModuleBroadcast$_", "RefreshData");
        }

        /// <summary>
        /// Nothing to collect here, since all input comes from the data passed to LoadConfig.
        /// </summary>
        public void FillData()
        {
        }
    }
}
