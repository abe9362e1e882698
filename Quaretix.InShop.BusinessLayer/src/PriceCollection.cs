/*
 * Holds Price objects loaded through the prices module, with subclasses that narrow or page the
 * query. PriceCollection adds linear lookups, removal of empty prices, and exchange hooks that
 * fill in a missing minamount and the pricelist for amount end prices. ProductPriceCollection
 * belongs to one product and edits DynamicSql filters for currency, price list and amount prices.
 * In exchange-all mode it takes its items from one shared AllPriceCollection. AllPriceCollection
 * reads all prices page by page, each page starting after the last product and price of the
 * previous one, and its nested tracker records every page's bounds and furthest-read position.
 * Successive products can then resume the shared scan where the last one stopped.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using System.Xml;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.BusinessLayer
{
    public class PriceCollection : BasicCollection
    {
        /// <summary>
        /// Data part of prices in partial updates.
        /// </summary>
        internal const Quaretix.InShop.Modules.PartialDataExchange.PartIDEnum PartItemType = Quaretix.InShop.Modules.PartialDataExchange.PartIDEnum.PRODUCTPRICES;

        public PriceCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }

        public PriceCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }

        public PriceCollection(BasicCollection inParentCollection)
            : base(inParentCollection)
        {
        }

        public PriceCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
            : base(inpBussinessCore, objAttrsList)
        {
        }

        /// <summary>
        /// Tells the base collection which module loads its items, namely the prices module.
        /// </summary>
        internal override BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Catalogue.Prices.Price;
        }
        
        public Price this[int index]
        {
            get
            {
                return (Price)GetObject(index);
            }
        }

        /// <summary>
        /// Scans linearly and returns the first price of the given product, or null if none
        /// matches.
        /// </summary>
        public Price FindPriceForProduct(int IDProduct)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].IDProduct == IDProduct)
                    return this[i];
            }
            return null;
        }

        /// <summary>
        /// Exchange hook for minamount: when the XML node has no minamount child, Value becomes 0
        /// and true reports that the value was supplied here. When the child exists, or the name is
        /// anything else, the method returns false and normal handling applies.
        /// </summary>
        protected internal override bool IsSpecialUniqueIDForExchange(string name, XmlNode node, ref object Value)
        {
            bool retval = false;

            if (name.ToLower() == "minamount")
            {
                XmlNode nd = StaticFunctions.GetNode(node, "minamount");
                if (nd == null)
                {
                    Value = 0;
                    retval = true;
                }
                else
                    return false;
            }
            return retval;
        }

        /// <summary>
        /// A pricelist key under an amountendprices parent resolves to the default price list's
        /// UniqueID. Every other case returns false. The node must have a parent.
        /// </summary>
        protected internal override bool IsSpecialAssociateUniqueIDForExchange(string name, XmlNode node, ref string Value)
        {
            if (name.ToLower() == "pricelist")
            {
                if (node.ParentNode.Name.ToLower() == "amountendprices")
                {
                    Value = _BusinessCore.PriceModule.DefaultPriceList.UniqueID;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Walks backwards so that Remove(i) does not shift items still to be checked. It drops the
        /// prices that PriceIsNull would report as null, meaning both values are int.MinValue.
        /// </summary>
        internal void RemoveEmptyPrices()
        {
            for (int i = (Count - 1); i >= 0; i--)
            {
                if (this[i].Value == int.MinValue && this[i].ValueWithVat == int.MinValue)
                    Remove(i);
            }
        }

        /// <summary>
        /// Skips null items and items whose IDPrice is not positive. MinAmount must match exactly
        /// as a double.
        /// </summary>
        internal Price FindBasePrice(int IDProduct, int IDCurrency, int IDPriceList, double minAmount)
        {
            for (int i = 0; i < Count; i++)
            {
                var item = this[i];
                if (item != null && item.IDPrice > 0)
                {
                    if (item.IDProduct == IDProduct && item.IDCurrency == IDCurrency && item.IDPriceList == IDPriceList && item.MinAmount == minAmount)
                        return item;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Prices of one owner product, where each filter property edits one condition in
    /// DynamicSql.FilterRoot.
    /// </summary>
    public class ProductPriceCollection : PriceCollection
    {
        /// <summary>
        /// Hold the last value assigned other than int.MinValue. Clearing a filter does not reset
        /// them.
        /// </summary>
        private int _IDCurrency;
        private int _IDPriceList;

        /// <summary>
        /// A null value means no MinAmount filter. True limits the collection to amount prices
        /// (MinAmount &gt; 0), and false limits it to base prices (MinAmount = 0).
        /// </summary>
        private bool? _AmountPriceFilter;

        public ProductPriceCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }

        public ProductPriceCollection(BasicCollection inParentCollection)
            : base(inParentCollection)
        {
        }

        public ProductPriceCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
            : base(inpBussinessCore, objAttrsList)
        {
        }

        public int IDCurrency
        {
            get
            {
                return _IDCurrency;
            }
            set
            {
                WhereFilterValue cv;

                // int.MinValue removes the Equal filter on IDSelectedCurrency. Any other value
                // updates that filter if it is already applied, or adds a new one built from the
                // configured constraint, so at most one such filter is created here.
                if (value == int.MinValue)
                {
                    // The filter is looked up in DynamicSql and removed through the same root.
                    if ((cv = DynamicSql.FilterRoot.IsAppliedConstr("IDSelectedCurrency", EnumCompareOperator.Equal)) != null)
                    {
                        DynamicSql.FilterRoot.RemoveFilterValue(cv);
                    }
                }
                else
                {

                    if ((cv = DynamicSql.FilterRoot.IsAppliedConstr("IDSelectedCurrency", EnumCompareOperator.Equal)) != null)
                    {
                        cv.Value = value;
                    }
                    else
                    {
                        cv = DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("IDSelectedCurrency"));
                        cv.CompareOperator = EnumCompareOperator.Equal;
                        cv.Value = value;
                    }
                    _IDCurrency = value;
                }
            }
        }

        public int IDPriceList
        {
            get
            {
                return _IDPriceList;
            }
            set
            {
                WhereFilterValue cv;

                // Same scheme as IDCurrency, applied to the Equal filter on IDPriceList.
                if (value == int.MinValue)
                {
                    if ((cv = DynamicSql.FilterRoot.IsAppliedConstr("IDPriceList", EnumCompareOperator.Equal)) != null)
                    {
                        DynamicSql.FilterRoot.RemoveFilterValue(cv);
                    }
                }
                else
                {

                    if ((cv = DynamicSql.FilterRoot.IsAppliedConstr("IDPriceList", EnumCompareOperator.Equal)) != null)
                    {
                        cv.Value = value;
                    }
                    else
                    {
                        cv = DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("IDPriceList"));
                        cv.CompareOperator = EnumCompareOperator.Equal;
                        cv.Value = value;
                    }
                    _IDPriceList = value;
                }
            }
        }

        public bool? AmountPriceFilter
        {
            get
            {
                return _AmountPriceFilter;
            }
            set
            {
                WhereFilterValue cv;

                // Both MinAmount filters are removed first, so switching between true, false and
                // null leaves at most one of them in place.
                if ((cv = DynamicSql.FilterRoot.IsAppliedConstr("MinAmount", EnumCompareOperator.Greater)) != null)
                {
                    DynamicSql.FilterRoot.RemoveFilterValue(cv);
                }

                if ((cv = DynamicSql.FilterRoot.IsAppliedConstr("MinAmount", EnumCompareOperator.Equal)) != null)
                {
                    DynamicSql.FilterRoot.RemoveFilterValue(cv);
                }

                if (value.HasValue == false)
                {
                    _AmountPriceFilter = null;
                    return;
                }

                if (value.Value == true)
                {
                    cv = DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("MinAmount"));
                    cv.CompareOperator = EnumCompareOperator.Greater;
                    cv.Value = 0;
                }
                else
                {
                    cv = DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("MinAmount"));
                    cv.CompareOperator = EnumCompareOperator.Equal;
                    cv.Value = 0;
                }
                _AmountPriceFilter = value;
            }
        }

        /// <summary>
        /// Returns the first price with exactly this currency, price list and minimum amount, or
        /// null.
        /// </summary>
        public Price FindPrice(int idCurrency, int idPriceList, double MinAmount)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].IDPriceList == idPriceList && this[i].IDCurrency == idCurrency
                    && this[i].MinAmount == MinAmount)
                    return this[i];
            }
            return null;
        }

        /// <summary>
        /// The base price is the one with MinAmount 0 for the given currency and price list.
        /// </summary>
        public Price FindBasePrice(int idCurrency, int idPriceList)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].IDPriceList == idPriceList && this[i].IDCurrency == idCurrency
                    && this[i].MinAmount == 0)
                    return this[i];
            }
            return null;
        }

        /// <summary>
        /// Builds a manually filled collection with the same owner. A price with MinAmount 0 is
        /// taken when includeBasePrice is set, and one above 0 when includeAmountPrice is set.
        /// Because the two tests exclude each other, no item is added twice, and prices with a
        /// negative MinAmount are never included.
        /// </summary>
        public ProductPriceCollection GetPrices(int idCurrency, int idPriceList, bool includeAmountPrice, bool includeBasePrice)
        {
            ProductPriceCollection tmp = new ProductPriceCollection(_BusinessCore, "PricesForCurrency", _ParentObject);
            tmp.ManuallyFilled = true;
            for (int i = 0; i < Count; i++)
            {
                if (this[i].IDPriceList == idPriceList && this[i].IDCurrency == idCurrency)
                {
                    if (includeBasePrice && this[i].MinAmount == 0)
                        tmp.Add(this[i]);
                    if (this[i].MinAmount > 0 && includeAmountPrice)
                        tmp.Add(this[i]);
                }
            }
            return tmp;
        }

        /// <summary>
        /// Does anything only in exchange-all mode. It takes the owner product's prices from the
        /// shared AllPriceCollection, taking only base prices when OnlyMU is set. Each price taken
        /// is cleared from the shared collection's memory, and the walk stops at the first higher
        /// product ID because rows arrive in product order.
        /// </summary>
        internal void ReadFromAllItems(bool OnlyMU)
        {
            if (_BusinessCore.ExchangeAllMode)
            {
                this.ManuallyFilled = true;
                AllPriceCollection pc = _BusinessCore.GetCollectionInAllExchangeMode(typeof(AllPriceCollection)) as AllPriceCollection;
                // On first use the shared collection gets a page size of 25000 and turns on page
                // tracking, before the indexer creates its tracker.
                if (pc.MaxCount == 0)
                {
                    pc.MaxCount = 25000;
                    pc.UseOptimalProductIDOnVirtualPage = true;
                }
                // -1 means there is nothing to read. Otherwise the walk starts at the furthest
                // point already reached for lower products, or at 0.
                int index = pc.GetStartIndexForProductID(ParentObject.PrimaryKey);
                if (index >= 0)
                {
                    do
                    {
                        // Skips items already cleared, because an earlier product took them.
                        if (!pc.IsClearedFromMemory(index))
                        {
                            Price tp = pc[index];
                            if (tp.IDProduct == ParentObject.PrimaryKey)
                            {
                                if (!OnlyMU || tp.MinAmount == 0)
                                {
                                    Add(tp);
                                    pc.ClearItemFromMemory(index);
                                }
                            }
                            else
                            {
                                if (tp.IDProduct > ParentObject.PrimaryKey)
                                {
                                    break;
                                }
                            }
                        }

                        // When the tracked page ends full, this may load the next page and return
                        // 0. It returns -1 at the end.
                        index = pc.GetNextIndex(index);
                    }
                    while (index != -1);
                }
            }
        }
    }

    /// <summary>
    /// Reads every price in pages that follow a keyset position, used by
    /// ProductPriceCollection.ReadFromAllItems.
    /// </summary>
    public class AllPriceCollection : PriceCollection
    {
        /// <summary>
        /// When set, the indexer creates and updates an OptimalProductIDOnVirtualPage tracker, and
        /// start and next indexes come from it.
        /// </summary>
        public bool UseOptimalProductIDOnVirtualPage = false;

        /// <summary>
        /// The keyset position the current filter starts after. _isInicializedIDs forces the first
        /// call to build the filter even for (0, 0).
        /// </summary>
        private int _startingIDProduct;
        private int _startingIDPrice;

        private OptimalProductIDOnVirtualPage _optimalProductIDOnVirtualPage = null;

        public AllPriceCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }

        public AllPriceCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }

        public AllPriceCollection(BasicCollection inParentCollection)
            : base(inParentCollection)
        {
        }

        public AllPriceCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
            : base(inpBussinessCore, objAttrsList)
        {
        }

        private bool _isInicializedIDs = false;

        /// <summary>
        /// Rebuilds the filter only when the position changes: IDProduct &gt; lastIDProduct OR
        /// (IDProduct = lastIDProduct AND IDRow &gt; lastIDPrice). For (120, 4500) this selects
        /// products from 121 on, plus product 120's prices with IDRow above 4500.
        /// ResetCollectionConditions first clears the previous conditions.
        /// </summary>
        internal void SetStartingIDs(int lastIDProduct, int lastIDPrice)
        {
            if (_startingIDProduct != lastIDProduct || _startingIDPrice != lastIDPrice || !_isInicializedIDs)
            {
                ResetCollectionConditions();

                _startingIDProduct = lastIDProduct;
                _startingIDPrice = lastIDPrice;

                FilterBindOperator bigOp = DynamicSql.FilterRoot.AddFilterOperator(EnumBindOperator.Or);
                ConstraintDef cdIDProduct = _BusinessCore.Config.GetConstraint("IDProduct");
                ConstraintDef cdIDPrice = _BusinessCore.Config.GetConstraint("IDRow");

                WhereFilterValue cv1 = bigOp.AddFilterValue(cdIDProduct);
                cv1.Value = lastIDProduct;
                cv1.CompareOperator = EnumCompareOperator.Greater;

                FilterBindOperator fb1 = bigOp.AddFilterOperator(EnumBindOperator.And);

                WhereFilterValue cv2 = fb1.AddFilterValue(cdIDProduct);
                cv2.Value = lastIDProduct;
                cv2.CompareOperator = EnumCompareOperator.Equal;

                WhereFilterValue cv3 = fb1.AddFilterValue(cdIDPrice);
                cv3.Value = lastIDPrice;
                cv3.CompareOperator = EnumCompareOperator.Greater;

                _isInicializedIDs = true;
            }
        }

        /// <summary>
        /// Hides the base indexer. It creates the tracker on the first read and reports each item
        /// read, so the tracker can record how far the page has been consumed.
        /// </summary>
        public new Price this[int index]
        {
            get
            {
                if (UseOptimalProductIDOnVirtualPage)
                {
                    if (_optimalProductIDOnVirtualPage == null)
                        _optimalProductIDOnVirtualPage = new OptimalProductIDOnVirtualPage(this);
                }

                Price ret = (Price)GetObject(index);

                if (UseOptimalProductIDOnVirtualPage)
                {
                    _optimalProductIDOnVirtualPage.SetLastReadItem(ret.IDProduct, ret.IDPrice, index);
                }

                return ret;
            }
        }

        /// <summary>
        /// Without a tracker, the scan always starts at 0, or at -1 when the collection is empty.
        /// With one, the tracker may switch pages before answering.
        /// </summary>
        public int GetStartIndexForProductID(int IDProduct)
        {
            int retVal = 0;

            if (UseOptimalProductIDOnVirtualPage && _optimalProductIDOnVirtualPage != null)
            {
                retVal = _optimalProductIDOnVirtualPage.GetStartIndexAndPrepareVirtualPage(IDProduct);
            }
            else
            {
                if (Count == 0)
                    retVal = -1;
            }
            
            return retVal;
        }

        /// <summary>
        /// Without a tracker, returns the next index, or -1 once it reaches Count.
        /// </summary>
        public int GetNextIndex(int Index)
        {
            if (UseOptimalProductIDOnVirtualPage && _optimalProductIDOnVirtualPage != null)
            {
                return _optimalProductIDOnVirtualPage.GetNextIndex(Index);
            }
            else
            {
                Index++;
                if (Index >= Count)
                    return -1;
                
                return Index;
            }
        }

        /// <summary>
        /// Splits the full price list into virtual pages, each one load of up to MaxCount rows that
        /// starts after the previous page's last product and price. Per-page records let a later
        /// product's search skip rows that earlier products already consumed.
        /// </summary>
        internal class OptimalProductIDOnVirtualPage
        {

            internal class VirtualPageItem
            {
                /// <summary>
                /// First* come from the page's first row and Last* from its last row and index.
                /// MaxUsed* track the furthest index read so far on the page.
                /// </summary>
                public bool IsEmpty;
                public int FirstProductID;
                public int FirstPriceID;
                public int LastProductIDIndex;
                public int LastProductID;
                public int LastPriceID;

                public int MaxUsedProductIDIndex;
                public int MaxUsedProductID;
                public int MaxUsedPriceID;
            }


            List<VirtualPageItem> _arrayVirtualPageItem = null;
            int _actualVirtualPageIndex = -1;
            int _virtualPageSize;
            AllPriceCollection _allPriceCollection;

            public OptimalProductIDOnVirtualPage(AllPriceCollection PriceCollection)
            {
                _allPriceCollection = PriceCollection;
                _actualVirtualPageIndex = -1;
                // The page size is taken once from MaxCount here. A page that fills it completely
                // is taken to have a following page.
                _virtualPageSize = _allPriceCollection.MaxCount;

                _arrayVirtualPageItem = new List<VirtualPageItem>();

                PrepareVirtualPage(0);
            }

            /// <summary>
            /// Does nothing if the page is already current, and a negative index means page 0. It
            /// sets the starting IDs from the previous page's last row, then records the bounds of
            /// the rows now in the collection and resets MaxUsed to the first row.
            /// </summary>
            private void PrepareVirtualPage(int virtualPageIndex)
            {
                if (_actualVirtualPageIndex != virtualPageIndex)
                {
                    if (virtualPageIndex < 0 && _actualVirtualPageIndex != 0)
                        PrepareVirtualPage(0);
                    else
                    {
                        // Moving backwards discards the records of later pages. For example, with
                        // pages 0 to 3 recorded and target 1, pages 2 and 3 are removed and
                        // rebuilt when reached again.
                        if (virtualPageIndex < _actualVirtualPageIndex && (_arrayVirtualPageItem.Count - 1) > virtualPageIndex)
                            _arrayVirtualPageItem.RemoveRange(virtualPageIndex + 1, _arrayVirtualPageItem.Count - 1 - virtualPageIndex);

                        if (virtualPageIndex == 0)
                            _allPriceCollection.SetStartingIDs(0, 0);
                        else
                        {
                            _allPriceCollection.SetStartingIDs(_arrayVirtualPageItem[virtualPageIndex - 1].LastProductID, _arrayVirtualPageItem[virtualPageIndex - 1].LastPriceID);
                        }

                        VirtualPageItem vpi = null;
                        // Pages are reached one step at a time, so a page missing from the list is
                        // the next one past its end and is appended.
                        if ((_arrayVirtualPageItem.Count - 1) < virtualPageIndex)
                        {
                            vpi = new VirtualPageItem();
                            _arrayVirtualPageItem.Add(vpi);
                        }
                        else
                        {
                            vpi = _arrayVirtualPageItem[virtualPageIndex];
                        }

                        if (vpi != null)
                        {
                            if (_allPriceCollection.Count > 0)
                            {
                                vpi.IsEmpty = false;
                                Price firstItem = (Price)_allPriceCollection.GetObject(0); 
                                vpi.FirstProductID = firstItem.IDProduct;
                                vpi.FirstPriceID = firstItem.IDPrice;
                                
                                vpi.MaxUsedProductIDIndex = 0;
                                vpi.MaxUsedProductID = firstItem.IDProduct;
                                vpi.MaxUsedPriceID = firstItem.IDPrice;

                                Price price = (Price)_allPriceCollection.GetObject(_allPriceCollection.Count - 1);
                                vpi.LastProductIDIndex = _allPriceCollection.Count - 1;
                                vpi.LastProductID = price.IDProduct;
                                vpi.LastPriceID = price.IDPrice;
                            }
                            else
                            {
                                vpi.IsEmpty = true;
                            }
                        }

                        _actualVirtualPageIndex = virtualPageIndex;
                    }
                }
            }

            /// <summary>
            /// Advances the current page's furthest-read mark only for an index between the current
            /// mark and the page's last index. Reading an earlier item never moves the mark back.
            /// </summary>
            public void SetLastReadItem(int ProductID, int PriceID, int Index)
            {
                VirtualPageItem vpi = _arrayVirtualPageItem[_actualVirtualPageIndex];
                if (!vpi.IsEmpty)
                {
                    if (Index >= 0 && Index >= vpi.MaxUsedProductIDIndex && Index <= vpi.LastProductIDIndex)
                    {
                        vpi.MaxUsedProductID = ProductID;
                        vpi.MaxUsedPriceID = PriceID;
                        vpi.MaxUsedProductIDIndex = Index;
                    }
                }
            }

            /// <summary>
            /// Starts from the earliest recorded page whose last product is at least IDProduct,
            /// then moves forward while the product lies beyond a page's last product. If a page's
            /// furthest-read product is 230 at index 8000, a request for 230 starts at 8000 and one
            /// for 120 starts at 0. An empty page returns -1.
            /// </summary>
            public int GetStartIndexAndPrepareVirtualPage(int IDProduct)
            {
                int virtualPageIndex = GetVirtualPageIndex(IDProduct);
                if (virtualPageIndex < 0)
                    virtualPageIndex = 0;

                PrepareVirtualPage(virtualPageIndex);

                VirtualPageItem vpi = _arrayVirtualPageItem[virtualPageIndex];
                // The loop stops at an empty page, which marks the end of the data.
                while (!vpi.IsEmpty && IDProduct > vpi.LastProductID)
                {
                    virtualPageIndex++;
                    PrepareVirtualPage(virtualPageIndex);
                    vpi = _arrayVirtualPageItem[virtualPageIndex];
                }

                if (!vpi.IsEmpty)
                {
                    if (IDProduct >= vpi.MaxUsedProductID)
                        return vpi.MaxUsedProductIDIndex;
                    else
                        return 0;
                }else
                    return -1;
            }

            /// <summary>
            /// Scans backwards while each page's LastProductID is at least IDProduct and returns
            /// the earliest page in that run. If even the last page ends below IDProduct, it
            /// returns the last page, and an empty list gives -1.
            /// </summary>
            private int GetVirtualPageIndex(int IDProduct)
            {
                int retVal = _arrayVirtualPageItem.Count - 1;

                for (int i = (_arrayVirtualPageItem.Count - 1); i >= 0; i--)
                {
                    if (_arrayVirtualPageItem[i].LastProductID >= IDProduct)
                        retVal = i;
                    else
                        break;
                }

                return retVal;
            }

            /// <summary>
            /// Inside a page this returns Index + 1. At the last index of a full page, it loads the
            /// next page and restarts at 0. Any other case returns -1.
            /// </summary>
            public int GetNextIndex(int Index)
            {
                VirtualPageItem vpi = _arrayVirtualPageItem[_actualVirtualPageIndex];

                if (!vpi.IsEmpty)
                {
                    if (Index < vpi.LastProductIDIndex)
                        return Index + 1;
                    else
                        if (Index == vpi.LastProductIDIndex && vpi.LastProductIDIndex == (_virtualPageSize - 1))
                        {
                            PrepareVirtualPage(_actualVirtualPageIndex + 1);
                            vpi = _arrayVirtualPageItem[_actualVirtualPageIndex];
                            return 0;
                        }
                }
                return -1;
            }
        }
    }

    /// <summary>
    /// Same currency-filter scheme as ProductPriceCollection.IDCurrency, but applied to
    /// ViewFilter.FilterRoot instead of DynamicSql.
    /// </summary>
    public class ProductPricesForLevel : PriceCollection
    {
        private int _IDCurrency;

        public ProductPricesForLevel(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }

        public ProductPricesForLevel(BasicCollection inParentCollection)
            : base(inParentCollection)
        {
        }

        public int IDCurrency
        {
            get
            {
                return _IDCurrency;
            }
            set
            {
                WhereFilterValue cv;

                if (value == int.MinValue)
                {
                    if ((cv = ViewFilter.FilterRoot.IsAppliedConstr("IDSelectedCurrency", EnumCompareOperator.Equal)) != null)
                    {
                         ViewFilter.FilterRoot.RemoveFilterValue(cv);
                    }
                }
                else
                {

                    if ((cv = ViewFilter.FilterRoot.IsAppliedConstr("IDSelectedCurrency", EnumCompareOperator.Equal)) != null)
                    {
                        cv.Value = value;
                    }
                    else
                    {
                        cv = ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("IDSelectedCurrency"));
                        cv.CompareOperator = EnumCompareOperator.Equal;
                        cv.Value = value;
                    }
                    _IDCurrency = value;
                }
            }
        }
    }

    /// <summary>
    /// Adds nothing to PriceCollection beyond these two constructors.
    /// </summary>
    public class PriceCollectionForPriceList : PriceCollection
    {
        public PriceCollectionForPriceList(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }

        public PriceCollectionForPriceList(BasicCollection inParentCollection)
            : base(inParentCollection)
        {
        }
    }
}
