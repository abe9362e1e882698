namespace Quaretix.InShop.Designer.Modules {
    partial class ProductExtraPay {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.dataGrid = new System.Windows.Forms.DataGridView();
            this.ExtraPaySwitch = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ExtraPayLevel = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ExtraPayValue = new System.Windows.Forms.DataGridViewComboBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGrid
            // 
            this.dataGrid.AllowUserToAddRows = false;
            this.dataGrid.AllowUserToDeleteRows = false;
            this.dataGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ExtraPaySwitch,
            this.ExtraPayLevel,
            this.ExtraPayValue});
            this.dataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGrid.Location = new System.Drawing.Point(0, 0);
            this.dataGrid.MultiSelect = false;
            this.dataGrid.Name = "dataGrid";
            this.dataGrid.RowHeadersVisible = false;
            this.dataGrid.Size = new System.Drawing.Size(334, 151);
            this.dataGrid.TabIndex = 0;
            this.dataGrid.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.dataGrid_CellBeginEdit);
            this.dataGrid.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGrid_CellContentClick);
            this.dataGrid.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGrid_CellEndEdit);
            this.dataGrid.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dataGrid_CellFormatting);
            this.dataGrid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGrid_CellValueChanged);
            this.dataGrid.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.dataGrid_CellValueNeeded);
            this.dataGrid.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dataGrid_EditingControlShowing);
            // 
            // ExtraPaySwitch
            // 
            this.ExtraPaySwitch.HeaderText = "";
            this.ExtraPaySwitch.MinimumWidth = 20;
            this.ExtraPaySwitch.Name = "ExtraPaySwitch";
            this.ExtraPaySwitch.Width = 20;
            // 
            // ExtraPayLevel
            // 
            this.ExtraPayLevel.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
            this.ExtraPayLevel.HeaderText = "Typ příplatku";
            this.ExtraPayLevel.Name = "ExtraPayLevel";
            this.ExtraPayLevel.ReadOnly = true;
            this.ExtraPayLevel.Width = 96;
            // 
            // ExtraPayValue
            // 
            this.ExtraPayValue.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ExtraPayValue.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.ComboBox;
            this.ExtraPayValue.HeaderText = "Příplatek";
            this.ExtraPayValue.MaxDropDownItems = 100;
            this.ExtraPayValue.Name = "ExtraPayValue";
            this.ExtraPayValue.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.ExtraPayValue.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // ProductExtraPay
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dataGrid);
            this.Name = "ProductExtraPay";
            this.Size = new System.Drawing.Size(334, 151);
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.DataGridView dataGrid;
        private System.Windows.Forms.DataGridViewCheckBoxColumn ExtraPaySwitch;
        private System.Windows.Forms.DataGridViewTextBoxColumn ExtraPayLevel;
        private System.Windows.Forms.DataGridViewComboBoxColumn ExtraPayValue;
    }
}
