/*
 * Shows and edits the product XML feed settings held in the shared infrastructure's
 * XmlFeedSettings. The constructor caches the language manager and settings, adds a data-exchange
 * strip to the toolbar and starts with saving disabled. LoadSettings copies stored strings and
 * flags into checkboxes, radio buttons and combo indexes, with eventsDisabled set so that this
 * filling does not enable the save button through SettingsOnTabChanged. The same guard wraps the
 * refresh of shop registration fields whenever the infrastructure reports changed shop info. A
 * change log for the settings section is read asynchronously and opened in a popup from the
 * history icon.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;
using Quaretix.InShop.Designer.Languages;
using Quaretix.InShop.Misc.General;
using System.Linq;
using System.ComponentModel;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.Codebooks.ChangeLogging;
using DataTransfer.testinshop20;
using System.Drawing;
using System.Threading.Tasks;

namespace Quaretix.InShop.Designer.Modules.XMLFeedsModule
{
    public partial class ModuleControl : UserControl
    {
        /// <summary>
        /// Builds the screen in a fixed order: cache shared services, let the designer create
        /// controls, work out read-only access, attach the exchange strip, refresh texts, then
        /// subscribe to shop-info changes.
        /// </summary>
        public ModuleControl()
        {
            // Both fields are set before InitializeComponent, so they are in place when UpdateGUI
            // runs later in this constructor.
            _LanguageManager = InstanceInfo.Infrastructure.LanguageManager;
            _XmlFeedSettings = InstanceInfo.Infrastructure.BusinessCore.XmlFeedSettings;

            InitializeComponent();

            // ReadOnly becomes true when the access check for this combined right string fails.
            this.ReadOnly = !InstanceInfo.Infrastructure.IsAccessGranted("MANAGER.SETTING.CHANGE|MANAGER.MARKETING.CHANGE");

            //exchange toolstrip
            DataExchangeStrip dataExchange = new DataExchangeStrip();
            // The exchange strip lives inside toolStrip1 next to the save button.
            this.toolStrip1.Items.Add(dataExchange);
            DataExchangeStrip.SyncStructure structure;

            structure = new DataExchangeStrip.SyncStructure();
            // BeforeAction is subscribed before LoadStrips runs, so the handler is attached before
            // the strip is set up.
            dataExchange.BeforeAction += new EventHandler(BeforeAction);

            // Full download, full upload and upload of changes are enabled, while downloading
            // changes and sync stay off, under the sync type WEBCONFIG.
            structure.DownloadAll = true;
            structure.SyncType = "WEBCONFIG";
            structure.UploadAll = true;
            structure.UploadChanges = true;
            structure.DownloadChanges = false;
            structure.SyncEnabled = false;
            // LoadStrips reads this infrastructure, so it must be assigned first.
            dataExchange.Infrastructure = InstanceInfo.Infrastructure;
            dataExchange.LoadStrips(structure);
            //exchange end

            UpdateGUI();

            // Saving starts disabled, and only SettingsOnTabChanged enables it once the user edits
            // something.
            btnSaveChanges.Enabled = false;
            // Keeps the registration URLs in step with shop info after the screen has been built.
            InstanceInfo.Infrastructure.OnShopInfoChanged += Infrastructure_OnShopInfoChanged;
        }

        #region change log

        /// <summary>
        /// Last log handed to showChangeLog, and the list a click on the history icon displays,
        /// which may be null or empty.
        /// </summary>
        private List<BusinessLayer.IChangeLogItem> _ChangeLog;
        /// <summary>
        /// Created on the first click and reused for every later popup.
        /// </summary>
        private ChangeLogFormatter _ChangeLogFormatter;

        /// <summary>
        /// async void, so LoadSettings continues at the first await, and its finally block resets
        /// eventsDisabled before the log arrives. When the section is null nothing is read and the
        /// icon keeps its current visibility.
        /// </summary>
        private async void startLoadChangesLog()
        {
            var section = InstanceInfo.Infrastructure.BusinessCore.XmlFeedSettings.Section;
            if (section != null)
            {
                var log = await loadChangesLogAsync(section);
                showChangeLog(log);
            }
        }

        /// <summary>
        /// Reads the log through the ISObjectBase interface of the settings section.
        /// </summary>
        private async Task<List<BusinessLayer.IChangeLogItem>> loadChangesLogAsync(BusinessLayer.GlobalSettSection section)
        {
            return await ((BusinessLayer.ISObjectBase)section).ReadChangesLogAsync();
        }
        /// <summary>
        /// shows iconLog if changeLog is not empty
        /// </summary>
        private void showChangeLog(List<BusinessLayer.IChangeLogItem> log)
        {
            // The icon shows only for a non-null list with at least one entry, so an empty log
            // hides it.
            bool isLogVisible = false;
            _ChangeLog = log;
            isLogVisible = log != null && log.Count > 0;
            //change log can be filled in task, this is needed for thread safe Visible change
            if (pbHistory.InvokeRequired) pbHistory.Invoke(new Action<bool>(setHistoryVisible), isLogVisible);
            else setHistoryVisible(isLogVisible);
        }

        /// <summary>
        /// Visibility setter usable as an Invoke target from any thread.
        /// </summary>
        private void setHistoryVisible(bool visible)
        {
            pbHistory.Visible = visible;
        }

        /// <summary>
        /// very main change log click -> show popup
        /// </summary>
        private void pbHistory_Click(object sender, EventArgs e)
        {
            // Clicking the icon while the popup is open closes the popup first, and that click
            // then reaches this handler; with a 200 ms window after the recorded close time, the
            // popup does not reopen at once.
            if ((DateTime.Now - _changeLogCloseTime).TotalMilliseconds < 200) return; //dont allow change log to reappear after close

            // With no log loaded yet, a click does nothing.
            if (_ChangeLog != null)
            {
                // One designer-created changeLogControl1 is reconfigured and wrapped in a new
                // popup on each click.
                changeLogControl1.Infrastructure = InstanceInfo.Infrastructure;
                changeLogControl1.LanguageVisible = false;
                changeLogControl1.Log = _ChangeLog;
                if (_ChangeLogFormatter == null)
                    _ChangeLogFormatter = new ChangeLogFormatter(this._LanguageManager);

                changeLogControl1.MessageFormatter = _ChangeLogFormatter;

                PKPopup popup = new PKPopup(changeLogControl1);
                popup.Resizable = true;
                // Records the close time that the 200 ms guard above compares against.
                popup.Closed += new ToolStripDropDownClosedEventHandler(Popup_Closed);
                // Anchored to the icon's parent rather than to the icon.
                popup.Show(pbHistory.Parent);
            }
        }
        /// <summary>
        /// gets called when change log popup closes, now we can get current close time for user filter
        /// </summary>
        private void Popup_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            // Records the moment of closing for the click guard in pbHistory_Click.
            _changeLogCloseTime = DateTime.Now; //for clicking on iconLog that is on beginning of popup to show popup again
            var p = sender as PKPopup;
            if (p != null)
            {
            }
        }
        /// <summary>
        /// Starts at construction time, so clicks within 200 ms of creating the control are ignored
        /// too.
        /// </summary>
        private DateTime _changeLogCloseTime = DateTime.Now;
        #endregion

        #region Common

        /// <summary>
        /// Eleven names split on ';', mixing control-property paths such as infoPanel1.Width with
        /// the four Registered* properties below.
        /// </summary>
        private string[] _SaveProperties = "infoPanel1.Visible;infoPanel2.Visible;infoPanel3.Visible;infoPanel4.Visible;infoPanel1.Width;leIC.Text;leShopName.Text;RegisteredFeedUrl;RegisteredShopUrl;RegisteredIC;RegisteredShopName".Split(';');

        /// <summary>
        /// Setting a new manager refreshes the displayed texts at once through UpdateGUI.
        /// </summary>
        public LanguageManager LanguageManager
        {
            get { return _LanguageManager; }
            set
            {
                _LanguageManager = value;
                UpdateGUI();
            }
        }

        private LanguageManager _LanguageManager;
        private BusinessLayer.XmlFeedSettings _XmlFeedSettings;
        /// <summary>
        /// Checkbox name prefixes: LoadSettings strips the prefix and treats the rest of the name
        /// as a stored flag, so renaming a checkbox changes which flag it stands for.
        /// </summary>
        public const string CHB_SEZNAM_PAY_CLICK_PREFIX = "chbSeznamCzPayClick";
        public const string CHB_SEZNAM_PAY_SHOW_FIRMY = "chbSeznamCzShowFirmy";
        public const string CHB_GOOGLE_ADWORDS_ENABLED = "chbAdwordsEnabled";

        private string RegisteredFeedUrl { get; set; }
        private string RegisteredShopUrl { get; set; }
        private string RegisteredIC { get; set; }
        private string RegisteredShopName { get; set; }

        private string _checkedXmlFeedUrl;
        private bool? _checkedXmlFeedUrlExists;
        private bool? _checkedDomainExists;
        private DateTime _lastXmlFeedCheck = DateTime.MinValue;

        /// <summary>
        /// Plain flag set by the constructor from the access check.
        /// </summary>
        public bool ReadOnly { get; set; }
        #endregion

        #region Data
        /// <summary>
        /// Turns "KEY=Display text" items into (key, text) pairs, taking parts 0 and 1 of
        /// StaticFunctions.SplitNameValue.
        /// </summary>
        private static List<Tuple<string, string>> toTupleList(string[] items)
        {
            List<Tuple<string, string>> result = new List<Tuple<string, string>>();
            foreach (var item in items)
            {
                var splitted = StaticFunctions.SplitNameValue(item);
                Tuple<string, string> t = new Tuple<string, string>(splitted[0], splitted[1]);
                result.Add(t);
            }
            return result;
        }

        /// <summary>
        /// Delivery codes with display texts for the ZboziczDeliveries list; a display text such as
        /// "WE|DO HOME" may contain '|' because items are split only on ';'.
        /// </summary>
        private List<Tuple<string, string>> ZboziczDeliveries = toTupleList("CESKA_POSTA_NA_POSTU=Česká pošta (Na poštu);CESKA_POSTA_BALIKOVNA=Česká pošta (Balíkovna);DPD_PICKUP=DPD Pickup;GEIS_POINT=Geis Point;GLS_PARCELSHOP=GLS Parcelshop;PPL_PARCELSHOP=PPL ParcelShop;ULOZENKA=Uloženka;ZASILKOVNA=Zásilkovna;VLASTNI_VYDEJNI_MISTA=Vlastní místa;CESKA_POSTA=Česká pošta;DPD=DPD;DHL=DHL;DSV=DSV;FOFR=FOFR;GEBRUDER_WEISS=Gebrüder Weiss;GEIS=Geis;GLS=GLS;HDS=HDS;INTIME=InTime;MESSENGER=MESSENGER;PPL=PPL;TNT=TNT;TOPTRANS=TOPTRANS;UPS=UPS;FEDEX=FedEx;RABEN_LOGISTICS=Raben Logistics;RHENUS=RHENUS;VLASTNI_PREPRAVA=Vlastní přeprava;WEDO_ULOZENKA=WE|DO Uloženka;WEDO_HOME=WE|DO HOME;ZASILKOVNA_NA_ADRESU=Zásilkovna (na adresu)".Split(';'));
        private List<Tuple<string, string>> HeurekaczDeliveries = toTupleList("CESKA_POSTA=Česká pošta - Balík do ruky;CESKA_POSTA_DOPORUCENA_ZASILKA=Česká pošta - Doporučená zásilka;CSAD_LOGISTIK_OSTRAVA=ČSAD Logistik Ostrava;ULOZENKA=Uloženka;ZASILKOVNA=Zásilkovna;ZASILKOVNA_NA_ADRESU=Zásilkovna na adresu;DPD_PICKUP=DPD Pickup;DPD=DPD (ne Parcelshop);DPD_PARCELSHOP=DPD Parcelshop;DPD_BOX=DPD Box;DHL=DHL;DSV=DSV;FOFR=FOFR;GEBRUDER_WEISS=Gebrüder Weiss;GEIS=Geis (ne výdejní místa);GLS=GLS;GLS_PARCELSHOP=GLS ParcelShop;GLS_PARCELBOX=GLS Parcelbox;HDS=HDS;PPL=PPL;PPL_PARCELSHOP=PPL Parcelshop;PPL_PARCELBOX=PPL Parcelbox;SEEGMULLER=Seegmuller;TNT=TNT;TOPTRANS=TOPTRANS;UPS=UPS;FEDEX=FedEx;RABEN_LOGISTICS=Raben Logistics;BALIKOVNA_DEPOTAPI=Balíkovna ČP;BALIKOVNA_NA_ADRESU=Balíkovna na adresu;BALIKOVNA_BOX=Balíkovna-BOX;Z_BOX=Z-Box;ALZABOX=AlzaBox;ONE_COURIER=One Courier;ONE_POINT=One Point;RHENUS_LOGISTICS=Rhenus Logistics;MESSENGER=MESSENGER;QDL=QDL;UPS_ACCESS_POINT=UPS_Access Point;ONLINE=Online doručení;VLASTNI_PREPRAVA=Vlastní přeprava".Split(';'));
        /// <summary>
        /// Delivery codes kept apart from the current list in HeurekaczDeliveries.
        /// </summary>
        private List<Tuple<string, string>> HeurekaczDeprecateDeliveries = toTupleList("CESKA_POSTA_NAPOSTU_DEPOTAPI=Česká pošta - Balík na poštu;INTIME=InTime;".Split(';'));
        /// <summary>
        /// A single pair linking the code CESKA_POSTA_NA_POSTU to CESKA_POSTA_NAPOSTU_DEPOTAPI,
        /// which appears in the deprecated list.
        /// </summary>
        private List<Tuple<string, string>> HeurekaczAlternatives = toTupleList("CESKA_POSTA_NA_POSTU=CESKA_POSTA_NAPOSTU_DEPOTAPI".Split(';'));

        /// <summary>
        /// True while code fills controls, so that change notifications do not enable the save
        /// button.
        /// </summary>
        private bool eventsDisabled = false;
        /// <summary>
        /// Copies every stored setting into the controls; the finally block clears eventsDisabled
        /// even when a setting fails to parse.
        /// </summary>
        public void LoadSettings()
        {
            eventsDisabled = true;
            try
            {
                LoadUserSettings();

                tbMainDomain.Text = _XmlFeedSettings.MainDomain;

                chbHidden.Checked = _XmlFeedSettings.IncludeHidden;
                chbNullPrice.Checked = _XmlFeedSettings.IncludeNullPrice;
                chbPreparing.Checked = _XmlFeedSettings.IncludePreparing;
                chbSaleForbidden.Checked = _XmlFeedSettings.IncludeSaleForbidden;

                showTitleProperty();
                showDescriptionProperty();
                showTitleCategoryProperty();
                showParametersMinPriority();

                var ili = BusinessLayer.XmlFeedSettings.EnumLevelInclude.Never;
                // The stored text is upper-cased and parsed into EnumLevelInclude; any text that
                // is not an enum name falls back to Never.
                if (Enum.IsDefined(typeof(BusinessLayer.XmlFeedSettings.EnumLevelInclude), _XmlFeedSettings.IncludeDepartmentCategory.ToUpper())) ili = (BusinessLayer.XmlFeedSettings.EnumLevelInclude)Enum.Parse(typeof(BusinessLayer.XmlFeedSettings.EnumLevelInclude), _XmlFeedSettings.IncludeDepartmentCategory.ToUpper());
                showLevelInclude(ili, chbIncludeDepartment, comboIncludeDepartment);
                ili = BusinessLayer.XmlFeedSettings.EnumLevelInclude.Never;
                if (Enum.IsDefined(typeof(BusinessLayer.XmlFeedSettings.EnumLevelInclude), _XmlFeedSettings.IncludeCategorization.ToUpper())) ili = (BusinessLayer.XmlFeedSettings.EnumLevelInclude)Enum.Parse(typeof(BusinessLayer.XmlFeedSettings.EnumLevelInclude), _XmlFeedSettings.IncludeCategorization.ToUpper());
                showLevelInclude(ili, chbIncludeCategorization, comboIncludeCategorization);
                chbIncludeRootCategory.Checked = _XmlFeedSettings.IncludeRootCategoryText;

                showZboziczPayClickEnabled();
                // The character after the six letters of "Number" is a digit, and subtracting 48
                // ('0') gives the combo index: "Number3"[6] is '3', 51 - 48 = 3. Any other text
                // selects index 0.
                if (_XmlFeedSettings.ZboziczPayClickValue.Contains("Number"))
                    cbSeznamCzMaxPayValue.SelectedIndex = (_XmlFeedSettings.ZboziczPayClickValue[6] - 48);
                else
                    cbSeznamCzMaxPayValue.SelectedIndex = 0;


                // Comma-separated flag names; each ShowFirmy checkbox is checked when its name,
                // minus the prefix, is in this list, so chbSeznamCzShowFirmyNew is tested as
                // "New".
                string[] selectedFirmy = _XmlFeedSettings.ZboziczShowOnFirmyCz.Split(new char[] { ',' });
                foreach (var control in gbSeznamCzShowFirmy.Controls)
                {
                    // Compares the exact type name, so only direct children whose runtime type is
                    // named CheckBox are considered.
                    if (control.GetType().Name == "CheckBox")
                    {
                        var chb = (CheckBox)control;
                        if (chb.Name.Contains(CHB_SEZNAM_PAY_SHOW_FIRMY))
                            chb.Checked = isInArray(selectedFirmy, chb.Name.Replace(CHB_SEZNAM_PAY_SHOW_FIRMY, string.Empty));
                    }
                }

                chbSeznamCzParamsGenerate.Checked = _XmlFeedSettings.ZboziczParametersEnabled;
                chkSeznamczDeliveriesEnabled.Checked = _XmlFeedSettings.ZboziczDeliveriesEnabled;
                chkHeurekaczDeliveriesEnabled.Checked = _XmlFeedSettings.HeurekaczDeliveriesEnabled;
                chbHeurekaCzParamsGenerate.Checked = _XmlFeedSettings.HeurekaczParametersEnabled;
                // Same digit decoding as the Zbozi pay-click value: "Number2" selects index 2.
                if (_XmlFeedSettings.HeurekaczPayClickValue.Contains("Number"))
                    cbHeurekaCzMaxPayValue.SelectedIndex = (_XmlFeedSettings.HeurekaczPayClickValue[6] - 48);
                else
                    cbHeurekaCzMaxPayValue.SelectedIndex = 0;
                // Digit after "Text" is the index: "Text3"[4] is '3', giving index 3.
                if (_XmlFeedSettings.HeurekaczVideoURL.Contains("Text"))
                    cbHeurekaCzVideoURL.SelectedIndex = (_XmlFeedSettings.HeurekaczVideoURL[4] - 48);
                else
                    cbHeurekaCzVideoURL.SelectedIndex = 0;

                showGoogleAdwordsEnabled();

                // Text entries are shifted by one because index 1 means keywords: "Text2" gives 2
                // + 1 = 3, "keywords" in any case gives 1, anything else gives 0.
                if (_XmlFeedSettings.GoogleAdwordsLabels.Contains("Text"))
                    cbAddWordsLabels.SelectedIndex = (_XmlFeedSettings.GoogleAdwordsLabels[4] - 48) + 1;
                else
                    switch (_XmlFeedSettings.GoogleAdwordsLabels.ToLower())
                    {
                        case "keywords":
                            cbAddWordsLabels.SelectedIndex = 1;
                            break;
                        default:
                            cbAddWordsLabels.SelectedIndex = 0;
                            break;
                    }


                // Text entries are shifted by two after the two category options: "Text1" gives 1
                // + 2 = 3, firstlevelcategory 1, lastlevelcategory 2, anything else 0.
                if (_XmlFeedSettings.GoogleAdwordsGrouping.Contains("Text"))
                    cbAdwordsGrouping.SelectedIndex = (_XmlFeedSettings.GoogleAdwordsGrouping[4] - 48) + 2;
                else
                    switch (_XmlFeedSettings.GoogleAdwordsGrouping.ToLower())
                    {
                        case "firstlevelcategory":
                            cbAdwordsGrouping.SelectedIndex = 1;
                            break;
                        case "lastlevelcategory":
                            cbAdwordsGrouping.SelectedIndex = 2;
                            break;
                        default:
                            cbAdwordsGrouping.SelectedIndex = 0;
                            break;
                    }

                ShowZboziCZRegData();
                // Started last, and not awaited, so the icon may appear after this method has
                // returned.
                startLoadChangesLog();

            }
            finally
            {
                eventsDisabled = false;
            }
        }

        #region zboziCzData
        /// <summary>
        /// Refreshes registration fields under the same guard as LoadSettings, so this refresh does
        /// not enable saving.
        /// </summary>
        private void Infrastructure_OnShopInfoChanged(object sender, EventArgs e)
        {
            eventsDisabled = true;
            try
            {
                ShowZboziCZRegData();
            }
            finally
            {
                eventsDisabled = false;
            }
        }

        /// <summary>
        /// Without a domain name both URL fields are cleared; in either case the registration
        /// status is refreshed afterwards.
        /// </summary>
        private void ShowZboziCZRegData()
        {
            if (!string.IsNullOrEmpty(InstanceInfo.Infrastructure.ShopInfo.DomainName))
            {
                string shopUrl = InstanceInfo.Infrastructure.ShopInfo.getUrl("/");
                leShopUrl.Text = shopUrl;
                // The feed address is built from the shop URL and the fixed path
                // robots/ZboziCZProducts.xml.
                string xmlFeedUrl = InstanceInfo.Infrastructure.ShopInfo.getShopUrl("robots/ZboziCZProducts.xml");
                leXmlFeedUrl.Text = xmlFeedUrl;
            }
            else
            {
                leShopUrl.Text = string.Empty;
                leXmlFeedUrl.Text = string.Empty;
            }

            ShowRegZboziCZStatus();
        }

        /// <summary>
        /// A stored value of "all", in any case, selects the all-products radio button and disables
        /// the flag panel; any other value is read as a comma-separated flag list matched against
        /// checkbox name suffixes.
        /// </summary>
        private void showZboziczPayClickEnabled()
        {
            if (_XmlFeedSettings.ZboziczPayClickEnabled.ToLower() == "all")
            {
                rbSeznamCzPayClickAll.Checked = true;
                pnFlagsForSeznamCzPayClick.Enabled = false;
            }
            else
            {
                pnFlagsForSeznamCzPayClick.Enabled = true;
                rbSeznamCzPayClickByFlag.Checked = true;
                string[] selectedFlags = _XmlFeedSettings.ZboziczPayClickEnabled.Split(new char[] { ',' });
                foreach (var control in pnFlagsForSeznamCzPayClick.Controls)
                {
                    if (control.GetType().Name == "CheckBox")
                    {
                        var chb = (CheckBox)control;
                        if (chb.Name.Contains(CHB_SEZNAM_PAY_CLICK_PREFIX))
                            chb.Checked = isInArray(selectedFlags, chb.Name.Replace(CHB_SEZNAM_PAY_CLICK_PREFIX, string.Empty));
                    }
                }
            }
            setupSeznamCzPayClickControls();
        }

        /// <summary>
        /// Same scheme as the Zbozi pay-click setting: "all" disables pnAdwordsEnabledPanel,
        /// otherwise flags are matched against checkbox names after removing
        /// CHB_GOOGLE_ADWORDS_ENABLED.
        /// </summary>
        private void showGoogleAdwordsEnabled()
        {
            if (_XmlFeedSettings.GoogleAdwordsEnabled.ToLower() == "all")
            {
                rbAdwordsAll.Checked = true;
                pnAdwordsEnabledPanel.Enabled = false;
            }
            else
            {
                pnAdwordsEnabledPanel.Enabled = true;
                rbAdwordsFlags.Checked = true;
                string[] selectedFlags = _XmlFeedSettings.GoogleAdwordsEnabled.Split(new char[] { ',' });
                foreach (var control in pnAdwordsEnabledPanel.Controls)
                {
                    if (control.GetType().Name == "CheckBox")
                    {
                        var chb = (CheckBox)control;
                        if (chb.Name.Contains(CHB_GOOGLE_ADWORDS_ENABLED))
                            chb.Checked = isInArray(selectedFlags, chb.Name.Replace(CHB_GOOGLE_ADWORDS_ENABLED, string.Empty));
                    }
                }
            }
            setupGoogleAdwordsEnabledControls();
        }
        #endregion

        #region TabSwitch
        public void ShowSettingsTab(int tabID)
        {
        }

        /// <summary>
        /// Ignored while controls are being filled by code, so only user edits make the screen
        /// savable.
        /// </summary>
        public void SettingsOnTabChanged()
        {
            if (eventsDisabled) return;
            btnSaveChanges.Enabled = true;
        }

        /// <summary>
        /// Turns saving off again, with no check of eventsDisabled.
        /// </summary>
        public void SettingsOnTabNotChanged()
        {
            btnSaveChanges.Enabled = false;
        }
        #endregion
        #endregion

        #region Controls
        private IContainer components = null;
        private Panel panel1;
        private Panel panel2;
        private ToolStrip toolStrip1;
        private AVThickPanel tpMain;
        /// <summary>
        /// Enabled only through SettingsOnTabChanged and disabled by the constructor and
        /// SettingsOnTabNotChanged.
        /// </summary>
        private ToolStripButton btnSaveChanges;
        private TabControl tcXMLFeeds;
        private TabPage tpGeneral;
        private TabPage tbZBOZICZ;
        private AVGradientPanel gbSelectToPresnt;
        private CheckBox chbNullPrice;
        private CheckBox chbPreparing;
        private CheckBox chbSaleForbidden;
        private CheckBox chbHidden;
        private CheckBox chbIncludeRootCategory;
        private AVGradientPanel gbDescription;
        private RadioButton rbDescription2UserText;
        private RadioButton rbDescription2MetaDesc;
        private RadioButton rbDescription2EnhancedDesc;
        private RadioButton rbDescription2Description;
        private AVGradientPanel gbName;
        private RadioButton rbName2Caption;
        private RadioButton rbName2UserText;
        private RadioButton rbName2Name;
        private Panel pnZboziCZ;
        private RadioButton rbCategory2UserText;
        private RadioButton rbCategory2MetaTitle;
        /// <summary>
        /// Cleared or set by LoadSettings from the digit after "Number"; its item order must match
        /// those digits.
        /// </summary>
        private RadioButton rbCategory2Name;
        private AVGradientPanel gbSeznamCzPayClick;
        private Label lbSeznamCzMaxPayValue;
        /// <summary>
        /// The part of each name after chbSeznamCzPayClick is the flag stored in
        /// ZboziczPayClickEnabled.
        /// </summary>
        private CheckBox chbSeznamCzPayClickSign1;
        private CheckBox chbSeznamCzPayClickNew;
        private CheckBox chbSeznamCzPayClickOnStore;
        private CheckBox chbSeznamCzPayClickSale;
        private CheckBox chbSeznamCzPayClickPreparing;
        private CheckBox chbSeznamCzPayClickTip;
        private CheckBox chbSeznamCzPayClickAction;
        private ComboBox cbSeznamCzMaxPayValue;
        /// <summary>
        /// Direct CheckBox children named with chbSeznamCzShowFirmy are scanned by LoadSettings.
        /// </summary>
        private AVGradientPanel gbSeznamCzShowFirmy;
        private CheckBox chbSeznamCzShowFirmyNew;
        private CheckBox chbSeznamCzShowFirmyOnStore;
        private CheckBox chbSeznamCzShowFirmySale;
        private CheckBox chbSeznamCzShowFirmyPreparing;
        private CheckBox chbSeznamCzShowFirmyTip;
        private CheckBox chbSeznamCzShowFirmyAction;
        private CheckBox chbSeznamCzShowFirmySign1;
        private ComboBox cbCategory2userTextNum;
        private ComboBox cbName2userTextNum;
        private ComboBox cbDescription2userTextNum;
        private CheckBox chbSeznamCzPayClickSign3;
        private CheckBox chbSeznamCzPayClickSign2;
        private CheckBox chbSeznamCzShowFirmySign3;
        private CheckBox chbSeznamCzShowFirmySign2;
        private CheckBox chbSeznamCzParamsGenerate;
        private CheckBox chbHeurekaCzParamsGenerate;
        private ComboBox cbHeurekaCzMaxPayValue;
        private Label lbMaxClickValue;
        private ComboBox cbHeurekaCzVideoURL;
        private Label lbVideoURL;
        private InfoPanel infoPanel1;
        private CheckBox chbDescriptionTrim512;
        private TabPage tbHEUREKA;
        private ToolTip toolTip1;
        private AVGradientPanel gbCategorySettings;
        private PictureBox hlpDescription;
        private PictureBox hlpCategory;
        private PictureBox hlpSelectToPresnt;
        private PictureBox hlpName;
        private PictureBox hlpSeznamCzParamsGenerate;
        private PictureBox hlpSeznamCzShowFirmy;
        private PictureBox hlpSeznamCzPayClick;
        private PictureBox hlpHeurekaCzParamsGenerate;
        private PictureBox hlpSeznamCzPayClickValue;
        private PictureBox hlpHeurekaCzVideoURL;
        private PictureBox hlpHeurekaCzPayClickValue;
        private Panel pnTopSeparator;
        private Panel pnlDescription;
        private Label lblTabDesc;
        private PictureBox pbImage;
        private Label lblSelectToPresent;
        private Label lblName;
        private Label lblUseAsCategoryName;
        private ComboBox comboIncludeCategorization;
        private CheckBox chbIncludeCategorization;
        private ComboBox comboIncludeDepartment;
        private CheckBox chbIncludeDepartment;
        private Label lblIncludeInPath;
        private Label label2;
        private AVGradientPanel gpSelectToPresentTitle;
        private AVGradientPanel gpNameTitle;
        private AVGradientPanel gpDescriptionTitle;
        private AVGradientPanel gpCategorySettingsTitle;
        private Label lblSubtitle;
        private InfoPanel infoPanel2;
        private InfoPanel infoPanel3;
        private AVGradientPanel gpSeznamCzPayClickTitle;
        private RadioButton rbSeznamCzPayClickByFlag;
        private RadioButton rbSeznamCzPayClickAll;
        /// <summary>
        /// Disabled whenever the pay-click setting is "all"; its CheckBox children are matched by
        /// name.
        /// </summary>
        private Panel pnFlagsForSeznamCzPayClick;
        private Label lbSeznamCzShowFirmy;
        private AVGradientPanel gpSeznamCzShowFirmyTitle;
        private Panel pnGeneral;
        private Splitter splitter1;
        private TabPage tbGOOGLE;
        private InfoPanel infoPanel4;
        private AVGradientPanel pnGoogleNakupy;
        private PictureBox hlpAdwordsLabels;
        /// <summary>
        /// Index 0 is the default, 1 keywords, and higher indexes come from the stored Text digit.
        /// </summary>
        private ComboBox cbAddWordsLabels;
        private Label lAdwordsLabels;
        private RadioButton rbAdwordsFlags;
        private RadioButton rbAdwordsAll;
        /// <summary>
        /// Holds the flag checkboxes for the Google setting; disabled when that setting is "all".
        /// </summary>
        private Panel pnAdwordsEnabledPanel;
        private CheckBox chbAdwordsEnabledSign1;
        private CheckBox chbAdwordsEnabledAction;
        private CheckBox chbAdwordsEnabledSign3;
        private CheckBox chbAdwordsEnabledTip;
        private CheckBox chbAdwordsEnabledSign2;
        private CheckBox chbAdwordsEnabledPreparing;
        private CheckBox chbAdwordsEnabledSale;
        private CheckBox chbAdwordsEnabledNew;
        private CheckBox chbAdwordsEnabledOnStore;
        private AVGradientPanel gpGoogleAdwordsTitle;
        private PictureBox hlpGoogleAdwords;
        private PictureBox hlpAdwordsGroup;
        /// <summary>
        /// Indexes 0 to 2 are the fixed grouping options, and Text entries are placed above them.
        /// </summary>
        private ComboBox cbAdwordsGrouping;
        private Label lAdwordsGrouping;
        private PictureBox hlpAdwordsEnabled;
        private AVGradientPanel avGradientPanel2;
        private PKNumericUpDown numMinPriority;
        private AVGradientPanel avGradientPanel3;
        private PictureBox hlpParameters;
        private Label label1;
        private RadioButton rbParametersMinPriority;
        private RadioButton rbParametersAll;
        private RadioButton rbDescription2FullEnhDescription;
        private RadioButton rbDescription2FullDescription;
        private AVGradientPanel avGradientPanel4;
        private AVLabeledEdit leIC;
        private AVGradientPanel gpRegZboziczTitle;
        private PictureBox hlpRegZboziCZ;
        private Button btnRegisterZboziCZ;
        private AVLabeledEdit leShopName;
        private PictureBox pictureBox4;
        private PictureBox pictureBox3;
        private AVLabeledEdit leXmlFeedUrl;
        private AVLabeledEdit leShopUrl;
        private Label lblZboziCZRegStatus;
        private PictureBox pbZboziCZRegStatus;
        private PictureBox pictureBox2;
        private CheckBox chkSeznamczDeliveriesEnabled;
        private Button btnSeznamczDeliveriesMapping;
        private PictureBox pictureBox5;
        private CheckBox chkHeurekaczDeliveriesEnabled;
        private Button btnHeurekaczDeliveryMapping;
        private AVGradientPanel avGradientPanel5;
        private TextBox tbMainDomain;
        private Label lblMainDomain;
        private AVGradientPanel avGradientPanel6;
        private PictureBox hlpMainDomain;
        private Panel pnHeurekaCZ;
        /// <summary>
        /// Visible only while the loaded change log has entries; clicking it opens the popup.
        /// </summary>
        private PictureBox pbHistory;
        /// <summary>
        /// Shared by every change-log popup, which each receive the current log and formatter
        /// before showing.
        /// </summary>
        private ChangeLogControl changeLogControl1;
        private ExchangeLogin exchangeLogin1;
        #endregion
    }
}
