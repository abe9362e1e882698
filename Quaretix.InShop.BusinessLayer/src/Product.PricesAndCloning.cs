/*
 * Exposes one product's prices in several price lists (end, buying, recommended, action and the A
 * to D import lists) as plain doubles, with and without VAT, in the active currency. Each price is
 * looked up lazily from the Prices collection and kept in a private cache field. A property setter
 * either updates that cached Price or, when none exists, creates one through AddNewPrice and
 * stores it in the cache. Other properties hand out one shared PriceAccessor that is re-aimed on
 * every access. The rest are cloning entry points and an SQL script that creates a file-row copy
 * procedure.
 */
using System;
using System.Web;
using System.Data;

using System.Threading.Tasks;

namespace Quaretix.InShop.BusinessLayer {
    public partial class Product : ISObjectBaseWithSetting, ISaveAsyncBusinessObject {

        /// <summary>
        /// Finds the end price in the active currency, from the product's own end price list if
        /// IDEndPriceList is set (int.MinValue means unset), otherwise from the import end price
        /// list. A found price is cached in _EndPriceForSelCurrency. A miss leaves the field null,
        /// so the search runs again on the next access. This getter never clears the cache, so a
        /// price found earlier is still returned after the active currency changes.
        /// </summary>
        private Price EndPriceForSelCurrency {
            get {
                if (_EndPriceForSelCurrency == null) {
                    // Two lookup paths: a ProductPriceCollection is searched by currency and list
                    // only. Any other Prices type is searched by product id, currency and list,
                    // with a trailing 0.0D argument.
                    if (this.Prices is ProductPriceCollection) {
                        if (IDEndPriceList != int.MinValue)
                            _EndPriceForSelCurrency = (this.Prices as ProductPriceCollection).FindBasePrice(_BusinessCore.PriceModule.ActiveCurrency.IDCurrency, IDEndPriceList);
                        else
                            _EndPriceForSelCurrency = (this.Prices as ProductPriceCollection).FindBasePrice(_BusinessCore.PriceModule.ActiveCurrency.IDCurrency, _BusinessCore.ImportEndPriceList.IDPriceList);
                    } else {
                        if (IDEndPriceList != int.MinValue)
                            _EndPriceForSelCurrency = this.Prices.FindBasePrice(this.IDProduct, _BusinessCore.PriceModule.ActiveCurrency.IDCurrency, IDEndPriceList, 0.0D);
                        else
                            _EndPriceForSelCurrency = this.Prices.FindBasePrice(this.IDProduct, _BusinessCore.PriceModule.ActiveCurrency.IDCurrency, _BusinessCore.ImportEndPriceList.IDPriceList, 0.0D);
                    }
                }
                return _EndPriceForSelCurrency;
            }
        }

        /// <summary>
        /// Same lazy, cached lookup as the end price, but always in the PriceModule's default
        /// buying price list. The list id is read once, before the type test, so both branches
        /// search the same list.
        /// </summary>
        internal Price BuyingPriceForSelCurrency {
            get {
                if (_BuyingPriceForSelCurrency == null) {
                    int pricelistId = _BusinessCore.PriceModule.DefBuyingPriceList.IDPriceList;
                    if (this.Prices is ProductPriceCollection) {
                        _BuyingPriceForSelCurrency = (this.Prices as ProductPriceCollection).FindBasePrice(_BusinessCore.PriceModule.ActiveCurrency.IDCurrency, pricelistId);
                    } else {
                        _BuyingPriceForSelCurrency = this.Prices.FindBasePrice(this.IDProduct, _BusinessCore.PriceModule.ActiveCurrency.IDCurrency, pricelistId, 0.0D);
                    }
                }
                return _BuyingPriceForSelCurrency;
            }
        }
        /// <summary>
        /// Lazy, cached lookup in the default recommended price list for the active currency. This
        /// is separate from ReccomendedPrice below, which uses the product's own
        /// IDRecommendedPriceList.
        /// </summary>
        internal Price RecommendedPriceForSelCurrency {
            get {
                if (_RecommendedPriceForSelCurrency == null) {
                    int pricelistId = _BusinessCore.PriceModule.DefRecommendedPriceList.IDPriceList;
                    if (this.Prices is ProductPriceCollection) {
                        _RecommendedPriceForSelCurrency = (this.Prices as ProductPriceCollection).FindBasePrice(_BusinessCore.PriceModule.ActiveCurrency.IDCurrency, pricelistId);
                    } else {
                        _RecommendedPriceForSelCurrency = this.Prices.FindBasePrice(this.IDProduct, _BusinessCore.PriceModule.ActiveCurrency.IDCurrency, pricelistId, 0.0D);
                    }
                }
                return _RecommendedPriceForSelCurrency;
            }
        }
        /// <summary>
        /// Lazy, cached lookup in the default action price list for the active currency. It follows
        /// the same null-means-search-again rule as the other getters.
        /// </summary>
        internal Price ActionPriceForSelCurrency {
            get {
                if (_ActionPriceForSelCurrency == null) {
                    int pricelistId = _BusinessCore.PriceModule.DefaultActionPriceList.IDPriceList;
                    if (this.Prices is ProductPriceCollection) {
                        _ActionPriceForSelCurrency = (this.Prices as ProductPriceCollection).FindBasePrice(_BusinessCore.PriceModule.ActiveCurrency.IDCurrency, pricelistId);
                    } else {
                        _ActionPriceForSelCurrency = this.Prices.FindBasePrice(this.IDProduct, _BusinessCore.PriceModule.ActiveCurrency.IDCurrency, pricelistId, 0.0D);
                    }
                }
                return _ActionPriceForSelCurrency;
            }
        }

