/*
 * Drives the Designer's dashboard in a real MainForm from Program.CreateMainWindow and checks what
 * its tiles show. The orders tile reads from a ShopServer.exe process on a free loopback port.
 * WithOrders therefore commits its orders on a separate engine, points the shop connection at the
 * server, and deletes the orders in a finally block. The scheduler tests insert through the
 * window's own engine after BeginTransaction, and Close disposes that engine with the window.
 * Tiles load asynchronously, so checks poll with WaitFor while pumping the message loop, and links
 * and search boxes are driven by invoking their protected handlers through reflection.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Designer;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.Modules.Orders;
using Quaretix.InShop.Designer.Modules.Menu;
using Quaretix.InShop.Tests.Database;
using Quaretix.InShop.Tests.Languages;
using Xunit;

namespace Quaretix.InShop.Tests.DashBoard
{
    /// <summary>
    /// The dashboard as the Designer shows it: its orders tile over the shop server's stand-in
    /// (stubs/ShopServer, started on a free port), its scheduler tile over the database, and the
    /// module's calls. The orders the server reads are committed for the test and removed after it.
    /// </summary>
    [Collection("WinForms")]
    public class DashBoardTests
    {
        [Fact]
        public void OrdersTile_ShowsTheShopsOrdersByPeriodAndState()
        {
            WithOrders(window =>
            {
                Control tile = Tile(window, "OrdersWidgetControl");
                // The wait ends when today's count has replaced the dash placeholder and the EET
                // queue shows (0), so both loads have finished.
                WaitFor(() => Text(tile, "lblTodayCount") != "–" && Text(tile, "lblEETQueueLen") == "(0)");

                // New orders are the two created after the last download time WithOrders sets, an
                // hour before today's midnight: today at 08:00 and 09:00. They total 1000 + 500 =
                // 1500 without VAT and 1210 + 605 = 1815 with it.
                Assert.Equal("2", Text(tile, "lblNewOrdersCount"));
                Assert.Equal(1500d.ToString("C0"), Text(tile, "lblNewPriceWithoutVat"));
                Assert.Equal(1815d.ToString("C0"), Text(tile, "lblNewPriceWithVat"));
                // The single order with a cancel request is yesterday's, which is not new, so this
                // count spans all orders.
                Assert.Equal("1", Text(tile, "lblNewCancelRequestCount"));
                Assert.Equal("2", Text(tile, "lblTodayCount"));
                Assert.Equal("1", Text(tile, "lblYesterdayCount"));
                // 4 orders in 7 days: 1 a day, 2500 / 7 a day
                Assert.Equal("1", Text(tile, "lblAvgCount"));
                Assert.Equal((2500d / 7).ToString("C0"), Text(tile, "lblAvgPrice"));
                // Unexecuted orders are those whose state is not 8. Today's is the 08:00 order,
                // yesterday's is its only order, and across all days they are those two plus the
                // one 40 days old: 3 orders, 1000 + 300 + 400 = 1700.
                Assert.Equal("1", Text(tile, "lblTodayUnexecutedCount"));
                Assert.Equal("1", Text(tile, "lblYesterdayUnexecutedCount"));
                Assert.Equal("3", Text(tile, "lblAllUnexecutedCount"));
                Assert.Equal(1700d.ToString("C0"), Text(tile, "lblAllUnexecutedPrice"));
                // EET is not set up in the shop: the link to its settings shows
                WaitFor(() => tile.Controls.Find("linkLblSetupEET", true)[0].Visible);
                // the EET responsibility is not accepted: its warning stands in the messages tile
                WaitFor(() => Warnings(window).Contains("eet"));
            });
        }

        [Fact]
        public void OrdersTile_LinksAndSearchOpenTheOrdersListWithTheirFilter()
        {
            WithOrders(window =>
            {
                Control tile = Tile(window, "OrdersWidgetControl");
                WaitFor(() => Text(tile, "lblTodayCount") != "–");

                // yesterday's unexecuted orders
                Click(tile, "linkLblShowYesterdayUnexecuted");
                // Following the link must switch the module tree to the orders module.
                Assert.Equal(OrdersModule.TreeItemID, ((TreeItemInfo)window.ModuleTree.SelectedNode.Tag).ItemID);
                Assert.Equal(new[] { "2024003" }, ListedOrders());
                // the last 7 days' orders, newest first
                Click(tile, "linkLblShowPast");
                // The past link lists the last seven days newest first: today 09:00, today 08:00,
                // yesterday, three days ago. The order 40 days old is left out.
                Assert.Equal(new[] { "2024002", "2024001", "2024003", "2024004" }, ListedOrders());

                // the searches look in all days
                Search(tile, "eSearchNum", "2024005");
                Assert.Equal(new[] { "2024005" }, ListedOrders());
                Search(tile, "eSearchByCustomer", "Novák");
                // The surname search matches the two orders whose invoice address carries that
                // surname, today's at 08:00 and yesterday's.
                Assert.Equal(new[] { "2024001", "2024003" }, ListedOrders());
            });
        }

        [Fact]
        public void OrdersTile_WithTheShopServerStopped_ShowsTheConnectionError()
        {
            // Nothing listens on the fresh free port, yet the shop is configured, so the tile's
            // request must fail.
            MainForm window = OpenDesigner(FreePort(), true);
            try
            {
                SelectDashboard(window);
                Control tile = Tile(window, "OrdersWidgetControl");
                WaitFor(() => tile.Controls.Find("pnlError", true)[0].Visible);

                Assert.NotEqual(string.Empty, Text(tile, "lblError"));
                // Today's count keeps its dash placeholder because no data arrived.
                Assert.Equal("–", Text(tile, "lblTodayCount"));
            }
            finally
            {
                Close(window);
            }
        }

        [Fact]
        public void SchedulerTile_ShowsTheRunsOfTodayYesterdayAndTheLastSevenDays()
        {
            // Port 0 with no shop writes the shop connection settings empty.
            MainForm window = OpenDesigner(0, false);
            DBEngine db = window.BusinessCore.DBEngineMod;
            try
            {
                db.BeginTransaction();
                int task = AddTask(db, "Test task");
                // Runs and their results: today 2 s success and 4 s error, yesterday 6 s
                // cancelled, four days ago 1 s skipped, and ten days ago 1 s success outside the
                // seven days.
                AddRun(db, task, DateTime.Today.AddMinutes(10), 2, 1);
                AddRun(db, task, DateTime.Today.AddMinutes(20), 4, 3);
                AddRun(db, task, DateTime.Today.AddDays(-1).AddHours(12), 6, 5);
                AddRun(db, task, DateTime.Today.AddDays(-4), 1, 4);
                AddRun(db, task, DateTime.Today.AddDays(-10), 1, 1);
                SelectDashboard(window);
                Control tile = Tile(window, "SchedulerTaskWidgetControl");
                DataGridView grid = (DataGridView)tile.Controls.Find("dgvScheduledTasks", true)[0];
                WaitFor(() => grid.Rows.Count > 0 && grid.Rows[0].Cells[0].Value != null);

                // Seven days hold four runs, today's two, yesterday's and the one four days ago;
                // the run ten days ago is excluded.
                Assert.Equal(new[] { "2", "1", "4" }, new[] { "lblTodayCount", "lblYesterdayCount", "lbl7DayCount" }.Select(n => Text(tile, n)));
                // Only today's 4 s run failed with an error, so today and the seven days show 1
                // and yesterday 0.
                Assert.Equal(new[] { "1", "0", "1" }, new[] { "lblWithErrToday", "lblWithErrYesterday", "lblWithErr7Day" }.Select(n => Text(tile, n)));
                // cancelled, skipped (and warnings, unknown results) are the unsuccessful ones
                Assert.Equal(new[] { "0", "1", "2" }, new[] { "lblUnsuccesToday", "lblUnsuccesYesterday", "lblUnsucces7Day" }.Select(n => Text(tile, n)));
                // Averages: today (2 + 4) / 2 = 3 s, yesterday 6 s, seven days (2 + 4 + 6 + 1) / 4
                // = 3.25 s, shown as minutes:seconds with a comma before the milliseconds.
                Assert.Equal(new[] { "0:03,000", "0:06,000", "0:03,250" }, new[] { "lblAvgTimeToday", "lblAvgTimeYesterday", "lblAvgTime7Day" }.Select(n => Text(tile, n)));
                // The grid row shows the task's name with the last and next run times AddTask
                // stored.
                Assert.Equal(new object[] { "Test task", "00:30", "01:15" }, grid.Rows[0].Cells.Cast<DataGridViewCell>().Select(c => c.Value));
            }
            finally
            {
                Close(window);
            }
        }

        [Fact]
        public void ModuleCalls_SuspendStopsTheLoadingResumeAndCheckAgendsStatusReload()
        {
            MainForm window = OpenDesigner(0, false);
            DBEngine db = window.BusinessCore.DBEngineMod;
            var host = window.Infrastructure.InterModuleMethodInvoker;
            try
            {
                db.BeginTransaction();
                int task = AddTask(db, "Test task");
                AddRun(db, task, DateTime.Today.AddMinutes(10), 2, 1);
                SelectDashboard(window);
                Control tile = Tile(window, "SchedulerTaskWidgetControl");
                // The wait ensures the tile has loaded once, counting the single run, before the
                // second run is added.
                WaitFor(() => Text(tile, "lblTodayCount") == "1");

                // While the module is suspended, CheckAgendsStatus must not reload, so the count
                // stays 1. After Resume the same call reloads and shows 2.
                AddRun(db, task, DateTime.Today.AddMinutes(20), 2, 1);
                host.InvokeModuleMethod("DashBoard", "Suspend");
                host.InvokeModuleMethod("DashBoard", "CheckAgendsStatus");
                Assert.Equal("1", Text(tile, "lblTodayCount"));
                host.InvokeModuleMethod("DashBoard", "Resume");
                host.InvokeModuleMethod("DashBoard", "CheckAgendsStatus");
                Assert.Equal("2", Text(tile, "lblTodayCount"));

                // A row written straight into DesignerConfig is unseen by SQLConfig until
                // ReloadSQLConfig rereads it.
                db.ExecuteNonQuery(CommandType.Text, "INSERT INTO DesignerConfig (strSection, strKey, strValue) VALUES ('Modules.DashBoard', 'Test', 'x')");
                Assert.False(window.Infrastructure.SQLConfig.ValueExists("Modules.DashBoard", "Test"));
                host.InvokeModuleMethod("DashBoard", "ReloadSQLConfig");
                Assert.Equal("x", window.Infrastructure.SQLConfig.ReadString("Modules.DashBoard", "Test"));
            }
            finally
            {
                // Resume runs again in finally, so an assertion failing between Suspend and Resume
                // never leaves the module suspended.
                host.InvokeModuleMethod("DashBoard", "Resume");
                Close(window);
            }
        }

        /// <summary>
        /// The shop's orders (committed, the server reads them), the server on a free port and the
        /// Designer's dashboard over it; the orders are removed afterwards.
        /// </summary>
        static void WithOrders(Action<MainForm> test)
        {
            DateTime today = DateTime.Today;
            List<int> orders = new List<int>();
            // The orders go through a separate engine with no transaction, so they are committed
            // and the server process can read them.
            using (DBEngine db = StandIn.Open())
            {
                try
                {
                    // Arguments: document number, creation time, state, price without and with
                    // VAT, cancel flag and customer surname.
                    orders.Add(AddOrder(db, "2024001", today.AddHours(8), 1, 1000, 1210, false, "Novák"));        // today, new, unexecuted
                    orders.Add(AddOrder(db, "2024002", today.AddHours(9), 8, 500, 605, false, "Svobodová"));      // today, new, finished
                    orders.Add(AddOrder(db, "2024003", today.AddDays(-1).AddHours(10), 2, 300, 363, true, "Novák")); // yesterday, unexecuted, its cancel requested
                    orders.Add(AddOrder(db, "2024004", today.AddDays(-3), 8, 700, 847, false, "Dvořák"));         // in 7 days, finished
                    orders.Add(AddOrder(db, "2024005", today.AddDays(-40), 5, 400, 484, false, "Svobodová"));     // in 3 months, unexecuted
                    // The last download time is replaced by an hour before today's midnight, in
                    // sortable "s" format. Today's orders therefore count as new, and older ones
                    // do not.
                    db.ExecuteNonQuery(CommandType.Text, "DELETE FROM SVR_Garbage WHERE strKey = 'LastOrdersDownloadDate'");
                    db.ExecuteNonQuery(CommandType.Text, "INSERT INTO SVR_Garbage (strKey, strValue) VALUES ('LastOrdersDownloadDate', @v)",
                        new SqlParameter("@v", today.AddHours(-1).ToString("s")));
                    int port = FreePort();
                    // The server is killed in the inner finally and then disposed by the using.
                    using (Process server = StartShopServer(port))
                    {
                        MainForm window = OpenDesigner(port, true);
                        try
                        {
                            SelectDashboard(window);
                            test(window);
                        }
                        finally
                        {
                            Close(window);
                            // The window is closed before the server is killed.
                            server.Kill();
                        }
                    }
                }
                finally
                {
                    // Each address is deleted first, because the subquery that finds it reads the
                    // order row, which must still exist.
                    foreach (int id in orders)
                        db.ExecuteNonQuery(CommandType.Text, "DELETE FROM Address WHERE intIDAddress = (SELECT intIDInvoiceAddress FROM \"Order\" WHERE intIDOrder = @id);"
                            + " DELETE FROM \"Order\" WHERE intIDOrder = @id", new SqlParameter("@id", id));
                    db.ExecuteNonQuery(CommandType.Text, "DELETE FROM SVR_Garbage WHERE strKey = 'LastOrdersDownloadDate'");
                }
            }
        }

        /// <summary>
        /// An order of the number and state, its invoice address the customer's (surname).
        /// </summary>
        static int AddOrder(DBEngine db, string number, DateTime createdOn, int state, double price, double priceWithVat, bool cancelRequested, string customer)
        {
            // One statement inserts the address, then the order pointing at that address's new id,
            // and returns the order's id.
            return Convert.ToInt32(db.ExecuteScalar(CommandType.Text, "WITH a AS (INSERT INTO Address (strSurname) VALUES (@customer) RETURNING intIDAddress)"
                + " INSERT INTO \"Order\" (strDocumentNumber, intOrderState, datCreatedOn, numMerchantPrice, numMerchantPriceWithVAT, bitCancelRequested, intIDInvoiceAddress)"
                + " SELECT @number, @state, @created, @price, @priceWithVat, @cancel, intIDAddress FROM a RETURNING intIDOrder", new SqlParameter("@customer", customer),
                new SqlParameter("@number", number), new SqlParameter("@state", state), new SqlParameter("@created", createdOn),
                new SqlParameter("@price", price), new SqlParameter("@priceWithVat", priceWithVat), new SqlParameter("@cancel", cancelRequested)));
        }

        /// <summary>
        /// An enabled task, last run at 00:30, next at 01:15.
        /// </summary>
        static int AddTask(DBEngine db, string name)
        {
            // The task's base row and its enabled timing row are inserted first, because the
            // scheduled task references both by their returned ids.
            object taskBase = db.ExecuteScalar(CommandType.Text, "INSERT INTO SCHED_TaskBase (strTaskIdent) VALUES ('RefreshOrders') RETURNING intIDTaskBase");
            object timing = db.ExecuteScalar(CommandType.Text, "INSERT INTO SCHED_TaskTiming (bitEnabled, intPeriod) VALUES (true, 15) RETURNING intIDTaskTiming");
            return Convert.ToInt32(db.ExecuteScalar(CommandType.Text, "INSERT INTO SCHED_ScheduledTask (intIDTaskBase, intIDTaskTiming, strName, datLastRunTime, datNextPlannedTime, intLastResult) " +
                "VALUES (@base, @timing, @name, @last, @next, 1) RETURNING intIDScheduledTask", new SqlParameter("@base", taskBase), new SqlParameter("@timing", timing),
                new SqlParameter("@name", name), new SqlParameter("@last", DateTime.Today.AddMinutes(30)), new SqlParameter("@next", DateTime.Today.AddMinutes(75))));
        }

        /// <param name="result">TaskRunResultEnum: 1 Success, 3 Error, 4 Skip, 5 Cancelled</param>
        static void AddRun(DBEngine db, int task, DateTime run, int seconds, int result)
        {
            // datFinished is the run time plus the given seconds, and the tile takes its durations
            // from these two times.
            db.ExecuteNonQuery(CommandType.Text, "INSERT INTO SCHED_ScheduledTaskRun (intIDScheduledTask, datRun, datFinished, intTaskResult) VALUES (@task, @run, @finished, @result)",
                new SqlParameter("@task", task), new SqlParameter("@run", run), new SqlParameter("@finished", run.AddSeconds(seconds)), new SqlParameter("@result", result));
        }

        /// <summary>
        /// The Designer (not shown yet) with the dashboard module and the orders module; with
        /// the shop, its web address is 127.0.0.1 at the port, with the login the exchange uses.
        /// </summary>
        static MainForm OpenDesigner(int port, bool withShop)
        {
            // the orders module keeps its list for the process (as for the Designer's one window)
            new OrdersModule().DisposingInstance();
            NameValueCollection settings = StandIn.Settings;
            // The language is set to Czech, cs-CZ, from CzechLanguageFolder.
            settings.Add("LanguageFolder", CzechLanguageFolder.Path);
            settings.Add("Language", "cs-CZ");
            settings.Add("ModuleFolder", ModuleFolder);
            settings.Add("Warehouse", "1");
            // CreateMainWindow builds the window without showing it; SelectDashboard shows it.
            MainForm window = Program.CreateMainWindow(settings);
            var config = window.Infrastructure.ConfigManager;
            // Shop connection 1 is written after the window is created and before the dashboard is
            // selected, so the tiles read it when they load.
            config.WriteValue("Shop.Connection.1", "WWWAddress", withShop ? "127.0.0.1:" + port : string.Empty);
            config.WriteValue("Shop.Connection.1", "ServerUser", withShop ? "admin" : string.Empty);
            config.WriteValue("Shop.Connection.1", "ServerPassword", withShop ? "InShop-Start-1" : string.Empty);
            return window;
        }

        /// <summary>
        /// Shows the window and the dashboard (its tiles load their data).
        /// </summary>
        static void SelectDashboard(MainForm window)
        {
            window.Show();
            // The dashboard node is found by its title; Single throws if it is missing or
            // repeated.
            window.ModuleTree.SelectedNode = window.ModuleTree.Nodes.Cast<TreeNode>().Single(n => ((TreeItemInfo)n.Tag).Title == "DashBoard");
            Application.DoEvents();
        }

        static void Close(MainForm window)
        {
            // Nested usings dispose innermost first, so the window is disposed before its engine.
            using (window.BusinessCore.DBEngineMod)
            using (window)
                window.Close();
        }

        static Process StartShopServer(int port)
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ShopServer.exe");
            string arguments = string.Format("--port {0} --connection \"{1}\" --config \"{2}\"", port, StandIn.ConnectionString, StandIn.Settings["BusinessConfig"]);
            // On Unix the server is started through mono, with the quoted executable path as its
            // first argument.
            bool mono = Environment.OSVersion.Platform == PlatformID.Unix;
            Process server = Process.Start(new ProcessStartInfo(mono ? "mono" : exe, mono ? "\"" + exe + "\" " + arguments : arguments)
            { UseShellExecute = false, RedirectStandardOutput = true, CreateNoWindow = true });
            // Reading the first output line blocks until the server writes. It must begin with
            // "Listening on", so the tests continue only once the server reports it is listening.
            string line = server.StandardOutput.ReadLine();
            Assert.StartsWith("Listening on", line);
            return server;
        }

        static int FreePort()
        {
            // Port 0 lets the system choose a free port. The listener is stopped at once so the
            // server or a test can use that port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        static Control Tile(MainForm window, string typeName)
        {
            // The first control whose type has that name is taken, searching depth first.
            return All(window).First(c => c.GetType().Name == typeName);
        }

        /// <summary>
        /// Yields each child before its own descendants, a depth-first walk in control order.
        /// </summary>
        static IEnumerable<Control> All(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control c in All(child)) yield return c;
            }
        }

        static string Text(Control tile, string name)
        {
            // Gives the text of the first control with that name anywhere under the tile.
            return tile.Controls.Find(name, true)[0].Text;
        }

        /// <summary>
        /// The keys of the warnings in the dashboard's messages tile.
        /// </summary>
        static List<string> Warnings(MainForm window)
        {
            var panel = (Quaretix.InShop.Designer.GUI.Components.WarningPanel)All(Tile(window, "MessagesWidgetControl")).First(c => c is Quaretix.InShop.Designer.GUI.Components.WarningPanel);
            return panel.Items.Select(i => i.Key).ToList();
        }

        /// <summary>
        /// The numbers of the orders the orders module's list shows, in its order.
        /// </summary>
        static string[] ListedOrders()
        {
            // A fresh OrdersModule reaches the same list the link opened, because the module keeps
            // its list for the process.
            DataGridView grid = ((BaseCodebook)new OrdersModule().ClientInstance).DataGrid;
            return grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells["documentnumber"].Value).ToArray();
        }

        /// <summary>
        /// Types the text into the tile's search box and presses Enter.
        /// </summary>
        static void Search(Control tile, string box, string text)
        {
            TextBox search = (TextBox)tile.Controls.Find(box, true)[0];
            search.Text = text;
            // Enter is sent as a '\r' key press through the protected OnKeyPress, which raises the
            // box's KeyPress handlers as a typed key would.
            typeof(Control).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(search, new object[] { new KeyPressEventArgs('\r') });
            Application.DoEvents();
        }

        static void Click(Control tile, string link)
        {
            LinkLabel label = (LinkLabel)tile.Controls.Find(link, true)[0];
            // The link must be enabled, since a disabled link would not respond to the user.
            Assert.True(label.Enabled);
            // The protected OnLinkClicked is invoked for the label's first link, raising its
            // LinkClicked handlers.
            typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(label, new object[] { new LinkLabelLinkClickedEventArgs(label.Links[0]) });
            Application.DoEvents();
        }

        static void WaitFor(Func<bool> condition)
        {
            // Polls every 20 ms for up to 30 s, pumping messages each time so the tiles' updates
            // on the UI thread can run.
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(30), "timed out");
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }

        /// <summary>
        /// A folder with the dashboard module's assembly and the orders module's.
        /// </summary>
        static readonly string ModuleFolder = CreateModuleFolder();

        static string CreateModuleFolder()
        {
            // The folder has a fixed name under the base directory, and the copies overwrite
            // earlier ones.
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DashBoardModules");
            Directory.CreateDirectory(dir);
            // The dashboard assembly is named relative to the base directory and the orders module
            // by its full location. Path.Combine returns an absolute second path unchanged, so
            // both resolve.
            foreach (string module in new[] { "Quaretix.InShop.Designer.Modules.DashBoard.dll", typeof(OrdersModule).Assembly.Location })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, module), Path.Combine(dir, Path.GetFileName(module)), true);
            return dir;
        }
    }
}
