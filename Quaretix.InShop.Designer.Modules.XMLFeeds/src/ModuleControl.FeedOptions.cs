/*
 * Links the XML feed options tab to the shared _XmlFeedSettings object. Most checkbox, radio and
 * combo handlers return at once while eventsDisabled is set, so control updates made by code don't
 * write back; otherwise they store a value and call SettingsOnTabChanged. The file also builds the
 * help text for the info panel of the active tab. It drives a ZboziCZ registration flow, which
 * checks the feed URL with a short blocking HEAD request and then, when that result is unknown, a
 * longer asynchronous one whose callback fills cached fields shared with the status logic.
 * Delivery mapping buttons open a dialog and keep its result only when the user confirms.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.Dialogs;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using System.Drawing;
using System.IO;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Misc;
using System.Net;
using System.Threading;

namespace Quaretix.InShop.Designer.Modules.XMLFeedsModule
{

	public partial class ModuleControl : System.Windows.Forms.UserControl
	{

		#region Sklik
		/// <summary>
		/// The four pay-click flag checkboxes have no logic of their own: each one calls
		/// generatePayClick, so the handler reads no control state itself.
		/// </summary>
		private void chbSeznamCzPayClickPreparing_CheckedChanged(object sender, EventArgs e)
		{
			if (eventsDisabled) return;
			generatePayClick();
		}

		private void chbSeznamCzPayClickSale_CheckedChanged(object sender, EventArgs e)
		{
			if (eventsDisabled) return;
			generatePayClick();
		}

		private void chbSeznamCzPayClickOnStock_CheckedChanged(object sender, EventArgs e)
		{
			if (eventsDisabled) return;
			generatePayClick();
		}

		private void chbSeznamCzPayClickNew_CheckedChanged(object sender, EventArgs e)
		{
			if (eventsDisabled) return;
			generatePayClick();
		}

		/// <summary>
		/// Index 0 clears the value, and any other index n is stored as "Number" + n, so index 3
		/// gives "Number3". Reordering the combo items therefore changes the stored value.
		/// </summary>
		private void cbSeznamCzMaxPayValue_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (eventsDisabled) return;
			int index = ((ComboBox)sender).SelectedIndex;
			if (index > 0)
				_XmlFeedSettings.ZboziczPayClickValue = "Number" + index;
			else
				_XmlFeedSettings.ZboziczPayClickValue = string.Empty;
			SettingsOnTabChanged();
		}

		/// <summary>
		/// Like the pay-click boxes, every show-firmy checkbox only calls generateShowFirmy.
		/// </summary>
		private void chbSeznamCzShowFirmyAction_CheckedChanged(object sender, EventArgs e)
		{
			if (eventsDisabled) return;
			generateShowFirmy();
		}

		private void chbSeznamCzShowFirmyTip_CheckedChanged(object sender, EventArgs e)
		{
			if (eventsDisabled) return;
			generateShowFirmy();
		}

		private void chbSeznamCzShowFirmyMyBit1_CheckedChanged(object sender, EventArgs e)
		{
			if (eventsDisabled) return;
			generateShowFirmy();
		}

		private void chbSeznamCzShowFirmyMyBit2_CheckedChanged(object sender, EventArgs e)
		{
			if (eventsDisabled) return;
			generateShowFirmy();
		}

		private void chbSeznamCzShowFirmyMyBit3_CheckedChanged(object sender, EventArgs e)
		{
			if (eventsDisabled) return;
			generateShowFirmy();
		}

		private void chbSeznamCzShowFirmyPreparing_CheckedChanged(object sender, EventArgs e)
		{
			if (eventsDisabled) return;
			generateShowFirmy();
		}

		private void chbSeznamCzShowFirmySale_CheckedChanged(object sender, EventArgs e)
		{
			if (eventsDisabled) return;
			generateShowFirmy();
		}

		private void chbSeznamCzShowFirmyOnStock_CheckedChanged(object sender, EventArgs e)
		{
			if (eventsDisabled) return;
			generateShowFirmy();
		}

		private void chbSeznamCzShowFirmyNew_CheckedChanged(object sender, EventArgs e)
		{
			if (eventsDisabled) return;
			generateShowFirmy();
		}
		/// <summary>
		/// Writes the checked state straight into the settings, with no mapping.
		/// </summary>
		private void chbSeznamCzParamsGenerate_CheckedChanged(object sender, EventArgs e)
		{
			if (eventsDisabled) return;
			_XmlFeedSettings.ZboziczParametersEnabled = ((CheckBox)sender).Checked;
			SettingsOnTabChanged();
		}
		#endregion
		#region Heureka
		private void chbHeurekaCzParamsGenerate_CheckedChanged(object sender, EventArgs e)
		{
			if (eventsDisabled) return;
			_XmlFeedSettings.HeurekaczParametersEnabled = ((CheckBox)sender).Checked;
			SettingsOnTabChanged();
		}

		/// <summary>
		/// Uses the same scheme as the Sklik combo: index 2 is stored as "Number2" and index 0
		/// clears the value.
		/// </summary>
		private void cbHeurekaCzMaxPayValue_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (eventsDisabled) return;
			int index = ((ComboBox)sender).SelectedIndex;
			if (index > 0)
				_XmlFeedSettings.HeurekaczPayClickValue = "Number" + index;
			else
				_XmlFeedSettings.HeurekaczPayClickValue = string.Empty;
			SettingsOnTabChanged();
		}

		/// <summary>
		/// Uses a "Text" prefix instead of "Number": index 1 gives "Text1" and index 0 stores an
		/// empty string.
		/// </summary>
		private void cbHeurekaCzVideoURL_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (eventsDisabled) return;
			int index = ((ComboBox)sender).SelectedIndex;
			if (index > 0)
				_XmlFeedSettings.HeurekaczVideoURL = "Text" + index;
			else
				_XmlFeedSettings.HeurekaczVideoURL = string.Empty;
			SettingsOnTabChanged();
		}
		#endregion
		#region Common
		/// <summary>
		/// Unlike most handlers here, it calls acceptDescriptionProperty without testing
		/// eventsDisabled.
		/// </summary>
		private void chbDescriptionTrim512_CheckedChanged(object sender, EventArgs e)
		{
			acceptDescriptionProperty();
		}
		#endregion

		private void button1_Click(object sender, EventArgs e)
		{
		}
		#region Sklik
		/// <summary>
		/// setupSeznamCzPayClickControls runs before the eventsDisabled test, so the panel and
		/// fonts follow the radio buttons even while code is loading values. Only the settings
		/// update is suppressed.
		/// </summary>
		private void SeznamCzPayClickAll_CheckedChanged(object sender, EventArgs e)
		{
			setupSeznamCzPayClickControls();
			if (eventsDisabled) return;
			generatePayClick();
		}
		/// <summary>
		/// The flag panel is enabled only when the by-flag radio is chosen, and the selected radio
		/// is shown in bold. Each call builds new Font objects from the current fonts.
		/// </summary>
		private void setupSeznamCzPayClickControls()
		{
			pnFlagsForSeznamCzPayClick.Enabled = rbSeznamCzPayClickByFlag.Checked;
			if (rbSeznamCzPayClickAll.Checked)
			{
				rbSeznamCzPayClickAll.Font = new Font(rbSeznamCzPayClickAll.Font, FontStyle.Bold);
				rbSeznamCzPayClickByFlag.Font = new Font(rbSeznamCzPayClickByFlag.Font, FontStyle.Regular);
			}
			else
			{
				rbSeznamCzPayClickAll.Font = new Font(rbSeznamCzPayClickAll.Font, FontStyle.Regular);
				rbSeznamCzPayClickByFlag.Font = new Font(rbSeznamCzPayClickByFlag.Font, FontStyle.Bold);
			}
		}
		#endregion

		#region Common
		/// <summary>
		/// Same pattern as the pay-click radios. The new fonts are built from the Sklik radio
		/// buttons' fonts, not from the Adwords radios' own fonts.
		/// </summary>
		private void setupGoogleAdwordsEnabledControls()
		{
			pnAdwordsEnabledPanel.Enabled = rbAdwordsFlags.Checked;
			if (rbAdwordsAll.Checked)
			{
				rbAdwordsAll.Font = new Font(rbSeznamCzPayClickAll.Font, FontStyle.Bold);
				rbAdwordsFlags.Font = new Font(rbSeznamCzPayClickByFlag.Font, FontStyle.Regular);
			}
			else
			{
				rbAdwordsAll.Font = new Font(rbSeznamCzPayClickAll.Font, FontStyle.Regular);
				rbAdwordsFlags.Font = new Font(rbSeznamCzPayClickByFlag.Font, FontStyle.Bold);
			}
		}

		/// <summary>
		/// acceptLevelIncluded combines the checkbox state and the combo index into one value,
		/// stored as a string. Both handlers of this pair compute it the same way, so either
		/// control yields the same stored value.
		/// </summary>
		private void comboIncludeDepartment_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (eventsDisabled) return;
			_XmlFeedSettings.IncludeDepartmentCategory = acceptLevelIncluded(chbIncludeDepartment.Checked, comboIncludeDepartment.SelectedIndex).ToString();
			SettingsOnTabChanged();
		}

		/// <summary>
		/// Besides storing the value, it enables the level combo only while the checkbox is
		/// checked.
		/// </summary>
		private void chbIncludeDepartment_CheckedChanged(object sender, EventArgs e)
		{
			if (eventsDisabled) return;
			_XmlFeedSettings.IncludeDepartmentCategory = acceptLevelIncluded(chbIncludeDepartment.Checked, comboIncludeDepartment.SelectedIndex).ToString();
			comboIncludeDepartment.Enabled = chbIncludeDepartment.Checked;
			SettingsOnTabChanged();
		}

		private void chbIncludeCategorization_CheckedChanged(object sender, EventArgs e)
		{
			if (eventsDisabled) return;
			_XmlFeedSettings.IncludeCategorization = acceptLevelIncluded(chbIncludeCategorization.Checked, comboIncludeCategorization.SelectedIndex).ToString();
			comboIncludeCategorization.Enabled = chbIncludeCategorization.Checked;
			SettingsOnTabChanged();
		}

		private void comboIncludeCategorization_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (eventsDisabled) return;
			_XmlFeedSettings.IncludeCategorization = acceptLevelIncluded(chbIncludeCategorization.Checked, comboIncludeCategorization.SelectedIndex).ToString();
			SettingsOnTabChanged();
		}
		#endregion

		#region Sklik

		private void rbSeznamCzPayClickByFlag_CheckedChanged(object sender, EventArgs e)
		{
			if (eventsDisabled) return;
			generatePayClick();
		}
		#endregion

		#region Common
		/// <summary>
		/// Swaps the help icon to its coloured image on hover and back to grey on leave. Senders
		/// that are not PictureBox are ignored.
		/// </summary>
		private void hlpName_MouseHover(object sender, EventArgs e)
		{
			if (sender is PictureBox)
				(sender as PictureBox).Image = Properties.Resources.bmpHelp16;
		}

		private void hlpName_MouseLeave(object sender, EventArgs e)
		{
			if (sender is PictureBox)
				(sender as PictureBox).Image = Properties.Resources.Help_grey_16x16;
		}
		#endregion

		#region Sklik
		private void hlpSeznamCzShowFirmy_Click(object sender, EventArgs e)
		{

		}
		#endregion

		#region Common
		/// <summary>
		/// A sender that is not a Control becomes null, and then only the base panel text is shown.
		/// </summary>
		private void hlpSelectToPresnt_Click(object sender, EventArgs e)
		{
			updateInfoText(sender as Control);
		}
		private void updateInfoText()
		{
			updateInfoText(null);
		}

		/// <summary>
		/// Picks the info panel by tab index 0 to 3 and falls back to the first panel for any other
		/// index. The text is the common text, then the panel's own text, then an optional help
		/// section. The help title comes from the parent gradient panel's caption when that panel
		/// is shorter than 20 pixels; otherwise it is read from the "&lt;name&gt;.Title" text. For
		/// example, icon X in a tall panel gives "&lt;b&gt;" + getText("X.Title") + "&lt;/b&gt; – "
		/// + getText("X") between two gray rules.
		/// </summary>
		private void updateInfoText(Control ctrl)
		{

			string tabName = getText("infoPanelText");
			InfoPanel ip = null;
			switch (tcXMLFeeds.SelectedIndex)
			{
				case (0): { ip = infoPanel1; break; }
				case (1): { ip = infoPanel2; break; }
				case (2): { ip = infoPanel3; break; }
				case (3): { ip = infoPanel4; break; }
				default:
					ip = infoPanel1;
					break;
			}
			string panelText = getText(ip.Name);
			string infoText = string.Empty;
			if ((ctrl != null) && (ctrl is PictureBox))
			{
				string hlpName = string.Empty;
				if (((ctrl.Parent is AVGradientPanel) && (ctrl.Parent.Height < 20)))
				{
					hlpName = ctrl.Parent.Text;
				}
				else
				{
					hlpName = getText(ctrl.Name + ".Title");
				}
				string hlpText = ctrl.Name;
				if (!string.IsNullOrEmpty(hlpName)) infoText = "<b>" + hlpName + "</b> – ";
				infoText += getText(hlpText);
				// The wrapper is added only when some text was found, so an icon with no title and
				// no text adds nothing.
				if (!string.IsNullOrEmpty(infoText)) infoText = "<hr color=\"gray\"><p>" + infoText + "<hr color=\"gray\"></p>";
			}
			ip.Text = tabName + panelText + infoText;
		}

		/// <summary>
		/// Switching tabs rebuilds the panel text without a help section.
		/// </summary>
		private void tcXMLFeeds_SelectedIndexChanged(object sender, EventArgs e)
		{
			updateInfoText();
		}
		#endregion

		#region Common

		private void chbAdwordsEnabledSign1_CheckedChanged(object sender, EventArgs e)
		{
			if (eventsDisabled) return;
			generateAdwordsEnabled();
		}

		private void rbAdwordsAll_CheckedChanged(object sender, EventArgs e)
		{
			setupGoogleAdwordsEnabledControls();
			if (eventsDisabled) return;
			generateAdwordsEnabled();
		}

		/// <summary>
		/// Index 1 maps to "FirstLevelCategory" and index 2 to "LastLevelCategory". From index 3 on
		/// the value is "Text" + (index - 2), so index 3 gives "Text1" and index 5 gives "Text3".
		/// </summary>
		private void cbAdwordsGrouping_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (eventsDisabled) return;
			int index = ((ComboBox)sender).SelectedIndex;
			if (index > 0)
				switch (index)
				{
					case 1:
						_XmlFeedSettings.GoogleAdwordsGrouping = "FirstLevelCategory";
						break;
					case 2:
						_XmlFeedSettings.GoogleAdwordsGrouping = "LastLevelCategory";
						break;
					default:
						_XmlFeedSettings.GoogleAdwordsGrouping = "Text" + (index - 2);
						break;
				}
			else
				_XmlFeedSettings.GoogleAdwordsGrouping = string.Empty;
			SettingsOnTabChanged();
		}

		/// <summary>
		/// Index 1 maps to "Keywords". Later entries are shifted by one, so index 2 gives "Text1"
		/// and index 4 gives "Text3".
		/// </summary>
		private void cbAddWordsLabels_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (eventsDisabled) return;
			int index = ((ComboBox)sender).SelectedIndex;
			if (index > 0)
				switch (index)
				{
					case 1:
						_XmlFeedSettings.GoogleAdwordsLabels = "Keywords";
						break;
					default:
						_XmlFeedSettings.GoogleAdwordsLabels = "Text" + (index - 1);
						break;
				}
			else
				_XmlFeedSettings.GoogleAdwordsLabels = string.Empty;
			SettingsOnTabChanged();
		}

		/// <summary>
		/// User settings are saved on every visibility change of the first info panel, unless
		/// events are disabled.
		/// </summary>
		private void infoPanel1_VisibleChanged(object sender, EventArgs e)
		{
			if (eventsDisabled == false)
				SaveUserSettings();
		}


		private void rbParametersAll_CheckedChanged(object sender, EventArgs e)
		{
			if (eventsDisabled == false)
				acceptParametersMinPriority();
		}

		/// <summary>
		/// A null ParametersMinPriority stands for "all parameters". Otherwise the numeric value is
		/// rounded with Math.Round's default to-even rule, so 2.5 becomes 2 and 3.5 becomes 4.
		/// </summary>
		private void acceptParametersMinPriority()
		{
			if (eventsDisabled == false)
			{
				if (rbParametersAll.Checked)
					_XmlFeedSettings.ParametersMinPriority = null;
				else
					_XmlFeedSettings.ParametersMinPriority = (int)Math.Round(numMinPriority.Value);
				SettingsOnTabChanged();
			}
		}

		private void rbParametersMinPriority_CheckedChanged(object sender, EventArgs e)
		{
			if (eventsDisabled == false)
				acceptParametersMinPriority();
		}

		/// <summary>
		/// Typing a number selects the min-priority radio. eventsDisabled is raised around that
		/// change so the radio handlers don't also call acceptParametersMinPriority. The finally
		/// block restores the flag even if the change throws, and then one explicit call stores the
		/// value.
		/// </summary>
		private void numMinPriority_ValueChanged(object sender, EventArgs e)
		{
			if (eventsDisabled == false)
			{
				eventsDisabled = true;
				try
				{
					rbParametersMinPriority.Checked = true;
				}
				finally
				{
					eventsDisabled = false;
				}
				acceptParametersMinPriority();
			}
		}

		/// <summary>
		/// The description property is accepted first. Then choosing a full description clears and
		/// disables the trim checkbox; clearing it raises that checkbox's handler, which calls
		/// acceptDescriptionProperty once more.
		/// </summary>
		private void rbDescription2FullDescription_CheckedChanged(object sender, EventArgs e)
		{
			if (eventsDisabled == false)
			{
				acceptDescriptionProperty();
				if (rbDescription2FullDescription.Checked)
					chbDescriptionTrim512.Checked = false;
				chbDescriptionTrim512.Enabled = getDescriptionTrimEnabled();
			}
		}

		private void rbDescription2FullEnhDescription_CheckedChanged(object sender, EventArgs e)
		{
			if (eventsDisabled == false)
			{
				acceptDescriptionProperty();
				if (rbDescription2FullEnhDescription.Checked)
					chbDescriptionTrim512.Checked = false;
				chbDescriptionTrim512.Enabled = getDescriptionTrimEnabled();
			}
		}

		/// <summary>
		/// Trimming is available only while neither full-description radio is selected.
		/// </summary>
		private bool getDescriptionTrimEnabled()
		{
			bool res = rbDescription2FullDescription.Checked || rbDescription2FullEnhDescription.Checked;
			return !res;
		}

		/// <summary>
		/// The label text is looked up as "ZboziCZRegStatus." + member name, so renaming a member
		/// also needs a matching text entry.
		/// </summary>
		private enum EnumRegZboziCZStatus
		{
			NOTREGISTERED,
			DATACHANGED,
			REGISTERED,
			STARTED,
			DOMAINEMPTY,
			XMLNOTFOUND,
			INVALIDDOMAIN
		}

		/// <summary>
		/// Stops with a message when the shop has no domain. Otherwise it stores the registered
		/// values and saves user settings before opening the registration address, so later status
		/// checks compare against them. RegisteredIC keeps the trimmed IC without the slash.
		/// </summary>
		private void btnRegisterZboziCZ_Click(object sender, EventArgs e)
		{
			if (string.IsNullOrEmpty(InstanceInfo.Infrastructure.ShopInfo.DomainName))
			{
				string title = getText("captionDomainEmpty");
				string text = getText("msgDomainEmpty");
				StandardHTMLDialog.Show(title, text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
			string ic = leIC.Text.Trim();
			string shopName = leShopName.Text.Trim();
			string shopUrl = InstanceInfo.Infrastructure.ShopInfo.getUrl("/");
			string xmlURL = InstanceInfo.Infrastructure.ShopInfo.getShopUrl("robots/ZboziCZProducts.xml");
			// The template placeholders are filled from dctRepl. Its keys ignore case, because the
			// keys are lower-case while the template has {IC}.
			string url = "https://klient.seznam.cz/registration/zbozi/{IC}?acquisitions=0&url={shopurl}&name={shopname}&feed={feedurl}";
			Dictionary<string, string> dctRepl = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
			RegisteredIC = ic;
			// A slash is added only to a non-empty IC, so an empty IC adds no path segment. Unlike
			// the other values, the IC is not URL-encoded.
			if (!string.IsNullOrEmpty(ic))
				ic = ic + "/";
			RegisteredShopUrl = shopUrl;
			RegisteredShopName = shopName;
			RegisteredFeedUrl = xmlURL;
			SaveUserSettings();
			dctRepl.Add("ic", ic);
			dctRepl.Add("shopurl", System.Web.HttpUtility.UrlEncode(shopUrl));
			dctRepl.Add("feedurl", System.Web.HttpUtility.UrlEncode(xmlURL));
			dctRepl.Add("shopname", System.Web.HttpUtility.UrlEncode(shopName));
			url = StringUtils.Format(url, dctRepl);
			System.Diagnostics.Process.Start(url);
			ShowRegZboziCZStatus();
		}

		private void leIC_TextChanged(object sender, EventArgs e)
		{
			RegZboziCZDataChanged();
		}

		/// <summary>
		/// Any edit of the IC re-evaluates the status, unless events are disabled.
		/// </summary>
		private void RegZboziCZDataChanged()
		{
			if (eventsDisabled)
				return;
			ShowRegZboziCZStatus();
		}

		/// <summary>
		/// The register button is disabled only for DOMAINEMPTY and XMLNOTFOUND. INVALIDDOMAIN and
		/// the other states keep it enabled.
		/// </summary>
		private void ShowRegZboziCZStatus()
		{
			EnumRegZboziCZStatus status = getRegZboziCZStatus();
			lblZboziCZRegStatus.Text = getText("ZboziCZRegStatus." + status.ToString());
			if ((status == EnumRegZboziCZStatus.DOMAINEMPTY) || (status == EnumRegZboziCZStatus.XMLNOTFOUND))
				btnRegisterZboziCZ.Enabled = false;
			else
				btnRegisterZboziCZ.Enabled = true;
		}

		/// <summary>
		/// The checks run in order: empty domain, then the feed probe or its cached result, then an
		/// invalid domain, then a missing feed, then the registration comparison. An unknown (null)
		/// feed result does not block and falls through to the registration state.
		/// </summary>
		private EnumRegZboziCZStatus getRegZboziCZStatus()
		{
			if (string.IsNullOrEmpty(InstanceInfo.Infrastructure.ShopInfo.DomainName))
				return EnumRegZboziCZStatus.DOMAINEMPTY;
			else
			{
				bool? xmlExists;
				// When a check is needed, a quick blocking probe runs first. If it cannot decide,
				// an asynchronous probe with a longer timeout starts, and its callback updates the
				// cached fields later. The URL and result are cached even when the result is null.
				bool needCheck = getIsXmlCheckNeeded();
				if (needCheck)
				{
					xmlExists = tryGetZboziCZXmlFeedExists();
					_checkedXmlFeedUrl = leXmlFeedUrl.Text;
					_checkedXmlFeedUrlExists = xmlExists;
					if (xmlExists == null)
					{
						startGetZboziCZXmlFeedExists();
					}
				}
				else
					xmlExists = _checkedXmlFeedUrlExists;
				if ((_checkedDomainExists != null) && (_checkedDomainExists == false))
				{
					return EnumRegZboziCZStatus.INVALIDDOMAIN;
				}
				if (xmlExists != null)
				{
					if (xmlExists == false)
						return EnumRegZboziCZStatus.XMLNOTFOUND;
				}
				if (string.IsNullOrEmpty(this.RegisteredFeedUrl))
					return EnumRegZboziCZStatus.NOTREGISTERED;
				else
				{
					// Compares the four stored values with the current field texts, exactly and
					// with case. A trailing space typed in leIC counts as a change, because
					// RegisteredIC was trimmed.
					bool datachanged =
						((RegisteredFeedUrl != leXmlFeedUrl.Text)||
						(RegisteredIC != leIC.Text)||
						(RegisteredShopName != leShopName.Text)||
						(RegisteredShopUrl != leShopUrl.Text));
					if (datachanged)
						return EnumRegZboziCZStatus.DATACHANGED;
					else
						return EnumRegZboziCZStatus.REGISTERED;
				}
			}
		}

		/// <summary>
		/// A new probe runs when the URL text differs from the last checked one, or when the last
		/// recorded check is over 60 seconds old. Outcomes that leave _lastXmlFeedCheck unchanged,
		/// such as a timeout, are probed again on the next call.
		/// </summary>
		private bool getIsXmlCheckNeeded()
		{
			bool needCheck;
			if (_checkedXmlFeedUrl != leXmlFeedUrl.Text)
				needCheck = true;
			else if (_lastXmlFeedCheck.AddSeconds(60) < DateTime.Now)
				needCheck = true;
			else
				needCheck = false;
			return needCheck;
		}

		/// <summary>
		/// A 150 ms timeout keeps the UI thread from blocking long, and HEAD asks for headers only.
		/// Status 302, 304 or 200 gives true; 404 gives false; any other status gives null.
		/// _checkedDomainExists is reset first and set again only by a definite answer.
		/// </summary>
		private bool? tryGetZboziCZXmlFeedExists()
		{
			try
			{
				_checkedDomainExists = null;
				var httpReq = System.Net.WebRequest.Create(leXmlFeedUrl.Text);
				httpReq.Timeout = 150;
				httpReq.Method = "HEAD";
				var httpRes = httpReq.GetResponse() as HttpWebResponse;
				if ((httpRes.StatusCode == HttpStatusCode.Found) || (httpRes.StatusCode == HttpStatusCode.NotModified) || (httpRes.StatusCode == HttpStatusCode.OK))
				{
					_checkedDomainExists = true;
					_lastXmlFeedCheck = DateTime.Now;
					return true; //the url exists
				}
				else if (httpRes.StatusCode == HttpStatusCode.NotFound)
				{
					_checkedDomainExists = true;
					_lastXmlFeedCheck = DateTime.Now;
					return false; //the url not exists
				}
				else
					return null;
			}
			catch (System.Net.WebException x)
			{
				if (x.Status == System.Net.WebExceptionStatus.Timeout)
					return null; //not known yet
				if (x.Status == System.Net.WebExceptionStatus.NameResolutionFailure)
				{
					_checkedDomainExists = false;
					return false; //domain not exists
				}
				if ((x.Status == System.Net.WebExceptionStatus.ProtocolError) && (x.Response != null) && ((x.Response as HttpWebResponse) is System.Net.HttpWebResponse))
				{
					var httpResp = (x.Response as HttpWebResponse);
					if (httpResp.StatusCode == HttpStatusCode.NotFound)
					{
						_checkedDomainExists = true;
						_lastXmlFeedCheck = DateTime.Now;
						return false; //url not exists
					}
				}
				return null;
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// BeginGetResponse returns at once, and XmlFeedExistsFinished later runs on a background
		/// thread. The request is passed as state so the callback can end it. The catch blocks here
		/// cover only creating and starting the request.
		/// </summary>
		private void startGetZboziCZXmlFeedExists()
		{
			try
			{
				_checkedDomainExists = null;
				var httpReq = System.Net.WebRequest.Create(leXmlFeedUrl.Text);
				httpReq.Timeout = 5000;
				httpReq.Method = "HEAD";
				httpReq.BeginGetResponse(new AsyncCallback(XmlFeedExistsFinished), httpReq);
			}
			catch (System.Net.WebException x)
			{
				if (x.Status == System.Net.WebExceptionStatus.Timeout)
					return; //not known yet
				if (x.Status == System.Net.WebExceptionStatus.NameResolutionFailure)
				{
					_checkedXmlFeedUrl = ((Control)leXmlFeedUrl).Text;
					_lastXmlFeedCheck = DateTime.Now;
					_checkedXmlFeedUrlExists = false;
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Runs off the UI thread and writes the shared cached fields without locking, so the label
		/// is touched only through BeginInvoke. The status is refreshed only for a "not found"
		/// result or a failed name lookup. An InvalidOperationException from BeginInvoke is
		/// ignored.
		/// </summary>
		private void XmlFeedExistsFinished(IAsyncResult result)
		{
			HttpWebRequest httpReq = result.AsyncState as HttpWebRequest;
			_checkedXmlFeedUrl = httpReq.RequestUri.ToString();
			try
			{
				var httpRes = httpReq.EndGetResponse(result) as HttpWebResponse;
				bool? domexists = null;
				if (httpRes != null)
				{
					if ((httpRes.StatusCode == HttpStatusCode.Found) || (httpRes.StatusCode == HttpStatusCode.NotModified) || (httpRes.StatusCode == HttpStatusCode.OK))
						domexists = true; //the url exists
					else if (httpRes.StatusCode == HttpStatusCode.NotFound)
					{
						domexists = false; //the url not exists
					}
					_checkedDomainExists = true;
					_lastXmlFeedCheck = DateTime.Now;
					_checkedXmlFeedUrlExists = domexists;
					if (domexists != null)
					{
						if (domexists == false)
						{
							BeginInvoke(new Action(ShowRegZboziCZStatus));
						}
					}
				}
			}
			catch (System.Net.WebException x)
			{
				if (x.Status == System.Net.WebExceptionStatus.Timeout)
					return; //not known yet
				if (x.Status == System.Net.WebExceptionStatus.NameResolutionFailure)
				{
					_lastXmlFeedCheck = DateTime.Now;
					_checkedDomainExists = false;
					try
					{
						BeginInvoke(new Action(ShowRegZboziCZStatus));
					}
					catch (InvalidOperationException)
					{
					}
				}
			}
			catch (Exception)
			{
			}

		}
		#endregion

		/// <summary>
		/// editMapping returns null on cancel, so the settings change only after OK. This mapping
		/// passes no alternative or deprecated IDs.
		/// </summary>
		private void btnSeznamczDeliveriesMapping_Click(object sender, EventArgs e)
		{
			List<XmlFeedSettings.DeliveryMapping> mappings = _XmlFeedSettings.ZboziczDeliveryMapping;
			List<XmlFeedSettings.DeliveryMapping> res = editMapping(mappings, this.ZboziczDeliveries, null, null);
			if (res != null)
			{
				_XmlFeedSettings.ZboziczDeliveryMapping = res;
				SettingsOnTabChanged();
			}
		}

		/// <summary>
		/// The dialog gets its ID lists and the current mappings before it is shown, and its
		/// Mappings are returned only when it closes with OK.
		/// </summary>
		private List<XmlFeedSettings.DeliveryMapping> editMapping(List<XmlFeedSettings.DeliveryMapping> mappings, IEnumerable<Tuple<string, string>> externalIDs, IEnumerable<Tuple<string, string>> alternatives, IEnumerable<Tuple<string, string>> deprecated)
		{
			var dlg = new FormDeliveryMapping();
			dlg.ExternalIDs = externalIDs;
			dlg.AlternativeIDs = alternatives;
			dlg.DeprecatedIDs = deprecated;
			dlg.Mappings = mappings;
			if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				return dlg.Mappings;
			}
			else
				return null;

		}

		private void chkSeznamczDeliveriesEnabled_CheckedChanged(object sender, EventArgs e)
		{
			if (eventsDisabled) return;
			_XmlFeedSettings.ZboziczDeliveriesEnabled = ((CheckBox)sender).Checked;
			SettingsOnTabChanged();
		}

		/// <summary>
		/// Unlike the Sklik mapping, this passes alternative and deprecated delivery IDs as well.
		/// </summary>
		private void btnHeurekaczDeliveryMapping_Click(object sender, EventArgs e)
		{
			List<XmlFeedSettings.DeliveryMapping> mappings = _XmlFeedSettings.HeurekaczDeliveryMapping;
			List<XmlFeedSettings.DeliveryMapping> res = editMapping(mappings, this.HeurekaczDeliveries, this.HeurekaczAlternatives, this.HeurekaczDeprecateDeliveries);
			if (res != null)
			{
				_XmlFeedSettings.HeurekaczDeliveryMapping = res;
				SettingsOnTabChanged();
			}
		}

		private void chkHeurekaczDeliveriesEnabled_CheckedChanged(object sender, EventArgs e)
		{
			if (eventsDisabled) return;
			_XmlFeedSettings.HeurekaczDeliveriesEnabled = ((CheckBox)sender).Checked;
			SettingsOnTabChanged();
		}

		/// <summary>
		/// The main domain is stored, and SettingsOnTabChanged called, on every text change.
		/// </summary>
		private void tbMainDomain_TextChanged(object sender, EventArgs e)
		{
			if (eventsDisabled) return;
			_XmlFeedSettings.MainDomain = tbMainDomain.Text;
			SettingsOnTabChanged();
		}

		private void pbHistory_VisibleChanged(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// The components container is disposed only when disposing is true, that is from Dispose
		/// and not from a finalizer.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
