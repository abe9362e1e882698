/*
 * Inserts a tag group and a tag by SQL, then sets a tag property through LayoutModule and saves
 * it. After clearing the cache it reads the value back through a new LayoutModule by tag name. It
 * also checks the group lookup by a lowercase name and the raw stored text.
 */
using System.Data;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Tests.Database;
using Xunit;
using Layout = Quaretix.InShop.LayoutModule;

namespace Quaretix.InShop.Tests.LayoutModule
{
    /// <summary>
    /// The layout module's tags as the Designer's settings use them, on the stand-in.
    /// </summary>
    public class LayoutModuleTests
    {
        [Fact]
        public void TagValue_IsSavedWithItsGroupAndReadBackByTagName()
        {
            BusinessCore core = StandIn.Login();
            using (core.DBEngineMod)
            {
                // The group's GUID is stored in lowercase and looked up below in uppercase.
                core.DBEngineMod.ExecuteNonQuery(CommandType.Text, "WITH g AS (INSERT INTO TagGroups (guidGuid, strName)"
                    + " VALUES ('e3b725fc-3476-4c6d-b6ab-17559c01321c', 'Mails') RETURNING intIDTagGroups)"
                    + " INSERT INTO Tag (intIDTagGroups, strName) SELECT intIDTagGroups, 'MailChangeOrderStateToCustomer' FROM g");
                var layout = new Layout.LayoutModule(core.DBEngineMod, null, null, core);

                Layout.TagGroups mails = layout.GetTagGroups("E3B725FC-3476-4C6D-B6AB-17559C01321C");
                mails.PrepareForUpdate();
                Layout.Tag tag = mails.Tags.FindTag("MailChangeOrderStateToCustomer");
                // Setting a property the tag does not have throws EPropertyMissing. Called with a
                // third argument of true, the same call succeeds, and the value is read back after
                // the save.
                Assert.Throws<EPropertyMissing>(() => tag.SetTagValue("SendMailToCustomer_CancelOrder", true));
                tag.SetTagValue("SendMailToCustomer_CancelOrder", true, true);
                mails.Save();
                // Clearing the cache makes the second LayoutModule read the tag from the database.
                core.Cache.Clear();

                Layout.Tag loaded = new Layout.LayoutModule(core.DBEngineMod, null, null, core).GetTag("MailChangeOrderStateToCustomer");
                Assert.Equal(true, loaded.GetTagProperty("SendMailToCustomer_CancelOrder").GetTagPropertyValue());
                // The group is found by "mails" although it is stored as "Mails".
                Assert.Equal("Mails", layout.GetTagGroups().FindTagGroup("mails").Name);
                // The value is stored as the text "true" in strValue.
                Assert.Equal("true", core.DBEngineMod.ExecuteScalar(CommandType.Text, "SELECT strValue FROM TagPropertiesValues WHERE intIDProfile = 1"));
            }
        }
    }
}
