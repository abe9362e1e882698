using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer;
using Quaretix.InShop.Designer.Modules.Menu;
using Quaretix.InShop.Designer.Modules.MoneyConnectorModule;
using Quaretix.InShop.Designer.Modules.MoneyS5ConnectorModule;
using Quaretix.InShop.Misc.Configuration;
using Quaretix.InShop.Tests.Database;
using Quaretix.InShop.Tests.Languages;

namespace Quaretix.InShop.Tests.MoneyModules
{
    /// <summary>
    /// The Designer with the Money S3 and Money S5 modules (its Modules folder holds their
    /// assemblies) on the stand-in, its data changes in a transaction rolled back at the end; the
    /// data exchange's configuration (the program's Config\config.xml) on the tests' database; the
    /// machine's common documents (where the connectors are deployed) in a folder of the tests.
    /// Modal dialogs get the answers queued for their type, any other is cancelled.
    /// </summary>
    public sealed class MoneyDesigner : IDisposable
    {
        public const int MoneyS3Item = 100511, MoneyS5Item = 100512;
        const string ShellFolders = @"Software\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders";
        static readonly string CommonDocuments = Path.Combine(Path.GetTempPath(), "inshop-common-documents");
        static readonly string ModuleFolder = CreateModuleFolder();

        readonly MainForm window;
        readonly List<KeyValuePair<Type, Action<Form>>> answers = new List<KeyValuePair<Type, Action<Form>>>();
        readonly string configFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "config.xml");
        readonly string configCopy;
        public readonly List<string> Dialogs = new List<string>();
        /// <summary>The messages of the message boxes answered.</summary>
        public readonly List<string> Messages = new List<string>();

        public MoneyDesigner()
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ShellFolders))
                key.SetValue("Common Documents", CommonDocuments);
            KeepApplicationConfiguration();
            configCopy = File.ReadAllText(configFile);
            ConfigManager config = new ConfigManager();
            config.LoadConfig(configFile);
            config.WriteValue("Shop.DatabaseLayer.ConnectionString.1", "CS", StandIn.ConnectionString);
            config.WriteValue("Shop.Directories.BusinessCore", "Config", StandIn.Settings["BusinessConfig"]);
            config.SaveConfig(configFile);

            // the modules keep their page for the process: an earlier test's page is let go
            new MoneyConnectorModule().DisposingInstance();
            new MoneyS5ConnectorModule().DisposingInstance();
            NameValueCollection settings = StandIn.Settings;
            settings.Add("LanguageFolder", CzechLanguageFolder.Path);
            settings.Add("Language", "cs-CZ");
            settings.Add("ModuleFolder", ModuleFolder);
            settings.Add("Warehouse", "1");
            window = Program.CreateMainWindow(settings);
            window.BusinessCore.DBEngineMod.BeginTransaction();
            // showing the window shows its first module (the Money S3 page may ask for its program)
            Application.Idle += Answer;
            window.Show();
        }

        public BusinessCore Core { get { return window.BusinessCore; } }

        /// <summary>
        /// The answer to the next dialog of type T.
        /// </summary>
        public void Answer<T>(Action<T> answer) where T : Form
        {
            answers.Add(new KeyValuePair<Type, Action<Form>>(typeof(T), form => answer((T)form)));
        }

        void Answer(object sender, EventArgs e)
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToArray())
            {
                Dialogs.Add(form.GetType().Name);
                FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                if (text != null) Messages.Add((string)text.GetValue(form));
                int index = answers.FindIndex(a => a.Key.IsInstanceOfType(form));
                if (index < 0)
                {
                    form.DialogResult = DialogResult.Cancel;
                    continue;
                }
                Action<Form> answer = answers[index].Value;
                answers.RemoveAt(index);
                answer(form);
            }
        }

        /// <summary>
        /// Clicks the module's tree item (again); its page.
        /// </summary>
        public Control Show(int itemID)
        {
            TreeNode node = window.ModuleTree.Nodes.Cast<TreeNode>().Single(n => ((TreeItemInfo)n.Tag).ItemID == itemID);
            window.ModuleTree.SelectedNode = null;
            window.ModuleTree.SelectedNode = node;
            Application.DoEvents();
            return itemID == MoneyS3Item ? new MoneyConnectorModule().ClientInstance : new MoneyS5ConnectorModule().ClientInstance;
        }

        public static T Find<T>(Control root, string name) where T : Control
        {
            return (T)root.Controls.Find(name, true).Single();
        }

        public static void Click(Control page, string button)
        {
            Find<ToolStrip>(page, "toolStrip1").Items[button].PerformClick();
            Application.DoEvents();
        }

        /// <summary>
        /// A private field of the page (its connector manager).
        /// </summary>
        public static T Field<T>(Control page, string name)
        {
            return (T)page.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page);
        }

        /// <summary>
        /// Chooses the item of the grid's context menu (the accounting program's code) for the row's mapping.
        /// </summary>
        public static void Map(DataGridView grid, int row, string code)
        {
            grid.CurrentCell = grid.Rows[row].Cells[1];
            grid.ContextMenuStrip.Items.OfType<ToolStripMenuItem>().First(i => i.Text == code).PerformClick();
        }

        /// <summary>
        /// Runs the wizard's exchange to its end; its result text.
        /// </summary>
        public static string Run(Form wizard, params string[] checks)
        {
            wizard.Show();
            foreach (string check in checks)
                Find<CheckBox>(wizard, check).Checked = true;
            Button start = Find<Button>(wizard, "btnStart");
            start.PerformClick();
            Stopwatch watch = Stopwatch.StartNew();
            while (!start.Enabled && watch.Elapsed < TimeSpan.FromMinutes(2))
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            return Find<Label>(wizard, "lblResult").Text;
        }

        /// <summary>
        /// Mono's web configuration, once set up (by a test's exchange, this one's or an earlier one),
        /// stands for the process's own from then on: App.config's settings (MoneyDatabaseProvider)
        /// read as missing. The process gets its own configuration system back (before the test and
        /// after it).
        /// </summary>
        static void KeepApplicationConfiguration()
        {
            if (System.Configuration.ConfigurationManager.AppSettings["MoneyDatabaseProvider"] != null)
                return;
            FieldInfo system = typeof(System.Configuration.ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic);
            Type client = typeof(System.Configuration.ConfigurationManager).Assembly.GetType("System.Configuration.ClientConfigurationSystem");
            if (system != null && client != null)
                system.SetValue(null, Activator.CreateInstance(client, true));
        }

        static string CreateModuleFolder()
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MoneyModules");
            Directory.CreateDirectory(dir);
            foreach (Type module in new[] { typeof(MoneyConnectorModule), typeof(MoneyS5ConnectorModule) })
            {
                string source = module.Assembly.Location;
                string target = Path.Combine(dir, Path.GetFileName(source));
                if (!File.Exists(target) || File.GetLastWriteTimeUtc(target) < File.GetLastWriteTimeUtc(source))
                    File.Copy(source, target, true);
            }
            return dir;
        }

        public void Dispose()
        {
            Application.Idle -= Answer;
            new MoneyConnectorModule().DisposingInstance();
            new MoneyS5ConnectorModule().DisposingInstance();
            using (window.BusinessCore.DBEngineMod)
            using (window)
                window.Close();
            File.WriteAllText(configFile, configCopy);
            KeepApplicationConfiguration();
            if (Directory.Exists(CommonDocuments)) Directory.Delete(CommonDocuments, true);
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ShellFolders))
                key.DeleteValue("Common Documents", false);
        }
    }
}
