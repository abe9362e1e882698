namespace Quaretix.InShop.Designer.Modules
{
	partial class ThumbForm
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.panel = new System.Windows.Forms.Panel();
			this.panel2 = new System.Windows.Forms.Panel();
			this.tool = new Quaretix.InShop.Designer.GUI.Components.MKThumbnailTool();
			this.panel1 = new System.Windows.Forms.Panel();
			this.pTitle = new Quaretix.InShop.Designer.GUI.Components.AVThickPanel();
			this.btnStorno = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.panel.SuspendLayout();
			this.panel2.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel
			// 
			this.panel.Controls.Add(this.panel2);
			this.panel.Controls.Add(this.panel1);
			this.panel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel.Location = new System.Drawing.Point(10, 10);
			this.panel.Name = "panel";
			this.panel.Size = new System.Drawing.Size(352, 361);
			this.panel.TabIndex = 0;
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.tool);
			this.panel2.Location = new System.Drawing.Point(0, 29);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(350, 324);
			this.panel2.TabIndex = 2;
			// 
			// tool
			// 
			this.tool.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tool.Infrastructure = null;
			this.tool.IsWidthLastChanged = false;
			this.tool.Location = new System.Drawing.Point(0, 0);
			this.tool.Name = "tool";
			this.tool.Size = new System.Drawing.Size(350, 324);
			this.tool.TabIndex = 0;
			this.tool.Thumbnail = null;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.pTitle);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(352, 29);
			this.panel1.TabIndex = 1;
			// 
			// pTitle
			// 
			this.pTitle.BackColor = System.Drawing.SystemColors.ControlDark;
			this.pTitle.ColorGradientEnd = System.Drawing.SystemColors.ControlLight;
			this.pTitle.ColorGradientStart = System.Drawing.SystemColors.ControlLightLight;
			this.pTitle.DoubleBufferedEnabled = true;
			this.pTitle.DrawBottomLine = true;
			this.pTitle.DrawGradient = false;
			this.pTitle.DrawLeftLine = true;
			this.pTitle.DrawRightLine = true;
			this.pTitle.DrawTopLine = true;
			this.pTitle.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
			this.pTitle.ForeColor = System.Drawing.Color.White;
			this.pTitle.FrameBottomColor = System.Drawing.Color.Gray;
			this.pTitle.FrameLeftColor = System.Drawing.Color.Gray;
			this.pTitle.FrameRightColor = System.Drawing.Color.Gray;
			this.pTitle.FrameTopColor = System.Drawing.Color.Gray;
			this.pTitle.GradientAngle = 90F;
			this.pTitle.HorizontalStringAlignment = System.Drawing.StringAlignment.Near;
			this.pTitle.Image = null;
			this.pTitle.ImageXPos = 4;
			this.pTitle.ImageYPos = 3;
			this.pTitle.Location = new System.Drawing.Point(0, 0);
			this.pTitle.Name = "pTitle";
			this.pTitle.Size = new System.Drawing.Size(350, 29);
			this.pTitle.TabIndex = 0;
			this.pTitle.Text = "avThickPanel1";
			this.pTitle.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
			// 
			// btnStorno
			// 
			this.btnStorno.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnStorno.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnStorno.Location = new System.Drawing.Point(287, 377);
			this.btnStorno.Name = "btnStorno";
			this.btnStorno.Size = new System.Drawing.Size(75, 23);
			this.btnStorno.TabIndex = 1;
			this.btnStorno.Text = "Storno";
			this.btnStorno.UseVisualStyleBackColor = true;
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(206, 377);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			// 
			// ThumbForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(370, 403);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnStorno);
			this.Controls.Add(this.panel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MinimumSize = new System.Drawing.Size(378, 437);
			this.Name = "ThumbForm";
			this.Padding = new System.Windows.Forms.Padding(10, 10, 10, 40);
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "ThumbForm";
			this.panel.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.Panel panel;
		private System.Windows.Forms.Button btnStorno;
		private System.Windows.Forms.Button btnOK;
		private Quaretix.InShop.Designer.GUI.Components.MKThumbnailTool tool;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		private Quaretix.InShop.Designer.GUI.Components.AVThickPanel pTitle;
	}
}
