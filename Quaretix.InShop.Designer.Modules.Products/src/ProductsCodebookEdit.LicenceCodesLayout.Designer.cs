namespace Quaretix.InShop.Designer.Modules
{
    public partial class ProductsCodebookEdit
    {
        #region VÝPLUŇ DESIGNER TOHOTO UserControly

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponentPart7()
        {
            this.lblVATChargeModeOnlyForTaxPayers.Name = "lblVATChargeModeOnlyForTaxPayers";
            this.lblVATChargeModeOnlyForTaxPayers.Size = new System.Drawing.Size(96, 13);
            this.lblVATChargeModeOnlyForTaxPayers.TabIndex = 104;
            this.lblVATChargeModeOnlyForTaxPayers.Text = "jen pro plátce DPH";
            this.lblInternationalSale.Location = new System.Drawing.Point(17, 87);
            this.lblInternationalSale.Name = "lblInternationalSale";
            this.lblInternationalSale.Size = new System.Drawing.Size(149, 22);
            this.lblInternationalSale.TabIndex = 103;
            this.lblInternationalSale.Text = "Mezinárodní prodej";
            this.lblInternationalSale.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // cbInternationalSale
            // 
            this.cbInternationalSale.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbInternationalSale.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.cbInternationalSale.FormattingEnabled = true;
            this.cbInternationalSale.Items.AddRange(new object[] {
            "FULL_ENABLED",
            "EU_WITHOUTVAT_DISABLED",
            "EU_ONLINEPAYMENT_WITHOUTVAT_DISABLED",
            "EU_DISABLED",
            "DISABLED"});
            this.cbInternationalSale.Location = new System.Drawing.Point(181, 88);
            this.cbInternationalSale.Name = "cbInternationalSale";
            this.cbInternationalSale.Size = new System.Drawing.Size(273, 21);
            this.cbInternationalSale.TabIndex = 102;
            this.cbInternationalSale.SelectedIndexChanged += new System.EventHandler(this.cbInternationalSale_SelectedIndexChanged);
            // 
            // lblVATChargeMode
            // 
            this.lblVATChargeMode.Location = new System.Drawing.Point(14, 45);
            this.lblVATChargeMode.Name = "lblVATChargeMode";
            this.lblVATChargeMode.Size = new System.Drawing.Size(156, 21);
            this.lblVATChargeMode.TabIndex = 101;
            this.lblVATChargeMode.Text = "Způsob účtování DPH";
            this.lblVATChargeMode.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // cbVATChargeMode
            // 
            this.cbVATChargeMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbVATChargeMode.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.cbVATChargeMode.FormattingEnabled = true;
            this.cbVATChargeMode.Items.AddRange(new object[] {
            "NORMAL",
            "REVERSE"});
            this.cbVATChargeMode.Location = new System.Drawing.Point(181, 45);
            this.cbVATChargeMode.Name = "cbVATChargeMode";
            this.cbVATChargeMode.Size = new System.Drawing.Size(273, 21);
            this.cbVATChargeMode.TabIndex = 100;
            this.cbVATChargeMode.SelectedIndexChanged += new System.EventHandler(this.cbVATChargeMode_SelectedIndexChanged);
            // 
            // tpLicenceCodes
            // 
            this.tpLicenceCodes.Controls.Add(this.pnlCodesBottom);
            this.tpLicenceCodes.Controls.Add(this.pnlCodesMain);
            this.tpLicenceCodes.Location = new System.Drawing.Point(4, 40);
            this.tpLicenceCodes.Name = "tpLicenceCodes";
            this.tpLicenceCodes.Padding = new System.Windows.Forms.Padding(3);
            this.tpLicenceCodes.Size = new System.Drawing.Size(774, 588);
            this.tpLicenceCodes.TabIndex = 14;
            this.tpLicenceCodes.Text = "Licenční kódy";
            this.tpLicenceCodes.UseVisualStyleBackColor = true;
            // 
            // pnlCodesBottom
            // 
            this.pnlCodesBottom.Controls.Add(this.tsCodesPaging);
            this.pnlCodesBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlCodesBottom.Location = new System.Drawing.Point(3, 534);
            this.pnlCodesBottom.Name = "pnlCodesBottom";
            this.pnlCodesBottom.Size = new System.Drawing.Size(768, 51);
            this.pnlCodesBottom.TabIndex = 3;
            // 
            // tsCodesPaging
            // 
            this.tsCodesPaging.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.tsCodesPaging.Dock = System.Windows.Forms.DockStyle.None;
            this.tsCodesPaging.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tsCodesPaging.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.tsCodesPaging.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsPagingMode,
            this.tsPagingSeparator,
            this.tsLastPage,
            this.tsNextPage,
            this.tsCurrentPage,
            this.tsPrevPage,
            this.tsFirstPage});
            this.tsCodesPaging.Location = new System.Drawing.Point(603, 3);
            this.tsCodesPaging.Name = "tsCodesPaging";
            this.tsCodesPaging.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.tsCodesPaging.Size = new System.Drawing.Size(165, 25);
            this.tsCodesPaging.TabIndex = 8;
            this.tsCodesPaging.Text = "toolStrip1";
            this.tsCodesPaging.Visible = false;
            // 
            // tsPagingMode
            // 
            this.tsPagingMode.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsPagingMode.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsPagingMode.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsPagingMode.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsPagingMode.Name = "tsPagingMode";
            this.tsPagingMode.ShowDropDownArrow = false;
            this.tsPagingMode.Size = new System.Drawing.Size(4, 22);
            this.tsPagingMode.Text = "Stránkování";
            this.tsPagingMode.ToolTipText = "Stránkování";
            this.tsPagingMode.Click += new System.EventHandler(this.tsPagingMode_Click);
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
            this.tsFirstPage.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsFirstPage.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsFirstPage.Name = "tsFirstPage";
            this.tsFirstPage.Size = new System.Drawing.Size(23, 22);
            this.tsFirstPage.Text = "Na 1. stránku";
            this.tsFirstPage.Click += new System.EventHandler(this.tsFirstPage_Click);
            // 
            // pnlCodesMain
            // 
            this.pnlCodesMain.Controls.Add(this.pnlGoToPage);
            this.pnlCodesMain.Controls.Add(this.pnlPagingSetup);
            this.pnlCodesMain.Controls.Add(this.gridLicenceCodes);
            this.pnlCodesMain.Controls.Add(this.pnlCodesSearch);
            this.pnlCodesMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlCodesMain.Location = new System.Drawing.Point(3, 3);
            this.pnlCodesMain.Name = "pnlCodesMain";
            this.pnlCodesMain.Size = new System.Drawing.Size(768, 582);
            this.pnlCodesMain.TabIndex = 2;
            // 
            // pnlGoToPage
            // 
            this.pnlGoToPage.Controls.Add(this.btnCloseGoToPage);
            this.pnlGoToPage.Controls.Add(this.lblGoToPage);
            this.pnlGoToPage.Controls.Add(this.numGoToPage);
            this.pnlGoToPage.Location = new System.Drawing.Point(277, 191);
            this.pnlGoToPage.Name = "pnlGoToPage";
            this.pnlGoToPage.Size = new System.Drawing.Size(188, 43);
            this.pnlGoToPage.TabIndex = 13;
            this.pnlGoToPage.Visible = false;
            // 
            // btnCloseGoToPage
            // 
            this.btnCloseGoToPage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCloseGoToPage.BackColor = System.Drawing.Color.Transparent;
            this.btnCloseGoToPage.FlatAppearance.BorderSize = 0;
            this.btnCloseGoToPage.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnCloseGoToPage.Location = new System.Drawing.Point(174, 1);
            this.btnCloseGoToPage.Name = "btnCloseGoToPage";
            this.btnCloseGoToPage.SelectedColor = System.Drawing.Color.Transparent;
            this.btnCloseGoToPage.SelectedTextColor = System.Drawing.SystemColors.ControlText;
            this.btnCloseGoToPage.Size = new System.Drawing.Size(14, 14);
            this.btnCloseGoToPage.TabIndex = 2;
            this.btnCloseGoToPage.ThemingDisabled = false;
            this.btnCloseGoToPage.UseVisualStyleBackColor = true;
            this.btnCloseGoToPage.Click += new System.EventHandler(this.btnCloseGoToPage_Click);
            // 
            // lblGoToPage
            // 
            this.lblGoToPage.AutoSize = true;
            this.lblGoToPage.Location = new System.Drawing.Point(8, 18);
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
            1,
            0,
            0,
            0});
            this.numGoToPage.Name = "numGoToPage";
            this.numGoToPage.SelectAllOnFocus = true;
            this.numGoToPage.Size = new System.Drawing.Size(71, 21);
            this.numGoToPage.TabIndex = 0;
            this.numGoToPage.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numGoToPage.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.numGoToPage_KeyPress);
            // 
            // pnlPagingSetup
            // 
            this.pnlPagingSetup.Controls.Add(this.btnClosePagingSetup);
            this.pnlPagingSetup.Controls.Add(this.lblPageLen);
            this.pnlPagingSetup.Controls.Add(this.numPageLen);
            this.pnlPagingSetup.Location = new System.Drawing.Point(323, 125);
            this.pnlPagingSetup.Name = "pnlPagingSetup";
            this.pnlPagingSetup.Size = new System.Drawing.Size(234, 44);
            this.pnlPagingSetup.TabIndex = 13;
            this.pnlPagingSetup.Visible = false;
            // 
            // btnClosePagingSetup
            // 
            this.btnClosePagingSetup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClosePagingSetup.BackColor = System.Drawing.Color.Transparent;
            this.btnClosePagingSetup.FlatAppearance.BorderSize = 0;
            this.btnClosePagingSetup.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnClosePagingSetup.Location = new System.Drawing.Point(220, 1);
            this.btnClosePagingSetup.Name = "btnClosePagingSetup";
            this.btnClosePagingSetup.SelectedColor = System.Drawing.Color.Transparent;
            this.btnClosePagingSetup.SelectedTextColor = System.Drawing.SystemColors.ControlText;
            this.btnClosePagingSetup.Size = new System.Drawing.Size(14, 14);
            this.btnClosePagingSetup.TabIndex = 2;
            this.btnClosePagingSetup.ThemingDisabled = false;
            this.btnClosePagingSetup.UseVisualStyleBackColor = true;
            this.btnClosePagingSetup.Click += new System.EventHandler(this.btnClosePagingSetup_Click);
            // 
            // lblPageLen
            // 
            this.lblPageLen.AutoSize = true;
            this.lblPageLen.Location = new System.Drawing.Point(8, 18);
            this.lblPageLen.Name = "lblPageLen";
            this.lblPageLen.Size = new System.Drawing.Size(92, 13);
            this.lblPageLen.TabIndex = 1;
            this.lblPageLen.Text = "Počet na stránce:";
            // 
            // numPageLen
            // 
            this.numPageLen.Increment = new decimal(new int[] {
            1,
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
            1,
            0,
            0,
            0});
            this.numPageLen.Name = "numPageLen";
            this.numPageLen.SelectAllOnFocus = true;
            this.numPageLen.Size = new System.Drawing.Size(94, 21);
            this.numPageLen.TabIndex = 0;
            this.numPageLen.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numPageLen.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.numPageLen_KeyPress);
            // 
            // gridLicenceCodes
            // 
            this.gridLicenceCodes.AllowUserToAddRows = false;
            this.gridLicenceCodes.AllowUserToDeleteRows = false;
            this.gridLicenceCodes.AllowUserToResizeRows = false;
            this.gridLicenceCodes.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridLicenceCodes.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colIndex,
            this.colCode,
            this.colAddedOn,
            this.colStatus,
            this.colUsedOn,
            this.colOrder});
            this.gridLicenceCodes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridLicenceCodes.Location = new System.Drawing.Point(0, 53);
            this.gridLicenceCodes.Name = "gridLicenceCodes";
            this.gridLicenceCodes.Size = new System.Drawing.Size(768, 529);
            this.gridLicenceCodes.TabIndex = 0;
            // 
            // colIndex
            // 
            this.colIndex.Frozen = true;
            this.colIndex.HeaderText = "Pořadí";
            this.colIndex.Name = "colIndex";
            this.colIndex.ReadOnly = true;
            this.colIndex.Width = 25;
            // 
            // colCode
            // 
            this.colCode.Frozen = true;
            this.colCode.HeaderText = "Kód";
            this.colCode.Name = "colCode";
            this.colCode.ReadOnly = true;
            this.colCode.Width = 250;
            // 
            // colAddedOn
            // 
            this.colAddedOn.Frozen = true;
            this.colAddedOn.HeaderText = "Přidán";
            this.colAddedOn.Name = "colAddedOn";
            this.colAddedOn.ReadOnly = true;
            // 
            // colStatus
            // 
            this.colStatus.Frozen = true;
            this.colStatus.HeaderText = "Stav";
            this.colStatus.Name = "colStatus";
            this.colStatus.ReadOnly = true;
            this.colStatus.Width = 35;
            // 
            // colUsedOn
            // 
            this.colUsedOn.Frozen = true;
            this.colUsedOn.HeaderText = "Použit dne";
            this.colUsedOn.Name = "colUsedOn";
            this.colUsedOn.ReadOnly = true;
            // 
            // colOrder
            // 
            this.colOrder.Frozen = true;
            this.colOrder.HeaderText = "V objednávce";
            this.colOrder.Name = "colOrder";
            this.colOrder.ReadOnly = true;
            // 
            // pnlCodesSearch
            // 
            this.pnlCodesSearch.Controls.Add(this.lblLicenceCodesStatus);
            this.pnlCodesSearch.Controls.Add(this.tsLicenceCodes);
            this.pnlCodesSearch.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlCodesSearch.Location = new System.Drawing.Point(0, 0);
            this.pnlCodesSearch.Name = "pnlCodesSearch";
            this.pnlCodesSearch.Size = new System.Drawing.Size(768, 53);
            this.pnlCodesSearch.TabIndex = 1;
            // 
            // lblLicenceCodesStatus
            // 
            this.lblLicenceCodesStatus.AutoSize = true;
            this.lblLicenceCodesStatus.Location = new System.Drawing.Point(42, 35);
            this.lblLicenceCodesStatus.Name = "lblLicenceCodesStatus";
            this.lblLicenceCodesStatus.Size = new System.Drawing.Size(17, 13);
            this.lblLicenceCodesStatus.TabIndex = 1;
            this.lblLicenceCodesStatus.Text = "—";
            // 
            // tsLicenceCodes
            // 
            this.tsLicenceCodes.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tsLicenceCodes.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.tsLicenceCodes.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsBtnSelectCodes,
            this.toolStripSeparator5,
            this.tsTBSearchForLicenceCode,
            this.tsBtnSearchLicenceCode,
            this.toolStripSeparator6,
            this.tsBtnAddLicenceCodes,
            this.toolStripSeparator7,
            this.tsbtnSetupEmail});
            this.tsLicenceCodes.Location = new System.Drawing.Point(0, 0);
            this.tsLicenceCodes.Name = "tsLicenceCodes";
            this.tsLicenceCodes.Size = new System.Drawing.Size(768, 25);
            this.tsLicenceCodes.TabIndex = 0;
            this.tsLicenceCodes.Text = "toolStrip1";
            // 
            // tsBtnSelectCodes
            // 
            this.tsBtnSelectCodes.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmAllLicenceCodes,
            this.tsmOnlyUsedLicenceCodes,
            this.tsmOnlyUnusedLicenceCodes,
            this.tsmOnlyDisabledLicenceCodes,
            this.tsmOnlyUnsentNewLicenceCodes});
            this.tsBtnSelectCodes.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsBtnSelectCodes.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsBtnSelectCodes.Name = "tsBtnSelectCodes";
            this.tsBtnSelectCodes.Size = new System.Drawing.Size(64, 22);
            this.tsBtnSelectCodes.Text = "Všechny";
            // 
            // tsmAllLicenceCodes
            // 
            this.tsmAllLicenceCodes.Checked = true;
            this.tsmAllLicenceCodes.CheckState = System.Windows.Forms.CheckState.Checked;
            this.tsmAllLicenceCodes.Name = "tsmAllLicenceCodes";
            this.tsmAllLicenceCodes.Size = new System.Drawing.Size(234, 22);
            this.tsmAllLicenceCodes.Text = "Všechny na serveru";
            this.tsmAllLicenceCodes.Click += new System.EventHandler(this.tsmAllLicenceCodes_Click);
            // 
            // tsmOnlyUsedLicenceCodes
            // 
            this.tsmOnlyUsedLicenceCodes.Name = "tsmOnlyUsedLicenceCodes";
            this.tsmOnlyUsedLicenceCodes.Size = new System.Drawing.Size(234, 22);
            this.tsmOnlyUsedLicenceCodes.Text = "Jen použité";
            this.tsmOnlyUsedLicenceCodes.Click += new System.EventHandler(this.tsmOnlyUsedLicenceCodes_Click);
            // 
            // tsmOnlyUnusedLicenceCodes
            // 
            this.tsmOnlyUnusedLicenceCodes.Name = "tsmOnlyUnusedLicenceCodes";
            this.tsmOnlyUnusedLicenceCodes.Size = new System.Drawing.Size(234, 22);
            this.tsmOnlyUnusedLicenceCodes.Text = "Jen nepoužité";
            this.tsmOnlyUnusedLicenceCodes.Click += new System.EventHandler(this.tsmOnlyUnusedLicenceCodes_Click);
            // 
            // tsmOnlyDisabledLicenceCodes
            // 
            this.tsmOnlyDisabledLicenceCodes.Name = "tsmOnlyDisabledLicenceCodes";
            this.tsmOnlyDisabledLicenceCodes.Size = new System.Drawing.Size(234, 22);
            this.tsmOnlyDisabledLicenceCodes.Text = "Jen zneplatněné";
            this.tsmOnlyDisabledLicenceCodes.Click += new System.EventHandler(this.tsmOnlyDisabled_Click);
            // 
            // tsmOnlyUnsentNewLicenceCodes
            // 
            this.tsmOnlyUnsentNewLicenceCodes.Name = "tsmOnlyUnsentNewLicenceCodes";
            this.tsmOnlyUnsentNewLicenceCodes.Size = new System.Drawing.Size(234, 22);
            this.tsmOnlyUnsentNewLicenceCodes.Text = "Jen nově přidané (neodeslané)";
            this.tsmOnlyUnsentNewLicenceCodes.Click += new System.EventHandler(this.tsmOnlyUnsentNewLicenceCodes_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 25);
            // 
            // tsTBSearchForLicenceCode
            // 
            this.tsTBSearchForLicenceCode.Name = "tsTBSearchForLicenceCode";
            this.tsTBSearchForLicenceCode.Size = new System.Drawing.Size(100, 25);
            this.tsTBSearchForLicenceCode.TextChanged += new System.EventHandler(this.tsTBSearchForLicenceCode_TextChanged);
            // 
            // tsBtnSearchLicenceCode
            // 
            this.tsBtnSearchLicenceCode.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsBtnSearchLicenceCode.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsBtnSearchLicenceCode.Name = "tsBtnSearchLicenceCode";
            this.tsBtnSearchLicenceCode.Size = new System.Drawing.Size(23, 22);
            this.tsBtnSearchLicenceCode.Text = "Hledat";
            this.tsBtnSearchLicenceCode.Click += new System.EventHandler(this.tsBtnSearchLicenceCode_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(6, 25);
            // 
            // tsBtnAddLicenceCodes
            // 
            this.tsBtnAddLicenceCodes.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsBtnAddLicenceCodes.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsBtnAddLicenceCodes.Name = "tsBtnAddLicenceCodes";
            this.tsBtnAddLicenceCodes.Size = new System.Drawing.Size(80, 22);
            this.tsBtnAddLicenceCodes.Text = "Přidat kódy...";
            this.tsBtnAddLicenceCodes.Click += new System.EventHandler(this.tsBtnAddLicenceCodes_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbtnSetupEmail
            // 
            this.tsbtnSetupEmail.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbtnSetupEmail.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsSendCodeInBody,
            this.tsSendCodeAsPDFAttachment});
            this.tsbtnSetupEmail.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsbtnSetupEmail.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtnSetupEmail.Name = "tsbtnSetupEmail";
            this.tsbtnSetupEmail.Size = new System.Drawing.Size(13, 22);
            this.tsbtnSetupEmail.Text = "Nastavení způsobu odeslání";
            // 
            // tsSendCodeInBody
            // 
            this.tsSendCodeInBody.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsSendCodeInBody.Name = "tsSendCodeInBody";
            this.tsSendCodeInBody.Size = new System.Drawing.Size(171, 22);
            this.tsSendCodeInBody.Text = "V těle mailu";
            this.tsSendCodeInBody.Click += new System.EventHandler(this.tsSendCodeInBody_Click);
            // 
            // tsSendCodeAsPDFAttachment
            // 
            this.tsSendCodeAsPDFAttachment.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsSendCodeAsPDFAttachment.Name = "tsSendCodeAsPDFAttachment";
            this.tsSendCodeAsPDFAttachment.Size = new System.Drawing.Size(171, 22);
            this.tsSendCodeAsPDFAttachment.Text = "Jako PDF přílohu...";
            this.tsSendCodeAsPDFAttachment.Click += new System.EventHandler(this.tsSendCodeAsPDFAttachment_Click);
            // 
            // timeFocusSender
            // 
            this.timeFocusSender.Interval = 1;
            this.timeFocusSender.Tick += new System.EventHandler(this.timeFocusSender_Tick);
            // 
            // warningPanel1
            // 
            this.warningPanel1.ArrowsLayout = GUI.Components.ArrowsLayout.Internal;
            this.warningPanel1.AutoChange = false;
            this.warningPanel1.AutoHide = true;
            this.warningPanel1.BackgroundColorEnd = System.Drawing.Color.PaleGoldenrod;
            this.warningPanel1.BackgroundColorStart = System.Drawing.SystemColors.Info;
            this.warningPanel1.CanClose = true;
            this.warningPanel1.CloseLastEnabled = true;
            this.warningPanel1.CounterVisible = false;
            this.warningPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.warningPanel1.FrameColor = System.Drawing.Color.Silver;
            this.warningPanel1.H1Color = System.Drawing.Color.Black;
            this.warningPanel1.H1Size = 14F;
            this.warningPanel1.IconSize = GUI.Components.IconSize.Size48;
            this.warningPanel1.Location = new System.Drawing.Point(0, 0);
            this.warningPanel1.Margin = new System.Windows.Forms.Padding(3, 3, 3, 1);
            this.warningPanel1.Name = "warningPanel1";
            this.warningPanel1.Owner = this;
            this.warningPanel1.Padding = new System.Windows.Forms.Padding(2);
            this.warningPanel1.Period = 300;
            this.warningPanel1.SelectedIndex = -1;
            this.warningPanel1.Size = new System.Drawing.Size(782, 45);
            this.warningPanel1.SoundForAnnouncementEnabled = false;
            this.warningPanel1.SoundForInfoEnabled = false;
            this.warningPanel1.SoundForLightWarningEnabled = false;
            this.warningPanel1.SoundForOfferEnabled = false;
            this.warningPanel1.SoundsEnabled = false;
            this.warningPanel1.Style = GUI.Components.WarningPanelStyle.PerItem;
            this.warningPanel1.TabIndex = 124;
            this.warningPanel1.TextColor = System.Drawing.SystemColors.InfoText;
            this.warningPanel1.TextStyle = System.Drawing.FontStyle.Regular;
            this.warningPanel1.TopMargin = 7;
            this.warningPanel1.Visible = false;
            this.warningPanel1.OnActionButtonClick += new System.EventHandler<GUI.Components.WarningButtonEventArgs>(this.warningPanel1_OnActionButtonClick);
            // 
            // mkToolTip1
            // 
            this.mkToolTip1.AdjustSize = false;
            this.mkToolTip1.Image = null;
            this.mkToolTip1.OwnerDraw = true;
            this.mkToolTip1.TitleColor = System.Drawing.Color.Empty;
            this.mkToolTip1.TitleFontSize = 0F;
            // 
            // ctxTreeMenu
            // 
            this.ctxTreeMenu.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.ctxTreeMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsSetAsMainCategory});
            this.ctxTreeMenu.Name = "ctxTreeMenu";
            this.ctxTreeMenu.Size = new System.Drawing.Size(213, 26);
            this.ctxTreeMenu.Text = "Nastavit jako hlavní kategorii produktu";
            this.ctxTreeMenu.Opening += new System.ComponentModel.CancelEventHandler(this.ctxTreeMenuItem1_Opening);
            // 
            // tsSetAsMainCategory
            // 
            this.tsSetAsMainCategory.Name = "tsSetAsMainCategory";
            this.tsSetAsMainCategory.Size = new System.Drawing.Size(212, 22);
            this.tsSetAsMainCategory.Text = "Hlavní kategorie produktu";
            this.tsSetAsMainCategory.Click += new System.EventHandler(this.tsSetAsMainCategory_Click);
            // 
            // searchTimer
            // 
            this.searchTimer.Interval = 700;
            this.searchTimer.Tick += new System.EventHandler(this.searchTimer_Tick);
            // 
            // dataGridViewImageColumn3
            // 
            this.dataGridViewImageColumn3.Name = "dataGridViewImageColumn3";
            this.dataGridViewImageColumn3.ReadOnly = true;
            this.dataGridViewImageColumn3.Width = 20;
            // 
            // dataGridViewTextBoxColumn4
            // 
            this.dataGridViewTextBoxColumn4.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn4.FillWeight = 50F;
            this.dataGridViewTextBoxColumn4.HeaderText = "ProductName";
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            this.dataGridViewTextBoxColumn4.ReadOnly = true;
            this.dataGridViewTextBoxColumn4.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewTextBoxColumn4.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // dataGridViewTextBoxColumn5
            // 
            this.dataGridViewTextBoxColumn5.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn5.FillWeight = 25F;
            this.dataGridViewTextBoxColumn5.HeaderText = "CatalogueNumber";
            this.dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
            this.dataGridViewTextBoxColumn5.ReadOnly = true;
            this.dataGridViewTextBoxColumn5.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewTextBoxColumn5.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // dataGridViewTextBoxColumn6
            // 
            this.dataGridViewTextBoxColumn6.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn6.FillWeight = 25F;
            this.dataGridViewTextBoxColumn6.HeaderText = "Manufacturer";
            this.dataGridViewTextBoxColumn6.Name = "dataGridViewTextBoxColumn6";
            this.dataGridViewTextBoxColumn6.ReadOnly = true;
            this.dataGridViewTextBoxColumn6.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewTextBoxColumn6.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // dataGridViewTextBoxColumn9
            // 
            this.dataGridViewTextBoxColumn9.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn9.FillWeight = 25F;
            this.dataGridViewTextBoxColumn9.HeaderText = "Manufacturer";
            this.dataGridViewTextBoxColumn9.Name = "dataGridViewTextBoxColumn9";
            this.dataGridViewTextBoxColumn9.ReadOnly = true;
            this.dataGridViewTextBoxColumn9.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewTextBoxColumn9.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // dataGridViewTextBoxColumn10
            // 
            this.dataGridViewTextBoxColumn10.DataPropertyName = "PropertyName";
            this.dataGridViewTextBoxColumn10.HeaderText = "Název";
            this.dataGridViewTextBoxColumn10.Name = "dataGridViewTextBoxColumn10";
            this.dataGridViewTextBoxColumn10.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn11
            // 
            this.dataGridViewTextBoxColumn11.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn11.DataPropertyName = "ParamValue";
            this.dataGridViewTextBoxColumn11.HeaderText = "Hodnota";
            this.dataGridViewTextBoxColumn11.Name = "dataGridViewTextBoxColumn11";
            this.dataGridViewTextBoxColumn11.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn12
            // 
            this.dataGridViewTextBoxColumn12.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn12.DataPropertyName = "PropertyName";
            this.dataGridViewTextBoxColumn12.FillWeight = 50F;
            this.dataGridViewTextBoxColumn12.HeaderText = "Název";
            this.dataGridViewTextBoxColumn12.Name = "dataGridViewTextBoxColumn12";
            this.dataGridViewTextBoxColumn12.ReadOnly = true;
            this.dataGridViewTextBoxColumn12.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewTextBoxColumn12.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // dataGridViewTextBoxColumn13
            // 
            this.dataGridViewTextBoxColumn13.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn13.DataPropertyName = "ParamValue";
            this.dataGridViewTextBoxColumn13.FillWeight = 25F;
            this.dataGridViewTextBoxColumn13.HeaderText = "Hodnota";
            this.dataGridViewTextBoxColumn13.Name = "dataGridViewTextBoxColumn13";
            this.dataGridViewTextBoxColumn13.ReadOnly = true;
            this.dataGridViewTextBoxColumn13.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewTextBoxColumn13.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // dataGridViewTextBoxColumn14
            // 
            this.dataGridViewTextBoxColumn14.Frozen = true;
            this.dataGridViewTextBoxColumn14.HeaderText = "Pořadí";
            this.dataGridViewTextBoxColumn14.Name = "dataGridViewTextBoxColumn14";
            this.dataGridViewTextBoxColumn14.ReadOnly = true;
            this.dataGridViewTextBoxColumn14.Width = 25;
            // 
            // dataGridViewTextBoxColumn15
            // 
            this.dataGridViewTextBoxColumn15.Frozen = true;
            this.dataGridViewTextBoxColumn15.HeaderText = "Kód";
            this.dataGridViewTextBoxColumn15.Name = "dataGridViewTextBoxColumn15";
            this.dataGridViewTextBoxColumn15.ReadOnly = true;
            this.dataGridViewTextBoxColumn15.Width = 250;
            // 
            // dataGridViewTextBoxColumn16
            // 
            this.dataGridViewTextBoxColumn16.Frozen = true;
            this.dataGridViewTextBoxColumn16.HeaderText = "Přidán";
            this.dataGridViewTextBoxColumn16.Name = "dataGridViewTextBoxColumn16";
            this.dataGridViewTextBoxColumn16.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn17
            // 
            this.dataGridViewTextBoxColumn17.Frozen = true;
            this.dataGridViewTextBoxColumn17.HeaderText = "Použit dne";
            this.dataGridViewTextBoxColumn17.Name = "dataGridViewTextBoxColumn17";
            this.dataGridViewTextBoxColumn17.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn18
            // 
            this.dataGridViewTextBoxColumn18.Frozen = true;
            this.dataGridViewTextBoxColumn18.HeaderText = "V objednávce";
            this.dataGridViewTextBoxColumn18.Name = "dataGridViewTextBoxColumn18";
            this.dataGridViewTextBoxColumn18.ReadOnly = true;
            // 
            // ProductsCodebookEdit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.tcMain);
            this.Controls.Add(this.warningPanel1);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.Name = "ProductsCodebookEdit";
            this.Size = new System.Drawing.Size(782, 677);
            this.tcMain.ResumeLayout(false);
            this.tpInfo.ResumeLayout(false);
            this.pnl1ClientArea.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel5.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tpWeight.ResumeLayout(false);
            this.tpWeight.PerformLayout();
            this.tpDimensions.ResumeLayout(false);
            this.tpDimensions.PerformLayout();
            this.tpDeliveryOptions.ResumeLayout(false);
            this.tpDeliveryOptions.PerformLayout();
            this.pnlParamsContainer.ResumeLayout(false);
            this.pnlParamsContainer.PerformLayout();
            this.panelContentDetails.ResumeLayout(false);
            this.panelContentDetails.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.tpPrices.ResumeLayout(false);
            this.tpPrices.PerformLayout();
            this.tcPriceLists.ResumeLayout(false);
            this.tabPage3.ResumeLayout(false);
            this.tabPage3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgPriceLists)).EndInit();
            this.tsPriceLists.ResumeLayout(false);
            this.tsPriceLists.PerformLayout();
            this.tpAmountPrices.ResumeLayout(false);
            this.tpAmountPrices.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgAmountPrices)).EndInit();
            this.tsAmountPrices.ResumeLayout(false);
            this.tsAmountPrices.PerformLayout();
            this.tpPriceHistory.ResumeLayout(false);
            this.tpPriceHistory.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chart1)).EndInit();
            this.pBasicPrices.ResumeLayout(false);
            this.pBasicPrices.PerformLayout();
            this.tsPriceCurrency.ResumeLayout(false);
            this.tsPriceCurrency.PerformLayout();
            this.panel23.ResumeLayout(false);
            this.panel23.PerformLayout();
            this.tpDescription.ResumeLayout(false);
            this.panel6.ResumeLayout(false);
            this.panel21.ResumeLayout(false);
            this.panel19.ResumeLayout(false);
            this.panel19.PerformLayout();
            this.panel22.ResumeLayout(false);
            this.panel22.PerformLayout();
            this.tabSEO.ResumeLayout(false);
            this.panel8.ResumeLayout(false);
            this.panelSEO2.ResumeLayout(false);
            this.panelSEO2.PerformLayout();
            this.panelSEO1.ResumeLayout(false);
            this.panelSEO1.PerformLayout();
            this.panelSEO3.ResumeLayout(false);
            this.panel7.ResumeLayout(false);
            this.tpRelations.ResumeLayout(false);
            this.tcRelationTypes.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.panelRelations.ResumeLayout(false);
            this.panelRelations.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgRelations)).EndInit();
            this.pnlRelationsTop.ResumeLayout(false);
            this.pnlRelationsTop.PerformLayout();
            this.tsRelations.ResumeLayout(false);
            this.tsRelations.PerformLayout();
            this.tpPictures.ResumeLayout(false);
            this.toolStripPictures.ResumeLayout(false);
            this.toolStripPictures.PerformLayout();
            this.tpProperties.ResumeLayout(false);
            this.tcProperties.ResumeLayout(false);
            this.tpParameters.ResumeLayout(false);
            this.panel9.ResumeLayout(false);
            this.panel11.ResumeLayout(false);
            this.panel11.PerformLayout();
            this.panel26.ResumeLayout(false);
            this.pnlParamInfo.ResumeLayout(false);
            this.pnlParamInfo.PerformLayout();
            this.tsParamsInfo.ResumeLayout(false);
            this.tsParamsInfo.PerformLayout();
            this.pnlParams.ResumeLayout(false);
            this.pnlParams.PerformLayout();
            this.panel10.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgParameters)).EndInit();
            this.tsParamsBtns.ResumeLayout(false);
            this.tsParamsBtns.PerformLayout();
            this.tpSelectableProperty.ResumeLayout(false);
            this.panel15.ResumeLayout(false);
            this.panel15.PerformLayout();
            this.panel24.ResumeLayout(false);
            this.panel25.ResumeLayout(false);
            this.panel25.PerformLayout();
            this.pnlPropertyInfo.ResumeLayout(false);
            this.pnlPropertyInfo.PerformLayout();
            this.tsPropsInfo.ResumeLayout(false);
            this.tsPropsInfo.PerformLayout();
            this.pnlSelectableProps.ResumeLayout(false);
            this.pnlSelectableProps.PerformLayout();
            this.panel13.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgSelectableParameters)).EndInit();
            this.tsProperties.ResumeLayout(false);
            this.tsProperties.PerformLayout();
            this.tpDiscounts.ResumeLayout(false);
            this.panel28.ResumeLayout(false);
            this.mkTabControl1.ResumeLayout(false);
            this.tabDicount.ResumeLayout(false);
            this.tabDicount.PerformLayout();
            this.gbActionDiscount.ResumeLayout(false);
            this.gbActionDiscount.PerformLayout();
            this.pnlInfoAboutDiscountCounting.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.gbActionSeason.ResumeLayout(false);
            this.gbActionSeason.PerformLayout();
            this.gbDiscountValue.ResumeLayout(false);
            this.gbDiscountValue.PerformLayout();
            this.gbDiscountToRecommendedPrice.ResumeLayout(false);
            this.gbDiscountToRecommendedPrice.PerformLayout();
            this.pnlDiscountToRecommendedPriceWarning.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.gbMarginToBuyingPrice.ResumeLayout(false);
            this.gbMarginToBuyingPrice.PerformLayout();
            this.pnlMarginToBuyingPriceWarning.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.tpExtrapay.ResumeLayout(false);
            this.tpComponents.ResumeLayout(false);
            this.pnlAssArea.ResumeLayout(false);
            this.pnlAssArea.PerformLayout();
            this.panel16.ResumeLayout(false);
            this.panel30.ResumeLayout(false);
            this.panel30.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbSearchComponent)).EndInit();
            this.panel27.ResumeLayout(false);
            this.panel27.PerformLayout();
            this.pnlAssProps.ResumeLayout(false);
            this.pnlAssProps.PerformLayout();
            this.toolStrip2.ResumeLayout(false);
            this.toolStrip2.PerformLayout();
            this.pnlAss.ResumeLayout(false);
            this.pnlAss.PerformLayout();
            this.panel18.ResumeLayout(false);
            this.toolStrip3.ResumeLayout(false);
            this.toolStrip3.PerformLayout();
            this.tpOtherRefers.ResumeLayout(false);
            this.tcFiles.ResumeLayout(false);
            this.tpExternalCategorization.ResumeLayout(false);
            this.tpExternalCategorization.PerformLayout();
            this.tpInternationalSale.ResumeLayout(false);
            this.tpInternationalSale.PerformLayout();
            this.tpLicenceCodes.ResumeLayout(false);
            this.pnlCodesBottom.ResumeLayout(false);
            this.pnlCodesBottom.PerformLayout();
            this.tsCodesPaging.ResumeLayout(false);
            this.tsCodesPaging.PerformLayout();
            this.pnlCodesMain.ResumeLayout(false);
            this.pnlGoToPage.ResumeLayout(false);
            this.pnlGoToPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numGoToPage)).EndInit();
            this.pnlPagingSetup.ResumeLayout(false);
            this.pnlPagingSetup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numPageLen)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridLicenceCodes)).EndInit();
            this.pnlCodesSearch.ResumeLayout(false);
            this.pnlCodesSearch.PerformLayout();
            this.tsLicenceCodes.ResumeLayout(false);
            this.tsLicenceCodes.PerformLayout();
            this.ctxTreeMenu.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #endregion


    }
}
