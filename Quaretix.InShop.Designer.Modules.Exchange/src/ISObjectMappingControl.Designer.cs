namespace Quaretix.InShop.Designer.Modules.Exchange {
	partial class ISObjectMappingControl {
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this.grid1 = new System.Windows.Forms.DataGridView();
			this.colExternal = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colInshop = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.panel1 = new System.Windows.Forms.Panel();
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.panelCaption = new System.Windows.Forms.Panel();
			this.btnAddInshopItem = new System.Windows.Forms.Button();
			this.btnClose = new System.Windows.Forms.Button();
			this.lblCaption = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.grid1)).BeginInit();
			this.panel1.SuspendLayout();
			this.panelCaption.SuspendLayout();
			this.SuspendLayout();
			// 
			// grid1
			// 
			this.grid1.AllowUserToAddRows = false;
			this.grid1.AllowUserToDeleteRows = false;
			this.grid1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.grid1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
			this.colExternal,
			this.colInshop});
			this.grid1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.grid1.Location = new System.Drawing.Point(0, 36);
			this.grid1.Margin = new System.Windows.Forms.Padding(2);
			this.grid1.Name = "grid1";
			this.grid1.Size = new System.Drawing.Size(760, 235);
			this.grid1.TabIndex = 0;
			this.grid1.CellValidated += new System.Windows.Forms.DataGridViewCellEventHandler(this.grid1_CellValidated);
			this.grid1.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.grid1_CellValueChanged);
			this.grid1.UserAddedRow += new System.Windows.Forms.DataGridViewRowEventHandler(this.grid1_UserAddedRow);
			// 
			// colExternal
			// 
			this.colExternal.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.colExternal.DataPropertyName = "ID";
			this.colExternal.FillWeight = 50F;
			this.colExternal.HeaderText = "Název v XML";
			this.colExternal.Name = "colExternal";
			this.colExternal.ReadOnly = true;
			// 
			// colInshop
			// 
			this.colInshop.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.colInshop.FillWeight = 50F;
			this.colInshop.HeaderText = "Název v Inshopu";
			this.colInshop.Name = "colInshop";
			this.colInshop.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.colInshop.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.checkBox1);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel1.Location = new System.Drawing.Point(0, 271);
			this.panel1.Margin = new System.Windows.Forms.Padding(2);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(760, 34);
			this.panel1.TabIndex = 1;
			this.panel1.Visible = false;
			// 
			// checkBox1
			// 
			this.checkBox1.AutoSize = true;
			this.checkBox1.Location = new System.Drawing.Point(20, 8);
			this.checkBox1.Margin = new System.Windows.Forms.Padding(2);
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.Size = new System.Drawing.Size(295, 24);
			this.checkBox1.TabIndex = 0;
			this.checkBox1.Text = "Není-li namapováno, použít ID z XML";
			this.checkBox1.UseVisualStyleBackColor = true;
			this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
			// 
			// panelCaption
			// 
			this.panelCaption.Controls.Add(this.btnAddInshopItem);
			this.panelCaption.Controls.Add(this.btnClose);
			this.panelCaption.Controls.Add(this.lblCaption);
			this.panelCaption.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelCaption.Location = new System.Drawing.Point(0, 0);
			this.panelCaption.Margin = new System.Windows.Forms.Padding(2);
			this.panelCaption.Name = "panelCaption";
			this.panelCaption.Size = new System.Drawing.Size(760, 36);
			this.panelCaption.TabIndex = 2;
			// 
			// btnAddInshopItem
			// 
			this.btnAddInshopItem.Dock = System.Windows.Forms.DockStyle.Right;
			this.btnAddInshopItem.Image = global::Quaretix.InShop.Designer.Modules.Exchange.Properties.Resources.folder_add;
			this.btnAddInshopItem.Location = new System.Drawing.Point(499, 0);
			this.btnAddInshopItem.Margin = new System.Windows.Forms.Padding(2);
			this.btnAddInshopItem.Name = "btnAddInshopItem";
			this.btnAddInshopItem.Size = new System.Drawing.Size(239, 36);
			this.btnAddInshopItem.TabIndex = 2;
			this.btnAddInshopItem.Text = "Přidat objekt Inshopu";
			this.btnAddInshopItem.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.btnAddInshopItem.UseVisualStyleBackColor = true;
			this.btnAddInshopItem.Click += new System.EventHandler(this.btnAddInshopItem_Click);
			// 
			// btnClose
			// 
			this.btnClose.Dock = System.Windows.Forms.DockStyle.Right;
			this.btnClose.Image = global::Quaretix.InShop.Designer.Modules.Exchange.Properties.Resources.close_black_8x8;
			this.btnClose.Location = new System.Drawing.Point(738, 0);
			this.btnClose.Margin = new System.Windows.Forms.Padding(2);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(22, 36);
			this.btnClose.TabIndex = 1;
			this.btnClose.UseVisualStyleBackColor = true;
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// lblCaption
			// 
			this.lblCaption.AutoSize = true;
			this.lblCaption.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.875F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.lblCaption.Location = new System.Drawing.Point(11, 10);
			this.lblCaption.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.lblCaption.Name = "lblCaption";
			this.lblCaption.Size = new System.Drawing.Size(142, 20);
			this.lblCaption.TabIndex = 0;
			this.lblCaption.Text = "Mapování ceníků";
			// 
			// ISObjectMappingControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.Controls.Add(this.grid1);
			this.Controls.Add(this.panelCaption);
			this.Controls.Add(this.panel1);
			this.Margin = new System.Windows.Forms.Padding(2);
			this.Name = "ISObjectMappingControl";
			this.Size = new System.Drawing.Size(760, 305);
			((System.ComponentModel.ISupportInitialize)(this.grid1)).EndInit();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.panelCaption.ResumeLayout(false);
			this.panelCaption.PerformLayout();
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.DataGridView grid1;
		private System.Windows.Forms.DataGridViewTextBoxColumn colExternal;
		private System.Windows.Forms.DataGridViewComboBoxColumn colInshop;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.CheckBox checkBox1;
		private System.Windows.Forms.Panel panelCaption;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.Label lblCaption;
		private System.Windows.Forms.Button btnAddInshopItem;
	}
}
