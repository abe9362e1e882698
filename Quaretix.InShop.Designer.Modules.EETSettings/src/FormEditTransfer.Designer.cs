namespace Quaretix.InShop.Designer.Modules.EETSettings
{
    partial class FormEditTransfer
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.pnlMain = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.cbReason = new System.Windows.Forms.ComboBox();
            this.pnlTaxPayer = new System.Windows.Forms.Panel();
            this.rbVATManual = new System.Windows.Forms.RadioButton();
            this.lblVAT = new System.Windows.Forms.Label();
            this.rbVATAuto = new System.Windows.Forms.RadioButton();
            this.pnlVATDetail = new System.Windows.Forms.Panel();
            this.leAmountNoVAT = new Quaretix.InShop.Designer.GUI.Components.LabeledCurrencyEdit();
            this.leAmountVAT3 = new Quaretix.InShop.Designer.GUI.Components.LabeledCurrencyEdit();
            this.leAmountVAT2 = new Quaretix.InShop.Designer.GUI.Components.LabeledCurrencyEdit();
            this.leAmountVAT1 = new Quaretix.InShop.Designer.GUI.Components.LabeledCurrencyEdit();
            this.leOriginalAmount = new Quaretix.InShop.Designer.GUI.Components.LabeledCurrencyEdit();
            this.lePaidAmount = new Quaretix.InShop.Designer.GUI.Components.LabeledCurrencyEdit();
            this.pnlBottom.SuspendLayout();
            this.pnlMain.SuspendLayout();
            this.pnlTaxPayer.SuspendLayout();
            this.pnlVATDetail.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlBottom
            // 
            this.pnlBottom.Controls.Add(this.btnCancel);
            this.pnlBottom.Controls.Add(this.btnOK);
            this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlBottom.Location = new System.Drawing.Point(0, 311);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new System.Drawing.Size(498, 64);
            this.pnlBottom.TabIndex = 0;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(379, 22);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Storno";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(274, 22);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "Odeslat";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // pnlMain
            // 
            this.pnlMain.Controls.Add(this.label1);
            this.pnlMain.Controls.Add(this.cbReason);
            this.pnlMain.Controls.Add(this.pnlTaxPayer);
            this.pnlMain.Controls.Add(this.leOriginalAmount);
            this.pnlMain.Controls.Add(this.lePaidAmount);
            this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMain.Location = new System.Drawing.Point(0, 0);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(498, 311);
            this.pnlMain.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(69, 113);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(75, 13);
            this.label1.TabIndex = 12;
            this.label1.Text = "Důvod změny:";
            // 
            // cbReason
            // 
            this.cbReason.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbReason.FormattingEnabled = true;
            this.cbReason.Location = new System.Drawing.Point(191, 110);
            this.cbReason.Name = "cbReason";
            this.cbReason.Size = new System.Drawing.Size(275, 21);
            this.cbReason.TabIndex = 11;
            this.cbReason.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.cbReason_Format);
            // 
            // pnlTaxPayer
            // 
            this.pnlTaxPayer.Controls.Add(this.rbVATManual);
            this.pnlTaxPayer.Controls.Add(this.lblVAT);
            this.pnlTaxPayer.Controls.Add(this.rbVATAuto);
            this.pnlTaxPayer.Controls.Add(this.pnlVATDetail);
            this.pnlTaxPayer.Location = new System.Drawing.Point(11, 138);
            this.pnlTaxPayer.Name = "pnlTaxPayer";
            this.pnlTaxPayer.Size = new System.Drawing.Size(486, 165);
            this.pnlTaxPayer.TabIndex = 8;
            // 
            // rbVATManual
            // 
            this.rbVATManual.AutoSize = true;
            this.rbVATManual.Location = new System.Drawing.Point(314, 6);
            this.rbVATManual.Name = "rbVATManual";
            this.rbVATManual.Size = new System.Drawing.Size(100, 17);
            this.rbVATManual.TabIndex = 7;
            this.rbVATManual.TabStop = true;
            this.rbVATManual.Text = "zadat manuálně";
            this.rbVATManual.UseVisualStyleBackColor = true;
            this.rbVATManual.CheckedChanged += new System.EventHandler(this.rbVATManual_CheckedChanged);
            // 
            // lblVAT
            // 
            this.lblVAT.AutoSize = true;
            this.lblVAT.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblVAT.Location = new System.Drawing.Point(9, 9);
            this.lblVAT.Name = "lblVAT";
            this.lblVAT.Size = new System.Drawing.Size(75, 13);
            this.lblVAT.TabIndex = 6;
            this.lblVAT.Text = "Rozpis DPH";
            // 
            // rbVATAuto
            // 
            this.rbVATAuto.AutoSize = true;
            this.rbVATAuto.Location = new System.Drawing.Point(102, 7);
            this.rbVATAuto.Name = "rbVATAuto";
            this.rbVATAuto.Size = new System.Drawing.Size(190, 17);
            this.rbVATAuto.TabIndex = 5;
            this.rbVATAuto.TabStop = true;
            this.rbVATAuto.Text = "upravit automaticky proporcionálně";
            this.rbVATAuto.UseVisualStyleBackColor = true;
            this.rbVATAuto.CheckedChanged += new System.EventHandler(this.rbVATAuto_CheckedChanged);
            // 
            // pnlVATDetail
            // 
            this.pnlVATDetail.Controls.Add(this.leAmountNoVAT);
            this.pnlVATDetail.Controls.Add(this.leAmountVAT3);
            this.pnlVATDetail.Controls.Add(this.leAmountVAT2);
            this.pnlVATDetail.Controls.Add(this.leAmountVAT1);
            this.pnlVATDetail.Location = new System.Drawing.Point(8, 31);
            this.pnlVATDetail.Name = "pnlVATDetail";
            this.pnlVATDetail.Size = new System.Drawing.Size(460, 132);
            this.pnlVATDetail.TabIndex = 4;
            // 
            // leAmountNoVAT
            // 
            this.leAmountNoVAT.AutoUpdateInterval = 1500;
            this.leAmountNoVAT.AutoUpdateValue = true;
            this.leAmountNoVAT.CurrencyFormat = "{0} Kč";
            this.leAmountNoVAT.ForeColor = System.Drawing.SystemColors.GrayText;
            this.leAmountNoVAT.IgnoreDecimalSeparator = false;
            this.leAmountNoVAT.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.leAmountNoVAT.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
            this.leAmountNoVAT.LabelSpacing = 8;
            this.leAmountNoVAT.LabelText = "Částka nepodléhající DPH";
            this.leAmountNoVAT.Location = new System.Drawing.Point(172, 95);
            this.leAmountNoVAT.MaxLength = 20;
            this.leAmountNoVAT.MinusValueEnabled = false;
            this.leAmountNoVAT.Name = "leAmountNoVAT";
            this.leAmountNoVAT.NullString = "(nezadáno)";
            this.leAmountNoVAT.NumberFormat = "#,##0.00";
            this.leAmountNoVAT.Size = new System.Drawing.Size(133, 20);
            this.leAmountNoVAT.TabIndex = 0;
            this.leAmountNoVAT.Text = "(nezadáno)       ";
            this.leAmountNoVAT.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.leAmountNoVAT.TruncateNumberFormat = "#,##0.";
            this.leAmountNoVAT.Value = -2.147483648E+09;
            // 
            // leAmountVAT3
            // 
            this.leAmountVAT3.AutoUpdateInterval = 1500;
            this.leAmountVAT3.AutoUpdateValue = true;
            this.leAmountVAT3.CurrencyFormat = "{0} Kč";
            this.leAmountVAT3.ForeColor = System.Drawing.SystemColors.GrayText;
            this.leAmountVAT3.IgnoreDecimalSeparator = false;
            this.leAmountVAT3.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.leAmountVAT3.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
            this.leAmountVAT3.LabelSpacing = 8;
            this.leAmountVAT3.LabelText = "Základ DPH 10 %";
            this.leAmountVAT3.Location = new System.Drawing.Point(172, 69);
            this.leAmountVAT3.MaxLength = 20;
            this.leAmountVAT3.MinusValueEnabled = false;
            this.leAmountVAT3.Name = "leAmountVAT3";
            this.leAmountVAT3.NullString = "(nezadáno)";
            this.leAmountVAT3.NumberFormat = "#,##0.00";
            this.leAmountVAT3.Size = new System.Drawing.Size(133, 20);
            this.leAmountVAT3.TabIndex = 0;
            this.leAmountVAT3.Text = "(nezadáno)       ";
            this.leAmountVAT3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.leAmountVAT3.TruncateNumberFormat = "#,##0.";
            this.leAmountVAT3.Value = -2.147483648E+09;
            // 
            // leAmountVAT2
            // 
            this.leAmountVAT2.AutoUpdateInterval = 1500;
            this.leAmountVAT2.AutoUpdateValue = true;
            this.leAmountVAT2.CurrencyFormat = "{0} Kč";
            this.leAmountVAT2.ForeColor = System.Drawing.SystemColors.GrayText;
            this.leAmountVAT2.IgnoreDecimalSeparator = false;
            this.leAmountVAT2.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.leAmountVAT2.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
            this.leAmountVAT2.LabelSpacing = 8;
            this.leAmountVAT2.LabelText = "Základ DPH 15 %";
            this.leAmountVAT2.Location = new System.Drawing.Point(172, 43);
            this.leAmountVAT2.MaxLength = 20;
            this.leAmountVAT2.MinusValueEnabled = false;
            this.leAmountVAT2.Name = "leAmountVAT2";
            this.leAmountVAT2.NullString = "(nezadáno)";
            this.leAmountVAT2.NumberFormat = "#,##0.00";
            this.leAmountVAT2.Size = new System.Drawing.Size(133, 20);
            this.leAmountVAT2.TabIndex = 0;
            this.leAmountVAT2.Text = "(nezadáno)       ";
            this.leAmountVAT2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.leAmountVAT2.TruncateNumberFormat = "#,##0.";
            this.leAmountVAT2.Value = -2.147483648E+09;
            // 
            // leAmountVAT1
            // 
            this.leAmountVAT1.AutoUpdateInterval = 1500;
            this.leAmountVAT1.AutoUpdateValue = true;
            this.leAmountVAT1.CurrencyFormat = "{0} Kč";
            this.leAmountVAT1.ForeColor = System.Drawing.SystemColors.GrayText;
            this.leAmountVAT1.IgnoreDecimalSeparator = false;
            this.leAmountVAT1.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.leAmountVAT1.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
            this.leAmountVAT1.LabelSpacing = 8;
            this.leAmountVAT1.LabelText = "Základ DPH 21 %";
            this.leAmountVAT1.Location = new System.Drawing.Point(172, 17);
            this.leAmountVAT1.MaxLength = 20;
            this.leAmountVAT1.MinusValueEnabled = false;
            this.leAmountVAT1.Name = "leAmountVAT1";
            this.leAmountVAT1.NullString = "(nezadáno)";
            this.leAmountVAT1.NumberFormat = "#,##0.00";
            this.leAmountVAT1.Size = new System.Drawing.Size(133, 20);
            this.leAmountVAT1.TabIndex = 0;
            this.leAmountVAT1.Text = "(nezadáno)       ";
            this.leAmountVAT1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.leAmountVAT1.TruncateNumberFormat = "#,##0.";
            this.leAmountVAT1.Value = -2.147483648E+09;
            // 
            // leOriginalAmount
            // 
            this.leOriginalAmount.AutoUpdateInterval = 1500;
            this.leOriginalAmount.AutoUpdateValue = true;
            this.leOriginalAmount.CurrencyFormat = "{0} Kč";
            this.leOriginalAmount.ForeColor = System.Drawing.SystemColors.GrayText;
            this.leOriginalAmount.IgnoreDecimalSeparator = false;
            this.leOriginalAmount.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.leOriginalAmount.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
            this.leOriginalAmount.LabelSpacing = 8;
            this.leOriginalAmount.LabelText = "Původní výše tržby (CZK)";
            this.leOriginalAmount.Location = new System.Drawing.Point(190, 34);
            this.leOriginalAmount.MaxLength = 20;
            this.leOriginalAmount.MinusValueEnabled = false;
            this.leOriginalAmount.Name = "leOriginalAmount";
            this.leOriginalAmount.NullString = "(nezadáno)";
            this.leOriginalAmount.NumberFormat = "#,##0.00";
            this.leOriginalAmount.ReadOnly = true;
            this.leOriginalAmount.Size = new System.Drawing.Size(133, 20);
            this.leOriginalAmount.TabIndex = 0;
            this.leOriginalAmount.Text = "(nezadáno)       ";
            this.leOriginalAmount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.leOriginalAmount.TruncateNumberFormat = "#,##0.";
            this.leOriginalAmount.Value = -2.147483648E+09;
            // 
            // lePaidAmount
            // 
            this.lePaidAmount.AutoUpdateInterval = 1500;
            this.lePaidAmount.AutoUpdateValue = true;
            this.lePaidAmount.CurrencyFormat = "{0} Kč";
            this.lePaidAmount.ForeColor = System.Drawing.SystemColors.GrayText;
            this.lePaidAmount.IgnoreDecimalSeparator = false;
            this.lePaidAmount.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.lePaidAmount.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
            this.lePaidAmount.LabelSpacing = 8;
            this.lePaidAmount.LabelText = "Nová výše tržby (CZK)";
            this.lePaidAmount.Location = new System.Drawing.Point(190, 82);
            this.lePaidAmount.MaxLength = 20;
            this.lePaidAmount.MinusValueEnabled = false;
            this.lePaidAmount.Name = "lePaidAmount";
            this.lePaidAmount.NullString = "(nezadáno)";
            this.lePaidAmount.NumberFormat = "#,##0.00";
            this.lePaidAmount.Size = new System.Drawing.Size(133, 20);
            this.lePaidAmount.TabIndex = 0;
            this.lePaidAmount.Text = "(nezadáno)       ";
            this.lePaidAmount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.lePaidAmount.TruncateNumberFormat = "#,##0.";
            this.lePaidAmount.Value = -2.147483648E+09;
            this.lePaidAmount.OnValueChanged += new System.EventHandler(this.lePaidAmount_OnValueChanged);
            // 
            // FormEditTransfer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(498, 375);
            this.Controls.Add(this.pnlMain);
            this.Controls.Add(this.pnlBottom);
            this.Name = "FormEditTransfer";
            this.Text = "Vlastní hlášení EET";
            this.pnlBottom.ResumeLayout(false);
            this.pnlMain.ResumeLayout(false);
            this.pnlMain.PerformLayout();
            this.pnlTaxPayer.ResumeLayout(false);
            this.pnlTaxPayer.PerformLayout();
            this.pnlVATDetail.ResumeLayout(false);
            this.pnlVATDetail.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.Panel pnlBottom;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Panel pnlMain;
        private System.Windows.Forms.Panel pnlVATDetail;
        private GUI.Components.LabeledCurrencyEdit leAmountNoVAT;
        private GUI.Components.LabeledCurrencyEdit leAmountVAT3;
        private GUI.Components.LabeledCurrencyEdit leAmountVAT2;
        private GUI.Components.LabeledCurrencyEdit leAmountVAT1;
        private GUI.Components.LabeledCurrencyEdit leOriginalAmount;
        private GUI.Components.LabeledCurrencyEdit lePaidAmount;
        private System.Windows.Forms.RadioButton rbVATManual;
        private System.Windows.Forms.Label lblVAT;
        private System.Windows.Forms.RadioButton rbVATAuto;
        private System.Windows.Forms.Panel pnlTaxPayer;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cbReason;
    }
}
