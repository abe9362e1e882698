using System;
using System.Collections.Specialized;
using System.Data;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer;
using Quaretix.InShop.Tests.BusinessLayer;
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
                    // a customer with its contact address (Jan Novák) and an optional field, made by the business layer
                    Account customer = Customers.Create(core, "jana.novakova@example.cz", "Jana Nováková, Brno");
                    customer.Subject.AddSubjectOptionalField("Pobočka", "Praha");
                    customer.Save();

                    core.EncryptData("test");
                    core.RefreshIsDataEncrypted();
                    // a customer saved after the encryption
                    Customers.Create(core, "petr.svoboda@example.cz", "Petr Svoboda, Ostrava");

                    Assert.True(core.IsKeysGenerated);
                    Assert.True(core.IsDataEncrypted);
                    Assert.Equal("0/2/2/1", core.DBEngineMod.ExecuteScalar(CommandType.Text, "SELECT (SELECT count(*) FROM (SELECT row_to_json(a)::text FROM Account a "
                        + "UNION ALL SELECT row_to_json(d)::text FROM Address d UNION ALL SELECT row_to_json(f)::text FROM SubjectOptionalField f) r(t) "
                        + "WHERE t ~* 'novak|novák|brno|svoboda|ostrava|praha') || '/' || (SELECT count(blobNote) FROM Account) || '/' "
                        + "|| (SELECT count(blobEmail) FROM Address) || '/' || (SELECT count(blobValue) FROM SubjectOptionalField)"));
                    core.Cache.Clear();
                    customer = core.GetAccount("jana.novakova@example.cz");
                    Assert.Equal("Jana Nováková, Brno", customer.Note);
                    Assert.Equal("Jan Novák jan.novak@example.cz", customer.Subject.ContactAddress.FirstName + " " + customer.Subject.ContactAddress.Surname
                        + " " + customer.Subject.ContactAddress.Email);
                    Assert.Equal("Praha", customer.Subject.SubjectOptionalFields.FindOptionalFieldValue("Pobočka"));
                    Assert.Equal("Novák", core.GetAccount("petr.svoboda@example.cz").Subject.ContactAddress.Surname);
                    // read by its id too
                    core.Cache.Clear();
                    Assert.Equal("jana.novakova@example.cz", core.GetAccount(customer.IDAccount).Username);
                    Assert.True(core.getIsPersonalDataKeyPasswordValid("Heslo-osobnich-udaju"));
                    Assert.False(core.getIsPersonalDataKeyPasswordValid("Spatne-heslo"));
                }
                // the Designer's start logs in with the key's password of its settings
                settings["PersonalDataKeyPassword"] = "Heslo-osobnich-udaju";
                using (Program.Login(settings).DBEngineMod) { }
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
