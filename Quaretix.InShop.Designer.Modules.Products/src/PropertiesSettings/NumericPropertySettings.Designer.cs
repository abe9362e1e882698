namespace Quaretix.InShop.Designer.Modules.PropertiesSettings {
  partial class NumericPropertySettings {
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
      this.lblValue = new System.Windows.Forms.Label();
      this.ulPropertyName = new Quaretix.InShop.Designer.GUI.Components.UnderlineLabel();
      this.cbUseDefault = new System.Windows.Forms.CheckBox();
      this.ceValue = new Quaretix.InShop.Designer.GUI.Components.CurrencyEdit();
      this.rbUseOwn = new System.Windows.Forms.RadioButton();
      this.rbUseDefault = new System.Windows.Forms.RadioButton();
      this.lblDefValue = new System.Windows.Forms.Label();
      this.btnReset = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // lblValue
      // 
      this.lblValue.AutoSize = true;
      this.lblValue.Location = new System.Drawing.Point(34, 106);
      this.lblValue.Name = "lblValue";
      this.lblValue.Size = new System.Drawing.Size(91, 13);
      this.lblValue.TabIndex = 13;
      this.lblValue.Text = "Implicitni hodnota";
      this.lblValue.Visible = false;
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
      this.ulPropertyName.TabIndex = 12;
      this.ulPropertyName.Text = "Prop name";
      // 
      // cbUseDefault
      // 
      this.cbUseDefault.AutoSize = true;
      this.cbUseDefault.Location = new System.Drawing.Point(15, 33);
      this.cbUseDefault.Name = "cbUseDefault";
      this.cbUseDefault.Size = new System.Drawing.Size(137, 17);
      this.cbUseDefault.TabIndex = 11;
      this.cbUseDefault.Text = "Použít výchozí hodnotu";
      this.cbUseDefault.UseVisualStyleBackColor = true;
      this.cbUseDefault.Visible = false;
      this.cbUseDefault.CheckedChanged += new System.EventHandler(this.cbUseDefault_CheckedChanged);
      // 
      // ceValue
      // 
      this.ceValue.AutoUpdateInterval = 500;
      this.ceValue.AutoUpdateValue = true;
      this.ceValue.CurrencyFormat = "{0}";
      this.ceValue.ForeColor = System.Drawing.SystemColors.GrayText;
      this.ceValue.IgnoreDecimalSeparator = false;
      this.ceValue.Location = new System.Drawing.Point(34, 118);
      this.ceValue.MaxLength = 20;
      this.ceValue.MinusValueEnabled = false;
      this.ceValue.Name = "ceValue";
      this.ceValue.NullString = "";
      this.ceValue.NumberFormat = "#,##0.0#####";
      this.ceValue.Size = new System.Drawing.Size(93, 21);
      this.ceValue.TabIndex = 14;
      this.ceValue.Text = "               ";
      this.ceValue.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      this.ceValue.TruncateNumberFormat = "#,##0.";
      this.ceValue.Value = -2147483648;
      this.ceValue.OnValueChanged += new System.EventHandler(this.ceValue_OnValueChanged);
      // 
      // rbUseOwn
      // 
      this.rbUseOwn.AutoSize = true;
      this.rbUseOwn.Location = new System.Drawing.Point(15, 88);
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
      // lblDefValue
      // 
      this.lblDefValue.AutoSize = true;
      this.lblDefValue.Location = new System.Drawing.Point(39, 59);
      this.lblDefValue.Name = "lblDefValue";
      this.lblDefValue.Size = new System.Drawing.Size(17, 13);
      this.lblDefValue.TabIndex = 27;
      this.lblDefValue.Text = "—";
      // 
      // btnReset
      // 
      this.btnReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btnReset.FlatAppearance.BorderSize = 0;
      this.btnReset.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.btnReset.Image = global::Quaretix.InShop.Designer.Modules.Properties.Resources.Undo_16x16;
      this.btnReset.Location = new System.Drawing.Point(387, 5);
      this.btnReset.Name = "btnReset";
      this.btnReset.Size = new System.Drawing.Size(18, 18);
      this.btnReset.TabIndex = 28;
      this.btnReset.UseVisualStyleBackColor = true;
      this.btnReset.EnabledChanged += new System.EventHandler(this.btnReset_EnabledChanged);
      this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
      // 
      // NumericPropertySettings
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.btnReset);
      this.Controls.Add(this.lblDefValue);
      this.Controls.Add(this.rbUseOwn);
      this.Controls.Add(this.rbUseDefault);
      this.Controls.Add(this.ceValue);
      this.Controls.Add(this.lblValue);
      this.Controls.Add(this.ulPropertyName);
      this.Controls.Add(this.cbUseDefault);
      this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
      this.Name = "NumericPropertySettings";
      this.Size = new System.Drawing.Size(418, 301);
      this.VisibleChanged += new System.EventHandler(this.NumericPropertySettings_VisibleChanged);
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.Label lblValue;
    private Quaretix.InShop.Designer.GUI.Components.UnderlineLabel ulPropertyName;
    private System.Windows.Forms.CheckBox cbUseDefault;
    private Quaretix.InShop.Designer.GUI.Components.CurrencyEdit ceValue;
    private System.Windows.Forms.RadioButton rbUseOwn;
    private System.Windows.Forms.RadioButton rbUseDefault;
    private System.Windows.Forms.Label lblDefValue;
    private System.Windows.Forms.Button btnReset;
  }
}
