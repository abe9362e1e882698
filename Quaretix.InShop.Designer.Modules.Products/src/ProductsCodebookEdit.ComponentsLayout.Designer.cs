namespace Quaretix.InShop.Designer.Modules
{
    partial class ProductsCodebookEdit
    {
        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponentPart6()
        {
            System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(ProductsCodebookEdit));
            this.pExtraPay.TabIndex = 3;
            this.tpComponents.Controls.Add(this.pnlAssArea);
            this.tpComponents.Controls.Add(this.AssemblyVerticalSplitter);
            this.tpComponents.Controls.Add(this.pnlAss);
            this.tpComponents.Location = new System.Drawing.Point(4, 40);
            this.tpComponents.Name = "tpComponents";
            this.tpComponents.Padding = new System.Windows.Forms.Padding(3);
            this.tpComponents.Size = new System.Drawing.Size(774, 588);
            this.tpComponents.TabIndex = 7;
            this.tpComponents.Text = "Sestavy";
            this.tpComponents.UseVisualStyleBackColor = true;
            // 
            // pnlAssArea
            // 
            this.pnlAssArea.BackColor = System.Drawing.SystemColors.ControlDark;
            this.pnlAssArea.Controls.Add(this.panel16);
            this.pnlAssArea.Controls.Add(this.AssemblyHorizontalSplitter);
            this.pnlAssArea.Controls.Add(this.pnlAssProps);
            this.pnlAssArea.Controls.Add(this.toolStrip2);
            this.pnlAssArea.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlAssArea.Location = new System.Drawing.Point(219, 3);
            this.pnlAssArea.Name = "pnlAssArea";
            this.pnlAssArea.Padding = new System.Windows.Forms.Padding(1);
            this.pnlAssArea.Size = new System.Drawing.Size(552, 582);
            this.pnlAssArea.TabIndex = 5;
            // 
            // panel16
            // 
            this.panel16.BackColor = System.Drawing.SystemColors.Window;
            this.panel16.Controls.Add(this.lbProducts);
            this.panel16.Controls.Add(this.panel30);
            this.panel16.Controls.Add(this.panel27);
            this.panel16.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel16.Location = new System.Drawing.Point(1, 92);
            this.panel16.Name = "panel16";
            this.panel16.Size = new System.Drawing.Size(550, 489);
            this.panel16.TabIndex = 4;
            // 
            // lbProducts
            // 
            this.lbProducts.CheckOnCheckBoxOnly = false;
            this.lbProducts.CheckOnDoubleClick = true;
            this.lbProducts.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbProducts.FormattingEnabled = true;
            this.lbProducts.HighlightedItem = -1;
            this.lbProducts.HighlightedItems = ((System.Collections.Generic.List<int>)(componentResourceManager.GetObject("lbProducts.HighlightedItems")));
            this.lbProducts.HighlightType = Quaretix.InShop.Designer.GUI.Components.ColorElement.kceForeground;
            this.lbProducts.HightlightEndColor = System.Drawing.Color.FromArgb(1, ((int)(((byte)(255)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.lbProducts.HightlightFontStyle = System.Drawing.FontStyle.Bold;
            this.lbProducts.HightlightStartColor = System.Drawing.Color.FromArgb(((int)(((byte)(70)))), ((int)(((byte)(255)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.lbProducts.IntegralHeight = false;
            this.lbProducts.Location = new System.Drawing.Point(0, 32);
            this.lbProducts.Name = "lbProducts";
            this.lbProducts.SetCheckOnClickDisabled = false;
            this.lbProducts.Size = new System.Drawing.Size(550, 295);
            this.lbProducts.TabIndex = 18;
            this.lbProducts.CustomDrawItem += new Quaretix.InShop.Designer.GUI.Components.AVCheckedListBox.OnCustomDrawItem(this.lbProducts_CustomDrawItem);
            this.lbProducts.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.lbProducts_ItemCheck);
            this.lbProducts.SelectedIndexChanged += new System.EventHandler(this.lbProducts_SelectedIndexChanged);
            this.lbProducts.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.lbProducts_Format);
            // 
            // panel30
            // 
            this.panel30.Controls.Add(this.leSearchComponent);
            this.panel30.Controls.Add(this.pbSearchComponent);
            this.panel30.Controls.Add(this.btnAddComponent);
            this.panel30.Controls.Add(this.ulAssemblyParams);
            this.panel30.Controls.Add(this.ulProducts);
            this.panel30.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel30.Location = new System.Drawing.Point(0, 0);
            this.panel30.Name = "panel30";
            this.panel30.Size = new System.Drawing.Size(550, 32);
            this.panel30.TabIndex = 29;
            // 
            // leSearchComponent
            // 
            this.leSearchComponent.AcceptsReturn = true;
            this.leSearchComponent.AcceptsTab = true;
            this.leSearchComponent.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.leSearchComponent.ClearButtonVisible = true;
            this.leSearchComponent.ClearOnBack = false;
            this.leSearchComponent.EmptyText = "Hledat komponentu";
            this.leSearchComponent.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.leSearchComponent.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.lpBefore;
            this.leSearchComponent.LabelSpacing = 3;
            this.leSearchComponent.LabelText = "AVLabeledEdit";
            this.leSearchComponent.Location = new System.Drawing.Point(406, 3);
            this.leSearchComponent.Name = "leSearchComponent";
            this.leSearchComponent.Size = new System.Drawing.Size(141, 21);
            this.leSearchComponent.TabIndex = 16;
            this.leSearchComponent.TextChanged += new System.EventHandler(this.leSearchComponent_TextChanged);
            // 
            // pbSearchComponent
            // 
            this.pbSearchComponent.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pbSearchComponent.Image = global::Quaretix.InShop.Designer.Modules.Properties.Resources.Search;
            this.pbSearchComponent.Location = new System.Drawing.Point(382, 4);
            this.pbSearchComponent.Name = "pbSearchComponent";
            this.pbSearchComponent.Size = new System.Drawing.Size(22, 22);
            this.pbSearchComponent.TabIndex = 18;
            this.pbSearchComponent.TabStop = false;
            this.pbSearchComponent.Click += new System.EventHandler(this.pbSearchComponent_Click);
            // 
            // btnAddComponent
            // 
            this.btnAddComponent.BackColor = System.Drawing.SystemColors.Window;
            this.btnAddComponent.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnAddComponent.Image = global::Quaretix.InShop.Designer.Modules.Properties.Resources.add;
            this.btnAddComponent.Location = new System.Drawing.Point(0, 3);
            this.btnAddComponent.Name = "btnAddComponent";
            this.btnAddComponent.SelectedColor = System.Drawing.SystemColors.Window;
            this.btnAddComponent.SelectedTextColor = System.Drawing.SystemColors.ControlText;
            this.btnAddComponent.Size = new System.Drawing.Size(28, 27);
            this.btnAddComponent.TabIndex = 19;
            this.btnAddComponent.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnAddComponent.ThemingDisabled = false;
            this.btnAddComponent.UseVisualStyleBackColor = true;
            this.btnAddComponent.Click += new System.EventHandler(this.btnAddComponent_Click);
            // 
            // ulAssemblyParams
            // 
            this.ulAssemblyParams.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.ulAssemblyParams.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.ulAssemblyParams.GradientEndColor = System.Drawing.Color.Transparent;
            this.ulAssemblyParams.GradientHeight = 1;
            this.ulAssemblyParams.GradientLength = 80;
            this.ulAssemblyParams.GradientStartColor = System.Drawing.SystemColors.ControlDark;
            this.ulAssemblyParams.LineStartLeft = 0;
            this.ulAssemblyParams.LineStartTop = 14;
            this.ulAssemblyParams.Location = new System.Drawing.Point(3, 36);
            this.ulAssemblyParams.Name = "ulAssemblyParams";
            this.ulAssemblyParams.Size = new System.Drawing.Size(468, 16);
            this.ulAssemblyParams.TabIndex = 15;
            this.ulAssemblyParams.Text = "Parametry vyrobku";
            this.ulAssemblyParams.Visible = false;
            // 
            // ulProducts
            // 
            this.ulProducts.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ulProducts.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.ulProducts.GradientEndColor = System.Drawing.Color.Transparent;
            this.ulProducts.GradientHeight = 1;
            this.ulProducts.GradientLength = 80;
            this.ulProducts.GradientStartColor = System.Drawing.SystemColors.ControlDark;
            this.ulProducts.LineStartLeft = 0;
            this.ulProducts.LineStartTop = 14;
            this.ulProducts.Location = new System.Drawing.Point(34, 8);
            this.ulProducts.Name = "ulProducts";
            this.ulProducts.Size = new System.Drawing.Size(498, 18);
            this.ulProducts.TabIndex = 13;
            this.ulProducts.Text = "Vybrane vyrobky";
            // 
            // panel27
            // 
            this.panel27.Controls.Add(this.chkForceAssemblyAsService);
            this.panel27.Controls.Add(this.chkUseComponentVATOnAssembly);
            this.panel27.Controls.Add(this.cbDiscountApplyWay);
            this.panel27.Controls.Add(this.cbUseGivenPrice);
            this.panel27.Controls.Add(this.leAmount);
            this.panel27.Controls.Add(this.btnSetDefaultAssProduct);
            this.panel27.Controls.Add(this.lePriceVAT);
            this.panel27.Controls.Add(this.lblDiscountApplyWay);
            this.panel27.Controls.Add(this.lePrice);
            this.panel27.Controls.Add(this.cbIncludeInWeightCalculator);
            this.panel27.Controls.Add(this.lblPriceRounding);
            this.panel27.Controls.Add(this.cbPriceRounding);
            this.panel27.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel27.Location = new System.Drawing.Point(0, 327);
            this.panel27.Name = "panel27";
            this.panel27.Size = new System.Drawing.Size(550, 162);
            this.panel27.TabIndex = 28;
            // 
            // chkForceAssemblyAsService
            // 
            this.chkForceAssemblyAsService.Location = new System.Drawing.Point(13, 137);
            this.chkForceAssemblyAsService.Name = "chkForceAssemblyAsService";
            this.chkForceAssemblyAsService.Size = new System.Drawing.Size(326, 17);
            this.chkForceAssemblyAsService.TabIndex = 31;
            this.chkForceAssemblyAsService.Text = "Celou sestavu považovat za službu, je-li vybrána";
            this.chkForceAssemblyAsService.UseVisualStyleBackColor = true;
            this.chkForceAssemblyAsService.CheckedChanged += new System.EventHandler(this.chkForceAssemblyAsService_CheckedChanged);
            // 
            // chkUseComponentVATOnAssembly
            // 
            this.chkUseComponentVATOnAssembly.Location = new System.Drawing.Point(13, 120);
            this.chkUseComponentVATOnAssembly.Name = "chkUseComponentVATOnAssembly";
            this.chkUseComponentVATOnAssembly.Size = new System.Drawing.Size(326, 17);
            this.chkUseComponentVATOnAssembly.TabIndex = 30;
            this.chkUseComponentVATOnAssembly.Text = "Pouzit sazbu DPH komponenty na celou sestavu, je-li vybrána";
            this.chkUseComponentVATOnAssembly.UseVisualStyleBackColor = true;
            this.chkUseComponentVATOnAssembly.CheckedChanged += new System.EventHandler(this.chkUseComponentVATOnAssembly_CheckedChanged);
            // 
            // cbDiscountApplyWay
            // 
            this.cbDiscountApplyWay.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDiscountApplyWay.FormattingEnabled = true;
            this.cbDiscountApplyWay.Location = new System.Drawing.Point(121, 64);
            this.cbDiscountApplyWay.Name = "cbDiscountApplyWay";
            this.cbDiscountApplyWay.Size = new System.Drawing.Size(206, 21);
            this.cbDiscountApplyWay.TabIndex = 26;
            this.cbDiscountApplyWay.SelectedIndexChanged += new System.EventHandler(this.cbDiscountApplyWay_SelectedIndexChanged);
            // 
            // cbUseGivenPrice
            // 
            this.cbUseGivenPrice.Location = new System.Drawing.Point(14, 14);
            this.cbUseGivenPrice.Name = "cbUseGivenPrice";
            this.cbUseGivenPrice.Size = new System.Drawing.Size(326, 17);
            this.cbUseGivenPrice.TabIndex = 20;
            this.cbUseGivenPrice.Text = "Pouzit cenu uvedenou u sestavy";
            this.cbUseGivenPrice.UseVisualStyleBackColor = true;
            this.cbUseGivenPrice.CheckedChanged += new System.EventHandler(this.cbUseGivenPrice_CheckedChanged);
            // 
            // leAmount
            // 
            this.leAmount.AllowedCurrencySymbols = null;
            this.leAmount.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.leAmount.AutoUpdateInterval = 500;
            this.leAmount.AutoUpdateValue = true;
            this.leAmount.CurrencyFormat = "{0}";
            this.leAmount.CurrencyInputEnabled = false;
            this.leAmount.ForeColor = System.Drawing.SystemColors.GrayText;
            this.leAmount.IgnoreDecimalSeparator = false;
            this.leAmount.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.leAmount.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.lpStart;
            this.leAmount.LabelSpacing = 8;
            this.leAmount.LabelText = "Mnozstvi";
            this.leAmount.Location = new System.Drawing.Point(438, 62);
            this.leAmount.MaxLength = 20;
            this.leAmount.MinusValueEnabled = false;
            this.leAmount.Name = "leAmount";
            this.leAmount.NullString = "(nezadáno)";
            this.leAmount.NumberFormat = "#,##0.00";
            this.leAmount.SelectedCurrency = "";
            this.leAmount.Size = new System.Drawing.Size(99, 21);
            this.leAmount.TabIndex = 22;
            this.leAmount.Text = "(nezadáno)      ";
            this.leAmount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.leAmount.TruncateNumberFormat = "#,##0.";
            this.leAmount.Value = -2147483648D;
            this.leAmount.OnValueChanged += new System.EventHandler(this.leAmount_OnValueChanged);
            this.leAmount.TextChanged += new System.EventHandler(this.leAmount_TextChanged);
            // 
            // btnSetDefaultAssProduct
            // 
            this.btnSetDefaultAssProduct.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSetDefaultAssProduct.BackColor = System.Drawing.SystemColors.Control;
            this.btnSetDefaultAssProduct.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnSetDefaultAssProduct.Location = new System.Drawing.Point(379, 6);
            this.btnSetDefaultAssProduct.Name = "btnSetDefaultAssProduct";
            this.btnSetDefaultAssProduct.Size = new System.Drawing.Size(168, 24);
            this.btnSetDefaultAssProduct.TabIndex = 19;
            this.btnSetDefaultAssProduct.Text = "Nastavit vyrobek jako implicitni";
            this.btnSetDefaultAssProduct.UseVisualStyleBackColor = false;
            this.btnSetDefaultAssProduct.Click += new System.EventHandler(this.btnSetDefaultAssProduct_Click);
            // 
            // lePriceVAT
            // 
            this.lePriceVAT.AllowedCurrencySymbols = null;
            this.lePriceVAT.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.lePriceVAT.AutoUpdateInterval = 500;
            this.lePriceVAT.AutoUpdateValue = true;
            this.lePriceVAT.CurrencyFormat = "{0} Kč";
            this.lePriceVAT.CurrencyInputEnabled = false;
            this.lePriceVAT.ForeColor = System.Drawing.SystemColors.GrayText;
            this.lePriceVAT.IgnoreDecimalSeparator = false;
            this.lePriceVAT.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lePriceVAT.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.lpStart;
            this.lePriceVAT.LabelSpacing = 8;
            this.lePriceVAT.LabelText = "Cena s DPH";
            this.lePriceVAT.Location = new System.Drawing.Point(438, 118);
            this.lePriceVAT.MaxLength = 20;
            this.lePriceVAT.MinusValueEnabled = false;
            this.lePriceVAT.Name = "lePriceVAT";
            this.lePriceVAT.NullString = "(nezadáno)";
            this.lePriceVAT.NumberFormat = "#,##0.00";
            this.lePriceVAT.SelectedCurrency = "";
            this.lePriceVAT.Size = new System.Drawing.Size(99, 21);
            this.lePriceVAT.TabIndex = 23;
            this.lePriceVAT.Text = "(nezadáno)      ";
            this.lePriceVAT.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.lePriceVAT.TruncateNumberFormat = "#,##0.";
            this.lePriceVAT.Value = -2147483648D;
            this.lePriceVAT.OnValueChanged += new System.EventHandler(this.cbUseGivenPrice_CheckedChanged);
            this.lePriceVAT.TextChanged += new System.EventHandler(this.lePriceVAT_TextChanged);
            // 
            // lblDiscountApplyWay
            // 
            this.lblDiscountApplyWay.AutoSize = true;
            this.lblDiscountApplyWay.Location = new System.Drawing.Point(31, 67);
            this.lblDiscountApplyWay.Name = "lblDiscountApplyWay";
            this.lblDiscountApplyWay.Size = new System.Drawing.Size(68, 13);
            this.lblDiscountApplyWay.TabIndex = 18;
            this.lblDiscountApplyWay.Text = "Aplikace slev";
            // 
            // lePrice
            // 
            this.lePrice.AllowedCurrencySymbols = null;
            this.lePrice.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.lePrice.AutoUpdateInterval = 500;
            this.lePrice.AutoUpdateValue = true;
            this.lePrice.CurrencyFormat = "{0} Kč";
            this.lePrice.CurrencyInputEnabled = false;
            this.lePrice.ForeColor = System.Drawing.SystemColors.GrayText;
            this.lePrice.IgnoreDecimalSeparator = false;
            this.lePrice.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lePrice.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.lpStart;
            this.lePrice.LabelSpacing = 8;
            this.lePrice.LabelText = "Cena";
            this.lePrice.Location = new System.Drawing.Point(438, 89);
            this.lePrice.MaxLength = 20;
            this.lePrice.MinusValueEnabled = false;
            this.lePrice.Name = "lePrice";
            this.lePrice.NullString = "(nezadáno)";
            this.lePrice.NumberFormat = "#,##0.00";
            this.lePrice.SelectedCurrency = "";
            this.lePrice.Size = new System.Drawing.Size(99, 21);
            this.lePrice.TabIndex = 24;
            this.lePrice.Text = "(nezadáno)      ";
            this.lePrice.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.lePrice.TruncateNumberFormat = "#,##0.";
            this.lePrice.Value = -2147483648D;
            this.lePrice.OnValueChanged += new System.EventHandler(this.cbUseGivenPrice_CheckedChanged);
            this.lePrice.TextChanged += new System.EventHandler(this.lePrice_TextChanged);
            // 
            // cbIncludeInWeightCalculator
            // 
            this.cbIncludeInWeightCalculator.Location = new System.Drawing.Point(14, 37);
            this.cbIncludeInWeightCalculator.Name = "cbIncludeInWeightCalculator";
            this.cbIncludeInWeightCalculator.Size = new System.Drawing.Size(523, 21);
            this.cbIncludeInWeightCalculator.TabIndex = 21;
            this.cbIncludeInWeightCalculator.Text = "Do vypoctu hmotnosti zaradit i hmotnost komponent";
            this.cbIncludeInWeightCalculator.UseVisualStyleBackColor = true;
            this.cbIncludeInWeightCalculator.CheckedChanged += new System.EventHandler(this.cbIncludeInWeightCalculator_CheckedChanged);
            // 
            // lblPriceRounding
            // 
            this.lblPriceRounding.AutoSize = true;
            this.lblPriceRounding.Location = new System.Drawing.Point(31, 93);
            this.lblPriceRounding.Name = "lblPriceRounding";
            this.lblPriceRounding.Size = new System.Drawing.Size(80, 13);
            this.lblPriceRounding.TabIndex = 20;
            this.lblPriceRounding.Text = "Zaokrouhlovani";
            // 
            // cbPriceRounding
            // 
            this.cbPriceRounding.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbPriceRounding.FormattingEnabled = true;
            this.cbPriceRounding.Location = new System.Drawing.Point(121, 90);
            this.cbPriceRounding.Name = "cbPriceRounding";
            this.cbPriceRounding.Size = new System.Drawing.Size(206, 21);
            this.cbPriceRounding.TabIndex = 25;
            this.cbPriceRounding.SelectedIndexChanged += new System.EventHandler(this.cbPriceRounding_SelectedIndexChanged);
            // 
            // AssemblyHorizontalSplitter
            // 
            this.AssemblyHorizontalSplitter.BackColor = System.Drawing.SystemColors.Window;
            this.AssemblyHorizontalSplitter.Dock = System.Windows.Forms.DockStyle.Top;
            this.AssemblyHorizontalSplitter.Location = new System.Drawing.Point(1, 89);
            this.AssemblyHorizontalSplitter.MinSize = 90;
            this.AssemblyHorizontalSplitter.Name = "AssemblyHorizontalSplitter";
            this.AssemblyHorizontalSplitter.Size = new System.Drawing.Size(550, 3);
            this.AssemblyHorizontalSplitter.TabIndex = 5;
            this.AssemblyHorizontalSplitter.TabStop = false;
            this.AssemblyHorizontalSplitter.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.SplittersMoved);
            // 
            // pnlAssProps
            // 
            this.pnlAssProps.BackColor = System.Drawing.SystemColors.Window;
            this.pnlAssProps.Controls.Add(this.chbRequired);
            this.pnlAssProps.Controls.Add(this.cbCanChooseMoreParts);
            this.pnlAssProps.Controls.Add(this.cbCanChooseDifferentAmountThanDefault);
            this.pnlAssProps.Controls.Add(this.cbChoosingType);
            this.pnlAssProps.Controls.Add(this.leDefaultAmount);
            this.pnlAssProps.Controls.Add(this.lblChoosingType);
            this.pnlAssProps.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlAssProps.Location = new System.Drawing.Point(1, 1);
            this.pnlAssProps.Name = "pnlAssProps";
            this.pnlAssProps.Size = new System.Drawing.Size(550, 88);
            this.pnlAssProps.TabIndex = 3;
            // 
            // chbRequired
            // 
            this.chbRequired.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.chbRequired.Location = new System.Drawing.Point(206, 5);
            this.chbRequired.Name = "chbRequired";
            this.chbRequired.Size = new System.Drawing.Size(341, 17);
            this.chbRequired.TabIndex = 15;
            this.chbRequired.Text = "Výběr komponenty ze skupiny není povinný";
            this.chbRequired.UseVisualStyleBackColor = true;
            this.chbRequired.CheckedChanged += new System.EventHandler(this.chbRequired_CheckedChanged);
            // 
            // cbCanChooseMoreParts
            // 
            this.cbCanChooseMoreParts.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbCanChooseMoreParts.Location = new System.Drawing.Point(206, 51);
            this.cbCanChooseMoreParts.Name = "cbCanChooseMoreParts";
            this.cbCanChooseMoreParts.Size = new System.Drawing.Size(341, 17);
            this.cbCanChooseMoreParts.TabIndex = 17;
            this.cbCanChooseMoreParts.Text = "Zakaznik si muze vybrat vice prvku skupiny";
            this.cbCanChooseMoreParts.UseVisualStyleBackColor = true;
            this.cbCanChooseMoreParts.CheckedChanged += new System.EventHandler(this.cbCanChooseMoreParts_CheckedChanged);
            // 
            // cbCanChooseDifferentAmountThanDefault
            // 
            this.cbCanChooseDifferentAmountThanDefault.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbCanChooseDifferentAmountThanDefault.Location = new System.Drawing.Point(206, 28);
            this.cbCanChooseDifferentAmountThanDefault.Name = "cbCanChooseDifferentAmountThanDefault";
            this.cbCanChooseDifferentAmountThanDefault.Size = new System.Drawing.Size(342, 17);
            this.cbCanChooseDifferentAmountThanDefault.TabIndex = 16;
            this.cbCanChooseDifferentAmountThanDefault.Text = "Zakaznik si muze zvolit jiny pocet vyrobku nez je vychozi pocet";
            this.cbCanChooseDifferentAmountThanDefault.UseVisualStyleBackColor = true;
            this.cbCanChooseDifferentAmountThanDefault.CheckedChanged += new System.EventHandler(this.cbCanChooseDifferentAmountThanDefault_CheckedChanged);
            // 
            // cbChoosingType
            // 
            this.cbChoosingType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbChoosingType.FormattingEnabled = true;
            this.cbChoosingType.Location = new System.Drawing.Point(9, 21);
            this.cbChoosingType.Name = "cbChoosingType";
            this.cbChoosingType.Size = new System.Drawing.Size(186, 21);
            this.cbChoosingType.TabIndex = 13;
            this.cbChoosingType.SelectedIndexChanged += new System.EventHandler(this.cbChoosingType_SelectedIndexChanged);
            // 
            // leDefaultAmount
            // 
            this.leDefaultAmount.AllowedCurrencySymbols = null;
            this.leDefaultAmount.AutoUpdateInterval = 500;
            this.leDefaultAmount.AutoUpdateValue = true;
            this.leDefaultAmount.CurrencyFormat = "{0}";
            this.leDefaultAmount.CurrencyInputEnabled = false;
            this.leDefaultAmount.ForeColor = System.Drawing.SystemColors.GrayText;
            this.leDefaultAmount.IgnoreDecimalSeparator = false;
            this.leDefaultAmount.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.leDefaultAmount.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.lpBefore;
            this.leDefaultAmount.LabelSpacing = 0;
            this.leDefaultAmount.LabelText = "Pocet instanci";
            this.leDefaultAmount.Location = new System.Drawing.Point(9, 60);
            this.leDefaultAmount.MaxLength = 14;
            this.leDefaultAmount.MinusValueEnabled = false;
            this.leDefaultAmount.Name = "leDefaultAmount";
            this.leDefaultAmount.NullString = "(nezadáno)";
            this.leDefaultAmount.NumberFormat = "#,##0.00";
            this.leDefaultAmount.SelectedCurrency = "";
            this.leDefaultAmount.Size = new System.Drawing.Size(63, 21);
            this.leDefaultAmount.TabIndex = 0;
            this.leDefaultAmount.Text = "(nezadáno) ";
            this.leDefaultAmount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.leDefaultAmount.TruncateNumberFormat = "#,##0.";
            this.leDefaultAmount.Value = -2147483648D;
            this.leDefaultAmount.OnValueChanged += new System.EventHandler(this.leDefaultAmount_OnValueChanged);
            this.leDefaultAmount.TextChanged += new System.EventHandler(this.leDefaultAmount_TextChanged);
            // 
            // lblChoosingType
            // 
            this.lblChoosingType.AutoSize = true;
            this.lblChoosingType.Location = new System.Drawing.Point(9, 6);
            this.lblChoosingType.Name = "lblChoosingType";
            this.lblChoosingType.Size = new System.Drawing.Size(62, 13);
            this.lblChoosingType.TabIndex = 2;
            this.lblChoosingType.Text = "Typ vyberu";
            // 
            // toolStrip2
            // 
            this.toolStrip2.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip2.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.toolStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel1,
            this.lblAssemblyInfo,
            this.lblAssemblyName});
            this.toolStrip2.Location = new System.Drawing.Point(1, 1);
            this.toolStrip2.Name = "toolStrip2";
            this.toolStrip2.Padding = new System.Windows.Forms.Padding(0);
            this.toolStrip2.Size = new System.Drawing.Size(550, 25);
            this.toolStrip2.TabIndex = 13;
            this.toolStrip2.Text = "toolStrip3";
            this.toolStrip2.Visible = false;
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.AutoSize = false;
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Size = new System.Drawing.Size(5, 22);
            // 
            // lblAssemblyInfo
            // 
            this.lblAssemblyInfo.Image = ((System.Drawing.Image)(componentResourceManager.GetObject("lblAssemblyInfo.Image")));
            this.lblAssemblyInfo.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.lblAssemblyInfo.ImageTransparentColor = System.Drawing.Color.Fuchsia;
            this.lblAssemblyInfo.Name = "lblAssemblyInfo";
            this.lblAssemblyInfo.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            this.lblAssemblyInfo.Padding = new System.Windows.Forms.Padding(1, 0, 0, 0);
            this.lblAssemblyInfo.Size = new System.Drawing.Size(194, 22);
            this.lblAssemblyInfo.Text = "Nastavení skupiny komponent";
            this.lblAssemblyInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblAssemblyName
            // 
            this.lblAssemblyName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblAssemblyName.Name = "lblAssemblyName";
            this.lblAssemblyName.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            this.lblAssemblyName.Size = new System.Drawing.Size(43, 22);
            this.lblAssemblyName.Text = "Nazev";
            // 
            // AssemblyVerticalSplitter
            // 
            this.AssemblyVerticalSplitter.Location = new System.Drawing.Point(216, 3);
            this.AssemblyVerticalSplitter.Name = "AssemblyVerticalSplitter";
            this.AssemblyVerticalSplitter.Size = new System.Drawing.Size(3, 582);
            this.AssemblyVerticalSplitter.TabIndex = 6;
            this.AssemblyVerticalSplitter.TabStop = false;
            this.AssemblyVerticalSplitter.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.SplittersMoved);
            // 
            // pnlAss
            // 
            this.pnlAss.BackColor = System.Drawing.SystemColors.ControlDark;
            this.pnlAss.Controls.Add(this.panel18);
            this.pnlAss.Controls.Add(this.toolStrip3);
            this.pnlAss.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlAss.Location = new System.Drawing.Point(3, 3);
            this.pnlAss.Name = "pnlAss";
            this.pnlAss.Padding = new System.Windows.Forms.Padding(1);
            this.pnlAss.Size = new System.Drawing.Size(213, 582);
            this.pnlAss.TabIndex = 4;
            // 
            // panel18
            // 
            this.panel18.BackColor = System.Drawing.SystemColors.Window;
            this.panel18.Controls.Add(this.lbAssemblies);
            this.panel18.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel18.Location = new System.Drawing.Point(1, 26);
            this.panel18.Name = "panel18";
            this.panel18.Size = new System.Drawing.Size(211, 555);
            this.panel18.TabIndex = 2;
            // 
            // lbAssemblies
            // 
            this.lbAssemblies.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lbAssemblies.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbAssemblies.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.lbAssemblies.FormattingEnabled = true;
            this.lbAssemblies.ItemHeight = 18;
            this.lbAssemblies.Location = new System.Drawing.Point(0, 0);
            this.lbAssemblies.Name = "lbAssemblies";
            this.lbAssemblies.Size = new System.Drawing.Size(211, 555);
            this.lbAssemblies.TabIndex = 8;
            this.lbAssemblies.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.lbAssemblies_DrawItem);
            this.lbAssemblies.SelectedIndexChanged += new System.EventHandler(this.lbAssemblies_SelectedIndexChanged);
            this.lbAssemblies.DoubleClick += new System.EventHandler(this.lbAssemblies_DoubleClick);
            this.lbAssemblies.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lbAssemblies_MouseMove);
            // 
            // toolStrip3
            // 
            this.toolStrip3.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip3.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.toolStrip3.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnAddAssembly,
            this.btnDeleteAssembly,
            this.toolStripSeparator1,
            this.btnAssUp,
            this.btnAssDown});
            this.toolStrip3.Location = new System.Drawing.Point(1, 1);
            this.toolStrip3.Name = "toolStrip3";
            this.toolStrip3.Size = new System.Drawing.Size(211, 25);
            this.toolStrip3.TabIndex = 1;
            this.toolStrip3.Text = "toolStrip2";
            // 
            // btnAddAssembly
            // 
            this.btnAddAssembly.Image = ((System.Drawing.Image)(componentResourceManager.GetObject("btnAddAssembly.Image")));
            this.btnAddAssembly.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnAddAssembly.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnAddAssembly.Name = "btnAddAssembly";
            this.btnAddAssembly.Size = new System.Drawing.Size(58, 22);
            this.btnAddAssembly.Text = "Pridat";
            this.btnAddAssembly.Click += new System.EventHandler(this.btnAddAssembly_Click);
            // 
            // btnDeleteAssembly
            // 
            this.btnDeleteAssembly.Enabled = false;
            this.btnDeleteAssembly.Image = ((System.Drawing.Image)(componentResourceManager.GetObject("btnDeleteAssembly.Image")));
            this.btnDeleteAssembly.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnDeleteAssembly.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnDeleteAssembly.Name = "btnDeleteAssembly";
            this.btnDeleteAssembly.Size = new System.Drawing.Size(76, 22);
            this.btnDeleteAssembly.Text = "Odstranit";
            this.btnDeleteAssembly.Click += new System.EventHandler(this.btnDeleteAssembly_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // btnAssUp
            // 
            this.btnAssUp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnAssUp.Enabled = false;
            this.btnAssUp.Image = ((System.Drawing.Image)(componentResourceManager.GetObject("btnAssUp.Image")));
            this.btnAssUp.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnAssUp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnAssUp.Name = "btnAssUp";
            this.btnAssUp.Size = new System.Drawing.Size(23, 22);
            this.btnAssUp.Text = "toolStripButton1";
            this.btnAssUp.Click += new System.EventHandler(this.btnAssUp_Click);
            // 
            // btnAssDown
            // 
            this.btnAssDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnAssDown.Enabled = false;
            this.btnAssDown.Image = ((System.Drawing.Image)(componentResourceManager.GetObject("btnAssDown.Image")));
            this.btnAssDown.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnAssDown.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnAssDown.Name = "btnAssDown";
            this.btnAssDown.Size = new System.Drawing.Size(23, 22);
            this.btnAssDown.Text = "toolStripButton1";
            this.btnAssDown.Click += new System.EventHandler(this.btnAssDown_Click);
            // 
            // tbOwnFields
            // 
            this.tbOwnFields.Location = new System.Drawing.Point(4, 40);
            this.tbOwnFields.Name = "tbOwnFields";
            this.tbOwnFields.Padding = new System.Windows.Forms.Padding(3);
            this.tbOwnFields.Size = new System.Drawing.Size(774, 588);
            this.tbOwnFields.TabIndex = 1;
            this.tbOwnFields.Text = "tabPage1";
            this.tbOwnFields.UseVisualStyleBackColor = true;
            this.tbOwnFields.Leave += new System.EventHandler(this.tbOwnFields_Leave);
            // 
            // tpCategories
            // 
            this.tpCategories.Location = new System.Drawing.Point(4, 40);
            this.tpCategories.Name = "tpCategories";
            this.tpCategories.Padding = new System.Windows.Forms.Padding(3);
            this.tpCategories.Size = new System.Drawing.Size(774, 588);
            this.tpCategories.TabIndex = 1;
            this.tpCategories.Text = "Zařazení výrobku do kategorií";
            this.tpCategories.UseVisualStyleBackColor = true;
            // 
            // tpOtherRefers
            // 
            this.tpOtherRefers.Controls.Add(this.tcFiles);
            this.tpOtherRefers.Location = new System.Drawing.Point(4, 40);
            this.tpOtherRefers.Name = "tpOtherRefers";
            this.tpOtherRefers.Padding = new System.Windows.Forms.Padding(3);
            this.tpOtherRefers.Size = new System.Drawing.Size(774, 588);
            this.tpOtherRefers.TabIndex = 8;
            this.tpOtherRefers.Text = "Další soubory";
            this.tpOtherRefers.UseVisualStyleBackColor = true;
            // 
            // tcFiles
            // 
            this.tcFiles.Alignment = System.Windows.Forms.TabAlignment.Bottom;
            this.tcFiles.Controls.Add(this.tpPublicFiles);
            this.tcFiles.Controls.Add(this.tpProtectedFiles);
            this.tcFiles.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tcFiles.Location = new System.Drawing.Point(3, 3);
            this.tcFiles.Name = "tcFiles";
            this.tcFiles.SelectedIndex = 0;
            this.tcFiles.Size = new System.Drawing.Size(768, 582);
            this.tcFiles.TabIndex = 0;
            this.tcFiles.SelectedIndexChanged += new System.EventHandler(this.tcFiles_SelectedIndexChanged);
            // 
            // tpPublicFiles
            // 
            this.tpPublicFiles.Location = new System.Drawing.Point(4, 4);
            this.tpPublicFiles.Name = "tpPublicFiles";
            this.tpPublicFiles.Padding = new System.Windows.Forms.Padding(3);
            this.tpPublicFiles.Size = new System.Drawing.Size(760, 556);
            this.tpPublicFiles.TabIndex = 0;
            this.tpPublicFiles.Text = "Veřejné";
            this.tpPublicFiles.UseVisualStyleBackColor = true;
            // 
            // tpProtectedFiles
            // 
            this.tpProtectedFiles.Location = new System.Drawing.Point(4, 4);
            this.tpProtectedFiles.Name = "tpProtectedFiles";
            this.tpProtectedFiles.Padding = new System.Windows.Forms.Padding(3);
            this.tpProtectedFiles.Size = new System.Drawing.Size(760, 556);
            this.tpProtectedFiles.TabIndex = 1;
            this.tpProtectedFiles.Text = "Chráněné";
            this.tpProtectedFiles.UseVisualStyleBackColor = true;
            // 
            // tpExternalCategorization
            // 
            this.tpExternalCategorization.Controls.Add(this.btnSelectSizeID);
            this.tpExternalCategorization.Controls.Add(this.btnSelectZboziCZCategory);
            this.tpExternalCategorization.Controls.Add(this.tbSizeID);
            this.tpExternalCategorization.Controls.Add(this.tbZboziCZCategory);
            this.tpExternalCategorization.Controls.Add(this.tbHeurekaSKCategory);
            this.tpExternalCategorization.Controls.Add(this.tbHeurekaCategory);
            this.tpExternalCategorization.Controls.Add(this.tbGoogleSKCategory);
            this.tpExternalCategorization.Controls.Add(this.tbGoogleCategory);
            this.tpExternalCategorization.Controls.Add(this.lblExternalCategorizationTitle);
            this.tpExternalCategorization.Controls.Add(this.btnSelectHeurekaSKCategory);
            this.tpExternalCategorization.Controls.Add(this.btnSelectHeurekaCategory);
            this.tpExternalCategorization.Controls.Add(this.btnSelectGoogleSKCategory);
            this.tpExternalCategorization.Controls.Add(this.btnSelectGoogleCategory);
            this.tpExternalCategorization.Location = new System.Drawing.Point(4, 40);
            this.tpExternalCategorization.Name = "tpExternalCategorization";
            this.tpExternalCategorization.Padding = new System.Windows.Forms.Padding(3);
            this.tpExternalCategorization.Size = new System.Drawing.Size(774, 588);
            this.tpExternalCategorization.TabIndex = 13;
            this.tpExternalCategorization.Text = "Porovnávače";
            this.tpExternalCategorization.UseVisualStyleBackColor = true;
            // 
            // btnSelectSizeID
            // 
            this.btnSelectSizeID.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSelectSizeID.FlatAppearance.BorderColor = System.Drawing.SystemColors.ControlLight;
            this.btnSelectSizeID.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSelectSizeID.Location = new System.Drawing.Point(729, 381);
            this.btnSelectSizeID.Margin = new System.Windows.Forms.Padding(0);
            this.btnSelectSizeID.Name = "btnSelectSizeID";
            this.btnSelectSizeID.Padding = new System.Windows.Forms.Padding(1);
            this.btnSelectSizeID.Size = new System.Drawing.Size(21, 21);
            this.btnSelectSizeID.TabIndex = 160;
            this.btnSelectSizeID.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnSelectSizeID.UseVisualStyleBackColor = true;
            this.btnSelectSizeID.Click += new System.EventHandler(this.btnSelectGoogleCategory_Click);
            // 
            // btnSelectZboziCZCategory
            // 
            this.btnSelectZboziCZCategory.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSelectZboziCZCategory.FlatAppearance.BorderColor = System.Drawing.SystemColors.ControlLight;
            this.btnSelectZboziCZCategory.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSelectZboziCZCategory.Location = new System.Drawing.Point(727, 322);
            this.btnSelectZboziCZCategory.Margin = new System.Windows.Forms.Padding(0);
            this.btnSelectZboziCZCategory.Name = "btnSelectZboziCZCategory";
            this.btnSelectZboziCZCategory.Padding = new System.Windows.Forms.Padding(1);
            this.btnSelectZboziCZCategory.Size = new System.Drawing.Size(21, 21);
            this.btnSelectZboziCZCategory.TabIndex = 160;
            this.btnSelectZboziCZCategory.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnSelectZboziCZCategory.UseVisualStyleBackColor = true;
            this.btnSelectZboziCZCategory.Click += new System.EventHandler(this.btnSelectGoogleCategory_Click);
            // 
            // tbSizeID
            // 
            this.tbSizeID.AcceptsReturn = true;
            this.tbSizeID.AcceptsTab = true;
            this.tbSizeID.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbSizeID.ClearButtonVisible = false;
            this.tbSizeID.ClearOnBack = false;
            this.tbSizeID.EmptyText = "";
            this.tbSizeID.LabelFont = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.tbSizeID.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.lpBefore;
            this.tbSizeID.LabelSpacing = 4;
            this.tbSizeID.LabelText = "SizeID";
            this.tbSizeID.Location = new System.Drawing.Point(20, 381);
            this.tbSizeID.MaxLength = 250;
            this.tbSizeID.Name = "tbSizeID";
            this.tbSizeID.Size = new System.Drawing.Size(706, 21);
            this.tbSizeID.TabIndex = 159;
            this.tbSizeID.TextChanged += new System.EventHandler(this.tbSizeID_TextChanged);
            // 
            // tbZboziCZCategory
            // 
            this.tbZboziCZCategory.AcceptsReturn = true;
            this.tbZboziCZCategory.AcceptsTab = true;
            this.tbZboziCZCategory.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbZboziCZCategory.ClearButtonVisible = false;
            this.tbZboziCZCategory.ClearOnBack = false;
            this.tbZboziCZCategory.EmptyText = "";
            this.tbZboziCZCategory.LabelFont = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.tbZboziCZCategory.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.lpBefore;
            this.tbZboziCZCategory.LabelSpacing = 4;
            this.tbZboziCZCategory.LabelText = "Zboží.cz";
            this.tbZboziCZCategory.Location = new System.Drawing.Point(18, 322);
            this.tbZboziCZCategory.MaxLength = 250;
            this.tbZboziCZCategory.Name = "tbZboziCZCategory";
            this.tbZboziCZCategory.Size = new System.Drawing.Size(706, 21);
            this.tbZboziCZCategory.TabIndex = 159;
            this.tbZboziCZCategory.TextChanged += new System.EventHandler(this.tbZboziCZCategory_TextChanged);
            // 
            // tbHeurekaSKCategory
            // 
            this.tbHeurekaSKCategory.AcceptsReturn = true;
            this.tbHeurekaSKCategory.AcceptsTab = true;
            this.tbHeurekaSKCategory.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbHeurekaSKCategory.ClearButtonVisible = false;
            this.tbHeurekaSKCategory.ClearOnBack = false;
            this.tbHeurekaSKCategory.EmptyText = "";
            this.tbHeurekaSKCategory.LabelFont = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.tbHeurekaSKCategory.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.lpBefore;
            this.tbHeurekaSKCategory.LabelSpacing = 4;
            this.tbHeurekaSKCategory.LabelText = "Heureka.SK";
            this.tbHeurekaSKCategory.Location = new System.Drawing.Point(20, 251);
            this.tbHeurekaSKCategory.MaxLength = 250;
            this.tbHeurekaSKCategory.Name = "tbHeurekaSKCategory";
            this.tbHeurekaSKCategory.Size = new System.Drawing.Size(706, 21);
            this.tbHeurekaSKCategory.TabIndex = 153;
            this.tbHeurekaSKCategory.TextChanged += new System.EventHandler(this.tbHeurekaSKCategory_TextChanged);
            // 
            // tbHeurekaCategory
            // 
            this.tbHeurekaCategory.AcceptsReturn = true;
            this.tbHeurekaCategory.AcceptsTab = true;
            this.tbHeurekaCategory.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbHeurekaCategory.ClearButtonVisible = false;
            this.tbHeurekaCategory.ClearOnBack = false;
            this.tbHeurekaCategory.EmptyText = "";
            this.tbHeurekaCategory.LabelFont = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.tbHeurekaCategory.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.lpBefore;
            this.tbHeurekaCategory.LabelSpacing = 4;
            this.tbHeurekaCategory.LabelText = "Heureka.cz";
            this.tbHeurekaCategory.Location = new System.Drawing.Point(18, 133);
            this.tbHeurekaCategory.MaxLength = 250;
            this.tbHeurekaCategory.Name = "tbHeurekaCategory";
            this.tbHeurekaCategory.Size = new System.Drawing.Size(706, 21);
            this.tbHeurekaCategory.TabIndex = 153;
            this.tbHeurekaCategory.TextChanged += new System.EventHandler(this.tbHeurekaCategory_TextChanged);
            // 
            // tbGoogleSKCategory
            // 
            this.tbGoogleSKCategory.AcceptsReturn = true;
            this.tbGoogleSKCategory.AcceptsTab = true;
            this.tbGoogleSKCategory.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbGoogleSKCategory.ClearButtonVisible = false;
            this.tbGoogleSKCategory.ClearOnBack = false;
            this.tbGoogleSKCategory.EmptyText = "";
            this.tbGoogleSKCategory.LabelFont = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.tbGoogleSKCategory.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.lpBefore;
            this.tbGoogleSKCategory.LabelSpacing = 4;
            this.tbGoogleSKCategory.LabelText = "Google Nákupy SK";
            this.tbGoogleSKCategory.Location = new System.Drawing.Point(20, 193);
            this.tbGoogleSKCategory.MaxLength = 250;
            this.tbGoogleSKCategory.Name = "tbGoogleSKCategory";
            this.tbGoogleSKCategory.Size = new System.Drawing.Size(706, 21);
            this.tbGoogleSKCategory.TabIndex = 152;
            this.tbGoogleSKCategory.TextChanged += new System.EventHandler(this.tbGoogleSKCategory_TextChanged);
            // 
            // tbGoogleCategory
            // 
            this.tbGoogleCategory.AcceptsReturn = true;
            this.tbGoogleCategory.AcceptsTab = true;
            this.tbGoogleCategory.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbGoogleCategory.ClearButtonVisible = false;
            this.tbGoogleCategory.ClearOnBack = false;
            this.tbGoogleCategory.EmptyText = "";
            this.tbGoogleCategory.LabelFont = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.tbGoogleCategory.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.lpBefore;
            this.tbGoogleCategory.LabelSpacing = 4;
            this.tbGoogleCategory.LabelText = "Google Nákupy CZ";
            this.tbGoogleCategory.Location = new System.Drawing.Point(18, 75);
            this.tbGoogleCategory.MaxLength = 250;
            this.tbGoogleCategory.Name = "tbGoogleCategory";
            this.tbGoogleCategory.Size = new System.Drawing.Size(706, 21);
            this.tbGoogleCategory.TabIndex = 152;
            this.tbGoogleCategory.TextChanged += new System.EventHandler(this.tbGoogleCategory_TextChanged);
            // 
            // lblExternalCategorizationTitle
            // 
            this.lblExternalCategorizationTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblExternalCategorizationTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.lblExternalCategorizationTitle.GradientEndColor = System.Drawing.Color.Transparent;
            this.lblExternalCategorizationTitle.GradientHeight = 1;
            this.lblExternalCategorizationTitle.GradientLength = 80;
            this.lblExternalCategorizationTitle.GradientStartColor = System.Drawing.SystemColors.ControlDarkDark;
            this.lblExternalCategorizationTitle.LineStartLeft = 0;
            this.lblExternalCategorizationTitle.LineStartTop = 18;
            this.lblExternalCategorizationTitle.Location = new System.Drawing.Point(3, 3);
            this.lblExternalCategorizationTitle.Name = "lblExternalCategorizationTitle";
            this.lblExternalCategorizationTitle.Size = new System.Drawing.Size(768, 24);
            this.lblExternalCategorizationTitle.TabIndex = 151;
            this.lblExternalCategorizationTitle.Text = "Zařazení do kategorií porovnávačů zboží";
            // 
            // btnSelectHeurekaSKCategory
            // 
            this.btnSelectHeurekaSKCategory.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSelectHeurekaSKCategory.FlatAppearance.BorderColor = System.Drawing.SystemColors.ControlLight;
            this.btnSelectHeurekaSKCategory.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSelectHeurekaSKCategory.Location = new System.Drawing.Point(729, 251);
            this.btnSelectHeurekaSKCategory.Margin = new System.Windows.Forms.Padding(0);
            this.btnSelectHeurekaSKCategory.Name = "btnSelectHeurekaSKCategory";
            this.btnSelectHeurekaSKCategory.Padding = new System.Windows.Forms.Padding(1);
            this.btnSelectHeurekaSKCategory.Size = new System.Drawing.Size(21, 21);
            this.btnSelectHeurekaSKCategory.TabIndex = 155;
            this.btnSelectHeurekaSKCategory.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnSelectHeurekaSKCategory.UseVisualStyleBackColor = true;
            this.btnSelectHeurekaSKCategory.Click += new System.EventHandler(this.btnSelectGoogleCategory_Click);
            // 
            // btnSelectHeurekaCategory
            // 
            this.btnSelectHeurekaCategory.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSelectHeurekaCategory.FlatAppearance.BorderColor = System.Drawing.SystemColors.ControlLight;
            this.btnSelectHeurekaCategory.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSelectHeurekaCategory.Location = new System.Drawing.Point(727, 133);
            this.btnSelectHeurekaCategory.Margin = new System.Windows.Forms.Padding(0);
            this.btnSelectHeurekaCategory.Name = "btnSelectHeurekaCategory";
            this.btnSelectHeurekaCategory.Padding = new System.Windows.Forms.Padding(1);
            this.btnSelectHeurekaCategory.Size = new System.Drawing.Size(21, 21);
            this.btnSelectHeurekaCategory.TabIndex = 155;
            this.btnSelectHeurekaCategory.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnSelectHeurekaCategory.UseVisualStyleBackColor = true;
            this.btnSelectHeurekaCategory.Click += new System.EventHandler(this.btnSelectGoogleCategory_Click);
            // 
            // btnSelectGoogleSKCategory
            // 
            this.btnSelectGoogleSKCategory.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSelectGoogleSKCategory.FlatAppearance.BorderColor = System.Drawing.SystemColors.ControlLight;
            this.btnSelectGoogleSKCategory.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSelectGoogleSKCategory.Location = new System.Drawing.Point(729, 193);
            this.btnSelectGoogleSKCategory.Margin = new System.Windows.Forms.Padding(0);
            this.btnSelectGoogleSKCategory.Name = "btnSelectGoogleSKCategory";
            this.btnSelectGoogleSKCategory.Padding = new System.Windows.Forms.Padding(1);
            this.btnSelectGoogleSKCategory.Size = new System.Drawing.Size(21, 21);
            this.btnSelectGoogleSKCategory.TabIndex = 154;
            this.btnSelectGoogleSKCategory.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnSelectGoogleSKCategory.UseVisualStyleBackColor = true;
            this.btnSelectGoogleSKCategory.Click += new System.EventHandler(this.btnSelectGoogleCategory_Click);
            // 
            // btnSelectGoogleCategory
            // 
            this.btnSelectGoogleCategory.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSelectGoogleCategory.FlatAppearance.BorderColor = System.Drawing.SystemColors.ControlLight;
            this.btnSelectGoogleCategory.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSelectGoogleCategory.Location = new System.Drawing.Point(727, 75);
            this.btnSelectGoogleCategory.Margin = new System.Windows.Forms.Padding(0);
            this.btnSelectGoogleCategory.Name = "btnSelectGoogleCategory";
            this.btnSelectGoogleCategory.Padding = new System.Windows.Forms.Padding(1);
            this.btnSelectGoogleCategory.Size = new System.Drawing.Size(21, 21);
            this.btnSelectGoogleCategory.TabIndex = 154;
            this.btnSelectGoogleCategory.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnSelectGoogleCategory.UseVisualStyleBackColor = true;
            this.btnSelectGoogleCategory.Click += new System.EventHandler(this.btnSelectGoogleCategory_Click);
            // 
            // tpInternationalSale
            // 
            this.tpInternationalSale.Controls.Add(this.lblVATChargeModeOnlyForTaxPayers);
            this.tpInternationalSale.Controls.Add(this.lblInternationalSale);
            this.tpInternationalSale.Controls.Add(this.cbInternationalSale);
            this.tpInternationalSale.Controls.Add(this.lblVATChargeMode);
            this.tpInternationalSale.Controls.Add(this.cbVATChargeMode);
            this.tpInternationalSale.Location = new System.Drawing.Point(4, 40);
            this.tpInternationalSale.Name = "tpInternationalSale";
            this.tpInternationalSale.Padding = new System.Windows.Forms.Padding(3);
            this.tpInternationalSale.Size = new System.Drawing.Size(774, 588);
            this.tpInternationalSale.TabIndex = 13;
            this.tpInternationalSale.Text = "DPH a mezinárodní prodej";
            this.tpInternationalSale.UseVisualStyleBackColor = true;
            // 
            // lblVATChargeModeOnlyForTaxPayers
            // 
            this.lblVATChargeModeOnlyForTaxPayers.AutoSize = true;
            this.lblVATChargeModeOnlyForTaxPayers.Location = new System.Drawing.Point(464, 49);
        }

        #endregion
    }
}
