namespace Quaretix.InShop.Designer.Modules.LayoutModule
{
    partial class TextGroupControl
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
            this.dgTexts = new System.Windows.Forms.DataGridView();
            this.colIdentifier = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colText = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dgTexts)).BeginInit();
            this.SuspendLayout();
            // 
            // dgTexts
            // 
            this.dgTexts.AllowUserToAddRows = false;
            this.dgTexts.AllowUserToDeleteRows = false;
            this.dgTexts.AllowUserToResizeRows = false;
            this.dgTexts.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.dgTexts.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dgTexts.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgTexts.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colIdentifier,
            this.colText});
            this.dgTexts.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgTexts.Location = new System.Drawing.Point(0, 0);
            this.dgTexts.MultiSelect = false;
            this.dgTexts.Name = "dgTexts";
            this.dgTexts.RowHeadersVisible = false;
            this.dgTexts.Size = new System.Drawing.Size(600, 300);
            this.dgTexts.TabIndex = 0;
            this.dgTexts.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgTexts_CellValueChanged);
            // 
            // colIdentifier
            // 
            this.colIdentifier.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.colIdentifier.HeaderText = "";
            this.colIdentifier.Name = "colIdentifier";
            this.colIdentifier.ReadOnly = true;
            this.colIdentifier.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // colText
            // 
            this.colText.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colText.DefaultCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.colText.HeaderText = "";
            this.colText.Name = "colText";
            this.colText.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // TextGroupControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dgTexts);
            this.Name = "TextGroupControl";
            this.Size = new System.Drawing.Size(600, 300);
            ((System.ComponentModel.ISupportInitialize)(this.dgTexts)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.DataGridView dgTexts;
        private System.Windows.Forms.DataGridViewTextBoxColumn colIdentifier;
        private System.Windows.Forms.DataGridViewTextBoxColumn colText;
    }
}
