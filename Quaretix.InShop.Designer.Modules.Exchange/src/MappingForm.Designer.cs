namespace Quaretix.InShop.Designer.Modules.Exchange {
	partial class MappingForm {
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this.isObjectMappingControl1 = new Quaretix.InShop.Designer.Modules.Exchange.ISObjectMappingControl();
			this.panelBottom = new System.Windows.Forms.Panel();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOk = new System.Windows.Forms.Button();
			this.panelBottom.SuspendLayout();
			this.SuspendLayout();
			// 
			// isObjectMappingControl1
			// 
			this.isObjectMappingControl1.AddingEnabled = false;
			this.isObjectMappingControl1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.isObjectMappingControl1.CaptionVisible = false;
			this.isObjectMappingControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.isObjectMappingControl1.Location = new System.Drawing.Point(0, 0);
			this.isObjectMappingControl1.Name = "isObjectMappingControl1";
			this.isObjectMappingControl1.Size = new System.Drawing.Size(779, 441);
			this.isObjectMappingControl1.TabIndex = 0;
			this.isObjectMappingControl1.DataChanged += new System.EventHandler(this.isObjectMappingControl1_DataChanged);
			// 
			// panelBottom
			// 
			this.panelBottom.Controls.Add(this.btnCancel);
			this.panelBottom.Controls.Add(this.btnOk);
			this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelBottom.Location = new System.Drawing.Point(0, 441);
			this.panelBottom.Name = "panelBottom";
			this.panelBottom.Size = new System.Drawing.Size(779, 100);
			this.panelBottom.TabIndex = 1;
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(604, 31);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(152, 45);
			this.btnCancel.TabIndex = 0;
			this.btnCancel.Text = "Storno";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// btnOk
			// 
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.Location = new System.Drawing.Point(413, 31);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(152, 45);
			this.btnOk.TabIndex = 0;
			this.btnOk.Text = "Ok";
			this.btnOk.UseVisualStyleBackColor = true;
			// 
			// MappingForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(12F, 25F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(779, 541);
			this.Controls.Add(this.isObjectMappingControl1);
			this.Controls.Add(this.panelBottom);
			this.Name = "MappingForm";
			this.Text = "MappingForm";
			this.panelBottom.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private ISObjectMappingControl isObjectMappingControl1;
		private System.Windows.Forms.Panel panelBottom;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOk;
	}
}
