/*
 * Works out the price of one product entry for a chosen currency, country and quantity, along with
 * its catalogue price, buying price and extra payments. CalcPrice drives the flow: it loads
 * discounts if needed, gets candidate prices, picks a starting price by price type and quantity
 * threshold, and turns it into a CalcPrice adjusted for margin, extra payments, unit amount and
 * currency. It then runs a PriceCalculator with the discounts allowed for that price type. For
 * ordinary entries it tries other starting prices, keeps whichever gives the lower net result, and
 * may swap the catalogue price for a minimal historic price. Results pass between the steps
 * through instance fields, so the order of steps matters.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.BusinessLayer;
using BusinessConfig = Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.General;
using System.Linq;
using System.Threading.Tasks;

namespace Quaretix.InShop.Modules.PriceModule
{
    /// <summary>
    /// Holds the pricing state of one ISubItemForPriceCalc. After CalcPrice, UnitPartBasePrice,
    /// AmountPartBasePrice, CatPrice, PriceType and CalcDiscounts describe the result. All
    /// intermediate values live in mutable fields that each CalcPrice call overwrites, so two
    /// calculations running at once on one instance would mix their state.
    /// </summary>
    public class PricesForProductPart:IInShopItem
    {
        protected BusinessCore _BusinessCore = null;
        /// <summary>
        /// Buying price converted to the active VAT rate and the selected currency, less any
        /// minimal-margin discount. It is null when no buying price was selected.
        /// GetBuyingPriceWithMinimalDiscount fills it during CalcPrice, and the result is handed to
        /// the calculator.
        /// </summary>
        protected CalcPrice _BuyingPriceWithMin = null;
        /// <summary>
        /// Copy of _PartBasePrice given to the calculator as its base price. It is created lazily
        /// by SetBasePriceForCalculator.
        /// </summary>
        private CalcPrice _PriceForDiscountApply = null;
        protected CalcPrice _AuxCalcPrice;

        /// <summary>
        /// Vraci cenu pro nastaveni pro kalkulator
        /// </summary>
        /// <returns></returns>
        internal CalcPrice SetBasePriceForCalculator()
        {
            // The copy is made on the first call only; later calls return that same object.
            if (_PriceForDiscountApply == null)
                _PriceForDiscountApply = _PartBasePrice.Copy();
            return _PriceForDiscountApply;
        }

        /// <summary>
        /// Vraci object schovany da cestou
        /// </summary>
        /// <param name="Name">Jmeno member object bez kdazene instance.</param>
        /// <returns>object odpovidaji Name</returns>
        public object GetValue(string Name)
        {
            // Follows a dotted property path starting at this object. For example,
            // "Product.Product.CatalogueNumber" reads Product, then that object's Product, then
            // CatalogueNumber. Empty segments are dropped, so "a..b" behaves like "a.b". An empty
            // or all-dot name gives no segments and returns null.
            string[] parts = Name.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            string partName = string.Empty;
            object parentObject = this;
            object returnObject = null;

            for (int i = 0; i < parts.Length; i++)
            {
                // Each segment is trimmed, so spaces around the dots do not matter.
                partName = parts[i].Trim();
                returnObject = GetObject(parentObject, partName);

                // A null at any step ends the walk with null. The caller cannot tell a missing
                // property from one that holds null.
                if (returnObject == null)
                {
                    break;
                }

                parentObject = returnObject;
            }

            return returnObject;
        }

        /// <summary>
        /// Reads one public instance property by name, ignoring case. A missing or write-only
        /// property gives null. Any exception is swallowed and also gives null, for example reading
        /// an indexer with no index, or two properties whose names differ only by case.
        /// </summary>
        private object GetObject(object parentObject, string name)
        {
            object retval = null;

            try
            {
                Type t = parentObject.GetType();
                System.Reflection.PropertyInfo pi = t.GetProperty(name, System.Reflection.BindingFlags.IgnoreCase | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);

                if (pi != null
                    && pi.CanRead)
                    retval = pi.GetValue(parentObject, null);
            }
            catch (Exception)
            {
                //retval stays Null
            }

            return retval;
        }
        ////////////////
        //buying price

        internal CalcPrice BuyingPriceWithMin
        {
            get { return _BuyingPriceWithMin; }
        }

        /// <summary>
        /// The Price picked by GetInitPrice in the last GetInitCalcPrice. When it is null, the part
        /// price becomes zero.
        /// </summary>
        private Price _InitPrice = null;

        /// <summary>
        /// Starting price of the part after margin, extra payments, unit-amount division and
        /// currency exchange, but before the calculator applies discounts. GetInitCalcPrice
        /// produces it.
        /// </summary>
        protected CalcPrice _PartBasePrice = null;
        protected CalcPrice _AmountPartBasePrice = null;//cena soucastky + jeji aplikovane slevy a pocitano na pozadovane mnozstvi soucastek
        /// <summary>
        /// Buying price as a CalcPrice. CreateInitCalcPrice creates it when a buying price was
        /// selected, and CalcPrice multiplies it by the requested quantity.
        /// </summary>
        protected CalcPrice _BuyingCalcPrice = null;
        public CalcPrice BuyingCalcPrice
        {
            get { return _BuyingCalcPrice; }
        }
        /// <summary>
        /// Supplies a price collection so GetPrices need not load one. A non-empty collection is
        /// used as it is. An empty one skips the default-currency load and goes straight to the
        /// search through other currencies.
        /// </summary>
        public virtual void SetPreloadedPrices(PriceBasicCollection preloadedPrices)
        {
            _preloadedPrices = preloadedPrices;
        }

        public Price InitPrice
        {
            get { return _InitPrice; }
        }

        /// <summary>
        /// Unit price after the calculator's unit-level pass, including discounts; set by
        /// CalcPrice.
        /// </summary>
        protected CalcPrice _UnitPartBasePrice = null;

        public CalcPrice UnitPartBasePrice
        {
            get { return _UnitPartBasePrice; }
        }

        public CalcPrice AmountPartBasePrice
        {
            get { return _AmountPartBasePrice; }
        }

        public CalcPrice PartBasePrice
        {
            get { return _PartBasePrice; }
        }
        /// <summary>
        /// Product buying price found during price selection. GetPrices clears it when it has to
        /// load prices itself.
        /// </summary>
        private Price _BuyingPrice = null;
        /// <summary>
        /// Quantity passed to CalcPrice. IsAllPacking and the extra-payment rules read it, not the
        /// cart quantity.
        /// </summary>
        private double _Amount = 0;
        /// <summary>
        /// Cart quantity. GetInitCalcPrice uses it to choose among quantity-threshold prices.
        /// </summary>
        private double _CartAmount = 0;
        protected DateTime _PriceValidTo = DBEngine.DATETIME_NULL_VALUE;
        protected bool _ActionDiscountExists = false;

        public Price BuyingPrice
        {
            get { return _BuyingPrice; }
        }

        public double Amount
        {
            get { return _Amount; }
        }

        public DateTime PriceValidTo
        {
            get { return _PriceValidTo; }
        }

        /// <summary>
        /// Product discounts after the ReadDiscounts filtering. filterProductDiscounts and the
        /// margin and extra-payment code all read from it.
        /// </summary>
        protected DiscountCollection _AllProductDiscounts = null;
        /// <summary>
        /// Subset of _AllProductDiscounts allowed for the chosen price type. The calculator
        /// receives it.
        /// </summary>
        protected DiscountCollection _UsableProductDiscounts = null;
        /// <summary>
        /// True when the chosen starting price has a positive MinAmount threshold.
        /// </summary>
        protected bool _IsAmountPrice = false;
        /// <summary>
        /// Set by SelectPricesByAmount when it compares a price with a positive MinAmount. It
        /// enables the quantity-price alternative in CalcPrice.
        /// </summary>
        protected bool _AmountPriceExists = false;
        /// <summary>
        /// Set by GetInitPrice when the better-action-price setting caused an action price lookup.
        /// It enables the action-price alternative in CalcPrice.
        /// </summary>
        protected bool _ActionPriceExists = false;
        private CalcLog _calcLog = null;
        /// <summary>
        /// Set when the catalogue price was replaced by the minimal historic price.
        /// CatPriceValidSince then holds that price's datValidSince value, with DateTime.MinValue
        /// passed as the conversion fallback.
        /// </summary>
        public bool CatPriceByHistory = false;
        public DateTime CatPriceValidSince = DateTime.MinValue;

        public CalcLog CalcLog
        {
            get { return _calcLog; }
            set { _calcLog = value; }
        }
        /// <summary>
        /// Every Log overload does nothing unless this is true.
        /// </summary>
        public bool LoggingEnabled { get; set; }
        /// <summary>
        /// Creates the log on first use and prefixes each entry with the catalogue number. Product
        /// must therefore be set whenever logging is enabled.
        /// </summary>
        public void Log(string msg)
        {
            if (LoggingEnabled)
            {
                if (_calcLog == null)
                    _calcLog = new CalcLog();

                _calcLog.Add(new LogItem(this.Product.Product.CatalogueNumber + ": " + msg));
            }
        }

        public void Log(string msg, double? value, double? valueWithVat)
        {
            if (LoggingEnabled)
            {
                if (_calcLog == null)
                    _calcLog = new CalcLog();

                _calcLog.Add(new PriceLogItem(this.Product.Product.CatalogueNumber + ": " + msg, value, valueWithVat, null, null, null, DateTime.MinValue));
            }
        }

        /// <summary>
        /// Also reads the price's currency code and its price list identifier, so both must be
        /// present on any price logged this way.
        /// </summary>
        public void Log(string msg, Price price, EnumBasicPriceType priceType)
        {
            if (LoggingEnabled)
            {
                if (_calcLog == null)
                    _calcLog = new CalcLog();

                _calcLog.Add(new PriceLogItem(this.Product.Product.CatalogueNumber + ": " + msg, price.Value, price.ValueWithVat, price.Currency.Code, price.PriceList.UniqueID, priceType, DateTime.MinValue));
            }
        }

        /// <summary>
        /// Discount records for the current calculation. CalcPrice clears the list at the start and
        /// hands this same list to the calculator.
        /// </summary>
        private List<CalcDiscount> _CalcDiscounts = new List<CalcDiscount>();
        public List<CalcDiscount> CalcDiscounts
        {
            get { return _CalcDiscounts; }
        }

        /// <summary>
        /// Only ReadDiscountsAsync sets this. After an async read, CalcPrice skips ReadDiscounts;
        /// after a synchronous read it reads the discounts again.
        /// </summary>
        protected bool _discountsLoaded = false;

        /// <summary>
        /// Loads the product discounts into _AllProductDiscounts. When the product has discounts
        /// disabled, it keeps only the action type, types above 99, and the three margin types.
        /// Margins and the type-above-100 entries that CheckExtraPay turns into extra payments
        /// therefore still work, while other discounts drop out.
        /// </summary>
        public virtual void ReadDiscounts()
        {
            _AllProductDiscounts = _Product.ProductDiscounts;
            if (_Product.Product.DiscountsDisabled)
            {
                // A manually filled collection takes the filtered discounts instead of loading its
                // own.
                ProductDiscountCollection enabledDiscounts = new ProductDiscountCollection(_BusinessCore, "discounts", _Product as BaseBusinessObject);
                enabledDiscounts.ManuallyFilled = true;
                for (int i = 0; i < _AllProductDiscounts.Count; i++)
                {
                    Discount discount = _AllProductDiscounts[i];
                    if (discount.DiscountType == (int)EnumDiscountType.ACTION || discount.DiscountType > 99
                        || discount.DiscountType == (int)EnumDiscountType.MARGINTOBUYINGPRICE || discount.DiscountType == (int)EnumDiscountType.MINIMALMARGINTOBUYINGPRICE || discount.DiscountType == (int)EnumDiscountType.MARGINTORECOMMENDEDPRICE)
                        enabledDiscounts.Add(discount);
                    // _ActionDiscountExists is raised only here and in ReadDiscountsAsync. The
                    // end-price alternative in CalcPrice therefore runs only for products with
                    // discounts disabled.
                    if (discount.DiscountType == (int)EnumDiscountType.ACTION)
                        _ActionDiscountExists = true;
                }
                _AllProductDiscounts = enabledDiscounts;
            }
        }

        /// <summary>
        /// This does the same filtering as ReadDiscounts, and likewise flags an action discount
        /// for the later better-action-price check. It
        /// marks discounts as loaded so that CalcPrice does not read them again.
        /// </summary>
        public virtual async Task ReadDiscountsAsync()
        {
            _AllProductDiscounts = await _Product.GetProductDiscountsAsync();
            if (_Product.Product.DiscountsDisabled)
            {
                ProductDiscountCollection enabledDiscounts = new ProductDiscountCollection(_BusinessCore, "discounts", _Product as BaseBusinessObject);
                enabledDiscounts.ManuallyFilled = true;
                // The count and each item are fetched through async accessors, one await per item.
                int productDiscountsCount = await _AllProductDiscounts.GetCountAsync();
                for (int i = 0; i < productDiscountsCount; i++)
                {
                    Discount discount = (Discount)await _AllProductDiscounts.GetObjectAsync(i);
                    if (discount.DiscountType == (int)EnumDiscountType.ACTION || discount.DiscountType > 99
                        || discount.DiscountType == (int)EnumDiscountType.MARGINTOBUYINGPRICE || discount.DiscountType == (int)EnumDiscountType.MINIMALMARGINTOBUYINGPRICE || discount.DiscountType == (int)EnumDiscountType.MARGINTORECOMMENDEDPRICE)
                        enabledDiscounts.Add(discount);
                    if (discount.DiscountType == (int)EnumDiscountType.ACTION)
                        _ActionDiscountExists = true;
                }
                _AllProductDiscounts = enabledDiscounts;
            }
            _discountsLoaded = true;
        }

        /// <summary>
        /// Logs a calculated price together with its ValidTo. No price list is attached, since a
        /// CalcPrice carries none here.
        /// </summary>
        public void Log(string msg, CalcPrice calcPrice, System.Nullable<EnumBasicPriceType> priceType)
        {
            if (LoggingEnabled)
            {
                if (_calcLog == null)
                    _calcLog = new CalcLog();

                _calcLog.Add(new PriceLogItem(this.Product.Product.CatalogueNumber + ": " + msg, calcPrice.Value, calcPrice.ValueWithVat, calcPrice.Currency.Code, null, priceType, calcPrice.ValidTo));
            }
        }

        /// <summary>
        /// Type of the selected starting price. The alternative calculations in CalcPrice may
        /// change it to PRODUCTACTION or to another type.
        /// </summary>
        protected EnumBasicPriceType _PriceType = EnumBasicPriceType.DEFAULT;
        /// <summary>
        /// Type the catalogue price comes from. CreateCataloguePrice compares it with _PriceType to
        /// decide whether the base price can be reused.
        /// </summary>
        protected EnumBasicPriceType _CataloguePriceType = EnumBasicPriceType.DEFAULT;
        /// <summary>
        /// Catalogue price calculated alongside the part price. It is zero when no starting price
        /// exists and may be replaced by the minimal historic price.
        /// </summary>
        public CalcPrice CatPrice = null;
        protected Price _CataloguePrice = null;
        /// <summary>
        /// Product buying price, recorded on every GetCataloguePrice call and used by the
        /// buying-price check in CreateCataloguePrice.
        /// </summary>
        protected Price _CatalogueBuyingPrice = null;
        public EnumBasicPriceType PriceType
        {
            get { return _PriceType; }
        }
        /// <summary>
        /// Minimal historic price found during price selection. The end of CalcPrice reads it.
        /// </summary>
        protected Price _HistoricPrice = null;

        protected Currency _SelectedCurrency = null;
        public Currency SelectedCurrency
        {
            get { return _SelectedCurrency; }
        }

        protected ISubItemForPriceCalc _Product;
        public ISubItemForPriceCalc Product
        {
            get { return _Product; }
        }

        protected CountryVATRate _CountryVatRate = null;
        public CountryVATRate CountryVATRate
        {
            get { return _CountryVatRate; }
        }

        public PricesForProductPart(BusinessCore inBusinessCore, ISubItemForPriceCalc inProduct)
        {
            _Product = inProduct;
            // Most methods dereference _BusinessCore and _Product, so both must be non-null.
            _BusinessCore = inBusinessCore;
        }
        /// <summary>
        /// Assigns nothing, not even _BusinessCore or _Product. A subclass using this constructor
        /// must set both before any calculation.
        /// </summary>
        protected PricesForProductPart(BusinessCore inBusinessCore)
        {
        }

        protected PriceBasicCollection _preloadedPrices;

        /// <summary>
        /// A handler can hand back a collection through the ref parameter. It is called only when
        /// no preloaded collection exists, and receives the selected currency.
        /// </summary>
        public delegate void GetPriceCollectionEvent(ref PriceBasicCollection priceCollection, Currency inCurrency);
        public event GetPriceCollectionEvent OnGetPriceCollection;

        /// <summary>
        /// Picks the source of candidate prices in this order: the preloaded collection, then the
        /// event handler, then a load in the default currency, then the important currencies. The
        /// first non-empty result wins. For example, with no prices in the default currency and
        /// important currencies A and B, where A is the selected currency, B is tried. If nothing
        /// is found, the last empty collection is returned.
        /// </summary>
        protected virtual PriceBasicCollection GetPrices()
        {
            PriceBasicCollection prices = _preloadedPrices;
            if (prices == null && OnGetPriceCollection != null)
                OnGetPriceCollection(ref prices, _SelectedCurrency);

            if (prices == null || prices.Count == 0)
            {
                Currency defCurrency = _BusinessCore.PriceModule.DefaultCurrency;

                // IDCurrency equal to int.MinValue means the product has no currency of its own,
                // so the shop default stays.
                if (_Product.Product.IDCurrency != int.MinValue && _Product.Product.IDCurrency != defCurrency.IDCurrency)
                    defCurrency = _Product.Product.Currency;

                // Resets the type, quantity flag and buying price fields whenever prices had to be
                // looked up, so values from an earlier call do not survive.
                this._PriceType = EnumBasicPriceType.DEFAULT;
                this._IsAmountPrice = false;
                _BuyingPrice = null;
                if (prices == null)
                {
                    prices = GetPriceCollection(defCurrency);
                }
                if (prices.Count == 0)
                {
                    CurrencyCollection importantCurrencies = _BusinessCore.PriceModule.GetImportantCurrencies();

                    if (importantCurrencies != null)
                    {
                        for (int i = 0; i < importantCurrencies.Count; i++)
                        {
                            Currency c = importantCurrencies[i];

                            // Currencies already tried (the selected one and the default) are
                            // skipped. _SelectedCurrency must be set before this runs; CalcPrice
                            // sets it first.
                            if (c.IDCurrency != _SelectedCurrency.IDCurrency && c.IDCurrency != defCurrency.IDCurrency)
                            {
                                prices = GetPriceCollection(c);

                                if (prices.Count > 0)
                                    break;
                            }
                        }
                    }
                }
            }
            return prices;
        }

        /// <summary>
        /// Builds the basic price collection for the product, filtered by default price list,
        /// selected currency, fallback currency and action price list. When minimal 30-day selling
        /// prices may serve as catalogue prices and the collection has entries, at most one
        /// historic price is appended. That price is computed for the anonymous account in the
        /// current price context, VAT country and default currency.
        /// </summary>
        protected virtual PriceBasicCollection GetPriceCollection(Currency defCurrency)
        {
            PriceBasicCollection prices = new PriceBasicCollection(_BusinessCore, "BasicPrices", _Product.Product);
            prices.IDDefaultPriceList = _BusinessCore.PriceModule.IDDefaultPriceList;
            prices.IDSelectedCurrency = _SelectedCurrency.IDCurrency;
            prices.IDDefaultCurrency = defCurrency.IDCurrency;

            if (_BusinessCore.PriceModule.DefaultActionPriceList != null)
                prices.IDActionPriceList = _BusinessCore.PriceModule.DefaultActionPriceList.IDPriceList;

            if (_BusinessCore.PriceModule.CanUseMinSellingPriceIn30DaysAsCataloguePrice())
            {
                int count = prices.Count;
                if (count > 0)
                {
                    HistoryPriceBasicCollection histColl = new HistoryPriceBasicCollection(_BusinessCore, "MinHistPrices", _Product.Product);
                    Account acc = _BusinessCore.GetAnonymousAccount();
                    histColl.setFilterCondition("AccountID", acc.IDAccount);
                    histColl.setFilterCondition("IDPriceContext", _BusinessCore.PriceModule.IDPriceContext);
                    histColl.setFilterCondition("ActiveVatCountryID", _BusinessCore.PriceModule.ActiveVatCountry.IDCountry);
                    histColl.setFilterCondition("IDDefaultCurrency", _BusinessCore.PriceModule.DefaultCurrency.IDCurrency);
                    histColl.setFilterCondition("IDSelectedCurrency", _BusinessCore.PriceModule.DefaultCurrency.IDCurrency);
                    // SelectPricesByAmount casts each entry's BasicPriceType to int, and the
                    // lookup below filters on IDVatCountry, so the history query must select both
                    // fields.
                    histColl.DynamicSql.SelectedFields.Add(_BusinessCore.Config.GetConstraint("BasicPriceType"));
                    histColl.DynamicSql.SelectedFields.Add(_BusinessCore.Config.GetConstraint("IDVatCountry"));
                    if (histColl.Count > 0)
                    {
                        BusinessConfig.ConstraintDef constrVatCountry = _BusinessCore.Config.GetConstraint("IDVatCountry");
                        // Looks for a historic price in the selected currency first, and falls
                        // back to the default currency.
                        Price hpr = histColl.FindPriceByConstraint(constrVatCountry, _BusinessCore.PriceModule.ActiveVatCountry.IDCountry, _SelectedCurrency);
                        if (hpr == null)
                        {
                            hpr = histColl.FindPriceByConstraint(constrVatCountry, _BusinessCore.PriceModule.ActiveVatCountry.IDCountry, _BusinessCore.PriceModule.DefaultCurrency);
                        }
                        if (hpr != null)
                            prices.Add(hpr);
                    }
                }
            }
            return prices;
        }

        /// <summary>
        /// Chooses the catalogue price in this order: the product end price, then the recommended
        /// price if enabled, then the product buying price if enabled, then the default end price.
        /// _CataloguePriceType is set to match. For example, with no end price, no recommended
        /// price and a buying price present while UsingBuyingPrice is on, it returns the buying
        /// price with type PRODUCTBUYING.
        /// </summary>
        public Price GetCataloguePrice(PriceBasicCollection Prices, BusinessConfig.ConstraintDef constrPriceType)
        {
            Price retPrice = Prices.FindPriceByConstraint(constrPriceType, (int)EnumBasicPriceType.PRODUCTEND, _SelectedCurrency);

            // Recorded on every call, whatever price is chosen below, for the buying-price check
            // in CreateCataloguePrice.
            _CatalogueBuyingPrice = Prices.FindPriceByConstraint(constrPriceType, (int)EnumBasicPriceType.PRODUCTBUYING, _SelectedCurrency);

            if (retPrice != null)
            {
                _CataloguePriceType = EnumBasicPriceType.PRODUCTEND;
                return retPrice;
            }
            else
            {
                if (_BusinessCore.PriceModule.UsingRecommendedPrice)
                {
                    _CataloguePriceType = EnumBasicPriceType.PRODUCTRECOMMEND;

                    retPrice = Prices.FindPriceByConstraint(constrPriceType, (int)_CataloguePriceType, _SelectedCurrency);

                    if (retPrice != null)
                        return retPrice;
                }

                if (_BusinessCore.PriceModule.UsingBuyingPrice)
                {
                    retPrice = Prices.FindPriceByConstraint(constrPriceType, (int)EnumBasicPriceType.PRODUCTBUYING, _SelectedCurrency);

                    if (retPrice == null)
                    {
                        // When neither a recommended nor a product buying price exists, the
                        // default type is used.
                        _CataloguePriceType = EnumBasicPriceType.DEFAULT;
                        return Prices.FindPriceByConstraint(constrPriceType, (int)EnumBasicPriceType.DEFAULTBUYING, _SelectedCurrency);
                    }
                    else
                    {
                        _CataloguePriceType = EnumBasicPriceType.PRODUCTBUYING;
                        return retPrice;

                    }
                }
                else
                {
                    _CataloguePriceType = EnumBasicPriceType.DEFAULT;
                    return Prices.FindPriceByConstraint(constrPriceType, (int)EnumBasicPriceType.DEFAULTBUYING, _SelectedCurrency);
                }
            }
        }
        /// <summary>
        /// Reduces the candidates to those valid for the requested quantity. Entries are grouped by
        /// price type, and within each group the price with the best MinAmount threshold is kept.
        /// Grouping depends on entries of one type being adjacent, so input order matters. Example
        /// with quantity 10 and one type having thresholds 0, 5 and 20 in that order: 0 starts the
        /// group, 5 replaces it because 5 is below 10 and not below 0, and 20 is rejected, so only
        /// the threshold-5 price is returned.
        /// </summary>
        private PriceBasicCollection SelectPricesByAmount(PriceBasicCollection prices, double numAmount, InitPriceSelectOptions priceSelectOptions)
        {
            if (priceSelectOptions == null)
                priceSelectOptions = new InitPriceSelectOptions();

            bool onlyAmountPrices = priceSelectOptions.OnlyAmountPrices;

            PriceBasicCollection pbc = new PriceBasicCollection(_BusinessCore, "ceny", null);
            pbc.ManuallyFilled = true;
            BusinessConfig.ConstraintDef constrBPType = _BusinessCore.Config.GetConstraint("BasicPriceType");

            if (prices.Count > 0)
            {
                int currPriceType = 0;
                List<Price> Amounts = new List<Price>();
                for (int i = 0; i < prices.Count; i++)
                {
                    object tmpVal = prices[i].GetConstraintValue(constrBPType);
                    // Every entry must carry BasicPriceType as an int, or this cast throws.
                    int priceType = (int)tmpVal;
                    EnumBasicPriceType enPrcType = (EnumBasicPriceType)priceType;

                    // Personal and group prices are dropped here when the options exclude them.
                    if (priceSelectOptions.IncludePersonalPrices == false && enPrcType == EnumBasicPriceType.ACCOUNT)
                    {
                        // kalkulace zakazana
                    }
                    else if (priceSelectOptions.IncludeGroupPrices == false && enPrcType == EnumBasicPriceType.ACCOUNTGROUP)
                    {
                        // kalkulace zakazana
                    }
                    else
                    {
                        if (_BusinessCore.PriceModule.ApplyAmountPrices && priceSelectOptions.IncludeAmountPrices)
                        {
                            // A new type begins. The previous group is flushed into the result,
                            // filtered by onlyAmountPrices, and the new group starts with this
                            // entry, which is not filtered.
                            if (currPriceType != priceType)
                            {
                                if (Amounts.Count > 0)
                                {
                                    foreach (Price am in Amounts)
                                        if ((onlyAmountPrices == false) || (am.MinAmount > 0))
                                            pbc.Add(am);
                                    Amounts.Clear();
                                    Amounts.Add(prices[i]);
                                }
                                else
                                    Amounts.Add(prices[i]);
                            }
                            else
                            {
                                if (Amounts.Count > 0)
                                {
                                    // Entries with the same threshold as the current best are kept
                                    // together, so several prices, for example in different
                                    // currencies, can survive for one type.
                                    if (Amounts[0].MinAmount == prices[i].MinAmount)
                                    {
                                        if ((onlyAmountPrices == false) || (prices[i].MinAmount > 0))
                                            Amounts.Add(prices[i]);
                                        // Only these same-type comparisons raise
                                        // _AmountPriceExists.
                                        if (prices[i].MinAmount > 0) _AmountPriceExists = true;
                                    }
                                    else
                                    {
                                        //vrati true pokud je prices[i].MinAmount < numAmount a zaroven je vetsi rovno nez nejmensi z minulych
                                        if (IsValidAmountPrice(numAmount, Amounts[0].MinAmount, prices[i].MinAmount))
                                        {
                                            // A better threshold replaces the whole group.
                                            Amounts.Clear();
                                            Amounts.Add(prices[i]);
                                            if (prices[i].MinAmount > 0) _AmountPriceExists = true;
                                        }
                                    }
                                }
                                else
                                {
                                    // Reached when the first entry's type value equals the initial
                                    // currPriceType of 0, or when earlier entries of this type
                                    // were filtered out here.
                                    if (onlyAmountPrices == false || prices[i].MinAmount > 0)
                                        Amounts.Add(prices[i]);
                                }
                            }
                            currPriceType = priceType;
                        }
                        else
                        {
                            // With quantity prices off, only entries with threshold 0 or a
                            // negative IDPrice pass, and none pass when only quantity prices are
                            // wanted.
                            if (onlyAmountPrices == false)
                            {
                                if (prices[i].IDPrice < 0 || prices[i].MinAmount == 0)
                                    pbc.Add(prices[i]);
                            }
                        }
                    }
                }

                // The last group is flushed without the onlyAmountPrices filter.
                if (Amounts.Count > 0)
                {
                    foreach (Price am in Amounts)
                        pbc.Add(am);
                }
            }
            return pbc;
        }

        /// <summary>
        /// Accepts a new threshold only if it does not exceed the quantity and does not go below
        /// the current best. Prices sorted by ascending threshold therefore end at the highest
        /// threshold the quantity reaches. Example with quantity 5 and threshold 5: accepted when
        /// IncludeMinAmountLowLimit is on, rejected when it is off.
        /// </summary>
        private bool IsValidAmountPrice(double numAmount, double activeAmount, double newAmount)
        {
            //vrati true pokud je prices[i].MinAmount < numAmount a zaroven je vetsi rovno nez nejmensi z minulych
            if (_BusinessCore.PriceModule.IncludeMinAmountLowLimit)
                return (newAmount <= numAmount && newAmount >= activeAmount);
            return (newAmount < numAmount && newAmount >= activeAmount);
        }

        /// <summary>
        /// Uses the default options and writes every result straight into the instance fields
        /// through the out parameters.
        /// </summary>
        public virtual Price GetInitPrice(int IDDefaultPriceList, Currency DefaultCurrency, GlobalSettSection inPaymentSetting, double inAmount)
        {
            InitPriceSelectOptions priceSelectOptions = new InitPriceSelectOptions();

            return GetInitPriceEx2(IDDefaultPriceList, DefaultCurrency, inPaymentSetting, inAmount, priceSelectOptions, out _PriceType, out _CataloguePriceType, out _CataloguePrice, out _BuyingPrice, out _HistoricPrice, out _IsAmountPrice, out _ActionPriceExists);
        }

        /// <summary>
        /// Runs the same selection but sends everything except the price type into locals. The main
        /// results stay in place while CalcPrice tries alternatives, although AllPrices is still
        /// reassigned inside.
        /// </summary>
        protected virtual Price GetInitPriceEx(int IDDefaultPriceList, Currency DefaultCurrency, GlobalSettSection inPaymentSetting, double inAmount, InitPriceSelectOptions priceSelectOptions, out EnumBasicPriceType outPriceType)
        {
            EnumBasicPriceType cataloguePriceType;
            Price cataloguePrice;
            Price buyingPrice;
            Price historicPrice;
            bool isAmountPrice;
            bool actionPriceExists;
            return GetInitPriceEx2(IDDefaultPriceList, DefaultCurrency, inPaymentSetting, inAmount, priceSelectOptions, out outPriceType, out cataloguePriceType, out cataloguePrice, out buyingPrice, out historicPrice, out isAmountPrice, out actionPriceExists);
        }

        /// <summary>
        /// Selects the starting price. The steps are: gather candidates, filter them by quantity,
        /// take a type value below 5 from the first entry if present, then go through recommended,
        /// buying and default end prices. Next it may swap in an action price, and finally records
        /// a minimal historic price. _AllProductDiscounts must already be loaded, because the
        /// action discount is looked up right away.
        /// </summary>
        protected virtual Price GetInitPriceEx2(int IDDefaultPriceList, Currency DefaultCurrency, GlobalSettSection inPaymentSetting, double inAmount, InitPriceSelectOptions priceSelectOptions
            , out EnumBasicPriceType outPriceType
            , out EnumBasicPriceType outCataloguePriceType
            , out Price outCataloguePrice
            , out Price outBuyingPrice
            , out Price outHistoricPrice
            , out bool outIsAmountPrice
            , out bool outActionPriceExists)
        {
            PriceBasicCollection prices = GetPrices();
            // The unfiltered candidates are kept so CalcPrice can later search them for an action
            // price.
            AllPrices = prices;
            PriceBasicCollection pbc = SelectPricesByAmount(prices, inAmount, priceSelectOptions);
            outPriceType = EnumBasicPriceType.DEFAULT;
            outIsAmountPrice = false;
            outBuyingPrice = null;
            outCataloguePrice = null;
            outCataloguePriceType = outPriceType;
            outActionPriceExists = false;
            outHistoricPrice = null;
            Price returnPrice = null;
            bool hasActionDiscount = false;

            // hasActionDiscount starts true for a valid action discount and also becomes true when
            // an action price is applied. It decides whether the historic price may replace the
            // catalogue price.
            Discount actualActionDiscount = _AllProductDiscounts.GetDiscountByType(EnumDiscountType.ACTION);
            if (actualActionDiscount != null && actualActionDiscount.IsValidDiscount()) hasActionDiscount = true;

            BusinessConfig.ConstraintDef constrBPType = _BusinessCore.Config.GetConstraint("BasicPriceType");

            if (pbc.Count > 0)
            {
                // The first selected entry's type decides the path. Its order comes from the
                // grouping in SelectPricesByAmount.
                int priceTypeInt = (int)pbc[0].GetConstraintValue(constrBPType);

                // For type values below 5, that type is taken as it stands, together with the
                // catalogue and buying prices. For other values returnPrice stays null and the
                // chain below decides.
                if (priceTypeInt < 5)
                {
                    outCataloguePrice = GetCataloguePrice(prices, constrBPType);

                    outPriceType = (EnumBasicPriceType)priceTypeInt;
                    outBuyingPrice = pbc.FindPriceByConstraint(constrBPType, (int)EnumBasicPriceType.PRODUCTBUYING, _SelectedCurrency);

                    returnPrice = pbc.FindPriceByConstraint(constrBPType, priceTypeInt, _SelectedCurrency);

                    if (returnPrice != null)
                        Log("Vychozi cena je osobni nebo skupinova", returnPrice, PriceType);
                }

                if (returnPrice == null && _BusinessCore.PriceModule.UsingRecommendedPrice) //Doporučená prodejni cena
                {
                    // The buying price is recorded even when the recommended price ends up
                    // missing.
                    outBuyingPrice = pbc.FindPriceByConstraint(constrBPType, (int)EnumBasicPriceType.PRODUCTBUYING, _SelectedCurrency);

                    outPriceType = EnumBasicPriceType.PRODUCTRECOMMEND;
                    outCataloguePriceType = outPriceType;
                    // The lookup uses the local outPriceType set just above.
                    returnPrice = pbc.FindPriceByConstraint(constrBPType, (int)outPriceType, _SelectedCurrency);
                    if (returnPrice != null)
                        Log("Vychozi cena je doporucena", returnPrice, PriceType);
                }

                if (returnPrice == null && _BusinessCore.PriceModule.UsingBuyingPrice) // Nakupní cena
                {
                    returnPrice = pbc.FindPriceByConstraint(constrBPType, (int)EnumBasicPriceType.PRODUCTBUYING, _SelectedCurrency);

                    // outBuyingPrice follows this lookup and can be null if only the default end
                    // price exists.
                    outBuyingPrice = returnPrice;

                    if (returnPrice == null)
                    {
                        outPriceType = EnumBasicPriceType.DEFAULT;
                        outCataloguePriceType = outPriceType;
                        returnPrice = pbc.FindPriceByConstraint(constrBPType, (int)EnumBasicPriceType.DEFAULTBUYING, _SelectedCurrency);
                        if (returnPrice != null)
                            Log("Vychozi cena je defaultni koncova", returnPrice, outPriceType);
                    }
                    else
                    {
                        outPriceType = EnumBasicPriceType.PRODUCTBUYING;
                        outCataloguePriceType = outPriceType;
                        Log("Vychozi cena je nakupni", returnPrice, outPriceType);
                    }
                }
                else
                {
                    if (returnPrice == null) // Defaultní koncovou cenu
                    {
                        outPriceType = EnumBasicPriceType.DEFAULT;
                        // This reads the field rather than outPriceType.
                        outCataloguePriceType = PriceType;

                        returnPrice = pbc.FindPriceByConstraint(constrBPType, (int)EnumBasicPriceType.DEFAULTBUYING, _SelectedCurrency);

                        if (returnPrice != null)
                        {
                            // Only this default path fills the catalogue price from the selected
                            // price when GetCataloguePrice found none.
                            if (outCataloguePrice == null) outCataloguePrice = returnPrice;
                            Log("Vychozi cena je defaultni koncova", returnPrice, outPriceType);
                        }
                    }
                }

                Price priceAct = null;

                // With the better-action-price setting, the flag is raised whenever this lookup
                // runs, found or not. CalcPrice then repeats the search in AllPrices.
                if (outPriceType != EnumBasicPriceType.PRODUCTACTION && _BusinessCore.PriceModule.AlwaysUseBetterActionPrice) // Akcni cena u vyssi cenove skupiny
                {
                    priceAct = pbc.FindPriceByConstraint(constrBPType, (int)EnumBasicPriceType.PRODUCTACTION, _SelectedCurrency, true);
                    outActionPriceExists = true;
                }

                // Personal and group prices are never replaced by an action price here.
                if (returnPrice != null && outPriceType != EnumBasicPriceType.ACCOUNT && outPriceType != EnumBasicPriceType.ACCOUNTGROUP)
                {
                    if (priceAct == null && _BusinessCore.PriceModule.AlwaysUseBetterActionPrice == false)
                        priceAct = pbc.FindPriceByConstraint(constrBPType, (int)EnumBasicPriceType.PRODUCTACTION, _SelectedCurrency, true);

                    //nalezena akcni cena v jine mene a default nastavena na pouzivani akcnich cen jen pro vybranou menu... akcni se nepouzije
                    if (priceAct != null
                        && priceAct.IDCurrency != this._SelectedCurrency.IDCurrency
                        && _BusinessCore.PriceModule.UseActionPriceOnlyForSelectedCurrency)
                    {
                        // returnPrice is already known to be non-null at this point, so the log
                        // entry is always written.
                        if (returnPrice != null)
                        {
                            Log("Vychozi cena: akcni cena neni pro pozadovanou menu", priceAct, EnumBasicPriceType.PRODUCTACTION);
                        }
                        priceAct = null;
                    }

                    //nalezena jen defaultni akcni cena a vybrana menu neni defaultni + default je nastavena na pouzivani akcnich cen ve vsech menach
                    //akcni se pouzije s prepoctem mozna + podminky navic
                    if (priceAct == null
                        && _BusinessCore.PriceModule.UseActionPriceOnlyForSelectedCurrency == false
                        && this._SelectedCurrency.IDCurrency != _BusinessCore.PriceModule.DefaultCurrency.IDCurrency)
                    {
                        // The default-currency action price is used for another currency unless
                        // the recalculation setting is on and the product has an action discount.
                        bool applyDefaultPrice = true;
                        if (_BusinessCore.PriceModule.UseActionPriceRecalcForOtherCurrencyWHenNoActionDiscount)
                        {
                            if (Product.Product.ActionDiscount != null)
                                applyDefaultPrice = false;
                        }

                        if (applyDefaultPrice)
                        {
                            priceAct = pbc.FindPriceByConstraint(constrBPType, (int)EnumBasicPriceType.PRODUCTACTION, _BusinessCore.PriceModule.DefaultCurrency, false);
                        }
                    }

                    if (priceAct != null)
                    {
                        bool applyActionPrice = true;

                        // With the limit setting on, an existing but invalid action discount
                        // blocks the action price. A product with no action discount is not
                        // blocked.
                        if (_BusinessCore.PriceModule.UseActionDiscountLimitOnActionPrice)
                        {
                            if (actualActionDiscount != null)
                            {
                                if (actualActionDiscount.IsValidDiscount() == false)
                                    applyActionPrice = false;
                            }
                        }

                        if (applyActionPrice)
                        {
                            hasActionDiscount = true;
                            Log("Vychozi cena: bere se akcni cena", priceAct, EnumBasicPriceType.PRODUCTACTION);
                            outPriceType = EnumBasicPriceType.PRODUCTACTION;
                            returnPrice = priceAct;
                        }
                        else
                            Log("Vychozi cena: akcni cenu nelze pouzit kvuli omezeni platnosti akcni slevy", priceAct, EnumBasicPriceType.PRODUCTACTION);
                    }
                }
            }

            // 30denni sleva
            if (_BusinessCore.PriceModule.CanUseMinSellingPriceIn30DaysAsCataloguePrice(this.Product.Product))
            {
                // The historic minimum is used unless the current catalogue price in the same
                // currency is lower. It becomes the catalogue price only together with an action
                // discount or an applied action price, and only when the currencies match or no
                // catalogue price exists.
                Price hpr = pbc.FindPriceByConstraint(constrBPType, (int)EnumBasicPriceType.MINHISTORICAL, _SelectedCurrency, false);
                if (hpr != null)
                {
                    bool useHistoryPrice = true;
                    if (_CataloguePrice != null)
                    {
                        if (_CataloguePrice.IDCurrency == hpr.IDCurrency)
                        {
                            // int.MinValue marks an unset value. A catalogue price lower than the
                            // historic one, compared gross or net, keeps the catalogue price.
                            if (_CataloguePrice.ValueWithVat > int.MinValue && _CataloguePrice.ValueWithVat < hpr.ValueWithVat ||
                                _CataloguePrice.Value > int.MinValue && _CataloguePrice.Value < hpr.Value)
                                useHistoryPrice = false;
                        }
                    }

                    if (useHistoryPrice)
                    {
                        outHistoricPrice = hpr;

                        if (hasActionDiscount && (_CataloguePrice == null || _CataloguePrice.IDCurrency == hpr.IDCurrency))
                        {
                            outCataloguePrice = hpr;
                            outCataloguePriceType = EnumBasicPriceType.MINHISTORICAL;
                            this.CatPriceByHistory = true;

                            CatPriceValidSince = StaticFunctions.ConvertToDateTime(hpr.GetColumnValue("datValidSince"), DateTime.MinValue);
                        }
                    }
                }
            }

            return returnPrice;
        }

        /// <summary>
        /// Passed to the calculator and to the extra-payment init prices.
        /// </summary>
        public bool VATFreeOrder { get; set; }

        /// <summary>
        /// Pomocna metoda, ktera vraci informaci o tom, zda je produkt vydavany v baliku. Tzn. v celych baliciho jednotkach.
        /// </summary>
        public bool IsAllPacking()
        {
            // Returns true when the quantity is a whole number of packages. The small tolerance
            // absorbs floating-point error. Example: a package of 12 with quantity 24 leaves 0 and
            // returns true, while quantity 25 leaves 1 and returns false. Products without a
            // positive package size return false.
            if (Product.Product.PiecesInPackage > 0)
            {
                double modul = this.Amount % Product.Product.PiecesInPackage;
                if (modul > 0.000000001)
                    return false;
                else
                    return true;
            }
            return false;
        }

        List<ExtraPay> _ExtraPays = null;
        private int _AssemblyIDVATRate = 0;

        /// <summary>
        /// Builds the buying price in the active VAT rate and the selected currency, then subtracts
        /// the minimal-margin discount if one applies. Returns null when no buying price was
        /// selected.
        /// </summary>
        private CalcPrice GetBuyingPriceWithMinimalDiscount(CountryVATRate DefaultCountryVatRate, DiscountCollection productDiscounts)
        {
            _BuyingPriceWithMin = null;
            if (_BuyingPrice != null)
            {
                _BuyingPriceWithMin = new CalcPrice(_BusinessCore, _BuyingPrice, DefaultCountryVatRate);
                _BuyingPriceWithMin.CalculatePricesForVat(_CountryVatRate);
                _BuyingPriceWithMin.ExchangeCurrency(_SelectedCurrency);
                Discount minMarginDiscount = productDiscounts.GetApplicableDiscount(EnumDiscountType.MINIMALMARGINTOBUYINGPRICE);
                if (minMarginDiscount != null)
                {
                    // The property returns the object created just above, so the discount is
                    // computed on the converted buying price.
                    CalcDiscount minMarginCalcDiscount = BuyingPriceWithMin.ApplyDiscount(minMarginDiscount, DefaultCountryVatRate);
                    _BuyingPriceWithMin.Minus(minMarginCalcDiscount);
                }
            }
            return _BuyingPriceWithMin;
        }

        /// <summary>
        /// Rounding mode handed to the calculator. Subclasses may override it.
        /// </summary>
        public virtual CalcPrice.EnumRoundType GetRoundingType()
        {
            return _BusinessCore.PriceModule.RoundType;
        }

        /// <summary>
        /// Uses the same value for the requested quantity and the cart quantity.
        /// </summary>
        public virtual void CalcPrice(Currency inSelectedCurrency, Country inCountry, double inAmount, ref PriceCalculator priceCalculator)
        {
            this.CalcPrice(inSelectedCurrency, inCountry, inAmount, inAmount, ref priceCalculator);
        }

        internal virtual int AssemblyIDVATRate
        {
            get
            {
                // A positive VAT rate set from outside replaces the product's own. For example, a
                // product rate of 2 with 3 set here gives 3, while 0 or a negative value keeps 2.
                int AIDVR = this.Product.Product.IDVATRate;

                if (this._AssemblyIDVATRate > 0)
                    AIDVR = this._AssemblyIDVATRate;

                return AIDVR;
            }
            set { this._AssemblyIDVATRate = value; }
        }

        /// <summary>
        /// Main calculation. It sets currency, quantity and VAT rate, reads discounts if needed,
        /// selects and prepares the starting price, filters discounts and configures the
        /// calculator. It then computes unit and quantity prices. Components take a separate path.
        /// Ordinary entries try action, quantity and end-price alternatives, keep the lowest net
        /// result, and may replace the catalogue price with the historic minimum.
        /// </summary>
        public virtual void CalcPrice(Currency inSelectedCurrency, Country inCountry, double inAmount, double cartAmount, ref PriceCalculator priceCalculator)
        {
            PricesForProductPart dsb = this;

            // Clearing instead of replacing keeps the list instance that callers read through
            // CalcDiscounts.
            if (CalcDiscounts != null)
                CalcDiscounts.Clear();

            this._SelectedCurrency = inSelectedCurrency;
            this._Amount = inAmount;
            this._CartAmount = cartAmount;

            int idVATRate = this.AssemblyIDVATRate;
            // Both the country rate and the default-country rate are looked up with the same VAT
            // rate id, possibly overridden for assemblies.
            this._CountryVatRate = inCountry.CountryVATRates.FindValueByVATRate(idVATRate);

            Currency DefaultCurrency = _BusinessCore.PriceModule.DefaultCurrency;
            CountryVATRate DefaultCountryVatRate = _BusinessCore.PriceModule.DefaultCountry.CountryVATRates.FindValueByVATRate(idVATRate);

            double activeRate = 0;
            // When no rate was found for the country, the log shows 0.
            if (this._CountryVatRate != null)
                activeRate = this._CountryVatRate.Rate;

            this.Log(string.Format("Pocitam cenu pro zemi: {0}, menu: {1}, se sazbou DPH: {2} %, ActiveVatCountryReason: {3}"
                , inCountry.UniqueID, _SelectedCurrency.UniqueID, activeRate, _BusinessCore.PriceModule.ActiveVatCountryReason));

            // Discounts must be loaded before price selection, because GetInitPrice and
            // filterProductDiscounts read them.
            if (_discountsLoaded == false)
                ReadDiscounts();

            // The cart quantity chooses the quantity-threshold price. inAmount is used further
            // down for totals and alternatives.
            _PartBasePrice = GetInitCalcPrice(DefaultCurrency, DefaultCountryVatRate, cartAmount);

            if (_IsAmountPrice)
                Log("Vychozi cena je mnozstevni", _PartBasePrice, _PriceType);
            else
                Log("Vychozi cena neni mnozstevni", _PartBasePrice, _PriceType);

            // Depends on the _PriceType and _IsAmountPrice values just set by GetInitCalcPrice.
            _UsableProductDiscounts = filterProductDiscounts(_PriceType, _IsAmountPrice);

            // Passing the calculator by ref lets a caller reuse it or receive the one created
            // here.
            if (priceCalculator == null)
                priceCalculator = new PriceCalculator(this._BusinessCore);

            priceCalculator.VATFreeOrder = this.VATFreeOrder;

            priceCalculator.CatalogueNumber = this.Product.Product.CatalogueNumber;
            priceCalculator.CountryVatRate = this._CountryVatRate;

            priceCalculator.Currency = this._SelectedCurrency;
            priceCalculator.ExtraPays = this._ExtraPays;
            priceCalculator.Discounts = this._UsableProductDiscounts;
            priceCalculator.PriceType = this._PriceType;
            priceCalculator.RoundType = this.GetRoundingType();
            // Goes through SetBasePriceForCalculator, so the calculator gets the copy rather than
            // _PartBasePrice itself.
            priceCalculator.BasePrice = dsb.SetBasePriceForCalculator();

            priceCalculator.CalcDiscounts = this._CalcDiscounts;
            priceCalculator.CalcLog = this.CalcLog;

            // Must run after the discounts are filtered, since the minimal margin is taken from
            // the usable set.
            priceCalculator.BuingPrice = dsb.GetBuyingPriceWithMinimalDiscount(DefaultCountryVatRate, _UsableProductDiscounts);

            if (dsb is PricesForComponent)
            {//Pocitage cenu pro komponentu v nejakem assembly jako specialni adaptaci na assembly...
                // Components are calculated at the level that includes properties, and their
                // quantity price at the for-quantity level.
                _UnitPartBasePrice = priceCalculator.CalcPrice(_PartBasePrice, EnumCalculationLevel.UNIPRICEWITHPROPS);
                if (_BuyingCalcPrice != null)
                    _BuyingCalcPrice.Multiply(inAmount);

                // In this class CalcAmountPrice returns the unit price, and the calculator scales
                // it at the for-quantity level.
                _AmountPartBasePrice = priceCalculator.CalcPrice(CalcAmountPrice(inAmount), EnumCalculationLevel.PRICEFORAMOUNT, true);

                // For more than one item, the total may be recomputed from the net value with VAT,
                // or the other way round, and then rounded. The gross recalculation takes
                // precedence, and the net one runs only when the gross one did not and the price
                // was not adjusted.
                if (inAmount > 1)
                {
                    bool hasBeenRecalculated = false;

                    PriceCalculationLevel pcl = _BusinessCore.PriceModule.GetPriceCalculationLevel(EnumCalculationLevel.PRICEFORAMOUNT);
                    if (canRecalculatePriceWithVat())
                    {
                        hasBeenRecalculated = true;
                        _AmountPartBasePrice.RecalcValueWithVatByVat();
                        _AmountPartBasePrice.RoundPrice((CalcPrice.EnumRoundType)(int)pcl.RoundingType, pcl);
                    }
                    if (!hasBeenRecalculated && _BusinessCore.PriceModule.RecalcPriceWithoutVatInCart)
                    {
                        if (!_AmountPartBasePrice.IsAdjustedValue)
                        {
                            _AmountPartBasePrice.RecalcValueByVat();
                            _AmountPartBasePrice.RoundPrice((CalcPrice.EnumRoundType)(int)pcl.RoundingType, pcl);
                        }
                    }
                }

                // The catalogue pass runs with no discounts and a fresh record list, so
                // _CalcDiscounts keeps only the part price records.
                priceCalculator.CalcDiscounts = new List<CalcDiscount>();
                priceCalculator.Discounts = new DiscountCollection(_BusinessCore, "");
                priceCalculator.Discounts.ManuallyFilled = true;

                CatPrice = priceCalculator.CalcPrice(CatPrice, EnumCalculationLevel.UNIPRICEWITHPROPS);
            }
            else
            {
                // Ordinary entries compute unit and quantity prices at the same unit level.
                _UnitPartBasePrice = priceCalculator.CalcPrice(_PartBasePrice, EnumCalculationLevel.UNIPARTBASEPRICE);
                Log("Vypoctena Jednotkova zakladni cena", _UnitPartBasePrice, null);

                // Turns the buying price into a total for the requested quantity.
                if (_BuyingCalcPrice != null)
                    _BuyingCalcPrice.Multiply(inAmount);

                _AmountPartBasePrice = priceCalculator.CalcPrice(CalcAmountPrice(inAmount), EnumCalculationLevel.UNIPARTBASEPRICE);

                //		Pokud existuje mnozstevni cena a nejvhodnejsi cena je ta bez mennozstevni zkusime, jestli aplikace slev na mnozstevni cenu bude vyhodnejsi
                if (_IsAmountPrice == false && _AmountPriceExists && _BusinessCore.PriceModule.AlwaysUseBetterAmountPrice && inAmount > 1)
                {
                    EnumBasicPriceType outPriceType;
                    // Repeats selection with quantity prices switched off. The result's type and
                    // discounts then go through the calculator as a competing unit price.
                    InitPriceSelectOptions opt = new InitPriceSelectOptions();
                    opt.IncludeAmountPrices = false;
                    // Selection runs again, and so do CreateInitCalcPrice and its extra-payment
                    // pass on the shared _ExtraPays list.
                    Price amPrice = GetInitPriceEx(_BusinessCore.PriceModule.IDDefaultPriceList, DefaultCurrency, _BusinessCore.PriceModule.PaymentSetting, inAmount, opt, out outPriceType);
                    if (amPrice != null)
                    {
                        if (CalcLog != null)
                            CalcLog.AddPrefix("Alternativni vypocet z mnozstevni ceny");
                        try
                        {
                            Log("Existuje mnozstevni cena", amPrice, outPriceType);

                            CalcPrice partBasePriceAm = CreateInitCalcPrice(amPrice, outPriceType, DefaultCountryVatRate, _BusinessCore.PriceModule.PaymentSetting);

                            DiscountCollection usableProductDiscounts = filterProductDiscounts(outPriceType, true);

                            priceCalculator.Discounts = usableProductDiscounts;

                            CalcPrice uintPartBasePriceAm = priceCalculator.CalcPrice(partBasePriceAm, EnumCalculationLevel.UNIPARTBASEPRICE);

                            // Net values decide. In this class both sides are unit-level prices,
                            // because CalcAmountPrice returns the unit price.
                            if (uintPartBasePriceAm.Value < _AmountPartBasePrice.Value)
                            {
                                Log("Bere se mnozstevni cena, pro kterou je vysledna cena nizsi", uintPartBasePriceAm, null);
                                _AmountPartBasePrice = uintPartBasePriceAm;
                                _IsAmountPrice = true;
                            }
                            else
                            {
                                // A rejected alternative puts back the original discounts. An
                                // accepted one leaves its own set in the calculator.
                                priceCalculator.Discounts = _UsableProductDiscounts;
                            }
                        }
                        finally
                        {
                            if (CalcLog != null)
                                CalcLog.RemovePrefix();
                        }
                    }
                }

                //		Pokud neni akcni cena a je zvolena vyhodnejsi akcni cena
                if (this._PriceType != EnumBasicPriceType.PRODUCTACTION && _ActionPriceExists && _BusinessCore.PriceModule.AlwaysUseBetterActionPrice)
                {
                    // The action price is searched in the unfiltered candidates kept in AllPrices,
                    // so a quantity threshold does not hide it.
                    BusinessConfig.ConstraintDef constrBPType = _BusinessCore.Config.GetConstraint("BasicPriceType");
                    Price actPrice = ((PriceBasicCollection)AllPrices).FindPriceByConstraint(constrBPType, (int)EnumBasicPriceType.PRODUCTACTION, _SelectedCurrency, true);
                    if (actPrice != null)
                    {
                        if (CalcLog != null)
                            CalcLog.AddPrefix("Alternativni vypocet z akcni ceny");
                        try
                        {
                            Log("Existuje akcni cena", actPrice, EnumBasicPriceType.PRODUCTACTION);
                            CalcPrice partBasePriceAct = CreateInitCalcPrice(actPrice, EnumBasicPriceType.PRODUCTACTION, DefaultCountryVatRate, _BusinessCore.PriceModule.PaymentSetting);
                            DiscountCollection usableProductDiscounts = filterProductDiscounts(EnumBasicPriceType.PRODUCTACTION, true);

                            priceCalculator.Discounts = usableProductDiscounts;

                            CalcPrice uintPartBasePriceAct = priceCalculator.CalcPrice(partBasePriceAct, EnumCalculationLevel.UNIPARTBASEPRICE);

                            if (uintPartBasePriceAct.Value < _AmountPartBasePrice.Value)
                            {
                                Log("Bere se akcni cena, pro kterou je vysledna cena nizsi", uintPartBasePriceAct, null);
                                _AmountPartBasePrice = uintPartBasePriceAct;
                                _IsAmountPrice = false;
                                // Once the action price wins, the later end-price comparison is
                                // skipped, because it requires a non-action price type.
                                _PriceType = EnumBasicPriceType.PRODUCTACTION;
                            }
                            else
                            {
                                priceCalculator.Discounts = _UsableProductDiscounts;
                            }
                        }
                        finally
                        {
                            if (CalcLog != null)
                                CalcLog.RemovePrefix();
                        }
                    }
                }

                // Needs an action discount, which ReadDiscounts records only for products with
                // discounts disabled. Personal and group prices are excluded, so a plain end price
                // with its discounts is compared against a personal or group price.
                if (_PriceType != EnumBasicPriceType.PRODUCTACTION && _ActionDiscountExists && _BusinessCore.PriceModule.AlwaysUseBetterActionPrice)
                {
                    InitPriceSelectOptions opt = new InitPriceSelectOptions();
                    opt.IncludeGroupPrices = false;
                    opt.IncludePersonalPrices = false;
                    EnumBasicPriceType outPriceType;
                    Price aPrice = GetInitPriceEx(_BusinessCore.PriceModule.IDDefaultPriceList, DefaultCurrency, _BusinessCore.PriceModule.PaymentSetting, inAmount, opt, out outPriceType);
                    // A selection that gives the same type as the current one is not recalculated.
                    if (aPrice != null && outPriceType != _PriceType)
                    {
                        if (CalcLog != null)
                            CalcLog.AddPrefix("Alternativni vypocet z koncove ceny");
                        try
                        {
                            Log("Vychozi koncova cena", aPrice, outPriceType);
                            CalcPrice partBasePriceAm = CreateInitCalcPrice(aPrice, outPriceType, DefaultCountryVatRate, _BusinessCore.PriceModule.PaymentSetting);
                            DiscountCollection usableProductDiscounts = filterProductDiscounts(outPriceType, true);
                            priceCalculator.Discounts = usableProductDiscounts;
                            CalcPrice uintPartBasePriceAm = priceCalculator.CalcPrice(partBasePriceAm, EnumCalculationLevel.UNIPARTBASEPRICE);
                            if (uintPartBasePriceAm.Value < _AmountPartBasePrice.Value)
                            {
                                Log("Bere se akcni cena, ktera je nizsi nez osobni/dealerska", uintPartBasePriceAm, null);
                                _AmountPartBasePrice = uintPartBasePriceAm;
                                // The quantity flag follows the winning price's threshold.
                                _IsAmountPrice = aPrice.MinAmount > 0;
                                _PriceType = outPriceType;
                            }
                            else
                            {
                                priceCalculator.Discounts = _UsableProductDiscounts;
                            }
                        }
                        finally
                        {
                            if (CalcLog != null)
                                CalcLog.RemovePrefix();
                        }
                    }
                }

                // Last step for ordinary entries. If the catalogue price did not already come from
                // history, the historic minimum replaces it when the catalogue price is above the
                // final price and not below the historic one.
                if (_BusinessCore.PriceModule.CanUseMinSellingPriceIn30DaysAsCataloguePrice(this.Product.Product))
                {
                    if (_CataloguePriceType != EnumBasicPriceType.MINHISTORICAL)
                    {
                        if (_HistoricPrice != null)
                        {
                            bool useHistoryPrice = true;
                            // Example with gross values: catalogue 100, final 80, historic 90 uses
                            // history. Catalogue 85 with historic 90 keeps 85. Catalogue 80 with
                            // final 80 keeps 80. CatPrice must be non-null here, which
                            // GetInitCalcPrice ensures.
                            if (CatPrice.ValueWithVat <= _AmountPartBasePrice.ValueWithVat || CatPrice.ValueWithVat < _HistoricPrice.ValueWithVat)
                                useHistoryPrice = false;

                            if (useHistoryPrice)
                            {
                                CalcPrice historicCalcPrice = new CalcPrice(_BusinessCore, _HistoricPrice, _CountryVatRate);
                                historicCalcPrice.ExchangeCurrency(inSelectedCurrency);
                                _CataloguePrice = _HistoricPrice;
                                _CataloguePriceType = EnumBasicPriceType.MINHISTORICAL;
                                CatPriceByHistory = true;
                                this.CatPriceValidSince = StaticFunctions.ConvertToDateTime(_HistoricPrice.GetColumnValue("datValidSince"), DateTime.MinValue);

                                CatPrice = historicCalcPrice;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gross recalculation is allowed for everyone or only for company customers, depending on
        /// settings, and only when the unit price was not given with VAT. _UnitPartBasePrice must
        /// already be computed.
        /// </summary>
        private bool canRecalculatePriceWithVat()
        {
            return ((_BusinessCore.PriceModule.RecalcPriceWithVatInCartForAll
                || (_BusinessCore.PriceModule.RecalcPriceWithVatInCartForFirms && _BusinessCore.PriceModule.IsCustomerFirm))
                && !_UnitPartBasePrice.WasGivenValueWithVat);
        }

        /// <summary>
        /// Returns the discounts allowed for a price type. The first matching rule wins. Personal
        /// or group prices with discounts turned off, and quantity prices with mode 0, keep only
        /// types of 100 and above. Quantity prices with mode 1 also keep NOTSPECIFIED. Action
        /// prices drop the action discount. Anything else gets _AllProductDiscounts itself, not a
        /// copy. Example: an action price that is also a quantity price under mode 0 follows the
        /// first rule.
        /// </summary>
        private DiscountCollection filterProductDiscounts(EnumBasicPriceType aPriceType, bool isAmountPrice)
        {
            if (
                (aPriceType == EnumBasicPriceType.ACCOUNTGROUP && _BusinessCore.PriceModule.NotApplyDiscountOnGroupPrice)
                || (aPriceType == EnumBasicPriceType.ACCOUNT && _BusinessCore.PriceModule.NotApplyDiscountOnIndividualPrice)
                || (_BusinessCore.PriceModule.DiscountApplyOnAmountPrices == 0 && isAmountPrice)
                )
            {
                //Vraci brez zlevu, ve kterych je BasePriceType < 100
                DiscountCollection usableProductDiscounts = new DiscountCollection(_BusinessCore, "discounts", Product as BaseBusinessObject);
                usableProductDiscounts.ManuallyFilled = true;
                for (int i = 0; i < _AllProductDiscounts.Count; i++)
                {
                    // Types of 100 and above survive every restriction, including the entries
                    // CheckExtraPay turns into extra payments.
                    if (_AllProductDiscounts[i].DiscountType >= 100)
                    {
                        usableProductDiscounts.Add(_AllProductDiscounts[i]);
                    }
                }
                // A log entry is written only when something was actually removed.
                if (usableProductDiscounts.Count < _AllProductDiscounts.Count)
                {
                    if (aPriceType == EnumBasicPriceType.ACCOUNTGROUP && _BusinessCore.PriceModule.NotApplyDiscountOnGroupPrice
                        || (aPriceType == EnumBasicPriceType.ACCOUNT && _BusinessCore.PriceModule.NotApplyDiscountOnIndividualPrice))
                        Log("Zakazany slevy na skupinove nebo individualni ceny");
                    else
                        Log("Zakazany slevy na mnozstevni ceny");
                }
                return usableProductDiscounts;
            }
            else if (isAmountPrice && _BusinessCore.PriceModule.DiscountApplyOnAmountPrices == 1)
            {
                //Vraci brez zlevu, ve kterych je BasePriceType < 100 a zaroven vraci osobni slevy
                DiscountCollection usableProductDiscounts = new DiscountCollection(_BusinessCore, "discounts", Product as BaseBusinessObject);
                usableProductDiscounts.ManuallyFilled = true;
                for (int i = 0; i < _AllProductDiscounts.Count; i++)
                {
                    if (_AllProductDiscounts[i].DiscountType >= 100)
                    {
                        usableProductDiscounts.Add(_AllProductDiscounts[i]);
                        continue;
                    }
                    if (_AllProductDiscounts[i].DiscountType == (int)EnumDiscountType.NOTSPECIFIED)
                        usableProductDiscounts.Add(_AllProductDiscounts[i]);
                }
                if (usableProductDiscounts.Count < _AllProductDiscounts.Count)
                {
                    Log("Zakazany slevy na mnozstevni ceny krome osobni slevy");
                }
                return usableProductDiscounts;
            }
            else if (aPriceType == EnumBasicPriceType.PRODUCTACTION)
            {//tohle uz se nejspise nepouziva, ale kdyby rozjedou akce, bude funkcni
                DiscountCollection usableProductDiscounts = new DiscountCollection(_BusinessCore, "discounts", Product as BaseBusinessObject);
                usableProductDiscounts.ManuallyFilled = true;
                for (int i = 0; i < _AllProductDiscounts.Count; i++)
                {
                    if (_AllProductDiscounts[i].DiscountType == (int)EnumDiscountType.ACTION)
                        continue;

                    usableProductDiscounts.Add(_AllProductDiscounts[i]);
                }
                if (usableProductDiscounts.Count < _AllProductDiscounts.Count)
                {
                    Log("Na akcni cenu se nebude aplikovat akcni sleva");
                }
                return usableProductDiscounts;
            }
            else
            {
                // Callers receive the shared collection here, so changes to it would affect every
                // later filter.
                return _AllProductDiscounts;
            }
        }

        /// <summary>
        /// Null until CheckExtraPay has run with the extra-payment module present.
        /// </summary>
        public virtual List<ExtraPay> GetExtraPay()
        {
            return _ExtraPays;
        }

        public virtual void CalcPrice(Currency inSelectedCurrency, Country inCountry, double inAmount)
        {
            this.CalcPrice(inSelectedCurrency, inCountry, inAmount, inAmount);
        }

        /// <summary>
        /// A new calculator is created inside and not returned. Use the ref overload to reuse or
        /// inspect it.
        /// </summary>
        public virtual void CalcPrice(Currency inSelectedCurrency, Country inCountry, double inAmount, double cartAmount)
        {
            PriceCalculator pc = null;
            try
            {
                CalcPrice(inSelectedCurrency, inCountry, inAmount, cartAmount, ref pc);
            }
            finally
            {
            }
        }

        /// <summary>
        /// Turns the unit price into the price for the quantity. This class returns the unit price
        /// unchanged, and subclasses may scale it.
        /// </summary>
        protected virtual CalcPrice CalcAmountPrice(double inAmount)
        {
            return _UnitPartBasePrice;
        }

        public void CalcPrice(Currency inSelectedCurrency, Country inCountry)
        {
            this.CalcPrice(inSelectedCurrency, inCountry, 1);
        }

        /// <summary>
        /// All candidate prices from the last selection, before quantity filtering.
        /// </summary>
        public PriceCollection AllPrices
        {
            get;
            set;
        }

        /// <summary>
        /// Selects the starting price and converts it. When none is found, the part price and the
        /// catalogue price are both zero in the selected currency, and the type falls back to
        /// default with no quantity price.
        /// </summary>
        protected virtual CalcPrice GetInitCalcPrice(Currency defCurrency, CountryVATRate defCountryVatRate, double inAmount)
        {
            _InitPrice = GetInitPrice(_BusinessCore.PriceModule.IDDefaultPriceList, defCurrency, _BusinessCore.PriceModule.PaymentSetting, inAmount);
            if (_InitPrice != null)
            {
                return CreateInitCalcPrice(defCountryVatRate, _BusinessCore.PriceModule.PaymentSetting);
            }
            else
            {
                _PriceType = EnumBasicPriceType.DEFAULT;
                _IsAmountPrice = false;

                CalcPrice pp = new CalcPrice(_BusinessCore, _SelectedCurrency, _CountryVatRate);
                pp.Value = 0;
                pp.ValueWithVat = 0;

                CatPrice = new CalcPrice(_BusinessCore, _SelectedCurrency, _CountryVatRate);
                CatPrice.Value = 0;
                CatPrice.ValueWithVat = 0;

                return pp;
            }
        }

        /// <summary>
        /// Builds the catalogue price. When its type matches the selected price type, the finished
        /// base price is copied. Otherwise the catalogue price gets its margin, VAT, currency and
        /// catalogue-level extra payments. Finally, if buying-price checking is on and the buying
        /// price compares higher, the catalogue price becomes the buying price less the minimal
        /// margin.
        /// </summary>
        private CalcPrice CreateCataloguePrice(CountryVATRate DefaultCountryVATRate, GlobalSettSection inPaymentSetting, CalcPrice BasePrice)
        {
            CalcPrice catPrice = null;
            CalcPrice cCatPrice;

            if (PriceType == _CataloguePriceType)
            {
                catPrice = BasePrice.Copy();
            }
            else
            {
                catPrice = new CalcPrice(_BusinessCore, _CataloguePrice, DefaultCountryVATRate);
                switch (_CataloguePriceType)
                {
                    case EnumBasicPriceType.PRODUCTRECOMMEND:
                        Discount apprecommDisc = _AllProductDiscounts.GetApplicableDiscount(EnumDiscountType.MARGINTORECOMMENDEDPRICE);
                        if (apprecommDisc != null)
                        {
                            cCatPrice = catPrice.ApplyDiscount(apprecommDisc, DefaultCountryVATRate);
                            // Here the applied margin discount is added, while CreateInitCalcPrice
                            // subtracts it from the starting price.
                            catPrice.Add(cCatPrice);
                        }
                        break;
                    case EnumBasicPriceType.PRODUCTBUYING:
                        catPrice.CalculatePricesForVat(_CountryVatRate);
                        Discount appbuyDisc = _AllProductDiscounts.GetApplicableDiscount(EnumDiscountType.MARGINTOBUYINGPRICE);
                        if (appbuyDisc != null)
                        {
                            cCatPrice = catPrice.ApplyDiscount(appbuyDisc, DefaultCountryVATRate);
                            catPrice.Add(cCatPrice);
                        }
                        break;
                    default: break;
                }
                catPrice.CalculatePricesForVat(_CountryVatRate);
                catPrice.ExchangeCurrency(_SelectedCurrency);

                // Only extra payments marked for inclusion in the catalogue price are added, using
                // their quantity values. The null check covers the case where no extra-payment
                // module exists.
                for (int i = 0; _ExtraPays != null && i < _ExtraPays.Count; i++)
                {
                    if (_ExtraPays[i].IncludeAt == ExtraPay.EnumExtraPayInclude.CATALOGUEPRICE)
                    {
                        catPrice.AddValues(_ExtraPays[i].ValueForAmount, _ExtraPays[i].ValueWithForAmount);
                    }
                }
            }

            if (_BusinessCore.PriceModule.CheckBuyingPriceEnabled)
            {
                if (_CatalogueBuyingPrice != null)
                {
                    CalcPrice cp = new CalcPrice(_BusinessCore, _CatalogueBuyingPrice, DefaultCountryVATRate);
                    double cmp = cp.ComparePrice(catPrice);
                    // Without a minimal-margin discount the catalogue price stays as it is, even
                    // when the buying price compares higher.
                    if (cmp > 0)
                    {
                        Discount appminbuyDisc = _AllProductDiscounts.GetApplicableDiscount(EnumDiscountType.MINIMALMARGINTOBUYINGPRICE);

                        if (appminbuyDisc != null)
                        {
                            cCatPrice = cp.ApplyDiscount(appminbuyDisc, DefaultCountryVATRate);

                            cp.CalculatePricesForVat(_CountryVatRate);

                            cp.Minus(cCatPrice);
                            catPrice = cp;
                        }
                    }
                }
            }

            return catPrice;
        }

        /// <summary>
        /// Wraps the selected _InitPrice, which must be non-null. It sets the quantity flag and the
        /// buying price, then derives the catalogue price from the result.
        /// </summary>
        internal CalcPrice CreateInitCalcPrice(CountryVATRate DefaultCountryVATRate, GlobalSettSection inPaymentSetting)
        {
            _IsAmountPrice = _InitPrice.MinAmount > 0;
            CalcPrice returnCalcPrice = CreateInitCalcPrice(_InitPrice, _PriceType, DefaultCountryVATRate, inPaymentSetting);

            if (_BuyingPrice != null)
                _BuyingCalcPrice = new CalcPrice(_BusinessCore, _BuyingPrice, DefaultCountryVATRate);

            // The catalogue price is also divided by the unit amount and exchanged to the selected
            // currency.
            CatPrice = CreateCataloguePrice(DefaultCountryVATRate, inPaymentSetting, returnCalcPrice);
            if (CatPrice != null)
            {
                CatPrice = RecalculateForUnitAmount(CatPrice);

                CatPrice.ExchangeCurrency(_SelectedCurrency);
            }

            return returnCalcPrice;
        }

        /// <summary>
        /// Converts a Price into a starting CalcPrice. It applies the margin for recommended or
        /// buying prices, sets the VAT for the country, runs the extra payments in two passes
        /// around the unit-amount division, then exchanges to the selected currency.
        /// </summary>
        protected CalcPrice CreateInitCalcPrice(Price initPrice, EnumBasicPriceType priceType, CountryVATRate DefaultCountryVATRate, GlobalSettSection inPaymentSetting)
        {

            CalcPrice calcPrice = new CalcPrice(_BusinessCore, initPrice, DefaultCountryVATRate);
            bool isAmountPrice = initPrice.MinAmount > 0;

            CalcDiscount calcDisc = null;

            switch (priceType)
            {
                case EnumBasicPriceType.PRODUCTRECOMMEND:
                    Discount apprecommDisc = _AllProductDiscounts.GetApplicableDiscount(EnumDiscountType.MARGINTORECOMMENDEDPRICE);
                    calcPrice.CalculatePricesForVat(_CountryVatRate);
                    if (apprecommDisc != null)
                    {
                        calcDisc = calcPrice.ApplyDiscount(apprecommDisc, DefaultCountryVATRate);
                        calcPrice.Minus(calcDisc);
                        Log("Odectena marze od doporucene prodejni ceny", calcPrice, priceType);
                    }
                    break;
                case EnumBasicPriceType.PRODUCTBUYING:
                    Discount appbuyDisc = _AllProductDiscounts.GetApplicableDiscount(EnumDiscountType.MARGINTOBUYINGPRICE);
                    calcPrice.CalculatePricesForVat(_CountryVatRate);
                    if (appbuyDisc != null)
                    {
                        calcDisc = calcPrice.ApplyDiscount(appbuyDisc, DefaultCountryVATRate);
                        calcPrice.Minus(calcDisc);
                        Log("Prictena marze k nakupni cene", calcPrice, priceType);
                    }
                    break;
                default: calcPrice.CalculatePricesForVat(_CountryVatRate); break;
            }

            // The first pass handles extra payments charged on the whole quantity. After dividing
            // by the unit amount, the second pass handles per-item extra payments, using cPrice as
            // their base: the copy taken before any extras and before the division.
            CalcPrice cPrice = calcPrice.Copy();
            calcPrice = CheckExtraPay(calcPrice, null, false);
            calcPrice = RecalculateForUnitAmount(calcPrice);
            calcPrice = CheckExtraPay(calcPrice, cPrice, true);
            // int.MinValue marks an unset unit amount. The log entry appears only when a real
            // division happened.
            if (this.Product.Product.AmountUnit != int.MinValue && this.Product.Product.AmountUnit!=1.0)
                Log("Prepocitano pro AmountUnit="+Product.Product.AmountUnit.ToString(), calcPrice, priceType);

            calcPrice.ExchangeCurrency(_SelectedCurrency);
            Log("Prepocitano do cilove meny", calcPrice, priceType);

            return calcPrice;
        }

        private CalcPrice RecalculateForUnitAmount(CalcPrice price)
        {
            // int.MinValue marks an unset value. Unset, 0 and 1 leave the price unchanged. For
            // example, 120 with AmountUnit 12 becomes 10.
            if (Product.Product.AmountUnit != int.MinValue && Product.Product.AmountUnit != 1.0 && Product.Product.AmountUnit!=0)
            {
                // Unset values are skipped so the int.MinValue marker is not divided.
                if (price.Value != int.MinValue)
                {
                    price.Value = price.Value / Product.Product.AmountUnit;
                }
                if (price.ValueWithVat != int.MinValue)
                {
                    price.ValueWithVat = price.ValueWithVat / Product.Product.AmountUnit;
                }
            }
            return price;
        }

        /// <summary>
        /// Kalkuluje extra platby a na zaklade ceny a nastaveni extra plateb umoznuje tisknotu cenu extra platby.
        /// </summary>
        /// <param name="price"></param>
        /// <param name="unitPrice">Cena za kus</param>
        /// <param name="OnePerItemExtraPays">Pokud je tento parametr true, kalkuluji se jen extra platby, pro ktere ExtraPaySetting.OnePerItem = true. Pokud je parametr false, kalkuluji se ty extra platby, pro ktere ExtraPaySetting.OnePerItem = false.</param>
        /// <returns>Upravena cena</returns>
        private CalcPrice CheckExtraPay(CalcPrice price, CalcPrice unitPrice, bool OnePerItemExtraPays)
        {
            // Without the extra-payment module the price passes through and _ExtraPays stays null.
            if (_BusinessCore.PriceModule.ExtraPay == null)
                return price;

            // The list is built once per instance, on the first call. Later quantity changes do
            // not rebuild it, even though the packing rules below depend on the quantity.
            if (this._ExtraPays == null)
            {
                _ExtraPays = new List<ExtraPay>();
                for (int i = 0; i < _AllProductDiscounts.Count; i++)
                {
                    // Discount types above 100 are extra payments, and their setting index is the
                    // type minus 100. For example, type 103 reads setting 3.
                    if (_AllProductDiscounts[i].DiscountType > 100)
                    {
                        ExtraPaySetting eps = _BusinessCore.PriceModule.getExtraPaySetting(_AllProductDiscounts[i].DiscountType - 100);
                        // An unpacking charge is skipped when whole packages are ordered. With the
                        // overstore rule on, it is also skipped when the quantity is within stock.
                        if (eps.NoForAllPacking)
                        {
                            bool allPack = IsAllPacking();
                            if (allPack)
                                continue;
                            else if (_BusinessCore.PriceModule.UnPackingExtraPayOnlyForOverstoreOrder == true)
                            {
                                if (this.Amount <= Product.Product.AmountInStore)
                                    continue;
                            }
                        }

                        // Components keep only the extra payments whose setting includes
                        // components.
                        if (this is Modules.PriceModule.PricesForComponent)
                        {
                            if (eps.IncludeComponent)
                            {
                                ExtraPay ep = new ExtraPay();
                                ep.ExtraPayDef = _AllProductDiscounts[i];
                                _ExtraPays.Add(ep);
                            }
                        }
                        else
                        {
                            ExtraPay ep = new ExtraPay();
                            ep.ExtraPayDef = _AllProductDiscounts[i];
                            _ExtraPays.Add(ep);
                        }
                    }
                }
            }

            if (_ExtraPays.Count == 0)
                return price;

            CalcPrice retPrice = price.Copy();
            bool inPrice = false;
            List<int> ExtraPayIncPrice = new List<int>();

            // Settings 1 to 5 that are included in the price give the discount types 101 to 105
            // that are deducted below.
            for (int i = 1; i <= 5; i++)
            {
                ExtraPaySetting eps = _BusinessCore.PriceModule.getExtraPaySetting(i);
                inPrice = eps.ExtraPayInPrice;
                if (inPrice)
                    ExtraPayIncPrice.Add(100 + i);
            }

            double extraPayPer = 0;//procentualni extra platba, ktera se priplusovava k cene po odectu absolutnich extraplateb
            double extraPayPerPack = 0;
            CalcPrice extraPayAbs = new CalcPrice(_BusinessCore, _BusinessCore.PriceModule.DefaultCurrency, _CountryVatRate);

            for (int i = 0; i < _ExtraPays.Count; i++)
            {
                ExtraPaySetting eps = _BusinessCore.PriceModule.getExtraPaySetting(_ExtraPays[i].ExtraPayDef.DiscountType - 100);

                // Only included extra payments of the current pass are summed. The continue below
                // also skips the setting copy at the end of this loop for included entries of the
                // other pass.
                if (ExtraPayIncPrice.IndexOf(_ExtraPays[i].ExtraPayDef.DiscountType) > -1)
                {
                    bool epsOnePerItem = eps.OnePerItem;
                    if ((!OnePerItemExtraPays && epsOnePerItem) || (OnePerItemExtraPays && !epsOnePerItem))
                        continue;

                    if (_ExtraPays[i].ExtraPayDef.IsAbsolute)
                    {
                        CalcPrice cp = new CalcPrice(_BusinessCore, _BusinessCore.PriceModule.DefaultCurrency, _CountryVatRate);
                        // Absolute amounts are stored negated and passed to Minus. The
                        // int.MinValue marker is kept as it is.
                        cp.Value = (_ExtraPays[i].ExtraPayDef.Value == int.MinValue ? int.MinValue : -_ExtraPays[i].ExtraPayDef.Value);
                        cp.ValueWithVat = (_ExtraPays[i].ExtraPayDef.ValueWithVat == int.MinValue ? int.MinValue : -_ExtraPays[i].ExtraPayDef.ValueWithVat);
                        cp.CalculatePricesForVat(cp.CountryVatRate);
                        extraPayAbs.Add(cp);
                    }
                    else
                    {
                        // Percentages are summed separately depending on whether they are taken
                        // from the package price.
                        bool epsPerPack = eps.PercentFromPacking;
                        if (epsPerPack == false)
                            extraPayPer += _ExtraPays[i].ExtraPayDef.Value;
                        else
                            extraPayPerPack += _ExtraPays[i].ExtraPayDef.Value;
                    }
                }

                _ExtraPays[i].ApplyOnDiscounts = eps.DiscountOnExtraPay;
                _ExtraPays[i].IncludeForDelivery = eps.ExtraPayOnDelivery;
                _ExtraPays[i].IncludeForPayment = eps.ExtrapayOnPayment;
                _ExtraPays[i].IncludeAt = eps.OrderExtraPayInclude;
            }
            retPrice.CalculatePricesForVat(retPrice.CountryVatRate);
            extraPayAbs.CalculatePricesForVat(extraPayAbs.CountryVatRate);
            retPrice.Minus(extraPayAbs);
            // In the first pass, or with no unit base, percentages scale the whole price: 10 %
            // multiplies by 0.9. Otherwise the percentage of the unit base is subtracted: 5 % of
            // 200 subtracts 10.
            if (OnePerItemExtraPays == false || unitPrice == null)
            {
                extraPayPer = (100 - extraPayPer) / 100;
                retPrice.Multiply(extraPayPer);
            }
            else
            {
                extraPayPer = extraPayPer / 100;
                CalcPrice up = unitPrice.Copy();
                up.Multiply(extraPayPer);
                retPrice.Minus(up);
            }

            if (extraPayPerPack != 0)
            {
                // Package percentages are taken from the base times the package size. Example: a
                // base of 10, 12 pieces and 2 % subtracts 2.4.
                extraPayPerPack = extraPayPerPack / 100;
                // unitPrice is null on the first CheckExtraPay pass, where price is still the
                // per-item price and serves as the unit base instead.
                CalcPrice up = (unitPrice ?? price).Copy();
                up.Multiply(Product.Product.PiecesInPackage);
                up.Multiply(extraPayPerPack);
                retPrice.Minus(up);
            }

            // The result is in the active currency, and callers exchange it to the selected one
            // afterwards.
            retPrice = retPrice.Copy();
            retPrice.ExchangeCurrency(_BusinessCore.PriceModule.ActiveCurrency);

            // Each extra payment of the current pass gets its own init price. Per-item entries
            // count once, and package-percentage entries are priced from the package value times
            // the quantity unless they are per item.
            for (int i = 0; i < _ExtraPays.Count; i++)
            {
                ExtraPaySetting eps = _BusinessCore.PriceModule.getExtraPaySetting(_ExtraPays[i].ExtraPayDef.DiscountType - 100);
                if (OnePerItemExtraPays && eps.OnePerItem == false)
                    continue;

                if (OnePerItemExtraPays == false && eps.OnePerItem)
                    continue;

                if (eps.OnePerItem)
                    _ExtraPays[i].Amount = 1;

                if (eps.PercentFromPacking == true)
                {
                    CalcPrice packPrice = (unitPrice ?? price).Copy();
                    packPrice.Multiply(Product.Product.PiecesInPackage);
                    if (eps.OnePerItem == false)
                        packPrice.Multiply(this.Amount);
                    _ExtraPays[i].CalcInitPrice(packPrice, VATFreeOrder);
                }
                else
                    _ExtraPays[i].CalcInitPrice(retPrice, VATFreeOrder);
            }

            return retPrice;
        }

        /// <summary>
        /// Controls price selection. The defaults allow personal, group and quantity prices and do
        /// not demand quantity prices only.
        /// </summary>
        protected class InitPriceSelectOptions
        {
            public bool OnlyAmountPrices = false;
            public bool IncludePersonalPrices = true;
            public bool IncludeGroupPrices = true;
            public bool IncludeAmountPrices = true;
        }

        /// <summary>
        /// Log entry describing one discount, with its value, validity and optionally its
        /// calculated amount.
        /// </summary>
        public class DiscountLogItem : LogItem
        {
            public double DiscountPercent;
            public double Value;
            public int DiscountType;
            public bool IsAbsolute;
            public bool IsValid;
            public CalcDiscount CalcDiscount;

            public DiscountLogItem(string msg, Discount disc, CalcDiscount calcDiscount)
                : this(msg, disc)
            {
                CalcDiscount = calcDiscount;
            }

            /// <summary>
            /// Percentage discounts store their value as a percent. Absolute ones prefer the gross
            /// value and fall back to the net value when the gross one is the int.MinValue marker.
            /// </summary>
            public DiscountLogItem(string msg, Discount disc)
                : base(msg)
            {
                IsAbsolute = disc.IsAbsolute;
                if (disc.IsAbsolute == false)
                    DiscountPercent = disc.Value;
                else
                {
                    Value = disc.Value;
                    if (disc.ValueWithVat != int.MinValue)
                        Value = disc.ValueWithVat;
                }
                IsValid = disc.IsValidDiscount(true);
            }

            /// <summary>
            /// Appends the value as an absolute amount or a percent, extra text when IsValid is
            /// false, and the attached CalcDiscount's ValueWithVat when one exists.
            /// </summary>
            public override string ToString()
            {
                string s = Message + " - Sleva ";
                if (IsAbsolute)
                    s += "absolutni " + Value.ToString();
                else
                    s += DiscountPercent.ToString() + "%";
                if (IsValid == false)
                    s += " mimo platnost";

                if (CalcDiscount != null)
                    s += " ve výši " + CalcDiscount.ValueWithVat + " s DPH";

                return s;
            }
        }
    }
}
