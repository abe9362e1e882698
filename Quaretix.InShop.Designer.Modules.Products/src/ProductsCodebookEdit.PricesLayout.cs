/*
 * Sets up the product editor's controls: the manufacturer lookup, the content-unit panel, the name
 * and catalogue fields, the price tab with its grids, history chart and price editors, the
 * description tab and the SEO tab, attaching event handlers along the way.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ServiceModel;
 using System.Collections.Concurrent;
using System.Transactions;
using System.Web;
using System.Xml.Serialization;
using Quaretix.InShop.Utils;
using Quaretix.InShop.Designer.Modules.Properties;

namespace Quaretix.InShop.Designer.Modules
{
	public partial class ProductsCodebookEdit : UserControl, IAcceptIntegratedModuleEditor, IMasterEditControl, IChangesListener
	{
		/// <summary>
		/// Each price editor starts with Value set to int.MinValue and its text set to its
		/// NullString.
		/// </summary>
		private void InitializeComponentPart3()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProductsCodebookEdit));
			System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea1 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
			System.Windows.Forms.DataVisualization.Charting.Legend legend1 = new System.Windows.Forms.DataVisualization.Charting.Legend();
			System.Windows.Forms.DataVisualization.Charting.Series series1 = new System.Windows.Forms.DataVisualization.Charting.Series();
			this.leSupplier.KeyDown += new System.Windows.Forms.KeyEventHandler(this.leSupplier_KeyDown);
			// 
			// leManufacturer
			// 
			this.leManufacturer.AcceptsReturn = true;
			this.leManufacturer.AcceptsTab = true;
			this.leManufacturer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.leManufacturer.BackColor = System.Drawing.SystemColors.Control;
			this.leManufacturer.ClearButtonVisible = false;
			this.leManufacturer.ClearOnBack = false;
			this.leManufacturer.EmptyText = "";
			this.leManufacturer.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.leManufacturer.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.leManufacturer.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
			this.leManufacturer.LabelSpacing = 8;
			this.leManufacturer.LabelText = "Vyrobce";
			this.leManufacturer.Location = new System.Drawing.Point(130, 21);
			this.leManufacturer.Name = "leManufacturer";
			this.leManufacturer.ReadOnly = true;
			this.leManufacturer.Size = new System.Drawing.Size(144, 21);
			this.leManufacturer.TabIndex = 0;
			this.leManufacturer.DoubleClick += new System.EventHandler(this.leManufacturer_DoubleClick);
			this.leManufacturer.KeyDown += new System.Windows.Forms.KeyEventHandler(this.leManufacturer_KeyDown);
			// 
			// amountInStorerooms
			// 
			this.amountInStorerooms.AllStorerooms = null;
			this.amountInStorerooms.IsChange = false;
			this.amountInStorerooms.Location = new System.Drawing.Point(121, 359);
			this.amountInStorerooms.Margin = new System.Windows.Forms.Padding(3, 3, 3, 7);
			this.amountInStorerooms.MinimumSize = new System.Drawing.Size(200, 100);
			this.amountInStorerooms.Name = "amountInStorerooms";
			this.amountInStorerooms.Padding = new System.Windows.Forms.Padding(0, 0, 0, 5);
			this.amountInStorerooms.Product = null;
			this.amountInStorerooms.ReadOnly = false;
			this.amountInStorerooms.Size = new System.Drawing.Size(207, 202);
			this.amountInStorerooms.States = null;
			this.amountInStorerooms.TabIndex = 180;
			this.amountInStorerooms.Visible = false;
			// 
			// panelContentDetails
			// 
			this.panelContentDetails.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.panelContentDetails.BackColor = System.Drawing.Color.White;
			this.panelContentDetails.Controls.Add(this.btnCloseContent);
			this.panelContentDetails.Controls.Add(this.label9);
			this.panelContentDetails.Controls.Add(this.cbUseContentUnit);
			this.panelContentDetails.Controls.Add(this.label10);
			this.panelContentDetails.Controls.Add(this.label8);
			this.panelContentDetails.Controls.Add(this.cbContentAmountInUnit);
			this.panelContentDetails.Location = new System.Drawing.Point(121, 97);
			this.panelContentDetails.Name = "panelContentDetails";
			this.panelContentDetails.Size = new System.Drawing.Size(189, 87);
			this.panelContentDetails.TabIndex = 189;
			this.panelContentDetails.Visible = false;
			// 
			// btnCloseContent
			// 
			this.btnCloseContent.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCloseContent.BackColor = System.Drawing.Color.White;
			this.btnCloseContent.BackgroundImage = global::Quaretix.InShop.Designer.Modules.Properties.Resources.close_black_8x8;
			this.btnCloseContent.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.btnCloseContent.FlatAppearance.BorderColor = System.Drawing.Color.LightGray;
			this.btnCloseContent.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnCloseContent.ForeColor = System.Drawing.SystemColors.ControlText;
			this.btnCloseContent.Location = new System.Drawing.Point(172, 1);
			this.btnCloseContent.Name = "btnCloseContent";
			this.btnCloseContent.SelectedColor = System.Drawing.Color.White;
			this.btnCloseContent.SelectedTextColor = System.Drawing.SystemColors.ControlText;
			this.btnCloseContent.Size = new System.Drawing.Size(16, 16);
			this.btnCloseContent.TabIndex = 7;
			this.btnCloseContent.ThemingDisabled = false;
			this.btnCloseContent.UseVisualStyleBackColor = true;
			this.btnCloseContent.Click += new System.EventHandler(this.btnCloseContent_Click);
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(5, 64);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(108, 13);
			this.label9.TabIndex = 6;
			this.label9.Text = "Jednotková cena na:";
			// 
			// cbUseContentUnit
			// 
			this.cbUseContentUnit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.cbUseContentUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbUseContentUnit.FormattingEnabled = true;
			this.cbUseContentUnit.Location = new System.Drawing.Point(119, 60);
			this.cbUseContentUnit.Name = "cbUseContentUnit";
			this.cbUseContentUnit.Size = new System.Drawing.Size(67, 21);
			this.cbUseContentUnit.Sorted = true;
			this.cbUseContentUnit.TabIndex = 5;
			this.cbUseContentUnit.DropDown += new System.EventHandler(this.cbContentAmountInUnit_DropDown);
			this.cbUseContentUnit.SelectedIndexChanged += new System.EventHandler(this.cbUseContentUnit_SelectedIndexChanged);
			this.cbUseContentUnit.DropDownClosed += new System.EventHandler(this.cbContentAmountInUnit_DropDownClosed);
			// 
			// label10
			// 
			this.label10.AutoSize = true;
			this.label10.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.label10.Location = new System.Drawing.Point(6, 6);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(117, 13);
			this.label10.TabIndex = 6;
			this.label10.Text = "Obsahová jednotka";
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(5, 36);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(54, 13);
			this.label8.TabIndex = 6;
			this.label8.Text = "Obsah je:";
			// 
			// cbContentAmountInUnit
			// 
			this.cbContentAmountInUnit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.cbContentAmountInUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbContentAmountInUnit.FormattingEnabled = true;
			this.cbContentAmountInUnit.Location = new System.Drawing.Point(64, 33);
			this.cbContentAmountInUnit.Name = "cbContentAmountInUnit";
			this.cbContentAmountInUnit.Size = new System.Drawing.Size(122, 21);
			this.cbContentAmountInUnit.Sorted = true;
			this.cbContentAmountInUnit.TabIndex = 5;
			this.cbContentAmountInUnit.DropDown += new System.EventHandler(this.cbContentAmountInUnit_DropDown);
			this.cbContentAmountInUnit.SelectedIndexChanged += new System.EventHandler(this.cbContentAmountInUnit_SelectedIndexChanged);
			this.cbContentAmountInUnit.DropDownClosed += new System.EventHandler(this.cbContentAmountInUnit_DropDownClosed);
			this.cbContentAmountInUnit.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.cbContentAmountInUnit_Format);
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.leCatalogueNumber);
			this.panel2.Controls.Add(this.leProductName);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel2.Location = new System.Drawing.Point(3, 3);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(768, 48);
			this.panel2.TabIndex = 0;
			// 
			// leCatalogueNumber
			// 
			this.leCatalogueNumber.AcceptsReturn = true;
			this.leCatalogueNumber.AcceptsTab = true;
			this.leCatalogueNumber.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.leCatalogueNumber.BackColor = System.Drawing.Color.LightSalmon;
			this.leCatalogueNumber.ClearButtonVisible = false;
			this.leCatalogueNumber.ClearOnBack = false;
			this.leCatalogueNumber.EmptyText = "";
			this.leCatalogueNumber.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.leCatalogueNumber.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Top;
			this.leCatalogueNumber.LabelSpacing = 0;
			this.leCatalogueNumber.LabelText = "Katalogove cislo";
			this.leCatalogueNumber.Location = new System.Drawing.Point(589, 17);
			this.leCatalogueNumber.Name = "leCatalogueNumber";
			this.leCatalogueNumber.Size = new System.Drawing.Size(169, 21);
			this.leCatalogueNumber.TabIndex = 1;
			this.leCatalogueNumber.TextChanged += new System.EventHandler(this.RequiredTextChanged);
			this.leCatalogueNumber.Leave += new System.EventHandler(this.leCatalogueNumber_Leave);
			// 
			// leProductName
			// 
			this.leProductName.AcceptsReturn = true;
			this.leProductName.AcceptsTab = true;
			this.leProductName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.leProductName.BackColor = System.Drawing.Color.LightSalmon;
			this.leProductName.ClearButtonVisible = false;
			this.leProductName.ClearOnBack = false;
			this.leProductName.EmptyText = "";
			this.leProductName.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.leProductName.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Top;
			this.leProductName.LabelSpacing = 0;
			this.leProductName.LabelText = "Nazev";
			this.leProductName.Location = new System.Drawing.Point(9, 17);
			this.leProductName.MaxLength = 250;
			this.leProductName.Name = "leProductName";
			this.leProductName.Size = new System.Drawing.Size(571, 21);
			this.leProductName.TabIndex = 0;
			this.leProductName.TextChanged += new System.EventHandler(this.RequiredTextChanged);
			this.leProductName.Leave += new System.EventHandler(this.leProductName_Leave);
			// 
			// tpPrices
			// 
			this.tpPrices.Controls.Add(this.tcPriceLists);
			this.tpPrices.Controls.Add(this.pBasicPrices);
			this.tpPrices.Controls.Add(this.tsPriceCurrency);
			this.tpPrices.Controls.Add(this.panel23);
			this.tpPrices.Location = new System.Drawing.Point(4, 40);
			this.tpPrices.Name = "tpPrices";
			this.tpPrices.Padding = new System.Windows.Forms.Padding(3);
			this.tpPrices.Size = new System.Drawing.Size(774, 588);
			this.tpPrices.TabIndex = 2;
			this.tpPrices.Text = "Ceny";
			this.tpPrices.UseVisualStyleBackColor = true;
			// 
			// tcPriceLists
			// 
			this.tcPriceLists.Controls.Add(this.tabPage3);
			this.tcPriceLists.Controls.Add(this.tpAmountPrices);
			this.tcPriceLists.Controls.Add(this.tpPriceHistory);
			this.tcPriceLists.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tcPriceLists.Location = new System.Drawing.Point(3, 115);
			this.tcPriceLists.Name = "tcPriceLists";
			this.tcPriceLists.SelectedIndex = 0;
			this.tcPriceLists.Size = new System.Drawing.Size(768, 440);
			this.tcPriceLists.TabIndex = 18;
			this.tcPriceLists.SelectedIndexChanged += new System.EventHandler(this.tcPriceLists_SelectedIndexChanged);
			// 
			// tabPage3
			// 
			this.tabPage3.Controls.Add(this.dgPriceLists);
			this.tabPage3.Controls.Add(this.tsPriceLists);
			this.tabPage3.Location = new System.Drawing.Point(4, 22);
			this.tabPage3.Name = "tabPage3";
			this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage3.Size = new System.Drawing.Size(760, 414);
			this.tabPage3.TabIndex = 0;
			this.tabPage3.Text = "Všechny ceníky";
			this.tabPage3.UseVisualStyleBackColor = true;
			// 
			// dgPriceLists
			// 
			this.dgPriceLists.AllowUserToAddRows = false;
			this.dgPriceLists.AllowUserToResizeRows = false;
			this.dgPriceLists.BackgroundColor = System.Drawing.Color.White;
			this.dgPriceLists.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.dgPriceLists.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			this.dgPriceLists.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column4,
            this.Column1,
            this.Column2,
            this.Column3});
			this.dgPriceLists.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dgPriceLists.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
			this.dgPriceLists.Location = new System.Drawing.Point(3, 28);
			this.dgPriceLists.MultiSelect = false;
			this.dgPriceLists.Name = "dgPriceLists";
			this.dgPriceLists.RowHeadersVisible = false;
			this.dgPriceLists.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
			this.dgPriceLists.Size = new System.Drawing.Size(754, 383);
			this.dgPriceLists.TabIndex = 15;
			this.dgPriceLists.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.dgPriceLists_CellBeginEdit);
			this.dgPriceLists.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgPriceLists_CellClick);
			this.dgPriceLists.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgPriceLists_CellContentClick);
			this.dgPriceLists.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgPriceLists_CellEndEdit);
			this.dgPriceLists.CellParsing += new System.Windows.Forms.DataGridViewCellParsingEventHandler(this.dgPriceLists_CellParsing);
			this.dgPriceLists.SelectionChanged += new System.EventHandler(this.dgPriceLists_SelectionChanged);
			this.dgPriceLists.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.dgPriceLists_KeyPress);
			// 
			// Column4
			// 
			this.Column4.HeaderText = "Column4";
			this.Column4.Name = "Column4";
			this.Column4.ReadOnly = true;
			this.Column4.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.Column4.Width = 20;
			// 
			// Column1
			// 
			this.Column1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.Column1.FillWeight = 50F;
			this.Column1.HeaderText = "PriceListName";
			this.Column1.Name = "Column1";
			this.Column1.ReadOnly = true;
			this.Column1.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.Column1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// 
			// Column2
			// 
			this.Column2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.Column2.FillWeight = 25F;
			this.Column2.HeaderText = "Price";
			this.Column2.Name = "Column2";
			this.Column2.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.Column2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// 
			// Column3
			// 
			this.Column3.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.Column3.FillWeight = 25F;
			this.Column3.HeaderText = "Cena s DPH";
			this.Column3.Name = "Column3";
			this.Column3.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.Column3.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// 
			// tsPriceLists
			// 
			this.tsPriceLists.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.tsPriceLists.ImageScalingSize = new System.Drawing.Size(24, 24);
			this.tsPriceLists.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.stripSelectPriceList,
            this.btnNakupniCenik,
            this.btnKoncovyCenik,
            this.btnDoporucenyKoncovyCenik});
			this.tsPriceLists.Location = new System.Drawing.Point(3, 3);
			this.tsPriceLists.Name = "tsPriceLists";
			this.tsPriceLists.Size = new System.Drawing.Size(754, 25);
			this.tsPriceLists.TabIndex = 16;
			this.tsPriceLists.Text = "toolStrip1";
			// 
			// stripSelectPriceList
			// 
			this.stripSelectPriceList.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.stripSelectPriceList.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.stripEndPrice,
            this.stripBuying,
            this.stripRecPrice});
			this.stripSelectPriceList.Image = ((System.Drawing.Image)(resources.GetObject("stripSelectPriceList.Image")));
			this.stripSelectPriceList.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.stripSelectPriceList.Name = "stripSelectPriceList";
			this.stripSelectPriceList.Size = new System.Drawing.Size(197, 22);
			this.stripSelectPriceList.Text = "Použít vybraný ceník jako výchozí";
			// 
			// stripEndPrice
			// 
			this.stripEndPrice.Name = "stripEndPrice";
			this.stripEndPrice.Size = new System.Drawing.Size(218, 22);
			this.stripEndPrice.Text = "Koncový ceník";
			this.stripEndPrice.Click += new System.EventHandler(this.btnKoncovyCenik_Click);
			// 
			// stripBuying
			// 
			this.stripBuying.Name = "stripBuying";
			this.stripBuying.Size = new System.Drawing.Size(218, 22);
			this.stripBuying.Text = "Nákupní ceník";
			this.stripBuying.Click += new System.EventHandler(this.btnNakupniCenik_Click);
			// 
			// stripRecPrice
			// 
			this.stripRecPrice.Name = "stripRecPrice";
			this.stripRecPrice.Size = new System.Drawing.Size(218, 22);
			this.stripRecPrice.Text = "Doporučený koncový ceník";
			this.stripRecPrice.Click += new System.EventHandler(this.btnDoporucenyKoncovyCenik_Click);
			// 
			// btnNakupniCenik
			// 
			this.btnNakupniCenik.Image = ((System.Drawing.Image)(resources.GetObject("btnNakupniCenik.Image")));
			this.btnNakupniCenik.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.btnNakupniCenik.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnNakupniCenik.Name = "btnNakupniCenik";
			this.btnNakupniCenik.Size = new System.Drawing.Size(103, 28);
			this.btnNakupniCenik.Text = "Nakupni cenik";
			this.btnNakupniCenik.Visible = false;
			this.btnNakupniCenik.Click += new System.EventHandler(this.btnNakupniCenik_Click);
			// 
			// btnKoncovyCenik
			// 
			this.btnKoncovyCenik.Image = ((System.Drawing.Image)(resources.GetObject("btnKoncovyCenik.Image")));
			this.btnKoncovyCenik.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.btnKoncovyCenik.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnKoncovyCenik.Name = "btnKoncovyCenik";
			this.btnKoncovyCenik.Size = new System.Drawing.Size(104, 28);
			this.btnKoncovyCenik.Text = "Koncový ceník";
			this.btnKoncovyCenik.Visible = false;
			this.btnKoncovyCenik.Click += new System.EventHandler(this.btnKoncovyCenik_Click);
			// 
			// btnDoporucenyKoncovyCenik
			// 
			this.btnDoporucenyKoncovyCenik.Image = ((System.Drawing.Image)(resources.GetObject("btnDoporucenyKoncovyCenik.Image")));
			this.btnDoporucenyKoncovyCenik.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnDoporucenyKoncovyCenik.Name = "btnDoporucenyKoncovyCenik";
			this.btnDoporucenyKoncovyCenik.Size = new System.Drawing.Size(179, 28);
			this.btnDoporucenyKoncovyCenik.Text = "Doporuceny koncovy cenik";
			this.btnDoporucenyKoncovyCenik.Visible = false;
			this.btnDoporucenyKoncovyCenik.Click += new System.EventHandler(this.btnDoporucenyKoncovyCenik_Click);
			// 
			// tpAmountPrices
			// 
			this.tpAmountPrices.Controls.Add(this.dgAmountPrices);
			this.tpAmountPrices.Controls.Add(this.tsAmountPrices);
			this.tpAmountPrices.Location = new System.Drawing.Point(4, 22);
			this.tpAmountPrices.Name = "tpAmountPrices";
			this.tpAmountPrices.Padding = new System.Windows.Forms.Padding(3);
			this.tpAmountPrices.Size = new System.Drawing.Size(760, 414);
			this.tpAmountPrices.TabIndex = 1;
			this.tpAmountPrices.Text = "Množstevní ceny";
			this.tpAmountPrices.UseVisualStyleBackColor = true;
			// 
			// dgAmountPrices
			// 
			this.dgAmountPrices.AllowUserToAddRows = false;
			this.dgAmountPrices.AllowUserToDeleteRows = false;
			this.dgAmountPrices.AllowUserToResizeRows = false;
			this.dgAmountPrices.BackgroundColor = System.Drawing.Color.White;
			this.dgAmountPrices.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.dgAmountPrices.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			this.dgAmountPrices.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewImageColumn4,
            this.colMinAmount,
            this.colAmountPrice,
            this.colAmountPriceWithVat});
			this.dgAmountPrices.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dgAmountPrices.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
			this.dgAmountPrices.Location = new System.Drawing.Point(3, 28);
			this.dgAmountPrices.MultiSelect = false;
			this.dgAmountPrices.Name = "dgAmountPrices";
			this.dgAmountPrices.RowHeadersVisible = false;
			this.dgAmountPrices.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
			this.dgAmountPrices.Size = new System.Drawing.Size(754, 383);
			this.dgAmountPrices.TabIndex = 16;
			this.dgAmountPrices.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.dgAmountPrices_CellBeginEdit);
			this.dgAmountPrices.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgAmountPrices_CellEndEdit);
			this.dgAmountPrices.CellParsing += new System.Windows.Forms.DataGridViewCellParsingEventHandler(this.dgPriceLists_CellParsing);
			this.dgAmountPrices.NewRowNeeded += new System.Windows.Forms.DataGridViewRowEventHandler(this.dgAmountPrices_NewRowNeeded);
			this.dgAmountPrices.RowLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgAmountPrices_RowLeave);
			this.dgAmountPrices.RowValidated += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgAmountPrices_RowValidated);
			this.dgAmountPrices.RowValidating += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.dgAmountPrices_RowValidating);
			this.dgAmountPrices.SelectionChanged += new System.EventHandler(this.dgAmountPrices_SelectionChanged);
			this.dgAmountPrices.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dgAmountPrices_KeyDown);
			this.dgAmountPrices.Validating += new System.ComponentModel.CancelEventHandler(this.dgAmountPrices_Validating);
			// 
			// dataGridViewImageColumn4
			// 
			this.dataGridViewImageColumn4.Name = "dataGridViewImageColumn4";
			this.dataGridViewImageColumn4.ReadOnly = true;
			this.dataGridViewImageColumn4.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.dataGridViewImageColumn4.Width = 20;
			// 
			// colMinAmount
			// 
			this.colMinAmount.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.colMinAmount.FillWeight = 30F;
			this.colMinAmount.HeaderText = "MinAmount";
			this.colMinAmount.Name = "colMinAmount";
			this.colMinAmount.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			// 
			// colAmountPrice
			// 
			this.colAmountPrice.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.colAmountPrice.FillWeight = 25F;
			this.colAmountPrice.HeaderText = "Price";
			this.colAmountPrice.Name = "colAmountPrice";
			this.colAmountPrice.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.colAmountPrice.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// 
			// colAmountPriceWithVat
			// 
			this.colAmountPriceWithVat.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.colAmountPriceWithVat.FillWeight = 25F;
			this.colAmountPriceWithVat.HeaderText = "Cena s DPH";
			this.colAmountPriceWithVat.Name = "colAmountPriceWithVat";
			this.colAmountPriceWithVat.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.colAmountPriceWithVat.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// 
			// tsAmountPrices
			// 
			this.tsAmountPrices.ImageScalingSize = new System.Drawing.Size(24, 24);
			this.tsAmountPrices.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnAddAmountPrice,
            this.btnDeleteAmountPrice});
			this.tsAmountPrices.Location = new System.Drawing.Point(3, 3);
			this.tsAmountPrices.Name = "tsAmountPrices";
			this.tsAmountPrices.Size = new System.Drawing.Size(754, 25);
			this.tsAmountPrices.TabIndex = 17;
			this.tsAmountPrices.Text = "tsAmountPrices";
			// 
			// btnAddAmountPrice
			// 
			this.btnAddAmountPrice.Image = ((System.Drawing.Image)(resources.GetObject("btnAddAmountPrice.Image")));
			this.btnAddAmountPrice.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.btnAddAmountPrice.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnAddAmountPrice.Name = "btnAddAmountPrice";
			this.btnAddAmountPrice.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
			this.btnAddAmountPrice.Size = new System.Drawing.Size(49, 22);
			this.btnAddAmountPrice.Text = "Add";
			this.btnAddAmountPrice.Click += new System.EventHandler(this.btnAddAmountPrice_Click);
			// 
			// btnDeleteAmountPrice
			// 
			this.btnDeleteAmountPrice.Image = ((System.Drawing.Image)(resources.GetObject("btnDeleteAmountPrice.Image")));
			this.btnDeleteAmountPrice.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.btnDeleteAmountPrice.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnDeleteAmountPrice.Name = "btnDeleteAmountPrice";
			this.btnDeleteAmountPrice.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
			this.btnDeleteAmountPrice.Size = new System.Drawing.Size(60, 22);
			this.btnDeleteAmountPrice.Text = "Delete";
			this.btnDeleteAmountPrice.Click += new System.EventHandler(this.btnDeleteAmountPrice_Click);
			// 
			// tpPriceHistory
			// 
			this.tpPriceHistory.Controls.Add(this.lblNoPriceHistory);
			this.tpPriceHistory.Controls.Add(this.lblMinPriceInPeriod);
			this.tpPriceHistory.Controls.Add(this.lblMaxPriceInPeriod);
			this.tpPriceHistory.Controls.Add(this.chart1);
			this.tpPriceHistory.Controls.Add(this.lblPriceHistoryError);
			this.tpPriceHistory.Location = new System.Drawing.Point(4, 22);
			this.tpPriceHistory.Name = "tpPriceHistory";
			this.tpPriceHistory.Padding = new System.Windows.Forms.Padding(3);
			this.tpPriceHistory.Size = new System.Drawing.Size(760, 414);
			this.tpPriceHistory.TabIndex = 2;
			this.tpPriceHistory.Text = "Historie ceny";
			this.tpPriceHistory.UseVisualStyleBackColor = true;
			// 
			// lblNoPriceHistory
			// 
			this.lblNoPriceHistory.AutoSize = true;
			this.lblNoPriceHistory.Location = new System.Drawing.Point(268, 64);
			this.lblNoPriceHistory.Name = "lblNoPriceHistory";
			this.lblNoPriceHistory.Size = new System.Drawing.Size(201, 13);
			this.lblNoPriceHistory.TabIndex = 2;
			this.lblNoPriceHistory.Text = "Historie cen není v této měně k dispozici.";
			this.lblNoPriceHistory.Visible = false;
			// 
			// lblMinPriceInPeriod
			// 
			this.lblMinPriceInPeriod.AutoSize = true;
			this.lblMinPriceInPeriod.Location = new System.Drawing.Point(275, 35);
			this.lblMinPriceInPeriod.Name = "lblMinPriceInPeriod";
			this.lblMinPriceInPeriod.Size = new System.Drawing.Size(134, 13);
			this.lblMinPriceInPeriod.TabIndex = 2;
			this.lblMinPriceInPeriod.Text = "Min. cena:  {0}  z dne: {1}";
			// 
			// lblMaxPriceInPeriod
			// 
			this.lblMaxPriceInPeriod.AutoSize = true;
			this.lblMaxPriceInPeriod.Location = new System.Drawing.Point(275, 17);
			this.lblMaxPriceInPeriod.Name = "lblMaxPriceInPeriod";
			this.lblMaxPriceInPeriod.Size = new System.Drawing.Size(135, 13);
			this.lblMaxPriceInPeriod.TabIndex = 2;
			this.lblMaxPriceInPeriod.Text = "Max. cena: {0}  z dne: {1}";
			// 
			// chart1
			// 
			this.chart1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			chartArea1.AxisX.Interval = 1D;
			chartArea1.AxisX.IntervalOffset = 1D;
			chartArea1.AxisX.IntervalOffsetType = System.Windows.Forms.DataVisualization.Charting.DateTimeIntervalType.Days;
			chartArea1.AxisX.IntervalType = System.Windows.Forms.DataVisualization.Charting.DateTimeIntervalType.Weeks;
			chartArea1.AxisX.LabelStyle.Format = "d.M.";
			chartArea1.AxisX.MajorGrid.LineColor = System.Drawing.Color.Silver;
			chartArea1.AxisY.MajorGrid.IntervalOffsetType = System.Windows.Forms.DataVisualization.Charting.DateTimeIntervalType.Auto;
			chartArea1.AxisY.MajorGrid.IntervalType = System.Windows.Forms.DataVisualization.Charting.DateTimeIntervalType.Auto;
			chartArea1.AxisY.MajorGrid.LineColor = System.Drawing.Color.Silver;
			chartArea1.AxisY.MajorTickMark.IntervalOffsetType = System.Windows.Forms.DataVisualization.Charting.DateTimeIntervalType.Auto;
			chartArea1.AxisY.MajorTickMark.IntervalType = System.Windows.Forms.DataVisualization.Charting.DateTimeIntervalType.Auto;
			chartArea1.Name = "ChartArea1";
			this.chart1.ChartAreas.Add(chartArea1);
			legend1.Alignment = System.Drawing.StringAlignment.Center;
			legend1.Docking = System.Windows.Forms.DataVisualization.Charting.Docking.Bottom;
			legend1.Name = "Legend1";
			this.chart1.Legends.Add(legend1);
			this.chart1.Location = new System.Drawing.Point(6, 64);
			this.chart1.Name = "chart1";
			series1.BorderWidth = 3;
			series1.ChartArea = "ChartArea1";
			series1.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.StepLine;
			series1.Color = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(80)))), ((int)(((byte)(50)))));
			series1.Font = new System.Drawing.Font("Microsoft Sans Serif", 5F);
			series1.IsValueShownAsLabel = true;
			series1.LabelForeColor = System.Drawing.Color.Transparent;
			series1.LabelToolTip = "#VAL{G}";
			series1.Legend = "Legend1";
			series1.Name = "Prodejní cena s DPH";
			series1.XValueType = System.Windows.Forms.DataVisualization.Charting.ChartValueType.Date;
			this.chart1.Series.Add(series1);
			this.chart1.Size = new System.Drawing.Size(729, 280);
			this.chart1.TabIndex = 0;
			this.chart1.Text = "chart1";
			this.chart1.GetToolTipText += new System.EventHandler<System.Windows.Forms.DataVisualization.Charting.ToolTipEventArgs>(this.chart1_GetToolTipText);
			// 
			// lblPriceHistoryError
			// 
			this.lblPriceHistoryError.Location = new System.Drawing.Point(59, 61);
			this.lblPriceHistoryError.Name = "lblPriceHistoryError";
			this.lblPriceHistoryError.Size = new System.Drawing.Size(655, 143);
			this.lblPriceHistoryError.TabIndex = 2;
			this.lblPriceHistoryError.Text = "Chyba. Prodejna není dostupná.";
			this.lblPriceHistoryError.Visible = false;
			// 
			// pBasicPrices
			// 
			this.pBasicPrices.Controls.Add(this.ceRecPriceWithVat);
			this.pBasicPrices.Controls.Add(this.ceBuyingPriceWithVat);
			this.pBasicPrices.Controls.Add(this.lBuyingPrice);
			this.pBasicPrices.Controls.Add(this.ceBuyingPrice);
			this.pBasicPrices.Controls.Add(this.lRecPrice);
			this.pBasicPrices.Controls.Add(this.ceRecPrice);
			this.pBasicPrices.Controls.Add(this.lEndPrice);
			this.pBasicPrices.Controls.Add(this.ceEndPriceWithVat);
			this.pBasicPrices.Controls.Add(this.ceEndPrice);
			this.pBasicPrices.Controls.Add(this.lblWithVat2);
			this.pBasicPrices.Controls.Add(this.lblWithoutVat2);
			this.pBasicPrices.Controls.Add(this.lblWithVat1);
			this.pBasicPrices.Controls.Add(this.lblWithoutVat1);
			this.pBasicPrices.Dock = System.Windows.Forms.DockStyle.Top;
			this.pBasicPrices.Location = new System.Drawing.Point(3, 28);
			this.pBasicPrices.Name = "pBasicPrices";
			this.pBasicPrices.Size = new System.Drawing.Size(768, 87);
			this.pBasicPrices.TabIndex = 19;
			// 
			// ceRecPriceWithVat
			// 
			this.ceRecPriceWithVat.AllowedCurrencySymbols = null;
			this.ceRecPriceWithVat.AutoUpdateInterval = 500;
			this.ceRecPriceWithVat.AutoUpdateValue = true;
			this.ceRecPriceWithVat.CurrencyFormat = "{0} Kč";
			this.ceRecPriceWithVat.CurrencyInputEnabled = false;
			this.ceRecPriceWithVat.ForeColor = System.Drawing.SystemColors.GrayText;
			this.ceRecPriceWithVat.IgnoreDecimalSeparator = false;
			this.ceRecPriceWithVat.Location = new System.Drawing.Point(275, 50);
			this.ceRecPriceWithVat.MaxLength = 20;
			this.ceRecPriceWithVat.MinusValueEnabled = false;
			this.ceRecPriceWithVat.Name = "ceRecPriceWithVat";
			this.ceRecPriceWithVat.NullString = "(nezadáno)";
			this.ceRecPriceWithVat.NumberFormat = "#,##0.00";
			this.ceRecPriceWithVat.SelectedCurrency = "";
			this.ceRecPriceWithVat.Size = new System.Drawing.Size(100, 21);
			this.ceRecPriceWithVat.TabIndex = 3;
			this.ceRecPriceWithVat.Text = "(nezadáno)       ";
			this.ceRecPriceWithVat.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.ceRecPriceWithVat.TruncateNumberFormat = "#,##0.";
			this.ceRecPriceWithVat.Value = -2147483648;
			this.ceRecPriceWithVat.OnValueChanged += new System.EventHandler(this.ceRecPriceWithVat_OnValueChanged);
			// 
			// ceBuyingPriceWithVat
			// 
			this.ceBuyingPriceWithVat.AllowedCurrencySymbols = null;
			this.ceBuyingPriceWithVat.AutoUpdateInterval = 500;
			this.ceBuyingPriceWithVat.AutoUpdateValue = true;
			this.ceBuyingPriceWithVat.CurrencyFormat = "{0} Kč";
			this.ceBuyingPriceWithVat.CurrencyInputEnabled = false;
			this.ceBuyingPriceWithVat.ForeColor = System.Drawing.SystemColors.GrayText;
			this.ceBuyingPriceWithVat.IgnoreDecimalSeparator = false;
			this.ceBuyingPriceWithVat.Location = new System.Drawing.Point(597, 24);
			this.ceBuyingPriceWithVat.MaxLength = 20;
			this.ceBuyingPriceWithVat.MinusValueEnabled = false;
			this.ceBuyingPriceWithVat.Name = "ceBuyingPriceWithVat";
			this.ceBuyingPriceWithVat.NullString = "(nezadáno)";
			this.ceBuyingPriceWithVat.NumberFormat = "#,##0.00";
			this.ceBuyingPriceWithVat.SelectedCurrency = "";
			this.ceBuyingPriceWithVat.Size = new System.Drawing.Size(100, 21);
			this.ceBuyingPriceWithVat.TabIndex = 5;
			this.ceBuyingPriceWithVat.Text = "(nezadáno)       ";
			this.ceBuyingPriceWithVat.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.ceBuyingPriceWithVat.TruncateNumberFormat = "#,##0.";
			this.ceBuyingPriceWithVat.Value = -2147483648;
			this.ceBuyingPriceWithVat.OnValueChanged += new System.EventHandler(this.ceBuyingPriceWithVat_OnValueChanged);
			// 
			// lBuyingPrice
			// 
			this.lBuyingPrice.AutoSize = true;
			this.lBuyingPrice.Location = new System.Drawing.Point(404, 27);
			this.lBuyingPrice.Name = "lBuyingPrice";
			this.lBuyingPrice.Size = new System.Drawing.Size(71, 13);
			this.lBuyingPrice.TabIndex = 5;
			this.lBuyingPrice.Text = "Nákupní cena";
			// 
			// ceBuyingPrice
			// 
			this.ceBuyingPrice.AllowedCurrencySymbols = null;
			this.ceBuyingPrice.AutoUpdateInterval = 500;
			this.ceBuyingPrice.AutoUpdateValue = true;
			this.ceBuyingPrice.CurrencyFormat = "{0} Kč";
			this.ceBuyingPrice.CurrencyInputEnabled = false;
			this.ceBuyingPrice.ForeColor = System.Drawing.SystemColors.GrayText;
			this.ceBuyingPrice.IgnoreDecimalSeparator = false;
			this.ceBuyingPrice.Location = new System.Drawing.Point(492, 24);
			this.ceBuyingPrice.MaxLength = 20;
			this.ceBuyingPrice.MinusValueEnabled = false;
			this.ceBuyingPrice.Name = "ceBuyingPrice";
			this.ceBuyingPrice.NullString = "(nezadáno)";
			this.ceBuyingPrice.NumberFormat = "#,##0.00";
			this.ceBuyingPrice.SelectedCurrency = "";
			this.ceBuyingPrice.Size = new System.Drawing.Size(100, 21);
			this.ceBuyingPrice.TabIndex = 4;
			this.ceBuyingPrice.Text = "(nezadáno)       ";
			this.ceBuyingPrice.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.ceBuyingPrice.TruncateNumberFormat = "#,##0.";
			this.ceBuyingPrice.Value = -2147483648;
			this.ceBuyingPrice.OnValueChanged += new System.EventHandler(this.ceBuyingPrice_OnValueChanged);
			// 
			// lRecPrice
			// 
			this.lRecPrice.AutoSize = true;
			this.lRecPrice.Location = new System.Drawing.Point(16, 53);
			this.lRecPrice.Name = "lRecPrice";
			this.lRecPrice.Size = new System.Drawing.Size(134, 13);
			this.lRecPrice.TabIndex = 3;
			this.lRecPrice.Text = "Doporučená koncová cena";
			// 
			// ceRecPrice
			// 
			this.ceRecPrice.AllowedCurrencySymbols = null;
			this.ceRecPrice.AutoUpdateInterval = 500;
			this.ceRecPrice.AutoUpdateValue = true;
			this.ceRecPrice.CurrencyFormat = "{0} Kč";
			this.ceRecPrice.CurrencyInputEnabled = false;
			this.ceRecPrice.ForeColor = System.Drawing.SystemColors.GrayText;
			this.ceRecPrice.IgnoreDecimalSeparator = false;
			this.ceRecPrice.Location = new System.Drawing.Point(169, 50);
			this.ceRecPrice.MaxLength = 20;
			this.ceRecPrice.MinusValueEnabled = false;
			this.ceRecPrice.Name = "ceRecPrice";
			this.ceRecPrice.NullString = "(nezadáno)";
			this.ceRecPrice.NumberFormat = "#,##0.00";
			this.ceRecPrice.SelectedCurrency = "";
			this.ceRecPrice.Size = new System.Drawing.Size(100, 21);
			this.ceRecPrice.TabIndex = 2;
			this.ceRecPrice.Text = "(nezadáno)       ";
			this.ceRecPrice.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.ceRecPrice.TruncateNumberFormat = "#,##0.";
			this.ceRecPrice.Value = -2147483648;
			this.ceRecPrice.OnValueChanged += new System.EventHandler(this.ceRecPrice_OnValueChanged);
			// 
			// lEndPrice
			// 
			this.lEndPrice.AutoSize = true;
			this.lEndPrice.Location = new System.Drawing.Point(16, 27);
			this.lEndPrice.Name = "lEndPrice";
			this.lEndPrice.Size = new System.Drawing.Size(74, 13);
			this.lEndPrice.TabIndex = 1;
			this.lEndPrice.Text = "Koncová cena";
			// 
			// ceEndPriceWithVat
			// 
			this.ceEndPriceWithVat.AllowedCurrencySymbols = null;
			this.ceEndPriceWithVat.AutoUpdateInterval = 500;
			this.ceEndPriceWithVat.AutoUpdateValue = true;
			this.ceEndPriceWithVat.CurrencyFormat = "{0} Kč";
			this.ceEndPriceWithVat.CurrencyInputEnabled = false;
			this.ceEndPriceWithVat.ForeColor = System.Drawing.SystemColors.GrayText;
			this.ceEndPriceWithVat.IgnoreDecimalSeparator = false;
			this.ceEndPriceWithVat.Location = new System.Drawing.Point(275, 24);
			this.ceEndPriceWithVat.MaxLength = 20;
			this.ceEndPriceWithVat.MinusValueEnabled = false;
			this.ceEndPriceWithVat.Name = "ceEndPriceWithVat";
			this.ceEndPriceWithVat.NullString = "(nezadáno)";
			this.ceEndPriceWithVat.NumberFormat = "#,##0.00";
			this.ceEndPriceWithVat.SelectedCurrency = "";
			this.ceEndPriceWithVat.Size = new System.Drawing.Size(100, 21);
			this.ceEndPriceWithVat.TabIndex = 1;
			this.ceEndPriceWithVat.Text = "(nezadáno)       ";
			this.ceEndPriceWithVat.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.ceEndPriceWithVat.TruncateNumberFormat = "#,##0.";
			this.ceEndPriceWithVat.Value = -2147483648;
			this.ceEndPriceWithVat.OnValueChanged += new System.EventHandler(this.ceEndPriceWithVat_OnValueChanged);
			// 
			// ceEndPrice
			// 
			this.ceEndPrice.AllowedCurrencySymbols = null;
			this.ceEndPrice.AutoUpdateInterval = 500;
			this.ceEndPrice.AutoUpdateValue = true;
			this.ceEndPrice.CurrencyFormat = "{0} Kč";
			this.ceEndPrice.CurrencyInputEnabled = false;
			this.ceEndPrice.ForeColor = System.Drawing.SystemColors.GrayText;
			this.ceEndPrice.IgnoreDecimalSeparator = false;
			this.ceEndPrice.Location = new System.Drawing.Point(169, 24);
			this.ceEndPrice.MaxLength = 20;
			this.ceEndPrice.MinusValueEnabled = false;
			this.ceEndPrice.Name = "ceEndPrice";
			this.ceEndPrice.NullString = "(nezadáno)";
			this.ceEndPrice.NumberFormat = "#,##0.00";
			this.ceEndPrice.SelectedCurrency = "";
			this.ceEndPrice.Size = new System.Drawing.Size(100, 21);
			this.ceEndPrice.TabIndex = 0;
			this.ceEndPrice.Text = "(nezadáno)       ";
			this.ceEndPrice.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.ceEndPrice.TruncateNumberFormat = "#,##0.";
			this.ceEndPrice.Value = -2147483648;
			this.ceEndPrice.OnValueChanged += new System.EventHandler(this.ceEndPrice_OnValueChanged);
			// 
			// lblWithVat2
			// 
			this.lblWithVat2.AutoSize = true;
			this.lblWithVat2.Location = new System.Drawing.Point(616, 7);
			this.lblWithVat2.Name = "lblWithVat2";
			this.lblWithVat2.Size = new System.Drawing.Size(49, 13);
			this.lblWithVat2.TabIndex = 10;
			this.lblWithVat2.Text = "with VAT";
			// 
			// lblWithoutVat2
			// 
			this.lblWithoutVat2.AutoSize = true;
			this.lblWithoutVat2.Location = new System.Drawing.Point(511, 7);
			this.lblWithoutVat2.Name = "lblWithoutVat2";
			this.lblWithoutVat2.Size = new System.Drawing.Size(65, 13);
			this.lblWithoutVat2.TabIndex = 9;
			this.lblWithoutVat2.Text = "without VAT";
			// 
			// lblWithVat1
			// 
			this.lblWithVat1.AutoSize = true;
			this.lblWithVat1.Location = new System.Drawing.Point(292, 7);
			this.lblWithVat1.Name = "lblWithVat1";
			this.lblWithVat1.Size = new System.Drawing.Size(49, 13);
			this.lblWithVat1.TabIndex = 8;
			this.lblWithVat1.Text = "with VAT";
			// 
			// lblWithoutVat1
			// 
			this.lblWithoutVat1.AutoSize = true;
			this.lblWithoutVat1.Location = new System.Drawing.Point(187, 7);
			this.lblWithoutVat1.Name = "lblWithoutVat1";
			this.lblWithoutVat1.Size = new System.Drawing.Size(65, 13);
			this.lblWithoutVat1.TabIndex = 8;
			this.lblWithoutVat1.Text = "without VAT";
			// 
			// tsPriceCurrency
			// 
			this.tsPriceCurrency.ImageScalingSize = new System.Drawing.Size(24, 24);
			this.tsPriceCurrency.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lblCurrency,
            this.cbCurrencies});
			this.tsPriceCurrency.Location = new System.Drawing.Point(3, 3);
			this.tsPriceCurrency.Name = "tsPriceCurrency";
			this.tsPriceCurrency.Size = new System.Drawing.Size(768, 25);
			this.tsPriceCurrency.TabIndex = 6;
			this.tsPriceCurrency.Text = "toolStrip4";
			// 
			// lblCurrency
			// 
			this.lblCurrency.Name = "lblCurrency";
			this.lblCurrency.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
			this.lblCurrency.Padding = new System.Windows.Forms.Padding(0, 0, 10, 0);
			this.lblCurrency.Size = new System.Drawing.Size(99, 22);
			this.lblCurrency.Text = "Ceny pro měnu";
			// 
			// cbCurrencies
			// 
			this.cbCurrencies.AutoSize = false;
			this.cbCurrencies.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbCurrencies.Name = "cbCurrencies";
			this.cbCurrencies.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
			this.cbCurrencies.Size = new System.Drawing.Size(160, 23);
			this.cbCurrencies.SelectedIndexChanged += new System.EventHandler(this.cbCurrencies_SelectedIndexChanged);
			this.cbCurrencies.Click += new System.EventHandler(this.cbCurrencies_Click);
			// 
			// panel23
			// 
			this.panel23.Controls.Add(this.rbAllPrice);
			this.panel23.Controls.Add(this.rbOnlyEndPrice);
			this.panel23.Controls.Add(this.lPrice);
			this.panel23.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel23.Location = new System.Drawing.Point(3, 555);
			this.panel23.Name = "panel23";
			this.panel23.Size = new System.Drawing.Size(768, 30);
			this.panel23.TabIndex = 17;
			// 
			// rbAllPrice
			// 
			this.rbAllPrice.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.rbAllPrice.AutoSize = true;
			this.rbAllPrice.Location = new System.Drawing.Point(606, 8);
			this.rbAllPrice.Name = "rbAllPrice";
			this.rbAllPrice.Size = new System.Drawing.Size(133, 17);
			this.rbAllPrice.TabIndex = 8;
			this.rbAllPrice.TabStop = true;
			this.rbAllPrice.Text = "Zobrazit všechny ceny";
			this.rbAllPrice.UseVisualStyleBackColor = true;
			this.rbAllPrice.Visible = false;
			this.rbAllPrice.CheckedChanged += new System.EventHandler(this.chbShowPrices_CheckedChanged);
			// 
			// rbOnlyEndPrice
			// 
			this.rbOnlyEndPrice.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.rbOnlyEndPrice.AutoSize = true;
			this.rbOnlyEndPrice.Location = new System.Drawing.Point(415, 8);
			this.rbOnlyEndPrice.Name = "rbOnlyEndPrice";
			this.rbOnlyEndPrice.Size = new System.Drawing.Size(171, 17);
			this.rbOnlyEndPrice.TabIndex = 7;
			this.rbOnlyEndPrice.TabStop = true;
			this.rbOnlyEndPrice.Text = "Zobrazit pouze koncovou cenu";
			this.rbOnlyEndPrice.UseVisualStyleBackColor = true;
			this.rbOnlyEndPrice.Visible = false;
			this.rbOnlyEndPrice.CheckedChanged += new System.EventHandler(this.rbOnlyEndPrice_CheckedChanged);
			// 
			// lPrice
			// 
			this.lPrice.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lPrice.AutoSize = true;
			this.lPrice.Location = new System.Drawing.Point(3, 10);
			this.lPrice.Name = "lPrice";
			this.lPrice.Size = new System.Drawing.Size(35, 13);
			this.lPrice.TabIndex = 0;
			this.lPrice.Text = "label5";
			this.lPrice.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.lPrice.Visible = false;
			// 
			// tpDescription
			// 
			this.tpDescription.Controls.Add(this.panel6);
			this.tpDescription.Location = new System.Drawing.Point(4, 40);
			this.tpDescription.Name = "tpDescription";
			this.tpDescription.Padding = new System.Windows.Forms.Padding(3);
			this.tpDescription.Size = new System.Drawing.Size(774, 588);
			this.tpDescription.TabIndex = 3;
			this.tpDescription.Text = "Popis";
			this.tpDescription.UseVisualStyleBackColor = true;
			// 
			// panel6
			// 
			this.panel6.Controls.Add(this.splitter1);
			this.panel6.Controls.Add(this.panel21);
			this.panel6.Controls.Add(this.panelDescription);
			this.panel6.Controls.Add(this.panel22);
			this.panel6.Controls.Add(this.label3);
			this.panel6.Controls.Add(this.label2);
			this.panel6.Controls.Add(this.label1);
			this.panel6.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel6.Location = new System.Drawing.Point(3, 3);
			this.panel6.Name = "panel6";
			this.panel6.Padding = new System.Windows.Forms.Padding(5, 5, 5, 0);
			this.panel6.Size = new System.Drawing.Size(768, 582);
			this.panel6.TabIndex = 1;
			// 
			// splitter1
			// 
			this.splitter1.BackColor = System.Drawing.SystemColors.ScrollBar;
			this.splitter1.Dock = System.Windows.Forms.DockStyle.Top;
			this.splitter1.Location = new System.Drawing.Point(5, 185);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(758, 4);
			this.splitter1.TabIndex = 1;
			this.splitter1.TabStop = false;
			// 
			// panel21
			// 
			this.panel21.Controls.Add(this.panelEnhDescription);
			this.panel21.Controls.Add(this.panel19);
			this.panel21.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel21.Location = new System.Drawing.Point(5, 185);
			this.panel21.Name = "panel21";
			this.panel21.Size = new System.Drawing.Size(758, 397);
			this.panel21.TabIndex = 122;
			this.panel21.Paint += new System.Windows.Forms.PaintEventHandler(this.panel21_Paint);
			// 
			// panelEnhDescription
			// 
			this.panelEnhDescription.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelEnhDescription.Location = new System.Drawing.Point(0, 27);
			this.panelEnhDescription.Name = "panelEnhDescription";
			this.panelEnhDescription.Size = new System.Drawing.Size(758, 370);
			this.panelEnhDescription.TabIndex = 122;
			// 
			// panel19
			// 
			this.panel19.Controls.Add(this.ulEnhancedDescription);
			this.panel19.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel19.Location = new System.Drawing.Point(0, 0);
			this.panel19.Name = "panel19";
			this.panel19.Size = new System.Drawing.Size(758, 27);
			this.panel19.TabIndex = 121;
			// 
			// ulEnhancedDescription
			// 
			this.ulEnhancedDescription.AutoSize = true;
			this.ulEnhancedDescription.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.ulEnhancedDescription.Location = new System.Drawing.Point(3, 11);
			this.ulEnhancedDescription.Name = "ulEnhancedDescription";
			this.ulEnhancedDescription.Size = new System.Drawing.Size(96, 13);
			this.ulEnhancedDescription.TabIndex = 117;
			this.ulEnhancedDescription.Text = "Rozsireny popis";
			// 
			// panelDescription
			// 
			this.panelDescription.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelDescription.Location = new System.Drawing.Point(5, 42);
			this.panelDescription.Name = "panelDescription";
			this.panelDescription.Size = new System.Drawing.Size(758, 143);
			this.panelDescription.TabIndex = 120;
			// 
			// panel22
			// 
			this.panel22.Controls.Add(this.ulDescription);
			this.panel22.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel22.Location = new System.Drawing.Point(5, 14);
			this.panel22.Name = "panel22";
			this.panel22.Size = new System.Drawing.Size(758, 28);
			this.panel22.TabIndex = 120;
			// 
			// ulDescription
			// 
			this.ulDescription.AutoSize = true;
			this.ulDescription.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.ulDescription.Location = new System.Drawing.Point(3, 275);
			this.ulDescription.Name = "ulDescription";
			this.ulDescription.Size = new System.Drawing.Size(37, 13);
			this.ulDescription.TabIndex = 0;
			this.ulDescription.Text = "Popis";
			// 
			// label3
			// 
			this.label3.Dock = System.Windows.Forms.DockStyle.Top;
			this.label3.Location = new System.Drawing.Point(5, 11);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(758, 3);
			this.label3.TabIndex = 117;
			// 
			// label2
			// 
			this.label2.Dock = System.Windows.Forms.DockStyle.Top;
			this.label2.Location = new System.Drawing.Point(5, 8);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(758, 3);
			this.label2.TabIndex = 115;
			this.label2.Click += new System.EventHandler(this.label2_Click);
			// 
			// label1
			// 
			this.label1.Dock = System.Windows.Forms.DockStyle.Top;
			this.label1.Location = new System.Drawing.Point(5, 5);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(758, 3);
			this.label1.TabIndex = 114;
			// 
			// tabSEO
			// 
			this.tabSEO.Controls.Add(this.panel8);
			this.tabSEO.Controls.Add(this.panelSEO3);
			this.tabSEO.Location = new System.Drawing.Point(4, 40);
			this.tabSEO.Name = "tabSEO";
			this.tabSEO.Padding = new System.Windows.Forms.Padding(3);
			this.tabSEO.Size = new System.Drawing.Size(774, 588);
			this.tabSEO.TabIndex = 9;
			this.tabSEO.Text = "SEO";
			this.tabSEO.UseVisualStyleBackColor = true;
			// 
			// panel8
			// 
			this.panel8.Controls.Add(this.panelSEO2);
			this.panel8.Controls.Add(this.panelSEO1);
			this.panel8.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel8.Location = new System.Drawing.Point(3, 3);
			this.panel8.Name = "panel8";
			this.panel8.Size = new System.Drawing.Size(524, 582);
			this.panel8.TabIndex = 18;
			// 
			// panelSEO2
			// 
			this.panelSEO2.Controls.Add(this.tbPageDescription);
			this.panelSEO2.Controls.Add(this.tbTitle);
			this.panelSEO2.Controls.Add(this.chbTitleEnabled);
			this.panelSEO2.Controls.Add(this.underlineLabel2);
			this.panelSEO2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelSEO2.Location = new System.Drawing.Point(0, 235);
			this.panelSEO2.Name = "panelSEO2";
			this.panelSEO2.Padding = new System.Windows.Forms.Padding(0, 0, 10, 0);
			this.panelSEO2.Size = new System.Drawing.Size(524, 347);
			this.panelSEO2.TabIndex = 17;
			// 
			// tbPageDescription
			// 
			this.tbPageDescription.AcceptsReturn = true;
			this.tbPageDescription.AcceptsTab = true;
			this.tbPageDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.tbPageDescription.ClearButtonVisible = false;
			this.tbPageDescription.ClearOnBack = false;
			this.tbPageDescription.EmptyText = "";
			this.tbPageDescription.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.tbPageDescription.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Top;
			this.tbPageDescription.LabelSpacing = 8;
			this.tbPageDescription.LabelText = "Popis stránky";
			this.tbPageDescription.Location = new System.Drawing.Point(18, 146);
			this.tbPageDescription.MaxLength = 250;
			this.tbPageDescription.Multiline = true;
			this.tbPageDescription.Name = "tbPageDescription";
			this.tbPageDescription.Size = new System.Drawing.Size(496, 198);
			this.tbPageDescription.TabIndex = 15;
			this.tbPageDescription.TextChanged += new System.EventHandler(this.TextBoxTextChanged);
			this.tbPageDescription.Leave += new System.EventHandler(this.tbPageDescription_Leave);
			// 
			// tbTitle
			// 
			this.tbTitle.AcceptsReturn = true;
			this.tbTitle.AcceptsTab = true;
			this.tbTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.tbTitle.ClearButtonVisible = false;
			this.tbTitle.ClearOnBack = false;
			this.tbTitle.EmptyText = "";
			this.tbTitle.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.tbTitle.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
			this.tbTitle.LabelSpacing = 8;
			this.tbTitle.LabelText = "Vlastní titulek";
			this.tbTitle.Location = new System.Drawing.Point(87, 66);
			this.tbTitle.MaxLength = 250;
			this.tbTitle.Name = "tbTitle";
			this.tbTitle.Size = new System.Drawing.Size(427, 21);
			this.tbTitle.TabIndex = 4;
			this.tbTitle.TextChanged += new System.EventHandler(this.TextBoxTextChanged);
			this.tbTitle.Leave += new System.EventHandler(this.tbTitle_Leave);
			// 
			// chbTitleEnabled
			// 
			this.chbTitleEnabled.AutoSize = true;
			this.chbTitleEnabled.Location = new System.Drawing.Point(15, 29);
			this.chbTitleEnabled.Name = "chbTitleEnabled";
			this.chbTitleEnabled.Size = new System.Drawing.Size(234, 17);
			this.chbTitleEnabled.TabIndex = 3;
			this.chbTitleEnabled.Text = "Požít jiný titulek stránky než název výrobku";
			this.chbTitleEnabled.UseVisualStyleBackColor = true;
			this.chbTitleEnabled.CheckedChanged += new System.EventHandler(this.checkBox2_CheckedChanged);
			// 
			// underlineLabel2
			// 
			this.underlineLabel2.Dock = System.Windows.Forms.DockStyle.Top;
			this.underlineLabel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
			this.underlineLabel2.GradientEndColor = System.Drawing.Color.Transparent;
			this.underlineLabel2.GradientHeight = 1;
			this.underlineLabel2.GradientLength = 80;
			this.underlineLabel2.GradientStartColor = System.Drawing.SystemColors.ControlDarkDark;
			this.underlineLabel2.LineStartLeft = 0;
			this.underlineLabel2.LineStartTop = 14;
			this.underlineLabel2.Location = new System.Drawing.Point(0, 0);
		}
	}
}
