using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Designer.Modules.Exchange;
using Quaretix.InShop.Tests.Database;
using Quaretix.InShop.Tests.ShopServer;
using Xunit;

namespace Quaretix.InShop.Tests.ExchangeModule
{
    /// <summary>
    /// A sync with the shop's server (the stand-in) as another module starts it
    /// (RunExchangeFromAgend of the exchange module), and its protocol on the module's page.
    /// </summary>
    [Collection("WinForms")]
    public class SyncTests
    {
        [Fact]
        public void SynchronisesTheCatalogueWithTheShopAndShowsItsProtocol()
        {
            using (ExchangeDesigner designer = new ExchangeDesigner(true))
            using (DBEngine client = StandIn.Open())
            using (DBEngine shop = ShopServerStand.OpenShop())
            {
                AddLanguage(client, "SY1", "Z klienta");
                AddLanguage(shop, "SY2", "Z obchodu");
                try
                {
                    TransferEventArgs finished = null;
                    designer.Invoke("RunExchangeFromAgend", "CATALOGUE", true, 0,
                        (EventHandler<TransferEventArgs>)((sender, e) => finished = e), true, false);
                    for (DateTime end = DateTime.Now.AddMinutes(2); finished == null && DateTime.Now < end; )
                        Application.DoEvents();

                    Assert.True(finished != null && finished.Status == TransferStatus.Data_transfer_concluded_correctly,
                        finished == null ? "not finished" : finished.Status + " " + finished.Error);
                    Assert.Equal("Z klienta", Name(shop, "SY1"));
                    Assert.Equal("Z obchodu", Name(client, "SY2"));

                    string protocol = null;
                    ExchangeDesigner.WhenShown<ProtocolForm>(form =>
                    {
                        protocol = form.Protocol;
                        form.Close();
                    });
                    designer.Invoke("ShowProtocol");
                    Assert.Contains("<METHOD>SYNCHRONISATION</METHOD>", protocol);
                }
                finally
                {
                    foreach (DBEngine db in new[] { client, shop })
                        db.ExecuteNonQuery(CommandType.Text, "DELETE FROM Language WHERE intIDISObject IN (SELECT intIDISObject FROM ISObject WHERE strExternalID IN ('SY1', 'SY2'));"
                            + " DELETE FROM ISObject WHERE strExternalID IN ('SY1', 'SY2')");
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

        static object Name(DBEngine db, string id)
        {
            return db.ExecuteScalar(CommandType.Text, "SELECT l.strName FROM Language l JOIN ISObject o ON o.intIDISObject = l.intIDISObject WHERE o.strExternalID = @id",
                new SqlParameter("@id", id));
        }
    }
}
