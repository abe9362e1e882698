using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.GUI.Components.FilteringControls;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.UserFilters;
using Filter = Quaretix.InShop.UserFilters.Filter;

namespace Quaretix.InShop.Designer.Codebooks
{
    /// <summary>
    /// The base of the Designer's list screens: a grid in virtual mode over a SortedCollection
    /// (DataCollection; a list sets it in PrepareData) with paging, the filter bar above it (user
    /// filters, fast filters, search), the tool bar (add, edit, delete through a MasterEditForm
    /// that the list gives in GetMasterEditFormForEdit; export, import and exchange with the shop
    /// through the Exchange module; the record menu), an info panel and a detail area under the
    /// grid. Its settings (detail area, paging, print templates, the edit forms' places) are kept
    /// in SQLConfig's section "Modules.{list type}" and by the FormPlacementManager.
    /// </summary>
    public partial class BaseCodebook : UserControl
    {
        /// <summary>Where the info panel stands.</summary>
        public enum InfoPanelPositionEnum
        {
            None,
            TOP,
            RIGHT
        }

        /// <summary>When the list shows its items in pages.</summary>
        public enum EnumPagingMode
        {
            Auto,
            Always,
            Disabled,
            /// <summary>Always in pages, each page read when it is shown.</summary>
            OnPageDemand
        }

        /// <summary>
        /// What a list exchanges with the shop (the Exchange module's agenda, SyncType) and which
        /// of the exchange's actions it offers.
        /// </summary>
        public class SyncStructure
        {
            public string SyncType;
            public bool SyncEnabled;
            public bool DownloadAll;
            public bool DownloadChanges;
            public bool UploadChanges;
            public bool UploadAll;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct MSG
        {
            public IntPtr hwnd;
            public int message;
            public IntPtr wParam;
            public IntPtr lParam;
            public int time;
            public int pt_x;
            public int pt_y;
        }

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern bool PeekMessage(ref MSG msg, HandleRef hwnd, int msgMin, int msgMax, int remove);

        /// <summary>The SQLConfig section of a list type's settings.</summary>
        protected const string CONFIG_SECTION_NAME = "Modules.{0}";
        private const string CONFIG_DETAIL_AREA_VISIBLE_COMPUTER_USER = "DetailAreaVisible_{0}_{1}";
        private const string CONFIG_DETAIL_AREA_HEIGHT_COMPUTER_USER = "DetailAreaHeight_{0}_{1}";
        private const string CONFIG_PRINT_TEMPLATE_COMPUTER_USER = "PrintTemplates_{0}_{1}";
        private const string PRODUCTSCODEBOOKEDIT_LEFT_COMPUTER_USER_KEY = "EditFormLeft_{0}_{1}";
        private const string PRODUCTSCODEBOOKEDIT_TOP_COMPUTER_USER_KEY = "EditFormTop_{0}_{1}";

        /// <summary>
        /// Milliseconds between the double click and its handling; also rows searched between two
        /// looks at the message queue, and the least height of the grid at the splitter.
        /// </summary>
        protected const int DOUBLE_CLICK_TIMER_INTERVAL = 100;

        /// <summary>The Exchange module's methods (RunExchangeFromAgend).</summary>
        private const int EXCHANGE_SYNCHRONISATION = 0;
        private const int EXCHANGE_UPLOAD = 1;
        private const int EXCHANGE_DOWNLOAD = 2;

        private static readonly Guid EXCHANGE_MODULE = new Guid("{7A95AC5A-FF04-47c9-87EE-EC47F435BBCF}");

        private System.ComponentModel.IContainer components;
        private ImageList ilImages;
        private Splitter splitter1;
        private Timer timSelectionChanged;
        private Timer timDoubleClickEvent;
        private ContextMenuStrip gridMenu;
        private ToolTip toolTip1;
        private Timer timCheckServerChanges;
        private Timer timPagingSetup;
        private AVGradientPanel gpBackground;
        private Panel panel1;
        private Panel pnlGoToPage;
        private PKHoverButton btnCloseGoToPage;
        private Label lblGoToPage;
        private PKNumericUpDown numGoToPage;
        private Panel pnlPagingSetup;
        private PKHoverButton btnClosePagingSetup;
        private Label lblAutoPagingFrom;
        private Label lblPageLen;
        private PKNumericUpDown numAutoPagingFrom;
        private PKNumericUpDown numPageLen;
        private ToolStrip tsPaging;
        private ToolStripDropDownButton tsPagingMode;
        private ToolStripMenuItem tsPagingModeAlways;
        private ToolStripMenuItem tsPagingModeAuto;
        private ToolStripMenuItem tsPagingModeDisabled;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem tsPagingSetup;
        private ToolStripSeparator tsPagingSeparator;
        private ToolStripButton tsLastPage;
        private ToolStripButton tsNextPage;
        private ToolStripLabel tsCurrentPage;
        private ToolStripButton tsPrevPage;
        private ToolStripButton tsFirstPage;
        private AVDataGrid dgGrid;
        protected WarningPanel warningPanel;
        private ToolStrip tsUserToolStrip;
        private FilterToolbarControl ftcFilter;
        private ToolStrip tsToolStrip;
        private ToolStripDropDownButton tsSyncDropDown;
        private ToolStripMenuItem tsSync;
        private ToolStripMenuItem tsSendChanges;
        private ToolStripMenuItem tsSendSelected;
        private ToolStripMenuItem tsSendAll;
        private ToolStripMenuItem tsDownloadChanges;
        private ToolStripMenuItem tsDownloadAll;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton btnAdd;
        private ToolStripButton btnEdit;
        private ToolStripButton btnDelete;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripButton btnExport;
        private ToolStripDropDownButton btnImport;
        private ToolStripMenuItem tsImportFromCSV;
        private ToolStripMenuItem tsImportFromXML;
        private ToolStripDropDownButton tsRecord;
        private ToolStripMenuItem tsMenuMoveUp;
        private ToolStripMenuItem tsMenuMoveDown;
        private AVThinPanel bottomPanel;
        private Button btnDetailOn;
        private Splitter splitter2;
        private InfoPanel infoPanel;
        private AVThickPanel tpHeader;
        private Button btnShowInfoPanel;
        private Label lblSubtitle;
        private AVGradientPanel gpDetail;
        private Button btnDetailOff;
        private Panel pnlDetailClientArea;
        private MKToolTip toolTip;

        private DesignerInfrastructure infrastructure;
        private InterModuleMethodInvoker invoker;
        private SortedCollection dataCollection;
        private Guid moduleID;
        private MasterModalDialog masterModalDialog;
        protected readonly List<MasterEditForm> openedForms = new List<MasterEditForm>();
        private List<Filter> filters;
        private SyncStructure _syncStructure;
        private string _exportFileName = string.Empty;
        protected string importFileName = string.Empty;
        private bool _ReadOnly;
        private bool _ShowAsModal;
        private bool _loading;
        private bool _settingsLoaded;
        private bool _canShowDetailClientArea = true;
        private bool _dataRequested;
        private bool _preparingData;
        private bool _prepareDataAgain;
        private int _lockCount;
        protected List<int> _selectedPrimaryKeys = new List<int>();
        private bool _searching;
        private bool runSearch = true;
        private bool _IsMassActionRunning;
        protected bool _IsMassActionStopping;
        protected bool ContextMenuUpdated;
        /// <summary>A list that paints its cells itself logs its first painting error only.</summary>
        protected bool _paintingErrorReported;
        private bool UpdateGuiSyncMark;
        private bool SyncHandled;
        private bool printButtonsCreated;
        private ToolStripDropDownButton printButton;
        private ToolStripItem printStrip;
        private ToolStripMenuItem removeTemplateButton;
        private ToolStripMenuItem tsmiEdit;
        private ToolStripMenuItem tsmiDelete;
        private ToolStripMenuItem tsmiAdd;
        private ToolStripMenuItem tsmiFillColumn;
        private ToolStripMenuItem tsmiFillColumnWithRewrite;
        /// <summary>The fill column items of a menu a list adds (enabled with mass replace).</summary>
        protected ToolStripMenuItem tsmiFillColumnM;
        protected ToolStripMenuItem tsmiFillColumnWithRewriteM;
        private ToolStripMenuItem tsmiShowHideDetailPanel;
        private bool useGridCache = true;
        private string[][] gridCache = new string[0][];
        private int _CurrentPage = 1;
        private EnumPagingMode _pagingMode = EnumPagingMode.Auto;
        private InfoPanelPositionEnum _infoPanelPosition = InfoPanelPositionEnum.TOP;
        private DataGridViewCell _menuCell;
        private List<string> _propertiesForSaving = new List<string>(new[] { "PagingMode", "PageSize", "MaxCountForAutoPaging" });
        private bool _supportsPaging = true;

