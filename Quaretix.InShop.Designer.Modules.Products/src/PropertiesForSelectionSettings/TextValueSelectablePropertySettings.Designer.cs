namespace Quaretix.InShop.Designer.Modules.PropertiesForSelectionSettings {
	partial class TextValueSelectablePropertySettings {
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent() {
			this.lblValue = new System.Windows.Forms.Label();
			this.ulPropertyName = new Quaretix.InShop.Designer.GUI.Components.UnderlineLabel();
			this.tbValue = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// lblValue
			// 
			this.lblValue.AutoSize = true;
			this.lblValue.Location = new System.Drawing.Point(18, 36);
			this.lblValue.Name = "lblValue";
			this.lblValue.Size = new System.Drawing.Size(91, 13);
			this.lblValue.TabIndex = 24;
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
			this.ulPropertyName.TabIndex = 23;
			this.ulPropertyName.Text = "Property name";
			// 
			// tbValue
			// 
			this.tbValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.tbValue.Location = new System.Drawing.Point(21, 51);
			this.tbValue.Name = "tbValue";
			this.tbValue.Size = new System.Drawing.Size(375, 21);
			this.tbValue.TabIndex = 25;
			this.tbValue.Leave += new System.EventHandler(this.tbValue_Leave);
			this.tbValue.TextChanged += new System.EventHandler(this.tbValue_TextChanged);
			// 
			// TextValueSelectablePropertySettings
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tbValue);
			this.Controls.Add(this.lblValue);
			this.Controls.Add(this.ulPropertyName);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.Name = "TextValueSelectablePropertySettings";
			this.Size = new System.Drawing.Size(418, 241);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.Label lblValue;
		private Quaretix.InShop.Designer.GUI.Components.UnderlineLabel ulPropertyName;
		private System.Windows.Forms.TextBox tbValue;
	}
}
