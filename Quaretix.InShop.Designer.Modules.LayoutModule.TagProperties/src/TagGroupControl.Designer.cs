namespace Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties
{
    partial class TagGroupControl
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
            this.tsTagSwitch = new System.Windows.Forms.ToolStrip();
            this.lstTags = new System.Windows.Forms.ListBox();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.dgProperties = new System.Windows.Forms.DataGridView();
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dgProperties)).BeginInit();
            this.SuspendLayout();
            // 
            // tsTagSwitch
            // 
            this.tsTagSwitch.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tsTagSwitch.Location = new System.Drawing.Point(0, 0);
            this.tsTagSwitch.Name = "tsTagSwitch";
            this.tsTagSwitch.Size = new System.Drawing.Size(600, 25);
            this.tsTagSwitch.TabIndex = 0;
            this.tsTagSwitch.Visible = false;
            // 
            // lstTags
            // 
            this.lstTags.Dock = System.Windows.Forms.DockStyle.Left;
            this.lstTags.FormattingEnabled = true;
            this.lstTags.IntegralHeight = false;
            this.lstTags.Location = new System.Drawing.Point(0, 0);
            this.lstTags.Name = "lstTags";
            this.lstTags.Size = new System.Drawing.Size(180, 300);
            this.lstTags.TabIndex = 1;
            this.lstTags.SelectedIndexChanged += new System.EventHandler(this.lstTags_SelectedIndexChanged);
            this.lstTags.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.lstTags_Format);
            // 
            // splitter1
            // 
            this.splitter1.Location = new System.Drawing.Point(180, 0);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(3, 300);
            this.splitter1.TabIndex = 2;
            this.splitter1.TabStop = false;
            // 
            // dgProperties
            // 
            this.dgProperties.AllowUserToAddRows = false;
            this.dgProperties.AllowUserToDeleteRows = false;
            this.dgProperties.AllowUserToResizeRows = false;
            this.dgProperties.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dgProperties.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgProperties.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colName,
            this.colValue});
            this.dgProperties.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgProperties.Location = new System.Drawing.Point(183, 0);
            this.dgProperties.MultiSelect = false;
            this.dgProperties.Name = "dgProperties";
            this.dgProperties.RowHeadersVisible = false;
            this.dgProperties.Size = new System.Drawing.Size(417, 300);
            this.dgProperties.TabIndex = 3;
            this.dgProperties.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dgProperties_CellValidating);
            this.dgProperties.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgProperties_CellValueChanged);
            this.dgProperties.CurrentCellDirtyStateChanged += new System.EventHandler(this.dgProperties_CurrentCellDirtyStateChanged);
            this.dgProperties.RowEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgProperties_RowEnter);
            // 
            // colName
            // 
            this.colName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colName.FillWeight = 50F;
            this.colName.HeaderText = "";
            this.colName.Name = "colName";
            this.colName.ReadOnly = true;
            this.colName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // colValue
            // 
            this.colValue.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colValue.FillWeight = 50F;
            this.colValue.HeaderText = "";
            this.colValue.Name = "colValue";
            this.colValue.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // TagGroupControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dgProperties);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.lstTags);
            this.Controls.Add(this.tsTagSwitch);
            this.Name = "TagGroupControl";
            this.Size = new System.Drawing.Size(600, 300);
            ((System.ComponentModel.ISupportInitialize)(this.dgProperties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ToolStrip tsTagSwitch;
        private System.Windows.Forms.ListBox lstTags;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.DataGridView dgProperties;
        private System.Windows.Forms.DataGridViewTextBoxColumn colName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colValue;
    }
}
