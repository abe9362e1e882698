using System.Linq;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer;
using Quaretix.InShop.Designer.Modules;
using Xunit;
using ModuleControl = Quaretix.InShop.Designer.Modules.Products.ModuleControl;

namespace Quaretix.InShop.Tests.Products
{
    /// <summary>
    /// The products module as the Designer shows it, on the stand-in: its category tree, the list of a
    /// category's products and the product editor.
    /// </summary>
    [Xunit.Collection("WinForms")]
    public class ProductsModuleTests
    {
        [Fact]
        public void CategoryTree_ShowsTheCategoriesUnderTheRoot()
        {
            using (MainForm window = ProductsDesigner.Open())
            using (window.BusinessCore.DBEngineMod)
            {
                Level books = ProductsDesigner.AddCategory(window.BusinessCore, null, "Knihy");
                ProductsDesigner.AddCategory(window.BusinessCore, books, "Romány");
                ProductsDesigner.AddCategory(window.BusinessCore, null, "Hudba");
                window.Show();
                ModuleControl view = ProductsDesigner.ShowProducts(window);

                TreeView tree = view.CategoryTreeViewControl.CategoryTreeView;
                TreeNode root = tree.Nodes.Cast<TreeNode>().Single();
                Assert.Equal("Katalog", root.Text);
                Assert.Equal(new[] { "Knihy", "Hudba" }, root.Nodes.Cast<TreeNode>().Select(n => n.Text));
                TreeNode booksNode = root.Nodes[0];
                booksNode.Expand();
                Assert.Equal(new[] { "Romány" }, booksNode.Nodes.Cast<TreeNode>().Select(n => n.Text));
            }
        }

        [Fact]
        public void ClickedCategory_ListsItsProducts()
        {
            using (MainForm window = ProductsDesigner.Open())
            using (window.BusinessCore.DBEngineMod)
            {
                BusinessCore core = window.BusinessCore;
                Level books = ProductsDesigner.AddCategory(core, null, "Knihy");
                Level music = ProductsDesigner.AddCategory(core, null, "Hudba");
                ProductsDesigner.AddProduct(core, books, "K-2", "Babička");
                ProductsDesigner.AddProduct(core, books, "K-1", "Krakatit");
                ProductsDesigner.AddProduct(core, music, "H-1", "Má vlast");
                window.Show();
                ModuleControl view = ProductsDesigner.ShowProducts(window);

                ProductsDesigner.SelectCategory(view, "Knihy");
                Assert.Equal(new[] { "K-1 Krakatit", "K-2 Babička" }, ProductsDesigner.ListedProducts(view));
                ProductsDesigner.SelectCategory(view, "Hudba");
                Assert.Equal(new[] { "H-1 Má vlast" }, ProductsDesigner.ListedProducts(view));
            }
        }
    
        [Fact]
        public void OpenedProduct_ChangedNameAndPrice_AreSaved()
        {
            using (MainForm window = ProductsDesigner.Open())
            using (window.BusinessCore.DBEngineMod)
            {
                BusinessCore core = window.BusinessCore;
                Level books = ProductsDesigner.AddCategory(core, null, "Knihy");
                Product product = ProductsDesigner.AddProduct(core, books, "K-1", "Babicka");
                window.Show();
                ModuleControl view = ProductsDesigner.ShowProducts(window);
                ProductsDesigner.SelectCategory(view, "Knihy");

                ProductsCodebookEdit editor = ProductsDesigner.OpenProduct(view, "K-1");
                Assert.Equal("Babicka", ProductsDesigner.Field<Control>(editor, "leProductName").Text);
                ProductsDesigner.Type(editor, "leProductName", "Babička");
                ProductsDesigner.Field<Quaretix.InShop.Designer.GUI.Components.CurrencyEdit>(editor, "ceEndPrice").Value = 299;
                // OK asks whether to save the changes (the editor asks it whenever it is told to save
                // a changed product with messages)
                ProductsDesigner.AnswerNextQuestion(DialogResult.Yes);
                ProductsDesigner.Save(editor);

                Assert.Equal("Babička", ProductsDesigner.Scalar(core, "SELECT a.strName FROM ProductBaseLangAttrs a JOIN Product p USING (intIDProductBase) WHERE p.intIDProduct = " + product.IDProduct));
                Assert.Equal(299.0, ProductsDesigner.Scalar(core, "SELECT numValue FROM Price WHERE intIDProduct = " + product.IDProduct + " AND intIDPriceList = 1"));
                ProductsDesigner.AssertNoWindowErrors();
            }
        }
    
