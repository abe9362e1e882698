/*
 * Loads the stored global price and order settings into this settings control and handles the
 * events that mark the form as changed. LoadSettings creates three GlobalSettSection objects and
 * reads values from the price and order sections by group and key. It fills combo boxes with
 * localized ComboItem entries, then hands off to helpers for order-number elements, order states,
 * price adjustments and reservations. The enableEvents flag is cleared for the whole load so that
 * OptionsChanged, the CheckedChanged handlers and the rounding-preview handlers do not count
 * programmatic changes as edits. The rounding previews and the order number list are rebuilt from
 * current control state through GetRoundingPreview and ShowElements.
 */
namespace Quaretix.InShop.Designer.Modules.Settings.SettingsControls
{
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
    using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Modules;
using Quaretix.InShop.Modules.PriceModule;


	public partial class GlobalSetSectionSettings : System.Windows.Forms.UserControl, ISettingsInterface,IReportsChanges
	{
		/// <summary>
		/// Returns true whenever it completes; exceptions other than the two caught below reach the
		/// caller. Setting values arrive as object, and where a read is guarded by a null and type
		/// check or by asBool, a missing value selects the fixed default written on that line.
		/// </summary>
		public bool LoadSettings()
		

		{
			// Cleared first so that assigning Checked, SelectedIndex and Text below does not run
			// the change handlers as user edits; it is restored at the very end.
			enableEvents = false;
			// The section code selects which stored group is loaded; priceSettings supplies the
			// BASIC, AMOUNTPRICES, UNITPRICES, ACTIONPRICES and INTERNATIONAL groups read below,
			// and orderSettings the GENERAL and PREORDER groups.
			priceSettings = new GlobalSettSection(InstanceInfo.Infrastructure.BusinessCore, "PRICESETTINGS");
			orderSettings = new GlobalSettSection(InstanceInfo.Infrastructure.BusinessCore, "ORDERSETTINGS");

			try
			{
				// If loading this section throws, an empty section with the same code is built
				// instead and filled by PrefillValues, so priceAdjustSection is assigned on both
				// paths before the price-adjust helpers run.
				priceAdjustSection = new GlobalSettSection(InstanceInfo.Infrastructure.BusinessCore, "PRICEADJUSTSETTINGS");
			}
			catch (Exception)
			{
				priceAdjustSection = new GlobalSettSection(InstanceInfo.Infrastructure.BusinessCore);
				priceAdjustSection.SectionCode = "PRICEADJUSTSETTINGS";
				priceAdjustSection.PrefillValues();
			}

            try
            {
                // The stored value is an external ID cast to string; when no country matches,
                // EdbItmNotExists is caught and the first country from GetCountries is used.
                selectedCountry = InstanceInfo.Infrastructure.BusinessCore.GetCountryByExternalID((string)priceSettings.FindValue("BASIC", "DEFAULTCOUNTRY"));
            }
            catch (Quaretix.InShop.Misc.Exceptions.EdbItmNotExists)
            {
                selectedCountry = InstanceInfo.Infrastructure.BusinessCore.GetCountries()[0];
            }

			object value = priceSettings.FindValue("BASIC", "IAMTAXPAYER");
			// Missing or non-bool values leave the checkbox checked.
			if (value != null && value is bool) chkIAmTaxPayer.Checked = (bool)value;
			else chkIAmTaxPayer.Checked = true;



			// Starts false, so a missing or non-bool value leaves the checkbox cleared.
			bool ShippingVATBasedOnOrdered=false;
			value = priceSettings.FindValue("BASIC", "SHIPPING_VATRATE_BYPRODUCTS");
			if (value != null && value is bool) ShippingVATBasedOnOrdered = (bool)value;
			chkShippingVATRateByOrderedProducts.Checked = ShippingVATBasedOnOrdered;

			value = priceSettings.FindValue("BASIC", "RECALCAFTERMULTIPLICATION.ENABLED");
			if (value != null && value is bool) chkPriceRecalcAfterMultiplicationEnabled.Checked = (bool)value;
			else chkPriceRecalcAfterMultiplicationEnabled.Checked = false;

			value = priceSettings.FindValue("BASIC", "RECALCAFTERMULTIPLICATION.MODE");
			// Index 0 is set first and replaced only when the stored value is an int or the enum,
			// whose numeric value is used directly as the combo index; a stored 2 selects the
			// third entry.
			cbPriceRecalcAfterMultiplicationMode.SelectedIndex = 0;
			if (value != null)
            {
				if ((value is int) || (value is EnumPriceRecalcAfterMultiplicationMode))
                {
					cbPriceRecalcAfterMultiplicationMode.SelectedIndex = (int)value;
                }
            }

			if (selectedCountry != null)
			{
				// Shows the localized Name when language attributes are present, otherwise the
				// TextID; bDefaultCountry_Click uses the same rule.
				if (selectedCountry.SelectedLangAttrs != null) tbDefaultCountry.Text = selectedCountry.Name; 
				else tbDefaultCountry.Text = selectedCountry.TextID;
			}

			value = priceSettings.FindValue("BASIC", "USINGBUYINGPRICE");
            // Checked only when a value exists and is true; the margin editor is disabled below
            // when unchecked, and cbUsingBuyingPrice_CheckedChanged keeps it in step afterwards.
            cbUsingBuyingPrice.Checked = value != null && (bool)value;
			// The margin comes from the discount held by role.RightsHolder for this level and
			// discount type; with no discount the text box keeps its current text.
			buyingPriceDiscount = role.RightsHolder.GetDiscountForLevel(level, EnumDiscountType.clBuyingPrice);
            if (buyingPriceDiscount != null) leBuingPriceMargin.Text = buyingPriceDiscount.Value.ToString();
            if (!cbUsingBuyingPrice.Checked) leBuingPriceMargin.Enabled = false;

			value = priceSettings.FindValue("BASIC", "USINGRECOMMENDEDPRICE");
			cbUsingRecommendedPrice.Checked = value != null && (bool)value;
			recommPriceDiscount = role.RightsHolder.GetDiscountForLevel(level, EnumDiscountType.clRecommendedPrice);
			if (recommPriceDiscount != null) leRecommendedPriceMargin.Text = recommPriceDiscount.Value.ToString();
			if (!cbUsingRecommendedPrice.Checked) leRecommendedPriceMargin.Enabled = false;

			value = priceSettings.FindValue("BASIC", "CHECKPRICEVERSUSBUYING");
			cbCheckPriceVersusBuying.Checked = value != null && (bool)value;
			minBuyingPriceDiscount = role.RightsHolder.GetDiscountForLevel(level, EnumDiscountType.clMinBuyingPrice);
			if (minBuyingPriceDiscount != null) leMinBuyingPriceMargin.Text = minBuyingPriceDiscount.Value.ToString();
			if (!cbCheckPriceVersusBuying.Checked) leMinBuyingPriceMargin.Enabled = false;

			// The list is filled only on the first load, so the stored selection is also applied
			// only then; later calls keep whatever is selected.
			if (cmbComponentDiscountApplyWay.Items.Count == 0)
			{
				ArrayList discountApplyWays = new ArrayList();
				discountApplyWays.Add(new ComboItem(InstanceInfo.Infrastructure.LanguageManager.GetString(1641), EnumComponentDiscountApplyWay.Parent));
				discountApplyWays.Add(new ComboItem(InstanceInfo.Infrastructure.LanguageManager.GetString(1642), EnumComponentDiscountApplyWay.Lesser));
				discountApplyWays.Add(new ComboItem(InstanceInfo.Infrastructure.LanguageManager.GetString(1643), EnumComponentDiscountApplyWay.Greater));
				discountApplyWays.Add(new ComboItem(InstanceInfo.Infrastructure.LanguageManager.GetString(1644), EnumComponentDiscountApplyWay.Custom));

				this.cmbComponentDiscountApplyWay.Items.AddRange(discountApplyWays.ToArray());

				this.cmbComponentDiscountApplyWay.DisplayMember = "Name";
				this.cmbComponentDiscountApplyWay.ValueMember = "Value";

				// Stored values are one-based while combo indexes are zero-based, so a stored 2
				// selects the second entry, index 1.
				cmbComponentDiscountApplyWay.SelectedIndex = Convert.ToInt32(priceSettings.FindValue("BASIC", "COMPONENTDISCOUNTAPPLYWAY")) - 1;
			}

			// Built on every call but added only to empty combos; it fills both the price and the
			// order rounding combos. Item order matters because GetRoundingPreview turns combo
			// index i into EnumRoundType value i + 1.
			ArrayList rndTypes = new ArrayList();
			rndTypes.Add(new ComboItem(InstanceInfo.Infrastructure.LanguageManager.GetString(1646), CalcPrice.EnumRoundType.CEILING));
			rndTypes.Add(new ComboItem(InstanceInfo.Infrastructure.LanguageManager.GetString(1647), CalcPrice.EnumRoundType.FLOOR));
			rndTypes.Add(new ComboItem(InstanceInfo.Infrastructure.LanguageManager.GetString(1648), CalcPrice.EnumRoundType.ROUND));
			if (this.cmbPriceRoundingType.Items.Count == 0)
			{
				this.cmbPriceRoundingType.Items.AddRange(rndTypes.ToArray());
				this.cmbPriceRoundingType.DisplayMember = "Name";
				this.cmbPriceRoundingType.ValueMember = "Value";
				value = priceSettings.FindValue("BASIC", "COMPONENTROUNDINGTYPE");
				// Same one-based mapping as above; a missing value selects index 0.
				cmbPriceRoundingType.SelectedIndex = value == null ? 0 : (int)value - 1;
			}
			value = priceSettings.FindValue("BASIC", "COMPONENTROUNDINGMASK");
			// The mask defaults to 0.5 and is formatted with en-US culture and two decimals, so
			// 0.5 becomes "0.50" whatever the machine's decimal separator, and the combo item with
			// that exact text is selected.
			double mask = value == null ? 0.5 : (double)value;
			cmbPriceRoundingMask.SelectedItem = mask.ToString("0.00", new System.Globalization.CultureInfo("en-US"));
			// The preview always rounds the fixed base value 123.43 and shows "123.43 -> result",
			// or "?" when no valid type or mask is selected.
			lPriceRoundingPreview.Text = GetRoundingPreview(123.43, cmbPriceRoundingType.SelectedIndex, cmbPriceRoundingMask.SelectedItem);

			value = priceSettings.FindValue("BASIC", "NOTAPPPLYDISCOUNTONTINDIVIDUALPRICE");
			// Both discount exclusions default to checked when missing.
			chbIndividualPrice.Checked = value != null ? (bool)value : true;
			value = priceSettings.FindValue("BASIC", "NOTAPPPLYDISCOUNTONTGROUPPRICE");
			chbPriceGroup.Checked = value != null ? (bool)value : true;

			value = priceSettings.FindValue("BASIC", "MINSELLINGPRICEIN30DAYSASCATALOGUEPRICE");
			chkUseMinHistoricPriceAsCataloguePrice.Checked = value != null ? (bool)value : false;

			value = priceSettings.FindValue("BASIC", "MINSELLINGPRICEIN30DAYS_EUONLY");
			chkMinHistoricPriceOnlyInEU.Checked = value != null ? (bool)value : false;

			value = priceSettings.FindValue("BASIC", "DISCOUNTWAY");
			// The stored value is used directly as a zero-based index, unlike the one-based
			// rounding types.
			cbDiscountWay.SelectedIndex = value == null ? 0 : (int)value;

			//SpecialPrice
			value = priceSettings.FindValue("BASIC", "SPDISCOUNTWAY");
			cbSpDiscountWay.SelectedIndex = value == null ? 0 : (int)value;


			// Only the tab page for the requested kind stays in the tab control: the other two are
			// removed and the requested one is added back if absent, so a later load with a
			// different _ShowSettingTab switches pages. Any other value leaves the pages as they
			// are.
			switch (_ShowSettingTab)
			{
				case EnumSettingTab.OrderSetting:
					tGlobalSetSectionSettings.TabPages.Remove(tPriceSettings);
					tGlobalSetSectionSettings.TabPages.Remove(tpTempProductReservations);
					if (tGlobalSetSectionSettings.TabPages.IndexOf(tOrderSettings) == -1) tGlobalSetSectionSettings.TabPages.Add(tOrderSettings);
					break;
				case EnumSettingTab.PayRules:
					tGlobalSetSectionSettings.TabPages.Remove(tOrderSettings);
					tGlobalSetSectionSettings.TabPages.Remove(tpTempProductReservations);
					if (tGlobalSetSectionSettings.TabPages.IndexOf(tPriceSettings) == -1) tGlobalSetSectionSettings.TabPages.Add(tPriceSettings);
					break;
				case EnumSettingTab.Reservations:
					tGlobalSetSectionSettings.TabPages.Remove(tOrderSettings);
					tGlobalSetSectionSettings.TabPages.Remove(tPriceSettings);
					if (tGlobalSetSectionSettings.TabPages.IndexOf(tpTempProductReservations) == -1) tGlobalSetSectionSettings.TabPages.Add(tpTempProductReservations);
					break;
			};

			//AmountPrice

			value = priceSettings.FindValue("AMOUNTPRICES", "APPLYAMOUNTPRICES");
			chbAmountPricesEnabled.Checked = value != null ? (bool)value : true;

			//ApplyDiscountOnAmountPrice
			cbAplyDiscountOnAmountPrices.Items.Clear();
			// Rebuilt on each load after clearing the combo; the items carry int values 0 to 2,
			// which are matched against the stored DISCOUNTAPPLY value.
			List<ComboItem> listDiscountApplyOnAmtPrices = new List<ComboItem>();
			
			listDiscountApplyOnAmtPrices.Add(new ComboItem(InstanceInfo.Infrastructure.LanguageManager.GetString("GlobalSetSectionSettings.cbAplyDiscountOnAmountPrices.Items.0"), 0));
			listDiscountApplyOnAmtPrices.Add(new ComboItem(InstanceInfo.Infrastructure.LanguageManager.GetString("GlobalSetSectionSettings.cbAplyDiscountOnAmountPrices.Items.1"), 1));
			listDiscountApplyOnAmtPrices.Add(new ComboItem(InstanceInfo.Infrastructure.LanguageManager.GetString("GlobalSetSectionSettings.cbAplyDiscountOnAmountPrices.Items.2"), 2));

			cbAplyDiscountOnAmountPrices.Items.AddRange(listDiscountApplyOnAmtPrices.ToArray());

			this.cbAplyDiscountOnAmountPrices.DisplayMember = "Name";
			this.cbAplyDiscountOnAmountPrices.ValueMember = "Value";

			value = priceSettings.FindValue("AMOUNTPRICES", "DISCOUNTAPPLY");
			ComboItem cmbDiscountAppltOnAmtPrice = null;
			// SingleOrDefault gives null when no item carries the stored value, and the fallback
			// below then selects the first entry.
			if (value != null && value is int) cmbDiscountAppltOnAmtPrice = listDiscountApplyOnAmtPrices.SingleOrDefault(c => (int)c.Value == (int)value);
			
			cbAplyDiscountOnAmountPrices.SelectedItem = cmbDiscountAppltOnAmtPrice;
			if (cbAplyDiscountOnAmountPrices.SelectedItem == null) cbAplyDiscountOnAmountPrices.SelectedIndex = 0;

			//ApplyAmountMinLimit
			cbAmountLimit.Items.Clear();
			List<ComboItem> listAmountMinLimit = new List<ComboItem>();

			// The first entry carries true, so the fallback to index 0 stands for a true
			// INCLUDEMINLIMIT.
			listAmountMinLimit.Add(new ComboItem(InstanceInfo.Infrastructure.LanguageManager.GetString("GlobalSetSectionSettings.cbAmountLimit.Items.0"), true));
			listAmountMinLimit.Add(new ComboItem(InstanceInfo.Infrastructure.LanguageManager.GetString("GlobalSetSectionSettings.cbAmountLimit.Items.1"), false));

			cbAmountLimit.Items.AddRange(listAmountMinLimit.ToArray());
			this.cbAmountLimit.DisplayMember = "Name";
			this.cbAmountLimit.ValueMember = "Value";

			value = priceSettings.FindValue("AMOUNTPRICES", "INCLUDEMINLIMIT");
			if (value != null && value is bool) cbAmountLimit.SelectedItem = listAmountMinLimit.SingleOrDefault(c => (bool)c.Value == (bool)value);
			if(cbAmountLimit.SelectedItem == null) cbAmountLimit.SelectedIndex = 0;

			//Init AmountPrice Enabled
			chbAmountPricesEnabled_CheckedChanged(this, EventArgs.Empty);
			// asBool also accepts "1"/"0" and true/false strings; anything it cannot read gives
			// false here.
			chkAlwaysUseBetterAmountPrice.Checked = asBool(priceSettings.FindValue("AMOUNTPRICES", "ALWAYSUSEBETTERAMOUNTPRICE"), false);

			value = priceSettings.FindValue("UNITPRICES", "AUTOONLYMAINUNIT");
			chbAutoContentUnitOnlyMain.Checked = value != null ? (bool)value : false;

			// The stored flag is inverted: USEACTIONPRICEONLYFORSELECTEDCURRENCY true, which is
			// also the default when missing, checks the disabled button. The other button is set
			// explicitly to the opposite so exactly one is checked.
			rbActionPriceRecalcEnabled.Checked = !asBool(priceSettings.FindValue("ACTIONPRICES", "USEACTIONPRICEONLYFORSELECTEDCURRENCY"), true);
			rbActionPriceRecalcDisabled.Checked = !rbActionPriceRecalcEnabled.Checked;
			chkUseActionDiscountLimitOnActionPrice.Checked = asBool(priceSettings.FindValue("ACTIONPRICES", "USEACTIONDISCOUNTLIMITONACTIONPRICE"), true);
			chkActionPriceRecalcOnlyWithoutActionDiscount.Checked = asBool(priceSettings.FindValue("ACTIONPRICES", "ACTIONPRICERECALCFORCURRENCIESWHENNOACTIONDISCOUNT"), true);
			chkAlwaysUseBetterActionPrice.Checked = asBool(priceSettings.FindValue("ACTIONPRICES", "ALWAYSUSEBETTERACTIONPRICE"), false);
			

			value = priceSettings.FindValue("INTERNATIONAL", "AutoUpdateCurrencyRates");
			chkAutoUpdateExchangeRates.Checked = StaticFunctions.ConvertToBool(value, true);

			value = priceSettings.FindValue("INTERNATIONAL", "AutoUpdateCurrencyRatesFrom");
			// A missing or non-string source selects "CNB".
			if (value != null && value is string) this.cbAutoExchangeRatesFrom.SelectedItem = value.ToString();
			else this.cbAutoExchangeRatesFrom.SelectedItem = "CNB";

			value = priceSettings.FindValue("INTERNATIONAL", "AutoUpdateCurrencyRatesPeriod");
			// The period string is converted to EnumRepeatPeriod; a missing or non-string value
			// selects DAY.
			if (value != null && value is string) this.cbAutoUpdatePeriod.SelectedItem = StaticFunctions.ConvertTo<PriceModule.EnumRepeatPeriod>(value);
			else this.cbAutoUpdatePeriod.SelectedItem = PriceModule.EnumRepeatPeriod.DAY; 

			value = priceSettings.FindValue("INTERNATIONAL", "VATMODE");
			if (value != null && value is int)  
			{ 
				// One-based stored mode to zero-based index; a stored 1 selects index 0.
				this.cbInternationalVATMode.SelectedIndex = (int)value - 1;  
			}
			else this.cbInternationalVATMode.SelectedIndex = 0;

			value = priceSettings.FindValue("INTERNATIONAL", "IAMTAXPAYERINEU");
			if (value != null && value is bool) chkIAmTaxPayerInEU.Checked = (bool)value;
			else chkIAmTaxPayerInEU.Checked = false;

			// mode stays empty when the setting is missing; the checkbox below is checked only for
			// a non-empty mode, and the recalculation combo is enabled only together with it.
			var mode = string.Empty;
			value = priceSettings.FindValue("INTERNATIONAL", "RECALC_VAT_PRICETYPE");
			if (value != null)
            {
				mode = value.ToString();
            }
			var index = 0;
			// Compared upper-cased, so "withvat" also selects index 1; any other text, including
			// empty, selects index 0.
			switch (mode.ToUpper())
            {
				case "WITHOUTWAT":
					index = 0;
					break;
				case "WITHVAT":
					index = 1;
					break;
				default:
					index = 0;
					break;
            }
			this.cbRecalcPriceWithDefCountry.SelectedIndex = index;
			this.chkUseDefCountryVATForPrice.Checked = !string.IsNullOrEmpty(mode);
			this.cbRecalcPriceWithDefCountry.Enabled = this.chkUseDefCountryVATForPrice.Checked;

			value = priceSettings.FindValue("INTERNATIONAL", "NO_VAT_OUTSIDE_EU");
			if (value != null && value is bool) chkNoVATOutsideEU.Checked = (bool)value;
			else chkNoVATOutsideEU.Checked = false;

			value = priceSettings.FindValue("INTERNATIONAL", "NO_VAT_TO_REGISTERED_FOR_VAT_IN_EU");
			if (value != null && value is bool) chkAllowNoVatToRegisteredInEU.Checked = (bool)value;
			else chkAllowNoVatToRegisteredInEU.Checked = false;

			value = priceSettings.FindValue("INTERNATIONAL", "REGISTERED_FOR_VAT_VERIFICATION_LEVEL");
			mode = string.Empty;
			index = 0;
			EnumTaxPayerVerificationLevel verificationLevelSettingValue;
			if (value != null && value is string)
            {
				mode = value.ToString().ToUpper();
				// A value that cannot be parsed, and REJECTED, are both shown as
				// MANUAL. A missing value selects index 0.
				if (!Enum.TryParse(mode, out verificationLevelSettingValue))
					verificationLevelSettingValue = EnumTaxPayerVerificationLevel.MANUAL;
				if (verificationLevelSettingValue == EnumTaxPayerVerificationLevel.REJECTED)
                {
					verificationLevelSettingValue = EnumTaxPayerVerificationLevel.MANUAL;
                }
				// AUTO_PARTIAL, AUTO_FULL and MANUAL map to indexes 0, 1 and 2; any other level
				// gives -1, which leaves the combo without a selection. Enum.TryParse also accepts
				// numeric strings, so a stored number can parse to such a level.
				index = this.verificationLevelToComboIndex(verificationLevelSettingValue);
			}
			// Index 0 when the value is missing or not a string.
			this.cbVATRegistrationVerificationLevel.SelectedIndex = index;


			value = priceSettings.FindValue("INTERNATIONAL", "COUNTRYBYIP_REQUIRED");
			var countryByIPRequired = false;
			if (value != null && value is bool) countryByIPRequired = (bool)value;
			this.chkCheckCountryByIP.Checked = countryByIPRequired;

			value = priceSettings.FindValue("INTERNATIONAL", "NO_ONLINE_PAYMENT_WITHOUTVAT_EU");
			if (value != null && value is bool) chkNoOnlinePaymentWithoutVATInEU.Checked = (bool)value;
			else chkNoOnlinePaymentWithoutVATInEU.Checked = false;

			value = priceSettings.FindValue("INTERNATIONAL", "NO_ONLINE_PAYMENT_WITHOUTVAT_LOCAL");
			if (value != null & value is bool) chkNoOnlinePaymentWithoutVATLocal.Checked = (bool)value;
			else chkNoOnlinePaymentWithoutVATLocal.Checked = false;

			// Runs once all international controls hold their loaded values.
			this.updateRecalcPricesRemark();

			value = orderSettings.FindValue("GENERAL", "EXPIRATIONTIME");
			// Shown as text; a missing value shows "7".
			leExpirationTime.Text = value == null ? "7" : value.ToString();

			if (cmbOrderRoundingType.Items.Count == 0)
			{
				this.cmbOrderRoundingType.Items.AddRange(rndTypes.ToArray());
				this.cmbOrderRoundingType.DisplayMember = "Name";
				this.cmbOrderRoundingType.ValueMember = "Value";
				value = orderSettings.FindValue("GENERAL", "ORDERROUNDINGTYPE");
				// Same one-based mapping as the price rounding type, but an index past the item
				// count falls back to 0; a stored 5 with three items gives 4, then 0.
				int newidx = value == null ? 0 : (int)value - 1;
				if (newidx >= cmbOrderRoundingType.Items.Count) newidx = 0;
				cmbOrderRoundingType.SelectedIndex = newidx;
			}
			value = orderSettings.FindValue("GENERAL", "ORDERROUNDINGMASK");
			double m = value == null ? 0.5 : (double)value;
			cmbOrderRoundingMask.SelectedItem = m.ToString("0.00", new System.Globalization.CultureInfo("en-US"));
			lOrderRoundingPreview.Text = GetRoundingPreview(123.43, cmbOrderRoundingType.SelectedIndex, cmbOrderRoundingMask.SelectedItem);

			value = orderSettings.FindValue("GENERAL", "PAYMENTFREEBYDELIVERY");
			chbPaymentFreeByDelivery.Checked = value != null && (bool)value;

			value = orderSettings.FindValue("PREORDER", "NOTINSTORE");
			chbPreOrderNotInStore.Checked = value != null && (bool)value;
			value = orderSettings.FindValue("PREORDER", "PREPARING");
			chbPreOrderPreparing.Checked = value != null && (bool)value;

			// Passed through an as-cast, so anything that is not a GlobalSettValue reaches
			// UpdateGuiData as null.
			value = orderSettings.FindSettValueObject("GENERAL", "USERFIELD1");
			ownField1.UpdateGuiData(value as GlobalSettValue);
			// All three custom fields share ownField1_OnChange, which forwards to OptionsChanged.
			ownField1.OnChange += new EventHandler(ownField1_OnChange);

			value = orderSettings.FindSettValueObject("GENERAL", "USERFIELD2");
			ownField2.UpdateGuiData(value as GlobalSettValue);
			ownField2.OnChange += new EventHandler(ownField1_OnChange);

			value = orderSettings.FindSettValueObject("GENERAL", "USERFIELD3");
			ownField3.UpdateGuiData(value as GlobalSettValue);
			ownField3.OnChange += new EventHandler(ownField1_OnChange);


			// A new constructor is built from orderSettings on each load, and each element's Tag
			// is set from GetElementColor for its position in Elements.
			orderNumberConstuctor = new Quaretix.InShop.Modules.OrderNumberConstructor(orderSettings);
			for (int i = 0; i <= orderNumberConstuctor.Elements.Count - 1; i++) orderNumberConstuctor.Elements[i].Tag = GetElementColor(i);

			// -1 leaves the list with no selection; ShowElements also refreshes the preview, the
			// settings control and the buttons.
			ShowElements(-1);
			showOrderStates();

			LoadPriceAdjustSettingForCurrencies();
			showPriceAdjustSetting();
			showTempProductReservationsSettings();


			// Reset only after every helper has run, so none of the programmatic changes above
			// count as edits.
			dataChanged = false;
			enableEvents = true;
			return true;
        }