        public BaseCodebook()
        {
            InitializeComponent();
            timDoubleClickEvent.Interval = DOUBLE_CLICK_TIMER_INTERVAL;
            timSelectionChanged.Interval = 300;
            ftcFilter.OnFirstCharChanged += FilterToolbarControl_OnFirstCharChanged;
            ftcFilter.OnDateFilterChanged += FilterToolbarControl_OnDateFilterChanged;
            ftcFilter.OnLoadFirstChar += delegate { LoadFirstChars(); };
            tsRecord.DropDownOpening += delegate { updateMenuMoveUpDownEnabled(); };
            moduleID = TypeModuleID(GetType());
            tsPaging.Visible = false;
            UpdatePagingModeMenu();
            // the detail area is shown by the lists that ask for it; an empty auto-hiding warning bar stays hidden
            ShowDetailClientArea = false;
            if (warningPanel.AutoHide && warningPanel.Items.Count == 0)
                warningPanel.Visible = false;
            timSelectionChanged.Tick += delegate
            {
                if (ShowDetailClientArea)
                    ReloadObjectDetail(GetSelectedObject() as BaseBusinessObject);
            };
        }

        public BaseCodebook(DesignerInfrastructure infrastructure)
            : this()
        {
            if (infrastructure != null)
                Infrastructure = infrastructure;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        #region properties

        public DesignerInfrastructure Infrastructure
        {
            get { return infrastructure; }
            set
            {
                infrastructure = value;
                ftcFilter.Infrastructure = value;
                if (value == null)
                    return;
                infoPanel.LanguageManager = value.LanguageManager;
                MSRestrictions.Instance.DbEngine = value.DbEngine;
                if (invoker == null)
                    Invoker = value.InterModuleMethodInvoker;
                LoadFiltersOfModule();
            }
        }

        public InterModuleMethodInvoker Invoker
        {
            get { return invoker; }
            set
            {
                invoker = value;
                ftcFilter.Invoker = value;
            }
        }

        /// <summary>
        /// The id a list type has as a module of its own (filters, settings): made from its full
        /// name, the same on every machine.
        /// </summary>
        public static Guid TypeModuleID(Type codebookType)
        {
            using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
                return new Guid(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(codebookType.FullName)));
        }

        /// <summary>
        /// The module the list works for: its filters, settings and menu items are the module's
        /// (the list type's own id, TypeModuleID, until the module is set).
        /// </summary>
        public Guid ModuleID
        {
            get { return moduleID; }
            set
            {
                moduleID = value;
                LoadFiltersOfModule();
            }
        }

        public AVDataGrid DataGrid
        {
            get { return dgGrid; }
        }

        /// <summary>
        /// The items of the list. A list sets it in PrepareData: the user's filter, the fast filter,
        /// the date filter, the list's other filters (ApplyOtherFilters) and the grid's sorting
        /// are applied to its collection, the page is chosen, and the grid shows it.
        /// </summary>
        public SortedCollection DataCollection
        {
            get { return dataCollection; }
            set
            {
                // the same collection given again (a list keeps one, e.g. a supplier's price lists) is read again
                bool again = value != null && dataCollection != null && value.BasicCollection == dataCollection.BasicCollection
                    && !value.BasicCollection.ManuallyFilled;
                dataCollection = value;
                if (value != null && infrastructure != null)
                    ApplyFilters(value, again);
                ShowDataCollection();
            }
        }

        public FilterToolbarControl FilterToolbarControl
        {
            get { return ftcFilter; }
        }

        public List<FastFilter> FastFilters
        {
            get { return ftcFilter.FastFilters; }
            set { ftcFilter.FastFilters = value; }
        }

        /// <summary>The colour the filter bar shows an active filter in.</summary>
        public System.Drawing.Color ActiveFilterColor
        {
            get { return ftcFilter.ActiveFilterColor; }
            set { ftcFilter.ActiveFilterColor = value; }
        }

        /// <summary>Whether several rows of the grid can be selected.</summary>
        public bool MultiSelect
        {
            get { return dgGrid.MultiSelect; }
            set { dgGrid.MultiSelect = value; }
        }

        /// <summary>Whether the list keeps its grid's rows between reloads (set by a list's designer code).</summary>
        public bool UseGridCache { get; set; }

        /// <summary>The list's tool bar (add, edit, delete, export, import, record).</summary>
        public ToolStrip ToolStrip
        {
            get { return tsToolStrip; }
        }

        /// <summary>A tool bar of the module's own buttons, under the list's (hidden until used).</summary>
        public ToolStrip UserToolStrip
        {
            get { return tsUserToolStrip; }
        }

        /// <summary>The menu of the exchange with the shop.</summary>
        public ToolStripDropDownButton SyncDropDown
        {
            get { return tsSyncDropDown; }
        }

        /// <summary>The export button of the tool bar.</summary>
        public ToolStripButton ButtonExport
        {
            get { return btnExport; }
        }

        /// <summary>The import menu's item of the XML format.</summary>
        public ToolStripMenuItem MenuImportFromXML
        {
            get { return tsImportFromXML; }
        }

        /// <summary>
        /// A list put items under MenuImportFromXML: its XML import moves to the item given.
        /// </summary>
        protected void MenuImportFromXMLMoved(ToolStripItem item)
        {
            tsImportFromXML.Click -= importDataInXMLFormatToolStripMenuItem_Click;
            item.Click += importDataInXMLFormatToolStripMenuItem_Click;
        }

        /// <summary>The name of the items dragged from the list (the data format of a drag).</summary>
        public string DragName { get; set; }

        /// <summary>The record menu of the tool bar.</summary>
        public ToolStripDropDownButton RecordMenu
        {
            get { return tsRecord; }
        }

        /// <summary>The grid's context menu.</summary>
        public new ContextMenuStrip ContextMenuStrip
        {
            get { return gridMenu; }
        }

        /// <summary>The images the grid's cells show (PaintCellBitmap's ImageIndex).</summary>
        public ImageList ImageList
        {
            get { return ilImages; }
        }

        public MKToolTip Tip
        {
            get { return toolTip; }
            set { toolTip = value; }
        }

        public WarningPanel WarningPanel
        {
            get { return warningPanel; }
        }

        public string HeaderText
        {
            get { return tpHeader.Text; }
            set { tpHeader.Text = value; }
        }

        public string HeaderSubtitle
        {
            get { return lblSubtitle.Text; }
            set { lblSubtitle.Text = value; }
        }

        /// <summary>The text of the info panel.</summary>
        public string InfoText
        {
            get { return infoPanel.Text; }
            set { infoPanel.Text = value; }
        }

        /// <summary>The help page the info panel links to.</summary>
        public string HelpTopic
        {
            get { return infoPanel.HelpTopic; }
            set { infoPanel.HelpTopic = value; }
        }

