/*
 * Part of the central business object. It precalculates product prices by running a fixed sequence
 * of stored procedures, either for the whole catalogue or for one product. Margin values for those
 * procedures come from the customer-role discounts on the root level, and only when the matching
 * price-module switch is on. Maps from object IDs to external IDs are loaded through a configured
 * procedure and cached per object type in CollectionStore, shared by the sync and async paths.
 * Import price lists, web domains and the friendly-URL manager are resolved on first read and kept
 * in fields. Smaller helpers cover tracing, language lookup by external code and checks for
 * enabled delivery or payment methods.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Logging;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.Modules;
using System.Web;
using BCrypt.Net;

namespace Quaretix.InShop.BusinessLayer
{
    public partial class BusinessCore
    {

        /// <summary>
        /// Precalculates prices for the whole catalogue under the anonymous account and the
        /// CUSTOMER role. Five stored procedures are awaited one after another, so each starts only
        /// after the previous one has finished. The first four get price-list, account, discount,
        /// margin and country inputs, and only the last one receives IDPriceContext.
        /// </summary>
        private async System.Threading.Tasks.Task GenerateOrderingQByPriceExForProfileAsync(int IDPriceContext)
        {
            WriteMessage("GenerateOrderingQByPriceExForProfile", 0, LogRequestType.OuterRequest);
            // Each margin stays 0 when its module switch is off or when the root level has no
            // matching customer-role discount, so 0 is passed to the procedures in those cases.
            double BuyingMargin = 0, RecDiscount = 0, MinBuyingMargin = 0;
            Level root = GetLevelRoot();
            Role role = GetRole(EnumRole.CUSTOMER);
            Account acc = GetAnonymousAccount();
            Discount marginDiscount;

            // The three lookups are independent. marginDiscount is reused, so each value is copied
            // out before the next lookup overwrites it.
            if (PriceModule.UsingBuyingPrice)
            {
                marginDiscount = root.Discounts.FindCustomerRoleDiscount(EnumDiscountType.MARGINTOBUYINGPRICE);
                if (marginDiscount != null) BuyingMargin = marginDiscount.Value;
            }

            if (PriceModule.UsingRecommendedPrice)
            {
                marginDiscount = root.Discounts.FindCustomerRoleDiscount(EnumDiscountType.MARGINTORECOMMENDEDPRICE);
                if (marginDiscount != null) RecDiscount = marginDiscount.Value;
            }

            if (PriceModule.CheckBuyingPriceEnabled)
            {
                marginDiscount = root.Discounts.FindCustomerRoleDiscount(EnumDiscountType.MINIMALMARGINTOBUYINGPRICE);
                if (marginDiscount != null) MinBuyingMargin = marginDiscount.Value;
            }

            int IDDefaultPriceList = PriceModule.IDDefaultPriceList;
            SqlParameter[] myParams = new SqlParameter[4];
            myParams[0] = new SqlParameter("intAccountID", acc.IDAccount);
            myParams[1] = new SqlParameter("intIDDEfaultPriceList", IDDefaultPriceList);
            myParams[2] = new SqlParameter("intIDDefaultCurrency", PriceModule.DefaultCurrency.IDCurrency);
            // With no default action price list configured, -1 is passed for intIDActionPriceList.
            if (PriceModule.DefaultActionPriceList != null) myParams[3] = new SqlParameter("intIDActionPriceList", PriceModule.DefaultActionPriceList.IDPriceList);
            else myParams[3] = new SqlParameter("intIDActionPriceList", -1);

            // The full exec text with its parameter values is logged before the call, so the log
            // shows what was sent even if the call throws.
            WriteMessage("exec spInsertProductPricesToTempEx " + DBEngine.GetParametersString(myParams), 0, LogRequestType.OuterRequest);
            await _DBEngine.ExecuteNonQueryAsync("spInsertProductPricesToTempEx", System.Data.CommandType.StoredProcedure, "spInsertProductPricesToTempEx", myParams);

            // The discount step uses the rights-holder IDs of the anonymous account and the
            // customer role, not their plain IDs.
            myParams = new SqlParameter[3];
            myParams[0] = new SqlParameter("intAccountRH", acc.IDRightsHolder);
            myParams[1] = new SqlParameter("intRoleRH", role.IDRightsHolder);
            myParams[2] = new SqlParameter("bitActionPriceOnlyWhenDiscount", PriceModule.UseActionDiscountLimitOnActionPrice);

            WriteMessage("exec spInsertProductDiscountToTempEx " + DBEngine.GetParametersString(myParams), 0, LogRequestType.OuterRequest);
            await _DBEngine.ExecuteNonQueryAsync("spInsertProductDiscountToTempEx", System.Data.CommandType.StoredProcedure, "spInsertProductDiscountToTempEx", myParams);

            // The margins gathered above are used only in this step, together with the default
            // country and the action-price flag.
            myParams = new SqlParameter[5];
            myParams[0] = new SqlParameter("defRecDiscount", RecDiscount);
            myParams[1] = new SqlParameter("defBuyingMargin", BuyingMargin);
            myParams[2] = new SqlParameter("defMinBuyingMargin", MinBuyingMargin);
            myParams[3] = new SqlParameter("defCountry", PriceModule.DefaultCountry.IDCountry);
            myParams[4] = new SqlParameter("bitActionPriceOnlyWhenDiscount", PriceModule.UseActionDiscountLimitOnActionPrice);

            WriteMessage("exec spInsertSimplePricesToTempEx " + DBEngine.GetParametersString(myParams), 0, LogRequestType.OuterRequest);
            await _DBEngine.ExecuteNonQueryAsync("spInsertSimplePricesToTempEx", System.Data.CommandType.StoredProcedure, "spInsertSimplePricesToTempEx", myParams);

            myParams = new SqlParameter[1];
            myParams[0] = new SqlParameter("@defCountry", PriceModule.DefaultCountry.IDCountry);

            WriteMessage("exec spInsertCompPricesToTempEx " + DBEngine.GetParametersString(myParams), 0, LogRequestType.OuterRequest);
            await _DBEngine.ExecuteNonQueryAsync("spInsertCompPricesToTempEx", System.Data.CommandType.StoredProcedure, "spInsertCompPricesToTempEx", myParams);

            // Only this last step is tied to a price context, and it runs after all four earlier
            // steps have completed.
            myParams = new SqlParameter[1];
            myParams[0] = new SqlParameter("@intIDPriceContext", IDPriceContext);

            WriteMessage("exec spUpdatePrecalculatedPriceForCurrency " + DBEngine.GetParametersString(myParams), 0, LogRequestType.OuterRequest);
            await _DBEngine.ExecuteNonQueryAsync("spUpdatePrecalculatedPriceForCurrency", System.Data.CommandType.StoredProcedure, "spUpdatePrecalculatedPriceForCurrency", myParams);
        }

        /// <summary>
        /// Blocking per-product version of the catalogue precalculation. It computes the margins
        /// the same way and runs the same five steps through their _ForProduct procedures. Each
        /// procedure takes the product ID as its first parameter, and each call is made
        /// synchronously in the same order.
        /// </summary>
        private void GenerateOrderingQByPriceExForProfileForProduct(int IDPriceContext, Product product)
        {
            WriteMessage("GenerateOrderingQByPriceExForProfileForProduct", 0, LogRequestType.OuterRequest);
            // Same defaults as the catalogue version: 0 unless the module switch is on and a root
            // customer-role discount of that type exists.
            double BuyingMargin = 0, RecDiscount = 0, MinBuyingMargin = 0;
            Level root = GetLevelRoot();
            SqlParameter[] myParams = null;
            Discount marginDiscount;
            Role role = GetRole(EnumRole.CUSTOMER);
            Account acc = GetAnonymousAccount();

            if (PriceModule.UsingBuyingPrice)
            {
                marginDiscount = root.Discounts.FindCustomerRoleDiscount(EnumDiscountType.MARGINTOBUYINGPRICE);
                if (marginDiscount != null) BuyingMargin = marginDiscount.Value;
            }

            if (PriceModule.UsingRecommendedPrice)
            {
                marginDiscount = root.Discounts.FindCustomerRoleDiscount(EnumDiscountType.MARGINTORECOMMENDEDPRICE);
                if (marginDiscount != null) RecDiscount = marginDiscount.Value;
            }

            if (PriceModule.CheckBuyingPriceEnabled)
            {
                marginDiscount = root.Discounts.FindCustomerRoleDiscount(EnumDiscountType.MINIMALMARGINTOBUYINGPRICE);
                if (marginDiscount != null) MinBuyingMargin = marginDiscount.Value;
            }

            int IDDefaultPriceList = PriceModule.IDDefaultPriceList;
            // Same inputs as the catalogue version, with intIDProduct added in front. Here too -1
            // stands for "no action price list".
            myParams = new SqlParameter[5];
            myParams[0] = new SqlParameter("intIDProduct", product.IDProduct);
            myParams[1] = new SqlParameter("intAccountID", acc.IDAccount);
            myParams[2] = new SqlParameter("intIDDEfaultPriceList", IDDefaultPriceList);
            myParams[3] = new SqlParameter("intIDDefaultCurrency", PriceModule.DefaultCurrency.IDCurrency);
            if (PriceModule.DefaultActionPriceList != null) myParams[4] = new SqlParameter("intIDActionPriceList", PriceModule.DefaultActionPriceList.IDPriceList);
            else myParams[4] = new SqlParameter("intIDActionPriceList", -1);

            WriteMessage("exec spInsertProductPricesToTempEx_ForProduct " + DBEngine.GetParametersString(myParams), 0, LogRequestType.OuterRequest);
            _DBEngine.ExecuteNonQuery("spInsertProductPricesToTempEx_ForProduct", System.Data.CommandType.StoredProcedure, "spInsertProductPricesToTempEx_ForProduct", myParams);

            // The discount step for one product uses the account and role rights-holder IDs
            // together with the action-price flag.
            myParams = new SqlParameter[4];
            myParams[0] = new SqlParameter("intIDProduct", product.IDProduct);
            myParams[1] = new SqlParameter("intAccountRH", acc.IDRightsHolder);
            myParams[2] = new SqlParameter("intRoleRH", role.IDRightsHolder);
            myParams[3] = new SqlParameter("bitActionPriceOnlyWhenDiscount", PriceModule.UseActionDiscountLimitOnActionPrice);
            WriteMessage("exec spInsertProductDiscountToTempEx_ForProduct " + DBEngine.GetParametersString(myParams), 0, LogRequestType.OuterRequest);
            _DBEngine.ExecuteNonQuery("spInsertProductDiscountToTempEx_ForProduct", System.Data.CommandType.StoredProcedure, "spInsertProductDiscountToTempEx_ForProduct", myParams);

            // The margin values and the default country are passed for this product only.
            myParams = new SqlParameter[6];
            myParams[0] = new SqlParameter("intIDProduct", product.IDProduct);
            myParams[1] = new SqlParameter("defRecDiscount", RecDiscount);
            myParams[2] = new SqlParameter("defBuyingMargin", BuyingMargin);
            myParams[3] = new SqlParameter("defMinBuyingMargin", MinBuyingMargin);
            myParams[4] = new SqlParameter("defCountry", PriceModule.DefaultCountry.IDCountry);
            myParams[5] = new SqlParameter("bitActionPriceOnlyWhenDiscount", PriceModule.UseActionDiscountLimitOnActionPrice);
            WriteMessage("exec spInsertSimplePricesToTempEx_ForProduct " + DBEngine.GetParametersString(myParams), 0, LogRequestType.OuterRequest);
            _DBEngine.ExecuteNonQuery("spInsertSimplePricesToTempEx_ForProduct", System.Data.CommandType.StoredProcedure, "spInsertSimplePricesToTempEx_ForProduct", myParams);

            myParams = new SqlParameter[2];
            myParams[0] = new SqlParameter("intIDProduct", product.IDProduct);
            myParams[1] = new SqlParameter("@defCountry", PriceModule.DefaultCountry.IDCountry);
            WriteMessage("exec spInsertCompPricesToTempEx " + DBEngine.GetParametersString(myParams), 0, LogRequestType.OuterRequest);
            _DBEngine.ExecuteNonQuery("spInsertCompPricesToTempEx_ForProduct", System.Data.CommandType.StoredProcedure, "spInsertCompPricesToTempEx_ForProduct", myParams);

            // The precalculated price is updated for this product within the given price context,
            // after the other steps have filled their data.
            myParams = new SqlParameter[2];
            myParams[0] = new SqlParameter("intIDProduct", product.IDProduct);
            myParams[1] = new SqlParameter("@intIDPriceContext", IDPriceContext);
            WriteMessage("exec spUpdatePrecalculatedPriceForCurrency_ForProduct " + DBEngine.GetParametersString(myParams), 0, LogRequestType.OuterRequest);
            _DBEngine.ExecuteNonQuery("spUpdatePrecalculatedPriceForCurrency_ForProduct", System.Data.CommandType.StoredProcedure, "spUpdatePrecalculatedPriceForCurrency_ForProduct", myParams);
        }

        /// <summary>
        /// Async twin of the per-product method. The log writes are awaited as well, so each log
        /// entry is written before its procedure runs. The margins, parameters and order of calls
        /// match the blocking version.
        /// </summary>
        async private System.Threading.Tasks.Task GenerateOrderingQByPriceExForProfileForProductAsync(int IDPriceContext, Product product)
        {
            await WriteMessageAsync("GenerateOrderingQByPriceExForProfileForProduct", 0, LogRequestType.OuterRequest);
            // Each margin stays 0 unless its module switch is on and the matching discount is
            // found on the root level.
            double BuyingMargin = 0, RecDiscount = 0, MinBuyingMargin = 0;
            Level root = GetLevelRoot();
            Role role = GetRole(EnumRole.CUSTOMER);
            Account acc = GetAnonymousAccount();
            Discount marginDiscount;

            if (PriceModule.UsingBuyingPrice)
            {
                marginDiscount = root.Discounts.FindCustomerRoleDiscount(EnumDiscountType.MARGINTOBUYINGPRICE);
                if (marginDiscount != null) BuyingMargin = marginDiscount.Value;
            }

            if (PriceModule.UsingRecommendedPrice)
            {
                marginDiscount = root.Discounts.FindCustomerRoleDiscount(EnumDiscountType.MARGINTORECOMMENDEDPRICE);
                if (marginDiscount != null) RecDiscount = marginDiscount.Value;
            }

            if (PriceModule.CheckBuyingPriceEnabled)
            {
                marginDiscount = root.Discounts.FindCustomerRoleDiscount(EnumDiscountType.MINIMALMARGINTOBUYINGPRICE);
                if (marginDiscount != null) MinBuyingMargin = marginDiscount.Value;
            }

            int IDDefaultPriceList = PriceModule.IDDefaultPriceList;
            // Five parameters: the product ID, then the same account, price-list, currency and
            // action-list values as the catalogue version.
            SqlParameter[] myParams = new SqlParameter[5];
            myParams[0] = new SqlParameter("intIDProduct", product.IDProduct);
            myParams[1] = new SqlParameter("intAccountID", acc.IDAccount);
            myParams[2] = new SqlParameter("intIDDEfaultPriceList", IDDefaultPriceList);
            myParams[3] = new SqlParameter("intIDDefaultCurrency", PriceModule.DefaultCurrency.IDCurrency);
            if (PriceModule.DefaultActionPriceList != null) myParams[4] = new SqlParameter("intIDActionPriceList", PriceModule.DefaultActionPriceList.IDPriceList);
            else myParams[4] = new SqlParameter("intIDActionPriceList", -1);

            await WriteMessageAsync("exec spInsertProductPricesToTempEx_ForProduct " + DBEngine.GetParametersString(myParams), 0, LogRequestType.OuterRequest);
            await _DBEngine.ExecuteNonQueryAsync("spInsertProductPricesToTempEx_ForProduct", System.Data.CommandType.StoredProcedure, "spInsertProductPricesToTempEx_ForProduct", myParams);

            myParams = new SqlParameter[4];
            myParams[0] = new SqlParameter("intIDProduct", product.IDProduct);
            myParams[1] = new SqlParameter("intAccountRH", acc.IDRightsHolder);
            myParams[2] = new SqlParameter("intRoleRH", role.IDRightsHolder);
            myParams[3] = new SqlParameter("bitActionPriceOnlyWhenDiscount", PriceModule.UseActionDiscountLimitOnActionPrice);
            await WriteMessageAsync("exec spInsertProductDiscountToTempEx_ForProduct " + DBEngine.GetParametersString(myParams), 0, LogRequestType.OuterRequest);
            await _DBEngine.ExecuteNonQueryAsync("spInsertProductDiscountToTempEx_ForProduct", System.Data.CommandType.StoredProcedure, "spInsertProductDiscountToTempEx_ForProduct", myParams);

            // Margins, default country and the action-price flag for the product's simple-price
            // step.
            myParams = new SqlParameter[6];
            myParams[0] = new SqlParameter("intIDProduct", product.IDProduct);
            myParams[1] = new SqlParameter("defRecDiscount", RecDiscount);
            myParams[2] = new SqlParameter("defBuyingMargin", BuyingMargin);
            myParams[3] = new SqlParameter("defMinBuyingMargin", MinBuyingMargin);
            myParams[4] = new SqlParameter("defCountry", PriceModule.DefaultCountry.IDCountry);
            myParams[5] = new SqlParameter("bitActionPriceOnlyWhenDiscount", PriceModule.UseActionDiscountLimitOnActionPrice);
            await WriteMessageAsync("exec spInsertSimplePricesToTempEx_ForProduct " + DBEngine.GetParametersString(myParams), 0, LogRequestType.OuterRequest);
            await _DBEngine.ExecuteNonQueryAsync("spInsertSimplePricesToTempEx_ForProduct", System.Data.CommandType.StoredProcedure, "spInsertSimplePricesToTempEx_ForProduct", myParams);

            myParams = new SqlParameter[2];
            myParams[0] = new SqlParameter("intIDProduct", product.IDProduct);
            myParams[1] = new SqlParameter("@defCountry", PriceModule.DefaultCountry.IDCountry);
            await WriteMessageAsync("exec spInsertCompPricesToTempEx " + DBEngine.GetParametersString(myParams), 0, LogRequestType.OuterRequest);
            await _DBEngine.ExecuteNonQueryAsync("spInsertCompPricesToTempEx_ForProduct", System.Data.CommandType.StoredProcedure, "spInsertCompPricesToTempEx_ForProduct", myParams);

            // Last step: the per-product update for IDPriceContext runs only after the four
            // earlier awaits have finished.
            myParams = new SqlParameter[2];
            myParams[0] = new SqlParameter("intIDProduct", product.IDProduct);
            myParams[1] = new SqlParameter("@intIDPriceContext", IDPriceContext);
            await WriteMessageAsync("exec spUpdatePrecalculatedPriceForCurrency_ForProduct " + DBEngine.GetParametersString(myParams), 0, LogRequestType.OuterRequest);
            await _DBEngine.ExecuteNonQueryAsync("spUpdatePrecalculatedPriceForCurrency_ForProduct", System.Data.CommandType.StoredProcedure, "spUpdatePrecalculatedPriceForCurrency_ForProduct", myParams);
        }

        /// <summary>
        /// Exposes the shared concurrent map of string keys to PropertyInfo held in _ReflexeTable.
        /// </summary>
        public System.Collections.Concurrent.ConcurrentDictionary<string, PropertyInfo> ReflexeTable { get { return _ReflexeTable; } }

        /// <summary>
        /// Loads the external-ID map for one business-object configuration, bypassing the cache.
        /// The configuration is found by its upper-cased name. When that configuration has no
        /// LOADEXTERNALIDS procedure, null is returned. A failing load is logged at level 3 with
        /// the config and procedure names attached, and nothing is thrown. Result then holds
        /// whatever the loader left in the ref argument.
        /// </summary>
        private Hashtable GetExternalForIDEx(string config)
        {
            Hashtable Result = null;
            // The configuration name is upper-cased for this lookup, so callers may pass it in any
            // case.
            BusinessObjectConfig Cfg = (BusinessObjectConfig)Config.BusinessObjects[config.ToUpper()];
            SimpleProcedure spObj = Cfg.FindProcedureByType(EnumProcedureTypes.LOADEXTERNALIDS.ToString());
            if (spObj != null)
            {
                string Proc = spObj.SqlName;
                RESULT_STATE resMicr = _MicroCore.Bases.BaseModule.LoadExternalIDs(Proc, ref Result);
                if (resMicr != RESULT_STATE.OK)
                {
                    // The exception is only logged, never thrown. Callers see the failure only
                    // through the returned table.
                    Exception NewException = GetExceptionByResult(resMicr, _MicroCore.Bases.BaseModule.LastException);
                    NewException.Data.Add("config", config);
                    NewException.Data.Add("proc", Proc);
                    _MicroCore.WriteError(NewException, 3);
                }
            }
            return Result;
        }

        /// <summary>
        /// Async form of the uncached loader. Unlike the sync form, it copies the table only when
        /// the state is OK, so any failure returns null.
        /// </summary>
        async private System.Threading.Tasks.Task<Hashtable> GetExternalForIDExAsync(string config)
        {
            Hashtable Result = null;
            BusinessObjectConfig Cfg = (BusinessObjectConfig)Config.BusinessObjects[config.ToUpper()];
            SimpleProcedure spObj = Cfg.FindProcedureByType(EnumProcedureTypes.LOADEXTERNALIDS.ToString());
            if (spObj != null)
            {
                string Proc = spObj.SqlName;
                BaseModule.ResultStateWithTable res = await _MicroCore.Bases.BaseModule.LoadExternalIDsAsync(Proc);
                RESULT_STATE resMicr = res.State;
                if (resMicr != RESULT_STATE.OK)
                {
                    Exception NewException = GetExceptionByResult(resMicr, _MicroCore.Bases.BaseModule.LastException);
                    NewException.Data.Add("config", config);
                    NewException.Data.Add("proc", Proc);
                    _MicroCore.WriteError(NewException, 3);
                }
                else
                    Result = res.Table;
            }
            return Result;
        }

        /// <summary>
        /// Returns the external ID stored for idobject in the cached map of the given object type.
        /// It returns null if there is no map, no entry, or an entry that is not a string.
        /// </summary>
        public string GetExternalID(int idobject, string config)
        {
            string Result = null;

            Hashtable externalIDs = GetExternalsSForIDs(config);
            if (externalIDs != null)
            {
                // The Hashtable key is a boxed Int32. It matches only entries whose key is an
                // Int32 of the same value, not a long or a string holding the same number.
                object obj = externalIDs[idobject];
                if ((obj != null) && (obj is string))
                    Result = (string)obj;
            }

            return Result;
        }

        /// <summary>
        /// Async version of the same lookup. It reads through the async cache path, which shares
        /// its cache with the sync path.
        /// </summary>
        async public System.Threading.Tasks.Task<string> GetExternalIDAsync(int idobject, string config)
        {
            string Result = null;

            Hashtable externalIDs = await GetExternalsSForIDsAsync(config);
            if (externalIDs != null)
            {
                object obj = externalIDs[idobject];
                if ((obj != null) && (obj is string))
                    Result = (string)obj;
            }

            return Result;
        }

        /// <summary>
        /// Cache front for the external-ID maps, keyed by "x_" plus the lower-cased type name. For
        /// example, "Product" and "PRODUCT" both use "x_product" and share one entry. The first
        /// request loads the map; later ones return the stored table.
        /// </summary>
        public Hashtable GetExternalsSForIDs(string objectypeconfig)
        {
            string key = "x_" + objectypeconfig.ToLower();

            // CollectionStore is created on first use, so every later branch can assume it exists.
            if (CollectionStore == null)
                CollectionStore = new Hashtable();

            if (CollectionStore.ContainsKey(key))
            {
                return (Hashtable)CollectionStore[key];
            }

            Hashtable externalIDs = GetExternalForIDEx(objectypeconfig);
            // A null result is cached as well, because Hashtable accepts null values. A failed or
            // missing load is therefore not retried while the entry stays in CollectionStore.
            CollectionStore.Add(key, externalIDs);

            return externalIDs;
        }

        /// <summary>
        /// Async version of the cache front. It uses the same keys and the same CollectionStore, so
        /// a map loaded by either path serves both.
        /// </summary>
        async public System.Threading.Tasks.Task<Hashtable> GetExternalsSForIDsAsync(string objectypeconfig)
        {
            string key = "x_" + objectypeconfig.ToLower();

            if (CollectionStore == null)
                CollectionStore = new Hashtable();

            if (CollectionStore.ContainsKey(key))
            {
                return (Hashtable)CollectionStore[key];
            }

            Hashtable result = await GetExternalForIDExAsync(objectypeconfig);
            CollectionStore.Add(key, result);
            return result;
        }

        /// <summary>
        /// Price list used for end-customer prices during import, resolved once and then kept. The
        /// active profile's "DefaultPriceList" value is used if a profile exists. Otherwise the
        /// list ID comes from the default LAY_Profile row. If neither gives a list, a PriceList
        /// with code PRICELIST_ENDCUSTOMER is built for the user's nest.
        /// </summary>
        public PriceList ImportEndPriceList
        {
            get
            {
                if (_ImportEndPriceList == null)
                {
                    if (_ActiveProfile != null)
                    {
                        // When an active profile exists, the database is not queried. If the
                        // profile value is missing or not a PriceList, the "as" cast gives null
                        // and the code falls through to the coded fallback.
                        _ImportEndPriceList = _ActiveProfile.GetValue("DefaultPriceList") as PriceList;
                    }
                    else
                    {
                        object DefPriceListId = _DBEngine.ExecuteScalar("getDefaultProfile", System.Data.CommandType.Text, "select intdefaultpricelist " +
                            " from LAY_Profile where bitisDefault = 1");
                        // Only an Int32 result is used. A DBNull value, no matching row, or a
                        // value of another numeric type all leave the field null.
                        if ((DefPriceListId != null) && (DefPriceListId is int)) _ImportEndPriceList = GetPriceList((int)DefPriceListId);
                    }

                    if (_ImportEndPriceList == null)
                    {
                        _ImportEndPriceList = new PriceList(this, "PRICELIST_ENDCUSTOMER", UserSession.UserNest.IDNest, true);
                    }
                }

                return _ImportEndPriceList;
            }
        }

        /// <summary>
        /// Buying price list for import, resolved the same way from the profile's
        /// "DefBuyingPriceList", then from the default profile row, then from the code
        /// PRICELIST_BUYINGDEFAULT.
        /// </summary>
        public PriceList ImportBuyingPriceList
        {
            get
            {
                if (_ImportBuyingPriceList == null)
                {
                    if (_ActiveProfile != null)
                    {
                        _ImportBuyingPriceList = _ActiveProfile.GetValue("DefBuyingPriceList") as PriceList;
                    }
                    else
                    {
                        object DefPriceListId = _DBEngine.ExecuteScalar("DefBuyingPriceList", System.Data.CommandType.Text, "select intDefBuyingPriceListID " +
                            " from LAY_Profile where bitisDefault = 1");
                        // Only an Int32 ID is accepted. Anything else leads to the coded fallback
                        // below.
                        if ((DefPriceListId != null) && (DefPriceListId is int)) _ImportBuyingPriceList = GetPriceList((int)DefPriceListId);
                    }

                    if (_ImportBuyingPriceList == null)
                    {
                        _ImportBuyingPriceList = new PriceList(this, "PRICELIST_BUYINGDEFAULT", UserSession.UserNest.IDNest, true);
                    }
                }
                return _ImportBuyingPriceList;
            }
        }

        /// <summary>
        /// Recommended price list for import: the profile's "DefRecPriceList" value, else the
        /// default profile row's ID, else a list with the code PRICELIST_RECOMMENDEDDEFAULT.
        /// </summary>
        public PriceList ImportRecommendedPriceList
        {
            get
            {
                if (_ImportRecommendedPriceList == null)
                {
                    if (_ActiveProfile != null)
                    {
                        _ImportRecommendedPriceList = _ActiveProfile.GetValue("DefRecPriceList") as PriceList;
                    }
                    else
                    {
                        object DefPriceListId = _DBEngine.ExecuteScalar("DefRecommendedPriceList", System.Data.CommandType.Text, "select intDefRecPriceListID " +
                            " from LAY_Profile where bitisDefault = 1");
                        // A non-Int32 or missing value leaves the field null, so the fallback
                        // below takes over.
                        if ((DefPriceListId != null) && (DefPriceListId is int)) _ImportRecommendedPriceList = GetPriceList((int)DefPriceListId);
                    }

                    if (_ImportRecommendedPriceList == null)
                    {
                        _ImportRecommendedPriceList = new PriceList(this, "PRICELIST_RECOMMENDEDDEFAULT",
                            UserSession.UserNest.IDNest, true);
                    }
                }
                return _ImportRecommendedPriceList;
            }
        }

        /// <summary>
        /// Dealer-group A price list, built through GetDealerPricelist on first read and kept
        /// afterwards.
        /// </summary>
        public PriceList ImportEndPriceListA
        {
            get
            {
                if (_ImportPriceListA == null)
                {
                    _ImportPriceListA = GetDealerPricelist("A");
                }
                return _ImportPriceListA;
            }
        }

        /// <summary>
        /// Builds the price list for a dealer group. It reads the code from the global setting
        /// ESSETTINGS/ESSETTINGS/PRICELIST plus the group letter, and uses PRICELIST_GROUP plus the
        /// letter when no usable code is found. For example, group "B" with no setting gives
        /// PRICELIST_GROUPB.
        /// </summary>
        private PriceList GetDealerPricelist(string DealerGroup)
        {
            PriceList Result = null;

            string PricesheetCode=null;
            try
            {
                // Any exception here is swallowed, including a failed cast when the setting value
                // is not a string. That case is treated like a missing setting.
                GlobalSettValue dummyvalue = GetGlobalSettingValue("ESSETTINGS", "ESSETTINGS", "PRICELIST" + DealerGroup);
                if (dummyvalue != null)
                    PricesheetCode = (string)dummyvalue.GetSettValue();
            }
            catch
            {
            }

            // Price list is not setted... use default node pricelist
            if (String.IsNullOrEmpty(PricesheetCode))
                Result = new PriceList(this, "PRICELIST_GROUP" + DealerGroup,
                        UserSession.UserNest.IDNest, true);
            else
            {
                // If the configured code cannot be turned into a PriceList, the constructor's
                // exception is caught and the group's default code is used. The fallback
                // constructor itself is not guarded.
                try
                {
                    Result = new PriceList(this, PricesheetCode, UserSession.UserNest.IDNest, true);
                }
                catch (System.Exception)
                {
                    // Price list is not setted... use default node pricelist
                    Result = new PriceList(this, "PRICELIST_GROUP" + DealerGroup,
                        UserSession.UserNest.IDNest, true);
                }
            }

            return Result;
        }

        /// <summary>
        /// Dealer-group B price list, resolved once through GetDealerPricelist.
        /// </summary>
        public PriceList ImportEndPriceListB
        {
            get
            {
                if (_ImportPriceListB == null)
                {
                    _ImportPriceListB = GetDealerPricelist("B");
                }
                return _ImportPriceListB;
            }
        }

        /// <summary>
        /// Dealer-group C price list, resolved once through GetDealerPricelist.
        /// </summary>
        public PriceList ImportEndPriceListC
        {
            get
            {
                if (_ImportPriceListC == null)
                    _ImportPriceListC = GetDealerPricelist("C");

                return _ImportPriceListC;
            }
        }


        /// <summary>
        /// Host of the current request joined to the application's virtual path, with no scheme or
        /// port. For example, host h and path /app give "h/app". Outside a request the field stays
        /// null and is tried again on the next read. A value assigned through the setter is
        /// returned as is.
        /// </summary>
        public string WebAppDomain
        {
            get
            {
                if (_WebAppDomain == null)
                {
                    if ((HttpContext.Current != null) && (HttpContext.Current.Request != null))
                        _WebAppDomain = HttpContext.Current.Request.Url.Host + HttpRuntime.AppDomainAppVirtualPath;
                }
                return _WebAppDomain;
            }
            set
            {
                _WebAppDomain = value;
            }
        }

        /// <summary>
        /// Domain for generated links. Within a request it is the friendly-URL manager's target
        /// domain plus the virtual path, or WebAppDomain when no manager is available. Outside a
        /// request it stays null unless set.
        /// </summary>
        public string TargetWebAppDomain
        {
            get
            {
                if (_TargetWebAppDomain == null)
                {
                    if ((HttpContext.Current != null) && (HttpContext.Current.Request != null))
                        if (FriendlyUrlManager != null)
                            _TargetWebAppDomain = FriendlyUrlManager.GetTargetDomain() + HttpRuntime.AppDomainAppVirtualPath;
                        else
                            _TargetWebAppDomain = WebAppDomain;
                }
                return _TargetWebAppDomain;
            }
            set
            {
                _TargetWebAppDomain = value;
            }
        }

        public PriceList ImportEndPriceListD
        {
            get
            {
                if (_ImportPriceListD == null)
                    _ImportPriceListD = GetDealerPricelist("D");

                return _ImportPriceListD;
            }
        }


        /// <summary>
        /// The flag lives in a static field, so setting it here is seen by every BusinessCore
        /// instance in the process.
        /// </summary>
        public static void SetPricePrecalculationWaiting()
        {
            _PricePrecalculationWaiting.Bool=true;
        }

        public static void ResetPricePrecalculationWaiting()
        {
            _PricePrecalculationWaiting.Bool = false;
        }

        /// <summary>
        /// Reads the shared static flag that SetPricePrecalculationWaiting and
        /// ResetPricePrecalculationWaiting change.
        /// </summary>
        public static bool IsPricePrecalculationWaiting { get { return _PricePrecalculationWaiting.Bool;} }

        /// <summary>
        /// Taken from FriendlyURLManagerAccessor.Current on first read. While Current returns null,
        /// the accessor is asked again on each read.
        /// </summary>
        public IFriendlyURLManager FriendlyUrlManager
        {
            get
            {
                if (_FriendlyUrlManager == null)
                    _FriendlyUrlManager = Modules.FriendlyURLManagerAccessor.Current;
                return _FriendlyUrlManager;
            }
        }


        /// <summary>
        /// Current tracer, or null when SwitchTracer has not been called.
        /// </summary>
        internal Tracer Tracer { get { return _tracer; } }

        /// <summary>
        /// Creates the tracer only once. Later calls, even with another file name, keep the first
        /// tracer.
        /// </summary>
        public void SwitchTracer(string filename)
        {
            if (_tracer == null)
                _tracer = new Tracer(filename);
        }

        /// <summary>
        /// Like FinishTracer and FlushTracer, this does nothing until SwitchTracer has created a
        /// tracer.
        /// </summary>
        public void WriteTracer(string Function, string Description, string Ident)
        {
            if (_tracer != null)
                _tracer.LogNewTracer(Function, Description, Ident);
        }

        public void FinishTracer()
        {
            if (_tracer != null)
                _tracer.FinishLastTracer();
        }

        public void FlushTracer()
        {
            if (_tracer != null)
                _tracer.Flush();
        }

        public SpecialProductImport SpecialProductImport
        {
            get
            {
                return _SpecialProductImport;
            }
            set
            {
                _SpecialProductImport = value;
            }
        }

        public SpecialPriceImportCond SpecialPriceImportConds
        {
            get
            {
                return _SpecialPriceImportConds;
            }
            set
            {
                _SpecialPriceImportConds = value;
            }
        }


        /// <summary>
        /// Finds a language by its external code, ignoring case. CS, SK, EN and DE are served from
        /// cached fields once known. Otherwise the language list is loaded once into langs and
        /// scanned, filling the cached fields on the way. The first match is returned, or null if
        /// there is none. A null ID throws at ToUpper.
        /// </summary>
        public Language GetLanguageByExtID(string ID)
        {
            Language Result=null;
            switch (ID.ToUpper())
            {
                case "CS": Result = _CSLang; break;
                case "SK": Result = _SKLang; break;
                case "EN": Result = _ENLang; break;
                case "DE": Result = _DELang; break;
            }
            // A code outside the four cached ones, or one not cached yet, falls through to the
            // scan.
            if (Result != null) return Result;
            else
            {
                if(langs==null) langs = GetLanguages();
                // The scan stops at the first match, so only languages met before it get cached.
                // For example, asking for "de" on a first call sets _DELang and returns it, and
                // the next "DE" call is answered from the switch.
                for (int i = 0; i < langs.Count; i++)
                {
                    Language dlang = langs[i];
                    if ((_CSLang == null) && (dlang.UniqueID.ToUpper() == "CS")) _CSLang = dlang;
                    if ((_ENLang == null) && (dlang.UniqueID.ToUpper() == "EN")) _ENLang = dlang;
                    if ((_DELang == null) && (dlang.UniqueID.ToUpper() == "DE")) _DELang = dlang;
                    if ((_SKLang == null) && (dlang.UniqueID.ToUpper() == "SK")) _SKLang = dlang;
                    if (dlang.UniqueID.ToLower() == ID.ToLower())
                        return langs[i];
                }
                return null;
            }
        }

        /// <summary>
        /// Passes straight to MicroCore, which clears its column-mapping table.
        /// </summary>
        public void ClearColumnMappingTable()
        {
            _MicroCore.ClearColumnMapping();
        }


        /// <summary>
        /// Passes 0 as the excluded method ID.
        /// </summary>
        public bool AnyDeliveryMethodEnabled()
        {
            return AnyDeliveryMethodEnabled(0);
        }

        // dodani dane IDDelivery
        public bool AnyDeliveryMethodEnabled(int IDDelivery)
        {
            // Returns true as soon as a method whose ID differs from IDDelivery reports Enabled,
            // and false if there are none. For example, with methods 3 (Enabled) and 5 (Disabled),
            // passing 3 gives false and passing 5 gives true.
            DeliveryMethodCollection col = GetDeliveryMethods(true);
            for (int i = 0; i < col.Count; i++)
            {
                if (col[i].IDDeliveryMethod != IDDelivery)
                {
                    if (col[i].GetMethodState() == DeliveryMethod.EnumDeliveryMethodUsing.Enabled)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Passes 0 as the excluded method ID.
        /// </summary>
        public bool AnyPaymentMethodEnabled()
        {
            return AnyPaymentMethodEnabled(0);
        }

        // dodani dane IDPayment
        public bool AnyPaymentMethodEnabled(int IDPayment)
        {
            // Same check for payments: true as soon as a method other than IDPayment reports
            // Enabled, false otherwise, including when the collection is empty.
            PaymentMethodCollection col = GetPayments(true);
            for (int i = 0; i < col.Count; i++)
            {
                if (col[i].IDPaymentMethod != IDPayment)
                {
                    if (col[i].GetMethodState() == PaymentMethod.EnumPaymentMethodUsing.Enabled)
                        return true;
                }
            }
            return false;
        }
    }
}
