using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Quaretix.InShop.Designer;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Designer.Modules.Gifts;
using Quaretix.InShop.Designer.Modules.Menu;
using Quaretix.InShop.Tests.Database;
using Quaretix.InShop.Tests.Languages;

namespace Quaretix.InShop.Tests.Gifts
{
    /// <summary>
    /// The Designer with the gift module and the products module it picks products from (its Modules
    /// folder holds their assemblies), on the stand-in in a transaction that disposing the core's
    /// engine rolls back; and the answer to a modal dialog the tested code opens.
    /// </summary>
    public static class GiftsDesigner
    {
        static readonly string ModuleFolder = CreateModuleFolder();

        static string CreateModuleFolder()
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GiftsModules");
            Directory.CreateDirectory(dir);
            foreach (Type module in new[] { typeof(OrderGiftsModule), typeof(ProductsModule) })
            {
                string source = module.Assembly.Location;
                string target = Path.Combine(dir, Path.GetFileName(source));
                if (!File.Exists(target) || File.GetLastWriteTimeUtc(target) < File.GetLastWriteTimeUtc(source))
                    File.Copy(source, target, true);
            }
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
