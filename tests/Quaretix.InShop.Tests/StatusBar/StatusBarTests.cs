using System;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Quaretix.InShop.Designer;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Tests.Database;
using Xunit;

namespace Quaretix.InShop.Tests.StatusBar
{
    /// <summary>
    /// The status bar module (020) in the Designer's main window, reached as the other modules reach
    /// it: through the inter-module invoker by its Guid.
    /// </summary>
    [Collection("WinForms")]
    public class StatusBarTests
    {
        static readonly Guid StatusBarID = new Guid("{C24814E8-9D31-457d-9C64-5C9665ADB07E}");

        [Fact]
        public void ShowsTheLoggedInUser()
        {
            using (MainForm window = Program.CreateMainWindow(Settings()))
            using (window.BusinessCore.DBEngineMod)
            {
                window.Show();
                Assert.Equal("admin", Item(window, "statusLabelUserName").Text);
            }
        }

        [Fact]
        public void ShowsTheRecordCountInTheCzechPluralForms()
        {
            using (MainForm window = Program.CreateMainWindow(Settings()))
            using (window.BusinessCore.DBEngineMod)
            {
                InterModuleMethodInvoker invoker = window.Infrastructure.InterModuleMethodInvoker;
                ToolStripItem info = Item(window, "statusLabelInfo");

                // 1 record, 2 to 4 records, 5 and more records: texts 45, 46, 47
                invoker.InvokeModuleMethod(StatusBarID, "ShowRecordsCount", 1, 0);
                Assert.Equal("#45 {0}", info.Text);
                invoker.InvokeModuleMethod(StatusBarID, "ShowRecordsCount", 4, 1);
                Assert.Equal("#46 4", info.Text);
                invoker.InvokeModuleMethod(StatusBarID, "ShowRecordsCount", 5, 0);
                Assert.Equal("#47 5", info.Text);
                // more than one selected row adds their count (text 48)
                invoker.InvokeModuleMethod(StatusBarID, "ShowRecordsCount", 12, 3);
                Assert.Equal("#47 12 #48 3", info.Text);
                // a filtered list: 2 of 30 visible (text 54), 1 of 30 (text 55)
                invoker.InvokeModuleMethod(StatusBarID, "ShowRecordsCount", 2, 30, 0);
                Assert.Equal("#54 2", info.Text);
                invoker.InvokeModuleMethod(StatusBarID, "ShowRecordsCount", 1, 30, 0);
                Assert.Equal("#55 30", info.Text);
            }
        }

        [Fact]
        public void ShowsATemporaryMessageAndClearsItAfterItsTimeout()
        {
            using (MainForm window = Program.CreateMainWindow(Settings()))
            using (window.BusinessCore.DBEngineMod)
            {
                window.Show();
                InterModuleMethodInvoker invoker = window.Infrastructure.InterModuleMethodInvoker;
                ToolStripItem info = Item(window, "statusLabelInfo");
                invoker.InvokeModuleMethod(StatusBarID, "ShowRecordsCount", 3, 0);

                invoker.InvokeModuleMethod(StatusBarID, "ShowTempStatus", "Hledám", 1);
                Assert.Equal("Hledám", info.Text);
                // a new count while the message is shown waits under it
                invoker.InvokeModuleMethod(StatusBarID, "ShowRecordsCount", 7, 0);
                Assert.Equal("Hledám", info.Text);

                DateTime until = DateTime.Now.AddSeconds(5);
                while (info.Text == "Hledám" && DateTime.Now < until)
                    Application.DoEvents();
                Assert.Equal("#47 7", info.Text);
            }
        }

        [Fact]
        public void ATemporaryMessageWithNothingUnderItGivesWayToTheDefaultStatus()
        {
            using (MainForm window = Program.CreateMainWindow(Settings()))
            using (window.BusinessCore.DBEngineMod)
            {
                window.Show();
                ToolStripItem info = Item(window, "statusLabelInfo");
                // the first message after the start, as a list's search that found nothing
                window.Infrastructure.InterModuleMethodInvoker.InvokeModuleMethod(StatusBarID, "ShowTempStatus", "Nenalezeno", 1);
                Assert.Equal("Nenalezeno", info.Text);

                DateTime until = DateTime.Now.AddSeconds(5);
                while (info.Text == "Nenalezeno" && DateTime.Now < until)
                    Application.DoEvents();
                // the default status, which no module sets
                Assert.Null(info.Text);
            }
        }

