using System;
using System.IO;
using System.Windows.Forms;
using Quaretix.InShop.DataExchange;
using Quaretix.InShop.DataTransfer;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
	/// <summary>
	/// Final page of an import: the result text, the counts of the imported records by object type
	/// (ImportResults) and, once offered (ShowProtocol), a button that opens the import's protocol.
	/// </summary>
	public class ImportFinished : UserControl
	{
		private System.ComponentModel.IContainer components = null;

		private Panel panel1;
		private Label lbResult;
		private Button btnShowProtocol;
		private ImportResults importResults;
		private string _protocol;
		private RecordCountsByObjectType _ResultingData;

		public ImportFinished()
		{
			InitializeComponent();
			InstanceInfo.Infrastructure.LanguageManager.LocalizeControl("ExchangesTable", this);
		}

		public string Result { get { return lbResult.Text; } set { lbResult.Text = value; } }

		/// <summary>
		/// The state the import ended in.
		/// </summary>
		public EnumFinishState ImportState { get; set; }

		/// <summary>
		/// The imported records' counts, shown as they are set (none after an import that read nothing).
		/// </summary>
		public RecordCountsByObjectType ResultingData
		{
			get { return _ResultingData; }
			set
			{
				_ResultingData = value;
				if (value != null)
					importResults.ShowResults(value);
			}
		}

		public void SetProtocol(string protocolPath)
		{
			_protocol = protocolPath;
		}

		/// <summary>
		/// Offers the protocol set by SetProtocol.
		/// </summary>
		public void ShowProtocol()
		{
			btnShowProtocol.Visible = true;
		}

		private void btnShowProtocol_Click(object sender, EventArgs e)
		{
			using (ProtocolForm form = new ProtocolForm())
			{
				form.ProtocolFile = _protocol;
				// the protocol's text, which "Odeslat protokol" sends
				if (File.Exists(_protocol))
					form.Protocol = File.ReadAllText(_protocol);
				form.ShowDialog(this);
			}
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
			this.btnShowProtocol = new System.Windows.Forms.Button();
			this.importResults = new ImportResults();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			//
			this.panel1.Controls.Add(this.btnShowProtocol);
			this.panel1.Controls.Add(this.lbResult);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(360, 70);
			this.panel1.TabIndex = 0;
			// 
			// lbResult
			//
			this.lbResult.AutoSize = true;
			this.lbResult.Location = new System.Drawing.Point(13, 11);
			this.lbResult.Name = "lbResult";
			this.lbResult.Size = new System.Drawing.Size(42, 13);
			this.lbResult.TabIndex = 1;
			// 
			// btnShowProtocol
			//
			this.btnShowProtocol.Location = new System.Drawing.Point(13, 36);
			this.btnShowProtocol.Name = "btnShowProtocol";
			this.btnShowProtocol.Size = new System.Drawing.Size(130, 23);
			this.btnShowProtocol.TabIndex = 2;
			this.btnShowProtocol.UseVisualStyleBackColor = true;
			this.btnShowProtocol.Visible = false;
			this.btnShowProtocol.Click += new System.EventHandler(this.btnShowProtocol_Click);
			//
			// importResults
			//
			this.importResults.Dock = DockStyle.Fill;
			this.importResults.Name = "importResults";
			this.importResults.TabIndex = 3;
			// 
			// ImportFinished
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.importResults);
			this.Controls.Add(this.panel1);
			this.Name = "ImportFinished";
			this.Size = new System.Drawing.Size(360, 180);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
