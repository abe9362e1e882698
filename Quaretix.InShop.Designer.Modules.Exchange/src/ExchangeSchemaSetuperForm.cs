/*
 * Modal editor for the catalogue upload template. The constructor fixes the template path, OnLoad
 * fills the tree from that file through ImportSchemaSetuperUIHelper, and OK writes the helper's
 * state back into the same file. Storno closes the form without writing anything.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Quaretix.InShop.Designer.GUI.Components;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
    /// <summary>
    /// The catalogue upload's scheme (SetupCatalogueUploadScheme): the tree of the catalogue's
    /// task template (ExchangeClient\catalogue_cfg.xml, which the upload reads) with each field's
    /// mode. The modes are kept in the Designer's SQL config (the template's section) and written
    /// into the template on OK.
    /// </summary>
    public class ExchangeSchemaSetuperForm : Form
    {
        private const string CATALOGUE_TEMPLATE = "catalogue_cfg.xml";

        private readonly ImportSchemaSetuperUIHelper _helper;
        private readonly string _schemaPath;

        private DropDownTreeView treeView;
        private Button btnOK;
        private Button btnCancel;

        public ExchangeSchemaSetuperForm()
        {
            InitializeComponent();
            // The path is relative to the executable's folder and is not normalized. With the
            // executable in C:\App\Bin, it is C:\App\Bin\..\ExchangeClient\catalogue_cfg.xml.
            _schemaPath = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "..\\ExchangeClient", CATALOGUE_TEMPLATE);
            _helper = new ImportSchemaSetuperUIHelper(InstanceInfo.Infrastructure.LanguageManager, InstanceInfo.Infrastructure.SQLConfig, false);
            InstanceInfo.Infrastructure.LanguageManager.LocalizeControl("ExchangesTable", this);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The tree is filled again each time the form loads, not in the constructor.
            _helper.FillDropDownTreeView(treeView, _schemaPath, null);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The source and target paths are the same, so the template is overwritten in place.
            // If saving throws, DialogResult is never set and the form stays open.
            _helper.SaveSchema(_schemaPath, _schemaPath);
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.treeView = new DropDownTreeView();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // treeView
            // 
            this.treeView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.treeView.Location = new System.Drawing.Point(8, 8);
            this.treeView.Name = "treeView";
            this.treeView.Size = new System.Drawing.Size(466, 380);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOK.Location = new System.Drawing.Point(318, 396);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.Text = "OK";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(399, 396);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.Text = "Storno";
            // 
            // ExchangeSchemaSetuperForm
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(482, 427);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.treeView);
            this.Name = "ExchangeSchemaSetuperForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Schéma nahrávání katalogu";
            this.ResumeLayout(false);
        }
    }
}
