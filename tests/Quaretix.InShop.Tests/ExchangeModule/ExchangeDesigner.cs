using System;
using System.Collections.Specialized;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Quaretix.InShop.DataExchange;
using Quaretix.InShop.Designer;
using Quaretix.InShop.Designer.Modules.Exchange;
using Quaretix.InShop.Misc.Configuration;
using Quaretix.InShop.Tests.Database;
using Quaretix.InShop.Tests.Languages;

namespace Quaretix.InShop.Tests.ExchangeModule
{
    /// <summary>
    /// The Designer with the exchange module (its Modules folder holds only the module's assembly) on
    /// the stand-in. The exchange runs its own connection (the configuration Config/config.xml of the
    /// program's folder, here pointed at the stand-in), so what a test adds is committed and taken
    /// away again (RemoveProducts). The exchange client's templates lie beside the test host's
    /// folder while the Designer is open.
    /// </summary>
    public sealed class ExchangeDesigner : IDisposable
    {
        /// <summary>
        /// A Modules folder with the exchange module's assembly and those of the other modules given
        /// (a folder for each set of modules).
        /// </summary>
        static string CreateModuleFolder(Type[] others)
        {
            Type[] modules = new[] { typeof(Exchange) }.Concat(others).ToArray();
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, string.Concat(modules.Select(m => m.Name)) + "Modules");
            Directory.CreateDirectory(dir);
            foreach (Type module in modules)
            {
                string source = module.Assembly.Location;
                string target = Path.Combine(dir, Path.GetFileName(source));
                if (!File.Exists(target) || File.GetLastWriteTimeUtc(target) < File.GetLastWriteTimeUtc(source))
                    File.Copy(source, target, true);
            }
            return dir;
        }

