using System.IO;
using System.Windows.Forms;
using System.Xml;
using Quaretix.InShop.DataExchange;
using Quaretix.InShop.DataTransfer;
using Quaretix.InShop.Tests.Database;
using Quaretix.InShop.Tests.ShopServer;
using Xunit;

namespace Quaretix.InShop.Tests.DataExchange
{
    /// <summary>
    /// The exchange's jobs that run without the shop's server, against the stand-in database.
    /// </summary>
    [Collection("Exchange")]
    public class LocalExchangeTests
    {
        [Fact]
        public void OnlyExportFromDB_WritesTheLanguagesToXmlAndTransformsThem()
        {
            using (ExchangeStand stand = new ExchangeStand())
            {
                stand.WriteExchangeConfig("EXPORT", "<EXPORT><LANGUAGE ISObjectType=\"LANGUAGE\" ExchangeMode=\"ALL\"><Name /><Code /></LANGUAGE></EXPORT>");
                MainExchanger exchanger = stand.Exchanger(EnumExchangeMethod.ONLYEXPORT);
                exchanger.UserData.ExportType = "EXPORT";
                exchanger.UserData.ProtocolPath = Path.Combine(stand.Dir, "protocol.xml");
                exchanger.UserData.DestDir = Path.Combine(stand.Dir, "export");
                File.WriteAllText(Path.Combine(stand.Dir, "names.xslt"), "<xsl:stylesheet version='1.0' xmlns:xsl='http://www.w3.org/1999/XSL/Transform'>"
                    + "<xsl:output method='text'/><xsl:template match='/'><xsl:for-each select='DATA/LANGUAGE'><xsl:value-of select='CODE'/>=<xsl:value-of select='NAME'/>;</xsl:for-each></xsl:template></xsl:stylesheet>");
                exchanger.UserData.XslTransformationTemplatesDir = stand.Dir;
                exchanger.UserData.XslTransformations = new XslTransformationList { new XslTransformationData("names", null, "LANGUAGE.xml", "names.xslt", "names.txt") };

                ResultData result = ExchangeStand.Run(exchanger, e => e.OnlyExportFromDB());

                Assert.True(result.Result == EnumFinishState.SUCCESS, ExchangeStand.Describe(result));
                XmlDocument languages = new XmlDocument();
                languages.Load(Path.Combine(stand.Dir, "export", "LANGUAGE.xml"));
                Assert.Equal("Čeština", languages.SelectSingleNode("/DATA/LANGUAGE/NAME").InnerText);
                Assert.Equal("CS=Čeština;", File.ReadAllText(Path.Combine(stand.Dir, "export", "names.txt")));
            }
        }

        [Fact]
        public void OnlyImportToDB_ReadsALanguageFromXmlIntoTheDatabase()
        {
            using (ExchangeStand stand = new ExchangeStand())
            {
                stand.WriteExchangeConfig("IMPORT", "<IMPORT><LANGUAGE ISObjectType=\"LANGUAGE\" XmlFile=\"LANGUAGE.xml\"><Name /><Code /></LANGUAGE></IMPORT>");
                string inDir = Path.Combine(stand.Dir, "in");
                Directory.CreateDirectory(inDir);
                File.WriteAllText(Path.Combine(inDir, "LANGUAGE.xml"), "<DATA Mode=\"all\"><LANGUAGE UniqueID=\"T1\"><NAME>Testovací</NAME></LANGUAGE></DATA>");
                MainExchanger exchanger = stand.Exchanger(EnumExchangeMethod.ONLYIMPORT);
                exchanger.UserData.ExportType = "IMPORT";
                exchanger.UserData.ProtocolPath = Path.Combine(stand.Dir, "protocol.xml");

                ResultData result = ExchangeStand.Run(exchanger, e => e.OnlyImportToDB(inDir));

                Assert.True(result.Result == EnumFinishState.SUCCESS, ExchangeStand.Describe(result));
                using (var db = StandIn.Open())
                {
                    try
                    {
                        Assert.Equal("Testovací", db.ExecuteScalar(System.Data.CommandType.Text,
                            "SELECT l.strName FROM Language l JOIN ISObject o ON o.intIDISObject = l.intIDISObject WHERE o.strExternalID = 'T1'"));
                    }
                    finally
                    {
                        db.ExecuteNonQuery(System.Data.CommandType.Text, "DELETE FROM Language WHERE intIDISObject IN (SELECT intIDISObject FROM ISObject WHERE strExternalID = 'T1'); DELETE FROM ISObject WHERE strExternalID = 'T1'");
                    }
                }
            }
        }

