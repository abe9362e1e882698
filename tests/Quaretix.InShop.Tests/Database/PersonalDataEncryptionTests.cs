using System;
using System.Collections.Specialized;
using System.Data;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer;
using Xunit;

namespace Quaretix.InShop.Tests.Database
{
    /// <summary>
    /// The personal-data encryption on the stand-in (SQL Server's keys over pgcrypto): the key generation
    /// commits, so it runs on a database of its own.
    /// </summary>
    public class PersonalDataEncryptionTests
    {
        [Fact]
        public void GeneratedKey_EncryptsACustomersPersonalData_ReadBackWithTheKeyOpen()
        {
            string schema = "keys_" + Guid.NewGuid().ToString("N");
            NameValueCollection settings = StandIn.Settings;
            settings["ConnectionString"] = StandIn.CreateDatabase(schema);
            BusinessCore core = null;
            try
            {
                core = Program.Login(settings);
                using (core.DBEngineMod)
                {
                    core.PersonalDataKeyPassword = "Heslo-osobnich-udaju";
                    core.GenerateDBPersonalDataKeys();
                    // a customer (an account made in SQL: the stand-in's accounts don't save yet)
                    core.DBEngineMod.ExecuteNonQuery(CommandType.Text, "INSERT INTO Account (strUsername, strPassword, strNote, bitDisabled, intIDRole, "
                        + "intIDLanguage, intIDCurrency) VALUES ('jana.novakova@example.cz', '', 'Jana Nováková, Brno', false, 1, 1, 1)");

                    core.EncryptData("test");
                    core.RefreshIsDataEncrypted();

                    Assert.True(core.IsKeysGenerated);
                    Assert.True(core.IsDataEncrypted);
                    Assert.Equal("0/1", core.DBEngineMod.ExecuteScalar(CommandType.Text, "SELECT count(*) FILTER (WHERE row_to_json(a)::text LIKE '%novakova%' "
                        + "OR row_to_json(a)::text LIKE '%Brno%') || '/' || count(blobNote) FROM Account a"));
                    core.Cache.Clear();
                    Account customer = core.GetAccount("jana.novakova@example.cz");
                    Assert.Equal("Jana Nováková, Brno", customer.Note);
                    Assert.True(core.getIsPersonalDataKeyPasswordValid("Heslo-osobnich-udaju"));
                    Assert.False(core.getIsPersonalDataKeyPasswordValid("Spatne-heslo"));
                }
            }
            finally
            {
                using (var db = StandIn.Open())
                    db.ExecuteNonQuery(CommandType.Text, "DROP SCHEMA " + schema + " CASCADE");
                // the core keeps whether the data are encrypted for the process
                core?.RefreshIsDataEncrypted();
            }
        }
    }
}