        [Fact]
        public void SwitchingTheLanguageMakesItTheActiveOne()
        {
            // with the products module too, which hears of the change before it is first shown
            NameValueCollection settings = Settings();
            settings["ModuleFolder"] = ProductsModuleFolder;
            using (MainForm window = Program.CreateMainWindow(settings))
            using (window.BusinessCore.DBEngineMod)
            {
                // a second language in the default profile (Czech, its default, is the seed's), rolled back at the end
                window.BusinessCore.DBEngineMod.BeginTransaction();
                window.BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.Text,
                    "INSERT INTO ISObject (intIDISObjectType, intIDNest, strExternalID) VALUES (11, 1, 'EN');"
                    + " INSERT INTO Language (strName, intIDCurrency, bitIsDefault, intIDISObject) VALUES ('English', 1, false, currval('isobject_intidisobject_seq'));"
                    + " INSERT INTO ProfileLanguage (intIDProfile, intIDLanguage, bitIsDefault) VALUES (1, currval('language_intidlanguage_seq'), false)");
                // the profile and its (cached) languages read again, as after a change in the Designer
                window.BusinessCore.Cache.Clear();
                window.BusinessCore.ActiveProfile = window.BusinessCore.GetISObjectByExternalID(window.BusinessCore.GetISObjectType(5000), "DEFAULTPROFILE");
                window.Infrastructure.InterModuleMethodInvoker.InvokeModuleMethod(StatusBarID, "RefreshLanguages");
                ToolStripDropDownButton button = (ToolStripDropDownButton)Item(window, "btnActiveLanguage");
                Assert.Equal(new[] { "Čeština (CS)", "English (EN)" }, button.DropDownItems.Cast<ToolStripItem>().Select(item => item.Text));
                Assert.Equal("Čeština (CS)", button.Text);

                button.DropDownItems[1].PerformClick();

                Assert.Equal("English", window.BusinessCore.ActiveLanguage.Name);
                Assert.Equal("English (EN)", button.Text);
                Assert.True(((ToolStripMenuItem)button.DropDownItems[1]).Checked);
                SQLConfig saved = new SQLConfig(window.BusinessCore.DBEngineMod);
                saved.LoadConfig();
                Assert.Equal(window.BusinessCore.ActiveLanguage.IDLanguage, saved.ReadInteger("core.Settings", "ActiveLanguage"));
            }
        }

        static ToolStripItem Item(MainForm window, string name)
        {
            Panel bottom = window.Controls.OfType<Panel>().Single(panel => panel.Dock == DockStyle.Bottom);
            return bottom.Controls.OfType<StatusStrip>().Single().Items[name];
        }

        /// <summary>
        /// Folders next to the tests: one with the status bar's assembly (as the Designer's build
        /// fills its Modules folder), one with the test language of numbered texts.
        /// </summary>
        static readonly string ModuleFolder = CreateFolder("StatusBarModules", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Quaretix.InShop.Designer.Modules.StatusBar.dll"));
        static readonly string ProductsModuleFolder = CreateFolder("StatusBarAndProductsModules", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Quaretix.InShop.Designer.Modules.StatusBar.dll"),
            Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Quaretix.InShop.Designer.Modules.Products.dll"));
        internal static readonly string LanguageFolder = CreateFolder("NumberedTextsLanguage", typeof(NumberedTextsLanguage).Assembly.Location);

        static string CreateFolder(string name, params string[] sources)
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name);
            Directory.CreateDirectory(dir);
            foreach (string source in sources)
            {
                string target = Path.Combine(dir, Path.GetFileName(source));
                if (!File.Exists(target) || File.GetLastWriteTimeUtc(target) < File.GetLastWriteTimeUtc(source))
                    File.Copy(source, target, true);
            }
            return dir;
        }

        /// <summary>
        /// The stand-in's settings, the test language and the status bar module.
        /// </summary>
        internal static NameValueCollection Settings()
        {
            NameValueCollection settings = StandIn.Settings;
            settings.Add("LanguageFolder", LanguageFolder);
            settings.Add("Language", "cs-CZ");
            settings.Add("ModuleFolder", ModuleFolder);
            settings.Add("Warehouse", "1");
            return settings;
        }
    }
}