        public InfoPanelPositionEnum InfoPanelPosition
        {
            get { return _infoPanelPosition; }
            set
            {
                _infoPanelPosition = value;
                if (value == InfoPanelPositionEnum.None)
                {
                    infoPanel.Visible = false;
                    splitter2.Visible = false;
                    btnShowInfoPanel.Visible = false;
                }
                else
                    btnShowInfoPanel.Visible = !infoPanel.Visible;
            }
        }

        public bool InfoPanelVisible
        {
            get { return infoPanel.Visible; }
            set
            {
                bool show = value && _infoPanelPosition != InfoPanelPositionEnum.None;
                infoPanel.Visible = splitter2.Visible = show;
                btnShowInfoPanel.Visible = !show && _infoPanelPosition != InfoPanelPositionEnum.None;
            }
        }

        /// <summary>Id of the grid's settings.</summary>
        public int GridID { get; set; }

        public string ExportFileName
        {
            get { return _exportFileName; }
            set
            {
                _exportFileName = value;
                btnExport.Visible = !string.IsNullOrEmpty(value);
            }
        }

        public string ImportFileName
        {
            get { return importFileName; }
            set
            {
                importFileName = value;
                btnImport.Visible = !string.IsNullOrEmpty(value) && !ReadOnly;
            }
        }

        /// <summary>The area under the grid where a list shows the detail of the selected item.</summary>
        public Panel DetailClientArea
        {
            get { return pnlDetailClientArea; }
        }

        public bool CanShowDetailClientArea
        {
            get { return _canShowDetailClientArea; }
            set
            {
                _canShowDetailClientArea = value;
                if (!value)
                    ShowDetailClientArea = false;
            }
        }

        public bool ShowDetailClientArea
        {
            get { return gpDetail.Visible; }
            set
            {
                bool show = value && _canShowDetailClientArea;
                gpDetail.Visible = splitter1.Visible = show;
                bottomPanel.Visible = !show && _canShowDetailClientArea;
                if (show)
                    adjustOversizedDetailPanel();
            }
        }

        public bool MenuMoveUpDownRecordVisible
        {
            get { return tsMenuMoveUp.Visible; }
            set { tsMenuMoveUp.Visible = tsMenuMoveDown.Visible = value; }
        }

        public bool MenuMoveUpDownRecordEnabled
        {
            get { return tsMenuMoveUp.Enabled; }
            set { tsMenuMoveUp.Enabled = tsMenuMoveDown.Enabled = value; }
        }

        public bool DragAndDropEnabled
        {
            get { return dgGrid.AllowDrop; }
            set { dgGrid.AllowDrop = value; }
        }

        public bool SettingsLoaded
        {
            get { return _settingsLoaded; }
        }

        /// <summary>The list's properties the FormPlacementManager keeps (paging).</summary>
        protected List<string> PropertiesForSaving
        {
            get { return _propertiesForSaving; }
        }

        public bool IsMassActionRunning
        {
            get { return _IsMassActionRunning; }
            protected set
            {
                _IsMassActionRunning = value;
                if (value)
                    _IsMassActionStopping = false;
            }
        }

        /// <summary>The user asked to stop the running mass action.</summary>
        protected bool IsMassActionStopping()
        {
            return _IsMassActionStopping;
        }

        /// <summary>The modules told to refresh later when an item of the list is deleted.</summary>
        public List<Guid> DependentModules { get; set; }

        /// <summary>What the list exchanges with the shop (SetSyncStructure fills it).</summary>
        protected SyncStructure syncStructure
        {
            get
            {
                if (_syncStructure == null)
                {
                    _syncStructure = new SyncStructure();
                    SetSyncStructure();
                    ShowSyncMenu();
                }
                return _syncStructure;
            }
        }

        #endregion

        #region paging

        public EnumPagingMode PagingMode
        {
            get { return _pagingMode; }
            set
            {
                _pagingMode = value;
                UpdatePagingModeMenu();
            }
        }

        public int PageSize
        {
            get { return (int)numPageLen.Value; }
            set { numPageLen.Value = Math.Max(numPageLen.Minimum, Math.Min(numPageLen.Maximum, value)); }
        }

        /// <summary>In the Auto mode a list of at least this many items is shown in pages.</summary>
        public int MaxCountForAutoPaging
        {
            get { return (int)numAutoPagingFrom.Value; }
            set { numAutoPagingFrom.Value = Math.Max(numAutoPagingFrom.Minimum, Math.Min(numAutoPagingFrom.Maximum, value)); }
        }

        /// <summary>The list shows its items in pages now.</summary>
        public bool IsPagingActive
        {
            get
            {
                if (!_supportsPaging || _pagingMode == EnumPagingMode.Disabled)
                    return false;
                if (_pagingMode == EnumPagingMode.Always || _pagingMode == EnumPagingMode.OnPageDemand)
                    return true;
                return dataCollection != null && dataCollection.FullCount >= MaxCountForAutoPaging;
            }
        }

        /// <summary>Whether the list offers paging (its paging bar).</summary>
        public bool SupportsPaging
        {
            get { return _supportsPaging; }
            set
            {
                _supportsPaging = value;
                UpdatePagingToolStrip();
            }
        }

        public int CurrentPage
        {
            get { return _CurrentPage; }
        }

        /// <summary>Shows the page (from 1; kept within the pages there are).</summary>
        public void GoToPage(int page)
        {
            _CurrentPage = Math.Max(1, page);
            if (dataCollection == null)
                return;
            if (IsPagingActive)
            {
                dataCollection.PageLength = PageSize;
                dataCollection.CurrentPage = _CurrentPage;
                _CurrentPage = dataCollection.CurrentPage;
            }
            ShowRows();
            DoGridSelectionChanged();
        }

        private void UpdatePagingModeMenu()
        {
            tsPagingModeAlways.Checked = _pagingMode == EnumPagingMode.Always || _pagingMode == EnumPagingMode.OnPageDemand;
            tsPagingModeAuto.Checked = _pagingMode == EnumPagingMode.Auto;
            tsPagingModeDisabled.Checked = _pagingMode == EnumPagingMode.Disabled;
            tsPagingMode.Image = _pagingMode == EnumPagingMode.Always ? tsPagingModeAlways.Image
                : _pagingMode == EnumPagingMode.Disabled ? tsPagingModeDisabled.Image : tsPagingModeAuto.Image;
        }

        private void UpdatePagingToolStrip()
        {
            bool paging = dataCollection != null && IsPagingActive;
            tsPaging.Visible = _supportsPaging && (paging || _pagingMode != EnumPagingMode.Auto);
            int pages = dataCollection != null && paging ? dataCollection.PageCount : 1;
            int page = paging ? _CurrentPage : 1;
            tsCurrentPage.Text = string.Format(getText("PageOfPages", "Strana {0}/{1}"), page, pages);
            tsFirstPage.Enabled = tsPrevPage.Enabled = paging && page > 1;
            tsNextPage.Enabled = tsLastPage.Enabled = paging && page < pages;
            tsCurrentPage.Enabled = paging && pages > 1;
            PlacePagingStrip();
        }

        private void PlacePagingStrip()
        {
            tsPaging.Left = Math.Max(0, dgGrid.Right - tsPaging.Width - SystemInformation.VerticalScrollBarWidth);
            tsPaging.Top = Math.Max(0, dgGrid.Bottom - tsPaging.Height - SystemInformation.HorizontalScrollBarHeight);
            tsPaging.BringToFront();
            pnlGoToPage.Left = pnlPagingSetup.Left = Math.Max(0, tsPaging.Right - pnlPagingSetup.Width);
            pnlGoToPage.Top = Math.Max(0, tsPaging.Top - pnlGoToPage.Height);
            pnlPagingSetup.Top = Math.Max(0, tsPaging.Top - pnlPagingSetup.Height);
        }

