using System.Windows.Forms;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// A node of a DropDownTreeView, made from its PatternNode.
    /// </summary>
    public class DropDownTreeNode : TreeNode
    {
        public DropDownTreeNode(DropDownTreeViewPatternNode patternNode)
            : base(patternNode.DisplayText ?? string.Empty)
        {
            PatternNode = patternNode;
        }

        public DropDownTreeViewPatternNode PatternNode { get; private set; }
    }
}
