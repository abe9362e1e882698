using System;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.GUI.Components;

namespace Quaretix.InShop.Designer.Modules.Products
{
    /// <summary>
    /// The products module's view: the category tree on the left, the products of the selected
    /// category (ProductsCodebook) in the middle and the detail of the selected product
    /// (ProductFullDetail) on the right. Selecting a category shows its products; selecting a
    /// product shows its detail. The splitter positions are kept in the module's settings.
    /// </summary>
    public class ModuleControl : UserControl
    {
        private const string TreeWidthKey = "CategoryTreeWidth";
        private const string DetailWidthKey = "DetailWidth";

        private readonly CategoryTreeViewControl categoryTreeViewControl = new CategoryTreeViewControl();
        private readonly ProductsCodebook productsCodebook = new ProductsCodebook();
        private readonly ProductFullDetail fullDetail = new ProductFullDetail();
        private readonly Label lblHeader = new Label();
        private readonly Panel pnlCodebook = new Panel();
        private bool dataNeeded;
        private bool treeLoaded;

        public ModuleControl() : this(true)
        {
        }

        /// <summary>
        /// Without dataNeeded the products are read only when EnsureData is called.
        /// </summary>
        public ModuleControl(bool dataNeeded)
        {
            this.dataNeeded = dataNeeded;
            DesignerInfrastructure infrastructure = InstanceInfo.Infrastructure;

            categoryTreeViewControl.Dock = DockStyle.Left;
            categoryTreeViewControl.Width = 180;
            categoryTreeViewControl.CategoryTreeView.Infrastructure = infrastructure;
            categoryTreeViewControl.CategoryTreeView.AfterSelect += CategoryTreeView_AfterSelect;
            Splitter treeSplitter = new Splitter();
            treeSplitter.Dock = DockStyle.Left;

            lblHeader.Dock = DockStyle.Top;
            lblHeader.Height = 20;
            lblHeader.Font = new System.Drawing.Font(Font, System.Drawing.FontStyle.Bold);

            // the detail panel is laid out tall (its parts one under the other): it stands at the right
            fullDetail.Dock = DockStyle.Right;
            fullDetail.Width = 330;
            Splitter detailSplitter = new Splitter();
            detailSplitter.Dock = DockStyle.Right;
            pnlCodebook.Dock = DockStyle.Fill;

            Panel right = new Panel();
            right.Dock = DockStyle.Fill;
            right.Controls.Add(pnlCodebook);
            right.Controls.Add(lblHeader);

            Controls.Add(right);
            Controls.Add(detailSplitter);
            Controls.Add(fullDetail);

            Controls.Add(treeSplitter);
            Controls.Add(categoryTreeViewControl);

            productsCodebook.OnGridSelectionChanged += ProductsCodebook_OnGridSelectionChanged;
            productsCodebook.OnReloadDetailNeeded += ProductsCodebook_OnReloadDetailNeeded;
            fullDetail.EditProductProperty += delegate { productsCodebook.EditItem(); };
            fullDetail.Infrastructure = infrastructure;
            foreach (Control part in fullDetail.Controls)
                part.Visible = false;
            fullDetail.aukroProvider = productsCodebook.AukroProvider;

            CodebookHelper.InstantiateCodebook(pnlCodebook, true, productsCodebook, false, infrastructure, InstanceInfo.Invoker, null);
            fullDetail.aukroProvider = productsCodebook.AukroProvider;
            if (dataNeeded)
                EnsureData();
        }

        public CategoryTreeViewControl CategoryTreeViewControl
        {
            get { return categoryTreeViewControl; }
        }

        public ProductsCodebook ProductsCodebook
        {
            get { return productsCodebook; }
        }

        public ProductFullDetail FullDetail
        {
            get { return fullDetail; }
        }

        /// <summary>
        /// Set while the module is hidden and its data are to be read again when it is shown.
        /// </summary>
        public bool RefreshRequired { get; set; }

        /// <summary>
        /// Reads the category tree and the products of the selected category (the root's at
        /// first), when they are not read yet.
        /// </summary>
        public void EnsureData()
        {
            dataNeeded = true;
            if (!treeLoaded)
            {
                categoryTreeViewControl.CategoryTreeView.LoadTree();
                treeLoaded = true;
            }
            Level level = categoryTreeViewControl.CategoryTreeView.GetSelectedLevel();
            if (level == null)
            {
                level = InstanceInfo.Infrastructure.BusinessCore.GetLevelRoot();
                categoryTreeViewControl.CategoryTreeView.SelectLevel(level, false);
            }
            ShowLevelNameInHeader(level);
            productsCodebook.SourceLevel = level;
            productsCodebook.EnsureData();
        }

        /// <summary>
        /// Shows the category's name above the products.
        /// </summary>
        public void ShowLevelNameInHeader(Level level)
        {
            lblHeader.Text = level == null ? string.Empty : level.Name;
        }

        public void LoadSettings()
        {
            SQLConfig config = InstanceInfo.Infrastructure.SQLConfig;
            string section = InstanceInfo.GetSQLConfigModuleSectionName();
            if (config.ValueExists(section, TreeWidthKey))
                categoryTreeViewControl.Width = config.ReadInteger(section, TreeWidthKey);
            if (config.ValueExists(section, DetailWidthKey))
                fullDetail.Width = config.ReadInteger(section, DetailWidthKey);
        }

        public void SaveSettings()
        {
            SQLConfig config = InstanceInfo.Infrastructure.SQLConfig;
            string section = InstanceInfo.GetSQLConfigModuleSectionName();
            config.WriteValue(section, TreeWidthKey, categoryTreeViewControl.Width);
            config.WriteValue(section, DetailWidthKey, fullDetail.Width);
            productsCodebook.SaveSettings();
            config.ApplyChanges();
        }

        private void CategoryTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (!dataNeeded)
                return;
            Level level = categoryTreeViewControl.CategoryTreeView.GetLevel(e.Node);
            if (level == null)
                return;
            ShowLevelNameInHeader(level);
            productsCodebook.SourceLevel = level;
            productsCodebook.EnsureData();
        }

        private void ProductsCodebook_OnGridSelectionChanged(object sender, EventArgs e)
        {
            Product product = null;
            if (productsCodebook.DataGrid.SelectedRows.Count > 0 && productsCodebook.DataCollection != null)
            {
                int index = productsCodebook.DataGrid.SelectedRows[0].Index;
                if (index < productsCodebook.DataCollection.Count)
                    product = productsCodebook.DataCollection[index] as Product;
            }
            // without a selected product the detail panel shows nothing (its designer's texts stay hidden)
            foreach (Control part in fullDetail.Controls)
                part.Visible = product != null;
            fullDetail.ShowProductInfo(product);
        }

        private void ProductsCodebook_OnReloadDetailNeeded(object sender, ProductsCodebook.ProductEventArgs e)
        {
            fullDetail.RefreshDetail(e.product);
        }
    }
}
