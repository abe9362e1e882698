using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
    /// <summary>
    /// First page of the catalogue import: the file of the shop's own format (a DATA document whose
    /// children are the lists: a list element holding its records, e.g. PRODUCTS with PRODUCT
    /// records). The page reads the file, tells its main codebooks from its catalogue data lists
    /// and shows what it holds and which main codebooks it lacks (InshopFormatResumeControl).
    /// The last import's settings (profile "$Last") are taken over once.
    /// </summary>
    public class ImportCatalogPage1 : UserControl, IWizzardItem
    {
        /// <summary>
        /// The main codebooks a catalogue carries besides its data lists.
        /// </summary>
        public static readonly ISObjectTypeEnum[] AllMainCodebooks = new ISObjectTypeEnum[] {
            ISObjectTypeEnum.LANGUAGE, ISObjectTypeEnum.CURRENCY, ISObjectTypeEnum.COUNTRY,
            ISObjectTypeEnum.VATRATE, ISObjectTypeEnum.PRICELIST, ISObjectTypeEnum.STOREROOM };

        private const string LAST_PROFILE = "$Last";

        private ImportCatalogData _Data;
        private bool _Loaded;
        private bool _IsValid;

        private Label lblFile;
        private TextBox txFile;
        private Button btnBrowse;
        private InshopFormatResumeControl resume;
        private OpenFileDialog openFileDialog;

        public ImportCatalogPage1()
        {
            InitializeComponent();
        }

        #region IWizzardItem Members

        public WizardPagesList Pages { get; set; }

        public event EventHandler StateChanged;

        public bool CanContinue
        {
            get { return _IsValid; }
        }

        public bool ValidateForm()
        {
            return _IsValid;
        }

        public void FillData()
        {
        }

        public bool CancelAction()
        {
            return true;
        }

        public void LoadConfig(IExchangeData ExchangeData)
        {
            _Data = (ImportCatalogData)ExchangeData;
            if (!_Loaded)
            {
                _Loaded = true;
                ImportCatalogProfile last = ProfileHelper.LoadImportCatalogProfiles().Find(item => item.ProfileName == LAST_PROFILE);
                if (last != null)
                    last.CopyTo(_Data);
            }
            if (!string.IsNullOrEmpty(_Data.ImportXmlFile))
                txFile.Text = _Data.ImportXmlFile;
        }

        #endregion

        /// <summary>
        /// Reads the file and shows what it holds; a file that is not of the shop's format (or no
        /// XML) lets the wizard not go on.
        /// </summary>
        public void ReadFile(string fileName)
        {
            txFile.Text = fileName;
            List<DatasetInXML> mainCodebooks = new List<DatasetInXML>();
            List<DatasetInXML> dataLists = new List<DatasetInXML>();
            XmlDocument document = new XmlDocument();
            _IsValid = false;
            try
            {
                document.Load(fileName);
                _IsValid = document.DocumentElement != null && document.DocumentElement.Name == "DATA";
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure);
            }
            if (_IsValid)
            {
                foreach (XmlNode listNode in document.DocumentElement.ChildNodes)
                {
                    DatasetInXML dataset = ReadDataset(listNode, "import." + _Data.ExchangeName + "." + listNode.Name);
                    if (dataset == null) continue;
                    if (Array.IndexOf(AllMainCodebooks, dataset.ISObjectType) >= 0)
                        mainCodebooks.Add(dataset);
                    else
                        dataLists.Add(dataset);
                }
                _IsValid = mainCodebooks.Count + dataLists.Count > 0;
            }

            _Data.ImportXmlFile = fileName;
            _Data.XmlDocument = _IsValid ? document : null;
            _Data.AllMainCodebooks = mainCodebooks;
            _Data.AllDataLists = dataLists;
            _Data.IsImportSchemaCreated = false;
            resume.ShowResume(fileName, _IsValid, mainCodebooks, dataLists);
            resume.Visible = true;
            if (StateChanged != null)
                StateChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// The list of the element: its kind from its records' name (their ISObjectType attribute
        /// first), their count, ids and names (NAME, else the id), whether they carry language texts,
        /// and the paths of the record's elements as the import schema's tree names them (listPath,
        /// the list's path in it, and the fields below, dot-separated, lower case); null for an
        /// element that holds no known kind.
        /// </summary>
        private static DatasetInXML ReadDataset(XmlNode listNode, string listPath)
        {
            if (listNode.NodeType != XmlNodeType.Element) return null;
            List<XmlElement> records = new List<XmlElement>();
            foreach (XmlNode child in listNode.ChildNodes)
                if (child is XmlElement)
                    records.Add((XmlElement)child);
            string typeName = records.Count > 0 ? StaticFunctions.GetAttributeValue(records[0], "ISObjectType", records[0].Name) : listNode.Name;
            ISObjectTypeEnum type;
            if (!Enum.TryParse(typeName, true, out type) || type == ISObjectTypeEnum.UNKNOWN)
                return null;

            List<IDName> items = new List<IDName>();
            List<string> paths = new List<string>();
            bool hasLangAttrs = false;
            foreach (XmlElement record in records)
            {
                IDName item = new IDName();
                item.ID = StaticFunctions.GetAttributeValue(record, "UniqueID", string.Empty);
                item.Name = StaticFunctions.GetNodeValue(record, "NAME") ?? item.ID;
                items.Add(item);
                AddPaths(record, listPath.ToLowerInvariant(), paths);
                foreach (XmlNode child in record.ChildNodes)
                    if (child.Name.EndsWith("LANGATTRS", StringComparison.OrdinalIgnoreCase))
                        hasLangAttrs = true;
            }
            DatasetInXML dataset = new DatasetInXML(type, records.Count, items);
            dataset.HasLangAttrs = hasLangAttrs;
            dataset.ExistingPaths = Array.IndexOf(AllMainCodebooks, type) >= 0 ? new List<string>() : paths;
            return dataset;
        }

        private static void AddPaths(XmlNode node, string path, List<string> paths)
        {
            if (!paths.Contains(path))
                paths.Add(path);
            foreach (XmlNode child in node.ChildNodes)
                if (child is XmlElement)
                    AddPaths(child, path + "." + child.Name.ToLowerInvariant(), paths);
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(txFile.Text))
                openFileDialog.InitialDirectory = Path.GetDirectoryName(txFile.Text);
            if (openFileDialog.ShowDialog(this) == DialogResult.OK)
                ReadFile(openFileDialog.FileName);
        }

        private void InitializeComponent()
        {
            this.lblFile = new Label();
            this.txFile = new TextBox();
            this.btnBrowse = new Button();
            this.resume = new InshopFormatResumeControl();
            this.openFileDialog = new OpenFileDialog();
            this.SuspendLayout();
            // 
            // lblFile
            // 
            this.lblFile.AutoSize = true;
            this.lblFile.Location = new System.Drawing.Point(8, 12);
            this.lblFile.Name = "lblFile";
            this.lblFile.Text = "Soubor katalogu:";
            // 
            // txFile
            // 
            this.txFile.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txFile.Location = new System.Drawing.Point(8, 30);
            this.txFile.Name = "txFile";
            this.txFile.ReadOnly = true;
            this.txFile.Size = new System.Drawing.Size(430, 20);
            // 
            // btnBrowse
            // 
            this.btnBrowse.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnBrowse.Location = new System.Drawing.Point(444, 28);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(30, 23);
            this.btnBrowse.Text = "...";
            this.btnBrowse.Click += new EventHandler(this.btnBrowse_Click);
            // 
            // resume
            // 
            this.resume.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.resume.Location = new System.Drawing.Point(8, 62);
            this.resume.Name = "resume";
            this.resume.Size = new System.Drawing.Size(466, 300);
            this.resume.Visible = false;
            // 
            // openFileDialog
            // 
            this.openFileDialog.Filter = "XML (*.xml)|*.xml";
            // 
            // ImportCatalogPage1
            // 
            this.Controls.Add(this.resume);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.txFile);
            this.Controls.Add(this.lblFile);
            this.Name = "ImportCatalogPage1";
            this.Size = new System.Drawing.Size(482, 370);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
