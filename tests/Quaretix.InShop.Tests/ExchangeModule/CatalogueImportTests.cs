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

        /// <summary>
        /// The file's products come in; those it lacks stay while "Odstranit položky…" is
        /// unticked and go once it is ticked.
        /// </summary>
        [Fact]
        public void ImportsTheCataloguesProductsAndRemovesThoseItLacksOnlyWhenAsked()
        {
            ExchangeDesigner.AddProduct("X-1", "Hrnek", "123");
            try
            {
                using (ExchangeDesigner designer = new ExchangeDesigner())
                {
                    string file = Path.Combine(designer.Dir, "katalog.xml");
                    File.WriteAllText(file, "<DATA><PRODUCTS><PRODUCT UniqueID=\"K-1\"><CATALOGUENUMBER>K-1</CATALOGUENUMBER>"
                        + "<NAME>Talíř</NAME><EAN>456</EAN></PRODUCT></PRODUCTS></DATA>");
                    Import(designer, file, false);
                    Assert.True(Stopped == "ImportCatalogFinish", Stopped);
                    Assert.Equal(new[] { "K-1 Talíř 456", "X-1 Hrnek 123" }, ExchangeDesigner.Products());

                    Import(designer, file, true);
                    Assert.Equal(new[] { "K-1 Talíř 456" }, ExchangeDesigner.Products());
                }
            }
            finally
            {
                ExchangeDesigner.RemoveProducts();
            }
        }

        /// <summary>
        /// The next import's settings page shows "Odstranit položky…" ticked when the last import
        /// (its settings taken over) removed the items the file lacks.
        /// </summary>
        [Fact]
        public void TheNextImportShowsTheLastImportsRemovalTicked()
        {
            try
            {
                using (ExchangeDesigner designer = new ExchangeDesigner())
                {
                    string file = Path.Combine(designer.Dir, "katalog.xml");
                    File.WriteAllText(file, "<DATA><PRODUCTS><PRODUCT UniqueID=\"K-1\"><CATALOGUENUMBER>K-1</CATALOGUENUMBER>"
                        + "<NAME>Talíř</NAME><EAN>456</EAN></PRODUCT></PRODUCTS></DATA>");
                    Import(designer, file, true);
                    bool? ticked = null;
                    ExchangeDesigner.WhenShown<WizzForm>(wizard =>
                    {
                        ((ImportCatalogPage1)wizard.CurrentPage).ReadFile(file);
                        wizard.NextButton.PerformClick();
                        ticked = ExchangeDesigner.Find<CheckBox>((Control)wizard.CurrentPage, "chkRemoveOldItems").Checked;
                        wizard.Close();
                    });
                    designer.Invoke("ImportCatalog");
                    Assert.True(ticked);
                }
            }
            finally
            {
                ExchangeDesigner.RemoveProducts();
            }
        }

        /// <summary>
        /// Runs the catalogue import on the file, with one setting for all lists, its "Odstranit
        /// položky nevyskytující se v importovaném souboru" as given.
        /// </summary>
        static void Import(ExchangeDesigner designer, string file, bool removeOldItems)
        {
            ExchangeDesigner.WhenShown<WizzForm>(wizard =>
            {
                ((ImportCatalogPage1)wizard.CurrentPage).ReadFile(file);
                wizard.NextButton.PerformClick();
                ExchangeDesigner.Find<CheckBox>((Control)wizard.CurrentPage, "chkRemoveOldItems").Checked = removeOldItems;
                for (int i = 0; i < wizard.Pages.Count && !(wizard.CurrentPage is ImportCatalogFinish); i++)
                    wizard.NextButton.PerformClick();
                Stopped = wizard.CurrentPage.GetType().Name;
                ExchangeDesigner.When(() => ((Control)wizard.CurrentPage).Controls.OfType<ImportFinished>().FirstOrDefault(), finished => wizard.Close());
            });
            designer.Invoke("ImportCatalog");
        }

        /// <summary>
        /// With a setting for each list, the settings page's tree marks the fields the file lacks;
        /// the import then runs on the schema set up there (a whole file's, its items' removal not
        /// ticked: the products it lacks stay).
        /// </summary>
        [Fact]
        public void MarksTheFieldsTheFileLacks()
        {
            ExchangeDesigner.AddProduct("X-1", "Hrnek", "123");
            using (ExchangeDesigner designer = new ExchangeDesigner())
            {
                string file = Path.Combine(designer.Dir, "katalog.xml");
                File.WriteAllText(file, "<DATA Mode=\"all\"><PRODUCTS><PRODUCT UniqueID=\"K-1\"><CATALOGUENUMBER>K-1</CATALOGUENUMBER>"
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
                    Assert.Equal(new[] { "K-1 Talíř ", "X-1 Hrnek 123" }, ExchangeDesigner.Products());
                }
                finally
                {
                    ExchangeDesigner.RemoveProducts();
                }
            }
        }

        /// <summary>
        /// A list's popup of the settings page's tree shows a stored "všechny kromě vybraných"
        /// ("Language:![{id}]", set as ImportCatalogPage4 sets it) as it is, so the schema keeps
        /// the chosen items excluded.
        /// </summary>
        [Fact]
        public void AListsPopupKeepsAnExcludingSelection()
        {
            using (ExchangeDesigner designer = new ExchangeDesigner())
            using (CollImportModeControl ctrl = new CollImportModeControl())
            {
                ctrl.KeyType1 = Quaretix.InShop.BusinessLayer.ISObjectTypeEnum.LANGUAGE;
                string language = ((IDName)ExchangeDesigner.Find<CheckedListBox>(ctrl, "chkKeys1").Items[0]).ID;
                ctrl.InvertSelectedItems1 = true;
                ctrl.SelectedItems1 = new System.Collections.Generic.List<string> { language };

                Assert.Equal(new[] { language }, ctrl.SelectedItems1);
                Assert.True(ctrl.InvertSelectedItems1);
            }
        }

        /// <summary>
        /// With one setting for all lists ("Importovat jen katalog…"), the products' states in
        /// storerooms take its storeroom mode, not its properties' one: those of the storerooms
        /// not mapped stay ("Storeroom:[…]" of the mapped ones in the import schema).
        /// </summary>
        [Fact]
        public void TheProductsStoreroomStatesTakeTheCommonStoreroomMode()
        {
            using (ExchangeDesigner designer = new ExchangeDesigner())
            {
                // a template of the file's name whose products carry their states in storerooms
                string templates = Path.Combine(Quaretix.InShop.DataExchange.InshopInstaller.GetRoot(), "ExchangeClient", "exchange_templates_xml.xml");
                string original = File.ReadAllText(templates);
                File.WriteAllText(templates, original.Replace("</EXCHANGE>", "<sklady MoreCollectionsInOneFile=\"true\">"
                    + "<PRODUCTS ISObjectType=\"PRODUCT\"><ProductInStorerooms /></PRODUCTS></sklady></EXCHANGE>"));
                string file = Path.Combine(designer.Dir, "sklady.xml");
                File.WriteAllText(file, "<DATA><PRODUCTS><PRODUCT UniqueID=\"K-1\"><CATALOGUENUMBER>K-1</CATALOGUENUMBER>"
                    + "<NAME>Talíř</NAME></PRODUCT></PRODUCTS></DATA>");
                System.Xml.XmlDocument schema = new System.Xml.XmlDocument();
                ExchangeDesigner.WhenShown<WizzForm>(wizard =>
                {
                    ((ImportCatalogPage1)wizard.CurrentPage).ReadFile(file);
                    wizard.NextButton.PerformClick();
                    Control page = (Control)wizard.CurrentPage;
                    ExchangeDesigner.Find<RadioButton>(page, "rbImportOnlyData").Checked = true;
                    ExchangeDesigner.Find<ComboBox>(page, "cbOldPropertiesMode").SelectedItem = OldSubitemsModeEnum.LEAVEALL;
                    ExchangeDesigner.Find<ComboBox>(page, "cbOldStoreroomStatesMode").SelectedItem = OldSubitemsModeEnum.LEAVEANOTHERKEYS;
                    var mappings = ((ImportCatalogData)wizard.Data).Mappings;
                    mappings[Quaretix.InShop.BusinessLayer.ISObjectTypeEnum.STOREROOM] = new Quaretix.InShop.BusinessLayer.ISObjectMappingList
                        { new Quaretix.InShop.BusinessLayer.ISObjectMapping { ExternalUID = "S-1", InshopUID = "S" } };
                    mappings[Quaretix.InShop.BusinessLayer.ISObjectTypeEnum.PROPERTY] = new Quaretix.InShop.BusinessLayer.ISObjectMappingList
                        { new Quaretix.InShop.BusinessLayer.ISObjectMapping { ExternalUID = "P-1", InshopUID = "P" } };
                    wizard.CurrentPage.FillData();
                    schema.Load(Path.Combine(designer.Window.Infrastructure.DesignerPaths.LocalUser, "activeimport.xml"));
                    wizard.Close();
                });
                try
                {
                    designer.Invoke("ImportCatalog");
                }
                finally
                {
                    File.WriteAllText(templates, original);
                }

                var states = (System.Xml.XmlElement)schema.SelectSingleNode("//PRODUCTS/ProductInStorerooms");
                Assert.Equal("Storeroom:[{S}]", states?.GetAttribute("keys"));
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
