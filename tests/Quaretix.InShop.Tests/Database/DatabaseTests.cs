/*
 * Exercises the business layer on a core logged in by StandIn.Login: reading a country by key, a
 * filtered and ordered page of countries, a language being saved, changed and deleted, a failed
 * login, and a cloned core. Every test wraps the core's DBEngineMod in a using block, so the
 * engine is disposed when the test ends, whether it passes or an assertion throws.
 */
using System.Linq;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Misc.Exceptions;
using Xunit;

namespace Quaretix.InShop.Tests.Database
{
    /// <summary>
    /// The business objects against the stand-in's shipped schema, business config and first-login data.
    /// </summary>
    public class DatabaseTests
    {
        [Fact]
        public void Country_LoadsByKey()
        {
            BusinessCore core = StandIn.Login();
            using (core.DBEngineMod)
            {
                // Country 1 carries the same code in TextCode and UniqueID, so both assertions
                // check one value.
                Country country = core.GetCountry(1);
                Assert.Equal("CZ", country.TextCode);
                Assert.Equal("CZ", country.UniqueID);
                Assert.Equal("Česká republika", country.Name);
            }
        }

        [Fact]
        public void CountryCollection_ListsAFilteredOrderedPage()
        {
            BusinessCore core = StandIn.Login();
            using (core.DBEngineMod)
            {
                CountryCollection countries = core.GetEnabledCountries();
                // The expected keys depend on both this TextCode ordering and the page size of 2
                // set next.
                countries.setOrdering("TextCode", true);
                countries.PageSize = 2;

                // Count covers the whole filtered set (5 enabled countries), not the page size,
                // while GetPrimaryKeys(2) is expected to yield just two keys, DE then CZ.
                Assert.Equal(5, countries.Count); // GB is disabled
                Assert.Equal(new[] { "DE", "CZ" }, countries.GetPrimaryKeys(2).Select(id => core.GetCountry(id).TextCode));
            }
        }

        [Fact]
        public void Language_IsSavedReadChangedAndDeleted()
        {
            BusinessCore core = StandIn.Login();
            using (core.DBEngineMod)
            {
                // The same code and nest are used later to load the language by code instead of by
                // its ID.
                var language = new Language(core, "EN", core.UserSession.UserNest.IDNest, false) { Name = "English" };
                language.Save();
                // Clearing the cache before each read means the read cannot be answered from
                // objects already held in memory.
                core.Cache.Clear();
                Assert.Equal("English", new Language(core, language.IDLanguage).Name);

                language.Name = "Angličtina";
                language.Save();
                core.Cache.Clear();
                Assert.Equal("Angličtina", new Language(core, "EN", core.UserSession.UserNest.IDNest, true).Name);

                // After the language is marked deleted and saved, loading it by ID must throw
                // EdbItmNotExists.
                language.SignedAsDeleted(false);
                language.Save();
                core.Cache.Clear();
                Assert.Throws<EdbItmNotExists>(() => new Language(core, language.IDLanguage));
            }
        }

        [Fact]
        public void Login_WithAWrongPasswordFails()
        {
            BusinessCore core = StandIn.Login();
            using (core.DBEngineMod)
            {
                // Logging out first leaves the failed login as the only attempt, so the later
                // UserSession check shows that a wrong password leaves no user logged in.
                core.LogOut();
                Assert.Throws<EInvalidPassword>(() => core.Login("admin", "wrong"));
                Assert.Throws<EUserNotLogin>(() => core.UserSession);
            }
        }

        [Fact]
        public void Clone_JoinsTheSessionOnItsOwnConnection()
        {
            BusinessCore core = StandIn.Login();
            using (core.DBEngineMod)
            {
                // The clone gets its own DBEngineMod, disposed in the inner block before the
                // original's, yet shares the session ID and user nest and reads the same data
                // (country 2 is SK).
                BusinessCore clone = core.Clone();
                using (clone.DBEngineMod)
                {
                    Assert.NotSame(core.DBEngineMod, clone.DBEngineMod);
                    Assert.Equal(core.UserSession.IDSession, clone.UserSession.IDSession);
                    Assert.Equal(core.UserSession.UserNest.IDNest, clone.UserSession.UserNest.IDNest);
                    Assert.Equal("SK", clone.GetCountry(2).TextCode);
                }
            }
        }
    }
}
