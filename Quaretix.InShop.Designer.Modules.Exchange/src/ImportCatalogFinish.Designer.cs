namespace Quaretix.InShop.Designer.Modules.Exchange
{
    partial class ImportCatalogFinish
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ImportCatalogFinish
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(12F, 25F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ImportUserFinish";
            this.Size = new System.Drawing.Size(304, 256);
            this.ResumeLayout(false);
        }
    }
}
