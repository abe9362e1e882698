using System;
using System.Drawing;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// The conditions button of a DropDownTreeView node was clicked; Rectangle is the button's
    /// place in the tree.
    /// </summary>
    public class TreeNodeDropDownEventArgs : EventArgs
    {
        public TreeNodeDropDownEventArgs(DropDownTreeNode node, Rectangle rectangle)
        {
            DropDownTreeNode = node;
            Rectangle = rectangle;
        }

        public DropDownTreeNode DropDownTreeNode { get; private set; }

        public Rectangle Rectangle { get; private set; }
    }
}
