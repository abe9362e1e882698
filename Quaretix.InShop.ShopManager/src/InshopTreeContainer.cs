using System.Collections.Generic;

namespace Quaretix.InShop.ShopManager
{
    /// <summary>
    /// A tree of search constraints: its top-level nodes.
    /// </summary>
    public class InshopTreeContainer
    {
        public InshopTreeContainer()
        {
            Nodes = new List<InshopTreeNode>();
        }

        public List<InshopTreeNode> Nodes { get; private set; }
    }
}
