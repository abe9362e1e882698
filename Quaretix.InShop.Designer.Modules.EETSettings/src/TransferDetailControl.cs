/*
 * Shows one transfer record in a read-only panel, then loads that record's send-attempt logs from
 * the dashboard web service. Show fills the fields, drops any earlier logs and, for a non-null
 * record, restarts a one-shot timer tagged with the record's guid. The tick creates a service
 * proxy and starts an asynchronous login, and the login callback requests the logs with the same
 * context object. The logs callback keeps a reply only if it matches the record still shown, then
 * fills the attempt count and last attempt date and reveals the log button, which opens a codebook
 * with the record and its logs. _transferRecord and _recordLogs are the state these steps share.
 */
using System;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules.EETSettings.Properties;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.GUI.Components;

namespace Quaretix.InShop.Designer.Modules.EETSettings
{
	/// <summary>
	/// Read-only detail view of one transfer record. After it is shown, the control fetches the
	/// record's send attempts from the dashboard web service.
	/// </summary>
	public class TransferDetailControl : UserControl
	{
		private AVGradientPanel avGradientPanel2;
		private System.Windows.Forms.Panel pnlClientArea;
		private System.Windows.Forms.Panel pnlDescriptions;
		private System.Windows.Forms.Panel pnlEnhancedDescription;
		private AVLabeledEdit leLastAttemptDate;
		private AVGradientPanel gpSending;
		private AVLabeledEdit leAttemptsCount;
		private System.Windows.Forms.Panel pnlPrices;
		private AVGradientPanel gpVATSummary;
		private System.Windows.Forms.Panel pnlFirstLine;
		private System.Windows.Forms.Panel pnlKeywords;
		private System.Windows.Forms.TextBox tbPKP;
		private AVGradientPanel gpPKP;
		private System.Windows.Forms.TextBox tbBKP;
		private AVGradientPanel gpBKP;
		private System.Windows.Forms.Panel pnlParams;
		private System.Windows.Forms.PictureBox pbStatus;
		private AVLabeledEdit lePaidAmount;
		private AVLabeledEdit leStatus;
		private AVLabeledEdit leSendOn;
		private AVLabeledEdit leTransferDate;
		private AVLabeledEdit leCreatedOn;
		private AVGradientPanel gpMainParameters;
		private System.Windows.Forms.TextBox tbCategoryPath;
		private System.Windows.Forms.PictureBox pbImage;
		private System.Windows.Forms.TextBox tbItemName;
		private AVLabeledEdit leVAT3;
		private AVLabeledEdit leAmountVAT3;
		private AVLabeledEdit leVAT2;
		private AVLabeledEdit leAmountVAT2;
		private AVLabeledEdit leVAT1;
		private AVLabeledEdit leAmountVAT1;
		private System.Windows.Forms.TextBox tbFIK;
		private AVGradientPanel gpFIK;
		private AVLabeledEdit leAmountNoVAT;
		private System.Windows.Forms.Label lblStateDescription;
		private System.Windows.Forms.Label lblLastError;
		private System.Windows.Forms.TextBox tbLastError;
		private System.Windows.Forms.Label lblInsertedBy;
		private AVLabeledEdit leInsertMethod;
		private AVLabeledEdit leReason;
		private AVLabeledEdit leTransferType;
		private System.Windows.Forms.Timer timer1;
		private System.Windows.Forms.Button btnShowLog;
		private MKToolTip mkToolTip1;
		private System.ComponentModel.IContainer components = null;

		public TransferDetailControl()
		{
			// This call is required by the Windows.Forms Designer.
			this.InitializeComponent();

			// Localization runs only when both the infrastructure and its language manager exist.
			// Show(null) below reads no localized text, so it needs neither.
			if (InstanceInfo.Infrastructure != null && InstanceInfo.Infrastructure.LanguageManager != null)
				InstanceInfo.Infrastructure.LanguageManager.LocalizeControl(this);
			// no record until the list shows one (an empty list selects none): the layout's sample values stay hidden
			Show(null);
		}

		/// <summary>
		/// The record currently shown, or null. The logs callback compares its guid with the
		/// reply's, and the log button reads it.
		/// </summary>
		private EetTransferRecord _transferRecord;

		/// <summary>
		/// Fills every field from the record, or hides the client area when the record is null,
		/// then schedules the log fetch.
		/// </summary>
		public void Show(EetTransferRecord transferRecord)
		{
			_transferRecord = transferRecord;
			// Drops the previous record's logs so the log button and codebook cannot show them for
			// the new record.
			_recordLogs = null;

			// The timer is not stopped on this path. A tick still pending for an earlier record
			// still fetches, and the logs callback drops that reply because _transferRecord is
			// null.
			if (transferRecord == null)
			{
				this.pnlClientArea.Visible = false;
			}
			else
			{
				this.tbItemName.Text = transferRecord.TransferDocId;

				// With an order, the localized "ForOrder" template receives the order's document
				// number as {0}. The second argument is used when the key has no text.
				if (transferRecord.Order == null)
					tbCategoryPath.Text = string.Empty;
				else
					tbCategoryPath.Text = string.Format(this.getText("ForOrder", "k objednávce č. {0}"), transferRecord.Order.DocumentNumber);

				// Dates use DateTime.ToString(), so the current culture's format applies.
				this.leCreatedOn.Text = transferRecord.CreatedOn.ToString();
				this.leTransferDate.Text = transferRecord.TransferDate.ToString();

				// DateTime.MinValue means the record has not been sent yet.
				if (transferRecord.SendOn != DateTime.MinValue)
					this.leSendOn.Text = transferRecord.SendOn.ToString();
				else
					this.leSendOn.Text = "—";

				// State drives three fields: the icon from getStateImage, the name from the
				// TransferState.<state> key and the description from the TransferStateDesc.<state>
				// key.
				this.pbStatus.Image = getStateImage(transferRecord.State);
				this.leStatus.Text = getStateName(transferRecord.State);
				this.lblStateDescription.Text = getStateDesc(transferRecord.State);

				// PaidAmount is formatted directly with two decimals, for example 1234.5 gives
				// 1234.50, and unlike the VAT fields below it has no dash case.
				this.lePaidAmount.Text = transferRecord.PaidAmount.ToString("f2");
				this.leAmountVAT1.Text = formatNumber(transferRecord.AmountVAT1);
				this.leVAT1.Text = formatNumber(transferRecord.VAT1);
				this.leAmountVAT2.Text = formatNumber(transferRecord.AmountVAT2);
				this.leVAT2.Text = formatNumber(transferRecord.VAT2);
				this.leAmountVAT3.Text = formatNumber(transferRecord.AmountVAT3);
				this.leVAT3.Text = formatNumber(transferRecord.VAT3);
				this.leAmountNoVAT.Text = formatNumber(transferRecord.AmountNoVAT);

				this.tbFIK.Text = transferRecord.FIK;
				this.tbBKP.Text = transferRecord.BKP;
				this.tbPKP.Text = transferRecord.PKP;

				this.tbLastError.Text = transferRecord.Errors;

				// InsertMethod shows its raw ToString text, with no lookup.
				this.leInsertMethod.Text = transferRecord.InsertMethod.ToString();

				// Reason is compared to the enum by its integer value. Known values show localized
				// text, using "TransferReason.<name>" with the name as fallback. Unknown values
				// show their raw text.
				if (Enum.IsDefined(typeof(EnumEetTransferReason), Convert.ToInt32( transferRecord.Reason)))
				{
					string reasonName = ((EnumEetTransferReason)Convert.ToInt32(transferRecord.Reason)).ToString();
					this.leReason.Text = getText("TransferReason." + reasonName, reasonName);
				}
				else
					this.leReason.Text = transferRecord.Reason.ToString();

				string transferTypeName = transferRecord.TransferType.ToString();
				// For example, a type name X looks up TransferType.X and shows X when that key has
				// no text.
				this.leTransferType.Text = getText("TransferType." + transferTypeName, transferTypeName);

				this.lblInsertedBy.Text = transferRecord.InsertedBy;

				// Placeholders shown until the send-attempt logs arrive.
				this.leAttemptsCount.Text = "—";
				this.leLastAttemptDate.Text = "—";

				// Shown again here because Show(null) hides it.
				this.pnlClientArea.Visible = true;

				// Stays hidden until the logs callback accepts a reply for this record.
				this.btnShowLog.Visible = false;
				// Turning the timer off and on restarts its countdown. When records are switched
				// quickly, only the record still shown when it fires gets its logs fetched. The
				// Tag carries that record's guid to the tick handler.
				this.timer1.Tag = transferRecord.guid;
				this.timer1.Enabled = false;
				this.timer1.Enabled = true;
			}
		}

