/*
 * Drives a full data exchange through the Designer's UI and then checks both databases. The test
 * seeds one language on each side and a customer with an order on the shop's side, opens the
 * exchange module's page, and clicks through the dialogs. Each dialog is filled by a WhenShown
 * callback that is registered before the click that brings that dialog up. A loop that pumps
 * Application.DoEvents waits up to two minutes for the run's result dialog. The asserts then check
 * the languages, customer and order carried across, plus the hotline protocol row on the shop. The
 * finally block deletes everything the test added from both databases, so a rerun starts from the
 * same rows.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Designer;
using Quaretix.InShop.Tests.BusinessLayer;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.Modules.Exchange;
using Quaretix.InShop.Tests.Database;
using Quaretix.InShop.Tests.ShopServer;
using Xunit;

namespace Quaretix.InShop.Tests.ExchangeModule
{
    /// <summary>
    /// A sync with the shop's server (the stand-in) as the user runs it on the module's page (tree
    /// item 990100): "Okamžitě spustit výměnu dat", the exchange's options (the shop's e-mails
    /// entered through the popup of their warning, the connection test passed, the default agendas
    /// and the orders chosen), "Spustit"; then its protocol ("Přenosový protokol"), sent to the hotline (the stand-in).
    /// </summary>
    [Xunit.Collection("WinForms")]
    public class SyncTests
    {
        /// <summary>
        /// The test needs the designer, both database connections and the UI thread's message loop
        /// together, which is why the class belongs to the WinForms collection.
        /// </summary>
        [Fact]
        public void SynchronisesTheCatalogueCustomersAndOrdersFromTheModulesPageAndShowsAndSendsItsProtocol()
        {
            // All three objects stay open for the whole test. The finally block below still runs
            // commands on client and shop, so it has to sit inside these using blocks.
            using (ExchangeDesigner designer = new ExchangeDesigner(true))
            using (DBEngine client = StandIn.Open())
            using (DBEngine shop = ShopServerStand.OpenShop())
            {
                // Each side gets a language whose external ID exists only there. The names differ,
                // so the asserts after the sync can tell which direction each row travelled: SY1
                // should reach the shop as "Z klienta", and SY2 should reach the client as "Z
                // obchodu".
                AddLanguage(client, "SY1", "Z klienta");
                AddLanguage(shop, "SY2", "Z obchodu");
                try
                {
                    // The customer and its order are committed on the shop's side before the
                    // module's page opens, so the sync has to bring them to the client.
                    AddCustomerWithOrder();
                    designer.Window.ShowTreeItem(new Exchange().ModuleUniqueID, 990100);
                    string options = null;
                    // This callback fills the exchange options. It only acts once the click on
                    // button1 below brings ExchangeProps up.
                    ExchangeDesigner.WhenShown<ExchangeProps>(props =>
                    {
                        WarningPanel warnings = ExchangeDesigner.Find<WarningPanel>(props, "warningPanel1");
                        AVLabeledEdit recipient = ExchangeDesigner.Find<AVLabeledEdit>(props, "leRecipientAddress");
                        AVLabeledEdit sender = ExchangeDesigner.Find<AVLabeledEdit>(props, "leSenderAddress");
                        Button save = ExchangeDesigner.Find<Button>(props, "btnSaveAddresses"), run = ExchangeDesigner.Find<Button>(props, "btnRun");
                        // The InsertEmails warning is selected first. The reflective call below
                        // then raises the panel's link click for that selected warning, which is
                        // how the address fields are reached.
                        warnings.SelectedIndex = warnings.Items.IndexOf(warnings.Items.First(w => w.Key == "InsertEmails"));
                        // LinkLabel.OnLinkClicked is protected, so it is invoked through
                        // reflection to behave like a user's click on the link. Single throws if
                        // the panel holds no LinkLabel or more than one.
                        typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.Instance | BindingFlags.NonPublic)
                            .Invoke(warnings.Controls.OfType<LinkLabel>().Single(), new object[] { new LinkLabelLinkClickedEventArgs(null) });
                        recipient.Text = "obchod@example.com";
                        sender.Text = "manager@example.com";
                        // Saving the two addresses writes them where Emails(client) later reads
                        // them, in the values of the MailBasic tag.
                        save.PerformClick();
                        // The lambda yields null until ConnectionTestResult is set. The callback
                        // is handed the props only once the connection test has produced a result.
                        ExchangeDesigner.When(() => props.ConnectionTestResult != null ? props : null, tested =>
                        {
                            // This records whether Run is enabled and the texts of the warnings
                            // still left. With no warnings left the join is empty, which gives
                            // exactly "True ", the value asserted below.
                            options = run.Enabled + " " + string.Join(" | ", warnings.Items.Select(w => w.Text));
                            // the default agendas and the orders (Objednávky)
                            ExchangeDesigner.Find<CheckedListBox>(props, "cblExchAgends").SetItemChecked(2, true);
                            // When Run stays disabled the dialog is closed instead. The test then
                            // reaches its asserts after the wait and fails on the recorded options
                            // rather than hanging.
                            if (run.Enabled)
                                run.PerformClick();
                            else
                                props.Close();
                        });
                    });
                    // This click on InstanceInfo.Instance's button1 starts the sequence that the
                    // callbacks above and below respond to.
                    ExchangeDesigner.Find<Button>(InstanceInfo.Instance, "button1").PerformClick();
                    string result = null;
                    ExchangeDesigner.WhenShown<HTMLDialog>(dialog =>
                    {
                        // The result dialog's buttons are read as their DialogResult values,
                        // joined by spaces. A single OK button therefore gives "OK", while several
                        // buttons would give, for example, "OK Cancel".
                        result = string.Join(" ", dialog.Controls.OfType<FlowLayoutPanel>().Single().Controls.OfType<Button>().Select(b => b.DialogResult));
                        dialog.Close();
                    });
                    // Messages are pumped until the result arrives or two minutes pass. If nothing
                    // arrives, the loop simply ends and the asserts fail on the null values.
                    for (DateTime end = DateTime.Now.AddMinutes(2); result == null && DateTime.Now < end; )
                        Application.DoEvents();

                    Assert.Equal("True ", options);
                    // Emails orders the values by property name, so the recipient's address is
                    // expected before the sender's.
                    Assert.Equal("obchod@example.com manager@example.com", Emails(client));
                    // the result of a run without errors: OK alone
                    Assert.Equal("OK", result);
                    // The two languages crossed over: the client's language is now on the shop and
                    // the shop's is on the client.
                    Assert.Equal("Z klienta", Name(shop, "SY1"));
                    Assert.Equal("Z obchodu", Name(client, "SY2"));
                    // the shop's customer with its contact address and its order of two items
                    Assert.Equal("Jan Novák jan.novak@example.cz", client.ExecuteScalar(CommandType.Text, "SELECT concat_ws(' ', strFirstName, strSurname, strEmail)"
                        + " FROM Account JOIN Subject USING (intIDSubject) JOIN Address ON intIDAddress = intIDContactAddress WHERE strUsername = 'sync.zakaznik'"));
                    // The concat yields state:price:price with VAT:piece counts, with the counts
                    // in ascending order. "1:300:363:1,2" therefore reads as state 1, prices 300
                    // and 363, and two items of 1 and 2 pieces. If no order is found,
                    // ExecuteScalar gives no string and the assert fails.
                    Assert.Equal("1:300:363:1,2", client.ExecuteScalar(CommandType.Text, "SELECT concat(o.intOrderState, ':', o.numMerchantPrice, ':', o.numMerchantPriceWithVAT, ':',"
                        + " (SELECT string_agg(p.numPieces::text, ',' ORDER BY p.numPieces) FROM OrderedProduct p WHERE p.intIDOrder = o.intIDOrder))"
                        + " FROM \"Order\" o JOIN Account a ON a.intIDAccount = o.intIDOrderingAccount WHERE a.strUsername = 'sync.zakaznik'"));

                    // the protocol sent to the hotline ("Odeslat protokol"); the window closes itself once it is taken (closed here after a refusal)
                    string protocol = null;
                    // These callbacks are nested so that each one is registered before the click
                    // that brings up the next form: button3 opens SendProtocolForm, and that
                    // form's btnOK leads to the HTMLDialog.
                    ExchangeDesigner.WhenShown<ProtocolForm>(form =>
                    {
                        // The protocol text is kept so that the hotline row can be compared with
                        // it below.
                        protocol = form.Protocol;
                        ExchangeDesigner.WhenShown<SendProtocolForm>(send =>
                        {
                            ExchangeDesigner.Find<AVLabeledEdit>(send, "lEmail").Text = "spravce@example.com";
                            ExchangeDesigner.Find<AVLabeledEdit>(send, "lSubject").Text = "Synchronizace";
                            ExchangeDesigner.Find<AVLabeledEdit>(send, "lNote").Text = "Bez chyb";
                            ExchangeDesigner.WhenShown<HTMLDialog>(dialog =>
                            {
                                dialog.Close();
                                // BeginInvoke defers the close until the current message has been
                                // handled. The Visible check skips the close when the form has
                                // already closed itself after the protocol was taken.
                                form.BeginInvoke((Action)(() => { if (form.Visible) form.Close(); }));
                            });
                            ExchangeDesigner.Find<Button>(send, "btnOK").PerformClick();
                        });
                        ExchangeDesigner.Find<Button>(form, "button3").PerformClick();
                    });
                    // The protocol window is opened from the same page after the sync has
                    // finished.
                    ExchangeDesigner.Find<Button>(InstanceInfo.Instance, "btnProtocol").PerformClick();
                    Assert.Contains("<METHOD>SYNCHRONISATION</METHOD>", protocol);
                    // The leading "true" comes from strProtocol = @protocol, which proves the
                    // stored protocol equals the one the form showed. Because string_agg separates
                    // rows with " | ", a second row would break the match, so exactly one hotline
                    // row is expected. The expected text then lists the typed e-mail, subject and
                    // note, followed by the FTP server and login, the server prefix's authority
                    // and the settings' UserName.
                    Assert.Equal("true spravce@example.com Synchronizace Bez chyb 127.0.0.1:2121 inshopftp " + new Uri(ShopServerStand.Server.Prefix).Authority + " " + StandIn.Settings["UserName"],
                        shop.ExecuteScalar(CommandType.Text, "SELECT string_agg((strProtocol = @protocol) || ' ' || strEmail || ' ' || strSubject || ' ' || strNote || ' ' || strFTPServer"
                            + " || ' ' || strLoginName || ' ' || strWWWAddress || ' ' || strExchangeLoginName, ' | ') FROM SVR_HotlineProtocol", new SqlParameter("@protocol", protocol)));
                }
                finally
                {
                    // Both databases are cleaned the same way, and rows that point at others go
                    // first. The customer is removed first, then the Language rows before their
                    // ISObject rows, then the MailBasic change log before that tag's values.
                    foreach (DBEngine db in new[] { client, shop })
                        db.ExecuteNonQuery(CommandType.Text, RemoveCustomer + "DELETE FROM Language WHERE intIDISObject IN (SELECT intIDISObject FROM ISObject WHERE strExternalID IN ('SY1', 'SY2'));"
                            + " DELETE FROM ISObject WHERE strExternalID IN ('SY1', 'SY2');"
                            + " DELETE FROM TagPropertiesChangeLog WHERE intIDTagProperties IN (" + MailBasic + ");"
                            + " DELETE FROM TagPropertiesValues WHERE intIDTagProperties IN (" + MailBasic + ")");
                    // Only the shop holds hotline protocol rows.
                    shop.ExecuteNonQuery(CommandType.Text, "DELETE FROM SVR_HotlineProtocol");
                }
            }
        }

        /// <summary>
        /// A customer (its user name sync.zakaznik, its contact address) and its order of two items, made on the
        /// shop's side through the business layer (committed).
        /// </summary>
        internal static void AddCustomerWithOrder()
        {
            // A copy of the settings is made so that pointing the connection at the shop does not
            // alter the shared StandIn.Settings.
            NameValueCollection settings = new NameValueCollection(StandIn.Settings);
            settings["ConnectionString"] = ShopServerStand.ConnectionString;
            // Program.Login yields a BusinessCore on the shop's database. Its DBEngineMod is
            // disposed once the customer and the order exist.
            BusinessCore core = Program.Login(settings);
            using (core.DBEngineMod)
                Customers.CreateOrder(core, Customers.Create(core, "sync.zakaznik"));
        }

        /// <summary>
        /// Takes the customer sync.zakaznik and its orders away again.
        /// </summary>
        internal const string RemoveCustomer = "CREATE TEMP TABLE sync_account AS SELECT * FROM Account WHERE strUsername = 'sync.zakaznik';"
            + " CREATE TEMP TABLE sync_subject AS SELECT * FROM Subject WHERE intIDSubject IN (SELECT intIDSubject FROM sync_account);"
            + " CREATE TEMP TABLE sync_order AS SELECT * FROM \"Order\" WHERE intIDOrderingAccount IN (SELECT intIDAccount FROM sync_account);"
            + " CREATE TEMP TABLE sync_item AS SELECT * FROM OrderedProduct WHERE intIDOrder IN (SELECT intIDOrder FROM sync_order);"
            + " DELETE FROM ISObject WHERE intIDISObject IN (SELECT intIDISObject FROM sync_account UNION SELECT intIDISObject FROM sync_subject"
            + " UNION SELECT intIDISObject FROM sync_order UNION SELECT intIDISObject FROM sync_item"
            + " UNION SELECT intIDISObject FROM Address WHERE intIDAddress IN (SELECT intIDContactAddress FROM sync_subject));"
            + " DELETE FROM Address WHERE intIDAddress IN (SELECT intIDContactAddress FROM sync_subject);"
            + " DELETE FROM OrderedProductBase WHERE intIDOrderedProductBase IN (SELECT intIDOrderedProductBase FROM sync_item);"
            + " DELETE FROM GDPR_PersonalDataHolder WHERE intIDPersonalDataHolder IN (SELECT intIDPersonalDataHolder FROM sync_account UNION SELECT intIDAuxPersonalDataHolder FROM sync_account"
            + " UNION SELECT intIDPersonalDataHolder FROM sync_order UNION SELECT intIDAuxPersonalDataHolder FROM sync_order);"
            + " DELETE FROM OrderedProduct WHERE intIDOrderedProduct IN (SELECT intIDOrderedProduct FROM sync_item);"
            + " DELETE FROM \"Order\" WHERE intIDOrder IN (SELECT intIDOrder FROM sync_order);"
            + " DELETE FROM Subject WHERE intIDSubject IN (SELECT intIDSubject FROM sync_subject);"
            + " DELETE FROM Account WHERE intIDAccount IN (SELECT intIDAccount FROM sync_account);"
            + " DROP TABLE sync_account, sync_subject, sync_order, sync_item;";

        /// <summary>
        /// This subquery returns the IDs of the MailBasic tag's properties. It is pasted into IN
        /// (...) both by the cleanup and by Emails.
        /// </summary>
        const string MailBasic = "SELECT p.intIDTagProperties FROM TagProperties p JOIN Tag t ON t.intIDTag = p.intIDTag WHERE t.strName = 'MailBasic'";

        /// <summary>
        /// In a single statement, the CTE inserts the ISObject row and returns its new ID, and the
        /// Language row is inserted with that ID.
        /// </summary>
        static void AddLanguage(DBEngine db, string id, string name)
        {
            db.ExecuteNonQuery(CommandType.Text, "WITH o AS (INSERT INTO ISObject (intIDISObjectType, intIDNest, strExternalID, bitBuiltIn, bitIsDeleted, datCreatedOn, datChangedOn)"
                + " VALUES (11, 1, @id, false, false, now(), now()) RETURNING intIDISObject)"
                + " INSERT INTO Language (strName, intIDCurrency, bitIsDefault, intIDISObject) SELECT @name, 1, false, intIDISObject FROM o",
                new SqlParameter("@id", id), new SqlParameter("@name", name));
        }

        /// <summary>
        /// Returns the language's name for an external ID, or nothing when no such row exists on
        /// that side.
        /// </summary>
        static object Name(DBEngine db, string id)
        {
            return db.ExecuteScalar(CommandType.Text, "SELECT l.strName FROM Language l JOIN ISObject o ON o.intIDISObject = l.intIDISObject WHERE o.strExternalID = @id",
                new SqlParameter("@id", id));
        }

        /// <summary>
        /// The shop's recipient and sender address, as the tag MailBasic holds them.
        /// </summary>
        static object Emails(DBEngine db)
        {
            // Joins the MailBasic values with spaces in the order of their property names, giving
            // for example "a b" for two values.
            return db.ExecuteScalar(CommandType.Text, "SELECT string_agg(v.strValue, ' ' ORDER BY p.strName) FROM TagPropertiesValues v"
                + " JOIN TagProperties p ON p.intIDTagProperties = v.intIDTagProperties WHERE p.intIDTagProperties IN (" + MailBasic + ")");
        }
    }
}