        private void ApplyPagingSetup()
        {
            timPagingSetup.Enabled = false;
            if (_loading)
                return;
            DoPrepareData(true);
            DoGridSelectionChanged();
            SaveSettings();
        }

        #endregion

        #region data

        /// <summary>
        /// Applies the filters and the sorting to the collection just set (see DataCollection).
        /// </summary>
        private void ApplyFilters(SortedCollection collection, bool refresh)
        {
            BasicCollection basic = collection.BasicCollection;
            bool applied = refresh;
            if (!ftcFilter.UserFiltersDisabled && ftcFilter.ActivateFilterButtonState && filters != null
                && ftcFilter.SelectedFilter >= 0 && ftcFilter.SelectedFilter < filters.Count)
            {
                ApplyFilterToCollection(filters[ftcFilter.SelectedFilter], basic);
                applied = true;
            }
            Filter fastFilter = ftcFilter.FastFilter;
            if (fastFilter != null)
            {
                ApplyFilterToCollection(fastFilter, basic);
                applied = true;
            }
            if (ftcFilter.DateToolbarVisible && ftcFilter.SelectedPeriod != null)
            {
                ApplyFilterToCollection(createFilterForPeriod(ftcFilter.SelectedPeriod), basic);
                applied = true;
            }
            foreach (IAddFilterControl control in ftcFilter.AddFilterControls)
            {
                object value = control.FilterValue;
                if (value != null && infrastructure.BusinessCore.Config.GetConstraint(control.ConstraintName) != null)
                {
                    basic.setFilterCondition(control.ConstraintName, value);
                    applied = true;
                }
            }
            if (ApplyOtherFilters())
                applied = true;
            string[] sortedBy = SortedBy;
            if (sortedBy != null && sortedBy.Length > 0)
            {
                ApplySortingConstraint();
                collection.SortingEnabled = false;
                applied = true;
            }
            if (applied)
                basic.Refresh();
        }

        #region sorting

        /// <summary>
        /// The constraints the list is sorted by: those of the sorted column, else the default
        /// ones (null: unsorted).
        /// </summary>
        public string[] SortedBy
        {
            get
            {
                if (dgGrid.SortedColumn >= 0 && dgGrid.SortedColumn < dgGrid.Columns.Count)
                {
                    string[] names = getSortConstraintNames(dgGrid.Columns[dgGrid.SortedColumn].Name);
                    if (names != null && names.Length > 0)
                        return names;
                }
                return getDefaultSortingConstraints();
            }
        }

        /// <summary>
        /// The constraints a column sorts by: the column's property when the business config has a
        /// constraint of that name.
        /// </summary>
        protected virtual string[] getSortConstraintNames(string colName)
        {
            return getConstraintNames(colName);
        }

        /// <summary>
        /// The columns (their names in upper case) a paged list may be sorted by; null: every
        /// column with sort constraints.
        /// </summary>
        public string[] PagingSortableColumns { get; set; }

        /// <summary>The constraints the list is sorted by when no column is (none by default).</summary>
        protected virtual string[] getDefaultSortingConstraints()
        {
            return null;
        }

        /// <summary>
        /// The constraints a column's values are filtered and searched by: the column's property
        /// when the business config has a constraint of that name.
        /// </summary>
        protected virtual string[] getConstraintNames(string colName)
        {
            if (infrastructure == null)
                return null;
            foreach (GridColumn column in dgGrid.GridDefinition.Columns)
                if (string.Equals(column.Name, colName, StringComparison.OrdinalIgnoreCase))
                    return infrastructure.BusinessCore.Config.GetConstraint(column.PropertyFullName) != null ? new[] { column.PropertyFullName } : null;
            return null;
        }

        /// <summary>Orders the list's collection by SortedBy (in the grid's direction).</summary>
        protected virtual void ApplySortingConstraint()
        {
            string[] sortedBy = SortedBy;
            if (dataCollection == null || sortedBy == null)
                return;
            bool descending = dgGrid.SortedColumn >= 0 && dgGrid.SortDirection == SortDirection.Descending;
            for (int i = 0; i < sortedBy.Length; i++)
            {
                if (i == 0)
                    dataCollection.BasicCollection.setOrdering(sortedBy[i], descending);
                else
                    dataCollection.BasicCollection.addOrdering(sortedBy[i], descending);
            }
        }

        /// <summary>
        /// Whether the list can be sorted as the grid shows now: a paged list only by a column with
        /// sort constraints (the database orders the pages).
        /// </summary>
        protected virtual bool IsCurrentSortEnabled(out string sortDisabledReason)
        {
            sortDisabledReason = null;
            if (dgGrid.SortedColumn < 0 || dgGrid.SortedColumn >= dgGrid.Columns.Count || !IsPagingActive)
                return true;
            string column = dgGrid.Columns[dgGrid.SortedColumn].Name;
            string[] names = getSortConstraintNames(column);
            if (names != null && names.Length > 0 && (PagingSortableColumns == null || Array.IndexOf(PagingSortableColumns, column.ToUpper()) >= 0))
                return true;
            sortDisabledReason = getText("SortDisabledOnPages", dgGrid.Columns[dgGrid.SortedColumn].HeaderText);
            return false;
        }

        /// <summary>
        /// The user asks to sort by a column: a paged list refuses a column without sort
        /// constraints.
        /// </summary>
        protected virtual void SortedColumnChanging(SortedColumnChangingEventArgs e)
        {
            if (!IsPagingActive || e.ColumnIndex < 0 || e.ColumnIndex >= dgGrid.Columns.Count)
                return;
            string name = dgGrid.Columns[e.ColumnIndex].Name;
            string[] names = getSortConstraintNames(name);
            if (names == null || names.Length == 0 || (PagingSortableColumns != null && Array.IndexOf(PagingSortableColumns, name.ToUpper()) < 0))
            {
                e.SortDisabled = true;
                e.SortDisabledReason = getText("SortDisabledOnPages", dgGrid.Columns[e.ColumnIndex].HeaderText);
            }
        }

        /// <summary>Whether a filter on the column's constraints is on (the user's or the fast filter).</summary>
        protected virtual bool IsOtherFilterActive(string colName)
        {
            string[] names = getConstraintNames(colName);
            if (names == null)
                return false;
            foreach (string name in names)
            {
                if (ftcFilter.FastFilter != null && ftcFilter.FastFilter.ContainsConstraint(name))
                    return true;
                if (ftcFilter.ActivateFilterButtonState && filters != null && ftcFilter.SelectedFilter >= 0 && ftcFilter.SelectedFilter < filters.Count
                    && filters[ftcFilter.SelectedFilter].ContainsConstraint(name))
                    return true;
            }
            return false;
        }

        #endregion

        #region temporary filters

        /// <summary>A temporary filter (started by another module) is on.</summary>
        protected bool _isTempFilter;
        private bool _backupUserFilterActive;
        private FastFilter _backupMainFastFilter;
        private string _backupFastFilterValue;
        private bool _mainFiltersBackedUp;

        public bool IsTempFilter
        {
            get { return GetIsTempFilter(); }
        }

        protected virtual bool GetIsTempFilter()
        {
            return _isTempFilter;
        }

        /// <summary>
        /// Starts temporary filtering: the list's own filters are turned off (those named in
        /// except stay: "userfilter", "fastfilter") and kept to come back when the temporary
        /// filters end.
        /// </summary>
        public void StartTempFilters(string[] except)
        {
            DoDeactivateMainFilters(except, true);
            _isTempFilter = true;
            TempFilterChanged();
        }

        /// <summary>Turns off all filters, the temporary ones too (those named in except stay).</summary>
        public void DeactivateAllFilters(bool ensureData, string[] except)
        {
            DoDeactivateTempFilters(false);
            DoDeactivateMainFilters(except, false);
            if (ensureData)
                EnsureData();
        }

