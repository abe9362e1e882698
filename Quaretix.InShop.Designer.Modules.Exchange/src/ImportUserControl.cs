/*
 * Wizard page for an import. LoadConfig must run first: it sets _Data, which IsCsv depends on, and
 * for CSV it reads the templates and picks _TemplateNode. SetFile then stores the path and, for
 * CSV, rebuilds _Columns and _Root, the bound field tree that CanContinue, ShowColumns and
 * btnBind_Click share. ValidateForm calls FillData, which copies the settings into the ImportData
 * and adds or removes the SimplePropertyImport page of the shared Pages list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using LumenWorks.Framework.IO.Csv;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataExchange;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
    /// <summary>
    /// First page of an import: the imported file. For a CSV file also its separators and whether
    /// its first line names the columns, and the binding of its columns to the fields of the kind's
    /// CSV template (exchange_templates.xml): columns named as the template's fields are bound on
    /// reading, ImportSchemaForm binds a column by hand. The wizard goes on only when every
    /// obligatory field has its column (a missing one is reported); the page then writes the CSV
    /// schema of the import.
    /// </summary>
    public class ImportUserControl : UserControl, IWizzardItem
    {
        private const string CSV_TEMPLATES = "exchange_templates.xml";

        /// <summary>
        /// Set only by LoadConfig; while it is null IsCsv is false.
        /// </summary>
        private ImportData _Data;
        private ExchangeTemplates _Templates;
        /// <summary>
        /// Node of the first template entry. When there are no entries it stays null, ReadColumns
        /// reads nothing, and a CSV import cannot continue.
        /// </summary>
        private XmlNode _TemplateNode;
        /// <summary>
        /// Rebuilt on every read of the columns and left null when the read fails.
        /// </summary>
        private CSVRootNode _Root;
        /// <summary>
        /// An empty array rather than null, so ShowColumns simply lists nothing.
        /// </summary>
        private string[] _Columns = new string[0];

        private Label lblTitle;
        private Label lblFile;
        private TextBox txFile;
        private Button btnBrowse;
        private Panel pnlCsv;
        private Label lblColumnSeparator;
        private TextBox txColumnSeparator;
        private Label lblIdiomSeparator;
        private TextBox txIdiomSeparator;
        private CheckBox chkColumnLabels;
        private ListBox lbColumns;
        private Button btnBind;
        private OpenFileDialog openFileDialog;

        public ImportUserControl()
        {
            InitializeComponent();
        }

        #region IWizzardItem Members

        public WizardPagesList Pages { get; set; }

        public event EventHandler StateChanged;

        public bool CanContinue
        {
            // An existing XML file is always enough to continue. A CSV file also needs _Root,
            // which is null after a failed read or when there is no template.
            get { return File.Exists(txFile.Text) && (!IsCsv || _Root != null); }
        }

        /// <summary>
        /// A CSV file needs its columns of every obligatory field; the missing one is reported.
        /// </summary>
        public bool ValidateForm()
        {
            // CanContinue is checked again here, so _Root is known to be non-null in the CSV
            // branch below.
            if (!CanContinue) return false;
            if (IsCsv)
            {
                CSVNode invalid;
                // When the check fails, the out parameter holds the field that the message names.
                if (!_Root.CheckNode(out invalid))
                {
                    StandardHTMLDialog.Show(InstanceInfo.Infrastructure.LanguageManager.GetString(0),
                        string.Format("V souboru chybí sloupec pole {0}.", invalid.DisplayName), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }
            // FillData runs only after the check passes, so ImportData never gets a schema that
            // lacks an obligatory column.
            FillData();
            return true;
        }

        public void FillData()
        {
            _Data.ImportFile = txFile.Text;
            _Data.FileDir = Path.GetDirectoryName(txFile.Text);
            _Data.ImportMode = EnumImportMode.ALL;
            // For an XML file the method stops here and sets no CSV settings or schema.
            if (!IsCsv) return;
            _Data.ColumnSeparator = txColumnSeparator.Text;
            _Data.IdiomSeparator = txIdiomSeparator.Text;
            _Data.ColumnLabelsEnabled = chkColumnLabels.Checked;
            // Builds an IMPORT document holding the root's XML. For C:\data\items.csv it gets the
            // file attribute "items.csv" and XmlFile "items.xml", and FileDir above is C:\data.
            XmlDocument schema = new XmlDocument();
            schema.AppendChild(schema.CreateElement("IMPORT"));
            XmlNode node = _Root.WriteXml(schema.DocumentElement, _Columns, _TemplateNode.Name);
            StaticFunctions.SetAttributeValue(node, CSVRootNode.IMPORTFILE_ATTR, Path.GetFileName(txFile.Text));
            StaticFunctions.SetAttributeValue(node, "XmlFile", Path.GetFileNameWithoutExtension(txFile.Text) + ".xml");
            schema.DocumentElement.AppendChild(node);
            _Data.ImportCSVSchema = schema;

            // the simple properties' values of the file get their properties on the next page
            bool hasPropertyValues = schema.SelectSingleNode("//*[starts-with(name(), 'IMPORTEDPROPERTYVALUE') and @ImportField]") != null;
            IWizzardItem propertiesPage = Pages.Find(item => item is SimplePropertyImport);
            // The page is inserted before the last page so that page stays last. Find keeps a
            // repeated FillData from adding it twice, and when no values are bound an earlier copy
            // is removed.
            if (hasPropertyValues && propertiesPage == null)
                Pages.Insert(Pages.Count - 1, new SimplePropertyImport());
            else if (!hasPropertyValues && propertiesPage != null)
                Pages.Remove(propertiesPage);
        }

        public bool CancelAction()
        {
            // Cancelling is always allowed from this page.
            return true;
        }

        public void LoadConfig(IExchangeData ExchangeData)
        {
            // A cast, so any other IExchangeData type throws InvalidCastException.
            _Data = (ImportData)ExchangeData;
            string title = getText("ImportObjectType." + _Data.ExchangeName);
            // Falls back to the raw exchange name when the localized title is empty.
            lblTitle.Text = string.IsNullOrEmpty(title) ? _Data.ExchangeName : title;
            pnlCsv.Visible = IsCsv;
            openFileDialog.Filter = IsCsv ? "CSV (*.csv;*.txt)|*.csv;*.txt" : "XML (*.xml)|*.xml";
            // Templates are read only once per control, so a later LoadConfig keeps the first
            // template node and the Data set here.
            if (IsCsv && _Templates == null)
            {
                _Templates = new ExchangeTemplates();
                _Templates.Data = _Data;
                _Templates.BuiltSchemaPath = Path.Combine(InshopInstaller.GetRoot(), "ExchangeClient", CSV_TEMPLATES);
                _Templates.ReadXmlConfig(false, true, string.Empty);
                if (_Templates.Entries.Count > 0)
                    _TemplateNode = _Templates.Document.DocumentElement.SelectSingleNode(_Templates.Entries[0].Key);
            }
        }

        #endregion

        private bool IsCsv
        {
            get { return _Data != null && _Data.ImportFileType == EnumExchangeFile.CSV; }
        }

        /// <summary>
        /// Takes the file; a CSV file's columns are read and bound.
        /// </summary>
        public void SetFile(string fileName)
        {
            txFile.Text = fileName;
            // For an XML file only the path is stored.
            if (IsCsv)
                ReadColumns();
            // Raised after every file change so that listeners can read CanContinue again.
            if (StateChanged != null)
                StateChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Reads the CSV file's columns (its first line's labels, else "Column0", "Column1", ...) and
        /// binds the template's fields named as a column.
        /// </summary>
        private void ReadColumns()
        {
            _Root = null;
            _Columns = new string[0];
            // Without a file or a template, _Root stays null and the column list is not refreshed.
            if (!File.Exists(txFile.Text) || _TemplateNode == null) return;
            try
            {
                // Only the first character of each box is used, and an empty box falls back to ';'
                // or '"'. For example, ";;" still gives ';'.
                char delimiter = txColumnSeparator.Text.Length > 0 ? txColumnSeparator.Text[0] : ';';
                char quote = txIdiomSeparator.Text.Length > 0 ? txIdiomSeparator.Text[0] : '"';
                // Only the header or the field count is read; disposing the reader at the end of
                // the using closes the file.
                using (CsvReader reader = new CsvReader(new StreamReader(txFile.Text, StaticFunctions.GetFileEncoding(txFile.Text)),
                    chkColumnLabels.Checked, delimiter, quote, QuoteHandlingMethod.NoneOutsideQuotes, '\\', '#', true))
                {
                    if (chkColumnLabels.Checked)
                        _Columns = reader.GetFieldHeaders();
                    else
                    {
                        // The field count comes from the first record, so a file with 3 fields
                        // gets the names Column0, Column1 and Column2.
                        _Columns = new string[reader.FieldCount];
                        for (int i = 0; i < _Columns.Length; i++)
                            _Columns[i] = "Column" + i;
                    }
                }
                _Root = new CSVRootNode(_TemplateNode, InstanceInfo.Infrastructure.BusinessCore, _Columns, true);
            }
            catch (Exception exc)
            {
                // The exception is logged and not rethrown, and _Root is left null. _Columns may
                // still hold the names read before the failure, and ShowColumns lists them with no
                // fields.
                ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure);
            }
            ShowColumns();
        }

        /// <summary>
        /// Each column with the fields bound to it.
        /// </summary>
        private void ShowColumns()
        {
            // Flattens the tree into one list so that each column can be matched against every
            // node.
            List<CSVNode> nodes = new List<CSVNode>();
            if (_Root != null)
                AddNodes(_Root, nodes);
            lbColumns.Items.Clear();
            // Builds one row per column. A column "Name" bound to field "Name" reads "Name →
            // Name", and an unbound column ends after the arrow.
            for (int i = 0; i < _Columns.Length; i++)
            {
                List<string> fields = new List<string>();
                foreach (CSVNode node in nodes)
                    if (node.Bind != null && node.Bind.ListIndex == i)
                        fields.Add(node.DisplayName);
                lbColumns.Items.Add(_Columns[i] + " → " + string.Join(", ", fields));
            }
        }

        private static void AddNodes(CSVNode node, List<CSVNode> nodes)
        {
            nodes.Add(node);
            foreach (CSVNode child in node.ChildNodes)
                AddNodes(child, nodes);
        }

        /// <summary>
        /// Binds fields of the template to the selected column (ImportSchemaForm); the form's
        /// binds replace the fields' binds.
        /// </summary>
        private void btnBind_Click(object sender, EventArgs e)
        {
            // Does nothing until the columns are read and a row is selected.
            if (_Root == null || lbColumns.SelectedIndex < 0) return;
            List<CSVNode> nodes = new List<CSVNode>();
            AddNodes(_Root, nodes);
            List<Bind> binds = new List<Bind>();
            foreach (CSVNode node in nodes)
                if (node.Bind != null && node.Bind.Node == node.XmlNode)
                    binds.Add(node.Bind);
            using (ImportSchemaForm form = new ImportSchemaForm())
            {
                form.ExchangeTemplates = _Templates;
                // Uses the same first entry as LoadConfig.
                form.SelectedEntry = _Templates.Entries[0];
                form.Binds = binds;
                form.SourceCSV = _Columns;
                form.ImportType = _Root.ItemType;
                form.SelSourceIndx = lbColumns.SelectedIndex;
                form.SelSourceLabel = _Columns[lbColumns.SelectedIndex];
                // Cancelling the form keeps every existing bind.
                if (form.ShowDialog(this) != DialogResult.OK) return;
                foreach (CSVNode node in nodes)
                {
                    // Unique-ID nodes get their bind through their parent below; visiting them
                    // here would overwrite that bind.
                    if (node is CSVUniqueIDNode) continue;
                    // Find gives null when the form saved nothing for the node, which unbinds it.
                    // The form's list therefore replaces the binds completely.
                    Bind bind = form.SavedBinds.Find(item => item.Node == node.XmlNode);
                    // An object-type node keeps no bind itself; the bind goes to its
                    // CSVUniqueIDNode child, and is dropped when it has none.
                    if (node.IsISObjectBaseType)
                    {
                        CSVNode unique = node.ChildNodes.Find(child => child is CSVUniqueIDNode);
                        if (unique != null) unique.Bind = bind;
                    }
                    else
                        node.Bind = bind;
                }
            }
            ShowColumns();
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            if (openFileDialog.ShowDialog(this) == DialogResult.OK)
                SetFile(openFileDialog.FileName);
        }

        /// <summary>
        /// Every keystroke in a separator box, and every toggle of the label box, reads the file
        /// again. Before LoadConfig, IsCsv is false and nothing happens.
        /// </summary>
        private void csvSetting_Changed(object sender, EventArgs e)
        {
            if (IsCsv && File.Exists(txFile.Text))
                SetFile(txFile.Text);
        }

        private string getText(string key)
        {
            // Looks the key up in the ExchangesTable section of the language texts.
            return InstanceInfo.Infrastructure.LanguageManager.GetString(this, "ExchangesTable", key);
        }

        private void InitializeComponent()
        {
            this.lblTitle = new Label();
            this.lblFile = new Label();
            this.txFile = new TextBox();
            this.btnBrowse = new Button();
            this.pnlCsv = new Panel();
            this.lblColumnSeparator = new Label();
            this.txColumnSeparator = new TextBox();
            this.lblIdiomSeparator = new Label();
            this.txIdiomSeparator = new TextBox();
            this.chkColumnLabels = new CheckBox();
            this.lbColumns = new ListBox();
            this.btnBind = new Button();
            this.openFileDialog = new OpenFileDialog();
            this.pnlCsv.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.lblTitle.Location = new System.Drawing.Point(8, 8);
            this.lblTitle.Name = "lblTitle";
            // 
            // lblFile
            // 
            this.lblFile.AutoSize = true;
            this.lblFile.Location = new System.Drawing.Point(8, 36);
            this.lblFile.Name = "lblFile";
            this.lblFile.Text = "Soubor:";
            // 
            // txFile
            // 
            this.txFile.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txFile.Location = new System.Drawing.Point(8, 54);
            this.txFile.Name = "txFile";
            this.txFile.ReadOnly = true;
            this.txFile.Size = new System.Drawing.Size(430, 20);
            // 
            // btnBrowse
            // 
            this.btnBrowse.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnBrowse.Location = new System.Drawing.Point(444, 52);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(30, 23);
            this.btnBrowse.Text = "...";
            this.btnBrowse.Click += new EventHandler(this.btnBrowse_Click);
            // 
            // pnlCsv
            // 
            this.pnlCsv.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.pnlCsv.Controls.Add(this.lblColumnSeparator);
            this.pnlCsv.Controls.Add(this.txColumnSeparator);
            this.pnlCsv.Controls.Add(this.lblIdiomSeparator);
            this.pnlCsv.Controls.Add(this.txIdiomSeparator);
            this.pnlCsv.Controls.Add(this.chkColumnLabels);
            this.pnlCsv.Controls.Add(this.lbColumns);
            this.pnlCsv.Controls.Add(this.btnBind);
            this.pnlCsv.Location = new System.Drawing.Point(8, 84);
            this.pnlCsv.Name = "pnlCsv";
            this.pnlCsv.Size = new System.Drawing.Size(466, 280);
            // 
            // lblColumnSeparator
            // 
            this.lblColumnSeparator.AutoSize = true;
            this.lblColumnSeparator.Location = new System.Drawing.Point(0, 6);
            this.lblColumnSeparator.Name = "lblColumnSeparator";
            this.lblColumnSeparator.Text = "Oddělovač sloupců:";
            this.txColumnSeparator.Location = new System.Drawing.Point(130, 3);
            this.txColumnSeparator.Name = "txColumnSeparator";
            this.txColumnSeparator.Size = new System.Drawing.Size(30, 20);
            this.txColumnSeparator.Text = ";";
            this.txColumnSeparator.TextChanged += new EventHandler(this.csvSetting_Changed);
            this.lblIdiomSeparator.AutoSize = true;
            this.lblIdiomSeparator.Location = new System.Drawing.Point(180, 6);
            this.lblIdiomSeparator.Name = "lblIdiomSeparator";
            this.lblIdiomSeparator.Text = "Ohraničení textu:";
            this.txIdiomSeparator.Location = new System.Drawing.Point(300, 3);
            this.txIdiomSeparator.Name = "txIdiomSeparator";
            this.txIdiomSeparator.Size = new System.Drawing.Size(30, 20);
            this.txIdiomSeparator.Text = "\"";
            this.txIdiomSeparator.TextChanged += new EventHandler(this.csvSetting_Changed);
            this.chkColumnLabels.AutoSize = true;
            this.chkColumnLabels.Checked = true;
            this.chkColumnLabels.Location = new System.Drawing.Point(0, 30);
            this.chkColumnLabels.Name = "chkColumnLabels";
            this.chkColumnLabels.Text = "První řádek obsahuje názvy sloupců";
            this.chkColumnLabels.CheckedChanged += new EventHandler(this.csvSetting_Changed);
            this.lbColumns.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lbColumns.Location = new System.Drawing.Point(0, 56);
            this.lbColumns.Name = "lbColumns";
            this.lbColumns.Size = new System.Drawing.Size(466, 186);
            this.btnBind.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnBind.Location = new System.Drawing.Point(356, 250);
            this.btnBind.Name = "btnBind";
            this.btnBind.Size = new System.Drawing.Size(110, 25);
            this.btnBind.Text = "Svázat sloupec...";
            this.btnBind.Click += new EventHandler(this.btnBind_Click);
            // 
            // ImportUserControl
            // 
            this.Controls.Add(this.pnlCsv);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.txFile);
            this.Controls.Add(this.lblFile);
            this.Controls.Add(this.lblTitle);
            this.Name = "ImportUserControl";
            this.Size = new System.Drawing.Size(482, 370);
            this.pnlCsv.ResumeLayout(false);
            this.pnlCsv.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