        /// <summary>
        /// A data file of the import type updatedisabled adds its new records and leaves the existing ones as they are.
        /// </summary>
        [Fact]
        public void OnlyImportToDB_WithUpdatesDisabledAddsNewLanguagesAndKeepsTheExistingOnes()
        {
            using (ExchangeStand stand = new ExchangeStand())
            using (var db = StandIn.Open())
            {
                stand.WriteExchangeConfig("IMPORT", "<IMPORT><DATA MoreCollectionsInOneFile=\"true\" XmlFile=\"DATA.xml\"><LANGUAGE ISObjectType=\"LANGUAGE\"><Name /></LANGUAGE></DATA></IMPORT>");
                string inDir = Path.Combine(stand.Dir, "in");
                Directory.CreateDirectory(inDir);
                File.WriteAllText(Path.Combine(inDir, "DATA.xml"), "<DATA Mode=\"changes\" ImportType=\"updatedisabled\"><LANGUAGE>"
                    + "<LANGUAGE UniqueID=\"U1\"><NAME>Změněný</NAME></LANGUAGE><LANGUAGE UniqueID=\"U2\"><NAME>Druhý</NAME></LANGUAGE></LANGUAGE></DATA>");
                db.ExecuteNonQuery(System.Data.CommandType.Text, "INSERT INTO ISObject (intIDISObjectType, strExternalID, intIDNest, datChangedOn) VALUES (11, 'U1', 1, now());"
                    + " INSERT INTO Language (strName, intIDCurrency, bitIsDefault, intIDISObject) SELECT 'První', 1, false, intIDISObject FROM ISObject WHERE strExternalID = 'U1'");
                MainExchanger exchanger = stand.Exchanger(EnumExchangeMethod.ONLYIMPORT);
                exchanger.UserData.ExportType = "IMPORT";
                exchanger.UserData.ProtocolPath = Path.Combine(stand.Dir, "protocol.xml");
                try
                {
                    ResultData result = ExchangeStand.Run(exchanger, e => e.OnlyImportToDB(inDir));

                    Assert.True(result.Result == EnumFinishState.SUCCESS, ExchangeStand.Describe(result));
                    Assert.Equal("První|Druhý", db.ExecuteScalar(System.Data.CommandType.Text,
                        "SELECT string_agg(l.strName, '|' ORDER BY o.strExternalID) FROM Language l JOIN ISObject o ON o.intIDISObject = l.intIDISObject WHERE o.strExternalID IN ('U1', 'U2')"));
                }
                finally
                {
                    db.ExecuteNonQuery(System.Data.CommandType.Text, "DELETE FROM Language WHERE intIDISObject IN (SELECT intIDISObject FROM ISObject WHERE strExternalID IN ('U1', 'U2'));"
                        + " DELETE FROM ISObject WHERE strExternalID IN ('U1', 'U2')");
                }
            }
        }

        [Fact]
        public void FillDemoData_ImportsTheDemoDataOfTheMachine()
        {
            string demo = Path.Combine(Application.CommonAppDataPath, "demodata");
            Directory.CreateDirectory(Path.Combine(demo, "FILES"));
            File.WriteAllText(Path.Combine(demo, "activeimport.xml"), "<IMPORT><LANGUAGE ISObjectType=\"LANGUAGE\" XmlFile=\"LANGUAGE.xml\"><Name /></LANGUAGE></IMPORT>");
            File.WriteAllText(Path.Combine(demo, "LANGUAGE.xml"), "<DATA Mode=\"all\"><LANGUAGE UniqueID=\"D1\"><NAME>Ukázkový</NAME></LANGUAGE></DATA>");
            File.WriteAllText(Path.Combine(demo, "FILES", "fileinfos.xml"), "<FILEINFOS />");
            using (ExchangeStand stand = new ExchangeStand())
            using (var db = StandIn.Open())
            {
                MainExchanger exchanger = stand.Exchanger(EnumExchangeMethod.ONLYIMPORT);
                exchanger.UserData.ProtocolPath = Path.Combine(stand.Dir, "protocol.xml");
                try
                {
                    ResultData result = ExchangeStand.Run(exchanger, e => e.FillDemoData());

                    Assert.True(result.Result == EnumFinishState.SUCCESS, ExchangeStand.Describe(result));
                    Assert.Equal("Ukázkový", db.ExecuteScalar(System.Data.CommandType.Text,
                        "SELECT l.strName FROM Language l JOIN ISObject o ON o.intIDISObject = l.intIDISObject WHERE o.strExternalID = 'D1'"));
                }
                finally
                {
                    db.ExecuteNonQuery(System.Data.CommandType.Text, "DELETE FROM Language WHERE intIDISObject IN (SELECT intIDISObject FROM ISObject WHERE strExternalID = 'D1'); DELETE FROM ISObject WHERE strExternalID = 'D1'");
                    Directory.Delete(demo, true);
                }
            }
        }

