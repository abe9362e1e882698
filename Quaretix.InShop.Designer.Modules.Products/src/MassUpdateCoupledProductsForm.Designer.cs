namespace Quaretix.InShop.Designer.Modules {
    partial class MassUpdateCoupledProductsForm {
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.chklSignificances = new System.Windows.Forms.CheckedListBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.radioButton2 = new System.Windows.Forms.RadioButton();
            this.lblMain = new System.Windows.Forms.Label();
            this.lblSelectedProducts = new System.Windows.Forms.Label();
            this.btnSelectProducts = new System.Windows.Forms.Button();
            this.mkToolTip1 = new Quaretix.InShop.Designer.GUI.Components.MKToolTip();
            this.SuspendLayout();
            // 
            // chklSignificances
            // 
            this.chklSignificances.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.chklSignificances.FormattingEnabled = true;
            this.chklSignificances.Location = new System.Drawing.Point(38, 151);
            this.chklSignificances.Name = "chklSignificances";
            this.chklSignificances.Size = new System.Drawing.Size(383, 109);
            this.chklSignificances.TabIndex = 0;
            this.chklSignificances.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.chklSignificances_ItemCheck);
            this.chklSignificances.SelectedIndexChanged += new System.EventHandler(this.chklSignificances_SelectedIndexChanged);
            this.chklSignificances.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.chklSignificances_Format);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(346, 266);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 8;
            this.btnCancel.Text = "Storno";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(252, 266);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 7;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(39, 135);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(194, 13);
            this.label1.TabIndex = 9;
            this.label1.Text = "Zvolte, druhy vazby, jež se mají upravit:";
            // 
            // radioButton1
            // 
            this.radioButton1.AutoSize = true;
            this.radioButton1.Checked = true;
            this.radioButton1.Location = new System.Drawing.Point(42, 44);
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.Size = new System.Drawing.Size(124, 17);
            this.radioButton1.TabIndex = 10;
            this.radioButton1.TabStop = true;
            this.radioButton1.Text = "na všechny produkty";
            this.radioButton1.UseVisualStyleBackColor = true;
            this.radioButton1.CheckedChanged += new System.EventHandler(this.radioButton2_CheckedChanged);
            // 
            // radioButton2
            // 
            this.radioButton2.AutoSize = true;
            this.radioButton2.Location = new System.Drawing.Point(42, 67);
            this.radioButton2.Name = "radioButton2";
            this.radioButton2.Size = new System.Drawing.Size(125, 17);
            this.radioButton2.TabIndex = 11;
            this.radioButton2.Text = "na vybrané produkty:";
            this.radioButton2.UseVisualStyleBackColor = true;
            this.radioButton2.CheckedChanged += new System.EventHandler(this.radioButton2_CheckedChanged);
            // 
            // lblMain
            // 
            this.lblMain.AutoSize = true;
            this.lblMain.Location = new System.Drawing.Point(26, 19);
            this.lblMain.Name = "lblMain";
            this.lblMain.Size = new System.Drawing.Size(195, 13);
            this.lblMain.TabIndex = 9;
            this.lblMain.Text = "Odstranit vazby u označených produktů";
            // 
            // lblSelectedProducts
            // 
            this.lblSelectedProducts.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblSelectedProducts.Location = new System.Drawing.Point(42, 89);
            this.lblSelectedProducts.Name = "lblSelectedProducts";
            this.lblSelectedProducts.Size = new System.Drawing.Size(378, 46);
            this.lblSelectedProducts.TabIndex = 12;
            this.lblSelectedProducts.Text = "—";
            // 
            // btnSelectProducts
            // 
            this.btnSelectProducts.Enabled = false;
            this.btnSelectProducts.Location = new System.Drawing.Point(314, 60);
            this.btnSelectProducts.Name = "btnSelectProducts";
            this.btnSelectProducts.Size = new System.Drawing.Size(107, 31);
            this.btnSelectProducts.TabIndex = 13;
            this.btnSelectProducts.Text = "Vybrat produkty...";
            this.btnSelectProducts.UseVisualStyleBackColor = true;
            this.btnSelectProducts.Click += new System.EventHandler(this.btnSelectProducts_Click);
            // 
            // mkToolTip1
            // 
            this.mkToolTip1.AdjustSize = false;
            this.mkToolTip1.Image = null;
            this.mkToolTip1.OwnerDraw = true;
            this.mkToolTip1.TitleColor = System.Drawing.Color.Empty;
            this.mkToolTip1.TitleFontSize = 0F;
            // 
            // MassUpdateCoupledProductsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(443, 302);
            this.Controls.Add(this.btnSelectProducts);
            this.Controls.Add(this.lblSelectedProducts);
            this.Controls.Add(this.radioButton2);
            this.Controls.Add(this.radioButton1);
            this.Controls.Add(this.lblMain);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.chklSignificances);
            this.Name = "MassUpdateCoupledProductsForm";
            this.Text = "Hromadné odstranění vazeb na jiné produkty";
            this.Load += new System.EventHandler(this.MassClearCoupledProductsForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckedListBox chklSignificances;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.RadioButton radioButton1;
        private System.Windows.Forms.RadioButton radioButton2;
        private System.Windows.Forms.Label lblMain;
        private System.Windows.Forms.Label lblSelectedProducts;
        private System.Windows.Forms.Button btnSelectProducts;
        private GUI.Components.MKToolTip mkToolTip1;
    }
}
