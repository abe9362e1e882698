/*
 * Copies the values edited on this settings control into stored settings and saves them. Price
 * settings are filled and saved first, with role discounts written along the way, then order
 * settings. After that come order number elements, order state texts, order states, mail settings,
 * the price adjustment section and temporary product reservation settings. SaveSettings stops
 * before any write when the control is read-only or the order settings check fails. Several combo
 * boxes are saved one-based by adding one to their index, and comboIndexToVerificationLevel does
 * the same for the VAT verification level.
 */
#region Usings

using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Globalization;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.GUI.Components;

#endregion Usings

namespace Quaretix.InShop.Designer.Modules.Settings.SettingsControls
{
    public partial class GlobalSetSectionSettings : UserControl, ISettingsInterface, IReportsChanges
    {
        /// <summary>
        /// Returns false without writing anything if the control is read-only or the order check
        /// fails. Otherwise it returns true once every section has been saved in the order shown.
        /// </summary>
        public bool SaveSettings()
        {
            if (ReadOnly) return false;
            // CheckOrderSettings runs before any SetValue or Save, so a failed check leaves all
            // stored settings untouched.
            if (!CheckOrderSettings()) return false;

            // If no country is selected, the stored default country is left as it was.
            if (selectedCountry != null)
                priceSettings.SetValue("BASIC", "DEFAULTCOUNTRY", selectedCountry.ISObject.ExternalID);
            priceSettings.SetValue("BASIC", "IAMTAXPAYER", chkIAmTaxPayer.Checked);
            priceSettings.SetValue("BASIC", "SHIPPING_VATRATE_BYPRODUCTS", chkShippingVATRateByOrderedProducts.Checked);
            priceSettings.SetValue("BASIC", "RECALCAFTERMULTIPLICATION.ENABLED", chkPriceRecalcAfterMultiplicationEnabled.Checked);
            priceSettings.SetValue("BASIC", "RECALCAFTERMULTIPLICATION.MODE", cbPriceRecalcAfterMultiplicationMode.SelectedIndex);
            priceSettings.SetValue("BASIC", "USINGBUYINGPRICE", cbUsingBuyingPrice.Checked);
            // Sets the in-memory PriceModule flag to the same value as the stored BASIC setting.
            InstanceInfo.Infrastructure.BusinessCore.PriceModule.UsingBuyingPrice = cbUsingBuyingPrice.Checked;
            // The margin is written only while its editor is enabled. On the first save a discount
            // of this type is created for the level on the role's rights holder, and both the
            // discount and the role are then saved.
            if (leBuingPriceMargin.Enabled)
            {
                if (buyingPriceDiscount == null)
                    buyingPriceDiscount = role.RightsHolder.AddDiscountForLevel(level, EnumDiscountType.BUYING);
                // Blank text is saved as 0. Otherwise the text is parsed with en-US culture, so
                // "12.5" gives 12.5 on any machine locale, while the comma counts as a group
                // separator and "12,5" gives 125.
                buyingPriceDiscount.Value = leBuingPriceMargin.Text.Trim() == string.Empty ? 0 : Convert.ToDouble(leBuingPriceMargin.Text, new CultureInfo("en-US"));
                buyingPriceDiscount.Save();
                role.Save();
            }
            priceSettings.SetValue("BASIC", "USINGRECOMMENDEDPRICE", cbUsingRecommendedPrice.Checked);
            InstanceInfo.Infrastructure.BusinessCore.PriceModule.UsingRecommendedPrice = cbUsingRecommendedPrice.Checked;
            if (leRecommendedPriceMargin.Enabled)
            {
                if (recommPriceDiscount == null)
                    recommPriceDiscount = role.RightsHolder.AddDiscountForLevel(level, EnumDiscountType.RECOMMPRICE);
                // Same rule as the buying price margin: blank text gives 0, and other text is
                // parsed with en-US culture.
                recommPriceDiscount.Value = leRecommendedPriceMargin.Text.Trim() == string.Empty ? 0 : Convert.ToDouble(leRecommendedPriceMargin.Text, new CultureInfo("en-US"));
                recommPriceDiscount.Save();
                role.Save();
            }
            priceSettings.SetValue("BASIC", "CHECKPRICEVERSUSBUYING", cbCheckPriceVersusBuying.Checked);
            if (leMinBuyingPriceMargin.Enabled)
            {
                if (minBuyingPriceDiscount == null)
                    minBuyingPriceDiscount = role.RightsHolder.AddDiscountForLevel(level, EnumDiscountType.MINBUYING);
                // Same parsing rule for the minimum buying price margin: blank text gives 0, and
                // other text is parsed with en-US culture.
                minBuyingPriceDiscount.Value = (leMinBuyingPriceMargin.Text.Trim() == string.Empty) ? 0 : Convert.ToDouble(leMinBuyingPriceMargin.Text, new CultureInfo("en-US"));
                minBuyingPriceDiscount.Save();
                role.Save();
            }
            // Stored one-based, so the first combo item (index 0) is saved as 1.
            priceSettings.SetValue("BASIC", "COMPONENTDISCOUNTAPPLYWAY", this.cmbComponentDiscountApplyWay.SelectedIndex + 1);
            priceSettings.SetValue("BASIC", "COMPONENTROUNDINGTYPE", cmbPriceRoundingType.SelectedIndex + 1);
            // The selected mask item is converted with en-US culture. A null SelectedItem converts
            // to 0.
            priceSettings.SetValue("BASIC", "COMPONENTROUNDINGMASK", Convert.ToDouble(cmbPriceRoundingMask.SelectedItem, new CultureInfo("en-US")));
            priceSettings.SetValue("BASIC", "NOTAPPPLYDISCOUNTONTINDIVIDUALPRICE", chbIndividualPrice.Checked);
            priceSettings.SetValue("BASIC", "NOTAPPPLYDISCOUNTONTGROUPPRICE", chbPriceGroup.Checked);
            priceSettings.SetValue("BASIC", "DISCOUNTWAY", cbDiscountWay.SelectedIndex);
            priceSettings.SetValue("BASIC", "SPDISCOUNTWAY", cbSpDiscountWay.SelectedIndex);
            priceSettings.SetValue("BASIC", "MINSELLINGPRICEIN30DAYSASCATALOGUEPRICE", this.chkUseMinHistoricPriceAsCataloguePrice.Checked);
            priceSettings.SetValue("BASIC", "MINSELLINGPRICEIN30DAYS_EUONLY", this.chkMinHistoricPriceOnlyInEU.Checked);

            priceSettings.SetValue("AMOUNTPRICES", "APPLYAMOUNTPRICES", chbAmountPricesEnabled.Checked);
            // The ComboItem value is unboxed directly to int. With no selection, 0 is stored.
            if (cbAplyDiscountOnAmountPrices.SelectedItem != null)
                priceSettings.SetValue("AMOUNTPRICES", "DISCOUNTAPPLY", (int)(cbAplyDiscountOnAmountPrices.SelectedItem as ComboItem).Value);
            else
                priceSettings.SetValue("AMOUNTPRICES", "DISCOUNTAPPLY", 0);
            // With no selection, the minimum limit is stored as included (true).
            if (cbAmountLimit.SelectedItem != null)
                priceSettings.SetValue("AMOUNTPRICES", "INCLUDEMINLIMIT", (bool)(cbAmountLimit.SelectedItem as ComboItem).Value);
            else
                priceSettings.SetValue("AMOUNTPRICES", "INCLUDEMINLIMIT", true);
            priceSettings.SetValue("AMOUNTPRICES", "ALWAYSUSEBETTERAMOUNTPRICE", this.chkAlwaysUseBetterAmountPrice.Checked, true);
            
            priceSettings.SetValue("UNITPRICES", "AUTOONLYMAINUNIT", this.chbAutoContentUnitOnlyMain.Checked, true);

            priceSettings.SetValue("ACTIONPRICES", "USEACTIONPRICEONLYFORSELECTEDCURRENCY", this.rbActionPriceRecalcDisabled.Checked, true);
            priceSettings.SetValue("ACTIONPRICES", "USEACTIONDISCOUNTLIMITONACTIONPRICE", this.chkUseActionDiscountLimitOnActionPrice.Checked, true);
            priceSettings.SetValue("ACTIONPRICES", "ACTIONPRICERECALCFORCURRENCIESWHENNOACTIONDISCOUNT", this.chkActionPriceRecalcOnlyWithoutActionDiscount.Checked, true);
            priceSettings.SetValue("ACTIONPRICES", "ALWAYSUSEBETTERACTIONPRICE", this.chkAlwaysUseBetterActionPrice.Checked, true);

            priceSettings.SetValue("INTERNATIONAL", "AutoUpdateCurrencyRates", chkAutoUpdateExchangeRates.Checked, true);
            // Both the source and period combos need a selected item here, because SelectedItem is
            // dereferenced without a check.
            priceSettings.SetValue("INTERNATIONAL", "AutoUpdateCurrencyRatesFrom", cbAutoExchangeRatesFrom.SelectedItem.ToString(), true);
            priceSettings.SetValue("INTERNATIONAL", "AutoUpdateCurrencyRatesPeriod", cbAutoUpdatePeriod.SelectedItem.ToString(), true);

            priceSettings.SetValue("INTERNATIONAL", "VATMODE", this.cbInternationalVATMode.SelectedIndex + 1, true);
            priceSettings.SetValue("INTERNATIONAL", "IAMTAXPAYERINEU", this.chkIAmTaxPayerInEU.Checked, true);

            // An empty mode is stored when the default country VAT option is unchecked. When it is
            // checked, index 0 maps to WITHOUTVAT and any other index, including -1, maps to
            // WITHVAT.
            string iRecalcMode = String.Empty;
            if (this.chkUseDefCountryVATForPrice.Checked)
            {
                switch (cbRecalcPriceWithDefCountry.SelectedIndex)
                {
                    case 0:
                        {
                            iRecalcMode = "WITHOUTVAT";
                            break;
                        }
                    default:
                        {
                            iRecalcMode = "WITHVAT";
                            break;
                        }
                }
            }

            priceSettings.SetValue("INTERNATIONAL", "RECALC_VAT_PRICETYPE", iRecalcMode);
            priceSettings.SetValue("INTERNATIONAL", "NO_VAT_OUTSIDE_EU", this.chkNoVATOutsideEU.Checked);
            priceSettings.SetValue("INTERNATIONAL", "NO_VAT_TO_REGISTERED_FOR_VAT_IN_EU", this.chkAllowNoVatToRegisteredInEU.Checked);

            // NONE is kept when no verification level is selected.
            EnumTaxPayerVerificationLevel iVerificationLevel = EnumTaxPayerVerificationLevel.NONE;
            // SelectedIndex -1 means nothing is selected.
            if (cbVATRegistrationVerificationLevel.SelectedIndex != -1)
                iVerificationLevel = comboIndexToVerificationLevel(cbVATRegistrationVerificationLevel.SelectedIndex);

            // The level is stored by its enum member name, not its number.
            priceSettings.SetValue("INTERNATIONAL", "REGISTERED_FOR_VAT_VERIFICATION_LEVEL", iVerificationLevel.ToString());

            priceSettings.SetValue("INTERNATIONAL", "NO_ONLINE_PAYMENT_WITHOUTVAT_EU", this.chkNoOnlinePaymentWithoutVATInEU.Checked);
            priceSettings.SetValue("INTERNATIONAL", "NO_ONLINE_PAYMENT_WITHOUTVAT_LOCAL", this.chkNoOnlinePaymentWithoutVATLocal.Checked);

            priceSettings.SetValue("INTERNATIONAL", "COUNTRYBYIP_REQUIRED", this.chkCheckCountryByIP.Checked);

            // The price section is saved before the order expiration time is parsed with
            // int.Parse. Non-numeric expiration text therefore throws after the price settings are
            // already stored.
            priceSettings.PrepareForUpdate();
            priceSettings.Save();

            // save order settings
            orderSettings.SetValue("GENERAL", "EXPIRATIONTIME", int.Parse(leExpirationTime.Text));
            // The rounding type is one-based like the component rounding type, and the mask is
            // parsed the same way with en-US culture.
            orderSettings.SetValue("GENERAL", "ORDERROUNDINGTYPE", cmbOrderRoundingType.SelectedIndex + 1);
            orderSettings.SetValue("GENERAL", "ORDERROUNDINGMASK", Convert.ToDouble(cmbOrderRoundingMask.SelectedItem, new CultureInfo("en-US")));
            orderSettings.SetValue("GENERAL", "PAYMENTFREEBYDELIVERY", chbPaymentFreeByDelivery.Checked);
            // The PREORDER subsection is created when it is missing, so the two SetValue calls
            // below have a subsection to write into.
            if (orderSettings.FindSubSection("preorder") == null)
            {
                GlobalSettSubSection gss = orderSettings.AddNewSubSection();
                gss.SubSectionCode = "PREORDER";
            }
            orderSettings.SetValue("PREORDER", "NOTINSTORE", this.chbPreOrderNotInStore.Checked);
            orderSettings.SetValue("PREORDER", "PREPARING", this.chbPreOrderPreparing.Checked);

            // As with the price section, PrepareForUpdate is called before Save.
            orderSettings.PrepareForUpdate();
            orderSettings.Save();

            // Order number elements and order state texts are written first. The order states and
            // mail settings objects are then saved only if they exist.
            orderNumberConstuctor.WriteElements();
            SaveOrderStatesTexts();
            if (_orderStates != null)
                _orderStates.Save();
            if (_mailSetting != null)
                _mailSetting.Save();

            // Other modules are told about order state changes only when the change flag is set.
            if (_orderStatesChanged)
                NotifyOtherModulesOrderStatesChanged();

            priceAdjustSection.PrepareForUpdate();
            priceAdjustSection.Save();

            // Reservation settings are saved through the shared business core, which is passed in
            // as the argument.
            InstanceInfo.Infrastructure.BusinessCore.TempProductReservationsSettings.Save(InstanceInfo.Infrastructure.BusinessCore);

            // The change flag is cleared only after every save above has completed, so an
            // exception leaves it set.
            dataChanged = false;

            return true;
        }
        /// <summary>
        /// Converts a zero-based combo index into the enum by adding one through a short cast, so
        /// index 0 gives the member whose value is 1.
        /// </summary>
        private EnumTaxPayerVerificationLevel comboIndexToVerificationLevel(int index)
        {
            return (EnumTaxPayerVerificationLevel)((short)index + 1);
        }
    }
}