        /// <summary>Ends the temporary filters; the list's own filters come back.</summary>
        public void DeactivateTempFilters(bool ensureData)
        {
            DoDeactivateTempFilters(true);
            if (ensureData)
                EnsureData();
        }

        protected virtual void DoDeactivateMainFilters(string[] except, bool backupMainFilters)
        {
            bool keepUser = isInArray(except, "userfilter");
            bool keepFast = isInArray(except, "fastfilter");
            if (backupMainFilters)
            {
                _backupUserFilterActive = ftcFilter.ActivateFilterButtonState;
                _backupMainFastFilter = ftcFilter.ActiveFastFilter;
                _backupFastFilterValue = ftcFilter.FastFilterValue;
                _mainFiltersBackedUp = true;
            }
            bool wasFiltered = (!keepUser && ftcFilter.ActivateFilterButtonState) || (!keepFast && ftcFilter.ActiveFastFilter != null);
            if (!keepUser)
                ftcFilter.ActivateFilterButtonState = false;
            if (!keepFast)
                ftcFilter.ActiveFastFilter = null;
            ResetPage();
            if (wasFiltered)
                DataRequested();
        }

        protected virtual void DoDeactivateTempFilters(bool restore)
        {
            bool wasTemp = _isTempFilter;
            _isTempFilter = false;
            warningPanel.ClearAll("TempFilter");
            if (restore && _mainFiltersBackedUp)
            {
                ftcFilter.ActivateFilterButtonState = _backupUserFilterActive;
                ftcFilter.ActiveFastFilter = _backupMainFastFilter;
                ftcFilter.FastFilterValue = _backupFastFilterValue;
            }
            _mainFiltersBackedUp = false;
            ResetPage();
            if (wasTemp)
                DataRequested();
        }

        /// <summary>
        /// A temporary filter changed: the list says so in its warning panel, with a button that
        /// ends the temporary filters.
        /// </summary>
        protected void TempFilterChanged()
        {
            warningPanel.ClearAll("TempFilter");
            if (IsTempFilter)
                warningPanel.AddStrongWarning(getText("TempFilterActive", "Dočasný filtr"), getText("TempFilterCancel", "Zrušit"), "TempFilter", "TempFilter");
        }

        #endregion

        /// <summary>
        /// A list applies its own filters to DataCollection.BasicCollection here; true when it
        /// applied one.
        /// </summary>
        protected virtual bool ApplyOtherFilters()
        {
            return false;
        }

        /// <summary>
        /// A list sets what it exchanges with the shop in syncStructure (nothing by default).
        /// </summary>
        protected virtual void SetSyncStructure()
        {
            _syncStructure.SyncType = null;
            _syncStructure.SyncEnabled = false;
            _syncStructure.DownloadAll = false;
            _syncStructure.DownloadChanges = false;
            _syncStructure.UploadChanges = false;
            _syncStructure.UploadAll = false;
        }

        /// <summary>The list's synchronization menu (SyncDropDown) for its syncStructure.</summary>
        protected virtual void ShowSyncMenu()
        {
            SyncStructure sync = _syncStructure;
            tsSync.Visible = sync.SyncEnabled;
            tsDownloadAll.Visible = sync.DownloadAll;
            tsDownloadChanges.Visible = sync.DownloadChanges;
            tsSendChanges.Visible = sync.UploadChanges && !ReadOnly;
            tsSendAll.Visible = sync.UploadAll && !ReadOnly;
            tsSendSelected.Visible = sync.UploadChanges && !ReadOnly;
            tsSyncDropDown.Visible = !string.IsNullOrEmpty(sync.SyncType) && !ShowAsModal
                && (sync.SyncEnabled || sync.DownloadAll || sync.DownloadChanges || sync.UploadChanges || sync.UploadAll);
        }

        /// <summary>
        /// Chooses the page of the collection set and shows it in the grid; the rows selected before
        /// are selected again.
        /// </summary>
        private void ShowDataCollection()
        {
            if (dataCollection != null)
            {
                if (!dgGrid.GridDefinition.Loaded || dgGrid.Columns.Count == 0)
                    LoadGridStructure(dataCollection.BasicCollection);
                if (IsPagingActive)
                {
                    dataCollection.PageLength = PageSize;
                    dataCollection.CurrentPage = _CurrentPage;
                    _CurrentPage = dataCollection.CurrentPage;
                }
                else
                {
                    dataCollection.PageLength = 0;
                    _CurrentPage = 1;
                }
            }
            ShowRows();
            if (_selectedPrimaryKeys != null && _selectedPrimaryKeys.Count > 0)
                SelectItems(_selectedPrimaryKeys);
            UpdateToolbar();
        }

        private void ShowRows()
        {
            clearGridCache();
            dgGrid.RowCount = 0;
            if (dataCollection != null)
                dgGrid.RowCount = dataCollection.Count;
            dgGrid.Invalidate();
            UpdatePagingToolStrip();
        }

        /// <summary>
        /// Builds the grid's columns from the grid definition of GetDataGridName() (its columns in
        /// the table DSG_GridColumn: name, the item's property shown, order and width; the header is
        /// the text "{grid}.{column}", else the name); without one, the items' simple properties.
        /// </summary>
        protected virtual void LoadGridStructure(BasicCollection collection)
        {
            List<string> names = new List<string>();
            List<string> properties = new List<string>();
            List<int> widths = new List<int>();
            string gridName = GetDataGridName();
            if (infrastructure != null)
            {
                using (DbDataReader dr = infrastructure.DbEngine.ExecuteReader(CommandType.Text,
                    "SELECT strName, strPropertyFullName, intWidth FROM DSG_GridColumn WHERE strGridName = @grid ORDER BY intOrdering, intIDGridColumn",
                    new SqlParameter("@grid", gridName)))
                {
                    while (dr.Read())
                    {
                        names.Add(dr.GetString(0));
                        properties.Add(dr.IsDBNull(1) ? dr.GetString(0) : dr.GetString(1));
                        widths.Add(dr.IsDBNull(2) ? 0 : Convert.ToInt32(dr[2]));
                    }
                }
            }
            if (properties.Count == 0)
            {
                dgGrid.VisibleColumns = null;
                dgGrid.ColumnHeaders = null;
                dgGrid.LoadStructureFromGridDefinition(collection);
                return;
            }
            string[] headers = new string[names.Count];
            for (int i = 0; i < names.Count; i++)
                headers[i] = getTextAbs(gridName + "." + names[i], names[i]);
            dgGrid.VisibleColumns = properties.ToArray();
            dgGrid.ColumnHeaders = headers;
            dgGrid.LoadStructureFromGridDefinition(collection);
            for (int i = 0; i < dgGrid.GridDefinition.Columns.Count && i < names.Count; i++)
            {
                GridColumn column = dgGrid.GridDefinition.Columns[i];
                column.Name = names[i];
                dgGrid.Columns[column.Index].Name = names[i];
                if (widths[i] > 0)
                    column.Width = dgGrid.Columns[column.Index].Width = widths[i];
            }
            // the definition is kept: the user's order and widths stay with it
            dgGrid.VisibleColumns = null;
        }

        private void clearGridCache()
        {
            gridCache = new string[dataCollection == null ? 0 : dataCollection.Count][];
        }

        protected void DataRequested()
        {
            _dataRequested = true;
        }

        protected void DataPrepared()
        {
            _dataRequested = false;
        }

        /// <summary>Data requested while the data are locked are read when they are unlocked.</summary>
        public void LockData()
        {
            _lockCount++;
        }

        public void UnlockData()
        {
            if (_lockCount > 0)
                _lockCount--;
        }

        protected bool IsDataLock()
        {
            return _lockCount > 0;
        }

        public bool IsDataPrepared
        {
            get { return dataCollection != null && !_dataRequested; }
        }

