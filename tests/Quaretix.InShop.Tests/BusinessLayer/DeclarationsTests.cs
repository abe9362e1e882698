/*
 * Unit checks for account password hashing, AES text encryption, price rounding and currency
 * exchange, price adjustment settings, extra-pay XML parsing, save-rule lines and measurement-unit
 * conversion. The account tests need a logged-in BusinessCore from StandIn.Login and dispose its
 * DBEngineMod when done, while the others call static helpers directly. The password test walks
 * one account through several stored hash formats in sequence, so each assertion depends on the
 * HashPassword left by the step before it.
 */
using System;
using System.Data;
using System.Security.Cryptography;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.Encryption;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Modules.PriceModule;
using Quaretix.InShop.Tests.Database;
using Xunit;

namespace Quaretix.InShop.Tests.BusinessLayer
{
    public class DeclarationsTests
    {
        [Fact]
        public void Account_PasswordIsHashedValidatedAndLegacyMd5AndPbkdf2Upgraded()
        {
            BusinessCore core = StandIn.Login();
            using (core.DBEngineMod)
            {
                var account = new Account(core);
                account.Password = "Secret1";
                // A fresh password is stored with the "2|10|" prefix, method 2 at cost 10, which
                // the later steps treat as the current format.
                Assert.StartsWith("2|10|", account.HashPassword);
                Assert.True(account.ValidatePassword("Secret1"));
                Assert.False(account.ValidatePassword("Secret2"));

                string md5 = string.Empty;
                // CreateHashMD5 writes the digest into md5 through the ref parameter. Assigning it
                // raw to HashPassword gives the legacy form with no method prefix, which
                // ValidatePassword must still accept.
                MicroCoreModule.CreateHashMD5("legacy", ref md5);
                account.HashPassword = md5;
                Assert.True(account.ValidatePassword("legacy"));
                account.RehashPasswordHash(); // the MD5 hash wrapped in BCrypt, without the password
                Assert.StartsWith("0-2|10|", account.HashPassword);
                Assert.False(account.ValidatePassword("other"));
                Assert.True(account.ValidatePassword("legacy"));
                // After the successful validation, RefreshHashPassword replaces the wrapped "0-2|"
                // form with a plain "2|" hash and reports true.
                Assert.True(account.RefreshHashPassword());
                Assert.StartsWith("2|", account.HashPassword);

                // PBKDF2 (method 1) with 2^10 iterations, fewer than the minimum: valid, then upgraded
                byte[] salt = new byte[16];
                // The hash string is built by hand as method|log2 of iterations|salt:key. Here
                // 1024 is 2^10 iterations and 20 bytes of key are derived with a 16-byte salt.
                account.HashPassword = "1|10|" + Convert.ToBase64String(salt) + ":" + Convert.ToBase64String(new Rfc2898DeriveBytes("Pb1", salt, 1024).GetBytes(20));
                Assert.False(account.ValidatePassword("Pb2"));
                Assert.True(account.ValidatePassword("Pb1"));
                // Because it is under the minimum iteration count, the PBKDF2 hash is reported as
                // refreshed and rewritten to method 2, and the same password still validates
                // afterwards.
                Assert.True(account.RefreshHashPassword());
                Assert.StartsWith("2|", account.HashPassword);
                Assert.True(account.ValidatePassword("Pb1"));
            }
        }

        [Fact]
        public void Account_PasswordWithSpacesStillValidAfterRehash()
        {
            BusinessCore core = StandIn.Login();
            using (core.DBEngineMod)
            {
                var account = new Account(core);
                string md5 = string.Empty;
                // The leading and trailing spaces belong to the password, so both validation and
                // rehashing must use the text untrimmed; otherwise one of the two ValidatePassword
                // calls would fail.
                MicroCoreModule.CreateHashMD5(" Old pass ", ref md5);
                account.HashPassword = md5;
                Assert.True(account.ValidatePassword(" Old pass "));
                Assert.True(account.RefreshHashPassword());
                Assert.True(account.ValidatePassword(" Old pass "));
            }
        }

        [Fact]
        public void Aes_RoundTrip()
        {
            // The key is derived from the pass phrase. The text with diacritics checks that
            // non-ASCII characters survive the encrypt and decrypt round trip.
            byte[] key = AesEncryption.GenerateKey("pass phrase");
            string cipher = AesEncryption.Encrypt("Příliš žluťoučký kůň", key);
            Assert.NotEqual("Příliš žluťoučký kůň", cipher);
            Assert.Equal("Příliš žluťoučký kůň", AesEncryption.Decrypt(cipher, key));
        }