		/// <summary>
		/// Turns a loosely typed setting into bool. Null gives defValue, a bool is returned as is,
		/// and strings accept "1" or "true" and "0" or "false", ignoring case for the words, with
		/// other strings giving defValue. Any other type goes through Convert.ToBoolean, and a
		/// failed conversion gives defValue. "TRUE" gives true, "yes" gives defValue, and an int 0
		/// gives false.
		/// </summary>
		private bool asBool(object value, bool defValue)
        {
			if (value == null) return defValue;
			else if (value is bool) return (bool)value;
			else if (value is string)
            {
				var strValue = value.ToString();
				if ((strValue == "1") || (strValue.ToLower() == "true")) return true;
				if ((strValue == "0") || (strValue.ToLower() == "false")) return false;
				return defValue;
            }

			try
            {
				return Convert.ToBoolean(value);
            }
			catch
            {
				return defValue;
            }
        }

		/// <summary>
		/// Maps a level to its position in cbVATRegistrationVerificationLevel; a level without an
		/// entry gives -1.
		/// </summary>
		private int verificationLevelToComboIndex(EnumTaxPayerVerificationLevel verificationLevel)
        {
			switch (verificationLevel)
            {
				case EnumTaxPayerVerificationLevel.AUTO_PARTIAL: return 0;
				case EnumTaxPayerVerificationLevel.AUTO_FULL: return 1;
				case EnumTaxPayerVerificationLevel.MANUAL: return 2;
				default: return -1;
            }
        }
		