        /// <summary>
        /// Lazy, cached lookup in import end price list A for the active currency. Lists B, C and D
        /// below repeat this pattern, each with its own cache field.
        /// </summary>
        internal Price PriceAForSelCurrency {
            get {
                if (_PriceAForSelCurrency == null) {
                    if (this.Prices is ProductPriceCollection) {
                        _PriceAForSelCurrency = (this.Prices as ProductPriceCollection).FindBasePrice(_BusinessCore.PriceModule.ActiveCurrency.IDCurrency, _BusinessCore.ImportEndPriceListA.IDPriceList);
                    } else {
                        _PriceAForSelCurrency = this.Prices.FindBasePrice(this.IDProduct, _BusinessCore.PriceModule.ActiveCurrency.IDCurrency, _BusinessCore.ImportEndPriceListA.IDPriceList, 0.0D);
                    }
                }
                return _PriceAForSelCurrency;
            }
        }

        /// <summary>
        /// The same pattern as list A, but reading ImportEndPriceListB and caching in
        /// _PriceBForSelCurrency.
        /// </summary>
        private Price PriceBForSelCurrency {
            get {
                if (_PriceBForSelCurrency == null) {
                    if (this.Prices is ProductPriceCollection) {
                        _PriceBForSelCurrency = (this.Prices as ProductPriceCollection).FindBasePrice(_BusinessCore.PriceModule.ActiveCurrency.IDCurrency, _BusinessCore.ImportEndPriceListB.IDPriceList);
                    } else {
                        _PriceBForSelCurrency = this.Prices.FindBasePrice(this.IDProduct, _BusinessCore.PriceModule.ActiveCurrency.IDCurrency, _BusinessCore.ImportEndPriceListB.IDPriceList, 0.0D);
                    }
                }
                return _PriceBForSelCurrency;
            }
        }

        /// <summary>
        /// Finds the price in the product's own recommended price list, active currency first, then
        /// the default currency as a fallback. Unlike the other getters, it only takes the
        /// ProductPriceCollection path.
        /// </summary>
        internal Price ReccomendedPrice {
            get {
                // The lookup only runs for a positive list id. The return sits outside this test,
                // so a price cached earlier is still returned after the id drops to zero or below.
                // When nothing has been cached, the getter returns null.
                if (this.IDRecommendedPriceList > 0) {
                    if (_ReccomendedPrice == null) {
                        _ReccomendedPrice = (this.Prices as ProductPriceCollection).FindBasePrice(_BusinessCore.PriceModule.ActiveCurrency.IDCurrency, IDRecommendedPriceList);
                        // Fallback example: with no price for the active currency in list 5, the
                        // default currency's price in list 5 is used and cached.
                        if (_ReccomendedPrice == null)
                            _ReccomendedPrice = (this.Prices as ProductPriceCollection).FindBasePrice(_BusinessCore.PriceModule.DefaultCurrency.IDCurrency, IDRecommendedPriceList);

                    }
                }
                return _ReccomendedPrice;
            }
        }

