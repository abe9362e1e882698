namespace Quaretix.InShop.Designer.Modules
{
    partial class ThumbFormAll
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private Quaretix.InShop.Designer.GUI.Components.MKThumbnailTool tool;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnApplyAll;
        private System.Windows.Forms.Button btnApply;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label lThumbnail;
        private System.Windows.Forms.Label lPicture;
        private System.Windows.Forms.HScrollBar hScrollBar;
        private Quaretix.InShop.Designer.GUI.Components.AVThickPanel hPanel;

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
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.tool = new Quaretix.InShop.Designer.GUI.Components.MKThumbnailTool();
            this.panel2 = new System.Windows.Forms.Panel();
            this.lThumbnail = new System.Windows.Forms.Label();
            this.lPicture = new System.Windows.Forms.Label();
            this.hScrollBar = new System.Windows.Forms.HScrollBar();
            this.hPanel = new Quaretix.InShop.Designer.GUI.Components.AVThickPanel();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnApplyAll = new System.Windows.Forms.Button();
            this.btnApply = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.panel3);
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(10, 10);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(353, 441);
            this.panel1.TabIndex = 0;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.tool);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(0, 96);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(353, 345);
            this.panel3.TabIndex = 1;
            // 
            // tool
            // 
            this.tool.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tool.Infrastructure = null;
            this.tool.IsWidthLastChanged = false;
            this.tool.Location = new System.Drawing.Point(0, 0);
            this.tool.Name = "tool";
            this.tool.Size = new System.Drawing.Size(353, 345);
            this.tool.TabIndex = 1;
            this.tool.Thumbnail = null;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.lThumbnail);
            this.panel2.Controls.Add(this.lPicture);
            this.panel2.Controls.Add(this.hScrollBar);
            this.panel2.Controls.Add(this.hPanel);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(353, 96);
            this.panel2.TabIndex = 0;
            // 
            // lThumbnail
            // 
            this.lThumbnail.AutoSize = true;
            this.lThumbnail.Location = new System.Drawing.Point(3, 55);
            this.lThumbnail.Name = "lThumbnail";
            this.lThumbnail.Size = new System.Drawing.Size(183, 13);
            this.lThumbnail.TabIndex = 3;
            this.lThumbnail.Tag = "Náhled bude uložen pod názvem: {0}";
            this.lThumbnail.Text = "Náhled bude uložen pod názvem: {0}";
            // 
            // lPicture
            // 
            this.lPicture.AutoSize = true;
            this.lPicture.Location = new System.Drawing.Point(3, 37);
            this.lPicture.Name = "lPicture";
            this.lPicture.Size = new System.Drawing.Size(94, 13);
            this.lPicture.TabIndex = 2;
            this.lPicture.Tag = "V";
            this.lPicture.Text = "Velký obrázek: {0}";
            // 
            // hScrollBar
            // 
            this.hScrollBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.hScrollBar.Location = new System.Drawing.Point(0, 79);
            this.hScrollBar.Name = "hScrollBar";
            this.hScrollBar.Size = new System.Drawing.Size(353, 17);
            this.hScrollBar.TabIndex = 1;
            this.hScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.hScrollBar_Scroll);
            // 
            // hPanel
            // 
            this.hPanel.BackColor = System.Drawing.SystemColors.ControlDark;
            this.hPanel.ColorGradientEnd = System.Drawing.SystemColors.ControlLight;
            this.hPanel.ColorGradientStart = System.Drawing.SystemColors.ControlLightLight;
            this.hPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.hPanel.DoubleBufferedEnabled = true;
            this.hPanel.DrawBottomLine = true;
            this.hPanel.DrawGradient = false;
            this.hPanel.DrawLeftLine = true;
            this.hPanel.DrawRightLine = true;
            this.hPanel.DrawTopLine = true;
            this.hPanel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
            this.hPanel.ForeColor = System.Drawing.Color.White;
            this.hPanel.FrameBottomColor = System.Drawing.Color.Gray;
            this.hPanel.FrameLeftColor = System.Drawing.Color.Gray;
            this.hPanel.FrameRightColor = System.Drawing.Color.Gray;
            this.hPanel.FrameTopColor = System.Drawing.Color.Gray;
            this.hPanel.GradientAngle = 90F;
            this.hPanel.HorizontalStringAlignment = System.Drawing.StringAlignment.Near;
            this.hPanel.Image = null;
            this.hPanel.ImageXPos = 4;
            this.hPanel.ImageYPos = 3;
            this.hPanel.Location = new System.Drawing.Point(0, 0);
            this.hPanel.Name = "hPanel";
            this.hPanel.Size = new System.Drawing.Size(353, 25);
            this.hPanel.TabIndex = 0;
            this.hPanel.Text = "avThickPanel1";
            this.hPanel.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(288, 457);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 4;
            this.btnClose.Text = "Zavřít";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // btnApplyAll
            // 
            this.btnApplyAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnApplyAll.Location = new System.Drawing.Point(101, 457);
            this.btnApplyAll.Name = "btnApplyAll";
            this.btnApplyAll.Size = new System.Drawing.Size(100, 23);
            this.btnApplyAll.TabIndex = 2;
            this.btnApplyAll.Text = "Aplikovat na vše";
            this.btnApplyAll.UseVisualStyleBackColor = true;
            this.btnApplyAll.Click += new System.EventHandler(this.btnApplyAll_Click);
            // 
            // btnApply
            // 
            this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnApply.Location = new System.Drawing.Point(207, 457);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(75, 23);
            this.btnApply.TabIndex = 3;
            this.btnApply.Text = "Aplikovat";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // ThumbFormAll
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(373, 491);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.btnApplyAll);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "ThumbFormAll";
            this.Padding = new System.Windows.Forms.Padding(10, 10, 10, 40);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "ThumbFormAll";
            this.Shown += new System.EventHandler(this.ThumbFormAll_Shown);
            this.panel1.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
