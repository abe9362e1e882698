/*
 * Loads the shop's friendly-URL (SEO) settings into form controls, writes them back, and reports
 * their change history. The values live in two stores: keys under strSUBSECTION of a global
 * settings section, and tag values in a layout tag group, where the domain and protocol
 * redirection tags are kept. LoadSettings creates the section and looks up the tag group and its
 * tags, so it must run before SaveSettings or GetChangesLogAsync can use them. Loading runs
 * between lockEvents and unlockEvents, calls the dependent change handlers directly, and ends by
 * rebuilding the example URL label. Saving validates with CheckValues, copies each control into
 * its key or tag, then persists both stores.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.LayoutModule;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Quaretix.InShop.Designer.Modules.Settings.SettingsControls
{
	public partial class SeoSettings : System.Windows.Forms.UserControl, ISettingsInterface, IReportsChanges
	{
		#region IReportsChanges

		/// <summary>
		/// Merges the change logs of both stores into one list, newest first. It returns null only
		/// when neither store exists. If a store exists but returns no log, that part is skipped,
		/// so the result can be an empty list.
		/// </summary>
		public async Task<List<IChangeLogItem>> GetChangesLogAsync()
		{
			// Both stores are assigned only in LoadSettings, so before a load there is nothing to
			// read.
			if (this.SeoSettingsSection == null && this.FriendlyURLTagGroups == null)
			{
				return null;
			}

			List<IChangeLogItem> sectionLog = null;
			if (this.SeoSettingsSection != null)
				sectionLog = await this.SeoSettingsSection.ReadChangesLogAsync();

			List<IChangeLogItem> tagGroupsLog = null;
			if (this.FriendlyURLTagGroups != null)
				tagGroupsLog = await this.FriendlyURLTagGroups.ReadChangesLogAsync();

			var log = new List<IChangeLogItem>();
			if (sectionLog != null) log.AddRange(sectionLog);
			if (tagGroupsLog != null) log.AddRange(tagGroupsLog);
			// The comparison is negated, so the order is descending: an item changed on Tuesday
			// sorts ahead of one changed on Monday. List.Sort is not stable, so items with equal
			// timestamps may change order.
			log.Sort((item1, item2) => -item1.ChangedOn.CompareTo(item2.ChangedOn));
			return log;
		}
		#endregion IReportsChanges

		#region ISettingsInterface Members

		/// <summary>
		/// Returns false and writes nothing when CheckValues rejects the input. Otherwise it sets
		/// every value in memory, saves the filters, clears _DataChanged, saves the actions, then
		/// calls PrepareForUpdate and Save on the section and then on the tag group. Every call on
		/// the tag group is skipped when LoadSettings found none.
		/// </summary>
		bool ISettingsInterface.SaveSettings()
		{
			if (!CheckValues())
				return false;

			SeoSettingsSection.SetValue(strSUBSECTION, "FRIENDLYURLENABLED", cbFriendlyURLEnabled.Checked);
			SeoSettingsSection.SetValue(strSUBSECTION, "FRIENDLYAPPLICATIONDIR", cmbFriendlyApplicationDir.Text);
			SeoSettingsSection.SetValue(strSUBSECTION, "DEPARTMENTINURL", cbDepartmentInURL.Checked);
			SeoSettingsSection.SetValue(strSUBSECTION, "EXCLUDEDEFAULTDEPARTMENT", cbExcludeDefaultDepartment.Checked);
			SeoSettingsSection.SetValue(strSUBSECTION, "SUBDIVISIONINURL", cbSubdivisionInURL.Checked);
			SeoSettingsSection.SetValue(strSUBSECTION, "EXCLUDEDEFAULTSUBDIVISION", cbExcludeDefaultSubdivision.Checked);
			// Each option has its own if, so the key is left unchanged when no radio button in the
			// group is checked.
			if (rbLevelsStructure0.Checked) SeoSettingsSection.SetValue(strSUBSECTION, "LEVELSSTRUCTURE", 0);
			if (rbLevelsStructure1.Checked) SeoSettingsSection.SetValue(strSUBSECTION, "LEVELSSTRUCTURE", 1);
			if (rbLevelsStructure2.Checked) SeoSettingsSection.SetValue(strSUBSECTION, "LEVELSSTRUCTURE", 2);
			if (rbLevelsStructure3.Checked) SeoSettingsSection.SetValue(strSUBSECTION, "LEVELSSTRUCTURE", 3);
			SeoSettingsSection.SetValue(strSUBSECTION, "ACTUALINLEVELSINURL", cbActualInLevelsInURL.Checked);
			SeoSettingsSection.SetValue(strSUBSECTION, "PREFERCUSTOMNAMES", cbPreferCustomNames.Checked);
			SeoSettingsSection.SetValue(strSUBSECTION, "LEVELSASDIRECTORIES", cbLevelsAsDirectories.Checked);
			SeoSettingsSection.SetValue(strSUBSECTION, "LOWERCASEALL", cbLowercaseAll.Checked);
			SeoSettingsSection.SetValue(strSUBSECTION, "REMOVEDIACRITICS", cbRemoveDiacritics.Checked);
			// Only values 1 and 2 are written for forbidden characters. When neither button is
			// checked, the stored value stays as it was.
			if (rbForbiddenCharacters1.Checked) SeoSettingsSection.SetValue(strSUBSECTION, "SPECIALFORBIDDENCHARACTERS", 1);
			else if (rbForbiddenCharacters2.Checked) SeoSettingsSection.SetValue(strSUBSECTION, "SPECIALFORBIDDENCHARACTERS", 2);
			SeoSettingsSection.SetValue(strSUBSECTION, "SPECIALFORBIDDENCHARACTERSREPLACEMENT", cmbForbiddenCharactersReplacement.Text);
			if (rbSpecialCharacters0.Checked) SeoSettingsSection.SetValue(strSUBSECTION, "SPECIALCHARACTERS", 0);
			else if (rbSpecialCharacters1.Checked) SeoSettingsSection.SetValue(strSUBSECTION, "SPECIALCHARACTERS", 1);
			else if (rbSpecialCharacters2.Checked) SeoSettingsSection.SetValue(strSUBSECTION, "SPECIALCHARACTERS", 2);
			SeoSettingsSection.SetValue(strSUBSECTION, "SPECIALCHARACTERSREPLACEMENT", cmbSpecialCharactersReplacement.Text);
			SeoSettingsSection.SetValue(strSUBSECTION, "SPECIALUNTOUCHEDNORMALCHARS", UntouchedNormalChars);
			SeoSettingsSection.SetValue(strSUBSECTION, "WORDSEPARATOR", cmbWordSeparator.Text);
			SeoSettingsSection.SetValue(strSUBSECTION, "EXTENSION", tbExtension.Text);
			SeoSettingsSection.SetValue(strSUBSECTION, "EXTENSIONFORPRODUCTS", cbExtensionForProducts.Checked);
			SeoSettingsSection.SetValue(strSUBSECTION, "EXTENSIONFORLEVELS", cbExtensionForLevels.Checked);
			// The combo index is zero-based and the stored value is one-based, so index 1 is saved
			// as 2. This is the inverse of the subtraction in LoadSettings. With no selection
			// (-1), 0 is stored.
			SeoSettingsSection.SetValue(strSUBSECTION, "PRODUCTIDBRACKETS", (cmbProductIDBrackets1.SelectedIndex + 1));
			SeoSettingsSection.SetValue(strSUBSECTION, "PRODUCTIDTEXTIDENTIFIER", cmbProductIDTextIdentifier1.Text);
			SeoSettingsSection.SetValue(strSUBSECTION, "PRODUCTIDINQUERYSTRINGPARAMNAME", cmbProductIDInQueryStringParamName.Text);
			if (rbProductFormat0.Checked) SeoSettingsSection.SetValue(strSUBSECTION, "PRODUCTIDFORMAT", 0);
			if (rbProductFormat1.Checked) SeoSettingsSection.SetValue(strSUBSECTION, "PRODUCTIDFORMAT", 1);
			if (rbProductFormat2.Checked) SeoSettingsSection.SetValue(strSUBSECTION, "PRODUCTIDFORMAT", 2);
			if (rbProductFormat3.Checked) SeoSettingsSection.SetValue(strSUBSECTION, "PRODUCTIDFORMAT", 3);
			SeoSettingsSection.SetValue(strSUBSECTION, "APPENDCATALOGUENUMBERTOCUSTOMFRIENDLYNAME", cbAppendCatalogueNumberToCustomFriendlyName.Checked);
			// Unlike the bracket settings, this index is stored as it is, without the +1 shift.
			SeoSettingsSection.SetValue(strSUBSECTION, "LANGUAGEINFRIENDLYURL", cmbLanguageInFriendlyURL.SelectedIndex);
			SeoSettingsSection.SetValue(strSUBSECTION, "LANGUAGEBRACKETS", (cmbLanguageBrackets.SelectedIndex + 1));
			SeoSettingsSection.SetValue(strSUBSECTION, "LANGUAGETEXTIDENTIFIER", cmbLanguageTextIdentifier.Text);
			if (rbLanguageFormat1.Checked) SeoSettingsSection.SetValue(strSUBSECTION, "LANGUAGEFORMAT", 1);
			if (rbLanguageFormat2.Checked) SeoSettingsSection.SetValue(strSUBSECTION, "LANGUAGEFORMAT", 2);
			if (rbLanguageFormat3.Checked) SeoSettingsSection.SetValue(strSUBSECTION, "LANGUAGEFORMAT", 3);
			if (rbLanguageFormat4.Checked) SeoSettingsSection.SetValue(strSUBSECTION, "LANGUAGEFORMAT", 4);
			if (rbLanguageFormat5.Checked) SeoSettingsSection.SetValue(strSUBSECTION, "LANGUAGEFORMAT", 5);
			SeoSettingsSection.SetValue(strSUBSECTION, "LANGUAGENQUERYSTRINGPARAMNAME", cmbLanguageInQueryStringParamName.Text);
			SeoSettingsSection.SetValue(strSUBSECTION, "LANGUAGETEXTIDENTIFIER", cmbLanguageTextIdentifier.Text);
			// Domain and protocol redirection are stored as tag values, not in the section. They
			// are written as integers and read back through ToString, so 1 is compared as "1" on
			// load. When the tag is missing, ?. skips the write silently.
			if (rbDomainRedirection0.Checked) FriendlyURLDomainsTag?.SetTagValue("DomainRedirection", 0);
			if (rbDomainRedirection1.Checked) FriendlyURLDomainsTag?.SetTagValue("DomainRedirection", 1);
			if (rbDomainRedirection2.Checked) FriendlyURLDomainsTag?.SetTagValue("DomainRedirection", 2);
			if (rbDomainRedirection3.Checked) FriendlyURLDomainsTag?.SetTagValue("DomainRedirection", 3);
			if (rbProtocolRedirection0.Checked) FriendlyURLProtocolTag?.SetTagValue("ProtocolRedirection", 0);
			if (rbProtocolRedirection1.Checked) FriendlyURLProtocolTag?.SetTagValue("ProtocolRedirection", 1);
			FriendlyURLDomainsTag?.SetTagValue("TargetDomain", tbTargetDomain.Text);
			SeoSettingsSection.SetValue(strSUBSECTION, "REDIRECTIONTOFRIENDLYURLHTTPSTATUS", cmbRedirectionToFriendlyUrlHttpStatus.Text);
			SeoSettingsSection.SetValue(strSUBSECTION, "REDIRECTTOFRIENDLYURL", cbRedirectToFriendlyUrl.Checked);
			SeoSettingsSection.SetValue(strSUBSECTION, "REDIRECTMALFORMEDFRIENDLYURL", cbRedirectMalformedFriendlyURL.Checked);
			SeoSettingsSection.SetValue(strSUBSECTION, "REDIRECTTOPREFERREDNAME", cbRedirectToPreferredName.Checked);
			SeoSettingsSection.SetValue(strSUBSECTION, "REDIRECTINVALIDLETTERCASE", cbRedirectInvalidLetterCase.Checked);
			SeoSettingsSection.SetValue(strSUBSECTION, "REDIRECTTOLASTFOUNDCATEGORY", cbRedirectToLastFoundCategory.Checked);
			SeoSettingsSection.SetValue(strSUBSECTION, "REDIRECTTOPREFERREDINLEVEL", cbRedirectToPreferredInLevel.Checked);
			// The filters are saved before _DataChanged is cleared and the actions after it; the
			// section itself is persisted only at the end.
			saveFriendlyFilters();
			_DataChanged = false;
			saveFriendlyActions();
			// Each store gets PrepareForUpdate before Save.
			SeoSettingsSection.PrepareForUpdate();
			SeoSettingsSection.Save();
			FriendlyURLTagGroups?.PrepareForUpdate();
			FriendlyURLTagGroups?.Save();
			return true;
		}
		/// <summary>
		/// FindValue returning null means the key is absent, so the default is used. A stored value
		/// is unboxed with a cast, so it must already be a bool; a value of another type throws
		/// InvalidCastException.
		/// </summary>
		private bool LoadBooleanSetting(string SubSection, string Key, bool Default)
		{
			object testValue = this.SeoSettingsSection.FindValue(SubSection, Key);
			return (testValue == null) ? Default : (bool)testValue;
		}
		/// <summary>
		/// Same absent-key rule as the bool loader; a stored value that is not a string makes the
		/// cast throw.
		/// </summary>
		private string LoadStringSetting(string SubSection, string Key, string Default)
		{
			object testValue = this.SeoSettingsSection.FindValue(SubSection, Key);
			return (testValue == null) ? Default : (string)testValue;
		}
		/// <summary>
		/// The stored value must be a boxed int exactly; a long or a string fails the unboxing
		/// cast.
		/// </summary>
		private int LoadInt32Setting(string SubSection, string Key, int Default)
		{
			object testValue = this.SeoSettingsSection.FindValue(SubSection, Key);
			return (testValue == null) ? Default : (int)testValue;
		}
		/// <summary>
		/// A null tag yields the default, so the loader works when the tag group or tag was not
		/// found. Values are converted with ToString, so a stored integer 2 becomes "2" and matches
		/// the string cases in LoadSettings.
		/// </summary>
		private string LoadStringTagValue(Quaretix.InShop.LayoutModule.Tag Tag, string Name, string DefaultValue)
		{
			if (Tag == null)
				return DefaultValue;
			object value = Tag.GetTagValue(Name);
			return (value == null) ? DefaultValue : value.ToString();
		}
		/// <summary>
		/// Builds a layout module from the instance infrastructure. LoadSettings caches it in
		/// layoutModule, so it is created only once per control.
		/// </summary>
		private Quaretix.InShop.LayoutModule.LayoutModule GetLayoutModule()
		{
			return new Quaretix.InShop.LayoutModule.LayoutModule(
				InstanceInfo.Infrastructure.DbEngine,
				InstanceInfo.Infrastructure.LogObject,
				InstanceInfo.Infrastructure.CacheManager,
				InstanceInfo.Infrastructure.BusinessCore
			);
		}

		/// <summary>
		/// Writes each character of str into the rich text box as a quoted item in bold, with the
		/// quotes in regular style and items separated by two spaces. For "-_." the box shows '-'
		/// '_'  '.' with only the three characters bold. The text is inserted at the caret, so the
		/// caller clears the box first.
		/// </summary>
		private void UntouchedNormalCharsToBox(RichTextBox txtb, string str)
		{
			// The caret font is saved so it can be restored for separators and after the loop.
			Font originalFont = txtb.SelectionFont;
			Font regularFont = new Font(txtb.SelectionFont, FontStyle.Regular);
			Font boldFont = new Font(txtb.SelectionFont, FontStyle.Bold);

			// With nothing selected, each SelectedText += inserts at the caret and moves the caret
			// past the new text, which makes the loop append in order.
			txtb.DeselectAll();
			for (int i = 0; i < str.Length; i++)
			{
				// A separator goes before every item except one placed at position 0.
				if (txtb.SelectionStart != 0)
				{
					txtb.SelectionFont = originalFont;
					txtb.SelectedText += "  ";
				}
				txtb.SelectionFont = regularFont;
				txtb.SelectedText += "'";
				txtb.SelectionFont = boldFont;
				txtb.SelectedText += str[i].ToString();
				txtb.SelectionFont = regularFont;
				txtb.SelectedText += "'";
				if (txtb.SelectionStart == 3 && txtb.Text.Length > 3)
				{
					txtb.SelectionFont = originalFont;
					txtb.SelectedText += "  ";
					txtb.SelectionStart = 3;
				}
			}
			// Restores the caret font so that later typing is not bold.
			txtb.SelectionFont = originalFont;
		}

		/// <summary>
		/// Fills every control from the stores. Control events are locked for the whole load and
		/// unlocked in finally, even if an exception is thrown. A new settings section is read on
		/// every call. The method returns true whenever it finishes without an exception.
		/// </summary>
		bool ISettingsInterface.LoadSettings()
		{
			// Načtení nastavení
			lockEvents();
			try
			{
				SeoSettingsSection = new GlobalSettSection(InstanceInfo.Infrastructure.BusinessCore, strSECTION);

				bool dataChanged = false;
				// dataChanged reports whether loading the actions already changed data. It decides
				// at the end whether the dirty flag is cleared.
				loadFriendlyActions(out dataChanged);
				showFriendlyActions(-1);

				if (layoutModule == null)
					layoutModule = GetLayoutModule();

				// When the tag group is not found, the domain and protocol tag fields are not
				// assigned here. The tag-value loads then fall back to their defaults, and the tag
				// writes in SaveSettings are skipped.
				FriendlyURLTagGroups = layoutModule.GetTagGroups().FindTagGroup(strTagGroups);
				if (FriendlyURLTagGroups != null)
				{
					FriendlyURLDomainsTag = FriendlyURLTagGroups.Tags.FindTag(strDomainsTagName);
					FriendlyURLProtocolTag = FriendlyURLTagGroups.Tags.FindTag(strProtocolTagName);
					// If the protocol tag is missing, a tag with a string-typed
					// ProtocolRedirection property is created and the group is saved at once. The
					// tag then exists before any value is read from it or written to it.
					if (FriendlyURLProtocolTag == null)
					{
						// Pro zjednodusnei pruchodu, pokud to prvni jednou v tabulce nebude, ve vsech radcich nastavime.
						FriendlyURLProtocolTag = new Quaretix.InShop.LayoutModule.Tag(InstanceInfo.Infrastructure.BusinessCore);
						FriendlyURLProtocolTag.TagGroups = FriendlyURLTagGroups;
						FriendlyURLProtocolTag.Name = strProtocolTagName;
						FriendlyURLProtocolTag.Description = "Nastavení protokolu";
						FriendlyURLTagGroups.Tags.Add(FriendlyURLProtocolTag);
						// Přidání definice nové property a tegu :
						Quaretix.InShop.LayoutModule.TagProperties tpAddProtocolRedirection = new Quaretix.InShop.LayoutModule.TagProperties(InstanceInfo.Infrastructure.BusinessCore);
						tpAddProtocolRedirection.TagItem = FriendlyURLProtocolTag;
						tpAddProtocolRedirection.Name = "ProtocolRedirection";
						tpAddProtocolRedirection.strType = "System.String";
						tpAddProtocolRedirection.TextID = "ProtocolRedirection";
						tpAddProtocolRedirection.Description = "http ? https";
						FriendlyURLProtocolTag.TagProperties.Add(tpAddProtocolRedirection);
						FriendlyURLTagGroups.Save();
					}
				}

				// strApplicationDir is only read here; SaveSettings does not write APPLICATIONDIR
				// back.
				strApplicationDir = LoadStringSetting(strSUBSECTION, "APPLICATIONDIR", "inshop");
				cbFriendlyURLEnabled.Checked = LoadBooleanSetting(strSUBSECTION, "FRIENDLYURLENABLED", false);
				// The handler is called directly, with null sender and args, so that the controls
				// that depend on this checkbox reflect the loaded value. The same pattern is used
				// for the other handler calls below.
				cbFriendlyURLEnabled_CheckedChanged(null, null);
				cmbFriendlyApplicationDir.Text = LoadStringSetting(strSUBSECTION, "FRIENDLYAPPLICATIONDIR", "");
				cbDepartmentInURL.Checked = LoadBooleanSetting(strSUBSECTION, "DEPARTMENTINURL", false);
				cbDepartmentInURL_CheckedChanged(null, null);
				cbExcludeDefaultDepartment.Checked = LoadBooleanSetting(strSUBSECTION, "EXCLUDEDEFAULTDEPARTMENT", false);
				cbSubdivisionInURL.Checked = LoadBooleanSetting(strSUBSECTION, "SUBDIVISIONINURL", false);
				cbSubdivisionInURL_CheckedChanged(null, null);
				cbExcludeDefaultSubdivision.Checked = LoadBooleanSetting(strSUBSECTION, "EXCLUDEDEFAULTSUBDIVISION", false);
				// default shares its branch with case 2, so an absent key or an unknown value such
				// as 7 selects option 2.
				switch (LoadInt32Setting(strSUBSECTION, "LEVELSSTRUCTURE", 2))
				{
					case 0:
						rbLevelsStructure0.Checked = true;
						break;
					case 1:
						rbLevelsStructure1.Checked = true;
						break;
					default:
					case 2:
						rbLevelsStructure2.Checked = true;
						break;
					case 3:
						rbLevelsStructure3.Checked = true;
						break;
				}
				cbActualInLevelsInURL.Checked = LoadBooleanSetting(strSUBSECTION, "ACTUALINLEVELSINURL", false);
				cbPreferCustomNames.Checked = LoadBooleanSetting(strSUBSECTION, "PREFERCUSTOMNAMES", true);
				cbLevelsAsDirectories.Checked = LoadBooleanSetting(strSUBSECTION, "LEVELSASDIRECTORIES", true);
				cbLowercaseAll.Checked = LoadBooleanSetting(strSUBSECTION, "LOWERCASEALL", true);
				cbRemoveDiacritics.Checked = LoadBooleanSetting(strSUBSECTION, "REMOVEDIACRITICS", true);
				// The value is kept because it also serves as the default for
				// SPECIALFORBIDDENCHARACTERS. Example: SPECIALCHARACTERS = 1 with no forbidden key
				// selects rbForbiddenCharacters1; a value of 0 falls to option 2.
				int specialCharacters = LoadInt32Setting(strSUBSECTION, "SPECIALCHARACTERS", 2);
				switch (specialCharacters)
				{
					case 0:
						rbSpecialCharacters0.Checked = true;
						break;
					case 1:
						rbSpecialCharacters1.Checked = true;
						break;
					default:
					case 2:
						rbSpecialCharacters2.Checked = true;
						break;
				}
				rbSpecialCharacters0_CheckedChanged(null, null);
				cmbSpecialCharactersReplacement.Text = LoadStringSetting(strSUBSECTION, "SPECIALCHARACTERSREPLACEMENT", "-");
				switch (LoadInt32Setting(strSUBSECTION, "SPECIALFORBIDDENCHARACTERS", specialCharacters))
				{
					case 1:
						rbForbiddenCharacters1.Checked = true;
						break;
					default:
					case 2:
						rbForbiddenCharacters2.Checked = true;
						break;
				}
				rbForbiddenCharacters1_CheckedChanged(null, null);
				cmbForbiddenCharactersReplacement.Text = LoadStringSetting(strSUBSECTION, "SPECIALFORBIDDENCHARACTERSREPLACEMENT", cmbSpecialCharactersReplacement.Text);
				UntouchedNormalChars = LoadStringSetting(strSUBSECTION, "SPECIALUNTOUCHEDNORMALCHARS", "-_.");
				// The box is cleared because UntouchedNormalCharsToBox appends at the caret.
				richtxtbtxtbUntouchedNormalChars.Text = "";
				UntouchedNormalCharsToBox(richtxtbtxtbUntouchedNormalChars, UntouchedNormalChars);
				cmbWordSeparator.Text = LoadStringSetting(strSUBSECTION, "WORDSEPARATOR", "-");
				tbExtension.Text = LoadStringSetting(strSUBSECTION, "EXTENSION", "html");
				tbExtension_TextChanged(null, null);
				cbExtensionForProducts.Checked = LoadBooleanSetting(strSUBSECTION, "EXTENSIONFORPRODUCTS", true);
				cbExtensionForLevels.Checked = LoadBooleanSetting(strSUBSECTION, "EXTENSIONFORLEVELS", true);
				// The stored value is one-based, so the default 2 selects index 1. Both bracket
				// combos are filled from the same key, but SaveSettings reads only
				// cmbProductIDBrackets1.
				cmbProductIDBrackets1.SelectedIndex = LoadInt32Setting(strSUBSECTION, "PRODUCTIDBRACKETS", 2) - 1;
				cmbProductIDBrackets3.SelectedIndex = LoadInt32Setting(strSUBSECTION, "PRODUCTIDBRACKETS", 2) - 1;
				cmbProductIDTextIdentifier1.Text = LoadStringSetting(strSUBSECTION, "PRODUCTIDTEXTIDENTIFIER", "id=");
				cmbProductIDTextIdentifier3.Text = LoadStringSetting(strSUBSECTION, "PRODUCTIDTEXTIDENTIFIER", "id=");
				// An absent key gives format 1, while an unknown stored value falls to format 0
				// through default.
				switch (LoadInt32Setting(strSUBSECTION, "PRODUCTIDFORMAT", 1))
				{
					default:
					case 0:
						rbProductFormat0.Checked = true;
						break;
					case 1:
						rbProductFormat1.Checked = true;
						break;
					case 2:
						rbProductFormat2.Checked = true;
						break;
					case 3:
						rbProductFormat3.Checked = true;
						break;
				}
				rbProductFormat_CheckedChanged(null, null);
				cmbProductIDInQueryStringParamName.Text = LoadStringSetting(strSUBSECTION, "PRODUCTIDINQUERYSTRINGPARAMNAME", "id");
				cbAppendCatalogueNumberToCustomFriendlyName.Checked = LoadBooleanSetting(strSUBSECTION, "APPENDCATALOGUENUMBERTOCUSTOMFRIENDLYNAME", true);
				// The stored index is used as it is, matching the save.
				cmbLanguageInFriendlyURL.SelectedIndex = LoadInt32Setting(strSUBSECTION, "LANGUAGEINFRIENDLYURL", 0);
				cmbLanguageInFriendlyURL_SelectedIndexChanged(null, null);
				switch (LoadInt32Setting(strSUBSECTION, "LANGUAGEFORMAT", 2))
				{
					case 1:
						rbLanguageFormat1.Checked = true;
						break;
					default:
					case 2:
						rbLanguageFormat2.Checked = true;
						break;
					case 3:
						rbLanguageFormat3.Checked = true;
						break;
					case 4:
						rbLanguageFormat4.Checked = true;
						break;
					case 5:
						rbLanguageFormat5.Checked = true;
						break;
				}
				rbLanguageFormat_CheckedChanged(null, null);
				cmbLanguageBrackets.SelectedIndex = LoadInt32Setting(strSUBSECTION, "LANGUAGEBRACKETS", 2) - 1;
				cmbLanguageTextIdentifier.Text = LoadStringSetting(strSUBSECTION, "LANGUAGETEXTIDENTIFIER", "lang=");
				cmbLanguageInQueryStringParamName.Text = LoadStringSetting(strSUBSECTION, "LANGUAGENQUERYSTRINGPARAMNAME", "lang");
				// There is no default branch, so an unrecognised value leaves the domain radio
				// buttons as they were.
				switch (LoadStringTagValue(FriendlyURLDomainsTag, "DomainRedirection", "0"))
				{
					case "0":
						rbDomainRedirection0.Checked = true;
						break;
					case "1":
						rbDomainRedirection1.Checked = true;
						break;
					case "2":
						rbDomainRedirection2.Checked = true;
						break;
					case "3":
						rbDomainRedirection3.Checked = true;
						break;
				}
				// _bHttpsCheck follows the selected protocol option; it is true only for "1".
				switch (LoadStringTagValue(FriendlyURLProtocolTag, "ProtocolRedirection", "0"))
				{
					default:
					case "0":
						rbProtocolRedirection0.Checked = true;
						this._bHttpsCheck = false;
						break;
					case "1":
						rbProtocolRedirection1.Checked = true;
						this._bHttpsCheck = true;
						break;
				}
				cbRedirectToFriendlyUrl.Checked = LoadBooleanSetting(strSUBSECTION, "REDIRECTTOFRIENDLYURL", true);
				cbRedirectMalformedFriendlyURL.Checked = LoadBooleanSetting(strSUBSECTION, "REDIRECTMALFORMEDFRIENDLYURL", false);
				cbRedirectToPreferredName.Checked = LoadBooleanSetting(strSUBSECTION, "REDIRECTTOPREFERREDNAME", false);
				cbRedirectInvalidLetterCase.Checked = LoadBooleanSetting(strSUBSECTION, "REDIRECTINVALIDLETTERCASE", false);
				cbRedirectToLastFoundCategory.Checked = LoadBooleanSetting(strSUBSECTION, "REDIRECTTOLASTFOUNDCATEGORY", false);
				cbRedirectToPreferredInLevel.Checked = LoadBooleanSetting(strSUBSECTION, "REDIRECTTOPREFERREDINLEVEL", false);
				// The default is the first item of the status combo, cast to string.
				cmbRedirectionToFriendlyUrlHttpStatus.Text = LoadStringSetting(strSUBSECTION, "REDIRECTIONTOFRIENDLYURLHTTPSTATUS", (string)cmbRedirectionToFriendlyUrlHttpStatus.Items[0]);
				tbTargetDomain.Text = LoadStringTagValue(FriendlyURLDomainsTag, "TargetDomain", string.Empty);
				// Filters are loaded before the example URL is rebuilt, and the example is built
				// last so that it sees every loaded control.
				loadFriendlyFilters();
				UpdateExampleURL();

				// Clears the dirty flag set by the changes made during the load, unless loading
				// the actions reported real changes.
				if (!dataChanged)
					this._DataChanged = false;
			}
			finally
			{
				unlockEvents();
			}

			return true;
		}
		#endregion

		/// <summary>
		/// The label shows a level example and a product example on two lines, separated by CRLF.
		/// </summary>
		protected void UpdateExampleURL()
		{
			lblExampleURL.Text =
				AssembleExampleURL(ExampleUrlType.Level)
				+ "\r\n" +
				AssembleExampleURL(ExampleUrlType.Product);
		}
	}
}
