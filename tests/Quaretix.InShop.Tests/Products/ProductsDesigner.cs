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
            // a modal dialog no test answers within 3 seconds (a message the tested code shows) is
            // closed, its texts kept as a window error, so that the test goes on and fails
            Timer watchdog = new Timer { Interval = 500 };
            System.Collections.Generic.Dictionary<Form, DateTime> seen = new System.Collections.Generic.Dictionary<Form, DateTime>();
            watchdog.Tick += (sender, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToList())
                {
                    if (!seen.ContainsKey(form))
                        seen[form] = DateTime.Now;
                    else if (DateTime.Now - seen[form] > TimeSpan.FromSeconds(3))
                    {
                        seen.Remove(form);
                        WindowErrors.Add(new InvalidOperationException("Unanswered dialog " + form.GetType().Name + ": " + form.Text + " | "
                            + string.Join(" | ", AllControls(form).Select(c => c.Text).Where(t => !string.IsNullOrEmpty(t)))));
                        form.DialogResult = DialogResult.Cancel;
                        form.Close();
                    }
                }
            };
            watchdog.Start();
        }

        public static System.Collections.Generic.IEnumerable<Control> AllControls(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control d in AllControls(c))
                    yield return d;
            }
        }

        /// <summary>
        /// Fails with the first exception the window's message handling met since the window opened.
        /// </summary>
        public static void AssertNoWindowErrors()
        {
            if (WindowErrors.Count > 0)
                throw new InvalidOperationException("The window met an exception", WindowErrors[0]);
        }

        /// <summary>
        /// The Designer with the products module, in Czech (or the language plug-in of the folder given).
        /// </summary>
        public static MainForm Open(string languageFolder = null)
        {
            WindowErrors.Clear();
            // the module keeps its view for the process (as for the Designer's one window): the view
            // of an earlier test's window is let go
            new ProductsModule().DisposingInstance();
            NameValueCollection settings = StandIn.Settings;
            settings.Add("LanguageFolder", languageFolder ?? CzechLanguageFolder.Path);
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
        /// A product with its catalogue number and name, in the category (and the root, its price lists
        /// and VAT rate the defaults, as the editor makes a new one).
        /// </summary>
        public static Product AddProduct(BusinessCore core, Level level, string catalogueNumber, string name)
        {
            Product product = core.CreateNewProduct();
            product.PrefillValues();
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

        /// <summary>
        /// Selects the product's row in the list and opens it (the list's edit command); the
        /// editor in its window.
        /// </summary>
        public static ProductsCodebookEdit OpenProduct(Quaretix.InShop.Designer.Modules.Products.ModuleControl view, string catalogueNumber)
        {
            ProductsCodebook codebook = view.ProductsCodebook;
            DataGridView grid = codebook.DataGrid;
            int row = Enumerable.Range(0, codebook.DataCollection.Count).Single(i => ((Product)codebook.DataCollection[i]).CatalogueNumber == catalogueNumber);
            grid.ClearSelection();
            grid.Rows[row].Selected = true;
            codebook.EditItem();
            return Application.OpenForms.OfType<Quaretix.InShop.Designer.Codebooks.MasterEditForm>().Last()
                .ClientUserControl as ProductsCodebookEdit;
        }

        /// <summary>
        /// The editor's control of that name.
        /// </summary>
        public static T Field<T>(Control editor, string name) where T : Control
        {
            return (T)editor.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// Types into the editor's field: the field gets the focus, its text is set (the editor
        /// takes it when the field loses the focus).
        /// </summary>
        public static void Type(Control editor, string name, string text)
        {
            Control field = Field<Control>(editor, name);
            FocusOn(field);
            field.Text = text;
        }

        /// <summary>
        /// Clicks the editor window's OK (save and close): the button takes the focus first, as a
        /// mouse click gives it.
        /// </summary>
        public static void Save(Control editor)
        {
            Button ok = (Button)editor.FindForm().Controls.Find("btnOK", true).Single();
            FocusOn(ok);
            ok.PerformClick();
        }

        static void FocusOn(Control control)
        {
            Form form = control.FindForm();
            form.Activate();
            Control inner = control;
            while (inner.Controls.Count > 0 && !inner.CanSelect)
                inner = inner.Controls[0];
            inner.Focus();
            Application.DoEvents();
        }

        public static object Scalar(BusinessCore core, string sql)
        {
            return core.DBEngineMod.ExecuteScalar(System.Data.CommandType.Text, sql);
        }

        /// <summary>
        /// Selects the rows of the products (by catalogue number) in the list.
        /// </summary>
        public static void SelectProducts(Quaretix.InShop.Designer.Modules.Products.ModuleControl view, params string[] catalogueNumbers)
        {
            ProductsCodebook codebook = view.ProductsCodebook;
            codebook.DataGrid.ClearSelection();
            for (int i = 0; i < codebook.DataCollection.Count; i++)
                if (catalogueNumbers.Contains(((Product)codebook.DataCollection[i]).CatalogueNumber))
                    codebook.DataGrid.Rows[i].Selected = true;
        }

        /// <summary>
        /// The editor of the window the last command opened.
        /// </summary>
        public static ProductsCodebookEdit OpenedEditor()
        {
            return Application.OpenForms.OfType<Quaretix.InShop.Designer.Codebooks.MasterEditForm>().Last().ClientUserControl as ProductsCodebookEdit;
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
        /// The next questions the tested code asks (HTMLDialogs) are answered in turn with the
        /// buttons of those results; the list gets each question's message as it is answered.
        /// </summary>
        public static System.Collections.Generic.List<string> AnswerQuestions(params DialogResult[] answers)
        {
            System.Collections.Generic.List<string> asked = new System.Collections.Generic.List<string>();
            System.Collections.Generic.HashSet<Form> answered = new System.Collections.Generic.HashSet<Form>();
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                Form dialog = Application.OpenForms.OfType<Quaretix.InShop.Designer.GUI.Dialogs.HTMLDialog>().FirstOrDefault(f => f.Visible && !answered.Contains(f));
                if (dialog == null)
                    return;
                answered.Add(dialog);
                asked.Add(string.Join(" ", AllControls(dialog).OfType<TextBox>().Select(t => t.Text)));
                DialogResult answer = answers[asked.Count - 1];
                if (asked.Count == answers.Length)
                {
                    timer.Stop();
                    timer.Dispose();
                }
                AllControls(dialog).OfType<Button>().First(b => b.DialogResult == answer).PerformClick();
            };
            timer.Start();
            return asked;
        }

        /// <summary>
        /// The next question the tested code asks (an HTMLDialog) is answered with the button of
        /// that result.
        /// </summary>
        public static void AnswerNextQuestion(DialogResult answer)
        {
            WhenShown<Quaretix.InShop.Designer.GUI.Dialogs.HTMLDialog>(dialog =>
                AllControls(dialog).OfType<Button>().First(b => b.DialogResult == answer).PerformClick());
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