		private string formatNumber(double value)
		{
			// The int.MinValue value marks an amount as absent and is shown as a dash. For
			// example, -2147483648.0 gives "—", while 21 gives "21.00" with the current culture's
			// decimal separator.
			if (value == int.MinValue)
				return "—";
			else
				return value.ToString("f2");
		}

		private string getStateName(EetTransferRecordState state)
		{
			// A missing key leaves the label empty.
			return getText("TransferState." + state.ToString());
		}

		private string getStateDesc(EetTransferRecordState state)
		{
			return getText("TransferStateDesc." + state.ToString());
		}

		private System.Drawing.Image getStateImage(EetTransferRecordState state)
		{
			// Red covers CREATION_FAILED, REQUEST_DENIED and CALL_TIMEOUT. Violet covers WAITING,
			// CALL_FAILED and CANCELLED.
			switch (state)
			{
				case EetTransferRecordState.INSERTED:
					return Resources.status_gray;
				case EetTransferRecordState.CREATION_FAILED:
					return Resources.status_red;
				case EetTransferRecordState.WAITING:
				case EetTransferRecordState.CALL_FAILED:
				case EetTransferRecordState.CANCELLED:
					return Resources.status_violet;
				case EetTransferRecordState.REQUEST_DENIED:
				case EetTransferRecordState.CALL_TIMEOUT:
					return Resources.status_red;
				case EetTransferRecordState.INVALID_RESULT:
					return Resources.status_yellow;
				case EetTransferRecordState.RESULT_MISMATCH:
					return Resources.status_dark_blue;
				case EetTransferRecordState.SUCCESS:
					return Resources.status_green;
			}

			// Any state not listed above gets the violet icon.
			return Resources.status_violet;
		}

		/// <summary>
		/// Defaults to an empty string, so callers get "" for a missing key.
		/// </summary>
		private string getText(string key)
		{
			return getText(key, string.Empty);
		}

		private string getText(string key, string defText)
		{
			// Returns defText when the language manager has no text for the key.
			string text = InstanceInfo.Infrastructure.LanguageManager.GetString(this, key);
			// An empty translation counts as missing, the same as null.
			if (string.IsNullOrEmpty(text))
				return defText;
			else
				return text;
		}

		#region Úkoly WebServiceError

		/// <summary>
		/// User state passed through both async calls. It tells the login callback what to run and
		/// which record the reply belongs to.
		/// </summary>
		private class LoginContext
		{
			public string Command;
			/// <summary>
			/// Guid of the record the request was made for. The logs callback compares it with the
			/// record shown.
			/// </summary>
			public Guid guid;
		}

		/// <summary>
		/// Each tick builds a new proxy with its own cookie container and login handler, so no
		/// session state carries over between fetches.
		/// </summary>
		private void timer1_Tick(object sender, EventArgs e)
		{
			// One-shot: each Show call triggers at most one fetch.
			timer1.Enabled = false;

			string url = InstanceInfo.Infrastructure.ShopInfo.getWebServiceUrl("dashboardservices.asmx");
			dashboardservices.DashBoardServices service = new dashboardservices.DashBoardServices();
			service.Url = url;
			// Keeps the session cookie from SimpleLogin, so the log request sent later through the
			// same proxy runs as the logged-in user.
			service.CookieContainer = new System.Net.CookieContainer();
			service.SimpleLoginCompleted += new dashboardservices.SimpleLoginCompletedEventHandler(this.service_SimpleLoginCompleted);

			LoginContext context = new LoginContext();
			// Matched in the login callback after ToLower, so the casing here does not matter.
			context.Command = "EETGetRecordLogs";
			// If the Tag holds no Guid, the request is made with Guid.Empty.
			if (this.timer1.Tag != null && this.timer1.Tag is Guid)
				context.guid = (Guid)this.timer1.Tag;

			// The context travels as user state and comes back as e.UserState in the login
			// callback.
			service.SimpleLoginAsync(InstanceInfo.Infrastructure.ShopInfo.ExchangeUser, InstanceInfo.Infrastructure.ShopInfo.ExchangePassword, InstanceInfo.Infrastructure.ShopInfo.NestID, context);
		}

