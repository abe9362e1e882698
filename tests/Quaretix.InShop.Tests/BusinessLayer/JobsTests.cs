using System;
using System.Data;
using System.Linq;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.TempProductReservations;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Modules.PriceModule;
using Quaretix.InShop.Tests.Database;
using Xunit;

namespace Quaretix.InShop.Tests.BusinessLayer
{
    /// <summary>
    /// Jobs that read settings, currencies, VAT rates, levels or manufacturers: on BusinessLayerTests' core (config jobs.xml)
    /// with an admin account. spGetPriceContext, which the stand-in's schema lacks, sits in a schema of its own, first on the path.
    /// </summary>
    public class JobsTests
    {
        private static DBEngine OpenDb()
        {
            using (DBEngine db = StandIn.Open())
                db.ExecuteNonQuery(CommandType.Text, "CREATE SCHEMA IF NOT EXISTS jobs_test; CREATE OR REPLACE FUNCTION jobs_test.spGetPriceContext("
                    + "\"intIDDefaultPriceList\" int, \"intIDActionPriceList\" int, \"intIDDefBuyingPriceList\" int, \"intIDDefRecPriceList\" int)"
                    + " RETURNS int AS 'SELECT 1' LANGUAGE sql");
            return new DBEngine(StandIn.ConnectionString + ";Search Path=jobs_test,public");
        }

        private static BusinessCore CreateCore(DBEngine db, string data)
        {
            BusinessCore core = BusinessLayerTests.CreateCore(db);
            db.ExecuteNonQuery(CommandType.Text, "INSERT INTO ISObject (intIDISObjectType, strExternalID, intIDNest) VALUES (1, 'admin', 1);"
                + " INSERT INTO Account (strUsername, intIDISObject) VALUES ('admin', 1); " + data);
            return core;
        }

        private const string Settings = "INSERT INTO GlobalSettSection (strSectionCode) VALUES ('PRICESETTINGS'), ('TEMPPRODUCTRESERVATIONS');"
            + " INSERT INTO GlobalSettSubSection (intIDGlobalSettSection, strSubSectionCode) VALUES (1, 'BASIC'), (2, 'COMMON'), (2, 'SETTING-1');"
            + " INSERT INTO GlobalSettValue (intIDGlobalSettSubSection, strKeyName, strValue, strValueType) VALUES ";

        [Fact]
        public void CalcPrice_VatIsAddedRemovedAndChangedAndCurrencyExchanged()
        {
            using (var db = OpenDb())
            {
                BusinessCore core = CreateCore(db, Settings + "(1, 'DEFAULTCOUNTRY', 'CZ', 'System.String');"
                    + " INSERT INTO Currency (strCode, numRoundProductPrice, bitIsRoot) VALUES ('CZK', 1, true);"
                    + " INSERT INTO Currency (strCode, numRoundProductPrice, numRootCurrencyExchangeRate) VALUES ('EUR', 0.01, 25);"
                    + " INSERT INTO CountryVATRate (intIDCountry, intIDVatRate, numRate) VALUES (1, 1, 21), (1, 2, 10)");
                Currency czk = core.PriceModule.DefaultCurrency;
                CountryVATRate vat21 = new CountryVATRate(core, 1), vat10 = new CountryVATRate(core, 2);

                var price = new CalcPrice(core, czk, null) { Value = 100, ValueWithVat = DBEngine.UNDEFINED_INT_VALUE };
                price.CalculatePricesForVat(vat21);
                Assert.Equal(121, price.ValueWithVat, 6);
                price.CalculatePricesForVat(vat10);
                Assert.Equal(new[] { 100, 110.0 }, new[] { price.Value, Math.Round(price.ValueWithVat, 6) });

                price = new CalcPrice(core, czk, vat21) { Value = DBEngine.UNDEFINED_INT_VALUE, ValueWithVat = 120.5 };
                price.CalculatePricesForVat(vat21);
                Assert.Equal(99.587, Math.Round(price.Value, 3));
                price.RoundPrice(true, CalcPrice.EnumRoundType.ROUND);
                Assert.Equal(new[] { 100, 121.0 }, new[] { price.Value, price.ValueWithVat });
                price.ExchangeCurrency(new Currency(core, 2));
                Assert.Equal(new[] { 4, 4.84 }, new[] { price.Value, price.ValueWithVat });

                // the price with VAT of the stored rate is kept, the one without follows the target rate
                core.PriceModule.UseDefCountryForPriceWithVatFromPriceWithoutVat = true;
                price = new CalcPrice(core, czk, vat21) { Value = 100, ValueWithVat = DBEngine.UNDEFINED_INT_VALUE };
                price.CalculatePricesForVat(vat10);
                Assert.Equal(new[] { 110, 121.0 }, new[] { Math.Round(price.Value, 6), price.ValueWithVat });
            }
        }