        /// <summary>
        /// The checkers of the program's configuration (the Designer's App.config, which the tests
        /// run under): the Money stamps the shop (the server stand-in) keeps and the client lacks.
        /// </summary>
        [Fact]
        public void DataConsistencyCheck_RunsTheConfiguredCheckersAndReportsWhatTheyFound()
        {
            using (ExchangeStand stand = new ExchangeStand())
            using (var shop = ShopServerStand.OpenShop())
            {
                ShopServerStand.Connect(stand);
                MainExchanger exchanger = stand.Exchanger(EnumExchangeMethod.ONLYIMPORT);
                exchanger.UserData.ProtocolPath = Path.Combine(stand.Dir, "protocol.xml");
                shop.ExecuteNonQuery(System.Data.CommandType.Text, "INSERT INTO SVR_Garbage (strKey, strValue) VALUES ('MONEYCONNECTORCONVERTOR_T1', '2026-01-01')");
                try
                {
                    ResultData result = ShopServerStand.Run(exchanger, e => e.DataConsistencyCheck(false));

                    Assert.True(result.Result == EnumFinishState.ABORT, ExchangeStand.Describe(result));
                    Assert.Contains("MoneyStamps : Je nutno stáhnout zákazníky a katalog", ExchangeStand.Describe(result) + File.ReadAllText(exchanger.UserData.ProtocolPath));
                }
                finally
                {
                    shop.ExecuteNonQuery(System.Data.CommandType.Text, "DELETE FROM SVR_Garbage WHERE strKey = 'MONEYCONNECTORCONVERTOR_T1'");
                }
            }
        }

        [Fact]
        public void OnlyImportToDB_ReadsALanguageFromCsvThroughItsSchema()
        {
            using (ExchangeStand stand = new ExchangeStand())
            using (var db = StandIn.Open())
            {
                string inDir = Path.Combine(stand.Dir, "in");
                Directory.CreateDirectory(inDir);
                File.WriteAllText(Path.Combine(inDir, "jazyky.csv"), "Kod;Nazev;Odkaz\r\nC1;\"Z CSV; druhý\";\r\nC2;Třetí;\r\n");
                MainExchanger exchanger = stand.Exchanger(EnumExchangeMethod.ONLYIMPORT);
                exchanger.UserData.ProtocolPath = Path.Combine(stand.Dir, "protocol.xml");
                exchanger.UserData.ExportFileType = 1;
                exchanger.UserData.ExchangeMode = EnumExchangeMode.All;
                exchanger.UserData.TxtExportAttribs = new TxtExportAttrs { ColumnSeparator = ";", IdiomSeparator = "\"", ColumnLabelsEnabled = true };
                exchanger.UserData.ImportCSVSchema = new XmlDocument();
                exchanger.UserData.ImportCSVSchema.LoadXml("<IMPORT><LANGUAGE ImportFile=\"jazyky.csv\" ImportField=\"Kod\" XmlFile=\"jazyky.xml\"><Name ImportField=\"Nazev\" />"
                    + "<OtherUrlReferences><URLAddress ImportField=\"Odkaz\" SkipEmpty=\"true\" /></OtherUrlReferences></LANGUAGE></IMPORT>");
                try
                {
                    ResultData result = ExchangeStand.Run(exchanger, e => e.OnlyImportToDB(inDir));

                    Assert.True(result.Result == EnumFinishState.SUCCESS, ExchangeStand.Describe(result));
                    // a collection item (of the default maximum count one) whose field is skipped when empty is left out
                    XmlDocument written = new XmlDocument();
                    written.Load(Path.Combine(inDir, "jazyky.xml"));
                    Assert.Equal(0, written.SelectNodes("/DATA/LANGUAGE/OtherUrlReferences/*").Count);
                    Assert.Equal("Z CSV; druhý|Třetí", db.ExecuteScalar(System.Data.CommandType.Text,
                        "SELECT string_agg(l.strName, '|' ORDER BY o.strExternalID) FROM Language l JOIN ISObject o ON o.intIDISObject = l.intIDISObject WHERE o.strExternalID IN ('C1', 'C2')"));
                }
                finally
                {
                    db.ExecuteNonQuery(System.Data.CommandType.Text, "DELETE FROM Language WHERE intIDISObject IN (SELECT intIDISObject FROM ISObject WHERE strExternalID IN ('C1', 'C2'));"
                        + " DELETE FROM ISObject WHERE strExternalID IN ('C1', 'C2')");
                }
            }
        }

