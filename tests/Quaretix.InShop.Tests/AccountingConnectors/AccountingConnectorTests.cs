using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.IO;
using System.Xml;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.Configurations.Designer;
using Quaretix.InShop.DataExchange;
using Quaretix.InShop.DataExchange.DataConnectors.ExternalShop;
using Quaretix.InShop.DataExchange.DataConnectors.Money;
using Quaretix.InShop.DataExchange.DataConnectors.MoneyS5;
using Quaretix.InShop.DataExchange.DataConnectors.MoneySx;
using Quaretix.InShop.DataExchange.DataConnectors.Pohoda;
using Quaretix.InShop.DataExchange.DataConnectors.UniversalXML;
using Quaretix.InShop.ExternalShopConnectors;
using Quaretix.InShop.MoneyConnectors;
using Quaretix.InShop.MoneyS5Connectors;
using Quaretix.InShop.MoneySxConnectors;
using Quaretix.InShop.PohodaConnectors;
using Quaretix.InShop.Tests.Database;
using Quaretix.InShop.Tests.DataExchange;
using Quaretix.InShop.UniversalXMLConnectors;
using Xunit;

namespace Quaretix.InShop.Tests.AccountingConnectors
{
    /// <summary>
    /// Each accounting connector as the Designer's module and the exchange run it: its manager
    /// deploys it and generates its configuration from the settings (an empty required setting is
    /// reported), then the exchange exports the shop's currencies to the connector's format
    /// (ExportFromInShopToES) and imports a currency of the accounting program's data
    /// (ImportFromESToInShop).
    /// </summary>
    [Collection("Exchange")]
    public class AccountingConnectorTests
    {
        const string ExportConfig = "<EXPORT><CURRENCY ISObjectType=\"CURRENCY\" ExchangeMode=\"ALL\"><Code /><Symbol /></CURRENCY></EXPORT>";
        const string ImportConfig = "<IMPORT><CURRENCY ISObjectType=\"CURRENCY\" XmlFile=\"CURRENCY.xml\"><Code /><Symbol /></CURRENCY></IMPORT>";

        [Fact]
        public void Money_ExportsCurrenciesToMoneyXmlAndImportsMoneysCurrency()
        {
            using (ConnectorStand stand = new ConnectorStand())
            {
                MoneyConnectorManager manager = new MoneyConnectorManager(stand.Infrastructure, stand.Subdir);
                manager.Settings.MoneyAppPath = stand.Write("Money/Money.exe", "");
                manager.Settings.MoneyYear = "2024";
                manager.Settings.AccountingYearFrom = new DateTime(2024, 1, 1);
                manager.Settings.AccountingYearTo = new DateTime(2024, 12, 31);
                manager.Settings.StylesheetLocation = manager.Setuper.ExportLocations.StylesheetLocation;
                manager.Settings.SourceDataLocation = Path.GetDirectoryName(stand.Write("Money/out/Meny.xml",
                    "<MoneyData><SeznamMen><Mena><Kod>EUR</Kod><Symbol>€</Symbol></Mena></SeznamMen></MoneyData>"));
                manager.Settings.TargetDataLocation = Path.Combine(stand.Exchange.Dir, "Money", "in");

                Assert.Contains("Není vybrána agenda Money.", manager.GenerateConfig());
                manager.Settings.MoneyAgend = "AG1";
                AssertValid(manager.GenerateConfig());
                Assert.True(manager.IsConnected());

                XmlDocument money = Export(stand, new MoneyConnector(Load(manager.Setuper), null, manager.getDataStore()), "Meny.xml");
                Assert.Equal("Kč", money.SelectSingleNode("/MoneyData/SeznamMen/Mena[Kod='CZK']/Symbol").InnerText);
                Import(stand, new MoneyConnector(Load(manager.Setuper), null, manager.getDataStore()), "EUR", "€");
            }
        }

        [Fact]
        public void MoneySx_WritesCurrenciesToMoneysDatabaseAndReadsItsCurrency()
        {
            using (ConnectorStand stand = new ConnectorStand())
            {
                string eShop = Guid.NewGuid().ToString();
                MoneySxConnectorManager manager = new MoneySxConnectorManager(stand.Infrastructure, stand.Subdir);
                DbConnectionStringBuilder database = MoneyDatabase(eShop, "USD", "$");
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

                Assert.Contains("Není nastaveno jméno DB k Money S4/S5.", manager.GenerateConfig());
                manager.Settings.SQLDB = (string)database["Database"];
                AssertValid(manager.GenerateConfig());
                Assert.True(manager.IsConnected());

                Export(stand, new MoneySxConnector(Load(manager.Setuper), null, manager.getDataStore()), null);
                Assert.Equal("Kč", MoneyCurrencySymbol(eShop, "CZK"));
                Import(stand, new MoneySxConnector(Load(manager.Setuper), null, manager.getDataStore()), "USD", "$");
            }
        }