		/// <summary>
		/// Shared by the three custom order fields; routes their changes through OptionsChanged, so
		/// they count only while enableEvents is set.
		/// </summary>
		private void ownField1_OnChange(object sender, EventArgs e)
		{
			OptionsChanged(sender, e);
		}

		/// <summary>
		/// Rounds BaseValue with CalcPrice.RoundValue and returns "BaseValue -&gt; result". The
		/// combo index is shifted by one to get the EnumRoundType value, so index 0 is value 1, and
		/// the mask is parsed with en-US culture to match the "0.00" strings. With no type
		/// selected, no mask, or any exception during conversion or rounding, the result part stays
		/// "?".
		/// </summary>
		private string GetRoundingPreview(double BaseValue, int SelRoundTypeIndex, object SelRoundMask)
		{
			string valueAfterRound = "?";
			if (SelRoundTypeIndex > -1 && SelRoundMask != null)
			{
				try
				{
					double mask = Convert.ToDouble(SelRoundMask, new System.Globalization.CultureInfo("en-US"));
					valueAfterRound = CalcPrice.RoundValue(BaseValue, (CalcPrice.EnumRoundType)Enum.ToObject(typeof(CalcPrice.EnumRoundType), SelRoundTypeIndex + 1), mask).ToString();
				}
				catch (Exception)
				{
				}
			}
			return BaseValue.ToString() + " -> " + valueAfterRound;
		}

