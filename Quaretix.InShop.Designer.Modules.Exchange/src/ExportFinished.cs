/*
 * Final wizard page that shows a result text in a top panel and can display the protocol file in
 * an embedded browser filling the rest. SetProtocol must be called before ShowProtocol, because
 * ShowProtocol navigates to the stored path.
 */
using System.Windows.Forms;
using Quaretix.InShop;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
	public class ExportFinished : UserControl
	{
		private System.ComponentModel.IContainer components = null;

		private Panel panel1;
		private Label lbResult;
		private WebBrowser browser;
		private string _protocol;

		public ExportFinished()
		{
			InitializeComponent();
		}

		public string Result { get { return lbResult.Text; } set { lbResult.Text = value; } }
		private WebBrowser WebBrowser { get { return browser; } }

		public void SetProtocol(string protocolPath)
		{
			_protocol = protocolPath;
		}

		public void ShowProtocol()
		{
			browser.Navigate(_protocol);
			browser.Visible = true;
		}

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
			this.panel1 = new System.Windows.Forms.Panel();
			this.lbResult = new System.Windows.Forms.Label();
			this.browser = new WebBrowser();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			//
			this.panel1.Controls.Add(this.lbResult);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(360, 80);
			this.panel1.TabIndex = 0;
			// 
			// lbResult
			//
			this.lbResult.AutoSize = true;
			this.lbResult.Location = new System.Drawing.Point(13, 11);
			this.lbResult.Name = "lbResult";
			this.lbResult.Size = new System.Drawing.Size(42, 13);
			this.lbResult.TabIndex = 1;
			this.lbResult.Text = "Hotovo";
			//
			//browser
			//
			this.browser.Dock = DockStyle.Fill;
			this.browser.Location = new System.Drawing.Point(0, panel1.Size.Height);
			this.browser.MinimumSize = new System.Drawing.Size(20, 20);
			this.browser.Name = "browser";
			this.browser.Size = new System.Drawing.Size(360, 100);
			this.browser.TabIndex = 1;
			// 
			// ExportFinished
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.browser);
			this.Controls.Add(this.panel1);
			this.Name = "ExportFinished";
			this.Size = new System.Drawing.Size(360, 180);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);

		}

	}
}
