/*
 * Collections of discounts and the rules for choosing among them. DiscountCollection keeps the
 * DiscountType filters on its dynamic SQL in step with its properties. It picks discounts by type
 * and validity, returning either the first valid one in collection order or the largest one. Order
 * therefore matters: ProductDiscountCollection sorts by level depth, rights holder type, absolute
 * flag and value, and the subclasses add first-match lookups for action and customer-role
 * discounts. In exchange mode, each Discount asks its collection for its rights-holder links,
 * which come from one shared query built from the collection's own filters.
 */
#region Using

using System;
using System.Collections.Generic;

#endregion

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Kolekce slev.
    /// </summary>
    public class DiscountCollection : BasicCollection
    {
        /// <summary>
        /// Shared query for the rights-holder links of every discount in this collection; it is
        /// built on the first request and reused afterwards.
        /// </summary>
        private DiscountForRightsHolderForAllCollection _subQueryDiscountsForRH;

        private Nullable<EnumDiscountType> _DiscountType = null;
        /// <summary>
        /// Nastaveni filtru pro typ slevy.
        /// Pokud je hodnota null filtr je vypnut.
        /// </summary>
        public Nullable<EnumDiscountType> DiscountType
        {
            get { return _DiscountType; }
            set 
            {
                // Looks up an existing equality constraint on DiscountType, so the filter is
                // updated in place instead of being added twice.
                DynSql.WhereFilterValue t = DynamicSql.FilterRoot.IsAppliedConstr("DiscountType", DynSql.EnumCompareOperator.Equal);
                // A null value removes the equality filter if one is applied.
                if (!value.HasValue)
                {
                    if (t != null)
                    {
                        DynamicSql.FilterRoot.RemoveFilterValue(t);
                    }
                }
                else
                {
                    if (t != null)
                    {
                        t.Value = (int)value.Value;
                    }
                    else
                    {
                        // When no equality filter exists yet, a new DiscountType constraint is
                        // added, set to Equal, and given the enum's int value.
                        t = DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("DiscountType"));
                        t.CompareOperator = DynSql.EnumCompareOperator.Equal;
                        t.Value = (int)value.Value;
                    }
                    _DiscountType = value;
                }
            }
        }

        /// <summary>
        /// Int32.MinValue means the lower bound is off.
        /// </summary>
        private int _DiscountTypeHigher = Int32.MinValue;
        /// <summary>
        /// Nastaveni filtru pro typ slevy.
        /// Pokud je hodnota null filtr je vypnut.
        /// </summary>
        public int DiscountTypeHigher
        {
            get { return _DiscountTypeHigher; }
            set
            {
                // Works like DiscountType but on the GreaterOrEqual constraint, so both filters
                // can be applied at once and are told apart by operator. For example, 3 limits the
                // query to types 3 and above.
                DynSql.WhereFilterValue t = DynamicSql.FilterRoot.IsAppliedConstr("DiscountType", DynSql.EnumCompareOperator.GreaterOrEqual);
                if (value == Int32.MinValue)
                {
                    if (t != null)
                    {
                        DynamicSql.FilterRoot.RemoveFilterValue(t);
                    }
                }
                else
                {
                    if (t != null)
                    {
                        t.Value = value;
                    }
                    else
                    {
                        t = DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("DiscountType"));
                        t.CompareOperator = DynSql.EnumCompareOperator.GreaterOrEqual;
                        t.Value = value;
                    }
                    _DiscountTypeHigher = value;
                }
            }
        }

        public DiscountCollection(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName) { }

        public DiscountCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner) : base(inpBussinessCore, inpName, Owner) { }

        public DiscountCollection(BasicCollection inParentCollection) : base(inParentCollection) { }

        public DiscountCollection(BusinessCore inpBussinessCore, Quaretix.InShop.MicroCore.ObjectAttributesList objAttrs) : base(inpBussinessCore, objAttrs) { }

        internal override Quaretix.InShop.MicroCore.BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Catalogue.Prices.Discount;
        }

        public new Discount this[int index]
        {
            get { return (Discount)GetObject(index); }
        }

        /// <summary>
        /// Ziska nejlepsi slevu pro dany typ slevy 
        /// 
        /// Pokud je sleva SPECIAL, pak zalezi na nastaveni:
        /// 
        /// aplikuje se
        /// La) maximalni sleva s IsValidDiscount		(budu se sem pridavat)
        /// Lb) co nejvetsi sleva (vynechame neplatne)
        /// 
        /// odrazkove nezalezi
        /// </summary>
        public Discount GetApplicableDiscount(EnumDiscountType DiscountType)
        {
            // SPECIAL discounts under the MAX setting take the largest valid one. Every other case
            // returns the first valid match in collection order, or null.
            if (DiscountType == EnumDiscountType.SPECIAL && BusinessCore.PriceModule.SpecialDiscountWay == Quaretix.InShop.Modules.PriceModule.EnumSpecialDiscountWay.MAX)
            {
                return GetMaxApplicableDiscount(DiscountType);
            }
            else
            {
                for (int i = 0; i < Count; i++)
                {
                    if (this[i].DiscountType == (int)DiscountType && this[i].IsValidDiscount())
                    {
                        return this[i];
                    }
                }
                return null;
            }
        }

        public Discount GetDiscountByType(EnumDiscountType DiscountType)
        {
            for (int i = 0; i < Count; i++)
            {
                // Matches by type and requires a net or gross value, but ignores the date range
                // because IsValidDiscount is called with false.
                if (this[i].DiscountType == (int)DiscountType && this[i].IsValidDiscount(false))
                {
                    return this[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Ziska vsechny platne slevy
        /// </summary>
        public Discount[] GetApplicableDiscounts(EnumDiscountType DiscountType)
        {
            // Collects all valid discounts of the type in collection order; the result is an empty
            // array when none match.
            List<Discount> l = new List<Discount>();
            for (int i = 0; i < Count; i++)
            {
                if (this[i].DiscountType == (int)DiscountType && this[i].IsValidDiscount())
                    l.Add(this[i]);
            }

            return l.ToArray();
        }

        /// <summary>
        /// Ziska slevy s nejvetsi hodnotou
        /// </summary>
        public Discount GetMaxApplicableDiscount(EnumDiscountType DiscountType)
        {
            // Scans every valid discount of the type. An absolute discount always beats a relative
            // one; between two of the same kind the larger Value wins, and ties keep the earlier
            // one. Example: relative 10, absolute 5, relative 20 gives the absolute 5, because the
            // relative 20 cannot replace an absolute choice.
            Discount retVal = null;
            for (int i = 0; i < Count; i++)
            {
                if (this[i].DiscountType == (int)DiscountType && this[i].IsValidDiscount())
                {
                    if (retVal == null)
                        retVal = this[i];
                    else
                    {
                        if (retVal.IsAbsolute && this[i].IsAbsolute)
                        {
                            if (this[i].Value > retVal.Value)
                                retVal = this[i];
                        }
                        else if (this[i].IsAbsolute)
                            retVal = this[i];
                        else if (!retVal.IsAbsolute)
                        {
                            if (this[i].Value > retVal.Value)
                                retVal = this[i];
                        }                        
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Returns the rights-holder links for the discount at index. The shared query is built
        /// once, from the filters applied at the first call, and is then searched for this
        /// discount.
        /// </summary>
        internal DiscountForRightsHolderCollection GetDiscountsForRightsHolderForDiscount(int index)
        {
            if (_subQueryDiscountsForRH == null)
            {
                // An equality filter on DiscountType narrows the shared query to that type.
                DynSql.WhereFilterValue d = DynamicSql.FilterRoot.IsAppliedConstr("DiscountType", DynSql.EnumCompareOperator.Equal);
                if (d != null)
                {
                    short dtype = Convert.ToInt16(d.Value);
                    _subQueryDiscountsForRH = new DiscountForRightsHolderForAllCollection(_BusinessCore, dtype);
                }
                else
                {
                    // Failing that, the exchange action filter narrows the query to ACTION
                    // discounts.
                    d = DynamicSql.FilterRoot.IsAppliedConstr("IsActionDiscountForExchange", DynSql.EnumCompareOperator.Equal);
                    if (d != null)
                        _subQueryDiscountsForRH = new DiscountForRightsHolderForAllCollection(_BusinessCore, (short)EnumDiscountType.ACTION);
                    else
                    {
                        // Any other DiscountType constraint gives a general query that copies the
                        // collection's GreaterOrEqual and LessThan bounds. For example, bounds 3
                        // and 10 carry over as types 3 through 9.
                        d = DynamicSql.FilterRoot.IsAppliedConstr("DiscountType");
                        if (d != null)
                        {
                            _subQueryDiscountsForRH = new DiscountForRightsHolderForAllCollection(_BusinessCore, "DiscountForRightsHolderCollection");
                            d = DynamicSql.FilterRoot.IsAppliedConstr("DiscountType", DynSql.EnumCompareOperator.GreaterOrEqual);
                            if (d != null)
                            {
                                DynSql.WhereFilterValue newDis = _subQueryDiscountsForRH.DynamicSql.FilterRoot.AddFilterValue(
                                    _BusinessCore.Config.GetConstraint("DiscountType"));
                                newDis.CompareOperator = DynSql.EnumCompareOperator.GreaterOrEqual;
                                newDis.Value = d.Value;
                            }
                            d = DynamicSql.FilterRoot.IsAppliedConstr("DiscountType", DynSql.EnumCompareOperator.LessThan);
                            if (d != null)
                            {
                                DynSql.WhereFilterValue newDis = _subQueryDiscountsForRH.DynamicSql.FilterRoot.AddFilterValue(
                                    _BusinessCore.Config.GetConstraint("DiscountType"));
                                newDis.CompareOperator = DynSql.EnumCompareOperator.LessThan;
                                newDis.Value = d.Value;
                            }
                        }
                        else
                            _subQueryDiscountsForRH = new DiscountForRightsHolderForAllCollection(_BusinessCore, "DiscountForRightsHolderCollection");
                    }
                }
            }
            
            if (_subQueryDiscountsForRH != null)
            {
                // The shared query's results are searched for the links of this one discount.
                return _subQueryDiscountsForRH.FindAllByDiscount(this[index]);
            }
            else
                return new DiscountForRightsHolderCollectionForRH(BusinessCore,
                    "DiscountsForRightsHolder", this[index]);
        }
    }

    /// <summary>
    /// Kolekce produktovych slev.
    /// </summary>
    public class ProductDiscountCollection : DiscountCollection
    {
        public ProductDiscountCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
            // Sort order for the first-match lookups: level depth, then rights holder type, then
            // the absolute flag, then the discount value. Only this constructor adds an ordering;
            // the other constructors add none.
            _DynamicSql.Ordering.Add(new DynSql.Ordering(_BusinessCore.Config.GetConstraint("LevelDepth")));
            _DynamicSql.Ordering.Add(new DynSql.Ordering(_BusinessCore.Config.GetConstraint("RightsHolderType")));
            _DynamicSql.Ordering.Add(new DynSql.Ordering(_BusinessCore.Config.GetConstraint("IsAbsoluteDiscount")));
            _DynamicSql.Ordering.Add(new DynSql.Ordering(_BusinessCore.Config.GetConstraint("DiscountValue")));
        }

        public ProductDiscountCollection(BasicCollection inParentCollection) : base(inParentCollection) { }

        public ProductDiscountCollection(BusinessCore inpBussinessCore, Quaretix.InShop.MicroCore.ObjectAttributesList objAttrs)
            : base(inpBussinessCore, objAttrs) { }

        public Discount FindActionProductDiscount()
        {
            // Returns the first ACTION discount in collection order without checking validity, or
            // null if there is none.
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].DiscountType == ((short)EnumDiscountType.ACTION))
                    return this[i];
            }
            return null;
        }
    }

    /// <summary>
    /// Kolekce slev pro cenove hladiny.
    /// </summary>
    public class LevelDiscountCollection : DiscountCollection
    {
        public LevelDiscountCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base (inpBussinessCore, inpName, Owner){}

        public LevelDiscountCollection(BasicCollection inParentCollection) : base(inParentCollection) { }

        public LevelDiscountCollection(BusinessCore inpBussinessCore, Quaretix.InShop.MicroCore.ObjectAttributesList objAttrs)
            : base(inpBussinessCore, objAttrs){}

        /// <summary>
        /// Najde slevu pro zakaznika
        /// </summary>
        public Discount FindCustomerRoleDiscount(EnumDiscountType DiscountType)
        {
            // Returns the first discount of the type linked to the CUSTOMER role, without checking
            // validity; each IsForCustomerRole call fetches the role again.
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].DiscountType == (short)DiscountType
                    && this[i].IsForCustomerRole())
                    return this[i];
            }
            return null;
        }
    }

    /// <summary>
    /// Kolekce slev pro sady.
    /// </summary>
    public class ComponentDiscountCollection : ProductDiscountCollection
    {
        /// <summary>
        /// Passes through to the ProductDiscountCollection constructor, so this one gets the same
        /// sort order.
        /// </summary>
        public ComponentDiscountCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner) { }

        public ComponentDiscountCollection(BasicCollection inParentCollection) : base(inParentCollection) { }

        public ComponentDiscountCollection(BusinessCore inpBussinessCore, Quaretix.InShop.MicroCore.ObjectAttributesList objAttrs)
            : base(inpBussinessCore, objAttrs) { }
    }
}
