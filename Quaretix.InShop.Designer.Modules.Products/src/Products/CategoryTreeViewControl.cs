using System.Windows.Forms;
using Quaretix.InShop.Designer.GUI.Components;

namespace Quaretix.InShop.Designer.Modules.Products
{
    /// <summary>
    /// The products module's category tree (the categories a product list is shown for).
    /// </summary>
    public class CategoryTreeViewControl : UserControl
    {
        private readonly AVCategoryTreeView categoryTreeView = new AVCategoryTreeView();

        public CategoryTreeViewControl()
        {
            categoryTreeView.Dock = DockStyle.Fill;
            categoryTreeView.HideSelection = false;
            Controls.Add(categoryTreeView);
        }

        public AVCategoryTreeView CategoryTreeView
        {
            get { return categoryTreeView; }
        }
    }
}