        [Fact]
        public void TempProductReservations_ProductConditionsAreReadFromAndWrittenToSettings()
        {
            using (var db = OpenDb())
            {
                BusinessCore core = CreateCore(db, Settings + "(2, 'Enabled', 'True', 'System.Boolean'), (3, 'Enabled', 'True', 'System.Boolean'),"
                    + " (3, 'IntervalType', 'HOUR', 'System.String'), (3, 'IntervalsCount', '2', 'System.Int32'),"
                    + " (3, 'ForProducts_1', 'type=SIGN;sign=Sign2', 'System.String'), (3, 'ForProducts_2', 'type=AMOUNTINSTORE;limit =5,00', 'System.String'),"
                    + " (3, 'ForProducts_3', 'type=MANUFACTURER;manufacturers=M2|M1', 'System.String'),"
                    + " (3, 'ForProducts_4', 'type=ACTIONDISCOUNT;mindiscount=-10.0;onlylimited=1;maxvalidity=1.00:00:00', 'System.String'),"
                    + " (3, 'ForProducts_6', 'type=SIGN;sign=Sign3', 'System.String')");

                var settings = new TempProductReservationsSettings(core, true);
                Assert.True(settings.Enabled);
                TempProductReservationsSetting setting = Assert.Single(settings);
                Assert.Equal(TimeSpan.FromHours(2), setting.GetReservationValidity());
                Assert.Equal(4, setting.ForProducts.Count); // read up to the first gap
                Assert.Equal("Sign2", ((ProductSignCondition)setting.ForProducts[0]).SignName);
                Assert.Equal(5, ((AmountInStoreProductCondition)setting.ForProducts[1]).AmountLimit);
                Assert.Equal(new[] { "M1", "M2" }, ((ManufacturerProductCondition)setting.ForProducts[2]).Manufacturers);
                var discount = (ActionDiscountProductCondition)setting.ForProducts[3];
                Assert.Equal(new object[] { -10.0, true, TimeSpan.FromDays(1) }, new object[] { discount.MinDiscount, discount.OnlyLimitedByTime, discount.MaxValidity });

                GlobalSettSubSection stored = settings.Section.FindSubSection("SETTING-1");
                setting.ForProducts.Reverse();
                setting.Save(stored);
                Assert.Equal(setting.ForProducts, new TempProductReservationsSetting(core, stored).ForProducts);
            }
        }

        [Fact]
        public void FilterForRightsHolder_IsLoadedFromItsText()
        {
            using (var db = OpenDb())
            {
                BusinessCore core = CreateCore(db, "INSERT INTO ISObject (intIDISObjectType, strExternalID, intIDNest) VALUES (3, 'L1', 1), (5, 'M1', 1);"
                    + " INSERT INTO Level (intIDISObject) VALUES (2); INSERT INTO Manufacturer (strName, intIDISObject) VALUES ('Maker', 3)");

                var filter = new FilterForRightsHolder(core);
                filter.LoadFromString("conditions:Sign1=1&NumWeight=5;levels:L1,L9;manufacturers:M1,M9;other:x");
                Assert.Equal(EnumFilterType.HIDE, filter.FilterType);
                Assert.Equal("L1", Assert.Single(Enumerable.Range(0, filter.Levels.Count).Select(i => filter.Levels[i].Level.UniqueID)));
                Assert.Equal("Maker", Assert.Single(Enumerable.Range(0, filter.Manufacturers.Count).Select(i => filter.Manufacturers[i].Manufacturer.Name)));
                Assert.Equal(new[] { "Sign1=1", "NumWeight=5" }, Enumerable.Range(0, filter.Conditions.SelectConditions.Count)
                    .Select(i => (SelectCondition)filter.Conditions.SelectConditions[i]).Select(c => c.Constraint + "=" + c.PossibleValues));
            }
        }
    }
}
