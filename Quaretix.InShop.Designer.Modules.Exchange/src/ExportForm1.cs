/*
 * Second wizard step, hosting a UserExport1 control for the ExportData carried in WizzardData.
 * When shown, it hands the data to the control, loads its configuration for the export name, file
 * type and language, and then refreshes the XML templates.
 */
using System;
using System.Windows.Forms;
using Quaretix.InShop.DataExchange;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
	public class ExportForm1 : WizardForm
	{
		private System.ComponentModel.IContainer components = null;
		private UserExport1 clientControl = new UserExport1();
		
		public ExportForm1()
		{
			InitializeComponent();

			UserControl = clientControl;

			UserControl.Dock = System.Windows.Forms.DockStyle.Fill;
		}

		private void ExportForm1_Shown(object sender, EventArgs e)
		{
			ExportData expDat = WizzardData as ExportData;
			clientControl.ExportData = expDat;
			clientControl.LoadConfig(expDat.ExportName, expDat.ExportFile, expDat.SelectedLang);
			clientControl.RefreshXmlConfig(expDat.SelectedLang);
		}

		private void ExportForm1_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (DialogResult != DialogResult.Cancel)
			{
				// On any close other than Cancel, the user's choices are written back into the
				// shared ExportXmlSchema for the next step.
				clientControl.FillXmlSchema((WizzardData as ExportData).ExportXmlSchema);
			}
		}

		private void ExportForm1_Activated(object sender, EventArgs e)
		{
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// ExportForm1
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(584, 431);
			this.Name = "ExportForm1";
			this.Text = "Průvodce exportem dat 2/3";
			this.TopMost = true;
			this.Activated += new System.EventHandler(this.ExportForm1_Activated);
			this.FormClosing += new FormClosingEventHandler(this.ExportForm1_FormClosing);
			this.Shown += new System.EventHandler(this.ExportForm1_Shown);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
