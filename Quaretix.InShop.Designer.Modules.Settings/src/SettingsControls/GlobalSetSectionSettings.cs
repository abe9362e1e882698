/*
 * Provides a WinForms settings page that groups the shop-wide price calculation rules, order
 * numbering and temporary product reservations on one tabbed control. The constructor prepares
 * price helpers, applies the user's change permission, localizes and themes every label and fills
 * the fixed combo box lists. The _ShowSettingTab value then drives everything the hosting settings
 * shell asks for: the description text, the header image and which GlobalSettSection supplies the
 * change history. CheckOrderSettings validates the order number elements held in
 * orderNumberConstuctor, showing an error dialog and returning false when a required element is
 * missing.
 */
namespace Quaretix.InShop.Designer.Modules.Settings.SettingsControls
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using Quaretix.InShop.BusinessLayer;
    using Quaretix.InShop.LayoutModule;
    using Quaretix.InShop.Designer.GUI.Dialogs;
    using Quaretix.InShop.Designer.GUI.Components;
    using Quaretix.InShop.Modules;
    using Quaretix.InShop.Modules.PriceModule;

    /// <summary>
    /// Obecná nastavení
    /// </summary>
    [TabID(TabIDs.TabID_Common_CommonSettings)]
    public partial class GlobalSetSectionSettings : UserControl, ISettingsInterface, IReportsChanges
    {
      /// <summary>
      /// Starts false; the DataChanged property exposes it read-only to the host.
      /// </summary>
      bool dataChanged = false;
      /// <summary>
      /// Selects the active settings area; OrderSetting is the default, so Description, Image and
      /// the change-log lookup fall back to order numbering until a caller assigns another tab.
      /// </summary>
      EnumSettingTab _ShowSettingTab = EnumSettingTab.OrderSetting;
      public event DataChangedEventHandler DataChangedEvent;
      public event SaveTextEventHandler SaveTextEvent;
      /// <summary>
      /// Kept false for the whole constructor and set true only after every list has been filled,
      /// so it records whether construction has finished.
      /// </summary>
      bool enableEvents = false;

      #region Declarations

      /// <summary>
      /// Maximální délka masky pro zadání
      /// </summary>
      private const int MAXCHARCOUNT = 30;
      /// <summary>
      /// Ukázka pro číslo objednávky pro nastavení pravidel formátování textu
      /// </summary>
      private const string DOCNUMPREV = "12345";
      /// <summary>
      /// Ukázka pro číslo zákazníka pro nastavení pravidel formátování textu
      /// </summary>
      private const string CUSTNUMPREV = "00142";
      /// <summary>
      /// Ukázka pro datum pro nastavení pravidel formátování textu
      /// </summary>
      private const string DATEFORMPREV = "yyyyMMdd";
      /// <summary>
      /// Aktuální nastavení jak se budou formátovat ceny
      /// </summary>
      GlobalSettSection priceSettings;
      GlobalSettSection orderSettings;
      GlobalSettSection priceAdjustSection;
      Country selectedCountry;
      Discount buyingPriceDiscount;
      Discount recommPriceDiscount;
      Discount minBuyingPriceDiscount;
      bool _orderStatesChanged = false;
      /// <summary>
      /// Maps a string key to its PriceAdjustSetting; starts empty rather than null, so lookups
      /// never need a null check on the dictionary itself.
      /// </summary>
      Dictionary<string, PriceAdjustSetting> _priceAdjustSettingForCurrency = new Dictionary<string, PriceAdjustSetting>();
      private CalcPrice calcPrice;
      private Level level;
      private Role role;
      OrderNumberConstructor orderNumberConstuctor;
      int draggedIndex;
      int lastIndex;
      Hashtable orderNumberSettingsControls;
      OrderStateMappings _orderStates;
      /// <summary>
      /// Defaults to true and is overwritten in the constructor with the result of the
      /// MANAGER.SETTING.CHANGE permission check.
      /// </summary>
      bool _settingChangeGranted = true;
      bool _isPriceAdjustPopup = false;
      bool _isPriceAdjustPopupWhenMouseDown = false;
      LayoutModule layoutModule;
      TagGroups _mailSetting;
      bool _readOnly;
      /// <summary>
      /// Nastavení, jestli může uživatel měnit nastaevní, nebo ne
      /// </summary>
      public bool ReadOnly
      {
        // Reports read-only when either the flag was set or the permission is missing, so setting
        // the property to false cannot unlock a user without change rights.
        get { return _readOnly || !_settingChangeGranted; }
        set
        {
          this._readOnly = value;
          // Only the true case touches the controls; assigning false stores the flag but leaves
          // panels that were already disabled or hidden as they are.
          if (this._readOnly)
          {
            this.pDefaultDPHCountry.Enabled = false;
            this.pMargins.Enabled = false;
            this.pRounding.Enabled = false;
            this.pAmountPrices.Enabled = false;
            this.pActionPrices.Enabled = false;
            this.pnlInternational.Enabled = false;

            // The document numbering panel is disabled while its toolstrip is hidden, so the
            // numbering layout stays visible but cannot be edited.
            this.pDocumentNumber.Enabled = false;
            this.toolStripDocNums.Visible = false;

            this.chkReservationsEnabled.Enabled = false;
            this.toolStripReservations.Visible = false;

            // Order states, preorders and custom fields are hidden outright rather than disabled,
            // unlike the price panels above.
            this.pGeneralSettings.Enabled = false;
            this.pnlOrderStates.Visible = false;
            this.toolStripOrderStates.Visible = false;
            this.pnlPreorders.Visible = false;
            pnlCustomFields.Visible = false;
          }
        }
      }

      private string getSyncType()
      {
        // Returns the same constant on every call; SyncType exposes it to the host.
        return "WEBCONFIG";
      }

      public string SyncType
      {
        get { return getSyncType(); }
      }

      public bool ShowPayRules
      {
        // Only true changes the tab; assigning false leaves _ShowSettingTab untouched, so it never
        // switches away from PayRules.
        set { if (value) _ShowSettingTab = EnumSettingTab.PayRules; }
        get { return _ShowSettingTab == EnumSettingTab.PayRules; }
      }

      public EnumSettingTab ShowSettingTab 
      {
        get { return _ShowSettingTab; }
        set { _ShowSettingTab = value; }
      }
      #endregion // Declarations

      #region Controls
      #endregion // Controls

      #region Constructor
      /// <summary>
      /// Explicitní konstruktor
      /// </summary>
      public GlobalSetSectionSettings()
      {
        // Cleared again before InitializeComponent so the flag is false while the designer code
        // and the list filling below run.
        enableEvents = false;
        // Inicializace komponent
        InitializeComponent();
        this.DoubleBuffered = true;
        // The calculator is bound to the currency of the active language at construction time, so
        // a later language switch does not change it.
        calcPrice =
          new CalcPrice(
            InstanceInfo.Infrastructure.BusinessCore,
            InstanceInfo.Infrastructure.BusinessCore.ActiveLanguage.Currency, null);
        level = InstanceInfo.Infrastructure.BusinessCore.GetLevelRoot();
        role = InstanceInfo.Infrastructure.BusinessCore.GetRole(EnumRole.Manager);

        // Object initializers and property setters run only after the constructor returns, so at
        // this point _ShowSettingTab still holds its initializer value OrderSetting and the order
        // settings tab is selected.
        switch (_ShowSettingTab)
        {
          case EnumSettingTab.PayRules:
            tGlobalSetSectionSettings.SelectedTab = tPriceSettings;
            break;
          case EnumSettingTab.OrderSetting:
            tGlobalSetSectionSettings.SelectedTab = tOrderSettings;
            break;
          case EnumSettingTab.Reservations:
            tGlobalSetSectionSettings.SelectedTab = tpTempProductReservations;
            break;
        }
        InstanceInfo.Infrastructure.LanguageManager.LocalizeControl(this);
        // The permission is read once here; when it is denied, the ReadOnly setter disables and
        // hides the editing panels before any data is shown.
        _settingChangeGranted = InstanceInfo.Infrastructure.IsAccessGranted("MANAGER.SETTING.CHANGE");
        if (!_settingChangeGranted)
          ReadOnly = true;

        // Lokalizace
        tPriceSettings.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LangTexts.lText_GlobalSetSection_0);
        tOrderSettings.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LangTexts.lText_GlobalSetSection_1);
        lDefaultCountry.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LangTexts.lText_GlobalSetSection_2);
        cbUsingBuyingPrice.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LangTexts.lText_GlobalSetSection_3);
        cbUsingRecommendedPrice.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LangTexts.lText_GlobalSetSection_4);
        leBuingPriceMargin.LabelText = InstanceInfo.Infrastructure.LanguageManager.GetString(LangTexts.lText_GlobalSetSection_5);
        leRecommendedPriceMargin.LabelText = InstanceInfo.Infrastructure.LanguageManager.GetString(LangTexts.lText_GlobalSetSection_6);
        bDefaultCountry.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LangTexts.lText_GlobalSetSection_7);
        gpDefaultDPHCountry.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LangTexts.lText_GlobalSetSection_8);
        gpRounding.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LangTexts.lText_GlobalSetSection_10);
        gpMargins.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LangTexts.lText_GlobalSetSection_9);
        lPriceRoundingType.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LangTexts.lText_GlobalSetSection_11);
        lOrderRoundingType.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LangTexts.lText_GlobalSetSection_38);
        lPriceRoundingMask.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LangTexts.lText_GlobalSetSection_12);
        lOrderRoundingMask.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LangTexts.lText_GlobalSetSection_22);
        lComponentDiscountApplyWay.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LangTexts.lText_GlobalSetSection_13); 
        gpDocumentNumber.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LangTexts.lText_GlobalSetSection_14);
        gpGeneralSettings.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LangTexts.lText_GlobalSetSection_20);
        leExpirationTime.LabelText = InstanceInfo.Infrastructure.LanguageManager.GetString(LangTexts.lText_GlobalSetSection_21);
        leMinBuyingPriceMargin.LabelText = InstanceInfo.Infrastructure.LanguageManager.GetString(LangTexts.lText_GlobalSetSection_28);
        cbCheckPriceVersusBuying.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LangTexts.lText_GlobalSetSection_32);
        pcPreOrder.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LangTexts.lText_GlobalSetSection_34);
        chbPreOrderNotInStore.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LangTexts.lText_GlobalSetSection_35);
        chbPreOrderPreparing.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LangTexts.lText_GlobalSetSection_36);

        chbPaymentFreeByDelivery.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LangTexts.lText_Shipping_PaymentFreeByDelivery);

        // For any theme other than TMetroSilversTheme the five settings panels get a transparent
        // background, letting the themed parent show through.
        if (ThemeColorManager.GetActiveTheme() != ThemeColorManager.TMetroSilversTheme) 
        {
          this.pDefaultDPHCountry.BackColor = this.pMargins.BackColor = this.pRounding.BackColor = pDocumentNumber.BackColor = pGeneralSettings.BackColor = Color.Transparent;
        }

        this.btnAdd.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LangTexts.ordNumConstrControl_0);
        this.lblIntoOrder.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LangTexts.ordNumConstrControl_1);
        this.btnDelete.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LangTexts.ordNumConstrControl_2);
        this.lblMask.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LangTexts.ordNumConstrControl_3);
        this.lblPreview.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LangTexts.ordNumConstrControl_5);
        this.lblSettings.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LangTexts.ordNumConstrControl_4);
        this.btnUserText.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LangTexts.ordNumConstrControl_6);
        this.btnDateTime.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LangTexts.ordNumConstrControl_7);
        this.btnCustomerNumber.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LangTexts.ordNumConstrControl_8);
        this.btnOrderNumber.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LangTexts.ordNumConstrControl_9);

        chbIndividualPrice.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LangTexts.GlobalSetSectionSettings_IndividualPrice);
        chbPriceGroup.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LangTexts.GlobalSetSectionSettings_PriceGroup);
        leDiscountWay.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LangTexts.GlobalSetSectionSettings_DiscountWay);
        // The three discount options are added in a fixed order, so their indexes in cbDiscountWay
        // are 0 for category, 1 for unified and 2 for price group.
        cbDiscountWay.Items.Add(InstanceInfo.Infrastructure.LanguageManager.GetString(LangTexts.GlobalSetSectionSettings_DiscountWay_FromCategory));
        cbDiscountWay.Items.Add(InstanceInfo.Infrastructure.LanguageManager.GetString(LangTexts.GlobalSetSectionSettings_DiscountWay_Unified));
        cbDiscountWay.Items.Add(InstanceInfo.Infrastructure.LanguageManager.GetString(LangTexts.GlobalSetSectionSettings_DiscountWay_ByPriceGroup));
        leSpDiscountWay.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LangTexts.GlobalSetSectionSettings_SpDiscountWay);
        // Same rule as above: index 0 is the first option and index 1 the second, fixed by the
        // order of these two calls.
        cbSpDiscountWay.Items.Add( InstanceInfo.Infrastructure.LanguageManager.GetString(LangTexts.GlobalSetSectionSettings_SpDiscountWay_FromPer));
        cbSpDiscountWay.Items.Add( InstanceInfo.Infrastructure.LanguageManager.GetString(LangTexts.GlobalSetSectionSettings_SpDiscountWay_ToPer));
        // Theming and the second LocalizeControl pass run after the manual texts, so they apply to
        // the finished control tree, including the items just added.
        ThemeColorManager.ThemeForm(this);
        InstanceInfo.Infrastructure.LanguageManager.LocalizeControl(this);
    
        #region Nastavení a omezení komponent

        // Double-clicking a currency does not toggle its check box, leaving the double-click free
        // for other handling of the list.
        this.cblAdjustPriceCurrencies.CheckOnDoubleClick = false;
        // MeasureItem is raised only for owner-drawn items, and the handler widens each item to
        // make room for the edit button.
        this.cblAdjustPriceCurrencies.MeasureItem += new MeasureItemEventHandler(cblAdjustPriceCurrencies_MeasureItem);
        #endregion // Nastavení a omezení komponent

        // The list is cleared first so it holds exactly these three periods in this order,
        // whatever the designer put there.
        cbAutoUpdatePeriod.Items.Clear();
        cbAutoUpdatePeriod.Items.Add(PriceModule.EnumRepeatPeriod.WEEK);
        cbAutoUpdatePeriod.Items.Add(PriceModule.EnumRepeatPeriod.DAY);
        cbAutoUpdatePeriod.Items.Add(PriceModule.EnumRepeatPeriod.MONTH);

        // Cleared first as well, so only these two rate source codes remain, with CNB at index 0
        // and ECB at index 1.
        cbAutoExchangeRatesFrom.Items.Clear();
        cbAutoExchangeRatesFrom.Items.Add("CNB");
        cbAutoExchangeRatesFrom.Items.Add("ECB");
        // Set last so that the flag becomes true only after every combo box has been filled.
        enableEvents = true;
      }

      /// <summary>
      /// Rozšíření položky seznamu měn o místo pro tlačítko úpravy nastavení
      /// </summary>
      private void cblAdjustPriceCurrencies_MeasureItem(object sender, MeasureItemEventArgs e)
      {
        // Adds the edit button's width plus a 4 pixel gap; with a 24 pixel button each item
        // becomes 28 pixels wider than its measured text.
        e.ItemWidth += btnEditPriceAdjustSetting.Width + 4;
      }
      #endregion // Constructor

      #region Interface handling functions
      /// <summary>
      /// Popis formuláře
      /// </summary>
      public string Description
      {
        get
        {
          // Reservations uses getText with a key; PayRules and OrderSetting use LangTexts entries,
          // and any other tab value falls through to the order settings description.
          switch (_ShowSettingTab)
          {
            case EnumSettingTab.Reservations:
              return getText("Reservations.Description");
            case EnumSettingTab.PayRules:
              return InstanceInfo.Infrastructure.LanguageManager.GetString(LangTexts.GlobalSetSection_Description1);
            case EnumSettingTab.OrderSetting:
              return InstanceInfo.Infrastructure.LanguageManager.GetString(LangTexts.GlobalSetSection_Description);
          }
          return InstanceInfo.Infrastructure.LanguageManager.GetString(LangTexts.GlobalSetSection_Description);
        }
      }

      /// <summary>
      /// Image pro formulář
      /// </summary>
      public Image Image
      {
        get
        {
          // Reservations breaks out of the switch and, like any unmatched tab, gets the generic
          // default image.
          switch (_ShowSettingTab)
          {
            case EnumSettingTab.PayRules:
              return global::Quaretix.InShop.Designer.Modules.Settings.Properties.Resources.pravidla_vypoctu_cen_nadpis;
            case EnumSettingTab.OrderSetting:
              return global::Quaretix.InShop.Designer.Modules.Settings.Properties.Resources.cislovani_objednavek_nadpis;
            case EnumSettingTab.Reservations:
              break;
          }
          return global::Quaretix.InShop.Designer.Modules.Settings.Properties.Resources.kostka;
        }
      }

      /// <summary>
      /// Příznak, zda došlo ke změně dat na formuláři
      /// </summary>
      public bool DataChanged
      {
        get { return dataChanged; }
      }

      /// <summary>
      /// Označení, zda při mazání zůstane historie
      /// </summary>
      /// <param name="historyButton">Tlačítko na formuláři</param>
      public async void StartGetIsHistory(Control historyButton)
      {
        // Uses the same tab-to-section mapping as GetChangesLogAsync, with the reservations
        // section read fresh from the business core.
        GlobalSettSection sec = null;
        switch (this.ShowSettingTab)
        {
          case EnumSettingTab.OrderSetting:
            sec = orderSettings;
            break;
          case EnumSettingTab.PayRules:
            sec = priceSettings;
            break;
          case EnumSettingTab.Reservations:
            sec = InstanceInfo.Infrastructure.BusinessCore.TempProductReservationsSettings.Section;
            break;
        }
        // A null section, either an unmatched tab or a section field that is still empty, hides
        // the button without any read.
        if (sec == null) historyButton.Visible = false;
        else
        {
          // The button keeps its current visibility until the asynchronous read completes; the
          // method returns to its caller at this await.
          List<IChangeLogItem> log = await sec.ReadChangesLogAsync();
          // A null log and an empty log are treated the same, so the history button appears only
          // when at least one change is recorded.
          bool isLog = (log != null) && (log.Count > 0);

          historyButton.Visible = isLog;
        }
      }

      /// <summary>
      /// Získání seznamu změn
      /// </summary>
      /// <returns>Seznam změn</returns>
      public async Task<List<IChangeLogItem>> GetChangesLogAsync()
      {
        GlobalSettSection sec = null;
        switch (this.ShowSettingTab)
        {
          case EnumSettingTab.OrderSetting:
            sec = orderSettings;
            break;
          case EnumSettingTab.PayRules:
            sec = priceSettings;
            break;
          case EnumSettingTab.Reservations:
            sec = InstanceInfo.Infrastructure.BusinessCore.TempProductReservationsSettings.Section;
            break;
        }
        // Returns null instead of an empty list when no section applies, so callers must check for
        // null.
        if (sec == null)
          return null;

        List<IChangeLogItem> log = await sec.ReadChangesLogAsync();

        return log;
      }
      #endregion // Interface handling functions

      #region Methods

      /// <summary>
      /// Kontrola prvků pro číslo objednávky - element objednávky a element pro inkrementální část, pokud je objednávka inkrementální nebo exkrementální
      /// </summary>
      /// <returns>true - prvky jsou v pořádku</returns>
      private bool CheckOrderSettings()
      {
        // Only the first OrderNumber element counts; the loop breaks on it, and any later
        // OrderNumber element is ignored.
        OrderNumberOrderNumber ordNum = null;
        // Requires orderNumberConstuctor to be assigned before the check runs, because its
        // Elements are read without a null test.
        foreach (IOrderNumberElement ordEl in orderNumberConstuctor.Elements)
          if (ordEl.ElementType == OrderNumberElementType.OrderNumber)
          {
            ordNum = (OrderNumberOrderNumber)ordEl;
            break;
          }
        // Pri neexistenci elementu objednavky, nelze ulozit
        if (ordNum == null)
        {
          StandardHTMLDialog.Show(
          InstanceInfo.Infrastructure.LanguageManager.GetString(LangTexts.ordNumConstrControl_27),
          InstanceInfo.Infrastructure.LanguageManager.GetString(LangTexts.ordNumConstrControl_28),
          MessageBoxButtons.OK, MessageBoxIcon.Error,
          InstanceInfo.Infrastructure.LanguageManager);
          return false;
        }
        // The numbering type decides the second rule: Exkrement needs an ExkrementalPart element
        // and Inkrem needs an IncrementalPart element.
        if (ordNum.OrderNumberType == OrderNumberType.Exkrement)
        {
          bool success = false;
          // Any position in the layout satisfies the rule; for example, UserText,
          // OrderNumber(Exkrement) and ExkrementalPart passes because the third element matches.
          foreach (IOrderNumberElement ordEl in orderNumberConstuctor.Elements)
            if (ordEl.ElementType == OrderNumberElementType.ExkrementalPart)
            {
              success = true;
              break;
            }
          // Pri absenci elementu exkrementalni objednavky
          if (!success)
          {
            StandardHTMLDialog.Show(
            InstanceInfo.Infrastructure.LanguageManager.GetString(LangTexts.ordNumConstrControl_27),
            InstanceInfo.Infrastructure.LanguageManager.GetString(LangTexts.ordNumConstrControl_29),
            MessageBoxButtons.OK, MessageBoxIcon.Error,
            InstanceInfo.Infrastructure.LanguageManager);
            return false;
          }
        }
        else if (ordNum.OrderNumberType == OrderNumberType.Inkrem)
        {
          bool success = false;
          foreach (IOrderNumberElement ordEl in orderNumberConstuctor.Elements)
            if (ordEl.ElementType == OrderNumberElementType.IncrementalPart)
            {
              success = true;
              break;
            }
          // Pri absenci elementu inkrementalni objednavky
          if (!success)
          {
            StandardHTMLDialog.Show(
              InstanceInfo.Infrastructure.LanguageManager.GetString(LangTexts.ordNumConstrControl_27),
              InstanceInfo.Infrastructure.LanguageManager.GetString(LangTexts.ordNumConstrControl_30),
              MessageBoxButtons.OK, MessageBoxIcon.Error,
              InstanceInfo.Infrastructure.LanguageManager);
            return false;
          }
        }
        // Reached when the required elements exist, or when the type is neither Exkrement nor
        // Inkrem, in which case no further element is required.
        return true;
      }

      #endregion // Methods
  }
}
