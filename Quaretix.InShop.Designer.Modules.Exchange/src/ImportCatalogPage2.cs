/*
 * A wizard page where the user picks how a catalog import is configured: everything including the
 * main codebooks, the catalog only, or separate settings per dataset. LoadConfig receives the
 * shared ImportCatalogData, shows or hides option rows depending on what the imported file
 * contains, and restores earlier choices. The radio handler and UpdatePages add or remove the
 * follow-up pages ImportCatalogPage3 and ImportCatalogPage4 in the shared Pages list. In common
 * mode, ValidateForm calls FillData, which copies the combo and checkbox values into the shared
 * data and builds the import XML schema. The mapping menu and popup let the user map codebook
 * items and store the result in the shared Mappings dictionary.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Data;
using System.Data.Common;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Designer.GUI.Components;


namespace Quaretix.InShop.Designer.Modules.Exchange
{
    public partial class ImportCatalogPage2 : UserControl, IWizzardItem
    {
        
        /// <summary>
        /// Shared wizard state, set by LoadConfig; every handler that reads it assumes LoadConfig
        /// has already run.
        /// </summary>
        ImportCatalogData _Data;
        /// <summary>
        /// A nesting counter rather than a flag, so nested lock/unlock pairs work. Only the
        /// remove-old-items and import-type handlers check it, which stops LoadConfig from writing
        /// loaded values back into the data.
        /// </summary>
        private int _eventsLock = 0;
        /// <summary>
        /// Re-entrancy guard for FillData.
        /// </summary>
        private bool _fillingData = false;
        /// <summary>
        /// Tracks whether the common-settings panel is expanded, so the detail button can toggle
        /// it.
        /// </summary>
        private bool _detailVisible = true;


        public  ImportCatalogPage2()
        {
            InitializeComponent();
            // Events stay locked while the combos are populated, so handlers do not write into
            // _Data, which is still null at this point.
            lockEvents();
            try
            {
              

                // Replaces the designer's text items with enum values; the Format handlers turn
                // those values into localized captions.
                cbImportType.Items.Clear();
                cbImportType.Items.Add(ImportTypeEnum.ADDORUPDATE);
                cbImportType.Items.Add(ImportTypeEnum.ADDONLY);
                cbImportType.Items.Add(ImportTypeEnum.UPDATEONLY);
                // Index 0 is ADDORUPDATE, because of the insertion order above.
                cbImportType.SelectedIndex = 0;
                // The first fill includes LEAVEANOTHERKEYS. The radio handler later rebuilds the
                // lists with or without it.
                fillOldItemsModes(true);
                cbOldLangAttrsMode.SelectedItem = OldSubitemsModeEnum.LEAVEALL;
                cbOldPricesMode.SelectedItem = OldSubitemsModeEnum.LEAVEALL;
                cbOldPropertiesMode.SelectedItem = OldSubitemsModeEnum.LEAVEALL;
                cbOldStoreroomStatesMode.SelectedItem = OldSubitemsModeEnum.LEAVEALL;

                // Jazykove prostredi
                InstanceInfo.Infrastructure.LanguageManager.LocalizeControl("ExchangesTable", this);
                // Starts collapsed; the panel shrinks to just below the detail button.
                showDetail(false);
            }
            finally
            {
                // In a finally block, so an exception during localization cannot leave events
                // permanently locked.
                unlockEvents();
            }

            // These tags are cast back to ISObjectTypeEnum by showMappingCounts and
            // hideItemsForExistingCodebooks, so every menu item needs one.
            tsMapCountries.Tag = ISObjectTypeEnum.COUNTRY;
            tsMapLanguages.Tag = ISObjectTypeEnum.LANGUAGE;
            tsMapPriceLists.Tag = ISObjectTypeEnum.PRICELIST;
            tsMapCurrencies.Tag = ISObjectTypeEnum.CURRENCY;
            tsMapStorerooms.Tag = ISObjectTypeEnum.STOREROOM;
            tsMapVATRates.Tag = ISObjectTypeEnum.VATRATE;

        }

        private void lockEvents()
        {
            _eventsLock++;
        }

        private void unlockEvents()
        {
            // Never goes below zero, so an extra unlock cannot make later locks ineffective.
            if (_eventsLock > 0) _eventsLock--;
        }

        private bool isEventsLocked()
        {
            return _eventsLock > 0;
        }

        #region IWizzardItem Members

        /// <summary>
        /// The wizard's page list, which UpdatePages edits in place.
        /// </summary>
        public WizardPagesList Pages { get; set; }

        public bool CancelAction()
        {
            return true;
        }

        /// <summary>
        /// Keeps the page list consistent with the chosen mode: common mode drops pages 3 and 4,
        /// per-dataset mode inserts whichever of them is missing, in that order, at index 2.
        /// Running it again changes nothing, because each page is removed or added only according
        /// to its current presence.
        /// </summary>
        private void UpdatePages()
        {
            // Formular na sousledne smazani vsech starych polozek ...
            IWizzardItem oDeleteRecordsPage = Pages.Find(item => item is ImportCatalogPage3);

            // Formular na nastaveni vlastniho importu ...
            IWizzardItem oSettingsPage = Pages.Find(item => item is ImportCatalogPage4);


            // Either of these radios means common settings, so the per-dataset pages are not
            // needed.
            if ((rbImportAllData.Checked) || (rbImportOnlyData.Checked))
            {
                List<IWizzardItem> listToRemove = new List<IWizzardItem>();

                if (oDeleteRecordsPage != null) listToRemove.Add(oDeleteRecordsPage);
                if (oSettingsPage != null) listToRemove.Add(oSettingsPage);

                // Uses the list overload of Remove, so both pages go in one call.
                Pages.Remove(listToRemove);
            }
            else
            {
                List<IWizzardItem> listToAdd = new List<IWizzardItem>();

                if (oDeleteRecordsPage == null) listToAdd.Add(new ImportCatalogPage3());
                if (oSettingsPage == null) listToAdd.Add(new ImportCatalogPage4());

                // When both pages already exist, listToAdd is empty and the call inserts nothing.
                Pages.InsertRange(2, listToAdd);
            }
        }


        /// <summary>
        /// Writes the page state into _Data. Only common mode builds the XML schema here;
        /// per-dataset mode just clears the UseCommonSetting flag. RemoveOldEnabled and ImportType
        /// are not copied here, because their change handlers write them directly.
        /// </summary>
        public void FillData()
        {
            // UpdatePages can change the page list, which may call back into this page, so a
            // nested call returns immediately.
            if (_fillingData) return;
            _fillingData = true;            

            try
            {
                // Runs first, so the page list matches the radios even if a later step throws.
                UpdatePages();

                // Pokud se bude pouzivat jednotne nastaveni ....
                if ((rbImportAllData.Checked) || (rbImportOnlyData.Checked))
                {
                    // Settings left over from an earlier per-dataset pass are cleared, so only the
                    // common setting applies.
                    _Data.SettingsForDatasets.Clear();
                    _Data.UseCommonSetting = true;
                    if (rbImportOnlyData.Checked) _Data.ImportMainCodebooks = false;
                    else _Data.ImportMainCodebooks = true; // Import vsech dat vcetne zakladnich ciselniku

                    // The casts need a non-null selection. LoadConfig and refillOldItemsModes
                    // always leave one selected.
                    _Data.CommonSetting.OldLangAttrsMode = (OldSubitemsModeEnum)cbOldLangAttrsMode.SelectedItem;
                    _Data.CommonSetting.OldPricesMode = (OldSubitemsModeEnum)cbOldPricesMode.SelectedItem;
                    _Data.CommonSetting.OldProductPropertiesMode = (OldSubitemsModeEnum)cbOldPropertiesMode.SelectedItem;
                    _Data.CommonSetting.OldStoreroomsMode = (OldSubitemsModeEnum)cbOldStoreroomStatesMode.SelectedItem;
                    _Data.CommonSetting.AllowMissingKeys = chkAllowMissingKeys.Checked;


                    // Collected after CommonSetting is updated, so the settings passed to the
                    // schema builder reflect the values just copied.
                    List<DatasetImportSetting> oSettings = _Data.GetAllSettingsForDatasets();


                    // Vytvorit schema XML ...
                    ImportHelper.CreateXmlSchema(_Data, Path.GetFileNameWithoutExtension(_Data.ImportXmlFile), 
                                                 _Data.ExchangeName, 
                                                 oSettings,
                                                 _Data.Mappings);

                    // Set only after CreateXmlSchema returns, so an exception leaves the flag
                    // unchanged.
                    _Data.IsImportSchemaCreated = true;
                }
                else
                    _Data.UseCommonSetting = false; // Bude se pouzivat individualni nastaveni pro vsechny seznamy ...
            }
            finally
            {
                // Reset in finally, so an exception does not block later FillData calls.
                _fillingData = false;
            }
        }


        /// <summary>
        /// Binds the page to the shared data. It lays out the rows from top to bottom, then selects
        /// a radio, which fires rbImportAllData_CheckedChanged. That handler does not check the
        /// event lock, so it runs UpdatePages here.
        /// </summary>
        public void LoadConfig(IExchangeData ExchangeData)
        {
            _Data = (ImportCatalogData)ExchangeData;
            
            lockEvents();
            try
            {
                // Layout cursor: each visible row is placed 4 px below the previous bottom, with
                // its label 6 px below so the text lines up with the combo.
                int bottomPos = chkRemoveOldItems.Bottom;

                // Price, property and storeroom rows are tied to whether the file contains a
                // price-list dataset.
                bool hasPricesTree = _Data.AllDataLists.Exists(item => item.ISObjectType == ISObjectTypeEnum.PRICELIST);
                // Language attributes count if any data list or any main codebook has them.
                bool hasLangAttrs = _Data.AllDataLists.Exists(item => item.HasLangAttrs) || _Data.AllMainCodebooks.Exists(item => item.HasLangAttrs);

                lblOldLangAttrs.Visible = hasLangAttrs;
                cbOldLangAttrsMode.Visible = hasLangAttrs;
                if (hasLangAttrs)
                {
                    // The language row keeps its designer position; only the cursor moves past it.
                    cbOldLangAttrsMode.SelectedItem = _Data.CommonSetting.OldLangAttrsMode;
                    bottomPos = cbOldLangAttrsMode.Bottom;
                }

                lblOldPrices.Visible = hasPricesTree;
                cbOldPricesMode.Visible = hasPricesTree;
                lblOldProperties.Visible = hasPricesTree;                
                cbOldPropertiesMode.Visible = hasPricesTree;

                if (hasPricesTree)
                {
                    cbOldPricesMode.SelectedItem = _Data.CommonSetting.OldPricesMode;
                    // With designer sizes and no language row, the cursor starts at 52+24=76,
                    // giving label top 82, combo top 80, and a new cursor of 108.
                    lblOldPrices.Top = bottomPos + 6;
                    cbOldPricesMode.Top = bottomPos + 4;
                    bottomPos = cbOldPricesMode.Bottom;

                    cbOldPropertiesMode.SelectedItem = _Data.CommonSetting.OldProductPropertiesMode;
                    lblOldProperties.Top = bottomPos + 6;
                    cbOldPropertiesMode.Top = bottomPos + 4;
                    bottomPos = cbOldPropertiesMode.Bottom;

                    // The storeroom row is moved only in this branch; otherwise it keeps its
                    // designer position and the cursor is not advanced past it.
                    lblOldStoreroomStates.Top = bottomPos + 6;
                    cbOldStoreroomStatesMode.Top = bottomPos + 4;
                    cbOldStoreroomStatesMode.SelectedItem = _Data.CommonSetting.OldStoreroomsMode;
                    bottomPos = cbOldStoreroomStatesMode.Bottom;
                }
                
                chkRemoveOldItems.Checked = _Data.CommonSetting.RemoveOldEnabled;
                chkAllowMissingKeys.Checked = _Data.CommonSetting.AllowMissingKeys;
                // The missing-keys checkbox always ends up last. showDetail uses its bottom as the
                // expanded panel height.
                chkAllowMissingKeys.Top = bottomPos + 4;


                cbImportType.SelectedItem = _Data.CommonSetting.ImportType;

                // The import-everything option is pointless without any main codebooks in the
                // file, so it is disabled.
                rbImportAllData.Enabled = _Data.AllMainCodebooks.Count > 0;
                if (!_Data.UseCommonSetting)
                    rbSettingForEach.Checked = true;
                else
                {
                    // Even if ImportMainCodebooks is set, an empty codebook list falls back to
                    // catalog-only.
                    if (_Data.ImportMainCodebooks && (_Data.AllMainCodebooks.Count > 0)) rbImportAllData.Checked = true;
                    else rbImportOnlyData.Checked = true;
                }
            }
            finally
            {
                unlockEvents();
            }

        }

        public event EventHandler StateChanged;

        /// <summary>
        /// Always succeeds; its real work is the side effects of FillData.
        /// </summary>
        public bool ValidateForm()
        {
            FillData();
                        
            return true;
        }


        public bool CanContinue
        {
            get { return true; }
        }

        #endregion


        /// <summary>
        /// Rebuilds the four mode lists and keeps each current choice. When LEAVEANOTHERKEYS is no
        /// longer offered, a selection of it becomes LEAVEALL; for example, switching from
        /// catalog-only to import-everything turns that choice on prices into LEAVEALL.
        /// </summary>
        private void refillOldItemsModes(bool withLeaveAnotherKeys)
        {
            // An unset combo gets a default first, so the casts below cannot fail on null.
            if (cbOldLangAttrsMode.SelectedItem == null) cbOldLangAttrsMode.SelectedItem = OldSubitemsModeEnum.LEAVEALL;
            if (cbOldPropertiesMode.SelectedItem == null) cbOldPropertiesMode.SelectedItem = OldSubitemsModeEnum.LEAVEALL;
            if (cbOldPricesMode.SelectedItem == null) cbOldPricesMode.SelectedItem = OldSubitemsModeEnum.LEAVEALL;
            if (cbOldStoreroomStatesMode.SelectedItem == null) cbOldStoreroomStatesMode.SelectedItem = OldSubitemsModeEnum.LEAVEALL;

            OldSubitemsModeEnum oldLangAttrsMode = (OldSubitemsModeEnum)cbOldLangAttrsMode.SelectedItem;
            OldSubitemsModeEnum oldPropertiesMode = (OldSubitemsModeEnum)cbOldPropertiesMode.SelectedItem;
            OldSubitemsModeEnum oldPricesMode = (OldSubitemsModeEnum)cbOldPricesMode.SelectedItem;
            OldSubitemsModeEnum oldStoreroomsMode = (OldSubitemsModeEnum)cbOldStoreroomStatesMode.SelectedItem;            


            // Clearing the items loses the selections, which is why they were saved above.
            fillOldItemsModes(withLeaveAnotherKeys);
            if (!withLeaveAnotherKeys)
            {
                if (oldLangAttrsMode == OldSubitemsModeEnum.LEAVEANOTHERKEYS) oldLangAttrsMode = OldSubitemsModeEnum.LEAVEALL;
                if (oldPricesMode == OldSubitemsModeEnum.LEAVEANOTHERKEYS) oldPricesMode = OldSubitemsModeEnum.LEAVEALL;
                if (oldPropertiesMode == OldSubitemsModeEnum.LEAVEANOTHERKEYS) oldPropertiesMode = OldSubitemsModeEnum.LEAVEALL;
                if (oldStoreroomsMode == OldSubitemsModeEnum.LEAVEANOTHERKEYS) oldStoreroomsMode = OldSubitemsModeEnum.LEAVEALL;
            }

            cbOldLangAttrsMode.SelectedItem = oldLangAttrsMode;
            cbOldPropertiesMode.SelectedItem = oldPropertiesMode;
            cbOldPricesMode.SelectedItem = oldPricesMode;
            cbOldStoreroomStatesMode.SelectedItem = oldStoreroomsMode;            
        }

        /// <summary>
        /// Fills all four combos with the same OldSubitemsModeEnum values, in the order
        /// Enum.GetValues returns them (sorted by underlying value). LEAVEANOTHERKEYS is left out
        /// unless requested.
        /// </summary>
        private void fillOldItemsModes(bool withLeaveAnotherKeys)
        {
            cbOldLangAttrsMode.Items.Clear();
            cbOldPropertiesMode.Items.Clear();
            cbOldPricesMode.Items.Clear();
            cbOldStoreroomStatesMode.Items.Clear();

            OldSubitemsModeEnum[] values = (OldSubitemsModeEnum[])Enum.GetValues(typeof(OldSubitemsModeEnum));
            foreach (OldSubitemsModeEnum value in values)
            {
                if (withLeaveAnotherKeys || (value != OldSubitemsModeEnum.LEAVEANOTHERKEYS))
                {
                    cbOldLangAttrsMode.Items.Add(value);
                    cbOldPricesMode.Items.Add(value);
                    cbOldPropertiesMode.Items.Add(value);
                    cbOldStoreroomStatesMode.Items.Add(value);
                }
            }
        }

        /// <summary>
        /// Shared by all three radios. It fires once for the radio being unchecked and once for the
        /// one being checked, so the font change applies to the sender only.
        /// </summary>
        private void rbImportAllData_CheckedChanged(object sender, EventArgs e)
        {
            bool commonSetting = rbImportAllData.Checked || rbImportOnlyData.Checked;
            panelCommonSetting.Visible = commonSetting;
            panelIndividualSetting.Visible = !commonSetting;
            // Manual mapping of all lists is offered only when codebooks are not imported.
            btnMappings.Visible = rbImportOnlyData.Checked;

            // When everything is imported but the file has fewer main codebooks than
            // ImportCatalogPage1 lists, the missing ones must be mapped. For example, 4 codebooks
            // out of 6 shows the button and the warning.
            bool showMissingMappings = (rbImportAllData.Checked && (_Data.AllMainCodebooks.Count < ImportCatalogPage1.AllMainCodebooks.Length));
            btnMappingOfMissing.Visible = showMissingMappings;
            lblMapMissingWarning.Visible = showMissingMappings;

            // Missing keys can only occur when codebooks come from mappings, so the option is
            // shown only in those cases.
            chkAllowMissingKeys.Visible = rbImportOnlyData.Checked | showMissingMappings;

            RadioButton rb = sender as RadioButton;
            if (rb.Checked)
            {                
                rb.Font = new Font(rb.Font, FontStyle.Bold);
            }
            else
                rb.Font = new Font(rb.Font, FontStyle.Regular);
            // LEAVEANOTHERKEYS is offered only in catalog-only mode.
            refillOldItemsModes(rbImportOnlyData.Checked);

            // The handler also runs during LoadConfig, so the page list is updated there as well.
            UpdatePages();

        }


        private void chkRemoveOldItems_CheckedChanged(object sender, EventArgs e)
        {
            if (isEventsLocked() == false)
            {
                // Written straight into the data because FillData does not copy this value.
                _Data.CommonSetting.RemoveOldEnabled = chkRemoveOldItems.Checked;
            }
        }

        private void cbImportType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (isEventsLocked() == false)
            {
                // Written straight into the data because FillData does not copy this value.
                _Data.CommonSetting.ImportType = (ImportTypeEnum)cbImportType.SelectedItem;
            }
        }

        /// <summary>
        /// Zobrazit nabidku pro mapovani
        /// </summary>
        private void btnMappings_Click(object sender, EventArgs e)
        {
            // Undoes any hiding done by the missing-codebook button. The menu's Opening event then
            // refreshes the counts.
            showAllItems(contextMenuStrip1.Items);
            // Opens the menu just below the button.
            contextMenuStrip1.Show(btnMappings, new Point(0, btnMappings.Height));
        }

        private void tsMapLanguages_Click(object sender, EventArgs e)
        {
            // Each menu item opens the mapping popup for its own object type.
            ShowMapping(ISObjectTypeEnum.LANGUAGE);
        }

        private void tsMapCurrencies_Click(object sender, EventArgs e)
        {
            ShowMapping(ISObjectTypeEnum.CURRENCY);
        }


        private void tsMapCountries_Click(object sender, EventArgs e)
        {
            ShowMapping(ISObjectTypeEnum.COUNTRY);
        }

        private void tsMapPriceLists_Click(object sender, EventArgs e)
        {
            ShowMapping(ISObjectTypeEnum.PRICELIST);
        }

        private void tsMapVATRates_Click(object sender, EventArgs e)
        {
            ShowMapping(ISObjectTypeEnum.VATRATE);
        }

        private void tsMapStorerooms_Click(object sender, EventArgs e)
        {
            ShowMapping(ISObjectTypeEnum.STOREROOM);
        }

        /// <summary>
        /// Zobrazit dialog pro mapovani seznamu
        /// </summary>
        private void ShowMapping(ISObjectTypeEnum isObjectType)
        {
            // Najit v nactenych datech seznam hodnot pro mapovani ...
            ISObjectMappingControl mappingControl = new ISObjectMappingControl();
            // The mapping popup gets its source items in one of two ways: a codebook in the file
            // supplies its full item list; otherwise IDs are collected from the products' XML and
            // the user is allowed to add items.
            mappingControl.ISObjectType = isObjectType;
                        
            DatasetInXML codebook = _Data.AllMainCodebooks.Find(item => item.ISObjectType == isObjectType);
            if (codebook != null)
                mappingControl.ExternalObjects = codebook.Items;
            else
            {
                mappingControl.AddingEnabled = true;
                mappingControl.ExternalObjects = loadExternalIDs(isObjectType, _Data.XmlDocument);
            }

            // Najit v nactenych datech seznam mapovani ...
            if (_Data.Mappings.ContainsKey(isObjectType))
                mappingControl.Mappings = _Data.Mappings[isObjectType];
            else
                mappingControl.Mappings = null;

            // The popup closes on outside clicks; the Closed handler decides whether to keep the
            // result.
            PKPopup popup = new PKPopup(mappingControl);
            popup.AutoClose = true;
            popup.Closed += mappingPopup_Closed;
            mappingControl.Popup = popup;

            // Anchors to whichever mapping button is visible in the current mode.
            Control ctrl = btnMappings;
            if (rbImportAllData.Checked )
                ctrl = btnMappingOfMissing;
            // A negative x puts the popup to the left of the anchor button, by the control's
            // width.
            Point loc = new Point(-mappingControl.Width, 0);
            popup.Show(ctrl, loc);
        }

        /// <summary>
        /// Aktualizovat mapovani ciselniku
        /// </summary>
        private void mappingPopup_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            // Stores the edited mappings under the object type, replacing any earlier list. A
            // cancelled popup leaves _Data.Mappings untouched.
            PKPopup popup = sender as PKPopup;
            if (popup.Cancelled) return;
            
            ISObjectMappingControl mappingControl = (ISObjectMappingControl)popup.Content;
            ISObjectTypeEnum isObjectType = mappingControl.ISObjectType;

            if (_Data.Mappings.ContainsKey(isObjectType))
                _Data.Mappings[isObjectType] = mappingControl.Mappings;
            else
                _Data.Mappings.Add(isObjectType, mappingControl.Mappings);
        }


        /// <summary>
        /// Nacist hodnoty ID, ktere se nachazeji v importovanem souboru (pouze v nasem tagu PRODUCT)
        /// </summary>
        private List<IDName> loadExternalIDs(ISObjectTypeEnum isObjectType, XmlDocument document)
        {
            // Collects each distinct UniqueID attribute found under each product's nodes for the
            // given type. IDs are used as names and sorted. At most 1000 products are read.
            Dictionary<string, bool> alreadyHaveIDs = new Dictionary<string, bool>();
            List<IDName> externalIDs = new List<IDName>();

            // A path may hold several alternatives separated by ';'; each is searched separately
            // within each product.
            string tag = string.Empty;
            switch (isObjectType)
            {
                case ISObjectTypeEnum.PRICELIST:
                    tag = "ALLPRICES|PRICES/PRICE/PRICELIST";
                    break;
                case ISObjectTypeEnum.CURRENCY:
                    tag = "ALLPRICES|PRICES/PRICE/CURRENCY";
                    break;
                case ISObjectTypeEnum.VATRATE:
                    tag = "VATRATE";
                    break;
                case ISObjectTypeEnum.LANGUAGE:
                    tag = "ProductLangAttrs/ProductBaseLangAttr/LANGUAGE";
                    break;
                case ISObjectTypeEnum.PROPERTY:
                    tag = "ProductParameters/ProductPropertyRefinement/PROPERTY";
                    break;

                case ISObjectTypeEnum.COUNTRY:
                    // Countries are not read from products, so the list is empty.
                    return externalIDs;
                case ISObjectTypeEnum.STOREROOM:
                    tag = "Storeroom;ProductInStorerooms/Storeroom";
                    break;
            }

            List<string> tags = new List<string>(tag.Split(';'));
            

            XmlNode productsNode = document.SelectSingleNode("/DATA/PRODUCTS");
            if (productsNode != null)
            {
                XmlNodeList productNodes = productsNode.SelectNodes("PRODUCT");
                int productNodeCount = 0;
                int productTagCount = 0;

                foreach (XmlNode productNode in productNodes)	// projit jednotliva zbozi
                {
                    productNodeCount++;
                    // The 1001st product ends the scan.
                    if (productNodeCount > 1000) // Zpracovat nanejvys 1000 produktu
                    {
                        break;
                    }

                    foreach (string aTag in tags)       // Vyhledat a sesbirat pozadovane hodnoty z jednotlivych produktu
                    {
                        List<XmlElement> nodeList = StaticFunctions.GetAllNodesEx(productNode, aTag);
                        foreach (XmlElement node in nodeList)
                        {
                            productTagCount++;
                            // Empty IDs and IDs already seen are skipped, so each ID appears once.
                            string uniqueID = StaticFunctions.GetAttributeValue(node, "UniqueID");

                            // Nahrat pouze nova ID, ktera uz nebyla pridana
                            if ((!string.IsNullOrEmpty(uniqueID)) && (alreadyHaveIDs.ContainsKey(uniqueID) == false))
                            {
                                alreadyHaveIDs.Add(uniqueID, true);

                                IDName item = new IDName();
                                item.ID = uniqueID;
                                item.Name = uniqueID;

                                externalIDs.Add(item);
                            }

                            // This break leaves only the current node list. The counter is not
                            // reset, so once it passes 100000, each later path and product
                            // contributes at most one node.
                            if (productTagCount > 100000)    // Zpracovat nanejvys 100.000 polozek
                            {
                                break;
                            }
                        }
                    }
                }
            }

            // Setridit seznam ciselniku ...
            externalIDs.Sort((id1, id2) => id1.ID.CompareTo(id2.ID));

            // The result is sorted by ID with string.CompareTo, which is culture-sensitive.
            return externalIDs;
        }

        /// <summary>
        /// Disposes the popup's content control once the popup closes.
        /// </summary>
        private void _mappingPopup_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            PKPopup popup = sender as PKPopup;
            if (popup != null && popup.Content != null)
                popup.Content.Dispose();                
        }


        private void MappingControl_DataChanged(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Caption lookup order: the key specific to this combo, then the shared OldSubitemsMode
        /// key, otherwise the default enum text.
        /// </summary>
        private void cbOldLangAttrsMode_Format(object sender, ListControlConvertEventArgs e)
        {
            if (e.Value is OldSubitemsModeEnum)
            {
                OldSubitemsModeEnum item = (OldSubitemsModeEnum)e.Value;
                string text = getText("OldLangAttrsMode." + item.ToString());
                if ( string.IsNullOrEmpty(text) )
                    text = getText("OldSubitemsMode." + item.ToString());                    
                if (!string.IsNullOrEmpty(text)) e.Value = text;
            }
        }

        private void cbOldPropertiesMode_Format(object sender, ListControlConvertEventArgs e)
        {
            if (e.Value is OldSubitemsModeEnum)
            {
                OldSubitemsModeEnum item = (OldSubitemsModeEnum)e.Value;
                string text = getText("OldPropertiesMode." + item.ToString());
                if (string.IsNullOrEmpty(text))
                    text = getText("OldSubitemsMode." + item.ToString());
                if (!string.IsNullOrEmpty(text)) e.Value = text;
            }
        }

        private void cbOldStoreroomStatesMode_Format(object sender, ListControlConvertEventArgs e)
        {
            if (e.Value is OldSubitemsModeEnum)
            {
                OldSubitemsModeEnum item = (OldSubitemsModeEnum)e.Value;
                string text = getText("OldStoreroomStatesMode." + item.ToString());
                if (string.IsNullOrEmpty(text))
                    text = getText("OldSubitemsMode." + item.ToString());
                if (!string.IsNullOrEmpty(text)) e.Value = text;
            }
        }

        /// <summary>
        /// Returns null when no language manager exists; callers treat null or empty as "no
        /// translation".
        /// </summary>
        private string getText(string key)
        {
            if (InstanceInfo.Infrastructure.LanguageManager != null)
            {
                return InstanceInfo.Infrastructure.LanguageManager.GetString(this, "ExchangesTable", key);
            }

            return null;
        }

        /// <summary>
        /// Same lookup order as the other mode combos, using the "OldSPricesMode." prefix as
        /// written.
        /// </summary>
        private void cbOldPricesMode_Format(object sender, ListControlConvertEventArgs e)
        {
            if (e.Value is OldSubitemsModeEnum)
            {
                OldSubitemsModeEnum item = (OldSubitemsModeEnum)e.Value;
                string text = getText("OldSPricesMode." + item.ToString());
                if (string.IsNullOrEmpty(text))
                    text = getText("OldSubitemsMode." + item.ToString());
                if (!string.IsNullOrEmpty(text)) e.Value = text;
            }
        }

        /// <summary>
        /// No fallback key here; whatever the lookup returns becomes the displayed value.
        /// </summary>
        private void cbImportType_Format(object sender, ListControlConvertEventArgs e)
        {
            if (e.Value is ImportTypeEnum)
            {
                ImportTypeEnum item = (ImportTypeEnum)e.Value;
                e.Value = getText("ImportType." + item.ToString());
            }
        }

        private void cbOldLangAttrsMode_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Counts are recomputed each time the menu opens, so mappings edited since the last
        /// opening are shown.
        /// </summary>
        private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {
            showMappingCounts();
        }

        private void btnShowDetail_Click(object sender, EventArgs e)
        {
            showDetail(!_detailVisible);
        }

        /// <summary>
        /// Collapsed, the panel ends 4 px below the detail button (53+34+4=91 with designer sizes).
        /// Expanded, it ends 4 px below the missing-keys checkbox, wherever LoadConfig placed it.
        /// </summary>
        private void showDetail(bool value)
        {
            _detailVisible = value;
            if (!value)
            {
                panelCommonSetting.Height = btnShowDetail.Bottom + 4;
                btnShowDetail.Text = getText("btnShowDetail.Show");
                btnShowDetail.Image = Properties.Resources.arrow_down_8x8;
                btnShowDetail.BackColor = SystemColors.ButtonFace;
            }
            else
            {
                panelCommonSetting.Height = chkAllowMissingKeys.Bottom + 4;
                btnShowDetail.Text = getText("btnShowDetail.Hide");
                btnShowDetail.Image = Properties.Resources.arrow_up_8x8;
                btnShowDetail.BackColor = SystemColors.ButtonHighlight;
            }
        }

        /// <summary>
        /// Zobrazit nabidku pro mapovani chybejicich ciselniku
        /// </summary>
        private void btnMappingOfMissing_Click(object sender, EventArgs e)
        {
            // Limits the menu to codebooks missing from the file before showing it below the
            // button.
            hideItemsForExistingCodebooks();
            contextMenuStrip1.Show(btnMappingOfMissing, new Point(0, btnMappingOfMissing.Height));
        }

        /// <summary>
        /// Labels each menu item as "mapped/available"; for example, 3 stored mappings over 5
        /// source items gives "3/5". For types without a codebook, the product XML is scanned again
        /// for each item every time the menu opens.
        /// </summary>
        private void showMappingCounts()
        {
            XmlDocument doc = _Data.XmlDocument;
            foreach (ToolStripItem item in contextMenuStrip1.Items)
            {
                if (item is PKToolStripMenuItem)
                {
                    PKToolStripMenuItem titem = item as PKToolStripMenuItem;
                    ISObjectTypeEnum isObjectType = (ISObjectTypeEnum)titem.Tag;
                    List<IDName> externalItems;
                    DatasetInXML codebook = _Data.AllMainCodebooks.Find(dataset => dataset.ISObjectType == isObjectType);
                    if (codebook != null)
                        externalItems = codebook.Items;
                    else
                    {
                        externalItems = loadExternalIDs(isObjectType, doc);
                    }

                    int mappingCount = 0;
                    if (_Data.Mappings.TryGetValue(isObjectType, out ISObjectMappingList mappings))
                    {
                        mappingCount = mappings.Count;
                    }
                    titem.AddText = $"{mappingCount}/{externalItems.Count}";
                }
            }
        }

        /// <summary>
        /// Only menu items are made visible; other strip items are left as they are.
        /// </summary>
        private void showAllItems(ToolStripItemCollection items)
        {
            foreach (ToolStripItem item in items)
            {
                if (item is ToolStripMenuItem)
                {
                    ToolStripMenuItem titem = item as ToolStripMenuItem;
                    titem.Visible = true;
                }
            }
        }

        /// <summary>
        /// Makes all items visible, then hides those whose type has a codebook in the file, so only
        /// codebooks missing from the file stay visible.
        /// </summary>
        private void hideItemsForExistingCodebooks()
        {
            showAllItems(contextMenuStrip1.Items);
            foreach (ToolStripItem item in contextMenuStrip1.Items)
            {
                ISObjectTypeEnum isType = (ISObjectTypeEnum)item.Tag;
                bool visible = !(_Data.AllMainCodebooks.Exists(codebook => codebook.ISObjectType == isType));
                item.Visible = visible;
            }

        }
    }
}
