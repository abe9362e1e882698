using Quaretix.InShop.Designer.GUI.Components;
namespace Quaretix.InShop.Designer.Modules.PropertiesForSelectionSettings
{
	partial class NumericIntervalSelectablePropertySettings
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.ceValue = new CurrencyEdit();
			this.lblValue = new System.Windows.Forms.Label();
			this.ulPropertyName = new UnderlineLabel();
            this.gbCharges = new System.Windows.Forms.GroupBox();
            this.cbUseCharges = new System.Windows.Forms.CheckBox();
            this.leCharge = new LabeledCurrencyEdit();
            this.lblChargeStep = new System.Windows.Forms.Label();
            this.lblChargeUnit = new System.Windows.Forms.Label();
			this.ceChargeStep = new CurrencyEdit();
			this.gbCharges.SuspendLayout();
			this.SuspendLayout();
			// 
			// ceValue
			// 
			this.ceValue.CurrencyFormat = "{0}";
			this.ceValue.ForeColor = System.Drawing.SystemColors.GrayText;
			this.ceValue.Location = new System.Drawing.Point(21, 51);
			this.ceValue.MaxLength = 20;
			this.ceValue.Name = "ceValue";
			this.ceValue.NullString = "";
			this.ceValue.NumberFormat = "#,##0.#####";
			this.ceValue.Size = new System.Drawing.Size(138, 21);
			this.ceValue.TabIndex = 19;
			this.ceValue.Text = "                       ";
			this.ceValue.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.ceValue.TruncateNumberFormat = "#,##0.#####";
			this.ceValue.Value = int.MinValue;
			this.ceValue.OnValueChanged += new System.EventHandler(this.ceValue_OnValueChanged_1);
			// 
			// lblValue
			// 
			this.lblValue.AutoSize = true;
			this.lblValue.Location = new System.Drawing.Point(18, 36);
			this.lblValue.Name = "lblValue";
			this.lblValue.Size = new System.Drawing.Size(91, 13);
			this.lblValue.TabIndex = 18;
			this.lblValue.Text = "Implicitni hodnota";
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
			this.ulPropertyName.TabIndex = 17;
			this.ulPropertyName.Text = "Property name";
			// 
			// gbCharges
			// 
			this.gbCharges.Controls.Add(this.ceChargeStep);
			this.gbCharges.Controls.Add(this.lblChargeUnit);
			this.gbCharges.Controls.Add(this.lblChargeStep);
			this.gbCharges.Controls.Add(this.leCharge);
			this.gbCharges.Controls.Add(this.cbUseCharges);
			this.gbCharges.Location = new System.Drawing.Point(21, 84);
			this.gbCharges.Name = "gbCharges";
			this.gbCharges.Size = new System.Drawing.Size(372, 93);
			this.gbCharges.TabIndex = 20;
			this.gbCharges.TabStop = false;
			this.gbCharges.Text = "Priplatky";
			// 
			// cbUseCharges
			// 
			this.cbUseCharges.AutoSize = true;
			this.cbUseCharges.Location = new System.Drawing.Point(15, 24);
			this.cbUseCharges.Name = "cbUseCharges";
			this.cbUseCharges.Size = new System.Drawing.Size(204, 17);
			this.cbUseCharges.TabIndex = 0;
			this.cbUseCharges.Text = "Uctovat priplatky za kazdou jednotku";
			this.cbUseCharges.UseVisualStyleBackColor = true;
			this.cbUseCharges.CheckedChanged += new System.EventHandler(this.cbUseCharges_CheckedChanged);
			// 
			// leCharge
			// 
			this.leCharge.CurrencyFormat = "{0} Kč";
			this.leCharge.ForeColor = System.Drawing.SystemColors.ControlText;
			this.leCharge.LabelFont = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.leCharge.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
			this.leCharge.LabelSpacing = 3;
			this.leCharge.LabelText = "Priplatek";
			this.leCharge.Location = new System.Drawing.Point(72, 51);
			this.leCharge.MaxLength = 20;
			this.leCharge.Name = "leCharge";
			this.leCharge.NullString = "";
			this.leCharge.NumberFormat = "#,##0.00";
			this.leCharge.Size = new System.Drawing.Size(75, 21);
			this.leCharge.TabIndex = 1;
			this.leCharge.Text = "0 Kč";
			this.leCharge.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.leCharge.TruncateNumberFormat = "#,##0.";
			this.leCharge.Value = 0;
			this.leCharge.OnValueChanged += new System.EventHandler(this.cbUseCharges_CheckedChanged);
			// 
			// lblChargeStep
			// 
			this.lblChargeStep.AutoSize = true;
			this.lblChargeStep.Location = new System.Drawing.Point(156, 54);
			this.lblChargeStep.Name = "lblChargeStep";
			this.lblChargeStep.Size = new System.Drawing.Size(60, 13);
			this.lblChargeStep.TabIndex = 3;
			this.lblChargeStep.Text = "za kazdych";
			// 
			// lblChargeUnit
			// 
			this.lblChargeUnit.AutoSize = true;
			this.lblChargeUnit.Location = new System.Drawing.Point(276, 54);
			this.lblChargeUnit.Name = "lblChargeUnit";
			this.lblChargeUnit.Size = new System.Drawing.Size(49, 13);
			this.lblChargeUnit.TabIndex = 6;
			this.lblChargeUnit.Text = "jednotek";
			// 
			// ceChargeStep
			// 
			this.ceChargeStep.CurrencyFormat = "{0}";
			this.ceChargeStep.ForeColor = System.Drawing.SystemColors.GrayText;
			this.ceChargeStep.Location = new System.Drawing.Point(222, 51);
			this.ceChargeStep.MaxLength = 20;
			this.ceChargeStep.Name = "ceChargeStep";
			this.ceChargeStep.NullString = "";
			this.ceChargeStep.NumberFormat = "#,##0.00";
			this.ceChargeStep.Size = new System.Drawing.Size(48, 21);
			this.ceChargeStep.TabIndex = 7;
			this.ceChargeStep.Text = "        ";
			this.ceChargeStep.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.ceChargeStep.TruncateNumberFormat = "#,##0.";
			this.ceChargeStep.Value = int.MinValue;
			this.ceChargeStep.OnValueChanged += new System.EventHandler(this.cbUseCharges_CheckedChanged);
			// 
			// NumericIntervalSelectablePropertySettings
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.gbCharges);
			this.Controls.Add(this.ceValue);
			this.Controls.Add(this.lblValue);
			this.Controls.Add(this.ulPropertyName);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.Name = "NumericIntervalSelectablePropertySettings";
			this.Size = new System.Drawing.Size(418, 241);
			this.gbCharges.ResumeLayout(false);
			this.gbCharges.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
		private UnderlineLabel ulPropertyName;
		private System.Windows.Forms.Label lblValue;
		private CurrencyEdit ceValue;
        private System.Windows.Forms.GroupBox gbCharges;
        private System.Windows.Forms.CheckBox cbUseCharges;
		private CurrencyEdit ceChargeStep;
        private System.Windows.Forms.Label lblChargeUnit;
        private System.Windows.Forms.Label lblChargeStep;
		private LabeledCurrencyEdit leCharge;
	}
}
