/*
 * Extends a collection of selected products with secondary queries that load related data for a
 * whole page of products at once and hand back the slice for one item by its collection index. The
 * related data covers category placements, prices per currency, discounts, external categories,
 * URL references, grouped products, storeroom stock and properties. Each getter builds its query
 * object on first use, keeps it in a field or dictionary and reuses it afterwards, so the filters
 * set on that first call stay in effect. During XML export, ToXmlObject first resets and then
 * evaluates per-configuration flags that decide which related collections to attach to each
 * product before the base export runs. Final computed prices are read straight from the database
 * into page-bound tables keyed by product ID and quantity, and ClearItemFromMemory drops per-item
 * data from the subqueries and from those tables.
 */
namespace Quaretix.InShop.BusinessLayer
{
    using System;
    using System.Xml;
    using MicroCore;
    using System.Threading.Tasks;
    using System.Collections.Generic;
    using Quaretix.InShop.Modules;

    public class SelectedProductCollection : BasicCollection
    {
        /// <summary>
        /// Cache of final price rows for one page of products, keyed by (product ID, quantity).
        /// FirstID, ForCount and ForPage record which page and which key list the rows were loaded
        /// for.
        /// </summary>
        private class PriceValuesTable : Dictionary<Tuple<int, double>, SelectedProduct.PriceValues>
        {
            public int FirstID;
            public int ForPage;
            public int ForCount;

            /// <summary>
            /// The table counts as current when the key list has the same length, the page matches
            /// and the first ID matches; the other keys are not compared. Example: a table loaded
            /// for page 2 with keys [101, 102, 103] has ForCount 3, FirstID 101 and ForPage 2, so
            /// keys [101, 105, 106] on page 2 still pass. An empty key list with ForCount 0 reaches
            /// primaryKeys[0] and throws.
            /// </summary>
            public bool IsValid(int[] primaryKeys, int pageIndex) 
            {
                return (primaryKeys.Length == ForCount) && (pageIndex == ForPage) && (primaryKeys[0] == FirstID);
            }
        }

        /// <summary>
        /// Opening times summed per lower-cased subquery name by AddSubQueryTime; the dictionary is
        /// created on first use.
        /// </summary>
        Dictionary<string, TimeSpan> _subqueriesTimes = null;
        /// <summary>
        /// Inlevels loaded for one set of product IDs, which GetInlevels(Product, int) groups into
        /// _inlevelsForProductTable; both are built only once.
        /// </summary>
        private InlevelsCollection _inlevelsCollection = null;
        /// <summary>
        /// Each SubQueryPageCollection field here is created by its getter on first use and then
        /// reused, so it keeps the filters set when it was created.
        /// </summary>
        private SubQueryPageCollection _inlevelsSubquery = null;
        private SubQueryPageCollection _externalCategoriesSubquery = null;
        private SubQueryPageCollection _pricesSubquery = null;
        private SubQueryPageCollection _productLevelsSubquery = null;
        private SubQueryPageCollection _groupedWithProductsSubquery = null;
        private SubQueryPageCollection _otherUrlReferenciesSubquery = null;
        private Dictionary<int, InlevelsCollectionForProduct> _inlevelsForProductTable = null;
        private SubQueryPageCollection _subQueryProductInDiscount;
        /// <summary>
        /// Grouped and grouped-with subqueries, keyed by a string built from every argument of
        /// GetGroupedOrGroupedWithSubQueryCollection.
        /// </summary>
        private Dictionary<string, SubQueryPageCollection> groupedProductsCollections;
        /// <summary>
        /// The configuration item that the six nullable flags below were computed for; a null flag
        /// means it is not yet computed. resetCfgFlags clears the flags when the item changes.
        /// </summary>
        private DataExchangeConfig.ExchConfigItem _lastCfgItem = null;
        private Boolean? _InlevelsInXml = null;
        private Boolean? _IsExternalCategoriesInXml = null;
        private Boolean? _ProductLevelsInXml = null;
        private Boolean? _IsOtherUrlReferencesInXml = null;
        private Boolean? _IsRawPriceInXml = null;
        private Boolean? _IsProductInDiscountsInXml = null;
        /// <summary>
        /// Final part prices for the current page, loaded by LoadPartProductPricesTable and checked
        /// with IsValid before each reuse.
        /// </summary>
        private PartPriceValuesTable _finalPartPriceValues;
        /// <summary>
        /// Same page-bound layout as PriceValuesTable, but it holds part price values instead of
        /// product price values.
        /// </summary>
        private class PartPriceValuesTable : Dictionary<Tuple<int, double>, SelectedProductPart.PartPriceValues>
        {
            public int FirstID;
            public int ForPage;
            public int ForCount;

            public bool IsValid(int[] primaryKeys, int pageIndex)
            {
                return (primaryKeys.Length == ForCount) && (pageIndex == ForPage) && (primaryKeys[0] == FirstID);
            }
        }
        /// <summary>
        /// Price subqueries per currency ID, so prices in different currencies are fetched by
        /// separate queries.
        /// </summary>
        private Dictionary<int, SubQueryPageCollection> _QueryPricesByCurrency = null;
        private SubQueryPageCollection _QueryMinHistoricPrices = null;
        private SubQueryPageCollection _QueryDiscounts = null;
        private SubQueryPageCollection _QueryDefCompsInGroups = null;
        private SubQueryPageCollection _QueryProductInStorerooms = null;
        /// <summary>
        /// Property subqueries keyed by ordering and the selectable flag; see GetProperties.
        /// </summary>
        private Dictionary<string, SubQueryPageCollection> _QueryPropertiesTable = null;
        private bool _WithDefaultProps = true;
        private SubQueryPageCollection _QueryGetPartsOfGroup = null;
        /// <summary>
        /// The three SubQueryPageCollection2Ord fields are built with the extra argument
        /// SelectedComponents and link through component rows rather than directly through
        /// products.
        /// </summary>
        private SubQueryPageCollection2Ord _QueryCompProdsInDiscounts = null;
        private SubQueryPageCollection2Ord _QueryCompsInDiscounts = null;
        private SubQueryPageCollection2Ord _QueryCompPrices = null;
        /// <summary>
        /// Final product prices for the current page, keyed by (product ID, quantity); see
        /// GetPriceValuesFromDB.
        /// </summary>
        private PriceValuesTable _finalPriceValues;

        /// <summary>
        /// The constructors only pass their arguments on to BasicCollection.
        /// </summary>
        public SelectedProductCollection(BusinessCore inpBussinessCore, string Name) : base(inpBussinessCore, Name)
        {
        }

        public SelectedProductCollection(BusinessCore inpBussinessCore, string Name, BaseBusinessObject Owner) : base(inpBussinessCore, Name, Owner)
        {
        }

        public SelectedProductCollection(BasicCollection ParentCollection) : base(ParentCollection)
        {
        }

        public SelectedProductCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList) : base(inpBussinessCore, objAttrsList)
        {
        }

        /// <summary>
        /// Adds no conditions of its own beyond those of the base class.
        /// </summary>
        protected override void AddBasicConditions()
        {
            base.AddBasicConditions();
        }

        /// <summary>
        /// GetObject's result is cast to SelectedProduct, so a stored object of any other type
        /// throws InvalidCastException here.
        /// </summary>
        public SelectedProduct this[int Index] { get => (SelectedProduct)GetObject(Index); }

        /// <summary>
        /// Uses the default ordering and no selectable filter, so it shares the cache entry stored
        /// under the empty key.
        /// </summary>
        public SubQueryPageCollection GetProperties()
        {
            return GetProperties(null, null);
        }

        /// <summary>
        /// Returns one cached property query per combination of ordering and selectable flag. The
        /// key is the ordering, followed by a bar and the flag when the flag is set. Null ordering
        /// with null flag gives the empty string, Name with true gives Name|True, and null ordering
        /// with false gives |False. A null ordering and an empty ordering share a key, which
        /// matches createPropertiesQuery turning both into Ordering.
        /// </summary>
        public SubQueryPageCollection GetProperties(string ordering, bool? selectable)
        {            
            if (_QueryPropertiesTable == null)
            {
                _QueryPropertiesTable = new Dictionary<string, SubQueryPageCollection>();
            }
            string key = String.Empty;
            if(ordering != null)
                key = ordering;
            if(selectable != null)
                key += "|" + selectable.Value.ToString();
            if (_QueryPropertiesTable.ContainsKey(key))
                return _QueryPropertiesTable[key];
            else
            {
                SubQueryPageCollection query = createPropertiesQuery(ordering, selectable);
                _QueryPropertiesTable.Add(key, query);
                return query;
            }

        }

