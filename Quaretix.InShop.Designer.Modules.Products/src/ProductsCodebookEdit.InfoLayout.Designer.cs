namespace Quaretix.InShop.Designer.Modules
{
    partial class ProductsCodebookEdit
    {
        private void InitializeComponentPart2()
        {
			this.lePackingHeight.AllowedCurrencySymbols = null;
			this.lePackingHeight.AutoUpdateInterval = 500;
			this.lePackingHeight.AutoUpdateValue = true;
			this.lePackingHeight.BackColor = System.Drawing.Color.White;
			this.lePackingHeight.CurrencyFormat = "{0}";
			this.lePackingHeight.CurrencyInputEnabled = false;
			this.lePackingHeight.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.lePackingHeight.ForeColor = System.Drawing.SystemColors.GrayText;
			this.lePackingHeight.IgnoreDecimalSeparator = false;
			this.lePackingHeight.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.lePackingHeight.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
			this.lePackingHeight.LabelSpacing = 8;
			this.lePackingHeight.LabelText = "";
			this.lePackingHeight.Location = new System.Drawing.Point(190, 89);
			this.lePackingHeight.MaxLength = 20;
			this.lePackingHeight.MinusValueEnabled = false;
			this.lePackingHeight.Name = "lePackingHeight";
			this.lePackingHeight.NullString = "(nezadáno)";
			this.lePackingHeight.NumberFormat = "#,##0.00##";
			this.lePackingHeight.SelectedCurrency = "";
			this.lePackingHeight.Size = new System.Drawing.Size(100, 21);
			this.lePackingHeight.TabIndex = 2;
			this.lePackingHeight.Text = "(nezadáno)       ";
			this.lePackingHeight.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.lePackingHeight.TruncateNumberFormat = "#,##0.";
			this.lePackingHeight.Value = -2147483648D;
			this.lePackingHeight.OnValueChanged += new System.EventHandler(this.lePackingHeight_OnValueChanged);
			// 
			// lblProductSize
			// 
			this.lblProductSize.AutoSize = true;
			this.lblProductSize.Location = new System.Drawing.Point(75, 14);
			this.lblProductSize.Name = "lblProductSize";
			this.lblProductSize.Size = new System.Drawing.Size(55, 13);
			this.lblProductSize.TabIndex = 5;
			this.lblProductSize.Text = "1 výrobek";
			// 
			// lePackingWidth
			// 
			this.lePackingWidth.AllowedCurrencySymbols = null;
			this.lePackingWidth.AutoUpdateInterval = 500;
			this.lePackingWidth.AutoUpdateValue = true;
			this.lePackingWidth.BackColor = System.Drawing.Color.White;
			this.lePackingWidth.CurrencyFormat = "{0}";
			this.lePackingWidth.CurrencyInputEnabled = false;
			this.lePackingWidth.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.lePackingWidth.ForeColor = System.Drawing.SystemColors.GrayText;
			this.lePackingWidth.IgnoreDecimalSeparator = false;
			this.lePackingWidth.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.lePackingWidth.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
			this.lePackingWidth.LabelSpacing = 8;
			this.lePackingWidth.LabelText = "";
			this.lePackingWidth.Location = new System.Drawing.Point(190, 62);
			this.lePackingWidth.MaxLength = 20;
			this.lePackingWidth.MinusValueEnabled = false;
			this.lePackingWidth.Name = "lePackingWidth";
			this.lePackingWidth.NullString = "(nezadáno)";
			this.lePackingWidth.NumberFormat = "#,##0.00##";
			this.lePackingWidth.SelectedCurrency = "";
			this.lePackingWidth.Size = new System.Drawing.Size(100, 21);
			this.lePackingWidth.TabIndex = 2;
			this.lePackingWidth.Text = "(nezadáno)       ";
			this.lePackingWidth.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.lePackingWidth.TruncateNumberFormat = "#,##0.";
			this.lePackingWidth.Value = -2147483648D;
			this.lePackingWidth.OnValueChanged += new System.EventHandler(this.lePackingWidth_OnValueChanged);
			// 
			// leHeight
			// 
			this.leHeight.AllowedCurrencySymbols = null;
			this.leHeight.AutoUpdateInterval = 500;
			this.leHeight.AutoUpdateValue = true;
			this.leHeight.BackColor = System.Drawing.Color.White;
			this.leHeight.CurrencyFormat = "{0}";
			this.leHeight.CurrencyInputEnabled = false;
			this.leHeight.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.leHeight.ForeColor = System.Drawing.SystemColors.GrayText;
			this.leHeight.IgnoreDecimalSeparator = false;
			this.leHeight.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.leHeight.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
			this.leHeight.LabelSpacing = 8;
			this.leHeight.LabelText = "Výška";
			this.leHeight.Location = new System.Drawing.Point(72, 89);
			this.leHeight.MaxLength = 20;
			this.leHeight.MinusValueEnabled = false;
			this.leHeight.Name = "leHeight";
			this.leHeight.NullString = "(nezadáno)";
			this.leHeight.NumberFormat = "#,##0.00##";
			this.leHeight.SelectedCurrency = "";
			this.leHeight.Size = new System.Drawing.Size(100, 21);
			this.leHeight.TabIndex = 2;
			this.leHeight.Text = "(nezadáno)       ";
			this.leHeight.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.leHeight.TruncateNumberFormat = "#,##0.";
			this.leHeight.Value = -2147483648D;
			this.leHeight.OnValueChanged += new System.EventHandler(this.leHeight_OnValueChanged);
			// 
			// lePackingLength
			// 
			this.lePackingLength.AllowedCurrencySymbols = null;
			this.lePackingLength.AutoUpdateInterval = 500;
			this.lePackingLength.AutoUpdateValue = true;
			this.lePackingLength.BackColor = System.Drawing.Color.White;
			this.lePackingLength.CurrencyFormat = "{0}";
			this.lePackingLength.CurrencyInputEnabled = false;
			this.lePackingLength.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.lePackingLength.ForeColor = System.Drawing.SystemColors.GrayText;
			this.lePackingLength.IgnoreDecimalSeparator = false;
			this.lePackingLength.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.lePackingLength.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
			this.lePackingLength.LabelSpacing = 8;
			this.lePackingLength.LabelText = "";
			this.lePackingLength.Location = new System.Drawing.Point(190, 35);
			this.lePackingLength.MaxLength = 20;
			this.lePackingLength.MinusValueEnabled = false;
			this.lePackingLength.Name = "lePackingLength";
			this.lePackingLength.NullString = "(nezadáno)";
			this.lePackingLength.NumberFormat = "#,##0.00##";
			this.lePackingLength.SelectedCurrency = "";
			this.lePackingLength.Size = new System.Drawing.Size(100, 21);
			this.lePackingLength.TabIndex = 2;
			this.lePackingLength.Text = "(nezadáno)       ";
			this.lePackingLength.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.lePackingLength.TruncateNumberFormat = "#,##0.";
			this.lePackingLength.Value = -2147483648D;
			this.lePackingLength.OnValueChanged += new System.EventHandler(this.lePackingLength_OnValueChanged);
			// 
			// leWidth
			// 
			this.leWidth.AllowedCurrencySymbols = null;
			this.leWidth.AutoUpdateInterval = 500;
			this.leWidth.AutoUpdateValue = true;
			this.leWidth.BackColor = System.Drawing.Color.White;
			this.leWidth.CurrencyFormat = "{0}";
			this.leWidth.CurrencyInputEnabled = false;
			this.leWidth.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.leWidth.ForeColor = System.Drawing.SystemColors.GrayText;
			this.leWidth.IgnoreDecimalSeparator = false;
			this.leWidth.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.leWidth.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
			this.leWidth.LabelSpacing = 8;
			this.leWidth.LabelText = "Šířka";
			this.leWidth.Location = new System.Drawing.Point(72, 62);
			this.leWidth.MaxLength = 20;
			this.leWidth.MinusValueEnabled = false;
			this.leWidth.Name = "leWidth";
			this.leWidth.NullString = "(nezadáno)";
			this.leWidth.NumberFormat = "#,##0.00##";
			this.leWidth.SelectedCurrency = "";
			this.leWidth.Size = new System.Drawing.Size(100, 21);
			this.leWidth.TabIndex = 2;
			this.leWidth.Text = "(nezadáno)       ";
			this.leWidth.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.leWidth.TruncateNumberFormat = "#,##0.";
			this.leWidth.Value = -2147483648D;
			this.leWidth.OnValueChanged += new System.EventHandler(this.leWidth_OnValueChanged);
			// 
			// leLength
			// 
			this.leLength.AllowedCurrencySymbols = null;
			this.leLength.AutoUpdateInterval = 500;
			this.leLength.AutoUpdateValue = true;
			this.leLength.BackColor = System.Drawing.Color.White;
			this.leLength.CurrencyFormat = "{0}";
			this.leLength.CurrencyInputEnabled = false;
			this.leLength.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.leLength.ForeColor = System.Drawing.SystemColors.GrayText;
			this.leLength.IgnoreDecimalSeparator = false;
			this.leLength.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.leLength.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
			this.leLength.LabelSpacing = 8;
			this.leLength.LabelText = "Délka";
			this.leLength.Location = new System.Drawing.Point(72, 35);
			this.leLength.MaxLength = 20;
			this.leLength.MinusValueEnabled = false;
			this.leLength.Name = "leLength";
			this.leLength.NullString = "(nezadáno)";
			this.leLength.NumberFormat = "#,##0.00##";
			this.leLength.SelectedCurrency = "";
			this.leLength.Size = new System.Drawing.Size(100, 21);
			this.leLength.TabIndex = 2;
			this.leLength.Text = "(nezadáno)       ";
			this.leLength.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.leLength.TruncateNumberFormat = "#,##0.";
			this.leLength.Value = -2147483648D;
			this.leLength.OnValueChanged += new System.EventHandler(this.leLength_OnValueChanged);
			// 
			// tpDeliveryOptions
			// 
			this.tpDeliveryOptions.Controls.Add(this.chkKeepUpside);
			this.tpDeliveryOptions.Controls.Add(this.chkFragile);
			this.tpDeliveryOptions.Controls.Add(this.chkOversized);
			this.tpDeliveryOptions.Location = new System.Drawing.Point(4, 22);
			this.tpDeliveryOptions.Name = "tpDeliveryOptions";
			this.tpDeliveryOptions.Padding = new System.Windows.Forms.Padding(3);
			this.tpDeliveryOptions.Size = new System.Drawing.Size(420, 160);
			this.tpDeliveryOptions.TabIndex = 2;
			this.tpDeliveryOptions.Text = "Příznaky pro dopravce";
			this.tpDeliveryOptions.UseVisualStyleBackColor = true;
			// 
			// chkKeepUpside
			// 
			this.chkKeepUpside.AutoSize = true;
			this.chkKeepUpside.Location = new System.Drawing.Point(48, 91);
			this.chkKeepUpside.Name = "chkKeepUpside";
			this.chkKeepUpside.Size = new System.Drawing.Size(64, 17);
			this.chkKeepUpside.TabIndex = 0;
			this.chkKeepUpside.Text = "Neklopit";
			this.chkKeepUpside.UseVisualStyleBackColor = true;
			this.chkKeepUpside.CheckedChanged += new System.EventHandler(this.chkKeepUpside_CheckedChanged);
			// 
			// chkFragile
			// 
			this.chkFragile.AutoSize = true;
			this.chkFragile.Location = new System.Drawing.Point(48, 64);
			this.chkFragile.Name = "chkFragile";
			this.chkFragile.Size = new System.Drawing.Size(59, 17);
			this.chkFragile.TabIndex = 0;
			this.chkFragile.Text = "Křehké";
			this.chkFragile.UseVisualStyleBackColor = true;
			this.chkFragile.CheckedChanged += new System.EventHandler(this.chkFragile_CheckedChanged);
			// 
			// chkOversized
			// 
			this.chkOversized.AutoSize = true;
			this.chkOversized.Location = new System.Drawing.Point(48, 37);
			this.chkOversized.Name = "chkOversized";
			this.chkOversized.Size = new System.Drawing.Size(114, 17);
			this.chkOversized.TabIndex = 0;
			this.chkOversized.Text = "Nadrozměrný balík";
			this.chkOversized.UseVisualStyleBackColor = true;
			this.chkOversized.CheckedChanged += new System.EventHandler(this.chkOversized_CheckedChanged);
			// 
			// ulPostage
			// 
			this.ulPostage.Dock = System.Windows.Forms.DockStyle.Top;
			this.ulPostage.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
			this.ulPostage.GradientEndColor = System.Drawing.Color.Transparent;
			this.ulPostage.GradientHeight = 1;
			this.ulPostage.GradientLength = 80;
			this.ulPostage.GradientStartColor = System.Drawing.SystemColors.ControlDarkDark;
			this.ulPostage.LineStartLeft = 0;
			this.ulPostage.LineStartTop = 14;
			this.ulPostage.Location = new System.Drawing.Point(1, 0);
			this.ulPostage.Name = "ulPostage";
			this.ulPostage.Size = new System.Drawing.Size(428, 15);
			this.ulPostage.TabIndex = 0;
			this.ulPostage.Text = "Postovne";
            // 
            // pnlParamsContainer
            // 
            this.pnlParamsContainer.Controls.Add(this.btnConfigure);
            this.pnlParamsContainer.Controls.Add(this.btnContentUnit);
            this.pnlParamsContainer.Controls.Add(this.leContentAmount);
            this.pnlParamsContainer.Controls.Add(this.btnStoreStates);
            this.pnlParamsContainer.Controls.Add(this.lblNextSupply);
            this.pnlParamsContainer.Controls.Add(this.dtNextSupply);
            this.pnlParamsContainer.Controls.Add(this.btnSetupDeliveryTime);
            this.pnlParamsContainer.Controls.Add(this.leComment);
            this.pnlParamsContainer.Controls.Add(this.avleISBN);
            this.pnlParamsContainer.Controls.Add(this.avleEAN);
            this.pnlParamsContainer.Controls.Add(this.btnResetMeasureUnits);
            this.pnlParamsContainer.Controls.Add(this.lblMernaJednotka);
            this.pnlParamsContainer.Controls.Add(this.leMernaJednotka);
            this.pnlParamsContainer.Controls.Add(this.ulParameters);
            this.pnlParamsContainer.Controls.Add(this.btnSelectVATRate);
            this.pnlParamsContainer.Controls.Add(this.lblKind);
            this.pnlParamsContainer.Controls.Add(this.lblType);
            this.pnlParamsContainer.Controls.Add(this.cbKind);
            this.pnlParamsContainer.Controls.Add(this.cbType);
            this.pnlParamsContainer.Controls.Add(this.leDeliveryTime);
            this.pnlParamsContainer.Controls.Add(this.lblAddedOn);
            this.pnlParamsContainer.Controls.Add(this.dtAddedOn);
            this.pnlParamsContainer.Controls.Add(this.btnSelectSupplier);
            this.pnlParamsContainer.Controls.Add(this.btnSelectManufacturer);
            this.pnlParamsContainer.Controls.Add(this.lePriceAmount);
            this.pnlParamsContainer.Controls.Add(this.leUnitAmount);
            this.pnlParamsContainer.Controls.Add(this.leVATRate);
            this.pnlParamsContainer.Controls.Add(this.leItemsInStore);
            this.pnlParamsContainer.Controls.Add(this.leWarranty);
            this.pnlParamsContainer.Controls.Add(this.leSupplier);
            this.pnlParamsContainer.Controls.Add(this.leManufacturer);
            this.pnlParamsContainer.Controls.Add(this.amountInStorerooms);
            this.pnlParamsContainer.Controls.Add(this.panelContentDetails);
            this.pnlParamsContainer.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlParamsContainer.Location = new System.Drawing.Point(1, 0);
            this.pnlParamsContainer.Name = "pnlParamsContainer";
            this.pnlParamsContainer.Padding = new System.Windows.Forms.Padding(0, 0, 1, 0);
            this.pnlParamsContainer.Size = new System.Drawing.Size(310, 534);
            this.pnlParamsContainer.TabIndex = 14;
            // 
            // btnConfigure
            // 
            this.btnConfigure.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnConfigure.Location = new System.Drawing.Point(283, 155);
            this.btnConfigure.Name = "btnConfigure";
            this.btnConfigure.Size = new System.Drawing.Size(27, 21);
            this.btnConfigure.TabIndex = 197;
            this.btnConfigure.Text = "...";
            this.mkToolTip1.SetToolTip(this.btnConfigure, "Přejít ke konfiguraci sestavy");
            this.btnConfigure.UseVisualStyleBackColor = true;
            this.btnConfigure.Click += new System.EventHandler(this.btnConfigure_Click);
            // 
            // btnContentUnit
            // 
            this.btnContentUnit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnContentUnit.Image = global::Quaretix.InShop.Designer.Modules.Properties.Resources.arrow_down_8x8;
            this.btnContentUnit.Location = new System.Drawing.Point(283, 74);
            this.btnContentUnit.Name = "btnContentUnit";
            this.btnContentUnit.Size = new System.Drawing.Size(16, 23);
            this.btnContentUnit.TabIndex = 188;
            this.btnContentUnit.UseVisualStyleBackColor = true;
            this.btnContentUnit.Click += new System.EventHandler(this.btnContentUnit_Click);
            // 
            // leContentAmount
            // 
            this.leContentAmount.AllowedCurrencySymbols = null;
            this.leContentAmount.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.leContentAmount.AutoUpdateInterval = 500;
            this.leContentAmount.AutoUpdateValue = true;
            this.leContentAmount.BackColor = System.Drawing.Color.White;
            this.leContentAmount.CurrencyFormat = "{0}";
            this.leContentAmount.CurrencyInputEnabled = true;
            this.leContentAmount.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.leContentAmount.ForeColor = System.Drawing.SystemColors.GrayText;
            this.leContentAmount.IgnoreDecimalSeparator = false;
            this.leContentAmount.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.leContentAmount.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
            this.leContentAmount.LabelSpacing = 8;
            this.leContentAmount.LabelText = "";
            this.leContentAmount.Location = new System.Drawing.Point(215, 75);
            this.leContentAmount.MaxLength = 20;
            this.leContentAmount.MinusValueEnabled = false;
            this.leContentAmount.Name = "leContentAmount";
            this.leContentAmount.NullString = "(nezadáno)";
            this.leContentAmount.NumberFormat = "#,##0.00";
            this.leContentAmount.SelectedCurrency = "";
            this.leContentAmount.Size = new System.Drawing.Size(70, 21);
            this.leContentAmount.TabIndex = 187;
            this.leContentAmount.Text = "(nezadáno) ";
            this.leContentAmount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.leContentAmount.TruncateNumberFormat = "#,##0.";
            this.leContentAmount.Value = -2147483648D;
            this.leContentAmount.OnValueChanged += new System.EventHandler(this.leContentAmount_OnValueChanged);
            this.leContentAmount.OnSelectedCurrencyChanged += new System.EventHandler(this.leContentAmount_OnSelectedCurrencyChanged);
            // 
            // btnStoreStates
            // 
            this.btnStoreStates.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnStoreStates.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnStoreStates.FlatAppearance.BorderColor = System.Drawing.SystemColors.ButtonShadow;
            this.btnStoreStates.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnStoreStates.Location = new System.Drawing.Point(194, 335);
            this.btnStoreStates.Name = "btnStoreStates";
            this.btnStoreStates.Size = new System.Drawing.Size(21, 21);
            this.btnStoreStates.TabIndex = 179;
            this.btnStoreStates.Text = "...";
            this.btnStoreStates.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnStoreStates.UseVisualStyleBackColor = true;
            this.btnStoreStates.Click += new System.EventHandler(this.btnStoreStates_Click);
            // 
            // lblNextSupply
            // 
            this.lblNextSupply.Location = new System.Drawing.Point(8, 364);
            this.lblNextSupply.Name = "lblNextSupply";
            this.lblNextSupply.Size = new System.Drawing.Size(114, 21);
            this.lblNextSupply.TabIndex = 167;
            this.lblNextSupply.Text = "Příští dodávka dne";
            this.lblNextSupply.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // dtNextSupply
            // 
            this.dtNextSupply.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.dtNextSupply.CustomFormat = "dd. MM. yyyy";
            this.dtNextSupply.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtNextSupply.IsNull = false;
            this.dtNextSupply.Location = new System.Drawing.Point(130, 364);
            this.dtNextSupply.Name = "dtNextSupply";
            this.dtNextSupply.Size = new System.Drawing.Size(177, 21);
            this.dtNextSupply.TabIndex = 17;
            this.dtNextSupply.Value = new System.DateTime(2012, 6, 29, 9, 26, 31, 870);
            this.dtNextSupply.ValueChanged += new System.EventHandler(this.dtNextSupply_ValueChanged);
            // 
            // btnSetupDeliveryTime
            // 
            this.btnSetupDeliveryTime.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSetupDeliveryTime.Location = new System.Drawing.Point(201, 307);
            this.btnSetupDeliveryTime.Name = "btnSetupDeliveryTime";
            this.btnSetupDeliveryTime.Size = new System.Drawing.Size(84, 23);
            this.btnSetupDeliveryTime.TabIndex = 15;
            this.btnSetupDeliveryTime.Text = "Nastavit...";
            this.btnSetupDeliveryTime.UseVisualStyleBackColor = true;
            this.btnSetupDeliveryTime.Click += new System.EventHandler(this.btnSetupDeliveryTime_Click);
            // 
            // leComment
            // 
            this.leComment.AcceptsReturn = true;
            this.leComment.AcceptsTab = true;
            this.leComment.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
             | System.Windows.Forms.AnchorStyles.Left)
             | System.Windows.Forms.AnchorStyles.Right)));
            this.leComment.ClearButtonVisible = false;
            this.leComment.ClearOnBack = false;
            this.leComment.EmptyText = "";
            this.leComment.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.leComment.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Top;
            this.leComment.LabelSpacing = 4;
            this.leComment.LabelText = "Interní poznámka:";
            this.leComment.Location = new System.Drawing.Point(17, 468);
            this.leComment.MaxLength = 250;
            this.leComment.Multiline = true;
            this.leComment.Name = "leComment";
            this.leComment.Size = new System.Drawing.Size(287, 53);
            this.leComment.TabIndex = 50;
            this.leComment.TextChanged += new System.EventHandler(this.TextBoxTextChanged);
            this.leComment.Leave += new System.EventHandler(this.leComment_Leave);
            // 
            // avleISBN
            // 
            this.avleISBN.AcceptsReturn = true;
            this.avleISBN.AcceptsTab = true;
            this.avleISBN.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
             | System.Windows.Forms.AnchorStyles.Right)));
            this.avleISBN.ClearButtonVisible = false;
            this.avleISBN.ClearOnBack = false;
            this.avleISBN.EmptyText = "";
            this.avleISBN.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.avleISBN.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
            this.avleISBN.LabelSpacing = 8;
            this.avleISBN.LabelText = "cislo vyrobce / ISBN";
            this.avleISBN.Location = new System.Drawing.Point(130, 425);
            this.avleISBN.MaxLength = 250;
            this.avleISBN.Name = "avleISBN";
            this.avleISBN.Size = new System.Drawing.Size(174, 21);
            this.avleISBN.TabIndex = 19;
            this.avleISBN.TextChanged += new System.EventHandler(this.TextBoxTextChanged);
            this.avleISBN.Leave += new System.EventHandler(this.avleISBN_Leave);
            // 
            // avleEAN
            // 
            this.avleEAN.AcceptsReturn = true;
            this.avleEAN.AcceptsTab = true;
            this.avleEAN.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
             | System.Windows.Forms.AnchorStyles.Right)));
            this.avleEAN.ClearButtonVisible = false;
            this.avleEAN.ClearOnBack = false;
            this.avleEAN.EmptyText = "";
            this.avleEAN.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.avleEAN.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
            this.avleEAN.LabelSpacing = 8;
            this.avleEAN.LabelText = "EAN (carovy kod)";
            this.avleEAN.Location = new System.Drawing.Point(130, 398);
            this.avleEAN.MaxLength = 250;
            this.avleEAN.Name = "avleEAN";
            this.avleEAN.Size = new System.Drawing.Size(174, 21);
            this.avleEAN.TabIndex = 18;
            this.avleEAN.TextChanged += new System.EventHandler(this.avleEAN_TextChanged);
            this.avleEAN.Leave += new System.EventHandler(this.avleEAN_Leave);
            // 
            // btnResetMeasureUnits
            // 
            this.btnResetMeasureUnits.Location = new System.Drawing.Point(191, 74);
            this.btnResetMeasureUnits.Name = "btnResetMeasureUnits";
            this.btnResetMeasureUnits.Size = new System.Drawing.Size(16, 23);
            this.btnResetMeasureUnits.TabIndex = 5;
            this.btnResetMeasureUnits.Text = "*";
            this.btnResetMeasureUnits.UseVisualStyleBackColor = true;
            this.btnResetMeasureUnits.Click += new System.EventHandler(this.btnResetMeasureUnits_Click);
            // 
            // lblMernaJednotka
            // 
            this.lblMernaJednotka.Location = new System.Drawing.Point(20, 75);
            this.lblMernaJednotka.Name = "lblMernaJednotka";
            this.lblMernaJednotka.Size = new System.Drawing.Size(100, 21);
            this.lblMernaJednotka.TabIndex = 122;
            this.lblMernaJednotka.Text = "Merna jednotka";
            this.lblMernaJednotka.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // leMernaJednotka
            // 
            this.leMernaJednotka.FormattingEnabled = true;
            this.leMernaJednotka.Location = new System.Drawing.Point(130, 75);
            this.leMernaJednotka.Name = "leMernaJednotka";
            this.leMernaJednotka.Size = new System.Drawing.Size(62, 21);
            this.leMernaJednotka.Sorted = true;
            this.leMernaJednotka.TabIndex = 4;
            this.leMernaJednotka.SelectedIndexChanged += new System.EventHandler(this.leMernaJednotka_SelectedIndexChanged);
            this.leMernaJednotka.KeyDown += new System.Windows.Forms.KeyEventHandler(this.leMernaJednotka_KeyDown);
            this.leMernaJednotka.Leave += new System.EventHandler(this.leMernaJednotka_Leave);
            // 
            // ulParameters
            // 
            this.ulParameters.Dock = System.Windows.Forms.DockStyle.Top;
            this.ulParameters.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.ulParameters.GradientEndColor = System.Drawing.Color.Transparent;
            this.ulParameters.GradientHeight = 1;
            this.ulParameters.GradientLength = 80;
            this.ulParameters.GradientStartColor = System.Drawing.SystemColors.ControlDarkDark;
            this.ulParameters.LineStartLeft = 0;
            this.ulParameters.LineStartTop = 14;
            this.ulParameters.Location = new System.Drawing.Point(0, 0);
            this.ulParameters.Name = "ulParameters";
            this.ulParameters.Size = new System.Drawing.Size(300, 15);
            this.ulParameters.TabIndex = 111;
            this.ulParameters.Text = "Obecne";
            // 
            // btnSelectVATRate
            // 
            this.btnSelectVATRate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSelectVATRate.Location = new System.Drawing.Point(280, 210);
            this.btnSelectVATRate.Name = "btnSelectVATRate";
            this.btnSelectVATRate.Size = new System.Drawing.Size(27, 21);
            this.btnSelectVATRate.TabIndex = 8;
            this.btnSelectVATRate.Text = "...";
            this.btnSelectVATRate.UseVisualStyleBackColor = true;
            this.btnSelectVATRate.Click += new System.EventHandler(this.btnSelectVATRate_Click);
            // 
            // lblKind
            // 
            this.lblKind.Location = new System.Drawing.Point(21, 182);
            this.lblKind.Name = "lblKind";
            this.lblKind.Size = new System.Drawing.Size(100, 21);
            this.lblKind.TabIndex = 100;
            this.lblKind.Text = "Druh";
            this.lblKind.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblType
            // 
            this.lblType.Location = new System.Drawing.Point(21, 155);
            this.lblType.Name = "lblType";
            this.lblType.Size = new System.Drawing.Size(100, 21);
            this.lblType.TabIndex = 99;
            this.lblType.Text = "Typ";
            this.lblType.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // cbKind
            // 
            this.cbKind.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbKind.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.cbKind.FormattingEnabled = true;
            // the kinds by their value (EnumProductKind), as the editor selects them by index
            this.cbKind.Items.AddRange(new object[] { "PRODUCT", "ELECTRONICGOODS", "SERVICE", "SECONDHAND", "RECONDITIONED", "DAMAGED" });
            this.cbKind.Location = new System.Drawing.Point(130, 183);
            this.cbKind.Name = "cbKind";
            this.cbKind.Size = new System.Drawing.Size(177, 21);
            this.cbKind.TabIndex = 9;
            this.cbKind.SelectedIndexChanged += new System.EventHandler(this.cbKind_SelectedIndexChanged);
            // 
            // cbType
            // 
            this.cbType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.cbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbType.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.cbType.FormattingEnabled = true;
            // the types by their value (EnumProductType); the main product of a group (4) the editor adds itself
            this.cbType.Items.AddRange(new object[] { "STANDARDPRODUCT", "ASSEMBLY", "CONFIGURABLEASSEMBLY", "ASSEMBLYCOMPONENT" });
            this.cbType.Location = new System.Drawing.Point(130, 156);
            this.cbType.Name = "cbType";
            this.cbType.Size = new System.Drawing.Size(147, 21);
            this.cbType.TabIndex = 8;
            this.cbType.SelectedIndexChanged += new System.EventHandler(this.cbType_SelectedIndexChanged);
            // 
            // leDeliveryTime
            // 
            this.leDeliveryTime.AllowedCurrencySymbols = null;
            this.leDeliveryTime.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.leDeliveryTime.AutoUpdateInterval = 500;
            this.leDeliveryTime.AutoUpdateValue = true;
            this.leDeliveryTime.BackColor = System.Drawing.Color.White;
            this.leDeliveryTime.CurrencyFormat = "{0} Kč";
            this.leDeliveryTime.CurrencyInputEnabled = false;
            this.leDeliveryTime.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.leDeliveryTime.ForeColor = System.Drawing.SystemColors.GrayText;
            this.leDeliveryTime.IgnoreDecimalSeparator = false;
            this.leDeliveryTime.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.leDeliveryTime.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
            this.leDeliveryTime.LabelSpacing = 8;
            this.leDeliveryTime.LabelText = "Doba expedice";
            this.leDeliveryTime.Location = new System.Drawing.Point(130, 308);
            this.leDeliveryTime.MaxLength = 20;
            this.leDeliveryTime.MinusValueEnabled = false;
            this.leDeliveryTime.Name = "leDeliveryTime";
            this.leDeliveryTime.NullString = "(nezadáno)";
            this.leDeliveryTime.NumberFormat = "#,##0.00";
            this.leDeliveryTime.SelectedCurrency = "";
            this.leDeliveryTime.Size = new System.Drawing.Size(65, 21);
            this.leDeliveryTime.TabIndex = 14;
            this.leDeliveryTime.Text = "            ";
            this.leDeliveryTime.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.leDeliveryTime.TruncateNumberFormat = "#,##0.";
            this.leDeliveryTime.Value = -2147483648D;
            this.leDeliveryTime.OnValueChanged += new System.EventHandler(this.leDeliveryTime_OnValueChanged);
            // 
            // lblAddedOn
            // 
            this.lblAddedOn.Location = new System.Drawing.Point(20, 266);
            this.lblAddedOn.Name = "lblAddedOn";
            this.lblAddedOn.Size = new System.Drawing.Size(100, 21);
            this.lblAddedOn.TabIndex = 83;
            this.lblAddedOn.Text = "Pridano dne";
            this.lblAddedOn.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // dtAddedOn
            // 
            this.dtAddedOn.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.dtAddedOn.Location = new System.Drawing.Point(130, 266);
            this.dtAddedOn.MinDate = new System.DateTime(1990, 1, 1, 0, 0, 0, 0);
            this.dtAddedOn.Name = "dtAddedOn";
            this.dtAddedOn.Size = new System.Drawing.Size(177, 21);
            this.dtAddedOn.TabIndex = 13;
            this.dtAddedOn.ValueChanged += new System.EventHandler(this.dtAddedOn_ValueChanged);
            // 
            // btnSelectSupplier
            // 
            this.btnSelectSupplier.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSelectSupplier.Location = new System.Drawing.Point(280, 48);
            this.btnSelectSupplier.Name = "btnSelectSupplier";
            this.btnSelectSupplier.Size = new System.Drawing.Size(27, 21);
            this.btnSelectSupplier.TabIndex = 3;
            this.btnSelectSupplier.Text = "...";
            this.btnSelectSupplier.UseVisualStyleBackColor = true;
            this.btnSelectSupplier.Click += new System.EventHandler(this.btnSelectSupplier_Click);
            // 
            // btnSelectManufacturer
            // 
            this.btnSelectManufacturer.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSelectManufacturer.Location = new System.Drawing.Point(280, 21);
            this.btnSelectManufacturer.Name = "btnSelectManufacturer";
            this.btnSelectManufacturer.Size = new System.Drawing.Size(27, 21);
            this.btnSelectManufacturer.TabIndex = 1;
            this.btnSelectManufacturer.Text = "...";
            this.btnSelectManufacturer.UseVisualStyleBackColor = true;
            this.btnSelectManufacturer.Click += new System.EventHandler(this.btnSelectManufacturer_Click);
            // 
            // lePriceAmount
            // 
            this.lePriceAmount.AllowedCurrencySymbols = null;
            this.lePriceAmount.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lePriceAmount.AutoUpdateInterval = 500;
            this.lePriceAmount.AutoUpdateValue = true;
            this.lePriceAmount.BackColor = System.Drawing.Color.White;
            this.lePriceAmount.CurrencyFormat = "{0} Kč";
            this.lePriceAmount.CurrencyInputEnabled = false;
            this.lePriceAmount.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lePriceAmount.ForeColor = System.Drawing.SystemColors.GrayText;
            this.lePriceAmount.IgnoreDecimalSeparator = false;
            this.lePriceAmount.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lePriceAmount.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
            this.lePriceAmount.LabelSpacing = 8;
            this.lePriceAmount.LabelText = "Minimalni mnozstvi";
            this.lePriceAmount.Location = new System.Drawing.Point(130, 129);
            this.lePriceAmount.MaxLength = 20;
            this.lePriceAmount.MinusValueEnabled = false;
            this.lePriceAmount.Name = "lePriceAmount";
            this.lePriceAmount.NullString = "(nezadáno)";
            this.lePriceAmount.NumberFormat = "#,##0.00";
            this.lePriceAmount.SelectedCurrency = "";
            this.lePriceAmount.Size = new System.Drawing.Size(57, 21);
            this.lePriceAmount.TabIndex = 7;
            this.lePriceAmount.Text = "            ";
            this.lePriceAmount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.lePriceAmount.TruncateNumberFormat = "#,##0.";
            this.lePriceAmount.Value = -2147483648D;
            this.lePriceAmount.OnValueChanged += new System.EventHandler(this.lePriceAmount_OnValueChanged);
            // 
            // leUnitAmount
            // 
            this.leUnitAmount.AllowedCurrencySymbols = null;
            this.leUnitAmount.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.leUnitAmount.AutoUpdateInterval = 500;
            this.leUnitAmount.AutoUpdateValue = true;
            this.leUnitAmount.BackColor = System.Drawing.Color.White;
            this.leUnitAmount.CurrencyFormat = "{0} Kč";
            this.leUnitAmount.CurrencyInputEnabled = false;
            this.leUnitAmount.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.leUnitAmount.ForeColor = System.Drawing.SystemColors.GrayText;
            this.leUnitAmount.IgnoreDecimalSeparator = false;
            this.leUnitAmount.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.leUnitAmount.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
            this.leUnitAmount.LabelSpacing = 8;
            this.leUnitAmount.LabelText = "Jednotka ceny";
            this.leUnitAmount.Location = new System.Drawing.Point(130, 102);
            this.leUnitAmount.MaxLength = 20;
            this.leUnitAmount.MinusValueEnabled = false;
            this.leUnitAmount.Name = "leUnitAmount";
            this.leUnitAmount.NullString = "(nezadáno)";
            this.leUnitAmount.NumberFormat = "#,##0.00";
            this.leUnitAmount.SelectedCurrency = "";
            this.leUnitAmount.Size = new System.Drawing.Size(57, 21);
            this.leUnitAmount.TabIndex = 6;
            this.leUnitAmount.Text = "            ";
            this.leUnitAmount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.leUnitAmount.TruncateNumberFormat = "#,##0.";
            this.leUnitAmount.Value = -2147483648D;
            this.leUnitAmount.OnValueChanged += new System.EventHandler(this.leUnitAmount_OnValueChanged);
            // 
            // leVATRate
            // 
            this.leVATRate.AcceptsReturn = true;
            this.leVATRate.AcceptsTab = true;
            this.leVATRate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.leVATRate.BackColor = System.Drawing.SystemColors.Control;
            this.leVATRate.ClearButtonVisible = false;
            this.leVATRate.ClearOnBack = false;
            this.leVATRate.EmptyText = "";
            this.leVATRate.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.leVATRate.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.leVATRate.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
            this.leVATRate.LabelSpacing = 8;
            this.leVATRate.LabelText = "Danova sazba";
            this.leVATRate.Location = new System.Drawing.Point(130, 210);
            this.leVATRate.Name = "leVATRate";
            this.leVATRate.ReadOnly = true;
            this.leVATRate.Size = new System.Drawing.Size(145, 21);
            this.leVATRate.TabIndex = 1;
            this.leVATRate.DoubleClick += new System.EventHandler(this.leVATRate_DoubleClick);
            this.leVATRate.KeyDown += new System.Windows.Forms.KeyEventHandler(this.leVATRate_KeyDown);
            // 
            // leItemsInStore
            // 
            this.leItemsInStore.AllowedCurrencySymbols = null;
            this.leItemsInStore.AutoUpdateInterval = 500;
            this.leItemsInStore.AutoUpdateValue = true;
            this.leItemsInStore.BackColor = System.Drawing.Color.White;
            this.leItemsInStore.CurrencyFormat = "{0} Kč";
            this.leItemsInStore.CurrencyInputEnabled = false;
            this.leItemsInStore.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.leItemsInStore.ForeColor = System.Drawing.SystemColors.GrayText;
            this.leItemsInStore.IgnoreDecimalSeparator = false;
            this.leItemsInStore.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.leItemsInStore.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
            this.leItemsInStore.LabelSpacing = 8;
            this.leItemsInStore.LabelText = "Pocet MJ na sklade";
            this.leItemsInStore.Location = new System.Drawing.Point(130, 335);
            this.leItemsInStore.MaxLength = 20;
            this.leItemsInStore.MinusValueEnabled = false;
            this.leItemsInStore.Name = "leItemsInStore";
            this.leItemsInStore.NullString = "(nezadáno)";
            this.leItemsInStore.NumberFormat = "#,##0.00";
            this.leItemsInStore.SelectedCurrency = "";
            this.leItemsInStore.Size = new System.Drawing.Size(66, 21);
            this.leItemsInStore.TabIndex = 16;
            this.leItemsInStore.Text = "            ";
            this.leItemsInStore.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.leItemsInStore.TruncateNumberFormat = "#,##0.";
            this.leItemsInStore.Value = -2147483648D;
            this.leItemsInStore.OnValueChanged += new System.EventHandler(this.leItemsInStore_OnValueChanged);
            this.leItemsInStore.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.leItemsInStore_MouseDoubleClick);
            // 
            // leWarranty
            // 
            this.leWarranty.AllowedCurrencySymbols = null;
            this.leWarranty.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.leWarranty.AutoUpdateInterval = 500;
            this.leWarranty.AutoUpdateValue = true;
            this.leWarranty.BackColor = System.Drawing.Color.White;
            this.leWarranty.CurrencyFormat = "{0} Kč";
            this.leWarranty.CurrencyInputEnabled = false;
            this.leWarranty.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.leWarranty.ForeColor = System.Drawing.SystemColors.GrayText;
            this.leWarranty.IgnoreDecimalSeparator = false;
            this.leWarranty.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.leWarranty.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
            this.leWarranty.LabelSpacing = 8;
            this.leWarranty.LabelText = "Zaruka";
            this.leWarranty.Location = new System.Drawing.Point(130, 237);
            this.leWarranty.MaxLength = 20;
            this.leWarranty.MinusValueEnabled = false;
            this.leWarranty.Name = "leWarranty";
            this.leWarranty.NullString = "(nezadáno)";
            this.leWarranty.NumberFormat = "#,##0.00";
            this.leWarranty.SelectedCurrency = "";
            this.leWarranty.Size = new System.Drawing.Size(57, 21);
            this.leWarranty.TabIndex = 13;
            this.leWarranty.Text = "            ";
            this.leWarranty.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.leWarranty.TruncateNumberFormat = "#,##0.";
            this.leWarranty.Value = -2147483648D;
            this.leWarranty.OnValueChanged += new System.EventHandler(this.leWarranty_OnValueChanged);
            // 
            // leSupplier
            // 
            this.leSupplier.AcceptsReturn = true;
            this.leSupplier.AcceptsTab = true;
            this.leSupplier.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.leSupplier.BackColor = System.Drawing.SystemColors.Control;
            this.leSupplier.ClearButtonVisible = false;
            this.leSupplier.ClearOnBack = false;
            this.leSupplier.EmptyText = "";
            this.leSupplier.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.leSupplier.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.leSupplier.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
            this.leSupplier.LabelSpacing = 8;
            this.leSupplier.LabelText = "Dodavatel";
            this.leSupplier.Location = new System.Drawing.Point(130, 48);
            this.leSupplier.Name = "leSupplier";
            this.leSupplier.ReadOnly = true;
            this.leSupplier.Size = new System.Drawing.Size(144, 21);
            this.leSupplier.TabIndex = 2;
            this.leSupplier.DoubleClick += new System.EventHandler(this.leSupplier_DoubleClick);
        }
    }
}
