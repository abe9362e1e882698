using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Designer;
using Quaretix.InShop.Designer.Modules.EETSettings;
using Quaretix.InShop.Designer.Modules.Orders;
using Quaretix.InShop.Designer.Modules.Menu;
using Quaretix.InShop.Tests.Database;
using Quaretix.InShop.Tests.Languages;
using Quaretix.InShop.Tests.ShopServer;
using Xunit;

namespace Quaretix.InShop.Tests.EET
{
    /// <summary>
    /// The Designer with the EET module and the orders module whose order editor hosts its tab (its
    /// Modules folder holds their assemblies), on the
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
            Directory.CreateDirectory(dir);
            foreach (Type module in new[] { typeof(EETSettingsModule), typeof(OrdersModule) })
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
            // the modules keep their controls for the process (as for the Designer's one window)
            new EETSettingsModule().DisposingInstance();
            new OrdersModule().DisposingInstance();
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
        /// An active Czech EET provider (EET-CZ) in the database.
        /// </summary>
        public static void ActivateEET(DBEngine db)
        {
            db.ExecuteNonQuery(CommandType.Text, "WITH o AS (INSERT INTO ISObject (intIDISObjectType, strExternalID, intIDNest, bitIsDraft) VALUES (10001, 'EET-CZ', 1, false)"
                + " RETURNING intIDISObject) INSERT INTO EetProvider (bitActive, strCode, strName, bitForAllCountries, intIDISObject) SELECT true, 'EET-CZ', 'EET', true, intIDISObject FROM o");
        }

        /// <summary>
        /// An order subject to EET (in CZK, its price to pay given) with its payment in the state
        /// given; its id.
        /// </summary>
        public static int AddOrder(DBEngine db, string uniqueID, string documentNumber, double price, EnumPaymentState paymentState)
        {
            int order = Convert.ToInt32(db.ExecuteScalar(CommandType.Text, "WITH o AS (INSERT INTO ISObject (intIDISObjectType, strExternalID, intIDNest, bitIsDraft)"
                + " VALUES (5, @uid, 1, false) RETURNING intIDISObject) INSERT INTO \"Order\" (intOrderState, datCreatedOn, strDocumentNumber, intIDCurrency,"
                + " numCustomerPriceAndPostagePackingWithVAT, bitIsEETDue, intIDISObject) SELECT 1, now(), @doc, 1, @price, true, intIDISObject FROM o RETURNING intIDOrder",
                new SqlParameter("@uid", uniqueID), new SqlParameter("@doc", documentNumber), new SqlParameter("@price", price)));
            db.ExecuteNonQuery(CommandType.Text, "WITH o AS (INSERT INTO ISObject (intIDISObjectType, strExternalID, intIDNest, bitIsDraft) VALUES (25, @uid || '-PAY', 1, false)"
                + " RETURNING intIDISObject) INSERT INTO OrderPaymentMethod (intIDOrder, strNameForMerch, intPaymentState, bitRefused, bitAdditionalPayment, bitIssuedByCustomer, intIDISObject)"
                + " SELECT @order, 'Převodem', @state, false, false, true, intIDISObject FROM o",
                new SqlParameter("@uid", uniqueID), new SqlParameter("@order", order), new SqlParameter("@state", (short)paymentState));
            return order;
        }

        /// <summary>
        /// A successful sales report of the order (sent a day ago).
        /// </summary>
        public static void AddReportedSale(DBEngine db, int order, double amount, string transferDocID)
        {
            db.ExecuteNonQuery(CommandType.Text, "INSERT INTO EetTransferRecord (intIDOrder, intIDEETProvider, guidguid, datCreatedOn, datTransferDate, datSendOn,"
                + " intState, numPaidAmount, numOriginalAmount, intTransferType, strTransferDocID) SELECT @o, intIDEETProvider, @g, now() - interval '1 day',"
                + " now() - interval '1 day', now() - interval '1 day', 100, @amount, @amount, 1, @doc FROM EetProvider",
                new SqlParameter("@o", order), new SqlParameter("@g", Guid.NewGuid()), new SqlParameter("@amount", amount), new SqlParameter("@doc", transferDocID));
        }

        /// <summary>
        /// Runs the test with the shop's database (committed: the server reads it) and removes the
        /// orders, their EET records and the provider from it afterwards.
        /// </summary>
        public static void WithShop(Action<DBEngine> test)
        {
            bool started = ShopServerStand.Server != null;
            using (DBEngine shop = ShopServerStand.OpenShop())
            {
                try
                {
                    test(shop);
                }
                finally
                {
                    shop.ExecuteNonQuery(CommandType.Text, "CREATE TEMP TABLE eet_test AS SELECT o.intIDOrder, o.intIDISObject FROM \"Order\" o"
                        + " JOIN ISObject i ON i.intIDISObject = o.intIDISObject WHERE i.strExternalID LIKE 'EET-TEST-%';"
                        + " DELETE FROM EetTransferRecordLog WHERE intIDTransferRecord IN (SELECT intIDTransferRecord FROM EetTransferRecord WHERE intIDOrder IN (SELECT intIDOrder FROM eet_test));"
                        + " DELETE FROM EetTransferRecord WHERE intIDOrder IN (SELECT intIDOrder FROM eet_test);"
                        + " DELETE FROM ISObject WHERE intIDISObject IN (SELECT intIDISObject FROM OrderPaymentMethod WHERE intIDOrder IN (SELECT intIDOrder FROM eet_test));"
                        + " DELETE FROM OrderPaymentMethod WHERE intIDOrder IN (SELECT intIDOrder FROM eet_test);"
                        + " DELETE FROM \"Order\" WHERE intIDOrder IN (SELECT intIDOrder FROM eet_test);"
                        + " DELETE FROM ISObject WHERE intIDISObject IN (SELECT intIDISObject FROM eet_test UNION SELECT intIDISObject FROM EetProvider WHERE strCode = 'EET-CZ');"
                        + " DELETE FROM EetProvider WHERE strCode = 'EET-CZ'; DROP TABLE eet_test");
                }
            }
        }

        /// <summary>
        /// Runs action, answering the modal windows it opens in turn (each answer gives the window's
        /// result; an answer's error closes the window and is thrown); gives each window's type,
        /// caption and texts.
        /// </summary>
        public static List<string> Answering(Action action, params Func<Form, DialogResult>[] answers)
        {
            List<string> shown = new List<string>();
            List<Form> done = new List<Form>(Application.OpenForms.Cast<Form>());
            Exception error = null;
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.Modal && !done.Contains(f));
                if (form == null || shown.Count == answers.Length)
                    return;
                done.Add(form);
                shown.Add(form.GetType().Name + ": " + form.Text + ": " + string.Join(" ", Texts(form)));
                try
                {
                    form.DialogResult = answers[shown.Count - 1](form);
                }
                catch (Exception e)
                {
                    // the window is closed, the test fails with the answer's error
                    error = e;
                    form.DialogResult = DialogResult.Cancel;
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Stop();
                timer.Dispose();
            }
            if (error != null)
                throw error;
            return shown;
        }

        static IEnumerable<string> Texts(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                if (child is TextBox)
                    yield return child.Text;
                foreach (string text in Texts(child))
                    yield return text;
            }
        }

        public static void WaitFor(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(30), "timed out");
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }
    }
}