        readonly string configFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "config.xml");
        readonly string originalConfig;
        readonly string templates = Path.Combine(InshopInstaller.GetRoot(), "ExchangeClient");
        readonly bool installedTemplates;

        public readonly string Dir = Path.Combine(Path.GetTempPath(), "inshop-exchange-module-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// The Designer on the stand-in, with the other modules given beside the exchange module; with
        /// shopServer, its shop connection is the shop server stand-in's (its host and port, the
        /// address without scheme as the exchange's options read it, and the shop's account).
        /// </summary>
        public ExchangeDesigner(bool shopServer = false, params Type[] otherModules)
        {
            Directory.CreateDirectory(Dir);
            originalConfig = File.ReadAllText(configFile);
            ConfigManager config = new ConfigManager();
            config.LoadConfig(configFile);
            config.WriteValue("Shop.DatabaseLayer.ConnectionString.1", "CS", StandIn.ConnectionString);
            config.WriteValue("Shop.Directories.BusinessCore", "Config", StandIn.Settings["BusinessConfig"]);
            if (shopServer)
            {
                config.WriteValue("Shop.Connection.1", "WWWAddress", new Uri(ShopServer.ShopServerStand.Server.Prefix).Authority);
                config.WriteValue("Shop.Connection.1", "ServerUser", StandIn.Settings["UserName"]);
                config.WriteValue("Shop.Connection.1", "ServerPassword", StandIn.Settings["Password"]);
            }
            config.SaveConfig(configFile);

            // the build's templates, also over those there (a test's upload scheme changes one)
            installedTemplates = !File.Exists(Path.Combine(templates, "exchange_templates.xml"));
            Directory.CreateDirectory(templates);
            foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "ExchangeClient")))
                File.Copy(file, Path.Combine(templates, Path.GetFileName(file)), true);

            // the module keeps its page for the process (as for the Designer's one window)
            new Exchange().DisposingInstance();
            NameValueCollection settings = StandIn.Settings;
            settings.Add("LanguageFolder", CzechLanguageFolder.Path);
            settings.Add("Language", "cs-CZ");
            settings.Add("ModuleFolder", CreateModuleFolder(otherModules));
            settings.Add("Warehouse", "1");
            Window = Program.CreateMainWindow(settings);
            Window.Show();
        }

        public MainForm Window { get; private set; }

        /// <summary>
        /// A method of the exchange module, as the other modules call it.
        /// </summary>
        public object Invoke(string method, params object[] parameters)
        {
            return Window.Infrastructure.InterModuleMethodInvoker.InvokeModuleMethod("Exchange", method, parameters);
        }

        /// <summary>
        /// A product with its catalogue number, name and EAN, committed.
        /// </summary>
        public static void AddProduct(string catalogueNumber, string name, string ean)
        {
            using (var db = StandIn.Open())
                db.ExecuteNonQuery(CommandType.Text, "WITH o AS (INSERT INTO ISObject (intIDISObjectType, strExternalID, intIDNest, bitIsDraft, bitIsDeleted)"
                    + " VALUES (4, @cat, 1, false, false) RETURNING intIDISObject), b AS (INSERT INTO ProductBase (strCatalogueNumber) VALUES (@cat) RETURNING intIDProductBase),"
                    + " p AS (INSERT INTO Product (intIDProductBase, intIDISObject, strEAN) SELECT intIDProductBase, intIDISObject, @ean FROM o, b)"
                    + " INSERT INTO ProductBaseLangAttrs (intIDProductBase, intIDLanguage, strName) SELECT intIDProductBase, 1, @name FROM b",
                    new SqlParameter("@cat", catalogueNumber), new SqlParameter("@name", name), new SqlParameter("@ean", ean));
        }

        /// <summary>
        /// The products' catalogue number, name and EAN ("X-1 Hrnek 123"), by catalogue number.
        /// </summary>
        public static string[] Products()
        {
            using (var db = StandIn.Open())
            using (var reader = db.ExecuteReader(CommandType.Text, "SELECT b.strCatalogueNumber, a.strName, p.strEAN FROM Product p"
                + " JOIN ProductBase b ON b.intIDProductBase = p.intIDProductBase LEFT JOIN ProductBaseLangAttrs a ON a.intIDProductBase = b.intIDProductBase"
                + " JOIN ISObject o ON o.intIDISObject = p.intIDISObject WHERE NOT coalesce(o.bitIsDeleted, false) ORDER BY b.strCatalogueNumber"))
            {
                var rows = new System.Collections.Generic.List<string>();
                while (reader.Read())
                    rows.Add(reader[0] + " " + reader[1] + " " + reader[2]);
                return rows.ToArray();
            }
        }

        public static void RemoveProducts()
        {
            using (var db = StandIn.Open())
                db.ExecuteNonQuery(CommandType.Text, "DELETE FROM ProductBaseLangAttrs; DELETE FROM Product; DELETE FROM ProductBase;"
                    + " DELETE FROM ISObject WHERE intIDISObjectType = 4");
        }

        /// <summary>
        /// Once a form of type T is shown (a modal dialog the next call opens), answer runs with it.
        /// </summary>
        public static void WhenShown<T>(Action<T> answer) where T : Form
        {
            When(() => Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible), answer);
        }

        /// <summary>
        /// Once found gives something (checked while the message loop runs), answer runs with it;
        /// after two minutes without it the open dialogs are closed instead.
        /// </summary>
        public static void When<T>(Func<T> found, Action<T> answer) where T : class
        {
            DateTime end = DateTime.Now.AddMinutes(2);
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                T value = found();
                if (value == null && DateTime.Now < end)
                    return;
                timer.Stop();
                timer.Dispose();
                if (value != null)
                    answer(value);
                else
                    // what the test waits for did not come: its dialogs are closed, so it goes on
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                        form.Close();
            };
            timer.Start();
        }

        /// <summary>
        /// The control of that name inside the parent.
        /// </summary>
        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        public void Dispose()
        {
            new Exchange().DisposingInstance();
            using (Window.BusinessCore.DBEngineMod)
                Window.Dispose();
            using (var db = StandIn.Open())
            {
                // the catalogue import's last settings (profile "$Last"), which the next wizard takes over
                db.ExecuteNonQuery(CommandType.Text, "DELETE FROM DesignerConfig WHERE strSection = 'Import.Profiles'");
            }
            File.WriteAllText(configFile, originalConfig);
            if (installedTemplates)
                try { Directory.Delete(templates, true); } catch (IOException) { }
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }
    }
}
