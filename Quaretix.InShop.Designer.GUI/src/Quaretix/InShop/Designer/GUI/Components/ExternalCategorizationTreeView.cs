/*
 * Loads a category hierarchy from a text file each time ServiceName is set. It makes one tree node
 * per distinct level, and lines with a common prefix share nodes. SelectPath walks the tree by the
 * levels of a path and selects the deepest match. It runs after loading and whenever SelectedPath
 * is set. A double-click or Enter on a node calls Choose, which rebuilds the path from that node
 * up to the root and raises OnSelected.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Tree of the categories of an outside service (a price comparator or a search engine),
    /// named by ServiceName. The categories are read from the file
    /// ExternalCategories/&lt;ServiceName&gt;.txt beside the program, one category path a line
    /// with its levels separated by " &gt; ". Choosing a category sets SelectedPath (its levels
    /// joined the same way) and raises OnSelected; the close button raises OnClose.
    /// </summary>
    public class ExternalCategorizationTreeView : UserControl
    {
        public const string PathSeparator = " > ";
        public const string CategoriesFolder = "ExternalCategories";

        public event EventHandler OnSelected;
        public event EventHandler OnClose;

        private readonly TreeView tree = new TreeView();
        private readonly Button closeButton = new Button();
        private string serviceName;
        /// <summary>
        /// Keeps the last path set or chosen even when no node matches it, so the path is selected
        /// again after a later load.
        /// </summary>
        private string selectedPath = string.Empty;

        public ExternalCategorizationTreeView()
        {
            tree.Dock = DockStyle.Fill;
            tree.HideSelection = false;
            tree.NodeMouseDoubleClick += delegate(object sender, TreeNodeMouseClickEventArgs e) { Choose(e.Node); };
            tree.KeyDown += delegate(object sender, KeyEventArgs e)
            {
                if (e.KeyCode == Keys.Enter && tree.SelectedNode != null)
                    Choose(tree.SelectedNode);
            };
            closeButton.Name = "btnClose";
            closeButton.Text = "×";
            closeButton.Dock = DockStyle.Bottom;
            closeButton.Click += delegate
            {
                if (OnClose != null)
                    OnClose(this, EventArgs.Empty);
            };
            Controls.Add(tree);
            Controls.Add(closeButton);
            Height = 300;
        }

        public string ServiceName
        {
            get { return serviceName; }
            set
            {
                serviceName = value;
                // Every assignment reloads the file, even when the name is unchanged.
                LoadCategories();
            }
        }

        public string SelectedPath
        {
            get { return selectedPath; }
            set
            {
                selectedPath = value ?? string.Empty;
                SelectPath(selectedPath);
            }
        }

        private void LoadCategories()
        {
            tree.BeginUpdate();
            try
            {
                tree.Nodes.Clear();
                // With no name or no file the tree is left empty. The return still runs the
                // finally block but skips the reselection after it.
                if (string.IsNullOrEmpty(serviceName))
                    return;
                string file = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, CategoriesFolder), serviceName + ".txt");
                if (!File.Exists(file))
                    return;
                foreach (string line in File.ReadAllLines(file))
                {
                    TreeNodeCollection nodes = tree.Nodes;
                    foreach (string part in Split(line))
                    {
                        // Nodes are keyed by their level text, so a line that repeats an existing
                        // prefix reuses those nodes. Example: "A > B" followed by "A > C" gives
                        // one A with children B and C. Key lookup in a TreeNodeCollection ignores
                        // case.
                        TreeNode node = nodes[part] ?? nodes.Add(part, part);
                        nodes = node.Nodes;
                    }
                }
            }
            finally
            {
                tree.EndUpdate();
            }
            SelectPath(selectedPath);
        }

        private static IEnumerable<string> Split(string path)
        {
            // Splitting uses the separator without its spaces, ">", and each part is trimmed
            // afterwards. So "A>B", "A > B" and "A >> B" all give A and B, and empty or blank
            // levels are dropped. A level that itself contains ">" cannot be represented.
            foreach (string part in path.Split(new[] { PathSeparator.Trim() }, StringSplitOptions.RemoveEmptyEntries))
                if (part.Trim().Length > 0)
                    yield return part.Trim();
        }

        private void SelectPath(string path)
        {
            TreeNodeCollection nodes = tree.Nodes;
            TreeNode found = null;
            // The walk stops at the first level not found, so a partly known path selects its
            // deepest known ancestor. Example: "A > X" with no X under A selects A. If even the
            // first level is missing, the selection is left unchanged.
            foreach (string part in Split(path))
            {
                TreeNode node = nodes[part];
                if (node == null)
                    break;
                found = node;
                nodes = node.Nodes;
            }
            if (found != null)
                tree.SelectedNode = found;
        }

        private void Choose(TreeNode node)
        {
            List<string> parts = new List<string>();
            for (TreeNode n = node; n != null; n = n.Parent)
                parts.Insert(0, n.Text);
            // The chosen path is joined with the spaced separator whatever spacing the file used.
            // Example: root A with child B gives "A > B". The field is set directly, without
            // SelectPath.
            selectedPath = string.Join(PathSeparator, parts.ToArray());
            if (OnSelected != null)
                OnSelected(this, EventArgs.Empty);
        }
    }
}
