/*
 * Loads a product catalogue's segmentation, which divides product IDs into consecutive ID ranges
 * with item and bind-type counts, from the database and finds the segment that holds a given
 * product ID. FillSegments and FillSegmentsAsync rebuild the stored segmentation from the current
 * minimum and maximum product ID and log the run. The constructor and GetProductSegmentationAsync
 * read the segment rows and bind counts, merge segments with few items, and mark the instance as
 * segmented when any segment remains. GetSegment then uses index arithmetic, a linear scan or a
 * binary search, depending on whether the segments are uniform and how many there are. AddProduct,
 * through the Increase/Update methods, keeps the last segment's counters in step in memory and in
 * the database.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Threading.Tasks;

using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.BusinessLayer
{
    internal class ProductSegmentation
    {
        /// <summary>
        /// Holds a pair of list indexes bounding the part of the segment list that
        /// findSegmentBinary still searches.
        /// </summary>
        internal class MinMax
        {
            public int minIndex;
            public int maxIndex;
            public MinMax(int i1, int i2)
            {
                minIndex = i1;
                maxIndex = i2;
            }
            /// <summary>
            /// Integer midpoint, rounded down for non-negative indexes: (3, 4) gives 3, so the
            /// split can equal minIndex when the range holds two entries.
            /// </summary>
            public int Split()
            {
                return (minIndex + maxIndex) / 2;
            }
        }
        /// <summary>
        /// Segments ordered by ascending ID range; after loading, optimizeSegments replaces this
        /// list with the merged one.
        /// </summary>
        List<SegmentInfo> _segments = new List<SegmentInfo>();
        public List<SegmentInfo> Segments { get { return _segments; } }
        bool _isSegmented = false;
        public bool IsSegmented { get { return _isSegmented; } }

        /// <summary>
        /// True only when every segment except possibly the last has the same Size and nothing was
        /// merged, so GetSegment can compute a segment's index directly.
        /// </summary>
        bool _isCalculable = false;
        /// <summary>
        /// Width of the first segment read, including both ends; GetSegment uses it as the divisor
        /// for index arithmetic.
        /// </summary>
        int _segmentSize = 0;

        /// <summary>
        /// Velikost segmentu nepřesahující hranici 20-100 prvků
        /// </summary>
        const int MINSEGMENTSIZE = 20;
        const int MAXSEGMENTSIZE = 100;

        /// <summary>
        /// pokud velikost ID produktu přesahuje hodnotu MAXSEGMENTABLERANGE,
        /// neumožňuje se další segmentaci
        /// </summary>
        const int MAXSEGMENTABLERANGE = 100000;

        /// <summary>
        /// Lowest and highest product ID covered, taken from the first and the last segment row
        /// read; GetSegment subtracts MinID before dividing.
        /// </summary>
        public int MinID;
        public int MaxID;

        /// <summary>
        /// Database SegmentID of the last row read; every counter update below targets the database
        /// row with this ID.
        /// </summary>
        public int LastDBSegmentID = 0;

        /// <summary>
        /// Leaves the instance unread so GetProductSegmentationAsync can fill it asynchronously.
        /// </summary>
        protected ProductSegmentation()
        { }

        /// <summary>
        /// Reads and optimizes the segments synchronously; any query failure propagates as an
        /// exception out of the constructor.
        /// </summary>
        public ProductSegmentation(BusinessCore core)
        {
            ReadSegments(core);
        }

        /// <summary>
        /// Async counterpart of the public constructor: it creates an empty instance and awaits the
        /// same read, optimize and flag sequence.
        /// </summary>
        public static async Task<ProductSegmentation> GetProductSegmentationAsync(BusinessCore core)
        {
            ProductSegmentation segmentation = new ProductSegmentation();
            await segmentation.ReadSegmentsAsync(core);
            return segmentation;
        }

        /// <summary>
        /// Order matters: optimizeSegments works on the freshly read list, and IsSegmented is set
        /// only after merging, from the final segment count.
        /// </summary>
        private void ReadSegments(BusinessCore core)
        {
            _segments = readSegmentsData(core);
            optimizeSegments();
            _isSegmented = _segments.Count > 0;
        }

        private async Task ReadSegmentsAsync(BusinessCore core)
        {
            _segments = await readSegmentsDataAsync(core);
            optimizeSegments();
            _isSegmented = _segments.Count > 0;
        }

        /// <summary>
        /// Provede rozklad ProductID do definovaných segmentů
        /// </summary>
        /// <remarks>
        /// Příklad segmentu
        /// <item>ID segmentu - jednoznačné číslo, které zůstává nezměněno mezi aktivacemi aplikace
        /// <seealso cref="SegmentInfo.SegmentID"/>
        /// </item>
        /// <item>MinID - nejnižší ProductID, které může být zařazeno do segmentu
        /// <seealso cref="SegmentInfo.MinID"/> 
        /// </item>
        /// <item>MaxID - nejvyšší ProductID, které může být zařazeno do segmentu
        /// <seealso cref="SegmentInfo.MaxID"/>          
        /// </item>
        /// <item>ItemsCount - počet produktů v segmentu
        /// <seealso cref="SegmentInfo.ItemsCount"/>
        /// </item>
        /// </remarks>
        public static void FillSegments(BusinessCore core)
        {
            int minID;
            int maxID;
            int itemsCount;

            DateTime start = DateTime.Now;
            // The MinMaxIDProduct query is expected to return one row whose first three columns
            // are the lowest product ID, the highest product ID and the item count.
            SqlReadQueryConfig sqlQuery = core.Config.GetSqlQuery("MinMaxIDProduct");
            SqlProcedure myProcedure = new SqlProcedure(new FilterRoot(), new FilterRoot(), null, new OrderingSet(), sqlQuery, new MappedTableList(), core.UserSession.UserAccount.IDAccount);
            myProcedure.SelectedFields = new SelectedFields();
            DataList dataList = new DataList();
            BaseModule me = Get_Module(core);
            RESULT_STATE state = me.ExecuteQuery(myProcedure, ref dataList);
            // When the query returns no rows, nothing is rebuilt or logged and the method returns
            // without error.
            if (dataList.Count > 0)
            {
                #region ZÍSKÁNÍ ÚDAJŮ PRODUKTŮ K SEGMENTACI
                // Only the minimum is also tested for DBNull; a null value in any of the three
                // columns raises an exception naming the missing value.
                if (dataList[0].Data[0] != null && !(dataList[0].Data[0] is DBNull))
                    minID = Convert.ToInt32(dataList[0].Data[0]);
                else
                    throw new Exception("MinID not found in MinMaxIDProduct query result");
                if (dataList[0].Data[1] != null)
                    maxID = Convert.ToInt32(dataList[0].Data[1]);
                else
                    throw new Exception("MaxID not found in MinMaxIDProduct query result");
                if (dataList[0].Data[2] != null)
                    itemsCount = Convert.ToInt32(dataList[0].Data[2]);
                else
                    throw new Exception("ItemsCount not found in MinMaxIDProduct query result");
                // The band size depends only on the width of the ID range (for example, 1730 for
                // IDs 20 to 1750); see getRecommendedSegmentSize.
                int idBandSize = getRecommendedSegmentSize(maxID - minID);
                int segmentCount = (int)(Math.Round((double)(maxID - minID) / (double)idBandSize + 0.5));
            #endregion
                // The second query receives the ID range and band size as filter values, and the
                // database side builds the segment rows from them.
                myProcedure = prepareProcedureForFillProductSegmentation(core, minID, maxID, idBandSize);
                dataList = new DataList();
                state = me.ExecuteQuery(myProcedure, ref dataList);
                // The rethrown exception carries the query name and the three inputs in its Data
                // dictionary, so the failing call can be reproduced.
                if (state != RESULT_STATE.Success)
                {
                    Exception ex = core.GetExceptionByResult(state, me.LastException);
                    ex.Data.Add("DynamicSql-Name", myProcedure.QueryConfig.Name);
                    ex.Data.Add("@minID", minID);
                    ex.Data.Add("@maxID", maxID);
                    ex.Data.Add("@IDBandSize", idBandSize);
                    throw ex;
                }
                string logMinMax = "MinID=" + minID.ToString() + ";MaxID=" + maxID.ToString() + ";BandSize=" + idBandSize.ToString();
                // Three key/value log rows are written: a sortable ("s" format) creation
                // timestamp, the MinID/MaxID/BandSize string and the elapsed time since the method
                // started.
                core.DBEngineMod.ExecuteSP("SVR_Insert_Garbage", "PRODUCTSEGMENTATIONCREATED", DateTime.Now.ToString("s"));
                core.DBEngineMod.ExecuteSP("SVR_Insert_Garbage", "PRODUCTSEGMENTATION-DATA", logMinMax);
                TimeSpan duration = DateTime.Now - start;
                core.writeSVRGarbage("PRODUCTSEGMENTATION-DURATION", duration);
            }
        }

        /// <summary>
        /// Same steps and exceptions as FillSegments, with the queries and log writes awaited; the
        /// item count is read and checked but not used further.
        /// </summary>
        public static async Task FillSegmentsAsync(BusinessCore core)
        {
            DateTime start = DateTime.Now;
            SqlReadQueryConfig sqlQuery = core.Config.GetSqlQuery("MinMaxIDProduct");
            SqlProcedure myProcedure = new SqlProcedure(new FilterRoot(), new FilterRoot(), null, new OrderingSet(), sqlQuery, new MappedTableList(), core.UserSession.UserAccount.IDAccount);
            myProcedure.SelectedFields = new SelectedFields();
            DataList dataList = new DataList();
            BaseModule me = Get_Module(core);
            BaseModule.ResultStateWithDataList result = await me.ExecuteQueryAsync(myProcedure, dataList);
            if (dataList.Count > 0)
            {
                #region ZÍSKÁNÍ ÚDAJŮ PRODUKTŮ K SEGMENTACI
                int MinID;
                if (dataList[0].Data[0] != null && !(dataList[0].Data[0] is DBNull))
                    MinID = Convert.ToInt32(dataList[0].Data[0]);
                else
                    throw new Exception("MinID not found in MinMaxIDProduct query result");
                int MaxID;
                if (dataList[0].Data[1] != null)
                    MaxID = Convert.ToInt32(dataList[0].Data[1]);
                else
                    throw new Exception("MaxID not found in MinMaxIDProduct query result");
                if (dataList[0].Data[2] != null)
                {
                    int ItemsCount = Convert.ToInt32(dataList[0].Data[2]);
                }
                else
                    throw new Exception("ItemsCount not found in MinMaxIDProduct query result");
                int segmentSize = getRecommendedSegmentSize(MaxID - MinID);
                int segmentsCount = (int)(Math.Round((double)(MaxID - MinID) / (double)segmentSize + 0.5));
                #endregion
                myProcedure = prepareProcedureForFillProductSegmentation(core, MinID, MaxID, segmentSize);
                dataList = new DataList();
                BaseModule.ResultStateWithDataList result2 = await me.ExecuteQueryAsync(myProcedure, dataList);
                if (result2.State != RESULT_STATE.Success)
                {
                    Exception NewException = core.GetExceptionByResult(result2.State, me.LastException);
                    NewException.Data.Add("DynamicSql-Name", myProcedure.QueryConfig.Name);
                    NewException.Data.Add("@minID", MinID);
                    NewException.Data.Add("@maxID", MaxID);
                    NewException.Data.Add("@IDBandSize", segmentSize);
                    throw NewException;
                }
                string logMinMax = "MinID=" + MinID.ToString() + ";MaxID=" + MaxID.ToString() + ";BandSize=" + segmentSize.ToString();
                await core.DBEngineMod.ExecuteSPAsync("SVR_Insert_Garbage", "PRODUCTSEGMENTATIONCREATED", DateTime.Now.ToString("s"));
                await core.DBEngineMod.ExecuteSPAsync("SVR_Insert_Garbage", "PRODUCTSEGMENTATION-DATA", logMinMax);
                TimeSpan duration = DateTime.Now - start;
                await core.writeSVRGarbageAsync("PRODUCTSEGMENTATION-DURATION", duration);
            }
        }

        /// <summary>
        /// Builds the FillProductSegmentation call; the three inputs travel as Equals filter values
        /// on the configured constraints MinID, MaxID and IDBandSize.
        /// </summary>
        private static SqlProcedure prepareProcedureForFillProductSegmentation(BusinessCore core, int MinID, int MaxID, int segmentSize)
        {
            SqlReadQueryConfig sqlQuery = core.Config.GetSqlQuery("FillProductSegmentation");
            SqlProcedure myProcedure = new SqlProcedure(new FilterRoot(), new FilterRoot(), null, new OrderingSet(), sqlQuery, new MappedTableList(), core.UserSession.IDAccount);
            myProcedure.SelectedFields = new SelectedFields();
            {
                WhereFilterValue filter = myProcedure.FilterRoot.AddFilterValue(core.Config.GetConstraint("MinID"));
                filter.CompareOperator = EnumCompareOperator.Equals;
                filter.Value = MinID;
            }
            {
                WhereFilterValue filter = myProcedure.FilterRoot.AddFilterValue(core.Config.GetConstraint("MaxID"));
                filter.CompareOperator = EnumCompareOperator.Equals;
                filter.Value = MaxID;
            }
            {
                WhereFilterValue filter = myProcedure.FilterRoot.AddFilterValue(core.Config.GetConstraint("IDBandSize"));
                filter.CompareOperator = EnumCompareOperator.Equals;
                filter.Value = segmentSize;
            }
            return myProcedure;
        }

        /// <summary>
        /// Picks the ID width of one band from the number of 50-wide bands needed to span fullSize.
        /// forgrantSegmentCount is fullSize/50 + 0.5, rounded.
        /// </summary>
        private static int getRecommendedSegmentSize(int fullSize)
        {
            int retValue = fullSize;
            int oneForGrant = (int)(Math.Round(((double)fullSize / (double)fullSize) / 100 + 0.5));
            int twentyForGrant = (int)(Math.Round((double)fullSize / (double)MINSEGMENTSIZE + 0.5));
            int grantSegmentPortion = 50;
            int forgrantSegmentCount = (int)(Math.Round(((double)fullSize / (double)grantSegmentPortion) + 0.5));
            // Worked values: fullSize 180 gives 4.1, rounded to 4, so the band is 20; 730 gives
            // 15, so 50; 1730 gives 35, so (100+50)/2 = 75; 10000 gives about 200, so 100.
            if (forgrantSegmentCount < 5) retValue = MINSEGMENTSIZE;
            else if (forgrantSegmentCount < MINSEGMENTSIZE) retValue = grantSegmentPortion;
            else if (forgrantSegmentCount < 50) retValue = (MAXSEGMENTSIZE + grantSegmentPortion) / 2;
            else retValue = MAXSEGMENTSIZE;
            return retValue;
        }

        /// <summary>
        /// Reads the segment rows, then the per-segment bind-type counts. A failure of either query
        /// throws an exception tagged with that query's name.
        /// </summary>
        private List<SegmentInfo> readSegmentsData(BusinessCore core)
        {
            List<SegmentInfo> result = new List<SegmentInfo>();
            Dictionary<int, SegmentInfo> segmentsTable = new Dictionary<int, SegmentInfo>();

            SqlReadQueryConfig sqlQuery = core.Config.GetSqlQuery("ProductSegments");
            FilterRoot filterRoot = new FilterRoot();
            SqlProcedure myProcedure = new SqlProcedure(filterRoot, new FilterRoot(), null, new OrderingSet(), sqlQuery, new MappedTableList(), core.UserSession.IDAccount);
            myProcedure.SelectedFields = new SelectedFields();

            DataList dataList = new DataList();
            BaseModule me = Get_Module(core);
            RESULT_STATE state = me.ExecuteQuery(myProcedure, ref dataList);

            if (state == RESULT_STATE.Success)
            {
                for (int i = 0; i < dataList.Count; i++)
                {
                    BaseData data = dataList[i];
                    SegmentInfo sinfo = new SegmentInfo();
                    int iField = 0;
                    // Columns are read by position: SegmentID, MinID, MaxID, ItemsCount.
                    sinfo.SegmentID = Convert.ToInt32((data.Data)[iField++]);
                    sinfo.MinID = Convert.ToInt32((data.Data)[iField++]);
                    sinfo.MaxID = Convert.ToInt32((data.Data)[iField++]);
                    sinfo.ItemsCount = Convert.ToInt32((data.Data)[iField++]);
                    // Overwritten on each row, so after the loop it holds the ID of the last row
                    // returned.
                    LastDBSegmentID = sinfo.SegmentID;
                    result.Add(sinfo);
                    // The lookup table lets bind rows find their segment by ID; a repeated
                    // SegmentID makes Dictionary.Add throw.
                    segmentsTable.Add(sinfo.SegmentID, sinfo);
                }
                if (result.Count > 0)
                {
                    // The width includes both ends: a first segment with MinID 1 and MaxID 100
                    // gives _segmentSize 100.
                    _segmentSize = result[0].MaxID - result[0].MinID + 1;
                    MinID = result[0].MinID;
                    // The overall range assumes the rows arrive ordered by ID: MinID from the
                    // first row, MaxID from the last.
                    MaxID = result[result.Count - 1].MaxID;
                }
                sqlQuery = core.Config.GetSqlQuery("BindUsageInProductSegments");
                // Reuses the same empty filter root as the segment query.
                myProcedure = new SqlProcedure(filterRoot, new FilterRoot(), null, new OrderingSet(), sqlQuery, new MappedTableList(), core.UserSession.IDAccount);
                myProcedure.SelectedFields = new SelectedFields();

                state = me.ExecuteQuery(myProcedure, ref dataList);

                if (state == RESULT_STATE.Success)
                {
                    for (int i = 0; i < dataList.Count; i++)
                    {
                        BaseData data = dataList[i];
                        int iField = 0;
                        // Bind rows may carry an extra leading column; with four columns it is
                        // skipped, so the bind type, segment ID and count are always read from the
                        // last three.
                        if (data.Data.Count == 4) iField++;
                        short iBindType = Convert.ToInt16((data.Data)[iField++]);
                        ProductBindCollection.EnumProductBindType bindType = (ProductBindCollection.EnumProductBindType)iBindType;
                        int segmentID = Convert.ToInt32((data.Data)[iField++]);
                        int ItemsCount = Convert.ToInt32((data.Data)[iField++]);
                        // Rows with a negative segment ID, or an ID that matches no loaded
                        // segment, are ignored.
                        if (segmentID >= 0)
                        {
                            if (segmentsTable.ContainsKey(segmentID))
                            {
                                SegmentInfo segment = segmentsTable[segmentID];
                                segment.BindUsage.Add(bindType, ItemsCount);
                            }
                        }
                    }
                }
                else
                {
                    Exception ex = core.GetExceptionByResult(state, me.LastException);
                    ex.Data.Add("DynamicSql-Name", myProcedure.QueryConfig.Name);
                    throw ex;
                }
            }
            else
            {
                Exception ex = core.GetExceptionByResult(state, me.LastException);
                ex.Data.Add("DynamicSql-Name", myProcedure.QueryConfig.Name);
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Async mirror of readSegmentsData, with the same column layout, skipping rules and
        /// exceptions.
        /// </summary>
        private async Task<List<SegmentInfo>> readSegmentsDataAsync(BusinessCore core)
        {
            List<SegmentInfo> result = new List<SegmentInfo>();
            Dictionary<int, SegmentInfo> segmentsTable = new Dictionary<int, SegmentInfo>();

            SqlReadQueryConfig query = core.Config.GetSqlQuery("ProductSegments");
            FilterRoot filterRoot = new FilterRoot();
            SqlProcedure procedure = new SqlProcedure(filterRoot, new FilterRoot(), null, new OrderingSet(), query, new MappedTableList(), core.UserSession.IDAccount);
            procedure.SelectedFields = new SelectedFields();

            DataList list = new DataList();
            BaseModule module = Get_Module(core);
            BaseModule.ResultStateWithDataList reqresult = await module.ExecuteQueryAsync(procedure, list);

            if (reqresult.State == RESULT_STATE.Success)
            {
                int iField;
                for (int i = 0; i < list.Count; i++)
                {
                    BaseData data = list[i];
                    SegmentInfo sinfo = new SegmentInfo();
                    iField = 0;
                    sinfo.SegmentID = Convert.ToInt32(data.Data[iField++]);
                    sinfo.MinID = Convert.ToInt32(data.Data[iField++]);
                    sinfo.MaxID = Convert.ToInt32(data.Data[iField++]);
                    sinfo.ItemsCount = Convert.ToInt32(data.Data[iField++]);
                    LastDBSegmentID = sinfo.SegmentID;
                    result.Add(sinfo);
                    segmentsTable.Add(sinfo.SegmentID, sinfo);
                }
                if (result.Count > 0)
                {
                    _segmentSize = result[0].MaxID - result[0].MinID + 1;
                    MinID = result[0].MinID;
                    MaxID = result[result.Count - 1].MaxID;
                }
                query = core.Config.GetSqlQuery("BindUsageInProductSegments");
                procedure = new SqlProcedure(filterRoot, new FilterRoot(), null, new OrderingSet(), query, new MappedTableList(), core.UserSession.IDAccount);
                procedure.SelectedFields = new SelectedFields();
                reqresult = await module.ExecuteQueryAsync(procedure, list);
                if (reqresult.State == RESULT_STATE.Success)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        BaseData data = list[i];
                        iField = 0;
                        if (data.Data.Count == 4) iField++;
                        short iBindType = Convert.ToInt16(data.Data[iField++]);
                        ProductBindCollection.EnumProductBindType bindType = (ProductBindCollection.EnumProductBindType)iBindType;
                        int segmentID = Convert.ToInt32(data.Data[iField++]);
                        int ItemsCount = Convert.ToInt32(data.Data[iField++]);
                        if (segmentID >= 0)
                        {
                            if (segmentsTable.ContainsKey(segmentID))
                            {
                                SegmentInfo segment = segmentsTable[segmentID];
                                segment.BindUsage.Add(bindType, ItemsCount);
                            }
                        }
                    }
                }
                else
                {
                    Exception NewException = core.GetExceptionByResult(reqresult.State, module.LastException);
                    NewException.Data.Add("DynamicSql-Name", procedure.QueryConfig.Name);
                    throw NewException;
                }
            }
            else
            {
                Exception NewException = core.GetExceptionByResult(reqresult.State, module.LastException);
                NewException.Data.Add("DynamicSql-Name", procedure.QueryConfig.Name);
                throw NewException;
            }
            return result;
        }

        /// <summary>
        /// Optimalizuje segmentace
        /// </summary>
        private void optimizeSegments()
        {
            // Merges consecutive segments with few items and decides whether uniform index
            // arithmetic is still valid. It starts from "calculable" and clears the flag on an
            // uneven size or any merge.
            _isCalculable = true;
            List<SegmentInfo> optSegments = new List<SegmentInfo>();
            // With zero or one segment, the list stays unchanged and remains calculable.
            if (_segments.Count <= 1) return;
            SegmentInfo segment = this._segments[0];
            int gapIDMaxSearch = segment.MaxID - segment.MinID;
            // The small-segment threshold is half the first segment's MaxID-MinID, but at least
            // 20: a first segment from 1 to 100 gives 99/2 = 49.
            int minSegmentCount = Math.Max(MINSEGMENTSIZE, gapIDMaxSearch / 2);
            int lastCount = -1;
            SegmentInfo pendingSmallSegment = null;
            for (int i = 0; i < _segments.Count; i++)
            {
                SegmentInfo currentSegment = _segments[i];
                // A size change counts against uniformity only before the last segment, so a
                // shorter or longer final segment still allows direct indexing.
                if (i > 0 && currentSegment.Size != lastCount)
                    if (i < _segments.Count - 1) _isCalculable = false;
                lastCount = currentSegment.Size;
                // A small segment is absorbed into the open pending segment by AppendNext and is
                // not added to the output list itself.
                if (currentSegment.ItemsCount < minSegmentCount)
                {
                    if (pendingSmallSegment != null)
                    {
                        pendingSmallSegment.AppendNext(currentSegment);
                        this._isCalculable = false;
                        // Once the pending segment holds 120 or more items, absorbing stops, and
                        // the next small segment opens a new group.
                        if (pendingSmallSegment.ItemsCount >= 120)
                        {
                            pendingSmallSegment = null;
                        }
                    }
                    else
                    {
                        // A small segment with no open group is kept; it becomes the group to
                        // absorb into only if it has fewer than 90 items.
                        optSegments.Add(currentSegment);
                        if (currentSegment.ItemsCount < 90)
                            pendingSmallSegment = currentSegment;
                        else
                            pendingSmallSegment = null;
                    }
                }
                else
                {
                    optSegments.Add(currentSegment);
                    pendingSmallSegment = null;
                }
            }
            // A second pass over the first pass's result applies the same rules, so groups left
            // small after the first pass can merge further.
            List<SegmentInfo> optdrSegments = new List<SegmentInfo>();
            pendingSmallSegment = null;
            for (int i = 0; i < optSegments.Count; i++)
            {
                SegmentInfo currentSegment = optSegments[i];
                if (currentSegment.ItemsCount < minSegmentCount)
                {
                    if (pendingSmallSegment != null)
                    {
                        pendingSmallSegment.AppendNext(currentSegment);
                        this._isCalculable = false;
                        if (pendingSmallSegment.ItemsCount >= 120)
                        {
                            pendingSmallSegment = null;
                        }
                    }
                    else
                    {
                        optdrSegments.Add(currentSegment);
                        if (currentSegment.ItemsCount < 90)
                            pendingSmallSegment = currentSegment;
                        else
                            pendingSmallSegment = null;
                    }
                }
                else
                {
                    optdrSegments.Add(currentSegment);
                    // Unlike the first pass, a large segment here becomes the pending one, so a
                    // small segment right after it is absorbed into it. For counts [10, 30, 200,
                    // 5] with threshold 49, the first pass gives [10+30, 200, 5], and this pass
                    // appends the 5 segment into the 200 one.
                    pendingSmallSegment = currentSegment;
                }
            }
            _segments = optdrSegments;
        }

        /// <summary>
        /// The base module that runs every query in this class.
        /// </summary>
        internal static Quaretix.InShop.MicroCore.BaseModule Get_Module(BusinessCore core)
        {
            return core.MicroCore.Bases.BaseModule;
        }
        /// <summary>
        /// Returns the segment containing IDProduct, or null for IDs of zero or below. When no
        /// segment matches, an ID above the last range gets an unsaved segment, and any other ID
        /// throws.
        /// </summary>
        internal SegmentInfo GetSegment(int IDProduct)
        {
            SegmentInfo retValue = null;
            if (IDProduct <= 0) return null;
            if (_isCalculable && _segmentSize > 0)
            {
                // Example: MinID 1, _segmentSize 100 and ID 250 give (250-1)/100 = 2, the third
                // segment.
                int iSegment = (IDProduct - MinID) / _segmentSize;
                // An index outside the list returns null at once, without the fallback below.
                if (iSegment >= 0 && iSegment < _segments.Count)
                    retValue = _segments[iSegment];
                else return null;
            }
            else if (_segments.Count < 30)
            {
                // With fewer than 30 segments a linear scan is used; if nothing matches, retValue
                // stays null and the fallback below runs.
                foreach (SegmentInfo segment in _segments)
                    if (segment.Contains(IDProduct)) return segment;
            }
            else retValue = findSegmentBinary(IDProduct);
            #region Pokus o záchranu - nalezení odpovídajícího segmentu, který mohl vzniknout do vytvoření segmentace
            // (tj. existoval produkt o tomto ID, kdy již segmentace má ID MinID a právě takový produkt ještě nebyl zařazen do segmentu
            if (retValue == null)
            {
                // The fallback covers products newer than the segmentation: the new segment starts
                // just after the last MaxID and is not added to _segments.
                if (_segments.Count > 0)
                {
                    SegmentInfo lastSegment = _segments[_segments.Count - 1];
                    if (IDProduct > lastSegment.MaxID)
                    {
                        SegmentInfo postSegment = new SegmentInfo();
                        postSegment.MinID = lastSegment.MaxID + 1;
                        // Example: last MaxID 5000 gives 5001 to 5100 for ID 5030, and 5001 to
                        // 5300 for ID 5300.
                        postSegment.MaxID = lastSegment.MaxID + MAXSEGMENTSIZE;
                        if (IDProduct > postSegment.MaxID) postSegment.MaxID = IDProduct;
                        retValue = postSegment;
                    };
                }
                // IDs below the last segment that fall in no segment, or any ID when there are no
                // segments, end here.
                if (retValue == null)
                    throw new Exception("Segment for IDProduct=" + IDProduct.ToString() + " not found");
            }
            #endregion
            return retValue;
        }
        /// <summary>
        /// Binary search over the ordered segments. Bounds are moved to the split index rather than
        /// past it, so ranges of one or two entries are handled by stepping the bounds one at a
        /// time.
        /// </summary>
        private SegmentInfo findSegmentBinary(int IDProduct)
        {
            bool bResult = false;
            int minIndex = 0;
            int maxIndex = _segments.Count - 1;
            // The last index of the list; minIndex is never stepped past it.
            int minIndex_rest = maxIndex;
            while (!bResult)
            {
                MinMax mm = new MinMax(minIndex, maxIndex);
                int split = mm.Split();
                // When the split equals a bound or the range has one entry, the split segment is
                // tested and then one bound moves inward by one. Example: with 5 segments and the
                // ID in the last, the splits are 2, then 3, then 3 again (stepping minIndex to 4),
                // then 4, which matches.
                if (!(split != minIndex && split != maxIndex) || minIndex == maxIndex)
                {
                    bResult = true;
                    SegmentInfo segment = _segments[split];
                    if (segment.Contains(IDProduct))
                    {
                        return segment;
                    }
                    if (minIndex == maxIndex) return null;
                    if (split == minIndex)
                    {
                        if (minIndex < minIndex_rest) minIndex++;
                        else break;
                    }
                    else
                    {
                        if (maxIndex > 0) maxIndex--;
                        else break;
                    }
                    bResult = false;
                }
                else
                {
                    SegmentInfo segment = _segments[split];
                    // The split stays inside the new range. An ID inside the split's MinID to
                    // MaxID range that Contains rejects returns null.
                    if (IDProduct < segment.MinID) maxIndex = split;
                    else if (IDProduct > segment.MaxID) minIndex = split;
                    else
                    {
                        if (segment.Contains(IDProduct)) return segment;
                        return null;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Counts a newly stored product in the last segment only, and only when segments exist and
        /// the product ID is above the last segment's MinID. Each counter changes in memory and in
        /// the database.
        /// </summary>
        public void AddProduct(Product product, BusinessCore core, bool increaseGrouped, bool increaseGroupedWith)
        {
            if (!this.IsSegmented) return;
            // An ID beyond the last MaxID first widens the segment, so it covers the new product.
            if (this.LastSegment != null && this.LastSegment.MinID < product.IDProduct)
            {
                if (product.IDProduct > this.LastSegment.MaxID)
                    this.UpdateLastMaxID(product.IDProduct, core);
                this.IncreaseLastItemsCount(core);
                List<ProductBindCollection.EnumProductBindType> incBinds = new List<ProductBindCollection.EnumProductBindType>();
                if (product.InlevelsFilled && product.Inlevels.Count > 0) incBinds.Add(ProductBindCollection.EnumProductBindType.Inlevels);
                if (product.ProductParametersFilled && product.ProductParameters.Count > 0) incBinds.Add(ProductBindCollection.EnumProductBindType.Parameters);
                if (product.SelectablePropsFilled && product.SelectableProps.Count > 0) incBinds.Add(ProductBindCollection.EnumProductBindType.SelectableProperties);
                if (product.ProductPropertyRefinementsFilled && product.ProductPropertyRefinements.Count > 0) incBinds.Add(ProductBindCollection.EnumProductBindType.ProductPropertyRefinement);
                if (product.CoupledProductsFilled && product.CoupledProducts.Count > 0)
                {
                    incBinds.Add(ProductBindCollection.EnumProductBindType.CoupledProduct);
                    if (product.CoupledProducts.FindBySignicicance(CoupledProduct.EnumCoupledSignficance.RECOMMENDED) != null)
                        incBinds.Add(ProductBindCollection.EnumProductBindType.RecommendedProduct);
                    if (product.CoupledProducts.FindBySignicicance(CoupledProduct.EnumCoupledSignficance.ALTERNATIVE) != null)
                        incBinds.Add(ProductBindCollection.EnumProductBindType.AlternativeProduct);
                    if (product.CoupledProducts.FindBySignicicance(CoupledProduct.EnumCoupledSignficance.SPECIALLYRECOMMENDED) != null)
                        incBinds.Add(ProductBindCollection.EnumProductBindType.SpecRecommendedProduct);
                    // GroupedProduct is considered only when the product has coupled products;
                    // then increaseGrouped alone is enough to count it.
                    if (increaseGrouped || product.CoupledProducts.FindBySignicicance(CoupledProduct.EnumCoupledSignficance.GROUPED) != null)
                        incBinds.Add(ProductBindCollection.EnumProductBindType.GroupedProduct);

                }
                if (increaseGrouped)
                    incBinds.Add(ProductBindCollection.EnumProductBindType.AutoGroupedProduct);
                if (increaseGroupedWith)
                    incBinds.Add(ProductBindCollection.EnumProductBindType.AutoGroupedWithProduct);
                // increaseGroupedWith counts both AutoGroupedWithProduct and GroupedWithProduct.
                if (increaseGroupedWith) incBinds.Add(ProductBindCollection.EnumProductBindType.GroupedWithProduct);
                foreach (ProductBindCollection.EnumProductBindType binds in incBinds)
                    this.IncreaseLastBind(binds, core);
            }
        }

        /// <summary>
        /// Adds one to the bind count in the last segment's BindUsage, then adds one to the
        /// matching database row, keyed by bind type and LastDBSegmentID.
        /// </summary>
        internal void IncreaseLastBind(ProductBindCollection.EnumProductBindType bind, BusinessCore core)
        {
            this.LastSegment.BindUsage[bind] = this.LastSegment.BindUsage[bind] + 1;
            string sql = "Update BindUsageInProductSegment Set intItemsCount=intItemsCount+1 where BindType=@bindType and intSegmentId=@SegmentID";
            core.DBEngineMod.ExecuteNonQuery(CommandType.Text, sql
                , new SqlParameter("@bindType", (short)bind)
                , new SqlParameter("@SegmentID", this.LastDBSegmentID));

        }
        /// <summary>
        /// Sets the last segment's MaxID in memory and on the database row for LastDBSegmentID.
        /// </summary>
        internal void UpdateLastMaxID(int newMaxID, BusinessCore core)
        {
            this.LastSegment.MaxID = newMaxID;
            string sql = "Update ProductSegmentation Set maxID=@MaxID where intSegmentId=@SegmentID";
            core.DBEngineMod.ExecuteNonQuery(CommandType.Text, sql,
                new SqlParameter("@maxId", newMaxID),
                new SqlParameter("@SegmentID", this.LastDBSegmentID));
        }
        /// <summary>
        /// Adds one to the last segment's item count in memory and on the database row for
        /// LastDBSegmentID.
        /// </summary>
        internal void IncreaseLastItemsCount(BusinessCore core)
        {
            this.LastSegment.ItemsCount++;
            string sql = "Update ProductSegmentation Set ProductCount=ProductCount+1 where intSegmentId=@SegmentID";
            core.DBEngineMod.ExecuteNonQuery(CommandType.Text, sql,
                new SqlParameter("@SegmentID", this.LastDBSegmentID));
        }
        /// <summary>
        /// The final entry of the (optimized) segment list, or null when the list is missing or
        /// empty. AddProduct checks for null before the Increase/Update methods use it.
        /// </summary>
        public SegmentInfo LastSegment
        {
            get
            {
                if (this._segments != null && this._segments.Count > 0)
                    return this._segments[this._segments.Count - 1];
                else
                    return null;
            }
        }

    }
}
