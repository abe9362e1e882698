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
    }
}
