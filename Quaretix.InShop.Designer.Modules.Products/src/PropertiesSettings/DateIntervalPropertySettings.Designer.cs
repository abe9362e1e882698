namespace Quaretix.InShop.Designer.Modules.PropertiesSettings
{
    partial class DateIntervalPropertySettings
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
            this.ulPropertyName = new Quaretix.InShop.Designer.GUI.Components.UnderlineLabel();
            this.cbUseDefault = new System.Windows.Forms.CheckBox();
            this.dtpDateTo = new System.Windows.Forms.DateTimePicker();
            this.lblDateTo = new System.Windows.Forms.Label();
            this.dtpDateFrom = new System.Windows.Forms.DateTimePicker();
            this.lblDateFrom = new System.Windows.Forms.Label();
            this.rbUseOwn = new System.Windows.Forms.RadioButton();
            this.rbUseDefault = new System.Windows.Forms.RadioButton();
            this.dtpDefDateTo = new System.Windows.Forms.DateTimePicker();
            this.lblDefDateTo = new System.Windows.Forms.Label();
            this.dtpDefDateFrom = new System.Windows.Forms.DateTimePicker();
            this.lblDefDateFrom = new System.Windows.Forms.Label();
            this.btnReset = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // ulPropertyName
            // 
            this.ulPropertyName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.ulPropertyName.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.ulPropertyName.GradientEndColor = System.Drawing.Color.Transparent;
            this.ulPropertyName.GradientHeight = 1;
            this.ulPropertyName.GradientLength = 80;
            this.ulPropertyName.GradientStartColor = System.Drawing.SystemColors.ControlDark;
            this.ulPropertyName.LineStartLeft = 0;
            this.ulPropertyName.LineStartTop = 14;
            this.ulPropertyName.Location = new System.Drawing.Point(9, 9);
            this.ulPropertyName.Name = "ulPropertyName";
            this.ulPropertyName.Size = new System.Drawing.Size(396, 15);
            this.ulPropertyName.TabIndex = 19;
            this.ulPropertyName.Text = "Prop name";
            // 
            // cbUseDefault
            // 
            this.cbUseDefault.AutoSize = true;
            this.cbUseDefault.Location = new System.Drawing.Point(15, 33);
            this.cbUseDefault.Name = "cbUseDefault";
            this.cbUseDefault.Size = new System.Drawing.Size(137, 17);
            this.cbUseDefault.TabIndex = 18;
            this.cbUseDefault.Text = "Použít výchozí hodnotu";
            this.cbUseDefault.UseVisualStyleBackColor = true;
            this.cbUseDefault.Visible = false;
            this.cbUseDefault.CheckedChanged += new System.EventHandler(this.cbUseDefault_CheckedChanged);
            // 
            // dtpDateTo
            // 
            this.dtpDateTo.CustomFormat = "d. MMMM yyyy, HH:mm:ss";
            this.dtpDateTo.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpDateTo.Location = new System.Drawing.Point(224, 149);
            this.dtpDateTo.Name = "dtpDateTo";
            this.dtpDateTo.Size = new System.Drawing.Size(186, 21);
            this.dtpDateTo.TabIndex = 23;
            this.dtpDateTo.ValueChanged += new System.EventHandler(this.dtpDateTo_ValueChanged);
            // 
            // lblDateTo
            // 
            this.lblDateTo.AutoSize = true;
            this.lblDateTo.Location = new System.Drawing.Point(224, 133);
            this.lblDateTo.Name = "lblDateTo";
            this.lblDateTo.Size = new System.Drawing.Size(109, 13);
            this.lblDateTo.TabIndex = 22;
            this.lblDateTo.Text = "Max hodnota datumu";
            // 
            // dtpDateFrom
            // 
            this.dtpDateFrom.CustomFormat = "d. MMMM yyyy, HH:mm:ss";
            this.dtpDateFrom.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpDateFrom.Location = new System.Drawing.Point(32, 149);
            this.dtpDateFrom.Name = "dtpDateFrom";
            this.dtpDateFrom.Size = new System.Drawing.Size(186, 21);
            this.dtpDateFrom.TabIndex = 21;
            this.dtpDateFrom.ValueChanged += new System.EventHandler(this.dtpDateTo_ValueChanged);
            // 
            // lblDateFrom
            // 
            this.lblDateFrom.AutoSize = true;
            this.lblDateFrom.Location = new System.Drawing.Point(32, 133);
            this.lblDateFrom.Name = "lblDateFrom";
            this.lblDateFrom.Size = new System.Drawing.Size(105, 13);
            this.lblDateFrom.TabIndex = 20;
            this.lblDateFrom.Text = "Min hodnota datumu";
            // 
            // rbUseOwn
            // 
            this.rbUseOwn.AutoSize = true;
            this.rbUseOwn.Location = new System.Drawing.Point(15, 111);
            this.rbUseOwn.Name = "rbUseOwn";
            this.rbUseOwn.Size = new System.Drawing.Size(95, 17);
            this.rbUseOwn.TabIndex = 26;
            this.rbUseOwn.TabStop = true;
            this.rbUseOwn.Text = "zde vybranou:";
            this.rbUseOwn.UseVisualStyleBackColor = true;
            this.rbUseOwn.CheckedChanged += new System.EventHandler(this.cbUseDefault_CheckedChanged);
            // 
            // rbUseDefault
            // 
            this.rbUseDefault.AutoSize = true;
            this.rbUseDefault.Location = new System.Drawing.Point(15, 33);
            this.rbUseDefault.Name = "rbUseDefault";
            this.rbUseDefault.Size = new System.Drawing.Size(97, 17);
            this.rbUseDefault.TabIndex = 25;
            this.rbUseDefault.TabStop = true;
            this.rbUseDefault.Text = "pouzit vychozi:";
            this.rbUseDefault.UseVisualStyleBackColor = true;
            this.rbUseDefault.CheckedChanged += new System.EventHandler(this.cbUseDefault_CheckedChanged);
            // 
            // dtpDefDateTo
            // 
            this.dtpDefDateTo.CalendarForeColor = System.Drawing.SystemColors.GrayText;
            this.dtpDefDateTo.CalendarMonthBackground = System.Drawing.SystemColors.ButtonFace;
            this.dtpDefDateTo.CustomFormat = "d. MMMM yyyy, HH:mm:ss";
            this.dtpDefDateTo.Enabled = false;
            this.dtpDefDateTo.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpDefDateTo.Location = new System.Drawing.Point(224, 71);
            this.dtpDefDateTo.Name = "dtpDefDateTo";
            this.dtpDefDateTo.Size = new System.Drawing.Size(186, 21);
            this.dtpDefDateTo.TabIndex = 30;
            // 
            // lblDefDateTo
            // 
            this.lblDefDateTo.AutoSize = true;
            this.lblDefDateTo.Location = new System.Drawing.Point(224, 55);
            this.lblDefDateTo.Name = "lblDefDateTo";
            this.lblDefDateTo.Size = new System.Drawing.Size(109, 13);
            this.lblDefDateTo.TabIndex = 29;
            this.lblDefDateTo.Text = "Max hodnota datumu";
            // 
            // dtpDefDateFrom
            // 
            this.dtpDefDateFrom.CalendarForeColor = System.Drawing.SystemColors.GrayText;
            this.dtpDefDateFrom.CalendarMonthBackground = System.Drawing.SystemColors.ButtonFace;
            this.dtpDefDateFrom.CustomFormat = "d. MMMM yyyy, HH:mm:ss";
            this.dtpDefDateFrom.Enabled = false;
            this.dtpDefDateFrom.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpDefDateFrom.Location = new System.Drawing.Point(32, 71);
            this.dtpDefDateFrom.Name = "dtpDefDateFrom";
            this.dtpDefDateFrom.Size = new System.Drawing.Size(186, 21);
            this.dtpDefDateFrom.TabIndex = 28;
            // 
            // lblDefDateFrom
            // 
            this.lblDefDateFrom.AutoSize = true;
            this.lblDefDateFrom.Location = new System.Drawing.Point(32, 55);
            this.lblDefDateFrom.Name = "lblDefDateFrom";
            this.lblDefDateFrom.Size = new System.Drawing.Size(105, 13);
            this.lblDefDateFrom.TabIndex = 27;
            this.lblDefDateFrom.Text = "Min hodnota datumu";
            // 
            // btnReset
            // 
            this.btnReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnReset.FlatAppearance.BorderSize = 0;
            this.btnReset.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnReset.Image = global::Quaretix.InShop.Designer.Modules.Properties.Resources.Undo_16x16;
            this.btnReset.Location = new System.Drawing.Point(388, 3);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(18, 18);
            this.btnReset.TabIndex = 31;
            this.btnReset.UseVisualStyleBackColor = true;
            this.btnReset.EnabledChanged += new System.EventHandler(this.btnReset_EnabledChanged);
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // DateIntervalPropertySettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnReset);
            this.Controls.Add(this.dtpDefDateTo);
            this.Controls.Add(this.lblDefDateTo);
            this.Controls.Add(this.dtpDefDateFrom);
            this.Controls.Add(this.lblDefDateFrom);
            this.Controls.Add(this.rbUseOwn);
            this.Controls.Add(this.rbUseDefault);
            this.Controls.Add(this.dtpDateTo);
            this.Controls.Add(this.lblDateTo);
            this.Controls.Add(this.dtpDateFrom);
            this.Controls.Add(this.lblDateFrom);
            this.Controls.Add(this.ulPropertyName);
            this.Controls.Add(this.cbUseDefault);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.Name = "DateIntervalPropertySettings";
            this.Size = new System.Drawing.Size(418, 241);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private GUI.Components.UnderlineLabel ulPropertyName;
        private System.Windows.Forms.CheckBox cbUseDefault;
        private System.Windows.Forms.DateTimePicker dtpDateTo;
        private System.Windows.Forms.Label lblDateTo;
        private System.Windows.Forms.DateTimePicker dtpDateFrom;
        private System.Windows.Forms.Label lblDateFrom;
        private System.Windows.Forms.RadioButton rbUseOwn;
        private System.Windows.Forms.RadioButton rbUseDefault;
        private System.Windows.Forms.DateTimePicker dtpDefDateTo;
        private System.Windows.Forms.Label lblDefDateTo;
        private System.Windows.Forms.DateTimePicker dtpDefDateFrom;
        private System.Windows.Forms.Label lblDefDateFrom;
        private System.Windows.Forms.Button btnReset;
    }
}
