/*
 * Draws each DropDownTreeNode itself: its text, an optional conditions button and, in a fixed
 * column at the right edge, the value held in its pattern node. One hidden ComboBox is shared by
 * all nodes. ShowCombo fills it from the node's AvailableValues, places it over the value column
 * and drops it down, and comboNode remembers the edited node until HideCombo clears it. A
 * committed choice goes through SetupNodeValue. The combo is hidden whenever the tree is rebuilt,
 * a node collapses or the wheel scrolls.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Tree whose nodes carry a value chosen from a drop-down list: each node shows its text and,
    /// at the right (ComboWidth wide), its value; clicking the value (or selecting the node, with
    /// ImmediateDropdown) opens the list, and a choice raises ValueChanged. With SupportConditions
    /// a node having conditions shows a button at MinConditionsX or after its text, which raises
    /// ConditionsDroppedDown. The nodes are made from pattern nodes (CreateTreeNodes).
    /// </summary>
    public class DropDownTreeView : TreeView
    {
        private const int ConditionsButtonWidth = 18;

        public event EventHandler<ValueChangedEventArgs> ValueChanged;
        public event EventHandler<TreeNodeDropDownEventArgs> ConditionsDroppedDown;

        private readonly ComboBox combo = new ComboBox();
        /// <summary>
        /// The node the open combo is editing, and null whenever the combo is hidden.
        /// </summary>
        private DropDownTreeNode comboNode;

        public DropDownTreeView()
        {
            // OwnerDrawText makes the tree call OnDrawNode for the text part of each node, while
            // the tree still draws the lines and expand buttons itself.
            DrawMode = TreeViewDrawMode.OwnerDrawText;
            ComboWidth = 150;
            MinConditionsX = 250;
            combo.DropDownStyle = ComboBoxStyle.DropDownList;
            combo.Visible = false;
            // Only a committed choice changes the value. Closing the list without choosing just
            // hides the combo.
            combo.SelectionChangeCommitted += delegate
            {
                if (comboNode != null && combo.SelectedItem != null)
                    SetupNodeValue(comboNode, combo.SelectedItem);
                HideCombo();
            };
            combo.DropDownClosed += delegate { HideCombo(); };
            combo.Leave += delegate { HideCombo(); };
            Controls.Add(combo);
        }

        public int ComboWidth { get; set; }

        /// <summary>Leftmost x of the conditions buttons.</summary>
        public int MinConditionsX { get; set; }

        public bool ImmediateDropdown { get; set; }

        public bool ReadOnly { get; set; }

        public bool SupportConditions { get; set; }

        /// <summary>Builds the tree from the pattern, replacing its nodes.</summary>
        public void CreateTreeNodes(DropDownTreeViewPatternNode root)
        {
            BeginUpdate();
            try
            {
                HideCombo();
                Nodes.Clear();
                if (root != null)
                    AddNodes(Nodes, root);
            }
            finally
            {
                EndUpdate();
            }
        }

        private void AddNodes(TreeNodeCollection nodes, DropDownTreeViewPatternNode pattern)
        {
            // A hidden pattern node adds no tree node of its own, and its children move up to its
            // level. Example: a hidden node with children A and B under root R makes A and B
            // children of R.
            if (!pattern.Visible)
            {
                foreach (DropDownTreeViewPatternNode child in pattern.Items)
                    AddNodes(nodes, child);
                return;
            }
            DropDownTreeNode node = new DropDownTreeNode(pattern);
            // Main nodes are drawn bold and missing nodes italic. A node that is both gets Bold |
            // Italic.
            if (pattern.IsMain || pattern.IsMissing)
                node.NodeFont = new Font(Font, (pattern.IsMain ? FontStyle.Bold : FontStyle.Regular) | (pattern.IsMissing ? FontStyle.Italic : FontStyle.Regular));
            nodes.Add(node);
            foreach (DropDownTreeViewPatternNode child in pattern.Items)
                AddNodes(node.Nodes, child);
        }

        /// <summary>Sets the node's value and raises ValueChanged.</summary>
        public void SetupNodeValue(DropDownTreeNode node, object value)
        {
            // The previous value is kept so ValueChanged can report both the old and the new
            // value. The event fires even when the two are equal.
            object old = node.PatternNode.SetValue;
            node.PatternNode.SetValue = value;
            // The whole tree is invalidated because OnDrawNode draws the value rather than it
            // being part of the node text.
            Invalidate();
            if (ValueChanged != null)
                ValueChanged(this, new ValueChangedEventArgs(node, old, value));
        }

        /// <summary>Sets the value of every node that takes one (a reset of the whole tree).</summary>
        public void SetToAll(object value)
        {
            SetToAll(Nodes, value);
        }

        private void SetToAll(TreeNodeCollection nodes, object value)
        {
            foreach (TreeNode treeNode in nodes)
            {
                DropDownTreeNode node = treeNode as DropDownTreeNode;
                // Nodes with their drop-down disabled keep their value, but their children are
                // still visited. ValueChanged is raised once for every node that is set.
                if (node != null && !node.PatternNode.DropdownDisabled)
                    SetupNodeValue(node, value);
                SetToAll(treeNode.Nodes, value);
            }
        }

        private Rectangle ValueBounds(TreeNode node)
        {
            Rectangle b = node.Bounds;
            // The value column is right-aligned in the client area with a 2-pixel margin and spans
            // only the node's row. Example: a 400-pixel-wide tree with ComboWidth 150 puts the
            // column from x 248 to x 398.
            return new Rectangle(ClientSize.Width - ComboWidth - 2, b.Top, ComboWidth, b.Height);
        }

        private Rectangle ConditionsBounds(TreeNode node)
        {
            Rectangle b = node.Bounds;
            // The button sits 4 pixels after the node text but no further left than
            // MinConditionsX. It is then clamped to stay left of the value column. Example: text
            // ending at x 120 with MinConditionsX 250 gives x 250. In a 400-pixel tree with
            // ComboWidth 150, the limit is 400 - 150 - 18 - 4 = 228, so x becomes 228.
            int x = Math.Max(MinConditionsX, b.Right + 4);
            return new Rectangle(Math.Min(x, ClientSize.Width - ComboWidth - ConditionsButtonWidth - 4), b.Top, ConditionsButtonWidth, b.Height);
        }

        private bool HasConditions(DropDownTreeNode node)
        {
            return SupportConditions && node.PatternNode.Conditions != null;
        }

        private bool CanDropDown(DropDownTreeNode node)
        {
            // A node drops down only when the tree is editable, the node allows a drop-down and
            // there is at least one value to choose.
            return !ReadOnly && !node.PatternNode.DropdownDisabled && node.PatternNode.AvailableValues.Count > 0;
        }

        protected override void OnDrawNode(DrawTreeNodeEventArgs e)
        {
            DropDownTreeNode node = e.Node as DropDownTreeNode;
            // Other node types, and nodes with empty bounds, use the default drawing.
            if (node == null || e.Bounds.IsEmpty)
            {
                e.DrawDefault = true;
                base.OnDrawNode(e);
                return;
            }
            bool selected = (e.State & TreeNodeStates.Selected) != 0;
            Font font = node.NodeFont ?? Font;
            // Highlight colours are used only while the tree has focus, so an unfocused selected
            // node is drawn like any other node.
            Color fore = selected && Focused ? SystemColors.HighlightText : (node.ForeColor.IsEmpty ? ForeColor : node.ForeColor);
            if (selected && Focused)
                e.Graphics.FillRectangle(SystemBrushes.Highlight, e.Bounds);
            TextRenderer.DrawText(e.Graphics, node.Text, font, e.Bounds, fore, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);

            if (HasConditions(node))
            {
                Rectangle cb = ConditionsBounds(node);
                ControlPaint.DrawButton(e.Graphics, cb, ButtonState.Flat);
                TextRenderer.DrawText(e.Graphics, "...", Font, cb, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
            // A node without a value, or with its drop-down disabled, shows an empty value column.
            // A value is shown by its ToString, cut with an ellipsis at the column width.
            if (!node.PatternNode.DropdownDisabled && node.PatternNode.SetValue != null)
            {
                Rectangle vb = ValueBounds(node);
                TextRenderer.DrawText(e.Graphics, node.PatternNode.SetValue.ToString(), Font, vb,
                    node.ForeColor.IsEmpty ? ForeColor : node.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
            }
            base.OnDrawNode(e);
        }

        protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            base.OnNodeMouseClick(e);
            DropDownTreeNode node = e.Node as DropDownTreeNode;
            if (node == null || e.Button != MouseButtons.Left)
                return;
            // A click on the conditions button raises ConditionsDroppedDown with the button's
            // rectangle in tree client coordinates. A click in the value column opens the combo,
            // and clicks elsewhere on the node do nothing here.
            if (HasConditions(node) && ConditionsBounds(node).Contains(e.Location))
            {
                if (ConditionsDroppedDown != null)
                    ConditionsDroppedDown(this, new TreeNodeDropDownEventArgs(node, ConditionsBounds(node)));
            }
            else if (ValueBounds(node).Contains(e.Location) && CanDropDown(node))
                ShowCombo(node);
        }

        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            base.OnAfterSelect(e);
            DropDownTreeNode node = e.Node as DropDownTreeNode;
            if (ImmediateDropdown && node != null && CanDropDown(node))
                ShowCombo(node);
        }

        private void ShowCombo(DropDownTreeNode node)
        {
            comboNode = node;
            combo.Items.Clear();
            foreach (object value in node.PatternNode.AvailableValues)
                combo.Items.Add(value);
            // The current value is matched to a list item by ToString, not by equality. With no
            // value or no match, nothing is selected (index -1). When several items have the same
            // text, the last one wins.
            int index = -1;
            for (int i = 0; i < combo.Items.Count; i++)
                if (node.PatternNode.SetValue != null && combo.Items[i].ToString() == node.PatternNode.SetValue.ToString())
                    index = i;
            combo.SelectedIndex = index;
            combo.Bounds = ValueBounds(node);
            combo.Visible = true;
            // Focusing the combo lets its Leave handler hide it once focus moves elsewhere.
            combo.Focus();
            combo.DroppedDown = true;
        }

        private void HideCombo()
        {
            combo.Visible = false;
            comboNode = null;
        }

        protected override void OnBeforeCollapse(TreeViewCancelEventArgs e)
        {
            // Collapsing moves nodes away from the combo's fixed bounds, so the combo is hidden
            // first.
            HideCombo();
            base.OnBeforeCollapse(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // Wheel scrolling also moves nodes under the combo, so it is hidden before scrolling.
            HideCombo();
            base.OnMouseWheel(e);
        }
    }
}
