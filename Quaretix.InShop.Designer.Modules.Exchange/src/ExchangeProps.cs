/*
 * Lets the user configure one data exchange between the local database and the shop server and
 * turns the choices into a PreExchange (SaveSettings), or loads a PreExchange back into the
 * controls (InitForm with an argument). The constructor creates a layout module and then runs
 * InitForm, which reads defaults from the config stores, starts a background probe of the server
 * version and runs the exchange-type handler once. On Shown the form asks the Exchange module for
 * a connection test; its callback stores the result in three properties that checkWarnings reads
 * to fill the warning panel and decide whether Run is enabled. FormClosing validates an OK close.
 * The agenda list items map to bit flags, and the ItemCheck handler keeps the dependencies between
 * them.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataExchange;
using Quaretix.InShop.DataTransfer;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.LayoutModule;
using Quaretix.InShop.Global;
using System.Net;
using System.Xml;
using System.Drawing;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
	public partial class ExchangeProps : Form
	{

		/// <summary>
		/// Created in the constructor before InitForm, because InitForm reaches checkWarnings and
		/// CheckEmailAddressess, which read the MailBasic tag through this module.
		/// </summary>
		InShop.LayoutModule.LayoutModule layoutModule = null;
		/// <summary>
		/// Key read from the config section "Shop.Connection.&lt;WarehouseIndex&gt;" to get the
		/// shop address shown in the header and link.
		/// </summary>
		const string WWW_ADDRESS = "WWWAddress";
		/// <summary>
		/// IMPORT_AND_EXPORT has the same value as SYNC, so both names compare equal.
		/// </summary>
		public enum EnumDataExchangeType { SYNC = 0, DOWNLOAD = 1, EXPORT = 2, IMPORT_AND_EXPORT = SYNC };
		public EnumDataExchangeType SelectedExchangeType
		{
			get
			{
				// Follows the order of the cbExchType items; index -1 (nothing selected) falls to
				// the default and reads as SYNC.
				switch (cbExchType.SelectedIndex)
				{
					case 0: return EnumDataExchangeType.SYNC;
					case 1: return EnumDataExchangeType.DOWNLOAD;
					case 2: return EnumDataExchangeType.EXPORT;
					default: return EnumDataExchangeType.SYNC;
				}
			}
		}

		/// <summary>
		/// Written by backgroundWorker1_DoWork on the worker thread and read in RunWorkerCompleted;
		/// it stays empty when the HelloWorld call fails, and the completion handler then does
		/// nothing.
		/// </summary>
		private string ServerVersion = String.Empty;

		public ExchangeProps()
		{
			InitializeComponent();

			// Must come after InitializeComponent and before InitForm, since InitForm runs the
			// type handler, which reads the mail tags through this module.
			layoutModule = new InShop.LayoutModule.LayoutModule(InstanceInfo.Infrastructure.DbEngine,
				InstanceInfo.Infrastructure.LogObject, InstanceInfo.Infrastructure.CacheManager,
				InstanceInfo.Infrastructure.BusinessCore);

			InitForm();
			lblExchType.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2903); //"vyberte typ datove vymeny:";
			
			// Only an invalid "currentmanager_count" restriction disables Run here; other invalid
			// restrictions are handled by CheckRestrictions when the form closes.
			if (!this.CheckRestrictionCurrentManagerCount())
			{
				this.btnRun.Enabled = false;
				StandardHTMLDialog.Show(InstanceInfo.Infrastructure.LanguageManager.GetString(0), InstanceInfo.Infrastructure.LanguageManager.GetString(3512),
							MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}

		/// <summary>
		/// Returns false only when an invalid restriction has that key, compared
		/// case-insensitively; with no invalid restrictions, or when the check throws and is
		/// logged, it returns true.
		/// </summary>
		private bool CheckRestrictionCurrentManagerCount()
		{
			bool retval = true;
			try
			{
				RestrictionsInfo info = RestrictionChecker.CheckRestrictions(InstanceInfo.Infrastructure.BusinessCore, InstanceInfo.Infrastructure.DbEngine);
				if (info.InvalidRestrictions != null && info.InvalidRestrictions.Count > 0)
				{
					foreach (RestrictionChecker.RestrictionValidityInfo item in info.InvalidRestrictions)
					{
						if (item.Key.ToLower() == "currentmanager_count")
						{ retval = false; }
					}
				}
				else
					retval = true;
			}
			catch (Exception exc)
			{
				ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure);
			}
			return retval;
		}

		/// <summary>
		/// Loads an existing PreExchange into the controls, the reverse of SaveSettings. Setting
		/// SelectedIndex raises cbExchType_SelectedIndexChanged, and each SetItemChecked raises
		/// cblExchAgends_ItemCheck, so dependent items may be checked as well.
		/// </summary>
		public void InitForm(PreExchange prop)
		{
			switch (prop.ExchangeMethod)
			{ 
				case EnumExchangeMethod.SYNCHRONISATION: cbExchType.SelectedIndex = 0;
					break;
				case DataExchange.EnumExchangeMethod.DOWNLOADFROMSERVERTODB: cbExchType.SelectedIndex = 1;
					break;
				case DataExchange.EnumExchangeMethod.UPLOADTOSERVERFROMDB: cbExchType.SelectedIndex = 2;
					break;
			}
			chkIgnoreConflicts.Visible = false;
			chkIgnoreConflicts.Checked = ((prop.MasterMode & BusinessCore.EnumMasterMode.IGNORECONFLICTS) == BusinessCore.EnumMasterMode.IGNORECONFLICTS);
			chkOverwriteServerSetting.Checked = ((prop.MasterMode & BusinessCore.EnumMasterMode.REMOVESERVERSETTING) == BusinessCore.EnumMasterMode.REMOVESERVERSETTING);
			// Items are cleared in the order 0, 2, 1, 4, 5, 3 because ItemCheck refuses to uncheck
			// item 1 while item 2 is checked, and refuses to uncheck item 3 while any other item
			// is checked; clearing 3 last lets every uncheck succeed.
			cblExchAgends.SetItemChecked(0, false);
			cblExchAgends.SetItemChecked(2, false);
			cblExchAgends.SetItemChecked(1, false);
			cblExchAgends.SetItemChecked(4, false);
			cblExchAgends.SetItemChecked(5, false);
			cblExchAgends.SetItemChecked(3, false);
			// (x | bit) == x is true only when the bit is already set. Bits map to items as 1→0,
			// 2→1, 16→2, 8→3, 64→4, 4→5. For example, ExchangeTypeNum 16 checks item 2, and
			// ItemCheck then also checks items 1 and 3.
			if ((prop.ExchangeTypeNum | 1) == prop.ExchangeTypeNum)
			{ 
				cblExchAgends.SetItemChecked(0, true); 
				if (prop.ExchangeMethod == EnumExchangeMethod.UPLOADTOSERVERFROMDB ||
						prop.ExchangeMethod == EnumExchangeMethod.SYNCHRONISATION)
					chkIgnoreConflicts.Visible = true;
			}
			if ((prop.ExchangeTypeNum | 2) == prop.ExchangeTypeNum) cblExchAgends.SetItemChecked(1, true);
			if ((prop.ExchangeTypeNum | 16) == prop.ExchangeTypeNum) cblExchAgends.SetItemChecked(2, true);
			if ((prop.ExchangeTypeNum | 8) == prop.ExchangeTypeNum) cblExchAgends.SetItemChecked(3, true);
			if ((prop.ExchangeTypeNum | 64) == prop.ExchangeTypeNum) cblExchAgends.SetItemChecked(4, true);
			if ((prop.ExchangeTypeNum | 4) == prop.ExchangeTypeNum) cblExchAgends.SetItemChecked(5, true);
			// The radio group is left untouched for CHANGES, since rbExchChangeData starts checked
			// from the designer.
			rbExchAllData.Checked = (prop.ExchangeMode == (int)EnumExchangeMode.ALL);
			// Set after the agenda items, overriding any state the item handlers left, although
			// items 4 and 5 may still have disabled the box.
			chbExchFiles.Checked = true;
			// The "from date" option and its picker appear only when the PreExchange asks for it,
			// and the option is selected only in CHANGES mode.
			rbExchSelected.Visible  = prop.SelectDateFrom;
			dtFrom.Visible = prop.SelectDateFrom;
			if (prop.ExchangeMode == (int)EnumExchangeMode.CHANGES &&
					prop.SelectDateFrom) rbExchSelected.Checked = true;
		}

		/// <summary>
		/// Fills the form from stored settings. Agenda flags default to 7 (bits 1, 2 and 4, so
		/// items 0, 1 and 5), the stock count option to false, files to true and customer checking
		/// to index 0. Users who are neither admin nor merchant get the type, agenda, range and
		/// server options locked and encryption forced on.
		/// </summary>
		private void InitForm()
		{
			string sWebSectionName = string.Format("Modules.{0}", "Settings");
			// One shop connection section exists per warehouse index, so the address matches the
			// current warehouse.
			string sShopSectionName = "Shop.Connection." + InstanceInfo.Infrastructure.WarehouseIndex.ToString();
			int iSyncAgend;
			bool isAdmin;

			if (InstanceInfo.Infrastructure.ConfigManager.SectionExists(sShopSectionName))
			{
				string sSrvAddress = InstanceInfo.Infrastructure.ConfigManager.ReadValue(sShopSectionName, WWW_ADDRESS);
				tpHeader.Text += " - " + sSrvAddress;
				this.urlLink.Text = sSrvAddress;
				// urlLink.Text is set just above, before the worker starts, because DoWork builds
				// its request URLs from it.
				if (!String.IsNullOrEmpty(sSrvAddress))  this.backgroundWorker1.RunWorkerAsync();
			}
			chkIgnoreConflicts.Visible = false;
			// Same bit layout as InitForm(PreExchange); each SetItemChecked below also fires
			// ItemCheck, so checking item 0 or item 5 also checks item 3.
			iSyncAgend = (InstanceInfo.Infrastructure.SQLConfig.ValueExists(sWebSectionName, "SynchAgends") ? InstanceInfo.Infrastructure.SQLConfig.ReadInteger(sWebSectionName, "SynchAgends") : 7);
			if ((iSyncAgend | 1) == iSyncAgend) { cblExchAgends.SetItemChecked(0, true); chkIgnoreConflicts.Visible = true; }
			if ((iSyncAgend | 2) == iSyncAgend) cblExchAgends.SetItemChecked(1, true);
			if ((iSyncAgend | 16) == iSyncAgend) cblExchAgends.SetItemChecked(2, true);
			if ((iSyncAgend | 8) == iSyncAgend) cblExchAgends.SetItemChecked(3, true);
			if ((iSyncAgend | 64) == iSyncAgend) cblExchAgends.SetItemChecked(4, true);
			if ((iSyncAgend | 4) == iSyncAgend) cblExchAgends.SetItemChecked(5, true);
			chbExchCatCountStore.Checked = (InstanceInfo.Infrastructure.SQLConfig.ValueExists(sWebSectionName, "SynchCountOnStoreEnabled") ? InstanceInfo.Infrastructure.SQLConfig.ReadBoolean(sWebSectionName, "SynchCountOnStoreEnabled") : false);
			// Checking item 4 or 5 above has already forced files on and disabled the box through
			// ItemCheck, so the stored value is only read when the box is still editable.
			if (chbExchFiles.Enabled)
				chbExchFiles.Checked = (InstanceInfo.Infrastructure.SQLConfig.ValueExists(sWebSectionName, "SynchFilesEnabled") ? InstanceInfo.Infrastructure.SQLConfig.ReadBoolean(sWebSectionName, "SynchFilesEnabled") : true);
			if (InstanceInfo.Infrastructure.SQLConfig.ValueExists(sWebSectionName, "SynchCheckCustomers")) 
				cbExchCheckCusts.SelectedIndex = InstanceInfo.Infrastructure.SQLConfig.ReadInteger(sWebSectionName, "SynchCheckCustomers");
			else 
				cbExchCheckCusts.SelectedIndex = 0;
			// Runs the handler while SelectedIndex is still -1, so no case matches; it hides the
			// overwrite option and computes btnRun.Enabled from checkWarnings.
			cbExchType_SelectedIndexChanged(cbExchType, EventArgs.Empty);
			// Changing the index from -1 to 0 raises the handler again, this time with the sync
			// layout.
			cbExchType.SelectedIndex = 0;
			InstanceInfo.Infrastructure.FormPlacementManager.LoadFormPlacement(this, InstanceInfo.Infrastructure.BusinessCore.UserSession.IDAccount);
			ThemeColorManager.ThemeForm(this);

			// Merchants get the same unlocked controls as admins.
			isAdmin = InstanceInfo.Infrastructure.BusinessCore.UserSession.UserAccount.IsAdmin || InstanceInfo.Infrastructure.BusinessCore.UserSession.UserAccount.IsMerchant;
			if (!isAdmin)
			{
				cbExchType.Enabled = false;
				cblExchAgends.Enabled = false;
				gbExchDataRange.Enabled = false;
				rbExchChangeData.Enabled = false;
				rbExchAllData.Enabled = false;
				rbExchSelected.Enabled = false;
				chbExchRewriteAllOnServer.Enabled = false;
				chkIgnoreConflicts.Enabled = false;
				chkOverwriteServerSetting.Enabled = false;
				chkEncryption.Enabled = false;
				chkEncryption.Checked = true;
			}
		}

		/// <summary>
		/// Builds a PreExchange from the controls. Agenda bits are added back with the same mapping
		/// InitForm reads; for example, items 0, 1 and 3 checked give 1 + 2 + 8 = 11. Master mode
		/// starts at NONE and only gains flags below.
		/// </summary>
		internal PreExchange SaveSettings()
		{
			PreExchange fres = new PreExchange();

			fres.MasterMode = BusinessCore.EnumMasterMode.NONE;
			fres.SendNewsLetter = false;
			switch (cbExchType.SelectedIndex)
			{
				case 0: fres.ExchangeMethod = EnumExchangeMethod.SYNCHRONISATION;
					break;
				case 1: fres.ExchangeMethod = EnumExchangeMethod.DOWNLOADFROMSERVERTODB;
					break;
				case 2: fres.ExchangeMethod = EnumExchangeMethod.UPLOADTOSERVERFROMDB;
					break;
			}
			fres.CheckImportCustAndOrders = this.cbExchCheckCusts.SelectedIndex;
			fres.SyncAgend = 0;
			if (cblExchAgends.GetItemChecked(0)) fres.SyncAgend += 1;
			if (cblExchAgends.GetItemChecked(1)) fres.SyncAgend += 2;
			if (cblExchAgends.GetItemChecked(2)) fres.SyncAgend += 16;
			if (cblExchAgends.GetItemChecked(3)) fres.SyncAgend += 8;
			if (cblExchAgends.GetItemChecked(4)) fres.SyncAgend += 64;
			if (cblExchAgends.GetItemChecked(5)) fres.SyncAgend += 4;
			fres.UpdateStoreCount = chbExchCatCountStore.Checked;
			fres.WithFiles = chbExchFiles.Checked;
			fres.ContinueOnFilesUploadError = chbContinueOnFilesFTPError.Checked;
			fres.RewriteAllOnClient = chbExchRewriteAllOnClient.Checked;
			fres.RewriteAllOnServer = chbExchRewriteAllOnServer.Checked;
			// Newsletter and preview are taken only while chbSendMail is enabled, which ItemCheck
			// turns on when item 0 changes; otherwise SendNewsLetter stays false.
			if (chbSendMail.Enabled) {fres.SendNewsLetter = chbSendMail.Checked;  fres.ShowPreview = chbShowPreview.Checked;}
			if (rbExchAllData.Checked) fres.ExchangeMode = (int)EnumExchangeMode.ALL;
			if (rbExchChangeData.Checked) fres.ExchangeMode = (int)EnumExchangeMode.CHANGES;
			// The three radios share one group box, so at most one is checked; DateFrom is copied
			// only in SELECTED mode.
			if (!rbExchAllData.Checked && !rbExchChangeData.Checked && rbExchSelected.Checked) 
			{
				fres.ExchangeMode = (int)EnumExchangeMode.SELECTED;
				fres.DateFrom = dtFrom.Value;
			}
			// IGNORECONFLICTS is set only for upload or sync, and only when the catalogue bit (1)
			// is in SyncAgend and the box is checked.
			if (fres.ExchangeMethod == EnumExchangeMethod.UPLOADTOSERVERFROMDB || fres.ExchangeMethod == EnumExchangeMethod.SYNCHRONISATION)
			{
				if ((fres.SyncAgend & 1) == 1 && chkIgnoreConflicts.Checked) fres.MasterMode = BusinessCore.EnumMasterMode.IGNORECONFLICTS; 
			}
			// REMOVESERVERSETTING is OR-ed in only for uploads, so it can sit alongside
			// IGNORECONFLICTS.
			if (chkOverwriteServerSetting.Checked && fres.ExchangeMethod == EnumExchangeMethod.UPLOADTOSERVERFROMDB) { fres.MasterMode = fres.MasterMode | BusinessCore.EnumMasterMode.REMOVESERVERSETTING; }
			fres.IsEncryption = chkEncryption.Checked;

			return fres;
		}

		/// <summary>
		/// Both the recipient and sender values of the MailBasic tag must be non-empty; the values
		/// are converted with ToString before testing.
		/// </summary>
		private bool CheckEmailAddressess()
		{
			return !String.IsNullOrEmpty(layoutModule.GetTag("MailBasic").GetTagValue("RecipientAddress").ToString()) &&
						 !String.IsNullOrEmpty(layoutModule.GetTag("MailBasic").GetTagValue("SenderAddress").ToString());
		}

		private bool CheckCommunicationParamsMissing()
		{
			if (string.IsNullOrEmpty(InstanceInfo.Infrastructure.ShopInfo.WWWServer) || 
				  InstanceInfo.Infrastructure.ShopInfo.WWWServer.ToLower() == "http://" || 
					InstanceInfo.Infrastructure.ShopInfo.WWWServer.ToLower() == "https://" || 
					string.IsNullOrEmpty(InstanceInfo.Infrastructure.ShopInfo.ExchangePassword))
				return true;
			return false;
		}
		
		#region Misc Methods
		/// <summary>
		/// A demo installation always passes. Otherwise any invalid restriction shows the
		/// restriction list dialog and returns false; an exception is logged and the result stays
		/// true.
		/// </summary>
		private bool CheckRestrictions()
		{
			bool retval = true;
			try
			{
				MSRestrictions.Instance.TryLoadData(true);
				if (MSRestrictions.Instance.IsDemo)
				{
					retval = true;
				}
				else
				{
					RestrictionsInfo res = RestrictionChecker.CheckRestrictions(InstanceInfo.Infrastructure.BusinessCore, InstanceInfo.Infrastructure.DbEngine);

					if (res.InvalidRestrictions != null && res.InvalidRestrictions.Count > 0)
					{
						retval = false;
						MSRestrictionListBox dlg = new MSRestrictionListBox(InstanceInfo.Infrastructure);
						dlg.StartPosition = FormStartPosition.CenterParent;
						dlg.ShowDialog(this);
					}
					else
						retval = true;
				}
			}
			catch (Exception exc)
			{
				ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure);
			}
			return retval;
		}
		#endregion

		#region Events Methods

		/// <summary>
		/// Shows the options that fit the chosen type: sync hides the data range, download shows
		/// it, and upload shows it along with the overwrite-server-settings box and the
		/// rewrite-all-on-server box, the latter only when "all data" is selected. The conflicts
		/// box follows agenda item 0 for sync and upload.
		/// </summary>
		private void cbExchType_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				this.chkOverwriteServerSetting.Visible = false;
				switch (cbExchType.SelectedIndex)
				{
					case 0: gbExchDataRange.Visible = false;
						chbExchRewriteAllOnServer.Visible = false;
						chbExchRewriteAllOnClient.Visible = false;
						chbExchRewriteAllOnClient.Checked = false;
												chkIgnoreConflicts.Visible = cblExchAgends.GetItemChecked(0);
						break;
					case 1: gbExchDataRange.Visible = true;
						chbExchRewriteAllOnServer.Visible = false;
						chbExchRewriteAllOnClient.Visible = false;
						// Download keeps rewrite-on-client hidden but checked, so SaveSettings
						// sends RewriteAllOnClient true for every download.
						chbExchRewriteAllOnClient.Checked = true;
												chkIgnoreConflicts.Visible = false;
						break;
					case 2: gbExchDataRange.Visible = true;
						chbExchRewriteAllOnServer.Visible = rbExchAllData.Checked;
						chbExchRewriteAllOnClient.Visible = false;
						chbExchRewriteAllOnClient.Checked = false;
						chkIgnoreConflicts.Visible = cblExchAgends.GetItemChecked(0);
						this.chkOverwriteServerSetting.Visible = true;
						break;
				}
				// Holding Ctrl while the type changes enables Run even when checkWarnings reports
				// a problem.
				btnRun.Enabled = checkWarnings(true) || ((Control.ModifierKeys & Keys.Control) == Keys.Control);
			}
			catch (Exception exc)
			{
				ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure);
			}
		}

		/// <summary>
		/// Wired to both the "changes" and "all" radios, so in upload mode the
		/// rewrite-all-on-server box stays visible only while "all data" is checked.
		/// </summary>
		private void rbExchChangeData_CheckedChanged(object sender, EventArgs e)
		{
			try
			{
				switch (cbExchType.SelectedIndex)
				{
					case 0: 
						chbExchRewriteAllOnServer.Visible = false; 
						chbExchRewriteAllOnClient.Visible = false;
						break;
					case 1:
						chbExchRewriteAllOnServer.Visible = false; 
						chbExchRewriteAllOnClient.Visible = false;
						break;
					case 2:
							chbExchRewriteAllOnServer.Visible = rbExchAllData.Checked; 
							chbExchRewriteAllOnClient.Visible = false;
						break;
				}
			}
			catch (Exception exc)
			{
				ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure);
			}
		}

		/// <summary>
		/// Saves the window placement per user account, matching the LoadFormPlacement call in
		/// InitForm.
		/// </summary>
		private void ExchangeProps_FormClosed(object sender, FormClosedEventArgs e)
		{
			try
			{
				InstanceInfo.Infrastructure.FormPlacementManager.SaveFormPlacement(this, InstanceInfo.Infrastructure.BusinessCore.UserSession.IDAccount);
			}
			catch (Exception exc)
			{
				ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure);
			}
		}

		/// <summary>
		/// ItemCheck runs before the item's state changes, and setting e.NewValue overrides the
		/// user's click. Item 3 is required by every other item, and item 2 also requires item 1.
		/// Calls to SetItemChecked from here raise this handler again for those items.
		/// </summary>
		private void cblExchAgends_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			try
			{
				switch (e.Index)
				{
					case 0: if (e.NewValue == CheckState.Checked) 
						{ 
							cblExchAgends.SetItemChecked(3, true); 
							if (cbExchType.SelectedIndex == 2 || cbExchType.SelectedIndex == 0)
							{
								chkIgnoreConflicts.Visible = true;
							};
						}
						// Runs on both checking and unchecking item 0, so once item 0 has changed
						// the newsletter box stays enabled.
						chbSendMail.Enabled = true;
						break;
					case 1: if (e.NewValue == CheckState.Checked) cblExchAgends.SetItemChecked(3, true);
						// Unchecking item 1 is undone while item 2 is checked.
						if (e.NewValue == CheckState.Unchecked && cblExchAgends.GetItemChecked(2)) {e.NewValue = CheckState.Checked;}
						break;
					case 2: if (e.NewValue == CheckState.Checked) 
						{ cblExchAgends.SetItemChecked(3, true); cblExchAgends.SetItemChecked(1, true); };
						break;
					// Item 3 cannot be unchecked while any of items 0, 1, 2, 4 or 5 is checked.
					case 3: if (e.NewValue == CheckState.Unchecked && (cblExchAgends.GetItemChecked(0) || cblExchAgends.GetItemChecked(1) || cblExchAgends.GetItemChecked(2) || cblExchAgends.GetItemChecked(4) || cblExchAgends.GetItemChecked(5)))
						{e.NewValue = CheckState.Checked;}
						break;
					case 4: if (e.NewValue == CheckState.Checked) 
						{ cblExchAgends.SetItemChecked(3, true); };
						// Checking item 4 or 5 forces file transfer on and locks the box;
						// unchecking unlocks it but leaves it checked.
						chbExchFiles.Checked = true; chbExchFiles.Enabled = !(e.NewValue == CheckState.Checked);
						break;
					case 5: 
						if (e.NewValue == CheckState.Checked) 
						{ cblExchAgends.SetItemChecked(3, true); };
						chbExchFiles.Checked = true; chbExchFiles.Enabled = !(e.NewValue == CheckState.Checked);
						break;
				}
			}
			catch (Exception exc)
			{
				ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure);
			}
		}

		/// <summary>
		/// Preview only makes sense when a newsletter is being sent.
		/// </summary>
		private void chbSendMail_CheckedChanged(object sender, EventArgs e)
		{
			try
			{
				chbShowPreview.Enabled = chbSendMail.Checked;
			}
			catch (Exception exc)
			{
				ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure);
			}
		}

		/// <summary>
		/// Validation runs only for an OK close, meaning the Run button. Each failed step sets
		/// e.Cancel and returns, so the checks stop at the first failure.
		/// </summary>
		private void ExchangeProps_FormClosing(object sender, FormClosingEventArgs e)
		{
			try
			{
				if (this.DialogResult == DialogResult.OK)
				{
					if (!CheckSelectedAgenda())
					{
						e.Cancel = true;
						return;
					}
					// For sync and upload, CheckAgends returns false, so the close is cancelled
					// exactly when CheckRestrictions fails.
					if ((cbExchType.SelectedIndex == 2 || cbExchType.SelectedIndex == 0) && (!CheckAgends() && !CheckRestrictions()))
					{
						e.Cancel = true;
						return;
					}
					// Downloads skip the mail address check, and so does a close with Ctrl held.
					if (cbExchType.SelectedIndex != 1 && !((Control.ModifierKeys & Keys.Control) == Keys.Control))
						if (!CheckEmailAddressess())
						{
							StandardHTMLDialog.Show(InstanceInfo.Infrastructure.LanguageManager.GetString(2333),
								InstanceInfo.Infrastructure.LanguageManager.GetString(2773), MessageBoxButtons.OK, MessageBoxIcon.Error);
							e.Cancel = true;
							return;
						}
				}
				// A download of all data asks for confirmation; any answer other than Yes keeps
				// the form open.
				if (cbExchType.SelectedIndex == 1 && rbExchAllData.Checked && this.DialogResult == DialogResult.OK)
					e.Cancel = StandardHTMLDialog.Show(InstanceInfo.Infrastructure.LanguageManager.GetString(2333),
						InstanceInfo.Infrastructure.LanguageManager.GetString(2334), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes;
				if (cbExchType.SelectedIndex == 2 && chbExchRewriteAllOnServer.Checked && this.DialogResult == DialogResult.OK &&
				  (cblExchAgends.GetItemChecked(1) || cblExchAgends.GetItemChecked(2)))
					e.Cancel = StandardHTMLDialog.Show(InstanceInfo.Infrastructure.LanguageManager.GetString(2333),
																		InstanceInfo.Infrastructure.LanguageManager.GetString(2335), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes;
				if (cbExchType.SelectedIndex == 2 && rbExchAllData.Checked && chbExchRewriteAllOnServer.Checked && this.DialogResult == DialogResult.OK &&
							(cblExchAgends.GetItemChecked(1) || cblExchAgends.GetItemChecked(2)))
					e.Cancel = StandardHTMLDialog.Show(InstanceInfo.Infrastructure.LanguageManager.GetString(2333),
					InstanceInfo.Infrastructure.LanguageManager.GetString(2335), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes;
			}
			catch (Exception exc)
			{
				ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure);
			}
		}

		private bool CheckAgends()
		{
			bool fres = false;
			try
			{
			}
			catch (Exception exc)
			{
				ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure); 
			}
			return fres;
		}

		/// <summary>
		/// Returns true as soon as any agenda item is checked; with none checked it shows an info
		/// message and returns false, and an exception also yields false.
		/// </summary>
		private bool CheckSelectedAgenda()
		{
			try
			{
				for (int i = 0; i < cblExchAgends.Items.Count; i++)
				{
					if (cblExchAgends.GetItemChecked(i)) return true;
				}
				StandardHTMLDialog.Show(InstanceInfo.Infrastructure.LanguageManager.GetString(0), InstanceInfo.Infrastructure.LanguageManager.GetString(3857),
							  MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			catch (Exception exc) 
			{ 
				ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure); 
			}

			return false;
		}

		private void cblExchAgends_SelectedIndexChanged(object sender, EventArgs e)
		{
		}

		private void urlLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			System.Diagnostics.Process.Start("http://" + this.urlLink.Text);
		}

		/// <summary>
		/// Runs on the worker thread. HelloWorld confirms the exchange web service answers, and
		/// GetAppVersion then returns the version XML.
		/// </summary>
		private void backgroundWorker1_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
		{
			bool helloWorldOk = false;
			string appVersionUrl = "http://" + urlLink.Text + "/inshop/webservices/exchange.asmx/GetAppVersion";

			try
			{
				WebClient client = new WebClient();

				client.DownloadString("http://" + urlLink.Text + "/inshop/webservices/exchange.asmx/HelloWorld");
				helloWorldOk = true;

				var xmlStr = client.DownloadString(appVersionUrl);
				var xml = getVersionFromXml(xmlStr);
				ServerVersion = xml;
			}
			catch (Exception)
			{
				// When HelloWorld answered but the version call or its parsing failed, the server
				// is taken to be version 5.0.6. When HelloWorld itself failed, ServerVersion stays
				// empty.
				if (helloWorldOk)
				{
					ServerVersion = "5.0.6";
				}
			}
		}


		/// <summary>
		/// Callback for the connection test started in ExchangeProps_Shown. The message is replaced
		/// only when the result carries an error.
		/// </summary>
		private void TestConnection_Finished(object sender, TransferEventArgs args)
		{
			this.ConnectionTestResult = args.Status;
			this.ConnectionTestPhase = args.Phase;
			if (args.Error != null)
				this.ConnectionTestMessage = args.Error.Message;
			// The callback may arrive off the UI thread, and checkAndShowWarnings touches
			// controls, so it is marshalled with Invoke.
			if (this.InvokeRequired)
				this.Invoke((Action)(this.checkAndShowWarnings));
			else
				this.checkAndShowWarnings();
		}


		/// <summary>
		/// Null until the connection test finishes, and checkWarnings skips the connection check
		/// while it is null.
		/// </summary>
		public TransferStatus? ConnectionTestResult { get; set; }
		public string ConnectionTestPhase { get; set; }
		public string ConnectionTestMessage { get; set; }


		#endregion
		
		/// <summary>
		/// Returns the trimmed inner text of the first node that matches name, or null when none
		/// matches.
		/// </summary>
		private string getNodeValue(XmlNode rootNode, string name)
		{
			return getNodeValue(rootNode, name, null);
		}
		private string getNodeValue(XmlNode rootNode, string name, XmlNamespaceManager nsmgr)
		{
			XmlNode node = rootNode.SelectSingleNode(name, nsmgr);
			if (node != null)
				return node.InnerText.Trim();
			return null;
		}
		#region Text, integer, float, boolean handling

		private int asInt(string value)
		{
			return this.asInt(value, int.MinValue);
		}
		/// <summary>
		/// Parses value with int.TryParse.
		/// </summary>
		private int asInt(string value, int defValue)
		{
			int val = defValue;
			if (int.TryParse(value, out val))
				return val;
			return val;
		}
		#endregion
		#region Common

		string removeReleaseRemark(string version)
		{
			if (version == null) return version;

			int nDots = 0;
			for (int i = 0; i < version.Length; i++)
			{
				var c = version[i];
				if (c == '.')
				{
					++nDots;
					if (nDots == 3)
						return version.Substring(0, i);
				}
			}
			return version;
		}

		/// <summary>
		/// Looks up "ExchangeProps." + key, and returns the bare key when no language manager
		/// exists.
		/// </summary>
		string getText(string key)
		{
			if (InstanceInfo.Infrastructure.LanguageManager != null)
			{
				return InstanceInfo.Infrastructure.LanguageManager.GetString("ExchangeProps." + key);
			}
			return key;
		}


		#endregion 

	/// <summary>
	/// Runs on the UI thread after DoWork. The prompt and the encryption check happen only when the
	/// local version sorts after the server version.
	/// </summary>
	private void backgroundWorker1_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
		{
			if (!String.IsNullOrEmpty(ServerVersion))
			{
				// get app version
				var appInfo = AppEnvironmentInfo.Get(InstanceInfo.Infrastructure);
				string appVersion = removeReleaseRemark(appInfo.ProductVersion);
				// This is a string comparison, not a numeric one; for example, "5.1.0" compared
				// with "5.0.6" gives a positive result.
				if (appVersion.CompareTo(ServerVersion) > 0)
				{
					string cap = this.getText("captionOldServer");
					string msg = string.Format(this.getText("msgOldServerWarning"), appVersion, this.ServerVersion, this.urlLink.Text);
					var r = Quaretix.InShop.Designer.GUI.Dialogs.StandardHTMLDialog.Show(cap, msg, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Warning);
					// Answering No closes the form, but the encryption check below still runs
					// after Close returns.
					if (r == System.Windows.Forms.DialogResult.No)
					{
						this.Close();
					}
					// For servers sorting below "5.0.6", encryption is switched off and locked.
					// Unchecking while the box is disabled makes its handler clear the
					// "warningNoEncryption" group, so the warning is added afterwards to keep it.
					if (ServerVersion.CompareTo("5.0.6") < 0)
					{
						this.chkEncryption.Enabled = false; // žádné šifrování u starých verzí serveru
						this.chkEncryption.Checked = false;

						warningPanel1.Items.Add(new WarningItem(WarningPanelStyle.Warning, this.getText("warningNoEncryption"), null, "warningNoEncryption", "warningNoEncryption"));
					}
				}
			}
		}

		/// <summary>
		/// Expects a root AppVersion element in the web service namespace containing Result equal
		/// to "true" (exact text) plus MajorVersion, MinorVersion and SubVersion. For example, 5, 0
		/// and 6 give "5.0.6". Any other Result gives an empty string, which the completion handler
		/// ignores.
		/// </summary>
		private string getVersionFromXml(string xml)
		{
			var doc = new XmlDocument();
			// With no resolver, the document cannot pull in external DTDs or entities while
			// parsing the server's response.
			doc.XmlResolver = null;
			doc.LoadXml(xml);

			var nsmgr = new XmlNamespaceManager(doc.NameTable);
			// The "ns" prefix is needed because XPath in SelectSingleNode cannot match
			// default-namespace elements without a prefix.
			nsmgr.AddNamespace("ns", "http://tempuri.org/");

			XmlNode result = doc.SelectSingleNode("/ns:AppVersion/ns:Result", nsmgr);
			if (result != null && result.InnerText == "true")
			{
				XmlNode appVersion = doc.SelectSingleNode("/ns:AppVersion", nsmgr);
				int major = asInt(getNodeValue(appVersion, "ns:MajorVersion", nsmgr));
				int minor = asInt(getNodeValue(appVersion, "ns:MinorVersion", nsmgr));
				int sub = asInt(getNodeValue(appVersion, "ns:SubVersion", nsmgr));

				return major.ToString() + "."+ minor.ToString() +"."+ sub.ToString();
			}
			return string.Empty;
		}

		/// <summary>
		/// Computes Run's state first, then starts the connection test through the Exchange module
		/// only when the communication parameters are present; the result comes back to
		/// TestConnection_Finished.
		/// </summary>
		private void ExchangeProps_Shown(object sender, EventArgs e)
		{
			btnRun.Enabled = checkWarnings(true) || ((Control.ModifierKeys & Keys.Control) == Keys.Control);
			if (!CheckCommunicationParamsMissing())
				InstanceInfo.Infrastructure.InterModuleMethodInvoker.InvokeModuleMethod("Exchange", "TestConnectionToServer", new object[] { true, new EventHandler<TransferEventArgs>(TestConnection_Finished) });
		}

		/// <summary>
		/// The return value is discarded here, so a finished connection test updates only the
		/// warning panel, not Run's state.
		/// </summary>
		private void checkAndShowWarnings()
		{
			checkWarnings(true);
		}


		/// <summary>
		/// Ověří, zda je validní nastavení datové výměny a e-mailů.
		/// </summary>
		/// <param name="showWarnings">příznak, zda v panelu WarningPanel vykreslit varovná hlášení</param>
		/// <returns>vrací validitu provedených nastavení</returns>
		private bool checkWarnings(bool showWarnings)
		{
			// Each check either adds an error with an action button and a group key ("emails",
			// "commparams") or clears that group; the button keys are what
			// warningPanel1_OnActionButtonClick matches.
			bool isOK = true;

			// 1. Emaily
			bool hasEmptyEmails = !this.CheckEmailAddressess();
			if (hasEmptyEmails & showWarnings)
			{
				this.warningPanel1.AddError(getText("warningEmailsMissing"), getText("btnInsertEmails"), "InsertEmails", "emails");
			}
			else
			{
				warningPanel1.ClearAll("emails");
			}

			// 2. Komunikační parametry
			bool hasEmptyCommParams = this.CheckCommunicationParamsMissing();
			if (hasEmptyCommParams & showWarnings)
			{
				this.warningPanel1.AddError(getText("warningCommParamsMissing"), getText("btnInsertCommParams"), "InsertCommParams", "commparams");
			}
			else
			{
				warningPanel1.ClearAll("commparams");
			}

			// 3. Test připojení
			bool hasErrConnection = false;
			// A failed test builds its message from the phase. For TESTFTP, "(530)" in the message
			// selects the invalid-login text. For TESTWEBSERVICE or any other phase,
			// "AccountNotFound" selects the account text, and otherwise the raw message is
			// appended.
			if (this.ConnectionTestResult != null)
			{
				if (this.ConnectionTestResult != TransferStatus.Success)
				{
					hasErrConnection = true;
					if (showWarnings)
					{
						string msgs = getText("warningConnectionProblem");
						if (this.ConnectionTestPhase != null && this.ConnectionTestPhase.ToUpper() == "TESTFTP")
						{
							if (this.ConnectionTestMessage != null && this.ConnectionTestMessage.Contains("(530)"))
							{
								msgs += getText("errInvalidFTPLogin");;
							}
							else
							{
								msgs += "Chyba FTP: " + this.ConnectionTestMessage;
							}

						}
						else if (this.ConnectionTestPhase != null && this.ConnectionTestPhase.ToUpper() == "TESTWEBSERVICE")
						{
							if (this.ConnectionTestMessage != null)
							{
								if (this.ConnectionTestMessage.Contains("AccountNotFound"))
									msgs += getText("errAccountNotFound");
								else
									msgs += "Chyba HTTP: " + this.ConnectionTestMessage;
							}
						}
						else
						{
							if (this.ConnectionTestMessage != null)
							{
								if (this.ConnectionTestMessage.Contains("AccountNotFound"))
									msgs += getText("errAccountNotFound");
								else
									msgs += "Chyba: " + this.ConnectionTestMessage;
							}
							else
								msgs += "Neznámá chyba";
						}
						this.warningPanel1.AddStrongWarning(msgs);
					}
				}
			}

			// For example, a sync with mail addresses set, parameters present and no test result
			// yet returns true.
			isOK = !(hasEmptyEmails && !(this.SelectedExchangeType == EnumDataExchangeType.DOWNLOAD));  // For downloading from online shop, empty emails are ok
			return isOK && !hasEmptyCommParams && !hasErrConnection;
		}

		/// <summary>
		/// Keys are compared in lower case against the keys passed to AddError in checkWarnings.
		/// </summary>
		private void warningPanel1_OnActionButtonClick(object sender, WarningButtonEventArgs e)
		{
			if (e.Key.ToLower() == "insertemails")
			{
				// vyplňění
				leRecipientAddress.Text = this.layoutModule.GetTag("MailBasic").GetTagValue("RecipientAddress").ToString();
				leSenderAddress.Text = this.layoutModule.GetTag("MailBasic").GetTagValue("SenderAddress").ToString();

				// zobrazení
				PKPopup pkDate = new PKPopup(pnlAddresses);
				pkDate.FocusOnOpen = true;
				pkDate.TabStop = true;
				pkDate.DropShadowEnabled = true;
				pkDate.ShowingAnimation = PopupAnimations.TopToBottom;
				pkDate.HidingAnimation = PopupAnimations.BottomToTop;
				pkDate.AnimationDuration = 1000;
				pnlAddresses.Tag = pkDate;
				// Centres the panel; with the designer sizes, x = (611 - 378) / 2 = 116 and y =
				// (430 - 220) / 2 = 105, relative to warningPanel1.
				Point pLocation = new Point((this.ClientSize.Width - pnlAddresses.Width) / 2, (gpClientArea.Height - pnlAddresses.Height) / 2);

				pkDate.Show(warningPanel1, pLocation);
				if (this.leSenderAddress.CanFocus)
					this.leSenderAddress.Focus();
			}
			// Closes without an OK result, so FormClosing skips validation, then asks the content
			// panel to open the communication settings page.
			if (e.Key.ToLower() == "insertcommparams")
			{
				// navigate to the place where you should enter parameters
				this.Close();
				InstanceInfo.Infrastructure.InterModuleMethodInvoker.InvokeModuleMethod("ContentPanel", "FollowLink", new object[] { "settings-communication" });
			}
		}

		private void btnCancelAddresses_Click(object sender, EventArgs e)
		{
			if (pnlAddresses.Tag != null && pnlAddresses.Tag is PKPopup)
			{
				PKPopup pkp = pnlAddresses.Tag as PKPopup;
				pkp.Hide();
			}
		}

		/// <summary>
		/// Writes the trimmed addresses into the MailBasic tag of the EmailCommunication group.
		/// PrepareForUpdate comes before the edits and Save after them. It then checks agenda item
		/// 4, which through ItemCheck also checks item 3 and forces file transfer on. Finally it
		/// hides the popup and recomputes warnings and Run.
		/// </summary>
		private void btnSaveAddresses_Click(object sender, EventArgs e)
		{
			var emailCommunication = this.layoutModule.GetTagGroupsByName("EmailCommunication");
			emailCommunication.PrepareForUpdate();
			var mailBasic = emailCommunication.Tags.FindTag("MailBasic");
			mailBasic.SetTagValue("RecipientAddress", this.leRecipientAddress.Text.Trim());
			mailBasic.SetTagValue("SenderAddress", this.leSenderAddress.Text.Trim());
			emailCommunication.Save();
			this.cblExchAgends.SetItemChecked(4, true);
			if (pnlAddresses.Tag != null && pnlAddresses.Tag is PKPopup)
			{
				PKPopup pkp = pnlAddresses.Tag as PKPopup;
				pkp.Hide();
			}
			btnRun.Enabled = checkWarnings(true) || ((Control.ModifierKeys & Keys.Control) == Keys.Control);
		}

		/// <summary>
		/// Holding Ctrl while double-clicking the address panel enables Run regardless of warnings.
		/// </summary>
		private void pnlAddresses_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			if (Control.ModifierKeys == Keys.Control)
			{
				this.btnRun.Enabled = true;
			}
		}

		/// <summary>
		/// Only a user unchecking an enabled box is asked to confirm; any answer but Yes re-checks
		/// it, which raises this handler again with Checked true and does nothing. Unchecking while
		/// disabled, as RunWorkerCompleted does, only clears the "warningNoEncryption" group.
		/// </summary>
		private void chkEncryption_CheckedChanged(object sender, EventArgs e)
		{
			if (chkEncryption.Enabled && !chkEncryption.Checked)
			{
				string cap = this.getText("captionNoEncryptionWarning");
				string msg = this.getText("msgNoEncryptionWarning");

				var r= StandardHTMLDialog.Show(cap, msg, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
				if (r != System.Windows.Forms.DialogResult.Yes)
					this.chkEncryption.Checked = true;
				else
				{
					warningPanel1.Items.Add(new WarningItem(WarningPanelStyle.Warning, this.getText("warningNoEncryption"), null, "warningNoEncryption", "warningNoEncryption"));
				}
			}
			else
			{
				if (!chkEncryption.Checked)
					warningPanel1.ClearAll("warningNoEncryption");
			}
		}

		private void btnRun_Click(object sender, EventArgs e)
		{
		}

	}
}
