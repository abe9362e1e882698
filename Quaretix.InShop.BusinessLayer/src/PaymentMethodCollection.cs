/*
 * Loads payment methods through the shared collection base and narrows them with filter conditions
 * kept in two parallel trees, ViewFilter and DynamicSql, which each setter here updates together.
 * The account type, price and payment type setters either overwrite a condition already applied
 * for a constraint and operator or add one built from the named config constraint, so repeated
 * sets do not stack conditions. Payment types act differently on a ManuallyFilled collection:
 * items already held are pruned in memory instead of being filtered by query. SelectByPrice works
 * only on items already held, copying matches into a new manually filled collection.
 */
using System.Web;
using Quaretix.InShop.MicroCore.Orders;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.BusinessLayer.DataExchangeConfig;
using Quaretix.InShop.BusinessLayer.DynSql;
using System.Xml.XPath;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Represents a collection of payment methods.
    /// </summary>
    public class PaymentMethodCollection : BasicCollection
    {
        /// <summary>
        /// Last value given to AccountType; the filter itself lives in the two filter trees.
        /// </summary>
        private EnumAccountType   _AccountType;
        /// <summary>
        /// Last array given to PaymentTypes, kept even when null or empty; the in-memory pruning
        /// loop reads it.
        /// </summary>
        private short[]           _PaymentTypes;
        /// <summary>
        /// int.MinValue is the no-price sentinel, and also the value that makes the Price setter
        /// drop its conditions.
        /// </summary>
        private double             _Price = int.MinValue;
        /// <summary>
        ///  constructor.
        /// </summary>
        public PaymentMethodCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        { }
        /// <summary>
        /// Creates instance of PaymentMethodCollection.
        /// </summary>
        /// <param name="inpBussinessCore">Reference to BusinessCore instance.</param>
        /// <param name="inpName">Collection name.</param>
        /// <param name="Owner">The object from which that property was read.</param>
        public PaymentMethodCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        { }
        /// <summary>
        /// Creates instance of PaymentMethodCollection
        /// </summary>
        /// <param name="inParentCollection">Parent collection.</param>
        public PaymentMethodCollection(BasicCollection inParentCollection)
            : base(inParentCollection)
        { }
        protected override void AddBasicConditions()
        {
            // Base conditions go first; the configured "Ordering" constraint is then added as a
            // sort, except when the core runs for data exchange.
            base.AddBasicConditions();
            if (!_BusinessCore.ForExchange)
            {
                ConstraintDef ConstrOrder = _BusinessCore.Config.GetConstraint("Ordering");
                _DynamicSql.Ordering.Add(new DynSql.Ordering(ConstrOrder));
            }
         }
        /// <summary>
        /// Returns a module object.
        /// </summary>
        internal override MicroCore.BaseModule Get_Module()
        {
            // Payment method rows are served by the Orders payment method module of the micro
            // core.
            return _BusinessCore.MicroCore.Orders.PaymentMethod;
        }
        /// <summary>
        /// Returns an indexed object.
        /// </summary>
        /// <param name="index">The ordinal number of the object.</param>
        /// <returns>A reference to a payment method.</returns>
        public PaymentMethod this[int index]
        {
            // The cast expects every stored object to be a PaymentMethod; any other type throws
            // InvalidCastException.
            get { return (PaymentMethod)GetObject(index); }
        }
        /// <summary>
        /// Acount type for selection
        /// </summary>
        public EnumAccountType AccountType
        {
            get
            {
                return _AccountType;
            }
            set
            {
                WhereFilterValue filter;
                // An AccountType condition already applied with BitAnd is reused and only its
                // value changed; otherwise a new one is added to the view tree.
                if ((filter = ViewFilter.FilterRoot.IsAppliedConstr("AccountType", EnumCompareOperator.BitAnd)) != null) filter.Value = (short)value;
                else
                {
                    filter = ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("AccountType"));
                    filter.CompareOperator = EnumCompareOperator.BitAnd;
                    filter.Value = (short)value;
                }
                // Same step for the SQL tree, so the view and the query carry the same account
                // type value.
                if ((filter = DynamicSql.FilterRoot.IsAppliedConstr("AccountType", EnumCompareOperator.BitAnd)) != null) filter.Value = (short)value;
                else
                {
                    filter = DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("AccountType"));
                    filter.CompareOperator = EnumCompareOperator.BitAnd;
                    filter.Value = (short)value;
                }
                // The field is updated only after both trees hold the new value.
                _AccountType = value;
            }
        }

        public double Price
        {
            get
            {
                return _Price;
            }
            set
            {
                WhereFilterValue filter;

                // remove price
                if (value == int.MinValue)
                {
                    // Passing int.MinValue removes both the MinPrice and MaxPrice conditions from
                    // both trees; _Price is not assigned in this branch.
                    if ((filter = ViewFilter.FilterRoot.IsAppliedConstr("MinPrice", EnumCompareOperator.LessEqual)) != null)
                    {
                        ViewFilter.FilterRoot.RemoveFilterValue(filter);
                    }
                    if ((filter = DynamicSql.FilterRoot.IsAppliedConstr("MinPrice", EnumCompareOperator.LessEqual)) != null)
                    {
                        DynamicSql.FilterRoot.RemoveFilterValue(filter);
                    }
                    if ((filter = ViewFilter.FilterRoot.IsAppliedConstr("MaxPrice", EnumCompareOperator.GreaterEqual)) != null)
                    {
                        ViewFilter.FilterRoot.RemoveFilterValue(filter);
                    }
                    if ((filter = DynamicSql.FilterRoot.IsAppliedConstr("MaxPrice", EnumCompareOperator.GreaterEqual)) != null)
                    {
                        DynamicSql.FilterRoot.RemoveFilterValue(filter);
                    }

                }
                else
                {

                    // the minimum price
                    if ((filter = ViewFilter.FilterRoot.IsAppliedConstr("MinPrice", EnumCompareOperator.LessEqual)) != null) filter.Value = value;
                    else
                    {
                        // One value feeds both bounds: it is compared LessEqual against the
                        // MinPrice constraint and GreaterEqual against the MaxPrice constraint,
                        // testing it against both ends of a method's price range.
                        filter = ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("MinPrice"));
                        filter.CompareOperator = EnumCompareOperator.LessEqual;
                        filter.Value = value;
                    }
                    if ((filter = DynamicSql.FilterRoot.IsAppliedConstr("MinPrice", EnumCompareOperator.LessEqual)) != null) filter.Value = value;
                    else
                    {
                        filter = DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("MinPrice"));
                        filter.CompareOperator = EnumCompareOperator.LessEqual;
                        filter.Value = value;
                    }
                    // the maximum price
                    if ((filter = ViewFilter.FilterRoot.IsAppliedConstr("MaxPrice", EnumCompareOperator.GreaterEqual)) != null) filter.Value = value;
                    else
                    {
                        filter = ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("MaxPrice"));
                        filter.CompareOperator = EnumCompareOperator.GreaterEqual;
                        filter.Value = value;
                    }
                    if ((filter = DynamicSql.FilterRoot.IsAppliedConstr("MaxPrice", EnumCompareOperator.GreaterEqual)) != null) filter.Value = value;
                    else
                    {
                        filter = DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("MaxPrice"));
                        filter.CompareOperator = EnumCompareOperator.GreaterEqual;
                        filter.Value = value;
                    }
                    // _Price changes only when a real price, not the sentinel, was set.
                    _Price = value;
                }
            }
        }

        /// <summary>
        /// Payment method type for selection
        /// </summary>
        public short[] PaymentTypes
        {
            get
            {
                return _PaymentTypes;
            }
            set
            {
                // Stored before filtering so the pruning loop below reads the new array through
                // _PaymentTypes.
                _PaymentTypes = value;

                if (value != null && value.Length > 0)
                {
                    // For a collection that is not manually filled, the types become one OR group
                    // of Equal conditions in each tree.
                    if (!ManuallyFilled) SetPaymentTypesCondition(value);
                    else
                    {
                        // Walks backward so RemoveItem only shifts positions already visited; a
                        // forward walk would skip the item after each removal.
                        for (int i = Count - 1; i >= 0; i--)
                        {
                            PaymentMethod paymentMethod = this[i];
                            // Items failing IsTypeOf against the whole array are dropped; nothing
                            // in this setter adds them back later.
                            if (!paymentMethod.IsTypeOf(_PaymentTypes))
                            {
                                RemoveItem(i);
                            }
                        }
                    }
                }
                else
                {
                    // A null or empty array clears the type conditions from both trees; on a
                    // manually filled collection, items pruned earlier stay removed.
                    RemovePaymentTypeConditions();
                }
            }
        }
        /// <summary>
        /// Determines if method should be filtered by currency.
        /// </summary>
        public bool IsFilteredByCurrency { get; set; }
        /// <summary>
        /// Determines if payment method should be filtered by domain.
        /// </summary>
        public bool IsFilteredByDomain { get; set; }
        /// <summary>
        /// Determines if payment method should be fltered by a country.
        /// </summary>
        public bool IsFilteredByCountry { get; set; }
        /// <summary>
        /// Determines if payment method should be filtered by electronic goods.
        /// </summary>
        public bool IsFilteredByElectronicGoods { get; set; }
        /// <summary>
        /// Determines if to filter payment methods that are no online.
        /// </summary>
        public bool IsFilteredNoOnline { get; set; }
        /// <summary>
        /// Determines if payment methods should be filtered with prescribed signs
        /// </summary>
        public bool IsFilteredBySigns { get; set; }

        /// <summary>
        /// Sets a single payment type. On first use it adds an Or group under each root holding an
        /// Equal PaymentType condition plus a second PaymentType condition with InOr; later calls
        /// find the Equal condition and only overwrite its value.
        /// </summary>
        private void SetPaymentTypeCondition(short type)
        {
            WhereFilterValue filter;
            if ((filter = DynamicSql.FilterRoot.IsAppliedConstr("PaymentType", EnumCompareOperator.Equal)) == null)
            {
                FilterBindOperator operatorEH = DynamicSql.FilterRoot.
                    AddFilterOperator(EnumBindOperator.Or);
                filter = operatorEH.
                    AddFilterValue(_BusinessCore.Config.GetConstraint("PaymentType"));
                WhereFilterValue filter2 = operatorEH.
                    AddFilterValue(_BusinessCore.Config.GetConstraint("PaymentType"));
                filter2.CompareOperator = EnumCompareOperator.InOr;
            }
            filter.Value = type;
            // In the SQL tree the operator is reassigned on every call; in the view branch below
            // it is set only when the group is created, since a found condition is already Equal.
            filter.CompareOperator = EnumCompareOperator.Equal;

            if ((filter = ViewFilter.FilterRoot.IsAppliedConstr("PaymentType", EnumCompareOperator.Equal)) == null)
            {
                FilterBindOperator operatorEH = ViewFilter.FilterRoot.
                    AddFilterOperator(EnumBindOperator.Or);
                filter = operatorEH.
                    AddFilterValue(_BusinessCore.Config.GetConstraint("PaymentType"));
                filter.CompareOperator = EnumCompareOperator.Equal;
                WhereFilterValue filter2 = operatorEH.
                    AddFilterValue(_BusinessCore.Config.GetConstraint("PaymentType"));
                filter2.CompareOperator = EnumCompareOperator.InOr;
            }
            filter.Value = type;
        }

        /// <summary>
        /// Rebuilds from scratch: old conditions are removed first, so a second call does not leave
        /// two groups. For types {1, 3} each tree gets (PaymentType = 1 OR PaymentType = 3); a
        /// repeated type gives a repeated condition.
        /// </summary>
        private void SetPaymentTypesCondition(short[] types)
        {
            RemovePaymentTypeConditions();

            FilterBindOperator operatorEH = DynamicSql.FilterRoot;
            operatorEH = operatorEH.AddFilterOperator(EnumBindOperator.Or);
            FilterBindOperator view_operatorEH = ViewFilter.FilterRoot;
            view_operatorEH = view_operatorEH.AddFilterOperator(EnumBindOperator.Or);

            WhereFilterValue    filter;

            // Each type is added to both trees in the same pass, keeping the two OR groups
            // identical.
            foreach (short type in types)
            {
                filter = operatorEH.AddFilterValue(_BusinessCore.Config.GetConstraint("PaymentType"));
                filter.Value = type;
                filter.CompareOperator = EnumCompareOperator.Equal;

                filter = view_operatorEH.AddFilterValue(_BusinessCore.Config.GetConstraint("PaymentType"));
                filter.Value = type;
                filter.CompareOperator = EnumCompareOperator.Equal;
            }
        }

        /// <summary>
        /// Removes Equal PaymentType conditions one at a time until the lookup finds none,
        /// remembering the parent of the last one removed; that parent group is then removed as
        /// well unless it is the root.
        /// </summary>
        private void RemovePaymentTypeConditions()
        {
            WhereFilterValue    filter;
            FilterBindOperator operatorEH = null;
            while ((filter = DynamicSql.FilterRoot.IsAppliedConstr("PaymentType", EnumCompareOperator.Equal)) != null)
            {
                operatorEH = filter.Parent;
                DynamicSql.FilterRoot.RemoveFilterValue(filter);
            }
            // The root check keeps the root from being removed when the conditions sat directly
            // under it.
            if (operatorEH != null && operatorEH != DynamicSql.FilterRoot) DynamicSql.FilterRoot.RemoveFilterOperator(operatorEH);

            while ((filter = ViewFilter.FilterRoot.IsAppliedConstr("PaymentType", EnumCompareOperator.Equal)) != null)
            {
                operatorEH = filter.Parent;
                ViewFilter.FilterRoot.RemoveFilterValue(filter);
            }
            if (operatorEH != null && operatorEH != ViewFilter.FilterRoot) ViewFilter.FilterRoot.RemoveFilterOperator(operatorEH);
        }

        /// <summary>
        /// select payment methods to given cart price
        /// </summary> 
        internal PaymentMethodCollection SelectByPrice(double cartPrice)
        {
            // Matches go into a new collection; this collection is left unchanged.
            PaymentMethodCollection collection = new PaymentMethodCollection(_BusinessCore, "PaymentMethodsForCart");
            // ManuallyFilled means a later PaymentTypes set prunes these items in memory rather
            // than adding SQL conditions.
            collection.ManuallyFilled = true;

            for (int i = 0; i < Count; i++)
            {
                PaymentMethod paymentMethod = this[i];

                bool add = true;

                // A bound of int.MinValue is unset and never excludes a method. Bounds are
                // inclusive: with MinPrice 100, a cart of 80 excludes the method and a cart of 100
                // keeps it.
                if (paymentMethod.MinPrice > int.MinValue)
                {
                    if (paymentMethod.MinPrice > cartPrice)
                    {
                        add = false;
                    }
                }
                // MaxPrice is checked only if the method is still a candidate; MaxPrice 200 with a
                // cart of 250 excludes it, a cart of 200 keeps it.
                if (add && paymentMethod.MaxPrice > int.MinValue)
                    if (paymentMethod.MaxPrice < cartPrice)
                        add = false;

                if (add) collection.Add(paymentMethod);
            }

            return collection;
        }
    }
}