        /// <summary>
        /// Same lazy pattern for import end price list C, cached in _PriceCForSelCurrency.
        /// </summary>
        private Price PriceCForSelCurrency {
            get {
                if (_PriceCForSelCurrency == null) {
                    if (this.Prices is ProductPriceCollection) {
                        _PriceCForSelCurrency = (this.Prices as ProductPriceCollection).FindBasePrice(_BusinessCore.PriceModule.ActiveCurrency.IDCurrency, _BusinessCore.ImportEndPriceListC.IDPriceList);
                    } else {
                        _PriceCForSelCurrency = this.Prices.FindBasePrice(this.IDProduct, _BusinessCore.PriceModule.ActiveCurrency.IDCurrency, _BusinessCore.ImportEndPriceListC.IDPriceList, 0.0D);
                    }
                }
                return _PriceCForSelCurrency;
            }
        }


        /// <summary>
        /// Same lazy pattern for import end price list D, cached in _PriceDForSelCurrency.
        /// </summary>
        private Price PriceDForSelCurrency {
            get {
                if (_PriceDForSelCurrency == null) {
                    if (this.Prices is ProductPriceCollection) {
                        _PriceDForSelCurrency = (this.Prices as ProductPriceCollection).FindBasePrice(_BusinessCore.PriceModule.ActiveCurrency.IDCurrency, _BusinessCore.ImportEndPriceListD.IDPriceList);
                    } else {
                        _PriceDForSelCurrency = this.Prices.FindBasePrice(this.IDProduct, _BusinessCore.PriceModule.ActiveCurrency.IDCurrency, _BusinessCore.ImportEndPriceListD.IDPriceList, 0.0D);
                    }
                }
                return _PriceDForSelCurrency;
            }
        }


        #region Cena

        /// <summary>
        /// Net end price value. When no price exists, the getter returns Int32.MinValue widened to
        /// a double (-2147483648) as a "no price" marker.
        /// </summary>
        public System.Double EndPriceValue {
            get {
                return (EndPriceForSelCurrency != null) ? EndPriceForSelCurrency.Value : System.Int32.MinValue;
            }
            set {
                // The setter first reads the current value. If no price exists and the caller
                // assigns -2147483648, the values compare equal, so nothing happens and no price
                // is created. Any other value either updates the found price or creates a new one.
                if (this.EndPriceValue != value) {
                    if (EndPriceForSelCurrency != null)
                        EndPriceForSelCurrency.Value = value;
                    else {
                        // A new price is created in the product's own end price list, or in the
                        // import end price list when it has none, the list the getter searches.
                        // Assigning the cached field first lets the next line's getter return the
                        // new price instead of searching again.
                        _EndPriceForSelCurrency = AddNewPrice(_BusinessCore.PriceModule.ActiveCurrency, (IDEndPriceList != int.MinValue) ? EndPriceList : _BusinessCore.ImportEndPriceList);
                        EndPriceForSelCurrency.Value = value;


                    }

                }
            }
        }

        /// <summary>
        /// The gross (with VAT) twin of EndPriceValue. It reads and writes ValueWithVat on the same
        /// cached Price, so a change made here is seen through EndPriceValue as well.
        /// </summary>
        public System.Double EndPriceValueWithVat {
            get {
                return (EndPriceForSelCurrency != null) ? EndPriceForSelCurrency.ValueWithVat : System.Int32.MinValue;
            }
            set {
                if (this.EndPriceValueWithVat != value) {
                    if (EndPriceForSelCurrency != null)
                        EndPriceForSelCurrency.ValueWithVat = value;
                    else {
                        // The creation path matches EndPriceValue's setter. The new price goes
                        // into the cache field, so the getter on the next line returns it instead
                        // of searching.
                        _EndPriceForSelCurrency = AddNewPrice(_BusinessCore.PriceModule.ActiveCurrency, (IDEndPriceList != int.MinValue) ? EndPriceList : _BusinessCore.ImportEndPriceList);
                        EndPriceForSelCurrency.ValueWithVat = value;
                    }
                }
            }
        }

        /// <summary>
        /// This and the other PriceAccessor properties below do not return separate objects. Each
        /// one re-aims the single shared accessor and returns it, here at the import end price list
        /// without VAT.
        /// </summary>
        public PriceAccessor EndPriceForCurrency {
            get { EnsurePriceAccessor(_BusinessCore.ImportEndPriceList.UniqueID, false); return _priceAccessor; }
        }

        public PriceAccessor EndPriceWithVATForCurrency {
            get { EnsurePriceAccessor(_BusinessCore.ImportEndPriceList.UniqueID, true); return _priceAccessor; }
        }