		private void OptionsChanged(object sender, EventArgs e)
		{
			// Marks the data changed and raises DataChangedEvent with the sender, but only while
			// enableEvents is set.
			if (enableEvents) { dataChanged = true; if (DataChangedEvent != null) DataChangedEvent(sender); }
		}

		private void TextBoxesLeave(object sender, EventArgs e)
		{
			// Trims the text on leave, outside of loading; the sender must be a TextBox for the
			// cast to succeed.
			if (enableEvents) 
			{
				((TextBox)sender).Text = ((TextBox)sender).Text.Trim();
			}
		}

		/// <summary>
		/// Opens the countries codebook for selection; the country is replaced only when exactly
		/// one item comes back. It sets dataChanged directly, without checking enableEvents or
		/// raising DataChangedEvent.
		/// </summary>
		private void bDefaultCountry_Click(object sender, System.EventArgs e)
		{
			List<BaseBusinessObject> items = CodebookHelper.ShowCodebookForSelection(false, new Quaretix.InShop.Designer.Codebooks.CountriesCodebook(), InstanceInfo.Infrastructure, InstanceInfo.Invoker);
			if (items.Count == 1)
			{
				selectedCountry = (Country)items[0];
				tbDefaultCountry.Clear();
				if (selectedCountry.SelectedLangAttrs != null) tbDefaultCountry.Text = selectedCountry.Name;
				else tbDefaultCountry.Text = selectedCountry.TextID;
				dataChanged = true;
			}
		}

