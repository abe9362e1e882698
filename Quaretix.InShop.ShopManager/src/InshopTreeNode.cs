using System.Collections.Generic;

namespace Quaretix.InShop.ShopManager
{
    /// <summary>
    /// A node of a tree of search constraints: its data (a SelectCondition, or the node's operator)
    /// and its child nodes.
    /// </summary>
    public class InshopTreeNode
    {
        public InshopTreeNode(object data)
        {
            Data = data;
            Nodes = new List<InshopTreeNode>();
        }

        public object Data { get; private set; }

        public List<InshopTreeNode> Nodes { get; private set; }
    }
}