        protected List<int> getSelectedPrimaryKeys()
        {
            List<int> result = new List<int>();
            if (dataCollection == null)
                return result;
            foreach (DataGridViewRow row in dgGrid.SelectedRows)
                if (row.Index < dataCollection.Count)
                    result.Add(dataCollection[row.Index].PrimaryKey);
            return result;
        }

        /// <summary>The items of the selected rows, in the grid's order.</summary>
        public List<BaseBusinessObject> GetSelectedObjects()
        {
            List<BaseBusinessObject> result = new List<BaseBusinessObject>();
            if (dataCollection == null)
                return result;
            for (int i = 0; i < dgGrid.Rows.Count && i < dataCollection.Count; i++)
                if (dgGrid.Rows[i].Selected)
                    result.Add(dataCollection[i]);
            return result;
        }

        protected int GetFirstVisibleColumn()
        {
            foreach (DataGridViewColumn column in dgGrid.Columns)
                if (column.Visible && column.DisplayIndex == 0)
                    return column.Index;
            for (int i = 0; i < dgGrid.Columns.Count; i++)
                if (dgGrid.Columns[i].Visible)
                    return i;
            return 0;
        }

        /// <summary>
        /// The Exchange module changed the list's agenda in the database.
        /// </summary>
        private void checkAgendEditedOnServerEx()
        {
            showIfAgendIsChangedOnServer();
        }

        /// <summary>The Exchange module found out the state of the agendas on the server.</summary>
        public virtual void AgendsStatusUpdated()
        {
            showIfAgendIsChangedOnServer();
        }

        /// <summary>Whether the text is one of the array's (a null array holds none).</summary>
        protected static bool isInArray(string[] array, string text)
        {
            return array != null && Array.IndexOf(array, text) >= 0;
        }

        /// <summary>The agenda changed on the server's side: the list is read again.</summary>
        protected virtual void showIfAgendIsChangedOnServer()
        {
            RefreshAllData();
        }

        /// <summary>Shows the item's detail in the detail area (a list that has one).</summary>
        protected virtual void ReloadObjectDetail(BaseBusinessObject obj)
        {
        }

        /// <summary>Whether the grid may take the focus when the mouse comes over it.</summary>
        protected virtual bool GridCanTakeFocus()
        {
            return ParentForm != null && ParentForm.ContainsFocus;
        }

        private void LoadFiltersOfModule()
        {
            if (infrastructure == null)
                return;
            try
            {
                LoadFilters();
                CheckConstraints();
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, infrastructure);
            }
        }

        #endregion

        #region record menu

        private void updateMenuMoveUpDownEnabled()
        {
            if (!MenuMoveUpDownRecordVisible)
                return;
            bool ordered = dgGrid.SortedColumn >= 0 && dgGrid.SortedColumn < dgGrid.Columns.Count
                && dgGrid.Columns[dgGrid.SortedColumn].Name.ToLower() == "ordering";
            MenuMoveUpDownRecordEnabled = ordered && !ReadOnly && dgGrid.SelectedRows.Count == 1;
        }

        /// <summary>
        /// Swaps the Ordering of the selected item with its neighbour in the grid (by = -1: the one
        /// above) and saves both.
        /// </summary>
        private void MoveSelectedRecord(int by)
        {
            if (ReadOnly || dataCollection == null || dgGrid.SelectedRows.Count != 1)
                return;
            int index = dgGrid.SelectedRows[0].Index;
            int other = index + by;
            if (other < 0 || other >= dataCollection.Count)
                return;
            BaseBusinessObject a = dataCollection[index];
            BaseBusinessObject b = dataCollection[other];
            System.Reflection.PropertyInfo ordering = a.GetType().GetProperty("Ordering");
            if (ordering == null || !ordering.CanWrite)
                return;
            object orderA = ordering.GetValue(a, null);
            object orderB = ordering.GetValue(b, null);
            if (Equals(orderA, orderB))
                orderB = Convert.ChangeType(Convert.ToInt32(orderA) + by, ordering.PropertyType);
            ordering.SetValue(a, orderB, null);
            ordering.SetValue(b, orderA, null);
            a.Save();
            b.Save();
            int key = a.PrimaryKey;
            RefreshGrid();
            SelectItem(key);
        }

        #endregion

        #region edit forms

        /// <summary>
        /// An edit form saved its item: the list is read again and the item selected (a new one)
        /// or its row shown again (a changed one); the dependent modules refresh later.
        /// </summary>
        private void MasterEditForm_ObjectUpdatedEvent(MasterEditForm sender, BaseBusinessObject updatedObject)
        {
            try
            {
                if (sender.EditorMode == EditorModes.Insert)
                {
                    RefreshGrid();
                    if (updatedObject != null)
                        SelectItem(updatedObject.PrimaryKey);
                }
                else
                {
                    RemoveItemFromGridCache(sender.Index);
                    dgGrid.InvalidateRow(sender.Index);
                    DoGridSelectionChanged();
                }
                if (DependentModules != null && infrastructure != null)
                    foreach (Guid id in DependentModules)
                        infrastructure.ModuleManager.InvokeModuleMethod(id, false, "LazyRefresh");
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, infrastructure);
            }
        }

        /// <summary>Closes the edit forms the list opened.</summary>
        public void CloseOpenedForms()
        {
            for (int i = openedForms.Count - 1; i >= 0; i--)
                openedForms[i].ForceClose();
        }

        #endregion

        #region event handlers

        private void BaseCodebook_Enter(object sender, EventArgs e)
        {
            UpdateToolbar();
        }