		private void service_SimpleLoginCompleted(object sender, dashboardservices.SimpleLoginCompletedEventArgs e)
		{
			try
			{
				// A null result or a false Result ends the chain here, and the dashes and hidden
				// button stay.
				if (e.Result != null && e.Result.Result == true)
				{
					LoginContext context = e.UserState as LoginContext;

					// The sender is the proxy created in the tick. It is reused so the log request
					// carries the login cookie.
					dashboardservices.DashBoardServices service = sender as dashboardservices.DashBoardServices;

					// The command is matched in lower case, and any other command does nothing
					// after login.
					switch (context.Command.ToLower())
					{
						case "eetgetrecordlogs":
							// Removing before adding keeps exactly one subscription, however often
							// a login completes on this proxy.
							service.EETGetRecordLogsCompleted -= new dashboardservices.EETGetRecordLogsCompletedEventHandler(this.service_EETGetRecordLogsCompleted);
							service.EETGetRecordLogsCompleted += new dashboardservices.EETGetRecordLogsCompletedEventHandler(this.service_EETGetRecordLogsCompleted);

							// Passes the same context on, so the logs callback can check its guid.
							service.EETGetRecordLogsAsync(context.guid, context);
							break;
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Logs for the shown record. The field is null until a matching reply arrives and is reset
		/// by each Show call.
		/// </summary>
		private dashboardservices.EETRecordLogInfo[] _recordLogs;

		private void service_EETGetRecordLogsCompleted(object sender, dashboardservices.EETGetRecordLogsCompletedEventArgs e)
		{
			// After Show(null), replies that arrive late are ignored.
			if (_transferRecord == null)
				return;

			// An error, cancellation, null result or false Result leaves the placeholders and the
			// hidden button in place.
			if (e.Error == null && !e.Cancelled && e.Result != null && e.Result.Result == true)
			{
				LoginContext context = e.UserState as LoginContext;

				// Hlášky patří k jinému záznamu.
				if (context == null || context.guid != _transferRecord.guid)
					return;

				this._recordLogs = e.Result.RecordLogs;

				if (_recordLogs != null)
				{
					// For example, three entries show 3 and take the date of index 2. An empty
					// array shows 0, keeps the date dash and still reveals the button.
					this.leAttemptsCount.Text = _recordLogs.Length.ToString();
					// Treats the last entry as the most recent attempt.
					if (_recordLogs.Length > 0)
						this.leLastAttemptDate.Text = _recordLogs[_recordLogs.Length - 1].SendOn.ToString("dd.MM.yyyy HH:mm:ss");

					this.btnShowLog.Visible = true;
				}
			}
		}

		private void btnShowLog_Click(object sender, EventArgs e)
		{
			// The button becomes visible only after a matching reply sets _recordLogs to a
			// non-null array. Show hides the button again when it clears them.
			if (_transferRecord == null)
				return;

			TransferRecordLogCodebook codebook = new TransferRecordLogCodebook();
			codebook.TransferRecord = _transferRecord;
			codebook.LogRecords = _recordLogs;

			CodebookHelper.ShowCodebook(codebook, InstanceInfo.Infrastructure, InstanceInfo.Invoker);
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				// The container holds timer1, which InitializeComponent creates with it, so
				// disposing the container disposes the timer.
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Builds the layout with sample texts that Show overwrites. timer1 gets no Interval, so it
		/// uses the Windows Forms default of 100 ms, and btnShowLog starts hidden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TransferDetailControl));
			this.avGradientPanel2 = new AVGradientPanel();
			this.pnlClientArea = new System.Windows.Forms.Panel();
			this.pnlDescriptions = new System.Windows.Forms.Panel();
			this.pnlEnhancedDescription = new System.Windows.Forms.Panel();
			this.lblLastError = new System.Windows.Forms.Label();
			this.tbLastError = new System.Windows.Forms.TextBox();
			this.leLastAttemptDate = new AVLabeledEdit();
			this.gpSending = new AVGradientPanel();
			this.leAttemptsCount = new AVLabeledEdit();
			this.pnlPrices = new System.Windows.Forms.Panel();
			this.leAmountNoVAT = new AVLabeledEdit();
			this.leVAT3 = new AVLabeledEdit();
			this.leAmountVAT3 = new AVLabeledEdit();
			this.leVAT2 = new AVLabeledEdit();
			this.leAmountVAT2 = new AVLabeledEdit();
			this.leVAT1 = new AVLabeledEdit();
			this.leAmountVAT1 = new AVLabeledEdit();
			this.gpVATSummary = new AVGradientPanel();
			this.pnlFirstLine = new System.Windows.Forms.Panel();
			this.pnlKeywords = new System.Windows.Forms.Panel();
			this.tbPKP = new System.Windows.Forms.TextBox();
			this.gpPKP = new AVGradientPanel();
			this.tbBKP = new System.Windows.Forms.TextBox();
			this.gpBKP = new AVGradientPanel();
			this.tbFIK = new System.Windows.Forms.TextBox();
			this.gpFIK = new AVGradientPanel();
			this.pnlParams = new System.Windows.Forms.Panel();
			this.lblInsertedBy = new System.Windows.Forms.Label();
			this.lblStateDescription = new System.Windows.Forms.Label();
			this.pbStatus = new System.Windows.Forms.PictureBox();
			this.lePaidAmount = new AVLabeledEdit();
			this.leStatus = new AVLabeledEdit();
			this.leInsertMethod = new AVLabeledEdit();
			this.leReason = new AVLabeledEdit();
			this.leTransferType = new AVLabeledEdit();
			this.leSendOn = new AVLabeledEdit();
			this.leTransferDate = new AVLabeledEdit();
			this.leCreatedOn = new AVLabeledEdit();
			this.gpMainParameters = new AVGradientPanel();
			this.tbCategoryPath = new System.Windows.Forms.TextBox();
			this.pbImage = new System.Windows.Forms.PictureBox();
			this.tbItemName = new System.Windows.Forms.TextBox();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.btnShowLog = new System.Windows.Forms.Button();
			this.mkToolTip1 = new MKToolTip();
			this.avGradientPanel2.SuspendLayout();
			this.pnlClientArea.SuspendLayout();
			this.pnlDescriptions.SuspendLayout();
			this.pnlEnhancedDescription.SuspendLayout();
			this.pnlPrices.SuspendLayout();
			this.pnlFirstLine.SuspendLayout();
			this.pnlKeywords.SuspendLayout();
			this.pnlParams.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pbStatus)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbImage)).BeginInit();
			this.SuspendLayout();
			//
			// avGradientPanel2
			//
			this.avGradientPanel2.BackColor = System.Drawing.Color.White;
			this.avGradientPanel2.BackgroundImageAlign = ImageAlign.TopLeft;
			this.avGradientPanel2.BackgroundImageEnabled = false;
			this.avGradientPanel2.ColorGradientEnd = System.Drawing.SystemColors.ControlLight;
			this.avGradientPanel2.ColorGradientStart = System.Drawing.SystemColors.ControlLightLight;
			this.avGradientPanel2.Controls.Add(this.pnlClientArea);
			this.avGradientPanel2.Controls.Add(this.tbCategoryPath);
			this.avGradientPanel2.Controls.Add(this.pbImage);
			this.avGradientPanel2.Controls.Add(this.tbItemName);
			this.avGradientPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.avGradientPanel2.DoubleBufferedEnabled = true;
			this.avGradientPanel2.DrawBottomLine = true;
			this.avGradientPanel2.DrawGradient = false;
			this.avGradientPanel2.DrawLeftLine = true;
			this.avGradientPanel2.DrawRightLine = true;
			this.avGradientPanel2.DrawTopLine = true;
			this.avGradientPanel2.FrameBottomColor = System.Drawing.Color.Gray;
			this.avGradientPanel2.FrameLeftColor = System.Drawing.Color.Gray;
			this.avGradientPanel2.FrameRightColor = System.Drawing.Color.Gray;
			this.avGradientPanel2.FrameTopColor = System.Drawing.Color.Gray;
			this.avGradientPanel2.GradientAngle = 90F;
			this.avGradientPanel2.HorizontalStringAlignment = System.Drawing.StringAlignment.Center;
			this.avGradientPanel2.Image = null;
			this.avGradientPanel2.ImageXPos = 4;
			this.avGradientPanel2.ImageYPos = 3;
			this.avGradientPanel2.InnerMargin = new System.Windows.Forms.Padding(0);
			this.avGradientPanel2.Location = new System.Drawing.Point(0, 0);
			this.avGradientPanel2.Name = "avGradientPanel2";
			this.avGradientPanel2.Size = new System.Drawing.Size(663, 481);
			this.avGradientPanel2.TabIndex = 7;
			this.avGradientPanel2.TextMargin = new System.Windows.Forms.Padding(0);
			this.avGradientPanel2.ThemesEnabled = true;
			this.avGradientPanel2.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
			//
			// pnlClientArea
			//
			this.pnlClientArea.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.pnlClientArea.AutoScroll = true;
			this.pnlClientArea.Controls.Add(this.pnlDescriptions);
			this.pnlClientArea.Controls.Add(this.pnlFirstLine);
			this.pnlClientArea.Location = new System.Drawing.Point(9, 57);
			this.pnlClientArea.Name = "pnlClientArea";
			this.pnlClientArea.Size = new System.Drawing.Size(645, 413);
			this.pnlClientArea.TabIndex = 14;
			//
			// pnlDescriptions
			//
			this.pnlDescriptions.Controls.Add(this.pnlEnhancedDescription);
			this.pnlDescriptions.Controls.Add(this.pnlPrices);
			this.pnlDescriptions.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlDescriptions.Location = new System.Drawing.Point(0, 225);
			this.pnlDescriptions.MinimumSize = new System.Drawing.Size(0, 60);
			this.pnlDescriptions.Name = "pnlDescriptions";
			this.pnlDescriptions.Padding = new System.Windows.Forms.Padding(0, 10, 0, 0);
			this.pnlDescriptions.Size = new System.Drawing.Size(645, 175);
			this.pnlDescriptions.TabIndex = 1;
			//
			// pnlEnhancedDescription
			//
			this.pnlEnhancedDescription.Controls.Add(this.btnShowLog);
			this.pnlEnhancedDescription.Controls.Add(this.lblLastError);
			this.pnlEnhancedDescription.Controls.Add(this.tbLastError);
			this.pnlEnhancedDescription.Controls.Add(this.leLastAttemptDate);
			this.pnlEnhancedDescription.Controls.Add(this.gpSending);
			this.pnlEnhancedDescription.Controls.Add(this.leAttemptsCount);
			this.pnlEnhancedDescription.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlEnhancedDescription.Location = new System.Drawing.Point(310, 10);
			this.pnlEnhancedDescription.Name = "pnlEnhancedDescription";
			this.pnlEnhancedDescription.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
			this.pnlEnhancedDescription.Size = new System.Drawing.Size(335, 165);
			this.pnlEnhancedDescription.TabIndex = 7;
			//
			// lblLastError
			//
			this.lblLastError.AutoSize = true;
			this.lblLastError.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.lblLastError.Location = new System.Drawing.Point(11, 74);
			this.lblLastError.Name = "lblLastError";
			this.lblLastError.Size = new System.Drawing.Size(42, 13);
			this.lblLastError.TabIndex = 28;
			this.lblLastError.Text = "Chyba";
			//
			// tbLastError
			//
			this.tbLastError.BackColor = System.Drawing.SystemColors.Window;
			this.tbLastError.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.tbLastError.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.tbLastError.Location = new System.Drawing.Point(10, 90);
			this.tbLastError.Margin = new System.Windows.Forms.Padding(7, 3, 3, 3);
			this.tbLastError.Multiline = true;
			this.tbLastError.Name = "tbLastError";
			this.tbLastError.ReadOnly = true;
			this.tbLastError.Size = new System.Drawing.Size(325, 75);
			this.tbLastError.TabIndex = 27;
			this.tbLastError.Text = "xj;alsdfj;asdfj;";
			//
			// leLastAttemptDate
			//
			this.leLastAttemptDate.AcceptsReturn = true;
			this.leLastAttemptDate.AcceptsTab = true;
			this.leLastAttemptDate.BackColor = System.Drawing.SystemColors.Window;
			this.leLastAttemptDate.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.leLastAttemptDate.EmptyText = "";
			this.leLastAttemptDate.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.leLastAttemptDate.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.leLastAttemptDate.LabelPosition = LabelPosition.Left;
			this.leLastAttemptDate.LabelSpacing = 8;
			this.leLastAttemptDate.LabelText = "Naposledy";
			this.leLastAttemptDate.Location = new System.Drawing.Point(161, 33);
			this.leLastAttemptDate.Name = "leLastAttemptDate";
			this.leLastAttemptDate.ReadOnly = true;
			this.leLastAttemptDate.Size = new System.Drawing.Size(132, 14);
			this.leLastAttemptDate.TabIndex = 24;
			this.leLastAttemptDate.Text = "11. 12. 2017 15:36:28";
			this.leLastAttemptDate.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			//
			// gpSending
			//
			this.gpSending.BackgroundImageAlign = ImageAlign.TopLeft;
			this.gpSending.BackgroundImageEnabled = false;
			this.gpSending.ColorGradientEnd = System.Drawing.SystemColors.ControlLightLight;
			this.gpSending.ColorGradientStart = System.Drawing.SystemColors.ControlLight;
			this.gpSending.Dock = System.Windows.Forms.DockStyle.Top;
			this.gpSending.DoubleBufferedEnabled = true;
			this.gpSending.DrawBottomLine = false;
			this.gpSending.DrawGradient = true;
			this.gpSending.DrawLeftLine = false;
			this.gpSending.DrawRightLine = false;
			this.gpSending.DrawTopLine = false;
			this.gpSending.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.gpSending.FrameBottomColor = System.Drawing.Color.Gray;
			this.gpSending.FrameLeftColor = System.Drawing.Color.Gray;
			this.gpSending.FrameRightColor = System.Drawing.Color.Gray;
			this.gpSending.FrameTopColor = System.Drawing.Color.Gray;
			this.gpSending.GradientAngle = 0F;
			this.gpSending.HorizontalStringAlignment = System.Drawing.StringAlignment.Near;
			this.gpSending.Image = null;
			this.gpSending.ImageXPos = 4;
			this.gpSending.ImageYPos = 3;
			this.gpSending.InnerMargin = new System.Windows.Forms.Padding(0);
			this.gpSending.Location = new System.Drawing.Point(10, 0);
			this.gpSending.Name = "gpSending";
			this.gpSending.Size = new System.Drawing.Size(325, 15);
			this.gpSending.TabIndex = 12;
			this.gpSending.Text = "Odesílání";
			this.gpSending.TextMargin = new System.Windows.Forms.Padding(0);
			this.gpSending.ThemesEnabled = true;
			this.gpSending.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
			//
			// leAttemptsCount
			//
			this.leAttemptsCount.AcceptsReturn = true;
			this.leAttemptsCount.AcceptsTab = true;
			this.leAttemptsCount.BackColor = System.Drawing.SystemColors.Window;
			this.leAttemptsCount.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.leAttemptsCount.EmptyText = "";
			this.leAttemptsCount.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.leAttemptsCount.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.leAttemptsCount.LabelPosition = LabelPosition.Left;
			this.leAttemptsCount.LabelSpacing = 8;
			this.leAttemptsCount.LabelText = "Pokusů o odeslání";
			this.leAttemptsCount.Location = new System.Drawing.Point(161, 18);
			this.leAttemptsCount.Name = "leAttemptsCount";
			this.leAttemptsCount.ReadOnly = true;
			this.leAttemptsCount.Size = new System.Drawing.Size(132, 14);
			this.leAttemptsCount.TabIndex = 23;
			this.leAttemptsCount.Text = "0";
			this.leAttemptsCount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			//
			// pnlPrices
			//
			this.pnlPrices.Controls.Add(this.leAmountNoVAT);
			this.pnlPrices.Controls.Add(this.leVAT3);
			this.pnlPrices.Controls.Add(this.leAmountVAT3);
			this.pnlPrices.Controls.Add(this.leVAT2);
			this.pnlPrices.Controls.Add(this.leAmountVAT2);
			this.pnlPrices.Controls.Add(this.leVAT1);
			this.pnlPrices.Controls.Add(this.leAmountVAT1);
			this.pnlPrices.Controls.Add(this.gpVATSummary);
			this.pnlPrices.Dock = System.Windows.Forms.DockStyle.Left;
			this.pnlPrices.Location = new System.Drawing.Point(0, 10);
			this.pnlPrices.Name = "pnlPrices";
			this.pnlPrices.Padding = new System.Windows.Forms.Padding(0, 0, 10, 0);
			this.pnlPrices.Size = new System.Drawing.Size(310, 165);
			this.pnlPrices.TabIndex = 6;
			//
			// leAmountNoVAT
			//
			this.leAmountNoVAT.AcceptsReturn = true;
			this.leAmountNoVAT.AcceptsTab = true;
			this.leAmountNoVAT.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.leAmountNoVAT.BackColor = System.Drawing.SystemColors.Window;
			this.leAmountNoVAT.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.leAmountNoVAT.EmptyText = "";
			this.leAmountNoVAT.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.leAmountNoVAT.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.leAmountNoVAT.LabelPosition = LabelPosition.Left;
			this.leAmountNoVAT.LabelSpacing = 8;
			this.leAmountNoVAT.LabelText = "Částka bez DPH";
			this.leAmountNoVAT.Location = new System.Drawing.Point(154, 130);
			this.leAmountNoVAT.Name = "leAmountNoVAT";
			this.leAmountNoVAT.ReadOnly = true;
			this.leAmountNoVAT.Size = new System.Drawing.Size(150, 14);
			this.leAmountNoVAT.TabIndex = 54;
			this.leAmountNoVAT.Text = "—";
			//
			// leVAT3
			//
			this.leVAT3.AcceptsReturn = true;
			this.leVAT3.AcceptsTab = true;
			this.leVAT3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.leVAT3.BackColor = System.Drawing.SystemColors.Window;
			this.leVAT3.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.leVAT3.EmptyText = "";
			this.leVAT3.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.leVAT3.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.leVAT3.LabelPosition = LabelPosition.Left;
			this.leVAT3.LabelSpacing = 8;
			this.leVAT3.LabelText = "DPH pro 2. sníženou sazbu";
			this.leVAT3.Location = new System.Drawing.Point(154, 109);
			this.leVAT3.Name = "leVAT3";
			this.leVAT3.ReadOnly = true;
			this.leVAT3.Size = new System.Drawing.Size(150, 14);
			this.leVAT3.TabIndex = 51;
			this.leVAT3.Text = "—";
			//
			// leAmountVAT3
			//
			this.leAmountVAT3.AcceptsReturn = true;
			this.leAmountVAT3.AcceptsTab = true;
			this.leAmountVAT3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.leAmountVAT3.BackColor = System.Drawing.SystemColors.Window;
			this.leAmountVAT3.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.leAmountVAT3.EmptyText = "";
			this.leAmountVAT3.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.leAmountVAT3.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.leAmountVAT3.LabelPosition = LabelPosition.Left;
			this.leAmountVAT3.LabelSpacing = 8;
			this.leAmountVAT3.LabelText = "Základ pro 2. sníženou sazbu";
			this.leAmountVAT3.Location = new System.Drawing.Point(154, 94);
			this.leAmountVAT3.Name = "leAmountVAT3";
			this.leAmountVAT3.ReadOnly = true;
			this.leAmountVAT3.Size = new System.Drawing.Size(150, 14);
			this.leAmountVAT3.TabIndex = 50;
			this.leAmountVAT3.Text = "—";
			//
			// leVAT2
			//
			this.leVAT2.AcceptsReturn = true;
			this.leVAT2.AcceptsTab = true;
			this.leVAT2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.leVAT2.BackColor = System.Drawing.SystemColors.Window;
			this.leVAT2.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.leVAT2.EmptyText = "";
			this.leVAT2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.leVAT2.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.leVAT2.LabelPosition = LabelPosition.Left;
			this.leVAT2.LabelSpacing = 8;
			this.leVAT2.LabelText = "DPH pro sníženou sazbu";
			this.leVAT2.Location = new System.Drawing.Point(154, 74);
			this.leVAT2.Name = "leVAT2";
			this.leVAT2.ReadOnly = true;
			this.leVAT2.Size = new System.Drawing.Size(150, 14);
			this.leVAT2.TabIndex = 47;
			this.leVAT2.Text = "—";
			//
			// leAmountVAT2
			//
			this.leAmountVAT2.AcceptsReturn = true;
			this.leAmountVAT2.AcceptsTab = true;
			this.leAmountVAT2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.leAmountVAT2.BackColor = System.Drawing.SystemColors.Window;
			this.leAmountVAT2.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.leAmountVAT2.EmptyText = "";
			this.leAmountVAT2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.leAmountVAT2.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.leAmountVAT2.LabelPosition = LabelPosition.Left;
			this.leAmountVAT2.LabelSpacing = 8;
			this.leAmountVAT2.LabelText = "Základ pro sníženou sazbu";
			this.leAmountVAT2.Location = new System.Drawing.Point(154, 59);
			this.leAmountVAT2.Name = "leAmountVAT2";
			this.leAmountVAT2.ReadOnly = true;
			this.leAmountVAT2.Size = new System.Drawing.Size(150, 14);
			this.leAmountVAT2.TabIndex = 46;
			this.leAmountVAT2.Text = "—";
			//
			// leVAT1
			//
			this.leVAT1.AcceptsReturn = true;
			this.leVAT1.AcceptsTab = true;
			this.leVAT1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.leVAT1.BackColor = System.Drawing.SystemColors.Window;
			this.leVAT1.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.leVAT1.EmptyText = "";
			this.leVAT1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.leVAT1.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.leVAT1.LabelPosition = LabelPosition.Left;
			this.leVAT1.LabelSpacing = 8;
			this.leVAT1.LabelText = "DPH pro zákl. sazbu";
			this.leVAT1.Location = new System.Drawing.Point(154, 39);
			this.leVAT1.Name = "leVAT1";
			this.leVAT1.ReadOnly = true;
			this.leVAT1.Size = new System.Drawing.Size(150, 14);
			this.leVAT1.TabIndex = 43;
			this.leVAT1.Text = "—";
			//
			// leAmountVAT1
			//
			this.leAmountVAT1.AcceptsReturn = true;
			this.leAmountVAT1.AcceptsTab = true;
			this.leAmountVAT1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.leAmountVAT1.BackColor = System.Drawing.SystemColors.Window;
			this.leAmountVAT1.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.leAmountVAT1.EmptyText = "";
			this.leAmountVAT1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.leAmountVAT1.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.leAmountVAT1.LabelPosition = LabelPosition.Left;
			this.leAmountVAT1.LabelSpacing = 8;
			this.leAmountVAT1.LabelText = "Základ pro zákl. sazbu";
			this.leAmountVAT1.Location = new System.Drawing.Point(154, 24);
			this.leAmountVAT1.Name = "leAmountVAT1";
			this.leAmountVAT1.ReadOnly = true;
			this.leAmountVAT1.Size = new System.Drawing.Size(150, 14);
			this.leAmountVAT1.TabIndex = 42;
			this.leAmountVAT1.Text = "—";
			//
			// gpVATSummary
			//
			this.gpVATSummary.BackgroundImageAlign = ImageAlign.TopLeft;
			this.gpVATSummary.BackgroundImageEnabled = false;
			this.gpVATSummary.ColorGradientEnd = System.Drawing.SystemColors.ControlLightLight;
			this.gpVATSummary.ColorGradientStart = System.Drawing.SystemColors.ControlLight;
			this.gpVATSummary.Dock = System.Windows.Forms.DockStyle.Top;
			this.gpVATSummary.DoubleBufferedEnabled = true;
			this.gpVATSummary.DrawBottomLine = false;
			this.gpVATSummary.DrawGradient = true;
			this.gpVATSummary.DrawLeftLine = false;
			this.gpVATSummary.DrawRightLine = false;
			this.gpVATSummary.DrawTopLine = false;
			this.gpVATSummary.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.gpVATSummary.FrameBottomColor = System.Drawing.Color.Gray;
			this.gpVATSummary.FrameLeftColor = System.Drawing.Color.Gray;
			this.gpVATSummary.FrameRightColor = System.Drawing.Color.Gray;
			this.gpVATSummary.FrameTopColor = System.Drawing.Color.Gray;
			this.gpVATSummary.GradientAngle = 0F;
			this.gpVATSummary.HorizontalStringAlignment = System.Drawing.StringAlignment.Near;
			this.gpVATSummary.Image = null;
			this.gpVATSummary.ImageXPos = 4;
			this.gpVATSummary.ImageYPos = 3;
			this.gpVATSummary.InnerMargin = new System.Windows.Forms.Padding(0);
			this.gpVATSummary.Location = new System.Drawing.Point(0, 0);
			this.gpVATSummary.Name = "gpVATSummary";
			this.gpVATSummary.Size = new System.Drawing.Size(300, 15);
			this.gpVATSummary.TabIndex = 12;
			this.gpVATSummary.Text = "Rozpis DPH";
			this.gpVATSummary.TextMargin = new System.Windows.Forms.Padding(0);
			this.gpVATSummary.ThemesEnabled = true;
			this.gpVATSummary.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
			//
			// pnlFirstLine
			//
			this.pnlFirstLine.Controls.Add(this.pnlKeywords);
			this.pnlFirstLine.Controls.Add(this.pnlParams);
			this.pnlFirstLine.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlFirstLine.Location = new System.Drawing.Point(0, 0);
			this.pnlFirstLine.Name = "pnlFirstLine";
			this.pnlFirstLine.Size = new System.Drawing.Size(645, 225);
			this.pnlFirstLine.TabIndex = 0;
			//
			// pnlKeywords
			//
			this.pnlKeywords.Controls.Add(this.tbPKP);
			this.pnlKeywords.Controls.Add(this.gpPKP);
			this.pnlKeywords.Controls.Add(this.tbBKP);
			this.pnlKeywords.Controls.Add(this.gpBKP);
			this.pnlKeywords.Controls.Add(this.tbFIK);
			this.pnlKeywords.Controls.Add(this.gpFIK);
			this.pnlKeywords.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlKeywords.Location = new System.Drawing.Point(310, 0);
			this.pnlKeywords.Name = "pnlKeywords";
			this.pnlKeywords.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
			this.pnlKeywords.Size = new System.Drawing.Size(335, 225);
			this.pnlKeywords.TabIndex = 26;
			//
			// tbPKP
			//
			this.tbPKP.BackColor = System.Drawing.SystemColors.Window;
			this.tbPKP.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.tbPKP.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tbPKP.Location = new System.Drawing.Point(10, 132);
			this.tbPKP.Multiline = true;
			this.tbPKP.Name = "tbPKP";
			this.tbPKP.ReadOnly = true;
			this.tbPKP.Size = new System.Drawing.Size(325, 93);
			this.tbPKP.TabIndex = 25;
			this.tbPKP.Text = "xj;alsdfj;asdfj;";
			//
			// gpPKP
			//
			this.gpPKP.BackgroundImageAlign = ImageAlign.TopLeft;
			this.gpPKP.BackgroundImageEnabled = false;
			this.gpPKP.ColorGradientEnd = System.Drawing.SystemColors.ControlLightLight;
			this.gpPKP.ColorGradientStart = System.Drawing.SystemColors.ControlLight;
			this.gpPKP.Dock = System.Windows.Forms.DockStyle.Top;
			this.gpPKP.DoubleBufferedEnabled = true;
			this.gpPKP.DrawBottomLine = false;
			this.gpPKP.DrawGradient = true;
			this.gpPKP.DrawLeftLine = false;
			this.gpPKP.DrawRightLine = false;
			this.gpPKP.DrawTopLine = false;
			this.gpPKP.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.gpPKP.FrameBottomColor = System.Drawing.Color.Gray;
			this.gpPKP.FrameLeftColor = System.Drawing.Color.Gray;
			this.gpPKP.FrameRightColor = System.Drawing.Color.Gray;
			this.gpPKP.FrameTopColor = System.Drawing.Color.Gray;
			this.gpPKP.GradientAngle = 0F;
			this.gpPKP.HorizontalStringAlignment = System.Drawing.StringAlignment.Near;
			this.gpPKP.Image = null;
			this.gpPKP.ImageXPos = 4;
			this.gpPKP.ImageYPos = 3;
			this.gpPKP.InnerMargin = new System.Windows.Forms.Padding(0);
			this.gpPKP.Location = new System.Drawing.Point(10, 117);
			this.gpPKP.Name = "gpPKP";
			this.gpPKP.Size = new System.Drawing.Size(325, 15);
			this.gpPKP.TabIndex = 24;
			this.gpPKP.Text = "PKP";
			this.gpPKP.TextMargin = new System.Windows.Forms.Padding(0);
			this.gpPKP.ThemesEnabled = true;
			this.gpPKP.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
			//
			// tbBKP
			//
			this.tbBKP.BackColor = System.Drawing.SystemColors.Window;
			this.tbBKP.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.tbBKP.Dock = System.Windows.Forms.DockStyle.Top;
			this.tbBKP.Location = new System.Drawing.Point(10, 65);
			this.tbBKP.Multiline = true;
			this.tbBKP.Name = "tbBKP";
			this.tbBKP.ReadOnly = true;
			this.tbBKP.Size = new System.Drawing.Size(325, 52);
			this.tbBKP.TabIndex = 23;
			this.tbBKP.Text = "fasdfasdfasfd";
			//
			// gpBKP
			//
			this.gpBKP.BackgroundImageAlign = ImageAlign.TopLeft;
			this.gpBKP.BackgroundImageEnabled = false;
			this.gpBKP.ColorGradientEnd = System.Drawing.SystemColors.ControlLightLight;
			this.gpBKP.ColorGradientStart = System.Drawing.SystemColors.ControlLight;
			this.gpBKP.Dock = System.Windows.Forms.DockStyle.Top;
			this.gpBKP.DoubleBufferedEnabled = true;
			this.gpBKP.DrawBottomLine = false;
			this.gpBKP.DrawGradient = true;
			this.gpBKP.DrawLeftLine = false;
			this.gpBKP.DrawRightLine = false;
			this.gpBKP.DrawTopLine = false;
			this.gpBKP.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.gpBKP.FrameBottomColor = System.Drawing.Color.Gray;
			this.gpBKP.FrameLeftColor = System.Drawing.Color.Gray;
			this.gpBKP.FrameRightColor = System.Drawing.Color.Gray;
			this.gpBKP.FrameTopColor = System.Drawing.Color.Gray;
			this.gpBKP.GradientAngle = 0F;
			this.gpBKP.HorizontalStringAlignment = System.Drawing.StringAlignment.Near;
			this.gpBKP.Image = null;
			this.gpBKP.ImageXPos = 4;
			this.gpBKP.ImageYPos = 3;
			this.gpBKP.InnerMargin = new System.Windows.Forms.Padding(0);
			this.gpBKP.Location = new System.Drawing.Point(10, 50);
			this.gpBKP.Name = "gpBKP";
			this.gpBKP.Size = new System.Drawing.Size(325, 15);
			this.gpBKP.TabIndex = 12;
			this.gpBKP.Text = "BKP";
			this.gpBKP.TextMargin = new System.Windows.Forms.Padding(0);
			this.gpBKP.ThemesEnabled = true;
			this.gpBKP.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
			//
			// tbFIK
			//
			this.tbFIK.BackColor = System.Drawing.SystemColors.Window;
			this.tbFIK.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.tbFIK.Dock = System.Windows.Forms.DockStyle.Top;
			this.tbFIK.Location = new System.Drawing.Point(10, 15);
			this.tbFIK.Multiline = true;
			this.tbFIK.Name = "tbFIK";
			this.tbFIK.ReadOnly = true;
			this.tbFIK.Size = new System.Drawing.Size(325, 35);
			this.tbFIK.TabIndex = 27;
			this.tbFIK.Text = "FIK";
			//
			// gpFIK
			//
			this.gpFIK.BackgroundImageAlign = ImageAlign.TopLeft;
			this.gpFIK.BackgroundImageEnabled = false;
			this.gpFIK.ColorGradientEnd = System.Drawing.SystemColors.ControlLightLight;
			this.gpFIK.ColorGradientStart = System.Drawing.SystemColors.ControlLight;
			this.gpFIK.Dock = System.Windows.Forms.DockStyle.Top;
			this.gpFIK.DoubleBufferedEnabled = true;
			this.gpFIK.DrawBottomLine = false;
			this.gpFIK.DrawGradient = true;
			this.gpFIK.DrawLeftLine = false;
			this.gpFIK.DrawRightLine = false;
			this.gpFIK.DrawTopLine = false;
			this.gpFIK.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.gpFIK.FrameBottomColor = System.Drawing.Color.Gray;
			this.gpFIK.FrameLeftColor = System.Drawing.Color.Gray;
			this.gpFIK.FrameRightColor = System.Drawing.Color.Gray;
			this.gpFIK.FrameTopColor = System.Drawing.Color.Gray;
			this.gpFIK.GradientAngle = 0F;
			this.gpFIK.HorizontalStringAlignment = System.Drawing.StringAlignment.Near;
			this.gpFIK.Image = null;
			this.gpFIK.ImageXPos = 4;
			this.gpFIK.ImageYPos = 3;
			this.gpFIK.InnerMargin = new System.Windows.Forms.Padding(0);
			this.gpFIK.Location = new System.Drawing.Point(10, 0);
			this.gpFIK.Name = "gpFIK";
			this.gpFIK.Size = new System.Drawing.Size(325, 15);
			this.gpFIK.TabIndex = 26;
			this.gpFIK.Text = "FIK";
			this.gpFIK.TextMargin = new System.Windows.Forms.Padding(0);
			this.gpFIK.ThemesEnabled = true;
			this.gpFIK.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
			//
			// pnlParams
			//
			this.pnlParams.Controls.Add(this.lblInsertedBy);
			this.pnlParams.Controls.Add(this.lblStateDescription);
			this.pnlParams.Controls.Add(this.pbStatus);
			this.pnlParams.Controls.Add(this.lePaidAmount);
			this.pnlParams.Controls.Add(this.leStatus);
			this.pnlParams.Controls.Add(this.leInsertMethod);
			this.pnlParams.Controls.Add(this.leReason);
			this.pnlParams.Controls.Add(this.leTransferType);
			this.pnlParams.Controls.Add(this.leSendOn);
			this.pnlParams.Controls.Add(this.leTransferDate);
			this.pnlParams.Controls.Add(this.leCreatedOn);
			this.pnlParams.Controls.Add(this.gpMainParameters);
			this.pnlParams.Dock = System.Windows.Forms.DockStyle.Left;
			this.pnlParams.Location = new System.Drawing.Point(0, 0);
			this.pnlParams.Name = "pnlParams";
			this.pnlParams.Padding = new System.Windows.Forms.Padding(0, 0, 10, 0);
			this.pnlParams.Size = new System.Drawing.Size(310, 225);
			this.pnlParams.TabIndex = 1;
			//
			// lblInsertedBy
			//
			this.lblInsertedBy.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblInsertedBy.Location = new System.Drawing.Point(10, 201);
			this.lblInsertedBy.Name = "lblInsertedBy";
			this.lblInsertedBy.Size = new System.Drawing.Size(300, 17);
			this.lblInsertedBy.TabIndex = 64;
			this.lblInsertedBy.TextAlign = System.Drawing.ContentAlignment.TopRight;
			//
			// lblStateDescription
			//
			this.lblStateDescription.Location = new System.Drawing.Point(65, 109);
			this.lblStateDescription.Name = "lblStateDescription";
			this.lblStateDescription.Size = new System.Drawing.Size(232, 39);
			this.lblStateDescription.TabIndex = 56;
			this.lblStateDescription.Text = "--";
			//
			// pbStatus
			//
			this.pbStatus.BackColor = System.Drawing.Color.Transparent;
			this.pbStatus.Image = ((System.Drawing.Image)(resources.GetObject("pbStatus.Image")));
			this.pbStatus.Location = new System.Drawing.Point(155, 91);
			this.pbStatus.Name = "pbStatus";
			this.pbStatus.Size = new System.Drawing.Size(16, 16);
			this.pbStatus.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pbStatus.TabIndex = 31;
			this.pbStatus.TabStop = false;
			//
			// lePaidAmount
			//
			this.lePaidAmount.AcceptsReturn = true;
			this.lePaidAmount.AcceptsTab = true;
			this.lePaidAmount.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lePaidAmount.BackColor = System.Drawing.SystemColors.Window;
			this.lePaidAmount.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.lePaidAmount.EmptyText = "";
			this.lePaidAmount.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.lePaidAmount.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.lePaidAmount.LabelPosition = LabelPosition.Left;
			this.lePaidAmount.LabelSpacing = 8;
			this.lePaidAmount.LabelText = "Výše tržby v CZK";
			this.lePaidAmount.Location = new System.Drawing.Point(155, 70);
			this.lePaidAmount.Name = "lePaidAmount";
			this.lePaidAmount.ReadOnly = true;
			this.lePaidAmount.Size = new System.Drawing.Size(150, 14);
			this.lePaidAmount.TabIndex = 22;
			this.lePaidAmount.Text = "0,00";
			//
			// leStatus
			//
			this.leStatus.AcceptsReturn = true;
			this.leStatus.AcceptsTab = true;
			this.leStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.leStatus.BackColor = System.Drawing.SystemColors.Window;
			this.leStatus.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.leStatus.EmptyText = "";
			this.leStatus.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.leStatus.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.leStatus.LabelPosition = LabelPosition.Left;
			this.leStatus.LabelSpacing = 28;
			this.leStatus.LabelText = "Stav";
			this.leStatus.Location = new System.Drawing.Point(175, 92);
			this.leStatus.Name = "leStatus";
			this.leStatus.ReadOnly = true;
			this.leStatus.Size = new System.Drawing.Size(126, 14);
			this.leStatus.TabIndex = 20;
			this.leStatus.Text = "Neznámý";
			//
			// leInsertMethod
			//
			this.leInsertMethod.AcceptsReturn = true;
			this.leInsertMethod.AcceptsTab = true;
			this.leInsertMethod.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.leInsertMethod.BackColor = System.Drawing.SystemColors.Window;
			this.leInsertMethod.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.leInsertMethod.EmptyText = "";
			this.leInsertMethod.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.leInsertMethod.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.leInsertMethod.LabelPosition = LabelPosition.Left;
			this.leInsertMethod.LabelSpacing = 8;
			this.leInsertMethod.LabelText = "Auto/Manual";
			this.leInsertMethod.Location = new System.Drawing.Point(155, 185);
			this.leInsertMethod.Name = "leInsertMethod";
			this.leInsertMethod.ReadOnly = true;
			this.leInsertMethod.Size = new System.Drawing.Size(150, 14);
			this.leInsertMethod.TabIndex = 18;
			this.leInsertMethod.Text = "-";
			//
			// leReason
			//
			this.leReason.AcceptsReturn = true;
			this.leReason.AcceptsTab = true;
			this.leReason.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.leReason.BackColor = System.Drawing.SystemColors.Window;
			this.leReason.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.leReason.EmptyText = "";
			this.leReason.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.leReason.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.leReason.LabelPosition = LabelPosition.Left;
			this.leReason.LabelSpacing = 8;
			this.leReason.LabelText = "Důvod";
			this.leReason.Location = new System.Drawing.Point(154, 168);
			this.leReason.Name = "leReason";
			this.leReason.ReadOnly = true;
			this.leReason.Size = new System.Drawing.Size(150, 14);
			this.leReason.TabIndex = 18;
			this.leReason.Text = "-";
			//
			// leTransferType
			//
			this.leTransferType.AcceptsReturn = true;
			this.leTransferType.AcceptsTab = true;
			this.leTransferType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.leTransferType.BackColor = System.Drawing.SystemColors.Window;
			this.leTransferType.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.leTransferType.EmptyText = "";
			this.leTransferType.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.leTransferType.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.leTransferType.LabelPosition = LabelPosition.Left;
			this.leTransferType.LabelSpacing = 8;
			this.leTransferType.LabelText = "Druh hlášení";
			this.leTransferType.Location = new System.Drawing.Point(154, 150);
			this.leTransferType.Name = "leTransferType";
			this.leTransferType.ReadOnly = true;
			this.leTransferType.Size = new System.Drawing.Size(150, 14);
			this.leTransferType.TabIndex = 18;
			this.leTransferType.Text = "-";
			//
			// leSendOn
			//
			this.leSendOn.AcceptsReturn = true;
			this.leSendOn.AcceptsTab = true;
			this.leSendOn.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.leSendOn.BackColor = System.Drawing.SystemColors.Window;
			this.leSendOn.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.leSendOn.EmptyText = "";
			this.leSendOn.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.leSendOn.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.leSendOn.LabelPosition = LabelPosition.Left;
			this.leSendOn.LabelSpacing = 8;
			this.leSendOn.LabelText = "Datum odeslání hlášení";
			this.leSendOn.Location = new System.Drawing.Point(155, 51);
			this.leSendOn.Name = "leSendOn";
			this.leSendOn.ReadOnly = true;
			this.leSendOn.Size = new System.Drawing.Size(150, 14);
			this.leSendOn.TabIndex = 18;
			this.leSendOn.Text = "10.1.2005 13:15:22";
			//
			// leTransferDate
			//
			this.leTransferDate.AcceptsReturn = true;
			this.leTransferDate.AcceptsTab = true;
			this.leTransferDate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.leTransferDate.BackColor = System.Drawing.SystemColors.Window;
			this.leTransferDate.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.leTransferDate.EmptyText = "";
			this.leTransferDate.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.leTransferDate.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.leTransferDate.LabelPosition = LabelPosition.Left;
			this.leTransferDate.LabelSpacing = 8;
			this.leTransferDate.LabelText = "Datum tržby";
			this.leTransferDate.Location = new System.Drawing.Point(155, 36);
			this.leTransferDate.Name = "leTransferDate";
			this.leTransferDate.ReadOnly = true;
			this.leTransferDate.Size = new System.Drawing.Size(150, 14);
			this.leTransferDate.TabIndex = 16;
			this.leTransferDate.Text = "10.1.2005 13:15:22";
			//
			// leCreatedOn
			//
			this.leCreatedOn.AcceptsReturn = true;
			this.leCreatedOn.AcceptsTab = true;
			this.leCreatedOn.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.leCreatedOn.BackColor = System.Drawing.SystemColors.Window;
			this.leCreatedOn.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.leCreatedOn.EmptyText = "";
			this.leCreatedOn.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.leCreatedOn.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.leCreatedOn.LabelPosition = LabelPosition.Left;
			this.leCreatedOn.LabelSpacing = 8;
			this.leCreatedOn.LabelText = "Datum vytvoreni účtenky";
			this.leCreatedOn.Location = new System.Drawing.Point(155, 21);
			this.leCreatedOn.Name = "leCreatedOn";
			this.leCreatedOn.ReadOnly = true;
			this.leCreatedOn.Size = new System.Drawing.Size(150, 14);
			this.leCreatedOn.TabIndex = 13;
			this.leCreatedOn.Text = "10.1.2005 13:15:22";
			//
			// gpMainParameters
			//
			this.gpMainParameters.BackgroundImageAlign = ImageAlign.TopLeft;
			this.gpMainParameters.BackgroundImageEnabled = false;
			this.gpMainParameters.ColorGradientEnd = System.Drawing.SystemColors.ControlLightLight;
			this.gpMainParameters.ColorGradientStart = System.Drawing.SystemColors.ControlLight;
			this.gpMainParameters.Dock = System.Windows.Forms.DockStyle.Top;
			this.gpMainParameters.DoubleBufferedEnabled = true;
			this.gpMainParameters.DrawBottomLine = false;
			this.gpMainParameters.DrawGradient = true;
			this.gpMainParameters.DrawLeftLine = false;
			this.gpMainParameters.DrawRightLine = false;
			this.gpMainParameters.DrawTopLine = false;
			this.gpMainParameters.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.gpMainParameters.FrameBottomColor = System.Drawing.Color.Gray;
			this.gpMainParameters.FrameLeftColor = System.Drawing.Color.Gray;
			this.gpMainParameters.FrameRightColor = System.Drawing.Color.Gray;
			this.gpMainParameters.FrameTopColor = System.Drawing.Color.Gray;
			this.gpMainParameters.GradientAngle = 0F;
			this.gpMainParameters.HorizontalStringAlignment = System.Drawing.StringAlignment.Near;
			this.gpMainParameters.Image = null;
			this.gpMainParameters.ImageXPos = 1;
			this.gpMainParameters.ImageYPos = 0;
			this.gpMainParameters.InnerMargin = new System.Windows.Forms.Padding(0);
			this.gpMainParameters.Location = new System.Drawing.Point(0, 0);
			this.gpMainParameters.Name = "gpMainParameters";
			this.gpMainParameters.Size = new System.Drawing.Size(300, 15);
			this.gpMainParameters.TabIndex = 12;
			this.gpMainParameters.Text = "Zakladni parametry";
			this.gpMainParameters.TextMargin = new System.Windows.Forms.Padding(0);
			this.gpMainParameters.ThemesEnabled = true;
			this.gpMainParameters.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
			//
			// tbCategoryPath
			//
			this.tbCategoryPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.tbCategoryPath.BackColor = System.Drawing.SystemColors.Window;
			this.tbCategoryPath.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.tbCategoryPath.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.tbCategoryPath.Location = new System.Drawing.Point(60, 35);
			this.tbCategoryPath.Multiline = true;
			this.tbCategoryPath.Name = "tbCategoryPath";
			this.tbCategoryPath.ReadOnly = true;
			this.tbCategoryPath.Size = new System.Drawing.Size(587, 28);
			this.tbCategoryPath.TabIndex = 12;
			this.tbCategoryPath.Text = "K objednávce č. {0}";
			//
			// pbImage
			//
			this.pbImage.BackColor = System.Drawing.Color.Transparent;
			this.pbImage.Location = new System.Drawing.Point(15, 12);
			this.pbImage.Name = "pbImage";
			this.pbImage.Size = new System.Drawing.Size(39, 33);
			this.pbImage.TabIndex = 4;
			this.pbImage.TabStop = false;
			//
			// tbItemName
			//
			this.tbItemName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.tbItemName.BackColor = System.Drawing.SystemColors.Window;
			this.tbItemName.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.tbItemName.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.tbItemName.Location = new System.Drawing.Point(60, 12);
			this.tbItemName.Name = "tbItemName";
			this.tbItemName.ReadOnly = true;
			this.tbItemName.Size = new System.Drawing.Size(590, 20);
			this.tbItemName.TabIndex = 3;
			this.tbItemName.Text = "Categoryname";
			//
			// timer1
			//
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			//
			// btnShowLog
			//
			this.btnShowLog.Location = new System.Drawing.Point(304, 15);
			this.btnShowLog.Name = "btnShowLog";
			this.btnShowLog.Size = new System.Drawing.Size(28, 23);
			this.btnShowLog.TabIndex = 31;
			this.btnShowLog.Text = "...";
			this.btnShowLog.UseVisualStyleBackColor = true;
			this.btnShowLog.Visible = false;
			this.btnShowLog.Click += new System.EventHandler(this.btnShowLog_Click);
			//
			// mkToolTip1
			//
			this.mkToolTip1.AdjustSize = false;
			this.mkToolTip1.Image = null;
			this.mkToolTip1.OwnerDraw = true;
			this.mkToolTip1.TitleColor = System.Drawing.Color.Empty;
			this.mkToolTip1.TitleFontSize = 0F;
			//
			// TransferDetailControl
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.avGradientPanel2);
			this.Name = "TransferDetailControl";
			this.Size = new System.Drawing.Size(663, 481);
			this.avGradientPanel2.ResumeLayout(false);
			this.avGradientPanel2.PerformLayout();
			this.pnlClientArea.ResumeLayout(false);
			this.pnlDescriptions.ResumeLayout(false);
			this.pnlEnhancedDescription.ResumeLayout(false);
			this.pnlEnhancedDescription.PerformLayout();
			this.pnlPrices.ResumeLayout(false);
			this.pnlPrices.PerformLayout();
			this.pnlFirstLine.ResumeLayout(false);
			this.pnlKeywords.ResumeLayout(false);
			this.pnlKeywords.PerformLayout();
			this.pnlParams.ResumeLayout(false);
			this.pnlParams.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pbStatus)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbImage)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion
	}
}
