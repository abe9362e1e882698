/*
 * Transaction collections whose view is narrowed by transaction state. The base class keeps four
 * flags, all true at first. Whenever one changes, it rebuilds a single OR group in the view filter
 * with one "Status =" condition per flag that is set. Subclasses fix the owner, either a points
 * account or an order, and the account variant can return a view of prepared transactions only.
 */
using System;

using DynSql = Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.BusinessLayer.Loyalty
{
    public class LoyalityPointsTransactionCollection : BasicCollection
    {
        #region Members
        /// <summary>
        /// All four start true, so a new collection shows every state.
        /// </summary>
        private bool _committed = true;
        private bool _cancelled = true;
        private bool _prepared = true;
        private bool _invalid = true;
        #endregion

        #region Constructors
        public LoyalityPointsTransactionCollection(BasicCollection ParentCollection): base(ParentCollection)
        {
            // Each constructor builds the state filter straight away, so the OR group exists
            // before the collection is used.
            updateStateFilters();
        }
        public LoyalityPointsTransactionCollection(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName)
        {
            updateStateFilters();
        }
        public LoyalityPointsTransactionCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner) : base(inpBussinessCore, inpName, Owner)
        {
            updateStateFilters();
        }
        #endregion

        #region Properties

        public bool Committed
        {
            get { return _committed; }
            // Each flag setter rebuilds the group at once. Clearing the last flag that is still
            // true makes the rebuild throw.
            set
            {
                _committed = value;
                updateStateFilters();
            }
        }
        public bool Cancelled
        {
            get { return _cancelled; }
            set
            {
                _cancelled = value;
                updateStateFilters();
            }
        }
        public bool Prepared
        {
            get { return _prepared; }
            set
            {
                _prepared = value;
                updateStateFilters();
            }
        }
        public bool Invalid
        {
            get { return _invalid; }
            set
            {
                _invalid = value;
                updateStateFilters();
            }
        }
        #endregion

        #region Private methods
        private void updateStateFilters()
        {
            // vyhledame prislusny operator
            DynSql.FilterBindOperator And = null;

            // Finds the first OR operator at the top of the view filter and empties it for reuse,
            // so repeated rebuilds do not pile up groups. Despite its name, And holds this OR
            // operator.
            if (ViewFilter.FilterRoot.ChildItems.Count > 0)
            {
                foreach (DynSql.IFilter f in ViewFilter.FilterRoot.ChildItems)
                {
                    if (f is DynSql.FilterBindOperator)
                    {
                        DynSql.FilterBindOperator bo = f as DynSql.FilterBindOperator;
                        if (bo.EnumOperator == DynSql.EnumBindOperator.opOr)
                        {
                            And = bo;
                            And.ChildItems.Clear();
                            break;
                        }
                    }
                }
            }
            // When no OR group is found, as on the first call, a new one is added.
            if (And == null)
                And = ViewFilter.FilterRoot.AddFilterOperator(DynSql.EnumBindOperator.opOr);

            BusinessConfig.ConstraintDef constraint = _BusinessCore.Config.GetConstraint("Status");

            // The conditions are OR'ed. For example, with Committed false and the rest true, the
            // view keeps rows whose Status is CANCELED, PREPARED or NOT_VALID.
            if (_committed) // do we want commited transactions?
            {
                DynSql.WhereFilterValue WhereFilterValue = And.AddFilterValue(constraint);
                WhereFilterValue.CompareOperator = DynSql.EnumCompareOperator.opEqual;
                WhereFilterValue.Value = (int)EnumPointsTransactionState.COMMITTED;
            }

            if (_cancelled) // do we want canceled transactions?
            {
                DynSql.WhereFilterValue WhereFilterValue = And.AddFilterValue(constraint);
                WhereFilterValue.CompareOperator = DynSql.EnumCompareOperator.opEqual;
                WhereFilterValue.Value = (int)EnumPointsTransactionState.CANCELED;
            }


            if (_prepared) // do we want prepared transactions?
            {
                DynSql.WhereFilterValue WhereFilterValue = And.AddFilterValue(constraint);
                WhereFilterValue.CompareOperator = DynSql.EnumCompareOperator.opEqual;
                WhereFilterValue.Value = (int)EnumPointsTransactionState.PREPARED;
            }


            if (_invalid) // do we want invalid transactions?
            {
                DynSql.WhereFilterValue WhereFilterValue = And.AddFilterValue(constraint);
                WhereFilterValue.CompareOperator = DynSql.EnumCompareOperator.opEqual;
                WhereFilterValue.Value = (int)EnumPointsTransactionState.NOT_VALID;
            }

            // Checked after the group was cleared and refilled. When it throws, the new flag value
            // is already stored and the OR group is empty.
            if (!_committed && !_cancelled && !_invalid && !_prepared)
            {// no filter
                throw new Exception("Invalid state filter");
            }

        }

        /// <summary>
        /// Odstrani vsechny stavove filtry
        /// </summary>
        private void removeStateFilters()
        {
            // Looks up one matching "Status =" condition at a time and removes it, stopping when
            // the lookup returns null.
            while (true) // dokud se najdou nejaké vazby s tímto constraintem
            {
                DynSql.WhereFilterValue wfv = ViewFilter.FilterRoot.IsAppliedConstr("Status", DynSql.EnumCompareOperator.opEqual);
                if (wfv != null)
                    ViewFilter.FilterRoot.RemoveFilterValue(wfv);
                else
                    return;
            }
        }

        #endregion

    }

    /// <summary>
    /// Collection owned by a points account; LoyalityPointsAccount builds its transaction lists
    /// from this type.
    /// </summary>
    public class LoyalityPointsTransactionCollectionForPointAccount : LoyalityPointsTransactionCollection
    {
        #region Constructors
        public LoyalityPointsTransactionCollectionForPointAccount(BasicCollection ParentCollection)
            : base(ParentCollection)
        {
        }

        public LoyalityPointsTransactionCollectionForPointAccount(BusinessCore inpBussinessCore, string inpName, LoyalityPointsAccount Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }
        #endregion

        #region Public methods
        public LoyalityPointsTransactionCollectionForPointAccount GetPreparedTransaction()
        {
            // Each call adds a new AND group to this collection's view filter instead of reusing
            // one, so groups accumulate over repeated calls. A row must also pass the state OR
            // group, and PREPARED satisfies both.
            DynSql.FilterBindOperator And = ViewFilter.FilterRoot.AddFilterOperator(DynSql.EnumBindOperator.opAnd);
            DynSql.WhereFilterValue WhereFilterValue = And.AddFilterValue(_BusinessCore.Config.GetConstraint("status"));
            WhereFilterValue.Value = (int)EnumPointsTransactionState.PREPARED;
            WhereFilterValue.CompareOperator = DynSql.EnumCompareOperator.opEqual;
            
            // The as cast gives null if GetView returns an object of another type.
            return GetView() as LoyalityPointsTransactionCollectionForPointAccount;
        }

        #endregion

    }

    /// <summary>
    /// Order-owned variant with the same state flags, used by the account's per-order queries.
    /// </summary>
    public class LoyalityPointsTransactionCollectionForOrder : LoyalityPointsTransactionCollection
    {
        #region Constructors
        public LoyalityPointsTransactionCollectionForOrder(BusinessCore inpBussinessCore, string inpName, Order Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }
        #endregion

    }
}
