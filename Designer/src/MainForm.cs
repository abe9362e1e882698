using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Languages;

namespace Quaretix.InShop.Designer
{
    /// <summary>
    /// The main window that hosts the modules: the module tree on the left, the content area
    /// filling the rest and the bottom panel (for the status bar module). It keeps the logged-in
    /// BusinessCore for the modules.
    /// </summary>
    public class MainForm : Form
    {
        public MainForm(LanguageManager languageManager, BusinessCore businessCore)
        {
            BusinessCore = businessCore;
            Text = languageManager.GetString("ES", "Shared.QuaretixInShopManager");
            ClientSize = new Size(1000, 700);
            // the last added docks first: the bottom panel spans the width, the tree the height above it
            Controls.Add(new Panel { Dock = DockStyle.Fill });
            Controls.Add(new TreeView { Dock = DockStyle.Left, Width = 250 });
            Controls.Add(new Panel { Dock = DockStyle.Bottom, Height = 24 });
        }

        public BusinessCore BusinessCore { get; private set; }
    }
}
