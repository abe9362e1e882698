/*
 * Works out the lowest and highest product price over the collection's current search, ignoring
 * any price-range constraints that search already has. The first read of MinPrice, MaxPrice or
 * their active-currency variants triggers one load, and MinMaxLoaded then keeps the values for the
 * life of the object. A load builds a SqlProcedure from copies of the collection's DynamicSql. It
 * uses the precounted query when that query is configured and matches, and the search query
 * otherwise. It then looks the result up in the shared cache by the procedure's hash before
 * running the query. Fresh results are cached for twenty minutes.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Xml.Serialization;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Modules;
using Quaretix.InShop.Modules.PriceModule;

namespace Quaretix.InShop.BusinessLayer
{
    public class SearchSelectedProductCollection: SelectedProductCollection
    {

        /// <summary>
        /// Set at the end of every load, including one that found no rows, so each getter runs the
        /// query at most once per instance.
        /// </summary>
        bool MinMaxLoaded = false;
        private MinMaxPrice _MinMaxPrice = new MinMaxPrice();

        /// <summary>
        /// Private nested type, so the `is` check on a cache hit accepts only values this class
        /// stored under the MinMaxPrice key.
        /// </summary>
        class MinMaxPrice
        {
            public double MinPrice { get; set; }
            public double MaxPrice { get; set; }

        }

        public SearchSelectedProductCollection(BusinessCore inpBussinessCore, string Name, BaseBusinessObject Owner) : base(inpBussinessCore, Name, Owner)
		{ }

		public SearchSelectedProductCollection(BasicCollection ParentCollection) : base(ParentCollection) { }
	    public SearchSelectedProductCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList) : base(inpBussinessCore, objAttrsList) { }

        /// <summary>
        /// Vraci jen cenu bez pøièteného DPH.
        /// </summary>
        public double MinPrice
        {
            get
            {
                
                if (!MinMaxLoaded)
                {
                    LoadMinAndMaxPrice();
                }
                return _MinMaxPrice.MinPrice;
            }
        }
        /// <summary>
        /// Vraci jen cenu bez pøièteného DPH.
        /// </summary>
        public double MaxPrice
        {
            get
            {
                if (!MinMaxLoaded)
                {
                    LoadMinAndMaxPrice();
                }
                return _MinMaxPrice.MaxPrice;
            }
            
        }

        private void LoadMinAndMaxPrice()
        {
            LoadMinAndMaxPrice(!_BusinessCore.PreviewMode);
        }

        /// <summary>
        /// tryPrecounted is false in preview mode and on the retry below. The precounted query is
        /// used only when it is configured, not disabled, and reported by CompareToDynSql as
        /// matching the stripped filter.
        /// </summary>
        private void LoadMinAndMaxPrice(bool tryPrecounted)
        {

            bool precounted = false;
            SqlReadQueryConfig rqc = null;

            FilterRoot fr = getFilterRootCopyWithoutMinMaxPriceConstraints();

            if (tryPrecounted)
            {
                rqc = _BusinessCore.Config.GetSqlQuery("MaxMinPriceProductPrecounted");
                if (rqc != null && !rqc.Disabled) precounted = DynamicSql.CompareToDynSql(fr, null, rqc);
            }

            if (!precounted) rqc = _BusinessCore.Config.GetSqlQuery("MaxMinPriceProductSearch");

            // Copies are passed so the collection's own DynamicSql is left unchanged; an absent
            // inner filter is passed as null.
            SqlProcedure sp = new SqlProcedure(fr, DynamicSql.ParamsFilterRoot.Copy(), DynamicSql.InnerFilterRoot?.Copy(), DynamicSql.Ordering.Copy(), rqc, new MappedTableList(), _BusinessCore.UserSession.UserAccount.IDAccount);
            sp.CurrentLanguageID = DynamicSql.SqlProcedure.CurrentLanguageID;
            sp.DefaultLanguageID = DynamicSql.SqlProcedure.DefaultLanguageID;

            if (_BusinessCore.PriceModuleCreated)
            {
                sp.CurrencyID = _BusinessCore.PriceModule.ActiveCurrency.IDCurrency;
                sp.PriceContextID = _BusinessCore.PriceModule.IDPriceContext;
                sp.VatCountryID = _BusinessCore.PriceModule.ActiveVatCountry.IDCountry;
                sp.TargetCountryID = _BusinessCore.PriceModule.TargetCountry.IDCountry;
            }

            sp.SelectedFields = new SelectedFields();

            if (ParentObject != null)
                sp.OwnerID = ParentObject.PrimaryKey;
                            
            DataList dl = new DataList();
            
            // The hash is taken only after every setting above has been applied to the procedure.
            object cachedValue = _BusinessCore.Cache.Get("MinMaxPrice", sp.ToHash());
            
            if (cachedValue != null && cachedValue is MinMaxPrice)
            {
                _MinMaxPrice = cachedValue as MinMaxPrice;
            }
            else
            {

                Get_Module().ExecuteQuery(sp, ref dl);
                if (dl.Count > 0)
                {
                    // A null or DBNull column leaves that bound as it was. For example, Data[0] =
                    // 120.5 and Data[1] = DBNull give MinPrice 120.5 and leave MaxPrice unchanged,
                    // which is 0 on a fresh object.
                    if (dl[0].Data[0] != null && !(dl[0].Data[0] is DBNull))
                    {
                        _MinMaxPrice.MinPrice = Convert.ToDouble(dl[0].Data[0]);
                    }

                    if (dl[0].Data[1] != null && !(dl[0].Data[1] is DBNull))
                    {
                        _MinMaxPrice.MaxPrice = Convert.ToDouble(dl[0].Data[1]);
                    }
                    List<CacheSubset> cacheSubsets = GetCacheSubsets();
                    // Stored for every user (as read above) for twenty minutes, tied to this collection's
                    // cache subsets so they can invalidate it.
                    _BusinessCore.Cache.Add("MinMaxPrice", sp.ToHash(), _MinMaxPrice, 0, 0, 0, 0, 0, 3, DateTime.Now.AddMinutes(20), cacheSubsets);
                } else
                {
                    // When the precounted query returns no row, the load falls back once to the
                    // search query. When the search query returns no rows, both prices stay as
                    // they were and nothing is cached.
                    if (precounted)
                    {
                        LoadMinAndMaxPrice(false);
                    }
                }
            }
            MinMaxLoaded = true;
        }

        /// <summary>
        /// Removes the MinPrice and MaxPrice lower and upper bounds, with and without VAT, from a
        /// copy, so the range reflects the search before any price filter narrows it.
        /// </summary>
        private FilterRoot getFilterRootCopyWithoutMinMaxPriceConstraints() 
        {
            FilterRoot fr = DynamicSql.FilterRoot.Copy();
            WhereFilterValue wfv = fr.IsAppliedConstr("MinPrice", EnumCompareOperator.GreaterThen, true);
            if (wfv != null) fr.RemoveFilterValue(wfv, true);
            wfv = fr.IsAppliedConstr("MinPriceWithVat", EnumCompareOperator.GreaterThen, true);
            if (wfv != null) fr.RemoveFilterValue(wfv, true);
            wfv = fr.IsAppliedConstr("MaxPrice", EnumCompareOperator.LessThen, true);
            if (wfv != null) fr.RemoveFilterValue(wfv, true);
            wfv = fr.IsAppliedConstr("MaxPriceWithVat", EnumCompareOperator.LessThen, true);
            if (wfv != null) fr.RemoveFilterValue(wfv, true);
            return fr;
        }

        public double MaxPriceInActiveCurrency
        {
            get
            {
                if (!MinMaxLoaded)
                {
                    LoadMinAndMaxPrice();
                }
                // The stored prices are treated as default-currency amounts and are converted to
                // the active currency on every read.
                return CalcPrice.ExchangeCurrency(_BusinessCore.PriceModule.DefaultCurrency, _BusinessCore.PriceModule.ActiveCurrency, MaxPrice);
            }
        }

        public double MinPriceInActiveCurrency
        {
            get
            {
                if (!MinMaxLoaded)
                {
                    LoadMinAndMaxPrice();
                }
                return CalcPrice.ExchangeCurrency(_BusinessCore.PriceModule.DefaultCurrency, _BusinessCore.PriceModule.ActiveCurrency, MinPrice);
            }
        }

        protected override bool IsCombinedPropertyKeySupported()
        {
            return true;
        }

    }
}
