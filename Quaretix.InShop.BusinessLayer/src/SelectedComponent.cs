/*
 * Represents one component chosen for a product and computes its price through a lazily built
 * PricesForComponent. That price object calls back into OnGetPriceCollection, which fetches rows
 * from a query shared through the parent SelectedComponentCollection and cached per currency, so
 * sibling components reuse one query. RecalculatePrice copies the computed values into the
 * inherited part-price fields, reloads applied discounts and writes the values to the shared
 * cache. Discount collections are also lazy and, under a SelectedComponentCollection, are fed from
 * its shared sub-queries. Property lookups that come back empty here fall back to the underlying
 * product.
 */
using System;
using System.Web;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Modules.PriceModule;
using Quaretix.InShop.Misc;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer
{
    public class SelectedComponent : SelectedProductPart, ICompItemForPriceCalc, ISubItemForPriceCalc
    {
        /// <summary>
        /// Returned by the Attributes override, so base-class key handling and IDSelectedItem both
        /// live in this instance.
        /// </summary>
        private SelectedComponentAttributes _Attributes = new SelectedComponentAttributes();
        private ComponentOfProduct _ComponentOfProduct = null;

        protected override Quaretix.InShop.MicroCore.BaseAttributes Attributes
        {
            get
            {
                return _Attributes;
            }
        }

        public ComponentOfProduct ComponentOfProduct
        {
            get
            {
                return _ComponentOfProduct;
            }
        }

        private PricesForComponent _ComponentPrices = null;
        private IItemForPriceCalc _SelectedProduct = null;
        private ComponentGroupForProduct _ComponentGroupForProduct = null;
        /// <summary>
        /// Price query obtained from the parent collection and the currency it was built for;
        /// OnGetPriceCollection reuses it until the currency changes.
        /// </summary>
        private SubQueryPageCollection queryColl = null;
        private Currency queryCurrency = null;
        private ComponentOfProductInDiscountCollection _ComponentOfProductInDiscountCollection = null;

        public IItemForPriceCalc SelectedProduct
        {
            get
            {
                return _SelectedProduct;
            }
            internal set
            {
                _SelectedProduct = value;
            }
        }

        public string ComponentGroupName
        {
            get
            {
                // Yields the group name only when a group is attached and its ComponentGroup has
                // language attributes loaded; otherwise null.
                if(ComponentGroupForProduct != null)
                    if(ComponentGroupForProduct.ComponentGroup.SelectedLangAttrs != null)
                        return ComponentGroupForProduct.ComponentGroup.Name;
                return null;
            }
        }

        public ComponentGroupForProduct ComponentGroupForProduct
        {
            get
            {
                return _ComponentGroupForProduct;
            }
            internal set
            {
                _ComponentGroupForProduct = value;
            }
        }

        private ProductDiscountCollection _ProductInDiscountCollection = null;

        /// <summary>
        /// Builds a component from a product component definition. Count treats int.MinValue as no
        /// value: the component's Amount is taken first, then the group's DefaultAmount, then 1.
        /// For example, Amount unset and a group with DefaultAmount 2 gives Count 2; Amount unset
        /// and no group gives 1.
        /// </summary>
        public SelectedComponent(BusinessCore inBusinessCore, ComponentOfProduct inComponentOfProduct, int ID, ComponentGroupForProduct inComponentGroup) : base(inBusinessCore)
        {
            _ComponentOfProduct = inComponentOfProduct;
            Count = _ComponentOfProduct.Amount;
            if(Count == int.MinValue)
                if(inComponentGroup != null) 
                    Count = inComponentGroup.DefaultAmount;
            if(Count == int.MinValue) 
                Count = 1;
        
            _ComponentGroupForProduct = inComponentGroup;
            _Product = _ComponentOfProduct.Product;

            // The key is the caller-supplied ID, not the ComponentOfProduct key used by the data
            // constructor.
            Attributes.SetPrimaryKey(ID);
        }

        /// <summary>
        /// Builds a component from a loaded row set, where PropertyName names its table and nested
        /// tables are found by prefixed names such as P.ComponentOfProduct for prefix P. Throws
        /// ERecodSetDataMissing when its own table or the ComponentGroupForProduct table is absent.
        /// </summary>
        public SelectedComponent(BusinessCore inBusinessCore, ObjectData Data, string PropertyName) : base(inBusinessCore)
        {
            _SaveState = EnumSaveState.UNREAD;
            BusinessConfig.MappedTable pTable;

            string FilterFor = string.Empty;
            pTable = Data.FindTable(PropertyName);
            if(pTable != null)
            {
                _Prefix = pTable.Prefix;
                _ObjectDataID = PropertyName;
                _ObjectData = Data;
                if(_Prefix != string.Empty) FilterFor = _Prefix + ".";

                _Attributes.IDSelectedItem = Convert.ToInt32(GetConstraintValue(_BusinessCore.Config.GetConstraint("RowNumber")));

                FilterFor = FilterFor + "ComponentOfProduct";
                pTable = Data.FindTable(FilterFor);
                if(pTable != null)
                {
                    _ComponentOfProduct = new ComponentOfProduct(inBusinessCore, _ObjectData, FilterFor);
                    // The primary key and product come from the ComponentOfProduct row; if that
                    // table is missing, neither is set here.
                    Attributes.SetPrimaryKey(_ComponentOfProduct.PrimaryKey);
                    _Product = _ComponentOfProduct.Product;
                }

                if(_Prefix != string.Empty) FilterFor = _Prefix + ".";
                FilterFor = FilterFor + "ComponentGroupForProduct";
                pTable = Data.FindTable(FilterFor);
                if(pTable != null)
                {
                    // Any exception while building the group or re-reading the component key is
                    // caught and discarded, so construction still succeeds with the state set
                    // before this point.
                    try
                    {
                        _ComponentGroupForProduct = new ComponentGroupForProduct(inBusinessCore, _ObjectData, FilterFor);
                        Attributes.SetPrimaryKey(_ComponentOfProduct.PrimaryKey);
                        _Product = _ComponentOfProduct.Product;
                    }
                    catch(Exception) 
                    {                        
                    }                    
                }
                else 
                    throw new ERecodSetDataMissing("Product data missing");
            }
            else 
                throw new ERecodSetDataMissing("SelectedProduct data missing");
        }

        public SelectedComponent(BusinessCore inBusinessCore) : base(inBusinessCore)
        {
        }

        /// <summary>
        /// Created on first access and subscribed to OnGetPriceCollection once, so the price
        /// calculator pulls its price rows through this component.
        /// </summary>
        public PricesForComponent ComponentPrices
        {
            get
            {
                if(_ComponentPrices == null)
                {
                    _ComponentPrices = new PricesForComponent(_BusinessCore, this);
                    _ComponentPrices.OnGetPriceCollection += OnGetPriceCollection;
                }
                return _ComponentPrices;
            }
        }

        /// <summary>
        /// Fills priceCollection with this component's price rows; when the parent is not a
        /// SelectedComponentCollection it is left as passed in.
        /// </summary>
        public void OnGetPriceCollection(ref PriceBasicCollection priceCollection, Currency inCurrency)
        {
            if(ParentCollection is SelectedComponentCollection)
            {
                // The query is cached per component after the first call. A later call with a
                // different currency loads the query again.
                if(queryColl == null || queryCurrency != inCurrency)
                {
                    // True when the owning product's selected components contain this product ID;
                    // GetPrices then may return the collection-wide cached query instead of
                    // building a new one.
                    bool SelCompatible = ((ParentCollection.ParentObject as SelectedProduct).SelectedComponents.FindByIDProduct(IDProduct) != null);

                    queryColl = (ParentCollection as SelectedComponentCollection).GetPrices(inCurrency, SelCompatible);
                    queryCurrency = inCurrency;
                }
                // Two-level queries are keyed by the owning product's index and this component's
                // index; plain ones by this component's index in the intIDProduct column.
                if(queryColl is SubQueryPageCollection2Ord)
                    priceCollection = (PriceBasicCollection) (queryColl as SubQueryPageCollection2Ord).FindValuesByID(ParentCollection.ParentObject.CollectionIndex, CollectionIndex, "intIDProduct", this);
                else
                    priceCollection = (PriceBasicCollection) queryColl.FindValuesByID(CollectionIndex, "intIDProduct");
            }
        }

        /// <summary>
        /// Declared without override, so it hides the base property: the per-part price is
        /// multiplied by Count only when accessed through a SelectedComponent reference. Example:
        /// base 12.5 and Count 4 give 50.0.
        /// </summary>
        public double PartPriceForRequiredAmountWithVat
        {
            get
            {
                return base.PartPriceForRequiredAmountWithVat * Count;
            }
        }

        public double PartPriceForRequiredAmount
        {
            get
            {
                return base.PartPriceForRequiredAmount * Count;
            }
        }

        /// <summary>
        /// Lazy; under a SelectedComponentCollection it reads its rows from the collection's shared
        /// discount sub-query at this component's index instead of querying on its own.
        /// </summary>
        public ComponentOfProductInDiscountCollection ComponentOfProductInDiscountCollection
        {
            get
            {
                if (_ComponentOfProductInDiscountCollection == null)
                {
                    _ComponentOfProductInDiscountCollection = new ComponentOfProductInDiscountCollection(_BusinessCore, "ComponentsOfProductInDiscount", this.ComponentOfProduct);
                    if (ParentCollection is SelectedComponentCollection)
                    {
                        _ComponentOfProductInDiscountCollection.ParentSubQueryCollection = (ParentCollection as SelectedComponentCollection).GetComponentsOfProductInDiscount();
                        _ComponentOfProductInDiscountCollection.ParentSubQueryItemIndex = this.CollectionIndex;
                    }
                }
                return _ComponentOfProductInDiscountCollection;
            }
        }

        public ProductDiscountCollection ProductInDiscountCollection
        {
            get
            {
                if (_ProductInDiscountCollection == null)
                {
                    _ProductInDiscountCollection = new ProductDiscountCollection(_BusinessCore, "ProductDiscounts", this.ComponentOfProduct);
                    if (ParentCollection is SelectedComponentCollection)
                    {
                        _ProductInDiscountCollection.ParentSubQueryCollection = (ParentCollection as SelectedComponentCollection).GetProductsInDiscount();
                        // Item index stays 0 here, unlike the component discount collection, which
                        // uses this component's CollectionIndex.
                        _ProductInDiscountCollection.ParentSubQueryItemIndex = 0;
                    }
                }
                return _ProductInDiscountCollection;
            }

        }
        public CalcLog CalcLog { get;set; }
        /// <summary>
        /// Set once a calculation has run with a log attached, so an attached CalcLog forces only
        /// one logged recalculation.
        /// </summary>
        bool _calculationLogged = false;

        public void RecalculateCompPrice(double cartAmount)
        {
            RecalculatePrice(false, cartAmount);
        }

        /// <param name="SupportedCache">if cache is allowed or not</param>
        /// <param name="cartAmount">a value in cart - has to be send as here, it is impossible to access cart from calc classes</param>
        public override void RecalculatePrice(bool SupportedCache, double cartAmount)
        {
            // LoadPricesFromCache returns false, so the first operand is always true and prices
            // are computed on every call that passes IsRecalculatingRequired, whatever
            // UseDefaultProps and SupportedCache return.
            if (IsRecalculatingRequired())
            {
                if ((!(UseDefaultProps() && LoadPricesFromCache() && SupportedCache))
                    || (CalcLog != null && !_calculationLogged))
                {
                    // The log is handed over on every calculation, but logging is switched on and
                    // the prefix added only when a log exists; the prefix is removed again after
                    // the values are copied.
                    this.ComponentPrices.CalcLog = CalcLog;
                    if (CalcLog != null)
                    {
                        this.ComponentPrices.LoggingEnabled = true;
                        CalcLog.AddPrefix("Selected Component");
                        this._calculationLogged = true;
                    }

                    // Calculates in the active currency and VAT country for the current Count,
                    // then copies amount, part, unit and catalogue prices, each without and with
                    // VAT, into the inherited part-price fields.
                    ComponentPrices.CalcPrice(_BusinessCore.PriceModule.ActiveCurrency, _BusinessCore.PriceModule.ActiveVatCountry, Count);
                    _PartPriceValues.AmountPartBasePrice = ComponentPrices.AmountPartBasePrice.Value;
                    _PartPriceValues.AmountPartBasePriceWithVat = ComponentPrices.AmountPartBasePrice.ValueWithVat;
                    _PartPriceValues.PartBasePrice = ComponentPrices.PartBasePrice.Value;
                    _PartPriceValues.PartBasePriceWithVat = ComponentPrices.PartBasePrice.ValueWithVat;
                    _PartPriceValues.UnitPartBasePrice = ComponentPrices.UnitPartBasePrice.Value;
                    _PartPriceValues.UnitPartBasePriceWithVat = ComponentPrices.UnitPartBasePrice.ValueWithVat;
                    _PartPriceValues.CataloguePrice = ComponentPrices.CatPrice.Value;
                    _PartPriceValues.CataloguePriceWithVat = ComponentPrices.CatPrice.ValueWithVat;
                    _PartPriceValues.PriceValidTo = ComponentPrices.PriceValidTo;
                    // The applied discount collection is created once and reloaded from the
                    // calculator's discounts on each calculation.
                    if (_AppliedDiscounts == null)
                        _AppliedDiscounts = new AppliedDiscountCollection(_BusinessCore, "AppliedDiscounts", this);
                    _AppliedDiscounts.LoadDiscounts(ComponentPrices.CalcDiscounts);
                    ExtraPay = ComponentPrices.GetExtraPay();
                    SavePricesToCache(_PartPriceValues);
                    if (CalcLog != null)
                        CalcLog.RemovePrefix();
                }
                _PricesLoaded = true;
            }
        }

        /// <summary>
        /// Stores the part prices under a key per active currency, with the ComponentOfProduct key
        /// as entry and the user's account ID as scope, expiring 20 minutes from now. For currency
        /// ID 3 the key is $$__COMPONENTPRICEVALUES_&amp;_CURR_&amp;_3.
        /// </summary>
        private void SavePricesToCache(SelectedProductPart.PartPriceValues Data)
        {
            string key = "COMPONENTPRICEVALUES";

            key = string.Format("$$__{0}_&_CURR_&_{1}", key, _BusinessCore.PriceModule.ActiveCurrency.IDCurrency);
            _BusinessCore.Cache.Add(key, ComponentOfProduct.PrimaryKey.ToString(), Data, _BusinessCore.UserSession.IDAccount, 0, 0, 0, 0, 3, DateTime.Now.AddMinutes(20));
        }

        /// <summary>
        /// Returns false, so no cached prices are ever loaded.
        /// </summary>
        private bool LoadPricesFromCache()
        {
            return false;
        }

        private ComponentDiscountCollection _ComponentDiscounts = null;
        /// <summary>
        /// Filled by hand once on first access: the discounts of this component's discount rows,
        /// plus the product's own discounts when the component supports the COMPONENTPRODUCT apply
        /// way. Later changes to those sources are not reflected.
        /// </summary>
        public ComponentDiscountCollection ComponentDiscounts
        {
            get
            {
                if (_ComponentDiscounts == null)
                {
                    _ComponentDiscounts = new ComponentDiscountCollection(_BusinessCore, "ComponentDiscounts", this);
                    _ComponentDiscounts.ManuallyFilled = true;
                    _ComponentDiscounts.Clear();
                    for (int i = 0; i < this.ComponentOfProductInDiscountCollection.Count; i++)
                        _ComponentDiscounts.Add(this.ComponentOfProductInDiscountCollection[i].Discount);

                    if (_ComponentOfProduct.SupportDiscount(EnumComponentDiscountApplyWay.COMPONENTPRODUCT))
                    {
                        for (int i = 0; i < this.Product.ProductInDiscounts.Count; i++)
                        {
                            _ComponentDiscounts.Add(this.Product.ProductInDiscounts[i].Discount);
                        }
                    }
                }
                return _ComponentDiscounts;
            }
        }

        /// <summary>
        /// Looks up a property here first; a null result falls back to Product, or to
        /// ComponentOfProduct.Product when Product is null. If any of these throws
        /// EPropertyNotFound, the name is retried on this object with a Product. prefix, so Weight
        /// becomes Product.Weight; exceptions from that retry propagate.
        /// </summary>
        public override object GetValue(string Name)
        {
            object val;

            try
            {
                val = base.GetValue(Name);
                if (val == null)
                {
                    if (this.Product != null)
                    {
                        val = this.Product.GetValue(Name);
                    }
                    else
                    {
                        if (this.ComponentOfProduct != null &&
                            this.ComponentOfProduct.Product != null)
                        {
                            val = this.ComponentOfProduct.Product.GetValue(Name);
                        }
                    }
                }
            }
            catch (EPropertyNotFound)
            {
                val = base.GetValue("Product." + Name);
            }
            return val;
        }

        public bool IsDefault { get; set; }
    }
}
