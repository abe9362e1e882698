/*
 * Drives the settings module through the Designer's main window. Each test opens a Session,
 * selects a settings tab in the module tree, edits controls on the page found there and clicks
 * Save. It then selects another tab and comes back, and checks both the reloaded controls and the
 * stored setting sections. Session begins a database transaction on the window's core and answers
 * modal dialogs from an Application.Idle handler, using answers queued earlier with Answer. Answer
 * must therefore be called before the action that opens the dialog. The helpers find controls by
 * name or type and call private page handlers by reflection.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.GDPR;
using Quaretix.InShop.BusinessLayer.TempProductReservations;
using Quaretix.InShop.Designer;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.GUI.Dialogs.ModuleDialogs;
using Quaretix.InShop.Designer.Modules.Menu;
using Quaretix.InShop.Designer.Modules.Settings;
using Quaretix.InShop.Designer.Modules.Settings.SettingsControls;
using Quaretix.InShop.Tests.Database;
using Quaretix.InShop.Tests.Languages;
using Xunit;

namespace Quaretix.InShop.Tests.Settings
{
    /// <summary>
    /// The settings module as the Designer hosts it: a tree click shows the page of the tab, the
    /// module's Save button saves it; another click shows the page again, loaded anew. The dialogs
    /// the pages open are answered as a user would.
    /// </summary>
    [Xunit.Collection("WinForms")]
    public class SettingsModuleTests
    {
        /// <summary>
        /// Tree item IDs that Session.Find compares with TreeItemInfo.ItemID; an ID with no node
        /// leaves nothing selected, and Show's assertion then fails.
        /// </summary>
        const int OrderSettings = 900100, PriceRules = 900110, Reservations = 900120, Seo = 900300, Gdpr = 900200;

        [Fact]
        public void PriceRulesVatAndRoundingAreSavedAndShownAgain()
        {
            using (Session session = new Session())
            {
                // The page is edited but not saved until session.Save; Save asserts the Save
                // button is enabled, so an edit the page does not register fails there.
                Control page = session.Show(PriceRules);
                Find<CheckBox>(page, "chkIAmTaxPayer").Checked = false;
                Find<ComboBox>(page, "cmbPriceRoundingType").SelectedIndex = 1;
                session.Save();

                // The detour through another tab makes the second Show build the price page again,
                // so the assertions below read loaded values and not the edited controls.
                session.Show(Seo);
                page = session.Show(PriceRules);
                Assert.False(Find<CheckBox>(page, "chkIAmTaxPayer").Checked);
                Assert.Equal(1, Find<ComboBox>(page, "cmbPriceRoundingType").SelectedIndex);
                // Read straight from the business core, inside the session's transaction, to prove
                // the values reached storage; combo index 1 is expected to be stored as the FLOOR
                // rounding type's integer value.
                GlobalSettSection section = new GlobalSettSection(session.Core, "PRICESETTINGS");
                Assert.Equal(false, section.FindValue("BASIC", "IAMTAXPAYER"));
                Assert.Equal((int)Quaretix.InShop.Modules.PriceModule.CalcPrice.EnumRoundType.FLOOR, section.FindValue("BASIC", "COMPONENTROUNDINGTYPE"));
            }
        }

        [Fact]
        public void OrderNumberMaskAndOrderStateNameAreSavedAndShownAgain()
        {
            using (Session session = new Session())
            {
                Control page = session.Show(OrderSettings);
                // a text after the order's counter
                Find<ToolStripDropDownButton>(page, "toolStripDocNums", "btnAdd").DropDownItems["btnUserText"].PerformClick();
                // Clicking btnUserText under the Add drop-down adds one user-text element to the
                // page; Single fails if there is none or more than one.
                FindAll<OrderNumberUserTextSettings>(page).Single().UserText = "OBJ";

                // the name of the built-in state "accepted"
                DataGridView states = Find<DataGridView>(page, "dgOrderStates");
                // The row is found by the OrderStateInfo in its Tag rather than by position;
                // Single throws if the accepted state is missing or listed twice.
                int row = states.Rows.Cast<DataGridViewRow>().Single(r => ((OrderStateInfo)r.Tag).state == (short)EnumOrderState.ACCEPTED).Index;
                // Queued before the click below, because the edit form opens modally during that
                // click and is answered from the Idle handler while its loop runs.
                session.Answer<FormEditOrderState>(form =>
                {
                    Find<TextBox>(form, "tbName").Text = "Potvrzená";
                    Find<Button>(form, "btnOK").PerformClick();
                });
                // The handler is private, so it is called by reflection with column index 3 and
                // the accepted state's row, the click the queued answer expects to open
                // FormEditOrderState.
                Invoke(page, "dgOrderStates_CellContentClick", states, new DataGridViewCellEventArgs(3, row));
                session.Save();
                session.Show(Seo);
                page = session.Show(OrderSettings);
                ListBox parts = Find<ListBox>(page, "lbOrderNumber");
                // After reloading, the counter element formats as 12345 and the user text as OBJ,
                // and the preview joins them; the stored mask holds the counter as {0} followed by
                // the text.
                Assert.Equal(new[] { "12345", "OBJ" }, parts.Items.Cast<Quaretix.InShop.Modules.IOrderNumberElement>().Select(e => e.Format()));
                Assert.Equal("12345OBJ", Find<RichTextBox>(page, "tbPreview").Text);
                states = Find<DataGridView>(page, "dgOrderStates");
                // Cells[0] is expected to carry the renamed state's name.
                Assert.Contains(states.Rows.Cast<DataGridViewRow>(), r => ((OrderStateInfo)r.Tag).state == (short)EnumOrderState.ACCEPTED && (string)r.Cells[0].Value == "Potvrzená");
                Assert.Equal("{0}OBJ", new GlobalSettSection(session.Core, "ORDERSETTINGS").FindValue("ORDERNUMBER", "MASK"));
            }
        }

        [Fact]
        public void AMaskWithoutTheCounterIsRefusedAndNothingIsSaved()
        {
            using (Session session = new Session())
            {
                Control page = session.Show(OrderSettings);
                ListBox parts = Find<ListBox>(page, "lbOrderNumber");
                // With the default mask, index 0 is its only element, the counter, so deleting it
                // leaves the mask empty.
                parts.SelectedIndex = 0;
                Find<ToolStripButton>(page, "toolStripDocNums", "btnDelete").PerformClick();
                Assert.Empty(parts.Items);
                // A second change, so the test can show that it is not stored either when the save
                // is refused.
                Find<CheckBox>(page, "chbPreOrderNotInStore").Checked = true;
                // The single expected dialog is answered OK; Dialogs records its type name, so a
                // second or different dialog makes the assertion below fail.
                session.Answer<HTMLDialog>(form => form.DialogResult = DialogResult.OK);
                session.Save();

                Assert.Equal(new[] { "HTMLDialog" }, session.Dialogs);
                // The Save button staying enabled means the changes are still pending; false and
                // null in the section show neither the checkbox nor the mask was written.
                Assert.True(session.SaveButton.Enabled);
                GlobalSettSection section = new GlobalSettSection(session.Core, "ORDERSETTINGS");
                Assert.Equal(false, section.FindValue("PREORDER", "NOTINSTORE"));
                Assert.Null(section.FindValue("ORDERNUMBER", "MASK"));
            }
        }

        [Fact]
        public void AReservationSettingIsSavedAndShownAgain()
        {
            using (Session session = new Session())
            {
                Control page = session.Show(Reservations);
                Find<CheckBox>(page, "chkReservationsEnabled").Checked = true;
                // Queued before the add click, which is expected to open
                // FormTempReservationSetting modally; the answer picks DEALER and 45 intervals and
                // confirms.
                session.Answer<FormTempReservationSetting>(form =>
                {
                    Find<ComboBox>(form, "cbCustomerType").SelectedItem = EnumAccountType.DEALER;
                    Find<NumericUpDown>(form, "nudIntervalsCount").Value = 45;
                    Find<Button>(form, "btnOK").PerformClick();
                });
                Find<ToolStrip>(page, "toolStripReservations").Items["tsBtnAddReservations"].PerformClick();
                session.Save();

                // Read back through the business layer; Single fails unless exactly one setting
                // was stored.
                TempProductReservationsSettings stored = new TempProductReservationsSettings(session.Core, true);
                TempProductReservationsSetting setting = stored.Single();
                Assert.Equal(EnumAccountType.DEALER, setting.ForCustomersOnly);
                Assert.Equal(45, setting.IntervalsCount);
                Assert.True(stored.Enabled);
                session.Show(Seo);
                page = session.Show(Reservations);
                Assert.True(Find<CheckBox>(page, "chkReservationsEnabled").Checked);
                // Assert.Single with a predicate requires exactly one grid row whose Tag is a
                // stored setting.
                Assert.Single(Find<DataGridView>(page, "dgProductReservations").Rows.Cast<DataGridViewRow>(), r => r.Tag is TempProductReservationsSetting);
            }
        }

        [Fact]
        public void SeoSettingsAreSavedAndShownAgain()
        {
            using (Session session = new Session())
            {
                Control page = session.Show(Seo);
                Find<CheckBox>(page, "cbFriendlyURLEnabled").Checked = true;
                Find<TextBox>(page, "tbExtension").Text = "htm";
                Find<RadioButton>(page, "rbDomainRedirection1").Checked = true;
                // The example URL label is refreshed from the page's fields before any save, so it
                // already shows the htm extension.
                Assert.Equal("http://www.example.cz/obleceni/tricka.htm\r\nhttp://www.example.cz/obleceni/modre-tricko[id=123].htm",
                    Find<Label>(page, "lblExampleURL").Text);
                session.Save();

                session.Show(PriceRules);
                page = session.Show(Seo);
                Assert.True(Find<CheckBox>(page, "cbFriendlyURLEnabled").Checked);
                Assert.Equal("htm", Find<TextBox>(page, "tbExtension").Text);
                Assert.True(Find<RadioButton>(page, "rbDomainRedirection1").Checked);
            }
        }

        [Fact]
        public void SeoSettingsAreSavedWithoutTheFriendlyUrlTagGroup()
        {
            using (Session session = new Session())
            {
                // a shop whose layout holds no FRIENDLY_URL tag group (the domain rules' tags)
                session.Core.DBEngineMod.ExecuteNonQuery(CommandType.Text, "DELETE FROM TagGroups WHERE strName = 'FRIENDLY_URL'");
                Control page = session.Show(Seo);
                Find<TextBox>(page, "tbExtension").Text = "htm";
                session.Save();

                // Only the stored extension is checked, since the page is not shown again in this
                // test.
                Assert.Equal("htm", new GlobalSettSection(session.Core, "SEOSETTINGS").FindValue("FRIENDLYURL", "EXTENSION"));
            }
        }

        [Fact]
        public void GdprSettingsAreSavedAndShownAgain()
        {
            using (Session session = new Session())
            {
                Control page = session.Show(Gdpr);
                Find<NumericUpDown>(page, "nudConfirmationWaitingDays").Value = 21;
                // The combo's items are enum values, so SelectedItem is set to the value itself
                // and compared the same way after reloading.
                Find<ComboBox>(page, "cbImportedAccountMode").SelectedItem = GDPRSettingsControl.EnumImportedAccountMode.CONSENT_REQUIRED;
                Find<CheckBox>(page, "chkContractForDealers").Checked = true;
                session.Save();

                session.Show(Seo);
                page = session.Show(Gdpr);
                Assert.Equal(21, Find<NumericUpDown>(page, "nudConfirmationWaitingDays").Value);
                Assert.Equal(GDPRSettingsControl.EnumImportedAccountMode.CONSENT_REQUIRED, Find<ComboBox>(page, "cbImportedAccountMode").SelectedItem);
                Assert.True(Find<CheckBox>(page, "chkContractForDealers").Checked);
                // The dealers' contract checkbox is checked through the dealer processing reason
                // kind: after the save it must be enabled with NORMAL auto-assignment.
                ProcessingReasonKind dealer = (ProcessingReasonKind)new ProcessingReasonKindCollection(session.Core, "AllProcessingReasonKinds").FindByUniqueID("REASONKIND_DEALER");
                Assert.Equal(EnumAutoAssignment.NORMAL, dealer.AutoAssignment);
                Assert.True(dealer.Enabled);
            }
        }

        [Fact]
        public void LeavingAChangedPageAsksAndSavesOnYes()
        {
            using (Session session = new Session())
            {
                Control page = session.Show(PriceRules);
                // Changed without clicking Save; leaving the tab is expected to raise one
                // HTMLDialog, answered Yes, and the reloaded index 2 proves that answer saved the
                // change.
                Find<ComboBox>(page, "cmbPriceRoundingType").SelectedIndex = 2;
                session.Answer<HTMLDialog>(form => form.DialogResult = DialogResult.Yes);
                session.Show(Seo);

                Assert.Equal(new[] { "HTMLDialog" }, session.Dialogs);
                page = session.Show(PriceRules);
                Assert.Equal(2, Find<ComboBox>(page, "cmbPriceRoundingType").SelectedIndex);
            }
        }

        #region helpers

        /// <summary>
        /// Controls.Find with searchAllChildren set searches the whole subtree; Single throws if
        /// the name is missing or used twice, and the cast throws on a different type.
        /// </summary>
        static T Find<T>(Control root, string name) where T : Control
        {
            return (T)root.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// The item is looked up by name in the strip's Items; a missing name yields null, not an
        /// exception.
        /// </summary>
        static T Find<T>(Control root, string toolStrip, string item) where T : ToolStripItem
        {
            return (T)Find<ToolStrip>(root, toolStrip).Items[item];
        }

        /// <summary>
        /// Depth-first, each parent before its descendants, without the root itself; the cast
        /// through object lets T be an interface such as ISettingsInterface.
        /// </summary>
        static IEnumerable<T> FindAll<T>(Control root)
        {
            foreach (Control child in root.Controls)
            {
                if (child is T) yield return (T)(object)child;
                foreach (T found in FindAll<T>(child)) yield return found;
            }
        }

        /// <summary>
        /// GetMethod with NonPublic and Instance finds private handlers declared on the page's own
        /// type; an unknown name makes GetMethod return null and the Invoke call throw.
        /// </summary>
        static void Invoke(Control page, string handler, object sender, EventArgs e)
        {
            page.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, new object[] { sender, e });
        }

        /// <summary>
        /// The Designer's main window with the settings module, its data changes in a transaction
        /// rolled back at the end; modal dialogs are answered by the queued answers (in their order).
        /// </summary>
        sealed class Session : IDisposable
        {
            readonly MainForm window;
            /// <summary>
            /// Answers in the order the dialogs are expected; each visible modal form takes the
            /// next one.
            /// </summary>
            readonly Queue<Action<Form>> answers = new Queue<Action<Form>>();
            /// <summary>
            /// Type names of every modal form seen, in order, which tests compare exactly.
            /// </summary>
            public readonly List<string> Dialogs = new List<string>();
            /// <summary>
            /// Texts of the dialogs seen, used only as the failure message when Show finds no page.
            /// </summary>
            readonly List<string> messages = new List<string>();

            public Session()
            {
                // The transaction begins before the window is shown, and the Idle handler is
                // hooked so DoEvents calls and modal loops later run it.
                window = Program.CreateMainWindow(Settings());
                window.BusinessCore.DBEngineMod.BeginTransaction();
                window.Show();
                Application.Idle += answer;
            }

            public BusinessCore Core { get { return window.BusinessCore; } }

            public void Answer<T>(Action<T> answer) where T : Form
            {
                answers.Enqueue(form => answer((T)form));
            }

            /// <summary>
            /// Idle also fires inside a modal dialog's own message loop, which is how a dialog is
            /// answered while the call that opened it is still blocked.
            /// </summary>
            void answer(object sender, EventArgs e)
            {
                // ToArray takes a snapshot, because answering a form can close it and change
                // OpenForms during the loop.
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToArray())
                {
                    Dialogs.Add(form.GetType().Name);
                    // msgbox_text is read by reflection where the form has that private field;
                    // otherwise the texts of all its controls are joined.
                    FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    if (text != null) messages.Add((string)text.GetValue(form));
                    else messages.Add(string.Join(" | ", FindAll<Control>(form).Select(c => c.Text)));
                    // With no queued answer left, the dialog is cancelled so the test never hangs.
                    if (answers.Count > 0) answers.Dequeue()(form);
                    else form.DialogResult = DialogResult.Cancel;
                }
            }

            ModuleControl Module
            {
                // Exactly one ModuleControl must be hosted in the window, or Single throws.
                get { return FindAll<ModuleControl>(window).Single(); }
            }

            /// <summary>
            /// Clicks the tab's tree item; the page shown.
            /// </summary>
            public Control Show(int tabID)
            {
                // Clearing the selection first makes selecting a node a change even when it was
                // already selected.
                window.ModuleTree.SelectedNode = null;
                window.ModuleTree.SelectedNode = Find(window.ModuleTree.Nodes, tabID);
                // Lets the selection's handlers run and Idle answer any dialog before the page is
                // looked up.
                Application.DoEvents();
                // SingleOrDefault gives null when no page appeared, and the assertion then reports
                // the texts of the dialogs seen.
                Control page = FindAll<ISettingsInterface>(Module).Cast<Control>().SingleOrDefault();
                Assert.True(page != null, string.Join("\n", messages));
                return page;
            }

            public ToolStripButton SaveButton
            {
                get { return Find<ToolStripButton>(Module, "toolStrip1", "btnSaveChanges"); }
            }

            public void Save()
            {
                // Asserted first, because PerformClick does nothing on a disabled item, so a save
                // that would not happen fails here instead.
                Assert.True(SaveButton.Enabled);
                SaveButton.PerformClick();
                Application.DoEvents();
            }

            /// <summary>
            /// Depth-first over the whole tree; every node visited must carry a TreeItemInfo Tag or
            /// the cast throws, and null is returned when no node matches.
            /// </summary>
            static TreeNode Find(TreeNodeCollection nodes, int id)
            {
                foreach (TreeNode node in nodes)
                {
                    if (((TreeItemInfo)node.Tag).ItemID == id) return node;
                    TreeNode found = Find(node.Nodes, id);
                    if (found != null) return found;
                }
                return null;
            }

            public void Dispose()
            {
                // Unhooked first so no answers run while the window closes; the nested usings
                // dispose the window, then the database engine.
                Application.Idle -= answer;
                using (window.BusinessCore.DBEngineMod)
                using (window)
                    window.Close();
            }
        }

        /// <summary>
        /// Computed once when the class is first used, so the assembly copy is made at most once
        /// per run.
        /// </summary>
        static readonly string ModuleFolder = CreateModuleFolder();

        /// <summary>
        /// A Modules folder next to the tests holding the settings module, as the Designer's build fills its own.
        /// </summary>
        static string CreateModuleFolder()
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SettingsModules");
            string source = typeof(SettingsModule).Assembly.Location;
            string target = Path.Combine(dir, Path.GetFileName(source));
            Directory.CreateDirectory(dir);
            // Copied only when the target is missing or older than the built assembly, so repeated
            // runs reuse the copy.
            if (!File.Exists(target) || File.GetLastWriteTimeUtc(target) < File.GetLastWriteTimeUtc(source))
                File.Copy(source, target, true);
            return dir;
        }

        static NameValueCollection Settings()
        {
            // Settings from StandIn.Settings are extended with the Czech language folder, the
            // module folder created above and warehouse 1 before the main window is created from
            // them.
            NameValueCollection settings = StandIn.Settings;
            settings.Add("LanguageFolder", CzechLanguageFolder.Path);
            settings.Add("Language", "cs-CZ");
            settings.Add("ModuleFolder", ModuleFolder);
            settings.Add("Warehouse", "1");
            return settings;
        }

        #endregion
    }
}
