/*
 * Shows categories lazily. A node for a category with children gets one placeholder child so the
 * tree draws an expand mark. LoadChildren swaps it for the real children when the node expands, or
 * when GetLevelNode walks down to a deeper category. Expanded states survive reloads: the expanded
 * category IDs are written as a semicolon list to the SQL config under a key taken from the
 * control's Name, and expanded again after the next load. SelectLevel can select without raising
 * AfterSelect by setting a flag that OnAfterSelect checks.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Tree of the catalogue's categories (levels) from the root level down; each node's Tag is a
    /// LevelTag with its Level. Child levels are loaded when a node is first expanded. The nodes
    /// expanded by the user are remembered in the SQL config (DoSaveNodeStates) and expanded again
    /// by the next LoadTree. Image indexes of an ImageList: 0 root, 1 selected category, 3 other
    /// category, 4 selected hidden category, 5 other hidden category.
    /// </summary>
    public class AVCategoryTreeView : TreeView
    {
        private const string ConfigSection = "Modules.GUI.AVCategoryTreeView";
        /// <summary>
        /// Text of the placeholder child. The placeholder has no Tag, which is how LoadChildren and
        /// the node searches tell it from a real node.
        /// </summary>
        private const string DummyNode = "...";

        /// <summary>The Tag of a category node.</summary>
        public class LevelTag
        {
            public LevelTag(Level level)
            {
                Level = level;
            }

            public Level Level { get; private set; }
        }

        private Language language;
        /// <summary>
        /// True only inside SelectLevel when raiseEvents is false; while it is set, OnAfterSelect
        /// swallows AfterSelect.
        /// </summary>
        private bool selectEventsDisabled;

        public DesignerInfrastructure Infrastructure { get; set; }

        public CategoryTreeViewMode ViewMode { get; set; }

        /// <summary>A node's name is being edited.</summary>
        public bool IsEditing { get; private set; }

        public TreeNode RootNode
        {
            get { return Nodes.Count > 0 ? Nodes[0] : null; }
        }

        public void LoadTree()
        {
            LoadTree(null);
        }

        /// <summary>Loads the tree from the root level, with the names in the language (null = active language).</summary>
        public void LoadTree(Language language)
        {
            // Remembered for NameOf while nodes are built later, and for RefreshTree, so later
            // loads keep the same language.
            this.language = language;
            // BeginUpdate and EndUpdate stop redraws during the rebuild; the finally ends the
            // update on the early returns too.
            BeginUpdate();
            try
            {
                Nodes.Clear();
                if (Infrastructure == null || Infrastructure.BusinessCore == null)
                    return;
                Level root = Infrastructure.BusinessCore.GetLevelRoot();
                if (root == null)
                    return;
                TreeNode rootNode = CreateNode(root, true);
                Nodes.Add(rootNode);
                // The root's children are loaded and the root expanded before the saved states are
                // applied. Those states expand deeper nodes through GetLevelNode, which loads the
                // path to each one.
                LoadChildren(rootNode);
                rootNode.Expand();
                // IDs that GetLevelNode cannot resolve to a node are skipped.
                foreach (int id in ReadExpandedLevels())
                {
                    TreeNode node = GetLevelNode(id);
                    if (node != null)
                        node.Expand();
                }
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>Loads the tree again, keeping the selected category when keepSelection.</summary>
        public void RefreshTree(bool keepSelection)
        {
            // Selection and expanded nodes are captured before LoadTree clears the nodes. The
            // selection is then found again by ID among the new nodes and selected without raising
            // AfterSelect.
            Level selected = GetSelectedLevel();
            DoSaveNodeStates();
            LoadTree(language);
            if (keepSelection && selected != null)
                SelectLevel(selected, false);
        }

        public Level GetLevel(TreeNode node)
        {
            LevelTag tag = node == null ? null : node.Tag as LevelTag;
            return tag == null ? null : tag.Level;
        }

        public Level GetSelectedLevel()
        {
            return GetLevel(SelectedNode);
        }

        public bool IsRootSelected()
        {
            // Compares node references, so only the tree's first top-level node counts as the
            // root.
            return SelectedNode != null && SelectedNode == RootNode;
        }

        public void SelectLevel(Level level)
        {
            SelectLevel(level, true);
        }

        /// <summary>Selects the category's node, loading the way to it; without raiseEvents the selection raises no AfterSelect.</summary>
        public void SelectLevel(Level level, bool raiseEvents)
        {
            if (level == null)
                return;
            TreeNode node = GetLevelNode(level.IDLevel);
            if (node == null)
                return;
            selectEventsDisabled = !raiseEvents;
            try
            {
                SelectedNode = node;
                node.EnsureVisible();
            }
            finally
            {
                // Reset in finally, so an exception during selection does not leave AfterSelect
                // suppressed.
                selectEventsDisabled = false;
            }
        }

        /// <summary>The node of the category, loading the nodes on the way to it when needed.</summary>
        public TreeNode GetLevelNode(int idLevel)
        {
            // The deep search covers only nodes already loaded; placeholders have no LevelTag and
            // never match.
            TreeNode found = FindNode(Nodes, idLevel);
            if (found != null || Infrastructure == null || Infrastructure.BusinessCore == null || RootNode == null)
                return found;

            Level level = Infrastructure.BusinessCore.GetLevel(idLevel);
            List<int> path = new List<int>();
            // Builds the chain from the top level down to the category by following ParentLevel
            // while IDParentLevel is positive. For example, category 12 under 7, under 1 whose
            // IDParentLevel is 0, gives the path 1, 7, 12.
            for (Level l = level; l != null; l = l.IDParentLevel > 0 ? l.ParentLevel : null)
                path.Insert(0, l.IDLevel);
            TreeNodeCollection nodes = Nodes;
            TreeNode node = null;
            foreach (int id in path)
            {
                // Each step searches only the current level's nodes. An ID not found there is
                // skipped, and the walk goes on at the same level.
                TreeNode next = FindNode(nodes, id, false);
                if (next == null)
                    continue;
                node = next;
                // Loading the children before descending replaces the placeholder, so the next ID
                // can be found among them.
                LoadChildren(node);
                nodes = node.Nodes;
            }
            // Only a walk that reached the requested category counts. A walk that stopped short,
            // e.g. at a parent whose children lack it, gives null.
            return node != null && GetLevel(node).IDLevel == idLevel ? node : null;
        }

        public void ClearCheckBoxes()
        {
            ClearChecks(Nodes);
        }

        /// <summary>Remembers which categories are expanded, for the next LoadTree.</summary>
        public void DoSaveNodeStates()
        {
            // With no config or no loaded tree nothing is written, so the stored state stays as it
            // was.
            if (Infrastructure == null || Infrastructure.SQLConfig == null || RootNode == null)
                return;
            List<string> ids = new List<string>();
            CollectExpanded(Nodes, ids);
            // Expanded categories 7 and 12, for example, are stored as 7;12, which
            // ReadExpandedLevels splits back.
            Infrastructure.SQLConfig.WriteValue(ConfigSection, ConfigKey, string.Join(";", ids.ToArray()));
        }

        private string ConfigKey
        {
            // Keyed by the control's Name so several trees keep separate states; unnamed trees
            // share the one ExpandedLevels key.
            get { return string.IsNullOrEmpty(Name) ? "ExpandedLevels" : Name + ".ExpandedLevels"; }
        }

        private IEnumerable<int> ReadExpandedLevels()
        {
            List<int> ids = new List<int>();
            // A missing key gives an empty list; entries that are not integers are skipped.
            if (Infrastructure == null || Infrastructure.SQLConfig == null || !Infrastructure.SQLConfig.ValueExists(ConfigSection, ConfigKey))
                return ids;
            string value = Infrastructure.SQLConfig.ReadString(ConfigSection, ConfigKey) ?? string.Empty;
            foreach (string s in value.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int id;
                if (int.TryParse(s, out id))
                    ids.Add(id);
            }
            return ids;
        }

        private TreeNode CreateNode(Level level, bool root)
        {
            TreeNode node = new TreeNode(NameOf(level));
            node.Tag = new LevelTag(level);
            // The root always uses image 0 and is never shown as hidden.
            bool hidden = !root && level.Hidden;
            node.ImageIndex = root ? 0 : hidden ? 5 : 3;
            node.SelectedImageIndex = root ? 0 : hidden ? 4 : 1;
            // The placeholder stands in for children not loaded yet.
            if (level.HasChildLevels)
                node.Nodes.Add(new TreeNode(DummyNode));
            return node;
        }

        private string NameOf(Level level)
        {
            if (language != null)
            {
                // Falls back to the level's own Name when the language has no attributes for it or
                // an empty name.
                LevelLangAttrs attrs = level.GetLevelLangAttrs(language);
                if (attrs != null && !string.IsNullOrEmpty(attrs.Name))
                    return attrs.Name;
            }
            return level.Name;
        }

        private void LoadChildren(TreeNode node)
        {
            // Only a node whose single child is the placeholder gets loaded. An already loaded
            // node, a leaf, or a node with one real child is left as is, so calling this again
            // does nothing.
            if (node.Nodes.Count != 1 || node.Nodes[0].Tag != null)
                return;
            node.Nodes.Clear();
            LevelCollection children = GetLevel(node).ChildLevels;
            for (int i = 0; i < children.Count; i++)
            {
                // Entries that are not Level objects are skipped.
                Level child = children[i] as Level;
                if (child != null)
                    node.Nodes.Add(CreateNode(child, false));
            }
        }

        private TreeNode FindNode(TreeNodeCollection nodes, int idLevel)
        {
            return FindNode(nodes, idLevel, true);
        }

        private TreeNode FindNode(TreeNodeCollection nodes, int idLevel, bool deep)
        {
            foreach (TreeNode node in nodes)
            {
                Level level = GetLevel(node);
                if (level != null && level.IDLevel == idLevel)
                    return node;
                if (deep)
                {
                    TreeNode found = FindNode(node.Nodes, idLevel, true);
                    if (found != null)
                        return found;
                }
            }
            return null;
        }

        private static void ClearChecks(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                // Placeholders are cleared too; unloaded children do not exist yet, so they have
                // no check to clear.
                node.Checked = false;
                ClearChecks(node.Nodes);
            }
        }

        private void CollectExpanded(TreeNodeCollection nodes, List<string> ids)
        {
            foreach (TreeNode node in nodes)
            {
                Level level = GetLevel(node);
                // The root is left out because LoadTree always expands it. Collapsed nodes are
                // still descended, so an expanded node under a collapsed parent is stored too.
                if (node.IsExpanded && level != null && node != RootNode)
                    ids.Add(level.IDLevel.ToString());
                CollectExpanded(node.Nodes, ids);
            }
        }

        protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
        {
            // Children are loaded before the base raises BeforeExpand, so handlers already see the
            // real child nodes.
            LoadChildren(e.Node);
            base.OnBeforeExpand(e);
        }

        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            if (!selectEventsDisabled)
                base.OnAfterSelect(e);
        }

        protected override void OnBeforeLabelEdit(NodeLabelEditEventArgs e)
        {
            base.OnBeforeLabelEdit(e);
            // IsEditing is set only when no BeforeLabelEdit handler cancelled the edit.
            IsEditing = !e.CancelEdit;
        }

        protected override void OnAfterLabelEdit(NodeLabelEditEventArgs e)
        {
            // Cleared before AfterLabelEdit handlers run, so they already see editing as finished.
            IsEditing = false;
            base.OnAfterLabelEdit(e);
        }
    }
}
