/*
 * Loads and filters sets of CoupledProduct objects on top of ProductBindCollection, bound to the
 * base module. AddBasicConditions hides AUTOGROUPED couplings from both the SQL filter and the
 * view filter in editing or exchange mode. getProductBindType works out the bind type for the
 * generic collection types by probing which significance values occur in the SQL filter.
 * IsValidItemType restricts each significance-specific subclass to its own code. Smaller helpers
 * cover level-based cache subsets, a lazily built parameter subquery, copying the first items into
 * a manually filled collection, and filling a default for a missing autocreated exchange node.
 */
using System;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    public class CoupledProductCollection : ProductBindCollection
    {
        public CoupledProductCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner) 
            : base(inpBussinessCore, inpName, Owner) { }

        public CoupledProductCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName) { }

        public CoupledProductCollection(BasicCollection inParentCollection)
            : base(inParentCollection) { }

        public CoupledProductCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
            : base(inpBussinessCore, objAttrsList) { }

        /// <summary>
        /// The base conditions are added first. Subclasses that override this without calling base,
        /// such as BandedProductCollection, skip both these conditions and the AUTOGROUPED
        /// exclusion.
        /// </summary>
        protected override void AddBasicConditions()
        {
            base.AddBasicConditions();
            if (_BusinessCore.ForExchange || _BusinessCore.EditingMode)
            {
                AddFilterForAutoGrouped();
            }
        }

        private void AddFilterForAutoGrouped()
        {
            ConstraintDef significanceConstraint = _BusinessCore.Config.GetConstraint("CoupledProductSignificance");
            // Fails early with EConstraintMissing when the configuration lacks the constraint,
            // before any filter is added.
            if (significanceConstraint == null) throw new EConstraintMissing("Chyba konfigurace, constraint CoupledProductSignificance nenalezen");

            // The notEqual condition on value 7 (AUTOGROUPED) goes into the SQL filter and, below,
            // into the view filter, so neither path returns autocreated groupings.
            WhereFilterValue valueFilter = _DynamicSql.FilterRoot.AddFilterValue(significanceConstraint);
            valueFilter.CompareOperator = EnumCompareOperator.notEqual;
            valueFilter.Value = (Int16)CoupledProduct.EnumCoupledSignficance.AUTOGROUPED;

            valueFilter = ViewFilter.FilterRoot.AddFilterValue(significanceConstraint);
            valueFilter.CompareOperator = EnumCompareOperator.notEqual;
            valueFilter.Value = (Int16)CoupledProduct.EnumCoupledSignficance.AUTOGROUPED;
        }

        /// <summary>
        /// The subset name depends only on IDLevel. With no level it is "L-0" without the prefix.
        /// With prefix "P" and IDLevel 3 it is "PL-3".
        /// </summary>
        public override System.Collections.Generic.List<CacheSubset> GetCacheSubsets(string prefix, bool includeL0)
        {
            System.Collections.Generic.List<CacheSubset> result = new System.Collections.Generic.List<CacheSubset>();
            if (!_IDLevel.HasValue)
            {
                result.Add(new CacheSubset("L-0"));
            }
            else
            {
                result.Add(new CacheSubset(prefix + "L-" + this.IDLevel.Value.ToString()));
            }
            return result;
        }

        internal override BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Bases.BaseModule;
        }

        public CoupledProduct this[int index]
        {
            get
            {
                return (CoupledProduct)GetObject(index);
            }
        }

        public virtual bool ContainsBanded(Product product)
        {
            for (int _Index = 0; _Index < Count; _Index++)
            {
                if (this[_Index].BandedProduct.Compare(product))
                    return true;
            }
            return false;
        }

        private Nullable<int> _IDLevel;

        public Nullable<int> IDLevel
        {
            get { return _IDLevel; }
            // The filter condition is set before the field is stored, and a null value is passed
            // to setFilterCondition as well.
            set
            { 
                // compare value takes requested subtree L-{} while equal query from below, reading only
                // defined level
                setFilterCondition("IDLevel", value, EnumCompareOperator.equal);
                _IDLevel = value;
            }
        }

        private SubQueryPageCollection _parametersSubQuery = null;

        /// <summary>
        /// The subquery is built once per collection instance on first call. It maps
        /// ProductPropertyRefinementCollection rows by IDProduct against each coupled item's
        /// IDCoupledProduct.
        /// </summary>
        public ProductPropertyRefinementCollection GetParameters(CoupledProduct coupledProduct)
        {
            if (_parametersSubQuery == null)
            {
                _parametersSubQuery = new SubQueryPageCollection(this, typeof(ProductPropertyRefinementCollection), "IDProduct");
                _parametersSubQuery.InPropertyIndex = "IDCoupledProduct";
            }

            // Looks up by the item's CollectionIndex. The "as" cast yields null if the result is
            // not a ProductPropertyRefinementCollection.
            return _parametersSubQuery.FindValuesByID(coupledProduct.CollectionIndex) as ProductPropertyRefinementCollection;
        }

        protected override bool getSegmentationPossible()
        {
            // Random ordering rules out segmentation. Every other case allows it.
            if (IsRandom)
                return false;

            return true;
        }

        public override ProductBindCollection.EnumProductBindType? getProductBindType()
        {
            // Only these two exact types are probed. Subclasses such as BandedProductCollection go
            // straight to the base implementation.
            if (GetType() == typeof(CoupledProductCollection) ||
                GetType() == typeof(CoupledProductCollectionForProduct)
                )
            {
                //------vyhledavani typu kolekce-----

                WhereConstraint wCon = new WhereConstraint();
                wCon.Constraint = "CoupledProductSignificance";
                wCon.Operator = "=";
                // Checks run in a fixed order and the first significance found in an equality
                // condition wins. A filter holding both RECOMMENDED and BANDED reports
                // RecommendedProduct.
                var orFilterValue = DynamicSql.FilterRoot.FindExactWhereValue(wCon, (Int16)CoupledProduct.EnumCoupledSignficance.RECOMMENDED);
                if (orFilterValue != null) return EnumProductBindType.RecommendedProduct;
                orFilterValue = DynamicSql.FilterRoot.FindExactWhereValue(wCon, (Int16)CoupledProduct.EnumCoupledSignficance.SPECIALLYRECOMMENDED);
                if (orFilterValue != null) return EnumProductBindType.SpecRecommendedProduct;
                orFilterValue = DynamicSql.FilterRoot.FindExactWhereValue(wCon, (Int16)CoupledProduct.EnumCoupledSignficance.ALTERNATIVE);
                if (orFilterValue != null) return EnumProductBindType.AlternativeProduct;
                orFilterValue = DynamicSql.FilterRoot.FindExactWhereValue(wCon, (Int16)CoupledProduct.EnumCoupledSignficance.BANDED);
                if (orFilterValue != null) return EnumProductBindType.BandedProduct;
                orFilterValue = DynamicSql.FilterRoot.FindExactWhereValue(wCon, (Int16)CoupledProduct.EnumCoupledSignficance.GROUPED);
                if (orFilterValue != null)
                {
                    // grouped product collection should contain only CoupledProduct.EnumCoupledSignficance.GROUPED, but
                    // current configuration gives also AUTOGROUPED, so as partial solution I have added this code
                    orFilterValue = DynamicSql.FilterRoot.FindExactWhereValue(wCon, (Int16)CoupledProduct.EnumCoupledSignficance.AUTOGROUPED);
                    // A filter holding both GROUPED and AUTOGROUPED reports AllGroupedProduct,
                    // while GROUPED alone reports GroupedProduct.
                    if (orFilterValue != null)
                        return EnumProductBindType.AllGroupedProduct;

                    return EnumProductBindType.GroupedProduct;
                }
                // Reached only when no GROUPED condition exists, so AUTOGROUPED alone reports
                // AutoGroupedProduct.
                orFilterValue = DynamicSql.FilterRoot.FindExactWhereValue(wCon, (Int16)CoupledProduct.EnumCoupledSignficance.AUTOGROUPED);
                if (orFilterValue != null) return EnumProductBindType.AutoGroupedProduct;

            }
            return base.getProductBindType();
        }

        public CoupledProductCollection GetMaxItems(int maxCount)
        {
            //S použitím konstruktoru s parameterem (najde se v typu konstruktor vytvaře novou privátní kolekci - aby se předešlo
            //cyklickému vytváření kolekcí
            object[] param = new object[] { _BusinessCore, "MaxCountCoupledProductCollection" };
            // Requires the runtime type to have a public constructor taking BusinessCore and
            // string. Activator throws MissingMethodException otherwise.
            CoupledProductCollection retval = Activator.CreateInstance(GetType(), param) as CoupledProductCollection;
            // ManuallyFilled is set before adding, and the items are added from this collection.
            retval.ManuallyFilled = true;

            // Copies the first min(maxCount, Count) items in order. For maxCount 5 and Count 3
            // that is 3 items, and a maxCount of zero or less gives an empty collection.
            for (int _Index = 0; _Index < Math.Min(maxCount, Count); _Index++)
            {
                retval.Add(this[_Index]);
            }

            return retval;
        }

        protected internal override bool IsSpecialUniqueIDForExchange(string name, System.Xml.XmlNode node, ref object Value)
        {
            // The name match ignores case, so "Autocreated" and "AUTOCREATED" are both handled.
            if (name.ToLower() == "autocreated")
            {
                System.Xml.XmlNode _Node = StaticFunctions.GetNode(node, name);

                if (_Node == null)
                {
                    // A missing autocreated node defaults to false and is reported as handled. If
                    // the node is present, the method returns false and leaves Value untouched.
                    Value = false;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the first item whose Significance equals the given code, or null.
        /// </summary>
        internal CoupledProduct FindBySignicicance(CoupledProduct.EnumCoupledSignficance significance)
        {
            for (int _Index =0; _Index < Count; _Index++ )
            {
                if (this[_Index].Significance == (Int16)significance)
                    return this[_Index];
            }

            return null;
        }

        internal override bool IsValidItemType(BaseBusinessObject businessObject)
        {
            // Rejects anything that is not a CoupledProduct before any subclass check.
            if (businessObject as CoupledProduct == null) return false;

            var theCoupledProduct = businessObject as CoupledProduct;
            if (this is AlternateProductCollection || this is AlternateToProductCollection)
            {
                return theCoupledProduct.Significance == (Int16)CoupledProduct.EnumCoupledSignficance.ALTERNATIVE;
            }
            else
                if (this is BandedProductCollection || this is BandedToProductCollection)
                {
                    return theCoupledProduct.Significance == (Int16)CoupledProduct.EnumCoupledSignficance.BANDED;
                }
                else
                    if (this is GroupedProductCollection || this is GroupedWithProductCollection)
                    {
                        // Grouped collections accept both GROUPED and AUTOGROUPED items, the only
                        // branch that allows two codes.
                        return theCoupledProduct.Significance == (Int16)CoupledProduct.EnumCoupledSignficance.GROUPED
                              || theCoupledProduct.Significance == (Int16)CoupledProduct.EnumCoupledSignficance.AUTOGROUPED;
                    }
                    else
                        if (this is RecommendedProductCollection || this is RecommendedToProductCollection)
                        {
                            return theCoupledProduct.Significance == (Int16)CoupledProduct.EnumCoupledSignficance.RECOMMENDED;
                        }
                        else
                            if (this is SpeciallyRecommendedProductCollection || this is SpeciallyRecommendedToProductCollection)
                            {
                                return theCoupledProduct.Significance == (Int16)CoupledProduct.EnumCoupledSignficance.SPECIALLYRECOMMENDED;
                            }
                            else
                                return base.IsValidItemType(businessObject);
            
        }
    }
}