		private void cbUsingBuyingPrice_CheckedChanged(object sender, System.EventArgs e)
		{
			// Besides marking a change, enables the margin editor only while the checkbox is
			// checked, the same rule applied during loading; the two handlers below do the same
			// for their margins.
			if (enableEvents) { dataChanged = true; leBuingPriceMargin.Enabled = cbUsingBuyingPrice.Checked; if (DataChangedEvent != null) DataChangedEvent(sender); }
		}

		private void cbUsingRecommendedPrice_CheckedChanged(object sender, System.EventArgs e)
		{
			if (enableEvents) { dataChanged = true; leRecommendedPriceMargin.Enabled = cbUsingRecommendedPrice.Checked; if (DataChangedEvent != null) DataChangedEvent(sender); }
		}

		private void cbCheckPriceVersusBuying_CheckedChanged(object sender, System.EventArgs e)
		{
			if (enableEvents) { dataChanged = true; leMinBuyingPriceMargin.Enabled = cbCheckPriceVersusBuying.Checked; if (DataChangedEvent != null) DataChangedEvent(sender); }
		}

		/// <summary>
		/// Recomputes the price preview from the current selections; the order handler below does
		/// the same for the order combos.
		/// </summary>
		private void ChangePriceRoundingPreview(object sender, System.EventArgs e)
		{
			if (enableEvents)
			{
				dataChanged = true;
				lPriceRoundingPreview.Text = GetRoundingPreview(123.43, cmbPriceRoundingType.SelectedIndex, cmbPriceRoundingMask.SelectedItem);
				if (enableEvents && DataChangedEvent != null) DataChangedEvent(sender);
			}
		}
		private void ChangeOrderRoundingPreview(object sender, System.EventArgs e)
		{
			if (enableEvents)
			{
				dataChanged = true;
				lOrderRoundingPreview.Text = GetRoundingPreview(123.43, cmbOrderRoundingType.SelectedIndex, cmbOrderRoundingMask.SelectedItem);
				if (enableEvents && DataChangedEvent != null) DataChangedEvent(sender);
			}
		}

