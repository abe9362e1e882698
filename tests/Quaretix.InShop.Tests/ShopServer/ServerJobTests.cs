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
    /// The exchange's jobs against the shop's server stand-in, its FTP and its database.
    /// </summary>
    [Collection("Exchange")]
    public class ServerJobTests
    {
        const string Languages = "<EXPORT><LANGUAGE ISObjectType=\"LANGUAGE\" ExchangeMode=\"ALL\"><Name /></LANGUAGE></EXPORT>";

        [Fact]
        public void TestConnection_LogsInToTheServer()
        {
            using (ExchangeStand stand = new ExchangeStand())
            {
                ShopServerStand.Connect(stand);
                MainExchanger exchanger = stand.Exchanger(EnumExchangeMethod.TestConnection);
                exchanger.UserData.ProtocolPath = Path.Combine(stand.Dir, "protocol.xml");

                ResultData result = ShopServerStand.Run(exchanger, e => e.TestConnection());

                Assert.True(result.Result == EnumFinishState.SUCCESS, ExchangeStand.Describe(result));
                Assert.Contains("ClientIP=127.0.0.1", File.ReadAllText(exchanger.UserData.ProtocolPath));
            }
        }

        [Fact]
        public void UploadToServer_ImportsTheExportIntoTheShop()
        {
            using (ExchangeStand stand = new ExchangeStand())
            using (DBEngine client = StandIn.Open())
            using (DBEngine shop = ShopServerStand.OpenShop())
            {
                ShopServerStand.Connect(stand);
                stand.WriteExchangeConfig("EXPORT", Languages);
                AddLanguage(client, "UP1", "Nahraný");
                MainExchanger exchanger = stand.Exchanger(EnumExchangeMethod.UploadToRemote);
                exchanger.UserData.ExportType = "EXPORT";
                exchanger.UserData.ProtocolPath = Path.Combine(stand.Dir, "protocol.xml");
                try
                {
                    ResultData result = ShopServerStand.Run(exchanger, e => e.UploadToServer(false));

                    Assert.True(result.Result == EnumFinishState.SUCCESS, ExchangeStand.Describe(result));
                    Assert.Equal("Nahraný", LanguageName(shop, "UP1"));
                    Assert.NotEqual(System.DBNull.Value, client.ExecuteScalar(CommandType.Text, "SELECT datServerUpdating FROM ISObject WHERE strExternalID = 'UP1'"));
                }
                finally
                {
                    DeleteLanguage(client, "UP1");
                    DeleteLanguage(shop, "UP1");
                }
            }
        }

        [Fact]
        public void DownloadFromServer_ImportsTheShopsExport()
        {
            using (ExchangeStand stand = new ExchangeStand())
            using (DBEngine client = StandIn.Open())
            using (DBEngine shop = ShopServerStand.OpenShop())
            {
                ShopServerStand.Connect(stand);
                stand.WriteExchangeConfig("IMPORT", "<IMPORT><LANGUAGE ISObjectType=\"LANGUAGE\"><Name /></LANGUAGE></IMPORT>");
                AddLanguage(shop, "DN1", "Stažený");
                MainExchanger exchanger = stand.Exchanger(EnumExchangeMethod.DownloadFromRemote);
                exchanger.UserData.ExportType = "IMPORT";
                exchanger.UserData.ProtocolPath = Path.Combine(stand.Dir, "protocol.xml");
                try
                {
                    ResultData result = ShopServerStand.Run(exchanger, e => e.DownloadFromServer(false));

                    Assert.True(result.Result == EnumFinishState.SUCCESS, ExchangeStand.Describe(result));
                    Assert.Equal("Stažený", LanguageName(client, "DN1"));
                }
                finally
                {
                    DeleteLanguage(client, "DN1");
                    DeleteLanguage(shop, "DN1");
                }
            }
        }

        [Fact]
        public void SynchronisationData_UploadsTheClientsChangesAndDownloadsTheShops()
        {
            using (ExchangeStand stand = new ExchangeStand())
            using (DBEngine client = StandIn.Open())
            using (DBEngine shop = ShopServerStand.OpenShop())
            {
                ShopServerStand.Connect(stand);
                stand.WriteExchangeConfig("SYNC", "<SYNC><LANGUAGE ISObjectType=\"LANGUAGE\"><Name /></LANGUAGE></SYNC>");
                AddLanguage(client, "SY1", "Z klienta");
                AddLanguage(shop, "SY2", "Z obchodu");
                MainExchanger exchanger = stand.Exchanger(EnumExchangeMethod.DataSynchronisation);
                exchanger.UserData.ExportType = "SYNC";
                exchanger.UserData.ProtocolPath = Path.Combine(stand.Dir, "protocol.xml");
                try
                {
                    ResultData result = ShopServerStand.Run(exchanger, e => e.SynchronisationData());

                    Assert.True(result.Result == EnumFinishState.SUCCESS, ExchangeStand.Describe(result));
                    Assert.Equal("Z klienta", LanguageName(shop, "SY1"));
                    Assert.Equal("Z obchodu", LanguageName(client, "SY2"));
                }
                finally
                {
                    foreach (DBEngine db in new[] { client, shop })
                    {
                        DeleteLanguage(db, "SY1");
                        DeleteLanguage(db, "SY2");
                    }
                }
            }
        }

        static void AddLanguage(DBEngine db, string id, string name)
        {
            db.ExecuteNonQuery(CommandType.Text, "WITH o AS (INSERT INTO ISObject (intIDISObjectType, intIDNest, strExternalID, bitBuiltIn, bitIsDeleted, datCreatedOn, datChangedOn)"
                + " VALUES (11, 1, @id, false, false, now(), now()) RETURNING intIDISObject)"
                + " INSERT INTO Language (strName, intIDCurrency, bitIsDefault, intIDISObject) SELECT @name, 1, false, intIDISObject FROM o",
                new SqlParameter("@id", id), new SqlParameter("@name", name));
        }

        static object LanguageName(DBEngine db, string id)
        {
            return db.ExecuteScalar(CommandType.Text, "SELECT l.strName FROM Language l JOIN ISObject o ON o.intIDISObject = l.intIDISObject WHERE o.strExternalID = @id",
                new SqlParameter("@id", id));
        }

        static void DeleteLanguage(DBEngine db, string id)
        {
            db.ExecuteNonQuery(CommandType.Text, "DELETE FROM Language WHERE intIDISObject IN (SELECT intIDISObject FROM ISObject WHERE strExternalID = @id);"
                + " DELETE FROM ISObject WHERE strExternalID = @id", new SqlParameter("@id", id));
        }
    }
}
