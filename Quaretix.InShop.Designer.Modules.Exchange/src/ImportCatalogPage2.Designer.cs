using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.Designer.GUI.Components;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
    partial class ImportCatalogPage2
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private Label lblTitle;
        private RadioButton rbImportAllData;
        private RadioButton rbImportOnlyData;
        private RadioButton rbSettingForEach;
        private Button btnMappings;
        private Label label1;
        private ComboBox cbImportType;
        private CheckBox chkRemoveOldItems;
        private Panel panelCommonSetting;
        private Panel panelIndividualSetting;
        private Label lblIndividualSettings;
        private CheckBox chkAllowMissingKeys;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem tsMapLanguages;
        private ToolStripMenuItem tsMapCurrencies;
        private ToolStripMenuItem tsMapPriceLists;
        private ToolStripMenuItem tsMapCountries;
        private ToolStripMenuItem tsMapVATRates;
        private ComboBox cbOldPropertiesMode;
        private ComboBox cbOldPricesMode;
        private ComboBox cbOldLangAttrsMode;
        private Label lblOldProperties;
        private Label lblOldPrices;
        private Label lblOldLangAttrs;
        private ComboBox cbOldStoreroomStatesMode;
        private Label lblOldStoreroomStates;
        private ToolStripMenuItem tsMapStorerooms;
        private AVGradientPanel pnlGradient;
        private UnderlineLabel lblCodebookName;        
        private PKHoverButton btnShowDetail;
        private Label label2;
        private Label label3;
        private Button btnMappingOfMissing;
        private Label lblMapMissingWarning;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblTitle = new System.Windows.Forms.Label();
            this.rbImportAllData = new System.Windows.Forms.RadioButton();
            this.rbImportOnlyData = new System.Windows.Forms.RadioButton();
            this.rbSettingForEach = new System.Windows.Forms.RadioButton();
            this.btnMappings = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.cbImportType = new System.Windows.Forms.ComboBox();
            this.chkRemoveOldItems = new System.Windows.Forms.CheckBox();
            this.panelCommonSetting = new System.Windows.Forms.Panel();
            this.cbOldStoreroomStatesMode = new System.Windows.Forms.ComboBox();
            this.cbOldPropertiesMode = new System.Windows.Forms.ComboBox();
            this.cbOldPricesMode = new System.Windows.Forms.ComboBox();
            this.lblOldStoreroomStates = new System.Windows.Forms.Label();
            this.cbOldLangAttrsMode = new System.Windows.Forms.ComboBox();
            this.lblOldProperties = new System.Windows.Forms.Label();
            this.lblOldPrices = new System.Windows.Forms.Label();
            this.lblOldLangAttrs = new System.Windows.Forms.Label();
            this.chkAllowMissingKeys = new System.Windows.Forms.CheckBox();
            this.panelIndividualSetting = new System.Windows.Forms.Panel();
            this.lblIndividualSettings = new System.Windows.Forms.Label();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsMapLanguages = new Quaretix.InShop.Designer.GUI.Components.PKToolStripMenuItem();
            this.tsMapCurrencies = new Quaretix.InShop.Designer.GUI.Components.PKToolStripMenuItem();
            this.tsMapCountries = new Quaretix.InShop.Designer.GUI.Components.PKToolStripMenuItem();
            this.tsMapPriceLists = new Quaretix.InShop.Designer.GUI.Components.PKToolStripMenuItem();
            this.tsMapVATRates = new Quaretix.InShop.Designer.GUI.Components.PKToolStripMenuItem();
            this.tsMapStorerooms = new Quaretix.InShop.Designer.GUI.Components.PKToolStripMenuItem();
            this.pnlGradient = new Quaretix.InShop.Designer.GUI.Components.AVGradientPanel();
            this.lblCodebookName = new Quaretix.InShop.Designer.GUI.Components.UnderlineLabel();
            this.btnShowDetail = new Quaretix.InShop.Designer.GUI.Components.PKHoverButton();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.btnMappingOfMissing = new System.Windows.Forms.Button();
            this.lblMapMissingWarning = new System.Windows.Forms.Label();
            this.panelCommonSetting.SuspendLayout();
            this.panelIndividualSetting.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.pnlGradient.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.BackColor = System.Drawing.Color.Transparent;
            this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblTitle.Location = new System.Drawing.Point(18, 0);
            this.lblTitle.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(287, 26);
            this.lblTitle.TabIndex = 34;
            this.lblTitle.Text = "Zvolte způsob importu dat";
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // rbImportAllData
            // 
            this.rbImportAllData.AutoSize = true;
            this.rbImportAllData.Location = new System.Drawing.Point(18, 60);
            this.rbImportAllData.Name = "rbImportAllData";
            this.rbImportAllData.Size = new System.Drawing.Size(337, 24);
            this.rbImportAllData.TabIndex = 35;
            this.rbImportAllData.TabStop = true;
            this.rbImportAllData.Text = "Importovat vše včetně základních seznamů";
            this.rbImportAllData.UseVisualStyleBackColor = true;
            this.rbImportAllData.CheckedChanged += new System.EventHandler(this.rbImportAllData_CheckedChanged);
            // 
            // rbImportOnlyData
            // 
            this.rbImportOnlyData.AutoSize = true;
            this.rbImportOnlyData.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.rbImportOnlyData.Location = new System.Drawing.Point(18, 128);
            this.rbImportOnlyData.Name = "rbImportOnlyData";
            this.rbImportOnlyData.Size = new System.Drawing.Size(369, 24);
            this.rbImportOnlyData.TabIndex = 35;
            this.rbImportOnlyData.TabStop = true;
            this.rbImportOnlyData.Text = "Importovat jen katalog bez základních seznamů";
            this.rbImportOnlyData.UseVisualStyleBackColor = true;
            this.rbImportOnlyData.CheckedChanged += new System.EventHandler(this.rbImportAllData_CheckedChanged);
            // 
            // rbSettingForEach
            // 
            this.rbSettingForEach.AutoSize = true;
            this.rbSettingForEach.Location = new System.Drawing.Point(14, 200);
            this.rbSettingForEach.Name = "rbSettingForEach";
            this.rbSettingForEach.Size = new System.Drawing.Size(362, 24);
            this.rbSettingForEach.TabIndex = 35;
            this.rbSettingForEach.TabStop = true;
            this.rbSettingForEach.Text = "Detailní nastavení pro každý seznam / druh dat";
            this.rbSettingForEach.UseVisualStyleBackColor = true;
            this.rbSettingForEach.CheckedChanged += new System.EventHandler(this.rbImportAllData_CheckedChanged);
            // 
            // btnMappings
            // 
            this.btnMappings.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnMappings.Image = global::Quaretix.InShop.Designer.Modules.Exchange.Properties.Resources.arrow_down_8x8;
            this.btnMappings.Location = new System.Drawing.Point(512, 121);
            this.btnMappings.Name = "btnMappings";
            this.btnMappings.Size = new System.Drawing.Size(179, 37);
            this.btnMappings.TabIndex = 36;
            this.btnMappings.Text = "Mapovat seznamy";
            this.btnMappings.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnMappings.UseVisualStyleBackColor = true;
            this.btnMappings.Visible = false;
            this.btnMappings.Click += new System.EventHandler(this.btnMappings_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(0, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(120, 20);
            this.label1.TabIndex = 38;
            this.label1.Text = "Způsob importu";
            // 
            // cbImportType
            // 
            this.cbImportType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbImportType.FormattingEnabled = true;
            this.cbImportType.Items.AddRange(new object[] {
            "Jen přidat nové položky",
            "Jen opravit existující položky",
            "Přidat nové a opravit existující"});
            this.cbImportType.Location = new System.Drawing.Point(137, 12);
            this.cbImportType.Name = "cbImportType";
            this.cbImportType.Size = new System.Drawing.Size(530, 28);
            this.cbImportType.TabIndex = 39;
            this.cbImportType.SelectedIndexChanged += new System.EventHandler(this.cbImportType_SelectedIndexChanged);
            this.cbImportType.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.cbImportType_Format);
            // 
            // chkRemoveOldItems
            // 
            this.chkRemoveOldItems.AutoSize = true;
            this.chkRemoveOldItems.Location = new System.Drawing.Point(22, 52);
            this.chkRemoveOldItems.Name = "chkRemoveOldItems";
            this.chkRemoveOldItems.Size = new System.Drawing.Size(445, 24);
            this.chkRemoveOldItems.TabIndex = 40;
            this.chkRemoveOldItems.Text = "Odstranit položky nevyskytující se v importovaném souboru";
            this.chkRemoveOldItems.UseVisualStyleBackColor = true;
            this.chkRemoveOldItems.CheckedChanged += new System.EventHandler(this.chkRemoveOldItems_CheckedChanged);
            // 
            // panelCommonSetting
            // 
            this.panelCommonSetting.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelCommonSetting.Controls.Add(this.btnShowDetail);
            this.panelCommonSetting.Controls.Add(this.cbOldStoreroomStatesMode);
            this.panelCommonSetting.Controls.Add(this.cbOldPropertiesMode);
            this.panelCommonSetting.Controls.Add(this.cbOldPricesMode);
            this.panelCommonSetting.Controls.Add(this.lblOldStoreroomStates);
            this.panelCommonSetting.Controls.Add(this.cbOldLangAttrsMode);
            this.panelCommonSetting.Controls.Add(this.lblOldProperties);
            this.panelCommonSetting.Controls.Add(this.lblOldPrices);
            this.panelCommonSetting.Controls.Add(this.lblOldLangAttrs);
            this.panelCommonSetting.Controls.Add(this.chkAllowMissingKeys);
            this.panelCommonSetting.Controls.Add(this.chkRemoveOldItems);
            this.panelCommonSetting.Controls.Add(this.cbImportType);
            this.panelCommonSetting.Controls.Add(this.label1);
            this.panelCommonSetting.Location = new System.Drawing.Point(24, 279);
            this.panelCommonSetting.Name = "panelCommonSetting";
            this.panelCommonSetting.Size = new System.Drawing.Size(668, 271);
            this.panelCommonSetting.TabIndex = 42;
            // 
            // cbOldStoreroomStatesMode
            // 
            this.cbOldStoreroomStatesMode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbOldStoreroomStatesMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbOldStoreroomStatesMode.FormattingEnabled = true;
            this.cbOldStoreroomStatesMode.Items.AddRange(new object[] {
            "Ponechat vše",
            "Ponechat nenamapované vlastnosti",
            "Odstranit vše"});
            this.cbOldStoreroomStatesMode.Location = new System.Drawing.Point(270, 189);
            this.cbOldStoreroomStatesMode.Name = "cbOldStoreroomStatesMode";
            this.cbOldStoreroomStatesMode.Size = new System.Drawing.Size(395, 28);
            this.cbOldStoreroomStatesMode.TabIndex = 45;
            this.cbOldStoreroomStatesMode.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.cbOldStoreroomStatesMode_Format);
            // 
            // cbOldPropertiesMode
            // 
            this.cbOldPropertiesMode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbOldPropertiesMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbOldPropertiesMode.FormattingEnabled = true;
            this.cbOldPropertiesMode.Items.AddRange(new object[] {
            "Ponechat vše",
            "Ponechat nenamapované vlastnosti",
            "Odstranit vše"});
            this.cbOldPropertiesMode.Location = new System.Drawing.Point(270, 158);
            this.cbOldPropertiesMode.Name = "cbOldPropertiesMode";
            this.cbOldPropertiesMode.Size = new System.Drawing.Size(395, 28);
            this.cbOldPropertiesMode.TabIndex = 45;
            this.cbOldPropertiesMode.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.cbOldPropertiesMode_Format);
            // 
            // cbOldPricesMode
            // 
            this.cbOldPricesMode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbOldPricesMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbOldPricesMode.FormattingEnabled = true;
            this.cbOldPricesMode.Items.AddRange(new object[] {
            "Ponechat vše",
            "Ponechat všechny nenamapované ceníky a měny",
            "Odstranit vše"});
            this.cbOldPricesMode.Location = new System.Drawing.Point(270, 128);
            this.cbOldPricesMode.Name = "cbOldPricesMode";
            this.cbOldPricesMode.Size = new System.Drawing.Size(395, 28);
            this.cbOldPricesMode.TabIndex = 46;
            this.cbOldPricesMode.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.cbOldPricesMode_Format);
            // 
            // lblOldStoreroomStates
            // 
            this.lblOldStoreroomStates.AutoSize = true;
            this.lblOldStoreroomStates.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.875F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblOldStoreroomStates.Location = new System.Drawing.Point(18, 192);
            this.lblOldStoreroomStates.Name = "lblOldStoreroomStates";
            this.lblOldStoreroomStates.Size = new System.Drawing.Size(188, 20);
            this.lblOldStoreroomStates.TabIndex = 42;
            this.lblOldStoreroomStates.Text = "Nadbytečné stavy skladů:";
            // 
            // cbOldLangAttrsMode
            // 
            this.cbOldLangAttrsMode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbOldLangAttrsMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbOldLangAttrsMode.FormattingEnabled = true;
            this.cbOldLangAttrsMode.Items.AddRange(new object[] {
            "Ponechat vše",
            "Ponechat jen nenamapované jazyky",
            "Odstranit vše"});
            this.cbOldLangAttrsMode.Location = new System.Drawing.Point(270, 97);
            this.cbOldLangAttrsMode.Name = "cbOldLangAttrsMode";
            this.cbOldLangAttrsMode.Size = new System.Drawing.Size(395, 28);
            this.cbOldLangAttrsMode.TabIndex = 47;
            this.cbOldLangAttrsMode.SelectedIndexChanged += new System.EventHandler(this.cbOldLangAttrsMode_SelectedIndexChanged);
            this.cbOldLangAttrsMode.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.cbOldLangAttrsMode_Format);
            // 
            // lblOldProperties
            // 
            this.lblOldProperties.AutoSize = true;
            this.lblOldProperties.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.875F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblOldProperties.Location = new System.Drawing.Point(18, 162);
            this.lblOldProperties.Name = "lblOldProperties";
            this.lblOldProperties.Size = new System.Drawing.Size(209, 20);
            this.lblOldProperties.TabIndex = 42;
            this.lblOldProperties.Text = "Nadbytečné vlastnosti zboží:";
            // 
            // lblOldPrices
            // 
            this.lblOldPrices.AutoSize = true;
            this.lblOldPrices.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.875F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblOldPrices.Location = new System.Drawing.Point(18, 131);
            this.lblOldPrices.Name = "lblOldPrices";
            this.lblOldPrices.Size = new System.Drawing.Size(135, 20);
            this.lblOldPrices.TabIndex = 43;
            this.lblOldPrices.Text = "Nadbytečné ceny:";
            // 
            // lblOldLangAttrs
            // 
            this.lblOldLangAttrs.AutoSize = true;
            this.lblOldLangAttrs.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.875F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblOldLangAttrs.Location = new System.Drawing.Point(18, 98);
            this.lblOldLangAttrs.Name = "lblOldLangAttrs";
            this.lblOldLangAttrs.Size = new System.Drawing.Size(218, 20);
            this.lblOldLangAttrs.TabIndex = 44;
            this.lblOldLangAttrs.Text = "Nadbytečné jazykové atributy:";
            // 
            // chkAllowMissingKeys
            // 
            this.chkAllowMissingKeys.AutoSize = true;
            this.chkAllowMissingKeys.Location = new System.Drawing.Point(22, 242);
            this.chkAllowMissingKeys.Name = "chkAllowMissingKeys";
            this.chkAllowMissingKeys.Size = new System.Drawing.Size(640, 24);
            this.chkAllowMissingKeys.TabIndex = 41;
            this.chkAllowMissingKeys.Text = "Povolit import produktů (kategorií,...) odkazujících se na chybějící jazyk (ceník" +
    ", měnu, ...)";
            this.chkAllowMissingKeys.UseVisualStyleBackColor = true;
            // 
            // panelIndividualSetting
            // 
            this.panelIndividualSetting.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelIndividualSetting.Controls.Add(this.lblIndividualSettings);
            this.panelIndividualSetting.Location = new System.Drawing.Point(15, 277);
            this.panelIndividualSetting.Name = "panelIndividualSetting";
            this.panelIndividualSetting.Size = new System.Drawing.Size(677, 188);
            this.panelIndividualSetting.TabIndex = 43;
            // 
            // lblIndividualSettings
            // 
            this.lblIndividualSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblIndividualSettings.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblIndividualSettings.Location = new System.Drawing.Point(27, 28);
            this.lblIndividualSettings.Name = "lblIndividualSettings";
            this.lblIndividualSettings.Size = new System.Drawing.Size(623, 91);
            this.lblIndividualSettings.TabIndex = 0;
            this.lblIndividualSettings.Text = "K nastavení pro jednotlivé seznamy dat přejděte k dalšímu kroku.";
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsMapLanguages,
            this.tsMapCurrencies,
            this.tsMapCountries,
            this.tsMapPriceLists,
            this.tsMapVATRates,
            this.tsMapStorerooms});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(173, 184);
            this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            // 
            // tsMapLanguages
            // 
            this.tsMapLanguages.Name = "tsMapLanguages";
            this.tsMapLanguages.Size = new System.Drawing.Size(172, 30);
            this.tsMapLanguages.Text = "Jazyky";
            this.tsMapLanguages.Click += new System.EventHandler(this.tsMapLanguages_Click);
            // 
            // tsMapCurrencies
            // 
            this.tsMapCurrencies.Name = "tsMapCurrencies";
            this.tsMapCurrencies.Size = new System.Drawing.Size(172, 30);
            this.tsMapCurrencies.Text = "Měny";
            this.tsMapCurrencies.Click += new System.EventHandler(this.tsMapCurrencies_Click);
            // 
            // tsMapCountries
            // 
            this.tsMapCountries.Name = "tsMapCountries";
            this.tsMapCountries.Size = new System.Drawing.Size(172, 30);
            this.tsMapCountries.Text = "Země";
            this.tsMapCountries.Click += new System.EventHandler(this.tsMapCountries_Click);
            // 
            // tsMapPriceLists
            // 
            this.tsMapPriceLists.Name = "tsMapPriceLists";
            this.tsMapPriceLists.Size = new System.Drawing.Size(172, 30);
            this.tsMapPriceLists.Text = "Ceníky";
            this.tsMapPriceLists.Click += new System.EventHandler(this.tsMapPriceLists_Click);
            // 
            // tsMapVATRates
            // 
            this.tsMapVATRates.Name = "tsMapVATRates";
            this.tsMapVATRates.Size = new System.Drawing.Size(172, 30);
            this.tsMapVATRates.Text = "Sazby DPH";
            this.tsMapVATRates.Click += new System.EventHandler(this.tsMapVATRates_Click);
            // 
            // tsMapStorerooms
            // 
            this.tsMapStorerooms.Name = "tsMapStorerooms";
            this.tsMapStorerooms.Size = new System.Drawing.Size(172, 30);
            this.tsMapStorerooms.Text = "Sklady";
            this.tsMapStorerooms.Click += new System.EventHandler(this.tsMapStorerooms_Click);
            // 
            // pnlGradient
            // 
            this.pnlGradient.BackgroundImageAlign = Quaretix.InShop.Designer.GUI.Components.ImageAlign.None;
            this.pnlGradient.BackgroundImageEnabled = false;
            this.pnlGradient.ColorGradientEnd = System.Drawing.SystemColors.ControlLight;
            this.pnlGradient.ColorGradientStart = System.Drawing.SystemColors.ControlLightLight;
            this.pnlGradient.Controls.Add(this.lblCodebookName);
            this.pnlGradient.DoubleBufferedEnabled = true;
            this.pnlGradient.DrawBottomLine = false;
            this.pnlGradient.DrawGradient = true;
            this.pnlGradient.DrawLeftLine = false;
            this.pnlGradient.DrawRightLine = false;
            this.pnlGradient.DrawTopLine = false;
            this.pnlGradient.FrameBottomColor = System.Drawing.Color.Gray;
            this.pnlGradient.FrameLeftColor = System.Drawing.Color.Gray;
            this.pnlGradient.FrameRightColor = System.Drawing.Color.Gray;
            this.pnlGradient.FrameTopColor = System.Drawing.Color.Gray;
            this.pnlGradient.GradientAngle = 0F;
            this.pnlGradient.HorizontalStringAlignment = System.Drawing.StringAlignment.Center;
            this.pnlGradient.Image = null;
            this.pnlGradient.ImageXPos = 4;
            this.pnlGradient.ImageYPos = 3;
            this.pnlGradient.InnerMargin = new System.Windows.Forms.Padding(0);
            this.pnlGradient.Location = new System.Drawing.Point(18, 242);
            this.pnlGradient.Name = "pnlGradient";
            this.pnlGradient.Resizable = false;
            this.pnlGradient.Size = new System.Drawing.Size(726, 31);
            this.pnlGradient.TabIndex = 44;
            this.pnlGradient.TextMargin = new System.Windows.Forms.Padding(0);
            this.pnlGradient.ThemesEnabled = true;
            this.pnlGradient.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
            // 
            // lblCodebookName
            // 
            this.lblCodebookName.BackColor = System.Drawing.Color.Transparent;
            this.lblCodebookName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblCodebookName.GradientEndColor = System.Drawing.Color.White;
            this.lblCodebookName.GradientHeight = 0;
            this.lblCodebookName.GradientLength = 80;
            this.lblCodebookName.GradientStartColor = System.Drawing.SystemColors.ActiveBorder;
            this.lblCodebookName.LineStartLeft = 0;
            this.lblCodebookName.LineStartTop = 30;
            this.lblCodebookName.Location = new System.Drawing.Point(7, 4);
            this.lblCodebookName.Margin = new System.Windows.Forms.Padding(3, 0, 2, 0);
            this.lblCodebookName.Name = "lblCodebookName";
            this.lblCodebookName.Size = new System.Drawing.Size(575, 32);
            this.lblCodebookName.TabIndex = 0;
            this.lblCodebookName.Text = "Možnosti";
            // 
            // btnShowDetail
            // 
            this.btnShowDetail.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnShowDetail.Image = global::Quaretix.InShop.Designer.Modules.Exchange.Properties.Resources.arrow_up_8x8;
            this.btnShowDetail.Location = new System.Drawing.Point(556, 53);
            this.btnShowDetail.Name = "btnShowDetail";
            this.btnShowDetail.Size = new System.Drawing.Size(109, 34);
            this.btnShowDetail.TabIndex = 48;
            this.btnShowDetail.Text = "Méně";
            this.btnShowDetail.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnShowDetail.Click += new System.EventHandler(this.btnShowDetail_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.875F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.label2.ForeColor = System.Drawing.SystemColors.GrayText;
            this.label2.Location = new System.Drawing.Point(56, 90);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(253, 20);
            this.label2.TabIndex = 45;
            this.label2.Text = "Doporučeno při importu \"tak jak je\"";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.875F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.label3.ForeColor = System.Drawing.SystemColors.GrayText;
            this.label3.Location = new System.Drawing.Point(56, 161);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(609, 20);
            this.label3.TabIndex = 45;
            this.label3.Text = "Použijte při importu jen některých jazyků, nebo cen jen v některých cenících či m" +
    "ěnách";
            // 
            // btnMappingOfMissing
            // 
            this.btnMappingOfMissing.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnMappingOfMissing.Image = global::Quaretix.InShop.Designer.Modules.Exchange.Properties.Resources.arrow_down_8x8;
            this.btnMappingOfMissing.Location = new System.Drawing.Point(446, 54);
            this.btnMappingOfMissing.Name = "btnMappingOfMissing";
            this.btnMappingOfMissing.Size = new System.Drawing.Size(245, 37);
            this.btnMappingOfMissing.TabIndex = 36;
            this.btnMappingOfMissing.Text = "Mapovat chybějící seznamy";
            this.btnMappingOfMissing.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnMappingOfMissing.UseVisualStyleBackColor = true;
            this.btnMappingOfMissing.Visible = false;
            this.btnMappingOfMissing.Click += new System.EventHandler(this.btnMappingOfMissing_Click);
            // 
            // lblMapMissingWarning
            // 
            this.lblMapMissingWarning.AutoSize = true;
            this.lblMapMissingWarning.ForeColor = System.Drawing.Color.Coral;
            this.lblMapMissingWarning.Location = new System.Drawing.Point(354, 91);
            this.lblMapMissingWarning.Name = "lblMapMissingWarning";
            this.lblMapMissingWarning.Size = new System.Drawing.Size(311, 20);
            this.lblMapMissingWarning.TabIndex = 45;
            this.lblMapMissingWarning.Text = "Chybějící seznamy je zapotřebí namapovat!";
            this.lblMapMissingWarning.Visible = false;
            // 
            // ImportCatalogPage2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label3);
            this.Controls.Add(this.lblMapMissingWarning);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.btnMappingOfMissing);
            this.Controls.Add(this.btnMappings);
            this.Controls.Add(this.rbSettingForEach);
            this.Controls.Add(this.rbImportOnlyData);
            this.Controls.Add(this.rbImportAllData);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.pnlGradient);
            this.Controls.Add(this.panelCommonSetting);
            this.Controls.Add(this.panelIndividualSetting);
            this.Name = "ImportCatalogPage2";
            this.Size = new System.Drawing.Size(719, 580);
            this.panelCommonSetting.ResumeLayout(false);
            this.panelCommonSetting.PerformLayout();
            this.panelIndividualSetting.ResumeLayout(false);
            this.contextMenuStrip1.ResumeLayout(false);
            this.pnlGradient.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
