/*
 * Checks three BusinessLayer helpers in isolation: SelectedProduct.ClearCachedPrices on a
 * CacheManager filled by hand, BusinessCore's error and message writers on a LogObject writing to
 * a fresh temporary folder, and BusinessCore.readSVRGarbageDate on a StandIn connection.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.Misc.Logging;
using Quaretix.InShop.Tests.Database;
using Xunit;

namespace Quaretix.InShop.Tests.DataLayer
{
    public class DataLayerTests
    {
        /// <summary>
        /// Two price entries share the type and key and differ only in the owner, product 5 or 6;
        /// clearing product 5 must leave the entry for 6 in place.
        /// </summary>
        [Fact]
        public void ClearCachedPrices_RemovesOnlyThatProductsPriceEntries()
        {
            var cache = new CacheManager("test", null);
            // key layout of SelectedProduct's price cache: type, currency/country/amount, product as owner, session
            string priceKey = "$$__PRICEVALUES_&_CURR_&_1_&_COUNTRY_1_&_AMOUNT_1";
            // The expiry twenty minutes ahead keeps both entries alive for the length of the test,
            // so a missing entry can only come from the clear.
            cache.Add("PRICEVALUES", priceKey, "5", "prices of 5", 9, 0, 0, 0, 0, 3, DateTime.Now.AddMinutes(20));
            cache.Add("PRICEVALUES", priceKey, "6", "prices of 6", 9, 0, 0, 0, 0, 3, DateTime.Now.AddMinutes(20));

            SelectedProduct.ClearCachedPrices(cache, 5);

            Assert.Null(cache.Get("PRICEVALUES", priceKey, "5", 9, 0, 0, 0, 0));
            Assert.Equal("prices of 6", cache.Get("PRICEVALUES", priceKey, "6", 9, 0, 0, 0, 0));
        }


        /// <summary>
        /// With MinimalMessagePriority 3, the error must be written and the debug message filtered
        /// out.
        /// </summary>
        [Fact]
        public void BusinessCoreLogging_WritesErrorsAndFiltersByPriority()
        {
            string dir = Path.Combine(Path.GetTempPath(), "inshop-log-" + Guid.NewGuid().ToString("N"));
            // A new folder per run keeps earlier logs out of the file that is read below.
            var log = new LogObject(true, dir) { MinimalMessagePriority = 3 };

            BusinessCore.WriteError("save failed", "stack", 7, log);
            BusinessCore.WriteMessage("chatter", 6, 7, LogRequestType.ltDebug, log);

            // The log file is named BusinessLayer_ plus the current date formatted as yyyyMMdd.
            string text = File.ReadAllText(Path.Combine(dir, "BusinessLayer_" + DateTime.Now.ToString("yyyyMMdd") + ".log"));
            Assert.Contains("save failed", text);
            Assert.DoesNotContain("chatter", text);
        }

        [Fact]
        public void ReadSVRGarbageDate_ReadsTheStoredValueThroughDBEngine()
        {
            using (var db = StandIn.Open())
            {
                // A PostgreSQL TEMP table exists only for this connection and is dropped when it
                // closes; within this session it is found ahead of any permanent SVR_Garbage of
                // the same name.
                db.ExecuteNonQuery(CommandType.Text, "CREATE TEMP TABLE SVR_Garbage (strKey varchar(200), strValue text)");
                db.ExecuteNonQuery(CommandType.Text, "INSERT INTO SVR_Garbage VALUES (@k, @v)",
                    new SqlParameter("@k", "LAST_RUN"), new SqlParameter("@v", "2020-01-02T03:04:05.0000000"));

                // The stored round-trip text parses back to the same DateTime, and a key with no
                // row returns the default that was passed in.
                Assert.Equal(new DateTime(2020, 1, 2, 3, 4, 5), BusinessCore.readSVRGarbageDate(db, "LAST_RUN", DateTime.MinValue));
                Assert.Equal(DateTime.MinValue, BusinessCore.readSVRGarbageDate(db, "NO_SUCH_KEY", DateTime.MinValue));
            }
        }
    }
}
