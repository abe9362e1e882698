	#pragma warning disable 1591

	namespace Quaretix.InShop.Designer.Codebooks
	{
		partial class BaseCodebook
		{
			private void InitializeComponent()
			{
				this.components = new System.ComponentModel.Container();
				System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
				System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
				System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
				System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof (BaseCodebook));
				this.ilImages = new System.Windows.Forms.ImageList(this.components);
				this.splitter1 = new System.Windows.Forms.Splitter();
				this.timSelectionChanged = new System.Windows.Forms.Timer(this.components);
				this.timDoubleClickEvent = new System.Windows.Forms.Timer(this.components);
				this.gridMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
				this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
				this.timCheckServerChanges = new System.Windows.Forms.Timer(this.components);
				this.timPagingSetup = new System.Windows.Forms.Timer(this.components);
				this.gpBackground = new Quaretix.InShop.Designer.GUI.Components.AVGradientPanel();
				this.panel1 = new System.Windows.Forms.Panel();
				this.pnlGoToPage = new System.Windows.Forms.Panel();
				this.btnCloseGoToPage = new Quaretix.InShop.Designer.GUI.Components.PKHoverButton();
				this.lblGoToPage = new System.Windows.Forms.Label();
				this.numGoToPage = new Quaretix.InShop.Designer.GUI.Components.PKNumericUpDown(this.components);
				this.pnlPagingSetup = new System.Windows.Forms.Panel();
				this.btnClosePagingSetup = new Quaretix.InShop.Designer.GUI.Components.PKHoverButton();
				this.lblAutoPagingFrom = new System.Windows.Forms.Label();
				this.lblPageLen = new System.Windows.Forms.Label();
				this.numAutoPagingFrom = new Quaretix.InShop.Designer.GUI.Components.PKNumericUpDown(this.components);
				this.numPageLen = new Quaretix.InShop.Designer.GUI.Components.PKNumericUpDown(this.components);
				this.tsPaging = new System.Windows.Forms.ToolStrip();
				this.tsPagingMode = new System.Windows.Forms.ToolStripDropDownButton();
				this.tsPagingModeAlways = new System.Windows.Forms.ToolStripMenuItem();
				this.tsPagingModeAuto = new System.Windows.Forms.ToolStripMenuItem();
				this.tsPagingModeDisabled = new System.Windows.Forms.ToolStripMenuItem();
				this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
				this.tsPagingSetup = new System.Windows.Forms.ToolStripMenuItem();
				this.tsPagingSeparator = new System.Windows.Forms.ToolStripSeparator();
				this.tsLastPage = new System.Windows.Forms.ToolStripButton();
				this.tsNextPage = new System.Windows.Forms.ToolStripButton();
				this.tsCurrentPage = new System.Windows.Forms.ToolStripLabel();
				this.tsPrevPage = new System.Windows.Forms.ToolStripButton();
				this.tsFirstPage = new System.Windows.Forms.ToolStripButton();
				this.dgGrid = new Quaretix.InShop.Designer.GUI.Components.AVDataGrid();
				this.warningPanel = new Quaretix.InShop.Designer.GUI.Components.WarningPanel();
				this.tsUserToolStrip = new System.Windows.Forms.ToolStrip();
				this.ftcFilter = new Quaretix.InShop.Designer.GUI.Components.FilterToolbarControl();
				this.tsToolStrip = new System.Windows.Forms.ToolStrip();
				this.tsSyncDropDown = new System.Windows.Forms.ToolStripDropDownButton();
				this.tsSync = new System.Windows.Forms.ToolStripMenuItem();
				this.tsSendChanges = new System.Windows.Forms.ToolStripMenuItem();
				this.tsSendSelected = new System.Windows.Forms.ToolStripMenuItem();
				this.tsSendAll = new System.Windows.Forms.ToolStripMenuItem();
				this.tsDownloadChanges = new System.Windows.Forms.ToolStripMenuItem();
				this.tsDownloadAll = new System.Windows.Forms.ToolStripMenuItem();
				this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
				this.btnAdd = new System.Windows.Forms.ToolStripButton();
				this.btnEdit = new System.Windows.Forms.ToolStripButton();
				this.btnDelete = new System.Windows.Forms.ToolStripButton();
				this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
				this.btnExport = new System.Windows.Forms.ToolStripButton();
				this.btnImport = new System.Windows.Forms.ToolStripDropDownButton();
				this.tsImportFromCSV = new System.Windows.Forms.ToolStripMenuItem();
				this.tsImportFromXML = new System.Windows.Forms.ToolStripMenuItem();
				this.tsRecord = new System.Windows.Forms.ToolStripDropDownButton();
				this.tsMenuMoveUp = new System.Windows.Forms.ToolStripMenuItem();
				this.tsMenuMoveDown = new System.Windows.Forms.ToolStripMenuItem();
				this.bottomPanel = new Quaretix.InShop.Designer.GUI.Components.AVThinPanel();
				this.btnDetailOn = new System.Windows.Forms.Button();
				this.splitter2 = new System.Windows.Forms.Splitter();
				this.infoPanel = new Quaretix.InShop.Designer.GUI.Components.InfoPanel();
				this.tpHeader = new Quaretix.InShop.Designer.GUI.Components.AVThickPanel();
				this.btnShowInfoPanel = new System.Windows.Forms.Button();
				this.lblSubtitle = new System.Windows.Forms.Label();
				this.gpDetail = new Quaretix.InShop.Designer.GUI.Components.AVGradientPanel();
				this.btnDetailOff = new System.Windows.Forms.Button();
				this.pnlDetailClientArea = new System.Windows.Forms.Panel();
				this.toolTip = new Quaretix.InShop.Designer.GUI.Components.MKToolTip();
				this.gpBackground.SuspendLayout();
				this.panel1.SuspendLayout();
				this.pnlGoToPage.SuspendLayout();
				((System.ComponentModel.ISupportInitialize)(this.numGoToPage)).BeginInit();
				this.pnlPagingSetup.SuspendLayout();
				((System.ComponentModel.ISupportInitialize)(this.numAutoPagingFrom)).BeginInit();
				((System.ComponentModel.ISupportInitialize)(this.numPageLen)).BeginInit();
				this.tsPaging.SuspendLayout();
				((System.ComponentModel.ISupportInitialize)(this.dgGrid)).BeginInit();
				this.tsToolStrip.SuspendLayout();
				this.bottomPanel.SuspendLayout();
				this.tpHeader.SuspendLayout();
				this.gpDetail.SuspendLayout();
				this.SuspendLayout();
				// 
				// ilImages
				// 
				this.ilImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
				this.ilImages.ImageSize = new System.Drawing.Size(16, 16);
				this.ilImages.TransparentColor = System.Drawing.Color.Transparent;
				// 
				// splitter1
				// 
				this.splitter1.Dock = System.Windows.Forms.DockStyle.Bottom;
				this.splitter1.Location = new System.Drawing.Point(0, 533);
				this.splitter1.MinSize = DOUBLE_CLICK_TIMER_INTERVAL;
				this.splitter1.Name = "splitter1";
				this.splitter1.Size = new System.Drawing.Size(1059, 4);
				this.splitter1.TabIndex = 1;
				this.splitter1.TabStop = false;
				this.splitter1.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitter1_SplitterMoved);
				// 
				// timSelectionChanged
				// 
				this.timSelectionChanged.Tick += new System.EventHandler(this.timSelectionChanged_Tick);
				// 
				// timDoubleClickEvent
				// 
				this.timDoubleClickEvent.Tick += new System.EventHandler(this.timDoubleClickEvent_Tick);
				// 
				// gridMenu
				// 
				this.gridMenu.Name = "gridMenu";
				this.gridMenu.Size = new System.Drawing.Size(61, 4);
				this.gridMenu.Opening += new System.ComponentModel.CancelEventHandler(this.gridMenu_Opening);
				this.gridMenu.Opened += new System.EventHandler(this.gridMenu_Opened);
				// 
				// timCheckServerChanges
				// 
				this.timCheckServerChanges.Interval = 10000;
				this.timCheckServerChanges.Tick += new System.EventHandler(this.timCheckServerChanges_Tick);
				// 
				// timPagingSetup
				// 
				this.timPagingSetup.Interval = 300;
				this.timPagingSetup.Tick += new System.EventHandler(this.timPagingSetup_Tick);
				// 
				// gpBackground
				// 
				this.gpBackground.BackgroundImageAlign = Quaretix.InShop.Designer.GUI.Components.ImageAlign.Stretch;
				this.gpBackground.BackgroundImageEnabled = false;
				this.gpBackground.ColorGradientEnd = System.Drawing.SystemColors.ControlLight;
				this.gpBackground.ColorGradientStart = System.Drawing.SystemColors.ControlLightLight;
				this.gpBackground.Controls.Add(this.panel1);
				this.gpBackground.Controls.Add(this.splitter2);
				this.gpBackground.Controls.Add(this.infoPanel);
				this.gpBackground.Controls.Add(this.tpHeader);
				this.gpBackground.Dock = System.Windows.Forms.DockStyle.Fill;
				this.gpBackground.DoubleBufferedEnabled = true;
				this.gpBackground.DrawBottomLine = true;
				this.gpBackground.DrawGradient = false;
				this.gpBackground.DrawLeftLine = true;
				this.gpBackground.DrawRightLine = true;
				this.gpBackground.DrawTopLine = true;
				this.gpBackground.FrameBottomColor = System.Drawing.Color.Gray;
				this.gpBackground.FrameLeftColor = System.Drawing.Color.Gray;
				this.gpBackground.FrameRightColor = System.Drawing.Color.Gray;
				this.gpBackground.FrameTopColor = System.Drawing.Color.Gray;
				this.gpBackground.GradientAngle = 90F;
				this.gpBackground.HorizontalStringAlignment = System.Drawing.StringAlignment.Center;
				this.gpBackground.Image = null;
				this.gpBackground.ImageXPos = 4;
				this.gpBackground.ImageYPos = 3;
				this.gpBackground.InnerMargin = new System.Windows.Forms.Padding(0);
				this.gpBackground.Location = new System.Drawing.Point(0, 0);
				this.gpBackground.MinimumSize = new System.Drawing.Size(0, 200);
				this.gpBackground.Name = "gpBackground";
				this.gpBackground.Resizable = false;
				this.gpBackground.Size = new System.Drawing.Size(1059, 533);
				this.gpBackground.TabIndex = 0;
				this.gpBackground.TextMargin = new System.Windows.Forms.Padding(0);
				this.gpBackground.ThemesEnabled = true;
				this.gpBackground.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
				this.gpBackground.Resize += new System.EventHandler(this.gpBackground_Resize);
				// 
				// panel1
				// 
				this.panel1.Controls.Add(this.pnlGoToPage);
				this.panel1.Controls.Add(this.pnlPagingSetup);
				this.panel1.Controls.Add(this.tsPaging);
				this.panel1.Controls.Add(this.dgGrid);
				this.panel1.Controls.Add(this.warningPanel);
				this.panel1.Controls.Add(this.tsUserToolStrip);
				this.panel1.Controls.Add(this.ftcFilter);
				this.panel1.Controls.Add(this.tsToolStrip);
				this.panel1.Controls.Add(this.bottomPanel);
				this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
				this.panel1.Location = new System.Drawing.Point(0, 97);
				this.panel1.Name = "panel1";
				this.panel1.Size = new System.Drawing.Size(1059, 436);
				this.panel1.TabIndex = 4;
				this.panel1.Resize += new System.EventHandler(this.panel1_Resize);
				// 
				// pnlGoToPage
				// 
				this.pnlGoToPage.Controls.Add(this.btnCloseGoToPage);
				this.pnlGoToPage.Controls.Add(this.lblGoToPage);
				this.pnlGoToPage.Controls.Add(this.numGoToPage);
				this.pnlGoToPage.Location = new System.Drawing.Point(292, 160);
				this.pnlGoToPage.Name = "pnlGoToPage";
				this.pnlGoToPage.Size = new System.Drawing.Size(188, 43);
				this.pnlGoToPage.TabIndex = 10;
				this.pnlGoToPage.Visible = false;
				// 
				// btnCloseGoToPage
				// 
				this.btnCloseGoToPage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
				this.btnCloseGoToPage.FlatAppearance.BorderSize = 0;
				this.btnCloseGoToPage.Image = global::Quaretix.InShop.Designer.Codebooks.Properties.Resources.close_black_8x8;
				this.btnCloseGoToPage.Location = new System.Drawing.Point(174, 1);
				this.btnCloseGoToPage.Name = "btnCloseGoToPage";
				this.btnCloseGoToPage.Size = new System.Drawing.Size(14, 14);
				this.btnCloseGoToPage.TabIndex = 2;
				this.btnCloseGoToPage.UseVisualStyleBackColor = true;
				this.btnCloseGoToPage.Click += new System.EventHandler(this.btnCloseGoToPage_Click);
				// 
				// lblGoToPage
				// 
				this.lblGoToPage.AutoSize = true;
				this.lblGoToPage.Location = new System.Drawing.Point(11, 18);
				this.lblGoToPage.Name = "lblGoToPage";
				this.lblGoToPage.Size = new System.Drawing.Size(85, 13);
				this.lblGoToPage.TabIndex = 1;
				this.lblGoToPage.Text = "Přejít na stranu:";
				// 
				// numGoToPage
				// 
				this.numGoToPage.Location = new System.Drawing.Point(101, 14);
				this.numGoToPage.Maximum = new decimal(new int[] {
				10000,
				0,
				0,
				0});
				this.numGoToPage.Minimum = new decimal(new int[] {
				10,
				0,
				0,
				0});
				this.numGoToPage.Name = "numGoToPage";
				this.numGoToPage.SelectAllOnFocus = true;
				this.numGoToPage.Size = new System.Drawing.Size(71, 21);
				this.numGoToPage.TabIndex = 0;
				this.numGoToPage.Value = new decimal(new int[] {
				10,
				0,
				0,
				0});
				this.numGoToPage.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.numGoToPage_KeyPress);
				// 
				// pnlPagingSetup
				// 
				this.pnlPagingSetup.Controls.Add(this.btnClosePagingSetup);
				this.pnlPagingSetup.Controls.Add(this.lblAutoPagingFrom);
				this.pnlPagingSetup.Controls.Add(this.lblPageLen);
				this.pnlPagingSetup.Controls.Add(this.numAutoPagingFrom);
				this.pnlPagingSetup.Controls.Add(this.numPageLen);
				this.pnlPagingSetup.Location = new System.Drawing.Point(338, 94);
				this.pnlPagingSetup.Name = "pnlPagingSetup";
				this.pnlPagingSetup.Size = new System.Drawing.Size(234, 68);
				this.pnlPagingSetup.TabIndex = 10;
				this.pnlPagingSetup.Visible = false;
				// 
				// btnClosePagingSetup
				// 
				this.btnClosePagingSetup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
				this.btnClosePagingSetup.FlatAppearance.BorderSize = 0;
				this.btnClosePagingSetup.Image = global::Quaretix.InShop.Designer.Codebooks.Properties.Resources.close_black_8x8;
				this.btnClosePagingSetup.Location = new System.Drawing.Point(220, 1);
				this.btnClosePagingSetup.Name = "btnClosePagingSetup";
				this.btnClosePagingSetup.Size = new System.Drawing.Size(14, 14);
				this.btnClosePagingSetup.TabIndex = 2;
				this.btnClosePagingSetup.UseVisualStyleBackColor = true;
				this.btnClosePagingSetup.Click += new System.EventHandler(this.btnClosePagingSetup_Click);
				// 
				// lblAutoPagingFrom
				// 
				this.lblAutoPagingFrom.AutoSize = true;
				this.lblAutoPagingFrom.Location = new System.Drawing.Point(11, 40);
				this.lblAutoPagingFrom.Name = "lblAutoPagingFrom";
				this.lblAutoPagingFrom.Size = new System.Drawing.Size(98, 13);
				this.lblAutoPagingFrom.TabIndex = 1;
				this.lblAutoPagingFrom.Text = "Dlouhý seznam od:";
				// 
				// lblPageLen
				// 
				this.lblPageLen.AutoSize = true;
				this.lblPageLen.Location = new System.Drawing.Point(11, 18);
				this.lblPageLen.Name = "lblPageLen";
				this.lblPageLen.Size = new System.Drawing.Size(92, 13);
				this.lblPageLen.TabIndex = 1;
				this.lblPageLen.Text = "Počet na stránce:";
				// 
				// numAutoPagingFrom
				// 
				this.numAutoPagingFrom.Increment = new decimal(new int[] {
				100,
				0,
				0,
				0});
				this.numAutoPagingFrom.Location = new System.Drawing.Point(126, 39);
				this.numAutoPagingFrom.Maximum = new decimal(new int[] {
				100000,
				0,
				0,
				0});
				this.numAutoPagingFrom.Minimum = new decimal(new int[] {
				1000,
				0,
				0,
				0});
				this.numAutoPagingFrom.Name = "numAutoPagingFrom";
				this.numAutoPagingFrom.SelectAllOnFocus = true;
				this.numAutoPagingFrom.Size = new System.Drawing.Size(94, 21);
				this.numAutoPagingFrom.TabIndex = 0;
				this.numAutoPagingFrom.Value = new decimal(new int[] {
				1000,
				0,
				0,
				0});
				this.numAutoPagingFrom.ValueChanged += new System.EventHandler(this.numAutoPagingFrom_ValueChanged);
				this.numAutoPagingFrom.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.numPageLen_KeyPress);
				// 
				// numPageLen
				// 
				this.numPageLen.Increment = new decimal(new int[] {
				10,
				0,
				0,
				0});
				this.numPageLen.Location = new System.Drawing.Point(126, 14);
				this.numPageLen.Maximum = new decimal(new int[] {
				10000,
				0,
				0,
				0});
				this.numPageLen.Minimum = new decimal(new int[] {
				10,
				0,
				0,
				0});
				this.numPageLen.Name = "numPageLen";
				this.numPageLen.SelectAllOnFocus = true;
				this.numPageLen.Size = new System.Drawing.Size(94, 21);
				this.numPageLen.TabIndex = 0;
				this.numPageLen.Value = new decimal(new int[] {
				10,
				0,
				0,
				0});
				this.numPageLen.ValueChanged += new System.EventHandler(this.numPageLen_ValueChanged);
				this.numPageLen.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.numPageLen_KeyPress);
				// 
				// tsPaging
				// 
				this.tsPaging.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
				this.tsPaging.Dock = System.Windows.Forms.DockStyle.None;
				this.tsPaging.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
				this.tsPaging.ImageScalingSize = new System.Drawing.Size(24, 24);
				this.tsPaging.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.tsPagingMode,
				this.tsPagingSeparator,
				this.tsLastPage,
				this.tsNextPage,
				this.tsCurrentPage,
				this.tsPrevPage,
				this.tsFirstPage});
				this.tsPaging.Location = new System.Drawing.Point(858, 395);
				this.tsPaging.Name = "tsPaging";
				this.tsPaging.RightToLeft = System.Windows.Forms.RightToLeft.No;
				this.tsPaging.Size = new System.Drawing.Size(181, 25);
				this.tsPaging.TabIndex = 9;
				this.tsPaging.Text = "toolStrip1";
				this.tsPaging.LocationChanged += new System.EventHandler(this.tsPaging_LocationChanged);
				this.tsPaging.VisibleChanged += new System.EventHandler(this.tsPaging_VisibleChanged);
				// 
				// tsPagingMode
				// 
				this.tsPagingMode.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
				this.tsPagingMode.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
				this.tsPagingMode.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.tsPagingModeAlways,
				this.tsPagingModeAuto,
				this.tsPagingModeDisabled,
				this.toolStripSeparator3,
				this.tsPagingSetup});
				this.tsPagingMode.Image = global::Quaretix.InShop.Designer.Codebooks.Properties.Resources.PagingModeAuto;
				this.tsPagingMode.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
				this.tsPagingMode.ImageTransparentColor = System.Drawing.Color.Magenta;
				this.tsPagingMode.Name = "tsPagingMode";
				this.tsPagingMode.ShowDropDownArrow = false;
				this.tsPagingMode.Size = new System.Drawing.Size(20, 22);
				this.tsPagingMode.Text = "Stránkování";
				this.tsPagingMode.ToolTipText = "Stránkování";
				// 
				// tsPagingModeAlways
				// 
				this.tsPagingModeAlways.Image = global::Quaretix.InShop.Designer.Codebooks.Properties.Resources.PagingModeOn;
				this.tsPagingModeAlways.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
				this.tsPagingModeAlways.Name = "tsPagingModeAlways";
				this.tsPagingModeAlways.Size = new System.Drawing.Size(199, 22);
				this.tsPagingModeAlways.Text = "Stránkovat vždy";
				this.tsPagingModeAlways.Click += new System.EventHandler(this.tsPagingModeAlways_Click);
				// 
				// tsPagingModeAuto
				// 
				this.tsPagingModeAuto.Image = global::Quaretix.InShop.Designer.Codebooks.Properties.Resources.PagingModeAuto;
				this.tsPagingModeAuto.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
				this.tsPagingModeAuto.Name = "tsPagingModeAuto";
				this.tsPagingModeAuto.Size = new System.Drawing.Size(199, 22);
				this.tsPagingModeAuto.Text = "Stránkovat automaticky";
				this.tsPagingModeAuto.Click += new System.EventHandler(this.tsPagingModeAuto_Click);
				// 
				// tsPagingModeDisabled
				// 
				this.tsPagingModeDisabled.Image = global::Quaretix.InShop.Designer.Codebooks.Properties.Resources.PagingModeOff;
				this.tsPagingModeDisabled.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
				this.tsPagingModeDisabled.Name = "tsPagingModeDisabled";
				this.tsPagingModeDisabled.Size = new System.Drawing.Size(199, 22);
				this.tsPagingModeDisabled.Text = "Nestránkovat";
				this.tsPagingModeDisabled.Click += new System.EventHandler(this.tsPagingModeDisabled_Click);
				// 
				// toolStripSeparator3
				// 
				this.toolStripSeparator3.Name = "toolStripSeparator3";
				this.toolStripSeparator3.Size = new System.Drawing.Size(196, 6);
				// 
				// tsPagingSetup
				// 
				this.tsPagingSetup.Image = global::Quaretix.InShop.Designer.Codebooks.Properties.Resources.preferences_system_3;
				this.tsPagingSetup.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
				this.tsPagingSetup.Name = "tsPagingSetup";
				this.tsPagingSetup.Size = new System.Drawing.Size(199, 22);
				this.tsPagingSetup.Text = "Nastavit...";
				this.tsPagingSetup.Click += new System.EventHandler(this.tsPagingSetup_Click);
				// 
				// tsPagingSeparator
				// 
				this.tsPagingSeparator.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
				this.tsPagingSeparator.Name = "tsPagingSeparator";
				this.tsPagingSeparator.Size = new System.Drawing.Size(6, 25);
				// 
				// tsLastPage
				// 
				this.tsLastPage.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
				this.tsLastPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
				this.tsLastPage.Image = global::Quaretix.InShop.Designer.Codebooks.Properties.Resources.arrow_rightstop_10x10;
				this.tsLastPage.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
				this.tsLastPage.ImageTransparentColor = System.Drawing.Color.Magenta;
				this.tsLastPage.Name = "tsLastPage";
				this.tsLastPage.Size = new System.Drawing.Size(23, 22);
				this.tsLastPage.Text = "Poslední strana";
				this.tsLastPage.Click += new System.EventHandler(this.tsLastPage_Click);
				// 
				// tsNextPage
				// 
				this.tsNextPage.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
				this.tsNextPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
				this.tsNextPage.Image = global::Quaretix.InShop.Designer.Codebooks.Properties.Resources.arrow_right_10x10;
				this.tsNextPage.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
				this.tsNextPage.ImageTransparentColor = System.Drawing.Color.Magenta;
				this.tsNextPage.Name = "tsNextPage";
				this.tsNextPage.Size = new System.Drawing.Size(23, 22);
				this.tsNextPage.Text = "Další strana";
				this.tsNextPage.Click += new System.EventHandler(this.tsNextPage_Click);
				// 
				// tsCurrentPage
				// 
				this.tsCurrentPage.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
				this.tsCurrentPage.Name = "tsCurrentPage";
				this.tsCurrentPage.Size = new System.Drawing.Size(60, 22);
				this.tsCurrentPage.Text = "Strana 1/5";
				this.tsCurrentPage.ToolTipText = "Přejít na stránku č.";
				this.tsCurrentPage.Click += new System.EventHandler(this.tsCurrentPage_Click);
				// 
				// tsPrevPage
				// 
				this.tsPrevPage.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
				this.tsPrevPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
				this.tsPrevPage.Image = global::Quaretix.InShop.Designer.Codebooks.Properties.Resources.arrow_left_10x10;
				this.tsPrevPage.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
				this.tsPrevPage.ImageTransparentColor = System.Drawing.Color.Magenta;
				this.tsPrevPage.Name = "tsPrevPage";
				this.tsPrevPage.Size = new System.Drawing.Size(23, 22);
				this.tsPrevPage.Text = "Předchozí strana";
				this.tsPrevPage.Click += new System.EventHandler(this.tsPrevPage_Click);
				// 
				// tsFirstPage
				// 
				this.tsFirstPage.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
				this.tsFirstPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
				this.tsFirstPage.Image = global::Quaretix.InShop.Designer.Codebooks.Properties.Resources.arrow_leftstop_10x10;
				this.tsFirstPage.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
				this.tsFirstPage.ImageTransparentColor = System.Drawing.Color.Magenta;
				this.tsFirstPage.Name = "tsFirstPage";
				this.tsFirstPage.Size = new System.Drawing.Size(23, 22);
				this.tsFirstPage.Text = "Na 1. stránku";
				this.tsFirstPage.Click += new System.EventHandler(this.tsFirstPage_Click);
				// 
				// dgGrid
				// 
				this.dgGrid.AllowUserToAddRows = false;
				this.dgGrid.AllowUserToDeleteRows = false;
				this.dgGrid.AllowUserToOrderColumns = true;
				this.dgGrid.AllowUserToResizeRows = false;
				dataGridViewCellStyle3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(227)))), ((int)(((byte)(225)))), ((int)(((byte)(219)))));
				dataGridViewCellStyle3.Font = new System.Drawing.Font("Tahoma", 8.25F);
				this.dgGrid.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle3;
				this.dgGrid.BackgroundColor = System.Drawing.SystemColors.Window;
				this.dgGrid.BorderStyle = System.Windows.Forms.BorderStyle.None;
				this.dgGrid.CheckBoxesEnabled = false;
				this.dgGrid.Collection = null;
				this.dgGrid.ColumnHeaders = null;
				dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
				dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
				dataGridViewCellStyle4.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
				dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
				dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
				dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
				dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
				this.dgGrid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle4;
				this.dgGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
				this.dgGrid.ContextMenuStrip = this.gridMenu;
				dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
				dataGridViewCellStyle5.BackColor = System.Drawing.SystemColors.Window;
				dataGridViewCellStyle5.Font = new System.Drawing.Font("Tahoma", 8.25F);
				dataGridViewCellStyle5.ForeColor = System.Drawing.SystemColors.ControlText;
				dataGridViewCellStyle5.SelectionBackColor = System.Drawing.SystemColors.Highlight;
				dataGridViewCellStyle5.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
				dataGridViewCellStyle5.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
				this.dgGrid.DefaultCellStyle = dataGridViewCellStyle5;
				this.dgGrid.Dock = System.Windows.Forms.DockStyle.Fill;
				this.dgGrid.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
				this.dgGrid.EmptyText = "nejsou záznamy";
				this.dgGrid.EnableSorting = true;
				this.dgGrid.Location = new System.Drawing.Point(0, 85);
				this.dgGrid.Name = "dgGrid";
				this.dgGrid.PageSize = 5000;
				this.dgGrid.ReadOnly = true;
				this.dgGrid.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
				this.dgGrid.RowHeadersVisible = false;
				this.dgGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
				this.dgGrid.ShowCellToolTips = false;
				this.dgGrid.ShowEditingIcon = false;
				this.dgGrid.Size = new System.Drawing.Size(1059, 338);
				this.dgGrid.SortDirection = Quaretix.InShop.Designer.GUI.Components.SortDirection.Ascending;
				this.dgGrid.SortedColumn = -1;
				this.dgGrid.TabIndex = 2;
				this.dgGrid.Text = "avDataGrid1";
				this.dgGrid.VirtualMode = true;
				this.dgGrid.VisibleColumns = null;
				this.dgGrid.OnPaintCellBitmap += new Quaretix.InShop.Designer.GUI.Components.AVDataGrid.PaintCellBitmap(this.PaintCellBitmap);
				this.dgGrid.OnPaintCellStateBitmap += new Quaretix.InShop.Designer.GUI.Components.AVDataGrid.PaintCellStateBitmap(this.dgGrid_OnPaintCellStateBitmap);
				this.dgGrid.OnPaintCellOverlayBitmap += new Quaretix.InShop.Designer.GUI.Components.AVDataGrid.PaintCellStateBitmap(this.dgGrid_OnPaintCellOverlayBitmap);
				this.dgGrid.OnSortedColumnChanged += new Quaretix.InShop.Designer.GUI.Components.AVDataGrid.SortedColumnChanged(this.dgGrid_OnSortedColumnChanged);
				this.dgGrid.OnSortedColumnChanging += new Quaretix.InShop.Designer.GUI.Components.AVDataGrid.SortedColumnChanging(this.dgGrid_OnSortedColumnChanging);
				this.dgGrid.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgGrid_CellContentClick);
				this.dgGrid.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dgGrid_CellFormatting);
				this.dgGrid.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgGrid_CellMouseDown);
				this.dgGrid.CellMouseLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgGrid_CellMouseLeave);
				this.dgGrid.CellMouseMove += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgGrid_CellMouseMove);
				this.dgGrid.CellToolTipTextNeeded += new System.Windows.Forms.DataGridViewCellToolTipTextNeededEventHandler(this.dgGrid_CellToolTipTextNeeded);
				this.dgGrid.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.DoCellValueNeeded);
				this.dgGrid.ColumnDisplayIndexChanged += new System.Windows.Forms.DataGridViewColumnEventHandler(this.dgGrid_ColumnDisplayIndexChanged);
				this.dgGrid.SelectionChanged += new System.EventHandler(this.dgGrid_SelectionChanged);
				this.dgGrid.DragEnter += new System.Windows.Forms.DragEventHandler(this.dgGrid_DragEnter);
				this.dgGrid.Enter += new System.EventHandler(this.dgGrid_Enter);
				this.dgGrid.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dgGrid_KeyDown);
				this.dgGrid.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.dgGrid_MouseDoubleClick);
				this.dgGrid.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dgGrid_MouseDown);
				this.dgGrid.MouseEnter += new System.EventHandler(this.dgGrid_MouseEnter);
				this.dgGrid.MouseLeave += new System.EventHandler(this.dgGrid_MouseLeave);
				this.dgGrid.MouseMove += new System.Windows.Forms.MouseEventHandler(this.dgGrid_MouseMove);
				this.dgGrid.Resize += new System.EventHandler(this.dgGrid_Resize);
				// 
				// warningPanel
				// 
				this.warningPanel.ArrowsLayout = Quaretix.InShop.Designer.GUI.Components.ArrowsLayout.Auto;
				this.warningPanel.AutoChange = false;
				this.warningPanel.AutoHide = true;
				this.warningPanel.BackgroundColorEnd = System.Drawing.Color.PaleGoldenrod;
				this.warningPanel.BackgroundColorStart = System.Drawing.SystemColors.Info;
				this.warningPanel.CanClose = true;
				this.warningPanel.CloseLastEnabled = true;
				this.warningPanel.CounterVisible = false;
				this.warningPanel.Dock = System.Windows.Forms.DockStyle.Top;
				this.warningPanel.FrameColor = System.Drawing.Color.Silver;
				this.warningPanel.H1Color = System.Drawing.Color.Black;
				this.warningPanel.H1Size = 14F;
				this.warningPanel.IconSize = Quaretix.InShop.Designer.GUI.Components.IconSize.Normal;
				this.warningPanel.Location = new System.Drawing.Point(0, DOUBLE_CLICK_TIMER_INTERVAL);
				this.warningPanel.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
				this.warningPanel.Name = "warningPanel";
				this.warningPanel.Owner = this.panel1;
				this.warningPanel.Padding = new System.Windows.Forms.Padding(2);
				this.warningPanel.Period = 300;
				this.warningPanel.SelectedIndex = -1;
				this.warningPanel.Size = new System.Drawing.Size(1059, 35);
				this.warningPanel.SoundForAnnouncementEnabled = false;
				this.warningPanel.SoundForInfoEnabled = false;
				this.warningPanel.SoundForLightWarningEnabled = false;
				this.warningPanel.SoundForOfferEnabled = false;
				this.warningPanel.SoundsEnabled = false;
				this.warningPanel.Style = Quaretix.InShop.Designer.GUI.Components.WarningPanelStyle.Normal;
				this.warningPanel.TabIndex = 8;
				this.warningPanel.TextColor = System.Drawing.SystemColors.InfoText;
				this.warningPanel.TextStyle = System.Drawing.FontStyle.Regular;
				this.warningPanel.TopMargin = 7;
				this.warningPanel.OnActionButtonClick += new System.EventHandler<Quaretix.InShop.Designer.GUI.Components.WarningButtonEventArgs>(this.warningPanel_OnActionButtonClick);
				this.warningPanel.Resize += new System.EventHandler(this.warningPanel_Resize);
				// 
				// tsUserToolStrip
				// 
				this.tsUserToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
				this.tsUserToolStrip.ImageScalingSize = new System.Drawing.Size(24, 24);
				this.tsUserToolStrip.Location = new System.Drawing.Point(0, DOUBLE_CLICK_TIMER_INTERVAL);
				this.tsUserToolStrip.Name = "tsUserToolStrip";
				this.tsUserToolStrip.Size = new System.Drawing.Size(728, 25);
				this.tsUserToolStrip.TabIndex = 4;
				this.tsUserToolStrip.Text = "toolStrip1";
				this.tsUserToolStrip.Visible = false;
				// 
				// ftcFilter
				// 
				this.ftcFilter.ActivateFilterButtonState = false;
				this.ftcFilter.ActiveFastFilter = null;
				this.ftcFilter.ActiveFilterColor = System.Drawing.Color.Empty;
				this.ftcFilter.AvailableCharFilters = "";
				this.ftcFilter.ConstraintExists = true;
				this.ftcFilter.DateToolbarVisible = false;
				this.ftcFilter.Dock = System.Windows.Forms.DockStyle.Top;
				this.ftcFilter.FastFilters = null;
				this.ftcFilter.FastFilterValue = "";
				this.ftcFilter.Filters = ((System.Collections.Generic.List<string>)(resources.GetObject("ftcFilter.Filters")));
				this.ftcFilter.Infrastructure = null;
				this.ftcFilter.Invoker = null;
				this.ftcFilter.Location = new System.Drawing.Point(0, 25);
				this.ftcFilter.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
				this.ftcFilter.MassReplaceEnabled = true;
				this.ftcFilter.Name = "ftcFilter";
				this.ftcFilter.SelectedCharFilter = "";
				this.ftcFilter.SelectedFastFilter = null;
				this.ftcFilter.SelectedFilter = -1;
				this.ftcFilter.Size = new System.Drawing.Size(1059, 25);
				this.ftcFilter.TabIndex = 1;
				this.ftcFilter.UserFiltersDisabled = false;
				this.ftcFilter.ViewChangedButtonChecked = false;
				this.ftcFilter.ViewChangedButtonVisible = false;
				this.ftcFilter.ViewSortedButtonChecked = false;
				this.ftcFilter.ViewSortedButtonVisible = false;
				this.ftcFilter.ViewUnpreparedButtonChecked = false;
				this.ftcFilter.ViewUnpreparedButtonVisible = false;
				this.ftcFilter.OnGridRefreshClicked += new System.EventHandler(this.ftcFilter_OnGridRefreshClicked);
				this.ftcFilter.OnGridEditClicked += new System.EventHandler(this.ftcFilter_OnGridEditClicked);
				this.ftcFilter.OnGridMassReplaceClicked += new System.EventHandler(this.ftcFilter_OnGridMassReplaceClicked);
				this.ftcFilter.OnNewFilterClicked += new System.EventHandler(this.ftcFilter_OnNewFilterClicked);
				this.ftcFilter.OnEditFilterClicked += new System.EventHandler(this.ftcFilter_OnEditFilterClicked);
				this.ftcFilter.OnFastFilterEditClicked += new System.EventHandler(this.ftcFilter_OnFastFilterEditClicked);
				this.ftcFilter.OnFastFilterDeleteClicked += new System.EventHandler(this.ftcFilter_OnFastFilterDeleteClicked);
				this.ftcFilter.OnFilterDelete += new System.EventHandler(this.ftcFilter_OnFilterDelete);
				this.ftcFilter.OnFilterChanged += new System.EventHandler(this.ftcFilter_OnFilterChanged);
				this.ftcFilter.OnSearchClick += new System.EventHandler(this.ftcFilter_OnSearchClick);
				this.ftcFilter.OnAddFilterChanged += new System.EventHandler(this.ftcFilter_OnAddFilterChanged);
				this.ftcFilter.OnActivateFilterClicked += new Quaretix.InShop.Designer.GUI.Components.FilterToolbarControl.DlgOnActivateFilterClicked(this.ftcFilter_OnActivateFilterClicked);
				this.ftcFilter.Load += new System.EventHandler(this.ftcFilter_Load);
				// 
				// tsToolStrip
				// 
				this.tsToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
				this.tsToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.tsSyncDropDown,
				this.toolStripSeparator1,
				this.btnAdd,
				this.btnEdit,
				this.btnDelete,
				this.toolStripSeparator2,
				this.btnExport,
				this.btnImport,
				this.tsRecord});
				this.tsToolStrip.Location = new System.Drawing.Point(0, 0);
				this.tsToolStrip.Name = "tsToolStrip";
				this.tsToolStrip.Size = new System.Drawing.Size(1059, 25);
				this.tsToolStrip.TabIndex = 3;
				this.tsToolStrip.Text = "toolStrip1";
				// 
				// tsSyncDropDown
				// 
				this.tsSyncDropDown.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.tsSync,
				this.tsSendChanges,
				this.tsSendSelected,
				this.tsSendAll,
				this.tsDownloadChanges,
				this.tsDownloadAll});
				this.tsSyncDropDown.Image = global::Quaretix.InShop.Designer.Codebooks.Properties.Resources.sync;
				this.tsSyncDropDown.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
				this.tsSyncDropDown.ImageTransparentColor = System.Drawing.Color.Magenta;
				this.tsSyncDropDown.Name = "tsSyncDropDown";
				this.tsSyncDropDown.Size = new System.Drawing.Size(132, 22);
				this.tsSyncDropDown.Text = "Synchronizace dat";
				this.tsSyncDropDown.ToolTipText = "Synchronizace dat se serverem";
				// 
				// tsSync
				// 
				this.tsSync.Image = global::Quaretix.InShop.Designer.Codebooks.Properties.Resources.sync;
				this.tsSync.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
				this.tsSync.Name = "tsSync";
				this.tsSync.Size = new System.Drawing.Size(217, 22);
				this.tsSync.Text = "Odeslat a přijmout změny";
				this.tsSync.TextAlign = System.Drawing.ContentAlignment.TopRight;
				this.tsSync.Click += new System.EventHandler(this.tsSync_Click);
				// 
				// tsSendChanges
				// 
				this.tsSendChanges.Image = global::Quaretix.InShop.Designer.Codebooks.Properties.Resources.export;
				this.tsSendChanges.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
				this.tsSendChanges.Name = "tsSendChanges";
				this.tsSendChanges.Size = new System.Drawing.Size(217, 22);
				this.tsSendChanges.Text = "Odeslat změny na server";
				this.tsSendChanges.Click += new System.EventHandler(this.tsSendChanges_Click);
				// 
				// tsSendSelected
				// 
				this.tsSendSelected.Image = global::Quaretix.InShop.Designer.Codebooks.Properties.Resources.export;
				this.tsSendSelected.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
				this.tsSendSelected.Name = "tsSendSelected";
				this.tsSendSelected.Size = new System.Drawing.Size(217, 22);
				this.tsSendSelected.Text = "Odeslat nastavení na server";
				this.tsSendSelected.Click += new System.EventHandler(this.tsSendSelected_Click);
				// 
				// tsSendAll
				// 
				this.tsSendAll.Image = global::Quaretix.InShop.Designer.Codebooks.Properties.Resources.export;
				this.tsSendAll.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
				this.tsSendAll.Name = "tsSendAll";
				this.tsSendAll.Size = new System.Drawing.Size(217, 22);
				this.tsSendAll.Text = "Odeslat vše na server";
				this.tsSendAll.Click += new System.EventHandler(this.tsSendAll_Click);
				// 
				// tsDownloadChanges
				// 
				this.tsDownloadChanges.Image = global::Quaretix.InShop.Designer.Codebooks.Properties.Resources.import;
				this.tsDownloadChanges.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
				this.tsDownloadChanges.Name = "tsDownloadChanges";
				this.tsDownloadChanges.Size = new System.Drawing.Size(217, 22);
				this.tsDownloadChanges.Text = "Stáhnout změny ze serveru";
				this.tsDownloadChanges.Click += new System.EventHandler(this.tsDownloadChanges_Click);
				// 
				// tsDownloadAll
				// 
				this.tsDownloadAll.Image = global::Quaretix.InShop.Designer.Codebooks.Properties.Resources.import;
				this.tsDownloadAll.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
				this.tsDownloadAll.Name = "tsDownloadAll";
				this.tsDownloadAll.Size = new System.Drawing.Size(217, 22);
				this.tsDownloadAll.Text = "Stáhnout vše ze serveru";
				this.tsDownloadAll.Click += new System.EventHandler(this.tsDownloadAll_Click);
				// 
				// toolStripSeparator1
				// 
				this.toolStripSeparator1.Name = "toolStripSeparator1";
				this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
				// 
				// btnAdd
				// 
				this.btnAdd.Image = ((System.Drawing.Image)(resources.GetObject("btnAdd.Image")));
				this.btnAdd.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
				this.btnAdd.ImageTransparentColor = System.Drawing.Color.Magenta;
				this.btnAdd.Name = "btnAdd";
				this.btnAdd.Size = new System.Drawing.Size(49, 22);
				this.btnAdd.Text = "Add";
				this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
				// 
				// btnEdit
				// 
				this.btnEdit.Image = ((System.Drawing.Image)(resources.GetObject("btnEdit.Image")));
				this.btnEdit.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
				this.btnEdit.ImageTransparentColor = System.Drawing.Color.Magenta;
				this.btnEdit.Name = "btnEdit";
				this.btnEdit.Size = new System.Drawing.Size(47, 22);
				this.btnEdit.Text = "Edit";
				this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
				// 
				// btnDelete
				// 
				this.btnDelete.Image = ((System.Drawing.Image)(resources.GetObject("btnDelete.Image")));
				this.btnDelete.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
				this.btnDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
				this.btnDelete.Name = "btnDelete";
				this.btnDelete.Size = new System.Drawing.Size(60, 22);
				this.btnDelete.Text = "Delete";
				this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
				// 
				// toolStripSeparator2
				// 
				this.toolStripSeparator2.Name = "toolStripSeparator2";
				this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
				// 
				// btnExport
				// 
				this.btnExport.Image = ((System.Drawing.Image)(resources.GetObject("btnExport.Image")));
				this.btnExport.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
				this.btnExport.ImageTransparentColor = System.Drawing.Color.Magenta;
				this.btnExport.Name = "btnExport";
				this.btnExport.Size = new System.Drawing.Size(110, 22);
				this.btnExport.Text = "Exportovat data";
				this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
				// 
				// btnImport
				// 
				this.btnImport.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.tsImportFromCSV,
				this.tsImportFromXML});
				this.btnImport.Image = ((System.Drawing.Image)(resources.GetObject("btnImport.Image")));
				this.btnImport.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
				this.btnImport.ImageTransparentColor = System.Drawing.Color.Magenta;
				this.btnImport.Name = "btnImport";
				this.btnImport.Size = new System.Drawing.Size(121, 22);
				this.btnImport.Text = "Importovat data";
				this.btnImport.ToolTipText = "Importovat data - Funkce která naimportuje data ze souboru *.xml, *.csv nebo *.txt";
				this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
				// 
				// tsImportFromCSV
				// 
				this.tsImportFromCSV.Name = "tsImportFromCSV";
				this.tsImportFromCSV.Size = new System.Drawing.Size(269, 22);
				this.tsImportFromCSV.Text = "Importovat data z textového formátu";
				this.tsImportFromCSV.Click += new System.EventHandler(this.toolStripMenuItem1_Click);
				// 
				// tsImportFromXML
				// 
				this.tsImportFromXML.Name = "tsImportFromXML";
				this.tsImportFromXML.Size = new System.Drawing.Size(269, 22);
				this.tsImportFromXML.Text = "Importovat data z formátu XML";
				this.tsImportFromXML.Click += new System.EventHandler(this.importDataInXMLFormatToolStripMenuItem_Click);
				// 
				// tsRecord
				// 
				this.tsRecord.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.tsMenuMoveUp,
				this.tsMenuMoveDown});
				this.tsRecord.Image = ((System.Drawing.Image)(resources.GetObject("tsRecord.Image")));
				this.tsRecord.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
				this.tsRecord.ImageTransparentColor = System.Drawing.Color.Magenta;
				this.tsRecord.Name = "tsRecord";
				this.tsRecord.Size = new System.Drawing.Size(78, 22);
				this.tsRecord.Text = "Záznam";
				// 
				// tsMenuMoveUp
				// 
				this.tsMenuMoveUp.Image = global::Quaretix.InShop.Designer.Codebooks.Properties.Resources.arrow_up_8x8;
				this.tsMenuMoveUp.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
				this.tsMenuMoveUp.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
				this.tsMenuMoveUp.Name = "tsMenuMoveUp";
				this.tsMenuMoveUp.Size = new System.Drawing.Size(114, 22);
				this.tsMenuMoveUp.Text = "Nahoru";
				this.tsMenuMoveUp.Visible = false;
				this.tsMenuMoveUp.Click += new System.EventHandler(this.tsMenuMoveUp_Click);
				// 
				// tsMenuMoveDown
				// 
				this.tsMenuMoveDown.Image = global::Quaretix.InShop.Designer.Codebooks.Properties.Resources.arrow_down_8x8;
				this.tsMenuMoveDown.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
				this.tsMenuMoveDown.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
				this.tsMenuMoveDown.Name = "tsMenuMoveDown";
				this.tsMenuMoveDown.Size = new System.Drawing.Size(114, 22);
				this.tsMenuMoveDown.Text = "Dolů";
				this.tsMenuMoveDown.Visible = false;
				this.tsMenuMoveDown.Click += new System.EventHandler(this.tsMenuMoveDown_Click);
				// 
				// bottomPanel
				// 
				this.bottomPanel.BackgroundImageAlign = Quaretix.InShop.Designer.GUI.Components.ImageAlign.Stretch;
				this.bottomPanel.BackgroundImageEnabled = false;
				this.bottomPanel.ColorGradientEnd = System.Drawing.SystemColors.ControlLight;
				this.bottomPanel.ColorGradientStart = System.Drawing.SystemColors.ControlLightLight;
				this.bottomPanel.Controls.Add(this.btnDetailOn);
				this.bottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
				this.bottomPanel.DoubleBufferedEnabled = true;
				this.bottomPanel.DrawBottomLine = true;
				this.bottomPanel.DrawGradient = true;
				this.bottomPanel.DrawLeftLine = true;
				this.bottomPanel.DrawRightLine = true;
				this.bottomPanel.DrawTopLine = true;
				this.bottomPanel.FrameBottomColor = System.Drawing.SystemColors.ControlDarkDark;
				this.bottomPanel.FrameLeftColor = System.Drawing.SystemColors.ControlDarkDark;
				this.bottomPanel.FrameRightColor = System.Drawing.SystemColors.ControlDarkDark;
				this.bottomPanel.FrameTopColor = System.Drawing.Color.FromArgb(((int)(((byte)(212)))), ((int)(((byte)(208)))), ((int)(((byte)(200)))));
				this.bottomPanel.GradientAngle = 90F;
				this.bottomPanel.HorizontalStringAlignment = System.Drawing.StringAlignment.Near;
				this.bottomPanel.Image = null;
				this.bottomPanel.ImageXPos = 4;
				this.bottomPanel.ImageYPos = 3;
				this.bottomPanel.InnerMargin = new System.Windows.Forms.Padding(0);
				this.bottomPanel.Location = new System.Drawing.Point(0, 423);
				this.bottomPanel.Name = "bottomPanel";
				this.bottomPanel.Resizable = false;
				this.bottomPanel.Size = new System.Drawing.Size(1059, 13);
				this.bottomPanel.TabIndex = 7;
				this.bottomPanel.Text = " ";
				this.bottomPanel.TextMargin = new System.Windows.Forms.Padding(0);
				this.bottomPanel.ThemesEnabled = true;
				this.bottomPanel.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
				this.bottomPanel.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.bottomPanel_MouseDoubleClick);
				// 
				// btnDetailOn
				// 
				this.btnDetailOn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top)));
				this.btnDetailOn.Image = global::Quaretix.InShop.Designer.Codebooks.Properties.Resources.arrow_up_8x8;
				this.btnDetailOn.Location = new System.Drawing.Point(485, 0);
				this.btnDetailOn.Name = "btnDetailOn";
				this.btnDetailOn.Size = new System.Drawing.Size(57, 13);
				this.btnDetailOn.TabIndex = 5;
				this.btnDetailOn.UseVisualStyleBackColor = true;
				this.btnDetailOn.Click += new System.EventHandler(this.btnDetailOn_Click_1);
				// 
				// splitter2
				// 
				this.splitter2.Cursor = System.Windows.Forms.Cursors.HSplit;
				this.splitter2.Dock = System.Windows.Forms.DockStyle.Top;
				this.splitter2.Location = new System.Drawing.Point(0, 94);
				this.splitter2.Name = "splitter2";
				this.splitter2.Size = new System.Drawing.Size(1059, 3);
				this.splitter2.TabIndex = 11;
				this.splitter2.TabStop = false;
				this.splitter2.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitter2_SplitterMoved);
				// 
				// infoPanel
				// 
				this.infoPanel.AutoHide = false;
				this.infoPanel.BackgroundImageEnabled = false;
				this.infoPanel.DefaultParagraphBottomMargin = 6F;
				this.infoPanel.Dock = System.Windows.Forms.DockStyle.Top;
				this.infoPanel.HelpTopic = null;
				this.infoPanel.LanguageManager = null;
				this.infoPanel.Location = new System.Drawing.Point(0, 25);
				this.infoPanel.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
				this.infoPanel.MinimumSize = new System.Drawing.Size(0, 69);
				this.infoPanel.Name = "infoPanel";
				this.infoPanel.Owner = null;
				this.infoPanel.ResourceManager = null;
				this.infoPanel.ShowButtonContainer = null;
				this.infoPanel.Size = new System.Drawing.Size(1059, 69);
				this.infoPanel.TabIndex = 1;
				this.infoPanel.Visible = false;
				this.infoPanel.CloseClicked += new System.EventHandler(this.btnCloseInfo_Click);
				this.infoPanel.LinkClicked += new System.EventHandler(this.infoPanel_LinkClicked);
				this.infoPanel.TextLinkClicked += new System.EventHandler<System.Windows.Forms.LinkClickedEventArgs>(this.infoPanel_TextLinkClicked);
				// 
				// tpHeader
				// 
				this.tpHeader.BackColor = System.Drawing.SystemColors.ControlDark;
				this.tpHeader.BackgroundImageAlign = Quaretix.InShop.Designer.GUI.Components.ImageAlign.Stretch;
				this.tpHeader.BackgroundImageEnabled = false;
				this.tpHeader.ColorGradientEnd = System.Drawing.SystemColors.ControlLight;
				this.tpHeader.ColorGradientStart = System.Drawing.SystemColors.ControlLightLight;
				this.tpHeader.Controls.Add(this.btnShowInfoPanel);
				this.tpHeader.Controls.Add(this.lblSubtitle);
				this.tpHeader.Dock = System.Windows.Forms.DockStyle.Top;
				this.tpHeader.DoubleBufferedEnabled = true;
				this.tpHeader.DrawBottomLine = true;
				this.tpHeader.DrawGradient = false;
				this.tpHeader.DrawLeftLine = true;
				this.tpHeader.DrawRightLine = true;
				this.tpHeader.DrawTopLine = true;
				this.tpHeader.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
				this.tpHeader.ForeColor = System.Drawing.Color.White;
				this.tpHeader.FrameBottomColor = System.Drawing.Color.Gray;
				this.tpHeader.FrameLeftColor = System.Drawing.Color.Gray;
				this.tpHeader.FrameRightColor = System.Drawing.Color.Gray;
				this.tpHeader.FrameTopColor = System.Drawing.Color.Gray;
				this.tpHeader.GradientAngle = 90F;
				this.tpHeader.HorizontalStringAlignment = System.Drawing.StringAlignment.Near;
				this.tpHeader.Image = null;
				this.tpHeader.ImageXPos = 4;
				this.tpHeader.ImageYPos = 3;
				this.tpHeader.InnerMargin = new System.Windows.Forms.Padding(0);
				this.tpHeader.Location = new System.Drawing.Point(0, 0);
				this.tpHeader.Name = "tpHeader";
				this.tpHeader.Resizable = false;
				this.tpHeader.Size = new System.Drawing.Size(1059, 25);
				this.tpHeader.TabIndex = 0;
				this.tpHeader.Text = "Header";
				this.tpHeader.TextMargin = new System.Windows.Forms.Padding(0);
				this.tpHeader.ThemesEnabled = true;
				this.tpHeader.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
				// 
				// btnShowInfoPanel
				// 
				this.btnShowInfoPanel.BackColor = System.Drawing.Color.Transparent;
				this.btnShowInfoPanel.BackgroundImage = global::Quaretix.InShop.Designer.Codebooks.Properties.Resources.btnQuestionMark_ArrowDown_20x20;
				this.btnShowInfoPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
				this.btnShowInfoPanel.Dock = System.Windows.Forms.DockStyle.Right;
				this.btnShowInfoPanel.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
				this.btnShowInfoPanel.FlatAppearance.BorderSize = 0;
				this.btnShowInfoPanel.FlatAppearance.MouseOverBackColor = System.Drawing.Color.PaleTurquoise;
				this.btnShowInfoPanel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
				this.btnShowInfoPanel.Location = new System.Drawing.Point(1034, 0);
				this.btnShowInfoPanel.Margin = new System.Windows.Forms.Padding(0);
				this.btnShowInfoPanel.Name = "btnShowInfoPanel";
				this.btnShowInfoPanel.Size = new System.Drawing.Size(25, 25);
				this.btnShowInfoPanel.TabIndex = 2;
				this.btnShowInfoPanel.UseVisualStyleBackColor = false;
				this.btnShowInfoPanel.Visible = false;
				this.btnShowInfoPanel.Click += new System.EventHandler(this.btnShowInfoPanel_Click);
				// 
				// lblSubtitle
				// 
				this.lblSubtitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
				this.lblSubtitle.AutoEllipsis = true;
				this.lblSubtitle.BackColor = System.Drawing.Color.Transparent;
				this.lblSubtitle.Font = new System.Drawing.Font("Arial", 11F);
				this.lblSubtitle.Location = new System.Drawing.Point(113, 4);
				this.lblSubtitle.Name = "lblSubtitle";
				this.lblSubtitle.Size = new System.Drawing.Size(920, 17);
				this.lblSubtitle.TabIndex = 0;
				// 
				// gpDetail
				// 
				this.gpDetail.BackgroundImageAlign = Quaretix.InShop.Designer.GUI.Components.ImageAlign.Stretch;
				this.gpDetail.BackgroundImageEnabled = false;
				this.gpDetail.ColorGradientEnd = System.Drawing.SystemColors.ControlLight;
				this.gpDetail.ColorGradientStart = System.Drawing.SystemColors.ControlLightLight;
				this.gpDetail.Controls.Add(this.btnDetailOff);
				this.gpDetail.Controls.Add(this.pnlDetailClientArea);
				this.gpDetail.Dock = System.Windows.Forms.DockStyle.Bottom;
				this.gpDetail.DoubleBufferedEnabled = true;
				this.gpDetail.DrawBottomLine = true;
				this.gpDetail.DrawGradient = true;
				this.gpDetail.DrawLeftLine = true;
				this.gpDetail.DrawRightLine = true;
				this.gpDetail.DrawTopLine = true;
				this.gpDetail.FrameBottomColor = System.Drawing.Color.Gray;
				this.gpDetail.FrameLeftColor = System.Drawing.Color.Gray;
				this.gpDetail.FrameRightColor = System.Drawing.Color.Gray;
				this.gpDetail.FrameTopColor = System.Drawing.Color.Gray;
				this.gpDetail.GradientAngle = 90F;
				this.gpDetail.HorizontalStringAlignment = System.Drawing.StringAlignment.Center;
				this.gpDetail.Image = null;
				this.gpDetail.ImageXPos = 4;
				this.gpDetail.ImageYPos = 3;
				this.gpDetail.InnerMargin = new System.Windows.Forms.Padding(0);
				this.gpDetail.Location = new System.Drawing.Point(0, 537);
				this.gpDetail.Name = "gpDetail";
				this.gpDetail.Resizable = false;
				this.gpDetail.Size = new System.Drawing.Size(1059, 219);
				this.gpDetail.TabIndex = 2;
				this.gpDetail.TextMargin = new System.Windows.Forms.Padding(0);
				this.gpDetail.ThemesEnabled = true;
				this.gpDetail.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
				this.gpDetail.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.gpDetail_MouseDoubleClick);
				this.gpDetail.Resize += new System.EventHandler(this.gpDetail_Resize);
				// 
				// btnDetailOff
				// 
				this.btnDetailOff.Image = global::Quaretix.InShop.Designer.Codebooks.Properties.Resources.arrow_down_8x8;
				this.btnDetailOff.Location = new System.Drawing.Point(276, 0);
				this.btnDetailOff.Name = "btnDetailOff";
				this.btnDetailOff.Size = new System.Drawing.Size(57, 13);
				this.btnDetailOff.TabIndex = 1;
				this.btnDetailOff.UseVisualStyleBackColor = true;
				this.btnDetailOff.Click += new System.EventHandler(this.btnDetailOff_Click);
				// 
				// pnlDetailClientArea
				// 
				this.pnlDetailClientArea.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
				this.pnlDetailClientArea.BackColor = System.Drawing.Color.Transparent;
				this.pnlDetailClientArea.Location = new System.Drawing.Point(20, 20);
				this.pnlDetailClientArea.Name = "pnlDetailClientArea";
				this.pnlDetailClientArea.Size = new System.Drawing.Size(1019, 179);
				this.pnlDetailClientArea.TabIndex = 0;
				// 
				// toolTip
				// 
				this.toolTip.AdjustSize = false;
				this.toolTip.Image = null;
				this.toolTip.OwnerDraw = true;
				this.toolTip.TitleColor = System.Drawing.Color.Empty;
				this.toolTip.TitleFontSize = 0F;

				this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
				this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
				this.Controls.Add(this.gpBackground);
				this.Controls.Add(this.splitter1);
				this.Controls.Add(this.gpDetail);
				this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
				this.Name = "BaseCodebook";
				this.Size = new System.Drawing.Size(1059, 756);
				this.SizeChanged += new System.EventHandler(this.BaseCodebook_SizeChanged);
				this.Enter += new System.EventHandler(this.BaseCodebook_Enter);
				this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.BaseCodebook_KeyDown);
				this.Resize += new System.EventHandler(this.BaseCodebook_Resize);
				this.gpBackground.ResumeLayout(false);
				this.panel1.ResumeLayout(false);
				this.panel1.PerformLayout();
				this.pnlGoToPage.ResumeLayout(false);
				this.pnlGoToPage.PerformLayout();
				((System.ComponentModel.ISupportInitialize)(this.numGoToPage)).EndInit();
				this.pnlPagingSetup.ResumeLayout(false);
				this.pnlPagingSetup.PerformLayout();
				((System.ComponentModel.ISupportInitialize)(this.numAutoPagingFrom)).EndInit();
				((System.ComponentModel.ISupportInitialize)(this.numPageLen)).EndInit();
				this.tsPaging.ResumeLayout(false);
				this.tsPaging.PerformLayout();
				((System.ComponentModel.ISupportInitialize)(this.dgGrid)).EndInit();
				this.tsToolStrip.ResumeLayout(false);
				this.tsToolStrip.PerformLayout();
				this.bottomPanel.ResumeLayout(false);
				this.tpHeader.ResumeLayout(false);
				this.gpDetail.ResumeLayout(false);
				this.ResumeLayout(false);
			}
		}
	}

	#pragma warning restore 1591
