/*
 * Represents a list of orders that can be filtered and summed on demand. The Year and OrderStates
 * setters write matching DateCreated and OrderState conditions into both the ViewFilter and
 * DynamicSql filter trees. LoadSumOfPrices later reads the DynamicSql state to build the
 * SumOfOrders query, so the sums reflect whatever filters are set before sumOfOrderPrices is first
 * read. A computed sum is cached under a hash of the built procedure for SumCachingTime minutes.
 * GetAssignedProcessingReasons fetches processing reasons for each personal-data holder through a
 * sub-query created on first use, and the account subclass adds newest-first ordering.
 */
using System;
using System.Data;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.BusinessLayer.GDPR;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Holds the twelve sums that LoadSumOfPrices reads by column position. Result columns 0–5 fill
    /// the six base properties in declaration order, and columns 6–11 fill the six InOrderCurrency
    /// ones. EvaluationTime records when the query ran.
    /// </summary>
    public class SumOfOrderPrices
    {
        public Double AllPiecesPrice { get; set; }
        public Double AllPiecesPriceWithVat { get; set; }
        public Double PriceAndShipping { get; set; }
        public Double PriceAndShippingWithVat { get; set; }
        public Double TotalPrice { get; set; }
        public Double TotalPriceWithVat { get; set; }
        
        public Double AllPiecesPriceInOrderCurrency { get; set; }
        public Double AllPiecesPriceWithVatInOrderCurrency { get; set; }
        public Double PriceAndShippingInOrderCurrency { get; set; }
        public Double PriceAndShippingWithVatInOrderCurrency { get; set; }
        public Double TotalPriceInOrderCurrency { get; set; }
        public Double TotalPriceWithVatInOrderCurrency { get; set; }
        public DateTime EvaluationTime { get; set; }
    }

    public class OrderCollection : BasicCollection
    {
        protected OrderCollection(BusinessCore inpBussinessCore, String inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner) { }

        public OrderCollection(BusinessCore inpBussinessCore, String inpName)
            : base(inpBussinessCore, inpName) { }

        public OrderCollection(BasicCollection inParentCollection)
            : base(inParentCollection) { }

        /// <summary>
        /// Set at the end of every LoadSumOfPrices run, whether the sums came from the cache, the
        /// database or an empty result. Once it is true, sumOfOrderPrices returns the stored object
        /// without querying again.
        /// </summary>
        private bool SumOfOrderPricesLoaded = false;

        /// <summary>
        /// All sums start at 0, which is what callers see when the query returns no rows or a
        /// column is null.
        /// </summary>
        private SumOfOrderPrices _SumOfOrderPrices = new SumOfOrderPrices();
        /// <summary>
        /// Cache lifetime in minutes for a computed sum; LoadSumOfPrices replaces a value of 0 or
        /// less with 20.
        /// </summary>
        private int _sumCachingTime = 20; // n minut kesovat...

        private Nullable<Int16> _year;
        /// <summary>
        /// Vyber objednavek podle roku vytvoreni
        /// </summary>
        public Nullable<Int16> Year
        {
            get
            {
                return _year;
            }
            // A non-null year writes four conditions: DateCreated GT 1 January 00:00 and LT 31
            // December 23:59:59 of that year, in both ViewFilter and DynamicSql. An existing
            // condition with the same column and operator is reused and overwritten, so setting
            // the year twice does not stack filters. Null removes all four. A year outside 1–9999
            // makes the DateTime constructor throw, and _year is left unchanged.
            set
            {
                WhereFilterValue filter;
                if (value != null)
                {
                    // IsAppliedConstr looks for an existing DateCreated LT condition, and a new
                    // one is added from the configured constraint only when none exists.
                    if ((filter = ViewFilter.FilterRoot.IsAppliedConstr("DateCreated", EnumCompareOperator.LT)) == null)
                        filter = ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("DateCreated"));
                    filter.CompareOperator = EnumCompareOperator.LT;
                    filter.Value = new DateTime((int)value, 12, 31, 23, 59, 59);

                    if ((filter = ViewFilter.FilterRoot.IsAppliedConstr("DateCreated", EnumCompareOperator.GT)) == null)
                        filter = ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("DateCreated"));
                    filter.CompareOperator = EnumCompareOperator.GT;
                    filter.Value = new DateTime((int)value, 1, 1);


                    // The same pair goes into DynamicSql, which LoadSumOfPrices copies to build
                    // the sum query; without it the sums would ignore the year.
                    if ((filter = DynamicSql.FilterRoot.IsAppliedConstr("DateCreated", EnumCompareOperator.LT)) == null)
                        filter = DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("DateCreated"));
                    filter.CompareOperator = EnumCompareOperator.LT;
                    filter.Value = new DateTime((int)value, 12, 31, 23, 59, 59);

                    if ((filter = DynamicSql.FilterRoot.IsAppliedConstr("DateCreated", EnumCompareOperator.GT)) == null)
                        filter = DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("DateCreated"));
                    filter.CompareOperator = EnumCompareOperator.GT;
                    filter.Value = new DateTime((int)value, 1, 1);
                }
                else  // odstranit filter vsude
                {
                    if ((filter = ViewFilter.FilterRoot.IsAppliedConstr("DateCreated", EnumCompareOperator.LT)) != null)
                        ViewFilter.FilterRoot.RemoveFilterValue(filter);
                    if ((filter = ViewFilter.FilterRoot.IsAppliedConstr("DateCreated", EnumCompareOperator.GT)) != null)
                        ViewFilter.FilterRoot.RemoveFilterValue(filter);

                    if ((filter = DynamicSql.FilterRoot.IsAppliedConstr("DateCreated", EnumCompareOperator.LT)) != null)
                        DynamicSql.FilterRoot.RemoveFilterValue(filter);
                    if ((filter = DynamicSql.FilterRoot.IsAppliedConstr("DateCreated", EnumCompareOperator.GT)) != null)
                        DynamicSql.FilterRoot.RemoveFilterValue(filter);
                }

                // Stored only after the filters are updated, so the getter returns the last value
                // whose filters were written.
                _year = value;
            }
        }

        /// <summary>
        /// Module whose ExecuteQuery runs the sum query in LoadSumOfPrices.
        /// </summary>
        internal override BaseModule Get_Module() { return _BusinessCore.MicroCore.Orders.Order; }

        /// <summary>
        /// Hides the base indexer to return an Order; the cast throws InvalidCastException if
        /// GetObject returns anything else.
        /// </summary>
        public new Order this[int index]
        {
            get { return (Order)GetObject(index); }
        }

        /// <summary>
        /// Computes sums over the whole collection from the current DynamicSql filters, ordering
        /// and owner. It uses the cache when an entry exists for the same procedure hash; otherwise
        /// it queries and caches a non-empty result.
        /// </summary>
        private void LoadSumOfPrices()
        {
            SqlReadQueryConfig sqlQuery = _BusinessCore.Config.GetSqlQuery("SumOfOrders");
            // Built from Copy() of each DynamicSql part; when InnerFilterRoot is null, null is
            // passed in its place.
            var dynSql = new SqlProcedure(DynamicSql.FilterRoot.Copy(), DynamicSql.ParamsFilterRoot.Copy(),
                DynamicSql.InnerFilterRoot?.Copy(),
                DynamicSql.Ordering.Copy(), sqlQuery, new MappedTableList(), _BusinessCore.UserSession.IDAccount);

            dynSql.SelectedFields = new SelectedFields();
            if (ParentObject != null)
                dynSql.OwnerID = ParentObject.PrimaryKey;

            DataList resultData = new DataList();
            // The key is the SumOfOrders name plus dynSql.ToHash(). The is-check also rejects an
            // entry of another type stored under that key, which then falls through to a fresh
            // query.
            Object cacheObject = _BusinessCore.Cache.Get("SumOfOrders", dynSql.ToHash(), 0, 0, 0, 0, 0);
            if (cacheObject != null && cacheObject is SumOfOrderPrices)
            {
                // Takes the cached instance itself, so this collection and the cache share one
                // object, and EvaluationTime shows when that object was first computed.
                _SumOfOrderPrices = cacheObject as SumOfOrderPrices;
            }
            else
            {
                Get_Module().ExecuteQuery(dynSql, ref resultData);
                // With no rows nothing is cached and the fields keep their current values (all 0
                // on a first load), yet the loaded flag is still set below.
                if (resultData.Count > 0)
                {
                    if (resultData[0].Data[0] != null && !(resultData[0].Data[0] == System.DBNull.Value))
                    {
                        _SumOfOrderPrices.AllPiecesPrice = Convert.ToDouble(resultData[0].Data[0]);
                    }
                    if (resultData[0].Data[1] != null && !(resultData[0].Data[1] == System.DBNull.Value))
                    {
                        _SumOfOrderPrices.AllPiecesPriceWithVat = Convert.ToDouble(resultData[0].Data[1]);
                    }
                    if (resultData[0].Data[2] != null && !(resultData[0].Data[2] == System.DBNull.Value))
                    {
                        _SumOfOrderPrices.PriceAndShipping = Convert.ToDouble(resultData[0].Data[2]);
                    }
                    if (resultData[0].Data[3] != null && !(resultData[0].Data[3] == System.DBNull.Value))
                    {
                        _SumOfOrderPrices.PriceAndShippingWithVat = Convert.ToDouble(resultData[0].Data[3]);
                    }
                    if (resultData[0].Data[4] != null && !(resultData[0].Data[4] == System.DBNull.Value))
                    {
                        _SumOfOrderPrices.TotalPrice = Convert.ToDouble(resultData[0].Data[4]);
                    }
                    if (resultData[0].Data[5] != null && !(resultData[0].Data[5] == System.DBNull.Value))
                    {
                        _SumOfOrderPrices.TotalPriceWithVat = Convert.ToDouble(resultData[0].Data[5]);
                    }
                    if (resultData[0].Data[6] != null && !(resultData[0].Data[6] == System.DBNull.Value))
                    {
                        _SumOfOrderPrices.AllPiecesPriceInOrderCurrency = Convert.ToDouble(resultData[0].Data[6]);
                    }
                    if (resultData[0].Data[7] != null && !(resultData[0].Data[7] == System.DBNull.Value))
                    {
                        _SumOfOrderPrices.AllPiecesPriceWithVatInOrderCurrency = Convert.ToDouble(resultData[0].Data[7]);
                    }
                    if (resultData[0].Data[8] != null && !(resultData[0].Data[8] == System.DBNull.Value))
                    {
                        _SumOfOrderPrices.PriceAndShippingInOrderCurrency = Convert.ToDouble(resultData[0].Data[8]);
                    }
                    if (resultData[0].Data[9] != null && !(resultData[0].Data[9] == System.DBNull.Value))
                    {
                        _SumOfOrderPrices.PriceAndShippingWithVatInOrderCurrency = Convert.ToDouble(resultData[0].Data[9]);
                    }
                    if (resultData[0].Data[10] != null && !(resultData[0].Data[10] == System.DBNull.Value))
                    {
                        _SumOfOrderPrices.TotalPriceInOrderCurrency = Convert.ToDouble(resultData[0].Data[10]);
                    }
                    if (resultData[0].Data[11] != null && !(resultData[0].Data[11] == System.DBNull.Value))
                    {
                        _SumOfOrderPrices.TotalPriceWithVatInOrderCurrency = Convert.ToDouble(resultData[0].Data[11]);
                    }
                    _SumOfOrderPrices.EvaluationTime = DateTime.Now;
                    // Example: a SumCachingTime of 5 gives an entry that expires 5 minutes from
                    // now, while 0 or -3 falls back to 20 minutes.
                    int lifeTime = _sumCachingTime;
                    if (lifeTime <= 0) lifeTime = 20;
                    // Stored with an absolute expiry time and the non-persistent tag under the
                    // same name and hash used for the lookup above, so a later load whose
                    // procedure has an equal hash reuses it.
                    _BusinessCore.Cache.Add("SumOfOrders", dynSql.ToHash(), _SumOfOrderPrices, 0, 0, 0, 0, 0, Quaretix.InShop.Misc.Cache.CacheManager.Item.ITEM_TAG_NONPERSISTENT, DateTime.Now.AddMinutes(lifeTime));
                }
            }
            SumOfOrderPricesLoaded = true;
        }

        /// <summary>
        /// Loads lazily: the first read triggers LoadSumOfPrices, so Year, OrderStates and other
        /// filters must be set before it. Later filter changes do not reload the sums, because
        /// nothing in this class clears SumOfOrderPricesLoaded.
        /// </summary>
        public SumOfOrderPrices sumOfOrderPrices
        {
            get
            {
                if (!SumOfOrderPricesLoaded) LoadSumOfPrices();
                return _SumOfOrderPrices;
            }
        }

        /// <summary>
        /// Read only when a result is stored, so a change affects later cache entries, not one
        /// already added.
        /// </summary>
        public int SumCachingTime { get => _sumCachingTime; set => _sumCachingTime = value; }
        
    
    /// <summary>
    /// Index i stands for OrderState value i, and true means orders in that state are included.
    /// </summary>
    private bool[] _orderStates;
        /// <summary>
        /// orderState: Vracet obejdnvky podle stavu: Zalozene (pokud nebylo vybrano zadne hodnoty, nefiltrovat)... 
        /// </summary>
        public bool[] OrderStates
        {
            get { return _orderStates; }
            // Example: {false, true, true} yields one OR group (OrderState = 1 OR OrderState = 2)
            // in each filter tree. An array that is all false adds nothing, so no state filter
            // applies, and null removes the group.
            set
            {
                // a new selection replaces the previous one's OR group, which setting null removes
                if (value != null) OrderStates = null;
                _orderStates = value;
                if (_orderStates == null)
                {
                    // Finds the first OrderState EQ condition and removes its parent operator,
                    // which takes the whole OR group with it in one step.
                    WhereFilterValue filter = DynamicSql.FilterRoot.IsAppliedConstr("OrderState", EnumCompareOperator.EQ);
                    if (filter != null)
                    {
                        DynamicSql.FilterRoot.RemoveFilterOperator(filter.Parent);
                    }

                    filter = ViewFilter.FilterRoot.IsAppliedConstr("OrderState", EnumCompareOperator.EQ);
                    if (filter != null)
                    {
                        ViewFilter.FilterRoot.RemoveFilterOperator(filter.Parent);
                    }
                }
                else
                {
                    // Both operators are created only on the first true entry, so an array that is
                    // all false never adds an empty group.
                    FilterBindOperator xrootOperator = null;
                    FilterBindOperator xrootViewOperator = null;
                    ConstraintDef constr = _BusinessCore.Config.GetConstraint("OrderState");
                    // Lookup key for FindExactWhereValue: the constraint's name with the "="
                    // operator.
                    WhereConstraint whereConstr = new BusinessConfig.WhereConstraint();
                    whereConstr.Constraint = constr.Name;
                    whereConstr.Operator = "=";
                    for (int i = 0; i < _orderStates.Length; i++)
                    {
                        bool bAssign = _orderStates[i];
                        int val = i;
                        if (bAssign)
                        {
                            if (xrootOperator == null)
                                xrootOperator = DynamicSql.FilterRoot.AddFilterOperator(EnumBindOperator.OR);
                            if (xrootViewOperator == null)
                                xrootViewOperator = ViewFilter.FilterRoot.AddFilterOperator(EnumBindOperator.OR);

                            // finalni podmina
                            WhereFilterValue valAssigned = xrootOperator.FindExactWhereValue(whereConstr, val);
                            // The condition is added only when an equal one is not already in the
                            // group, so a state is never listed twice.
                            if (valAssigned == null)
                            {
                                valAssigned = xrootOperator.AddFilterValue(constr);
                                valAssigned.Value = i;
                                valAssigned.CompareOperator = EnumCompareOperator.EQ;
                            }

                            valAssigned = xrootViewOperator.FindExactWhereValue(whereConstr, val);
                            if (valAssigned == null)
                            {
                                valAssigned = xrootViewOperator.AddFilterValue(constr);
                                valAssigned.Value = i;
                                valAssigned.CompareOperator = EnumCompareOperator.EQ;
                            }
                        }
                        else
                        {
                            // Removes a state only from a group already created in this loop;
                            // while the operators are still null, nothing has been added to
                            // remove.
                            if (xrootOperator != null)
                            {
                                WhereFilterValue valAssigned = xrootOperator.FindExactWhereValue(whereConstr, val);
                                if (valAssigned != null) xrootOperator.RemoveFilterValue(valAssigned);
                            }
                            if (xrootViewOperator != null)
                            {
                                WhereFilterValue valAssigned = xrootViewOperator.FindExactWhereValue(whereConstr, val);
                                if (valAssigned != null) xrootViewOperator.RemoveFilterValue(valAssigned);
                            }
                        }
                    }
                    // Drops a group left with no children, so neither tree keeps an empty OR.
                    if (xrootOperator != null && xrootOperator.ChildItems.Count == 0)
                    {
                        DynamicSql.FilterRoot.RemoveFilterOperator(xrootOperator);
                    }
                    if (xrootViewOperator != null && xrootViewOperator.ChildItems.Count == 0)
                    {
                        ViewFilter.FilterRoot.RemoveFilterOperator(xrootViewOperator);
                    }
                }
            }
        }
        
        private SubQueryPageCollection _assignedReasonsSubQuery;

        /// <summary>
        /// Načíst důvody zpracování u osobních dat v objednávce
        /// </summary>
        /// <param name="index">Index v seznamu osobních dat objednávek</param>
        /// <param name="personalDataHolder">Osobní data pro objednávku</param>
        /// <param name="enableCache">Zapnout cacheování</param>
        public AssignedProcessingReasonCollection GetAssignedProcessingReasons(int index, PersonalDataHolder personalDataHolder, bool enableCache)
        {
            // Created once per collection, so enableCache takes effect only on this first call and
            // is ignored afterwards.
            if (_assignedReasonsSubQuery == null)
            {
                _assignedReasonsSubQuery = new SubQueryPageCollection(this, typeof(AssignedProcessingReasonCollection), "IDPersonalDataHolder");
                _assignedReasonsSubQuery.InPropertyIndex = "IDPersonalDataHolder";
                _assignedReasonsSubQuery.CacheEnabled = enableCache;
            }

            // Looks up reasons by the holder's IDPersonalDataHolder at the given index. A null
            // personalDataHolder throws NullReferenceException, and the as-cast returns null if
            // the result is another collection type.
            BasicCollection bc = _assignedReasonsSubQuery.FindValuesByID(personalDataHolder.IDPersonalDataHolder, index);
            return bc as AssignedProcessingReasonCollection;
        }
    }

    /// <summary>
    /// Adds no behaviour; it only forwards constructors to OrderCollection, including the protected
    /// owner-based one.
    /// </summary>
    public class MergedOrderCollection : OrderCollection
    {
        public MergedOrderCollection(BusinessCore inpBussinessCore, String inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner) { }

        public MergedOrderCollection(BasicCollection inParentCollection)
            : base(inParentCollection) { }
    }

    /// <summary>
    /// Kolekce objednavek naviazanych do ucstu
    /// </summary>
    public class AccountOrderCollection : OrderCollection
    {
        public AccountOrderCollection(BusinessCore inpBussinessCore, String inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner) { }

        public AccountOrderCollection(BasicCollection inParentCollection)
            : base(inParentCollection) { }

        /// <summary>
        /// Sorts by DateCreated descending, newest first, and adds this ordering to DynamicSql
        /// only, not to ViewFilter.
        /// </summary>
        protected override void AddBasicConditions()
        {
            Ordering ordering = new Ordering(_BusinessCore.Config.GetConstraint("DateCreated"));
            ordering.IsDesc = true;
            DynamicSql.Ordering.Add(ordering);
        }
    }
}
