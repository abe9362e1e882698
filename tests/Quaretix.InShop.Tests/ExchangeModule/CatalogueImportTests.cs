using System.IO;
using System.Linq;
using System.Windows.Forms;
using Quaretix.InShop.Designer;
using Quaretix.InShop.Designer.Modules.Exchange;
using Xunit;

namespace Quaretix.InShop.Tests.ExchangeModule
{
    /// <summary>
    /// The catalogue import (ImportCatalog of the exchange module) on a file of the shop's own
    /// format: a DATA document with a list element per kind.
    /// </summary>
    [Collection("WinForms")]
    public class CatalogueImportTests
    {
        static string Stopped;

        [Fact]
        public void ImportsTheCataloguesProducts()
        {
            try
            {
                using (ExchangeDesigner designer = new ExchangeDesigner())
                {
                    string file = Path.Combine(designer.Dir, "katalog.xml");
                    File.WriteAllText(file, "<DATA><PRODUCTS><PRODUCT UniqueID=\"K-1\"><CATALOGUENUMBER>K-1</CATALOGUENUMBER>"
                        + "<NAME>Talíř</NAME><EAN>456</EAN></PRODUCT></PRODUCTS></DATA>");
                    ExchangeDesigner.WhenShown<WizzForm>(wizard =>
                    {
                        ((ImportCatalogPage1)wizard.CurrentPage).ReadFile(file);
                        for (int i = 0; i < wizard.Pages.Count && !(wizard.CurrentPage is ImportCatalogFinish); i++)
                            wizard.NextButton.PerformClick();
                        Stopped = wizard.CurrentPage.GetType().Name;
                        ExchangeDesigner.When(() => ((Control)wizard.CurrentPage).Controls.OfType<ImportFinished>().FirstOrDefault(), finished => wizard.Close());
                    });
                    designer.Invoke("ImportCatalog");

                    Assert.True(Stopped == "ImportCatalogFinish", Stopped);
                    Assert.Equal(new[] { "K-1 Talíř 456" }, ExchangeDesigner.Products());
                }
            }
            finally
            {
                ExchangeDesigner.RemoveProducts();
            }
        }

        /// <summary>
        /// With a setting for each list, the settings page's tree marks the fields the file lacks;
        /// the import then runs on the schema set up there.
        /// </summary>
        [Fact]
        public void MarksTheFieldsTheFileLacks()
        {
            using (ExchangeDesigner designer = new ExchangeDesigner())
            {
                string file = Path.Combine(designer.Dir, "katalog.xml");
                File.WriteAllText(file, "<DATA><PRODUCTS><PRODUCT UniqueID=\"K-1\"><CATALOGUENUMBER>K-1</CATALOGUENUMBER>"
                    + "<NAME>Talíř</NAME></PRODUCT></PRODUCTS></DATA>");
                string[] missing = null;
                ExchangeDesigner.WhenShown<WizzForm>(wizard =>
                {
                    ((ImportCatalogPage1)wizard.CurrentPage).ReadFile(file);
                    wizard.NextButton.PerformClick();
                    ExchangeDesigner.Find<RadioButton>((Control)wizard.CurrentPage, "rbSettingForEach").Checked = true;
                    for (int i = 0; i < wizard.Pages.Count && !(wizard.CurrentPage is ImportCatalogPage4); i++)
                        wizard.NextButton.PerformClick();
                    Stopped = wizard.CurrentPage.GetType().Name;
                    var tree = ExchangeDesigner.Find<Quaretix.InShop.Designer.GUI.Components.DropDownTreeView>((Control)wizard.CurrentPage, "treeView");
                    missing = All(tree.Nodes).Where(n => n.NodeFont != null && n.NodeFont.Italic).Select(n => n.Text).ToArray();
                    wizard.NextButton.PerformClick();
                    Stopped += " " + wizard.CurrentPage.GetType().Name;
                    ExchangeDesigner.When(() => ((Control)wizard.CurrentPage).Controls.OfType<ImportFinished>().FirstOrDefault(), finished => wizard.Close());
                });
                try
                {
                    designer.Invoke("ImportCatalog");

                    Assert.True(Stopped == "ImportCatalogPage4 ImportCatalogFinish", Stopped);
                    Assert.Equal(new[] { "EAN" }, missing);
                    Assert.Equal(new[] { "K-1 Talíř " }, ExchangeDesigner.Products());
                }
                finally
                {
                    ExchangeDesigner.RemoveProducts();
                }
            }
        }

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
