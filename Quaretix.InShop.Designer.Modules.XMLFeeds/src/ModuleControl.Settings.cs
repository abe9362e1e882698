/*
 * Connects the XML feed settings object (_XmlFeedSettings) to the WinForms controls of the module
 * and saves it. The show* methods turn stored strings, enums and nullable values into radio
 * buttons, check boxes and combo boxes. The accept* and generate* methods, run from the
 * CheckedChanged and SelectedIndexChanged handlers, build those values back from the controls and
 * then call SettingsOnTabChanged. The eventsDisabled flag stops that write-back path, and
 * btnSaveChanges.Enabled serves as the unsaved-changes flag that SaveSettings, BeforeAction and
 * ModuleControl_DataChangedEvent check. UpdateGUI localizes every caption before it calls
 * LoadSettings, so the combo boxes already hold their items when the stored values select them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.Codebooks;
using System.Web;


namespace Quaretix.InShop.Designer.Modules.XMLFeedsModule
{
  public partial class ModuleControl : UserControl
  {

    #region GUI    
        #region ShowProperties
        /// <summary>
        /// Turns TitleCategoryProperty into a radio choice. For "Text1" to "Text5", the character
        /// at index 4 is a digit from '1' to '5', and subtracting 49 (the code of '1') gives a
        /// zero-based combo index: "Text3" gives 51 - 49 = 2, the third item. A value that matches
        /// no case changes no radio and leaves the combo disabled at index 0.
        /// </summary>
        void showTitleCategoryProperty()
        {
            // Resets the combo first so that it is disabled and back at the first item unless the
            // stored value names a user text.
            cbCategory2userTextNum.Enabled = false;
            cbCategory2userTextNum.SelectedIndex = 0;
            switch (_XmlFeedSettings.TitleCategoryProperty)
            {
                case "Name":
                    rbCategory2Name.Checked = true;
                    break;
                case "MetaTitle":
                    rbCategory2MetaTitle.Checked = true;
                    break;
                case "Text1":
                case "Text2":
                case "Text3":
                case "Text4":
                case "Text5":
                    cbCategory2userTextNum.Enabled = true;
                    rbCategory2UserText.Checked = true;
                    // The empty catch ignores an index the combo rejects, for example when it
                    // holds fewer items than the digit asks for, and the earlier selection of
                    // index 0 stays.
                    try {
                        cbCategory2userTextNum.SelectedIndex = (int)_XmlFeedSettings.TitleCategoryProperty[4] - 49;
                    }
                    catch { }
                    break;
            }
        }

        /// <summary>
        /// Reads DescriptionProperty, which may carry a "512" suffix for the trim option. The
        /// suffix is removed before the switch, so "Description_PlainText512" matches the
        /// plain-text case, and it is checked for again at the end to set chbDescriptionTrim512.
        /// </summary>
        void showDescriptionProperty()
        {
            cbDescription2userTextNum.SelectedIndex = 0;
            // Trim starts disabled and is turned on only in the Description_PlainText case.
            chbDescriptionTrim512.Enabled = false;
            cbDescription2userTextNum.Enabled = false;
            switch (_XmlFeedSettings.DescriptionProperty.Replace("512", string.Empty))
            {
                case "Description_PlainText":
                    rbDescription2Description.Checked = true;
                    chbDescriptionTrim512.Enabled = true;
                    break;
                case "MetaDescription":
                    rbDescription2MetaDesc.Checked = true;
                    break;
                case "EnhancedDescription":
                    chbDescriptionTrim512.Enabled = false;
                    rbDescription2EnhancedDesc.Checked = true;
                    break;
                case "Text1":
                case "Text2":
                case "Text3":
                case "Text4":
                case "Text5":
                    chbDescriptionTrim512.Enabled = false;
                    cbDescription2userTextNum.Enabled = true;
                    rbDescription2UserText.Checked = true;
                    try {
                        // Same digit-to-index step as for the category title: the "512" suffix
                        // comes after index 4, so "Text2512" still reads '2' and gives index 1.
                        cbDescription2userTextNum.SelectedIndex = (int)_XmlFeedSettings.DescriptionProperty[4] - 49;
                    }
                    catch { }
                    break;
                case "FullDescription":
                    rbDescription2FullDescription.Checked = true;
                    break;
                case "FullEnhancedDescription":
                    rbDescription2FullEnhDescription.Checked = true;
                    break;
            }
            // Uses the raw stored string, so the trim box shows the suffix whatever the case was,
            // including one that matched nothing.
            chbDescriptionTrim512.Checked = _XmlFeedSettings.DescriptionProperty.Contains("512");
        }

        /// <summary>
        /// Same mapping as showTitleCategoryProperty, for the product title: "Name", "MetaTitle" or
        /// "Text1" to "Text5", with the user-text number read from index 4.
        /// </summary>
        void showTitleProperty()
        {
            cbName2userTextNum.Enabled = false;
			cbName2userTextNum.SelectedIndex = 0;
            switch (_XmlFeedSettings.TitleProperty)
            {
                case "Name":
                    rbName2Name.Checked = true;
                    break;
                case "MetaTitle":
                    rbName2Caption.Checked = true;
                    break;
                case "Text1":
                case "Text2":
                case "Text3":
                case "Text4":
                case "Text5":
                    rbName2UserText.Checked = true;
                    cbName2userTextNum.Enabled = true;
                    try
                    {
                        cbName2userTextNum.SelectedIndex = (int)_XmlFeedSettings.TitleProperty[4] - 49;
                    }
                    catch { }
                    break;
            }
        }


        /// <summary>
        /// A null ParametersMinPriority means every parameter. A value selects the priority radio
        /// and shows the number; with null the numeric box is reset to 1 so it shows a default the
        /// next time the priority option is picked.
        /// </summary>
        void showParametersMinPriority()
        {
            if (_XmlFeedSettings.ParametersMinPriority.HasValue)
            {
                rbParametersMinPriority.Checked = true;
                // Assigning NumericUpDown.Value outside its Minimum/Maximum throws, so the stored
                // value must lie in the range set for numMinPriority.
                numMinPriority.Value = (decimal)_XmlFeedSettings.ParametersMinPriority.Value;
            }
            else
            {
                rbParametersAll.Checked = true;
                numMinPriority.Value = 1;
            }
        }

        /// <summary>
        /// Shows a three-state EnumLevelInclude as a check box and a two-item combo: Always gives
        /// checked and index 0, IfMore gives checked and index 1, Never gives unchecked with the
        /// combo disabled. acceptLevelIncluded performs the reverse mapping.
        /// </summary>
        void showLevelInclude(XmlFeedSettings.EnumLevelInclude levelinclude, CheckBox checkBox, ComboBox combo)
        {
            switch (levelinclude)
            {
                case XmlFeedSettings.EnumLevelInclude.Always:
                    checkBox.Checked = true;
                    combo.SelectedIndex = 0;
                    combo.Enabled = true;
                    break;
                case XmlFeedSettings.EnumLevelInclude.IfMore:
                    checkBox.Checked = true;
                    combo.SelectedIndex = 1;
                    combo.Enabled = true;
                    break;
                case XmlFeedSettings.EnumLevelInclude.Never:
                    checkBox.Checked = false;
                    combo.SelectedIndex = 0;
                    combo.Enabled = false;
                    break;
            }
        }

        /// <summary>
        /// Linear search with ordinal string equality; it returns false for an empty array and
        /// throws on a null array.
        /// </summary>
        bool isInArray(string[] array, string value)
        {
            foreach (string cString in array)
                if (cString == value)
                    return true;
            return false;
        }

        #endregion

        #region SaveSettings

        /// <summary>
        /// saves settings into XmlFeedSettings business object
        /// </summary>
        public void SaveSettings(bool force)
        {
            // Window and layout properties are saved before the read-only check, so they are kept
            // even when feed settings cannot be changed.
            SaveUserSettings();
            if (ReadOnly)
                return;
            // Without force, the save runs only when there are unsaved changes, shown by the
            // enabled save button, and the user answers Yes. With force, it saves at once with no
            // prompt.
            if (!force)
            {
                if (btnSaveChanges.Enabled == false)
                    return;
                string msg = getText("msgQuerySaveChanges");
                string caption = getText("captionQuerySaveChanges");

                if (MessageBox.Show(msg, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    return;
            }

            // After the save, the button is disabled again to clear the unsaved-changes flag, and
            // the changes log is reloaded so it includes this save.
            _XmlFeedSettings.Save(true);
            btnSaveChanges.Enabled = false;
            startLoadChangesLog();

        }

        void LoadUserSettings()
        {
            // Restores the control's stored placement properties under an empty key;
            // SaveUserSettings writes with the same empty key, so the two calls must keep using
            // the same one.
            InstanceInfo.Infrastructure.FormPlacementManager.LoadProperties(this, string.Empty, _SaveProperties);
        }

        void SaveUserSettings()
        {
            InstanceInfo.Infrastructure.FormPlacementManager.SaveProperties(this, string.Empty);
        }
        #endregion

        #region DataGUI
        /// <summary>
        /// Localizes every caption, tooltip and combo item, then loads the settings into the
        /// controls, applies the theme and, when read-only, hides the save button and disables the
        /// four setting panels. LoadSettings comes after the combo items are filled, because the
        /// show methods select items by index.
        /// </summary>
        void UpdateGUI() {
            tpMain.Text = getText("tpMain");
            infoPanel1.LanguageManager = InstanceInfo.Infrastructure.LanguageManager;
            infoPanel2.LanguageManager = InstanceInfo.Infrastructure.LanguageManager;
            infoPanel3.LanguageManager = InstanceInfo.Infrastructure.LanguageManager;
            infoPanel4.LanguageManager = InstanceInfo.Infrastructure.LanguageManager;
            infoPanel1.Text = getText("infoPanelText");
            // Uses a shared string id from the infrastructure language manager instead of the
            // module's own getText keys.
            btnSaveChanges.Text = btnSaveChanges.ToolTipText = InstanceInfo.Infrastructure.LanguageManager.GetString(3125);//"SaveChanges"
            tpGeneral.Text = getText("tabGeneralCaption");
            tbZBOZICZ.Text = getText("tabSpecialsCaption");

            //heureka             
            tbHEUREKA.Text = getText("tbHeurekaCzCaption");
  
            chbHeurekaCzParamsGenerate.Text = getText("chbParamsGenerate");

            lbMaxClickValue.Text = getText("maxPayValue");
            lbVideoURL.Text = getText("videoURL");           

            // The pay-value combo keeps the items it already has and only renames them: index 0 is
            // the "not defined" entry and index i becomes the "my number" text plus i, so the item
            // count fixed in the designer stays the same.
            cbHeurekaCzMaxPayValue.Items[0] = getText("notDefined");
            for (int i = 1; i < cbHeurekaCzMaxPayValue.Items.Count; i++)
                cbHeurekaCzMaxPayValue.Items[i] = getText("myNumber") + i;

            cbHeurekaCzVideoURL.Items[0] = getText("notDefined");
            for (int i = 1; i < cbHeurekaCzVideoURL.Items.Count; i++)
                cbHeurekaCzVideoURL.Items[i] = getText("myText") + i;

            //zbozi.cz           

            tbZBOZICZ.Text = getText("tbZboziCzCaption");

            // Rebuilt from scratch in a fixed order, so a stored index keeps its meaning: 0 not
            // defined, 1 first-level category, 2 last-level category, 3 to 7 user texts 1 to 5.
            cbAdwordsGrouping.Items.Clear();
            cbAdwordsGrouping.Items.Add(getText("notDefined"));
            cbAdwordsGrouping.Items.Add(getText("FirstLevelCategory"));
            cbAdwordsGrouping.Items.Add(getText("LastLevelCategory"));
            for (int i = 1; i <= 5; i++)
                cbAdwordsGrouping.Items.Add(getText("myText") + i);

            // Fixed order here as well: 0 not defined, 1 keywords, 2 to 6 user texts 1 to 5.
            cbAddWordsLabels.Items.Clear();
            cbAddWordsLabels.Items.Add(getText("notDefined"));
            cbAddWordsLabels.Items.Add(getText("Keywords"));
            for (int i = 1; i <= 5; i++)
                cbAddWordsLabels.Items.Add(getText("myText") + i);

            gbSeznamCzPayClick.Text = getText("gbPayClickCaption");
            gbSeznamCzShowFirmy.Text = getText("gbShowFirmyCaption");

            chbSeznamCzPayClickSign1.Text = getText("myBit") + " 1";
            chbSeznamCzPayClickSign2.Text = getText("myBit") + " 2";
            chbSeznamCzPayClickSign3.Text = getText("myBit") + " 3";
            chbSeznamCzPayClickAction.Text = getText("actionBit");
            chbSeznamCzPayClickNew.Text = getText("newBit");
            chbSeznamCzPayClickOnStore.Text = getText("onStockBit");
            chbSeznamCzPayClickPreparing.Text = getText("preparingBit");
            chbSeznamCzPayClickSale.Text = getText("saleBit");
            chbSeznamCzPayClickTip.Text = getText("tipBit");

            chbSeznamCzShowFirmySign1.Text = getText("myBit") + " 1";
            chbSeznamCzShowFirmySign2.Text = getText("myBit") + " 2";
            chbSeznamCzShowFirmySign3.Text = getText("myBit") + " 3";
            chbSeznamCzShowFirmyAction.Text = getText("actionBit");
            chbSeznamCzShowFirmyNew.Text = getText("newBit");
            chbSeznamCzShowFirmyOnStore.Text = getText("onStockBit");
            chbSeznamCzShowFirmyPreparing.Text = getText("preparingBit");
            chbSeznamCzShowFirmySale.Text = getText("saleBit");
            chbSeznamCzShowFirmyTip.Text = getText("tipBit");


            //google
            tbGOOGLE.Text = getText("tbGoogleCaption");

            chbAdwordsEnabledSign1.Text = getText("myBit") + " 1";
            chbAdwordsEnabledSign2.Text = getText("myBit") + " 2";
            chbAdwordsEnabledSign3.Text = getText("myBit") + " 3";
            chbAdwordsEnabledAction.Text = getText("actionBit");
            chbAdwordsEnabledNew.Text = getText("newBit");
            chbAdwordsEnabledOnStore.Text = getText("onStockBit");
            chbAdwordsEnabledPreparing.Text = getText("preparingBit");
            chbAdwordsEnabledSale.Text = getText("saleBit");
            chbAdwordsEnabledTip.Text = getText("tipBit");

            gpGoogleAdwordsTitle.Text = getText("AdwordsTitle");

            lAdwordsGrouping.Text = getText("AdwordsGrouping");
            lAdwordsLabels.Text = getText("AdwordsLabels");

            rbAdwordsFlags.Text = getText("AdwordsEnabledOnlyFlag");
            rbAdwordsAll.Text = getText("AdwordsEnabledAll");

            cbSeznamCzMaxPayValue.Items[0] = getText("notDefined");
            for (int i = 1; i < cbSeznamCzMaxPayValue.Items.Count; i++)
                cbSeznamCzMaxPayValue.Items[i] = getText("myNumber") + i;
            lbSeznamCzMaxPayValue.Text = getText("maxPayValue");


            chbSeznamCzParamsGenerate.Text = getText("chbParamsGenerate");

            //"panel2"
            gpSelectToPresentTitle.Text = getText("gbToPresent");
            chbHidden.Text = getText("includeHidden");
            chbSaleForbidden.Text = getText("includeSaleForbidden");
            chbPreparing.Text = getText("includePreparing");
            chbNullPrice.Text = getText("includeNullPrice");
            //"panel3"
            gpNameTitle.Text = getText("gbName");
            rbName2Name.Text = getText("itemName");
            rbName2Caption.Text = getText("itemCaption");
            rbName2UserText.Text = getText("userText");
            // Item i is captioned as user text i + 1, matching the "Text" + (SelectedIndex + 1)
            // values that acceptTitleProperty writes.
            for (int i = 0; i < cbName2userTextNum.Items.Count; i++)
                cbName2userTextNum.Items[i] = getText("myText") + (i + 1).ToString();
            chbIncludeRootCategory.Text = getText("includeRootCategory");
            //panel "Description"
            gpDescriptionTitle.Text = getText("gbDescription");
            rbDescription2Description.Text = getText("description");
            rbDescription2EnhancedDesc.Text = getText("enhancedDescription");
            rbDescription2FullDescription.Text = getText("fulldescription");
            rbDescription2FullEnhDescription.Text = getText("fullenhancedDescription");
            rbDescription2MetaDesc.Text = getText("metaDescription");
            rbDescription2UserText.Text = getText("userText");
            for (int i = 0; i < cbDescription2userTextNum.Items.Count; i++)
                cbDescription2userTextNum.Items[i] = getText("myText") + (i + 1).ToString();
            chbDescriptionTrim512.Text = getText("chbDescriptionTrim512");            
            
            gpCategorySettingsTitle.Text = getText("gpCategorySettingsTitle");
            rbCategory2Name.Text = getText("categoryName");
            rbCategory2MetaTitle.Text = getText("categoryTitle");
            rbCategory2UserText.Text = getText("userText");
            for (int i = 0; i < cbCategory2userTextNum.Items.Count; i++)
                cbCategory2userTextNum.Items[i] = getText("myText") + (i + 1).ToString();
            
            // Tooltips cannot show HTML, so help texts go through getPlainText to strip markup and
            // turn line breaks into newlines.
            toolTip1.SetToolTip(hlpCategory, getPlainText("hlpCategory"));          

            toolTip1.SetToolTip(hlpDescription, getPlainText("hlpDescription"));
            toolTip1.SetToolTip(hlpHeurekaCzParamsGenerate, getPlainText("hlpHeurekaCzParamsGenerate"));
            toolTip1.SetToolTip(hlpMainDomain, getPlainText("hlpMainDomain"));
            toolTip1.SetToolTip(hlpParameters, getPlainText("hlpParameters"));
            toolTip1.SetToolTip(hlpName, getPlainText("hlpName"));

            toolTip1.SetToolTip(hlpSelectToPresnt, getPlainText("hlpSelectToPresnt"));                        
            toolTip1.SetToolTip(hlpSeznamCzParamsGenerate, getPlainText("hlpSeznamCzParamsGenerate"));
            toolTip1.SetToolTip(hlpSeznamCzPayClick, getPlainText("hlpSeznamCzPayClick"));
            toolTip1.SetToolTip(hlpSeznamCzShowFirmy, getPlainText("hlpSeznamCzShowFirmy"));

            toolTip1.SetToolTip(hlpSeznamCzPayClickValue, getPlainText("hlpSeznamCzPayClickValue"));
            toolTip1.SetToolTip(hlpHeurekaCzPayClickValue, getPlainText("hlpHeurekaCzPayClickValue"));
            toolTip1.SetToolTip(hlpHeurekaCzVideoURL, getPlainText("hlpHeurekaCzVideoURL"));
            // The language manager's own control localization runs after the captions set above.
            InstanceInfo.Infrastructure.LanguageManager.LocalizeControl("XmlFeeds", this);
            LoadSettings();
            ThemeColorManager.ThemeForm(this);
            // Disabling the panels turns off every child control, so no handler can change the
            // settings through the UI in read-only mode.
            if (ReadOnly)
            {
                btnSaveChanges.Visible = false;
                pnGeneral.Enabled = false;                             
                pnZboziCZ.Enabled = false;                
                pnHeurekaCZ.Enabled = false;
                pnGoogleNakupy.Enabled = false;
            }
        }
        #endregion
    #endregion
    #region ETC
        /// <summary>
        /// Saves with no prompt, then clears the infrastructure cache. A cache failure is only
        /// logged and not rethrown, so the save still stands.
        /// </summary>
        private void ModuleControl_SaveTextEvent(object sender)
        {
            SaveSettings(true);
            try
            {
                InstanceInfo.Infrastructure.CacheManager.ClearCache();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        /// <summary>
        /// Enabling the save button is what marks the settings as changed; SaveSettings and
        /// BeforeAction both check it.
        /// </summary>
        private void ModuleControl_DataChangedEvent(object sender)
        {
            if (!ReadOnly)
                btnSaveChanges.Enabled = true;
        }
    #endregion

    #region Functions

        /// <summary>
        /// Writes the product title source from the radio buttons. The user-text case uses
        /// SelectedIndex + 1, so index 2 gives "Text3", the form that showTitleProperty reads back.
        /// With no selection (index -1) it would write "Text0".
        /// </summary>
        void acceptTitleProperty()
        {
            // Skips write-back while eventsDisabled is set, so filling the controls from stored
            // settings does not write them straight back.
            if (eventsDisabled) return;
            cbName2userTextNum.Enabled = false;
            if (rbName2Name.Checked)
                _XmlFeedSettings.TitleProperty = "Name";
            else if (rbName2Caption.Checked)
                _XmlFeedSettings.TitleProperty = "MetaTitle";
            else
            {
                _XmlFeedSettings.TitleProperty = "Text" + (cbName2userTextNum.SelectedIndex + 1).ToString();
                cbName2userTextNum.Enabled = true;
            }
            SettingsOnTabChanged();
        }

        /// <summary>
        /// Builds DescriptionProperty from the radio buttons and appends "512" when trim is
        /// checked. For example, user text index 1 with trim checked gives "Text2512". The
        /// full-description choices never get the suffix.
        /// </summary>
        void acceptDescriptionProperty()
        {
            // Set before the eventsDisabled check, so the trim box is enabled on every call, even
            // when write-back is skipped; as a result, trim512 below depends only on Checked.
            chbDescriptionTrim512.Enabled = true;
            if (eventsDisabled) return;
            cbDescription2userTextNum.Enabled = false;
            string trim512 = chbDescriptionTrim512.Enabled && chbDescriptionTrim512.Checked ? "512" : string.Empty;
            if (rbDescription2Description.Checked)
            {
                _XmlFeedSettings.DescriptionProperty = "Description_PlainText" + trim512;               
            }
            else if (rbDescription2MetaDesc.Checked)
            {
                _XmlFeedSettings.DescriptionProperty = "MetaDescription" + trim512;
            }
            else if (rbDescription2EnhancedDesc.Checked)
                _XmlFeedSettings.DescriptionProperty = "EnhancedDescription" + trim512;
            else if (rbDescription2FullDescription.Checked)
                _XmlFeedSettings.DescriptionProperty = "FullDescription";
            else if (rbDescription2FullEnhDescription.Checked)
                _XmlFeedSettings.DescriptionProperty = "FullEnhancedDescription";
            else
            {
                _XmlFeedSettings.DescriptionProperty = "Text" + (cbDescription2userTextNum.SelectedIndex + 1).ToString() + trim512;
                cbDescription2userTextNum.Enabled = true;
            }
            SettingsOnTabChanged();
        }

        /// <summary>
        /// Same pattern as acceptTitleProperty, for the category title: "Name", "MetaTitle" or
        /// "Text" followed by the combo index plus one.
        /// </summary>
        void acceptTitleCategoryProperty()
        {
            if (eventsDisabled) return;
            cbCategory2userTextNum.Enabled = false;
            if (rbCategory2Name.Checked)
            {
                _XmlFeedSettings.TitleCategoryProperty = "Name";
            }
            else if (rbCategory2MetaTitle.Checked)
                _XmlFeedSettings.TitleCategoryProperty = "MetaTitle";
            else
            {
                _XmlFeedSettings.TitleCategoryProperty = "Text" + (cbCategory2userTextNum.SelectedIndex + 1).ToString();
                cbCategory2userTextNum.Enabled = true;
            }
            SettingsOnTabChanged();
        }

        /// <summary>
        /// Appends a value to a comma-separated list; the first value adds no leading comma. It
        /// also signals a settings change on each value added.
        /// </summary>
        void addStringList(ref string result, string value)
        {
            result = result == string.Empty ? value : result + "," + value;
            SettingsOnTabChanged();
        }

       
        /// <summary>
        /// Produces ZboziczPayClickEnabled: "all" when the all radio is chosen, otherwise a comma
        /// list of the checked flags, each given as its check box name with the prefix removed, in
        /// the panel's Controls order. With nothing checked it stores an empty string.
        /// </summary>
        void generatePayClick()
        {
            string result = string.Empty;
            if (rbSeznamCzPayClickAll.Checked)
            {
                result = "all";
            }
            else
            {
                foreach (Control cControl in pnFlagsForSeznamCzPayClick.Controls)
                {
                    // Compares the exact runtime type name, so only direct children whose type is
                    // named CheckBox count; subclasses and controls nested inside containers are
                    // skipped.
                    if (cControl.GetType().Name == "CheckBox")
                    {
                        CheckBox cCheckBox = (CheckBox)cControl;
                        if (cCheckBox.Checked)
                        {
                            if (cCheckBox.Name.Contains(CHB_SEZNAM_PAY_CLICK_PREFIX))
                                addStringList(ref result, cCheckBox.Name.Replace(CHB_SEZNAM_PAY_CLICK_PREFIX, string.Empty));
                        }
                    }
                }
            }
            _XmlFeedSettings.ZboziczPayClickEnabled = result;
            SettingsOnTabChanged();
        }

        /// <summary>
        /// Same list building as generatePayClick, for GoogleAdwordsEnabled, over the Adwords panel
        /// and its own name prefix.
        /// </summary>
        void generateAdwordsEnabled()
        {
            string result = string.Empty;
            if (rbAdwordsAll.Checked)
            {
                result = "all";
            }
            else
            {
                foreach (Control cControl in pnAdwordsEnabledPanel.Controls)
                {
                    if (cControl.GetType().Name == "CheckBox")
                    {
                        CheckBox cCheckBox = (CheckBox)cControl;
                        if (cCheckBox.Checked)
                        {
                            if (cCheckBox.Name.Contains(CHB_GOOGLE_ADWORDS_ENABLED))
                                addStringList(ref result, cCheckBox.Name.Replace(CHB_GOOGLE_ADWORDS_ENABLED, string.Empty));
                        }
                    }
                }
            }
            _XmlFeedSettings.GoogleAdwordsEnabled = result;
            SettingsOnTabChanged();
        }

        /// <summary>
        /// Like generatePayClick but with no "all" choice: the value is always the comma list of
        /// checked flags from the Firmy group box, or empty.
        /// </summary>
        void generateShowFirmy()
        {
            string result = string.Empty;
            foreach (Control cControl in gbSeznamCzShowFirmy.Controls)
            {
                if (cControl.GetType().Name == "CheckBox")
                {
                    CheckBox cCheckBox = (CheckBox)cControl;
                    if (cCheckBox.Checked)
                    {
                        if (cCheckBox.Name.Contains(CHB_SEZNAM_PAY_SHOW_FIRMY))
                            addStringList(ref result, cCheckBox.Name.Replace(CHB_SEZNAM_PAY_SHOW_FIRMY, string.Empty));
                    }
                }
            }
            _XmlFeedSettings.ZboziczShowOnFirmyCz = result;
            SettingsOnTabChanged();
        }

        /// <summary>
        /// Reverse of showLevelInclude: an unchecked box gives Never; a checked box gives IfMore
        /// for index 1 and Always for index 0 or any other index, including -1 for no selection.
        /// </summary>
        XmlFeedSettings.EnumLevelInclude acceptLevelIncluded(bool isEnabled, int comboIndex)
        {
            if (isEnabled)
            {
                switch (comboIndex)
                {
                    case 0:
                        return XmlFeedSettings.EnumLevelInclude.Always;                        
                    case 1:
                        return XmlFeedSettings.EnumLevelInclude.IfMore;
                    default:
                        return XmlFeedSettings.EnumLevelInclude.Always;
                }
            }
            else
                return XmlFeedSettings.EnumLevelInclude.Never;
        }

    #endregion


        private void pnlClientArea_Paint(object sender, PaintEventArgs e)
        {
            // Paints the theme's Bg1 gradient over this control's whole client rectangle, not the
            // sender's bounds. The using block disposes the brush after the fill.
            ColorElementData cd = ThemeColorManager.GetColorElementData(ColorElement.Bg1);
            using (System.Drawing.Drawing2D.LinearGradientBrush gradientBrush =
                    new System.Drawing.Drawing2D.LinearGradientBrush(this.ClientRectangle,
                        cd.FirstColor, cd.SecondColor, cd.GradientAngle)) {
                        
                e.Graphics.FillRectangle(gradientBrush, this.ClientRectangle);                    
                    
                    }       
        }



        private void btnSaveChanges_Click(object sender, EventArgs e)
        {
            if (!ReadOnly)
                SaveSettings(true);
        }
        private void pnlDescription_Paint(object sender, PaintEventArgs e)
        {
            // Horizontal gradient (angle 0) from a very light control colour to transparent, over
            // the control's client rectangle.
            using (System.Drawing.Drawing2D.LinearGradientBrush gradientBrush
                = new System.Drawing.Drawing2D.LinearGradientBrush(this.ClientRectangle,
                    ControlPaint.LightLight(SystemColors.ControlLight), Color.Transparent, 0F)) {
                e.Graphics.FillRectangle(gradientBrush, this.ClientRectangle);
                }
        }

        /// <summary>
        /// Before the sync or upload toolbar buttons ("tsSync", "tsUploadAll", "tsUploadChanges")
        /// act, unsaved changes are saved with no prompt; other senders and other buttons are
        /// ignored.
        /// </summary>
        private void BeforeAction(object sender, EventArgs e)
        {
            if (sender != null)
            {
                if (sender is ToolStripButton)
                {
                    ToolStripButton tsb = sender as ToolStripButton;
                    if (btnSaveChanges.Enabled)
                    {
                        if (tsb.Name == "tsSync" || tsb.Name == "tsUploadAll" || tsb.Name == "tsUploadChanges")
                        {
                            if (!ReadOnly)
                                SaveSettings(true);
                        }                            
                    }
                }
            }
        }

        /// <summary>
        /// Looks up "ModuleControl." + key in the "XMLFeeds" section, and returns an empty string
        /// when no language manager or selected language is set.
        /// </summary>
        private string getText(string key)
        {
            if (_LanguageManager != null && _LanguageManager.SelectedLanguage != null)
            {
                return _LanguageManager.GetString("XMLFeeds", "ModuleControl." + key);
            }
            return string.Empty;
        }

        /// <summary>
        /// Turns an HTML help string into plain text: "&lt;br&gt;" and "&lt;/p&gt;" become newlines
        /// ("\n&lt;br&gt;" is replaced first, so a newline followed by &lt;br&gt; gives one
        /// newline, not two), the lazy regex removes any remaining tags, including ones that span
        /// lines, and trailing newlines are trimmed. Example: "A&lt;br&gt;B&lt;/p&gt;" becomes
        /// "A\nB\n", then "A\nB".
        /// </summary>
        private string getPlainText(string key)
        {
            string text = getText(key);
            if (!string.IsNullOrEmpty(text))
            {
                if (text.Contains("<"))
                {
                    text = text.Replace("\n<br>", "\n");
                    text = text.Replace("<br>", "\n");
                    text = text.Replace("</p>", "\n");
                    text = System.Text.RegularExpressions.Regex.Replace(text, @"<(.|\n)*?>", string.Empty);

                    while (!string.IsNullOrEmpty(text) && text.EndsWith("\n"))
                    {
                        text = text.Substring(0, text.Length - 1);
                    }
                }
            }
            return text;
        }

        private void rbName2UserText_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            acceptTitleProperty();
        }

        private void rbName2Caption_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            acceptTitleProperty();
        }

        /// <summary>
        /// Has no guard of its own, unlike the other two title handlers, but acceptTitleProperty
        /// checks eventsDisabled itself. A radio switch raises CheckedChanged on both the old and
        /// new button, and each call reads the current state, so the result is the same.
        /// </summary>
        private void rbName2Name_CheckedChanged(object sender, EventArgs e)
        {
            acceptTitleProperty();
        }

        private void chbHidden_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            // The sender is cast to CheckBox, so this handler must only be attached to check
            // boxes.
            _XmlFeedSettings.IncludeHidden = ((CheckBox)sender).Checked;
            SettingsOnTabChanged();
        }

        private void chbSaleForbinden_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            _XmlFeedSettings.IncludeSaleForbidden = ((CheckBox)sender).Checked;
            SettingsOnTabChanged();
        }

        private void chbPreparing_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            _XmlFeedSettings.IncludePreparing = ((CheckBox)sender).Checked;
            SettingsOnTabChanged();
        }

        private void chbNullPrice_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            _XmlFeedSettings.IncludeNullPrice = ((CheckBox)sender).Checked;
            SettingsOnTabChanged();
        }

        

        /// <summary>
        /// Changing the user-text number rewrites TitleProperty. When a non-user-text radio is
        /// checked, the radio branch wins and the number is ignored.
        /// </summary>
        private void cbName2userTextNum_SelectedIndexChanged(object sender, EventArgs e)
        {
            acceptTitleProperty();
        }

        private void rbDescription2Description512_CheckedChanged(object sender, EventArgs e)
        {
            acceptDescriptionProperty();
        }

        private void rbDescription2MetaDesc_CheckedChanged(object sender, EventArgs e)
        {
            acceptDescriptionProperty();
        }

        private void rbDescription2EnhancedDesc_CheckedChanged(object sender, EventArgs e)
        {
            acceptDescriptionProperty();
        }

        private void rbDescription2UserText_CheckedChanged(object sender, EventArgs e)
        {
            acceptDescriptionProperty();
        }

        private void cbDescription2userTextNum_SelectedIndexChanged(object sender, EventArgs e)
        {
            acceptDescriptionProperty();
        }

        private void rbCategory2Name_CheckedChanged(object sender, EventArgs e)
        {
            acceptTitleCategoryProperty();
        }

        private void rbCategory2MetaTitle_CheckedChanged(object sender, EventArgs e)
        {
            acceptTitleCategoryProperty();
        }

        private void rbCategory2UserText_CheckedChanged(object sender, EventArgs e)
        {
            acceptTitleCategoryProperty();
        }

        private void cbCategory2userTextNum_SelectedIndexChanged(object sender, EventArgs e)
        {
            acceptTitleCategoryProperty();
        }

        private void rbIncludeDepartmentAlways_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            // Stores the enum member's name ("Always", "IfMore" or "Never") as a string, not the
            // enum value.
            _XmlFeedSettings.IncludeDepartmentCategory = XmlFeedSettings.EnumLevelInclude.Always.ToString();
            SettingsOnTabChanged();
        }

        private void rbIncludeDepartmentIfMore_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            _XmlFeedSettings.IncludeDepartmentCategory = XmlFeedSettings.EnumLevelInclude.IfMore.ToString();
            SettingsOnTabChanged();
        }

        private void rbIncludeDepartmentNever_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            _XmlFeedSettings.IncludeDepartmentCategory = XmlFeedSettings.EnumLevelInclude.Never.ToString();
            SettingsOnTabChanged();
        }

        private void rbIncludeCategarizationAlways_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            // Same name-as-string storage for IncludeCategorization.
            _XmlFeedSettings.IncludeCategorization = XmlFeedSettings.EnumLevelInclude.Always.ToString();
            SettingsOnTabChanged();
        }

        private void rbIncludeCategarizationIfMore_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            _XmlFeedSettings.IncludeCategorization = XmlFeedSettings.EnumLevelInclude.IfMore.ToString();
            SettingsOnTabChanged();
        }

        private void rbIncludeCategarizationNever_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            _XmlFeedSettings.IncludeCategorization = XmlFeedSettings.EnumLevelInclude.Never.ToString();
            SettingsOnTabChanged();
        }

        private void chbIncludeRootCategory_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            _XmlFeedSettings.IncludeRootCategoryText = ((CheckBox)sender).Checked;
            SettingsOnTabChanged();
        }


        /// <summary>
        /// Each flag handler rebuilds the whole pay-click list from every check box, so the handler
        /// attached does not matter beyond triggering the rebuild.
        /// </summary>
        private void chbSeznamCzPayClickMyBit1_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            generatePayClick();
        }

        #region zbozi.cz

        private void chbSeznamCzPayClickMyBit2_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            generatePayClick();
        }

        private void chbSeznamCzPayClickMyBit3_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            generatePayClick();
        }

        private void chbSeznamCzPayClickAction_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            generatePayClick();
        }

        private void chbSeznamCzPayClickTip_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            generatePayClick();
        }
        #endregion            
  }
}
