using System;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer;
using Quaretix.InShop.Designer.Modules.Gifts;
using Quaretix.InShop.Designer.Modules.Menu;
using Quaretix.InShop.Tests.Database;
using Quaretix.InShop.Tests.Languages;

namespace Quaretix.InShop.Tests.Gifts
{
    /// <summary>
    /// The Designer with the gift module (its Modules folder holds only the module's assembly), on
    /// the stand-in in a transaction that disposing the core's engine rolls back; and the answer to a
    /// modal dialog the tested code opens.
    /// </summary>
    public static class GiftsDesigner
    {
        static readonly string ModuleFolder = CreateModuleFolder();

        static string CreateModuleFolder()
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GiftsModules");
            string source = typeof(OrderGiftsModule).Assembly.Location;
            string target = Path.Combine(dir, Path.GetFileName(source));
            Directory.CreateDirectory(dir);
            if (!File.Exists(target) || File.GetLastWriteTimeUtc(target) < File.GetLastWriteTimeUtc(source))
                File.Copy(source, target, true);
            return dir;
        }

        public static MainForm Open()
        {
            // the module keeps its page for the process (as for the Designer's one window): the page
            // of an earlier test's window is let go
            new OrderGiftsModule().DisposingInstance();
            NameValueCollection settings = StandIn.Settings;
            settings.Add("LanguageFolder", CzechLanguageFolder.Path);
            settings.Add("Language", "cs-CZ");
            settings.Add("ModuleFolder", ModuleFolder);
            settings.Add("Warehouse", "1");
            MainForm window = Program.CreateMainWindow(settings);
            window.BusinessCore.DBEngineMod.BeginTransaction();
            return window;
        }

        /// <summary>
        /// A product with its catalogue number and its name in the default language.
        /// </summary>
        public static void AddProduct(BusinessCore core, string catalogueNumber, string name)
        {
            core.DBEngineMod.ExecuteNonQuery(CommandType.Text, "WITH o AS (INSERT INTO ISObject (intIDISObjectType, strExternalID, intIDNest, bitIsDraft)"
                + " VALUES (4, @cat, 1, false) RETURNING intIDISObject), b AS (INSERT INTO ProductBase (strCatalogueNumber) VALUES (@cat) RETURNING intIDProductBase),"
                + " p AS (INSERT INTO Product (intIDProductBase, intIDISObject) SELECT intIDProductBase, intIDISObject FROM o, b)"
                + " INSERT INTO ProductBaseLangAttrs (intIDProductBase, intIDLanguage, strName) SELECT intIDProductBase, 1, @name FROM b",
                new System.Data.SqlClient.SqlParameter("@cat", catalogueNumber), new System.Data.SqlClient.SqlParameter("@name", name));
        }

        /// <summary>
        /// Clicks the gift module's tree item (a fresh page when the module's instance was disposed)
        /// and returns the page.
        /// </summary>
        public static Control ShowGifts(MainForm window)
        {
            Guid id = new OrderGiftsModule().ModuleUniqueID;
            TreeNode node = window.ModuleTree.Nodes.Cast<TreeNode>().Single(n => ((TreeItemInfo)n.Tag).ModuleID == id);
            window.ModuleTree.SelectedNode = null;
            window.ModuleTree.SelectedNode = node;
            return new OrderGiftsModule().ClientInstance;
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
