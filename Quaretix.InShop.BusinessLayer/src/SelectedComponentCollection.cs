/*
 * Holds the components selected for one product and builds the sub-queries its components use to
 * load prices and discounts for the whole collection in one go. Components call GetPrices and the
 * discount getters from their lazy properties, then pick their own rows by collection index. The
 * discount queries are built once and kept in fields; the price query is kept only when borrowed
 * from the parent SelectedProductCollection. Two lookup helpers scan the items linearly.
 */
using System;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    public class SelectedComponentCollection : BasicCollection, IComponentCollection
    {
        public SelectedComponentCollection(BusinessCore inpBussinessCore, string Name) : base(inpBussinessCore, Name) { }
        public SelectedComponentCollection(BusinessCore inpBussinessCore, string Name, BaseBusinessObject Owner) : base(inpBussinessCore, Name, Owner) { }
        /// <summary>
        /// Items are returned as ICompItemForPriceCalc; DefaultSelectedGroupComponentCollection
        /// hides this indexer to return SelectedComponent.
        /// </summary>
        public new Quaretix.InShop.BusinessLayer.ICompItemForPriceCalc this[int Index]
        {
            get
            {
                return (Quaretix.InShop.BusinessLayer.ICompItemForPriceCalc)GetObject(Index);
            }
        }

        public SelectedComponentCollection(BasicCollection ParentCollection) : base(ParentCollection) { }
        
        public SelectedComponentCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrs) : base(inpBussinessCore, objAttrs) { }

        SubQueryPageCollection _QueryPrices = null;
        SubQueryPageCollection _QueryCompsInDiscounts = null;
        SubQueryPageCollection _QueryProdsInDiscounts = null;

        /// <summary>
        /// Returns the cached query only when one exists and isSelectedComponent is true. It
        /// borrows and caches the parent SelectedProductCollection's component price query when
        /// that collection uses default props; otherwise it builds a new query each call without
        /// storing it, so isSelectedComponent false always gets a fresh one.
        /// </summary>
        public SubQueryPageCollection GetPrices(Currency inSelectedCurrency, bool isSelectedComponent)
        {
            if (_QueryPrices == null || !isSelectedComponent)
            {
                if (ParentObject != null && 
                    ParentObject.ParentCollection is SelectedProductCollection &&
                    (ParentObject.ParentCollection as SelectedProductCollection).WithDefaultProps &
                    isSelectedComponent)
                {
                    _QueryPrices = (ParentObject.ParentCollection as SelectedProductCollection).GetComponentPrices(inSelectedCurrency);
                }
                else
                {
                    // The new query matches rows to items by ComponentOfProduct.IDProduct, filters
                    // on the default price list, the requested currency and the default currency,
                    // and also selects BasicPriceType.
                    SubQueryPageCollection queryPrices = new SubQueryPageCollection(this, typeof(ComponentPriceBasicCollection), string.Empty);
                    queryPrices.InPropertyIndex = "ComponentOfProduct.IDProduct";
                    // pri vypoctu se nacita bud inf o produktu nebo o komponente
                    WhereFilterValue pmFilterValue2 = queryPrices.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("IDDefaultPriceList"));
                    pmFilterValue2.CompareOperator = EnumCompareOperator.EQUAL;
                    pmFilterValue2.Value = _BusinessCore.PriceModule.IDDefaultPriceList;

                    WhereFilterValue pmFilterValue3 = queryPrices.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("IDSelectedCurrency"));
                    pmFilterValue3.CompareOperator = EnumCompareOperator.EQUAL;
                    pmFilterValue3.Value = inSelectedCurrency.IDCurrency;

                    WhereFilterValue pmFilterValue4 = queryPrices.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("IDDefaultCurrency"));
                    pmFilterValue4.CompareOperator = EnumCompareOperator.EQUAL;
                    pmFilterValue4.Value = _BusinessCore.PriceModule.DefaultCurrency.IDCurrency;

                    queryPrices.DynamicSql.SelectedFields.Add(_BusinessCore.Config.GetConstraint("BasicPriceType"));
                    return queryPrices;
                }                                 
            }
            return _QueryPrices;
        }

        /// <summary>
        /// Created once; rows are matched by the intIDComponentOfProduct column against each item's
        /// ComponentOfProduct.IDComponentOfProduct.
        /// </summary>
        public SubQueryPageCollection GetComponentsOfProductInDiscount()
        {
            if (_QueryCompsInDiscounts == null)
            {
                _QueryCompsInDiscounts = new SubQueryPageCollection(this, typeof(ComponentOfProductInDiscountCollection), string.Empty);
                _QueryCompsInDiscounts.InPropertyIndex = "ComponentOfProduct.IDComponentOfProduct";
                _QueryCompsInDiscounts.SqlColumn = "intIDComponentOfProduct";
            }
            return _QueryCompsInDiscounts;
        }

        /// <summary>
        /// Created once; rows are matched by intIDProduct against each item's
        /// ComponentOfProduct.IDProduct.
        /// </summary>
        public SubQueryPageCollection GetProductsInDiscount()
        {
            if(_QueryProdsInDiscounts == null)
            {
                _QueryProdsInDiscounts = new SubQueryPageCollection(this, typeof(ProductDiscountCollection), string.Empty);
                _QueryProdsInDiscounts.SqlColumn = "intIDProduct";
                _QueryProdsInDiscounts.InPropertyIndex = "ComponentOfProduct.IDProduct";
            }
            return _QueryProdsInDiscounts;
        }

        /// <summary>
        /// True when any item with a product belongs to a group with this ID; items without a
        /// product or group are skipped, and an empty collection gives false.
        /// </summary>
        public bool FindByIDGroup(int IDGroup)
        {
            for(int i = 0; i < Count; i++)
            {
                if(this[i].Product != null && (this[i] as Quaretix.InShop.BusinessLayer.SelectedComponent).ComponentGroupForProduct != null)
                {
                    if((this[i] as Quaretix.InShop.BusinessLayer.SelectedComponent).ComponentGroupForProduct.IDComponentGroup == IDGroup)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first item with this product ID, or null when none matches.
        /// </summary>
        public BaseBusinessObject FindByIDProduct(int IDProduct)
        {
            for(int i=0; i<this.Count; i++)
            {
                if((this[i] as SelectedComponent).IDProduct == IDProduct)
                    return this[i] as BaseBusinessObject;
            }
            return null;
        }

    }
}
