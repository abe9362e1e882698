/*
 * Rebuilds price-based product ordering data in the database by running a fixed chain of stored
 * procedures, either for the whole catalogue or for a single product. The margins passed to the
 * chain come from customer-role discounts on the root level. Each margin is read only when its
 * PriceModule switch is on, and otherwise defaults to zero. After the catalogue-wide chain, a
 * per-context pass runs for each row of dbo.PriceContext, and then level min/max prices are
 * recalculated. The client entry point runs the enhanced or simple chain only when the stored
 * CLIENTREORDERING timestamp is older than the newest matching ISObject change, and then stores a
 * new timestamp. The async catalogue variant holds _orderingQByPriceLock for the whole run, so two
 * async catalogue runs cannot overlap; when asked, it retries with a growing delay.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using System.Data.Common;

using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Misc.Logging;
using Quaretix.InShop.Misc.Xml;

namespace Quaretix.InShop.BusinessLayer
{
    public partial class BusinessCore
    {
        #region Price

        /// <summary>
        /// Генерет OrderingQ.
        /// </summary>
        /// <param name="Enhanced">Генерить вариант с учетом профиля=дефолт(true) или просто по Q=не дефолт (false)</param>
        public void GenerateOrderingQByPriceForClient(bool Enhanced)
        {
            // The check comes first so that, when no relevant object changed since the last run,
            // nothing is regenerated and the stored timestamp stays as it is.
            if (this.ReOrderingNeeded())
            {
                // Enhanced = true selects the multi-step chain with margins, price contexts and
                // level min/max; false runs the single simple procedure.
                if (Enhanced) GenerateOrderingQByPrice();
                else GenerateSimpleOrderingQByPrice();
                // Reached only when generation returns without throwing, so a failed run keeps the
                // old timestamp and the next call tries again.
                UpdateReOrderingDateTime();
            }
        }
        /// <summary>
        /// Compares two timestamps to decide whether client reordering is stale: the newest change
        /// time among non-deleted ISObject rows of type 4, and the stored CLIENTREORDERING value.
        /// Returns false when no such row exists, true when no timestamp has been stored yet, and
        /// otherwise whether the newest change is strictly later.
        /// </summary>
        private bool ReOrderingNeeded()
        {
            // A row that was never changed falls back to its creation time, so both new and edited
            // objects count; TOP 1 with descending order yields the single latest moment.
            string Sql = "Select TOP 1 isNull(datChangedOn,datCreatedOn) as dt From [ISObject] WHERE [intIDISObjectType] = 4 AND bitIsDeleted = 0 ORDER BY isNull(datChangedOn,datCreatedOn) desc";

            var res = this.DBEngineMod.ExecuteScalar("ReOrderingNeeded1", CommandType.Text, Sql);
            // A missing row gives null, and any result that is not a DateTime is treated the same
            // way; both report that nothing needs regenerating.
            if (res == null || !(res is DateTime)) return false;
            DateTime dt = (DateTime)res;

            // The value is text written by UpdateReOrderingDateTime through XmlFormatter.Format,
            // so it is read back with the matching XmlFormatter.Parse.
            Sql = "SELECT strValue FROM [SVR_GARBAGE] WHERE [strKey] = 'CLIENTREORDERING'";
            res = this.DBEngineMod.ExecuteScalar("ReOrderingNeeded2", CommandType.Text, Sql);
            // A missing key means client reordering has never been recorded, so generation is
            // requested.
            if (res == null) return true;

            DateTime d = (DateTime)XmlFormatter.Parse(res.ToString(), typeof(DateTime));

            // The comparison is strict. For example, a latest change at 10:05 against a stored
            // 10:00 gives true, while a stored 10:05 gives false.
            return (dt > d);
        }
        /// <summary>
        ///  Меняет в БД, дату генерации кэш для клиента, сервера и полного кэша на сервере.
        /// </summary>
        private void UpdateReOrderingDateTime()
        {
            // Stores the current local time under CLIENTREORDERING through SVR_Insert_Garbage, for
            // ReOrderingNeeded to compare against later. The stamp is taken after generation has
            // finished, so it marks the end of the run, not its start.
            var myParams = new SqlParameter[2];
            myParams[0] = new SqlParameter("@strKey", "CLIENTREORDERING");
            // Formatted with XmlFormatter so that ReOrderingNeeded can parse it back into a
            // DateTime.
            myParams[1] = new SqlParameter("@strValue", XmlFormatter.Format(DateTime.Now));

            this.DBEngineMod.ExecuteNonQuery("SVR_Insert_Garbage", CommandType.StoredProcedure, "SVR_Insert_Garbage", myParams);

        }
        /// <summary>
        /// Single-procedure variant. It passes only the default price list, currency and country
        /// and leaves the work to spUpdateSimpleProductOrderingByPriceQ; no margins or price
        /// contexts are sent. DefaultCurrency and DefaultCountry are dereferenced directly, so both
        /// must be set.
        /// </summary>
        public void GenerateSimpleOrderingQByPrice()
        {
            SqlParameter[] myParams = new SqlParameter[3];
            myParams[0] = new SqlParameter("@IDDefPriceList", this.PriceModule.IDDefaultPriceList);
            myParams[1] = new SqlParameter("@IDDefaultCurrency", this.PriceModule.DefaultCurrency.IDCurrency);
            myParams[2] = new SqlParameter("@IDDefaultCountry", this.PriceModule.DefaultCountry.IDCountry);

            this._DBEngine.ExecuteNonQuery("spUpdateSimpleProductOrderingByPriceQ", CommandType.StoredProcedure, "spUpdateSimpleProductOrderingByPriceQ", myParams);
        }
        /// <summary>
        /// Catalogue-wide chain, run synchronously and without taking _orderingQByPriceLock, so
        /// nothing here keeps it from running alongside the async variant.
        /// </summary>
        public void GenerateOrderingQByPrice()
        {
            // Each margin stays 0.0 unless its PriceModule switch is on and the root level holds a
            // customer-role discount of the matching type.
            double BuyingMargin = 0.0;
            double RecDiscount = 0.0;
            double MinBuyingMargin = 0.0;
            // Margins are looked up only on the root level; discounts on deeper levels are not
            // read here.
            Level root = this.GetLevelRoot();
            SqlParameter[] myParams = null;
            Discount marginDiscount = null;
            // The role and the anonymous account provide the account id and the rights-holder ids
            // used by the price and discount steps.
            Role role = GetRole(EnumRole.CUSTOMER);
            Account acc = GetAnonymousAccount();


            if (this.PriceModule.UsingBuyingPrice)
            {
                // marginDiscount is reused across the three lookups, but each block reads it right
                // after assigning it, so a null from one lookup never affects another margin.
                marginDiscount = root.Discounts.FindCustomerRoleDiscount(EnumDiscountType.MARGINTOBUYINGPRICE);
                if (marginDiscount != null) BuyingMargin = marginDiscount.Value;
            }
            if (this.PriceModule.UsingRecommendedPrice)
            {
                marginDiscount = root.Discounts.FindCustomerRoleDiscount(EnumDiscountType.MARGINTORECOMMENDEDPRICE);
                if (marginDiscount != null) RecDiscount = marginDiscount.Value;
            }
            if (this.PriceModule.CheckBuyingPriceEnabled)
            {
                marginDiscount = root.Discounts.FindCustomerRoleDiscount(EnumDiscountType.MINIMALMARGINTOBUYINGPRICE);
                if (marginDiscount != null) MinBuyingMargin = marginDiscount.Value;
            }

            // The action price list is optional. When DefaultActionPriceList is null, -1 is passed
            // in place of its id.
            myParams = new SqlParameter[4];
            myParams[0] = new SqlParameter("intAccountID", acc.IDAccount);
            myParams[1] = new SqlParameter("intIDDEfaultPriceList", this.PriceModule.IDDefaultPriceList);
            myParams[2] = new SqlParameter("intIDDefaultCurrency", this.PriceModule.DefaultCurrency.IDCurrency);
            if (this.PriceModule.DefaultActionPriceList != null)
                myParams[3] = new SqlParameter("intIDActionPriceList", this.PriceModule.DefaultActionPriceList.IDPriceList);
            else
                myParams[3] = new SqlParameter("intIDActionPriceList", -1);

            // The five procedures run one after another on this thread, each starting only after
            // the previous one returns: product prices, discounts, simple prices, Comp prices,
            // then the ordering update.
            _DBEngine.ExecuteNonQuery("spInsertProductPricesToTemp", CommandType.StoredProcedure, "spInsertProductPricesToTemp", myParams);

            myParams = new SqlParameter[3];
            myParams[0] = new SqlParameter("intAccountRH", acc.IDRightsHolder);
            myParams[1] = new SqlParameter("intRoleRH", role.IDRightsHolder);
            // The same UseActionDiscountLimitOnActionPrice value is passed as
            // bitActionPriceOnlyWhenDiscount to both the discount step and the simple-price step.
            myParams[2] = new SqlParameter("bitActionPriceOnlyWhenDiscount", this.PriceModule.UseActionDiscountLimitOnActionPrice);
            _DBEngine.ExecuteNonQuery("spInsertProductDiscountToTemp", CommandType.StoredProcedure, "spInsertProductDiscountToTemp", myParams);

            myParams = new SqlParameter[5];
            // The margins are passed as plain doubles exactly as read from the discounts; no
            // scaling or rounding happens here.
            myParams[0] = new SqlParameter("defRecDiscount", RecDiscount);
            myParams[1] = new SqlParameter("defBuyingMargin", BuyingMargin);
            myParams[2] = new SqlParameter("defMinBuyingMargin", MinBuyingMargin);
            myParams[3] = new SqlParameter("defCountry", this.PriceModule.DefaultCountry.IDCountry);
            myParams[4] = new SqlParameter("bitActionPriceOnlyWhenDiscount", this.PriceModule.UseActionDiscountLimitOnActionPrice);
            _DBEngine.ExecuteNonQuery("spInsertSimplePricesToTemp", CommandType.StoredProcedure, "spInsertSimplePricesToTemp", myParams);

            myParams = new SqlParameter[1];
            myParams[0] = new SqlParameter("@defCountry", this.PriceModule.DefaultCountry.IDCountry);
            _DBEngine.ExecuteNonQuery("spInsertCompPricesToTemp", CommandType.StoredProcedure, "spInsertCompPricesToTemp", myParams);
            // This procedure is called with no parameters.
            _DBEngine.ExecuteNonQuery("spUpdateProductOrderingByPriceQ", CommandType.StoredProcedure, "spUpdateProductOrderingByPriceQ", null);

            // Each price context row gets its own pass. An empty PriceContext table goes straight
            // to the min/max step.
            string cmd = "Select intIDPriceContext from dbo.PriceContext as PC";
            using (DbDataReader reader = _DBEngine.ExecuteReader("GenerateOrderingQByPrice-contexts", CommandType.Text, cmd))
            {
                while (reader.Read())
                {
                    // GetInt32 expects a non-null int column; any other value throws and ends the
                    // run before the min/max step.
                    int idPriceContext = reader.GetInt32(0);

                    // The reader stays open while this call issues further commands through
                    // _DBEngine.
                    GenerateOrderingQByPriceExForProfile(idPriceContext);
                }
            }

            // The min/max recalculation runs once, after all contexts, between two log entries
            // whose times show how long it took.
            this.LogToDB("calculating min/max prices in levels", null);
            _DBEngine.ExecuteSP("sp_UpdateMinMaxPriceInLevel");
            this.LogToDB("Finished calculating min/max prices in levels", null);
        }


        /// <summary>
        ///     Генерирует все, что нужно для формирования полного каталога.
        ///     Модул использующий полный каталог на время генерирования закрывается.
        /// </summary>
        public async Task GenerateOrderingQByPriceAsync()
        {
            // Passes false, so this overload throws EExclusiveTaskLocked right away when another
            // async run holds the lock.
            await GenerateOrderingQByPriceAsync(false);
        }

        /// <summary>
        ///     Генерирует все, что нужно для формирования полного каталога.
        ///     Модул использующий полный каталог на время генерирования закрывается.
        /// </summary>
        public async Task GenerateOrderingQByPriceAsync(bool repeatOnLock)
        {
            // repeatOnLock becomes waitForLock, and the retry depth starts at its default of 0.
            await GenerateOrderingQByPriceAsyncEx(repeatOnLock);
        }

        /// <summary>
        /// level counts the retries already made on this call chain.
        /// </summary>
        private async Task GenerateOrderingQByPriceAsyncEx(bool waitForLock, int level = 0)
        {
            // Tries to take the lock, passing 1000. On success, the rest of the method runs inside
            // try/finally so the lock is released even if a step throws.
            var lockTaken = await _orderingQByPriceLock.TryLockAsync(1000);
            if (!lockTaken)
            {
                // Retries happen only when waiting was requested and level is at most 5, which
                // allows at most six retries after the first attempt.
                if (waitForLock && level <= 5)
                {
                    // The delay grows linearly: 5000 ms before the first retry (level 0), then
                    // 10000 ms, up to 30000 ms at level 5. Across all six retries that adds up to
                    // 105000 ms before the seventh failed attempt throws.
                    var delay = (level + 1) * 5000;
                    await Task.Delay(delay);
                    // The nested call takes the lock itself and releases it in its own finally.
                    // This frame never held the lock, so it just returns afterwards.
                    await GenerateOrderingQByPriceAsyncEx(true, level + 1);
                }
                else
                {
                    // Thrown at once when waitForLock is false, or at level 6 after the last
                    // retry, so the caller gets an exception rather than a silent skip.
                    throw new EExclusiveTaskLocked("Already executing");
                }

                // Without this return, a frame that did not get the lock would run the chain and
                // then unlock, in its finally, a lock held by another run.
                return;
            }

            try
            {

                // Same margin selection as the synchronous chain: each margin stays 0.0 unless its
                // switch is on and the root level has that discount.
                var BuyingMargin = 0.0;
                var RecDiscount = 0.0;
                var MinBuyingMargin = 0.0;
                var root = GetLevelRoot();
                SqlParameter[] myParams = null;
                Discount marginDiscount = null;
                var role = GetRole(EnumRole.CUSTOMER);
                var acc = GetAnonymousAccount();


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

                myParams = new SqlParameter[4];
                myParams[0] = new SqlParameter("intAccountID", acc.IDAccount);
                myParams[1] = new SqlParameter("intIDDEfaultPriceList", PriceModule.IDDefaultPriceList);
                myParams[2] = new SqlParameter("intIDDefaultCurrency", PriceModule.DefaultCurrency.IDCurrency);
                if (PriceModule.DefaultActionPriceList != null)
                    myParams[3] = new SqlParameter("intIDActionPriceList", PriceModule.DefaultActionPriceList.IDPriceList);
                else
                    myParams[3] = new SqlParameter("intIDActionPriceList", -1);

                // Each step is awaited before the next one starts, which keeps the same strict
                // order as the synchronous chain.
                await _DBEngine.ExecuteNonQueryAsync("spInsertProductPricesToTemp", CommandType.StoredProcedure, "spInsertProductPricesToTemp", myParams);

                myParams = new SqlParameter[3];
                myParams[0] = new SqlParameter("intAccountRH", acc.IDRightsHolder);
                myParams[1] = new SqlParameter("intRoleRH", role.IDRightsHolder);
                myParams[2] = new SqlParameter("bitActionPriceOnlyWhenDiscount", PriceModule.UseActionDiscountLimitOnActionPrice);
                await _DBEngine.ExecuteNonQueryAsync("spInsertProductDiscountToTemp", CommandType.StoredProcedure, "spInsertProductDiscountToTemp", myParams);

                myParams = new SqlParameter[5];
                myParams[0] = new SqlParameter("defRecDiscount", RecDiscount);
                myParams[1] = new SqlParameter("defBuyingMargin", BuyingMargin);
                myParams[2] = new SqlParameter("defMinBuyingMargin", MinBuyingMargin);
                myParams[3] = new SqlParameter("defCountry", PriceModule.DefaultCountry.IDCountry);
                myParams[4] = new SqlParameter("bitActionPriceOnlyWhenDiscount", PriceModule.UseActionDiscountLimitOnActionPrice);
                await _DBEngine.ExecuteNonQueryAsync("spInsertSimplePricesToTemp", CommandType.StoredProcedure, "spInsertSimplePricesToTemp", myParams);

                myParams = new SqlParameter[1];
                myParams[0] = new SqlParameter("@defCountry", PriceModule.DefaultCountry.IDCountry);
                await _DBEngine.ExecuteNonQueryAsync("spInsertCompPricesToTemp", CommandType.StoredProcedure, "spInsertCompPricesToTemp", myParams);

                await _DBEngine.ExecuteNonQueryAsync("spUpdateProductOrderingByPriceQ", CommandType.StoredProcedure, "spUpdateProductOrderingByPriceQ", null);

                var cmd = "Select intIDPriceContext from dbo.PriceContext as PC";
                // Contexts are handled one at a time: the next row is read only after the previous
                // context's pass has completed.
                using (var reader = await _DBEngine.ExecuteReaderAsync("GenerateOrderingQByPrice-contexts", CommandType.Text, cmd))
                {
                    while (await reader.ReadAsync())
                    {
                        // A null or non-int value makes GetFieldValueAsync<int> throw; the run
                        // ends there, and the finally still releases the lock.
                        var idPriceContext = await reader.GetFieldValueAsync<int>(0);
                        await GenerateOrderingQByPriceExForProfileAsync(idPriceContext);
                    }
                }

                LogToDB("calculating min/max prices in levels", null);
                await _DBEngine.ExecuteSPAsync("sp_UpdateMinMaxPriceInLevel");
                LogToDB("Finished calculating min/max prices in levels", null);
            }
            finally
            {
                // Runs whether the chain succeeded or threw, so a failed run does not leave later
                // calls stuck waiting for the lock.
                _orderingQByPriceLock.Unlock();
            }
        }

        /// <summary>
        /// Same chain limited to one product. Each procedure is the _ForProduct variant and
        /// receives product.IDProduct. No lock is taken and ReOrderingNeeded is not consulted.
        /// </summary>
        public void GenerateOrderingQByPriceForProduct(Product product)
        {
            // Start time for the duration entry written at the end.
            DateTime dtStart = DateTime.Now;

            double BuyingMargin = 0.0;
            double RecDiscount = 0.0;
            double MinBuyingMargin = 0.0;
            Level root = this.GetLevelRoot();
            SqlParameter[] myParams = null;
            Discount marginDiscount = null;
            Role role = GetRole(EnumRole.CUSTOMER);
            Account acc = GetAnonymousAccount();


            if (this.PriceModule.UsingBuyingPrice)
            {
                marginDiscount = root.Discounts.FindCustomerRoleDiscount(EnumDiscountType.MARGINTOBUYINGPRICE);
                if (marginDiscount != null) BuyingMargin = marginDiscount.Value;
            }
            if (this.PriceModule.UsingRecommendedPrice)
            {
                marginDiscount = root.Discounts.FindCustomerRoleDiscount(EnumDiscountType.MARGINTORECOMMENDEDPRICE);
                if (marginDiscount != null) RecDiscount = marginDiscount.Value;
            }
            if (this.PriceModule.CheckBuyingPriceEnabled)
            {
                marginDiscount = root.Discounts.FindCustomerRoleDiscount(EnumDiscountType.MINIMALMARGINTOBUYINGPRICE);
                if (marginDiscount != null) MinBuyingMargin = marginDiscount.Value;
            }

            // Each array has one more slot than in the catalogue chain because intIDProduct is
            // placed first; the other parameters keep their catalogue values.
            myParams = new SqlParameter[5];
            myParams[0] = new SqlParameter("intIDProduct", product.IDProduct);
            myParams[1] = new SqlParameter("intAccountID", acc.IDAccount);
            myParams[2] = new SqlParameter("intIDDEfaultPriceList", this.PriceModule.IDDefaultPriceList);
            myParams[3] = new SqlParameter("intIDDefaultCurrency", this.PriceModule.DefaultCurrency.IDCurrency);
            if (this.PriceModule.DefaultActionPriceList != null)
                myParams[4] = new SqlParameter("intIDActionPriceList", this.PriceModule.DefaultActionPriceList.IDPriceList);
            else
                myParams[4] = new SqlParameter("intIDActionPriceList", -1);
            _DBEngine.ExecuteNonQuery("spInsertProductPricesToTemp_ForProduct", CommandType.StoredProcedure, "spInsertProductPricesToTemp_ForProduct", myParams);

            myParams = new SqlParameter[4];
            myParams[0] = new SqlParameter("intIDProduct", product.IDProduct);
            myParams[1] = new SqlParameter("intAccountRH", acc.IDRightsHolder);
            myParams[2] = new SqlParameter("intRoleRH", role.IDRightsHolder);
            myParams[3] = new SqlParameter("bitActionPriceOnlyWhenDiscount", this.PriceModule.UseActionDiscountLimitOnActionPrice);
            _DBEngine.ExecuteNonQuery("spInsertProductDiscountToTemp_ForProduct", CommandType.StoredProcedure, "spInsertProductDiscountToTemp_ForProduct", myParams);

            myParams = new SqlParameter[6];
            myParams[0] = new SqlParameter("intIDProduct", product.IDProduct);
            myParams[1] = new SqlParameter("defRecDiscount", RecDiscount);
            myParams[2] = new SqlParameter("defBuyingMargin", BuyingMargin);
            myParams[3] = new SqlParameter("defMinBuyingMargin", MinBuyingMargin);
            myParams[4] = new SqlParameter("defCountry", this.PriceModule.DefaultCountry.IDCountry);
            myParams[5] = new SqlParameter("bitActionPriceOnlyWhenDiscount", this.PriceModule.UseActionDiscountLimitOnActionPrice);
            _DBEngine.ExecuteNonQuery("spInsertSimplePricesToTemp_ForProduct", CommandType.StoredProcedure, "spInsertSimplePricesToTemp_ForProduct", myParams);

            myParams = new SqlParameter[2];
            myParams[0] = new SqlParameter("intIDProduct", product.IDProduct);
            myParams[1] = new SqlParameter("@defCountry", this.PriceModule.DefaultCountry.IDCountry);
            _DBEngine.ExecuteNonQuery("spInsertCompPricesToTemp_ForProduct", CommandType.StoredProcedure, "spInsertCompPricesToTemp_ForProduct", myParams);

            myParams = new SqlParameter[1];
            myParams[0] = new SqlParameter("intIDProduct", product.IDProduct);
            // The ordering update receives only the product id.
            _DBEngine.ExecuteNonQuery("spUpdateProductOrderingByPriceQ_ForProduct", CommandType.StoredProcedure, "spUpdateProductOrderingByPriceQ_ForProduct", myParams);

            #region nova varianta s kontextem

            // Per-context pass for this product, with one call per row of dbo.PriceContext, made
            // while the reader is still open.
            string cmd = "Select intIDPriceContext from dbo.PriceContext as PC";
            using (DbDataReader reader = _DBEngine.ExecuteReader("GenerateOrderingQByPrice-contexts", CommandType.Text, cmd))
            {
                while (reader.Read())
                {
                    int idPriceContext = reader.GetInt32(0);

                    GenerateOrderingQByPriceExForProfileForProduct(idPriceContext, product);
                }
            }
            #endregion
            // Only runs longer than 10 ms are logged. An 8 ms run writes nothing, while a 25 ms
            // run writes its TotalMilliseconds value followed by " ms".
            TimeSpan timeDuration = DateTime.Now - dtStart;
            if (timeDuration.TotalMilliseconds > 10) LogToDB("BusinessCore.GenerateOrderingQByPriceForProduct duration: " + timeDuration.TotalMilliseconds.ToString() + " ms", null);
        }

        /// <summary>
        /// Awaited counterpart of GenerateOrderingQByPriceForProduct. Like it, it takes no lock, so
        /// nothing here keeps it from overlapping a catalogue run.
        /// </summary>
        public async Task GenerateOrderingQByPriceForProductAsync(Product product)
        {
            DateTime dtStart = DateTime.Now;

            double BuyingMargin = 0.0;
            double RecDiscount = 0.0;
            double MinBuyingMargin = 0.0;
            // The root level, role and anonymous account are looked up on every call, so the
            // margins reflect the discounts in place at call time.
            Level root = this.GetLevelRoot();
            SqlParameter[] myParams = null;
            Discount marginDiscount = null;
            Role role = GetRole(EnumRole.CUSTOMER);
            Account acc = GetAnonymousAccount();


            if (this.PriceModule.UsingBuyingPrice)
            {
                marginDiscount = root.Discounts.FindCustomerRoleDiscount(EnumDiscountType.MARGINTOBUYINGPRICE);
                if (marginDiscount != null) BuyingMargin = marginDiscount.Value;
            }
            if (this.PriceModule.UsingRecommendedPrice)
            {
                marginDiscount = root.Discounts.FindCustomerRoleDiscount(EnumDiscountType.MARGINTORECOMMENDEDPRICE);
                if (marginDiscount != null) RecDiscount = marginDiscount.Value;
            }
            if (this.PriceModule.CheckBuyingPriceEnabled)
            {
                marginDiscount = root.Discounts.FindCustomerRoleDiscount(EnumDiscountType.MINIMALMARGINTOBUYINGPRICE);
                if (marginDiscount != null) MinBuyingMargin = marginDiscount.Value;
            }

            myParams = new SqlParameter[5];
            myParams[0] = new SqlParameter("intIDProduct", product.IDProduct);
            myParams[1] = new SqlParameter("intAccountID", acc.IDAccount);
            myParams[2] = new SqlParameter("intIDDEfaultPriceList", this.PriceModule.IDDefaultPriceList);
            myParams[3] = new SqlParameter("intIDDefaultCurrency", this.PriceModule.DefaultCurrency.IDCurrency);
            if (this.PriceModule.DefaultActionPriceList != null)
                myParams[4] = new SqlParameter("intIDActionPriceList", this.PriceModule.DefaultActionPriceList.IDPriceList);
            else
                myParams[4] = new SqlParameter("intIDActionPriceList", -1);
            await _DBEngine.ExecuteNonQueryAsync("spInsertProductPricesToTemp_ForProduct", CommandType.StoredProcedure, "spInsertProductPricesToTemp_ForProduct", myParams);

            myParams = new SqlParameter[4];
            myParams[0] = new SqlParameter("intIDProduct", product.IDProduct);
            myParams[1] = new SqlParameter("intAccountRH", acc.IDRightsHolder);
            myParams[2] = new SqlParameter("intRoleRH", role.IDRightsHolder);
            myParams[3] = new SqlParameter("bitActionPriceOnlyWhenDiscount", this.PriceModule.UseActionDiscountLimitOnActionPrice);
            await _DBEngine.ExecuteNonQueryAsync("spInsertProductDiscountToTemp_ForProduct", CommandType.StoredProcedure, "spInsertProductDiscountToTemp_ForProduct", myParams);

            myParams = new SqlParameter[6];
            myParams[0] = new SqlParameter("intIDProduct", product.IDProduct);
            myParams[1] = new SqlParameter("defRecDiscount", RecDiscount);
            myParams[2] = new SqlParameter("defBuyingMargin", BuyingMargin);
            myParams[3] = new SqlParameter("defMinBuyingMargin", MinBuyingMargin);
            myParams[4] = new SqlParameter("defCountry", this.PriceModule.DefaultCountry.IDCountry);
            myParams[5] = new SqlParameter("bitActionPriceOnlyWhenDiscount", this.PriceModule.UseActionDiscountLimitOnActionPrice);
            await _DBEngine.ExecuteNonQueryAsync("spInsertSimplePricesToTemp_ForProduct", CommandType.StoredProcedure, "spInsertSimplePricesToTemp_ForProduct", myParams);

            myParams = new SqlParameter[2];
            myParams[0] = new SqlParameter("intIDProduct", product.IDProduct);
            myParams[1] = new SqlParameter("@defCountry", this.PriceModule.DefaultCountry.IDCountry);
            _DBEngine.ExecuteNonQuery("spInsertCompPricesToTemp_ForProduct", CommandType.StoredProcedure, "spInsertCompPricesToTemp_ForProduct", myParams);

            myParams = new SqlParameter[1];
            myParams[0] = new SqlParameter("intIDProduct", product.IDProduct);
            await _DBEngine.ExecuteNonQueryAsync("spUpdateProductOrderingByPriceQ_ForProduct", CommandType.StoredProcedure, "spUpdateProductOrderingByPriceQ_ForProduct", myParams);

            #region nova varianta s kontextem

            string cmd = "Select intIDPriceContext from dbo.PriceContext as PC";
            // As in the synchronous version, contexts are processed one by one while the reader
            // remains open.
            using (var reader = await _DBEngine.ExecuteReaderAsync("GenerateOrderingQByPrice-contexts", CommandType.Text, cmd))
            {
                while (await reader.ReadAsync())
                {
                    var idPriceContext = await reader.GetFieldValueAsync<int>(0);
                    await GenerateOrderingQByPriceExForProfileForProductAsync(idPriceContext, product);
                }
            }
            #endregion
            var duration = DateTime.Now - dtStart;
            // The message carries the synchronous method's name, so duration entries from both
            // variants look the same in the log.
            if (duration.TotalMilliseconds > 10) await LogToDBAsync("BusinessCore.GenerateOrderingQByPriceForProduct duration: " + duration.TotalMilliseconds.ToString() + " ms", null);
        }

        /// <summary>
        /// Per-context pass called by GenerateOrderingQByPrice for each context. It recomputes the
        /// margins and reruns the four Ex insert procedures with the same arguments for every
        /// context; only the final spUpdatePrecalculatedPriceForCurrency receives IDPriceContext.
        /// Before each call, an exec line with its parameters is written via WriteMessage at Design
        /// level.
        /// </summary>
        private void GenerateOrderingQByPriceExForProfile(int IDPriceContext)
        {
            this.WriteMessage("GenerateOrderingQByPriceExForProfile", 0, LogRequestType.Design);

            double BuyingMargin = 0.0;
            double RecDiscount = 0.0;
            double MinBuyingMargin = 0.0;
            // The root level, role and account are fetched again on every call, once per context
            // in a catalogue run.
            Level root = this.GetLevelRoot();
            SqlParameter[] myParams = null;
            Discount marginDiscount = null;
            Role role = GetRole(EnumRole.CUSTOMER);
            Account acc = GetAnonymousAccount();


            if (this.PriceModule.UsingBuyingPrice)
            {
                marginDiscount = root.Discounts.FindCustomerRoleDiscount(EnumDiscountType.MARGINTOBUYINGPRICE);
                if (marginDiscount != null) BuyingMargin = marginDiscount.Value;
            }
            if (this.PriceModule.UsingRecommendedPrice)
            {
                marginDiscount = root.Discounts.FindCustomerRoleDiscount(EnumDiscountType.MARGINTORECOMMENDEDPRICE);
                if (marginDiscount != null) RecDiscount = marginDiscount.Value;
            }
            if (this.PriceModule.CheckBuyingPriceEnabled)
            {
                marginDiscount = root.Discounts.FindCustomerRoleDiscount(EnumDiscountType.MINIMALMARGINTOBUYINGPRICE);
                if (marginDiscount != null) MinBuyingMargin = marginDiscount.Value;
            }

            // Read once into a local, so the logged parameter string and the executed call use the
            // same price list id.
            int IDDefaultPriceList = this.PriceModule.IDDefaultPriceList;

            myParams = new SqlParameter[4];
            myParams[0] = new SqlParameter("intAccountID", acc.IDAccount);
            myParams[1] = new SqlParameter("intIDDEfaultPriceList", IDDefaultPriceList);
            myParams[2] = new SqlParameter("intIDDefaultCurrency", this.PriceModule.DefaultCurrency.IDCurrency);
            if (this.PriceModule.DefaultActionPriceList != null)
                myParams[3] = new SqlParameter("intIDActionPriceList", this.PriceModule.DefaultActionPriceList.IDPriceList);
            else
                myParams[3] = new SqlParameter("intIDActionPriceList", -1);

            // The logged text is built from the same array that is passed to the next call, so the
            // log line matches what is executed.
            this.WriteMessage("exec spInsertProductPricesToTempEx " + DBEngine.GetParametersString(myParams), 0, LogRequestType.Design);
            _DBEngine.ExecuteNonQuery("spInsertProductPricesToTempEx", CommandType.StoredProcedure, "spInsertProductPricesToTempEx", myParams);

            myParams = new SqlParameter[3];
            myParams[0] = new SqlParameter("intAccountRH", acc.IDRightsHolder);
            myParams[1] = new SqlParameter("intRoleRH", role.IDRightsHolder);
            myParams[2] = new SqlParameter("bitActionPriceOnlyWhenDiscount", this.PriceModule.UseActionDiscountLimitOnActionPrice);
            this.WriteMessage("exec spInsertProductDiscountToTempEx " + DBEngine.GetParametersString(myParams), 0, LogRequestType.Design);
            _DBEngine.ExecuteNonQuery("spInsertProductDiscountToTempEx", CommandType.StoredProcedure, "spInsertProductDiscountToTempEx", myParams);

            myParams = new SqlParameter[5];
            myParams[0] = new SqlParameter("defRecDiscount", RecDiscount);
            myParams[1] = new SqlParameter("defBuyingMargin", BuyingMargin);
            myParams[2] = new SqlParameter("defMinBuyingMargin", MinBuyingMargin);
            myParams[3] = new SqlParameter("defCountry", this.PriceModule.DefaultCountry.IDCountry);
            myParams[4] = new SqlParameter("bitActionPriceOnlyWhenDiscount", this.PriceModule.UseActionDiscountLimitOnActionPrice);
            this.WriteMessage("exec spInsertSimplePricesToTempEx " + DBEngine.GetParametersString(myParams), 0, LogRequestType.Design);
            _DBEngine.ExecuteNonQuery("spInsertSimplePricesToTempEx", CommandType.StoredProcedure, "spInsertSimplePricesToTempEx", myParams);

            myParams = new SqlParameter[1];
            myParams[0] = new SqlParameter("@defCountry", this.PriceModule.DefaultCountry.IDCountry);
            this.WriteMessage("exec spInsertCompPricesToTempEx " + DBEngine.GetParametersString(myParams), 0, LogRequestType.Design);
            _DBEngine.ExecuteNonQuery("spInsertCompPricesToTempEx", CommandType.StoredProcedure, "spInsertCompPricesToTempEx", myParams);
            // A new one-element array is created, so the context id is the only argument passed to
            // the last procedure.
            myParams = new SqlParameter[1];
            myParams[0] = new SqlParameter("@intIDPriceContext", IDPriceContext);
            this.WriteMessage("exec spUpdatePrecalculatedPriceForCurrency " + DBEngine.GetParametersString(myParams), 0, LogRequestType.Design);
            _DBEngine.ExecuteNonQuery("spUpdatePrecalculatedPriceForCurrency", CommandType.StoredProcedure, "spUpdatePrecalculatedPriceForCurrency", myParams);
        }
        #endregion
    }
}