        private void BaseCodebook_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F5 && ftcFilter.RefreshEnabled)
            {
                ftcFilter_OnGridRefreshClicked(sender, EventArgs.Empty);
                e.Handled = true;
            }
        }

        private void BaseCodebook_Resize(object sender, EventArgs e)
        {
            adjustOversizedDetailPanel();
            PlacePagingStrip();
        }

        private void gpBackground_Resize(object sender, EventArgs e)
        {
            PlacePagingStrip();
        }

        private void panel1_Resize(object sender, EventArgs e)
        {
            PlacePagingStrip();
            btnDetailOn.Left = Math.Max(0, (bottomPanel.Width - btnDetailOn.Width) / 2);
        }

        private void warningPanel_Resize(object sender, EventArgs e)
        {
            PlacePagingStrip();
        }

        private void gpDetail_Resize(object sender, EventArgs e)
        {
            btnDetailOff.Left = Math.Max(0, (gpDetail.Width - btnDetailOff.Width) / 2);
        }

        private void dgGrid_Resize(object sender, EventArgs e)
        {
            PlacePagingStrip();
        }

        private void tsPaging_LocationChanged(object sender, EventArgs e)
        {
            pnlGoToPage.Left = pnlPagingSetup.Left = Math.Max(0, tsPaging.Right - pnlPagingSetup.Width);
        }

        private void tsPaging_VisibleChanged(object sender, EventArgs e)
        {
            if (!tsPaging.Visible)
                pnlGoToPage.Visible = pnlPagingSetup.Visible = false;
        }

        private void splitter2_SplitterMoved(object sender, SplitterEventArgs e)
        {
            SaveSettings();
        }

        private void bottomPanel_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            ShowDetailClientArea = true;
            SaveSettings();
        }

        private void btnDetailOn_Click_1(object sender, EventArgs e)
        {
            ShowDetailClientArea = true;
            SaveSettings();
        }

        private void gpDetail_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            ShowDetailClientArea = false;
            SaveSettings();
        }

        private void btnDetailOff_Click(object sender, EventArgs e)
        {
            ShowDetailClientArea = false;
            SaveSettings();
        }

        private void tsMenuShowHideDetailPanel_Click(object sender, EventArgs e)
        {
            ShowDetailClientArea = !ShowDetailClientArea;
            SaveSettings();
        }

        private void btnShowInfoPanel_Click(object sender, EventArgs e)
        {
            InfoPanelVisible = true;
        }

        private void btnCloseInfo_Click(object sender, EventArgs e)
        {
            InfoPanelVisible = false;
        }

        /// <summary>The info panel's help link: the host window opens the help page.</summary>
        private void infoPanel_LinkClicked(object sender, EventArgs e)
        {
            if (invoker != null && !string.IsNullOrEmpty(HelpTopic))
                invoker.FollowLink(HelpTopic);
        }

        private void infoPanel_TextLinkClicked(object sender, LinkClickedEventArgs e)
        {
            if (invoker != null && !string.IsNullOrEmpty(e.LinkText))
                invoker.FollowLink(e.LinkText);
        }

        /// <summary>A warning's button: a list handles the warning of its key (OnWarningAction).</summary>
        private void warningPanel_OnActionButtonClick(object sender, WarningButtonEventArgs e)
        {
            try
            {
                OnWarningAction(e.Key);
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, infrastructure);
            }
        }

        protected virtual void OnWarningAction(string key)
        {
            if (key == "TempFilter")
                DeactivateTempFilters(true);
        }

        private void timCheckServerChanges_Tick(object sender, EventArgs e)
        {
            timCheckServerChanges.Enabled = false;
            checkAgendEditedOnServerEx();
        }

        private void timPagingSetup_Tick(object sender, EventArgs e)
        {
            ApplyPagingSetup();
        }

        private void numPageLen_ValueChanged(object sender, EventArgs e)
        {
            RestartPagingSetupTimer();
        }

        private void numAutoPagingFrom_ValueChanged(object sender, EventArgs e)
        {
            RestartPagingSetupTimer();
        }

        private void RestartPagingSetupTimer()
        {
            if (_loading)
                return;
            timPagingSetup.Enabled = false;
            timPagingSetup.Enabled = true;
        }

        private void numPageLen_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Return)
            {
                e.Handled = true;
                pnlPagingSetup.Visible = false;
                ApplyPagingSetup();
            }
        }

        private void numGoToPage_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Return)
            {
                e.Handled = true;
                pnlGoToPage.Visible = false;
                GoToPage((int)numGoToPage.Value);
            }
        }

        private void btnCloseGoToPage_Click(object sender, EventArgs e)
        {
            pnlGoToPage.Visible = false;
        }

        private void btnClosePagingSetup_Click(object sender, EventArgs e)
        {
            pnlPagingSetup.Visible = false;
            if (timPagingSetup.Enabled)
                ApplyPagingSetup();
        }

        private void tsCurrentPage_Click(object sender, EventArgs e)
        {
            if (dataCollection == null)
                return;
            numGoToPage.Minimum = 1;
            numGoToPage.Maximum = Math.Max(1, dataCollection.PageCount);
            numGoToPage.Value = Math.Max(numGoToPage.Minimum, Math.Min(numGoToPage.Maximum, _CurrentPage));
            PlacePagingStrip();
            pnlGoToPage.Visible = true;
            pnlGoToPage.BringToFront();
            numGoToPage.Focus();
        }

        private void tsPagingSetup_Click(object sender, EventArgs e)
        {
            PlacePagingStrip();
            pnlPagingSetup.Visible = true;
            pnlPagingSetup.BringToFront();
            numPageLen.Focus();
        }

        private void tsFirstPage_Click(object sender, EventArgs e)
        {
            GoToPage(1);
        }

        private void tsPrevPage_Click(object sender, EventArgs e)
        {
            GoToPage(_CurrentPage - 1);
        }

        private void tsNextPage_Click(object sender, EventArgs e)
        {
            GoToPage(_CurrentPage + 1);
        }

        private void tsLastPage_Click(object sender, EventArgs e)
        {
            if (dataCollection != null)
                GoToPage(dataCollection.PageCount);
        }

        private void tsPagingModeAlways_Click(object sender, EventArgs e)
        {
            PagingMode = EnumPagingMode.Always;
            ApplyPagingSetup();
        }

        private void tsPagingModeAuto_Click(object sender, EventArgs e)
        {
            PagingMode = EnumPagingMode.Auto;
            ApplyPagingSetup();
        }

        private void tsPagingModeDisabled_Click(object sender, EventArgs e)
        {
            PagingMode = EnumPagingMode.Disabled;
            ApplyPagingSetup();
        }

        private void tsMenuMoveUp_Click(object sender, EventArgs e)
        {
            try
            {
                MoveSelectedRecord(-1);
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, infrastructure);
            }
        }

        private void tsMenuMoveDown_Click(object sender, EventArgs e)
        {
            try
            {
                MoveSelectedRecord(1);
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, infrastructure);
            }
        }

        private void RunExchange(bool all, int method)
        {
            if (infrastructure == null || string.IsNullOrEmpty(syncStructure.SyncType))
                return;
            EventHandler<TransferEventArgs> finished = new EventHandler<TransferEventArgs>(downloadChangesFinished);
            infrastructure.InterModuleMethodInvoker.InvokeModuleMethod("Exchange", "RunExchangeFromAgend",
                syncStructure.SyncType, all, method, finished, true, false);
        }

        private void tsSync_Click(object sender, EventArgs e)
        {
            RunExchange(false, EXCHANGE_SYNCHRONISATION);
        }

        private void tsSendChanges_Click(object sender, EventArgs e)
        {
            RunExchange(false, EXCHANGE_UPLOAD);
        }

        private void tsSendAll_Click(object sender, EventArgs e)
        {
            RunExchange(true, EXCHANGE_UPLOAD);
        }

        private void tsDownloadChanges_Click(object sender, EventArgs e)
        {
            RunExchange(false, EXCHANGE_DOWNLOAD);
        }

        private void tsDownloadAll_Click(object sender, EventArgs e)
        {
            RunExchange(true, EXCHANGE_DOWNLOAD);
        }

        /// <summary>Sends the selected items to the shop (their unique ids).</summary>
        private void tsSendSelected_Click(object sender, EventArgs e)
        {
            if (infrastructure == null || string.IsNullOrEmpty(syncStructure.SyncType))
                return;
            List<string> uids = new List<string>();
            foreach (BaseBusinessObject item in GetSelectedObjects())
                if (item is ISObjectBase)
                    uids.Add(((ISObjectBase)item).UniqueID);
            if (uids.Count > 0)
                infrastructure.InterModuleMethodInvoker.InvokeModuleMethod("Exchange", "UploadSelectedData", syncStructure.SyncType, uids.ToArray(), false);
        }

        private void btnImport_Click(object sender, EventArgs e)
        {
            btnImport.ShowDropDown();
        }

        /// <summary>Import from the text (CSV) format through the Exchange module; the list is read again.</summary>
        private void toolStripMenuItem1_Click(object sender, EventArgs e)
        {
            try
            {
                infrastructure.InterModuleMethodInvoker.InvokeModuleMethod(EXCHANGE_MODULE, "ImportCSVData", importFileName);
                RefreshAllData();
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, infrastructure);
            }
        }

        private void importDataInXMLFormatToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                infrastructure.InterModuleMethodInvoker.InvokeModuleMethod(EXCHANGE_MODULE, "ImportXmlData", importFileName);
                RefreshAllData();
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, infrastructure);
            }
        }

        private void ftcFilter_Load(object sender, EventArgs e)
        {
            ftcFilter.PrepareGUI();
        }

        private void ftcFilter_OnFilterChanged(object sender, EventArgs e)
        {
            try
            {
                if (ftcFilter.ActivateFilterButtonState)
                {
                    DoPrepareData(true);
                    DoGridSelectionChanged();
                }
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, infrastructure);
            }
        }

        private void ftcFilter_OnAddFilterChanged(object sender, EventArgs e)
        {
            try
            {
                DoPrepareData(true);
                DoGridSelectionChanged();
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, infrastructure);
            }
        }

        private void ftcFilter_OnFastFilterDeleteClicked(object sender, EventArgs e)
        {
            try
            {
                FastFilter fast = ftcFilter.SelectedFastFilter;
                if (fast == null || fast.BuiltIn)
                    return;
                if (StandardHTMLDialogShow(infrastructure.LanguageManager.GetString(ELGC.Gc_QueryFilterCaption),
                    string.Format(infrastructure.LanguageManager.GetString(ELGC.Gc_QueryFilterDelete), fast.Name)) != DialogResult.Yes)
                    return;
                FilterManager manager = (FilterManager)infrastructure.GetObjectFromHashtable(DesignerInfrastructure.ObjectIdentifier.FilterManager);
                manager.DeleteFilter(fast.Filter);
                bool active = ftcFilter.ActiveFastFilter == fast;
                LoadFilters();
                if (active)
                {
                    DoPrepareData(true);
                    DoGridSelectionChanged();
                }
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, infrastructure);
            }
        }

        private DialogResult StandardHTMLDialogShow(string caption, string text)
        {
            return GUI.Dialogs.StandardHTMLDialog.Show(caption, text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, infrastructure.LanguageManager);
        }

        private void ftcFilter_OnGridMassReplaceClicked(object sender, EventArgs e)
        {
            try
            {
                if (ReadOnly || dgGrid.SelectedRows.Count < 2)
                    return;
                int column = dgGrid.CurrentCell != null ? dgGrid.CurrentCell.ColumnIndex : GetFirstVisibleColumn();
                SimpleMassReplace(GetFirstRowInSelected(), column, false);
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, infrastructure);
            }
        }

        /// <summary>
        /// The search: with a fast filter chosen and its value given the list is read with the fast
        /// filter; else the rows are searched for the text (the next row holding it is selected).
        /// </summary>
        private void ftcFilter_OnSearchClick(object sender, EventArgs e)
        {
            try
            {
                if (ftcFilter.ActiveFastFilter != null)
                {
                    DoPrepareData(true);
                    DoGridSelectionChanged();
                    return;
                }
                string text = ftcFilter.SearchText;
                if (string.IsNullOrEmpty(text) || dataCollection == null)
                    return;
                runSearch = true;
                int cellid;
                int row = SearchInDataGrid(text, out cellid);
                if (row >= 0)
                {
                    dgGrid.ClearSelection();
                    dgGrid.Rows[row].Selected = true;
                    dgGrid.FirstDisplayedScrollingRowIndex = row;
                    dgGrid.CurrentCell = dgGrid[cellid, row];
                }
                else if (row == -1)
                    ShowTempStatus(string.Format(getText("SearchNotFound", "{0}"), text), 5);
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, infrastructure);
            }
        }

        private void gridMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GridMenuOpen(sender, e);
        }

        /// <summary>The grid's menu opens: its items are built and enabled as the tool bar's.</summary>
        protected virtual void GridMenuOpen(object sender, System.ComponentModel.CancelEventArgs e)
        {
            UpdateContextMenu();
            gridMenu.Tag = _menuCell;
            if (tsmiEdit != null)
                tsmiEdit.Enabled = btnEdit.Enabled;
            if (tsmiDelete != null)
                tsmiDelete.Enabled = btnDelete.Enabled;
            if (tsmiAdd != null)
                tsmiAdd.Enabled = btnAdd.Enabled;
            bool mass = !ReadOnly && dgGrid.SelectedRows.Count > 1;
            if (tsmiFillColumn != null)
                tsmiFillColumn.Enabled = mass;
            if (tsmiFillColumnWithRewrite != null)
                tsmiFillColumnWithRewrite.Enabled = mass;
        }

        /// <summary>The fill column items name the column of the cell clicked.</summary>
        private void gridMenu_Opened(object sender, EventArgs e)
        {
            string header = _menuCell != null && _menuCell.ColumnIndex >= 0 ? dgGrid.Columns[_menuCell.ColumnIndex].HeaderText : null;
            foreach (ToolStripMenuItem item in new[] { tsmiFillColumn, tsmiFillColumnWithRewrite })
                if (item != null && item.Tag is string)
                    item.Text = string.IsNullOrEmpty(header) ? (string)item.Tag : (string)item.Tag + " (" + header + ")";
        }

        /// <summary>
        /// A click in a cell: it is remembered for the context menu; a right click selects its row
        /// when the row is not selected.
        /// </summary>
        private void dgGrid_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
            {
                _menuCell = null;
                return;
            }
            _menuCell = dgGrid[e.ColumnIndex, e.RowIndex];
            if (e.Button == MouseButtons.Right && !dgGrid.Rows[e.RowIndex].Selected)
            {
                dgGrid.ClearSelection();
                dgGrid.Rows[e.RowIndex].Selected = true;
            }
        }

        private void dgGrid_MouseDown(object sender, MouseEventArgs e)
        {
            if (dgGrid.HitTest(e.X, e.Y).RowIndex < 0)
                _menuCell = null;
        }

        private void dgGrid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // the grid is read only: a click in a cell's content only selects its row (the grid does it)
        }

        private void dgGrid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // the cells get their text from CellValueNeeded already formatted
        }

        private void dgGrid_CellToolTipTextNeeded(object sender, DataGridViewCellToolTipTextNeededEventArgs e)
        {
            CellToolTipTextNeededForToolTip(sender, e);
        }

        /// <summary>A cell's tool tip: its whole text.</summary>
        protected virtual void CellToolTipTextNeededForToolTip(object sender, DataGridViewCellToolTipTextNeededEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
                return;
            object value = dgGrid[e.ColumnIndex, e.RowIndex].Value;
            if (value != null)
                e.ToolTipText = value.ToString();
        }

        private void dgGrid_CellMouseMove(object sender, DataGridViewCellMouseEventArgs e)
        {
            CellToolTipTextNeeded(sender, e);
        }

        /// <summary>The mouse is over a cell: a list may show a tool tip of its own (Tip).</summary>
        protected virtual void CellToolTipTextNeeded(object sender, DataGridViewCellMouseEventArgs e)
        {
        }

        private void dgGrid_CellMouseLeave(object sender, DataGridViewCellEventArgs e)
        {
            if (toolTip != null)
                toolTip.Hide(dgGrid);
        }

        private void dgGrid_MouseMove(object sender, MouseEventArgs e)
        {
        }

        private void dgGrid_MouseEnter(object sender, EventArgs e)
        {
            if (GridCanTakeFocus())
                dgGrid.Focus();
        }

        private void dgGrid_MouseLeave(object sender, EventArgs e)
        {
            if (toolTip != null)
                toolTip.Hide(dgGrid);
        }

        private void dgGrid_Enter(object sender, EventArgs e)
        {
            UpdateToolbar();
        }

        /// <summary>Files dragged onto the grid are taken only where the list accepts drops.</summary>
        private void dgGrid_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragAndDropEnabled && e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
        }

        /// <summary>The user moved a column: the grid definition keeps the order.</summary>
        private void dgGrid_ColumnDisplayIndexChanged(object sender, DataGridViewColumnEventArgs e)
        {
            if (dgGrid.GridDefinition.Loaded && e.Column.Index < dgGrid.GridDefinition.Columns.Count)
                dgGrid.GridDefinition.Columns[e.Column.Index].DisplayIndex = e.Column.DisplayIndex;
        }

        private void dgGrid_OnSortedColumnChanging(object sender, SortedColumnChangingEventArgs e)
        {
            SortedColumnChanging(e);
        }

        protected virtual void dgGrid_OnPaintCellStateBitmap(object sender, PaintCellBitmapEventArgs e)
        {
            e.ImageList = ilImages;
        }

        protected virtual void dgGrid_OnPaintCellOverlayBitmap(object sender, PaintCellBitmapEventArgs e)
        {
            e.ImageList = ilImages;
        }

        #endregion
    }
}
