using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using Quaretix.InShop.DataExchange;
using Quaretix.InShop.Designer.Modules.Exchange;

namespace Quaretix.InShop.Designer
{
    /// <summary>
    /// The exchange module's wizard: its pages (IWizzardItem controls) one after another over one
    /// data object. Initialize builds the pages of the job: an export (ExportData: settings and
    /// profile, the template's fields, the filter, the run), an import (ImportData: the file, the
    /// settings of the imported kind, the run) or the catalogue import (FullCatalog: the file, the
    /// import's settings, the run). Next checks the page (ValidateForm) and shows the next one, which
    /// reads the data (LoadConfig); Back shows the previous one again. Next is enabled while the
    /// page can continue (re-read when it raises StateChanged).
    /// </summary>
    public class WizzForm : Form
    {
        private IContainer components = null;
        private Panel pnlButtons;
        private Panel pnlPicture;
        private Panel pnlPage;
        private PictureBox pbPicture;
        private Button btnBack;
        private Button btnNext;
        private Button btnClose;
        private Button btnOpenFileLoc;

        private readonly WizardPagesList _Pages = new WizardPagesList();
        private readonly ExportData _ExportData = new ExportData();
        private readonly ImportData _ImportData = new ImportData();
        private ImportCatalogData _CatalogData;
        private int _Index = -1;

        public WizzForm()
        {
            InitializeComponent();
            InstanceInfo.Infrastructure.LanguageManager.LocalizeControl("ExchangesTable", this);
            _Pages.PageStateChanged += (sender, e) => UpdateButtons();
            _Pages.ListUpdated += (sender, e) => UpdateButtons();
        }

        /// <summary>
        /// Export (UPLOAD) or import (DOWNLOAD).
        /// </summary>
        public EnumExchangeDirect ExchangeDirect { get; set; }

        public ExportData ExportData
        {
            get { return _ExportData; }
        }

        public ImportData ImportData
        {
            get { return _ImportData; }
        }

        /// <summary>
        /// The import is the catalogue's (a file of the shop's own format with several lists).
        /// </summary>
        public bool FullCatalog { get; set; }

        public WizardPagesList Pages
        {
            get { return _Pages; }
        }

        public Button NextButton
        {
            get { return btnNext; }
        }

        public Button BackButton
        {
            get { return btnBack; }
        }

        /// <summary>
        /// Opens the folder the export's file was written to.
        /// </summary>
        public Button OpenFileLocButton
        {
            get { return btnOpenFileLoc; }
        }

        /// <summary>
        /// The picture beside the pages (the pages of an import's settings show it).
        /// </summary>
        public bool PictureVisible
        {
            get { return pnlPicture.Visible; }
            set { pnlPicture.Visible = value; }
        }

        /// <summary>
        /// The data the pages fill.
        /// </summary>
        public IExchangeData Data
        {
            get
            {
                if (ExchangeDirect == EnumExchangeDirect.UPLOAD) return _ExportData;
                if (FullCatalog) return _CatalogData;
                return _ImportData;
            }
        }

        /// <summary>
        /// The page shown.
        /// </summary>
        public IWizzardItem CurrentPage
        {
            get { return _Index >= 0 && _Index < _Pages.Count ? _Pages[_Index] : null; }
        }

        /// <summary>
        /// Builds the pages of the job (ExchangeDirect, FullCatalog and the data set before) and
        /// shows the first one.
        /// </summary>
        public void Initialize()
        {
            _Pages.Clear();
            if (ExchangeDirect == EnumExchangeDirect.UPLOAD)
            {
                Text = _ExportData.ExportName;
                _Pages.Add(new UserExport2());
                _Pages.Add(new UserExport1());
                _Pages.Add(new UserExportFilters());
                _Pages.Add(new UserExport3());
            }
            else if (FullCatalog)
            {
                _CatalogData = new ImportCatalogData();
                Text = _CatalogData.ExchangeName;
                _Pages.Add(new ImportCatalogPage1());
                _Pages.Add(new ImportCatalogPage2());
                _Pages.Add(new ImportCatalogFinish());
            }
            else
            {
                Text = _ImportData.ExchangeName;
                _Pages.Add(new ImportUserControl());
                string name = (_ImportData.ExchangeName ?? string.Empty).ToUpper();
                if (name == "PRODUCT")
                    _Pages.Add(new ProductImport());
                if (name.Contains("PRICE"))
                    _Pages.Add(new PriceImportWizzItem());
                _Pages.Add(new ImportUserFinish());
            }
            ShowPage(0);
        }