        [Fact]
        public void FirstLetter_FiltersTheList()
        {
            using (MainForm window = ProductsDesigner.Open())
            using (window.BusinessCore.DBEngineMod)
            {
                BusinessCore core = window.BusinessCore;
                Level books = ProductsDesigner.AddCategory(core, null, "Knihy");
                ProductsDesigner.AddProduct(core, books, "K-1", "Babička");
                ProductsDesigner.AddProduct(core, books, "K-2", "Bylinky");
                ProductsDesigner.AddProduct(core, books, "K-3", "Krakatit");
                window.Show();
                ModuleControl view = ProductsDesigner.ShowProducts(window);
                ProductsDesigner.SelectCategory(view, "Knihy");

                ToolStripDropDownButton letters = ProductsDesigner.AllControls(view.ProductsCodebook).OfType<ToolStrip>()
                    .SelectMany(t => t.Items.OfType<ToolStripItem>()).OfType<ToolStripDropDownButton>().Single(i => i.Name == "ddFirstChar");
                Assert.Equal(new[] { "*", "B", "K" }, letters.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
                letters.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "B").PerformClick();
                Assert.Equal(new[] { "K-1 Babička", "K-2 Bylinky" }, ProductsDesigner.ListedProducts(view));
                letters.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "*").PerformClick();
                Assert.Equal(3, ProductsDesigner.ListedProducts(view).Length);
                ProductsDesigner.AssertNoWindowErrors();
            }
        }

        [Fact]
        public void NewProduct_AddedInACategory_IsSavedThere()
        {
            using (MainForm window = ProductsDesigner.Open())
            using (window.BusinessCore.DBEngineMod)
            {
                BusinessCore core = window.BusinessCore;
                Level books = ProductsDesigner.AddCategory(core, null, "Knihy");
                window.Show();
                ModuleControl view = ProductsDesigner.ShowProducts(window);
                ProductsDesigner.SelectCategory(view, "Knihy");

                view.ProductsCodebook.AddItem();
                ProductsCodebookEdit editor = ProductsDesigner.OpenedEditor();
                ProductsDesigner.Type(editor, "leCatalogueNumber", "K-9");
                ProductsDesigner.Type(editor, "leProductName", "Nová kniha");
                ProductsDesigner.AnswerQuestions(DialogResult.Yes);
                ProductsDesigner.Save(editor);

                Assert.Equal("Nová kniha", ProductsDesigner.Scalar(core, "SELECT a.strName FROM ProductBaseLangAttrs a JOIN ProductBase b USING (intIDProductBase) WHERE b.strCatalogueNumber = 'K-9'"));
                Assert.Equal(1, ProductsDesigner.Scalar(core, "SELECT count(*) FROM Inlevels i JOIN Product p USING (intIDProduct) JOIN ProductBase b USING (intIDProductBase)"
                    + " WHERE b.strCatalogueNumber = 'K-9' AND i.intIDLevel = " + books.IDLevel));
                ProductsDesigner.SelectCategory(view, "Knihy");
                Assert.Contains("K-9 Nová kniha", ProductsDesigner.ListedProducts(view));
                ProductsDesigner.AssertNoWindowErrors();
            }
        }

