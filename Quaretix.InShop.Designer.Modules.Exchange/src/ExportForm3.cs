/*
 * Final wizard step that runs the export asynchronously and then swaps in a result page. When
 * shown, it saves the prepared schema to activeexport.xml in the local user folder, initialises
 * the exchange control, copies the export settings from WizzardData, subscribes to completion and
 * starts the run. The completion handler releases the core and shows an ExportFinished page with a
 * localized outcome text. Until that handler sets IsFinished, the cancel button asks for
 * confirmation and forwards cancellation to the exchange control.
 */
using System;
using System.Windows.Forms;
using Quaretix.InShop.DataExchange;
using Quaretix.InShop.DataTransfer;
using Quaretix.InShop.LanguageManager;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
	public class ExportForm3 : WizardForm
	{
		private System.ComponentModel.IContainer components = null;
		private ExchangeClientControl clientControl = new ExchangeClientControl();
		private ExportFinished finishControl = null;

		private bool IsFinished = false;

		public ExportForm3()
		{
			InitializeComponent();

			UserControl = clientControl;
			clientControl.VisibleCancelButton = false;
			// DialogResult None keeps the cancel button from closing the form on its own; Shown
			// sets it again.
			CancelButton.DialogResult = DialogResult.None;

			UserControl.Dock = System.Windows.Forms.DockStyle.Fill;
		}

		private void ExportForm3_Shown(object sender, EventArgs e)
		{
			this.CancelButton.DialogResult = DialogResult.None;
			ExportData expDat = WizzardData as ExportData;

			ExportData wizzData = WizzardData as ExportData;
			string localUser = InstanceInfo.Infrastructure.DesignerPaths.LocalUser;

			string fileName = System.IO.Path.Combine(localUser, "activeexport.xml");
			// The schema goes to a file because the exchange control receives it as a path through
			// ExportXmlSchema.
			wizzData.ExportXmlSchema.Save(fileName);

			clientControl.InitCore(System.IO.Path.Combine(InstanceInfo.Infrastructure.DesignerPaths.Config, @"Config\config.xml"), InstanceInfo.Infrastructure.BusinessCore.UserSession.IDSession, InstanceInfo.Infrastructure.WarehouseIndex.ToString(), "ExportForm3_Shown");

			clientControl.ExchangeMethod = EnumExchangeMethod.ExportFile;

			clientControl.ProtocolPath = System.IO.Path.Combine(InstanceInfo.Infrastructure.DesignerPaths.LocalUser, @"ExportProtocol.xml");
			clientControl.ExportXmlSchema = fileName;
			clientControl.ExchangeType = expDat.ExportName;
			clientControl.DestDir = expDat.DestDir;
			clientControl.WithFiles = expDat.WithFiles;
			clientControl.TxtExportAttrs.IdiomSeparator = expDat.IdiomSeparator;
			clientControl.TxtExportAttrs.ColumnSeparator = expDat.ColumnSeparator;
			clientControl.TxtExportAttrs.ColumnLabelsEnabled = expDat.ColumnLabelsEnabled;
			if(expDat.OutputEncoding != null)
				clientControl.TxtExportAttrs.OutputEncoding = expDat.OutputEncoding;
			clientControl.ExportTypeFile = expDat.ExportFile;
			clientControl.ExchangeMode = (int)EnumExchangeMode.ALL;

			// The handler is attached before RunActionAsync starts, so completion reaches it.
			clientControl.OnCompletedAction += new ExchangeClientControl.CompletedAction(clientControl_OnCompletedAction);
			clientControl.RunActionAsync();
		}


		/// <summary>
		/// Runs when the exchange finishes. The protocol path is the same ExportProtocol.xml given
		/// to the control as ProtocolPath in Shown.
		/// </summary>
		public void clientControl_OnCompletedAction(ResultData Args)
		{
			clientControl.DeInitCore("Exchange.ExportForm3.clientControl_OnCompletedAction");
			finishControl = new ExportFinished();
			UserControl = finishControl;
			UserControl.Dock = DockStyle.Fill;
			IsFinished = true;
			this.Refresh();
			finishControl.SetProtocol(System.IO.Path.Combine(InstanceInfo.Infrastructure.DesignerPaths.LocalUser, @"ExportProtocol.xml"));
			// OK only shows its message. Break and OKWithErrors share text 1727, Error uses 1726,
			// and every case except OK also opens the protocol.
			switch (Args.Result)
			{
				case EnumFinishState.Break:
					finishControl.Result = InstanceInfo.Infrastructure.LanguageManager.GetString(1727);
					finishControl.ShowProtocol();
					break;
				case EnumFinishState.Error:
					finishControl.Result = InstanceInfo.Infrastructure.LanguageManager.GetString(1726);
					finishControl.ShowProtocol();
					break;
				case EnumFinishState.OK:
					finishControl.Result = InstanceInfo.Infrastructure.LanguageManager.GetString(1725);
					break;
				case EnumFinishState.OKWithErrors:
					finishControl.Result = InstanceInfo.Infrastructure.LanguageManager.GetString(1727);
					finishControl.ShowProtocol();
					break;
			}
		}

		protected override void Click_Click()
		{
			// After completion the button does nothing here; before that, a Yes answer forwards
			// cancellation to the running exchange.
			if (IsFinished == false)
				if (MessageBox.Show("Ukončit výměnu dat?", "Datová výměna", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
				{
					clientControl.btnCancel_Click(new EventArgs());
				}
		}

		private void ExportForm3_Load(object sender, EventArgs e)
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
			// ExportForm3
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(584, 431);
			this.Name = "ExportForm3";
			this.Text = "Průvodce exportem dat 3/3";
			this.Load += new System.EventHandler(this.ExportForm3_Load);
			this.Shown += new System.EventHandler(this.ExportForm3_Shown);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
