using System.Collections.Generic;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
  partial class CollImportModeControl
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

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

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CollImportModeControl));
            this.cbOldItemsMode = new System.Windows.Forms.ComboBox();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsMenuItemCheckAll = new System.Windows.Forms.ToolStripMenuItem();
            this.tsMenuItemUncheckAll = new System.Windows.Forms.ToolStripMenuItem();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.panel1 = new System.Windows.Forms.Panel();
            this.chkKeys1 = new Quaretix.InShop.Designer.GUI.Components.AVCheckedListBox();
            this.panelTop1 = new System.Windows.Forms.Panel();
            this.lblSelectionType1 = new System.Windows.Forms.Label();
            this.cbSelectionType1 = new System.Windows.Forms.ComboBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.chkKeys2 = new Quaretix.InShop.Designer.GUI.Components.AVCheckedListBox();
            this.panelTop2 = new System.Windows.Forms.Panel();
            this.lblSelectionType2 = new System.Windows.Forms.Label();
            this.cbSelectionType2 = new System.Windows.Forms.ComboBox();
            this.panelBottom = new System.Windows.Forms.Panel();
            this.lblImportType = new System.Windows.Forms.Label();
            this.cbImportType = new System.Windows.Forms.ComboBox();
            this.chkRemoveOldItems = new System.Windows.Forms.CheckBox();
            this.panelCaption = new Quaretix.InShop.Designer.GUI.Components.AVGradientPanel();
            this.btnClose = new Quaretix.InShop.Designer.GUI.Components.PKHoverButton();
            this.lblCaption = new Quaretix.InShop.Designer.GUI.Components.UnderlineLabel();
            this.contextMenuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panelTop1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panelTop2.SuspendLayout();
            this.panelBottom.SuspendLayout();
            this.panelCaption.SuspendLayout();
            this.SuspendLayout();
            // 
            // cbOldItemsMode
            // 
            this.cbOldItemsMode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbOldItemsMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbOldItemsMode.FormattingEnabled = true;
            this.cbOldItemsMode.Items.AddRange(new object[] {
            "Ponechat vše",
            "Ponechat ostatní jazyky",
            "Odstranit vše"});
            this.cbOldItemsMode.Location = new System.Drawing.Point(188, 25);
            this.cbOldItemsMode.Margin = new System.Windows.Forms.Padding(1);
            this.cbOldItemsMode.Name = "cbOldItemsMode";
            this.cbOldItemsMode.Size = new System.Drawing.Size(171, 21);
            this.cbOldItemsMode.TabIndex = 7;
            this.cbOldItemsMode.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.cbOldItemsMode_Format);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsMenuItemCheckAll,
            this.tsMenuItemUncheckAll});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(188, 48);
            this.contextMenuStrip1.Closed += new System.Windows.Forms.ToolStripDropDownClosedEventHandler(this.contextMenuStrip1_Closed);
            this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            // 
            // tsMenuItemCheckAll
            // 
            this.tsMenuItemCheckAll.Name = "tsMenuItemCheckAll";
            this.tsMenuItemCheckAll.Size = new System.Drawing.Size(187, 22);
            this.tsMenuItemCheckAll.Text = "Označit vše";
            this.tsMenuItemCheckAll.Click += new System.EventHandler(this.tsMenuItemCheckAll_Click);
            // 
            // tsMenuItemUncheckAll
            // 
            this.tsMenuItemUncheckAll.Name = "tsMenuItemUncheckAll";
            this.tsMenuItemUncheckAll.Size = new System.Drawing.Size(187, 22);
            this.tsMenuItemUncheckAll.Text = "Zrušit označení všech";
            this.tsMenuItemUncheckAll.Click += new System.EventHandler(this.tsMenuItemUncheckAll_Click);
            // 
            // splitContainer1
            // 
            this.splitContainer1.BackColor = System.Drawing.SystemColors.ButtonShadow;
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 20);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.panel1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.panel2);
            this.splitContainer1.Size = new System.Drawing.Size(363, 323);
            this.splitContainer1.SplitterDistance = 160;
            this.splitContainer1.TabIndex = 9;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.Control;
            this.panel1.Controls.Add(this.chkKeys1);
            this.panel1.Controls.Add(this.panelTop1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(363, 160);
            this.panel1.TabIndex = 13;
            // 
            // chkKeys1
            // 
            this.chkKeys1.CheckOnCheckBoxOnly = false;
            this.chkKeys1.CheckOnDoubleClick = true;
            this.chkKeys1.ContextMenuStrip = this.contextMenuStrip1;
            this.chkKeys1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chkKeys1.FormattingEnabled = true;
            this.chkKeys1.HighlightedItem = -1;
            this.chkKeys1.HighlightedItems = ((System.Collections.Generic.List<int>)(resources.GetObject("chkKeys1.HighlightedItems")));
            this.chkKeys1.HighlightType = new Quaretix.InShop.Designer.GUI.Components.ColorElement?(((Quaretix.InShop.Designer.GUI.Components.ColorElement)(30)));
            this.chkKeys1.HightlightEndColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(234)))), ((int)(((byte)(234)))));
            this.chkKeys1.HightlightFontStyle = System.Drawing.FontStyle.Bold;
            this.chkKeys1.HightlightStartColor = System.Drawing.Color.Gainsboro;
            this.chkKeys1.Location = new System.Drawing.Point(0, 35);
            this.chkKeys1.MultiColumn = true;
            this.chkKeys1.Name = "chkKeys1";
            this.chkKeys1.SetCheckOnClickDisabled = false;
            this.chkKeys1.Size = new System.Drawing.Size(363, 125);
            this.chkKeys1.TabIndex = 6;
            this.chkKeys1.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.chkKeys1_Format);
            // 
            // panelTop1
            // 
            this.panelTop1.Controls.Add(this.lblSelectionType1);
            this.panelTop1.Controls.Add(this.cbSelectionType1);
            this.panelTop1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTop1.Location = new System.Drawing.Point(0, 0);
            this.panelTop1.Margin = new System.Windows.Forms.Padding(2);
            this.panelTop1.Name = "panelTop1";
            this.panelTop1.Size = new System.Drawing.Size(363, 35);
            this.panelTop1.TabIndex = 9;
            // 
            // lblSelectionType1
            // 
            this.lblSelectionType1.AutoSize = true;
            this.lblSelectionType1.Location = new System.Drawing.Point(6, 10);
            this.lblSelectionType1.Name = "lblSelectionType1";
            this.lblSelectionType1.Size = new System.Drawing.Size(99, 13);
            this.lblSelectionType1.TabIndex = 8;
            this.lblSelectionType1.Text = "Importovat položky:";
            // 
            // cbSelectionType1
            // 
            this.cbSelectionType1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbSelectionType1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSelectionType1.FormattingEnabled = true;
            this.cbSelectionType1.Items.AddRange(new object[] {
            "Všechny",
            "Jen vybrané",
            "Všechny krom vybraných"});
            this.cbSelectionType1.Location = new System.Drawing.Point(126, 7);
            this.cbSelectionType1.Margin = new System.Windows.Forms.Padding(1);
            this.cbSelectionType1.Name = "cbSelectionType1";
            this.cbSelectionType1.Size = new System.Drawing.Size(229, 21);
            this.cbSelectionType1.TabIndex = 7;
            this.cbSelectionType1.SelectedIndexChanged += new System.EventHandler(this.cbSelectionType1_SelectedIndexChanged);
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.SystemColors.Control;
            this.panel2.Controls.Add(this.chkKeys2);
            this.panel2.Controls.Add(this.panelTop2);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(363, 159);
            this.panel2.TabIndex = 13;
            // 
            // chkKeys2
            // 
            this.chkKeys2.CheckOnCheckBoxOnly = false;
            this.chkKeys2.CheckOnDoubleClick = true;
            this.chkKeys2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chkKeys2.FormattingEnabled = true;
            this.chkKeys2.HighlightedItem = -1;
            this.chkKeys2.HighlightedItems = ((System.Collections.Generic.List<int>)(resources.GetObject("chkKeys2.HighlightedItems")));
            this.chkKeys2.HighlightType = new Quaretix.InShop.Designer.GUI.Components.ColorElement?(((Quaretix.InShop.Designer.GUI.Components.ColorElement)(30)));
            this.chkKeys2.HightlightEndColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(234)))), ((int)(((byte)(234)))));
            this.chkKeys2.HightlightFontStyle = System.Drawing.FontStyle.Bold;
            this.chkKeys2.HightlightStartColor = System.Drawing.Color.Gainsboro;
            this.chkKeys2.Location = new System.Drawing.Point(0, 34);
            this.chkKeys2.MultiColumn = true;
            this.chkKeys2.Name = "chkKeys2";
            this.chkKeys2.SetCheckOnClickDisabled = false;
            this.chkKeys2.Size = new System.Drawing.Size(363, 125);
            this.chkKeys2.TabIndex = 6;
            this.chkKeys2.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.chkKeys1_Format);
            // 
            // panelTop2
            // 
            this.panelTop2.Controls.Add(this.lblSelectionType2);
            this.panelTop2.Controls.Add(this.cbSelectionType2);
            this.panelTop2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTop2.Location = new System.Drawing.Point(0, 0);
            this.panelTop2.Margin = new System.Windows.Forms.Padding(2);
            this.panelTop2.Name = "panelTop2";
            this.panelTop2.Size = new System.Drawing.Size(363, 34);
            this.panelTop2.TabIndex = 9;
            // 
            // lblSelectionType2
            // 
            this.lblSelectionType2.AutoSize = true;
            this.lblSelectionType2.Location = new System.Drawing.Point(5, 9);
            this.lblSelectionType2.Name = "lblSelectionType2";
            this.lblSelectionType2.Size = new System.Drawing.Size(92, 13);
            this.lblSelectionType2.TabIndex = 8;
            this.lblSelectionType2.Text = "Importovat jazyky:";
            // 
            // cbSelectionType2
            // 
            this.cbSelectionType2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbSelectionType2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSelectionType2.FormattingEnabled = true;
            this.cbSelectionType2.Items.AddRange(new object[] {
            "Všechny",
            "Jen vybrané",
            "Všechny krom vybraných"});
            this.cbSelectionType2.Location = new System.Drawing.Point(125, 6);
            this.cbSelectionType2.Margin = new System.Windows.Forms.Padding(1);
            this.cbSelectionType2.Name = "cbSelectionType2";
            this.cbSelectionType2.Size = new System.Drawing.Size(231, 21);
            this.cbSelectionType2.TabIndex = 7;
            this.cbSelectionType2.SelectedIndexChanged += new System.EventHandler(this.cbSelectionType2_SelectedIndexChanged);
            // 
            // panelBottom
            // 
            this.panelBottom.Controls.Add(this.lblImportType);
            this.panelBottom.Controls.Add(this.cbImportType);
            this.panelBottom.Controls.Add(this.cbOldItemsMode);
            this.panelBottom.Controls.Add(this.chkRemoveOldItems);
            this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelBottom.Location = new System.Drawing.Point(0, 343);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new System.Drawing.Size(363, 50);
            this.panelBottom.TabIndex = 10;
            // 
            // lblImportType
            // 
            this.lblImportType.AutoSize = true;
            this.lblImportType.Location = new System.Drawing.Point(7, 7);
            this.lblImportType.Name = "lblImportType";
            this.lblImportType.Size = new System.Drawing.Size(83, 13);
            this.lblImportType.TabIndex = 8;
            this.lblImportType.Text = "Způsob importu:";
            // 
            // cbImportType
            // 
            this.cbImportType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbImportType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbImportType.FormattingEnabled = true;
            this.cbImportType.Items.AddRange(new object[] {
            "Přidat nové a opravit změněné",
            "Jen přidat nové",
            "Jen opravit změněné"});
            this.cbImportType.Location = new System.Drawing.Point(109, 4);
            this.cbImportType.Margin = new System.Windows.Forms.Padding(1);
            this.cbImportType.Name = "cbImportType";
            this.cbImportType.Size = new System.Drawing.Size(251, 21);
            this.cbImportType.TabIndex = 7;
            this.cbImportType.SelectedIndexChanged += new System.EventHandler(this.cbImportType_SelectedIndexChanged);
            this.cbImportType.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.cbImportType_Format);
            // 
            // chkRemoveOldItems
            // 
            this.chkRemoveOldItems.AutoSize = true;
            this.chkRemoveOldItems.Location = new System.Drawing.Point(10, 28);
            this.chkRemoveOldItems.Name = "chkRemoveOldItems";
            this.chkRemoveOldItems.Size = new System.Drawing.Size(166, 17);
            this.chkRemoveOldItems.TabIndex = 9;
            this.chkRemoveOldItems.Text = "Odstranit nadbytečné položky";
            this.chkRemoveOldItems.UseVisualStyleBackColor = true;
            this.chkRemoveOldItems.CheckedChanged += new System.EventHandler(this.chkRemoveOldItems_CheckedChanged);
            // 
            // panelCaption
            // 
            this.panelCaption.BackgroundImageAlign = Quaretix.InShop.Designer.GUI.Components.ImageAlign.TopLeft;
            this.panelCaption.BackgroundImageEnabled = false;
            this.panelCaption.ColorGradientEnd = System.Drawing.SystemColors.ControlLightLight;
            this.panelCaption.ColorGradientStart = System.Drawing.SystemColors.ActiveCaption;
            this.panelCaption.Controls.Add(this.btnClose);
            this.panelCaption.Controls.Add(this.lblCaption);
            this.panelCaption.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelCaption.DoubleBufferedEnabled = true;
            this.panelCaption.DrawBottomLine = false;
            this.panelCaption.DrawGradient = true;
            this.panelCaption.DrawLeftLine = false;
            this.panelCaption.DrawRightLine = false;
            this.panelCaption.DrawTopLine = false;
            this.panelCaption.FrameBottomColor = System.Drawing.Color.Gray;
            this.panelCaption.FrameLeftColor = System.Drawing.Color.Gray;
            this.panelCaption.FrameRightColor = System.Drawing.Color.Gray;
            this.panelCaption.FrameTopColor = System.Drawing.Color.Gray;
            this.panelCaption.GradientAngle = 0F;
            this.panelCaption.HorizontalStringAlignment = System.Drawing.StringAlignment.Center;
            this.panelCaption.Image = null;
            this.panelCaption.ImageXPos = 4;
            this.panelCaption.ImageYPos = 3;
            this.panelCaption.InnerMargin = new System.Windows.Forms.Padding(0);
            this.panelCaption.Location = new System.Drawing.Point(0, 0);
            this.panelCaption.Margin = new System.Windows.Forms.Padding(2);
            this.panelCaption.Name = "panelCaption";
            this.panelCaption.Resizable = false;
            this.panelCaption.Size = new System.Drawing.Size(363, 20);
            this.panelCaption.TabIndex = 45;
            this.panelCaption.TextMargin = new System.Windows.Forms.Padding(0);
            this.panelCaption.ThemesEnabled = true;
            this.panelCaption.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
            // 
            // btnClose
            // 
            this.btnClose.BackColor = System.Drawing.Color.Transparent;
            this.btnClose.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnClose.Image = global::Quaretix.InShop.Designer.Modules.Exchange.Properties.Resources.close_black_8x8;
            this.btnClose.Location = new System.Drawing.Point(340, 0);
            this.btnClose.Margin = new System.Windows.Forms.Padding(2);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(23, 20);
            this.btnClose.TabIndex = 49;
            this.btnClose.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnClose.UseVisualStyleBackColor = false;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // lblCaption
            // 
            this.lblCaption.BackColor = System.Drawing.Color.Transparent;
            this.lblCaption.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblCaption.GradientEndColor = System.Drawing.Color.White;
            this.lblCaption.GradientHeight = 0;
            this.lblCaption.GradientLength = 80;
            this.lblCaption.GradientStartColor = System.Drawing.SystemColors.ActiveBorder;
            this.lblCaption.LineStartLeft = 0;
            this.lblCaption.LineStartTop = 30;
            this.lblCaption.Location = new System.Drawing.Point(5, 3);
            this.lblCaption.Margin = new System.Windows.Forms.Padding(2, 0, 1, 0);
            this.lblCaption.Name = "lblCaption";
            this.lblCaption.Size = new System.Drawing.Size(263, 18);
            this.lblCaption.TabIndex = 0;
            this.lblCaption.Text = "Nastavení importu seznamu";
            // 
            // CollImportModeControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.panelCaption);
            this.Controls.Add(this.panelBottom);
            this.Name = "CollImportModeControl";
            this.Size = new System.Drawing.Size(363, 393);
            this.contextMenuStrip1.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panelTop1.ResumeLayout(false);
            this.panelTop1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panelTop2.ResumeLayout(false);
            this.panelTop2.PerformLayout();
            this.panelBottom.ResumeLayout(false);
            this.panelBottom.PerformLayout();
            this.panelCaption.ResumeLayout(false);
            this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.ComboBox cbOldItemsMode;
    private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
    public Quaretix.InShop.Designer.GUI.Components.PKPopup Popup { get; set; }
    private System.Windows.Forms.ToolStripMenuItem tsMenuItemCheckAll;
    private System.Windows.Forms.ToolStripMenuItem tsMenuItemUncheckAll;
    private System.Windows.Forms.SplitContainer splitContainer1;
    private System.Windows.Forms.Panel panel1;
    private Quaretix.InShop.Designer.GUI.Components.AVCheckedListBox chkKeys1;
    private System.Windows.Forms.Panel panel2;
    private Quaretix.InShop.Designer.GUI.Components.AVCheckedListBox chkKeys2;
    private System.Windows.Forms.Panel panelBottom;
    private System.Windows.Forms.ComboBox cbImportType;
    private System.Windows.Forms.CheckBox chkRemoveOldItems;
    private System.Windows.Forms.Panel panelTop1;
    private System.Windows.Forms.Label lblSelectionType1;
    private System.Windows.Forms.ComboBox cbSelectionType1;
    private System.Windows.Forms.Panel panelTop2;
    private System.Windows.Forms.Label lblSelectionType2;
    private System.Windows.Forms.ComboBox cbSelectionType2;
    private System.Windows.Forms.Label lblImportType;
    private GUI.Components.AVGradientPanel panelCaption;
    private GUI.Components.UnderlineLabel lblCaption;
    private GUI.Components.PKHoverButton btnClose;
  }
}