        /// <summary>
        /// Builds a property refinement query for the current language that links rows through
        /// intIDProduct to Product.IDProduct. It sorts by the given constraint, or by Ordering when
        /// none is given. A non-null selectable adds an equality filter on Selectable with 1 for
        /// true and 0 for false. A null selectable adds no filter, so selectable and non-selectable
        /// properties are both returned.
        /// </summary>
        private SubQueryPageCollection createPropertiesQuery(string ordering, bool? selectable)
        {
            SubQueryPageCollection query = new SubQueryPageCollection(this, typeof(ProductPropertyRefinementCollection), String.Empty);
            query.SqlColumn = "intIDProduct";
            query.InPropertyIndex = "Product.IDProduct";
            query.DynamicSql.ForCurrentLang = true;
            if (String.IsNullOrEmpty(ordering))
                ordering = "Ordering";
            query.DynamicSql.Ordering.Add(new DynSql.Ordering(BusinessCore.Config.GetConstraint(ordering)));

            if (selectable != null)
            {
                DynSql.WhereFilterValue filterValue = query.DynamicSql.FilterRoot.AddFilterValue(BusinessCore.Config.GetConstraint("Selectable"));
                filterValue.CompareOperator = DynSql.EnumCompareOperator.Equal;
                if (selectable.Value)
                    filterValue.Value = 1;
                else
                    filterValue.Value = 0;
            }

            return query;
        }

