using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Quaretix.InShop.Designer;
using Quaretix.InShop.Designer.Modules.Menu;
using Quaretix.InShop.Tests.Database;
using Quaretix.InShop.Tests.Languages;
using Xunit;

namespace Quaretix.InShop.Tests.Designer
{
    // WinForms under Mono (libgdiplus/pango) crashes when forms are made on two threads at once
    [Collection("WinForms")]
    public class DesignerStartTests
    {
        [Fact]
        public void StartsLogsInAndShowsTheMainWindow()
        {
            using (MainForm window = Program.CreateMainWindow(Settings()))
            using (window.BusinessCore.DBEngineMod)
            {
                window.Show();

                Assert.True(window.Visible);
                Assert.Equal("Quaretix inShop Manager 5.0", window.Text);
                Assert.Equal("admin", window.BusinessCore.UserSession.UserAccount.Username);
                Assert.Equal("Server", window.BusinessCore.UserSession.UserNest.TextID);
                Assert.True(window.BusinessCore.ActiveLanguage.IsDefault);
            }
        }

        [Fact]
        public void ShowsTheModulesTreeAndAClickedItemsModule()
        {
            using (MainForm window = Program.CreateMainWindow(Settings()))
            using (window.BusinessCore.DBEngineMod)
            {
                window.Show();
                TreeNode root = window.ModuleTree.Nodes.Cast<TreeNode>().Single(node => ((TreeItemInfo)node.Tag).ModuleID == TestModule.ID);
                Assert.Equal("Test", root.Text);
                Assert.Equal("Child", root.Nodes.Cast<TreeNode>().Single().Text);

                window.ModuleTree.SelectedNode = root.Nodes[0];

                // the module got the item, by name and by its Guid, and its control fills the content area
                Assert.Equal(2, window.Infrastructure.InterModuleMethodInvoker.InvokeModuleMethod("TestModule", "GetSelectedItemID"));
                Assert.Equal(2, window.Infrastructure.InterModuleMethodInvoker.InvokeModuleMethod(TestModule.ID, "GetSelectedItemID"));
                Control client = window.Controls.Cast<Control>().Single(c => c.Dock == DockStyle.Fill).Controls.Cast<Control>().Single();
                Assert.True(client.Visible);
                Assert.IsType<UserControl>(client);
            }
        }

        /// <summary>
        /// A Modules folder next to the tests holding the test module's assembly (this one), as the
        /// Designer's build fills its Modules folder.
        /// </summary>
        static readonly string ModuleFolder = CreateModuleFolder();

        static string CreateModuleFolder()
        {
            string dir = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Modules");
            string source = typeof(TestModule).Assembly.Location;
            string target = Path.Combine(dir, "TestModule.dll");
            Directory.CreateDirectory(dir);
            if (!File.Exists(target) || File.GetLastWriteTimeUtc(target) < File.GetLastWriteTimeUtc(source))
                File.Copy(source, target, true);
            return dir;
        }

        /// <summary>
        /// The stand-in's settings, the Czech language and the test module.
        /// </summary>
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
