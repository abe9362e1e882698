/*
 * Each test runs a connector manager against a ConnectorStand: it first calls GenerateConfig with
 * one required setting missing and matches the reported text, then completes the settings and
 * expects a valid config and a live connection. After that, the shared ExportTwice and ImportBack
 * helpers run the same flow for every connector. The only thing that varies is the function that
 * reads back what the accounting side holds. For the MoneySx and MoneyS5 managers it is a query on
 * CSW_EObchod_Mena filtered by a fresh eShop GUID. For the file-based managers it is an XPath over
 * the exported currencies.xml. The Collection attribute makes xUnit run these tests one after
 * another with every other class in the "Exchange" collection.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Xml;
using Quaretix.InShop.DataConnectors.Configurations.Designer;
using Quaretix.InShop.DataExchange;
using Quaretix.InShop.DataExchange.DataConnectors;
using Quaretix.InShop.DataExchange.DataConnectors.ExternalShop;
using Quaretix.InShop.DataExchange.DataConnectors.MoneyS5;
using Quaretix.InShop.DataExchange.DataConnectors.MoneySx;
using Quaretix.InShop.DataExchange.DataConnectors.Pohoda;
using Quaretix.InShop.DataExchange.DataConnectors.UniversalXML;
using Quaretix.InShop.Tests.Database;
using Xunit;

namespace Quaretix.InShop.Tests.AccountingConnectors
{
    /// <summary>
    /// Each accounting connector as the Money modules' exchange wizard runs one: its manager deploys
    /// it and generates its configuration from the settings (an empty required setting is
    /// reported), then the wizard's export writes the shop's currencies to the accounting side
    /// (twice: the second run updates what is there) and its import brings the accounting side's
    /// currencies into the shop. Money S3 runs through its module (MoneyModuleTests).
    /// </summary>
    [Collection("Exchange")]
    public class AccountingConnectorTests
    {
        [Fact]
        public void MoneySx_WritesTheShopsCurrenciesIntoMoneysDatabaseOnceAndImportsMoneysCurrencies()
        {
            using (ConnectorStand stand = new ConnectorStand())
            {
                // The fresh GUID keeps this run's rows in CSW_EObchod_Mena apart from any others,
                // because MoneyCurrencySymbols and AddMoneyCurrencies both read and write by it.
                string eShop = Guid.NewGuid().ToString();
                MoneySxConnectorManager manager = new MoneySxConnectorManager(stand.Infrastructure, stand.Subdir);
                // MoneyDatabase runs MoneyDatabase.sql again before handing back the connection
                // parts. The keys Host, Username, Password and Database read below must therefore
                // be present in StandIn.ConnectionString.
                DbConnectionStringBuilder database = MoneyDatabase();
                manager.Settings.SQLServerName = (string)database["Host"];
                manager.Settings.SQLAuthorization = true;
                manager.Settings.SQLID = (string)database["Username"];
                manager.Settings.SQLPassword = (string)database["Password"];
                manager.Settings.eShopGUID = eShop;
                manager.Settings.ExportUserID = Guid.NewGuid().ToString();
                manager.Settings.ExportSchemaKodCustommer = "ADR";
                manager.Settings.ExportSchemaKodOrder = "OBJ";
                manager.Settings.AdrKeyCustomer = "ESHOP";
                manager.Settings.AdrKeySendNews = "NEWS";
                manager.Settings.SourceFileLocationFromDB = Path.Combine(stand.Exchange.Dir, "files");
                manager.Settings.StylesheetLocation = manager.Setuper.ExportLocations.StylesheetLocation;

                // SQLDB is still unset here, so the first GenerateConfig must report it. The
                // message is matched literally, so any change to the manager's wording fails this
                // line.
                Assert.Contains("Není nastaveno jméno DB k Money S4/S5.", manager.GenerateConfig());
                manager.Settings.SQLDB = (string)database["Database"];
                // AssertValid fails with every remaining ValidResult message, so an unexpected
                // second missing setting shows up in the failure text.
                AssertValid(manager.GenerateConfig());
                Assert.True(manager.IsConnected());

                // held queries the accounting table for this eShop, so each export is checked
                // against the database rows rather than a file.
                ExportTwice(stand, manager, code => MoneyCurrencySymbols(eShop, code));
                // XQC and XQD are written straight into the accounting table. ImportBack then
                // expects them in the shop's currencies.
                AddMoneyCurrencies(eShop);
                ImportBack(stand, manager);
            }
        }

        [Fact]
        public void MoneyS5_WritesTheShopsCurrenciesIntoMoneysDatabaseOnceAndImportsMoneysCurrencies()
        {
            using (ConnectorStand stand = new ConnectorStand())
            {
                string eShop = Guid.NewGuid().ToString();
                MoneyS5ConnectorManager manager = new MoneyS5ConnectorManager(stand.Infrastructure, stand.Subdir);
                DbConnectionStringBuilder database = MoneyDatabase();
                manager.Settings.SQLServerName = (string)database["Host"];
                manager.Settings.SQLAuthorization = true;
                manager.Settings.SQLID = (string)database["Username"];
                manager.Settings.SQLPassword = (string)database["Password"];
                manager.Settings.SQLDB = (string)database["Database"];

                // Unlike the MoneySx test, the database is fully set and only eShopGUID is
                // missing. Both the reported text and a refused IsConnected are checked before it
                // is filled in.
                Assert.Contains("Není nastaven eShop pro datovou výměnu v DB Money S5.", manager.GenerateConfig());
                Assert.False(manager.IsConnected());
                manager.Settings.eShopGUID = eShop;
                AssertValid(manager.GenerateConfig());
                Assert.True(manager.IsConnected());

                ExportTwice(stand, manager, code => MoneyCurrencySymbols(eShop, code));
                AddMoneyCurrencies(eShop);
                ImportBack(stand, manager);
            }
        }

        [Fact]
        public void Pohoda_ExportsTheShopsCurrenciesToADataPackAndImportsPohodasCurrencies()
        {
            using (ConnectorStand stand = new ConnectorStand())
            {
                PohodaConnectorManager manager = new PohodaConnectorManager(stand.Infrastructure, stand.Subdir);
                // stand.Write creates an empty file and returns its path. The data file only needs
                // to be given, because the check below fails on the program path.
                manager.Settings.DataFile = stand.Write("Pohoda/Data.mdb", "");

                // Only the start of the message is matched, since it goes on with text after the
                // colon that the test does not pin.
                Assert.Contains("Program Pohoda nebyl nalezen: ", manager.GenerateConfig());
                manager.Settings.AppPath = stand.Write("Pohoda/Pohoda.exe", "");
                AssertValid(manager.GenerateConfig());
                Assert.True(manager.IsConnected());

                // held selects the symbol of the dataPackItem whose id is the code, for example
                // /dataPack/dataPackItem[@id='XQA']/currency/symbol. The second export's file is
                // what the last asserts in ExportTwice see.
                ExportTwice(stand, manager, code => Exported(manager.Setuper.ExportLocations.TargetDataLocation, "/dataPack/dataPackItem[@id='" + code + "']/currency/symbol"));
                // The import source has the same dataPack shape as the export, with XQC and XQD,
                // which ImportBack expects in the shop.
                File.WriteAllText(Path.Combine(manager.Setuper.ImportLocations.SourceDataLocation, "currencies.xml"),
                    "<dataPack><dataPackItem><currency><code>XQC</code><symbol>¤C</symbol></currency></dataPackItem>"
                    + "<dataPackItem><currency><code>XQD</code><symbol>¤D</symbol></currency></dataPackItem></dataPack>");
                ImportBack(stand, manager);
            }
        }

        [Fact]
        public void UniversalXML_ExportsTheShopsCurrenciesToXmlAndImportsTheFilesCurrencies()
        {
            using (ConnectorStand stand = new ConnectorStand())
            {
                UniversalXMLConnectorManager manager = new UniversalXMLConnectorManager(stand.Infrastructure, stand.Subdir);
                // The manager's default stylesheet folder is kept so it can be put back after the
                // failing check.
                string stylesheets = manager.Settings.StylesheetLocation;

                // An empty folder makes GenerateConfig report that the import channel's stylesheet
                // folder does not exist.
                manager.Settings.StylesheetLocation = string.Empty;
                Assert.Contains("Adresář šablon kanálu import neexistuje: ", manager.GenerateConfig());
                manager.Settings.StylesheetLocation = stylesheets;
                AssertValid(manager.GenerateConfig());
                Assert.True(manager.IsConnected());

                ExportTwice(stand, manager, code => Exported(manager.Setuper.ExportLocations.TargetDataLocation, "/data/currency[@code='" + code + "']/@symbol"));
                File.WriteAllText(Path.Combine(manager.Setuper.ImportLocations.SourceDataLocation, "currencies.xml"),
                    "<data><currency code=\"XQC\" symbol=\"¤C\" /><currency code=\"XQD\" symbol=\"¤D\" /></data>");
                ImportBack(stand, manager);
            }
        }

        [Fact]
        public void ExternalShop_ExportsTheShopsCurrenciesToItsXmlAndImportsTheShopsCurrencies()
        {
            using (ConnectorStand stand = new ConnectorStand())
            {
                ExternalShopConnectorManager manager = new ExternalShopConnectorManager(stand.Infrastructure, new ExternalShopConnectorManagerSettings(), "Default", stand.Subdir);

                // With the Currencies import stylesheet deleted, GenerateConfig must name that
                // file and entity.
                File.Delete(Path.Combine(manager.Setuper.ImportLocations.StylesheetLocation, "ImportCurrencies.xslt"));
                Assert.Contains("Šablona ImportCurrencies.xslt entity Currencies neexistuje.", manager.GenerateConfig());
                // The test relies on a new manager, built with the same arguments, giving a valid
                // config again even though the file was deleted for the first one.
                manager = new ExternalShopConnectorManager(stand.Infrastructure, new ExternalShopConnectorManagerSettings(), "Default", stand.Subdir);
                AssertValid(manager.GenerateConfig());
                Assert.True(manager.IsConnected());

                // held reads the symbol attribute of the currency element with that code. The
                // second export must replace the file's entry, not add one.
                ExportTwice(stand, manager, code => Exported(manager.Setuper.ExportLocations.TargetDataLocation, "/data/currency[@code='" + code + "']/@symbol"));
                File.WriteAllText(Path.Combine(manager.Setuper.ImportLocations.SourceDataLocation, "currencies.xml"),
                    "<data><currency code=\"XQC\" symbol=\"¤C\" /><currency code=\"XQD\" symbol=\"¤D\" /></data>");
                ImportBack(stand, manager);
            }
        }

        [Fact]
        public void ManagerSettings_AreKeptInTheDesignersSettingsUnderTheirGroupAndSqlSettingKeys()
        {
            using (ConnectorStand stand = new ConnectorStand())
            {
                PohodaConnectorManager manager = new PohodaConnectorManager(stand.Infrastructure, stand.Subdir);
                manager.Settings.User = "ucetni";
                manager.Settings.Level = "L1";
                manager.Settings.PriceListMapping = new System.Collections.Generic.List<string> { "A@B", "C@D" };
                // Save writes the settings into stand.Infrastructure.SQLConfig under
                // PohodaConnectorManagerSettings.SettingsGroupName, which the asserts read
                // directly.
                manager.Settings.Save();

                // User is stored under the key "Uset", and the list is stored joined by
                // semicolons: { "A@B", "C@D" } becomes "A@B;C@D".
                Assert.Equal("ucetni", stand.Infrastructure.SQLConfig.ReadString(PohodaConnectorManagerSettings.SettingsGroupName, "Uset"));
                Assert.Equal("A@B;C@D", stand.Infrastructure.SQLConfig.ReadString(PohodaConnectorManagerSettings.SettingsGroupName, "MoneyPriceListMapping"));
                // LoadConfig reloads the stored values, so the second manager reads what Save
                // wrote.
                stand.Infrastructure.SQLConfig.LoadConfig();
                PohodaConnectorManager again = new PohodaConnectorManager(stand.Infrastructure, stand.Subdir);
                Assert.Equal("L1", again.Settings.Level);
                Assert.Equal(new[] { "A@B", "C@D" }, again.Settings.PriceListMapping);
                // OrderFullConnection was never set, so this checks that it reads back as false.
                Assert.False(again.Settings.OrderFullConnection);
            }
        }

        [Fact]
        public void MoneyConvertor_PairsTheAgendasIdentifiersAndMarksTheAgendaConverted()
        {
            // ConvertData commits its own transaction: the made-up rows are removed afterwards
            Quaretix.InShop.BusinessLayer.BusinessCore core = Quaretix.InShop.Designer.Program.Login(StandIn.Settings);
            // A unique temp file name keeps parallel or repeated runs from sharing the conversion
            // file.
            string file = Path.Combine(Path.GetTempPath(), "inshop-convert-" + Guid.NewGuid().ToString("N") + ".xml");
            // The using disposes core.DBEngineMod after the finally block has run its cleanup on
            // it.
            using (core.DBEngineMod)
            {
                try
                {
                    // Two products are inserted with ISObject type 4, paired by the last
                    // character: CONV-OLD-1 goes with catalogue number CONV-1, and CONV-OLD-2 with
                    // CONV-2.
                    core.DBEngineMod.ExecuteNonQuery(CommandType.Text, "WITH o AS (INSERT INTO ISObject (intIDISObjectType, strExternalID, intIDNest) VALUES"
                        + " (4, 'CONV-OLD-1', 1), (4, 'CONV-OLD-2', 1) RETURNING intIDISObject, strExternalID), b AS (INSERT INTO ProductBase (strCatalogueNumber)"
                        + " VALUES ('CONV-1'), ('CONV-2') RETURNING intIDProductBase, strCatalogueNumber) INSERT INTO Product (intIDProductBase, intIDISObject)"
                        + " SELECT intIDProductBase, intIDISObject FROM o JOIN b ON right(strExternalID, 1) = right(strCatalogueNumber, 1)");
                    // The first record names the product by its external ID CONV-OLD-1 with an
                    // empty key2. The second has key MONEY-9, which matches no row, and key2
                    // CONV-2, its catalogue number. The test expects both to be renamed.
                    File.WriteAllText(file, "<data><record type=\"catalogue\" key=\"CONV-OLD-1\" key2=\"\" uid=\"CONV-NEW-1\" />"
                        + "<record type=\"catalogue\" key=\"MONEY-9\" key2=\"CONV-2\" uid=\"CONV-NEW-2\" /></data>");
                    Assert.True(MoneyConnectorConvertorAction.IsConvertRequire("AG-TEST", core));

                    MoneyConnectorConvertorAction.ConvertData(file, "AG-TEST", core);
                    MoneyConnectorConvertorAction.MarkAgendaAsConvert("AG-TEST", core);

                    // string_agg sorts by external ID, so CONV-NEW-1,CONV-NEW-2 shows that both
                    // old IDs were replaced and no CONV-OLD row is left.
                    Assert.Equal("CONV-NEW-1,CONV-NEW-2", core.DBEngineMod.ExecuteScalar(CommandType.Text,
                        "SELECT string_agg(strExternalID, ',' ORDER BY strExternalID) FROM ISObject WHERE strExternalID LIKE 'CONV-%'"));
                    Assert.False(MoneyConnectorConvertorAction.IsConvertRequire("AG-TEST", core));
                    // The mark is a single SVR_Garbage key built from the agenda. The finally
                    // block deletes it, so a later run again finds the conversion required.
                    Assert.Equal(new[] { "MONEYCONNECTORCONVERTOR_AG-TEST" }, MoneyConnectorConvertorAction.GetMoneySvrGarbage(core));
                }
                finally
                {
                    File.Delete(file);
                    // Product rows are deleted before ProductBase and ISObject because they refer
                    // to both. LIKE 'CONV-%' removes the old external IDs and the converted ones.
                    core.DBEngineMod.ExecuteNonQuery(CommandType.Text, "DELETE FROM Product WHERE intIDISObject IN (SELECT intIDISObject FROM ISObject WHERE strExternalID LIKE 'CONV-%');"
                        + " DELETE FROM ProductBase WHERE strCatalogueNumber LIKE 'CONV-%'; DELETE FROM ISObject WHERE strExternalID LIKE 'CONV-%';"
                        + " DELETE FROM SVR_Garbage WHERE strKey = 'MONEYCONNECTORCONVERTOR_AG-TEST'");
                }
            }
        }

        static void AssertValid(ValidResult result)
        {
            // The ValidResult enumerates its messages, which become the failure text, one per
            // line.
            Assert.True(result.IsValid, string.Join("\n", result));
        }

        /// <summary>
        /// Exports the shop's made-up currencies XQA and XQB, then again with XQA's symbol changed:
        /// the accounting side (held: the symbols it holds for a code) has each once, as the shop
        /// has it.
        /// </summary>
        static void ExportTwice(ConnectorStand stand, DataConnectorManager manager, Func<string, string[]> held)
        {
            stand.AddShopCurrency("XQA", "¤A");
            stand.AddShopCurrency("XQB", "¤B");
            stand.Export(manager);
            Assert.Equal(new[] { "¤A" }, held("XQA"));
            using (var db = StandIn.Open())
                db.ExecuteNonQuery(CommandType.Text, "UPDATE Currency SET strSymbol = '¤a' WHERE strCode = 'XQA'");
            stand.Export(manager);
            Assert.Equal(new[] { "¤a" }, held("XQA"));
            // XQB was not changed, yet after the second export it must still appear exactly once.
            Assert.Equal(new[] { "¤B" }, held("XQB"));
        }

        /// <summary>
        /// Imports the accounting side's currencies XQC and XQD: the shop has them.
        /// </summary>
        static void ImportBack(ConnectorStand stand, DataConnectorManager manager)
        {
            stand.Import(manager);
            Assert.Equal(new[] { "¤C" }, stand.ShopCurrencySymbols("XQC"));
            Assert.Equal(new[] { "¤D" }, stand.ShopCurrencySymbols("XQD"));
        }

        /// <summary>
        /// The values of the nodes of the exported file currencies.xml of the folder.
        /// </summary>
        static string[] Exported(string folder, string xpath)
        {
            XmlDocument document = new XmlDocument();
            document.Load(Path.Combine(folder, "currencies.xml"));
            // InnerText of an attribute node is its value, so @symbol queries give the symbols. No
            // match gives an empty array, and a missing currencies.xml makes Load throw.
            return document.SelectNodes(xpath).Cast<XmlNode>().Select(n => n.InnerText).ToArray();
        }

        /// <summary>
        /// Money S4/S5's database: its stand-in (stubs/MoneyDatabase) made anew on the tests'
        /// database; the connection's parts.
        /// </summary>
        static DbConnectionStringBuilder MoneyDatabase()
        {
            // The script is read from AccountingConnectors under the test output folder and runs
            // on every call, so each database-backed test starts from its tables as the script
            // leaves them.
            using (var db = StandIn.Open())
                db.ExecuteNonQuery(CommandType.Text, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AccountingConnectors", "MoneyDatabase.sql")));
            // The builder splits StandIn.ConnectionString into keyword parts, which the tests copy
            // into the manager's SQL settings.
            return new DbConnectionStringBuilder { ConnectionString = StandIn.ConnectionString };
        }

        static void AddMoneyCurrencies(string eShop)
        {
            using (var db = StandIn.Open())
                db.ExecuteNonQuery(CommandType.Text, "INSERT INTO CSW_EObchod_Mena (EShop_ID, Kod, Symbol) VALUES (@eShop, 'XQC', '¤C'), (@eShop, 'XQD', '¤D')",
                    new SqlParameter("@eShop", eShop));
        }

        static string[] MoneyCurrencySymbols(string eShop, string code)
        {
            // Symbols gathers the Symbol column of every matching row, so a duplicated currency
            // would give two elements and fail the single-element asserts.
            using (var db = StandIn.Open())
                return ConnectorStand.Symbols(db.ExecuteReader(CommandType.Text, "SELECT Symbol FROM CSW_EObchod_Mena WHERE EShop_ID = @eShop AND Kod = @code",
                    new SqlParameter("@eShop", eShop), new SqlParameter("@code", code)));
        }
    }
}