        public PriceAccessor PricelistPriceForCurrency {
            get { EnsurePriceAccessor(string.Empty, false); return _priceAccessor; }
        }

        public PriceAccessor PricelistPriceWithVATForCurrency {
            get { EnsurePriceAccessor(string.Empty, true); return _priceAccessor; }
        }

        /// <summary>
        /// Lazily creates the product's one PriceAccessor, then overwrites its target list UID and
        /// VAT flag on every call. Because every property returns that same instance, a reference
        /// taken earlier changes under the caller. Example: after a = p.BuyingPriceIn and then
        /// p.ActionPriceWithVatIn, a itself now points at the action list with VAT.
        /// </summary>
        private void EnsurePriceAccessor(string pricelistUID, bool withVAT) {
            if (_priceAccessor == null)
                _priceAccessor = new PriceAccessor(_BusinessCore, this);
            // The settings are assigned even when the accessor already existed. This re-aiming is
            // what lets one instance serve every list and VAT combination.
            _priceAccessor.PriceListUID = pricelistUID;
            _priceAccessor.WithVAT = withVAT;
        }

        #endregion

        #region Nákupní cena

        /// <summary>
        /// Net buying price in the default buying price list for the active currency. It returns
        /// -2147483648 when no price exists.
        /// </summary>
        public System.Double BuyingPrice {
            get {
                return (BuyingPriceForSelCurrency != null) ? BuyingPriceForSelCurrency.Value : System.Int32.MinValue;
            }
            set {
                // With no existing price, a new one is created in the default buying list. It is
                // assigned straight to the cache field, and the value is then set on that field
                // directly rather than through the getter.
                if (this.BuyingPrice != value) {
                    if (BuyingPriceForSelCurrency != null)
                        BuyingPriceForSelCurrency.Value = value;
                    else {
                        _BuyingPriceForSelCurrency = AddNewPrice(_BusinessCore.PriceModule.ActiveCurrency, this._BusinessCore.PriceModule.DefBuyingPriceList);
                        _BuyingPriceForSelCurrency.Value = value;

                    }

                }
            }
        }


        /// <summary>
        /// Gross buying price. It uses the same cache and creation path as BuyingPrice, but reads
        /// and writes ValueWithVat.
        /// </summary>
        public System.Double BuyingPriceWithVat {
            get {
                return (BuyingPriceForSelCurrency != null) ? BuyingPriceForSelCurrency.ValueWithVat : System.Int32.MinValue;
            }
            set {
                if (this.BuyingPriceWithVat != value) {
                    if (BuyingPriceForSelCurrency != null)
                        BuyingPriceForSelCurrency.ValueWithVat = value;
                    else {
                        _BuyingPriceForSelCurrency = AddNewPrice(_BusinessCore.PriceModule.ActiveCurrency, this._BusinessCore.PriceModule.DefBuyingPriceList);
                        _BuyingPriceForSelCurrency.ValueWithVat = value;
                    }
                }
            }
        }

        #endregion

        #region Doporučená cena

        /// <summary>
        /// Net price in the default recommended list, active currency. It returns -2147483648 when
        /// missing, and the setter creates the price on first write.
        /// </summary>
        public System.Double RecommendedPrice {
            get {
                return (RecommendedPriceForSelCurrency != null) ? RecommendedPriceForSelCurrency.Value : System.Int32.MinValue;
            }
            set {
                if (this.RecommendedPrice != value) {
                    if (RecommendedPriceForSelCurrency != null)
                        RecommendedPriceForSelCurrency.Value = value;
                    else {
                        _RecommendedPriceForSelCurrency = AddNewPrice(_BusinessCore.PriceModule.ActiveCurrency, this._BusinessCore.PriceModule.DefRecommendedPriceList);
                        _RecommendedPriceForSelCurrency.Value = value;

                    }

                }
            }
        }

        /// <summary>
        /// Gross twin of RecommendedPrice, sharing its cached Price object.
        /// </summary>
        public System.Double RecommendedPriceWithVat {
            get {
                return (RecommendedPriceForSelCurrency != null) ? RecommendedPriceForSelCurrency.ValueWithVat : System.Int32.MinValue;
            }
            set {
                if (this.RecommendedPriceWithVat != value) {
                    if (RecommendedPriceForSelCurrency != null)
                        RecommendedPriceForSelCurrency.ValueWithVat = value;
                    else {
                        _RecommendedPriceForSelCurrency = AddNewPrice(_BusinessCore.PriceModule.ActiveCurrency, this._BusinessCore.PriceModule.DefRecommendedPriceList);
                        _RecommendedPriceForSelCurrency.ValueWithVat = value;
                    }
                }
            }
        }



