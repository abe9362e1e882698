/*
 * Computes a price for one product or order step by passing an initial CalcPrice through a
 * configurable pipeline for a given calculation level. The level's settings come from
 * BusinessCore.PriceModule. These settings decide which discount types apply, how several
 * discounts combine, which price they are computed from, whether a buying-price floor is enforced
 * and how rounding is done. Each computed discount is stored in CalcDiscounts and also passed to
 * the extra fees, which are then added at the levels they belong to. After that, external plugin
 * modules may rewrite the price, and VAT-free orders get their gross value forced to the net
 * value. Callers set the state-bearing properties (Discounts, BasePrice, Currency, CountryVatRate,
 * BuingPrice, ExtraPays, CalcDiscounts, CalcLog) before calling CalcPrice. A static per-level
 * cache of discount types is shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Quaretix.InShop.Modules.PriceModule {
    using System.Collections.Concurrent;
    using Quaretix.InShop.BusinessLayer;

    /// <summary>
    /// Holds the per-calculation state that is filled through properties. The constructor stores
    /// only the BusinessCore, so an instance is not usable for discounts or adjustment until the
    /// relevant properties are assigned.
    /// </summary>
    public class PriceCalculator
    {
        #region Fields

        private BusinessCore _BusinessCore;
        /// <summary>
        /// Discount source queried by GetApplicableDiscount and GetDiscountByType; it must be set
        /// before CalcPrice runs at any level that has discount types below 100 configured.
        /// </summary>
        private DiscountCollection _Discounts;
        /// <summary>
        /// Used instead of the passed price as the base for discount calculation when the level's
        /// DiscountApplyWayOnPrice is BasePrice.
        /// </summary>
        private CalcPrice _BasePrice;
        private CalcPrice.EnumRoundType _RoundType;
        /// <summary>
        /// Lower bound enforced by CheckForBuyingPrice; when null, the buying-price check is
        /// skipped entirely.
        /// </summary>
        private CalcPrice _BuyingPrice;
        /// <summary>
        /// Overwritten with BUYINGPRICEWITHMINMARGIN when the buying price replaces the computed
        /// price, so callers can read afterwards which price won.
        /// </summary>
        private EnumBasicPriceType _PriceType;
        private Currency _Currency;
        private CountryVATRate _CountryVatRate;
        private string _CatalogueNumber = string.Empty;
        /// <summary>
        /// When null, computed discounts are neither recorded nor forwarded to extra fees, because
        /// AddCalcDiscount requires this list.
        /// </summary>
        private List<CalcDiscount> _CalcDiscounts;
        /// <summary>
        /// Extra fees for the item; when null, nothing is added by ApplyExtraPay and no discount
        /// reaches any fee.
        /// </summary>
        private List<ExtraPay> _ExtraPay;
        #endregion

        #region Node 'ctor'

        /// <summary>
        /// Node 'ctor'
        /// </summary>
        /// <param name="inBusinessCore">BussinesCore object</param>
        public PriceCalculator(BusinessCore inBusinessCore)
        {
            _BusinessCore = inBusinessCore;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Base price though price and country VAT rate
        /// </summary>
        public CalcPrice BasePrice
        {
            get { return _BasePrice; }
            set { _BasePrice = value; }
        }
        /// <summary>
        /// Discount collection for internal purposes
        /// </summary>
        public DiscountCollection Discounts
        {
            get { return _Discounts; }
            set { _Discounts = value; }
        }
        /// <summary>
        /// Round to cent or 10 cent
        /// </summary>
        public CalcPrice.EnumRoundType RoundType
        {
            get { return _RoundType; }
            set { _RoundType = value; }
        }
        /// <summary>
        /// Buying price for internal purposes
        /// </summary>
        public CalcPrice BuingPrice
        {
            get { return _BuyingPrice; }
            set { _BuyingPrice = value; }
        }
        public EnumBasicPriceType PriceType
        {
            get { return _PriceType; }
            set { _PriceType = value; }
        }
        public Currency Currency
        {
            get
            {
                return _Currency;
            }
            set
            {
                _Currency = value;
            }
        }
        public CountryVATRate CountryVatRate
        {
            get
            {
                return _CountryVatRate;
            }
            set
            {
                _CountryVatRate = value;
            }
        }
        public List<CalcDiscount> CalcDiscounts
        {
            get
            {
                return _CalcDiscounts;
            }
            set
            {
                _CalcDiscounts = value;
            }
        }

        /// <summary>
        /// Types of 100 and above are skipped here; extra-fee definitions use that range, as the
        /// lookup by DiscountType minus 100 in ApplyExtraPay shows. The discount amount is computed
        /// from the base chosen by the level (BasePrice or the running Price) but is always added
        /// to the running Price. This lets several levels compute their discounts from one
        /// unchanged base price.
        /// </summary>
        public CalcPrice ApplyDiscount(CalcPrice Price, Discount Discount, PriceCalculationLevel CalculationLevelObject)
        {
            if ((Discount != null) && (Discount.DiscountType < 100))
            {
                CalcPrice PriceApply = null;
                switch (CalculationLevelObject.DiscountApplyWayOnPrice)
                {
                    case (int)PriceCalculationLevel.EnumDiscountApplyWayOnPrice.BasePrice:
                        PriceApply = BasePrice;
                        break;
                    case (int)PriceCalculationLevel.EnumDiscountApplyWayOnPrice.Price:
                        PriceApply = Price;
                        break;
                }
                // The CalcDiscount uses the calculator's country VAT rate; a null result leaves
                // Price unchanged and records nothing.
                CalcDiscount CalcDiscount = PriceApply.ApplyDiscount(Discount, _CountryVatRate);
                if (CalcDiscount != null)
                {
                    if (CalcLog != null)
                    {
                        String DiscountApplicationType = ((EnumDiscountApplicationType)CalculationLevelObject.DiscountApplicationType).ToString();
                        // The log text is built only when a log exists, which avoids the string
                        // formatting cost otherwise.
                        Log("..Applying " + DiscountApplicationType + " discount, vypocet z ceny bez DPH: " + PriceApply.Value.ToString("0.####") + " s DPH: " + PriceApply.ValueWithVat.ToString("0.####"),
                            Discount, CalcDiscount);
                    }
                    // Added to Price rather than to PriceApply, so the base price object used for
                    // the computation keeps its value.
                    Price.Add(CalcDiscount);
                    // Records the discount and forwards it to the extra fees. The level id is cast
                    // to EnumCalculationLevel, so fee discounting depends on the level ids
                    // matching the enum values.
                    AddCalcDiscount(CalcDiscount, (EnumCalculationLevel)CalculationLevelObject.IDPriceCalculationLevel);
                    // A non-zero discount marks the price as computed and clears the adjusted
                    // flags. AdjustProductPrice with OnlyForCalculatedPrice relies on these flags
                    // to decide whether rounding to price points may run.
                    if ((CalcDiscount.Value != 0) || (CalcDiscount.ValueWithVat != 0))
                    {
                        Price.IsCalculatedValue = true;
                        Price.IsAdjustedValue = false;
                        Price.IsAdjustedValueWithVat = false;
                    }
                }
                // The same instance that was passed in is returned, now modified.
                return Price;
            }
            else
                return Price;
        }

        private void AddCalcDiscount(CalcDiscount CalcDiscount, EnumCalculationLevel CalcLevel)
        {
            // Both the list and the discount must be present; otherwise the extra fees also miss
            // the discount.
            if ((this._CalcDiscounts != null) && (CalcDiscount != null))
            {
                this._CalcDiscounts.Add(CalcDiscount);
                this.ApplyDiscountOnExtraPay(CalcDiscount, CalcLevel);
            }
        }

        #endregion

        #region ExtraPay
        /// <summary>
        /// Price modifier given by within the item extra fee
        /// </summary>
        public List<ExtraPay> ExtraPays
        {
            get
            {
                return _ExtraPay;
            }
            set
            {
                _ExtraPay = value;
            }
        }
        /// <summary>
        /// ma byt OBSOLETE dan timto stavem programatori chteji, aby se PriceCalculator stal rozdelenejsi
        /// </summary>
        public static CalcPrice ApplyExtraPay(CalcPrice InitPrice, EnumCalculationLevel CalcLevel, List<ExtraPay> extrapays)
        {
            // Unlike the instance overload, PRODUCTPRICE fees are added only at CARTITEM, with no
            // OnePerItem lookup, and the fee list comes from the caller. InitPrice is modified in
            // place and returned.
            if (extrapays != null)
            {
                for (int i = 0; i < extrapays.Count; i++)
                {
                    switch (extrapays[i].IncludeAt)
                    {
                        case ExtraPay.EnumExtraPayInclude.NONE:
                            break;
                        case ExtraPay.EnumExtraPayInclude.PRODUCTPRICE:
                            // Per-unit fee values are used at item and catalogue levels, while
                            // cart and order levels use the amount-based ValueForAmount and
                            // ValueWithForAmount.
                            if (CalcLevel == EnumCalculationLevel.CARTITEM)
                                InitPrice.AddValues(extrapays[i].Value, extrapays[i].ValueWithVat);
                            break;
                        case ExtraPay.EnumExtraPayInclude.SUMPRODUCTSPRICE:
                            if (CalcLevel == EnumCalculationLevel.CARTBASEPRICE)
                                InitPrice.AddValues(extrapays[i].ValueForAmount, extrapays[i].ValueWithForAmount);
                            break;
                        case ExtraPay.EnumExtraPayInclude.ORDERPRICE:
                            if (CalcLevel == EnumCalculationLevel.ORDER)
                                InitPrice.AddValues(extrapays[i].ValueForAmount, extrapays[i].ValueWithForAmount);
                            break;
                        case ExtraPay.EnumExtraPayInclude.CATALOGUEPRICE:
                            if (CalcLevel == EnumCalculationLevel.UNIPRICEWITHPROPS)
                                InitPrice.AddValues(extrapays[i].Value, extrapays[i].ValueWithVat);
                            break;
                        default:
                            break;
                    }
                }
            }
            return InitPrice;
        }
        /// <summary>
        /// Applying of current ExtraPays list based on <paramref name="CalcLevel"/> value
        /// </summary>
        public CalcPrice ApplyExtraPay(CalcPrice InitPrice, EnumCalculationLevel CalcLevel)
        {
            // Each fee is added at most once per call, and only when the requested level matches
            // the fee's IncludeAt target; NONE fees and fees at other levels are ignored.
            if (this._ExtraPay != null)
            {
                for (int i = 0; i < _ExtraPay.Count; i++)
                {
                    ExtraPay extrapay = _ExtraPay[i];
                    switch (extrapay.IncludeAt)
                    {
                        case ExtraPay.EnumExtraPayInclude.NONE:
                            break;
                        case ExtraPay.EnumExtraPayInclude.PRODUCTPRICE:
                            // pokud extrapay je includovan v cene produktu a zaroven k tomu ma byt za kazdy produkt jednou nebo je skutecne includovan v cene produktu.
                            ExtraPaySetting extrapaysetting = this._BusinessCore.PriceModule.getExtraPaySetting(extrapay.ExtraPayDef.DiscountType - 100);
                            // A fee with no setting, or with OnePerItem false, is added at
                            // CARTITEM for every cart item. With OnePerItem true it is added only
                            // at PRICEFORAMOUNT. For example, a fee of 5 with OnePerItem set adds
                            // 5 once to the amount price instead of 5 on the unit-level item
                            // price.
                            bool erperitem = ((extrapaysetting == null) || (!extrapaysetting.OnePerItem));
                            if (
                                ((CalcLevel == EnumCalculationLevel.CARTITEM) && (erperitem)) ||
                                ((CalcLevel == EnumCalculationLevel.PRICEFORAMOUNT) && (!erperitem))
                                )
                                InitPrice.AddValues(extrapay.Value, extrapay.ValueWithVat);
                            break;
                        case ExtraPay.EnumExtraPayInclude.SUMPRODUCTSPRICE:
                            // maji byt pouzitu pro kalkulaci cen v kosiku
                            if (CalcLevel == EnumCalculationLevel.CARTBASEPRICE)
                                InitPrice.AddValues(extrapay.ValueForAmount, extrapay.ValueWithForAmount);
                            break;
                        case ExtraPay.EnumExtraPayInclude.ORDERPRICE:
                            if (CalcLevel == EnumCalculationLevel.ORDER)
                                InitPrice.AddValues(extrapay.ValueForAmount, extrapay.ValueWithForAmount);
                            break;
                        case ExtraPay.EnumExtraPayInclude.CATALOGUEPRICE:
                            if (CalcLevel == EnumCalculationLevel.UNIPRICEWITHPROPS)
                                InitPrice.AddValues(extrapay.Value, extrapay.ValueWithVat);
                            break;
                    }
                }
            }
            return InitPrice;
        }
        /// <summary>
        /// Applying of discount on current ExtraPays list based on <paramref name="CalcLevel"/> value
        /// </summary>
        public void ApplyDiscountOnExtraPay(CalcDiscount discount, EnumCalculationLevel CalcLevel)
        {
            // Passes a just-computed discount on to each fee according to the fee's
            // ApplyOnDiscounts. ALLDISCOUNTS takes every discount, PRODUCTDISCOUNTS takes only
            // discounts from product-part and unit levels, and VOLUMEDISCOUNTS takes only
            // CARTPRICE discounts. NOTAPPLY matches no case, so such fees keep their value.
            if (this._ExtraPay != null)
            {
                for (int i = 0; i < _ExtraPay.Count; i++)
                {
                    switch (_ExtraPay[i].ApplyOnDiscounts)
                    {
                        case ExtraPay.EnumExtraPayApplyDiscount.ALLDISCOUNTS:
                            _ExtraPay[i].ApplyDiscount(discount);
                            break;
                        case ExtraPay.EnumExtraPayApplyDiscount.PRODUCTDISCOUNTS:
                            if ((CalcLevel == EnumCalculationLevel.AMOUNTPARTBASEPRICE) ||
                                (CalcLevel == EnumCalculationLevel.UNIPARTBASEPRICE) ||
                                (CalcLevel == EnumCalculationLevel.PARTBASEPRICE) ||
                                (CalcLevel == EnumCalculationLevel.UNIPRICEWITHPROPS) ||
                                (CalcLevel == EnumCalculationLevel.UNITPRICE))
                                _ExtraPay[i].ApplyDiscount(discount);
                            break;
                        case ExtraPay.EnumExtraPayApplyDiscount.VOLUMEDISCOUNTS:
                            if (CalcLevel == EnumCalculationLevel.CARTPRICE)
                                _ExtraPay[i].ApplyDiscount(discount);
                            break;
                    }
                }
            }
        }




        #endregion
        #region Calc methods

        /// <summary>
        /// Same calculation with the level's rounding applied.
        /// </summary>
        public CalcPrice CalcPrice(CalcPrice InitPrice, EnumCalculationLevel CalculationLevel)
        {
            return this.CalcPrice(InitPrice, CalculationLevel, false);
        }

        /// <summary>
        /// Order matters: discounts, the validity cut-off, the buying-price floor, extra fees,
        /// external modules, rounding, then VAT-free handling. Fees are added after the floor
        /// check, so they can lift a price above the buying price but are never replaced by it.
        /// </summary>
        public CalcPrice CalcPrice(CalcPrice InitPrice, EnumCalculationLevel CalculationLevel, bool ForceDisableRounding)
        {
            CalcPrice InitialPrice;
            PriceCalculationLevel CalculationLevelObject;
            Discount BestDiscount;
            List<EnumDiscountType> DiscountTypes;
            DateTime? NextMinDiscountValidSince;

            // Works on a copy, so the caller's InitPrice keeps its value and is later passed
            // unchanged to the external modules as the full price.
            InitialPrice = InitPrice.Copy();
            // 1. read preferences
            CalculationLevelObject = _BusinessCore.PriceModule.GetPriceCalculationLevel(CalculationLevel);

            BestDiscount = null;
            // 2. apply discount and adjust price from various sources
            DiscountTypes = ReadDiscountTypesForCalculationLevel(CalculationLevelObject);
            if ((DiscountTypes != null) && DiscountTypes.Count > 0)
            {
                // jen jedna sleva (zda ta nejlevnejsi)
                if (CalculationLevelObject.DiscountApplicationType == (int)EnumDiscountApplicationType.BestDiscount)
                {
                    BestDiscount = this.GetMaxDiscount(InitialPrice, DiscountTypes);
                    InitialPrice = this.ApplyDiscount(InitialPrice, BestDiscount, CalculationLevelObject);
                }
                else if (CalculationLevelObject.DiscountApplicationType == ((int) EnumDiscountApplicationType.HighestDiscountPriority))
                {
                    BestDiscount = this.GetDiscountWithHighestPriority(DiscountTypes);
                    InitialPrice = this.ApplyDiscount(InitialPrice, BestDiscount, CalculationLevelObject);
                }
                else if (CalculationLevelObject.DiscountApplicationType == (int)EnumDiscountApplicationType.SummedDiscounts)
                {
                    InitialPrice = this.ApplyDiscounts(DiscountTypes, InitialPrice, CalculationLevelObject);
                }
            }

            if (CalculationLevel == EnumCalculationLevel.CARTPRICE)
            { // second run for adding addtional discounts from various sources to the first one (rules: volume etc.)
                // A new list is created instead of adding to DiscountTypes, because that list may
                // be the shared cached instance.
                DiscountTypes = new List<EnumDiscountType>();
                DiscountTypes.Add(EnumDiscountType.ADDITIONAL);
                // At CARTPRICE the ADDITIONAL discounts are added on top of the first pass.
                // Because DiscountTypes now holds only ADDITIONAL, the validity check below then
                // looks only at that type for this level.
                InitialPrice = this.ApplyDiscounts(DiscountTypes, InitialPrice, CalculationLevelObject);
            }                

            NextMinDiscountValidSince = this.GetNextMinDiscountValidSince(DiscountTypes);
            // ValidTo is shortened to the earliest start of a discount that begins in the future,
            // so the price stops being valid when that discount takes effect. A ValidTo of
            // DateTime.MinValue counts as unset and is simply replaced.
            if ((NextMinDiscountValidSince != null) && ((InitialPrice.ValidTo == DateTime.MinValue) || (((DateTime)NextMinDiscountValidSince) < InitialPrice.ValidTo)))
                InitialPrice.ValidTo = (DateTime)NextMinDiscountValidSince;
            // The buying-price floor needs all three conditions: the level setting, a buying price
            // assigned, and the module-wide switch.
            if (CalculationLevelObject.CheckBuyingPrice && (_BuyingPrice != null) && _BusinessCore.PriceModule.CheckBuyingPriceEnabled)
            {
                InitialPrice = this.CheckForBuyingPrice(InitialPrice);
            }
            InitialPrice = this.ApplyExtraPay(InitialPrice, CalculationLevel);
            // External modules receive both the untouched original price and the price computed so
            // far.
            InitialPrice = this.CalcPriceByExternalModules(InitPrice, InitialPrice, CalculationLevelObject);
            if (!ForceDisableRounding)
                InitialPrice = this.RoundPrice(CalculationLevelObject, InitialPrice);

            // For VAT-free orders the gross value and its flags are copied from the net value. The
            // VAT rate object is replaced by a new one built only from the same country.
            if (VATFreeOrder)
            {
                InitialPrice.ValueWithVat = InitialPrice.Value;
                InitialPrice.IsAdjustedValueWithVat = InitialPrice.IsAdjustedValue;
                InitialPrice.IsCalculatedValueWithVat = InitialPrice.IsCalculatedValue;
                if (InitialPrice.CountryVatRate != null)
                    InitialPrice.CountryVatRate = new CountryVATRate(_BusinessCore, InitialPrice.CountryVatRate.Country);
                this.Log("this is VAT free order, taking ValueWithVat from Value");
            }
            return InitialPrice;
        }

        #endregion

        #region Obsah
        /// <summary>
        /// Cache of discount types per level id, shared by all instances for the life of the
        /// process. Later changes to PriceModule.DiscountTypes are not seen for levels already
        /// cached.
        /// </summary>
        private static ConcurrentDictionary<int, List<EnumDiscountType>> _discountsForCalculationLevel = new ConcurrentDictionary<int, List<EnumDiscountType>>();

        /// <summary>
        /// All log overloads do nothing when CalcLog is null, and each prefixes the message with
        /// the catalogue number.
        /// </summary>
        private void Log(string msg)
        {
            if (CalcLog != null)
            {
                CalcLog.Add(new LogItem(CatalogueNumber + ": " + msg));
            }
        }
        private void Log(string msg, Discount discount)
        {
            if (CalcLog != null)
                CalcLog.Add(new PricesForProductPart.DiscountLogItem(CatalogueNumber + ": " + msg, discount));
        }
        private void Log(string msg, Discount discount, CalcDiscount calcDiscount)
        {
            if (CalcLog != null)
                CalcLog.Add(new PricesForProductPart.DiscountLogItem(CatalogueNumber + ": " + msg, discount, calcDiscount));
        }
        private void Log(string msg, CalcPrice calcPrice, EnumBasicPriceType? priceType)
        {
            if (CalcLog != null)
            {
                CalcLog.Add(new PriceLogItem(CatalogueNumber + ": " + msg, calcPrice, priceType));
            }
        }

        /// <summary>
        /// Adjust product price for include or remove decimal places
        /// </summary>
        internal CalcPrice AdjustProductPrice(CalcPrice price, bool isAction)
        {
            // Requires Currency to be set. Adjustment is skipped when the currency has no setting
            // or it is disabled, when it is limited to computed prices and neither value is
            // computed, or when it is limited to promotions and isAction is false.
            if ((_Currency.ProductPriceAdjustSetting != null) && (_Currency.ProductPriceAdjustSetting.AdjustEnabled))
            {
                PriceAdjustSetting priceAdjustSetting = _Currency.ProductPriceAdjustSetting;

                // A price counts as computed when either its net or its gross value was computed,
                // for example after a non-zero discount in ApplyDiscount.
                bool isCalculatedPrice = price.IsCalculatedValue || price.IsCalculatedValueWithVat;
                if (priceAdjustSetting.OnlyForCalculatedPrice && !isCalculatedPrice)
                {
                    this.Log("Adjust: NOT ADJUSTING, only for calculated price and price is not calculated", price, null);
                    return price; // no adjusting of price
                }
                else if (priceAdjustSetting.OnlyForAction && !isAction)
                {
                    this.Log("Adjust: NOT ADJUSTING, only for action, no action", price, null);
                    return price;
                }
                else
                {
                    // The adjustment works on a copy, so the original stays available for the
                    // change comparisons below.
                    CalcPrice adjustedPrice = price.Copy();

                    // Under OnlyForCalculatedPrice, each value is adjusted only if that value
                    // itself was computed. Without the restriction, both values are adjusted.
                    if (!priceAdjustSetting.OnlyForCalculatedPrice || price.IsCalculatedValue)
                    {
                        adjustedPrice.Value = priceAdjustSetting.GetAdjustedPrice(adjustedPrice.Value, false);
                    }
                    if (!priceAdjustSetting.OnlyForCalculatedPrice || price.IsCalculatedValueWithVat)
                    {
                        adjustedPrice.ValueWithVat = priceAdjustSetting.GetAdjustedPrice(adjustedPrice.ValueWithVat, true);
                    }
                    // The adjusted flags are set only when adjustment actually changed a value.
                    if (price.Value != adjustedPrice.Value)
                        adjustedPrice.IsAdjustedValue = true;
                    if (price.ValueWithVat != adjustedPrice.ValueWithVat)
                        adjustedPrice.IsAdjustedValueWithVat = true;
                    this.Log("Adjust: after adjustation", adjustedPrice, null);

                    // When the gross value moved and the setting asks for it, the net value is
                    // derived again from the new gross value. This step is skipped for VAT-free
                    // orders that use zero VAT rates, where deriving from gross makes no sense.
                    if ((adjustedPrice.ValueWithVat != price.ValueWithVat) && priceAdjustSetting.RecalculatePriceWithoutVat &&
                        !(this.VATFreeOrder && _BusinessCore.PriceModule.UseZeroVatRatesForVATFreeOrders))
                    {
                        this.Log("Adjust: recalculating price without VAT");
                        // Value is overwritten before CalculatePricesForVat with the calculator's
                        // VAT rate, and the value read back afterwards is treated as the
                        // recalculated net price, which is then adjusted with the net-price rule.
                        adjustedPrice.Value = int.MinValue;
                        adjustedPrice.CalculatePricesForVat(_CountryVatRate);
                        double withoutAdjustValue = adjustedPrice.Value;
                        adjustedPrice.Value = priceAdjustSetting.GetAdjustedPrice(adjustedPrice.Value, false);
                        if (withoutAdjustValue != adjustedPrice.Value)
                            adjustedPrice.IsAdjustedValue = true;
                        if (CalcLog != null)
                            this.Log("Adjust: price without VAT recalculated for VAT rate " + _CountryVatRate.Rate.ToString(), adjustedPrice, null);
                    }

                    return adjustedPrice;
                }
            }
            else
            {
                this.Log("Adjust: NOT ADJUSTING, disabled by setting");
                return price;
            }
        }

        #region Public properties

        /// <summary>
        /// Used as the prefix of every log entry and passed to external modules.
        /// </summary>
        public string CatalogueNumber
        {
            get { return _CatalogueNumber; }
            set { _CatalogueNumber = value; }
        }
        /// <summary>
        /// Optional; null turns off all logging.
        /// </summary>
        public CalcLog CalcLog { get; set; }
        /// <summary>
        /// Controls the gross-equals-net handling at the end of CalcPrice and the skip of net
        /// recalculation during adjustment.
        /// </summary>
        public bool VATFreeOrder { get; set; }

        #endregion

        #region Look up methods
        private CalcPrice CalcPriceByExternalModules(CalcPrice InitPrice, CalcPrice FinishPrice, PriceCalculationLevel CalculationLevel)
        {
            CalcPrice result = null;
            // Requires InitPrice to carry a country VAT rate and a currency, because their Rate
            // and Code are read for the plugin parameters.
            if (CalculationLevel.IsDefinedExternalModule())
            {
                result = FinishPrice.Copy();
                InShop.Modules.InshopPaymentPluginInterface.PluginInputParams params_ = new InShop.Modules.InshopPaymentPluginInterface.PluginInputParams();
                params_.CatalogueNumber = this.CatalogueNumber;
                // The plugin application path is two directory levels above the configuration
                // directory.
                params_.AppPath = Path.Combine(_BusinessCore.Config.ConfigDir, @"..\..\");

                params_.FullPrice = InitPrice.Value;
                params_.FullPriceWithVat = InitPrice.ValueWithVat;
                params_.VatRate = InitPrice.CountryVatRate.Rate;
                params_.CurrencyCode = InitPrice.Currency.Code;
                params_.Price = FinishPrice.Value;
                params_.PriceWithVat = FinishPrice.ValueWithVat;
                // The action parameters come from the shared PriceModule, so they are the same for
                // every calculator using that core.
                params_.InputActionParams = _BusinessCore.PriceModule.PriceCalcArgs;

                InShop.Modules.InshopPaymentPluginInterface.PluginOutput outputParams;
                InShop.Modules.InshopPaymentPluginInterface.IInshopPaymentPluginInterface[] IPayment = CalculationLevel.GetInterfaces();
                // Modules run in the order returned by GetInterfaces, each receiving the previous
                // module's output as Price while FullPrice stays the original price.
                foreach (InShop.Modules.InshopPaymentPluginInterface.IInshopPaymentPluginInterface ppiin in IPayment)
                {
                    outputParams = ppiin.ReCalcPrices(CalculationLevel.PrimaryKey, params_);

                    // Keys reported as obsolete are inserted or overwritten in the shared
                    // PriceModule.ObsoleteParams. Keys reported as used are then removed, but only
                    // when the module also returned obsolete parameters.
                    if (outputParams.ObsoleteParams != null)
                    {
                        foreach (Object key in outputParams.ObsoleteParams.Keys)
                        {
                            if (_BusinessCore.PriceModule.ObsoleteParams.ContainsKey(key))
                                _BusinessCore.PriceModule.ObsoleteParams[key] = outputParams.ObsoleteParams[key];
                            else _BusinessCore.PriceModule.ObsoleteParams.Add(key, outputParams.ObsoleteParams[key]);
                        }
                        if (outputParams.UsedParams != null)
                        {
                            foreach (Object key in outputParams.UsedParams.Keys)
                            {
                                if (_BusinessCore.PriceModule.ObsoleteParams.ContainsKey(key))
                                    _BusinessCore.PriceModule.ObsoleteParams.Remove(key);
                            }
                        }
                    }
                    // The module's output replaces both values of the result; the computed and
                    // adjusted flags are left as they were.
                    result.Value = outputParams.Price;
                    result.ValueWithVat = outputParams.PriceWithVat;
                    if (CalcLog != null)
                        Log("External module " + ppiin.GetType().Name, result, null);
                    params_.Price = outputParams.Price;
                    params_.PriceWithVat = outputParams.PriceWithVat;
                }
            }
            else result = FinishPrice;

            return result;
        }

        /// <summary>
        /// Rounds Price in place. The boolean selects product rounding (true) or order rounding
        /// (false), and the precision comes from the RoundType property.
        /// </summary>
        internal CalcPrice RoundPrice(PriceCalculationLevel CalculationLevelObject, CalcPrice Price)
        {
            // Rounding types other than ORDERROUNDING and PRODUCTROUNDING leave the price unrounded.
            switch (CalculationLevelObject.RoundingType)
            {
                case (int)Quaretix.InShop.Modules.PriceModule.CalcPrice.EnumRounding.ORDERROUNDING:
                    Price.RoundPrice(false, _RoundType, CalcLog);
                    if (CalcLog != null)
                        Log("After rounding as order, RoundType:" + _RoundType.ToString(), Price, null);
                    break;
                case (int)Quaretix.InShop.Modules.PriceModule.CalcPrice.EnumRounding.PRODUCTROUNDING:
                    Price.RoundPrice(true, _RoundType, CalcLog);
                    if (CalcLog != null)
                        Log("After rounding as product, RoundType:" + _RoundType.ToString(), Price, null);
                    break;
            }
            return Price;
        }

        private CalcPrice CheckForBuyingPrice(CalcPrice Price)
        {
            // The computed price is kept only when it compares strictly above the buying price.
            // For example, a price of 80 against a buying price of 100 returns a copy of the
            // buying price, and so does a price exactly equal to it.
            if (Price.ComparePrice(_BuyingPrice) > 0)
                return Price;
            else
            {
                _PriceType = EnumBasicPriceType.BUYINGPRICEWITHMINMARGIN;
                return _BuyingPrice.Copy();
            }
        }

        /// <summary>
        /// Walks the types in list order, which is the order of PriceModule.DiscountTypes for the
        /// level. The first type with an applicable discount wins; null means none applied.
        /// </summary>
        private Discount GetDiscountWithHighestPriority(List<EnumDiscountType> discountTypes)
        {
            Discount BestDiscount = null;

            for (int i = 0; i < discountTypes.Count; i++)
            {
                if (((int)discountTypes[i]) < 100)
                {
                    BestDiscount = _Discounts.GetApplicableDiscount(discountTypes[i]);
                    if (BestDiscount != null)
                        return BestDiscount;
                }
            }
            return BestDiscount;
        }

        /// <summary>
        /// Iterator brande which makes discounts and compare them together to
        /// return the best one discount
        /// </summary>
        /// <param name="InitPrice">Initial price for discount calculation</param>
        /// <param name="discountTypes">Discount type list</param>
        /// <returns>The best discount</returns>
        private Discount GetMaxDiscount(CalcPrice InitPrice, List<EnumDiscountType> discountTypes)
        {
            // Discounts are compared against the net value of the initial price. When a type
            // yields no discount, BestDiscount stays null and the next type is tried as the first
            // candidate. A later discount replaces the current one only when CompareDiscount
            // returns a negative value, so ties keep the earlier type.
            Discount BestDiscount = null;
            Discount tempDiscount;
            double initpriceval = InitPrice.Value;

            for (int i = 0; i < discountTypes.Count; i++)
            {
                if (((int)discountTypes[i]) < 100)
                {
                    if (BestDiscount == null)
                        BestDiscount = _Discounts.GetApplicableDiscount(discountTypes[i]);
                    else
                    {
                        tempDiscount = _Discounts.GetApplicableDiscount(discountTypes[i]);
                        if (tempDiscount != null)
                            if (BestDiscount.CompareDiscount(tempDiscount, initpriceval) < 0)
                                BestDiscount = tempDiscount;
                    }
                }
            }
            return BestDiscount;
        }
        /// <summary>
        /// Returns a new list that keeps, in order, only the types below 100.
        /// </summary>
        private List<EnumDiscountType> GetEnabledDiscountForPriceListType(List<EnumDiscountType> discountTypes)
        {
            List<EnumDiscountType> discounts = new List<EnumDiscountType>();

            for (int i = 0; i < discountTypes.Count; i++)
            {
                if (((int)discountTypes[i]) < 100)
                {
                    discounts.Add(discountTypes[i]);
                }
            }
            return discounts;
        }

        /// <summary>
        /// Looks for discounts that are not valid now but start in the future, using local time,
        /// and returns the earliest start. It returns null when there is none, so the caller leaves
        /// ValidTo alone.
        /// </summary>
        private DateTime? GetNextMinDiscountValidSince(List<EnumDiscountType> discountTypes)
        {
            DateTime NextValidSince = DateTime.MaxValue;

            List<Discount> discounts = GetAllDiscountsByTypes(discountTypes);
            foreach (Discount discount in discounts)
            {
                if (!discount.IsValidDiscount())
                    if (discount.ValidSince > DateTime.Now) //disconted in future
                        if (discount.ValidSince < NextValidSince)
                            NextValidSince = discount.ValidSince;
            }

            if (NextValidSince < DateTime.MaxValue)
                return NextValidSince;
            else return null;
        }

        /// <summary>
        /// At most one discount per type is collected, using GetDiscountByType; types of 100 and
        /// above are skipped.
        /// </summary>
        private List<Discount> GetAllDiscountsByTypes(List<EnumDiscountType> discountTypes)
        {
            List<Discount> discounts = new List<Discount>();

            if (discountTypes.Count > 0)
            {
                for (int i = 0; i < discountTypes.Count; i++)
                {
                    if (((int)discountTypes[i]) < 100)
                    {
                        Discount discount = _Discounts.GetDiscountByType(discountTypes[i]);
                        if (discount != null)
                            if (discount.IsValidDiscount(false))
                            {
                                discounts.Add(discount);
                            }
                    }
                }
            }
            return discounts;
        }

        /// <summary>
        /// Each applicable discount is computed from the same PriceApply and collected in a
        /// separate accumulator. The accumulator is added to Price once at the end, so discounts in
        /// the summed mode are not applied to one another's results.
        /// </summary>
        private CalcPrice ApplyDiscounts(List<EnumDiscountType> discountTypes, CalcPrice Price, PriceCalculationLevel PriceCalculationlevel)
        {
            CalcPrice PriceApply;
            CalcDiscount CalcDiscount;
            // The accumulator uses the calculator's currency and country VAT rate, not the values
            // of the passed price.
            CalcPrice CalcDiscountPrice = new CalcPrice(_BusinessCore, this._Currency, this._CountryVatRate);

            switch (PriceCalculationlevel.DiscountApplyWayOnPrice)
            {
                case (int)PriceCalculationLevel.EnumDiscountApplyWayOnPrice.BasePrice:
                    PriceApply = this._BasePrice;
                    break;
                case (int)PriceCalculationLevel.EnumDiscountApplyWayOnPrice.Price:
                    PriceApply = Price;
                    break;
                default:
                    PriceApply = Price;
                    break;
            }
            if (discountTypes.Count > 0)
            {
                List<Discount> Discounts = new List<Discount>();
                for (int i = 0; i < discountTypes.Count; i++)
                {
                    if (((int)discountTypes[i]) < 100)
                    {
                        Discount Discount = _Discounts.GetApplicableDiscount(discountTypes[i]);
                        if (Discount != null)
                        { //nepocitani se slevy ktere nemohou byt aplikovany nebo jsou v budoucnosti
                            Discounts.Add(Discount);
                        }
                    }
                }
                if (Discounts.Count > 0)
                {
                    if (CalcLog != null)
                        Log("Applying sum of " + Discounts.Count.ToString() + " discounts, vypocet z ceny bez DPH: " + PriceApply.Value.ToString("0.####") + ", s DPH:" + PriceApply.ValueWithVat.ToString("0.####"));

                    for (int i = 0; i < Discounts.Count; i++)
                    {
                        Discount Discount = Discounts[i];
                        CalcDiscount = PriceApply.ApplyDiscount(Discount, _CountryVatRate);
                        Log("..Applying discount", Discount, CalcDiscount);
                        CalcDiscountPrice.Add(CalcDiscount);
                        AddCalcDiscount(CalcDiscount, (EnumCalculationLevel)PriceCalculationlevel.IDPriceCalculationLevel);
                    }
                }
            }
            // The accumulator is added even when no discount applied; the flags below change only
            // when its total is non-zero.
            Price.Add(CalcDiscountPrice);
            if ((CalcDiscountPrice.Value != 0) || (CalcDiscountPrice.ValueWithVat != 0))
            {
                Price.IsCalculatedValue = true;
                Price.IsAdjustedValue = false;
                Price.IsAdjustedValueWithVat = false;
                Log("..Price after discount", Price, null);
            }
            return Price;
        }

        /// <summary>
        /// The check and the read are separate steps, and GetOrAdd keeps whichever list was stored
        /// first. On a concurrent first call the list returned here may therefore differ from the
        /// cached one, though both hold the same types.
        /// </summary>
        private List<EnumDiscountType> ReadDiscountTypesForCalculationLevel(PriceCalculationLevel CalculationLevelObject)
        {
            if (_discountsForCalculationLevel.ContainsKey(CalculationLevelObject.IDPriceCalculationLevel) )
                return _discountsForCalculationLevel[CalculationLevelObject.IDPriceCalculationLevel] ;

            List<EnumDiscountType> DiscountTypes = new List<EnumDiscountType>();
            for (int i = 0; i < _BusinessCore.PriceModule.DiscountTypes.Count; i++)
            {
                // Types are matched by level id and kept in PriceModule order, which is the
                // priority order used by HighestDiscountPriority.
                if( _BusinessCore.PriceModule.DiscountTypes[i].IDPriceCalculationLevel == CalculationLevelObject.IDPriceCalculationLevel)
                {
                    DiscountTypes.Add((EnumDiscountType) _BusinessCore.PriceModule.DiscountTypes[i].IDDiscountType);
                }
            }
            _discountsForCalculationLevel.GetOrAdd(CalculationLevelObject.IDPriceCalculationLevel, DiscountTypes);
            return DiscountTypes;
        }
        #endregion

        #endregion
    }
}
