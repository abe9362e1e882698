/*
 * UI tests of the codebook tree module in the Designer's main window: which tree items a user's
 * rights allow, and which list and status bar text appear when an item is selected. Each test
 * creates the main window from settings whose ModuleFolder holds only the tree module and status
 * bar assemblies, copied there by CreateModuleFolder. Helpers walk the window's controls: Nodes
 * flattens the tree, Node finds one of this module's items by ID, OpenList finds the visible list
 * in the content area, and StatusInfo finds the status bar's info label. Tests that open lists
 * begin a transaction first and close the window in finally.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Designer.Modules.Menu;
using Quaretix.InShop.Tests.Database;
using Quaretix.InShop.Tests.StatusBar;
using Xunit;

namespace Quaretix.InShop.Tests.CodebookTree
{
    /// <summary>
    /// The codebook tree module (002 + 003) in the Designer's main window, beside the status bar.
    /// </summary>
    [Xunit.Collection("WinForms")]
    public class CodebookTreeTests
    {
        /// <summary>
        /// This module ID is carried in each TreeItemInfo and is used to ignore items of other
        /// modules in the same tree.
        /// </summary>
        static readonly Guid TreeID = new Guid("{FDFE6679-F551-4773-96A9-3E84B009E92F}");

        [Fact]
        public void ShowsTheAgendasTheUsersRightsAllow()
        {
            using (MainForm window = Program.CreateMainWindow(Settings()))
            using (window.BusinessCore.DBEngineMod)
            {
                // Every depth of the tree is flattened, and only the item IDs whose TreeItemInfo
                // names this module are kept.
                int[] shown = Nodes(window.ModuleTree.Nodes).Select(node => (TreeItemInfo)node.Tag).Where(item => item.ModuleID == TreeID).Select(item => item.ItemID).ToArray();
                // the administrator has every right: the settings agendas, the catalogue's, the users with access
                Assert.Contains(2001, shown);
                Assert.Contains(600000210, shown);
                Assert.Contains(111005200, shown);
                Assert.Contains(111007, shown);

                // without the settings rights only the agendas of the other rights are left
                window.BusinessCore.DBEngineMod.BeginTransaction();
                window.BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.Text,
                    "UPDATE Rights SET bitRight = false WHERE intIDFunctionClass IN (SELECT intIDFunctionClass FROM FunctionClass WHERE strShortName LIKE 'MANAGER.SETTING%')");
                // The window's tree was built before the rights changed. A new CodebookContainer
                // is therefore initialised on the same infrastructure and asked for its items
                // again.
                IDesignerModule module = new CodebookContainer();
                module.InitInfrastructure(window.Infrastructure, module, window.Infrastructure.InterModuleMethodInvoker);
                TreeItems items = new TreeItems();
                module.CreateTreeItems(items);
                int[] left = items.Items.Select(item => item.ItemID).ToArray();
                Assert.DoesNotContain(2001, left);
                Assert.Contains(600000210, left);
                Assert.Contains(111005200, left);
                Assert.Contains(111007, left);
            }
        }

        [Fact]
        public void AClickedAgendaOpensItsListAndTheStatusBarShowsItsRecordCount()
        {
            using (MainForm window = Program.CreateMainWindow(Settings()))
            using (window.BusinessCore.DBEngineMod)
            {
                window.BusinessCore.DBEngineMod.BeginTransaction();
                // The window is shown so that its controls exist and are laid out before a node is
                // selected.
                window.Show();
                try
                {
                    // Selecting the node is enough to open its list; no click is simulated.
                    window.ModuleTree.SelectedNode = Node(window, 2001);

                    BaseCodebook list = OpenList(window);
                    Assert.IsType<LanguagesCodebook>(list);
                    Assert.Equal(new[] { "Čeština" }, Enumerable.Range(0, list.DataCollection.Count).Select(i => ((Language)list.DataCollection[i]).Name));
                    // one record: the status bar's text 45
                    Assert.Equal("#45 {0}", StatusInfo(window).Text);
                }
                finally
                {
                    // closed as the Designer closes: the modules drop their instances (and save their grids, rolled back)
                    window.Close();
                }
            }
        }

        [Fact]
        public void TheNewerAgendasOpenTheirLists_UsersWithAccessAreTheMerchantsAndTheAccessGroupsMembers()
        {
            using (MainForm window = Program.CreateMainWindow(Settings()))
            using (window.BusinessCore.DBEngineMod)
            {
                window.BusinessCore.DBEngineMod.BeginTransaction();
                window.Show();
                try
                {
                    window.ModuleTree.SelectedNode = Node(window, 600000210);
                    Assert.IsType<PackingBoxesCodebook>(OpenList(window));

                    // a merchant, a member of an access group, a member of another group and a customer
                    window.BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.Text,
                        "INSERT INTO Account (strUsername, intIDRole) VALUES ('merchant', 3), ('clerk', 1), ('buyer', 1), ('customer', 1);"
                        + " INSERT INTO AccountGroup (intType) VALUES (3), (1);"
                        + " INSERT INTO AccountInAccountGroup (intIDAccount, intIDAccountGroup) SELECT a.intIDAccount, g.intIDAccountGroup FROM Account a, AccountGroup g"
                        + "  WHERE (a.strUsername = 'clerk' AND g.intType = 3) OR (a.strUsername = 'buyer' AND g.intType = 1)");
                    window.ModuleTree.SelectedNode = Node(window, 111007);

                    BaseCodebook list = OpenList(window);
                    Assert.IsType<UsersWithAccessCodebook>(list);
                    // Only the role-3 account and the member of the type-3 group are listed. Names
                    // are sorted because the list's own order is not part of the check.
                    Assert.Equal(new[] { "clerk", "merchant" }, Enumerable.Range(0, list.DataCollection.Count).Select(i => ((Account)list.DataCollection[i]).Username).OrderBy(name => name));
                }
                finally
                {
                    window.Close();
                }
            }
        }

        /// <summary>
        /// The list the module shows in the content area (the visible list of its control).
        /// </summary>
        static BaseCodebook OpenList(MainForm window)
        {
            // Each Single fails the test if there is not exactly one Fill-docked control, visible
            // client, or visible list, so a second open list is caught.
            Control content = window.Controls.Cast<Control>().Single(c => c.Dock == DockStyle.Fill);
            Control client = content.Controls.Cast<Control>().Single(c => c.Visible);
            return client.Controls.OfType<BaseCodebook>().Single(c => c.Visible);
        }

        static TreeNode Node(MainForm window, int itemID)
        {
            // Single fails the test when the ID is missing from this module's nodes or appears
            // twice.
            return Nodes(window.ModuleTree.Nodes).Single(node => ((TreeItemInfo)node.Tag).ModuleID == TreeID && ((TreeItemInfo)node.Tag).ItemID == itemID);
        }

        /// <summary>
        /// This is a pre-order walk: each node is yielded before its children, recursing through
        /// every level.
        /// </summary>
        static IEnumerable<TreeNode> Nodes(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                yield return node;
                foreach (TreeNode child in Nodes(node.Nodes))
                    yield return child;
            }
        }

        static ToolStripItem StatusInfo(MainForm window)
        {
            // The status strip lives in the bottom-docked panel, and its item is looked up by
            // name.
            Panel bottom = window.Controls.OfType<Panel>().Single(panel => panel.Dock == DockStyle.Bottom);
            return bottom.Controls.OfType<StatusStrip>().Single().Items["statusLabelInfo"];
        }

        /// <summary>
        /// A Modules folder next to the tests with the tree module and the status bar, and the test
        /// language of numbered texts (StatusBarTests).
        /// </summary>
        static readonly string ModuleFolder = CreateModuleFolder();

        static string CreateModuleFolder()
        {
            // A separate folder under the test output lets the Designer load only the two listed
            // modules.
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CodebookTreeModules");
            Directory.CreateDirectory(dir);
            foreach (string name in new[] { "Quaretix.InShop.Designer.Modules.CodebookContainer.dll", "Quaretix.InShop.Designer.Modules.StatusBar.dll" })
            {
                string source = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name);
                string target = Path.Combine(dir, name);
                // The file is copied when the target is missing or older than the build output, so
                // a rebuilt module is picked up and an unchanged one is not rewritten.
                if (!File.Exists(target) || File.GetLastWriteTimeUtc(target) < File.GetLastWriteTimeUtc(source))
                    File.Copy(source, target, true);
            }
            return dir;
        }

        static NameValueCollection Settings()
        {
            // This starts from the status bar tests' settings, which carry the numbered test
            // language, and only redirects the module folder.
            NameValueCollection settings = StatusBarTests.Settings();
            settings["ModuleFolder"] = ModuleFolder;
            return settings;
        }
    }
}
