namespace Quaretix.InShop.Designer.Modules.PropertiesSettings {
  partial class PriceInPoints {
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

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      this.textBox1 = new System.Windows.Forms.TextBox();
      this.lblPriceInPoints = new System.Windows.Forms.Label();
      this.btnCommit = new System.Windows.Forms.Button();
      this.btnCancel = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // textBox1
      // 
      this.textBox1.Location = new System.Drawing.Point(116, 25);
      this.textBox1.Name = "textBox1";
      this.textBox1.Size = new System.Drawing.Size(100, 20);
      this.textBox1.TabIndex = 0;
      // 
      // lblPriceInPoints
      // 
      this.lblPriceInPoints.AutoSize = true;
      this.lblPriceInPoints.Location = new System.Drawing.Point(27, 28);
      this.lblPriceInPoints.Name = "lblPriceInPoints";
      this.lblPriceInPoints.Size = new System.Drawing.Size(83, 13);
      this.lblPriceInPoints.TabIndex = 1;
      this.lblPriceInPoints.Text = "Cena v bodech:";
      // 
      // btnCommit
      // 
      this.btnCommit.Location = new System.Drawing.Point(141, 65);
      this.btnCommit.Name = "btnCommit";
      this.btnCommit.Size = new System.Drawing.Size(75, 23);
      this.btnCommit.TabIndex = 2;
      this.btnCommit.Text = "Potvrdit";
      this.btnCommit.UseVisualStyleBackColor = true;
      this.btnCommit.Click += new System.EventHandler(this.button1_Click);
      // 
      // btnCancel
      // 
      this.btnCancel.Location = new System.Drawing.Point(35, 65);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Size = new System.Drawing.Size(75, 23);
      this.btnCancel.TabIndex = 3;
      this.btnCancel.Text = "Zrušit";
      this.btnCancel.UseVisualStyleBackColor = true;
      this.btnCancel.Click += new System.EventHandler(this.button2_Click);
      // 
      // PriceInPoints
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(250, 112);
      this.Controls.Add(this.btnCancel);
      this.Controls.Add(this.btnCommit);
      this.Controls.Add(this.lblPriceInPoints);
      this.Controls.Add(this.textBox1);
      this.Name = "PriceInPoints";
      this.Text = "PriceInPoints";
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.TextBox textBox1;
    private System.Windows.Forms.Label lblPriceInPoints;
    private System.Windows.Forms.Button btnCommit;
    private System.Windows.Forms.Button btnCancel;
  }
}
