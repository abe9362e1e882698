/*
 * Extends the partial Product business object with language-dependent text fields, stock checks,
 * detection of changed default components, coupled-product links, price and level creation,
 * default values for new products, end-price lookup, property refinements and picture handling.
 * The text getters read the selected-language attributes and fall back to the default-language
 * ones, while the setters first create attributes for the active language. Coupled links and
 * prices live in several lazily created collections, and the Add methods keep them in step by also
 * registering a new item in the sibling collections that are already loaded. Picture methods map
 * the picture and thumbnail properties to IDPicture and IDThumbnail, and hand file-container
 * properties to the base class.
 */
using System;
using System.Threading.Tasks;
using System.Data.SqlClient;
using Quaretix.InShop.Misc;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.DatabaseLayer;
using System.Collections.Generic;
using System.Drawing;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Zbozi
    /// </summary>
    public partial class Product : ISObjectBaseWithSetting, ISaveAsyncBusinessObject
    {
        /// <summary>
        /// Reads from the selected-language attributes, falls back to the default-language
        /// attributes, and returns null when neither exists.
        /// </summary>
        public string Text3
        {
            get
            {
                if (this.ProductBase.SelectedProductLangAttrs != null)
                    return this.ProductBase.SelectedProductLangAttrs.Text3;
                else if (this.ProductBase.DefaultProductLangAttrs != null)
                    return this.ProductBase.DefaultProductLangAttrs.Text3;
                else
                    return null;
            }
            set
            {
                // A write with no selected-language attributes first adds attributes for the
                // active language. The write then lands in those attributes, not in the
                // default-language record the getter may have fallen back to. The assignment below
                // dereferences SelectedProductLangAttrs without a further check, so it relies on
                // AddNewProductAttrs leaving it set.
                if (this.ProductBase.SelectedProductLangAttrs == null)
                    AddNewProductAttrs(_BusinessCore.ActiveLanguage);
                this.ProductBase.SelectedProductLangAttrs.Text3 = value;
            }
        }

        /// <summary>
        /// Same selected-then-default read fallback and create-on-write rule as Text3, applied to
        /// Text4.
        /// </summary>
        public string Text4
        {
            get
            {
                if (this.ProductBase.SelectedProductLangAttrs != null)
                    return this.ProductBase.SelectedProductLangAttrs.Text4;
                else if (this.ProductBase.DefaultProductLangAttrs != null)
                    return this.ProductBase.DefaultProductLangAttrs.Text4;
                else
                    return null;
            }
            set
            {
                if (this.ProductBase.SelectedProductLangAttrs == null)
                    AddNewProductAttrs(_BusinessCore.ActiveLanguage);
                this.ProductBase.SelectedProductLangAttrs.Text4 = value;
            }
        }

        /// <summary>
        /// Same selected-then-default read fallback and create-on-write rule as Text3, applied to
        /// Text5.
        /// </summary>
        public string Text5
        {
            get
            {
                if (this.ProductBase.SelectedProductLangAttrs != null)
                    return this.ProductBase.SelectedProductLangAttrs.Text5;
                else if (this.ProductBase.DefaultProductLangAttrs != null)
                    return this.ProductBase.DefaultProductLangAttrs.Text5;
                else
                    return null;
            }
            set
            {
                if (this.ProductBase.SelectedProductLangAttrs == null)
                    AddNewProductAttrs(_BusinessCore.ActiveLanguage);
                this.ProductBase.SelectedProductLangAttrs.Text5 = value;
            }
        }

        /// <summary>
        /// Same selected-then-default read fallback and create-on-write rule as Text3, applied to
        /// Text6.
        /// </summary>
        public string Text6
        {
            get
            {
                if (this.ProductBase.SelectedProductLangAttrs != null)
                    return this.ProductBase.SelectedProductLangAttrs.Text6;
                else if (this.ProductBase.DefaultProductLangAttrs != null)
                    return this.ProductBase.DefaultProductLangAttrs.Text6;
                else
                    return null;
            }
            set
            {
                if (this.ProductBase.SelectedProductLangAttrs == null)
                    AddNewProductAttrs(_BusinessCore.ActiveLanguage);
                this.ProductBase.SelectedProductLangAttrs.Text6 = value;
            }
        }

        /// <summary>
        /// Same selected-then-default read fallback and create-on-write rule as Text3, applied to
        /// Text7.
        /// </summary>
        public string Text7
        {
            get
            {
                if (this.ProductBase.SelectedProductLangAttrs != null)
                    return this.ProductBase.SelectedProductLangAttrs.Text7;
                else if (this.ProductBase.DefaultProductLangAttrs != null)
                    return this.ProductBase.DefaultProductLangAttrs.Text7;
                else
                    return null;
            }
            set
            {
                if (this.ProductBase.SelectedProductLangAttrs == null)
                    AddNewProductAttrs(_BusinessCore.ActiveLanguage);
                this.ProductBase.SelectedProductLangAttrs.Text7 = value;
            }
        }

        /// <summary>
        /// Same selected-then-default read fallback and create-on-write rule as Text3, applied to
        /// Text8.
        /// </summary>
        public string Text8
        {
            get
            {
                if (this.ProductBase.SelectedProductLangAttrs != null)
                    return this.ProductBase.SelectedProductLangAttrs.Text8;
                else if (this.ProductBase.DefaultProductLangAttrs != null)
                    return this.ProductBase.DefaultProductLangAttrs.Text8;
                else
                    return null;
            }
            set
            {
                if (this.ProductBase.SelectedProductLangAttrs == null)
                    AddNewProductAttrs(_BusinessCore.ActiveLanguage);
                this.ProductBase.SelectedProductLangAttrs.Text8 = value;
            }
        }

        /// <summary>
        /// Same selected-then-default read fallback and create-on-write rule as Text3, applied to
        /// Text9.
        /// </summary>
        public string Text9
        {
            get
            {
                if (this.ProductBase.SelectedProductLangAttrs != null)
                    return this.ProductBase.SelectedProductLangAttrs.Text9;
                else if (this.ProductBase.DefaultProductLangAttrs != null)
                    return this.ProductBase.DefaultProductLangAttrs.Text9;
                else
                    return null;
            }
            set
            {
                if (this.ProductBase.SelectedProductLangAttrs == null)
                    AddNewProductAttrs(_BusinessCore.ActiveLanguage);
                this.ProductBase.SelectedProductLangAttrs.Text9 = value;
            }
        }

        /// <summary>
        /// Same selected-then-default read fallback and create-on-write rule as Text3, applied to
        /// Text10.
        /// </summary>
        public string Text10
        {
            get
            {
                if (this.ProductBase.SelectedProductLangAttrs != null)
                    return this.ProductBase.SelectedProductLangAttrs.Text10;
                else if (this.ProductBase.DefaultProductLangAttrs != null)
                    return this.ProductBase.DefaultProductLangAttrs.Text10;
                else
                    return null;
            }
            set
            {
                if (this.ProductBase.SelectedProductLangAttrs == null)
                    AddNewProductAttrs(_BusinessCore.ActiveLanguage);
                this.ProductBase.SelectedProductLangAttrs.Text10 = value;
            }
        }



        /// <summary>
        /// Zjisti zda je produkt na sklade v dohledne budoucnosti
        /// </summary>
        /// <param name="Count">Pocet kusu poradaveho mnozstvi</param>
        /// <returns>true === na sklade, false == neni na sklade</returns>
        public bool IsCountOnStore(double Count)
        {
            // The NotInStore flag decides first. Only when it is clear does the amount matter.
            bool res = !NotInStore;

            // An AmountInStore of int.MinValue means no amount is kept, so the flag alone decides.
            // For example, with NotInStore false and AmountInStore 5, a Count of 6 gives false.
            // With AmountInStore int.MinValue, any Count gives true.
            if (res) { if (AmountInStore != int.MinValue) res = Count <= AmountInStore; }

            return res;
        }

        /// <summary>
        /// Zjisti, jestli je produkt na zadanem skladu
        /// </summary>
        /// <param name="IDStoreroom">id skladu</param>
        /// <param name="Count">Pocet kusu poradaveho mnozstvi</param>
        /// <returns>true === na sklade, false == neni na sklade</returns>
        public bool IsCountOnStore(int IDStoreroom, double Count)
        {
            // Applies the same global checks as the single-argument overload, then also requires
            // enough stock in the given storeroom.
            bool res = !NotInStore;

            if (res)
            {
                if (AmountInStore != int.MinValue)
                    res = Count <= AmountInStore;
                if (res)
                {
                    // A product with no entry for this storeroom counts as not in stock. For
                    // example, with AmountInStore 10 and a storeroom Amount of 3, a Count of 4
                    // passes the global check but fails here.
                    ProductInStoreroom pis = ProductInStorerooms.FindByStoreroom(IDStoreroom);
                    if (pis == null)
                        res = false;
                    else
                        res = pis.Amount >= Count;
                }
            }
            return res;
        }

        /// <summary>
        /// Created on first access and cached in _DefaultComponentsInGroups. The string argument
        /// names the property, in the same way as the other lazily created collections in this
        /// file.
        /// </summary>
        public DefaultComponentForAssemblyCollection DefaultComponentsInGroups
        {
            get
            {
                if (_DefaultComponentsInGroups == null)
                    _DefaultComponentsInGroups = new DefaultComponentForAssemblyCollection(_BusinessCore, "DefaultComponentsInGroups", this);
                return _DefaultComponentsInGroups;
            }
        }

        /// <summary>
        /// Zjisti zda byla nove nastavena sada.
        ///  - Pokud ma komponenta nastaven prirazeni k nejake komp. skupine, ale asi skul. nema zadny produkt.
        ///  - prida se noa komponenta k produktu, kter by
        ///    mela predeyit v default.Nejprve se musi sada neako k produktu prirazit!
        /// </summary>
        /// <returns>true - komponenta byla nastavena</returns>
        public bool HasChangedDefaultComponents()
        {
            // Looks for changes only when at least one of the backing collections is already
            // loaded. If neither is, the method returns false without loading anything.
            if (_ComponentOfProducts != null || _ComponentGroupForProducts != null) //_ComponentOfProducts -mohly byt smazany cgfp
            {
                //smazano prirazeni skupiny k produktu s aspon jednom sadou
                if (_ComponentGroupForProducts != null)
                {
                    // A deleted group assignment that still carried a default component counts as
                    // a change before any remaining items are examined.
                    if (_ComponentGroupForProducts.HasDeletedItemsWithDefaultComponent())
                        return true;
                }
                // Inside each remaining group, a change is any of the following: a deleted default
                // item, a default flag that differs from its previous value, a newly inserted
                // default item, or a changed amount on a default component.
                for (int g = 0; g < ComponentGroupForProducts.Count; g++)
                {
                    ComponentGroupForProduct cgfp = ComponentGroupForProducts[g];
                    if (cgfp.ComponentForProductCompGroups.HasDeletedDefaultItems())
                        return true;
                    for (int i = 0; i < cgfp.ComponentForProductCompGroups.Count; i++)
                    {
                        ComponentForProductCompGroup cfpcg = cgfp.ComponentForProductCompGroups[i];
                        if (cfpcg.IsDefault != cfpcg.WasDefault)
                        {
                            return true;
                        }
                        else if (cfpcg.IsInserted && cfpcg.IsDefault)
                            return true;
                        else if (cfpcg.IsDefault && _ComponentOfProducts != null)
                        {
                            // The amount comparison is possible only when the component list is
                            // loaded and contains the component. Otherwise this item counts as
                            // unchanged.
                            ComponentOfProduct cop = _ComponentOfProducts.FindByPrimaryKey(cfpcg.ComponentOfProduct.IDComponentOfProduct) as ComponentOfProduct;
                            if (cop != null)
                            {
                                double v = cop.Amount;
                                double prevv = cop.PrevAmount;
                                // An unset amount (int.MinValue) is treated as 1 on both sides. An
                                // amount going from unset to 1 is therefore no change, while going
                                // from unset to 2 is a change.
                                if (v == int.MinValue) v = 1;
                                if (prevv == int.MinValue) prevv = 1;

                                if (v != prevv) return true;
                            }
                        }
                    }
                }
            }
            // Reached when nothing is loaded or when no group or item matched any of the change
            // rules above.
            return false;
        }

        #region Kuponanto
        /// <summary>
        /// Nakoupeno take s timto produktem.Kolekce produktu, ktere maji prirazeno
        /// Tento produkt jako "doporuceny s jineho produktu".
        /// </summary>
        [ExchangeAttrs(false, "Product")]
        [DefaultPropertyValueAttribute("Significance", (short)CoupledProduct.EnumCoupledSignficance.RECOMMENDED)]
        public RecommendedProductCollection RecommendedProducts
        {
            // Created on first access and cached. The DefaultPropertyValue attribute ties this
            // collection to the RECOMMENDED significance.
            get
            {
                if (_RecommendedProducts == null)
                    _RecommendedProducts = new RecommendedProductCollection(_BusinessCore, "RecommendedProducts", this);
                return _RecommendedProducts;
            }
        }

        /// <summary>
        /// Kolekce produktu, ktere maji prirazeno k tomuto produktu v casti
        /// Nakoupeno take s timto produktem tento prd (aby se meli zobrazovat i vztahy
        /// v ceskem smeru)
        /// </summary>
        [ExchangeAttrs(false, "Product")]
        [DefaultPropertyValueAttribute("Significance", (short)CoupledProduct.EnumCoupledSignficance.RECOMMENDED)]
        public RecommendedToProductCollection RecommendedToProducts
        {
            // Incoming-side collection for RECOMMENDED links, created on first access and cached.
            get
            {
                if (_RecommendedToProducts == null)
                    _RecommendedToProducts = new RecommendedToProductCollection(_BusinessCore, "RecommendedToProducts", this);
                return _RecommendedToProducts;
            }
        }


        /// <summary>
        /// Nakoupeno take s timto produktem.Kolekce produktu, ktere maji prirazeno
        /// Tento produkt jako "doporuceny s jineho produktu".
        /// </summary>
        [ExchangeAttrs(false, "Product")]
        [DefaultPropertyValueAttribute("Significance", (short)CoupledProduct.EnumCoupledSignficance.SPECIALLYRECOMMENDED)]
        public SpeciallyRecommendedProductCollection SpeciallyRecommendedProducts
        {
            // Outgoing-side collection for SPECIALLYRECOMMENDED links, created on first access and
            // cached.
            get
            {
                if (_SpeciallyRecommendedProducts == null)
                    _SpeciallyRecommendedProducts = new SpeciallyRecommendedProductCollection(_BusinessCore, "SpeciallyRecommendedProducts", this);
                return _SpeciallyRecommendedProducts;
            }
        }

        /// <summary>
        /// Kolekce produktu, ktere maji prirazeno k tomuto produktu v casti
        /// Nakoupeno take s timto produktem tento prd (aby se meli zobrazovat i vztahy
        /// v ceskem smeru)
        /// </summary>
        [ExchangeAttrs(false, "Product")]
        [DefaultPropertyValueAttribute("Significance", (short)CoupledProduct.EnumCoupledSignficance.SPECIALLYRECOMMENDED)]
        public SpeciallyRecommendedToProductCollection SpeciallyRecommendedToProducts
        {
            // Incoming-side collection for SPECIALLYRECOMMENDED links, created on first access and
            // cached.
            get
            {
                if (_SpeciallyRecommendedToProducts == null)
                    _SpeciallyRecommendedToProducts = new SpeciallyRecommendedToProductCollection(_BusinessCore, "SpeciallyRecommendedToProducts", this);
                return _SpeciallyRecommendedToProducts;
            }
        }

           
        /// <summary>
        /// Nakoupeno take s timto produktem.Kolekce produktu, ktere maji prirazeno
        /// Tento produkt jako "doporuceny s jineho produktu".
        /// </summary>
        [ExchangeAttrs(false, "Product")]
        [DefaultPropertyValueAttribute("Significance", (short)CoupledProduct.EnumCoupledSignficance.BANDED)]
        public BandedProductCollection BandedProducts
        {
            // Outgoing-side collection for BANDED links, created on first access and cached.
            get
            {
                if (_BandedProducts == null)
                {
                    _BandedProducts = new BandedProductCollection(_BusinessCore, "BandedProducts", this);
                }
                return _BandedProducts;
            }
        }

        /// <summary>
        /// Kolekce produktu, ktere maji prirazeno k tomuto produktu v casti
        /// Nakoupeno take s timto produktem tento prd (aby se meli zobrazovat i vztahy
        /// v ceskem smeru)
        /// </summary>
        [ExchangeAttrs(false, "Product")]
        [DefaultPropertyValueAttribute("Significance", (short)CoupledProduct.EnumCoupledSignficance.BANDED)]
        public BandedToProductCollection BandedToProducts
        {
            // Incoming-side collection for BANDED links, created on first access and cached.
            get
            {
                if (_BandedToProducts == null)
                {
                    _BandedToProducts = new BandedToProductCollection(_BusinessCore, "BandedToProducts", this);
                }
                return _BandedToProducts;
            }
        }
        
        /// <summary>
        /// Vytvori novou prirazenou vazbu na jiny produkt na strane tohoto.
        /// </summary>
        /// <param name="Product">Novy produkt k prirazeni</param>
        /// <param name="CoupledSignificance">Vyznam vazby</param>
        /// <returns>Nova vazba nebo null pokud neni mozno prirazene typ vazby prirazovat.</returns>
        public CoupledProduct AddNewCoupledProduct(Product Product, CoupledProduct.EnumCoupledSignficance CoupledSignificance)
        {            
            // Linking a product to itself throws ESelfBandedProduct before any collection is
            // touched.
            if (Compare(Product)) 
                throw new ESelfBandedProduct();
            CoupledProductCollection Coupled = null;
            // When the combined _CoupledProducts collection is already loaded, it is used for
            // every significance, and the new link is also spread to the typed collections below.
            bool Parent = false; //zdali je volajici vazby parent
            if (_CoupledProducts != null)
            { //zavisi na where podminkach v datase
                //vazby se nacitaji vynechany typ tech s IDProduct
                Coupled = _CoupledProducts;
                Parent = true;
            }
            else
            {
                // Otherwise the collection for the requested significance is used. A significance
                // with no case in GetCoupledProductsCollection yields null, and the method then
                // returns null.
                Coupled = GetCoupledProductsCollection(CoupledSignificance);
            }

            if (Coupled != null)
            {
                for (int i = 0; i < Coupled.Count; i++)
                {
                    CoupledProduct cp = Coupled[i];
                    // The combined collection can hold links of mixed significance, so a match
                    // needs both the same target product and the same significance. An existing
                    // match is returned instead of a duplicate.
                    if (cp.BandedProduct.Compare(Product) &&
                        cp.Significance == (short)CoupledSignificance)
                        return Coupled[i];
                }
                //bude se vytvaret tato strana, cili to co prejima banners
                CoupledProduct cps = new CoupledProduct(_BusinessCore, this, Product, true, (short)CoupledSignificance);
                if (cps != null)
                {
                    Coupled.Add(cps);
                    // Every typed collection that is already loaded receives the same instance,
                    // whatever its significance. Collections not yet loaded are skipped rather
                    // than created.
                    if (Parent) //pokud je prvnim volajicim tento produkt, pak
                    {           //se vazba musi ulozit do vsech ostatnich kol.,
                        //jinak dochazi k problemum pri ukladani tohoto produktu!

                        if (_AlternateProducts != null)
                            _AlternateProducts.Add(cps);
                        if (_AlternateToProducts != null)
                            _AlternateToProducts.Add(cps);

                        if (_BandedProducts != null)
                            _BandedProducts.Add(cps);
                        if (_BandedToProducts != null)
                            _BandedToProducts.Add(cps);

                        if (_RecommendedProducts != null)
                            _RecommendedProducts.Add(cps);
                        if (_RecommendedToProducts != null)
                            _RecommendedToProducts.Add(cps);

                        if (_SpeciallyRecommendedProducts != null)
                            _SpeciallyRecommendedProducts.Add(cps);
                        if (_SpeciallyRecommendedToProducts != null)
                            _SpeciallyRecommendedToProducts.Add(cps);

                        if (_GroupedProducts != null)
                            _GroupedProducts.Add(cps);
                    }
                }
                // Returns the new link, or the existing one when a match was found above.
                return cps;
            }
            return null;
        }

        /// <summary>
        /// Vraci jednoduche kolekce pro aktualni typ od svyzanych produktu.
        /// </summary>
        /// <param name="CoupledSignificance">Typ kolekce</param>
        /// <returns>Kolekce</returns>
        public CoupledProductCollection GetCoupledProductsCollection(CoupledProduct.EnumCoupledSignficance CoupledSignificance)
        {
            CoupledProductCollection Coupled = null;
            
            // Each case reads the public property. For the collections defined in this file, that
            // creates the collection if it is not yet loaded. Any significance not listed returns
            // null.
            switch (CoupledSignificance)
            {
                case CoupledProduct.EnumCoupledSignficance.ALTERNATIVE:
                    Coupled = AlternateProducts;
                    break;

                case CoupledProduct.EnumCoupledSignficance.BANDED:
                    Coupled = BandedProducts;
                    break;

                case CoupledProduct.EnumCoupledSignficance.GROUPED:
                    Coupled = GroupedProducts;
                    break;

                case CoupledProduct.EnumCoupledSignficance.RECOMMENDED:
                    Coupled = RecommendedProducts;
                    break;

                case CoupledProduct.EnumCoupledSignficance.SPECIALLYRECOMMENDED:
                    Coupled = SpeciallyRecommendedProducts;
                    break;
            }

            return Coupled;
        }

        /// <summary>
        /// Vytvori novou prirazenou vazbu na jiny produkt na strane druheho
        /// </summary>
        /// <param name="Product">Novy produkt k prirazeni</param>
        /// <param name="CoupledSignificance">Vyznam vazby</param>
        /// <returns>Nova vazba nebo null pokud neni mozno prirazene typ vazby prirazovat.</returns>
        public CoupledProduct AddNewCoupledToProduct(Product Product, CoupledProduct.EnumCoupledSignficance CoupledSignificance)
        {
            // This is the incoming-side counterpart. It works on the To and GroupedWith
            // collections and never uses the combined _CoupledProducts collection.
            if (Compare(Product))
                throw new ESelfBandedProduct();
            CoupledProductCollection Coupled = null;
            switch (CoupledSignificance)
            {
                case CoupledProduct.EnumCoupledSignficance.ALTERNATIVE:
                    Coupled = AlternateToProducts;
                    break;

                case CoupledProduct.EnumCoupledSignficance.BANDED:
                    Coupled = BandedToProducts;
                    break;

                case CoupledProduct.EnumCoupledSignficance.GROUPED:
                    Coupled = GroupedWithProducts;
                    break;

                case CoupledProduct.EnumCoupledSignficance.RECOMMENDED:
                    Coupled = RecommendedToProducts;
                    break;

                case CoupledProduct.EnumCoupledSignficance.SPECIALLYRECOMMENDED:
                    Coupled = SpeciallyRecommendedToProducts;
                    break;

            }

            // A significance with no case leaves Coupled null, and the method returns null.
            if (Coupled != null)
            {
                //nasel se dany produkt ktery se ma prirazovat
                for (int i = 0; i < Coupled.Count; i++)
                {
                    // Each of these collections holds a single significance, so matching on the
                    // owning Product alone is enough to find an existing link.
                    if (Coupled[i].Product.Compare(Product))
                        return Coupled[i];
                }

                //nebyl nalezen takovy produkt, spatny zacatek vazby
                CoupledProduct cps = null;
                // The concrete link type follows the significance. The argument becomes the owner
                // and this product becomes the target, so the link appears on this product's
                // incoming side.
                switch (CoupledSignificance)
                {
                    case CoupledProduct.EnumCoupledSignficance.ALTERNATIVE:
                        cps = new AlternateProduct(_BusinessCore, Product, this, true);
                        break;

                    case CoupledProduct.EnumCoupledSignficance.BANDED:
                        cps = new BandedProduct(_BusinessCore, Product, this, true);
                        break;

                    case CoupledProduct.EnumCoupledSignficance.GROUPED:
                        cps = new GroupedProduct(_BusinessCore, Product, this, true);
                        break;

                    case CoupledProduct.EnumCoupledSignficance.RECOMMENDED:
                        cps = new RecommendedProduct(_BusinessCore, Product, this, true);
                        break;

                    case CoupledProduct.EnumCoupledSignficance.SPECIALLYRECOMMENDED:
                        cps = new SpeciallyRecommendedProduct(_BusinessCore, Product, this, true);
                        break;

                }
                // Unlike AddNewCoupledProduct, the new link is added only to the one collection
                // chosen above.
                if (cps != null)
                    Coupled.Add(cps);
                return cps;
            }
            return null;
        }


        #endregion
        #region Prices

        /// <summary>
        /// Prida novou cenu k produktu
        /// </summary>
        /// <param name="Currency">Mena</param>
        /// <param name="PriceList">Ceniky</param>
        /// <returns>Odkaz na novou cenu</returns>
        public Price AddNewPrice(Currency Currency, PriceList PriceList)
        {
            // A price is unique per currency and price list. Calling again with the same IDs
            // returns the existing price.
            for (int i = 0; i < Prices.Count; i++)
            {
                if (Prices[i].Currency.IDCurrency == Currency.IDCurrency && Prices[i].PriceList.IDPriceList == PriceList.IDPriceList)
                    return Prices[i];
            }
            Price p = new Price(_BusinessCore, this, Currency, PriceList, true);
            if (p != null)
            {
                Prices.Add(p);
                // AllPrices is updated only when it is already loaded, so adding a price never
                // forces that collection to load.
                if (_AllPrices != null)
                    _AllPrices.Add(p);
            }
            return p;
        }

        /// <summary>
        /// Prida novou cenu k produktu, rozsirena verze s minimalnim mnozstvim
        /// </summary>
        /// <param name="Currency">Mena</param>
        /// <param name="PriceList">Ceniky</param>
        /// <param name="MinAmount">Minimalni mnozstvi pro pouziti ceny</param>
        /// <returns>Odkaz na novou cenu</returns>
        public Price AddNewAllPrice(Currency Currency, PriceList PriceList, double MinAmount)
        {
            // Deduplicates on currency, price list and MinAmount. MinAmount is compared with exact
            // double equality.
            for (int i = 0; i < AllPrices.Count; i++)
            {
                if (AllPrices[i].Currency.IDCurrency == Currency.IDCurrency && AllPrices[i].PriceList.IDPriceList == PriceList.IDPriceList && AllPrices[i].MinAmount == MinAmount)
                    return AllPrices[i];
            }
            Price p = new Price(_BusinessCore, this, Currency, PriceList, MinAmount, true);
            if (p != null)
            {
                AllPrices.Add(p);
                // A MinAmount of zero or less makes this a plain price, which goes to _Prices. A
                // positive MinAmount makes it a quantity price.
                if (MinAmount <= 0)
                {
                    if (_Prices != null)
                        _Prices.Add(p);
                }
                else
                {
                    // When the product has no end price list (int.MinValue), the import end price
                    // list takes its place. For example, with IDEndPriceList unset, an import list
                    // ID of 3, a PriceList ID of 3 and MinAmount 10, the price joins AllPrices
                    // and, where loaded, _AmountEndPrices and _AllAmountPrices.
                    int purchID = IDEndPriceList;
                    if (IDEndPriceList == int.MinValue) purchID = _BusinessCore.ImportEndPriceList.IDPriceList;
                    if (_AmountEndPrices != null && PriceList.IDPriceList == purchID)
                        _AmountEndPrices.Add(p);
                    if (_AllAmountPrices != null)
                        _AllAmountPrices.Add(p);
                }
            }
            return p;
        }
        /// <summary>
        /// Prida novou cenu k produktu, rozsirena verze s minimalnim mnozstvim
        /// </summary>
        /// <param name="Currency">Mena</param>
        /// <param name="PriceList">Ceniky</param>
        /// <param name="MinAmount">Minimalni mnozstvi pro pouziti ceny</param>
        /// <returns>Odkaz na novou cenu</returns>
        public Price AddNewAmountPrice(Currency Currency, PriceList PriceList, double MinAmount)
        {
            // Looks for an existing price only for a positive MinAmount. With zero or less, a new
            // price is always created.
            if (MinAmount > 0)
            {
                for (int i = 0; i < AmountEndPrices.Count; i++)
                {
                    if (AmountEndPrices[i].Currency.IDCurrency == Currency.IDCurrency && AmountEndPrices[i].PriceList.IDPriceList == PriceList.IDPriceList && AmountEndPrices[i].MinAmount == MinAmount)
                        return AmountEndPrices[i];
                }
            }
            Price p = new Price(_BusinessCore, this, Currency, PriceList, MinAmount, true);
            if (p != null)
            {
                // Goes into AmountEndPrices through the property, which may load that collection.
                // The price list is not compared with the end price list here.
                AmountEndPrices.Add(p);
                if (_AllPrices != null)
                    _AllPrices.Add(p);
            }
            return p;
        }
        #endregion
        #region Product levels

        /// <summary>
        /// Prida novou uroven produktu
        /// </summary>
        /// <param name="Level">Uroven k pripojeni</param>
        /// <returns>Posledni pridana uroven</returns>
        public Inlevels AddNewLevel(Level Level)
        {
            // Looks up the level by IDLevel, so calling twice with the same level returns the same
            // item.
            Inlevels Inlevel;
            for (int i = 0; i < this.Inlevels.Count; i++)
            {
                if (this.Inlevels[i].IDLevel == Level.IDLevel)
                {
                    // An existing assignment becomes explicit rather than inherited.
                    this.Inlevels[i].Inherited = false;
                    // Reassigning a level that is marked for deletion revives that item instead of
                    // adding a second assignment for the same level.
                    if (this.Inlevels[i].GetTotalSaveState() == EnumSaveState.DELETED || this.Inlevels[i].GetTotalSaveState() == EnumSaveState.FORCEDELETED)
                        this.Inlevels[i].ResetDeleted();
                    return this.Inlevels[i];
                }
            }

            // A new assignment is linked to both the level and this product before it joins
            // Inlevels, and it is marked as not inherited.
            Inlevel = new Inlevels(_BusinessCore);
            Inlevel.Level = Level;
            Inlevel.Product = this;
            if (Inlevel != null)
            {
                this.Inlevels.Add(Inlevel);
                Inlevel.Inherited = false;
            }
            return Inlevel;
        }

        #endregion

        /// <summary>
        /// Do uvedenych policek vlozi vychozi hodnoty
        /// </summary>
        public override void PrefillValues()
        {
            // Runs only for a product in the INSERTED state. For any other state the method
            // changes nothing.
            if (_SaveState == EnumSaveState.INSERTED)
            {
                //pridani produktu do nejvyssi urovne produktu  
                root = _BusinessCore.GetLevelRoot();
                // The root level is stored in the root field and assigned as the product's first
                // level.
                AddNewLevel(root);

                // Uses local time.
                AddedOn = DateTime.Now;

                PriceListCollection plc = _BusinessCore.GetPriceLists();
                // Assigns the default end, recommended and buying price lists by their Type. The
                // loop does not stop early, so if several lists share a type, the last one wins.
                for (int i = 0; i < plc.Count; i++)
                {
                    if (plc[i].Type == (short)PriceList.EnumPriceListType.DEFAULTENDPRICELIST)
                        EndPriceList = plc[i];
                    if (plc[i].Type == (short)PriceList.EnumPriceListType.DEFAULTRECOMMENDEDPRICELIST)
                        RecommendedPriceList = plc[i];
                    if (plc[i].Type == (short)PriceList.EnumPriceListType.DEFAULTBUYINGPRICELIST)
                        BuyingPriceList = plc[i];
                }

                VATRateCollection vrc = _BusinessCore.GetVatRates();
                for (int i = 0; i < vrc.Count; i++)
                {
                    // Matches the external ID without regard to case and keeps the first matching
                    // VAT rate.
                    if (vrc[i].ISObject.ExternalID.ToUpper() == "VATRATE_STANDARD")
                    {
                        this.VATRate = vrc[i];
                        break;
                    }
                }

                // Creates language attributes for the active language when there is one, so the
                // Text properties have a selected record to write to.
                if (_BusinessCore.ActiveLanguage != null)
                    AddNewProductAttrs(_BusinessCore.ActiveLanguage);
            }
        }

        /// <summary>
        /// Vrati ceny pro produkt, pokud produkt nezna, znovu nakontaktuje.
        /// Pokud se pouziji produkty z kategorie, alokuji se pro ne uz vsechny cenove udaje najednou.
        /// Tyhle produkty neznaji svoji urovnou zanoreni v teto kategorii, nebo nevi, ktere ID mena se ma pouzit.
        /// Nevolat pouze pro cenu na vlastani produkt!
        /// </summary>
        /// <param name="Currency">ID meny u produktu neznama</param>
        /// <returns>Hotovy objekt ceny</returns>
        public Price GetEndPrice(Currency Currency)
        {
            // Caches one end price, keyed by currency ID. A different currency, or a cached null,
            // leads to a fresh lookup.
            if (Currency.IDCurrency == _IDEndPriceCurrency && _EndPrice != null)
                return _EndPrice;
            // A product without an end price list has no end price, and the cache is left as it
            // is.
            if (IDEndPriceList == int.MinValue)
                return null;

            // The currency key is stored before the lookup. A failed lookup therefore leaves the
            // key set with a null _EndPrice, and the next call tries again.
            _IDEndPriceCurrency = Currency.IDCurrency;
            if (ParentCollection is ProductCollectionInLevel)
            {
                // A product that belongs to a level collection takes its price from prices that
                // the collection loads for this currency, then selects this product's entry.
                PriceCollection pc = (ParentCollection as ProductCollectionInLevel).GetEndPrices(Currency.IDCurrency);
                _EndPrice = pc.FindPriceForProduct(IDProduct);
            }
            else
            {
                try
                {
                    // Otherwise an existing price is loaded for the product's end price list. The
                    // last argument is false, whereas the Add methods pass true when creating a
                    // price.
                    _EndPrice = new Price(_BusinessCore, this, Currency, EndPriceList, false);
                }
                catch (EdbItmNotExists)
                {
                    // A price missing from the database is reported as null rather than as an
                    // exception.
                    _EndPrice = null;
                    return null;
                }
            }
            return _EndPrice;
        }

        /// <summary>
        /// Prida novy parametr (a jeho hodnotu) ke zbozi.
        /// </summary>
        /// <param name="property">Parametr, hodnota</param>
        /// <returns>Parametr a jeho hodnota.</returns>
        public ProductPropertyRefinement AddNewProductParameter(Property property)
        {
            // A property is either a parameter (not selectable) or a selectable property of the
            // product, never both. If it already exists as a selectable property,
            // EPropertyRefinementExists is thrown; if it already exists as a parameter, that
            // parameter is returned.
            int MaxOrdering = 0;

            for (int i = 0; i < ProductPropertyRefinements.Count; i++)
            {
                if (ProductPropertyRefinements[i].Property.IDProperty == property.IDProperty)
                {
                    if (ProductPropertyRefinements[i].Selectable)
                        throw new EPropertyRefinementExists();
                    else
                        return ProductPropertyRefinements[i];
                }
                else
                {
                    // Ordering is taken only from other parameters. For example, existing
                    // parameter orderings of 100 and 300 give the new one 400, and with no
                    // parameters it gets 100.
                    if (!ProductPropertyRefinements[i].Selectable)
                        MaxOrdering = MaxOrdering > ProductPropertyRefinements[i].Ordering ? MaxOrdering : ProductPropertyRefinements[i].Ordering;
                }
            }

            ProductPropertyRefinement ppr = new ProductPropertyRefinement(_BusinessCore, this, property, false, true);
            ppr.Selectable = false;
            ppr.Ordering = MaxOrdering + 100;
            // The new parameter is added both to ProductParameters and to the combined
            // ProductPropertyRefinements, so both views see it.
            ProductParameters.Add(ppr);
            ProductPropertyRefinements.Add(ppr);

            return ppr;
        }

        /// <summary>
        /// Prida novou vybranou vlastnost ke zbozi.
        /// </summary>
        /// <param name="property">Parametr, hodnota</param>
        /// <returns>Vlastnost.</returns>
        public ProductPropertyRefinement AddNewSelectableProperty(Property property)
        {
            // Mirrors AddNewProductParameter for selectable properties. An existing parameter for
            // the same property throws, and an existing selectable property is returned.
            int MaxOrdering = 0;

            for (int i = 0; i < ProductPropertyRefinements.Count; i++)
            {
                if (ProductPropertyRefinements[i].Property.IDProperty == property.IDProperty)
                {
                    if (!ProductPropertyRefinements[i].Selectable)
                        throw new EPropertyRefinementExists();
                    else
                        return ProductPropertyRefinements[i];
                }
                else
                {
                    // Ordering is taken only from other selectable properties, which places the
                    // new one 100 after the highest of them.
                    if (ProductPropertyRefinements[i].Selectable)
                        MaxOrdering = MaxOrdering > ProductPropertyRefinements[i].Ordering ? MaxOrdering : ProductPropertyRefinements[i].Ordering;
                }
            }

            ProductPropertyRefinement ppr = new ProductPropertyRefinement(_BusinessCore, this, property, true, true);
            ppr.Selectable = true;
            ppr.Ordering = MaxOrdering + 100;
            SelectableProps.Add(ppr);
            ProductPropertyRefinements.Add(ppr);

            return ppr;
        }

        /// <summary>
        /// Removes the first selectable property with this IDProperty. Only if one was found is the
        /// matching entry also removed from the combined refinements.
        /// </summary>
        public void RemoveSelectableProperty(Property prop)
        {
            bool Deleted = false;
            for (int i = 0; i < SelectableProps.Count; i++)
            {
                if (prop.IDProperty == SelectableProps[i].IDProperty)
                {
                    Deleted = true;
                    SelectableProps.Remove(i);
                    break;
                }
            }

            if (Deleted)
            {
                // The Add methods allow only one refinement per property, so the first match by
                // IDProperty is the entry that was just removed from SelectableProps.
                for (int i = 0; i < ProductPropertyRefinements.Count; i++)
                {
                    if (prop.IDProperty == ProductPropertyRefinements[i].IDProperty)
                    {
                        ProductPropertyRefinements.Remove(i);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Removes the first parameter with this IDProperty. The matching entry in the combined
        /// refinements is removed only if that step found something.
        /// </summary>
        public void RemoveParameter(Property prop)
        {
            bool Deleted = false;
            for (int i = 0; i < ProductParameters.Count; i++)
            {
                if (prop.IDProperty == ProductParameters[i].IDProperty)
                {
                    Deleted = true;
                    ProductParameters.Remove(i);
                    break;
                }
            }

            if (Deleted)
            {
                for (int i = 0; i < ProductPropertyRefinements.Count; i++)
                {
                    if (prop.IDProperty == ProductPropertyRefinements[i].IDProperty)
                    {
                        ProductPropertyRefinements.Remove(i);
                        break;
                    }
                }
            }
        }

        public override PictureInfo[] GetPictureInfos(EnumPictureInfoSource? source)
        {
            // The base entries are always fetched. They are returned alone unless this product's
            // own pictures are requested.
            var resExt = base.GetPictureInfos(source);

            // source is a set of flags. A null source, or one that includes SELF, adds the
            // product's picture and thumbnail.
            if (!source.HasValue || ((source.Value & EnumPictureInfoSource.SELF) == EnumPictureInfoSource.SELF))
            {
                var resNat = new PictureInfo[2];

                resNat[0] = new PictureInfo();
                resNat[0].Path = Picture;
                resNat[0].PictureID = IDPicture;
                resNat[0].Property = "Pictures";
                resNat[0].ObjectDef = "Catalogue\\Products";
                resNat[0].ExternalID = this.ISObject.ExternalID;
                resNat[0].IDISObjectType = this.ISObject.IDISObjectType;
                // The change date is read only when a picture ID is set. The ID must be in GUID
                // format, because the Guid constructor throws on anything else.
                if (!string.IsNullOrEmpty(IDPicture))
                    resNat[0].ChangedOn = ReadFileDateChange(new Guid(IDPicture));
                resNat[0].ObjectServerUpdating = this.ISObject.ServerUpdating;

                resNat[1] = new PictureInfo();
                resNat[1].Path = Thumbnail;
                resNat[1].PictureID = IDThumbnail;
                resNat[1].Property = "Thumbs";
                resNat[1].ObjectDef = "Catalogue\\Products";
                resNat[1].ExternalID = this.ISObject.ExternalID;
                resNat[1].IDISObjectType = this.ISObject.IDISObjectType;
                if (!string.IsNullOrEmpty(IDThumbnail))
                    resNat[1].ChangedOn = ReadFileDateChange(new Guid(IDThumbnail));
                resNat[1].ObjectServerUpdating = this.ISObject.ServerUpdating;

                // The result lists the picture first, then the thumbnail, then the base entries.
                // For example, with three base entries the array holds five items.
                PictureInfo[] resAll = new PictureInfo[resExt.Length + resNat.Length];
                for (int i = 0;i<resNat.Length;i++)
                {
                    resAll[i] = resNat[i];
                }
                for (int i = 0; i < resExt.Length; i++)
                {
                    resAll[resNat.Length + i] = resExt[i];
                }
                return resAll;
            }
            return resExt;
        }

        /// <summary>
        /// Normalizes the picture and thumbnail paths, lets ISObject do the same for its own paths,
        /// and then saves the product at once.
        /// </summary>
        public override void ReUpdateFilePaths(string AbsolutePath)
        {
            if (!string.IsNullOrEmpty(Picture))
                Picture = ReUpdatePath(Picture, AbsolutePath);
            if (!string.IsNullOrEmpty(Thumbnail))
                Thumbnail = ReUpdatePath(Thumbnail, AbsolutePath);

            this.ISObject.ReUpdateFilePaths(AbsolutePath);
            Save();
        }

        /// <summary>
        /// Keeps http and https URLs, reduces rooted paths to the file name, and reduces relative
        /// paths to the file name only when the file exists under AbsolutePath. For example, a
        /// rooted path to a.jpg becomes a.jpg, while a relative path whose file is not found stays
        /// as it is.
        /// </summary>
        public static string ReUpdatePath(string OldPath, string AbsolutePath)
        {
            // The scheme check ignores case. A null OldPath would throw here; ReUpdateFilePaths
            // calls this only with non-empty values.
            if (OldPath.ToLower().StartsWith("http://") || OldPath.ToLower().StartsWith("https://"))
            {
                return OldPath;
            }
            else if(System.IO.Path.IsPathRooted(OldPath))
            {
                return System.IO.Path.GetFileName(OldPath);
            }
            else
            {
                if (System.IO.File.Exists(System.IO.Path.Combine(AbsolutePath, OldPath)))
                {
                    return System.IO.Path.GetFileName(OldPath);
                }
            }
            return OldPath;
        }

        /// <summary>
        /// File-container properties go to the base class. Otherwise the lowercased name is
        /// compared with the picture and thumbnail constants, and any other name gives an empty
        /// string.
        /// </summary>
        public override string GetPictureGuid(string Property)
        {
            if (IsFilesProp(Property))
            {
                return base.GetPictureGuid(Property);
            }
            else
            {
                switch (Property.ToLower())
                {
                    case PICTURES_PROPERTY:      return IDPicture;
                    case THUMBS_PROPERTY:        return IDThumbnail;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Asynchronous counterpart of GetPictureGuid. Only the base call is awaited; the local
        /// cases complete without waiting.
        /// </summary>
        public async override Task<string> GetPictureGuidAsync(string Property)
        {
            if (IsFilesProp(Property))
            {
                return await base.GetPictureGuidAsync(Property);
            }
            else
            {
                switch (Property.ToLower())
                {
                    case PICTURES_PROPERTY : return IDPicture;
                    case THUMBS_PROPERTY   : return IDThumbnail;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Stores the GUID in IDPicture or IDThumbnail. An unknown non-file property is silently
        /// ignored.
        /// </summary>
        public override void SetPictureGuid(string Property, string guid)
        {
            if (IsFilesProp(Property))
            {
                base.SetPictureGuid(Property, guid);
            }
            else
            {
                switch (Property.ToLower())
                {
                    case PICTURES_PROPERTY:      IDPicture = guid;           break;
                    case THUMBS_PROPERTY:        IDThumbnail = guid;         break;
                }
            }
        }

        /// <summary>
        /// Asynchronous counterpart of SetPictureGuid with the same mapping and the same silent
        /// ignore for unknown names.
        /// </summary>
        public async override Task SetPictureGuidAsync(string Property, string guid)
        {
            if (IsFilesProp(Property))
            {
                await base.SetPictureGuidAsync(Property, guid);
            }
            else
            {
                switch (Property.ToLower())
                {
                    case PICTURES_PROPERTY:     IDPicture = guid;       break;
                    case THUMBS_PROPERTY:       IDThumbnail = guid;     break;
                }
            }
        }

        /// <summary>
        /// Returns 0 for the main picture and 1 for the thumbnail, matching the PictureType values
        /// PictureExists takes, and -1 for an unknown name.
        /// </summary>
        public override int GetPictureType(string Property)
        {
            if (IsFilesProp(Property))
            {
                return base.GetPictureType(Property);
            }
            else
            {
                switch (Property.ToLower())
                {
                    case PICTURES_PROPERTY: return 0;
                    case THUMBS_PROPERTY: return 1;
                }
            }
            return -1;
        }

        /// <summary>
        /// For the product's own picture properties the sublevel is the product's PrimaryKey.
        /// GetBigImage passes the same value when it fetches data.
        /// </summary>
        public override int GetPictureSubLevel(string Property)
        {
            if (IsFilesProp(Property))
                return base.GetPictureSubLevel(Property);
            else
                return this.PrimaryKey; // pro produkty defaultni sublevel je vzdy PrimaryKey
        }

        /// <summary>
        /// For non-file properties the level is 2, the same value GetBigImage passes to GetSQLData.
        /// </summary>
        public override int GetPictureLevel(string Property)
        {
            if (IsFilesProp(Property))
                return base.GetPictureLevel(Property);
            else
                return 2;
        }

        /// <summary>
        /// Vraci obrazek produktu
        /// </summary>
        /// <returns>Obrazek. Typ System.Drawing.Image</returns>
        public Image GetBigImage()
        {
            // Fetches the main picture's bytes by IDPicture, using the same level 2 and PrimaryKey
            // sublevel that the picture level methods report.
            byte[] b = _BusinessCore.GetSQLData(IDPicture, 2, PrimaryKey);

            if (b != null)
            {
                // ImageConverter turns the byte array into an Image. The result is null when the
                // conversion does not yield an Image, and also when no data came back.
                ImageConverter ic = new ImageConverter();
                return ic.ConvertFrom(b) as Image;
            }
            else
                return null;

        }
        /// <summary>
        /// Each read fetches and decodes the picture again, because nothing is cached.
        /// </summary>
        public Image AuctionPicture
        {
            get { return GetBigImage(); }
        }

        /// <summary>
        /// Vraci nazev vyroba
        /// </summary>
        public string ManufacturerName
        {
            // Gives null when no manufacturer is set.
            get
            {
                if (this.Manufacturer != null)
                    return this.Manufacturer.Name;
                else
                    return null;
            }
            set
            {
                // An empty or null value clears the manufacturer.
                if (string.IsNullOrEmpty(value))
                {
                    this.Manufacturer = null;
                }
                else
                {
                    // Looks up an existing manufacturer by name. If none matches, a new one is
                    // created and saved at once, before this product is saved.
                    Manufacturer m = _BusinessCore.GetManufacturers().FindManufacturer(value);
                    if (m != null)
                        this.Manufacturer = m;
                    else
                    {
                        ManufacturerCollection mc = _BusinessCore.GetManufacturers();
                        m = new Manufacturer(_BusinessCore);
                        m.Name = value;
                        m.Save();
                        this.Manufacturer = m;
                        // The new manufacturer is added to the collection from GetManufacturers,
                        // so a later lookup by the same name can find it there.
                        mc.Add(m);
                    }
                }
            }
        }

        /// <summary>
        /// Works like ManufacturerName: empty clears, an existing supplier is reused by name, and a
        /// missing one is created and saved at once.
        /// </summary>
        public string SupplierName
        {
            get
            {
                if (this.Supplier != null)
                    return this.Supplier.Name;
                else
                    return null;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    this.Supplier = null;
                }
                else
                {
                    Supplier s = _BusinessCore.GetSuppliers().FindSupplier(value);
                    if (s != null)
                        this.Supplier = s;
                    else
                    {
                        s = new Supplier(_BusinessCore);
                        s.Name = value;
                        s.Save();
                        this.Supplier = s;
                    }
                }
            }
        }

        /// <summary>
        ///     Prace s popisem sazby dane
        /// </summary>
        public string VatRateDescription
        {
            // Gives null when no VAT rate is set.
            get
            {
                if (this.VATRate != null)
                    return this.VATRate.Description;
                else
                    return null;
            }
            set
            {
                // An empty value clears the VAT rate. Otherwise the first rate whose Description
                // matches exactly, with case, is assigned.
                if (string.IsNullOrEmpty(value))
                {
                    this.VATRate = null;
                }
                else
                {
                    VATRateCollection vrc = _BusinessCore.GetVatRates();
                    // A value that matches no description leaves the current VAT rate unchanged.
                    for (int i = 0; i < vrc.Count; i++)
                    {
                        if (vrc[i].Description == value)
                        {
                            this.VATRate = vrc[i];
                            break;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Vraci indentifikator cenniku pro koncove ceny.
        /// </summary>
        /// <returns>Identifikator cenniku s koncovymi cenami.</returns>
        public int GetPriceListWithEndPrices()
        {
            // With no end price list (int.MinValue), the ID comes from the active profile's
            // DefaultPricelistID. Unboxing it to int expects that the profile value holds an int.
            if (this.IDEndPriceList == int.MinValue)
                return (int)_BusinessCore.ActiveProfile.GetValue("DefaultPricelistID");
            else
                return this.IDEndPriceList;
        }


        /// <summary>
        /// Vraci cennik pro koncove ceny.
        /// </summary>
        /// <returns>Cennik s koncovymi cenami.</returns>
        public PriceList GetPriceListWithEndPricesEx()
        {
            // Same fallback as GetPriceListWithEndPrices, but returns the PriceList object from
            // the profile's DefaultPriceList value.
            if (this.IDEndPriceList == int.MinValue)
                return (PriceList)_BusinessCore.ActiveProfile.GetValue("DefaultPriceList");
            else
                return this.EndPriceList;
        }

        /// <summary>
        /// U vlastnosti, ktera je file-nadoba, zjisti, zda je thumb dostupny, nebo ne
        /// </summary>
        /// <param name="property"></param>
        /// <returns></returns>
        public override bool ThumbIsDisabled(string property)
        {
            // Only file-container properties can have their thumbnail disabled. Every other
            // property reports false.
            if (IsFilesProp(property))
            {
                // The property string must split on "&&" into exactly three non-empty parts, with
                // the file name third. Any other shape disables the thumbnail. For example,
                // a&&b&&photo.JPG keeps the thumbnail, while a&&b&&doc.pdf or a two-part string
                // disables it.
                string[] spPropFull = property.Split(new string[] { "&&" }, StringSplitOptions.RemoveEmptyEntries);
                if (spPropFull.Length == 3)
                {
                    string filename = spPropFull[2];
                    if (!string.IsNullOrEmpty(filename))
                    {
                        string ext = System.IO.Path.GetExtension(filename);
                        // Path.GetExtension returns the extension with its leading dot, so the dot
                        // is removed before the comparison.
                        if (!string.IsNullOrEmpty(ext) && ext.StartsWith(".")) ext = ext.Substring(1);
                        if (!string.IsNullOrEmpty(ext))
                        {
                            ext = ext.ToLower();
                            // The comparison runs on the lowercased extension, so JPG and jpg both
                            // count as images with a thumbnail.
                            if (ext == "jpg" || ext == "jpeg" || ext == "png" || ext == "bmp" || ext == "gif" || ext == "tif" || ext == "tiff")
                                return false;
                        }
                    }
                }

                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Zjisti, zda je obrazek s danym jmenem exestuje
        /// </summary>
        /// <param name="Name">Jmeno obrazku</param>
        /// <param name="PictureType">Typ obrazku (0 - hlavni, 1 - nahled)</param>
        /// <returns>Jestli obrazek exestuje</returns>
        public bool PictureExists(string Name, short PictureType)
        {
            // Checks whether a picture exists by calling a stored procedure with the product key,
            // the picture name and the picture type (0 main, 1 thumbnail).
            SqlParameter[] sqlParams = new SqlParameter[] { 
                new SqlParameter("@intIDProduct", PrimaryKey),
                new SqlParameter("@strPictureName", Name),
                new SqlParameter("@strPictureType", PictureType)
            };

            // Any positive count means the picture exists. If the scalar comes back null,
            // Convert.ToInt32 gives 0 and the result is false.
            return Convert.ToInt32(_BusinessCore.DBEngineMod.ExecuteScalar("sp_productpicture_exists", sqlParams)) > 0;
        }
    }
}
