using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Quaretix.InShop.Designer;
using Quaretix.InShop.Designer.Modules.EETSettings;
using Quaretix.InShop.Designer.Modules.Menu;
using Quaretix.InShop.Tests.Database;
using Quaretix.InShop.Tests.Languages;
using Quaretix.InShop.Tests.ShopServer;

namespace Quaretix.InShop.Tests.EET
{
    /// <summary>
    /// The Designer with the EET module (its Modules folder holds only the module's assembly), on the
    /// stand-in in a transaction that disposing the core's engine rolls back, its shop the server's
    /// stand-in (ShopServerStand, the schema shop) with the first login; and the answer to a modal
    /// dialog the tested code opens.
    /// </summary>
    public static class EETDesigner
    {
        static readonly string ModuleFolder = CreateModuleFolder();

        static string CreateModuleFolder()
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EETModules");
            string source = typeof(EETSettingsModule).Assembly.Location;
            string target = Path.Combine(dir, Path.GetFileName(source));
            Directory.CreateDirectory(dir);
            if (!File.Exists(target) || File.GetLastWriteTimeUtc(target) < File.GetLastWriteTimeUtc(source))
                File.Copy(source, target, true);
            return dir;
        }

        public static MainForm Open()
        {
            // the module keeps its control for the process (as for the Designer's one window)
            new EETSettingsModule().DisposingInstance();
            NameValueCollection settings = StandIn.Settings;
            settings.Add("LanguageFolder", CzechLanguageFolder.Path);
            settings.Add("Language", "cs-CZ");
            settings.Add("ModuleFolder", ModuleFolder);
            settings.Add("Warehouse", "1");
            MainForm window = Program.CreateMainWindow(settings);
            var config = window.Infrastructure.ConfigManager;
            config.WriteValue("Shop.Connection.1", "WWWAddress", ShopServerStand.Server.Prefix.TrimEnd('/'));
            config.WriteValue("Shop.Connection.1", "ServerUser", StandIn.Settings["UserName"]);
            config.WriteValue("Shop.Connection.1", "ServerPassword", StandIn.Settings["Password"]);
            window.BusinessCore.DBEngineMod.BeginTransaction();
            return window;
        }

        /// <summary>
        /// The window's instance of the module (the one the host calls).
        /// </summary>
        public static EETSettingsModule Module(MainForm window)
        {
            var modules = (System.Collections.Generic.List<Quaretix.InShop.Designer.Modules.IDesignerModule>)typeof(MainForm)
                .GetField("_modules", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(window);
            return modules.OfType<EETSettingsModule>().Single();
        }

        /// <summary>
        /// Clicks the module's tree item (7700001 the settings, 7700002 the transfers) and returns the
        /// module's control.
        /// </summary>
        public static Control Show(MainForm window, int itemID)
        {
            window.Show();
            window.ModuleTree.SelectedNode = null;
            window.ModuleTree.SelectedNode = Nodes(window.ModuleTree.Nodes).Single(n => ((TreeItemInfo)n.Tag).ItemID == itemID);
            Application.DoEvents();
            return new EETSettingsModule().ClientInstance;
        }

        static System.Collections.Generic.IEnumerable<TreeNode> Nodes(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                yield return node;
                foreach (TreeNode child in Nodes(node.Nodes))
                    yield return child;
            }
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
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
