namespace Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties
{
    partial class TagCombineForm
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
            this.button1 = new System.Windows.Forms.Button();
            this.infoPanel1 = new Quaretix.InShop.Designer.GUI.Components.InfoPanel();
            this.tagGroupControl1 = new Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties.TagGroupControl();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.textGroupControl1 = new Quaretix.InShop.Designer.Modules.LayoutModule.TextGroupControl();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button1.Location = new System.Drawing.Point(496, 476);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 0;
            this.button1.UseVisualStyleBackColor = true;
            // 
            // infoPanel1
            // 
            this.infoPanel1.AutoHide = true;
            this.infoPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.infoPanel1.Location = new System.Drawing.Point(3, 3);
            this.infoPanel1.Name = "infoPanel1";
            this.infoPanel1.Size = new System.Drawing.Size(591, 73);
            this.infoPanel1.TabIndex = 1;
            // 
            // tagGroupControl1
            // 
            this.tagGroupControl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.tagGroupControl1.Location = new System.Drawing.Point(3, 76);
            this.tagGroupControl1.Name = "tagGroupControl1";
            this.tagGroupControl1.Size = new System.Drawing.Size(591, 200);
            this.tagGroupControl1.TabIndex = 2;
            // 
            // splitter1
            // 
            this.splitter1.Dock = System.Windows.Forms.DockStyle.Top;
            this.splitter1.Location = new System.Drawing.Point(3, 276);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(591, 3);
            this.splitter1.TabIndex = 3;
            this.splitter1.TabStop = false;
            // 
            // textGroupControl1
            // 
            this.textGroupControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textGroupControl1.Location = new System.Drawing.Point(3, 279);
            this.textGroupControl1.Name = "textGroupControl1";
            this.textGroupControl1.SaveImmediatelly = true;
            this.textGroupControl1.Size = new System.Drawing.Size(591, 191);
            this.textGroupControl1.TabIndex = 4;
            // 
            // TagCombineForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.button1;
            this.ClientSize = new System.Drawing.Size(597, 505);
            this.Controls.Add(this.textGroupControl1);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.tagGroupControl1);
            this.Controls.Add(this.infoPanel1);
            this.Controls.Add(this.button1);
            this.Name = "TagCombineForm";
            this.Padding = new System.Windows.Forms.Padding(3, 3, 3, 35);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button button1;
        private Quaretix.InShop.Designer.GUI.Components.InfoPanel infoPanel1;
        private Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties.TagGroupControl tagGroupControl1;
        private System.Windows.Forms.Splitter splitter1;
        private Quaretix.InShop.Designer.Modules.LayoutModule.TextGroupControl textGroupControl1;
    }
}
