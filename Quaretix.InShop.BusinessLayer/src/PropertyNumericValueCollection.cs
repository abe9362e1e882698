/*
 * Collection of a property's numeric values that reports their minimum and maximum, and for large
 * sets also MinFrom and MaxTo. The first read of MinMaxValues, MinValue or MaxValue calls
 * LoadMinMaxValues. That method either scans the loaded items or runs an aggregate query built
 * from copies of this collection's filters, with conditions on the owning property removed. The
 * result is kept for the instance, and query results are also cached. With an owner, rows are
 * ordered by the PropertyNumericValue constraint.
 */
using System;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Catalogue.Products;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.MicroCore.Catalogue.Properties;
using System.Diagnostics;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Result holder: IsEmpty is set only by the in-memory path, while MinFrom and MaxTo are set
    /// only by the query path.
    /// </summary>
    public class MinMaxNumericValues
    {
        public double MinValue;
        public double MaxValue;
        public double MinFrom;
        public double MaxTo;
        public bool IsEmpty;

        public MinMaxNumericValues()
        {

        }
    }

    public class PropertyNumericValueCollection : PropertyValueCollection
    {
        /// <summary>
        /// Set after the first load whether or not a result was produced, so later reads never load
        /// again.
        /// </summary>
        bool _minMaxLoaded = false;
        MinMaxNumericValues _MinMaxNumericValues = null;
        public PropertyNumericValueCollection(BusinessCore inpBussinessCore, String Name) : base(inpBussinessCore, Name)
        {
        }

        public PropertyNumericValueCollection(BusinessCore inpBussinessCore, String Name, BaseBusinessObject Owner) : base(inpBussinessCore, Name, Owner)
        {
            // Two separate Ordering objects are built so the view filter and the dynamic SQL each
            // hold their own.
            Ordering order = new Ordering(_BusinessCore.Config.GetConstraint("PropertyNumericValue"));
            ViewFilter.Ordering.Add(order);

            order = new Ordering(_BusinessCore.Config.GetConstraint("PropertyNumericValue"));
            DynamicSql.Ordering.Add(order);
        }

        public PropertyNumericValueCollection(BasicCollection ParentCollection) : base(ParentCollection)
        {
        }


        void LoadMinMaxValues()
        {
            if (_minMaxLoaded)
                return;

            // Below 1000 items the values are scanned in memory; at 1000 or more the database
            // computes them.
            if (Count < 1000)
            {
                // These start values let the first numeric item replace both. With no
                // PropertyNumericValue items, MinValue stays Double.MaxValue and MaxValue stays
                // Double.MinValue.
                double minValue = Double.MaxValue;
                double maxValue = Double.MinValue;
                for (int i = 0; i != Count; ++i)
                {
                    PropertyNumericValue pv = this[i] as PropertyNumericValue;
                    if (pv != null)
                    {
                        if (pv.NumericValue < minValue)
                            minValue = pv.NumericValue;
                        if (pv.NumericValue > maxValue)
                            maxValue = pv.NumericValue;
                    }
                }

                _MinMaxNumericValues = new MinMaxNumericValues() { MinValue = minValue, MaxValue = maxValue };
                _MinMaxNumericValues.IsEmpty = Count == 0;
            }
            else
            {
                // Copies keep the new procedure's filters and ordering separate from this
                // collection's own DynamicSql.
                SqlReadQueryConfig queryConfig = DynamicSql.SqlProcedure.QueryConfig;

                FilterRoot viewFilter = DynamicSql.FilterRoot.Copy();
                FilterRoot paramsFilter = DynamicSql.ParamsFilterRoot.Copy();
                // Conditions on the owning property itself are dropped from the parameter filter
                // before the aggregate runs.
                paramsFilter = removeParamConditions(paramsFilter, this._ParentObject as Property);
                SqlProcedure sp = new SqlProcedure(viewFilter, paramsFilter, DynamicSql.InnerFilterRoot?.Copy(), DynamicSql.Ordering.Copy(), queryConfig, new MappedTableList(), _BusinessCore.UserSession.IDAccount);
                sp.CurrentLanguageID = DynamicSql.SqlProcedure.CurrentLanguageID;
                sp.DefaultLanguageID = DynamicSql.SqlProcedure.DefaultLanguageID;
                sp.SelectedFields = new SelectedFields();
                if (ParentObject != null)
                    sp.OwnerID = ParentObject.PrimaryKey;

                DataList l = new DataList();

                // The procedure hash is the cache key, so a repeat of the same query reuses the
                // stored result.
                object rawData = _BusinessCore.Cache.Get("MinMaxNumericValues", sp.ToHash(), 0, 0, 0, 0);
                if (rawData != null && rawData is MinMaxNumericValues)
                {
                    _MinMaxNumericValues = rawData as MinMaxNumericValues;
                }
                else
                {
                    Stopwatch time = Stopwatch.StartNew();
                    Get_Module().ExecuteQuery(sp, EnumProcedureType.Aggregate, ref l);
                    time.Stop();
                    OpeningTime += time.Elapsed;
                    // Only the first executed query text is recorded, prefixed with the query
                    // config name.
                    if (!String.IsNullOrEmpty(l.UsedQuery) && String.IsNullOrEmpty(UsedQuery))
                        UsedQuery = "--" + sp.QueryConfig.Name + "\r\n+" + l.UsedQuery;

                    // Columns 0 to 3 fill MinValue, MaxValue, MinFrom and MaxTo; a NULL column
                    // leaves its field at 0.
                    if (l.Count > 0)
                    {
                        _MinMaxNumericValues = new MinMaxNumericValues();
                        if (l[0].Data[0] != null && !(l[0].Data[0] is DBNull))
                        {
                            _MinMaxNumericValues.MinValue = Convert.ToDouble(l[0].Data[0]);
                        }
                        if (l[0].Data[1] != null && !(l[0].Data[1] is DBNull))
                        {
                            _MinMaxNumericValues.MaxValue = Convert.ToDouble(l[0].Data[1]);
                        }
                        if (l[0].Data[2] != null && !(l[0].Data[2] is DBNull))
                        {
                            _MinMaxNumericValues.MinFrom = Convert.ToDouble(l[0].Data[2]);
                        }
                        if (l[0].Data[3] != null && !(l[0].Data[3] is DBNull))
                        {
                            _MinMaxNumericValues.MaxTo = Convert.ToDouble(l[0].Data[3]);
                        }
                        _BusinessCore.Cache.Add("MinMaxNumericValues", sp.ToHash(), _MinMaxNumericValues, 0, 0, 0, 0, 0, 3, DateTime.Now.AddMinutes(20));
                    }
                }
            }
            _minMaxLoaded = true;
        }

        private FilterRoot removeParamConditions(FilterRoot paramsFilterRoot, Property property)
        {
            FilterRoot result = new FilterRoot();
            // Walks the child items in steps of two, treating each even item as a condition and
            // the next one as its joiner. A pair is kept only when its condition is a
            // WhereFilterValue on the "paramid" constraint whose value differs from the property's
            // ID. For example, conditions for IDs 4 and 9 with property 9 keep only the pair for
            // 4.
            for (int childID = 0; childID < paramsFilterRoot.ChildItems.Count; childID += 2)
            {
                var item = paramsFilterRoot.ChildItems[childID];

                if (item is WhereFilterValue)
                {
                    WhereFilterValue wfv = item as WhereFilterValue;
                    if (wfv.ConstraintConfig.Name.ToLower() == "paramid")
                    {
                        if (wfv.Value is int && (int)wfv.Value == property.IDProperty)
                            continue;
                        else
                        {
                            result.ChildItems.Add(item);
                            var nextItem = paramsFilterRoot.ChildItems[childID + 1];
                            result.ChildItems.Add(nextItem);
                        }
                    }
                }
            }
            return result;
        }


        public MinMaxNumericValues MinMaxValues
        {
            get
            {
                LoadMinMaxValues();
                return _MinMaxNumericValues;
            }
        }

        public double MinValue
        {
            get
            {
                LoadMinMaxValues();
                return _MinMaxNumericValues.MinValue;
            }
        }

        public double MaxValue
        {
            get
            {
                LoadMinMaxValues();
                return _MinMaxNumericValues.MaxValue;
            }
        }
    }
}
