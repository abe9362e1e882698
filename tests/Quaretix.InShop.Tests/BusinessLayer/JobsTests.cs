/*
 * Business-layer tests that need the database: VAT addition, removal and change with currency
 * exchange on CalcPrice, comparison of an absolute and a percentage discount, re-rounding an
 * adjusted price, currency display formatting, reading and writing temporary product reservation
 * settings, and parsing a rights-holder filter. Each test logs in through StandIn.Login,
 * optionally runs seed SQL first through the Login helper, and disposes the DBEngine at the end.
 * Settings builds the seed SQL for reservations, which inserts a section, its two subsections and
 * the value rows in one statement.
 */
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
    /// Jobs that read settings, currencies, VAT rates, levels or manufacturers: on the shipped schema and business config,
    /// logged in as admin (StandIn.Login: what a test writes is rolled back).
    /// </summary>
    public class JobsTests
    {
        /// <summary>
        /// The seed SQL runs on the same connection the test then uses, so its rows are visible to
        /// the business objects and fall under the same rollback.
        /// </summary>
        private static BusinessCore Login(string data)
        {
            BusinessCore core = StandIn.Login();
            core.DBEngineMod.ExecuteNonQuery(CommandType.Text, data);
            return core;
        }

        /// <summary>
        /// Section TEMPPRODUCTRESERVATIONS (subsections COMMON, SETTING-1) with the given values (subsection code, key, value, type).
        /// </summary>
        private static string Settings(string values) => "WITH s AS (INSERT INTO GlobalSettSection (strSectionCode) VALUES ('TEMPPRODUCTRESERVATIONS')"
            + " RETURNING *), b AS (INSERT INTO GlobalSettSubSection (intIDGlobalSettSection, strSubSectionCode)"
            + " SELECT intIDGlobalSettSection, c FROM s, (VALUES ('COMMON'), ('SETTING-1')) v(c) RETURNING *) INSERT INTO GlobalSettValue"
            + " (intIDGlobalSettSubSection, strKeyName, strValue, strValueType) SELECT intIDGlobalSettSubSection, k, v, t FROM b JOIN (VALUES "
            + values + ") x(c, k, v, t) ON c = strSubSectionCode";

        [Fact]
        public void CalcPrice_VatIsAddedRemovedAndChangedAndCurrencyExchanged()
        {
            // the first start's settings: CZK (1) and the default country CZ with its rate of 21 % (VAT rate 1)
            BusinessCore core = Login("UPDATE Currency SET numRoundProductPrice = 1 WHERE intIDCurrency = 1");
            using (DBEngine db = core.DBEngineMod)
            {
                object eur = db.ExecuteScalar(CommandType.Text, "INSERT INTO Currency (strCode, numRoundProductPrice, numRootCurrencyExchangeRate)"
                    + " VALUES ('EUR', 0.01, 25) RETURNING intIDCurrency");
                // This adds a 10 % rate for VAT rate 2 on country 1, used as the second target
                // rate.
                object row = db.ExecuteScalar(CommandType.Text, "INSERT INTO CountryVATRate (intIDCountry, intIDVatRate, numRate) VALUES (1, 2, 10) RETURNING intIDRow");
                Currency czk = core.PriceModule.DefaultCurrency;
                CountryVATRate vat21 = core.PriceModule.DefaultCountry.CountryVATRates.FindValueByVATRate(1), vat10 = new CountryVATRate(core, (int)row);

                // The value with VAT starts undefined, so CalculatePricesForVat derives it: 100 at
                // 21 % gives 121.
                var price = new CalcPrice(core, czk, null) { Value = 100, ValueWithVat = DBEngine.UNDEFINED_INT_VALUE };
                price.CalculatePricesForVat(vat21);
                Assert.Equal(121, price.ValueWithVat, 6);
                // Switching to the 10 % rate keeps the value without VAT at 100 and recomputes the
                // one with VAT to 110.
                price.CalculatePricesForVat(vat10);
                Assert.Equal(new[] { 100, 110.0 }, new[] { price.Value, Math.Round(price.ValueWithVat, 6) });

                price = new CalcPrice(core, czk, vat21) { Value = DBEngine.UNDEFINED_INT_VALUE, ValueWithVat = 120.5 };
                // Here the price with VAT is the given one: 120.5 / 1.21 = 99.587 without VAT.
                price.CalculatePricesForVat(vat21);
                Assert.Equal(99.587, Math.Round(price.Value, 3));
                // On whole crowns, 120.5 rounds to 121 and the value without VAT becomes 100,
                // consistent with 121 at 21 %.
                price.RoundPrice(true, CalcPrice.EnumRoundType.ROUND);
                Assert.Equal(new[] { 100, 121.0 }, new[] { price.Value, price.ValueWithVat });
                // At a rate of 25 to the root currency, 100 becomes 4 and 121 becomes 4.84.
                price.ExchangeCurrency(new Currency(core, (int)eur));
                Assert.Equal(new[] { 4, 4.84 }, new[] { price.Value, price.ValueWithVat });

                // the price with VAT of the stored rate is kept, the one without follows the target rate
                core.PriceModule.UseDefCountryForPriceWithVatFromPriceWithoutVat = true;
                price = new CalcPrice(core, czk, vat21) { Value = 100, ValueWithVat = DBEngine.UNDEFINED_INT_VALUE };
                // With the flag on, the 121 computed at the stored 21 % is kept, and 121 / 1.10 =
                // 110 becomes the value without VAT.
                price.CalculatePricesForVat(vat10);
                Assert.Equal(new[] { 110, 121.0 }, new[] { Math.Round(price.Value, 6), price.ValueWithVat });
            }
        }

        [Fact]
        public void Discount_AnAmountIsComparedWithAPercentageOfThePrice()
        {
            // on a price of 100: 10 off is 5 more than 5 %
            BusinessCore core = StandIn.Login();
            using (core.DBEngineMod)
            {
                Discount amount = core.CreateDiscount(), percentage = core.CreateDiscount();
                amount.IsAbsolute = true;
                amount.Value = 10;
                percentage.IsAbsolute = false;
                percentage.Value = 5;
                // A positive result means the receiver is the larger discount. The 6-decimal
                // precision absorbs floating-point error.
                Assert.Equal(5, amount.CompareDiscount(percentage, 100), 6);
            }
        }

        [Fact]
        public void CalcPrice_AnAdjustedPriceLessAFractionIsRoundedAgain()
        {
            BusinessCore core = Login("UPDATE Currency SET numRoundProductPrice = 1 WHERE intIDCurrency = 1");
            using (core.DBEngineMod)
            {
                // a price adjusted to whole crowns, less 0.40: off the whole-crown grid, so the rounding applies again
                var price = new CalcPrice(core, core.PriceModule.DefaultCurrency, null) { Value = 100, ValueWithVat = 121, IsAdjustedValue = true, IsAdjustedValueWithVat = true };
                // The adjustment gives 100 - 0.4 = 99.6 and 121 - 0.4 = 120.6.
                price.AddValues(-0.4, -0.4);
                price.RoundPrice(true, CalcPrice.EnumRoundType.ROUND);
                Assert.Equal(new[] { 100, 121.0 }, new[] { price.Value, price.ValueWithVat });
            }
        }

        [Fact]
        public void Currency_PricesAreShownInItsDisplayFormat()
        {
            // the first start's CZK: whole prices without decimals, others with two, the symbol after the number
            BusinessCore core = StandIn.Login();
            using (core.DBEngineMod)
            {
                Currency czk = core.PriceModule.DefaultCurrency;
                // The expected strings are formatted with the current culture's separators, so the
                // check holds whatever culture the machine uses.
                Assert.Equal(3500.ToString("#,##0.") + " Kč", czk.FormatPrice(3500));
                Assert.Equal(1234.5.ToString("#,##0.00") + " Kč", czk.FormatPrice(1234.5));
            }
        }

        [Fact]
        public void TempProductReservations_ProductConditionsAreReadFromAndWrittenToSettings()
        {
            // ForProducts_5 is absent, so ForProducts_6 lies after a gap. The AMOUNTINSTORE entry
            // has a space before '=' and a comma in its number, and the manufacturers are listed
            // out of order.
            BusinessCore core = Login(Settings("('COMMON', 'Enabled', 'True', 'System.Boolean'), ('SETTING-1', 'Enabled', 'True', 'System.Boolean'),"
                + " ('SETTING-1', 'IntervalType', 'HOUR', 'System.String'), ('SETTING-1', 'IntervalsCount', '2', 'System.Int32'),"
                + " ('SETTING-1', 'ForProducts_1', 'type=SIGN;sign=Sign2', 'System.String'), ('SETTING-1', 'ForProducts_2', 'type=AMOUNTINSTORE;limit =5,00', 'System.String'),"
                + " ('SETTING-1', 'ForProducts_3', 'type=MANUFACTURER;manufacturers=M2|M1', 'System.String'),"
                + " ('SETTING-1', 'ForProducts_4', 'type=ACTIONDISCOUNT;mindiscount=-10.0;onlylimited=1;maxvalidity=1.00:00:00', 'System.String'),"
                + " ('SETTING-1', 'ForProducts_6', 'type=SIGN;sign=Sign3', 'System.String')"));
            using (core.DBEngineMod)
            {
                var settings = new TempProductReservationsSettings(core, true);
                Assert.True(settings.Enabled);
                TempProductReservationsSetting setting = Assert.Single(settings);
                // IntervalType HOUR with IntervalsCount 2 gives two hours.
                Assert.Equal(TimeSpan.FromHours(2), setting.GetReservationValidity());
                Assert.Equal(4, setting.ForProducts.Count); // read up to the first gap
                Assert.Equal("Sign2", ((ProductSignCondition)setting.ForProducts[0]).SignName);
                // "limit =5,00" is still read as a limit of 5.
                Assert.Equal(5, ((AmountInStoreProductCondition)setting.ForProducts[1]).AmountLimit);
                // The manufacturers come back sorted, M1 before M2, whatever their stored order.
                Assert.Equal(new[] { "M1", "M2" }, ((ManufacturerProductCondition)setting.ForProducts[2]).Manufacturers);
                var discount = (ActionDiscountProductCondition)setting.ForProducts[3];
                // onlylimited=1 reads as true, and maxvalidity 1.00:00:00 reads as one day.
                Assert.Equal(new object[] { -10.0, true, TimeSpan.FromDays(1) }, new object[] { discount.MinDiscount, discount.OnlyLimitedByTime, discount.MaxValidity });

                GlobalSettSubSection stored = settings.Section.FindSubSection("SETTING-1");
                // Reversing the list before saving makes the round trip prove that Save writes the
                // new order and that a fresh TempProductReservationsSetting reads it back element
                // for element.
                setting.ForProducts.Reverse();
                setting.Save(stored);
                Assert.Equal(setting.ForProducts, new TempProductReservationsSetting(core, stored).ForProducts);
            }
        }

        [Fact]
        public void FilterForRightsHolder_IsLoadedFromItsText()
        {
            // The seed adds an object L1 with a Level and an object M1 with a Manufacturer named
            // Maker. L9 and M9 in the filter text have no rows.
            BusinessCore core = Login("INSERT INTO ISObject (intIDISObjectType, strExternalID, intIDNest) VALUES (3, 'L1', 1), (5, 'M1', 1);"
                + " INSERT INTO Level (intIDISObject) SELECT intIDISObject FROM ISObject WHERE strExternalID = 'L1';"
                + " INSERT INTO Manufacturer (strName, intIDISObject) SELECT 'Maker', intIDISObject FROM ISObject WHERE strExternalID = 'M1'");
            using (core.DBEngineMod)
            {
                var filter = new FilterForRightsHolder(core);
                filter.LoadFromString("conditions:Sign1=1&NumWeight=5;levels:L1,L9;manufacturers:M1,M9;other:x");
                // The text gives no filter type, and the filter reports HIDE.
                Assert.Equal(EnumFilterType.HIDE, filter.FilterType);
                // Only objects that exist are kept: L9 and M9 are dropped, and the unknown "other"
                // part adds nothing.
                Assert.Equal("L1", Assert.Single(Enumerable.Range(0, filter.Levels.Count).Select(i => filter.Levels[i].Level.UniqueID)));
                Assert.Equal("Maker", Assert.Single(Enumerable.Range(0, filter.Manufacturers.Count).Select(i => filter.Manufacturers[i].Manufacturer.Name)));
                // The conditions part is split on '&' into Constraint=PossibleValues pairs, kept
                // in text order.
                Assert.Equal(new[] { "Sign1=1", "NumWeight=5" }, Enumerable.Range(0, filter.Conditions.SelectConditions.Count)
                    .Select(i => (SelectCondition)filter.Conditions.SelectConditions[i]).Select(c => c.Constraint + "=" + c.PossibleValues));
            }
        }
    }
}