        /// <summary>
        /// The wait for the pictures' downloads of an accounting system's import: when every download
        /// failed, the action ends as an error (a part failed is the milder warning).
        /// </summary>
        [Fact]
        public void ImportDownloadFilesWaiting_WhenEveryDownloadFailedEndsWithAnError()
        {
            using (ExchangeStand stand = new ExchangeStand())
            {
                UserData data = new UserData(new ConfigTable()) { DataConnector = new PicturesConnector() };
                data.DataConnector.FileDownloader.Download(Path.Combine(stand.Dir, "missing.jpg"), Path.Combine(stand.Dir, "files", "missing.jpg"));
                ImportDownloadFilesWaiting action = new ImportDownloadFilesWaiting(data, null, null);
                action.Protocol = new ProtocolWriter(Path.Combine(stand.Dir, "protocol.xml"), "1");

                action.RunAction();
                action.Protocol.Close();

                Assert.Equal(EnumFinishState.ABORT, action.FinishState);
            }
        }

        private class PicturesConnector : Quaretix.InShop.DataConnectors.DataConnector
        {
            public PicturesConnector() : base((Quaretix.InShop.DataConnectors.Configurations.Configuration)null, null, null) { }

            protected override Quaretix.InShop.DataConnectors.DataProvider GetDataProvider()
            {
                return null;
            }
        }

        [Fact]
        public void OnlyExportFromDB_ConvertsTheExportToCsv()
        {
            using (ExchangeStand stand = new ExchangeStand())
            {
                stand.WriteExchangeConfig("EXPORT", "<EXPORT><LANGUAGE ISObjectType=\"LANGUAGE\" ExchangeMode=\"ALL\"><Name /></LANGUAGE></EXPORT>");
                MainExchanger exchanger = stand.Exchanger(EnumExchangeMethod.ONLYEXPORT);
                exchanger.UserData.ExportType = "EXPORT";
                exchanger.UserData.ProtocolPath = Path.Combine(stand.Dir, "protocol.xml");
                exchanger.UserData.DestDir = Path.Combine(stand.Dir, "export");
                Directory.CreateDirectory(exchanger.UserData.DestDir);
                exchanger.UserData.ExportFileType = 1;
                exchanger.UserData.TxtExportAttribs = new TxtExportAttrs { ColumnSeparator = ";", IdiomSeparator = "\"", ColumnLabelsEnabled = true };

                // the exchange client's templates beside the program, here the test host (the build puts them beside
                // the program's own folder)
                string templates = Path.Combine(InshopInstaller.GetRoot(), "ExchangeClient");
                bool installed = !Directory.Exists(templates);
                if (installed)
                {
                    Directory.CreateDirectory(templates);
                    foreach (string file in Directory.GetFiles(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "..", "ExchangeClient")))
                        File.Copy(file, Path.Combine(templates, Path.GetFileName(file)));
                }
                try
                {
                    ResultData result = ExchangeStand.Run(exchanger, e => e.OnlyExportFromDB());

                    Assert.True(result.Result == EnumFinishState.SUCCESS, ExchangeStand.Describe(result));
                    Assert.Equal("\"UniqueID\";\"NAME\"" + System.Environment.NewLine + "\"CS\";\"Čeština\"" + System.Environment.NewLine, File.ReadAllText(Path.Combine(stand.Dir, "export", "LANGUAGE.csv")));
                }
                finally
                {
                    if (installed)
                        Directory.Delete(templates, true);
                }
            }
        }
    }
}
