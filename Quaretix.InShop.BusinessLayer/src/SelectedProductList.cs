/*
 * A list of selected products that answers the questions price, VAT and delivery code ask about a
 * cart: totals, weight, product kinds, VAT-exemption status, maximum VAT rate, sizes and
 * free-shipping flags. Nearly every member scans the list afresh on each call and reads settings
 * from the BusinessCore's price module and delivery settings; only ExtraPay is built once and then
 * kept. Several interface members return fixed answers, so this list never reports gifts, sales
 * incentives, personal prices or cart data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Quaretix.InShop.Modules;
using Quaretix.InShop.Modules.PriceModule;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Seznam produktù. Pouívá se jako pølojka pro objednávku.
    /// </summary>
    public class SelectedProductList : List<SelectedProduct>, ICartContentAnalyzer, IGetMaxVATRate, IContainsFreeShipping
    {
        /// <summary>
        /// Source of the price-module, delivery and VAT-rate settings used by the members below;
        /// neither constructor checks it for null.
        /// </summary>
        private BusinessCore _BusinessCore;

        public SelectedProductList(BusinessCore core)
        {
            _BusinessCore = core;
        }

        public SelectedProductList(BusinessCore core, SelectedProduct item)
        {
            _BusinessCore = core;
            Add(item);
        }

        /// <summary>
        /// Returns a new list on the same core holding, in order, the products that IsMarkedProduct
        /// accepts. An empty signNames gives an empty list, and a null one throws when it is
        /// enumerated.
        /// </summary>
        public SelectedProductList selectMarkedProducts(string[] signNames)
        {
            SelectedProductList markedItems = new SelectedProductList(_BusinessCore);
            foreach (SelectedProduct sp in this)
            {
                bool isMarked = IsMarkedProduct(sp, signNames);
                if (isMarked) markedItems.Add(sp);
            }
            return markedItems;
        }

        /// <summary>
        /// Each sign names a product value. Only a boxed bool true counts, so a missing value or a
        /// non-bool such as an int 1 leaves the product unmarked.
        /// </summary>
        private static bool IsMarkedProduct(SelectedProduct selProduct, string[] signs)
        {
            foreach (string sign in signs)
            {
                object valIsFreeDelivery = selProduct.Product.GetValue(sign);
                bool isFreeDelivery = false;
                if (valIsFreeDelivery != null && valIsFreeDelivery is bool)
                {
                    isFreeDelivery = (bool)valIsFreeDelivery;
                }
                if (isFreeDelivery) return true;
            }
            return false;
        }

        /// <summary>
        /// Below five items, each wanted ID is searched linearly. From five items on, the product
        /// IDs are put into a dictionary once, skipping duplicates, and each wanted ID becomes a
        /// single lookup. An empty idList gives false in both cases.
        /// </summary>
        public bool ContainsAnyItem(IEnumerable<int> idList)
        {
            if (this.Count < 5)
            {
                foreach (int idProduct in idList)
                {
                    bool found = this.Find(selProduct => selProduct.IDProduct == idProduct) != null;
                    if (found) return true;
                }

                return false;
            }

            // implementation for longer lists
            Dictionary<int, bool> myHash = new Dictionary<int, bool>();
            for (int i = 0; i < this.Count; i++) {
                if (!myHash.ContainsKey(this[i].IDProduct)) myHash.Add(this[i].IDProduct, true); // true value is unused
            }

            foreach (int idWhished in idList)
            {
                if (myHash.ContainsKey(idWhished)) return true;

            }
            return false;

        }

        public bool ContainsActionDiscount()
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].IsActionDiscount) return true;
            }
            return false;
        }

        /// <summary>
        /// Bacause of not supporting in InShop any more. True if product contains CustomerPrice
        /// </summary>
        public bool ContainsPersonalPrice()
        {
            return false;
        }

        /// <summary>
        /// True if product contains EndPrices
        /// </summary>
        public bool ContainsAmountPrice()
        {
            for (int i = 0; i < this.Count; i++)
            {
                Product product = this[i].Product;
                if (product.AmountEndPrices.Count > 0) return true;
            }
            return false;
        }

        /// <summary>
        /// Only relative action discounts compete; absolute ones are skipped, and the result never
        /// drops below 0. Example: relative 10, absolute 50 and relative 15 give 15.
        /// </summary>
        public double GetMaxDiscount()
        {
            double maxDiscount = 0;
            for (int i = 0; i < this.Count; i++)
            {
                Product product = this[i].Product;
                if (this[i].IsActionDiscount)
                {
                    Discount disc = this[i].ActionDiscount;
                    if (!disc.IsAbsolute)
                    {
                        if (disc.Value > maxDiscount)
                            maxDiscount = disc.Value;
                    }
                }
            }
            return maxDiscount;
        }

        /// <summary>
        /// Each entry adds one item weight: the product weight, or MinimalParcelWeight when none is
        /// set. For whole-package products it is the packing weight instead, or pieces per package
        /// times that weight. Example: weight 0.2, whole packages, no packing weight and 12 pieces
        /// give 2.4. The entry's Count is not used.
        /// </summary>
        public double Weight
        {
            get
            {
                double weight = 0;
                for (int i = 0; i < this.Count; i++)
                {
                    Product product = this[i].Product;
                    double itemWeight = 0;
                    double productWeight = 0;
                    if (product.Weight > Product.DEFAULT_NUMBER_VALUE)
                        productWeight = product.Weight;
                    else
                        productWeight = _BusinessCore.DeliverySettings.MinimalParcelWeight;

                    if (product.OnlySellWholePackages)
                    {
                        if (product.PackingWeight > Product.DEFAULT_NUMBER_VALUE)
                            itemWeight = product.PackingWeight;
                        else
                        {
                            if (product.PiecesInPackage > Product.DEFAULT_NUMBER_VALUE)
                                itemWeight = product.PiecesInPackage * productWeight;
                            else
                                itemWeight = productWeight;
                        }
                    }
                    else
                        itemWeight = productWeight;
                    weight += itemWeight;
                }
                return weight;
            }
        }

        /// <summary>
        /// Sums CustomerPrice over the entries with no conversion here; an empty list gives 0.
        /// </summary>
        public double CartPrice
        {
            get
            {
                double orderPrice = 0;
                for (int i = 0; i < this.Count; i++)
                {
                    orderPrice += this[i].CustomerPrice;
                }
                return orderPrice;
            }
        }

        public double CartPriceWithVat
        {
            get
            {
                double orderPrice = 0;
                for (int i = 0; i < this.Count; i++)
                {
                    orderPrice += this[i].CustomerPriceWithVat;
                }
                return orderPrice;
            }
        }
        /// <summary>
        /// Vrati celkovou hodnotu objednávky v defaultní mìna eshopu.
        /// Pokud je vybraná vedlejší mìna do nakupního košíku, bude zde hodnota pøepoètená do
        /// defaultní mìny eshopu. Nastavení mìny na vedlejší se pouívá pro demo úèely.
        /// </summary>
        public double getCartPriceInDefaultCurrency()
        {
            double priceInDefaultCurrency = this.CartPrice;
            // bez pøepoèítávání pouze pokud je mena nastavena na default
            if (_BusinessCore.PriceModule.ActiveCurrency.IDCurrency != _BusinessCore.PriceModule.DefaultCurrency.IDCurrency)
            {
                // When the active currency differs from the default, both totals are loaded into a
                // CalcPrice in the active currency and exchanged to the default one, and only the
                // net Value is returned.
                CalcPrice cp = new CalcPrice(_BusinessCore, _BusinessCore.PriceModule.ActiveCurrency, null);
                cp.Value = this.CartPrice;
                cp.ValueWithVat = this.CartPriceWithVat;
                cp.ExchangeCurrency(_BusinessCore.PriceModule.DefaultCurrency);
                priceInDefaultCurrency = cp.Value;
            }
            return priceInDefaultCurrency;
        }

        /// <summary>
        /// One reverse-charge product makes the whole list reverse charge.
        /// </summary>
        public bool IsReverseCharge
        {
            get
            {
                for (int i = 0; i < this.Count; i++)
                {
                    Product product = this[i].Product;
                    if (product.VATChargeMode == (int)EnumVATChargeMode.REVERSE) return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Checked by getIsVATFree for intra-EU sales; one product with InternationalSale equal to
        /// 1 is enough to keep VAT.
        /// </summary>
        public bool IsInternationalSaleWithVATRequired()
        {
            for (int i = 0; i < this.Count; i++)
            {
                Product product = this[i].Product;
                if (product.InternationalSale == 1)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Kind is converted with MyEnum.AsEnum, with PRODUCT passed as the default. A non-service
        /// assembly with default components counts as SERVICE when any component's
        /// ComponentOfProduct forces it. Each kind appears once, in first-seen order, and an empty
        /// list gives an empty array.
        /// </summary>
        public EnumProductKind[] GetProductKinds()
        {
            List<EnumProductKind> kinds = new List<EnumProductKind>();
            for (int i = 0; i < this.Count; i++)
            {
                SelectedProduct selProduct = this[i];

                EnumProductKind kind = MyEnum.AsEnum<EnumProductKind>(selProduct.Product.Kind, EnumProductKind.PRODUCT);
                if (kind != EnumProductKind.SERVICE && selProduct.Product.IsAssembly && selProduct.DefaultComponents.Count > 0)
                {
                    // set
                    for (int j = 0; j < selProduct.DefaultComponents.Count; j++)
                    {
                        if (selProduct.DefaultComponents[j].ComponentOfProduct.ForceAssemblyAsService)
                        {
                            kind = EnumProductKind.SERVICE;
                            break;
                        }
                    }
                }

                if (kinds.IndexOf(kind) == -1)
                    kinds.Add(kind);
            }
            return kinds.ToArray();
        }

        /// <summary>
		/// Pokud je v næm pøedpis s urèitým znaèkami.
        /// </summary>
        public bool ContainsGoodsWithSigns(string[] signs)
        {
            // Applies the same test as IsMarkedProduct and stops at the first marked product.
            for (int i = 0; i < this.Count; i++)
            {
                SelectedProduct selProduct = this[i];
                foreach (string sign in signs)
                {
                    object objval = selProduct.Product.GetValue(sign);
                    bool val = false;
                    if (objval != null && objval is bool)
                    {
                        val = (bool)objval;
                    }
                    if (val) return true;
                }
            }
            return false;
        }

        public bool ContainsElectronicGoods()
        {
            return ContainsProductKind(EnumProductKind.ELECTRONICGOODS);
        }

        public bool ContainsProductKind(EnumProductKind kind)
        {
            // The kinds are rebuilt on every call, so each call costs a full GetProductKinds pass.
            EnumProductKind[] kinds = GetProductKinds();
            if (kinds.Length == 0) return false;
            for (int i = 0; i < kinds.Length; i++)
            {
                if (kinds[i] == kind)
                    return true;
            }
            return false;

        }

        public bool IsInternationalSale
        {
            get
            {
                // Depends only on the price module's countries, not on the items; a null invoice
                // country gives false.
                return _BusinessCore.PriceModule.InvoiceCountry != null && _BusinessCore.PriceModule.InvoiceCountry.IDCountry != _BusinessCore.PriceModule.DefaultCountry.IDCountry;
            }
        }

        /// <summary>
        /// The checks run in a fixed order, the first decisive one wins, and vatInfo names the
        /// reason. Not a tax payer, or not an international sale: false. Mode BYDEFAULTCOUNTRY or
        /// BYTARGETCOUNTRY: false; mode WITHOUTVAT: true. Otherwise, when either country is outside
        /// the EU and NoVATOutsideEUEnabled is set, the result is true unless the invoice country
        /// uses its own VAT. Example: an invoice country outside the EU, a default country in the
        /// EU and no UseCountryVAT give true with "International Sale outside EU". Every remaining
        /// path returns false.
        /// </summary>
        public bool getIsVATFree(out string vatInfo)
        {
            vatInfo = String.Empty;

            if (!_BusinessCore.PriceModule.IAmTaxPayer)
            {
                vatInfo = "I AM NOT A TAX PAYER";
                return false;
            }
            if (IsInternationalSale)
            {

                if (_BusinessCore.PriceModule.InternationalVATMode == Quaretix.InShop.Modules.PriceModule.EnumInternationalVATMode.BYDEFAULTCOUNTRY ||
                    _BusinessCore.PriceModule.InternationalVATMode == Quaretix.InShop.Modules.PriceModule.EnumInternationalVATMode.BYTARGETCOUNTRY)
                {
                    vatInfo = "International Sale in mode ALWAYS WITH VAT";
                    return false;
                }
                if (_BusinessCore.PriceModule.InternationalVATMode == Quaretix.InShop.Modules.PriceModule.EnumInternationalVATMode.WITHOUTVAT)
                {
                    vatInfo = "International Sale in mode ALWAYS WITHOUT VAT";
                    return true;
                }

                if ((!_BusinessCore.PriceModule.InvoiceCountry.IsEUMember || !_BusinessCore.PriceModule.DefaultCountry.IsEUMember)
                    && _BusinessCore.PriceModule.NoVATOutsideEUEnabled
                )
                {
                    if (!_BusinessCore.PriceModule.InvoiceCountry.UseCountryVAT)
                    {
                        vatInfo = "International Sale outside EU";
                        return true;
                    }
                    else
                        vatInfo = "International Sale outside EU but country has setting UseCountryVAT";
                }

                if (_BusinessCore.PriceModule.DefaultCountry.IsEUMember && _BusinessCore.PriceModule.ActiveVatCountry.IsEUMember)
                {
                    if (IsInternationalSaleWithVATRequired())
                    {
                        vatInfo = "In order is goods with InternationalSale setting EU_WITHOUTVAT_DISABLED";
                        return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Pokud je nastaveno, ze pro zbozi ktere se dostava do EU bez DPH je zakazana platba
        /// </summary>
        public bool IsOnlinePaymentDisabled
        {
            get
            {
                string vatInfo;
                bool isVatFree = getIsVATFree(out vatInfo);
                // Two conditions must both hold: an international sale under BYEURULES with both
                // invoice and default countries in the EU, and getIsVATFree reporting true. Only
                // then does any EU_WITHOUTVAT_DISABLED product, or the
                // EUOnlinePaymentWithoutVATDisabled setting, disable online payment.
                bool isInterEU = IsInternationalSale && _BusinessCore.PriceModule.InternationalVATMode ==
                                                                EnumInternationalVATMode.BYEURULES &&
                                                                _BusinessCore.PriceModule.InvoiceCountry.IsEUMember &&
                                                                _BusinessCore.PriceModule.DefaultCountry.IsEUMember;

                if (!isInterEU) return false;
                if (!isVatFree) return false;
                if (HasDisabledSaleWithoutVatInEU()) return true;
                if (isVatFree)
                {
                    if (_BusinessCore.PriceModule.EUOnlinePaymentWithoutVATDisabled & isInterEU)
                        return true;
                    if (_BusinessCore.PriceModule.LocalOnlinePaymentWithoutVATDisabled & !IsInternationalSale)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// True if Product in Cart have Product international sale setting = 2 - Cannot be sold without VAT within EU
        /// </summary>
        public bool HasDisabledSaleWithoutVatInEU()
        {
            for (int i = 0; i < this.Count; i++)
            {
                SelectedProduct sp = this[i];
                if (sp.Product.InternationalSale == (int)EnumInternationalSale.EU_WITHOUTVAT_DISABLED) return true;
            }
            return false;
        }

        public bool ContainsFreeShippingForOrder()
        {
            foreach (SelectedProduct sp in this)
            {
                if (sp.Product.FreeShippingForOrder)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Both free-shipping checks give false for an empty list; this one turns true as soon as
        /// one product lacks FreeShipping.
        /// </summary>
        public bool ContainsNonFreeShipping()
        {
            foreach (SelectedProduct sp in this)
            {
                if (!sp.Product.FreeShipping)
                    return true;
            }
            return false;
        }
        #region IPriceCalcWorker members

        /// <summary>
        /// Built on first read from each entry's price extras, skipping null results, and then
        /// kept, so items added or removed afterwards are not reflected.
        /// </summary>
        private List<ExtraPay> _ExtraPay = null;
        public List<ExtraPay> ExtraPay
        {
            get
            {
                if (_ExtraPay == null)
                {
                    _ExtraPay = new List<ExtraPay>();
                    for (int i = 0; i < this.Count; i++)
                    {
                        SelectedProduct product = this[i];
                        List<ExtraPay> prodExtraPay = product.Prices.GetExtraPay();
                        if (prodExtraPay != null)
                            _ExtraPay.AddRange(prodExtraPay);
                    }

                }
                return _ExtraPay;
            }
        }

        #endregion

        public List<ICartItem> GetCartItems()
        {
            // Cast throws InvalidCastException during ToList if an entry does not implement
            // ICartItem; the result is a new list.
            return this.Cast<ICartItem>().ToList();
        }

        /// <summary>
        /// Gifts are not supported here: no product counts as a gift, and GetGiftItem gives null.
        /// </summary>
        public bool ContainsGiftProduct(Product product)
        {
            return false;
        }

        public ICartItem GetGiftItem()
        {
            return null;
        }

        /// <summary>
        /// The cart's currency is the price module's active currency, not one taken from the items.
        /// </summary>
        public Currency Currency { get { return _BusinessCore.PriceModule.ActiveCurrency; } }

        public bool HasSpSalesIncentive { get { return false; }  }

        
        /// <summary>
        /// Takes the largest GetSize value over the entries, starting from 0, so an empty list or
        /// only non-positive sizes give 0.
        /// </summary>
        public double GetMaxProductSize(EnumMinMaxSizeType sizeType)
        {
            double maxSize = 0;
            for (int i = 0; i < this.Count; i++)
            {
                SelectedProduct prod = this[i];
                double prodSize = prod.Product.GetSize(sizeType);
                if (prodSize > maxSize) maxSize = prodSize;
            }
            return maxSize;
        }

        /// <summary>
        /// Takes the largest CustomerPrice, or CustomerPriceWithVat when withVat is set, over the
        /// entries; an empty list gives 0.
        /// </summary>
        public double GetMaxProductUnitPrice(bool withVat)
        {
            double maxPrice = 0;
            for (int i = 0; i < this.Count; i++)
            {
                double prodPrice = 0;
                SelectedProduct prod = this[i];
                if (withVat)
                    prodPrice = prod.CustomerPriceWithVat;
                else
                    prodPrice = prod.CustomerPrice;
                
                if (prodPrice > maxPrice) maxPrice = prodPrice;
            }
            return maxPrice;
        }

        /// <summary>
        /// Starts from the standard rate and switches to a product's VATRate only when that
        /// product's rate for the given country is strictly higher than any seen so far. Products
        /// without a rate for that country are skipped. Example: country rates 10, 21 and 21 return
        /// the second product's VATRate, because a tie keeps the first.
        /// </summary>
        public VATRate GetMaxVATRate(Country country)
        {
            double maxVatRate = 0;
            VATRate foundVATRate = _BusinessCore.GetVatRate("VATRATE_STANDARD");
            for (int i = 0; i < this.Count; i++)
            {
                SelectedProduct prod = this[i];
                CountryVATRate cvr = prod.Product.VATRate.CountryVATRates.FindValueByCountry(country.IDCountry);
                if (cvr != null)
                {
                    double rate = cvr.Rate;
                    if (rate > maxVatRate)
                    {
                        maxVatRate = rate;
                        foundVATRate = prod.Product.VATRate;
                    }
                }
            }
            return foundVATRate;

        }

        public IEnumerable<ISalesIncentive> GetSpSalesIncentives()
        {
            return new List<ISalesIncentive>();
        }

        public string GetCartDataValue(string name)
        {
            return null;
        }

        public DateTime? GetCartDataTime(string name)
        {
            return null;
        }

        /// <summary>
        /// A missing limit becomes a very large value, so that dimension never fails. Two orderings
        /// of the limits are kept. Upright products compare only length and width, sorted longer
        /// first, with height fixed. Other products may be rotated, so both limits and dimensions
        /// are sorted in descending order and matched largest to largest. Example: limits 60, 40,
        /// 30; a rotatable 35x50x20 sorts to 50, 35, 20 and fits; an upright 35x50x35 becomes 50,
        /// 35, 35 and fails on height. An empty list gives true.
        /// </summary>
        public bool IsAllItemsInSizeLimit(double? maxLength, double? maxWidth, double? maxHeight)
        {
            double MAX_DIMENSION_VALUE = 2147483647; 

            double len, wid, hei;
            hei = wid = len = MAX_DIMENSION_VALUE;

            if (maxLength != null) len = maxLength.Value;
            if (maxWidth != null) wid = maxWidth.Value;
            if (maxHeight != null) hei = maxHeight.Value;

            if (wid > len)
                swap(ref len, ref wid);

            double len1 = len;
            double wid1 = wid;
            double hei1 = hei;

            sort(ref len1, ref wid1, ref hei1);
            

            for (int i = 0; i < this.Count; i++)
            {
                SelectedProduct prod = this[i];
                
                Tuple<double, double, double> dimensions;

                // Package dimensions are used for whole-package products, or when the entry's
                // Count reaches PiecesInPackage; otherwise the single product's dimensions are
                // used.
                if (prod.Product.OnlySellWholePackages || (prod.Product.PiecesInPackage > Product.DEFAULT_NUMBER_VALUE && prod.Count >= prod.Product.PiecesInPackage 
                    ))
                    dimensions = prod.Product.GetPackDimensions();
                else
                    dimensions = prod.Product.GetDimensions();

                if (prod.Product.KeepUpside)
                {
                    dimensions = sortLW(dimensions);
                    if (!IsInSizeLimit(len, wid, hei, dimensions))
                        return false;
                }
                else
                {
                    dimensions = sortDimensions(dimensions);
                    if (!IsInSizeLimit(len1, wid1, hei1, dimensions))
                        return false;
                }
                
            }
            return true;
        }

        // sorted a>=b>=c
        private void sort(ref double a, ref double b, ref double c)
        {
            // Three conditional swaps put any input in descending order. Example: (1, 3, 2)
            // becomes (2, 3, 1) after the first swap and (3, 2, 1) after the last.
            if (c > a)
                swap(ref c, ref a);

            if (c > b)
                swap(ref c, ref b);

            if (b > a)
                swap(ref b, ref a);
        }

        private Tuple<double, double, double> sortDimensions(Tuple<double, double, double> dimensions)
        {
            double len = dimensions.Item1;
            double wid = dimensions.Item2;
            double hei = dimensions.Item3;

            sort(ref len, ref wid, ref hei);
            return new Tuple<double, double, double>(len, wid, hei);
        }

        // only length and width
        private Tuple<double, double, double> sortLW(Tuple<double, double, double> dimensions)
        {
            double len = dimensions.Item1;
            double wid = dimensions.Item2;
            double hei = dimensions.Item3;

            // Height stays in third place even when it is larger than both other sides, matching
            // the unsorted height limit used for upright products.
            if (wid > len)
                swap(ref len, ref wid);

            return new Tuple<double, double, double>(len, wid, hei);
        }


        private void swap(ref double a, ref double b)
        {
            double tmp = a;
            a = b;
            b = tmp;
        }

        private bool IsInSizeLimit(double? maxLength, double? maxWidth, double? maxHeight, Tuple<double, double, double> dimensions)
        {
            // A dimension of 0 or less, or a null limit, passes, so products with unknown sizes
            // never fail the check.
            if (maxLength != null && dimensions.Item1 > 0 && maxLength.Value < dimensions.Item1)
                return false;

            if (maxWidth != null && dimensions.Item2 > 0 && maxWidth.Value < dimensions.Item2)
                return false;

            if (maxHeight != null && dimensions.Item3 > 0 && maxHeight.Value < dimensions.Item3)
                return false;

            return true;
        }

    }
}