		/// <summary>
		/// Rebuilds the list box from orderNumberConstuctor.Elements between BeginUpdate and
		/// EndUpdate; the finally block makes sure EndUpdate runs even if adding fails. A
		/// selectedIndex of -1 selects nothing.
		/// </summary>
		private void ShowElements(int selectedIndex)
		{
			
			lbOrderNumber.BeginUpdate();
			try
			{
				lbOrderNumber.Items.Clear();
				for (int i = 0; i <= orderNumberConstuctor.Elements.Count - 1; i++) lbOrderNumber.Items.Add(orderNumberConstuctor.Elements[i]);
				if (selectedIndex > -1) lbOrderNumber.SelectedIndex = selectedIndex;
			}
			finally
			{
				lbOrderNumber.EndUpdate();
			}
			
			
			ShowOrderNumberPreview();
			ShowSettingsControl();
			// Runs last because the button states depend on the list contents and selection set
			// above.
			UpdateButtonStates();
			
		}

		private void UpdateButtonStates()
		{
			// Delete needs at least one item and a selected one.
			btnDelete.Enabled = lbOrderNumber.Items.Count > 0 && lbOrderNumber.SelectedIndex > -1;
			// Bit 0 tracks the customer number button and bit 1 the order number button; each bit
			// is cleared once any element of that type is found, which disables that button. A
			// list holding a oneOrderNumber element leaves btnCustomerNumber enabled and disables
			// btnOrderNumber.
			BitArray enableCust = new BitArray(new bool[] { true, true });
			for (int i = 0; i <= orderNumberConstuctor.Elements.Count - 1; i++)
			{
				switch (orderNumberConstuctor.Elements[i].ElementType)
				{
					case OrderNumberElementType.oneCustomerNumber:
						enableCust.Set(0, false);
						break;
					case OrderNumberElementType.oneOrderNumber:
						enableCust.Set(1, false);
						break;
				}
			}
			btnCustomerNumber.Enabled = enableCust.Get(0);
			btnOrderNumber.Enabled = enableCust.Get(1);
			return;
		}
	}
}
