using Quaretix.InShop.Designer.GUI.Components;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
    partial class ImportResults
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
            this.grid = new AVPropertyGrid();
            this.SuspendLayout();
            // 
            // grid
            // 
            this.grid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.grid.AutoScroll = true;
            this.grid.BackColor = System.Drawing.SystemColors.Window;
            this.grid.EvenBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.grid.FocusedColor = System.Drawing.SystemColors.Info;
            this.grid.GridColor = System.Drawing.SystemColors.ControlLight;
            this.grid.ItemHeight = 18;
            this.grid.Location = new System.Drawing.Point(3, 3);
            this.grid.Name = "grid";
            this.grid.OddBackColor = System.Drawing.SystemColors.ControlLight;
            this.grid.Size = new System.Drawing.Size(257, 234);
            this.grid.TabIndex = 8;
            this.grid.Paint += new System.Windows.Forms.PaintEventHandler(this.avPropertyGrid1_Paint);
            // 
            // ImportResults
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grid);
            this.Name = "ImportResults";
            this.Size = new System.Drawing.Size(263, 237);
            this.ResumeLayout(false);

        }

        #endregion

        private AVPropertyGrid grid;
    }
}
