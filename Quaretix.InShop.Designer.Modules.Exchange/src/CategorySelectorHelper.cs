/*
 * Shows a modal window holding a TreeView that mirrors the business core's level tree, starting at
 * the root's children, so the root itself is never offered. Each tree node carries its Level in
 * Tag, and the selected node's Tag is returned.
 */
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
    /// <summary>
    /// Lets the user pick a category (a level of the catalogue's tree under its root).
    /// </summary>
    public static class CategorySelectorHelper
    {
        /// <summary>
        /// The chosen category; null when the user cancels or chooses none.
        /// </summary>
        public static Level ShowDialog(IWin32Window owner)
        {
            // The using blocks dispose the window and its controls when the method returns; the
            // Level is read from Tag before that.
            using (Form form = new Form())
            using (TreeView tree = new TreeView { Dock = DockStyle.Fill, HideSelection = false })
            using (Button ok = new Button { Dock = DockStyle.Bottom, DialogResult = DialogResult.OK, Text = "OK" })
            {
                Level root = InstanceInfo.Infrastructure.BusinessCore.GetLevelRoot();
                // With no root the tree stays empty, so the only possible result is null.
                if (root != null)
                    AddLevels(tree.Nodes, root.ChildLevels);
                form.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2377);
                form.ClientSize = new System.Drawing.Size(300, 400);
                form.Controls.Add(tree);
                form.Controls.Add(ok);
                form.AcceptButton = ok;
                // Closing the window any way other than OK gives null, and so does OK with no node
                // selected.
                if (form.ShowDialog(owner) != DialogResult.OK || tree.SelectedNode == null)
                    return null;
                return (Level)tree.SelectedNode.Tag;
            }
        }

        /// <summary>
        /// Recurses once per level of depth. Node text comes from Level.ToString, and empty child
        /// collections end the recursion.
        /// </summary>
        private static void AddLevels(TreeNodeCollection nodes, LevelCollection levels)
        {
            for (int i = 0; i < levels.Count; i++)
            {
                TreeNode node = nodes.Add(levels[i].ToString());
                node.Tag = levels[i];
                AddLevels(node.Nodes, levels[i].ChildLevels);
            }
        }
    }
}
