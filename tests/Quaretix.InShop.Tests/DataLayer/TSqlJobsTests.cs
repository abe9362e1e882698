/*
 * Runs BusinessLayer jobs against a BusinessCore logged in through StandIn. Each test seeds its
 * rows with plain SQL on core.DBEngineMod, then calls the business objects and checkers on them.
 * The private members GetLastChangeByNest and GDPRHelper's legacy checks are reached through
 * reflection. The using on core.DBEngineMod disposes the core's connection when a test ends; only
 * the restrictions test has a finally block, which resets the saved restrictions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Data.SqlClient;
using System.Reflection;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.GDPR;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Global;
using Quaretix.InShop.Tests.Database;
using Xunit;

namespace Quaretix.InShop.Tests.DataLayer
{
    /// <summary>
    /// The business layer's jobs whose given SQL is T-SQL (SELECT TOP, a bit compared with 0 or 1, T-SQL's IF,
    /// sys.columns, GETDATE, DATEADD, table hints) on the freshly loaded stand-in, each on made-up data.
    /// </summary>
    public class TSqlJobsTests
    {
        /// <summary>
        /// Covers three lookups: whether a VAT rate is used by a product, whether legacy accounts
        /// or orders exist, and whether an object of a given type and ID counts as invalid.
        /// </summary>
        [Fact]
        public void Queries_VatRateUseLegacyPersonalDataAndInvalidObjectsAreFound()
        {
            BusinessCore core = StandIn.Login();
            using (core.DBEngineMod)
            {
                // a product with the seeded VAT rate 1, a second rate that no product has
                core.DBEngineMod.ExecuteNonQuery(CommandType.Text, "WITH o AS (INSERT INTO ISObject (intIDISObjectType, strExternalID, intIDNest, bitIsDeleted)"
                    + " VALUES (4, 'P1', 1, false) RETURNING intIDISObject), b AS (INSERT INTO ProductBase (strCatalogueNumber) VALUES ('P-1') RETURNING intIDProductBase)"
                    + " INSERT INTO Product (intIDProductBase, intIDISObject, intIDVATRate) SELECT intIDProductBase, intIDISObject, 1 FROM o, b;"
                    + " INSERT INTO VATRate (strDescription) VALUES ('Snížená sazba')");
                // The product seeded above uses rate 1; asking twice checks that a repeated call
                // still gives the same answer.
                Assert.True(core.GetVatRate(1).IsUsed());
                Assert.True(core.GetVatRate(1).IsUsed());
                // max(intIDVATRate) is the rate just inserted, which no product references.
                Assert.False(new VATRate(core, Convert.ToInt32(core.DBEngineMod.ExecuteScalar(CommandType.Text, "SELECT max(intIDVATRate) FROM VATRate"))).IsUsed());

                // Both legacy checks must be false before the rows below exist.
                Assert.False(ExistsLegacy(core, "GetExistsLegacyAcounts"));
                Assert.False(ExistsLegacy(core, "GetExistsLegacyOrders"));
                // an order without its personal data's holder is a legacy one
                core.DBEngineMod.ExecuteNonQuery(CommandType.Text, "WITH o AS (INSERT INTO ISObject (intIDISObjectType, strExternalID, intIDNest, bitIsDeleted)"
                    + " VALUES (5, 'O1', 1, false) RETURNING intIDISObject) INSERT INTO \"Order\" (intIDISObject) SELECT intIDISObject FROM o");
                Assert.True(ExistsLegacy(core, "GetExistsLegacyOrders"));
                // a customer whose personal data's holder is flagged as from before GDPR
                core.DBEngineMod.ExecuteNonQuery(CommandType.Text, "WITH o AS (INSERT INTO ISObject (intIDISObjectType, strExternalID, intIDNest, bitIsDeleted, bitBuiltIn)"
                    + " VALUES (1, 'C1', 1, false, false) RETURNING intIDISObject), h AS (INSERT INTO GDPR_PersonalDataHolder (bitIsLegacy) VALUES (true) RETURNING *)"
                    + " INSERT INTO Account (strUsername, intIDRole, intIDPersonalDataHolder, intIDISObject) SELECT 'c1', 1, intIDPersonalDataHolder, intIDISObject FROM o, h");
                Assert.True(ExistsLegacy(core, "GetExistsLegacyAcounts"));

                // RETURNING makes ExecuteScalar give the new intIDProperty, which is cast to int
                // for the check.
                object property = core.DBEngineMod.ExecuteScalar(CommandType.Text, "WITH o AS (INSERT INTO ISObject (intIDISObjectType, strExternalID, intIDNest, bitIsDeleted)"
                    + " VALUES (18, 'PAR1', 1, false) RETURNING intIDISObject) INSERT INTO Property (intIDISObject) SELECT intIDISObject FROM o RETURNING intIDProperty");
                // IsInValidISObjectBase is called on a VATRate, but the object it judges is the
                // one named by the type and ID arguments, here the Property, since its answer
                // changes when only the property is deleted.
                VATRate any = core.GetVatRate(1);
                Assert.False(any.IsInValidISObjectBase(typeof(Property), (int)property));
                // Setting bitIsDeleted on the property's ISObject turns the same call from false
                // to true.
                core.DBEngineMod.ExecuteNonQuery(CommandType.Text, "UPDATE ISObject SET bitIsDeleted = true WHERE strExternalID = 'PAR1'");
                Assert.True(any.IsInValidISObjectBase(typeof(Property), (int)property));
            }
        }

        /// <summary>
        /// Reads two change logs: the settings section's own change record after a value is saved,
        /// and an object's last change and updated properties for a nest.
        /// </summary>
        [Fact]
        public void ChangeLogs_SettingsChangeAndObjectsChangesByNestAreRead()
        {
            BusinessCore core = StandIn.Login();
            using (core.DBEngineMod)
            {
                // Builds the section TESTSECTION with subsection SUB and one Int32 setting, Limit,
                // of 5; each table is linked to the one before by the row the previous CTE
                // returns.
                core.DBEngineMod.ExecuteNonQuery(CommandType.Text, "WITH o AS (INSERT INTO ISObject (intIDISObjectType, strExternalID, intIDNest) VALUES (16, 'TESTSECTION', 1) RETURNING intIDISObject),"
                    + " s AS (INSERT INTO GlobalSettSection (strSectionCode, intIDISObject) SELECT 'TESTSECTION', intIDISObject FROM o RETURNING *),"
                    + " b AS (INSERT INTO GlobalSettSubSection (intIDGlobalSettSection, strSubSectionCode) SELECT intIDGlobalSettSection, 'SUB' FROM s RETURNING *)"
                    + " INSERT INTO GlobalSettValue (intIDGlobalSettSubSection, strKeyName, strValue, strValueType) SELECT intIDGlobalSettSubSection, 'Limit', '5', 'System.Int32' FROM b");
                GlobalSettSection section = new GlobalSettSection(core, "TESTSECTION");
                section.FindSubSection("SUB").SettGlobalValue("Limit", 7);
                section.Save();
                // GetAwaiter().GetResult() waits for the async read. Item 0 must be the save just
                // made, recording the old 5 and the new 7 as text.
                var change = (GlobalSectionChangeLogItem)section.ReadChangesLogAsync().GetAwaiter().GetResult()[0];
                Assert.Equal(new[] { "SUB", "Limit", "5", "7" }, new[] { change.SubSectionCode, change.KeyName, change.PrevValue, change.NewValue });

                // the country changed on the server (nest 1) and the properties its log names
                var country = new Country(core, "XX", 1, false);
                country.Save();
                // since is taken after the first save and before the second, so the window covers
                // the TextCode change.
                DateTime since = DateTime.Now.AddMinutes(-1);
                country.TextCode = "XXE";
                country.Save();
                // The log row lists three names. The expected result shows the bracketed part of
                // LanguageDependant[intIDLanguage:1].Name stripped and only one entry left for
                // TextCode and textcode, so there are two entries in all.
                core.DBEngineMod.ExecuteNonQuery(CommandType.Text, "INSERT INTO ISObjectChangeLog (intIDISObject, intIDNest, datDateTime, strUpdatedProperties)"
                    + " VALUES (@o, 1, now(), 'TextCode;LanguageDependant[intIDLanguage:1].Name;textcode')", new SqlParameter("@o", country.IDISObject));
                Nest nest = core.UserSession.UserNest;
                // The second element receives the method's out parameter, which reflection writes
                // back into the array after Invoke.
                object[] args = { nest, 0 };
                object changedOn = typeof(ISObject).GetMethod("GetLastChangeByNest", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(country.ISObject, args);
                Assert.NotNull(changedOn);
                Assert.Equal((int)ChangeTypeEnum.UPDATE, args[1]);
                Assert.Equal(new[] { "TextCode", "LanguageDependant.Name" }, country.ISObject.GetUpdatedPropertiesByNestSince(since, nest, false));
            }
        }

        /// <summary>
        /// Saves restrictions, reads them back through Restrictions, and checks them against data
        /// that exceeds both limits.
        /// </summary>
        [Fact]
        public void Restrictions_SavedDataReadsBackAndItsLimitsApply()
        {
            BusinessCore core = StandIn.Login();
            using (core.DBEngineMod)
            using (DBEngine db = StandIn.Open())
            {
                try
                {
                    // two products with prices in two price lists
                    core.DBEngineMod.ExecuteNonQuery(CommandType.Text, "WITH o AS (INSERT INTO ISObject (intIDISObjectType, strExternalID, intIDNest, bitIsDeleted)"
                        + " VALUES (4, 'P1', 1, false), (4, 'P2', 1, false) RETURNING intIDISObject) INSERT INTO Product (intIDISObject, bitForbidden) SELECT intIDISObject, false FROM o;"
                        + " INSERT INTO Price (intIDProduct, intIDCurrency, intIDPriceList, numValue, numMinAmount) SELECT intIDProduct, 1, l, 100, 0 FROM Product, (VALUES (1), (2)) v(l)");
                    // The cross join with VALUES (1), (2) gives each of the two products a price
                    // in lists 1 and 2. That makes two products and two used price lists, against
                    // limits of 1 each.
                    Restrictions.SaveRestrictions(new List<RestrictionProxy> {
                        new RestrictionProxy { Key = "product_count", Value = "1", ValueType = "System.Int32", Rank = 1 },
                        new RestrictionProxy { Key = "usedpricelist_count", Value = "1", ValueType = "System.Int32" },
                        new RestrictionProxy { Key = "demo_state", Value = "false", ValueType = "System.Boolean", BuyEnabled = true } }, db);
                    Assert.False(Restrictions.IsDemo);
                    // The key is looked up as Product_Count although it was saved as
                    // product_count, so the lookup does not depend on case.
                    Assert.Equal(1, Restrictions.GetRestriction("Product_Count"));
                    Assert.True(Restrictions.GetLastModification(db) > DateTime.Now.AddMinutes(-1));

                    RestrictionsInfo info = RestrictionChecker.CheckRestrictions(core, core.DBEngineMod, false, null);
                    // Both current values are 2, and only the two count restrictions are listed,
                    // without demo_state. Both exceed their limit of 1, so both are invalid.
                    Assert.Equal(new object[] { 2, 2 }, info.AllRestrictions.Select(r => r.CurrentValue).ToArray());
                    Assert.Equal(new[] { "product_count", "usedpricelist_count" }, info.InvalidRestrictions.Select(r => r.Key));
                }
                finally
                {
                    // Restrictions keeps its state statically, so saving an empty list and
                    // cleaning it keeps these limits from reaching other tests.
                    Restrictions.SaveRestrictions(new List<RestrictionProxy>(), db);
                    Restrictions.CleanRestrictions();
                }
            }
        }

        /// <summary>
        /// Seeds an active EET provider, an order whose transfer record waits in the queue for
        /// repetition, two log rows for that record, and a scheduled task with the ident
        /// eet-sendpostponed whose last run failed. It then checks the queue and configuration
        /// reports.
        /// </summary>
        [Fact]
        public void EetChecker_ReportsTheQueueWithTheOrdersRefusedSaleAndThePlannedTask()
        {
            BusinessCore core = StandIn.Login();
            using (core.DBEngineMod)
            {
                core.DBEngineMod.ExecuteNonQuery(CommandType.Text, "WITH o AS (INSERT INTO ISObject (intIDISObjectType, strExternalID, intIDNest, bitIsDraft) VALUES (10001, 'EET-CZ', 1, false)"
                    + " RETURNING intIDISObject) INSERT INTO EetProvider (bitActive, strCode, strName, bitForAllCountries, intIDISObject) SELECT true, 'EET-CZ', 'EET', true, intIDISObject FROM o;"
                    + " WITH o AS (INSERT INTO ISObject (intIDISObjectType, strExternalID, intIDNest) VALUES (5, 'O1', 1) RETURNING intIDISObject)"
                    + " INSERT INTO \"Order\" (intOrderState, datCreatedOn, intIDISObject) SELECT 1, now(), intIDISObject FROM o;"
                    // the order's sale: refused an hour ago, to be repeated from the queue, where an earlier one was sent
                    + " INSERT INTO EetTransferRecord (intIDOrder, datCreatedOn, intState, numPaidAmount, bitIsTest, bitRepeat, bitIsPostponed)"
                    + " SELECT intIDOrder, now() - interval '1 hour', -100, 121, false, true, true FROM \"Order\";"
                    + " INSERT INTO EetTransferRecordLog (intIDTransferRecord, datCreatedOn, datSendOn, intState, bitIsTest, bitIsPostponed)"
                    + " SELECT intIDTransferRecord, now() - interval '1 hour', NULL, -100, false, true FROM EetTransferRecord UNION ALL"
                    + " SELECT intIDTransferRecord, now() - interval '2 hour', now() - interval '2 hour', 100, false, true FROM EetTransferRecord;"
                    + " INSERT INTO SCHED_TaskBase (strTaskIdent) VALUES ('eet-sendpostponed'); INSERT INTO SCHED_TaskTiming (bitEnabled, intTimingType) VALUES (true, 0);"
                    + " INSERT INTO SCHED_ScheduledTask (intIDTaskBase, intIDTaskTiming) SELECT max(intIDTaskBase), max(intIDTaskTiming) FROM SCHED_TaskBase, SCHED_TaskTiming;"
                    + " INSERT INTO SCHED_ScheduledTaskRun (intIDScheduledTask, datRun, strLastErrorDesc) SELECT max(intIDScheduledTask), now(), 'timeout' FROM SCHED_ScheduledTask");

                EetChecker checker = new EetChecker(core);
                EetQueueCheckResult queue = checker.PerformQueueCheck(null);
                Assert.True(queue.IsActive);
                // The queue holds the single seeded transfer record, and one error is counted for
                // it.
                Assert.Equal(new[] { 1, 1 }, new[] { queue.QueueInfo.QueueLen, queue.QueueInfo.ErrorsCount });
                Assert.Equal(queue.LastSuccessSend, queue.QueueInfo.LastQueuedItemSuccessSend);
                // The only send time seeded is two hours ago, inside the three-hour bound that
                // LastQueuedItemSuccessSend must meet.
                Assert.True(queue.QueueInfo.LastQueuedItemSuccessSend > DateTime.Now.AddHours(-3));
                // the refused sale is reported as failed and as the queue's last error
                Assert.Equal(1, queue.FailedItemsCount);
                Assert.Equal(queue.LastFailedItem.IDTransferRecord, queue.QueueInfo.LastQueuedErrorItem.IDTransferRecord);

                // ModuleRegistered must be false. Only the send task is seeded, so its existence
                // and its last error, timeout, are found, while the queue-check task is reported
                // missing.
                EetCheckConfigResult config = checker.PerformConfigCheck();
                Assert.False(config.ModuleRegistered);
                Assert.True(config.QueuePlannedTaskExists);
                Assert.Equal("timeout", config.LastQueuePlannedTaskRunError);
                Assert.False(config.CheckQueuePlannedTaskExists);
            }
        }

        /// <summary>
        /// A save rule on level L1 with operator INCATEGORY sets Sale to its TrueValue for products
        /// in the level and to its FalseValue for the rest; P-1 is linked to L1 and P-2 is not.
        /// </summary>
        [Fact]
        public void ProductSaveRule_OfALevelSetsTheFlagOfItsProductsOnSave()
        {
            BusinessCore core = StandIn.Login();
            using (core.DBEngineMod)
            {
                // the level L1 with the product P-1, the product P-2 elsewhere
                core.DBEngineMod.ExecuteNonQuery(CommandType.Text, "INSERT INTO ISObject (intIDISObjectType, strExternalID, intIDNest, bitIsDeleted, bitIsDraft) VALUES (12, 'L1', 1, false, false), (4, 'P1', 1, false, false), (4, 'P2', 1, false, false);"
                    + " INSERT INTO Level (intIDISObject, intType, intIDParentLevel) SELECT intIDISObject, 1, (SELECT intIDLevel FROM Level WHERE intIDParentLevel IS NULL) FROM ISObject WHERE strExternalID = 'L1';"
                    + " WITH b AS (INSERT INTO ProductBase (strCatalogueNumber) VALUES ('P-1'), ('P-2') RETURNING *) INSERT INTO Product (intIDProductBase, intIDISObject, bitSale, bitForbidden)"
                    + " SELECT intIDProductBase, intIDISObject, false, false FROM b JOIN ISObject ON strExternalID = replace(strCatalogueNumber, '-', '');"
                    + " INSERT INTO Inlevels (intIDLevel, intIDProduct, bitInherited) SELECT intIDLevel, intIDProduct, false FROM Level, Product p JOIN ProductBase b USING (intIDProductBase)"
                    + " WHERE Level.intIDISObject = (SELECT intIDISObject FROM ISObject WHERE strExternalID = 'L1') AND b.strCatalogueNumber = 'P-1'");
                // Loads L1 by its external ID for the rule. The level was seeded under the level
                // with no parent, and only P-1 is linked to it through Inlevels.
                var level = new Level(core, "L1", 1, true);
                var rule = new ProductSaveRule(core, level, Guid.NewGuid(), true)
                    { Name = "Výprodej v L1", Active = true, TargetProperty = "Sale", TrueValue = "true", FalseValue = "false", CompareOperator = "INCATEGORY", Priority = 1 };
                rule.Save();

                // what a product's save does in the shop server's mode (Product.SaveAttrs), whose product segments the
                // stand-in lacks
                foreach (string number in new[] { "P-1", "P-2" })
                {
                    // Each product is loaded by catalogue number, the product save rules are
                    // applied to it, and the save writes the flag the rules set.
                    var product = new Product(core, number, false);
                    core.GetSaveRules(ISObjectTypeEnum.PRODUCT).ApplyOn(product);
                    product.Save();
                }
                // Both products start with bitSale false. initcap turns PostgreSQL's true and
                // false text into True and False, giving P-1 True, P-2 False ordered by catalogue
                // number.
                Assert.Equal("P-1 True, P-2 False", core.DBEngineMod.ExecuteScalar(CommandType.Text, "SELECT string_agg(strCatalogueNumber || ' ' || initcap(bitSale::text), ', '"
                    + " ORDER BY strCatalogueNumber) FROM Product JOIN ProductBase USING (intIDProductBase)"));
                // Applying the rule to the products also marks the rule as used.
                Assert.Equal(true, core.DBEngineMod.ExecuteScalar(CommandType.Text, "SELECT bitIsUsed FROM ProductSaveRule"));
            }
        }

        /// <summary>
        /// Calls a private static GDPRHelper method by name with the core as its only argument and
        /// casts the result to bool; callers pass the names exactly as the methods spell them.
        /// </summary>
        static bool ExistsLegacy(BusinessCore core, string method)
        {
            return (bool)typeof(GDPRHelper).GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { core });
        }
    }
}