        /// <summary>
        /// Plain stored flag, true by default.
        /// </summary>
        public Boolean WithDefaultProps
        {
            get
            {
                return _WithDefaultProps;
            }
            set
            {
                _WithDefaultProps = value;
            }
        }
        /// <summary>
        /// Cached query for components marked as group parts, matched to products through the
        /// assembly column; the filter value is the string 1.
        /// </summary>
        public SubQueryPageCollection GetPartsOfGroup()
        {
            if (_QueryGetPartsOfGroup == null)
            {
                _QueryGetPartsOfGroup = new SubQueryPageCollection(this, typeof(ComponentOfProductCollection), String.Empty);
                DynSql.WhereFilterValue filterValue = _QueryGetPartsOfGroup.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("IsGroupPart"));
                _QueryGetPartsOfGroup.DynamicSql.ForCurrentLang = true;
                filterValue.CompareOperator = DynSql.EnumCompareOperator.Equal;
                filterValue.Value = "1";
                _QueryGetPartsOfGroup.SqlColumn = "intIDProductAssembly";// nazev fieldu v Tabulce ComponentOfProduct
				_QueryGetPartsOfGroup.InPropertyIndex = "Product.IDProduct";
            }
            return _QueryGetPartsOfGroup;
        }

        /// <summary>
        /// Cached query for default components of assemblies, linked through the prefixed assembly
        /// column to Product.IDProduct.
        /// </summary>
        public SubQueryPageCollection GetDefaultComponentsInGroups()
        {
            if (_QueryDefCompsInGroups == null)
            {
                _QueryDefCompsInGroups = new SubQueryPageCollection(this, typeof(DefaultComponentForAssemblyCollection), "ProductDiscounts");
                _QueryDefCompsInGroups.SqlColumn = "ComponentOfProduct_intIDProductAssembly";
                _QueryDefCompsInGroups.InPropertyIndex = "Product.IDProduct";
            }

            return _QueryDefCompsInGroups;
        }

        /// <summary>
        /// Cached discount query per product, sorted by level depth, rights holder type,
        /// absolute-discount flag and discount value, in that order. When the business core
        /// searches discounts in a cached tree, an OmitLevelDiscounts filter with value 1 is added.
        /// When this collection's cache is off, the query's own cache is turned off too.
        /// </summary>
        public SubQueryCollection GetDiscounts()
        {
            if (_QueryDiscounts == null)
            {
                _QueryDiscounts = new SubQueryPageCollection(this, typeof(ProductDiscountCollection), "ProductDiscounts");
                _QueryDiscounts.DynamicSql.Ordering.Add(new DynSql.Ordering(_BusinessCore.Config.GetConstraint("LevelDepth")));
                _QueryDiscounts.DynamicSql.Ordering.Add(new DynSql.Ordering(_BusinessCore.Config.GetConstraint("RightsHolderType")));
                _QueryDiscounts.DynamicSql.Ordering.Add(new DynSql.Ordering(_BusinessCore.Config.GetConstraint("IsAbsoluteDiscount")));
                _QueryDiscounts.DynamicSql.Ordering.Add(new DynSql.Ordering(_BusinessCore.Config.GetConstraint("DiscountValue")));
                _QueryDiscounts.SqlColumn = "intIDProduct";
                if (_BusinessCore.CacheTreeDiscountsEnabled)
                {
                    //pokud jsou slevy vyhledavany v cachovanem stromu, pak nesmí vracet slevy dědiěné z úrovní
                    DynSql.WhereFilterValue filterValue = _QueryDiscounts.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("OmitLevelDiscounts"));
                    filterValue.Value = 1;
                }

                if (!CacheEnabled)
                    _QueryDiscounts.CacheEnabled = false;
            }
            return _QueryDiscounts;
        }

        private Boolean CachedTreeDiscountsEnabled
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Adds openingTime to the total stored under the lower-cased name, so names that differ
        /// only in case share one total. Example: Prices with 2 s and then prices with 3 s leaves
        /// prices at 5 s. name must not be null, since ToLower is called on it.
        /// </summary>
        public void AddSubQueryTime(String name, TimeSpan openingTime)
        {
            if (_subqueriesTimes == null)
                _subqueriesTimes = new Dictionary<string, TimeSpan>();
            String nameLow = name.ToLower();
            if (_subqueriesTimes.ContainsKey(nameLow))
            {
                _subqueriesTimes[nameLow] = _subqueriesTimes[nameLow] + openingTime;
            }
            else
            {
                _subqueriesTimes.Add(nameLow, openingTime);
            }
        }

        /// <summary>
        /// Cached discount query for products used as components, linked through
        /// ComponentOfProduct.IDProduct and sorted the same way as GetDiscounts.
        /// </summary>
        public SubQueryPageCollection GetCompProductsInDiscount()
        {
            if (_QueryCompProdsInDiscounts == null)
            {
                _QueryCompProdsInDiscounts = new SubQueryPageCollection2Ord(this, typeof(ProductDiscountCollection), String.Empty, "SelectedComponents");
                _QueryCompProdsInDiscounts.SqlColumn = "intIDProduct";
                _QueryCompProdsInDiscounts.InPropertyIndex = "ComponentOfProduct.IDProduct";
                _QueryCompProdsInDiscounts.DynamicSql.Ordering.Add(new DynSql.Ordering(_BusinessCore.Config.GetConstraint("LevelDepth")));
                _QueryCompProdsInDiscounts.DynamicSql.Ordering.Add(new DynSql.Ordering(_BusinessCore.Config.GetConstraint("RightsHolderType")));
                _QueryCompProdsInDiscounts.DynamicSql.Ordering.Add(new DynSql.Ordering(_BusinessCore.Config.GetConstraint("IsAbsoluteDiscount")));
                _QueryCompProdsInDiscounts.DynamicSql.Ordering.Add(new DynSql.Ordering(_BusinessCore.Config.GetConstraint("DiscountValue")));
            }
            return _QueryCompProdsInDiscounts;
        }

        /// <summary>
        /// Cached query of discount links for components, keyed on the component row ID rather than
        /// on the product ID.
        /// </summary>
        public SubQueryPageCollection GetComponentsOfProductInDiscount()
        {
            // a pokud kolekce neexistuje, tak ji vytvoří bez poddotazů, pokud ano, pouze nastaví primary klíč a načte položky
            if (_QueryCompsInDiscounts == null)
            {
                _QueryCompsInDiscounts = new SubQueryPageCollection2Ord(this, typeof(ComponentOfProductInDiscountCollection), String.Empty, "SelectedComponents");
                _QueryCompsInDiscounts.InPropertyIndex = "ComponentOfProduct.IDComponentOfProduct";
                _QueryCompsInDiscounts.SqlColumn = "intIDComponentOfProduct";
            }
            return _QueryCompsInDiscounts;
        }

        /// <summary>
        /// Cached component price query filtered by the default price list, the selected currency
        /// and the default currency, with BasicPriceType added to the selected fields. It is built
        /// on the first call only, so the currency passed on that call stays in the filter for
        /// every later call.
        /// </summary>
        public SubQueryPageCollection GetComponentPrices(Currency inSelectedCurrency)
        {
            if (_QueryCompPrices == null)
            {
                _QueryCompPrices = new SubQueryPageCollection2Ord(this, typeof(ComponentPriceBasicCollection), String.Empty, "SelectedComponents");
                _QueryCompPrices.InPropertyIndex = "ComponentOfProduct.IDProduct";
                DynSql.WhereFilterValue whv = _QueryCompPrices.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("IDDefaultPriceList"));
                whv.CompareOperator = DynSql.EnumCompareOperator.Equal;
                whv.Value = _BusinessCore.PriceModule.IDDefaultPriceList;
                whv = _QueryCompPrices.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("IDSelectedCurrency"));
                whv.CompareOperator = DynSql.EnumCompareOperator.Equal;
                whv.Value = inSelectedCurrency.IDCurrency;
                whv = _QueryCompPrices.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("IDDefaultCurrency"));
                whv.CompareOperator = DynSql.EnumCompareOperator.Equal;
                whv.Value = _BusinessCore.PriceModule.DefaultCurrency.IDCurrency;
                _QueryCompPrices.DynamicSql.SelectedFields.Add( _BusinessCore.Config.GetConstraint("BasicPriceType") );
            }
            return _QueryCompPrices;
        }

        /// <summary>
        /// Returns the price query for one currency and creates it the first time that currency ID
        /// is requested. Its filters are the default price list, the default action price list only
        /// when one exists, the selected currency and the default currency. BasicPriceType is added
        /// to the selected fields. Example: calls with currency IDs 1, 2 and 1 create two queries,
        /// and the third call reuses the first.
        /// </summary>
        public SubQueryPageCollection GetPrices(Currency inSelectedCurrency)
        {
            if (_QueryPricesByCurrency == null)
                _QueryPricesByCurrency = new Dictionary<int, SubQueryPageCollection>();

            SubQueryPageCollection subQuery = null;
            if (!_QueryPricesByCurrency.TryGetValue(inSelectedCurrency.IDCurrency, out subQuery))
            {
                subQuery = new SubQueryPageCollection(this, typeof(PriceBasicCollection), String.Empty);
                DynSql.WhereFilterValue whv = subQuery.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("IDDefaultPriceList"));
                whv.CompareOperator = DynSql.EnumCompareOperator.Equal;
                whv.Value = _BusinessCore.PriceModule.IDDefaultPriceList;
                if(_BusinessCore.PriceModule.DefaultActionPriceList != null)
                {
                    whv = subQuery.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("IDActionPriceList"));
                    whv.CompareOperator = DynSql.EnumCompareOperator.Equal;
                    whv.Value = _BusinessCore.PriceModule.DefaultActionPriceList.IDPriceList;
                }
                whv = subQuery.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("IDSelectedCurrency"));
                whv.CompareOperator = DynSql.EnumCompareOperator.Equal;
                whv.Value = inSelectedCurrency.IDCurrency;
                whv = subQuery.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("IDDefaultCurrency"));
                whv.CompareOperator = DynSql.EnumCompareOperator.Equal;
                whv.Value = _BusinessCore.PriceModule.DefaultCurrency.IDCurrency;
                subQuery.DynamicSql.SelectedFields.Add(_BusinessCore.Config.GetConstraint("BasicPriceType"));
                // Stops the subquery from caching when this collection has caching turned off.
                if (!CacheEnabled)
                    subQuery.CacheEnabled = false;
                _QueryPricesByCurrency.Add(inSelectedCurrency.IDCurrency, subQuery);
            }
            return subQuery;
        }

        /// <summary>
        /// Cached query for historic minimum prices, filtered by the anonymous account, the price
        /// context, the selected and default currency and the active VAT country. It selects
        /// BasicPriceType and IDVatCountry. As with GetComponentPrices, the currency of the first
        /// call stays in effect.
        /// </summary>
        public SubQueryPageCollection GetMinPricesFromHistory(Currency inSelectedCurrency)
        {
            if (_QueryMinHistoricPrices == null)
            {
                _QueryMinHistoricPrices = new SubQueryPageCollection(this, typeof(HistoryPriceBasicCollection), String.Empty);
                Account anonymousPriceProto = _BusinessCore.GetAnonymousAccount();
                DynSql.WhereFilterValue whv = _QueryMinHistoricPrices.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("AccountID"));
                whv.CompareOperator = DynSql.EnumCompareOperator.Equal;
                whv.Value = anonymousPriceProto.IDAccount;
                whv = _QueryMinHistoricPrices.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("IDPriceContext"));
                whv.CompareOperator = DynSql.EnumCompareOperator.Equal;
                whv.Value = _BusinessCore.PriceModule.IDPriceContext;
                whv = _QueryMinHistoricPrices.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("IDSelectedCurrency"));
                whv.CompareOperator = DynSql.EnumCompareOperator.Equal;
                whv.Value = inSelectedCurrency.IDCurrency;
                whv = _QueryMinHistoricPrices.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("IDDefaultCurrency"));
                whv.CompareOperator = DynSql.EnumCompareOperator.Equal;
                whv.Value = _BusinessCore.PriceModule.DefaultCurrency.IDCurrency;
                whv = _QueryMinHistoricPrices.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("ActiveVatCountryID"));
                whv.CompareOperator = DynSql.EnumCompareOperator.Equal;
                whv.Value = _BusinessCore.PriceModule.ActiveVatCountry.IDCountry;
                _QueryMinHistoricPrices.DynamicSql.SelectedFields.Add(_BusinessCore.Config.GetConstraint("BasicPriceType"));
                _QueryMinHistoricPrices.DynamicSql.SelectedFields.Add(_BusinessCore.Config.GetConstraint("IDVatCountry"));
                if (!CacheEnabled)
                    _QueryMinHistoricPrices.CacheEnabled = false;
            }
            return _QueryMinHistoricPrices;
        }

        /// <summary>
        /// Frees per-item data for the item at index. Each subquery created so far is told to clear
        /// that index, and then the product's entries are removed from the final price tables. Only
        /// the entry keyed with quantity 1.0 is removed from each table; entries for other
        /// quantities stay. Exceptions raised in this part are swallowed so that
        /// base.ClearItemFromMemory always runs.
        /// </summary>
        public override void ClearItemFromMemory(int index)
        {
            try
            {
                _inlevelsSubquery?.ClearItemFromMemory(index);
                _externalCategoriesSubquery?.ClearItemFromMemory(index);
                _pricesSubquery?.ClearItemFromMemory(index);
                _productLevelsSubquery?.ClearItemFromMemory(index);
                _QueryDiscounts?.ClearItemFromMemory(index);
                _QueryMinHistoricPrices?.ClearItemFromMemory(index);
                if (_QueryPricesByCurrency != null)
                    foreach (var query in _QueryPricesByCurrency.Keys)
                        _QueryPricesByCurrency[query]?.ClearItemFromMemory(index);
                _QueryDefCompsInGroups?.ClearItemFromMemory(index);
                _QueryProductInStorerooms?.ClearItemFromMemory(index);
                //ClearItemFromMemory products
                if (_finalPartPriceValues != null || _finalPriceValues != null)
                {
                    // The item's product ID is needed to build the price table key.
                    if (this[index] != null)
                    {
                        int id = this[index].IDProduct;
                        Tuple<int, Double> liquidKey1 = new Tuple<int, Double>(id, 1.0);
                        if (_finalPartPriceValues != null && _finalPartPriceValues.ContainsKey(liquidKey1))
                            _finalPartPriceValues.Remove(liquidKey1);
                        if (_finalPriceValues != null && _finalPriceValues.ContainsKey(liquidKey1))
                            _finalPriceValues.Remove(liquidKey1);
                    }
                }
            }
            catch { }
            base.ClearItemFromMemory(index);
        }
        /// <summary>
        /// Returns inlevels for one product from a single bulk load. On the first call the load
        /// takes this collection's IN arguments, or, when there are none, the primary keys of the
        /// page that holds itemIndex; the rows are then grouped by product ID. Later calls reuse
        /// both caches for any product or index. A product without rows gets a new, empty, manually
        /// filled collection that is not stored. Any exception is written to the error log and the
        /// method returns null.
        /// </summary>
        public InlevelsCollectionForProduct GetInlevels(Product product, int itemIndex)
        {
            try
            {
                if (_inlevelsCollection == null)
                {
                    _inlevelsCollection = new InlevelsCollection(this._BusinessCore, "SelectedInlevelsCollection");
                    _inlevelsCollection.OnlyShortDataRequired = true;
                    // Reuses this collection's IN arguments when it was opened with an explicit ID
                    // list; otherwise falls back to the page's primary keys.
                    if (_DynamicSql.InArgs != null)
                    {
                        _inlevelsCollection.DynamicSql.InArgs = _DynamicSql.InArgs;
                    }
                    else
                    {
                        int count = this.Count;
                        if (this.PageSize > 0)
                            if (this.PageSize < this.Count)
                                count = this.PageSize;

                        int[] primaryKeys;

                        int page = 1;
                        page = GetPageIndex(itemIndex);
                        primaryKeys = GetPrimaryKeys(page);
                        _inlevelsCollection.DynamicSql.InArgs = primaryKeys;
                    }
                }

                // Groups every loaded inlevel row into one collection per product ID; each
                // collection is created the first time its ID appears and is marked as manually
                // filled.
                if (_inlevelsForProductTable == null)
                {
                    _inlevelsForProductTable = new Dictionary<int, InlevelsCollectionForProduct>();
                    for (int inle = 0; inle < _inlevelsCollection.Count; inle++)
                    {
                        Inlevels incg = _inlevelsCollection[inle];
                        InlevelsCollectionForProduct prodinlevels = null;
                        if (_inlevelsForProductTable.ContainsKey(incg.IDProduct))
                            prodinlevels = _inlevelsForProductTable[incg.IDProduct];
                        else
                        {
                            prodinlevels = new InlevelsCollectionForProduct(this._BusinessCore, "InlevelsForProduct", product);
                            prodinlevels.ManuallyFilled = true;
                            _inlevelsForProductTable.Add(incg.IDProduct, prodinlevels);
                        }
                        prodinlevels.Add(incg);
                    }
                }

                if (_inlevelsForProductTable != null)
                {
                    if (_inlevelsForProductTable.ContainsKey(product.IDProduct))
                    {
                        return _inlevelsForProductTable[product.IDProduct];
                    }
                    else
                    {
                        InlevelsCollectionForProduct prodinlevelsInEmpty = new InlevelsCollectionForProduct(this._BusinessCore, "InlevelsForProduct", product);
                        prodinlevelsInEmpty.ManuallyFilled = true;
                        return prodinlevelsInEmpty;
                    }
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                _BusinessCore.MicroCore.WriteError(ex, 1);
                return null;
            }
        }

        /// <summary>
        /// Returns the inlevel rows for this item from the shared subquery, looked up by the item's
        /// collection index; binding is disabled on the subquery when it is created here.
        /// </summary>
        public InlevelsCollection GetInlevels(SelectedProduct selProduct)
        {
            if (_inlevelsSubquery == null)
            {
                _inlevelsSubquery = new SubQueryPageCollection(this, typeof(InlevelsCollection), String.Empty);
                _inlevelsSubquery.SqlColumn = "intIDProduct";
                _inlevelsSubquery.BindDisabled = true;
            }
            
            return (InlevelsCollection)_inlevelsSubquery.FindValuesByID(selProduct.CollectionIndex, String.Empty, true);
        }
        /// <summary>
        /// Async counterpart that shares _inlevelsSubquery with GetInlevels; whichever of the two
        /// runs first configures the shared object.
        /// </summary>
        public async Task<InlevelsCollection> GetInlevelsAsync(SelectedProduct selProduct)
        {
            if (_inlevelsSubquery == null)
            {
                _inlevelsSubquery = new SubQueryPageCollection(this, typeof(InlevelsCollection), String.Empty);
                _inlevelsSubquery.SqlColumn = "intIDProduct";
            }

            return (InlevelsCollection)await _inlevelsSubquery.FindValuesByIDAsync(selProduct.CollectionIndex, String.Empty, true);
        }

        /// <summary>
        /// Builds a collection of quantity-dependent end prices for one product in the given
        /// currency. The price list used is the product's end price list, or the import end price
        /// list when the product's ID is negative. A row qualifies only with a positive price ID, a
        /// positive minimum amount and that price list, and each price ID is added once. Example:
        /// with list 3, rows for price 10 (minimum 5), price 10 again and price 11 (minimum 0)
        /// yield price 10 once.
        /// </summary>
        public PriceCollection GetAmountEndPrices(SelectedProduct selProduct, Currency inCurrency)
        {
            Boolean isPriceLoadedFromCache = false;
            SubQueryPageCollection _QueryPricesByActiveCurrency = null;
            // A query already in the per-currency cache that has been read counts as loaded from
            // cache; a new query from GetPrices does not.
            if (_QueryPricesByCurrency == null || !_QueryPricesByCurrency.TryGetValue(inCurrency.IDCurrency, out _QueryPricesByActiveCurrency))
            {
                _QueryPricesByActiveCurrency = GetPrices(inCurrency);
            }
            else
                isPriceLoadedFromCache = _QueryPricesByActiveCurrency.IsRead;
            int IDSelEndPriceList = selProduct.Product.IDEndPriceList;
            if (IDSelEndPriceList < 0)
                IDSelEndPriceList = _BusinessCore.ImportEndPriceList.IDPriceList;
            PriceCollection priceList = (PriceCollection)_QueryPricesByActiveCurrency.FindValuesByID(selProduct.CollectionIndex, "intIDProduct", true);
            PriceCollection amountEndPrices = new ProductPriceCollection(_BusinessCore, "AmountEndPricesForProduct", selProduct.Product);
            amountEndPrices.ManuallyFilled = true;
            Dictionary<int, Boolean> idPrices = new Dictionary<int, Boolean>();
            for (int itemIdx = 0; itemIdx < priceList.Count; itemIdx++)
            {
                Price loadedPrice = priceList[itemIdx];
                if (loadedPrice.IDPrice > 0 && loadedPrice.MinAmount > 0 && loadedPrice.IDPriceList == IDSelEndPriceList)
                    if(!idPrices.ContainsKey(loadedPrice.IDPrice))
                    {
                        amountEndPrices.Add(loadedPrice);
                        idPrices.Add(loadedPrice.IDPrice, true);
                    }
            }
            // The opening time is copied only when the query had not been read before this call.
            if (!isPriceLoadedFromCache)
                amountEndPrices.OpeningTime = _QueryPricesByActiveCurrency.OpeningTime;
            return amountEndPrices;
        }

        /// <summary>
        /// Cached query of external category assignments linked by product ID; returns the rows for
        /// this item's index.
        /// </summary>
        public ExternalCategoryForProductCollection GetExternalCategories(SelectedProduct selProduct)
        {
            if (_externalCategoriesSubquery == null)
            {
                _externalCategoriesSubquery = new SubQueryPageCollection(this, typeof(ExternalCategoryForProductCollection), String.Empty);
                _externalCategoriesSubquery.SqlColumn = "intIDProduct";
                _externalCategoriesSubquery.InPropertyIndex = "Product.IDProduct";
            }
            return (ExternalCategoryForProductCollection)_externalCategoriesSubquery.FindValuesByID(selProduct.CollectionIndex, String.Empty, true);
        }
        /// <summary>
        /// Async form that shares _externalCategoriesSubquery with the synchronous getter and
        /// configures it the same way.
        /// </summary>
        public async Task<ExternalCategoryForProductCollection> GetExternalCategoriesAsync(SelectedProduct selProduct)
        {
            if (_externalCategoriesSubquery == null)
            {
                _externalCategoriesSubquery = new SubQueryPageCollection(this, typeof(ExternalCategoryForProductCollection), String.Empty);
                _externalCategoriesSubquery.SqlColumn = "intIDProduct";
                _externalCategoriesSubquery.InPropertyIndex = "Product.IDProduct";
            }
            return (ExternalCategoryForProductCollection)await _externalCategoriesSubquery.FindValuesByIDAsync(selProduct.CollectionIndex, String.Empty, true);
        }

        /// <summary>
        /// Cached query of additional URL references by product ID; returns this item's rows as a
        /// ProductURLReferenceCollection.
        /// </summary>
        public URLReferenceCollection GetOtherUrlReferences(SelectedProduct selProduct)
        {
            if (_otherUrlReferenciesSubquery == null)
            {
                _otherUrlReferenciesSubquery = new SubQueryPageCollection(this, typeof(ProductURLReferenceCollection), String.Empty);
                _otherUrlReferenciesSubquery.SqlColumn = "intIDProduct";
                _otherUrlReferenciesSubquery.InPropertyIndex = "Product.IDProduct";
            }
            return (ProductURLReferenceCollection)_otherUrlReferenciesSubquery.FindValuesByID(selProduct.CollectionIndex, "", true);
        }
        public async Task<URLReferenceCollection> GetOtherUrlReferencesAsync(SelectedProduct selProduct)
        {
            if (_otherUrlReferenciesSubquery == null)
            {
                _otherUrlReferenciesSubquery = new SubQueryPageCollection(this, typeof(ProductURLReferenceCollection), String.Empty);
                _otherUrlReferenciesSubquery.SqlColumn = "intIDProduct";
                _otherUrlReferenciesSubquery.InPropertyIndex = "Product.IDProduct";
            }
            return (ProductURLReferenceCollection)await _otherUrlReferenciesSubquery.FindValuesByIDAsync(selProduct.CollectionIndex, "", true);
        }
        /// <summary>
        /// Returns the raw price rows for this item, limited to the price lists returned by
        /// GetPriceListsForXML. Each price list adds one equality filter on IDPriceList under a
        /// bind operator created with And. The list of price lists is read only once, when the
        /// query is built.
        /// </summary>
        public PriceCollection GetPricesCollection(SelectedProduct selProduct)
        {
            if (_pricesSubquery == null)
            {
                _pricesSubquery = new SubQueryPageCollection(this, typeof(PriceCollection), String.Empty);
                _pricesSubquery.SqlColumn = "intIDProduct";
                _pricesSubquery.InPropertyIndex = "Product.IDProduct";

                var priceLists = _BusinessCore.GetPriceListsForXML();
                var priceListsFilter = _pricesSubquery.DynamicSql.FilterRoot.AddFilterOperator(DynSql.EnumBindOperator.And);
                var plConstraint = _BusinessCore.Config.GetConstraint("IDPriceList");
                for (int i = 0; i < priceLists.Count; i++)
                {
                    var pl = priceLists[i];
                    var whv = priceListsFilter.AddFilterValue(plConstraint);
                    whv.CompareOperator = DynSql.EnumCompareOperator.Equal;
                    whv.Value = pl.IDPriceList;
                }
            }

            return (PriceCollection)_pricesSubquery.FindValuesByID(selProduct.CollectionIndex, String.Empty, true);
        }
        /// <summary>
        /// Async form that builds the same filters on the shared _pricesSubquery.
        /// </summary>
        public async Task<PriceCollection> GetPricesCollectionAsync(SelectedProduct selProduct)
        {
            if (_pricesSubquery == null)
            {
                _pricesSubquery = new SubQueryPageCollection(this, typeof(PriceCollection), String.Empty);
                _pricesSubquery.SqlColumn = "intIDProduct";
                _pricesSubquery.InPropertyIndex = "Product.IDProduct";

                var priceLists = _BusinessCore.GetPriceListsForXML();
                var priceListsFilter = _pricesSubquery.DynamicSql.FilterRoot.AddFilterOperator(DynSql.EnumBindOperator.And);
                var plConstraint = _BusinessCore.Config.GetConstraint("IDPriceList");
                for (int i = 0; i < priceLists.Count; i++)
                {
                    var pl = priceLists[i];
                    var whv = priceListsFilter.AddFilterValue(plConstraint);
                    whv.CompareOperator = DynSql.EnumCompareOperator.Equal;
                    whv.Value = pl.IDPriceList;
                }
            }

            return (PriceCollection)await _pricesSubquery.FindValuesByIDAsync(selProduct.CollectionIndex, String.Empty, true);
        }

        /// <summary>
        /// Cached grouped-with query, linked through the coupled product column; returns this
        /// item's rows through the overload that takes no column argument.
        /// </summary>
        public GroupedWithProductCollection GetGroupedWithProductCollection(SelectedProduct selProduct)
        {
            if (_groupedWithProductsSubquery == null)
            {
                _groupedWithProductsSubquery = new SubQueryPageCollection(this, typeof(GroupedWithProductCollection), String.Empty);
                _groupedWithProductsSubquery.SqlColumn = "intIDCoupledProduct";
                _groupedWithProductsSubquery.InPropertyIndex = "Product.IDProduct";
            }
            return (GroupedWithProductCollection)_groupedWithProductsSubquery.FindValuesByID(selProduct.CollectionIndex);
        }
        public async Task<GroupedWithProductCollection> GetGroupedWithProductCollectionAsync(SelectedProduct selProduct)
        {
            if (_groupedWithProductsSubquery == null)
            {
                _groupedWithProductsSubquery = new SubQueryPageCollection(this, typeof(GroupedWithProductCollection), String.Empty);
                _groupedWithProductsSubquery.SqlColumn = "intIDCoupledProduct";
                _groupedWithProductsSubquery.InPropertyIndex = "Product.IDProduct";
            }
            return (GroupedWithProductCollection)await _groupedWithProductsSubquery.FindValuesByIDAsync(selProduct.CollectionIndex);
        }

        /// <summary>
        /// Cached query of the product's own level assignments: InLevelsInherited must equal 0, and
        /// rows link through Inlevels_intIDProduct.
        /// </summary>
        public ProductLevelCollection GetProductLevels(SelectedProduct selProduct)
        {
            if (_productLevelsSubquery == null)
            {
                _productLevelsSubquery = new SubQueryPageCollection(this, typeof(ProductLevelCollection), String.Empty);
                DynSql.WhereFilterValue filterValue = _productLevelsSubquery.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("InLevelsInherited"));
                filterValue.Value = 0;
                filterValue.CompareOperator = DynSql.EnumCompareOperator.Equal;
                _productLevelsSubquery.SqlColumn = "Inlevels_intIDProduct";
            }
            return (ProductLevelCollection)_productLevelsSubquery.FindValuesByID(selProduct.CollectionIndex, String.Empty, true);
        }
        /// <summary>
        /// Async form that shares _productLevelsSubquery.
        /// </summary>
        public async Task<ProductLevelCollection> GetProductLevelsAsync(SelectedProduct selProduct)
        {
            if (_productLevelsSubquery == null)
            {
                _productLevelsSubquery = new SubQueryPageCollection(this, typeof(ProductLevelCollection), String.Empty);
                DynSql.WhereFilterValue filterValue = _productLevelsSubquery.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("InLevelsInherited"));
                filterValue.Value = 0;
                filterValue.CompareOperator = DynSql.EnumCompareOperator.Equal;
                _productLevelsSubquery.SqlColumn = "Inlevels_intIDProduct";
            }
            return (ProductLevelCollection)await _productLevelsSubquery.FindValuesByIDAsync(selProduct.CollectionIndex, String.Empty, true);
        }

        /// <summary>
        /// Creates a new discount-link collection for the product on every call without loading it.
        /// The collection only records the shared subquery and this item's index as its parent
        /// source.
        /// </summary>
        public ProductInDiscountCollection GetProductInDiscounts(SelectedProduct selProduct)
        {
            ProductInDiscountCollection collection = new ProductInDiscountCollection(this._BusinessCore, "SelectedProductInDiscountCollection", selProduct.Product);
            if (_subQueryProductInDiscount == null)
            {
                _subQueryProductInDiscount = new SubQueryPageCollection(this, typeof(ProductInDiscountCollection), "");
                _subQueryProductInDiscount.SqlColumn = "intIDProduct";
                _subQueryProductInDiscount.InPropertyIndex = "Product.IDProduct";
            }
            collection.ParentSubQueryCollection = _subQueryProductInDiscount;
            collection.ParentSubQueryItemIndex = selProduct.CollectionIndex;
            return collection;
        }
        /// <summary>
        /// Has the same body as GetProductInDiscounts and contains no await, so it completes
        /// synchronously.
        /// </summary>
        public async Task<ProductInDiscountCollection> GetProductInDiscountsAsync(SelectedProduct selProduct)
        {
            ProductInDiscountCollection collection = new ProductInDiscountCollection(this._BusinessCore, "SelectedProductInDiscountCollection", selProduct.Product);
            if (_subQueryProductInDiscount == null)
            {
                _subQueryProductInDiscount = new SubQueryPageCollection(this, typeof(ProductInDiscountCollection), "");
                _subQueryProductInDiscount.SqlColumn = "intIDProduct";
                _subQueryProductInDiscount.InPropertyIndex = "Product.IDProduct";
            }
            collection.ParentSubQueryCollection = _subQueryProductInDiscount;
            collection.ParentSubQueryItemIndex = selProduct.CollectionIndex;
            return collection;
        }

        /// <summary>
        /// Grouped products from the root level, with hidden products included, default ordering
        /// and no restrictions.
        /// </summary>
        public SubQueryPageCollection GetGroupedProductsSubQueryCollection()
        {
            int IDLevelRoot = _BusinessCore.GetLevelRoot().IDLevel;
            return GetGroupedProductsSubQueryCollection(IDLevelRoot, true, String.Empty, false, String.Empty, String.Empty, String.Empty);
        }

        public SubQueryPageCollection GetGroupedProductsSubQueryCollection(int IDLevel, Boolean showHidden, string ordering, Boolean descending, String strDependsOnProperties, String restrictions, String restrictionOperator)
        {
            return GetGroupedOrGroupedWithSubQueryCollection(typeof(GroupedProductCollection), IDLevel, showHidden, ordering, descending, strDependsOnProperties, restrictions, restrictionOperator);
        }

        public SubQueryPageCollection GetGroupedWithProductsSubQueryCollection()
        {
            int IDLevelRoot = _BusinessCore.GetLevelRoot().IDLevel;
            return GetGroupedWithProductsSubQueryCollection(IDLevelRoot, true, String.Empty, false, String.Empty, String.Empty, String.Empty);
        }

        public SubQueryPageCollection GetGroupedWithProductsSubQueryCollection(int IDLevel, Boolean showHidden, string ordering, Boolean descending, String strDependsOnProperties, String restrictions, String restrictionOperator)
        {
            return GetGroupedOrGroupedWithSubQueryCollection(typeof(GroupedWithProductCollection), IDLevel, showHidden, ordering, descending, strDependsOnProperties, restrictions, restrictionOperator);
        }

        /// <summary>
        /// Returns a cached grouped or grouped-with query for the argument combination and builds
        /// it on the first request. The key joins the type name and every argument with dots. For
        /// GroupedProductCollection, level 5, showHidden true, empty ordering, descending false and
        /// empty strings, the key is GroupedProductCollection.5.True..False... . Null restrictions
        /// and a null operator become empty strings first, so they share a key with empty values.
        /// strDependsOnProperties, restrictions and restrictionOperator only change the key and set
        /// no filter here.
        /// </summary>
        private SubQueryPageCollection GetGroupedOrGroupedWithSubQueryCollection(Type collType, int IDLevel, Boolean showHidden, string ordering, Boolean descending, String strDependsOnProperties, String restrictions, String restrictionOperator)
        {
            if (groupedProductsCollections == null)
                groupedProductsCollections = new Dictionary<string, SubQueryPageCollection>();
            if (restrictions == null)
                restrictions = String.Empty;
            if (restrictionOperator == null)
                restrictionOperator = String.Empty;

            String collectionKey = collType.Name + "." + IDLevel.ToString() + "." + showHidden.ToString() + "." + ordering + "." + descending.ToString() + "." + strDependsOnProperties + "." + restrictions + "." + restrictionOperator;
            SubQueryPageCollection groupedProductsCollection;
            if (!groupedProductsCollections.TryGetValue(collectionKey, out groupedProductsCollection))
            {
                groupedProductsCollection = new SubQueryPageCollection(this, collType, String.Empty);
                // Grouped-with rows are matched on the coupled product column, and grouped rows on
                // the product column.
                if (collType == typeof(GroupedWithProductCollection))
                    groupedProductsCollection.SqlColumn = "intIDCoupledProduct";
                else
                    groupedProductsCollection.SqlColumn = "intIDProduct";
                groupedProductsCollection.InPropertyIndex = "Product.IDProduct";

                groupedProductsCollection.DynamicSql.ForCurrentLang = true;

                // Two equality conditions on CoupledProductSignificance, with the values 6 and 7,
                // are placed under one bind operator created with And.
                DynSql.FilterBindOperator fboGroup = groupedProductsCollection.DynamicSql.FilterRoot.AddFilterOperator(DynSql.EnumBindOperator.And);

                DynSql.WhereFilterValue filterValue = fboGroup.AddFilterValue(_BusinessCore.Config.GetConstraint("CoupledProductSignificance"));
                filterValue.CompareOperator = DynSql.EnumCompareOperator.Equal;
                filterValue.Value = (Int16)6;

                filterValue = fboGroup.AddFilterValue(_BusinessCore.Config.GetConstraint("CoupledProductSignificance"));
                filterValue.CompareOperator = DynSql.EnumCompareOperator.Equal;
                filterValue.Value = (Int16)7;

                DynSql.WhereFilterValue filterValueInLevel = null;
                // A level filter is added only for a positive level ID; with zero or a negative ID
                // no level filter is set.
                if (IDLevel > 0)
                {
                    filterValueInLevel = groupedProductsCollection.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("IDLevel"));
                    filterValueInLevel.CompareOperator = DynSql.EnumCompareOperator.Equal;
                    filterValueInLevel.Value = IDLevel;
                }
                if (!showHidden)
                {
                    filterValueInLevel = groupedProductsCollection.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("Hidden"));
                    filterValueInLevel.CompareOperator = DynSql.EnumCompareOperator.Equal;
                    filterValueInLevel.Value = 0;
                }

                // Forbidden rows are excluded whatever the arguments are.
                filterValueInLevel = groupedProductsCollection.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("Forbidden"));
                filterValueInLevel.CompareOperator = DynSql.EnumCompareOperator.Equal;
                filterValueInLevel.Value = 0;


                DynSql.Ordering ord;
                // An empty ordering sorts by Ordering descending and ignores the descending
                // argument. Otherwise price and pricewithvat, in any letter case, are mapped to
                // their product-prefixed constraints and the given direction is used. Example:
                // PriceWithVat with descending false sorts ascending by productpricewithvat.
                if (ordering == String.Empty)
                {
                    ord = new DynSql.Ordering(_BusinessCore.Config.GetConstraint("Ordering"));
                    ord.IsDesc = true;
                    groupedProductsCollection.DynamicSql.Ordering.Add(ord);
                }
                else
                {
                    if (ordering.ToLower() == "pricewithvat")
                    {
                        ordering = "productpricewithvat";
                    }

                    if (ordering.ToLower() == "price")
                    {
                        ordering = "productprice";
                    }
                    ord = new DynSql.Ordering(_BusinessCore.Config.GetConstraint(ordering));
                    ord.IsDesc = descending;
                    groupedProductsCollection.DynamicSql.Ordering.Add(ord);
                }

                groupedProductsCollections.Add(collectionKey, groupedProductsCollection);
            }
            return groupedProductsCollection;
        }
        /// <summary>
        /// Cached storeroom stock query, linked through the product ID column to the IDProduct
        /// property.
        /// </summary>
        internal SubQueryCollection GetProductInStorerooms()
        {
            if (_QueryProductInStorerooms == null)
            {
                _QueryProductInStorerooms = new SubQueryPageCollection(this, typeof(ProductInStoreroomCollection), "ProductInStorerooms");
                _QueryProductInStorerooms.SqlColumn = "intIDProduct";
                _QueryProductInStorerooms.InPropertyIndex = "IDProduct";
            }
            return _QueryProductInStorerooms;
        }

        /// <summary>
        /// Attaches the related collections that the export configuration needs to the item's
        /// product, then runs the base export. resetCfgFlags must run first, because each
        /// Is...Needed check records cfgItem in _lastCfgItem; without the reset, a flag computed
        /// for an earlier item would be reused. Each collection is fetched only when the product
        /// does not have it yet. item must be a SelectedProduct. An exception from the base export
        /// is rethrown with the product's catalogue number.
        /// </summary>
        protected override void ToXmlObject(DataExchangeConfig.ExchConfigItem cfgItem, XmlNode xmlElement, BaseBusinessObject item, int level)
        {
            resetCfgFlags(cfgItem);
            SelectedProduct selProduct = item as SelectedProduct;
            selProduct.Product.ParentObject = selProduct;
            
            if (!selProduct.Product.InlevelsFilled && inlevelsInXmlNeeded(cfgItem))
            {
                selProduct.Product.Inlevels = GetInlevels(selProduct);
            }
            if (!selProduct.Product.ProductLevelsFilled && isProductLevelsInXmlNeeded(cfgItem)) {

                selProduct.Product.ProductLevels = GetProductLevels(selProduct);
            }

            if (!selProduct.Product.ExternalCategoriesFilled && IsExternalCategoriesInXmlNeeded(cfgItem))
            {
                selProduct.Product.ExternalCategories = GetExternalCategories(selProduct);
            }

            if (IsOtherUrlReferencesInXmlNeeded(cfgItem) && !selProduct.Product.OtherUrlReferencesFilled)
            {
                selProduct.Product.OtherUrlReferences = GetOtherUrlReferences(selProduct);
            }

            if (!selProduct.Product.IsPricesFilled && IsRawPriceInXmlNeeded(cfgItem))
            {
                selProduct.Product.Prices = GetPricesCollection(selProduct);
            }

            if (!selProduct.Product.ProductInDiscountsFilled && IsProductInDiscountsInXmlNeeded(cfgItem))
            {
                selProduct.Product.ProductInDiscounts = GetProductInDiscounts(selProduct);
            }
            try
            {
                base.ToXmlObject(cfgItem, xmlElement, item, level);
            }
            catch (Exception ex)
            {
                throw new Exception(String.Format("Exporting product {0} failed.", selProduct.Product.CatalogueNumber), ex);
            }
        }

        /// <summary>
        /// Async export that follows the same order and conditions, using the async getters where
        /// they exist; product-in-discount links come from the synchronous getter.
        /// </summary>
        protected override async Task ToXmlObjectAsync(DataExchangeConfig.ExchConfigItem cfgItem, XmlNode xmlElement, BaseBusinessObject item, int level)
        {
            resetCfgFlags(cfgItem);
            SelectedProduct selProduct = item as SelectedProduct;
            selProduct.Product.ParentObject = selProduct;

            if (!selProduct.Product.InlevelsFilled && inlevelsInXmlNeeded(cfgItem))
            {
                selProduct.Product.Inlevels = await GetInlevelsAsync(selProduct);
            }
            if (!selProduct.Product.ProductLevelsFilled && isProductLevelsInXmlNeeded(cfgItem))
            {

                selProduct.Product.ProductLevels = await GetProductLevelsAsync(selProduct);
            }

            if (!selProduct.Product.ExternalCategoriesFilled && IsExternalCategoriesInXmlNeeded(cfgItem))
            {
                selProduct.Product.ExternalCategories = await GetExternalCategoriesAsync(selProduct);
            }

            if (IsOtherUrlReferencesInXmlNeeded(cfgItem) && !selProduct.Product.OtherUrlReferencesFilled)
            {
                selProduct.Product.OtherUrlReferences = await GetOtherUrlReferencesAsync(selProduct);
            }

            if (!selProduct.Product.IsPricesFilled && IsRawPriceInXmlNeeded(cfgItem))
            {
                selProduct.Product.Prices = await GetPricesCollectionAsync(selProduct);
            }

            if (!selProduct.Product.ProductInDiscountsFilled && IsProductInDiscountsInXmlNeeded(cfgItem))
            {
                selProduct.Product.ProductInDiscounts = GetProductInDiscounts(selProduct);
            }
            try
            {
                await base.ToXmlObjectAsync(cfgItem, xmlElement, item, level);
            }
            catch (Exception ex)
            {
                throw new Exception(String.Format("Exporting product {0} failed.", selProduct.Product.CatalogueNumber), ex);
            }
        }

        /// <summary>
        /// Computes whether any discount part sub-item, or the whole PRODUCTINDISCOUNTS sub-item,
        /// is present in the configuration, and keeps the result in _IsProductInDiscountsInXml.
        /// </summary>
        private bool IsProductInDiscountsInXmlNeeded(DataExchangeConfig.ExchConfigItem cfgItem)
        {
            if (_lastCfgItem != cfgItem || !_IsProductInDiscountsInXml.HasValue)
            {
                _IsProductInDiscountsInXml =
                    // dílčí části slev
                    cfgItem.FindSubItem("ACTIONDISCOUNTVALUE") != null || cfgItem.FindSubItem("ACTIONDISCOUNTPERCENT") != null ||
                    cfgItem.FindSubItem("AUTHOREXTRAPAYVALUE") != null || cfgItem.FindSubItem("AUTHOREXTRAPAYVALUEWITHVAT") != null ||
                    cfgItem.FindSubItem("SETTLINGEXTRAPAYVALUE") != null || cfgItem.FindSubItem("SETTLINGEXTRAPAYVALUEWITHVAT") != null ||
                    cfgItem.FindSubItem("USEREXTRAPAY1VALUE") != null || cfgItem.FindSubItem("USEREXTRAPAY1VALUEWITHVAT") != null || cfgItem.FindSubItem("USEREXTRAPAY1PERCENT") != null ||
                    cfgItem.FindSubItem("USEREXTRAPAY2VALUE") != null || cfgItem.FindSubItem("USEREXTRAPAY2VALUEWITHVAT") != null || cfgItem.FindSubItem("USEREXTRAPAY2PERCENT") != null ||
                    cfgItem.FindSubItem("USEREXTRAPAY3VALUE") != null || cfgItem.FindSubItem("USEREXTRAPAY3VALUEWITHVAT") != null || cfgItem.FindSubItem("USEREXTRAPAY3PERCENT") != null ||
                    cfgItem.FindSubItem("DiscountToRecommendedPriceValue") != null || cfgItem.FindSubItem("DiscountToRecommendedPriceValueWithVat") != null ||
                    cfgItem.FindSubItem("MarginToBuyingPriceValue") != null || cfgItem.FindSubItem("MarginToBuyingPriceValueWithVat") != null ||
                    // nebo celá kolekce
                    cfgItem.FindSubItem("PRODUCTINDISCOUNTS") != null;

            }

            return true;
        }

        /// <summary>
        /// Returns true when inlevels must be exported. That is the case when the configuration
        /// asks for inlevels, or asks for url while the friendly URL manager is enabled and puts
        /// the category into product URLs. It is also the case when the configuration asks for
        /// fullcategorytext, feedfullcategorytext, departmentcodes or departments. Example: a
        /// configuration with only url and a disabled URL manager gives false. A null configuration
        /// gives false and caches nothing.
        /// </summary>
        private Boolean inlevelsInXmlNeeded(DataExchangeConfig.ExchConfigItem cfgItem)
        {
            if (cfgItem == null)
                return false;
            if (_lastCfgItem != cfgItem || !_InlevelsInXml.HasValue)
            {
                _InlevelsInXml = cfgItem.FindSubItem("inlevels") != null;
                if (!_InlevelsInXml.Value) // v inlevels pokryto přímo
                {
                    //is path mapped
                    if (cfgItem.FindSubItem("url") != null)
                    {
                        var friendlyUrlManager = _BusinessCore.FriendlyUrlManager;
                        _InlevelsInXml = friendlyUrlManager != null && friendlyUrlManager.Enabled && friendlyUrlManager.IsCategoryInProductUrl;
                    }
                }
                if (!_InlevelsInXml.Value) // v inlevels pokryto spojkami
                {
                    _InlevelsInXml = cfgItem.FindSubItem("fullcategorytext") != null ||
                                     cfgItem.FindSubItem("feedfullcategorytext") != null ||
                                     cfgItem.FindSubItem("departmentcodes") != null ||
                                     cfgItem.FindSubItem("departments") != null;
                }
                _lastCfgItem = cfgItem;
            }
            return _InlevelsInXml.Value;
        }

        /// <summary>
        /// Returns true when any of three named category text sub-items is present, or when
        /// HasSubItemWithSuffix matches with the given arguments.
        /// </summary>
        private Boolean IsExternalCategoriesInXmlNeeded(DataExchangeConfig.ExchConfigItem cfgItem)
        {
            if (cfgItem == null)
                return false;
            if (_lastCfgItem != cfgItem || !_IsExternalCategoriesInXml.HasValue)
            {
                _IsExternalCategoriesInXml =
                        cfgItem.FindSubItem("ZBOZICZCATEGORYTEXT") != null ||
                        cfgItem.FindSubItem("HEUREKACATEGORYTEXT") != null ||
                        cfgItem.FindSubItem("GOOGLECATEGORYTEXT") != null ||
                        cfgItem.HasSubItemWithSuffix("CATEGORYTEXT", "FULLCTEGORYTEXT");
                _lastCfgItem = cfgItem;
            }
            return _IsExternalCategoriesInXml.Value;
        }

        /// <summary>
        /// Returns true when OTHERURLREFERENCES is configured; the result is cached per
        /// configuration item like the other flags.
        /// </summary>
        private Boolean IsOtherUrlReferencesInXmlNeeded(DataExchangeConfig.ExchConfigItem cfgItem)
        {
            if (cfgItem == null)
                return false;
            if (_lastCfgItem != cfgItem || !_IsOtherUrlReferencesInXml.HasValue)
            {
                _IsOtherUrlReferencesInXml = cfgItem.FindSubItem("OTHERURLREFERENCES") != null;
                _lastCfgItem = cfgItem;
            }
            return _IsOtherUrlReferencesInXml.Value;
        }

        /// <summary>
        /// Returns true when any of the eight sub-items PRICEA to PRICED, with or without VAT, is
        /// configured.
        /// </summary>
        private Boolean IsRawPriceInXmlNeeded(DataExchangeConfig.ExchConfigItem cfgItem)
        {
            if (cfgItem == null)
                return false;
            if (_lastCfgItem != cfgItem || !_IsRawPriceInXml.HasValue)
            {
                _IsRawPriceInXml = cfgItem.FindSubItem("PRICEA") != null ||
                                   cfgItem.FindSubItem("PRICEAWITHVAT") != null ||
                                   cfgItem.FindSubItem("PRICEB") != null ||
                                   cfgItem.FindSubItem("PRICEBWITHVAT") != null ||
                                   cfgItem.FindSubItem("PRICEC") != null ||
                                   cfgItem.FindSubItem("PRICECWITHVAT") != null ||
                                   cfgItem.FindSubItem("PRICED") != null ||
                                   cfgItem.FindSubItem("PRICEDWITHVAT") != null;
                _lastCfgItem = cfgItem;
            }
            return _IsRawPriceInXml.Value;
        }

        /// <summary>
        /// Returns true when ProductLevels, fullcategorytext or categoryurl is configured, so
        /// fullcategorytext loads both inlevels and product levels.
        /// </summary>
        private Boolean isProductLevelsInXmlNeeded(DataExchangeConfig.ExchConfigItem cfgItem)
        {
            if (cfgItem == null)
                return false;
            if (_lastCfgItem != cfgItem || !_ProductLevelsInXml.HasValue)
            {
                _ProductLevelsInXml = cfgItem.FindSubItem("ProductLevels") != null;
                if (!_ProductLevelsInXml.Value) // v productLevels pokryto spojkami
                {
                    if (cfgItem.FindSubItem("fullcategorytext") != null)
                        _ProductLevelsInXml = true;
                    else
                    if (cfgItem.FindSubItem("categoryurl") != null)
                        _ProductLevelsInXml = true;
                }
                _lastCfgItem = cfgItem;
            }

            return _ProductLevelsInXml.Value;
        }

        /// <summary>
        /// Clears all six cached flags and records the new item when the configuration item
        /// changes; an unchanged item keeps its flags.
        /// </summary>
        private void resetCfgFlags(DataExchangeConfig.ExchConfigItem cfgItem)
        {
            if (_lastCfgItem != cfgItem)
            {
                _InlevelsInXml = null;
                _IsExternalCategoriesInXml = null;
                _ProductLevelsInXml = null;
                _IsOtherUrlReferencesInXml = null;
                _IsRawPriceInXml = null;
                _IsProductInDiscountsInXml = null;
                _lastCfgItem = cfgItem;
            }
        }

        /// <summary>
        /// Appends every item of the other collection in order, with no check for duplicates.
        /// </summary>
        public void AddAllItems(SelectedProductCollection collection)
        {
            for (int idx = 0; idx < collection.Count; idx++)
                Add(collection[idx]);
        }

        /// <summary>
        /// Linear search by product ID that returns the first match, or null when nothing matches.
        /// </summary>
        public SelectedProduct FindProduct(Product aProduct)
        {
            for(int idx = 0; idx < Count; idx++)
            {
                SelectedProduct p = this[idx];
                if(p.IDProduct == aProduct.IDProduct)
                {
                    return p;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns precomputed part prices for the product's quantity when the price module allows
        /// final prices, and null otherwise. The table is reloaded whenever IsValid rejects it for
        /// the item's page and key list. ForPage is set after loading because the loader sets only
        /// FirstID and ForCount. The lookup needs an exact match of product ID and quantity, so a
        /// quantity without a row returns null.
        /// </summary>
        internal SelectedProductPart.PartPriceValues GetPartPriceValuesFromDB(SelectedProduct product)
        {
            if (_BusinessCore.PriceModule.CanUseFinalProductPrices)
            {
                var page = GetPageIndex(product.CollectionIndex);
                int[] primaryKeys = GetPrimaryKeys(page);

                if (_finalPartPriceValues == null || !_finalPartPriceValues.IsValid(primaryKeys, page))
                {
                    _finalPartPriceValues = null;
                    _finalPartPriceValues = LoadPartProductPricesTable(primaryKeys);
                    _finalPartPriceValues.ForPage = page;
                }

                SelectedProductPart.PartPriceValues result = null;

                Tuple<int, Double> liquidKey1 = new Tuple<int, Double>(product.IDProduct, product.Count);
                _finalPartPriceValues.TryGetValue(liquidKey1, out result);
                return result;
            }
            else
                return null;
        }

        /// <summary>
        /// Follows the same flow as GetPartPriceValuesFromDB, but for whole-product final prices.
        /// Example: product 101 with Count 2.0 on page 1 loads that page's table once and returns
        /// the row keyed (101, 2.0), or null when there is no such row.
        /// </summary>
        internal SelectedProduct.PriceValues GetPriceValuesFromDB(SelectedProduct product)
        {
            if (_BusinessCore.PriceModule.CanUseFinalProductPrices)
            {
                var page = GetPageIndex(product.CollectionIndex);
                int[] primaryKeys = GetPrimaryKeys(page);

                if (_finalPriceValues == null || !_finalPriceValues.IsValid(primaryKeys, page))
                {
                    _finalPriceValues = null;
                    _finalPriceValues = LoadProductPricesTable(primaryKeys);
                    _finalPriceValues.ForPage = page;
                }

                SelectedProduct.PriceValues result = null;

                Tuple<int, Double> liquidKey1 = new Tuple<int, Double>(product.IDProduct, product.Count);
                _finalPriceValues.TryGetValue(liquidKey1, out result);
                return result;
            }
            else
                return null;
        }

        /// <summary>
        /// Reads final part prices for the given product IDs through the
        /// ReadFinalProductPartPricesIN query. primaryKeys must not be empty, since element 0 is
        /// stored as FirstID. Without an existing price prototype account the empty table is
        /// returned. The caller then caches that empty table for the page, so no new read happens
        /// until the page changes.
        /// </summary>
        private PartPriceValuesTable LoadPartProductPricesTable(Int32[] primaryKeys)
        {
            PartPriceValuesTable result = new PartPriceValuesTable();
            result.FirstID = primaryKeys[0];
            result.ForCount = primaryKeys.Length;
            BusinessConfig.SqlReadQueryConfig spcOnePriceList = null;
            spcOnePriceList = _BusinessCore.Config.GetSqlQuery("ReadFinalProductPartPricesIN");

            DynSql.FilterRoot filterRoot = new DynSql.FilterRoot();
            Account anonymousPriceProto = _BusinessCore.UserSession.UserAccount.GetExistingPricePrototypAccount();
            if (anonymousPriceProto == null)
                return result;

            // The procedure runs under the price prototype account's ID, with language IDs taken
            // from this collection's dynamic SQL and the page's IDs as its IN list. Currency,
            // price context, VAT country and target country are set only when the price module has
            // been created.
            DynSql.SqlProcedure queryP = new DynSql.SqlProcedure(filterRoot, new DynSql.FilterRoot(), null, new DynSql.OrderingSet(), spcOnePriceList, new BusinessConfig.MappedTableList(), anonymousPriceProto.IDAccount);
            queryP.CurrentLanguageID = DynamicSql.SqlProcedure.CurrentLanguageID;
            queryP.DefaultLanguageID = DynamicSql.SqlProcedure.DefaultLanguageID;
            if (_BusinessCore.PriceModuleCreated)
            {
                queryP.CurrencyID = _BusinessCore.PriceModule.ActiveCurrency.IDCurrency;
                queryP.PriceContextID = _BusinessCore.PriceModule.IDPriceContext;
                queryP.VatCountryID = _BusinessCore.PriceModule.ActiveVatCountry.IDCountry;
                queryP.TargetCountryID = _BusinessCore.PriceModule.TargetCountry.IDCountry;
            }
            queryP.InOperatorList = primaryKeys;
            DataList aDataList = new DataList();
            System.Data.CommandType cType;
            System.Data.SqlClient.SqlParameter[] Parameters;
            DynSql.EnumProcedureType epType;
            // Produces the SQL text and its parameters, which are executed as command text below;
            // errors raised here are outside the try block and reach the caller.
            string procedure = queryP.ToSql(DynSql.EnumProcedureType.CommonSecondStage, out cType, out Parameters, out epType);

            try
            {

                // Each row becomes a value keyed by its product ID and the quantity it carries.
                // Any read or add failure, including a duplicate key, is logged to the database,
                // and the rows read so far are returned.
                using (System.Data.Common.DbDataReader dr = _BusinessCore.DBEngineMod.ExecuteReader(queryP.QueryConfig.Name, System.Data.CommandType.Text, procedure, Parameters))
                {
                    while (dr.Read())
                    {
                        int newIDProduct = Convert.ToInt32(dr["intIDProduct"]);
                        SelectedProductPart.PartPriceValues line = new SelectedProductPart.PartPriceValues(dr);

                        Tuple<int, Double> liquidKey = new Tuple<int, Double>(newIDProduct, line.ForCount);
                        result.Add(liquidKey, line);
                    }

                }
            }
            catch (Exception ex)
            {
                _BusinessCore.LogToDB("Error loading PartProductPricesTable: " + ex.Message, ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// Whole-product counterpart of LoadPartProductPricesTable that uses the
        /// ReadFinalProductPricesIN query and follows the same rules for empty key lists, a missing
        /// account and errors.
        /// </summary>
        private PriceValuesTable LoadProductPricesTable(Int32[] primaryKeys)
        {
            PriceValuesTable result = new PriceValuesTable();
            result.FirstID = primaryKeys[0];
            result.ForCount = primaryKeys.Length;
            BusinessConfig.SqlReadQueryConfig spcOnePriceList = null;
            spcOnePriceList = _BusinessCore.Config.GetSqlQuery("ReadFinalProductPricesIN");

            DynSql.FilterRoot filterRoot = new DynSql.FilterRoot();
            Account anonymousPriceProto = _BusinessCore.UserSession.UserAccount.GetExistingPricePrototypAccount();
            if (anonymousPriceProto == null)
                return result;

            DynSql.SqlProcedure queryP = new DynSql.SqlProcedure(filterRoot, new DynSql.FilterRoot(), null, new DynSql.OrderingSet(), spcOnePriceList, new BusinessConfig.MappedTableList(), anonymousPriceProto.IDAccount);
            queryP.CurrentLanguageID = DynamicSql.SqlProcedure.CurrentLanguageID;
            queryP.DefaultLanguageID = DynamicSql.SqlProcedure.DefaultLanguageID;
            if (_BusinessCore.PriceModuleCreated)
            {
                queryP.CurrencyID = _BusinessCore.PriceModule.ActiveCurrency.IDCurrency;
                queryP.PriceContextID = _BusinessCore.PriceModule.IDPriceContext;
                queryP.VatCountryID = _BusinessCore.PriceModule.ActiveVatCountry.IDCountry;
                queryP.TargetCountryID = _BusinessCore.PriceModule.TargetCountry.IDCountry;
            }
            queryP.InOperatorList = primaryKeys;
            DataList aDataList = new DataList();
            System.Data.CommandType cType;
            System.Data.SqlClient.SqlParameter[] Parameters;
            DynSql.EnumProcedureType epType;
            string procedure = queryP.ToSql(DynSql.EnumProcedureType.CommonSecondStage, out cType, out Parameters, out epType);

            try
            {
                // A duplicate (product ID, quantity) row makes Add throw; the catch below logs it
                // and keeps the rows added earlier.
                using (System.Data.Common.DbDataReader dr = _BusinessCore.DBEngineMod.ExecuteReader(queryP.QueryConfig.Name, System.Data.CommandType.Text, procedure, Parameters))
                {
                    while (dr.Read())
                    {
                        int newIDProduct = Convert.ToInt32(dr["intIDProduct"]);
                        SelectedProduct.PriceValues line = new SelectedProduct.PriceValues(dr);

                        Tuple<int, Double> liquidKey = new Tuple<int, Double>(newIDProduct, line.ForCount);
                        result.Add(liquidKey, line);
                    }

                }
            }
            catch (Exception ex)
            {
                _BusinessCore.LogToDB("Error loading ProductPricesTable: " + ex.Message, ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// True only when a product price table exists and holds at least one row; an empty table,
        /// left by a missing account or a failed read, counts as not loaded.
        /// </summary>
        internal bool IsFinishedPricesLoadedFromDB()
        {
            return _finalPriceValues != null && _finalPriceValues.Count > 0; 
        }

        /// <summary>
        /// Applies the same test to the part price table.
        /// </summary>
        internal bool IsFinishedPartPricesLoadedFromDB()
        {
            return _finalPartPriceValues != null && _finalPartPriceValues.Count > 0;
        }
    }
}
