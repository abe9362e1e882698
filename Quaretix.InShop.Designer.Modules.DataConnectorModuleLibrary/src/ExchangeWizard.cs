/*
 * A form that runs one import from, or export to, the accounting program through a
 * DataConnectorManager. The constructor shows the group for its direction and fills the boxes from
 * the connector's settings. btnStart_Click turns the boxes into Mode values, checks that there is
 * work and that prices can come over, and saves the choice. It then writes the exchange schema to
 * a temporary file and starts a MainExchanger. The exchanger reports through onExchangeCompleted,
 * whose handler sets DataWereChanged and calls Finish; Finish restores the controls and disposes
 * the exchanger, and until then the form refuses to close.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataExchange;
using Quaretix.InShop.DataExchange.DataConnectors;
using Quaretix.InShop.Designer.GUI.Dialogs;

namespace Quaretix.InShop.Designer.Modules.DataConnectorModuleLibrary
{
    /// <summary>
    /// The exchange with the accounting program through its connector (the manager's configuration,
    /// generated before the wizard opens): the user chooses what to import (customers, orders,
    /// catalogue, store states) or export (customers, orders), all records or the changes; the
    /// choice is kept in the connector's settings. A catalogue import without a price list mapped
    /// asks first (the products come without prices). Start builds the shop's exchange schema from the
    /// connector's schemas and runs the data exchange (MainExchanger, as the logged-in user, over the
    /// Designer's configuration Config\config.xml) with the connector; its protocol is kept for the
    /// module's history (LogProtocolExplorer) and its result is shown. DataWereChanged: an import
    /// changed the shop's data.
    /// </summary>
    public class ExchangeWizard : Form
    {
        /// <summary>
        /// Fixed for the form's life; it decides which group is shown, which settings are saved and
        /// which way the exchange runs.
        /// </summary>
        private readonly WizardMode wizardMode;
        private readonly DataConnectorManager connectorManager;
        /// <summary>
        /// The manager's settings object, read by the constructor and written back by SaveChoice.
        /// </summary>
        private readonly DataConnectorSettings settings;
        /// <summary>
        /// Set when Start creates an exchanger and cleared by Finish; FormClosing tests it.
        /// </summary>
        private MainExchanger exchanger;

        private Label lblCaption;
        private GroupBox gbImport;
        private CheckBox cbImportAccounts;
        private RadioButton rbImportAccountsAll;
        private RadioButton rbImportAccountsChanges;
        private CheckBox cbImportOrders;
        private RadioButton rbImportOrdersAll;
        private RadioButton rbImportOrdersChanges;
        private CheckBox cbImportProducts;
        private RadioButton rbImportProductsAll;
        private RadioButton rbImportProductsChanges;
        private RadioButton rbImportProductsMirror;
        private CheckBox cbImportStore;
        private GroupBox gbExport;
        private CheckBox cbExportAccounts;
        private RadioButton rbExportAccountsAll;
        private RadioButton rbExportAccountsChanges;
        private CheckBox cbExportOrders;
        private RadioButton rbExportOrdersAll;
        private RadioButton rbExportOrdersChanges;
        private ProgressBar pbRunning;
        private Label lblResult;
        private Button btnStart;
        private Button btnCancel;

        public ExchangeWizard(WizardMode wizardMode, DataConnectorManager connectorManager)
        {
            this.wizardMode = wizardMode;
            this.connectorManager = connectorManager;
            this.settings = connectorManager.ConnectorSettings;
            InitializeComponent();

            gbImport.Visible = wizardMode == WizardMode.Import;
            gbExport.Visible = wizardMode == WizardMode.Export;
            // The caption and the window title share one text.
            lblCaption.Text = Text = wizardMode == WizardMode.Import ? "Průvodce importem z ekonomického systému" : "Průvodce exportem do ekonomického systému";

            cbImportAccounts.Checked = settings.ImportAccounts;
            (settings.ImportAccountsChanges ? rbImportAccountsChanges : rbImportAccountsAll).Checked = true;
            cbImportOrders.Checked = settings.ImportOrders;
            (settings.ImportOrdersChanges ? rbImportOrdersChanges : rbImportOrdersAll).Checked = true;
            cbImportProducts.Checked = settings.ImportProducts;
            (settings.ImportProductsMirror ? rbImportProductsMirror : settings.ImportProductsChanges ? rbImportProductsChanges : rbImportProductsAll).Checked = true;
            cbImportStore.Checked = settings.ImportStore;
            cbExportAccounts.Checked = settings.ExportAccounts;
            (settings.ExportAccountsChanges ? rbExportAccountsChanges : rbExportAccountsAll).Checked = true;
            cbExportOrders.Checked = settings.ExportOrders;
            (settings.ExportOrdersChanges ? rbExportOrdersChanges : rbExportOrdersAll).Checked = true;
        }

        /// <summary>
        /// An import of the wizard ended well: the shop's data changed.
        /// </summary>
        public bool DataWereChanged { get; private set; }

        /// <summary>
        /// Example: a checked box with the changes radio gives OnlyChange, a checked box with the
        /// other radio gives All, and an unchecked box gives None whatever the radios show.
        /// </summary>
        private static Mode GetMode(CheckBox selected, RadioButton changes)
        {
            return !selected.Checked ? Mode.None : changes.Checked ? Mode.OnlyChange : Mode.All;
        }

        private void btnStart_Click(object sender, EventArgs e)
        {
            // Catalogue and store states stay None on export, which has no such rows; accounts and
            // orders get a value in both branches.
            Mode accounts, orders, catalogue = Mode.None, storeStates = Mode.None;
            if (wizardMode == WizardMode.Import)
            {
                accounts = GetMode(cbImportAccounts, rbImportAccountsChanges);
                orders = GetMode(cbImportOrders, rbImportOrdersChanges);
                // Mirror applies only when the products box is checked; otherwise GetMode decides,
                // so an unchecked box still gives None.
                catalogue = rbImportProductsMirror.Checked && cbImportProducts.Checked ? Mode.AllMirror : GetMode(cbImportProducts, rbImportProductsChanges);
                storeStates = cbImportStore.Checked ? Mode.All : Mode.None;
            }
            else
            {
                accounts = GetMode(cbExportAccounts, rbExportAccountsChanges);
                orders = GetMode(cbExportOrders, rbExportOrdersChanges);
            }

            // With nothing chosen the user is warned and nothing is saved or run.
            if (accounts == Mode.None && orders == Mode.None && catalogue == Mode.None && storeStates == Mode.None)
            {
                StandardHTMLDialog.Show(Text, wizardMode == WizardMode.Import
                    ? "Není co importovat. <br><br>Vyberte, prosím, co chcete importovat."
                    : "Není co exportovat. <br><br>Vyberte, prosím, co chcete exportovat.", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // the catalogue's prices come over only through the price lists' mapping
            if (catalogue != Mode.None && (settings.PriceListMapping == null
                || !settings.PriceListMapping.Exists(m => !String.IsNullOrEmpty(m) && !String.IsNullOrEmpty(DataConnectorManager.ParseMapping(m).ExternalCode))))
            {
                // A mapping counts only when an entry is non-empty and ParseMapping finds an
                // external code in it. Without such an entry the user must confirm, and Cancel
                // ends the click with nothing saved.
                if (StandardHTMLDialog.Show(Text, "Nebylo provedeno mapování ceníků. Zboží se tedy bude importovat bez cen.",
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != DialogResult.OK)
                    return;
            }
            // The choice is saved before the exchange starts, so it is kept even when the exchange
            // fails.
            SaveChoice();

            DesignerInfrastructure infrastructure = connectorManager.Infrastructure;
            // Protocols are grouped by database server and database name; both folders are created
            // when missing.
            string protocolFolder = LogProtocolExplorer.GetProtocolFolder(infrastructure.WarehouseInfo.DBServerName, infrastructure.WarehouseInfo.DBName);
            Directory.CreateDirectory(protocolFolder);
            Directory.CreateDirectory(infrastructure.DesignerPaths.Temp);
            // Each direction has one fixed file name, so every run overwrites the previous run's
            // schema.
            string schemaPath = Path.Combine(infrastructure.DesignerPaths.Temp, wizardMode == WizardMode.Import ? "activeimport.xml" : "activeexport.xml");

            // Start stays disabled until Finish, so no second exchanger is started while one runs.
            btnStart.Enabled = false;
            pbRunning.Visible = true;
            lblResult.Text = wizardMode == WizardMode.Import ? "Provádí se import" : "Provádí se export";
            try
            {
                DataConnector connector = connectorManager.CreateDataConnector();
                // MainExchanger receives the configuration path, the warehouse index as text, the
                // current session id and the direction; UserSession must not be null here.
                exchanger = new MainExchanger(Path.Combine(infrastructure.DesignerPaths.Config, "Config", "config.xml"), infrastructure.WarehouseIndex.ToString(),
                    infrastructure.BusinessCore.UserSession.IDSession, wizardMode == WizardMode.Import ? EnumExchangeMethod.IMPORTFROMESTOINSHOP : EnumExchangeMethod.EXPORTFROMINSHOPTOES);
                exchanger.UserData.DataConnector = connector;
                // The file name is the local start time, to the second, followed by the mode's
                // name.
                exchanger.UserData.ProtocolPath = Path.Combine(protocolFolder, String.Format("{0:yyyy-MM-dd HH-mm-ss} {1}.xml", DateTime.Now, wizardMode));
                // The handler is attached before the schema is generated and the exchange starts,
                // so it is in place however the exchange reports its end.
                exchanger.onExchangeCompleted += exchanger_onExchangeCompleted;
                if (wizardMode == WizardMode.Import)
                {
                    // The schema receives all four modes; the import reads from the connector's
                    // target data location.
                    connectorManager.GenerateInShopImportSchema(schemaPath, accounts, orders, catalogue, storeStates);
                    exchanger.UserData.ImportXmlDocument = schemaPath;
                    exchanger.ImportFromESToInShop(connector.Configuration.Channels.Import.Locations.TargetDataLocation);
                }
                else
                {
                    // The export takes only accounts and orders and writes to the connector's
                    // source data location.
                    connectorManager.GenerateInShopExportSchema(schemaPath, accounts, orders);
                    exchanger.UserData.ExportXmlDocument = schemaPath;
                    exchanger.UserData.DestDir = connector.Configuration.Channels.Export.Locations.SourceDataLocation;
                    exchanger.ExportFromInShopToES();
                }
            }
            catch (Exception ex)
            {
                // A failure while preparing or starting ends the run at once: the message goes to
                // the result label and the exception to the protocol sender.
                Finish("Selhání na úrovni datové výměny. " + ex.Message);
                Codebooks.ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        private void exchanger_onExchangeCompleted(ResultData resultData)
        {
            // A null result counts as undefined and falls through to the failure branch.
            EnumFinishState state = resultData == null ? EnumFinishState.UNDEFINED : resultData.Result;
            if (state == EnumFinishState.SUCCESS)
            {
                // A finished import, even one with errors, marks the data as changed; an export
                // never does.
                DataWereChanged = wizardMode == WizardMode.Import;
                Finish("Datová výměna byla úspěšně dokončena.");
            }
            else if (state == EnumFinishState.WITHERRORS)
            {
                DataWereChanged = wizardMode == WizardMode.Import;
                Finish("Datová výměna byla dokončena s chybami.");
            }
            else if (state == EnumFinishState.CANCELLED)
                Finish("Datová výměna byla uživatelem stornována.");
            else
                Finish("Selhání na úrovni datové výměny." + (resultData != null && resultData.Error != null ? " " + resultData.Error.Message : String.Empty));
        }

        /// <summary>
        /// Readies the form for another run and releases the exchanger; after this the form can
        /// close again.
        /// </summary>
        private void Finish(string result)
        {
            pbRunning.Visible = false;
            lblResult.Text = result;
            btnStart.Enabled = true;
            if (exchanger != null)
            {
                ((IDisposable)exchanger).Dispose();
                exchanger = null;
            }
        }

        /// <summary>
        /// Writes only the boxes of the current direction, so the other direction keeps its stored
        /// values. Both the All flag and the Changes flag are stored for every pair, then Save
        /// persists them.
        /// </summary>
        private void SaveChoice()
        {
            if (wizardMode == WizardMode.Import)
            {
                settings.ImportAccounts = cbImportAccounts.Checked;
                settings.ImportAccountsAll = rbImportAccountsAll.Checked;
                settings.ImportAccountsChanges = rbImportAccountsChanges.Checked;
                settings.ImportOrders = cbImportOrders.Checked;
                settings.ImportOrdersAll = rbImportOrdersAll.Checked;
                settings.ImportOrdersChanges = rbImportOrdersChanges.Checked;
                settings.ImportProducts = cbImportProducts.Checked;
                settings.ImportProductsAll = rbImportProductsAll.Checked;
                settings.ImportProductsChanges = rbImportProductsChanges.Checked;
                settings.ImportProductsMirror = rbImportProductsMirror.Checked;
                settings.ImportStore = cbImportStore.Checked;
            }
            else
            {
                settings.ExportAccounts = cbExportAccounts.Checked;
                settings.ExportAccountsAll = rbExportAccountsAll.Checked;
                settings.ExportAccountsChanges = rbExportAccountsChanges.Checked;
                settings.ExportOrders = cbExportOrders.Checked;
                settings.ExportOrdersAll = rbExportOrdersAll.Checked;
                settings.ExportOrdersChanges = rbExportOrdersChanges.Checked;
            }
            settings.Save();
        }

        /// <summary>
        /// While an exchanger is set, every close is cancelled, the cancel button included; once
        /// Finish has cleared it, the form closes normally.
        /// </summary>
        private void ExchangeWizard_FormClosing(object sender, FormClosingEventArgs e)
        {
            // the exchange runs to its end
            if (exchanger != null)
                e.Cancel = true;
        }

        /// <summary>
        /// A check box of an object and its radio buttons (all records, the changes ...) on a row of
        /// their own.
        /// </summary>
        private static Panel Row(CheckBox check, string name, string text, params RadioButton[] options)
        {
            // Each row is its own panel, so its radio buttons form their own exclusive group. The
            // fixed width of 160 lines the radios up across rows, and WrapContents false keeps
            // each row on one line.
            FlowLayoutPanel row = new FlowLayoutPanel();
            row.AutoSize = true;
            row.WrapContents = false;
            check.Name = name;
            check.Text = text;
            check.Width = 160;
            row.Controls.Add(check);
            foreach (RadioButton option in options)
            {
                option.AutoSize = true;
                row.Controls.Add(option);
            }
            return row;
        }

        /// <summary>
        /// Rows stack top to bottom in a flow panel that fills the group, and the group fills
        /// whatever space the docked controls leave.
        /// </summary>
        private static GroupBox Group(string name, string text, params Control[] rows)
        {
            GroupBox group = new GroupBox();
            FlowLayoutPanel flow = new FlowLayoutPanel();
            flow.FlowDirection = FlowDirection.TopDown;
            flow.Dock = DockStyle.Fill;
            flow.Controls.AddRange(rows);
            group.Name = name;
            group.Text = text;
            group.Dock = DockStyle.Fill;
            group.Controls.Add(flow);
            return group;
        }

        private static RadioButton Option(string name, string text)
        {
            RadioButton option = new RadioButton();
            option.Name = name;
            option.Text = text;
            return option;
        }

        /// <summary>
        /// The groups, which fill the form, are added before the caption, result label, progress
        /// bar and buttons, so the docked strips take their edges first and the visible group takes
        /// the rest. The constructor shows only one of the two groups.
        /// </summary>
        private void InitializeComponent()
        {
            lblCaption = new Label();
            cbImportAccounts = new CheckBox();
            rbImportAccountsAll = Option("rbImportAccountsAll", "Vše");
            rbImportAccountsChanges = Option("rbImportAccountsChanges", "Pouze změny");
            cbImportOrders = new CheckBox();
            rbImportOrdersAll = Option("rbImportOrdersAll", "Vše");
            rbImportOrdersChanges = Option("rbImportOrdersChanges", "Pouze změny");
            cbImportProducts = new CheckBox();
            rbImportProductsAll = Option("rbImportProductsAll", "Vše");
            rbImportProductsChanges = Option("rbImportProductsChanges", "Pouze změny");
            rbImportProductsMirror = Option("rbImportProductsMirror", "Jedna ku jedné");
            cbImportStore = new CheckBox();
            cbExportAccounts = new CheckBox();
            rbExportAccountsAll = Option("rbExportAccountsAll", "Vše");
            rbExportAccountsChanges = Option("rbExportAccountsChanges", "Pouze změny");
            cbExportOrders = new CheckBox();
            rbExportOrdersAll = Option("rbExportOrdersAll", "Vše");
            rbExportOrdersChanges = Option("rbExportOrdersChanges", "Pouze změny");
            pbRunning = new ProgressBar();
            lblResult = new Label();
            btnStart = new Button();
            btnCancel = new Button();
            SuspendLayout();

            lblCaption.Name = "lblCaption";
            lblCaption.Dock = DockStyle.Top;
            lblCaption.Height = 30;
            lblCaption.Font = new Font(Font.FontFamily, 11f, FontStyle.Bold);

            gbImport = Group("gbImport", "Import",
                Row(cbImportAccounts, "cbImportAccounts", "Import zákazníků", rbImportAccountsAll, rbImportAccountsChanges),
                Row(cbImportOrders, "cbImportOrders", "Import objednávek", rbImportOrdersAll, rbImportOrdersChanges),
                Row(cbImportProducts, "cbImportProducts", "Import zboží", rbImportProductsAll, rbImportProductsChanges, rbImportProductsMirror),
                Row(cbImportStore, "cbImportStore", "Import stavů skladu"));
            gbExport = Group("gbExport", "Export",
                Row(cbExportAccounts, "cbExportAccounts", "Export zákazníků", rbExportAccountsAll, rbExportAccountsChanges),
                Row(cbExportOrders, "cbExportOrders", "Export objednávek", rbExportOrdersAll, rbExportOrdersChanges));

            pbRunning.Name = "pbRunning";
            pbRunning.Style = ProgressBarStyle.Marquee;
            pbRunning.Dock = DockStyle.Bottom;
            pbRunning.Visible = false;

            lblResult.Name = "lblResult";
            lblResult.Dock = DockStyle.Bottom;
            lblResult.Height = 40;

            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.Dock = DockStyle.Bottom;
            buttons.Height = 34;
            btnCancel.Name = "btnCancel";
            btnCancel.Text = "Konec";
            btnCancel.DialogResult = DialogResult.Cancel;
            btnStart.Name = "btnStart";
            btnStart.Text = "Spustit";
            btnStart.Click += btnStart_Click;
            buttons.Controls.Add(btnCancel);
            buttons.Controls.Add(btnStart);

            Name = "ExchangeWizard";
            ClientSize = new Size(520, 300);
            StartPosition = FormStartPosition.CenterParent;
            CancelButton = btnCancel;
            FormClosing += ExchangeWizard_FormClosing;
            Controls.Add(gbImport);
            Controls.Add(gbExport);
            Controls.Add(lblCaption);
            Controls.Add(lblResult);
            Controls.Add(pbRunning);
            Controls.Add(buttons);
            ResumeLayout(false);
        }
    }
}