        [Fact]
        public void MoneyS5_WritesCurrenciesToMoneysDatabaseAndReadsItsCurrency()
        {
            using (ConnectorStand stand = new ConnectorStand())
            {
                string eShop = Guid.NewGuid().ToString();
                MoneyS5ConnectorManager manager = new MoneyS5ConnectorManager(stand.Infrastructure, stand.Subdir);
                DbConnectionStringBuilder database = MoneyDatabase(eShop, "GBP", "£");
                manager.Settings.SQLServerName = (string)database["Host"];
                manager.Settings.SQLAuthorization = true;
                manager.Settings.SQLID = (string)database["Username"];
                manager.Settings.SQLPassword = (string)database["Password"];
                manager.Settings.SQLDB = (string)database["Database"];

                Assert.Contains("Není nastaven eShop pro datovou výměnu v DB Money S5.", manager.GenerateConfig());
                Assert.False(manager.IsConnected());
                manager.Settings.eShopGUID = eShop;
                AssertValid(manager.GenerateConfig());
                Assert.True(manager.IsConnected());

                Export(stand, new MoneyS5Connector(Load(manager.Setuper), null, manager.getDataStore()), null);
                Assert.Equal("Kč", MoneyCurrencySymbol(eShop, "CZK"));
                Import(stand, new MoneyS5Connector(Load(manager.Setuper), null, manager.getDataStore()), "GBP", "£");
            }
        }

        [Fact]
        public void Pohoda_ExportsCurrenciesToADataPackAndImportsPohodasCurrency()
        {
            using (ConnectorStand stand = new ConnectorStand())
            {
                PohodaConnectorManager manager = new PohodaConnectorManager(stand.Infrastructure, stand.Subdir);
                manager.Settings.DataFile = stand.Write("Pohoda/Data.mdb", "");

                Assert.Contains("Program Pohoda nebyl nalezen: ", manager.GenerateConfig());
                manager.Settings.AppPath = stand.Write("Pohoda/Pohoda.exe", "");
                AssertValid(manager.GenerateConfig());
                Assert.True(manager.IsConnected());

                XmlDocument pohoda = Export(stand, new PohodaConnector(Load(manager.Setuper), null, manager.getDataStore()), "currencies.xml");
                Assert.Equal("Kč", pohoda.SelectSingleNode("/dataPack/dataPackItem[@id='CZK']/currency/symbol").InnerText);
                File.WriteAllText(Path.Combine(manager.Setuper.ImportLocations.SourceDataLocation, "currencies.xml"),
                    "<dataPack><dataPackItem><currency><code>PLN</code><symbol>zł</symbol></currency></dataPackItem></dataPack>");
                Import(stand, new PohodaConnector(Load(manager.Setuper), null, manager.getDataStore()), "PLN", "zł");
            }
        }

        [Fact]
        public void UniversalXML_ExportsCurrenciesToXmlAndImportsTheFilesCurrency()
        {
            using (ConnectorStand stand = new ConnectorStand())
            {
                UniversalXMLConnectorManager manager = new UniversalXMLConnectorManager(stand.Infrastructure, stand.Subdir);
                string stylesheets = manager.Settings.StylesheetLocation;

                manager.Settings.StylesheetLocation = string.Empty;
                Assert.Contains("Adresář šablon kanálu import neexistuje: ", manager.GenerateConfig());
                manager.Settings.StylesheetLocation = stylesheets;
                AssertValid(manager.GenerateConfig());
                Assert.True(manager.IsConnected());

                XmlDocument data = Export(stand, new UniversalXMLConnector(Load(manager.Setuper), null, manager.getDataStore()), "currencies.xml");
                Assert.Equal("Kč", data.SelectSingleNode("/data/currency[@code='CZK']/@symbol").Value);
                File.WriteAllText(Path.Combine(manager.Setuper.ImportLocations.SourceDataLocation, "currencies.xml"),
                    "<data><currency code=\"HUF\" symbol=\"Ft\" /></data>");
                Import(stand, new UniversalXMLConnector(Load(manager.Setuper), null, manager.getDataStore()), "HUF", "Ft");
            }
        }

