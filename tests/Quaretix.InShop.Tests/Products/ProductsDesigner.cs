using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Designer.Modules.Menu;
using Quaretix.InShop.Tests.Database;
using Quaretix.InShop.Tests.Languages;

namespace Quaretix.InShop.Tests.Products
{
    /// <summary>
    /// The Designer with the products module (its Modules folder holds only the module's assembly),
    /// on the stand-in in a transaction that disposing the core's engine rolls back; categories and
    /// products made through the business layer; the answer to a modal dialog the tested code opens.
    /// </summary>
    public static class ProductsDesigner
    {
        static readonly string ModuleFolder = CreateModuleFolder();

        static string CreateModuleFolder()
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ProductsModules");
            string source = typeof(ProductsModule).Assembly.Location;
            string target = Path.Combine(dir, Path.GetFileName(source));
            Directory.CreateDirectory(dir);
            if (!File.Exists(target) || File.GetLastWriteTimeUtc(target) < File.GetLastWriteTimeUtc(source))
                File.Copy(source, target, true);
            return dir;
        }

        /// <summary>
        /// Exceptions the window's message handling met (without a handler, WinForms would close the
        /// window on the first).
        /// </summary>
        public static readonly System.Collections.Generic.List<Exception> WindowErrors = new System.Collections.Generic.List<Exception>();

        static ProductsDesigner()
        {
            Application.ThreadException += (sender, e) => WindowErrors.Add(e.Exception);
        }

        /// <summary>
        /// Fails with the first exception the window's message handling met since the window opened.
        /// </summary>
        public static void AssertNoWindowErrors()
        {
            if (WindowErrors.Count > 0)
                throw new InvalidOperationException("The window met an exception", WindowErrors[0]);
        }

        public static MainForm Open()
        {
            WindowErrors.Clear();
            // the module keeps its view for the process (as for the Designer's one window): the view
            // of an earlier test's window is let go
            new ProductsModule().DisposingInstance();
            NameValueCollection settings = StandIn.Settings;
            settings.Add("LanguageFolder", CzechLanguageFolder.Path);
            settings.Add("Language", "cs-CZ");
            settings.Add("ModuleFolder", ModuleFolder);
            settings.Add("Warehouse", "1");
            settings["LogFolder"] = Path.Combine(Path.GetTempPath(), "inshop-logs-products");
            MainForm window = Program.CreateMainWindow(settings);
            window.BusinessCore.DBEngineMod.BeginTransaction();
            return window;
        }

        /// <summary>
        /// A category under the parent (the root when null), named in the active language.
        /// </summary>
        public static Level AddCategory(BusinessCore core, Level parent, string name)
        {
            Level level = (parent ?? core.GetLevelRoot()).CreateSubLevel();
            level.Name = name;
            level.Save();
            // the tree reads the levels again (as another session made them): the root's sub-levels
            // made here hold no read data to tell whether they have sub-levels of their own
            core.ReleaseLevelRoot();
            return level;
        }

        /// <summary>
        /// A product with its catalogue number and name, in the category.
        /// </summary>
        public static Product AddProduct(BusinessCore core, Level level, string catalogueNumber, string name)
        {
            Product product = core.CreateNewProduct();
            product.CatalogueNumber = catalogueNumber;
            product.Name = name;
            if (level != null)
                product.AddNewLevel(level);
            product.Save();
            return product;
        }

        /// <summary>
        /// Clicks the module's Products tree item and returns the module's view.
        /// </summary>
        public static Quaretix.InShop.Designer.Modules.Products.ModuleControl ShowProducts(MainForm window)
        {
            Guid id = new ProductsModule().ModuleUniqueID;
            TreeNode node = FindNode(window.ModuleTree.Nodes, info => info.ModuleID == id && info.ItemID == 111003);
            if (node == null)
                throw new InvalidOperationException("The Designer shows no Products tree item");
            window.ModuleTree.SelectedNode = null;
            window.ModuleTree.SelectedNode = node;
            return (Quaretix.InShop.Designer.Modules.Products.ModuleControl)new ProductsModule().ClientInstance;
        }

        /// <summary>
        /// Clicks the category's node (under the root) in the module's tree.
        /// </summary>
        public static void SelectCategory(Quaretix.InShop.Designer.Modules.Products.ModuleControl view, string name)
        {
            TreeView tree = view.CategoryTreeViewControl.CategoryTreeView;
            tree.SelectedNode = tree.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == name);
        }

        /// <summary>
        /// The rows of the product list as "catalogue number name", in the list's order.
        /// </summary>
        public static string[] ListedProducts(Quaretix.InShop.Designer.Modules.Products.ModuleControl view)
        {
            BasicCollection products = view.ProductsCodebook.DataCollection.BasicCollection;
            return Enumerable.Range(0, view.ProductsCodebook.DataCollection.Count)
                .Select(i => (Product)view.ProductsCodebook.DataCollection[i])
                .Select(p => p.CatalogueNumber + " " + p.Name).ToArray();
        }

        static TreeNode FindNode(TreeNodeCollection nodes, Func<TreeItemInfo, bool> match)
        {
            foreach (TreeNode node in nodes)
            {
                TreeNode found = match((TreeItemInfo)node.Tag) ? node : FindNode(node.Nodes, match);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// Once a form of type T is shown (a modal dialog the next call opens), answer runs with it.
        /// </summary>
        public static void WhenShown<T>(Action<T> answer) where T : Form
        {
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (form == null)
                    return;
                timer.Stop();
                timer.Dispose();
                answer(form);
            };
            timer.Start();
        }
    }
}