        #endregion

        #region Akční cena

        /// <summary>
        /// Net price in the default action price list for the active currency. Missing prices read
        /// as -2147483648 and are created on first write of a different value.
        /// </summary>
        public System.Double ActionPrice {
            get {
                return (ActionPriceForSelCurrency != null) ? ActionPriceForSelCurrency.Value : System.Int32.MinValue;
            }
            set {
                if (this.ActionPrice != value) {
                    if (ActionPriceForSelCurrency != null)
                        ActionPriceForSelCurrency.Value = value;
                    else {
                        _ActionPriceForSelCurrency = AddNewPrice(_BusinessCore.PriceModule.ActiveCurrency, this._BusinessCore.PriceModule.DefaultActionPriceList);
                        _ActionPriceForSelCurrency.Value = value;

                    }

                }
            }
        }

        /// <summary>
        /// Gross twin of ActionPrice. A write here and a write to ActionPrice change the same Price
        /// object.
        /// </summary>
        public System.Double ActionPriceWithVat {
            get {
                return (ActionPriceForSelCurrency != null) ? ActionPriceForSelCurrency.ValueWithVat : System.Int32.MinValue;
            }
            set {
                if (this.ActionPriceWithVat != value) {
                    if (ActionPriceForSelCurrency != null)
                        ActionPriceForSelCurrency.ValueWithVat = value;
                    else {
                        _ActionPriceForSelCurrency = AddNewPrice(_BusinessCore.PriceModule.ActiveCurrency, this._BusinessCore.PriceModule.DefaultActionPriceList);
                        _ActionPriceForSelCurrency.ValueWithVat = value;
                    }
                }
            }
        }

        #endregion

        #region More Price Access functions

        #region BuyingPrice

        /// <summary>
        /// Re-aims the shared accessor at the default buying list by its UniqueID, net. The
        /// ...WithVatIn variants pass true instead.
        /// </summary>
        public PriceAccessor BuyingPriceIn {
            get { EnsurePriceAccessor(_BusinessCore.PriceModule.DefBuyingPriceList.UniqueID, false); return _priceAccessor; }
        }

        public PriceAccessor BuyingPriceWithVatIn {
            get { EnsurePriceAccessor(_BusinessCore.PriceModule.DefBuyingPriceList.UniqueID, true); return _priceAccessor; }
        }

        #endregion

        #region RecomendedPrice

        public PriceAccessor RecommendedPriceIn {
            get { EnsurePriceAccessor(_BusinessCore.PriceModule.DefRecommendedPriceList.UniqueID, false); return _priceAccessor; }
        }

        public PriceAccessor RecommendedPriceWithVatIn {
            get { EnsurePriceAccessor(_BusinessCore.PriceModule.DefRecommendedPriceList.UniqueID, true); return _priceAccessor; }
        }

        #endregion

        #region ActionPrice

        public PriceAccessor ActionPriceIn {
            get { EnsurePriceAccessor(_BusinessCore.PriceModule.DefaultActionPriceList.UniqueID, false); return _priceAccessor; }
        }

        public PriceAccessor ActionPriceWithVatIn {
            get { EnsurePriceAccessor(_BusinessCore.PriceModule.DefaultActionPriceList.UniqueID, true); return _priceAccessor; }
        }

        #endregion

        #region PriceA


        /// <summary>
        /// Net price in import end price list A for the active currency. The getter and setter
        /// follow the same get, compare, update or create pattern as the end price.
        /// </summary>
        public System.Double PriceA {
            get {
                return (PriceAForSelCurrency != null) ? PriceAForSelCurrency.Value : System.Int32.MinValue;
            }
            set {
                if (this.PriceA != value) {
                    if (PriceAForSelCurrency != null)
                        PriceAForSelCurrency.Value = value;
                    else {
                        // The new price is created in ImportEndPriceListA, the same list the
                        // getter searches, so the following read finds it in the cache.
                        _PriceAForSelCurrency = AddNewPrice(_BusinessCore.PriceModule.ActiveCurrency, this._BusinessCore.ImportEndPriceListA);
                        PriceAForSelCurrency.Value = value;

                    }

                }
            }
        }