        [Fact]
        public void ExternalShop_ExportsCurrenciesToItsXmlAndImportsTheShopsCurrency()
        {
            using (ConnectorStand stand = new ConnectorStand())
            {
                ExternalShopConnectorManager manager = new ExternalShopConnectorManager(stand.Infrastructure, new ExternalShopConnectorManagerSettings(), "Default", stand.Subdir);

                File.Delete(Path.Combine(manager.Setuper.ImportLocations.StylesheetLocation, "ImportCurrencies.xslt"));
                Assert.Contains("Šablona ImportCurrencies.xslt entity Currencies neexistuje.", manager.GenerateConfig());
                manager = new ExternalShopConnectorManager(stand.Infrastructure, new ExternalShopConnectorManagerSettings(), "Default", stand.Subdir);
                AssertValid(manager.GenerateConfig());
                Assert.True(manager.IsConnected());

                XmlDocument data = Export(stand, new ExternalShopConnector(Load(manager.Setuper), null, manager.getDataStore()), "currencies.xml");
                Assert.Equal("Kč", data.SelectSingleNode("/data/currency[@code='CZK']/@symbol").Value);
                File.WriteAllText(Path.Combine(manager.Setuper.ImportLocations.SourceDataLocation, "currencies.xml"),
                    "<data><currency code=\"CHF\" symbol=\"Fr.\" /></data>");
                Import(stand, new ExternalShopConnector(Load(manager.Setuper), null, manager.getDataStore()), "CHF", "Fr.");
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
                manager.Settings.Save();

                Assert.Equal("ucetni", stand.Infrastructure.SQLConfig.ReadString(PohodaConnectorManagerSettings.SettingsGroupName, "Uset"));
                Assert.Equal("A@B;C@D", stand.Infrastructure.SQLConfig.ReadString(PohodaConnectorManagerSettings.SettingsGroupName, "MoneyPriceListMapping"));
                stand.Infrastructure.SQLConfig.LoadConfig();
                PohodaConnectorManager again = new PohodaConnectorManager(stand.Infrastructure, stand.Subdir);
                Assert.Equal("L1", again.Settings.Level);
                Assert.Equal(new[] { "A@B", "C@D" }, again.Settings.PriceListMapping);
                Assert.False(again.Settings.OrderFullConnection);
            }
        }

        [Fact]
        public void MoneyConvertor_PairsTheAgendasIdentifiersAndMarksTheAgendaConverted()
        {
            // ConvertData commits its own transaction: the made-up rows are removed afterwards
            Quaretix.InShop.BusinessLayer.BusinessCore core = Quaretix.InShop.Designer.Program.Login(StandIn.Settings);
            string file = Path.Combine(Path.GetTempPath(), "inshop-convert-" + Guid.NewGuid().ToString("N") + ".xml");
            using (core.DBEngineMod)
            {
                try
                {
                    core.DBEngineMod.ExecuteNonQuery(CommandType.Text, "WITH o AS (INSERT INTO ISObject (intIDISObjectType, strExternalID, intIDNest) VALUES"
                        + " (4, 'CONV-OLD-1', 1), (4, 'CONV-OLD-2', 1) RETURNING intIDISObject, strExternalID), b AS (INSERT INTO ProductBase (strCatalogueNumber)"
                        + " VALUES ('CONV-1'), ('CONV-2') RETURNING intIDProductBase, strCatalogueNumber) INSERT INTO Product (intIDProductBase, intIDISObject)"
                        + " SELECT intIDProductBase, intIDISObject FROM o JOIN b ON right(strExternalID, 1) = right(strCatalogueNumber, 1)");
                    File.WriteAllText(file, "<data><record type=\"catalogue\" key=\"CONV-OLD-1\" key2=\"\" uid=\"CONV-NEW-1\" />"
                        + "<record type=\"catalogue\" key=\"MONEY-9\" key2=\"CONV-2\" uid=\"CONV-NEW-2\" /></data>");
                    Assert.True(MoneyConnectorConvertorAction.IsConvertRequire("AG-TEST", core));

                    MoneyConnectorConvertorAction.ConvertData(file, "AG-TEST", core);
                    MoneyConnectorConvertorAction.MarkAgendaAsConvert("AG-TEST", core);

                    Assert.Equal("CONV-NEW-1,CONV-NEW-2", core.DBEngineMod.ExecuteScalar(CommandType.Text,
                        "SELECT string_agg(strExternalID, ',' ORDER BY strExternalID) FROM ISObject WHERE strExternalID LIKE 'CONV-%'"));
                    Assert.False(MoneyConnectorConvertorAction.IsConvertRequire("AG-TEST", core));
                    Assert.Equal(new[] { "MONEYCONNECTORCONVERTOR_AG-TEST" }, MoneyConnectorConvertorAction.GetMoneySvrGarbage(core));
                }
                finally
                {
                    File.Delete(file);
                    core.DBEngineMod.ExecuteNonQuery(CommandType.Text, "DELETE FROM Product WHERE intIDISObject IN (SELECT intIDISObject FROM ISObject WHERE strExternalID LIKE 'CONV-%');"
                        + " DELETE FROM ProductBase WHERE strCatalogueNumber LIKE 'CONV-%'; DELETE FROM ISObject WHERE strExternalID LIKE 'CONV-%';"
                        + " DELETE FROM SVR_Garbage WHERE strKey = 'MONEYCONNECTORCONVERTOR_AG-TEST'");
                }
            }
        }

