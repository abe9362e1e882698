/*
 * Base for product-bound collections that can take their rows from a per-segment collection
 * instead of querying per product. When segmentation is allowed and set up, ReadItems finds the
 * segment of the parent product. It then builds a second collection of the same type, filtered to
 * the segment's IDProduct range and ordered by IDProduct, and copies out the rows whose parent-ID
 * column equals the product's ID. The second collection is marked IsForSegment, so its cache hash
 * and cache subset are keyed by segment rather than by owner, and products in the same segment
 * share its hash. The _loaded flag keeps loading to one pass until Clear resets it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.Misc.General;
using System.Web.Configuration;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Subclasses turn segmentation on by overriding getSegmentationPossible. getProductBindType
    /// links known subclasses to the bind types whose per-segment counts are checked.
    /// </summary>
    public abstract class ProductBindCollection : BasicCollection
    {
        /// <summary>
        /// Set after a successful cache read, segment read or database read, and reset by Clear.
        /// </summary>
        private bool _loaded = false;
        private bool _isForSegment = false;
        private SegmentInfo _segment;
        /// <summary>
        /// Static, so the configuration value read once is shared by every instance for the life of
        /// the type.
        /// </summary>
        private static bool? _cfgSegmentationEnabled;


        #region ctors

        /// <summary>
        /// New copy of object
        /// </summary>
        protected ProductBindCollection()
            : base()
        {

        }

        /// <summary>
        /// New object
        /// </summary>
        /// <param name="inpBussinessCore">instance of BusinessCore</param>
        /// <param name="Name">Name</param>
        public ProductBindCollection(BusinessCore inpBussinessCore, string Name)
            : base(inpBussinessCore, Name)
        {
        }

        ///<summary>
        /// New object
        ///</summary>
        ///<param name="inpBussinessCore">instance of BusinessCore</param>
        ///<param name="inpName">Name</param>
        public ProductBindCollection(BusinessCore inpBussinessCore, String inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }

        /// <summary>
        /// New object (only processing items from collection)
        /// </summary>
        /// <param name="inParentCollection">BasicCollection</param>
        public ProductBindCollection(BasicCollection inParentCollection)
            : base(inParentCollection)
        {
        }


        public ProductBindCollection(BusinessCore inpBussinessCore, MicroCore.ObjectAttributesList objAttrsList)
            : base(inpBussinessCore, objAttrsList)
        {
        }

        public ProductBindCollection(BusinessCore inpBussinessCore, MicroCore.ObjectAttributesList objAttrsList, 
            BaseBusinessObject Owner)            
            : base(inpBussinessCore, objAttrsList, Owner)
        {
        }

        #endregion

        /// <summary>bind collección je segmentovaná pro segment produktů</summary>
        public bool IsForSegment
        {
            get { return _isForSegment; }
        }

        /// <summary>Označí kolekci jako segmentovou a omezí ji na rozsah ID produktů segmentu.</summary>
        /// <param name="segment"></param>
        internal void SetIsForSegment(SegmentInfo segment)
        {
            // The two filters make the range inclusive at both ends. With MinID 1000 and MaxID
            // 1999, products 1000 to 1999 match.
            _isForSegment = true;
            _segment = segment;
            //pridat omezeni na ID produktu
            DynSql.WhereFilterValue wfv = DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("IDProduct"));
            wfv.CompareOperator = EnumCompareOperator.IsGreaterThanOrEqual;
            wfv.Value = segment.MinID;

            wfv = DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("IDProduct"));
            wfv.CompareOperator = EnumCompareOperator.IsLessThanOrEqual;
            wfv.Value = segment.MaxID;
        }

        /// <summary>
        /// A segment collection goes in one cache subset named after its segment, for example
        /// "Segment-5". Others keep the base subsets.
        /// </summary>
        public override List<CacheSubset> GetCacheSubsets()
        {
            if (IsForSegment)
            {
                List<CacheSubset> cacheSubsets = new List<CacheSubset>();
                CacheSubset subset = new CacheSubset(String.Concat("Segment-", _segment.SegmentID));
                cacheSubsets.Add(subset);
                return cacheSubsets;
            }
            return base.GetCacheSubsets();
        }


        public override string GetOwnerIDForCache()
        {
            // An empty owner ID keeps the cached segment from being tied to any one owner.
            if (IsForSegment) return String.Empty;
            return base.GetOwnerIDForCache();
        }

        /// <summary>
        /// Both flags are reset so the next read loads again instead of returning early.
        /// </summary>
        protected override void Clear()
        {
            base.Clear();
            _loaded = false;
            _objectsFilled = false;
        }


        /// <summary>
        /// A segment collection gets a suffix such as ":SEG[1000-1999]", or ":SEG" when no segment
        /// is set. Other collections whose parent is a product get ":P[42]" for product 42, so
        /// different products do not share cached binds.
        /// </summary>
        public override string getHash(bool withRndIndexes, bool withOrdering, int? version)
        {
            string s = base.getHash(withRndIndexes, withOrdering, version);
            if (_isForSegment)
            {
                if (_segment != null) s += ":SEG[" + _segment.MinID + "-" + _segment.MaxID + "]";
                else s += ":SEG";
            }
            else if (_ParentObject != null && parentIsProduct())
            {
                s += ":P[" + (_ParentObject is Product ? _ParentObject.PrimaryKey : getProductIDFromParent()).ToString() + "]";   //pridat ID productu, protoze kazdy ma jine bindy
            }
            return s;
        }


        protected override bool ReadItemsFromCache(int ItemIndex, int inPageSize)
        {

            // When segmentation applies, the cache read is declined, and data arrives through
            // ReadItems and the segment collection instead.
            if (CanUseSegmentation()) return false;

            try
            {
                _loaded = base.ReadItemsFromCache(ItemIndex, inPageSize);
                return _loaded;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// With segmentation, the count is taken from the loaded list, loaded without the cache,
        /// rather than from the base count.
        /// </summary>
        protected override int ReadCountItems()
        {
            if (CanUseSegmentation())
            {
                this.ensureDataLoaded(false);
                return this.List.Count;
            }
            return base.ReadCountItems();
        }

        /// <summary>
        /// With useCache, a cache read is tried first. Only when nothing was loaded does it fall
        /// back to ReadItems.
        /// </summary>
        private void ensureDataLoaded(bool useCache)
        {
            if (!_loaded & useCache)
            {
                ReadItemsFromCache(0, 0);
            }


            if (!_loaded)
            {
                ReadItems(0);
                _loaded = true;
            }
        }


        /// <summary>
        /// On the segment path the index is not used, and an already loaded collection returns at
        /// once. If ReadItemsFromSegment returns false, the base read runs for this product.
        /// </summary>
        protected override void ReadItems(int index)
        {
            try
            {
                ProductSegmentation pSegmentationInfo;
                if (this.CanUseSegmentation(out pSegmentationInfo) && pSegmentationInfo != null)
                {
                    if (_loaded) return;

                    if (this.ReadItemsFromSegment(pSegmentationInfo))
                    {
                        _loaded = true;
                        _objectsFilled = true;
                        return;
                    }
                }

                base.ReadItems(index);
                _loaded = true;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns null for any other subclass, and ReadItemsFromSegment then skips the per-segment
        /// count check.
        /// </summary>
        public virtual EnumProductBindType? getProductBindType()
        {
            if (this is InlevelsCollection) return EnumProductBindType.Inlevels;
            else if (this is ProductPropertyRefinementCollection) return EnumProductBindType.ProductPropertyRefinement;
            else if (this is URLReferenceCollection) return EnumProductBindType.UrlReferences;
            else if (this is GroupedProductCollection) return EnumProductBindType.AllGroupedProduct;
            else if (this is GroupedWithProductCollection) return EnumProductBindType.AllGroupedWithProduct;
            else if (this is CoupledProductCollection) return EnumProductBindType.CoupledProduct;
            else if (this is ProductInDiscountCollection) return EnumProductBindType.ProductInDiscount;
            return null;
        }

        /// <summary>
        /// Throws when the parent yields no product ID. It returns false when the product has no
        /// segment, or when the segment's count for this bind type is above 2500; the caller then
        /// uses the normal read. It returns true once items or an empty result are in place.
        /// </summary>
        private bool ReadItemsFromSegment(ProductSegmentation segmentationInfo)
        {
            bool ret = false;
            int IDProduct = this.getProductIDFromParent();
            if (IDProduct == -1) throw new Exception("Cannot retrieve IDProduct for collection: " + GetType().Name);

            SegmentInfo segment = segmentationInfo.GetSegment(IDProduct);
            if (segment != null)
            {
                EnumProductBindType? type = getProductBindType();
                if (type != null)
                {
                    //otestujeme, zda není count v cachi 0, pokud není, zjistíme z cachovaného segmentu, zda jej rebuilduhjeme, nebo ne.
                    int countInSegment = segment.getItemsCountForBind(type.Value);
                    // A count of -1, meaning the bind type is not recorded for the segment, falls
                    // through to the full segment load.
                    if (countInSegment == 0)
                    {
                        ReDimCollection(0);
                        return true;
                    }
                    else if (countInSegment > 2500) return false;//collection is big - use default procedure
                }

                // A zero count stored earlier by SaveCountToCache under this collection's hash
                // avoids loading the segment again.
                if (isCountInCacheZero())
                {
                    ReDimCollection(0);
                    return true;
                }

                object[] param = new object[2];
                param[0] = _BusinessCore;
                param[1] = "Segment" + this.GetType().Name;
                // Requires each subclass to have a public constructor taking a BusinessCore and a
                // string.
                ProductBindCollection segmentBind = Activator.CreateInstance(this.GetType(), param) as ProductBindCollection;
                DynSql.WhereFilterValue wfv = segmentBind.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("IDProduct"));
                wfv.CompareOperator = EnumCompareOperator.IsGreaterThanOrEqual;
                wfv.Value = segment.MinID;
                wfv = segmentBind.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("IDProduct"));
                wfv.CompareOperator = EnumCompareOperator.IsLessThanOrEqual;
                wfv.Value = segment.MaxID;
                //vyuzijeme zkopirovani filteru z collection a pridame jej do zkopirovaneho
                DynamicSql.FilterRoot.CopyTo(segmentBind.DynamicSql.FilterRoot);
                if (DynamicSql.ParamsFilterRoot.ChildItems.Count > 0)
                    DynamicSql.ParamsFilterRoot.CopyTo(segmentBind.DynamicSql.ParamsFilterRoot);

                //pridame i ordering
                segmentBind.DynamicSql.Ordering.Add(new Ordering(_BusinessCore.Config.GetConstraint("IDProduct")));
                // IDProduct ordering goes first, so rows are ascending by product ID, which the
                // sorted search in findByForeignKey depends on.
                for (int i = 0; i < DynamicSql.Ordering.Count; i++) segmentBind.DynamicSql.Ordering.Add(DynamicSql.Ordering[i]);

                segmentBind.CacheExpirationTime = CacheExpirationTime;
                // Marking the copy as a segment collection changes its hash, cache subset and
                // owner ID to the segment-based forms.
                segmentBind._isForSegment = true;
                segmentBind._segment = segment;
                segmentBind.DynamicSql.ForCurrentLang = DynamicSql.ForCurrentLang;

                bool isSorted = true;
                int IdProduct = getProductIDFromParent();
                string parentColName = getParentIDFieldName();
                // The segment collection loads its whole segment, trying the cache first, then
                // returns only the items whose parent-ID column equals this product's ID.
                List<BaseBusinessObject> secondCollectionItems = segmentBind.findByForeignKey(IdProduct, parentColName, isSorted);

                // An empty result is cached as count 0, so the next read with the same hash
                // returns early.
                if (secondCollectionItems.Count == 0)
                    SaveCountToCache(secondCollectionItems.Count);

                // RndIndexs holds 1-based positions. With RndIndexs {3,1} and five items, item 3
                // and then item 1 are taken. Positions past the end are skipped, and only the
                // first min(length, item count) positions are read.
                if (DynamicSql.RndIndexs != null)
                {
                    int lastIndex = Math.Min(DynamicSql.RndIndexs.Length, secondCollectionItems.Count);
                    List<BaseBusinessObject> tmp = new List<BaseBusinessObject>();
                    for (int i = 0; i < lastIndex; i++)
                    {
                        if (DynamicSql.RndIndexs[i] - 1 < secondCollectionItems.Count)
                        {
                            BaseBusinessObject bo = secondCollectionItems[DynamicSql.RndIndexs[i] - 1];
                            tmp.Add(bo);
                        }
                    }

                    if (tmp.Count > 0) ReDimCollection(tmp.Count);
                    for (int i = 0; i < tmp.Count; i++)
                    {
                        BaseBusinessObject bo = tmp[i];
                        // Each picked item is re-parented to this collection and renumbered from
                        // 0.
                        bo.ParentCollection = this;
                        bo.CollectionIndex = i;
                        List[i] = bo;
                    }
                }
                else
                {
                    if (secondCollectionItems.Count > 0) ReDimCollection(secondCollectionItems.Count);
                    for (int i = 0; i < secondCollectionItems.Count; i++)
                    {
                        BaseBusinessObject bo = secondCollectionItems[i];
                        bo.ParentCollection = this;
                        bo.CollectionIndex = i;
                        List[i] = bo;
                    }
                }
                // UsedQuery reports the segment collection's query, since that is what supplied
                // the rows.
                this.UsedQuery = segmentBind.UsedQuery;

                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Looks up the entry under "$$__&lt;lower-case full type name&gt;__Count", the collection
        /// hash, the account and the language. The language is 0 unless ForCurrentLang is set and a
        /// language is active. A missing entry or one that is not an int gives false.
        /// </summary>
        private bool isCountInCacheZero()
        {
            string hash = getHash();
            string countCacheTypeName = String.Format("$$__{0}__Count", GetType().ToString().ToLower());
            int langID = 0;
            if (DynamicSql.ForCurrentLang)
                if (_BusinessCore.ActiveLanguage != null) langID = _BusinessCore.ActiveLanguage.IDLanguage;
            object countObj = _BusinessCore.Cache.Get(countCacheTypeName, hash, _BusinessCore.UserSession.IDAccount, langID, 0, 0, 0);
            if (countObj != null && countObj is int)
            {
                if ((int)countObj == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Uses the same cache key parts as isCountInCacheZero, so a saved 0 is found there.
        /// </summary>
        private void SaveCountToCache(int count)
        {
            string hash = getHash();
            string cacheTypeName = String.Format("$$__{0}__Count", GetType().ToString().ToLower());
            int langID = 0;
            if (DynamicSql.ForCurrentLang)
                if (_BusinessCore.ActiveLanguage != null) langID = _BusinessCore.ActiveLanguage.IDLanguage;
            _BusinessCore.Cache.Add(cacheTypeName, hash, count, _BusinessCore.UserSession.IDAccount, langID, 0, 0, 0, 3, (int)CacheManager.EnumCachePriority.high);
        }

        /// <summary>
        /// Returns false here, so segmentation stays off unless a subclass overrides this.
        /// </summary>
        protected virtual bool getSegmentationPossible()
        {
            return false;
        }

        /// <summary>
        /// A parent counts as a product when it is a Product, a SelectedProduct, or an ISObject
        /// whose type ID is PRODUCT.
        /// </summary>
        private bool parentIsProduct()
        {
            if (ParentObject == null) return false;
            if (ParentObject is Product) return true;
            if (ParentObject is SelectedProduct) return true;
            if (ParentObject is ISObject)
            {
                ISObject iso = ParentObject as ISObject;
                if (iso.IDISObjectType == (int)ISObjectTypeEnum.PRODUCT) return true;
            }
            return false;
        }

        /// <summary>
        /// Vrati ID produktu z nadrazeneho objektu - pokud je produkt (nebo je ISObject a ma vlastnika typu Product)
        /// </summary>
        /// <returns></returns>
        protected virtual int getProductIDFromParent()
        {
            // Returns -1 whenever no product ID can be found. For a product-typed ISObject, its
            // Owner must be a Product, and the owner's PrimaryKey is returned.
            if (ParentObject == null) return -1;

            if (ParentObject is SelectedProduct) return ((SelectedProduct)ParentObject).IDProduct;
            if (ParentObject is Product) return ((Product)ParentObject).IDProduct;
            if (ParentObject is ISObject)
            {
                ISObject iso = ParentObject as ISObject;
                if (iso.IDISObjectType == (int)ISObjectTypeEnum.PRODUCT)
                {
                    if (iso.Owner == null) return -1;
                    if (!(iso.Owner is Product)) return -1;
                    return iso.Owner.PrimaryKey;
                }
            }
            return -1;
        }



        /// <summary>
        /// The raw row column matched against the product ID. It is looked up in lower case, and
        /// subclasses may name another column.
        /// </summary>
        public virtual string getParentIDFieldName()
        {
            return "intIDProduct";
        }

        private bool IsSegmentationAllowed()
        {
            // Every runtime condition must hold. The configuration setting is checked only after
            // all of them pass.
            bool ok = CacheEnabled && getSegmentationPossible() && _BusinessCore.Cache.Enabled && ParentObject != null && parentIsProduct() && _BusinessCore.ServerMode && !_BusinessCore.ForExchange && !_BusinessCore.EditingMode && !_BusinessCore.ProductSegmentationDisabled;
            if (ok)
            {
                ok = getCfgSegmentationEnabled();
            }
            return ok;
        }


        private bool getCfgSegmentationEnabled()
        {
            // The AppSettings key "BindCollection.SegmentationEnabled" is read once. When it is
            // absent the result is true; otherwise the value goes through ConvertToBool.
            if (_cfgSegmentationEnabled != null) return _cfgSegmentationEnabled.Value;

            bool enabled = true;
            if (WebConfigurationManager.AppSettings != null)
            {
                object obj = WebConfigurationManager.AppSettings["BindCollection.SegmentationEnabled"];
                if (obj != null) enabled = obj.ConvertToBool(false);
            }
            _cfgSegmentationEnabled = enabled;
            return enabled;

        }


        private bool CanUseSegmentation()
        {
            ProductSegmentation pSegmentationInfo;
            return CanUseSegmentation(out pSegmentationInfo);
        }

        private bool CanUseSegmentation(out ProductSegmentation segmentationInfo)
        {
            segmentationInfo = null;

            // Any parameter filter turns segmentation off for this collection.
            if (DynamicSql.ParamsFilterRoot.ChildItems.Count > 0) return false;


            bool ok = this.IsSegmentationAllowed();

            if (ok)
            {
                // The core must supply ProductSegmentation, and it must report IsSegmented.
                segmentationInfo = _BusinessCore.ProductSegmentation;
                if (segmentationInfo == null) ok = false;
                else
                    ok = segmentationInfo.IsSegmented;
            }

            return ok;
        }

        /// <summary>
        /// Loads data (cache first) and scans the raw rows, building business objects through
        /// GetSubObject only for matches. Rows that are null or hold non-int values are skipped,
        /// and an unknown column throws ArgumentException with the query attached. With isSorted
        /// and more than 50 rows, the scan starts at the first match found by binary search. For
        /// sorted keys [3,5,5,7] and key 5, rows 1 and 2 are taken and the scan stops at 7.
        /// </summary>
        private List<BaseBusinessObject> findByForeignKey(int key, string columnName, bool isSorted)
        {
            List<BaseBusinessObject> result = new List<BaseBusinessObject>();

            ensureDataLoaded(true);


            int totalCount = Count;

            if (totalCount == 0) return result;

            int colIndex;
            if (_ObjectDataList.ColumnMapping.TryGetValue(columnName.ToLower(), out colIndex))
            {
                int start = 0;
                bool keyfound = false;
                if (isSorted && Count > 50)
                {
                    start = findFirstKeyIndexBinary(key, colIndex);
                    if (start == -1) return result;
                    keyfound = true;
                }
                for (int i = start; i < totalCount; i++)
                {
                    MicroCore.BaseData odi = ((ArrayList)_ObjectDataList)[i] as MicroCore.BaseData;
                    if (odi == null)
                    {
                        continue;
                    }
                    object val = ((ArrayList)odi.Data)[colIndex];
                    if (val != DBNull.Value && val != null && val is int)
                    {
                        int bindKey = Convert.ToInt32(val);
                        if (bindKey == key)
                        {
                            // The row is given the query's tables and column mapping before
                            // GetSubObject builds the object from it.
                            odi.Data.Tables = _DynamicSql.SqlProcedure.Tables;
                            odi.Data.ColumnMapping = _ObjectDataList.ColumnMapping;
                            BaseBusinessObject bo = GetSubObject(odi);//Vrati to vazany objekt
                            result.Add(bo);
                            keyfound = true;
                        }
                        else
                        {
                            // In sorted data, the scan ends once a run of matches is over, or once
                            // a larger key shows the key cannot appear later.
                            if (isSorted & keyfound)
                            {
                                break;
                            }
                            else if (isSorted && bindKey > key)
                                break;
                        }
                    }
                }
                return result;
            }
            else
            {
                ArgumentException ex = new ArgumentException("Property '" + columnName + "' was not found in ObjectDataList for collection " + this.GetType().Name);
                ex.Data.Add("SqlQuery", _ObjectDataList.UsedQuery);
                throw ex;
            }
        }

        /// <summary>
        /// Does the same search as findByForeignKey but returns the raw rows, without building
        /// objects. It stops only when a match run ends, not when a larger key is met.
        /// </summary>
        internal List<MicroCore.BaseData> findDataByForeignKey(int key, string columnName, bool isSorted)
        {
            ensureDataLoaded(true);

            List<MicroCore.BaseData> result = new List<MicroCore.BaseData>();

            if (Count == 0) return result;

            int colIndex;
            if (_ObjectDataList.ColumnMapping.TryGetValue(columnName.ToLower(), out colIndex))
            {
                int start = 0;
                bool keyfound = false;
                if (isSorted && Count > 50)
                {
                    start = findFirstKeyIndexBinary(key, colIndex);
                    if (start == -1) return result;
                    keyfound = true;
                }

                for (int i = start; i < Count; i++)
                {
                    MicroCore.BaseData odi = ((ArrayList)_ObjectDataList)[i] as MicroCore.BaseData;
                    object val = ((ArrayList)odi.Data)[colIndex];
                    if (val != DBNull.Value && val != null && val is int)
                    {
                        int bindKey = Convert.ToInt32(val);
                        if (bindKey == key)
                        {
                            odi.Data.Tables = _DynamicSql.SqlProcedure.Tables;
                            odi.Data.ColumnMapping = _ObjectDataList.ColumnMapping;
                            result.Add(odi);
                            keyfound = true;
                        }
                        else
                        {
                            if (isSorted & keyfound)
                            {
                                break;
                            }
                        }
                    }
                }
                return result;
            }
            else
            {
                ArgumentException ex = new ArgumentException("Property '" + columnName + "' was not found in ObjectDataList for collection " + this.GetType().Name);
                ex.Data.Add("SqlQuery", _ObjectDataList.UsedQuery);
                throw ex;
            }
        }


        /// <summary>
        /// Expects the column to be ascending. Row 0 is checked first, so when the walk back runs,
        /// row 0 always differs and stops it. MinMax.Split supplies each probe index within [start,
        /// end]. When the probe hits a bound, that bound moves by one. For values [2,4,4,4,9] and
        /// key 4, a probe at 3 walks back to 1 and returns 1. When start meets end without a match,
        /// it returns -1.
        /// </summary>
        private int findFirstKeyIndexBinary(int key, int colIndex)
        {
            int value = getIntValue(0, colIndex);
            if (value == key) return 0;

            bool found = false;

            int start = 0;
            int end = Count - 1;
            int oldStart = end;

            while (!found)
            {
                ProductSegmentation.MinMax mm = new ProductSegmentation.MinMax(start, end);
                int index = mm.Split();
                int v = getIntValue(index, colIndex);
                if (v == key)
                {
                    found = true;

                    int firstIndex = index;
                    if (firstIndex == 0) return firstIndex;
                    for (int i = index - 1; i >= 0; i--)
                    {
                        int value2 = getIntValue(i, colIndex);
                        if (value2 != key) return firstIndex;
                        firstIndex = i;
                    }
                }
                else
                {
                    if (start == end)
                    {
                        return -1; //nenaslo se
                    }
                    if (index == start | index == end)
                    {
                        if (index == start)
                        {
                            if (start < oldStart) start++;
                        }
                        else
                        {
                            if (end > 0) end--;
                        }
                    }
                    else if (key < v) end = index;
                    else start = index;
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns -1 for null, DBNull or a non-int value, so such rows never equal a positive key.
        /// </summary>
        private int getIntValue(int rowIndex, int colIndex)
        {
            MicroCore.BaseData odi = ((ArrayList)_ObjectDataList)[rowIndex] as MicroCore.BaseData;
            object val = ((ArrayList)odi.Data)[colIndex];
            if (val != DBNull.Value && val != null && val is int)
            {
                return Convert.ToInt32(val);
            }
            return -1;
        }

        /// <summary>
        /// Values are explicit. getProductBindType maps seven subclasses onto seven of them, and
        /// SegmentInfo.BindUsage is keyed by this type.
        /// </summary>
        public enum EnumProductBindType
        {
            BandedProduct = 1,
            RecommendedProduct = 3,
            SpecRecommendedProduct = 4,
            AlternativeProduct = 5,
            GroupedProduct = 6,
            AutoGroupedProduct = 7,
            AllGroupedProduct = 8,
            GroupedWithProduct = 9,
            AutoGroupedWithProduct = 10,
            AllGroupedWithProduct = 11,
            CoupledProduct = 19,
            ProductInDiscount = 21,
            ProductPropertyRefinement = 23,
            Parameters = 24,
            SelectableProperties = 25,
            Inlevels = 30,
            UrlReferences = 31
        }
    }
}