        /// <summary>
        /// Shows the page of the index: it is put in the form and reads the data.
        /// </summary>
        private void ShowPage(int index)
        {
            Control page = (Control)_Pages[index];
            pnlPage.SuspendLayout();
            foreach (Control control in pnlPage.Controls)
                control.Visible = false;
            if (page.Parent != pnlPage)
                pnlPage.Controls.Add(page);
            page.Dock = DockStyle.Fill;
            page.Visible = true;
            pnlPage.ResumeLayout();
            _Index = index;
            PictureVisible = false;
            btnOpenFileLoc.Visible = false;
            btnBack.Visible = true;
            btnNext.Visible = true;
            UpdateButtons();
            _Pages[index].LoadConfig(Data);
            UpdateButtons();
        }

        /// <summary>
        /// Back while there is a page before; Next while the page can continue and a page follows,
        /// named after the run when the next page is the last one.
        /// </summary>
        private void UpdateButtons()
        {
            IWizzardItem page = CurrentPage;
            if (page == null) return;
            btnBack.Enabled = _Index > 0;
            bool last = _Index >= _Pages.Count - 1;
            btnNext.Enabled = !last && page.CanContinue;
            string key = _Index == _Pages.Count - 2
                ? (ExchangeDirect == EnumExchangeDirect.UPLOAD ? "btnProceed.Export" : "btnProceed.Import") : "btnNext";
            string text = InstanceInfo.Infrastructure.LanguageManager.GetString(this, "ExchangesTable", key);
            if (!string.IsNullOrEmpty(text))
                btnNext.Text = text;
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            IWizzardItem page = CurrentPage;
            if (page == null || _Index >= _Pages.Count - 1 || !page.ValidateForm()) return;
            ShowPage(_Index + 1);
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            if (_Index > 0)
                ShowPage(_Index - 1);
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void btnOpenFileLoc_Click(object sender, EventArgs e)
        {
            Process.Start(_ExportData.DestDir);
        }

        /// <summary>
        /// The wizard closes only when the page lets it go (a running exchange is asked to stop
        /// first).
        /// </summary>
        private void WizzForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            IWizzardItem page = CurrentPage;
            if (page != null && !page.CancelAction())
                e.Cancel = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.pnlButtons = new Panel();
            this.pnlPicture = new Panel();
            this.pnlPage = new Panel();
            this.pbPicture = new PictureBox();
            this.btnBack = new Button();
            this.btnNext = new Button();
            this.btnClose = new Button();
            this.btnOpenFileLoc = new Button();
            this.pnlButtons.SuspendLayout();
            this.pnlPicture.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlButtons
            // 
            this.pnlButtons.Controls.Add(this.btnOpenFileLoc);
            this.pnlButtons.Controls.Add(this.btnBack);
            this.pnlButtons.Controls.Add(this.btnNext);
            this.pnlButtons.Controls.Add(this.btnClose);
            this.pnlButtons.Dock = DockStyle.Bottom;
            this.pnlButtons.Size = new System.Drawing.Size(614, 40);
            this.pnlButtons.Name = "pnlButtons";
            // 
            // btnOpenFileLoc
            // 
            this.btnOpenFileLoc.Location = new System.Drawing.Point(8, 8);
            this.btnOpenFileLoc.Name = "btnOpenFileLoc";
            this.btnOpenFileLoc.Size = new System.Drawing.Size(140, 25);
            this.btnOpenFileLoc.Text = "Otevřít složku";
            this.btnOpenFileLoc.Visible = false;
            this.btnOpenFileLoc.Click += new EventHandler(this.btnOpenFileLoc_Click);
            // 
            // btnBack
            // 
            this.btnBack.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnBack.Location = new System.Drawing.Point(316, 8);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(90, 25);
            this.btnBack.Text = "< Zpět";
            this.btnBack.Click += new EventHandler(this.btnBack_Click);
            // 
            // btnNext
            // 
            this.btnNext.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnNext.Location = new System.Drawing.Point(412, 8);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(90, 25);
            this.btnNext.Text = "Další >";
            this.btnNext.Click += new EventHandler(this.btnNext_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnClose.Location = new System.Drawing.Point(516, 8);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(90, 25);
            this.btnClose.Text = "Zavřít";
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            // 
            // pnlPicture
            // 
            this.pnlPicture.Controls.Add(this.pbPicture);
            this.pnlPicture.Dock = DockStyle.Left;
            this.pnlPicture.Name = "pnlPicture";
            this.pnlPicture.Visible = false;
            this.pnlPicture.Width = 120;
            this.pbPicture.Dock = DockStyle.Fill;
            this.pbPicture.Name = "pbPicture";
            // 
            // pnlPage
            // 
            this.pnlPage.Dock = DockStyle.Fill;
            this.pnlPage.Name = "pnlPage";
            this.pnlPage.Padding = new Padding(8);
            // 
            // WizzForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(614, 480);
            this.Controls.Add(this.pnlPage);
            this.Controls.Add(this.pnlPicture);
            this.Controls.Add(this.pnlButtons);
            this.Name = "WizzForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.FormClosing += new FormClosingEventHandler(this.WizzForm_FormClosing);
            this.pnlButtons.ResumeLayout(false);
            this.pnlPicture.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