        [Fact]
        public void CopiedProduct_IsSavedUnderItsOwnCatalogueNumber()
        {
            using (MainForm window = ProductsDesigner.Open())
            using (window.BusinessCore.DBEngineMod)
            {
                BusinessCore core = window.BusinessCore;
                Level books = ProductsDesigner.AddCategory(core, null, "Knihy");
                ProductsDesigner.AddProduct(core, books, "K-1", "Babička");
                window.Show();
                ModuleControl view = ProductsDesigner.ShowProducts(window);
                ProductsDesigner.SelectCategory(view, "Knihy");

                ProductsDesigner.SelectProducts(view, "K-1");
                view.ProductsCodebook.RecordMenu.DropDownItems["tsCopyItem"].PerformClick();
                ProductsCodebookEdit editor = ProductsDesigner.OpenedEditor();
                Assert.Equal("Babička", ProductsDesigner.Field<Control>(editor, "leProductName").Text);
                ProductsDesigner.Type(editor, "leCatalogueNumber", "K-1B");
                ProductsDesigner.AnswerQuestions(DialogResult.Yes);
                ProductsDesigner.Save(editor);

                Assert.Equal(new object[] { "Babička", "Babička" }, new[] { "K-1", "K-1B" }.Select(number => ProductsDesigner.Scalar(core,
                    "SELECT a.strName FROM ProductBaseLangAttrs a JOIN ProductBase b USING (intIDProductBase) WHERE b.strCatalogueNumber = '" + number + "'")));
                ProductsDesigner.SelectCategory(view, "Knihy");
                Assert.Equal(new[] { "K-1 Babička", "K-1B Babička" }, ProductsDesigner.ListedProducts(view));
                ProductsDesigner.AssertNoWindowErrors();
            }
        }

        [Fact]
        public void DeletedProduct_LeavesTheList()
        {
            using (MainForm window = ProductsDesigner.Open())
            using (window.BusinessCore.DBEngineMod)
            {
                BusinessCore core = window.BusinessCore;
                Level books = ProductsDesigner.AddCategory(core, null, "Knihy");
                Product deleted = ProductsDesigner.AddProduct(core, books, "K-1", "Babička");
                ProductsDesigner.AddProduct(core, books, "K-2", "Krakatit");
                window.Show();
                ModuleControl view = ProductsDesigner.ShowProducts(window);
                ProductsDesigner.SelectCategory(view, "Knihy");

                ProductsDesigner.SelectProducts(view, "K-1");
                // the question: delete the product (Yes), or only take it out of the category (No)
                ProductsDesigner.AnswerQuestions(DialogResult.Yes);
                view.ProductsCodebook.DeleteItem();

                Assert.Equal(new[] { "K-2 Krakatit" }, ProductsDesigner.ListedProducts(view));
                Assert.Equal(0, ProductsDesigner.Scalar(core, "SELECT count(*) FROM Product WHERE intIDProduct = " + deleted.IDProduct));
                ProductsDesigner.AssertNoWindowErrors();
            }
        }

        [Fact]
        public void EmptyCatalogueNumber_IsRefusedByTheEditor()
        {
            using (MainForm window = ProductsDesigner.Open())
            using (window.BusinessCore.DBEngineMod)
            {
                BusinessCore core = window.BusinessCore;
                Level books = ProductsDesigner.AddCategory(core, null, "Knihy");
                Product product = ProductsDesigner.AddProduct(core, books, "K-1", "Babička");
                window.Show();
                ModuleControl view = ProductsDesigner.ShowProducts(window);
                ProductsDesigner.SelectCategory(view, "Knihy");

                ProductsCodebookEdit editor = ProductsDesigner.OpenProduct(view, "K-1");
                ProductsDesigner.Type(editor, "leCatalogueNumber", "");
                System.Collections.Generic.List<string> asked = ProductsDesigner.AnswerQuestions(DialogResult.Yes, DialogResult.OK);
                ProductsDesigner.Save(editor);

                // the save question, then the editor's message; the product keeps its number, the editor stays open
                Assert.Equal(2, asked.Count);
                Assert.Equal("K-1", ProductsDesigner.Scalar(core, "SELECT b.strCatalogueNumber FROM ProductBase b JOIN Product p USING (intIDProductBase) WHERE p.intIDProduct = " + product.IDProduct));
                Assert.True(editor.FindForm().Visible);
                ProductsDesigner.AssertNoWindowErrors();
            }
        }
    }
}
