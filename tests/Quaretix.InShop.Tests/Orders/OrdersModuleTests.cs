/*
 * Opens the Designer's main window with Program.CreateMainWindow and drives the orders list. The
 * settings point to a folder holding copies of the orders and settings module assemblies, to the
 * Czech language files and to warehouse 1. A state colour picked on the settings page must show as
 * the pixel colour of the order's state cell, state filters stepped quickly must end on the last
 * state's orders, and the dashboard's download link must bring a shop order into the list. The
 * modules keep their client instances for the whole process, so each test starts with
 * DisposingInstance and restores what it saved in finally.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Designer;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.Modules.DashBoard;
using Quaretix.InShop.Designer.Modules.Menu;
using Quaretix.InShop.Designer.Modules.Orders;
using Quaretix.InShop.Designer.Modules.Settings;
using Quaretix.InShop.Designer.Modules.Settings.SettingsControls;
using Quaretix.InShop.Tests.Database;
using Quaretix.InShop.Tests.ExchangeModule;
using Quaretix.InShop.Tests.ShopServer;
using Quaretix.InShop.Tests.Languages;
using Xunit;

namespace Quaretix.InShop.Tests.Orders
{
    /// <summary>
    /// The orders module's list in the Designer: beside the settings module, on the stand-in in a
    /// transaction rolled back at the end; beside the dashboard and the exchange module, with the
    /// shop server's stand-in.
    /// </summary>
    [Xunit.Collection("WinForms")]
    public class OrdersModuleTests
    {
        /// <summary>
        /// Tree item ID of the order-states settings page, passed to ShowTreeItem together with the
        /// settings module's ID.
        /// </summary>
        const int OrderSettings = 900100;

        [Fact]
        public void AStateColourPickedInTheSettingsShowsInTheList()
        {
            // Drops an instance kept from an earlier test, so the window builds a new list on this
            // database.
            new OrdersModule().DisposingInstance();
            MainForm window = Program.CreateMainWindow(Settings());
            DBEngine db = window.BusinessCore.DBEngineMod;
            Guid orders = new OrdersModule().ModuleUniqueID;
            try
            {
                // All inserts run inside this transaction, which is never committed; the session
                // is disposed in finally.
                db.BeginTransaction();
                db.ExecuteNonQuery(CommandType.Text, "INSERT INTO \"Order\" (strDocumentNumber, intOrderState, datCreatedOn) VALUES ('2024001', 2, now())");
                window.Show();
                window.ShowTreeItem(orders, OrdersModule.TreeItemID);
                BaseCodebook list = (BaseCodebook)new OrdersModule().ClientInstance;
                // The cell must not be red yet, so red afterwards proves the change made in the
                // settings.
                Assert.NotEqual(Color.Red.ToArgb(), StateCellColour(list, "2024001").ToArgb());

                // the order states of the settings: red picked in the colour dialog of the accepted state's colour cell
                window.ShowTreeItem(new SettingsModule().ModuleUniqueID, OrderSettings);
                // Exactly one control in the window implements ISettingsInterface: the settings
                // page just shown.
                Control page = FindAll<ISettingsInterface>(window).Cast<Control>().Single();
                DataGridView states = (DataGridView)page.Controls.Find("dgOrderStates", true).Single();
                // The row is found by the state kept in its Tag, not by its position, so the order
                // of the states grid does not matter.
                int row = states.Rows.Cast<DataGridViewRow>().Single(r => ((OrderStateInfo)r.Tag).state == (short)EnumOrderState.ACCEPTED).Index;
                // The colour dialog opens inside the CellClick call, so it is answered from
                // Application.Idle. The handler takes the visible modal form, reads the
                // ColorDialog from its private owner field, sets red and closes the form with OK.
                // While no such form is open, it returns without doing anything.
                EventHandler answer = (sender, e) =>
                {
                    Form dialog = Application.OpenForms.Cast<Form>().SingleOrDefault(f => f.Modal && f.Visible);
                    if (dialog == null)
                        return;
                    ((ColorDialog)dialog.GetType().GetField("owner", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog)).Color = Color.Red;
                    dialog.DialogResult = DialogResult.OK;
                };
                Application.Idle += answer;
                try
                {
                    // Calls the grid's private click handler directly for column 2, the colour
                    // cell, in the accepted state's row.
                    page.GetType().GetMethod("dgOrderStates_CellClick", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(page, new object[] { states, new DataGridViewCellEventArgs(2, row) });
                }
                finally
                {
                    // Unhooked in finally, so no later idle message reaches the handler.
                    Application.Idle -= answer;
                }

                // Showing the list again makes it draw with the stored colour.
                window.ShowTreeItem(orders, OrdersModule.TreeItemID);
                Assert.Equal(Color.Red.ToArgb(), StateCellColour(list, "2024001").ToArgb());
            }
            finally
            {
                // The picked colour is stored under OrderStateColors as ColorName_ followed by the
                // state number. It is reset to null so it does not carry over into later runs.
                window.Infrastructure.FormPlacementManager.saveProperty(null, "OrderStateColors", "ColorName_" + (int)EnumOrderState.ACCEPTED, null);
                using (db)
                using (window)
                    window.Close();
            }
        }

        [Fact]
        public void TheStateFilterSteppedQuickly_ShowsTheLastStatesOrders()
        {
            new OrdersModule().DisposingInstance();
            MainForm window = Program.CreateMainWindow(Settings());
            DBEngine db = window.BusinessCore.DBEngineMod;
            try
            {
                db.BeginTransaction();
                // state 1 has 14 orders, state 14 one ("14-1"): each state stepped to has fewer than the one before
                db.ExecuteNonQuery(CommandType.Text, "INSERT INTO \"Order\" (strDocumentNumber, intOrderState, datCreatedOn)"
                    + " SELECT s || '-' || n, s, now() FROM generate_series(1, 14) s, generate_series(1, 15 - s) n");
                window.Show();
                window.ShowTreeItem(new OrdersModule().ModuleUniqueID, OrdersModule.TreeItemID);
                BaseCodebook list = (BaseCodebook)new OrdersModule().ClientInstance;
                ToolStripComboBox states = (ToolStripComboBox)list.FilterToolbarControl.ToolBar.Items["cbOrderStates"];
                // last is the index of the final state in the combo box. chosen tracks the index
                // most recently requested, starting with the selection made below.
                int last = states.Items.Count - 1, chosen = 1;
                // the keys come faster than the list loads: the next Down waits in the queue while the grid takes the rows
                list.DataGrid.RowsRemoved += delegate
                {
                    // Each reload first empties the grid. At that moment the next index is posted
                    // with BeginInvoke, so it is applied after the current load, like a key press
                    // waiting in the queue. The chain stops once chosen reaches last.
                    if (list.DataGrid.RowCount == 0 && chosen < last)
                    {
                        int next = ++chosen;
                        list.BeginInvoke((System.Windows.Forms.MethodInvoker)delegate { states.ComboBox.SelectedIndex = next; });
                    }
                };
                states.ComboBox.SelectedIndex = 1;
                // Pumps the queued messages, so the posted selections run one after another.
                Application.DoEvents();

                Assert.Equal(last, states.SelectedIndex);
                DataGridViewRow[] rows = list.DataGrid.Rows.Cast<DataGridViewRow>().ToArray();
                // Every row shown must belong to the last state, and that state's one order, 14-1,
                // must be among them.
                Assert.All(rows, r => Assert.Equal(states.Items[last].ToString(), r.Cells["state"].Value));
                Assert.Contains("14-1", rows.Select(r => r.Cells["documentnumber"].Value));
            }
            finally
            {
                using (db)
                using (window)
                    window.Close();
            }
        }

        [Fact]
        public void Download_OnTheDashboard_BringsTheShopsNewOrderIntoTheList()
        {
            new OrdersModule().DisposingInstance();
            using (ExchangeDesigner designer = new ExchangeDesigner(true, typeof(DashBoardModule), typeof(OrdersModule)))
            using (DBEngine client = StandIn.Open())
            using (DBEngine shop = ShopServerStand.OpenShop())
            {
                try
                {
                    // the shop's new order (made now, as the shop's web gives it its time)
                    SyncTests.AddCustomerWithOrder();
                    // RETURNING gives the document number of the updated order, which is used
                    // below to find its row in the client's list.
                    string number = (string)shop.ExecuteScalar(CommandType.Text, "UPDATE \"Order\" SET datCreatedOn = now() WHERE intIDOrderingAccount IN"
                        + " (SELECT intIDAccount FROM Account WHERE strUsername = 'sync.zakaznik') RETURNING strDocumentNumber");
                    MainForm window = designer.Window;
                    // Selecting the DashBoard node shows the dashboard together with its orders
                    // widget.
                    window.ModuleTree.SelectedNode = window.ModuleTree.Nodes.Cast<TreeNode>().Single(n => ((TreeItemInfo)n.Tag).Title == "DashBoard");
                    Control tile = FindAll<Control>(window).First(c => c.GetType().Name == "OrdersWidgetControl");
                    // When waits until the widget's today count no longer shows the dash, meaning
                    // it has loaded, and then clicks the download link. LinkLabel has no public
                    // click method, so the protected OnLinkClicked is invoked for its first link.
                    ExchangeDesigner.When(() => tile.Controls.Find("lblTodayCount", true)[0].Text != "–" ? tile : null, loaded =>
                    {
                        LinkLabel download = (LinkLabel)tile.Controls.Find("linkLblDownload", true)[0];
                        typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(download, new object[] { new LinkLabelLinkClickedEventArgs(download.Links[0]) });
                    });
                    DataGridView list = null;
                    // Pumps messages for up to two minutes until the download switches the tree to
                    // the orders item, then takes that list's grid.
                    for (DateTime end = DateTime.Now.AddMinutes(2); list == null && DateTime.Now < end; )
                    {
                        Application.DoEvents();
                        if (((TreeItemInfo)window.ModuleTree.SelectedNode.Tag).ItemID == OrdersModule.TreeItemID)
                            list = ((BaseCodebook)new OrdersModule().ClientInstance).DataGrid;
                    }

                    Assert.NotNull(list);
                    // The order's row must show the customer that AddCustomerWithOrder created.
                    Assert.Contains("Jan Novák", list.Rows.Cast<DataGridViewRow>().Where(r => (string)r.Cells["documentnumber"].Value == number).Select(r => r.Cells["customer"].Value));
                }
                finally
                {
                    // The customer is removed from both databases, because the download copied it
                    // into the client's database.
                    foreach (DBEngine db in new[] { client, shop })
                        db.ExecuteNonQuery(CommandType.Text, SyncTests.RemoveCustomer);
                    // the modules keep their controls for the process: the window's go with it
                    new DashBoardModule().DisposingInstance();
                    new OrdersModule().DisposingInstance();
                }
            }
        }

        /// <summary>
        /// The colour the list shows in the state cell of the order (its row not selected).
        /// </summary>
        static Color StateCellColour(BaseCodebook list, string number)
        {
            DataGridView grid = list.DataGrid;
            // Clearing the selection and pumping lets the grid repaint without highlight, so the
            // sampled pixel carries the state's own colour.
            grid.ClearSelection();
            Application.DoEvents();
            int row = grid.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells["documentnumber"].Value == number).Index;
            Rectangle cell = grid.GetCellDisplayRectangle(grid.Columns["state"].Index, row, false);
            using (Bitmap image = new Bitmap(grid.Width, grid.Height))
            {
                grid.DrawToBitmap(image, new Rectangle(0, 0, grid.Width, grid.Height));
                // The sample point lies 4 pixels inside the cell's right edge, halfway down. For a
                // cell starting at y 44 with height 22, the point is at y 55.
                return image.GetPixel(cell.Right - 4, cell.Top + cell.Height / 2);
            }
        }

        static System.Collections.Generic.IEnumerable<T> FindAll<T>(Control root)
        {
            foreach (Control child in root.Controls)
            {
                // Depth-first: a control is yielded before its children. The cast goes through
                // object because T may be an interface.
                if (child is T) yield return (T)(object)child;
                foreach (T found in FindAll<T>(child)) yield return found;
            }
        }

        /// <summary>
        /// Built once per process by the static initialiser, so every Settings call reuses the same
        /// folder.
        /// </summary>
        static readonly string ModuleFolder = CreateModuleFolder();

        static string CreateModuleFolder()
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OrdersModules");
            Directory.CreateDirectory(dir);
            foreach (Type module in new[] { typeof(OrdersModule), typeof(SettingsModule) })
            {
                string source = module.Assembly.Location;
                string target = Path.Combine(dir, Path.GetFileName(source));
                // An assembly is copied only when the copy is missing or older than the build
                // output, so an unchanged assembly is not overwritten.
                if (!File.Exists(target) || File.GetLastWriteTimeUtc(target) < File.GetLastWriteTimeUtc(source))
                    File.Copy(source, target, true);
            }
            return dir;
        }

        static NameValueCollection Settings()
        {
            NameValueCollection settings = StandIn.Settings;
            settings.Add("LanguageFolder", CzechLanguageFolder.Path);
            settings.Add("Language", "cs-CZ");
            settings.Add("ModuleFolder", ModuleFolder);
            settings.Add("Warehouse", "1");
            return settings;
        }
    }
}
