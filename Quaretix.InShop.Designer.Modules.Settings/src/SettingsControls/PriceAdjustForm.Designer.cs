namespace Quaretix.InShop.Designer.Modules.Settings.SettingsControls
{
    partial class PriceAdjustForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.chkAdjustEnabled = new System.Windows.Forms.CheckBox();
            this.chkWithVAT = new System.Windows.Forms.CheckBox();
            this.chkWithoutVAT = new System.Windows.Forms.CheckBox();
            this.lblPriceFrom = new System.Windows.Forms.Label();
            this.nudPriceFrom = new System.Windows.Forms.NumericUpDown();
            this.lblRounding = new System.Windows.Forms.Label();
            this.nudRounding = new System.Windows.Forms.NumericUpDown();
            this.lblSubtract = new System.Windows.Forms.Label();
            this.nudSubtract = new System.Windows.Forms.NumericUpDown();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.nudPriceFrom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudRounding)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudSubtract)).BeginInit();
            this.SuspendLayout();
            // 
            // chkAdjustEnabled
            // 
            this.chkAdjustEnabled.Location = new System.Drawing.Point(12, 12);
            this.chkAdjustEnabled.Size = new System.Drawing.Size(260, 20);
            this.chkAdjustEnabled.Text = "Upravovat ceny";
            this.chkAdjustEnabled.Name = "chkAdjustEnabled";
            this.chkAdjustEnabled.TabIndex = 0;
            // 
            // chkWithVAT
            // 
            this.chkWithVAT.Location = new System.Drawing.Point(12, 38);
            this.chkWithVAT.Size = new System.Drawing.Size(260, 20);
            this.chkWithVAT.Text = "Ceny s DPH";
            this.chkWithVAT.Name = "chkWithVAT";
            this.chkWithVAT.TabIndex = 1;
            // 
            // chkWithoutVAT
            // 
            this.chkWithoutVAT.Location = new System.Drawing.Point(12, 64);
            this.chkWithoutVAT.Size = new System.Drawing.Size(260, 20);
            this.chkWithoutVAT.Text = "Ceny bez DPH";
            this.chkWithoutVAT.Name = "chkWithoutVAT";
            this.chkWithoutVAT.TabIndex = 2;
            // 
            // lblPriceFrom
            // 
            this.lblPriceFrom.Location = new System.Drawing.Point(12, 93);
            this.lblPriceFrom.Size = new System.Drawing.Size(120, 20);
            this.lblPriceFrom.Text = "Od ceny";
            this.lblPriceFrom.Name = "lblPriceFrom";
            this.lblPriceFrom.TabIndex = 3;
            // 
            // nudPriceFrom
            // 
            this.nudPriceFrom.DecimalPlaces = 2;
            this.nudPriceFrom.Location = new System.Drawing.Point(140, 90);
            this.nudPriceFrom.Maximum = new decimal(new int[] { 1000000, 0, 0, 0 });
            this.nudPriceFrom.Size = new System.Drawing.Size(132, 20);
            this.nudPriceFrom.Name = "nudPriceFrom";
            this.nudPriceFrom.TabIndex = 4;
            // 
            // lblRounding
            // 
            this.lblRounding.Location = new System.Drawing.Point(12, 121);
            this.lblRounding.Size = new System.Drawing.Size(120, 20);
            this.lblRounding.Text = "Zaokrouhlit na";
            this.lblRounding.Name = "lblRounding";
            this.lblRounding.TabIndex = 5;
            // 
            // nudRounding
            // 
            this.nudRounding.DecimalPlaces = 2;
            this.nudRounding.Location = new System.Drawing.Point(140, 118);
            this.nudRounding.Maximum = new decimal(new int[] { 1000000, 0, 0, 0 });
            this.nudRounding.Size = new System.Drawing.Size(132, 20);
            this.nudRounding.Name = "nudRounding";
            this.nudRounding.TabIndex = 6;
            // 
            // lblSubtract
            // 
            this.lblSubtract.Location = new System.Drawing.Point(12, 149);
            this.lblSubtract.Size = new System.Drawing.Size(120, 20);
            this.lblSubtract.Text = "Odečíst";
            this.lblSubtract.Name = "lblSubtract";
            this.lblSubtract.TabIndex = 7;
            // 
            // nudSubtract
            // 
            this.nudSubtract.DecimalPlaces = 2;
            this.nudSubtract.Location = new System.Drawing.Point(140, 146);
            this.nudSubtract.Maximum = new decimal(new int[] { 1000000, 0, 0, 0 });
            this.nudSubtract.Size = new System.Drawing.Size(132, 20);
            this.nudSubtract.Name = "nudSubtract";
            this.nudSubtract.TabIndex = 8;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(116, 182);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 9;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(197, 182);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 10;
            this.btnCancel.Text = "Storno";
            // 
            // PriceAdjustForm
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(284, 217);
            this.Controls.Add(this.chkAdjustEnabled);
            this.Controls.Add(this.chkWithVAT);
            this.Controls.Add(this.chkWithoutVAT);
            this.Controls.Add(this.lblPriceFrom);
            this.Controls.Add(this.nudPriceFrom);
            this.Controls.Add(this.lblRounding);
            this.Controls.Add(this.nudRounding);
            this.Controls.Add(this.lblSubtract);
            this.Controls.Add(this.nudSubtract);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PriceAdjustForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            ((System.ComponentModel.ISupportInitialize)(this.nudPriceFrom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudRounding)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudSubtract)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.CheckBox chkAdjustEnabled;
        private System.Windows.Forms.CheckBox chkWithVAT;
        private System.Windows.Forms.CheckBox chkWithoutVAT;
        private System.Windows.Forms.Label lblPriceFrom;
        private System.Windows.Forms.NumericUpDown nudPriceFrom;
        private System.Windows.Forms.Label lblRounding;
        private System.Windows.Forms.NumericUpDown nudRounding;
        private System.Windows.Forms.Label lblSubtract;
        private System.Windows.Forms.NumericUpDown nudSubtract;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
