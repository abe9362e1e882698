/*
 * Loads delivery methods through the order module's delivery-method module and narrows them with
 * filters kept in two places: the SQL filter tree (DynamicSql, the "static" side) and the view
 * filter (ViewFilter, the "dynamic" side). Every filter change below edits both trees together.
 * The base collection adds a configured ordering unless the core runs for exchange. DeliveryTypes
 * turns a list of type codes into an OR group of equality filters, and SelectByWeight copies out
 * the methods whose weight limit admits a given weight. The country variant adds price, account
 * type and weight filters on the view filter, where Int32.MinValue is the value that clears a
 * filter.
 */
using System;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    #region DeliveryMethodCollection
    /// <summary>
    /// Kolekce dopravnch metod
    /// </summary>
	public class DeliveryMethodCollection : BasicCollection
    {
        /// <summary>
        /// Last array given to DeliveryTypes; it is stored even when the collection is manually
        /// filled and no filter is built from it.
        /// </summary>
        short[] _DeliveryTypes;

		#region Construct
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="inpBussinessCore"></param>
        /// <param name="inpName"></param>
		public DeliveryMethodCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName)
		{
		}
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="inpBussinessCore"></param>
        /// <param name="inpName"></param>
        /// <param name="Owner"></param>
		public DeliveryMethodCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner)
		{
		}
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="inParentCollection"></param>
		public DeliveryMethodCollection(BasicCollection inParentCollection)
			: base(inParentCollection)
		{
		}

		#endregion

		#region MicroCore

        /// <summary>
        /// Returns the delivery method module; the collection's data access
        /// goes through whatever module this returns.
        /// </summary>
        internal override BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Orders.DeliveryMethod;
        }
		#endregion

		#region Public properties
        /// <summary>
        /// Indexer
        /// </summary>
		public DeliveryMethod this[int index]
		{
			get
			{
				return ((DeliveryMethod)(this.GetObject(index)));
			}
		}

        /// <summary>
        /// Removes exists constraints and add new constraints
        /// </summary>
        protected override void AddBasicConditions()
        {
            // The base conditions come first, so the ordering below is appended after them; when
            // the core runs for exchange no configured ordering is added at all.
            base.AddBasicConditions();

            if (!_BusinessCore.ForExchange)
            {
                ConstraintDef constrDef = _BusinessCore.Config.GetConstraint("Ordering");
                this._DynamicSql.Ordering.Add(new DynSql.Ordering(constrDef));
            }
        }

        /// <summary>
        /// Gets or sets an array of type of deliveries
        /// </summary>
        public short[] DeliveryTypes
        {
            get { return _DeliveryTypes; }
            // A non-empty array replaces every delivery-type filter with one OR group, while null
            // or an empty array removes them all so the collection is no longer narrowed by type.
            // On a manually filled collection a non-empty array is only stored: no filter is built
            // and existing ones are left as they are.
            set
            {
                _DeliveryTypes = value;
                if (value != null && value.Length > 0)
                {
                    if (!this.ManuallyFilled)
                        this.SetDeliveryTypesCondition(value);
                }
                else
                {
                    this.RemoveDeliveryTypeConditions();
                }
            }
        }

        /// <summary>
        /// Sets filter for certain delivery type
        /// </summary>
        /// <param name="type"></param>
        private void SetDeliveryTypeCondition(short type)
        {
            // for static collection
            WhereFilterValue filter = this.DynamicSql.FilterRoot.IsAppliedConstr("DeliveryType", EnumCompareOperator.Equal);
            // An existing Equal filter on DeliveryType is reused, so repeated calls overwrite its
            // value instead of adding another condition; the view filter below gets the same
            // treatment so both trees stay in step.
            if (filter == null)
                filter = this.DynamicSql.FilterRoot.AddFilterValue(this._BusinessCore.Config.GetConstraint("DeliveryType"));

            filter.Value = type;
            filter.CompareOperator = EnumCompareOperator.Equal;

            // for dynamic collection
            filter = this.ViewFilter.FilterRoot.IsAppliedConstr("DeliveryType", EnumCompareOperator.Equal);
            if (filter == null)
                filter = this.ViewFilter.FilterRoot.AddFilterValue(this._BusinessCore.Config.GetConstraint("DeliveryType"));

            filter.Value = type;
            filter.CompareOperator = EnumCompareOperator.Equal;
        }

        /// <summary>
        /// Sets filter for types os deliveries
        /// </summary>
        /// <param name="types"></param>
        private void SetDeliveryTypesCondition(short[] types)
        {
            
            // remove all delivery-type conditions
            this.RemoveDeliveryTypeConditions();

            // Earlier conditions were removed just above, so repeated assignments do not stack
            // groups. One OR operator per tree collects the values, so types {1, 3} give
            // DeliveryType = 1 OR DeliveryType = 3 in both the SQL filter and the view filter; a
            // duplicate value adds its own second filter.
            FilterBindOperator Classic = this.DynamicSql.FilterRoot.AddFilterOperator(EnumBindOperator.OR);
            FilterBindOperator DynamicF = this.ViewFilter.FilterRoot.AddFilterOperator(EnumBindOperator.OR);

            foreach (short val in types)
            {
                WhereFilterValue filter = Classic.AddFilterValue(this._BusinessCore.Config.GetConstraint("DeliveryType"));
                filter.Value = val;
                filter.CompareOperator = EnumCompareOperator.Equal;

                filter = DynamicF.AddFilterValue(this._BusinessCore.Config.GetConstraint("DeliveryType"));
                filter.Value = val;
                filter.CompareOperator = EnumCompareOperator.Equal;
            }
            
        }

        /// <summary>
        /// Removes filters for delivery-types
        /// </summary>
        private void RemoveDeliveryTypeConditions()
        {
            // Only the parent of the last removed filter is remembered; when the filters came from
            // SetDeliveryTypesCondition, that parent is the OR group it created.
            FilterBindOperator parent = null;

            // for static collection
            WhereFilterValue filter;
            // IsAppliedConstr yields one matching filter at a time, so the loop runs until no
            // DeliveryType Equal filter is left anywhere under the root.
            while ((filter = this.DynamicSql.FilterRoot.IsAppliedConstr("DeliveryType", EnumCompareOperator.Equal)) != null)
            {
                parent = filter.Parent;
                this.DynamicSql.FilterRoot.RemoveFilterValue(filter);
            }
            
            // have to remove empty operators, which were created during adding
            // a new filter-value
            if (parent != null && parent != this.DynamicSql.FilterRoot && parent.EnumOperator == EnumBindOperator.OR)
            {
                // The root check keeps the root itself from being detached when the filters hung
                // directly on it, as SetDeliveryTypeCondition adds them.
                parent.Parent.RemoveFilterOperator(parent);
            }

            // for dynamic collection
            parent = null;
            // Same cleanup for the view filter; parent was reset first so a group found in the SQL
            // tree is never removed from this tree.
            while ((filter = this.ViewFilter.FilterRoot.IsAppliedConstr("DeliveryType", EnumCompareOperator.Equal)) != null)
            {
                parent = filter.Parent;
                this.ViewFilter.FilterRoot.RemoveFilterValue(filter);
            }

            // have to remove empty operators, which were created during adding
            // a new filter-value
            if (parent != null && parent != this.ViewFilter.FilterRoot && parent.EnumOperator == EnumBindOperator.OR)
            {
                parent.Parent.RemoveFilterOperator(parent);
            }
        }
        #endregion

        public bool IsFilteredByKinds { get; set; }

        public bool IsFilteredBySigns { get; set; }

        public bool IsFilteredBySize { get; set; }

        private double? _minMaxWeight = null;
        /// <summary>
        /// Smallest MaxWeight among methods that have one; Int32.MinValue marks a method without a
        /// limit and is skipped. It is computed on the first read and then returned from
        /// _minMaxWeight on later reads. With no limited method, or an empty collection, the result
        /// is Double.MaxValue.
        /// </summary>
        public double MinMaxWeight
        {
            get
            {
                if (!_minMaxWeight.HasValue)
                {
                    double min = Double.MaxValue;
                    for (int i = 0; i < this.Count; i++)
                    {
                        DeliveryMethod dm = this[i];
                        if ((dm.MaxWeight > Int32.MinValue) && (dm.MaxWeight <= min))
                            min = dm.MaxWeight;
                    }
                    _minMaxWeight = min;
                }
                return _minMaxWeight.Value;
            }
        }

        /// <summary>
        /// Returns the methods able to carry the given weight. If the weight is below the smallest
        /// limit, every method accepts it and the collection itself is returned, not a copy.
        /// Otherwise a new manually filled collection is built. Example: limits 5, 10 and none with
        /// weight 7 give MinMaxWeight 5; the method limited to 5 is dropped and the other two are
        /// copied. Weight 3 returns this unchanged.
        /// </summary>
        internal DeliveryMethodCollection SelectByWeight(double weight)
        {
            if (weight < MinMaxWeight) return this;

            DeliveryMethodCollection res = new DeliveryMethodCollection(this._BusinessCore, "DeliveryMethodsByWeight");
            res.ManuallyFilled = true;
            for (int i = 0; i < this.Count; i++)
            {
                DeliveryMethod dm = this[i];
                bool add = true;
                // A method is dropped only when it has a limit and that limit is strictly below
                // the weight; a limit equal to the weight keeps it.
                if ((dm.MaxWeight > Int32.MinValue) && (dm.MaxWeight < weight)) add = false;
                if (add) res.Add(dm);
            }
            return res;
        }
    }
    #endregion

    #region DeliveryMethodCollectionForCountry
    /// <summary>
    /// Kolekce dopravnch metod se specifickm filtrem pro zem
    /// </summary>
	public class DeliveryMethodCollectionForCountry : DeliveryMethodCollection
    {
        private EnumAccountType _AccountType;
        #region Construct
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="inpBussinessCore"></param>
        /// <param name="inpName"></param>
        /// <param name="Owner"></param>
        public DeliveryMethodCollectionForCountry(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="inParentCollection"></param>
        public DeliveryMethodCollectionForCountry(BasicCollection inParentCollection)
            : base(inParentCollection)
        {
        }
        #endregion
        /// <summary>
        /// Price of ordered cart
        /// </summary>
        private double _Price = Int32.MinValue;
        
        /// <summary>
        /// Price of ordered cart
        /// </summary>
        public double Price
        {
            get { return _Price; }
            // Int32.MinValue removes the MaxPrice LowerOrEqual and MinPrice GreaterOrEqual filters
            // from the view filter. Any other value sets both filters to that same value, reusing
            // them when present, and stores it in _Price; Price = 250 gives MaxPrice LowerOrEqual
            // 250 and MinPrice GreaterOrEqual 250. Only the view filter is touched, not the SQL
            // filter.
            set
            {
                WhereFilterValue filterValue = null;
                if (value == Int32.MinValue)
                {
                    if ((filterValue = this.ViewFilter.FilterRoot.IsAppliedConstr(
                        "MaxPrice", EnumCompareOperator.LowerOrEqual)) != null)
                    {
                        this.ViewFilter.FilterRoot.RemoveFilterValue(filterValue);
                    }
                    if ((filterValue = this.ViewFilter.FilterRoot.IsAppliedConstr(
                        "MinPrice", EnumCompareOperator.GreaterOrEqual)) != null)
                    {
                        this.ViewFilter.FilterRoot.RemoveFilterValue(filterValue);
                    }
                }
                else
                {
                    if ((filterValue = this.ViewFilter.FilterRoot.IsAppliedConstr(
                        "MaxPrice", EnumCompareOperator.LowerOrEqual)) != null)
                    {
                        filterValue.Value = value;
                    }
                    else
                    {
                        filterValue = this.ViewFilter.FilterRoot.AddFilterValue(
                            this._BusinessCore.Config.GetConstraint("MaxPrice"));
                        filterValue.CompareOperator = EnumCompareOperator.LowerOrEqual;
                        filterValue.Value = value;
                    }

                    if ((filterValue = this.ViewFilter.FilterRoot.IsAppliedConstr(
                          "MinPrice", EnumCompareOperator.GreaterOrEqual)) != null)
                    {
                        filterValue.Value = value;
                    }
                    else
                    {
                        filterValue = this.ViewFilter.FilterRoot.AddFilterValue(
                            this._BusinessCore.Config.GetConstraint("MinPrice"));
                        filterValue.CompareOperator = EnumCompareOperator.GreaterOrEqual;
                        filterValue.Value = value;
                    }
                    _Price = value;
                }
            }
        }

        /// <summary>
        /// Type of account of account acceses order
        /// 
        /// </summary>
        public EnumAccountType AccountType
        {
            get { return _AccountType; }
            // Reuses an existing LIKE filter on AccountType or adds one, so repeated sets keep a
            // single condition; the enum goes into the filter as its short value. Unlike Price and
            // Weight, no value removes this filter.
            set
            {
                WhereFilterValue filterValue;
                if ((filterValue = this.ViewFilter.FilterRoot.IsAppliedConstr(
                    "AccountType", EnumCompareOperator.LIKE)) != null)
                {
                    filterValue.Value = (short)value;
                }
                else
                {
                    filterValue = this.ViewFilter.FilterRoot.AddFilterValue(
                        this._BusinessCore.Config.GetConstraint("AccountType"));
                    filterValue.CompareOperator = EnumCompareOperator.LIKE;
                    filterValue.Value = (short)value;
                }

                _AccountType = value;
            }
        }

        private double _Weight = Int32.MinValue; //needed for electronic products or for order with 0 products
        public double Weight 
        {
            get { return _Weight; }
            // Same scheme as Price with the MaxWeight and MinWeight constraints: Int32.MinValue
            // removes both view filters, and any other value sets both to it. A weight of 2.5
            // gives MaxWeight LowerOrEqual 2.5 and MinWeight GreaterOrEqual 2.5.
            set 
            { 
                WhereFilterValue filterValue = null;
                if (value == Int32.MinValue)
                {
                    if ((filterValue = this.ViewFilter.FilterRoot.IsAppliedConstr(
                        "MaxWeight", EnumCompareOperator.LowerOrEqual)) != null)
                    {
                        this.ViewFilter.FilterRoot.RemoveFilterValue(filterValue);
                    }
                    if ((filterValue = this.ViewFilter.FilterRoot.IsAppliedConstr(
                        "MinWeight", EnumCompareOperator.GreaterOrEqual)) != null)
                    {
                        this.ViewFilter.FilterRoot.RemoveFilterValue(filterValue);
                    }
                }
                else
                {
                    if ((filterValue = this.ViewFilter.FilterRoot.IsAppliedConstr(
                        "MaxWeight", EnumCompareOperator.LowerOrEqual)) != null)
                    {
                        filterValue.Value = value;
                    }
                    else
                    {
                        filterValue = this.ViewFilter.FilterRoot.AddFilterValue(
                            this._BusinessCore.Config.GetConstraint("MaxWeight"));
                        filterValue.CompareOperator = EnumCompareOperator.LowerOrEqual;
                        filterValue.Value = value;
                    }

                    if ((filterValue = this.ViewFilter.FilterRoot.IsAppliedConstr(
                          "MinWeight", EnumCompareOperator.GreaterOrEqual)) != null)
                    {
                        filterValue.Value = value;
                    }
                    else
                    {
                        filterValue = this.ViewFilter.FilterRoot.AddFilterValue(
                            this._BusinessCore.Config.GetConstraint("MinWeight"));
                        filterValue.CompareOperator = EnumCompareOperator.GreaterOrEqual;
                        filterValue.Value = value;
                    }
                    _Weight = value;
                }
            }
        }
    }
    #endregion
}
