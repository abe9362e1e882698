/*
 * Checks tag groups from two sides over the same seeded data. The first test drives the layout
 * form as a user would, through the gifts Designer window, and reads back what the form stored.
 * The second works on the business layer's TagGroups directly and reads its change log.
 * AddFeedsGroup must run inside the open connection before either test, since both look the group
 * up by its name. SavedTitle reads one tag's stored Title value straight from the tables, so the
 * assertions see what actually reached the database.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer;
using Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties;
using Quaretix.InShop.Tests.Database;
using Quaretix.InShop.Tests.Gifts;
using Xunit;
using Layout = Quaretix.InShop.LayoutModule;

namespace Quaretix.InShop.Tests.TagProperties
{
    /// <summary>
    /// The layout forms (016) as the modules open them, on the stand-in.
    /// </summary>
    [Xunit.Collection("WinForms")]
    public class TagGroupFormTests
    {
        /// <summary>
        /// A tag group "Feeds" with the tags Zbozi and Heureka, each with a text property Title.
        /// </summary>
        static void AddFeedsGroup(BusinessCore core)
        {
            // One statement built from chained common table expressions, where each INSERT's
            // RETURNING feeds the next. It creates the object row, the group, two tags (one per
            // row of the VALUES list, joined to the single group) and one Title property per tag,
            // all with their keys linked and without reading any id back.
            core.DBEngineMod.ExecuteNonQuery(CommandType.Text, "WITH o AS (INSERT INTO ISObject (intIDISObjectType, strExternalID, intIDNest)"
                + " VALUES (5001, 'Feeds', 1) RETURNING intIDISObject), g AS (INSERT INTO TagGroups (guidGuid, strName, intIDISObject)"
                + " SELECT '0b6d8f5e-54a3-4a51-9d4e-3f1d2c7a9e10', 'Feeds', intIDISObject FROM o RETURNING intIDTagGroups),"
                + " t AS (INSERT INTO Tag (intIDTagGroups, strName) SELECT intIDTagGroups, n FROM g, (VALUES ('Zbozi'), ('Heureka')) v(n) RETURNING intIDTag)"
                + " INSERT INTO TagProperties (intIDTag, strName, strType, strTextID, strDescription, strDefaultValue)"
                + " SELECT intIDTag, 'Title', 'System.String', 'Title', '', '' FROM t");
        }

        static string SavedTitle(BusinessCore core, string tag)
        {
            // Joins the value to its property and the property to its tag, then filters by tag
            // name and property name. The first test relies on a tag with no stored value giving
            // null here.
            return (string)core.DBEngineMod.ExecuteScalar(CommandType.Text, "SELECT v.strValue FROM TagPropertiesValues v"
                + " JOIN TagProperties p ON p.intIDTagProperties = v.intIDTagProperties JOIN Tag t ON t.intIDTag = p.intIDTag"
                + " WHERE t.strName = @tag AND p.strName = 'Title'", new System.Data.SqlClient.SqlParameter("@tag", tag));
        }

        [Fact]
        public void TagGroupForm_PicksATagWithItsSwitchAndSavesItsValue()
        {
            // the gift module hands the Designer's infrastructure on to the layout forms
            using (MainForm window = GiftsDesigner.Open())
            using (window.BusinessCore.DBEngineMod)
            {
                AddFeedsGroup(window.BusinessCore);
                // Registers what to do once the form is shown. It has to be set up before
                // ShowForm, which returns only after the form has closed, so the assertions below
                // run after the save.
                GiftsDesigner.WhenShown<TagGroupForm>(form =>
                {
                    TagGroupControl tags = form.userControl;
                    // The form opens on the first tag. Clicking the switch button whose Tag holds
                    // the second name moves the grid to that tag's properties, so the edit below
                    // lands there and not on the tag the form opened with.
                    tags.TagSwitch.Items.OfType<ToolStripButton>().Single(button => (string)button.Tag == "Heureka").PerformClick();
                    DataGridView values = tags.Controls.OfType<DataGridView>().Single();
                    // Row 0 is the only property, Title, and column 1 holds its value. Closing the
                    // form is what stores it.
                    values.Rows[0].Cells[1].Value = "Heureka feed";
                    form.Close();
                });

                TagGroupFormHelper.ShowForm("Feeds", "Zbozi", "Feeds", new[] { "Zbozi", "Heureka" }, new[] { "Zboží", "Heureka" });

                // Only the tag picked in the form gets a value and the opened tag stays empty,
                // which shows the switch really changed the edited tag.
                Assert.Equal("Heureka feed", SavedTitle(window.BusinessCore, "Heureka"));
                Assert.Null(SavedTitle(window.BusinessCore, "Zbozi"));
            }
        }

        [Fact]
        public void TagGroup_ChangesLogOfItsValues_NewestFirst()
        {
            BusinessCore core = StandIn.Login();
            using (core.DBEngineMod)
            {
                AddFeedsGroup(core);
                // Finds the group by name through a layout module built with only the database
                // engine and the business core.
                Layout.TagGroups feeds = new Layout.LayoutModule(core.DBEngineMod, null, null, core).GetTagGroups().FindTagGroup("Feeds");
                // PrepareForUpdate comes before any SetTagValue. The two Saves then write the same
                // property twice: first as a new row, then as a change.
                feeds.PrepareForUpdate();
                feeds.Tags.FindTag("Zbozi").SetTagValue("Title", "first");
                feeds.Save();
                feeds.Tags.FindTag("Zbozi").SetTagValue("Title", "second");
                feeds.Save();

                // Blocks on the async read. Entries come newest first, so the second save leads
                // with NewValue "second" and PrevValue "first", and the first save's entry is an
                // INSERT with no previous value.
                List<IChangeLogItem> log = feeds.ReadChangesLogAsync().Result;

                Assert.Equal(new[] { "second", "first" }, log.Select(item => item.NewValue));
                Assert.Equal(new[] { "first", null }, log.Select(item => item.PrevValue));
                Assert.Equal(new[] { ChangeTypeEnum.UPDATE, ChangeTypeEnum.INSERT }, log.Select(item => item.ChangeType).ToArray());
            }
        }
    }
}
