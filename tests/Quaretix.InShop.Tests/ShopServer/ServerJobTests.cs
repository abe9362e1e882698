/*
 * Checks the server jobs of MainExchanger. Each test builds an exchanger on an ExchangeStand
 * through Exchanger, which connects to the shop server and writes any exchange config to a file.
 * It then runs one job through ShopServerStand.Run and checks the ResultData and the data that
 * reached the shop or the client. Most tests add a language row with a unique external ID on one
 * side and read it back on the other, which shows the data moved in the expected direction.
 * Languages removes its rows from both databases on Dispose. The Collection attribute keeps these
 * tests from running in parallel with the other tests of the Exchange collection.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.DataExchange;
using Quaretix.InShop.DataTransfer;
using Quaretix.InShop.Tests.Database;
using Quaretix.InShop.Tests.DataExchange;
using Xunit;

namespace Quaretix.InShop.Tests.ShopServer
{
    /// <summary>
    /// The exchange's jobs against the shop's server stand-in, the shop's FTP and the shop's
    /// database (the schema shop), as MainExchanger runs them.
    /// </summary>
    [Collection("Exchange")]
    public partial class ServerJobTests
    {
        /// <summary>
        /// Limits export and import to LANGUAGE objects with their Name, so jobs run with this
        /// config move only the languages the tests add.
        /// </summary>
        const string LanguagesConfig = "<EXCHANGE><LANGUAGE ISObjectType=\"LANGUAGE\"><Name /></LANGUAGE></EXCHANGE>";

        [Fact]
        public void TestConnection_LogsInToTheServer()
        {
            using (ExchangeStand stand = new ExchangeStand())
            {
                // A connection test needs no exchange config, so null is passed.
                MainExchanger exchanger = Exchanger(stand, EnumExchangeMethod.TestConnection, null);

                ResultData result = ShopServerStand.Run(exchanger, e => e.TestConnection());

                Assert.True(result.Result == EnumFinishState.SUCCESS, ExchangeStand.Describe(result));
                // The job's protocol file records the client address that the server saw.
                Assert.Contains("ClientIP=127.0.0.1", File.ReadAllText(exchanger.UserData.ProtocolPath));
            }
        }

        [Fact]
        public void TestConnection_WithAWrongPassword_EndsWithTheServersRefusal()
        {
            using (ExchangeStand stand = new ExchangeStand())
            {
                // The fourth argument replaces the shop account's password, so the server refuses
                // the login and the job aborts with an EWebRequest.
                MainExchanger exchanger = Exchanger(stand, EnumExchangeMethod.TestConnection, null, "wrong");

                ResultData result = ShopServerStand.Run(exchanger, e => e.TestConnection());

                Assert.Equal(EnumFinishState.ABORT, result.Result);
                Assert.IsType<EWebRequest>(result.Error);
            }
        }

        [Fact]
        public void TestFTP_ListsTheShopsFolder()
        {
            using (ExchangeStand stand = new ExchangeStand())
            {
                MainExchanger exchanger = Exchanger(stand, EnumExchangeMethod.TestFTP, null);

                ResultData result = ShopServerStand.Run(exchanger, e => e.TestFTP());

                Assert.True(result.Result == EnumFinishState.SUCCESS, ExchangeStand.Describe(result));
                // The protocol file records the FTP address that was listed.
                Assert.Contains("FTP: ftp://", File.ReadAllText(exchanger.UserData.ProtocolPath));
            }
        }

        // a catalogue's whole upload: exported, packed, uploaded and imported zip by zip
        [Fact]
        public void UploadToServer_ImportsTheCataloguesExportIntoTheShop()
        {
            using (ExchangeStand stand = new ExchangeStand())
            using (Languages languages = new Languages())
            {
                // UP1 starts on the client only; finding it in the shop afterwards shows the
                // catalogue upload was imported.
                languages.Add(languages.Client, "UP1", "Nahraný");
                MainExchanger exchanger = Exchanger(stand, EnumExchangeMethod.UploadToRemote, LanguagesConfig);
                // A full catalogue export, as opposed to changes only.
                exchanger.UserData.ExportType = "CATALOGUE";
                exchanger.UserData.ExchangeMode = EnumExchangeMode.All;

                ResultData result = ShopServerStand.Run(exchanger, e => e.UploadToServer(false));

                Assert.True(result.Result == EnumFinishState.SUCCESS, ExchangeStand.Describe(result));
                Assert.Equal("Nahraný", languages.Name(languages.Shop, "UP1"));
                // The client stamps datServerUpdating on the uploaded object once the upload has
                // gone through.
                Assert.NotEqual(System.DBNull.Value, languages.Client.ExecuteScalar(CommandType.Text, "SELECT datServerUpdating FROM ISObject WHERE strExternalID = 'UP1'"));
            }
        }

        /// <summary>
        /// The client's export includes MANUFACTURER objects that the shop has no type for, so the
        /// shop's import fails. The job aborts with an EWebRequest whose message names the type.
        /// </summary>
        [Fact]
        public void UploadToServer_WhenTheShopCannotImport_EndsWithTheServersError()
        {
            using (ExchangeStand stand = new ExchangeStand())
            using (Languages languages = new Languages())
            {
                // the client knows manufacturers, the shop does not
                languages.Client.ExecuteNonQuery(CommandType.Text, "INSERT INTO ISObjectType (intIDISObjectType, strDescription, strConfigName, strConfigCollection)"
                    + " VALUES (13, 'Manufacturer', 'MANUFACTURER', 'ManufacturerCollection')");
                try
                {
                    MainExchanger exchanger = Exchanger(stand, EnumExchangeMethod.UploadToRemote,
                        "<EXCHANGE><MANUFACTURER ISObjectType=\"MANUFACTURER\" ExchangeMode=\"ALL\"><Name /></MANUFACTURER></EXCHANGE>");

                    ResultData result = ShopServerStand.Run(exchanger, e => e.UploadToServer(false));

                    Assert.Equal(EnumFinishState.ABORT, result.Result);
                    Assert.True(result.Error is EWebRequest, result.Error.ToString());
                    Assert.Contains("MANUFACTURER", result.Error.Message);
                }
                finally
                {
                    // The type row is removed in finally, so a failing assert does not leave it in
                    // the client database for later tests.
                    languages.Client.ExecuteNonQuery(CommandType.Text, "DELETE FROM ISObjectType WHERE intIDISObjectType = 13");
                }
            }
        }

        [Fact]
        public void DownloadFromServer_ImportsTheShopsExport()
        {
            using (ExchangeStand stand = new ExchangeStand())
            using (Languages languages = new Languages())
            {
                // DN1 exists in the shop only, so its arrival on the client shows the download
                // imported the shop's export.
                languages.Add(languages.Shop, "DN1", "Stažený");
                MainExchanger exchanger = Exchanger(stand, EnumExchangeMethod.DownloadFromRemote, LanguagesConfig);

                ResultData result = ShopServerStand.Run(exchanger, e => e.DownloadFromServer(false));

                Assert.True(result.Result == EnumFinishState.SUCCESS, ExchangeStand.Describe(result));
                Assert.Equal("Stažený", languages.Name(languages.Client, "DN1"));
            }
        }

        [Fact]
        public void SynchronisationData_UploadsTheClientsChangesAndDownloadsTheShops()
        {
            using (ExchangeStand stand = new ExchangeStand())
            using (Languages languages = new Languages())
            {
                languages.Add(languages.Client, "SY1", "Z klienta");
                languages.Add(languages.Shop, "SY2", "Z obchodu");
                MainExchanger exchanger = Exchanger(stand, EnumExchangeMethod.DataSynchronisation, LanguagesConfig);

                // One run must carry SY1 from the client to the shop and SY2 from the shop to the
                // client.
                ResultData result = ShopServerStand.Run(exchanger, e => e.SynchronisationData());

                Assert.True(result.Result == EnumFinishState.SUCCESS, ExchangeStand.Describe(result));
                Assert.Equal("Z klienta", languages.Name(languages.Shop, "SY1"));
                Assert.Equal("Z obchodu", languages.Name(languages.Client, "SY2"));
            }
        }

        [Fact]
        public void DownloadOrder_ImportsTheShopsExport()
        {
            using (ExchangeStand stand = new ExchangeStand())
            using (Languages languages = new Languages())
            {
                languages.Add(languages.Shop, "OR1", "Objednaný");
                MainExchanger exchanger = Exchanger(stand, EnumExchangeMethod.DownloadOrder, LanguagesConfig);

                ResultData result = ShopServerStand.Run(exchanger, e => e.DownloadOrder());

                Assert.True(result.Result == EnumFinishState.SUCCESS, ExchangeStand.Describe(result));
                Assert.Equal("Objednaný", languages.Name(languages.Client, "OR1"));
            }
        }

        [Fact]
        public void DownloadPasswordHashes_ImportsTheShopsExport()
        {
            using (ExchangeStand stand = new ExchangeStand())
            using (Languages languages = new Languages())
            {
                languages.Add(languages.Shop, "PW1", "Heslo");
                MainExchanger exchanger = Exchanger(stand, EnumExchangeMethod.DownloadPasswordHashes, LanguagesConfig);

                ResultData result = ShopServerStand.Run(exchanger, e => e.DownloadPasswordHashes());

                Assert.True(result.Result == EnumFinishState.SUCCESS, ExchangeStand.Describe(result));
                Assert.Equal("Heslo", languages.Name(languages.Client, "PW1"));
            }
        }

        [Fact]
        public void DownloadPages_UnpacksTheShopsPagesIntoTheFolder()
        {
            using (ExchangeStand stand = new ExchangeStand())
            {
                MainExchanger exchanger = Exchanger(stand, EnumExchangeMethod.DownloadPageContents, null);
                // The test's own FtpClient is built from the exchanger's UserData and proxy
                // settings, so it writes to the same FTP account the job reads from.
                FtpClient ftp = new FtpClient(exchanger.UserData) { Passive = true, ProxySettings = exchanger.UserData.ConfigTable.ProxySettings };
                string page = Path.Combine(stand.Dir, "index.html"), pages = Path.Combine(stand.Dir, "pages");
                File.WriteAllText(page, "<html>Obchod</html>");
                foreach (string folder in new[] { "layout", "layout/pages" })
                {
                    // A WebException from MakeDirectory, as for a folder that is already there, is
                    // swallowed so the upload still runs.
                    try { ftp.MakeDirectory(folder); } catch (System.Net.WebException) { }
                }
                // layout/pages is the remote folder whose files the job is expected to unpack into
                // the local pages folder.
                ftp.UploadFile(page, "layout/pages/index.html");

                ResultData result = ShopServerStand.Run(exchanger, e => e.DownloadPages(pages));

                Assert.True(result.Result == EnumFinishState.SUCCESS, ExchangeStand.Describe(result));
                Assert.Equal("<html>Obchod</html>", File.ReadAllText(Path.Combine(pages, "index.html")));
            }
        }

        [Fact]
        public void CompleteMailing_HasTheServerCompleteIt()
        {
            using (ExchangeStand stand = new ExchangeStand())
            {
                MainExchanger exchanger = Exchanger(stand, EnumExchangeMethod.CompleteMalling, null);
                // Mailings is the handler's list of recorded requests, so the count taken before
                // the run is the index of the entry this run adds.
                int mailings = Mailings.Count;

                ResultData result = ShopServerStand.Run(exchanger, e => e.CompleteMailing());

                Assert.True(result.Result == EnumFinishState.SUCCESS, ExchangeStand.Describe(result));
                // The recorded request ends with the server call that completes the mailing.
                Assert.EndsWith("CompleteInfoMailSending", Mailings[mailings]);
            }
        }

        [Fact]
        public void SendNewMailing_UploadsItAndHasTheServerSendItToTheGroups()
        {
            using (ExchangeStand stand = new ExchangeStand())
            using (Languages languages = new Languages())
            {
                languages.Add(languages.Client, "ML1", "Zpravodaj");
                MainExchanger exchanger = Exchanger(stand, EnumExchangeMethod.NewMailingToServer, LanguagesConfig);
                // The groups travel with the request and show up comma-joined at the end of the
                // recorded mailing.
                exchanger.UserData.AccountGroups = new List<string> { "VIP", "B2B" };
                int mailings = Mailings.Count;

                ResultData result = ShopServerStand.Run(exchanger, e => e.SendNewMailing());

                Assert.True(result.Result == EnumFinishState.SUCCESS, ExchangeStand.Describe(result));
                Assert.Equal("Zpravodaj", languages.Name(languages.Shop, "ML1"));
                // The mailing's content reached the shop, and the server was asked to send it to
                // both groups.
                Assert.EndsWith("SendPersonalizeInfoMail VIP,B2B", Mailings[mailings]);
            }
        }

        [Fact]
        public void SendMailingConfig_ImportsItIntoTheShop()
        {
            using (ExchangeStand stand = new ExchangeStand())
            using (Languages languages = new Languages())
            {
                languages.Add(languages.Client, "MC1", "Nastavení");
                MainExchanger exchanger = Exchanger(stand, EnumExchangeMethod.SendMailingConfig, LanguagesConfig);

                ResultData result = ShopServerStand.Run(exchanger, e => e.SendMailingConfig());

                Assert.True(result.Result == EnumFinishState.SUCCESS, ExchangeStand.Describe(result));
                Assert.Equal("Nastavení", languages.Name(languages.Shop, "MC1"));
            }
        }

        [Fact]
        public void CancelAsyncOperation_StopsTheDownloadBeforeItsImport()
        {
            using (ExchangeStand stand = new ExchangeStand())
            using (Languages languages = new Languages())
            {
                languages.Add(languages.Shop, "CA1", "Zrušený");
                MainExchanger exchanger = Exchanger(stand, EnumExchangeMethod.DownloadFromRemote, LanguagesConfig);
                // cancelled while the server's export starts, as the user does from the exchange's window
                exchanger.OnInitAction += args => { if (args.UserData is List<MainExchanger.ObjectTable>) exchanger.CancelAsyncOperation(); };

                ResultData result = ShopServerStand.Run(exchanger, e => e.DownloadFromServer(false));

                Assert.Equal(EnumFinishState.CANCELLED, result.Result);
                Assert.Null(languages.Name(languages.Client, "CA1"));
            }
        }

        static List<string> Mailings
        {
            // The handler registered for Exchange.asmx keeps every mailing request it receives, in
            // order, as a string.
            get { return ((global::ShopServer.ExchangeHandler)ShopServerStand.Handler("Exchange.asmx")).Mailings; }
        }

        /// <summary>
        /// An exchanger of the stand connected to the server (with the password given, else the shop
        /// account's), its config (when given) in a file of the stand.
        /// </summary>
        static MainExchanger Exchanger(ExchangeStand stand, EnumExchangeMethod method, string config, string password = null)
        {
            // Connects with the given password first. A null password falls to the shop account's,
            // and stand.Exchanger then creates the exchanger on that connection.
            ShopServerStand.Connect(stand, password);
            MainExchanger exchanger = stand.Exchanger(method);
            // The protocol file goes into the stand's directory, so tests can read it after the
            // run.
            exchanger.UserData.ProtocolPath = Path.Combine(stand.Dir, "protocol.xml");
            if (config != null)
            {
                string file = Path.Combine(stand.Dir, "exchange-config.xml");
                File.WriteAllText(file, config);
                // Export and import read the same file, so one config serves both directions.
                exchanger.UserData.ExportXmlDocument = exchanger.UserData.ImportXmlDocument = file;
            }
            return exchanger;
        }

        /// <summary>
        /// Languages added to the client's database (the stand-in's) and the shop's, removed again at
        /// the end.
        /// </summary>
        sealed class Languages : System.IDisposable
        {
            /// <summary>
            /// Each id is recorded whichever database it was added to, because Dispose deletes it
            /// from both.
            /// </summary>
            readonly List<string> _added = new List<string>();
            public readonly DBEngine Client = StandIn.Open();
            public readonly DBEngine Shop = ShopServerStand.OpenShop();

            public void Add(DBEngine db, string id, string name)
            {
                _added.Add(id);
                // The ISObject and the Language row are inserted in one statement. The language
                // gets intIDCurrency 1 and is never the default.
                db.ExecuteNonQuery(CommandType.Text, "WITH o AS (INSERT INTO ISObject (intIDISObjectType, intIDNest, strExternalID, bitBuiltIn, bitIsDeleted, datCreatedOn, datChangedOn)"
                    + " VALUES (11, 1, @id, false, false, now(), now()) RETURNING intIDISObject)"
                    + " INSERT INTO Language (strName, intIDCurrency, bitIsDefault, intIDISObject) SELECT @name, 1, false, intIDISObject FROM o",
                    new SqlParameter("@id", id), new SqlParameter("@name", name));
            }

            public object Name(DBEngine db, string id)
            {
                // Returns null when no language has that external ID, which the cancel test relies
                // on.
                return db.ExecuteScalar(CommandType.Text, "SELECT l.strName FROM Language l JOIN ISObject o ON o.intIDISObject = l.intIDISObject WHERE o.strExternalID = @id",
                    new SqlParameter("@id", id));
            }

            public void Dispose()
            {
                // Every added id is deleted from both databases, since a job may have copied it to
                // the other side. Each connection is disposed after its own deletes.
                foreach (DBEngine db in new[] { Client, Shop })
                {
                    foreach (string id in _added)
                        db.ExecuteNonQuery(CommandType.Text, "DELETE FROM Language WHERE intIDISObject IN (SELECT intIDISObject FROM ISObject WHERE strExternalID = @id);"
                            + " DELETE FROM ISObject WHERE strExternalID = @id", new SqlParameter("@id", id));
                    db.Dispose();
                }
            }
        }
    }
}
