/*
 * Exposes a shop product's data as properties drawn from three sources. The first is the product's
 * own attribute record `_Attributes`, which is read after `CheckAttributes` with the property name
 * and written through `SetAttrribute` or `SetPartialDataAttribute`. The second is a `ProductBase`
 * object, loaded lazily from `IDProductBase`, to which many plain values are delegated. The third
 * is the related objects (supplier, VAT rate, storeroom, price lists, manufacturer, currency),
 * fetched through `GetPropertyValue` by their stored IDs; their setters pass the matching
 * `_Attributes` ID field by ref to `SetProperty`. Price and discount collections are created on
 * first read and cached, and the extra-pay members turn a signed amount or a settlement code into
 * entries of `ProductInDiscounts`, with `Int32.MinValue` used as the "no value" marker.
 */
using System;
using Quaretix.InShop.MicroCore.Catalogue.Products;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// <p>Zboží</p>
    /// </summary>
    /// <remarks>
    /// <para>
    /// Obecný pojem zastřešující řadu konkrétních položek jako jsou: banány, WEB hosting, telefonní hovor, cesta ...<br />
    /// Zboží je v objektovém modelu uchováváno jako objekt <see cref="Product" /> (childobjekt typu <see cref="ProductBase" />).<br />
    /// Je v podstatě hlavní entitou pro prodej a je potomkem <see cref="ISObject" />.
    /// </para>
    /// </remarks>
    public partial class Product : ISObjectBaseWithSetting, ISaveAsyncBusinessObject
    {
        #region Konstrukce --------------------------------------------------------------------------

        #endregion Konstrukce -----------------------------------------------------------------------

        #region Vlastnosti --------------------------------------------------------------------------

        /// <summary>Novinka</summary>
        /// <remarks><para>(TRUE/FALSE) True - Zboží je označeno jako 'Novinka'.</para></remarks>
        [ExchangeAttrs(true)]
        public bool New
        {
            // Every flag in this block follows one pattern: `CheckAttributes` is called with the
            // property name before `_Attributes` is read, and the setter passes the field by ref
            // to `SetAttrribute` and stores its return value back into that same field.
            get { CheckAttributes("New"); return _Attributes.New; }
            set { _Attributes.New = SetAttrribute(ref _Attributes.New, value, "New"); }
        }

        /// <summary>Není na skladě</summary>
        /// <remarks><para>(TRUE/FALSE) True - Zboží se nenachází na skladě.</para></remarks>
        [ExchangeAttrs(true)]
        public bool NotInStore
        {
            get { CheckAttributes("NotInStore"); return _Attributes.NotInStore; }
            // Unlike the other flags, this setter goes through `SetPartialDataAttribute`, tagged
            // with the `PRODUCTINSTOREROOMS` part ID. That is the same part ID the `Storeroom`
            // setter passes.
            set { _Attributes.NotInStore = SetPartialDataAttribute(ref _Attributes.NotInStore, value, (short)Modules.PartialDataExchange.PartIDEnum.PRODUCTINSTOREROOMS, "NotInStore"); }
        }

        /// <summary>Na skladě</summary>
        /// <remarks><para>(TRUE/FALSE) True - Zboží je na skladě.</para></remarks>
        public bool OnStore
        {
            // Pure inverse of `NotInStore` with no state of its own. Setting `OnStore = true`
            // stores `NotInStore = false`, so writes here also take the partial-data path.
            get { return !NotInStore; }
            set { NotInStore = !value; }
        }

        /// <summary>Připravuje se</summary>
        /// <remarks><para>(TRUE/FALSE) True - Zboží se připravuje.</para></remarks>
        [ExchangeAttrs(true)]
        public bool Preparing
        {
            get { CheckAttributes("Preparing"); return _Attributes.Preparing; }
            set { _Attributes.Preparing = SetAttrribute(ref _Attributes.Preparing, value, "Preparing"); }
        }

        /// <summary>Cena skryta</summary>
        /// <remarks>
        /// <para>(TRUE/FALSE) True - Cena není vypisována nikde na www.</para>
        /// <para>Atribut tedy specifikuje zda-li se na se na zbožím bude v obchodu vypisovat 'cena'.</para>
        /// </remarks>
        [ExchangeAttrs(true)]
        public bool PriceHidden
        {
            get { CheckAttributes("PriceHidden"); return _Attributes.PriceHidden; }
            set { _Attributes.PriceHidden = SetAttrribute(ref _Attributes.PriceHidden, value, "PriceHidden"); }
        }

        /// <summary>Cena skryta</summary>
        /// <remarks>
        /// <para>(TRUE/FALSE) True - Cena není vypisována nikde na www.</para>
        /// <para>Atribut tedy specifikuje zda-li se na se na zbožím bude v obchodu vypisovat 'cena'.</para>
        /// </remarks>
        public bool HidePrice
        {
            // Alias of `PriceHidden`. Reads and writes go through `PriceHidden`'s
            // `CheckAttributes`/`SetAttrribute` path, so both names always show the same value.
            get { return PriceHidden; }
            set { PriceHidden = value; }
        }

        /// <summary>Ve slevě</summary>
        /// <remarks>
        /// <para>(TRUE/FALSE) True - Zboží je označeno jako 'Ve slevě'.</para>
        /// <para>Atribut by mohl indikovat vizuální odlišení od běžného zboží.</para>
        /// </remarks>
        [ExchangeAttrs(true)]
        public bool Sale
        {
            get { CheckAttributes("Sale"); return _Attributes.Sale; }
            set { _Attributes.Sale = SetAttrribute(ref _Attributes.Sale, value, "Sale"); }
        }

        /// <summary>Prodej zakázán</summary>
        /// <remarks><para>(TRUE/FALSE) True - Zboží se nesmí prodávat.</para></remarks>
        [ExchangeAttrs(true)]
        public bool SaleForbidden
        {
            // This is the product's own flag only; `InheritedSaleForbidden` combines it with the
            // flags of the product levels.
            get { CheckAttributes("SaleForbidden"); return _Attributes.SaleForbidden; }
            set { _Attributes.SaleForbidden = SetAttrribute(ref _Attributes.SaleForbidden, value, "SaleForbidden"); }
        }

        /// <summary>Prodej zakázán zděděný z produktových skupin</summary>
        /// <remarks>
        /// <para>(TRUE/FALSE) False - Prodej je povolen.</para>
        /// <para>Atribut indikuje, jestli se do košíku dané zboží vložit nesmí. True - nesmí.</para>
        /// <para>Zakázáno je prodávat zboží  Product s nastaveným atributem SaleForbidden = true  a dále všechno zboží v produktových skupinách Level s atributem SaleForbidden = true.</para>
        /// <para>Atribut SaleForbidden zboží je primárně určen k indikaci "vyprodaného" zboží, ale také může sloužit k "dočasnému" skrytí zboží bez možnosti nákupu. </para>
        /// </remarks>
        public bool InheritedSaleForbidden
        {
            get
            {
                // The result is cached in the nullable `_InheritedSaleForbidden`. Once computed,
                // later reads return it without re-checking `SaleForbidden` or the levels, so a
                // change to either is not seen until the field is set back to null.
                if (_InheritedSaleForbidden == null)
                {
                    // The product's own flag decides first. If it is true, `ProductLevels` is
                    // never enumerated.
                    _InheritedSaleForbidden = SaleForbidden;
                    if (!_InheritedSaleForbidden.Value)
                    {
                        // One forbidding level is enough, and the loop stops at the first one.
                        // Example: own flag false and levels [false, true, false] gives true at
                        // the second level. With no levels, or all of them false, the result stays
                        // false.
                        foreach (Level level in ProductLevels)
                        {
                            if (level.SaleForbidden)
                            {
                                _InheritedSaleForbidden = level.SaleForbidden;
                                break;
                            }
                        }
                    }
                }
                return _InheritedSaleForbidden.Value;
            }
        }

        /// <summary>Víte že</summary>
        /// <remarks><para>(TRUE/FALSE) True - Zboží je označeno jako 'Víte že ?'.</para></remarks>
        [ExchangeAttrs(true)]
        public bool Tip
        {
            get { CheckAttributes("Tip"); return _Attributes.Tip; }
            set { _Attributes.Tip = SetAttrribute(ref _Attributes.Tip, value, "Tip"); }
        }

        /// <summary>Příznak 1</summary>
        /// <remarks><para>(TRUE/FALSE) True - Indikuje stav 'Příznak1'.</para></remarks>
        [ExchangeAttrs(true)]
        public bool Sign1
        {
            get { CheckAttributes("Sign1"); return _Attributes.Sign1; }
            set { _Attributes.Sign1 = SetAttrribute(ref _Attributes.Sign1, value, "Sign1"); }
        }

        /// <summary>Příznak 2</summary>
        /// <remarks><para>(TRUE/FALSE) True - Indikuje stav 'Příznak2'.</para></remarks>
        [ExchangeAttrs(true)]
        public bool Sign2
        {
            get { CheckAttributes("Sign2"); return _Attributes.Sign2; }
            set { _Attributes.Sign2 = SetAttrribute(ref _Attributes.Sign2, value, "Sign2"); }
        }

        /// <summary>Příznak 3</summary>
        /// <remarks><para>(TRUE/FALSE) True - Indikuje stav 'Příznak3'.</para></remarks>
        [ExchangeAttrs(true)]
        public bool Sign3
        {
            get { CheckAttributes("Sign3"); return _Attributes.Sign3; }
            set { _Attributes.Sign3 = SetAttrribute(ref _Attributes.Sign3, value, "Sign3"); }
        }

        /// <summary>UDS</summary>
        /// <remarks>
        /// <para>Jednoznačný identifikátor zboží EAN, který slouží pro internetové zobrazení přes meta tag např. &lt;META NAME="productCode" CONTENT="123456789012"&gt;</para>
        /// </remarks>
        [ExchangeAttrs(true)]
        public string EAN
        {
            get { CheckAttributes("EAN"); return _Attributes.EAN; }
            set
            {
                _Attributes.EAN = SetAttrribute(ref _Attributes.EAN, value, "EAN");
            }
        }

        /// <summary>Katalogové číslo</summary>
        /// <remarks>
        /// <para>Katalogové číslo.</para>
        /// </remarks>
        [ExchangeAttrs(true)]
        public string ProductNo
        {
            get { CheckAttributes("ProductNo"); return _Attributes.ProductNo; }
            set { _Attributes.ProductNo = SetAttrribute(ref _Attributes.ProductNo, value, "ProductNo"); }
        }

        /// <summary>PID základního zboží</summary>
        /// <remarks>
        /// <para>PID základního zboží, na kterém je závislé</para>
        /// </remarks>
        public int IDProductBase
        {
            // `IDProductBase` and the other ID properties below have no public setter. Their
            // `_Attributes` fields are changed by the related-object setters further down, which
            // pass them by ref to `SetProperty`.
            get { CheckAttributes("IDProductBase"); return _Attributes.IDProductBase; }
        }

        /// <summary>PID skladu</summary>
        /// <remarks>
        /// <para>PID skladu</para>
        /// </remarks>
        public int IDStoreroom
        {
            get { CheckAttributes("IDStoreroom"); return _Attributes.IDStoreroom; }
        }

        /// <summary>PID dodavatele</summary>
        /// <remarks>
        /// <para>PID dodavatele, ke kterému je vedle nabízeno dané zboží</para>
        /// </remarks>
        public int IDSupplier
        {
            get { CheckAttributes("IDSupplier"); return _Attributes.IDSupplier; }
        }

        /// <summary>PID výrobce</summary>
        /// <remarks>
        /// <para>PID výrobce, ke kterému je vedle dané zboží</para>
        /// </remarks>
        public int IDManufacturer
        {
            get { CheckAttributes("IDManufacturer"); return _Attributes.IDManufacturer; }
        }

        /// <summary>PID DPH</summary>
        /// <remarks>
        /// <para>PID daně z přidané hodnoty.</para>
        /// </remarks>
        public int IDVATRate
        {
            get { CheckAttributes("IDVATRate"); return _Attributes.IDVATRate; }
            // Private setter. Unlike most setters here it passes no property name to
            // `SetAttrribute`. The `VATRate` setter updates the same field through `SetProperty`.
            private set { _Attributes.IDVATRate = SetAttrribute(ref _Attributes.IDVATRate, value); }
        }

        /// <summary>PID ceníku koncových cen</summary>
        /// <remarks>
        /// <para>PID Ceníku koncových cen - ceník na kterém je koncová cena zboží.</para>
        /// </remarks>
        public int IDEndPriceList
        {
            get { CheckAttributes("IDEndPriceList"); return _Attributes.IDEndPriceList; }
        }

        /// <summary>PID ceniku doporučených cen</summary>
        /// <remarks>
        /// <para>PID Ceníku doporučené ceny - ceník na kterém je doporučená cena zboží.</para>
        /// </remarks>
        public int IDRecommendedPriceList
        {
            get { CheckAttributes("IDRecommendedPriceList"); return _Attributes.IDRecommendedPriceList; }
        }

        /// <summary>PID ceniku nákupních cen</summary>
        /// <remarks>
        /// <para>PID Ceníku nákupní ceny - ceník na kterém je nákupní cena zboží.</para>
        /// </remarks>
        public int IDBuyingPriceList
        {
            get { CheckAttributes("IDBuyingPriceList"); return _Attributes.IDBuyingPriceList; }
        }

        /// <summary>PID měny</summary>
        /// <remarks>
        /// <para>PID měny v jaké jsou vedeny ceny zboží</para>
        /// </remarks>
        public int IDCurrency
        {
            get { CheckAttributes("IDCurrency"); return _Attributes.IDCurrency; }
        }

        /// <summary>Šablona popisu zboží</summary>
        /// <remarks>
        /// <para>PID šablony ke které je zboží vedeno</para>
        /// </remarks>
        public int AGIDTemplateProduct
        {
            get { CheckAttributes("AGIDTemplateProduct"); return _Attributes.AGIDTemplateProduct; }
            // Like `IDVATRate`, this setter passes no property name to `SetAttrribute`.
            set { _Attributes.AGIDTemplateProduct = SetAttrribute(ref _Attributes.AGIDTemplateProduct, value); }
        }

        /// <summary>Komentář</summary>
        public string Comment
        {
            get { CheckAttributes("Comment"); return _Attributes.Comment; }
            set { _Attributes.Comment = SetAttrribute(ref _Attributes.Comment, value, "Comment"); }
        }

        /// <summary>Textový identifikátor</summary>
        public string TextID
        {
            // Stored on `ISObject` rather than in `_Attributes`, so there is no `CheckAttributes`
            // call. The `CatalogueNumber` setter overwrites this same value.
            get { return ISObject.TextID; }
            set { ISObject.TextID = value; }
        }

        /// <summary>Identifikační číslo digitálního obsahu</summary>
        public string IDES2
        {
            get { CheckAttributes("IDES2"); return _Attributes.IDES2; }
            set { _Attributes.IDES2 = SetAttrribute(ref _Attributes.IDES2, value, "IDES2"); }
        }

        /// <summary>EasyShop: xml data</summary>
        public string ESData
        {
            get { CheckAttributes("ESData"); return _Attributes.ESData; }
            set { _Attributes.ESData = SetAttrribute(ref _Attributes.ESData, value, "ESData"); }
        }

        /// <summary>Identifikační číslo</summary>
        /// <remarks>
        /// <para>Jednoznačný identifikátor zboží "kód", který je nastaven při vytvoření.</para>
        /// <para>Při změně se upraví odkazy na obrázky v popisech zboží.</para>
        /// </remarks>
        [ExchangeAttrs(true)]
        public string CatalogueNumber
        {
            // Kept on `ProductBase`, so the first read here triggers the lazy load of
            // `ProductBase`.
            get { return ProductBase.CatalogueNumber; }
            set
            {
                // Order matters: the base number and `TextID` are updated first, and image links
                // are then rewritten only when a previous number exists and differs from the new
                // one. Setting the same number again, or an assignment with no previous number,
                // leaves the descriptions untouched.
                ProductBase.CatalogueNumber = value;
                ISObject.TextID = value;
                //korekce odkazů na obrázky v textu
                if (!String.IsNullOrEmpty(ProductBase.PrevCatalogueNumber) && ProductBase.PrevCatalogueNumber != value) {
                    //protože společná prop. v basetable - pouze vyladit obr. odkazy v textech
                    UpdateImageLinksInDescriptions();
                }
            }
        }

        /// <summary>
        /// Rewrites image references in every language's `Description` and `EnhancedDescription`
        /// from the previous reference ID to the current one, and returns at once when the two IDs
        /// are equal. Example: with `PrevReferID` "abc" and `ReferID` "xyz",
        /// `src="Files/abc_1.jpg"` becomes `src="Files/xyz_1.jpg"`. The trailing underscore in the
        /// pattern keeps an ID from matching a longer one, so "ab" would not touch
        /// `src="Files/abc_1.jpg"`. Null descriptions are skipped.
        /// </summary>
        private void UpdateImageLinksInDescriptions() {
            if (this.PrevReferID == this.ReferID) return;
            String oldRef = "src=\"Files/" + this.PrevReferID + "_";
            String prefix = "src=\"Files/" + this.ReferID + "_";
            for (int i = 0; i < ProductBase.ProductBaseLangAttrs.Count; i++) { 
                ProductBaseLangAttrs origAttrs = ProductBase.ProductBaseLangAttrs[i];
                if (origAttrs.Description != null) origAttrs.Description = origAttrs.Description.Replace(oldRef, prefix);
                if (origAttrs.EnhancedDescription != null) origAttrs.EnhancedDescription = origAttrs.EnhancedDescription.Replace(oldRef, prefix);
            }
        }

        /// <summary>Identifikatorová hodnota - original</summary>
        public virtual string OrigReferID
        {
            get
            {
                // Falls back to `ReferID` when `ProductBase` has no original catalogue number.
                // Otherwise the original number is converted with `ToReferID`, passing
                // `ISObject.IsDraft`.
                if (!String.IsNullOrEmpty(ProductBase.OrigCatalogueNumber)) return ToReferID(ProductBase.OrigCatalogueNumber, ISObject.IsDraft);
                return ReferID;
            }
        }

        /// <summary>Identifikatorová hodnota - previous</summary>
        public virtual string PrevReferID
        {
            get
            {
                // Same fallback as `OrigReferID`, but from the previous catalogue number. When
                // there is none, this equals `ReferID`, and `UpdateImageLinksInDescriptions`
                // returns without changes.
                if (!string.IsNullOrEmpty(ProductBase.PrevCatalogueNumber)) return ToReferID(ProductBase.PrevCatalogueNumber, ISObject.IsDraft);
                return ReferID;
            }
        }

        /// <summary>Typ zboží</summary>
        /// <remarks>
        /// <para>Typ zboží.</para>
        /// </remarks>
        [ExchangeAttrs(true)]
        public short Type
        {
            get { return ProductBase.Type; }
            set { ProductBase.Type = value; }
        }

        /// <summary>
        /// Enum-typed counterpart of `Type`; both delegate to `ProductBase` (`TypeEnum` here,
        /// `Type` there).
        /// </summary>
        public EnumProductType ProductType
        {
            get => ProductBase.TypeEnum;
            set => ProductBase.TypeEnum = value;
        }

        /// <summary>Druh zboží</summary>
        /// <remarks>
        /// <para>Druh zboží pro obecné použití.</para>
        /// </remarks>
        [ExchangeAttrs(true)]
        public short Kind
        {
            get { return ProductBase.Kind; }
            set { ProductBase.Kind = value; }
        }

        /// <summary>
        /// Enum-typed counterpart of `Kind`; both delegate to `ProductBase` (`KindEnum` here,
        /// `Kind` there).
        /// </summary>
        public EnumProductKind ProductKind
        {
            get => ProductBase.KindEnum;
            set => ProductBase.KindEnum = value;
        }

        /// <summary>Délka záruky</summary>
        /// <remarks>
        /// <para>Délka záruky v měsících</para>
        /// </remarks>
        [ExchangeAttrs(true)]
        public double Guarantee
        {
            get { return ProductBase.Guarantee; }
            set { ProductBase.Guarantee = value; }
        }

        /// <summary>Doba dodání</summary>
        /// <remarks>
        /// <para>Doba dodání v dnech</para>
        /// </remarks>
        [ExchangeAttrs(true)]
        public double DeliveryTime
        {
            get { return ProductBase.DeliveryTime; }
            set { ProductBase.DeliveryTime = value; }
        }

        /// <summary>Doba dodání v hodinách</summary>
        /// <remarks>
        /// <para>Doba dodání v hodinách</para>
        /// </remarks>
        public double? DeliveryTimeInHours
        {
            get 
            {
                // `Int32.MinValue` in `DeliveryTime` is the "not set" marker and maps to null
                // here. Any other value is days times 24, so 2 days reads as 48 hours and 0.5 days
                // as 12.
                if (ProductBase.DeliveryTime != (Int32.MinValue))
                {
                    return ProductBase.DeliveryTime * 24;
                }
                return null;
            }
            set 
            {
                // Both null and `Int32.MinValue` store the marker. Other values are divided by 24
                // as doubles, so 36 hours becomes 1.5 days with no rounding.
                if (value == (Int32.MinValue) || !value.HasValue)
                    DeliveryTime = (Int32.MinValue);
                else
                    DeliveryTime = value.Value / 24;
            }
        }


        /// <summary>Množství v balení</summary>
        /// <remarks>
        /// <para>Množství v balení. Např.: led 6 ks v balení.	</para>
        /// </remarks>
        [ExchangeAttrs(true)]
        public double PiecesInPackage
        {
            get { return ProductBase.PiecesInPackage; }
            set { ProductBase.PiecesInPackage = value; }
        }

        /// <summary>Vždy samostatný balík</summary>
        /// <remarks><para>(TRUE/FALSE) True - Zboží se vždy balí samostatně.</para></remarks>
        [ExchangeAttrs(true)]
        public bool AlwaysSeparatePack
        {
            get { return ProductBase.AlwaysSeparatePack; }
            set { ProductBase.AlwaysSeparatePack = value; }
        }

        /// <summary>Datum1</summary>
        /// <remarks><para>Datum1 pro obecné použití.</para></remarks>
        [ExchangeAttrs(true)]
        public DateTime Date1
        {
            get { return ProductBase.Date1; }
            set { ProductBase.Date1 = value; }
        }

        /// <summary>Datum2</summary>
        /// <remarks><para>Datum2 pro obecné použití.</para></remarks>
        [ExchangeAttrs(true)]
        public DateTime Date2
        {
            get { return ProductBase.Date2; }
            set { ProductBase.Date2 = value; }
        }

        /// <summary>Datum3</summary>
        /// <remarks><para>Datum3 pro obecné použití.</para></remarks>
        [ExchangeAttrs(true)]
        public DateTime Date3
        {
            get { return ProductBase.Date3; }
            set { ProductBase.Date3 = value; }
        }

        /// <summary>Číslo1</summary>
        /// <remarks><para>Číslo1 pro obecné použití.</para></remarks>
        [ExchangeAttrs(true)]
        public double Number1
        {
            get { return ProductBase.Number1; }
            set { ProductBase.Number1 = value; }
        }

        /// <summary>Číslo2</summary>
        /// <remarks><para>Číslo2 pro obecné použití.</para></remarks>
        [ExchangeAttrs(true)]
        public double Number2
        {
            get { return ProductBase.Number2; }
            set { ProductBase.Number2 = value; }
        }

        /// <summary>Číslo3</summary>
        /// <remarks><para>Číslo3 pro obecné použití.</para></remarks>
        [ExchangeAttrs(true)]
        public double Number3
        {
            get { return ProductBase.Number3; }
            set { ProductBase.Number3 = value; }
        }

        /// <summary>Číslo4</summary>
        /// <remarks><para>Číslo4 pro obecné použití.</para></remarks>
        [ExchangeAttrs(true)]
        public double Number4
        {
            get { return ProductBase.Number4; }
            set { ProductBase.Number4 = value; }
        }

        /// <summary>Číslo5</summary>
        /// <remarks><para>Číslo5 pro obecné použití.</para></remarks>
        [ExchangeAttrs(true)]
        public double Number5
        {
            get { return ProductBase.Number5; }
            set { ProductBase.Number5 = value; }
        }

        /// <summary>Vše v jednom balení</summary>
        [ExchangeAttrs(true)]
        public bool AllInOnePack
        {
            get { return ProductBase.AllInOnePack; }
            set { ProductBase.AllInOnePack = value; }
        }

        /// <summary>Lokalizovatelné atributy zboží</summary>
        [ExchangeAttrs(true, "ProductBase", "ProductBase")]
        [DataExchangeConfig.AlternativeProperty("ProductBase.ProductBaseLangAttrs")]
        public ProductBaseLangAttrsCollection ProductLangAttrs
        {
            get
            {
                // Same collection that `LanguageAttrs` returns. Setting it replaces
                // `ProductBase`'s collection.
                return ProductBase.ProductBaseLangAttrs;
            }
            set
            {
                ProductBase.ProductBaseLangAttrs = value;
            }
        }

        /// <summary>
        /// Reading `this.ProductBase` in the check triggers its lazy load, which is why the await
        /// can use the `_ProductBase` field directly. If loading yields null, nothing is loaded and
        /// the task simply completes.
        /// </summary>
        public async System.Threading.Tasks.Task LoadProductLangAttrsAsync() {
            if (this.ProductBase != null)
            {
                await _ProductBase.LoadProductBaseLangAttrsAsync();
            } 
        }

        #endregion Vlastnosti -----------------------------------------------------------------------

        #region Vazba na ostatní properties ---------------------------------------------------------

        #region Get ---------------------------------------------------------------------------------

        /// <summary>Popisný objekt </summary>
        /// <remarks>
        /// <para>Popisný objekt obsahující popisné atributy a vztahy</para>
        /// </remarks>
        [ExchangeAttrs(true, "Product")]
        public Supplier Supplier
        {
            get
            {
                // `GetPropertyValue` runs on every read, given the cached `_Supplier` and
                // `IDSupplier`, and its result replaces the cache.
                return _Supplier = (Supplier)GetPropertyValue("Supplier", _Supplier, IDSupplier);
            }
            set
            {
                //pokud je nastaven parametr SpecialProductImport.WriteSupplier = true, neměníme aktuální supplier na jiného než z importu
                SpecialProductImport imp = _BusinessCore.SpecialProductImport;
                // During a special import with `WriteSupplier` set, any change to a different
                // supplier or to null is silently ignored. Example: with import supplier ID 3,
                // setting supplier 4 or null returns here, while setting supplier 3 proceeds.
                if (imp != null && imp.Supplier != null && imp.WriteSupplier && (value == null || value.IDSupplier != imp.Supplier.IDSupplier))
                    return;

                // `SetProperty` receives the ID field by ref and the new ID, or `Int32.MinValue`
                // when value is null, so clearing the supplier also writes the marker into
                // `IDSupplier`.
                _Supplier = (Supplier)SetProperty(_Supplier, value, ref _Attributes.IDSupplier, value != null ? value.IDSupplier : Int32.MinValue, "Supplier");
            }
        }

        /// <summary>Popisný objekt </summary>
        /// <remarks>
        /// <para>Popisný objekt obsahující popisné atributy a vztahy</para>
        /// </remarks>
        [ExchangeAttrs(true, "Product")]
        public VATRate VATRate
        {
            get
            {
                // In XML-feed mode or with object caching enabled, VAT rate objects are shared
                // through `_BusinessCore.Container` under a key built from the ID, e.g.
                // "$VATRATEOBJECT_21" for ID 21. Products with the same rate therefore load it
                // only once.
                if (_BusinessCore.XmlFeedMode || _BusinessCore.ISObjectCachingEnabled)
                {
                    string key = "$VATRATEOBJECT_" + IDVATRate; //mrknem jestli ho nemame v cache
                    // The check uses `ContainsKey`, so a null result stored by an earlier load is
                    // also returned from the cache without another lookup.
                    if (_BusinessCore.Container.ContainsKey(key))
                    {//pokud ano, tak ho pouzijem
                        _VATRate = _BusinessCore.Container[key] as VATRate;
                        return _VATRate;
                    }
                    else
                    {//pokud ne, tak ho nacteme a ulozime do cache
                        _VATRate = (VATRate)GetPropertyValue("VATRate", _VATRate, IDVATRate);
                        _BusinessCore.Container[key] = _VATRate;
                        return _VATRate;
                    }
                }
                else
                {
                    return _VATRate = (VATRate)GetPropertyValue("VATRate", _VATRate, IDVATRate);
                }
            }
            set
            {
                // A null assignment is ignored, so the VAT rate can be replaced but not cleared
                // through this setter.
                if (value != null)
                    _VATRate = (VATRate)SetProperty(_VATRate, value, ref _Attributes.IDVATRate, value != null ? value.IDVATRate : Int32.MinValue, "VATRate");
            }
        }

        public Storeroom Storeroom
        {
            get
            {
                // A storeroom already cached is returned at once, without going through
                // `GetPropertyValue`.
                if (_Storeroom != null)
                    return _Storeroom;
                else
                {
                    // The core's storeroom lookup is used only for positive IDs in server mode,
                    // and only when not exporting for exchange or when in XML-feed mode. Its
                    // result still passes through `GetPropertyValue`, like the other relations.
                    if (IDStoreroom > 0 && _BusinessCore.ServerMode && (!_BusinessCore.ForExchange || _BusinessCore.XmlFeedMode))
                    {
                        _Storeroom = _BusinessCore.GetStoreroom(IDStoreroom);
                    }

                    return _Storeroom = (Storeroom)GetPropertyValue("Storeroom", _Storeroom, IDStoreroom);
                }
            }
            set
            {
                // Uses the partial-data path with the `PRODUCTINSTOREROOMS` part ID, matching the
                // `NotInStore` setter.
                _Storeroom = (Storeroom)SetPartialDataProperty(_Storeroom, value, ref _Attributes.IDStoreroom, value != null ? value.IDStoreroom : Int32.MinValue, (Int16)Modules.PartialDataExchange.PartIDEnum.PRODUCTINSTOREROOMS, "Storeroom");
            }
        }

        public Storeroom AmountForStoreroom { get; set;}

        public ProductBase ProductBase
        {
            get
            {
                // Loaded once and then kept. Many properties above delegate to `ProductBase`, so
                // whichever of them is read first triggers this load.
                if (_ProductBase == null)
                    _ProductBase = (ProductBase)GetPropertyValue("ProductBase", _ProductBase, IDProductBase);
                return _ProductBase;
            }
        }

        /// <summary>
        /// The product's texts by language (those of its ProductBase).
        /// </summary>
        public ProductBaseLangAttrsCollection LanguageAttrs
        {
            get { return ProductBase.ProductBaseLangAttrs; }
        }

        /// <summary>Popisný objekt </summary>
        /// <remarks>
        /// <para>Popisný objekt obsahující popisné atributy a vztahy</para>
        /// </remarks>
        [ExchangeAttrs(true, "Product")]
        public PriceList EndPriceList
        {
            get
            {
                // This and the other two price-list getters re-run `GetPropertyValue` on each read
                // with the cached object and the stored ID. Their setters write the list's
                // `IDPriceList`, or the marker for null, into the matching `_Attributes` field.
                return _EndPriceList = (PriceList)GetPropertyValue("EndPriceList", _EndPriceList, IDEndPriceList);
            }
            set
            {
                _EndPriceList = (PriceList)SetProperty(_EndPriceList, value,
                    ref _Attributes.IDEndPriceList, value != null ? value.IDPriceList : Int32.MinValue, "EndPriceList");
            }
        }

        /// <summary>Popisný objekt </summary>
        /// <remarks>
        /// <para>Popisný objekt obsahující popisné atributy a vztahy</para>
        /// </remarks>
        [ExchangeAttrs(true, "Product")]
        public PriceList BuyingPriceList
        {
            get
            {
                return _BuyingPriceList = (PriceList)GetPropertyValue("BuyingPriceList", _BuyingPriceList, IDBuyingPriceList);
            }
            set
            {
                _BuyingPriceList = (PriceList)SetProperty(_BuyingPriceList, value,
                    ref _Attributes.IDBuyingPriceList, value != null ? value.IDPriceList : Int32.MinValue, "BuyingPriceList");
            }
        }

        /// <summary>Popisný objekt </summary>
        /// <remarks>
        /// <para>Popisný objekt obsahující popisné atributy a vztahy</para>
        /// </remarks>
        [ExchangeAttrs(true, "Product")]
        public PriceList RecommendedPriceList
        {
            get
            {
                return _RecommendedPriceList = (PriceList)GetPropertyValue("RecommendedPriceList", _RecommendedPriceList, IDRecommendedPriceList);
            }
            set
            {
                _RecommendedPriceList = (PriceList)SetProperty(_RecommendedPriceList, value, ref _Attributes.IDRecommendedPriceList, value != null ? value.IDPriceList : Int32.MinValue, "RecommendedPriceList");
            }
        }

        /// <summary>Výrobce</summary>
        [ExchangeAttrs(true, "Product")]
        public Manufacturer Manufacturer  {
            get {
                // Nothing is loaded when `IDManufacturer` is not positive, which includes the
                // `Int32.MinValue` marker. Once a manufacturer is cached, it is returned without
                // further lookups.
                if (_Manufacturer == null && IDManufacturer > 0)
                {
                    // When the core allows it, the shared manufacturer lookup supplies the object
                    // first, and `GetPropertyValue` receives it as the current value.
                    if (_BusinessCore.CanUseManufacturerCache)
                        _Manufacturer = _BusinessCore.GetManufacturer(IDManufacturer);
                    
                    _Manufacturer = (Manufacturer)GetPropertyValue("Manufacturer", _Manufacturer, IDManufacturer);
                }
                return _Manufacturer;
            }
            set {
                CheckAttributes("IDManufacturer");
                // Because `&&` binds tighter than `||`, `saving` is true either when a set
                // manufacturer is cleared or when a non-null value has a different ID.
                bool saving = (_Attributes.IDManufacturer != (Int32.MinValue) && value == null || value != null && _Attributes.IDManufacturer != value.IDManufacturer);
                // Only the first real change records the ID held before it. With ID 5, setting
                // manufacturer 7 stores 5 in `_prevIDManufacturer` and sets
                // `_IsManufacturerChanged`; a later change to 9 keeps 5, because the field is no
                // longer 0.
                if (saving && _prevIDManufacturer == 0 && (_Attributes.IDManufacturer != (Int32.MinValue))) {
                    _prevIDManufacturer = _Attributes.IDManufacturer;
                    _IsManufacturerChanged = true;
                }
                _Manufacturer = (Manufacturer)SetProperty(_Manufacturer, value, ref _Attributes.IDManufacturer, value != null ? value.IDManufacturer : Int32.MinValue, "Manufacturer");
            }
        }

        public ProductAssembly ProductAssembly
        {
            get
            {
                // Keyed by the product's own `IDProduct` rather than by a stored foreign ID, and
                // looked up again on every read.
                return _ProductAssembly = (ProductAssembly)GetPropertyValue("ProductAssembly", _ProductAssembly, IDProduct);
            }
        }

        [ExchangeAttrs(true, "Product")]
        public Currency Currency
        {
            get
            {
                // Like the price lists, the currency is passed through `GetPropertyValue` on each
                // read. The setter writes `IDCurrency`, or the marker for null.
                return _Currency = (Currency)GetPropertyValue("Currency", _Currency, IDCurrency);
            }
            set
            {
                _Currency = (Currency)SetProperty(_Currency, value, ref _Attributes.IDCurrency, value != null ? value.IDCurrency : Int32.MinValue, "Currency");
            }
        }

        /// <summary>Spřažené zboží</summary>
        [ExchangeAttrs(false, "Product")]
        public CoupledProductCollection CoupledProducts
        {
            get
            {
                // Created on first read and cached. Assigning null through the setter makes the
                // next read create a fresh collection bound to this product.
                if (_CoupledProducts == null)
                    _CoupledProducts = new CoupledProductCollectionForProduct(_BusinessCore, "CoupledProducts", this);
                return _CoupledProducts;
            }
            set
            {
                _CoupledProducts = value;
            }
        }
        /// <summary>Kódy v nadřazeném zboží</summary>
        [ExchangeAttrs(false, "Product")]
        public CodeInProductCollection CodeInProductColl
        {
            get
            {
                // Same lazy pattern as `CoupledProducts`.
                if (_CodeInProductColl == null)
                    _CodeInProductColl = new CodeInProductCollectionForProduct(_BusinessCore, "CodeInProductColl", this);
                return _CodeInProductColl;
            }
            set
            {
                _CodeInProductColl = value;
            }
        }

        /// <summary>
        /// Tells whether `Prices` has already been created, without triggering its creation.
        /// </summary>
        internal bool IsPricesFilled { get { return _Prices != null; } }

        /// <summary>Vzniklé koncové ceny</summary>
        [ExchangeAttrs(false, "Product")]
        [DefaultPropertyValue(PropertyName = "MinAmount", Value = 0)]
        [DataExchangeConfig.AlternativeProperty("AllPrices")]
        public PriceCollection Prices
        {
            get
            {
                if (_Prices == null)
                {
                    // This collection has `AmountPriceFilter` turned off, and in `ExchangeAllMode`
                    // it reads from all items with the argument true. `AllPrices` passes false
                    // instead and leaves `AmountPriceFilter` untouched.
                    _Prices = new ProductPriceCollection(_BusinessCore, "ProductPrices", this);
                    (_Prices as ProductPriceCollection).AmountPriceFilter = false;
                    if (_BusinessCore.ExchangeAllMode)
                        (_Prices as ProductPriceCollection).ReadFromAllItems(true);
                }
                return _Prices;
            }
            internal set
            {
                _Prices = value;
            }
        }

        /// <summary>Vzniklé koncové ceny (i nepublikované, verze, skryté)</summary>
        [ExchangeAttrs(false, "Product")]
        [DataExchangeConfig.AlternativeProperty("Prices")]
        public PriceCollection AllPrices
        {
            get
            {
                if (_AllPrices == null)
                {
                    _AllPrices = new ProductPriceCollection(_BusinessCore, "AllProductPrices", this);
                    if (_BusinessCore.ExchangeAllMode)
                        (_AllPrices as ProductPriceCollection).ReadFromAllItems(false);
                }
                return _AllPrices;
            }
            set
            {
                _AllPrices = value;
            }
        }

        /// <summary>
        /// Tells whether `AmountEndPrices` has been built, without building it.
        /// </summary>
        public bool AmountEndPricesFilled { get { return _AmountEndPrices != null; } }

        /// <summary>Prodejní ceny se slevou pro menší objem</summary>
        [ExchangeAttrs(false, "Product")]
        public PriceCollection AmountEndPrices
        {
            get
            {
                if (_AmountEndPrices == null)
                {
                    ProductPriceCollection coll = new ProductPriceCollection(_BusinessCore, "AmountPriceProductPrices", this);
                    // Falls back to the core's import end price list when the product's end price
                    // list is the `Int32.MinValue` marker, so the collection gets a concrete
                    // price-list ID. Rows are ordered by the `MinAmount` constraint.
                    int idPriceList = IDEndPriceList;
                    if (IDEndPriceList == Int32.MinValue) idPriceList = _BusinessCore.ImportEndPriceList.IDPriceList;
                    coll.IDPriceList = idPriceList;
                    coll.AmountPriceFilter = true;
                    coll.DynamicSql.Ordering.Add(new DynSql.Ordering(_BusinessCore.Config.GetConstraint("MinAmount")));
                    _AmountEndPrices = coll;
                }
                return _AmountEndPrices;
            }
            set
            {
                _AmountEndPrices = value;
            }
        }

        /// <summary>Prodejní ceny se slevou pro menší objem</summary>
        [ExchangeAttrs(false, "Product")]
        public PriceCollection AllAmountPrices
        {
            get
            {
                if (_AllAmountPrices == null)
                {
                    // Same setup as `AmountEndPrices`, including the collection name and the
                    // `MinAmount` ordering, but `IDPriceList` is not set here.
                    ProductPriceCollection coll = new ProductPriceCollection(_BusinessCore, "AmountPriceProductPrices", this);
                    coll.AmountPriceFilter = true;
                    coll.DynamicSql.Ordering.Add(new DynSql.Ordering(_BusinessCore.Config.GetConstraint("MinAmount")));
                    _AllAmountPrices = coll;
                }
                return _AllAmountPrices;
            }
            set
            {
                _AllAmountPrices = value;
            }
        }

        /// <summary>Slevy / Zkazy</summary>
        [ExchangeAttrs(false, "Product")]
        public ProductInDiscountCollection ProductInDiscounts
        {
            get
            {
                // Created on first read. The action-discount and extra-pay members below all read
                // and change this one collection.
                if (_ProductInDiscounts == null)
                    _ProductInDiscounts = new ProductInDiscountCollection(_BusinessCore, "ProductInDiscounts", this);
                return _ProductInDiscounts;
            }
            set
            {
                _ProductInDiscounts = value;
            }
        }

        /// <summary>
        /// Tells whether `ProductInDiscounts` has been created, without creating it.
        /// </summary>
        public bool ProductInDiscountsFilled { get { return _ProductInDiscounts != null; } }

        /// <summary>Akční sleva</summary>
        public Discount ActionDiscount
        {
            get
            {
                // Looked up from `ProductInDiscounts` and cached. A null result is not cached, so
                // `FindActionDiscount` runs again on each read until a discount exists.
                if (_ActionDiscount == null)
                {
                    _ActionDiscount = ProductInDiscounts.FindActionDiscount();
                }
                return _ActionDiscount;
            }
        }

        /// <summary>Akční sleva</summary>
        public double ActionDiscountValue
        {
            get
            {
                // Returns `Int32.MinValue` when the product has no action discount.
                if (ActionDiscount != null)
                    return _ActionDiscount.Value;
                else
                    return Int32.MinValue;
            }
            set
            {
                // `Int32.MinValue` skips the range check. Every other value must lie in 0 to 100
                // inclusive, so 100 passes while 100.5 or -1 throws.
                if (value > Int32.MinValue && (value > 100.0 || value < 0) )
                    throw new Quaretix.InShop.Misc.Exceptions.EInvalidDiscountValue(String.Format("{0} is not valid discount. Action discount value must be in interval 0 - 100 %.", value));

                // A new action discount is added only for a real value. Assigning `Int32.MinValue`
                // when a discount exists writes the marker into its `Value` rather than removing
                // it.
                if (ActionDiscount == null && value != int.MinValue)
                    _ActionDiscount = AddActionDiscount();
                if (_ActionDiscount != null)
                    _ActionDiscount.Value = value;
            }
        }


        
        /// <summary>Příplatek za autora</summary>
        internal Discount AuthorExtraPay
        {
            get
            {
                // Returns the first `EXTRAPAY_2` discount in list order; any later ones of the
                // same type are not seen here.
                for (int i = 0; i < ProductInDiscounts.Count; i++)
                {
                    if (ProductInDiscounts[i].Discount.DiscountType == ((int)EnumDiscountType.EXTRAPAY_2))
                    {
                        return ProductInDiscounts[i].Discount;
                    }
                }
                return null;
            }
            set
            {
                SetExtraPay(value, EnumDiscountType.EXTRAPAY_2);
            }
        }

        /// <summary>Příplatek za autora</summary>
        public double AuthorExtraPayValue
        {
            get
            {
                // Stored values are negative, so a stored -50 reads as 50. No extra pay reads as
                // `Int32.MinValue`.
                return AuthorExtraPay != null ? -AuthorExtraPay.Value : Int32.MinValue;
            }
            set
            {
                if (value == Int32.MinValue)
                {//null value
                    // `Int32.MinValue` clears every `EXTRAPAY_2` entry, absolute or not. The loop
                    // runs backwards so that `RemoveAt` does not shift entries still to be
                    // checked.
                    for (int i = ProductInDiscounts.Count - 1; i >= 0; i--)
                    {
                        if (ProductInDiscounts[i].Discount.DiscountType == ((int)EnumDiscountType.EXTRAPAY_2))
                        {
                            ProductInDiscounts.RemoveAt(i);
                        }
                    }
                }
                else
                {
                    //nechceme znovu nastavovat tu samou slevu
                    bool canChange = true;
                    // When the current extra pay already holds the negated value, nothing is
                    // added. The else branch then removes the other absolute `EXTRAPAY_2` entries
                    // whose value differs and keeps those that match.
                    if (AuthorExtraPay != null && AuthorExtraPay.Value == -value) canChange = false;

                    if (canChange) {
                        // An existing discount of this type and value is reused; otherwise a new
                        // absolute customer discount is created and saved first. Example: setting
                        // 50 looks for `Value` -50 and, if there is none, saves one with `TextID`
                        // "Příplatek 50".
                        Discount actualDiscount = FindDiscountByValue(((int)EnumDiscountType.EXTRAPAY_2), -value);
                        if (actualDiscount == null)
                        {
                            actualDiscount = _BusinessCore.CreateDiscount();
                            actualDiscount.DiscountType = ((int)EnumDiscountType.EXTRAPAY_2);
                            actualDiscount.Value = -value;
                            actualDiscount.TextID = "Příplatek " + value;
                            actualDiscount.IsAbsolute = true;
                            actualDiscount.CustomerDiscount = true;
                            actualDiscount.Save();
                        }
                        // The recursive call takes only the `Int32.MinValue` branch. It clears all
                        // current `EXTRAPAY_2` entries before the chosen discount is added, so the
                        // new one is not removed by that pass.
                        AuthorExtraPayValue = Int32.MinValue;
                        AddDiscount(actualDiscount);
                    }
                    else {
                        removeDiscountsOfTypeExceptValue(EnumDiscountType.EXTRAPAY_2, -value);
                    }
                }
            }
        }


        /// <summary>Příplatek za autora</summary>
        public double AuthorExtraPayValueWithVat
        {
            get
            {
                // Same as `AuthorExtraPayValue`, but read from `ValueWithVat`.
                return AuthorExtraPay != null ? -AuthorExtraPay.ValueWithVat : Int32.MinValue;
            }
            set
            {
                if (value == Int32.MinValue)
                {//null value
                    for (int i = ProductInDiscounts.Count - 1; i >= 0; i--)
                    {
                        if (ProductInDiscounts[i].Discount.DiscountType == ((int)EnumDiscountType.EXTRAPAY_2))
                        {
                            ProductInDiscounts.RemoveAt(i);
                        }
                    }
                }
                else
                {
                    //nechceme znovu nastavovat tu samou slevu
                    bool canChange = true;
                    // Mirrors the `AuthorExtraPayValue` setter step for step, comparing and
                    // storing `ValueWithVat` instead of `Value`. The created discount's `TextID`
                    // is still built from the given value.
                    if (AuthorExtraPay != null && AuthorExtraPay.ValueWithVat == -value) canChange = false;

                    if (canChange)
                    {
                        Discount actualDiscount = FindDiscountByValueWithVat(((int)EnumDiscountType.EXTRAPAY_2), -value);
                        if (actualDiscount == null)
                        {
                            actualDiscount = _BusinessCore.CreateDiscount();
                            actualDiscount.DiscountType = ((int)EnumDiscountType.EXTRAPAY_2);
                            actualDiscount.ValueWithVat = -value;
                            actualDiscount.TextID = "Příplatek " + value;
                            actualDiscount.IsAbsolute = true;
                            actualDiscount.CustomerDiscount = true;
                            actualDiscount.Save();
                        }
                        // Clears all `EXTRAPAY_2` entries through this property's own
                        // `Int32.MinValue` branch before adding, as `AuthorExtraPayValue` does.
                        AuthorExtraPayValueWithVat = Int32.MinValue;
                        AddDiscount(actualDiscount);
                    }
                    else
                    {
                        removeDiscountsOfTypeExceptValueWithVat(EnumDiscountType.EXTRAPAY_2, -value);
                    }
                }
            }
        }


        /// <summary>Příplatek za zúčtování</summary>
        internal Discount SettlingExtraPay
        {
            get
            {
                // Returns the first `EXTRAPAY_1` discount in list order, or null.
                for (int i = 0; i < ProductInDiscounts.Count; i++)
                {
                    if (ProductInDiscounts[i].Discount.DiscountType == ((int)EnumDiscountType.EXTRAPAY_1))
                    {
                        return ProductInDiscounts[i].Discount;
                    }
                }
                return null;
            }
            set
            {
                SetExtraPay(value, EnumDiscountType.EXTRAPAY_1);
            }
        }

        public double SettlingMultiplier {
            get {
                // Defaults to 1 until a multiplier is set. The stored value is not rounded; only
                // its use in `SettlingExtraPayCode` is.
                if (_insertedSettlingMultiplier != null) return _insertedSettlingMultiplier.Value;
                return 1;
            }
            set {
                _insertedSettlingMultiplier = value;
                // Setting the multiplier re-applies the last settlement code, so code and
                // multiplier can be set in either order and the discount follows the latest pair.
                if (!string.IsNullOrEmpty(_insertedSettlingCode)) {
                    SettlingExtraPayCode = _insertedSettlingCode;
                }
            }
        }

        public string SettlingExtraPayCode {
            get {
                // The current code is the `TextID` of the first `EXTRAPAY_1` discount, which may
                // include a multiplier suffix added by the setter.
                Discount extraPay = SettlingExtraPay;
                if (extraPay != null) return extraPay.TextID;
                return null;
            }
            set {                
                // The raw code is remembered before any suffix is added, so the
                // `SettlingMultiplier` setter can re-run this setter with it.
                _insertedSettlingCode = value;
                Discount extraPay = SettlingExtraPay;
                string settlingCode = value;
                double multiplier = 1;
                // The multiplier is rounded to four places; for example, 2.123456 becomes 2.1235.
                if (_insertedSettlingMultiplier != null) multiplier = Math.Round(_insertedSettlingMultiplier.Value, 4);

                // An empty code, or a multiplier that rounds to 0, goes to the else branch and
                // only removes the current settlement extra pay.
                if (!string.IsNullOrEmpty(settlingCode) && multiplier != 0) {
                    if (_insertedSettlingMultiplier != null) {
                        string mulLabel = string.Empty;
                        // A multiplier of 1 leaves the code as given. Any other value appends "_x"
                        // and the formatted multiplier, so code "A" with 1.5 becomes "A_x1.5". The
                        // format drops trailing zeros and uses the current culture's decimal
                        // separator.
                        if (multiplier != 1) {
                            //násobitel různý od 1 se připojí ke kódu
                            mulLabel = multiplier.ToString("###0.####");
                            settlingCode = settlingCode + "_x" + mulLabel;
                        }
                    }
                    // Nothing changes when the existing discount already carries this exact code.
                    if (extraPay == null || extraPay.TextID != settlingCode) {
                        //když máme existující settling vykopem ji
                        if (extraPay != null) {
                            int i = ProductInDiscounts.FindDiscount(extraPay);
                            ProductInDiscounts.RemoveAt(i);
                        }
                        //zkusim pripadne konvertovat old value a novou
                        double amount = Int32.MinValue;
                        double valueWithVat = Int32.MinValue;
                        //get existing values
                        if (extraPay != null) {
                            // The removed discount is still read through the local variable. Its
                            // amounts are scaled by the multiplier, while the `Int32.MinValue`
                            // marker stays unscaled: `Value` -40 with multiplier 1.5 gives -60.
                            // With no previous extra pay, both amounts stay at the marker.
                            amount = extraPay.Value == Int32.MinValue ? Int32.MinValue : extraPay.Value * multiplier;
                            valueWithVat = extraPay.ValueWithVat == Int32.MinValue ? Int32.MinValue : extraPay.ValueWithVat * multiplier;
                        }
                        //try to find new discount with same values
                        Discount extraPayForSett = FindOrCreateExtraPayDiscountByCode(EnumDiscountType.EXTRAPAY_1, settlingCode, amount, valueWithVat, true);
                        // The discount found or created by code is added only when the lookup
                        // returns one.
                        if (extraPayForSett != null) AddDiscount(extraPayForSett);
                    }
                }
                else 
                {
                    //musim hodit out stavajici
                    if (extraPay != null)
                    {
                        int i = ProductInDiscounts.FindDiscount(extraPay);
                        ProductInDiscounts.RemoveAt(i);
                    }
                }
                
            }
        }

        /// <summary>Příplatek za zúčtování</summary>
        public double SettlingExtraPayValue
        {
            get { 
                // The getter negates the stored value, so a stored -50 reads as 50.
                // AuthorExtraPayValue negates the stored value in the same way.
                return SettlingExtraPay != null? -SettlingExtraPay.Value : Int32.MinValue; 
            }
            set
            {
                // `Int32.MinValue` removes every `EXTRAPAY_1` entry, iterating backwards so that
                // `RemoveAt` skips none.
                if (value == Int32.MinValue)
                {//null value
                    for (int i = ProductInDiscounts.Count - 1; i >= 0; i--)
                    {
                        if (ProductInDiscounts[i].Discount.DiscountType == ((int)EnumDiscountType.EXTRAPAY_1))
                        {
                            ProductInDiscounts.RemoveAt(i);
                        }
                    }
                }
                else
                {
                    //nechceme znovu nastavovat tu samou slevu
                    bool canChange = true;
                    // Same flow as `AuthorExtraPayValue`, but for `EXTRAPAY_1`. An unchanged value
                    // only prunes the other absolute entries that differ. Otherwise a discount
                    // with `Value` -value is reused or created and saved, all current `EXTRAPAY_1`
                    // entries are cleared, and it is added. This setter does not touch the stored
                    // settlement code, so a later `SettlingMultiplier` assignment re-applies that
                    // earlier code.
                    if (SettlingExtraPay != null && SettlingExtraPay.Value == -value) canChange = false;

                    if (canChange) {
                        Discount actualDiscount = FindDiscountByValue(((int)EnumDiscountType.EXTRAPAY_1), -value);
                        if (actualDiscount == null) {
                            actualDiscount = _BusinessCore.CreateDiscount();
                            actualDiscount.DiscountType = ((int)EnumDiscountType.EXTRAPAY_1);
                            actualDiscount.Value = -value;
                            actualDiscount.TextID = "Příplatek " + value;
                            actualDiscount.IsAbsolute = true;
                            actualDiscount.CustomerDiscount = true;
                            actualDiscount.Save();
                        }
                        SettlingExtraPayValue = Int32.MinValue;
                        AddDiscount(actualDiscount);
                    }
                    else {
                        removeDiscountsOfTypeExceptValue(EnumDiscountType.EXTRAPAY_1, -value);
                    }
                }
            }
        }

        /// <summary>
        /// Removes absolute discounts of the given type whose `Value` differs from `exceptValue`,
        /// walking backwards so removals do not shift unchecked entries. Non-absolute entries of
        /// that type are kept. Example: with absolute `EXTRAPAY_1` values -50, -30 and -50 and
        /// `exceptValue` -50, only the -30 entry is removed.
        /// </summary>
        private void removeDiscountsOfTypeExceptValue(EnumDiscountType discType, double exceptValue) {
            for (int i = ProductInDiscounts.Count - 1; i >= 0; i--)
            {
                if (ProductInDiscounts[i].Discount.IsAbsolute && ProductInDiscounts[i].Discount.DiscountType == (int)discType &&
                    ProductInDiscounts[i].Discount.Value != exceptValue)
                {
                    ProductInDiscounts.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Same as `removeDiscountsOfTypeExceptValue`, but compares `ValueWithVat`; it serves the
        /// VAT-inclusive author extra-pay setter.
        /// </summary>
        private void removeDiscountsOfTypeExceptValueWithVat(EnumDiscountType discType, double exceptValue)
        {
            for (int i = ProductInDiscounts.Count - 1; i >= 0; i--)
            {
                if (ProductInDiscounts[i].Discount.IsAbsolute && ProductInDiscounts[i].Discount.DiscountType == (int)discType &&
                    ProductInDiscounts[i].Discount.ValueWithVat != exceptValue)
                {
                    ProductInDiscounts.RemoveAt(i);
                }
            }
        }

        #endregion Get ------------------------------------------------------------------------------

        #region Set ---------------------------------------------------------------------------------

        #endregion Set ------------------------------------------------------------------------------

        #endregion Vazba na ostatní properties ------------------------------------------------------    
    }
}