        [Fact]
        public void CalcPrice_RoundingAndCurrency()
        {
            // 0.3 already lies on the 0.1 grid, so CEILING must leave it at 0.3 and not step up to
            // 0.4 through a floating-point remainder.
            Assert.Equal(0.3, CalcPrice.RoundValueEx(0.3, CalcPrice.EnumRoundType.CEILING, 0.1));
            Assert.Equal(120, CalcPrice.RoundValueEx(129.9, CalcPrice.EnumRoundType.FLOOR, 10));
            // 2.5 goes to 3, so a midpoint rounds upward and not to the even neighbour 2.
            Assert.Equal(3, CalcPrice.RoundValue(2.5, CalcPrice.EnumRoundType.ROUND, 1));
            Assert.Equal(12.5, CalcPrice.RoundValueEx(12.5, CalcPrice.EnumRoundType.NOROUND, 1));
            // The undefined marker passes through rounding untouched instead of being treated as a
            // number.
            Assert.Equal(DBEngine.UNDEFINED_INT_VALUE, CalcPrice.RoundValueEx(DBEngine.UNDEFINED_INT_VALUE, CalcPrice.EnumRoundType.ROUND, 1));
            // 100 divided by the rate 24.5 is 4.0816..., which is expected as 4.082, three
            // decimals.
            Assert.Equal(4.082, CalcPrice.ExchangeCurrency(100, 24.5));
        }

        [Fact]
        public void PriceAdjustSetting_RoundsUpAndSubtracts()
        {
            // With a grid of 10 and CEILING, 121 rounds up to 130 and subtractvalue takes 1 off,
            // giving 129. The false argument returns the price unadjusted.
            var setting = new PriceAdjustSetting("enabled=1;subtractvalue=1;baserounding=10;baseroundingtype=CEILING");
            Assert.Equal(129, setting.GetAdjustedPrice(121, true));
            Assert.Equal(121, setting.GetAdjustedPrice(121, false));
        }

        [Fact]
        public void ExtraPay_IsParsedFromItsXml()
        {
            ExtraPay.OrderExtraPaylist list = ExtraPay.ParseExtraPay(
                "<ExtraPay Sum=\"12.5\" SumWithVat=\"15\"><Item Value=\"10\" ValueWithVat=\"12\" IDExtraPayType=\"1\" Discount=\"101\"/>"
                + "<Item Value=\"2.5\" ValueWithVat=\"3\" IDExtraPayType=\"2\"/></ExtraPay>");
            // Sum comes from the root attribute and the items keep document order. So list[1] is
            // the second Item, whose IDExtraPayType 2 equals AUTHOR_EXTRAPAY, and Discount stays
            // the string "101".
            Assert.Equal(12.5, list.Sum);
            Assert.Equal(2, list.Count);
            Assert.Equal((int)Quaretix.InShop.MicroCore.Settling.Settlers.EnumSettlers.AUTHOR_EXTRAPAY, list[1].IDExtraPayType);
            Assert.Equal("101", list[0].Discount);
            // Text that is not XML yields an empty list rather than an exception.
            Assert.Empty(ExtraPay.ParseExtraPay("not xml"));
        }

        [Fact]
        public void SaveRule_LineIsParsedIntoTargetValuesAndConditions()
        {
            // The part before the first ';' names the property and its true|false values.
            // RULEOPTIONS is not a condition, so only Price>=10 and Sign1=true appear in ToString.
            SaveRule rule = SaveRule.FromLine("Sale=1|0;Price>=10;RULEOPTIONS=x;Sign1=true");
            Assert.Equal("Sale", rule.TargetProperty);
            Assert.Equal("1", rule.ValueOnTrue);
            Assert.Equal("0", rule.ValueOnFalse);
            // The operator and the joining words are matched with \w+, so only the target, its
            // value and the operands are fixed.
            Assert.Matches("^Set Sale=1 FOR \\(Price \\w+ 10 \\w+ Sign1 \\w+ true\\)$", rule.ToString());
            // A target without "=" and values gives null, whether or not conditions follow.
            Assert.Null(SaveRule.FromLine("Sale;no condition"));
            Assert.Null(SaveRule.FromLine("Sale"));
        }

        [Fact]
        public void MeasurementUnits_Convert()
        {
            // kg to g is 1000, while units of different quantities, here weight and length, have
            // no coefficient and give null.
            Assert.Equal(1000m, MeasurementUnitConverter.GetConversionCoefficient("kg", "g"));
            Assert.Null(MeasurementUnitConverter.GetConversionCoefficient("kg", "m"));
            Assert.Equal(MeasurementUnitConverter.WeightUnitEnum.g, MeasurementUnitConverter.ToUnit("g"));
        }
    }
}