        /// <summary>
        /// Gross twin of PriceA, sharing the _PriceAForSelCurrency cache.
        /// </summary>
        public System.Double PriceAWithVat {
            get {
                return (PriceAForSelCurrency != null) ? PriceAForSelCurrency.ValueWithVat : System.Int32.MinValue;

            }
            set {
                if (this.PriceAWithVat != value) {
                    if (PriceAForSelCurrency != null)
                        PriceAForSelCurrency.ValueWithVat = value;
                    else {
                        _PriceAForSelCurrency = AddNewPrice(_BusinessCore.PriceModule.ActiveCurrency, this._BusinessCore.ImportEndPriceListA);
                        PriceAForSelCurrency.ValueWithVat = value;
                    }
                }
            }
        }

        /// <summary>
        /// These group accessors pass fixed UID strings rather than the UniqueID of
        /// ImportEndPriceListA to D, which the PriceA to PriceD properties use by id.
        /// </summary>
        public PriceAccessor PriceAIn {
            get { EnsurePriceAccessor("PRICELIST_GROUPA", false); return _priceAccessor; }
        }

        public PriceAccessor PriceAWithVatIn {
            get { EnsurePriceAccessor("PRICELIST_GROUPA", true); return _priceAccessor; }
        }


        /// <summary>
        /// Re-aims the shared accessor with the fixed group B UID string, net. The next property
        /// does the same with VAT.
        /// </summary>
        public PriceAccessor PriceBIn {
            get { EnsurePriceAccessor("PRICELIST_GROUPB", false); return _priceAccessor; }
        }

        public PriceAccessor PriceBWithVatIn {
            get { EnsurePriceAccessor("PRICELIST_GROUPB", true); return _priceAccessor; }
        }

        public PriceAccessor PriceCIn {
            get { EnsurePriceAccessor("PRICELIST_GROUPC", false); return _priceAccessor; }
        }

        public PriceAccessor PriceCWithVatIn {
            get { EnsurePriceAccessor("PRICELIST_GROUPC", true); return _priceAccessor; }
        }

        public PriceAccessor PriceDIn {
            get { EnsurePriceAccessor("PRICELIST_GROUPD", false); return _priceAccessor; }
        }

        public PriceAccessor PriceDWithVatIn {
            get { EnsurePriceAccessor("PRICELIST_GROUPD", true); return _priceAccessor; }
        }


        #endregion

        #region PriceB