        static void AssertValid(ValidResult result)
        {
            Assert.True(result.IsValid, string.Join("\n", result));
        }

        static Configuration Load(BaseSetuper setuper)
        {
            return ConfigurationManager.Load(setuper.ConfigurationPath);
        }

        /// <summary>
        /// Exports the shop's currencies through the connector; the file of the connector's export
        /// target data location (if a file is named).
        /// </summary>
        static XmlDocument Export(ConnectorStand stand, DataConnector connector, string file)
        {
            ResultData result = stand.Run("EXPORT", ExportConfig, connector, e => e.ExportFromInShopToES());
            Assert.True(result.Result == EnumFinishState.SUCCESS, ExchangeStand.Describe(result));
            if (file == null) return null;
            XmlDocument document = new XmlDocument();
            document.Load(Path.Combine(connector.Configuration.Channels.Export.Locations.TargetDataLocation, file));
            return document;
        }

        /// <summary>
        /// Imports through the connector; the currency is then in the database (written by the
        /// exchange's own session), and is removed.
        /// </summary>
        static void Import(ConnectorStand stand, DataConnector connector, string code, string symbol)
        {
            ResultData result = stand.Run("IMPORT", ImportConfig, connector, e => e.ImportFromESToInShop(connector.Configuration.Channels.Import.Locations.TargetDataLocation));
            using (var db = StandIn.Open())
            {
                try
                {
                    Assert.True(result.Result == EnumFinishState.SUCCESS, ExchangeStand.Describe(result));
                    Assert.Equal(symbol, db.ExecuteScalar(CommandType.Text, "SELECT strSymbol FROM Currency WHERE strCode = @code", new SqlParameter("@code", code)));
                }
                finally
                {
                    db.ExecuteNonQuery(CommandType.Text, "DELETE FROM Currency WHERE strCode = @code; DELETE FROM ISObject WHERE strExternalID = @code AND intIDISObjectType = 14; DELETE FROM SVR_Garbage WHERE strKey LIKE 'ES_EXPORT_%'",
                        new SqlParameter("@code", code));
                }
            }
        }

        /// <summary>
        /// Money S4/S5's database: its stand-in (stubs/MoneyDatabase) made anew on the tests'
        /// database, with a currency of the e-shop; the connection's parts.
        /// </summary>
        static DbConnectionStringBuilder MoneyDatabase(string eShop, string code, string symbol)
        {
            using (var db = StandIn.Open())
            {
                db.ExecuteNonQuery(CommandType.Text, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AccountingConnectors", "MoneyDatabase.sql")));
                db.ExecuteNonQuery(CommandType.Text, "INSERT INTO CSW_EObchod_Mena (EShop_ID, Kod, Symbol) VALUES (@eShop, @code, @symbol)",
                    new SqlParameter("@eShop", eShop), new SqlParameter("@code", code), new SqlParameter("@symbol", symbol));
            }
            return new DbConnectionStringBuilder { ConnectionString = StandIn.ConnectionString };
        }

        static object MoneyCurrencySymbol(string eShop, string code)
        {
            using (var db = StandIn.Open())
                return db.ExecuteScalar(CommandType.Text, "SELECT Symbol FROM CSW_EObchod_Mena WHERE EShop_ID = @eShop AND Kod = @code",
                    new SqlParameter("@eShop", eShop), new SqlParameter("@code", code));
        }
    }
}
