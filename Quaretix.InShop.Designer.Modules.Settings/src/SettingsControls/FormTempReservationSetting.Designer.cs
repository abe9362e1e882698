namespace Quaretix.InShop.Designer.Modules.Settings.SettingsControls
{
    partial class FormTempReservationSetting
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
            this.chkEnabled = new System.Windows.Forms.CheckBox();
            this.lblCustomerType = new System.Windows.Forms.Label();
            this.cbCustomerType = new System.Windows.Forms.ComboBox();
            this.lblValidity = new System.Windows.Forms.Label();
            this.nudIntervalsCount = new System.Windows.Forms.NumericUpDown();
            this.cbIntervalType = new System.Windows.Forms.ComboBox();
            this.chkRemoveFromCart = new System.Windows.Forms.CheckBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.nudIntervalsCount)).BeginInit();
            this.SuspendLayout();
            // 
            // chkEnabled
            // 
            this.chkEnabled.Location = new System.Drawing.Point(12, 12);
            this.chkEnabled.Name = "chkEnabled";
            this.chkEnabled.Size = new System.Drawing.Size(300, 20);
            this.chkEnabled.TabIndex = 0;
            this.chkEnabled.Text = "Povoleno";
            // 
            // lblCustomerType
            // 
            this.lblCustomerType.Location = new System.Drawing.Point(12, 42);
            this.lblCustomerType.Name = "lblCustomerType";
            this.lblCustomerType.Size = new System.Drawing.Size(120, 20);
            this.lblCustomerType.TabIndex = 1;
            this.lblCustomerType.Text = "Zákazníci";
            // 
            // cbCustomerType
            // 
            this.cbCustomerType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbCustomerType.Location = new System.Drawing.Point(140, 40);
            this.cbCustomerType.Name = "cbCustomerType";
            this.cbCustomerType.Size = new System.Drawing.Size(172, 21);
            this.cbCustomerType.TabIndex = 2;
            // 
            // lblValidity
            // 
            this.lblValidity.Location = new System.Drawing.Point(12, 72);
            this.lblValidity.Name = "lblValidity";
            this.lblValidity.Size = new System.Drawing.Size(120, 20);
            this.lblValidity.TabIndex = 3;
            this.lblValidity.Text = "Platnost";
            // 
            // nudIntervalsCount
            // 
            this.nudIntervalsCount.Location = new System.Drawing.Point(140, 70);
            this.nudIntervalsCount.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.nudIntervalsCount.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudIntervalsCount.Name = "nudIntervalsCount";
            this.nudIntervalsCount.Size = new System.Drawing.Size(70, 20);
            this.nudIntervalsCount.TabIndex = 4;
            this.nudIntervalsCount.Value = new decimal(new int[] { 30, 0, 0, 0 });
            // 
            // cbIntervalType
            // 
            this.cbIntervalType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbIntervalType.Location = new System.Drawing.Point(216, 70);
            this.cbIntervalType.Name = "cbIntervalType";
            this.cbIntervalType.Size = new System.Drawing.Size(96, 21);
            this.cbIntervalType.TabIndex = 5;
            // 
            // chkRemoveFromCart
            // 
            this.chkRemoveFromCart.Location = new System.Drawing.Point(12, 102);
            this.chkRemoveFromCart.Name = "chkRemoveFromCart";
            this.chkRemoveFromCart.Size = new System.Drawing.Size(300, 20);
            this.chkRemoveFromCart.TabIndex = 6;
            this.chkRemoveFromCart.Text = "Po vypršení odebrat z košíku";
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(156, 136);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 7;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(237, 136);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 8;
            this.btnCancel.Text = "Storno";
            // 
            // FormTempReservationSetting
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(324, 171);
            this.Controls.Add(this.chkEnabled);
            this.Controls.Add(this.lblCustomerType);
            this.Controls.Add(this.cbCustomerType);
            this.Controls.Add(this.lblValidity);
            this.Controls.Add(this.nudIntervalsCount);
            this.Controls.Add(this.cbIntervalType);
            this.Controls.Add(this.chkRemoveFromCart);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormTempReservationSetting";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Dočasná rezervace";
            ((System.ComponentModel.ISupportInitialize)(this.nudIntervalsCount)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.CheckBox chkEnabled;
        private System.Windows.Forms.Label lblCustomerType;
        private System.Windows.Forms.ComboBox cbCustomerType;
        private System.Windows.Forms.Label lblValidity;
        private System.Windows.Forms.NumericUpDown nudIntervalsCount;
        private System.Windows.Forms.ComboBox cbIntervalType;
        private System.Windows.Forms.CheckBox chkRemoveFromCart;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
