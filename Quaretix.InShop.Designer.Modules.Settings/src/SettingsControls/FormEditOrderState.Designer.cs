namespace Quaretix.InShop.Designer.Modules.Settings.SettingsControls
{
    partial class FormEditOrderState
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
            this.lblName = new System.Windows.Forms.Label();
            this.tbName = new System.Windows.Forms.TextBox();
            this.lblDefaultName = new System.Windows.Forms.Label();
            this.lblBuiltInState = new System.Windows.Forms.Label();
            this.cbBuiltInState = new System.Windows.Forms.ComboBox();
            this.chkSendMail = new System.Windows.Forms.CheckBox();
            this.lblTextInShop = new System.Windows.Forms.Label();
            this.tbTextInShop = new System.Windows.Forms.TextBox();
            this.lblTextInMail = new System.Windows.Forms.Label();
            this.tbTextInMail = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblName
            // 
            this.lblName.Location = new System.Drawing.Point(12, 15);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(110, 20);
            this.lblName.TabIndex = 0;
            this.lblName.Text = "Název";
            // 
            // tbName
            // 
            this.tbName.Location = new System.Drawing.Point(128, 12);
            this.tbName.Name = "tbName";
            this.tbName.Size = new System.Drawing.Size(280, 20);
            this.tbName.TabIndex = 1;
            // 
            // lblDefaultName
            // 
            this.lblDefaultName.ForeColor = System.Drawing.SystemColors.GrayText;
            this.lblDefaultName.Location = new System.Drawing.Point(128, 35);
            this.lblDefaultName.Name = "lblDefaultName";
            this.lblDefaultName.Size = new System.Drawing.Size(280, 18);
            this.lblDefaultName.TabIndex = 2;
            // 
            // lblBuiltInState
            // 
            this.lblBuiltInState.Location = new System.Drawing.Point(12, 61);
            this.lblBuiltInState.Name = "lblBuiltInState";
            this.lblBuiltInState.Size = new System.Drawing.Size(110, 20);
            this.lblBuiltInState.TabIndex = 3;
            this.lblBuiltInState.Text = "Odpovídá stavu";
            // 
            // cbBuiltInState
            // 
            this.cbBuiltInState.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbBuiltInState.Location = new System.Drawing.Point(128, 58);
            this.cbBuiltInState.Name = "cbBuiltInState";
            this.cbBuiltInState.Size = new System.Drawing.Size(280, 21);
            this.cbBuiltInState.TabIndex = 4;
            // 
            // chkSendMail
            // 
            this.chkSendMail.Location = new System.Drawing.Point(128, 88);
            this.chkSendMail.Name = "chkSendMail";
            this.chkSendMail.Size = new System.Drawing.Size(280, 20);
            this.chkSendMail.TabIndex = 5;
            this.chkSendMail.Text = "Poslat zákazníkovi e-mail";
            // 
            // lblTextInShop
            // 
            this.lblTextInShop.Location = new System.Drawing.Point(12, 117);
            this.lblTextInShop.Name = "lblTextInShop";
            this.lblTextInShop.Size = new System.Drawing.Size(110, 20);
            this.lblTextInShop.TabIndex = 6;
            this.lblTextInShop.Text = "Text v obchodě";
            // 
            // tbTextInShop
            // 
            this.tbTextInShop.Location = new System.Drawing.Point(128, 114);
            this.tbTextInShop.Multiline = true;
            this.tbTextInShop.Name = "tbTextInShop";
            this.tbTextInShop.Size = new System.Drawing.Size(280, 60);
            this.tbTextInShop.TabIndex = 7;
            // 
            // lblTextInMail
            // 
            this.lblTextInMail.Location = new System.Drawing.Point(12, 183);
            this.lblTextInMail.Name = "lblTextInMail";
            this.lblTextInMail.Size = new System.Drawing.Size(110, 20);
            this.lblTextInMail.TabIndex = 8;
            this.lblTextInMail.Text = "Text v e-mailu";
            // 
            // tbTextInMail
            // 
            this.tbTextInMail.Location = new System.Drawing.Point(128, 180);
            this.tbTextInMail.Multiline = true;
            this.tbTextInMail.Name = "tbTextInMail";
            this.tbTextInMail.Size = new System.Drawing.Size(280, 60);
            this.tbTextInMail.TabIndex = 9;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(252, 252);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 10;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(333, 252);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 11;
            this.btnCancel.Text = "Storno";
            // 
            // FormEditOrderState
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(420, 287);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.tbName);
            this.Controls.Add(this.lblDefaultName);
            this.Controls.Add(this.lblBuiltInState);
            this.Controls.Add(this.cbBuiltInState);
            this.Controls.Add(this.chkSendMail);
            this.Controls.Add(this.lblTextInShop);
            this.Controls.Add(this.tbTextInShop);
            this.Controls.Add(this.lblTextInMail);
            this.Controls.Add(this.tbTextInMail);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormEditOrderState";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Stav objednávky";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.TextBox tbName;
        private System.Windows.Forms.Label lblDefaultName;
        private System.Windows.Forms.Label lblBuiltInState;
        private System.Windows.Forms.ComboBox cbBuiltInState;
        private System.Windows.Forms.CheckBox chkSendMail;
        private System.Windows.Forms.Label lblTextInShop;
        private System.Windows.Forms.TextBox tbTextInShop;
        private System.Windows.Forms.Label lblTextInMail;
        private System.Windows.Forms.TextBox tbTextInMail;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