        /// <summary>
        /// Net price in import end price list B. Missing prices read as -2147483648, and a write of
        /// a different value creates the price in list B.
        /// </summary>
        public System.Double PriceB {
            get {
                return (PriceBForSelCurrency != null) ? PriceBForSelCurrency.Value : System.Int32.MinValue;
            }
            set {
                if (this.PriceB != value) {
                    if (PriceBForSelCurrency != null)
                        PriceBForSelCurrency.Value = value;
                    else {
                        _PriceBForSelCurrency = AddNewPrice(_BusinessCore.PriceModule.ActiveCurrency, this._BusinessCore.ImportEndPriceListB);
                        PriceBForSelCurrency.Value = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gross twin of PriceB on the same cached Price.
        /// </summary>
        public System.Double PriceBWithVat {
            get {
                return (PriceBForSelCurrency != null) ? PriceBForSelCurrency.ValueWithVat : System.Int32.MinValue;
            }
            set {
                if (this.PriceBWithVat != value) {
                    if (PriceBForSelCurrency != null)
                        PriceBForSelCurrency.ValueWithVat = value;
                    else {
                        _PriceBForSelCurrency = AddNewPrice(_BusinessCore.PriceModule.ActiveCurrency, this._BusinessCore.ImportEndPriceListB);
                        PriceBForSelCurrency.ValueWithVat = value;
                    }
                }
            }
        }

        #endregion

        #region PriceC

        /// <summary>
        /// Net price in import end price list C, using the same get, compare, update or create
        /// pattern.
        /// </summary>
        public System.Double PriceC {
            get {
                return (PriceCForSelCurrency != null) ? PriceCForSelCurrency.Value : System.Int32.MinValue;
            }
            set {
                if (this.PriceC != value) {
                    if (PriceCForSelCurrency != null)
                        PriceCForSelCurrency.Value = value;
                    else {
                        _PriceCForSelCurrency = AddNewPrice(_BusinessCore.PriceModule.ActiveCurrency, this._BusinessCore.ImportEndPriceListC);
                        PriceCForSelCurrency.Value = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gross twin of PriceC on the same cached Price.
        /// </summary>
        public System.Double PriceCWithVat {
            get {
                return (PriceCForSelCurrency != null) ? PriceCForSelCurrency.ValueWithVat : System.Int32.MinValue;

            }
            set {
                if (this.PriceCWithVat != value) {
                    if (PriceCForSelCurrency != null)
                        PriceCForSelCurrency.ValueWithVat = value;
                    else {
                        _PriceCForSelCurrency = AddNewPrice(_BusinessCore.PriceModule.ActiveCurrency, this._BusinessCore.ImportEndPriceListC);
                        PriceCForSelCurrency.ValueWithVat = value;
                    }
                }
            }
        }
        #endregion

        #region PriceD

        /// <summary>
        /// Net price in import end price list D, using the same get, compare, update or create
        /// pattern.
        /// </summary>
        public System.Double PriceD {
            get {
                return (PriceDForSelCurrency != null) ? PriceDForSelCurrency.Value : System.Int32.MinValue;
            }
            set {
                if (this.PriceD != value) {
                    if (PriceDForSelCurrency != null)
                        PriceDForSelCurrency.Value = value;
                    else {
                        _PriceDForSelCurrency = AddNewPrice(_BusinessCore.PriceModule.ActiveCurrency, this._BusinessCore.ImportEndPriceListD);
                        PriceDForSelCurrency.Value = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gross twin of PriceD on the same cached Price.
        /// </summary>
        public System.Double PriceDWithVat {
            get {
                return (PriceDForSelCurrency != null) ? PriceDForSelCurrency.ValueWithVat : System.Int32.MinValue;

            }
            set {
                if (this.PriceDWithVat != value) {
                    if (PriceDForSelCurrency != null)
                        PriceDForSelCurrency.ValueWithVat = value;
                    else {
                        _PriceDForSelCurrency = AddNewPrice(_BusinessCore.PriceModule.ActiveCurrency, this._BusinessCore.ImportEndPriceListD);
                        PriceDForSelCurrency.ValueWithVat = value;
                    }
                }
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// Clones into a brand-new product, including other files. It is the same as
        /// CloneItem(true).
        /// </summary>
        public Product CloneItem() {
            return CloneItem(true);
        }

        /// <summary>
        /// Async counterpart of CloneItem(). It awaits CloneItemAsync(true).
        /// </summary>
        public async Task<Product> CloneItemAsync() {
            return await CloneItemAsync(true);
        }


        #region Tvorba SQL procedur pro blobové sloupce, pokud to doteď nebylo potřeba
        /// <summary>
        /// Pokud ne, vytvoří je na cíli
        /// </summary>
        /// 
        private void CreateCloneProcedureForSingleImage() {
            // The IF NOT EXISTS guard skips creation when the procedure already exists, so the
            // script can run repeatedly. CREATE PROCEDURE must start its own batch, so it runs
            // through EXEC as a string. The procedure copies the DSG_SQLFS_File row with the given
            // guidID under a fresh newid() and returns that new guid as column guidID. When no row
            // matches, nothing is inserted, but a new guid is still returned.
            string createPro =
                "\r\n\r\n\r\n" +
            "/****** Object:  StoredProcedure [dbo].[DSG_SQLFS_File_Clone]    Script Date: 04/07/2011 14:01:17 ******/\r\n" +
            "IF NOT EXISTS (SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[DSG_SQLFS_File_Clone_ByGuid]') AND type in (N'P', N'PC'))\r\n" +
            "EXEC\r\n" +
            "(\r\n" +
            "'CREATE PROCEDURE [dbo].[DSG_SQLFS_File_Clone_ByGuid]\r\n" +
            "\r\n" +
            "    \t@guidID uniqueidentifier\r\n" +
            "WITH EXECUTE AS CALLER\r\n" +
            "AS\r\n" +
            "\r\n" +
            "Declare @newguidID uniqueidentifier;\r\n" +
            "SET @newguidID = newid();\r\n" +
            "\r\n" +
            "INSERT INTO  [DSG_SQLFS_File] \r\n" +
            "(\r\n" +
            "\tguidID,\r\n" +
            "\tintLevelID,\r\n" +
            "\tintSubLevelID,\r\n" +
            "\tstrOriginalfileName, \r\n" +
            "\tstrOriginalExtension,\r\n" +
            "\tstrOriginalPath,\r\n" +
            "\tintSize,\r\n" +
            "\tintDataWidth,\r\n" +
            "\tintDataHeight,\r\n" +
            "\tintType,\r\n" +
            "\tblobThumbnail,\r\n" +
            "\tblobData\r\n" +
            ")\r\n" +
            "select\r\n" +
            "\t@newguidID,\r\n" +
            "\tintLevelID,\r\n" +
            "\tintSubLevelID,\r\n" +
            "\tstrOriginalfileName,\r\n" +
            "\tstrOriginalExtension,\r\n" +
            "\tstrOriginalPath,\r\n" +
            "\tintSize,\r\n" +
            "\tintDataWidth,\r\n" +
            "\tintDataHeight,\r\n" +
            "\tintType,\r\n" +
            "\tblobThumbnail,\r\n" +
            "\tblobData\r\n" +
            "\t\r\n" +
            "FROM\r\n" +
            "DSG_SQLFS_File\r\n" +
            "WHERE guidID = @guidID \r\n" +
            "\r\n" +
            "\r\n" +
            "SELECT @newguidID AS guidID\r\n" +
            "'\r\n" +
            "\r\n" +
            ")\r\n" +
            "\r\n" +
            "\r\n";
            // The whole script runs as one CommandType.Text command through
            // DBEngineMod.ExecuteNonQuery, so any result set it produces is not read.
            this._BusinessCore.DBEngineMod.ExecuteNonQuery("Product.CreateCloneProcedureForSingleImage", System.Data.CommandType.Text, createPro);
        }

        private void CreateCloneProcedureForIcon() {
        }

        private void CreateCloneProcedureForOtherFiles() {
        }
        #endregion

        /// <summary>
        /// The new product comes from the BusinessCore factory, not a constructor, and is then
        /// filled by CloneItemTo. The first option flag is always true here, and WithOtherFiles is
        /// passed through unchanged.
        /// </summary>
        public Product CloneItem(bool WithOtherFiles) {
            Product new_obj = this._BusinessCore.CreateNewProduct();

            CloneItemTo(new_obj, new CloneProductOptions(true, WithOtherFiles));
            // AddedOn is set after cloning, so it overrides any AddedOn value the copy step
            // carried over, and the clone is stamped with the current local time.
            new_obj.AddedOn = DateTime.Now;

            return new_obj;
        }

        /// <summary>
        /// Async counterpart of CloneItem(bool). The order is the same: create, await the copy,
        /// then stamp AddedOn.
        /// </summary>
        public async Task<Product> CloneItemAsync(bool WithOtherFiles) {
            Product new_obj = this._BusinessCore.CreateNewProduct();

            await CloneItemToAsync(new_obj, new CloneProductOptions(true, WithOtherFiles));
            new_obj.AddedOn = DateTime.Now;

            return new_obj;
        }

        /// <summary>
        /// Passes straight to the base implementation, so none of the Product-specific clone
        /// options in this file apply.
        /// </summary>
        public override BaseBusinessObject CloneItem(BaseBusinessObject target) {
            return base.CloneItem(target);
        }

        /// <summary>
        /// Casts the target to Product, which throws InvalidCastException for any other
        /// BaseBusinessObject. It copies with the first option flag set and the given omitted
        /// fields, then returns the same target. Unlike CloneItem(bool), it does not set AddedOn.
        /// </summary>
        public override BaseBusinessObject CloneItem(BaseBusinessObject target, string[] omitFields) {
            
            CloneItemTo((Product)target, new CloneProductOptions(true), omitFields);
            return target;
        }


        /// <summary>
        /// Async counterpart of the omitFields overload, with the same cast, options and returned
        /// target.
        /// </summary>
        public override async Task<BaseBusinessObject> CloneItemAsync(BaseBusinessObject target, string[] omitFields) {
            await CloneItemToAsync((Product)target, new CloneProductOptions(true), omitFields);
            return target;
        }

        /// <summary>
        /// Convenience overload that passes null for omitFields.
        /// </summary>
        public void CloneItemTo(Product target, CloneProductOptions options) {
            CloneItemTo(target, options, null);
        }
        /// <summary>
        /// Async counterpart that also passes null for omitFields.
        /// </summary>
        public async Task CloneItemToAsync(Product target, CloneProductOptions options) {
            await CloneItemToAsync(target, options, null);
        }
    }

}
