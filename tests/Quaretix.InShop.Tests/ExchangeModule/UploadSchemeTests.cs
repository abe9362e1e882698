/*
 * Exercises the exchange module's catalogue upload by calling ExchangeDesigner's methods by their
 * string names through designer.Invoke. The first test sets the Name field's import mode to
 * OnlyNew in the scheme form and checks that the mode reached catalogue_cfg.xml. It then uploads a
 * language with external ID US1 that exists on both sides under different names, and expects the
 * shop's name to be kept. The second test checks that the finish handler passed to
 * RunExchangeFromAgend is called exactly once. Both tests pump messages for up to two minutes
 * while waiting for the transfer to end.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.DataExchange;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Designer.Modules.Exchange;
using Quaretix.InShop.Tests.Database;
using Quaretix.InShop.Tests.ShopServer;
using Xunit;

namespace Quaretix.InShop.Tests.ExchangeModule
{
    /// <summary>
    /// The catalogue upload's scheme (SetupCatalogueUploadScheme of the exchange module), then the
    /// catalogue's upload to the shop (the server stand-in) as a list's upload button starts it
    /// (RunExchangeFromAgend).
    /// </summary>
    [Collection("WinForms")]
    public class UploadSchemeTests
    {
        [Fact]
        public void AFieldOnlyForNewRowsKeepsTheShopsValueOfAnExistingRow()
        {
            using (ExchangeDesigner designer = new ExchangeDesigner(true))
            using (DBEngine client = StandIn.Open())
            using (DBEngine shop = ShopServerStand.OpenShop())
            {
                // Both sides hold US1 under different names, so the shop's row already exists when
                // the upload arrives, which is the case OnlyNew governs.
                AddLanguage(client, "Z klienta");
                AddLanguage(shop, "Z obchodu");
                try
                {
                    string values = null;
                    // The form's callback finds the Name node anywhere in the tree, switches it to
                    // OnlyNew and confirms with OK.
                    ExchangeDesigner.WhenShown<ExchangeSchemaSetuperForm>(form =>
                    {
                        DropDownTreeView tree = ExchangeDesigner.Find<DropDownTreeView>(form, "treeView");
                        DropDownTreeNode name = All(tree.Nodes).OfType<DropDownTreeNode>().Single(n => n.Text == "Name");
                        // The offered modes are recorded only so that the assert at the template
                        // can show them if OnlyNew is missing.
                        values = string.Join(",", name.PatternNode.AvailableValues.Cast<ImportSchemaSetuperUIHelper.ItemObject>().Select(v => v.Item));
                        tree.SetupNodeValue(name, name.PatternNode.AvailableValues.Cast<ImportSchemaSetuperUIHelper.ItemObject>().Single(v => "OnlyNew".Equals(v.Item)));
                        ExchangeDesigner.Find<Button>(form, "btnOK").PerformClick();
                    });
                    // SetupCatalogueUploadScheme is the call that brings up
                    // ExchangeSchemaSetuperForm for the callback above.
                    designer.Invoke("SetupCatalogueUploadScheme");

                    System.Xml.XmlDocument template = new System.Xml.XmlDocument();
                    template.Load(Path.Combine(InshopInstaller.GetRoot(), "ExchangeClient", "catalogue_cfg.xml"));
                    // The ?. yields null when the attribute is absent, which fails the assert with
                    // the list of offered modes as its message.
                    Assert.True("OnlyNew" == template.SelectSingleNode("/EXCHANGE/LANGUAGE/Name/@ItemImportMode")?.Value, values);

                    TransferEventArgs finished = null;
                    // The lambda stores the transfer's end arguments. The loop below watches that
                    // field to know when the upload has finished.
                    designer.Invoke("RunExchangeFromAgend", "CATALOGUE", true, 1, (EventHandler<TransferEventArgs>)((sender, e) => finished = e), true, true);
                    for (DateTime end = DateTime.Now.AddMinutes(2); finished == null && DateTime.Now < end; )
                        Application.DoEvents();

                    // On failure the message is either "not finished" after the timeout, or the
                    // final status followed by its error.
                    Assert.True(finished != null && finished.Status == TransferStatus.Data_transfer_concluded_correctly,
                        finished == null ? "not finished" : finished.Status + " " + finished.Error);
                    // With Name set to OnlyNew, the shop keeps "Z obchodu" for the existing row
                    // instead of taking the client's "Z klienta".
                    Assert.Equal("Z obchodu", shop.ExecuteScalar(CommandType.Text, "SELECT l.strName FROM Language l JOIN ISObject o ON o.intIDISObject = l.intIDISObject WHERE o.strExternalID = 'US1'"));
                }
                finally
                {
                    // The Language row is deleted before the ISObject row it references, on both
                    // sides.
                    foreach (DBEngine db in new[] { client, shop })
                        db.ExecuteNonQuery(CommandType.Text, "DELETE FROM Language WHERE intIDISObject IN (SELECT intIDISObject FROM ISObject WHERE strExternalID = 'US1');"
                            + " DELETE FROM ISObject WHERE strExternalID = 'US1'");
                    // the scheme's modes the form keeps in the Designer's settings
                    client.ExecuteNonQuery(CommandType.Text, "DELETE FROM DesignerConfig WHERE strSection = 'catalogue_cfg.xml'");
                }
            }
        }

        /// <summary>
        /// The upload's finish handler (the one the list's upload button passes) is told its end once.
        /// </summary>
        [Fact]
        public void TheUploadTellsItsFinishHandlerOnce()
        {
            using (ExchangeDesigner designer = new ExchangeDesigner(true))
            {
                int calls = 0;
                TransferEventArgs finished = null;
                // Each call increments the counter, so any second call made before the assert
                // raises calls above 1.
                designer.Invoke("RunExchangeFromAgend", "CATALOGUE", true, 1, (EventHandler<TransferEventArgs>)((sender, e) => { calls++; finished = e; }), true, true);
                for (DateTime end = DateTime.Now.AddMinutes(2); finished == null && DateTime.Now < end; )
                    Application.DoEvents();

                Assert.True(finished != null && finished.Status == TransferStatus.Data_transfer_concluded_correctly,
                    finished == null ? "not finished" : finished.Status + " " + finished.Error);
                Assert.Equal(1, calls);
            }
        }

        /// <summary>
        /// Always uses external ID US1, which matches the cleanup and the assert above.
        /// </summary>
        static void AddLanguage(DBEngine db, string name)
        {
            db.ExecuteNonQuery(CommandType.Text, "WITH o AS (INSERT INTO ISObject (intIDISObjectType, intIDNest, strExternalID, bitBuiltIn, bitIsDeleted, datCreatedOn, datChangedOn)"
                + " VALUES (11, 1, 'US1', false, false, now(), now()) RETURNING intIDISObject)"
                + " INSERT INTO Language (strName, intIDCurrency, bitIsDefault, intIDISObject) SELECT @name, 1, false, intIDISObject FROM o",
                new SqlParameter("@name", name));
        }

        /// <summary>
        /// Walks the tree depth first, yielding each node before its descendants, so a node nested
        /// at any depth is found.
        /// </summary>
        static System.Collections.Generic.IEnumerable<TreeNode> All(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                yield return node;
                foreach (TreeNode child in All(node.Nodes))
                    yield return child;
            }
        }
    }
}
