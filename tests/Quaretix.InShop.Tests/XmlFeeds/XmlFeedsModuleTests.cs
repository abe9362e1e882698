/*
 * Drives the XML feeds module end to end against a real database. The settings screen and the
 * delivery mapping dialog are filled in one main window and checked in a second, and the saved
 * settings are then pushed through a feed export. Further tests cover the export's status files,
 * its splitting of output into several files, and the registration check made against a local HTTP
 * listener. Each export runs in a fresh temporary folder written by ExportFeed, with this class
 * acting as the friendly URL provider meanwhile. Each main window takes its configuration from
 * Settings, which points the Designer at the copied module folder and the Czech language files
 * that the label assertions depend on.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataExchange;
using Quaretix.InShop.DataExchange.SearchEngines;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Designer;
using Quaretix.InShop.Designer.Dialogs;
using Quaretix.InShop.Designer.Modules.Menu;
using Quaretix.InShop.Designer.Modules.XMLFeedsModule;
using Quaretix.InShop.Modules;
using Quaretix.InShop.Tests.Database;
using Quaretix.InShop.Tests.Languages;
using Xunit;

namespace Quaretix.InShop.Tests.XmlFeeds
{
    /// <summary>
    /// The XML feeds module (033) in the Designer's main window: its settings screen over the business layer's
    /// XmlFeedSettings, the delivery mapping dialog, and the Zbozi.cz registration check. The main window
    /// works on its own connection, so what it saves is committed; the tests remove it again.
    /// </summary>
    [Xunit.Collection("WinForms")]
    public class XmlFeedsModuleTests : IFriendlyURLManagerProvider, IFriendlyURLManager, IDisposable
    {
        /// <summary>
        /// External ID of the delivery method the first test inserts. Cleanup finds the method's
        /// rows by it, and the feed shows it as the shop-side ID of the mapping.
        /// </summary>
        const string Delivery = "XMLFEEDS-TEST-PPL";

        // Mono: the first use of System.Web's runtime (here by the module's exchange client, a SOAP proxy)
        // makes System.Web's configuration the process's, which reads no section of the test host's config
        // (the data exchange's checkers); the test host's is put back for the other tests.
        static readonly FieldInfo ConfigSystem = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static);
        /// <summary>
        /// xUnit builds a new instance for each test, so this holds the configuration system as it
        /// was before that test. AppSettings is read first in the condition so the configuration is
        /// loaded before the private field is read. The value stays null where the field doesn't
        /// exist.
        /// </summary>
        readonly object _configSystem = ConfigurationManager.AppSettings != null && ConfigSystem != null ? ConfigSystem.GetValue(null) : null;

        public void Dispose()
        {
            // Restores the captured system only when one was captured and something has replaced
            // it since, through the manager's non-public ChangeConfigurationSystem method.
            if (_configSystem != null && ConfigSystem.GetValue(null) != _configSystem)
                typeof(ConfigurationManager).GetMethod("ChangeConfigurationSystem", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new[] { _configSystem });
        }

        [Fact]
        public void SavedSettingsAndDeliveryMappingShowOnReopenAndReachTheFeed()
        {
            // The currval calls return the ids just generated on this connection, so the name row
            // and the delivery method attach to the LanguageDependant and ISObject rows inserted
            // before them. The order of these statements matters.
            Execute("INSERT INTO ISObject (intIDISObjectType, strExternalID, intIDNest, datChangedOn) VALUES (30, '" + Delivery + "', 1, now());"
                + " INSERT INTO LanguageDependant DEFAULT VALUES;"
                + " INSERT INTO LanguageAttrs (intIDLanguageDependant, intIDLanguage, strName) VALUES (currval('languagedependant_intidlanguagedependant_seq'), 1, 'PPL kurýr');"
                + " INSERT INTO DeliveryMethod (intOrdering, bitUsageEnabled, intIDLanguageDependant, intIDISObject)"
                + " VALUES (1, true, currval('languagedependant_intidlanguagedependant_seq'), currval('isobject_intidisobject_seq'))");
            // The main windows commit on their own connections, so the finally block removes the
            // settings and the delivery method even when an assertion fails.
            try
            {
                using (MainForm window = Program.CreateMainWindow(Settings()))
                using (window.BusinessCore.DBEngineMod)
                {
                    Control module = Open(window);
                    Find<CheckBox>(module, "chbHidden").Checked = true;
                    // Index 3 of the pay value list, which the exported feed shows as Number3.
                    Find<ComboBox>(module, "cbSeznamCzMaxPayValue").SelectedIndex = 3;
                    Find<CheckBox>(module, "chkSeznamczDeliveriesEnabled").Checked = true;
                    // With no mapping stored yet, the dialog shows an empty code; PPL is then
                    // picked and confirmed.
                    Assert.Equal(string.Empty, MapDelivery(module, "PPL"));
                    ((ToolStrip)Find<Control>(module, "toolStrip1")).Items["btnSaveChanges"].PerformClick();
                    window.Close();
                }

                // the Designer started again
                using (MainForm window = Program.CreateMainWindow(Settings()))
                using (window.BusinessCore.DBEngineMod)
                {
                    // A new main window reads everything back from the database: the three
                    // settings, and the mapping, which is shown and then left unchanged by
                    // cancelling.
                    Control module = Open(window);
                    Assert.True(Find<CheckBox>(module, "chbHidden").Checked);
                    Assert.Equal(3, Find<ComboBox>(module, "cbSeznamCzMaxPayValue").SelectedIndex);
                    Assert.True(Find<CheckBox>(module, "chkSeznamczDeliveriesEnabled").Checked);
                    Assert.Equal("PPL", MapDelivery(module, null));
                    window.Close();
                }

                // The export reads the saved settings on its own connection and prints the
                // pay-click value, followed by one INSHOPID=EXTERNALID pair per mapping.
                Assert.Equal("Number3;" + Delivery + "=PPL;", ExportFeed());
            }
            finally
            {
                // Settings values are deleted before their subsections. The temporary table keeps
                // the ids of the test's delivery method, its name and its object, so each later
                // delete can still find its rows after the rows that led to them are gone.
                Execute("DELETE FROM GlobalSettValue WHERE intIDGlobalSettSubSection IN (SELECT intIDGlobalSettSubSection FROM GlobalSettSubSection"
                    + " WHERE intIDGlobalSettSection IN (SELECT intIDGlobalSettSection FROM GlobalSettSection WHERE strSectionCode = 'XMLFEEDSETTINGS'));"
                    + " DELETE FROM GlobalSettSubSection WHERE intIDGlobalSettSection IN (SELECT intIDGlobalSettSection FROM GlobalSettSection WHERE strSectionCode = 'XMLFEEDSETTINGS');"
                    + " CREATE TEMP TABLE dm AS SELECT d.intIDDeliveryMethod, d.intIDLanguageDependant, d.intIDISObject FROM DeliveryMethod d"
                    + " JOIN ISObject o ON o.intIDISObject = d.intIDISObject WHERE o.strExternalID = '" + Delivery + "';"
                    + " DELETE FROM LanguageAttrs WHERE intIDLanguageDependant IN (SELECT intIDLanguageDependant FROM dm);"
                    + " DELETE FROM LanguageDependant WHERE intIDLanguageDependant IN (SELECT intIDLanguageDependant FROM dm);"
                    + " DELETE FROM DeliveryMethod WHERE intIDDeliveryMethod IN (SELECT intIDDeliveryMethod FROM dm);"
                    + " DELETE FROM ISObject WHERE intIDISObject IN (SELECT intIDISObject FROM dm)");
            }
        }

        [Fact]
        public void ExportAfterAnInterruptedRun_SucceedsAndKeepsItsStatusAsTheLast()
        {
            SearchEnginesExportStatus status = null;
            // The prepare step leaves a current status file with an UNDEFINED result before the
            // forced export runs, as an earlier export would if it had stopped midway.
            ExportFeed("<item Name=\"zbozi\" ObjectType=\"level\" ExportTemplate=\"levels.xml\" TransformTemplate=\"zbozi.xslt\" OutputFile=\"zbozi.txt\""
                + " LangCode=\"CS\" CurrencyCode=\"CZK\" Domain=\"shop.test\" />", "<xsl:output method='text'/><xsl:template match='/'>feed</xsl:template>",
                // the status file of an earlier run that stopped before its end
                robots => File.WriteAllText(Path.Combine(robots, "_currentStatus.xml"), "<FeedExportStatus name=\"All\" started=\"2026-01-01T10:00:00.0000000\""
                    + " result=\"UNDEFINED\" difExport=\"false\" skippedBigChange=\"false\" />"),
                robots =>
                {
                    Assert.Equal("feed", File.ReadAllText(Path.Combine(robots, "zbozi.txt")));
                    // After a finished run the current status file is gone and its record is kept
                    // as _lastStatus.xml, which is then read as finished with SUCCESS.
                    Assert.False(File.Exists(Path.Combine(robots, "_currentStatus.xml")));
                    status = new SearchEnginesExportStatus(Path.Combine(robots, "_lastStatus.xml"), true);
                });
            Assert.True(status.IsFinished);
            Assert.Equal(EnumFinishState.SUCCESS, status.Result);
        }

        [Fact]
        public void SplitFeed_HoldsTheRecordThatReachedAFilesItemLimit()
        {
            // 110000 characters exceed the 100KB limit on their own, so this record can't fit any
            // file within the limit yet must still be written whole.
            string big = new string('x', 110000);
            string[] records = null;
            // A LimitMaxItemsCount of 1 puts each ITEM matched by ResultRecordXPath in its own
            // numbered zbozi-(n).xml file. The files are read in name order and their records
            // joined, and both records must come back complete and in order.
            ExportFeed("<item Name=\"zbozi\" ObjectType=\"level\" ExportTemplate=\"levels.xml\" TransformTemplate=\"zbozi.xslt\" OutputFile=\"zbozi.xml\""
                + " LangCode=\"CS\" CurrencyCode=\"CZK\" Domain=\"shop.test\" LimitMaxSize=\"100KB\" LimitMaxItemsCount=\"1\" ResultRecordXPath=\"/FEED/ITEM\" />",
                "<xsl:template match='/'><FEED><ITEM>first</ITEM><ITEM>" + big + "</ITEM></FEED></xsl:template>", null,
                robots => records = Directory.GetFiles(robots, "zbozi-(*).xml").OrderBy(file => file).SelectMany(file =>
                {
                    System.Xml.XmlDocument part = new System.Xml.XmlDocument();
                    part.Load(file);
                    return part.SelectNodes("/FEED/ITEM").Cast<System.Xml.XmlNode>().Select(record => record.InnerText);
                }).ToArray());
            Assert.Equal(2, records.Length);
            Assert.Equal("first", records[0]);
            Assert.Equal(big, records[1]);
        }

        [Fact]
        public void RegistrationCheckFindsAPresentAndAMissingFeed()
        {
            // Both are shared with the listener's callback: feedPresent decides its answer, and
            // requested records the last request it received.
            bool feedPresent = true;
            string requested = null;
            using (HttpListener shop = new HttpListener())
            {
                int port = FreePort();
                shop.Prefixes.Add("http://127.0.0.1:" + port + "/");
                shop.Start();
                AsyncCallback serve = null;
                // Each call takes one request and arms the next accept before answering, so the
                // second registration check is served as well.
                serve = result =>
                {
                    try
                    {
                        HttpListenerContext context = shop.EndGetContext(result);
                        shop.BeginGetContext(serve, null);
                        requested = context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath;
                        // Answers 200 only for the exact feed path and only while feedPresent is
                        // true; every other path, including the warm-up request, gets 404.
                        context.Response.StatusCode = feedPresent && context.Request.Url.AbsolutePath == "/inshop/robots/ZboziCZProducts.xml" ? 200 : 404;
                        context.Response.Close();
                    }
                    catch (ObjectDisposedException) { } // the listener stopped
                    catch (HttpListenerException) { }
                };
                // From here the listener serves requests until the using block disposes it, which
                // ends the pending accept with an exception that the callback ignores.
                shop.BeginGetContext(serve, null);
                // the first request of the process starts the web client slowly; the check waits 150 ms
                using (WebClient warmUp = new WebClient())
                    Assert.Throws<WebException>(() => warmUp.DownloadString("http://127.0.0.1:" + port + "/none"));

                // With the feed answering 200, the module reports it as not yet registered and
                // enables the register button. The recorded request shows that the check sent HEAD
                // to the shop's feed path.
                Assert.Equal("Dosud nebylo registrováno", RegistrationStatus(port, out bool canRegister));
                Assert.True(canRegister);
                Assert.Equal("HEAD /inshop/robots/ZboziCZProducts.xml", requested);

                feedPresent = false;
                // With the feed answering 404, the module reports the feed missing and disables
                // registering.
                Assert.Equal("XML Feed nenalezen, vyčkejte jeho vytvoření", RegistrationStatus(port, out canRegister));
                Assert.False(canRegister);
            }
        }

        /// <summary>
        /// The module's registration status and whether it lets the user register, in a main window whose
        /// shop is at 127.0.0.1:port.
        /// </summary>
        static string RegistrationStatus(int port, out bool canRegister)
        {
            using (MainForm window = Program.CreateMainWindow(Settings()))
            using (window.BusinessCore.DBEngineMod)
            {
                // The shop address is written before Open so that the module's check goes to the
                // local listener on that port.
                window.Infrastructure.ConfigManager.WriteValue("Shop.Connection.1", "WWWAddress", "127.0.0.1:" + port);
                Control module = Open(window);
                canRegister = Find<Button>(module, "btnRegisterZboziCZ").Enabled;
                string status = Find<Label>(module, "lblZboziCZRegStatus").Text;
                window.Close();
                return status;
            }
        }

        /// <summary>
        /// Opens the delivery mapping of Zbozi.cz and gives the name of the code it shows for the test's
        /// delivery method; then picks the code named code and confirms (null: cancels).
        /// </summary>
        static string MapDelivery(Control module, string code)
        {
            string shown = null;
            EventHandler pick = null;
            // PerformClick below shows the dialog modally and doesn't return until it closes, so
            // the dialog is worked from Application.Idle, which still fires in the dialog's
            // message loop. The handler waits until a visible dialog exists, then detaches itself
            // so it acts only once.
            pick = (sender, e) =>
            {
                FormDeliveryMapping dialog = Application.OpenForms.OfType<FormDeliveryMapping>().FirstOrDefault(f => f.Visible);
                if (dialog == null) return;
                Application.Idle -= pick;
                // cbDelivery0 is the code list of the dialog's first delivery row.
                ComboBox codes = Find<ComboBox>(dialog, "cbDelivery0");
                shown = codes.Text;
                if (code == null)
                {
                    // Setting DialogResult closes the modal dialog without confirming the mapping.
                    dialog.DialogResult = DialogResult.Cancel;
                    return;
                }
                // Selects by display text. FindIndex gives -1 when no item matches, which leaves
                // nothing selected.
                codes.SelectedIndex = codes.Items.Cast<object>().ToList().FindIndex(item => item.ToString() == code);
                Find<Button>(dialog, "btnOK").PerformClick();
            };
            Application.Idle += pick;
            // The mapping button sits on this tab, and Button.PerformClick does nothing while the
            // button can't be selected, as it can't be on a hidden tab.
            Find<TabControl>(module, "tcXMLFeeds").SelectedTab = Find<TabPage>(module, "tbZBOZICZ");
            Find<Button>(module, "btnSeznamczDeliveriesMapping").PerformClick();
            // Read after PerformClick has returned, so the dialog has closed and shown has been
            // set.
            return shown;
        }

        /// <summary>
        /// A feed exported by 017 through a template that writes the Zbozi.cz pay-click value and delivery
        /// mapping of its settings.
        /// </summary>
        string ExportFeed()
        {
            string feed = null;
            // The text-output template prints the settings' pay-click value, then one
            // INSHOPID=EXTERNALID; pair per delivery mapping, so the whole result can be compared
            // as a single string.
            ExportFeed("<item Name=\"zbozi\" ObjectType=\"level\" ExportTemplate=\"levels.xml\""
                + " TransformTemplate=\"zbozi.xslt\" OutputFile=\"zbozi.txt\" LangCode=\"CS\" CurrencyCode=\"CZK\" Domain=\"shop.test\" />",
                "<xsl:output method='text'/><xsl:template match='/'><xsl:value-of select='//SETTINGS/ZBOZICZPAYCLICKVALUE'/>;"
                + "<xsl:for-each select='//ZBOZICZDELIVERIESMAPPING/MAPPING'><xsl:value-of select='INSHOPID'/>=<xsl:value-of select='EXTERNALID'/>;</xsl:for-each>"
                + "</xsl:template>", null, robots => feed = File.ReadAllText(Path.Combine(robots, "zbozi.txt")));
            return feed;
        }

        /// <summary>
        /// Exports the feed item through the template's content (017's export with force), after prepare
        /// has seen the output folder; then read sees it.
        /// </summary>
        void ExportFeed(string item, string template, Action<string> prepare, Action<string> read)
        {
            // A fresh folder per export, so runs never share templates, status files or output.
            string dir = Path.Combine(Path.GetTempPath(), "inshop-xmlfeeds-" + Guid.NewGuid().ToString("N"));
            string robots = Directory.CreateDirectory(Path.Combine(dir, "robots")).FullName;
            BusinessCore core = StandIn.Login();
            // The export takes its friendly URL manager from this accessor; it is set to this
            // instance here and reset in the finally block.
            FriendlyURLManagerAccessor.FriendlyURLManagerProvider = this;
            try
            {
                using (core.DBEngineMod)
                {
                    // the shop's anonymous account, which exports the feeds, and the root level
                    core.DBEngineMod.ExecuteNonQuery(CommandType.Text, "INSERT INTO ISObject (intIDISObjectType, strExternalID, intIDNest, datChangedOn)"
                        + " VALUES (1, 'GUEST', 1, now()), (12, 'ROOT', 1, now());"
                        + " INSERT INTO Account (strUsername, bitDisabled, intIDLanguage, intIDCurrency, intIDPriceList, intIDISObject)"
                        + " SELECT 'GUEST', false, 1, 1, 1, intIDISObject FROM ISObject WHERE strExternalID = 'GUEST';"
                        + " INSERT INTO Level (intIDISObject, intType) SELECT intIDISObject, 1 FROM ISObject WHERE strExternalID = 'ROOT'");
                    // ses.xml lists the feeds to export, and the item names levels.xml and
                    // zbozi.xslt, which are written next to it, as its templates.
                    File.WriteAllText(Path.Combine(dir, "ses.xml"), "<items>" + item + "</items>");
                    File.WriteAllText(Path.Combine(dir, "levels.xml"), "<EXPORT><LEVEL ISObjectType=\"LEVEL\"><Name /></LEVEL></EXPORT>");
                    File.WriteAllText(Path.Combine(dir, "zbozi.xslt"), "<xsl:stylesheet version='1.0' xmlns:xsl='http://www.w3.org/1999/XSL/Transform'>"
                        + template + "</xsl:stylesheet>");
                    // prepare runs after the templates are written and right before the export,
                    // while the robots folder is still empty.
                    prepare?.Invoke(robots);

                    // The first folder holds ses.xml and the templates; robots receives the output
                    // and the status files.
                    SearchEngineSettings settings = new SearchEngineSettings(dir, robots);
                    // true forces the export. The result must be SUCCESS, and on failure the
                    // assertion message carries LastException.
                    EnumFinishState result = settings.ExportXml(core, true);

                    Assert.True(result == EnumFinishState.SUCCESS, result + " " + settings.LastException);
                    read(robots);
                }
            }
            finally
            {
                FriendlyURLManagerAccessor.FriendlyURLManagerProvider = null;
                // Deletes the folder and its output even after a failed assertion, so read has to
                // take what it needs before this point.
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// Shows the main window and selects the module's tree item: its settings screen.
        /// </summary>
        static Control Open(MainForm window)
        {
            // Showing the window creates its controls before the tree selection switches screens.
            window.Show();
            // Selects the tree item with this module's ID; Single throws unless the tree holds
            // exactly one such item.
            window.ModuleTree.SelectedNode = window.ModuleTree.Nodes.Cast<TreeNode>()
                .Single(node => ((TreeItemInfo)node.Tag).ModuleID == new Guid("B0A7E392-E5BC-46A8-B9A1-A8498F018D7D"));
            // The selected module's screen is the only child of the window's fill-docked panel.
            return window.Controls.Cast<Control>().Single(c => c.Dock == DockStyle.Fill).Controls.Cast<Control>().Single();
        }

        static T Find<T>(Control parent, string name) where T : Control
        {
            // Searches all descendants; Single throws when the name is missing or used twice.
            return (T)parent.Controls.Find(name, true).Single();
        }

        static void Execute(string sql)
        {
            // Each call opens its own connection, so seeding and cleanup don't depend on the
            // windows' connections.
            using (DBEngine db = StandIn.Open())
                db.ExecuteNonQuery(CommandType.Text, sql);
        }

        static int FreePort()
        {
            // Port 0 lets the system pick a free port; the listener is stopped again so
            // HttpListener can bind it.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// A Modules folder holding the XML feeds module, as the Designer's build fills its own.
        /// </summary>
        static readonly string ModuleFolder = CreateModuleFolder();

        /// <summary>
        /// Runs once for the type. It copies the assembly that holds ModuleControl into a folder
        /// under the test's base directory, overwriting any earlier copy so repeated runs succeed.
        /// </summary>
        static string CreateModuleFolder()
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XmlFeedsModules");
            string source = typeof(ModuleControl).Assembly.Location;
            Directory.CreateDirectory(dir);
            File.Copy(source, Path.Combine(dir, Path.GetFileName(source)), true);
            return dir;
        }

        static NameValueCollection Settings()
        {
            // Starts from StandIn.Settings and adds the Designer's own keys: the Czech language
            // files and culture that the status texts compared above depend on, the copied module
            // folder and a warehouse.
            NameValueCollection settings = StandIn.Settings;
            settings.Add("LanguageFolder", CzechLanguageFolder.Path);
            settings.Add("Language", "cs-CZ");
            settings.Add("ModuleFolder", ModuleFolder);
            settings.Add("Warehouse", "1");
            return settings;
        }

        // the web shop, which hands the feeds its friendly URL manager: one domain without friendly URLs
        public IFriendlyURLManager Current => this;
        /// <summary>
        /// With friendly URLs off, every object is declined and url stays null.
        /// </summary>
        public bool Enabled => false;
        public bool IsCategoryInProductUrl => false;
        /// <summary>
        /// Matches the Domain given in the exported feed items.
        /// </summary>
        public string GetTargetDomain() => "shop.test";
        public string GetTargetDomain(string url) => string.Empty;
        public bool IsRequiredHTTPS(string domain) => false;
        public void GenerateAutoFriendlyNames(BaseBusinessObject langAttrs) { }

        public bool CreateFriendlyURLForObject(BaseBusinessObject obj, bool absolute, object language, object currency, object parameters,
            bool secure, string domain, bool preview, out string url)
        {
            url = null;
            return false;
        }
    }
}
