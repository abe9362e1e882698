using System.Collections.Generic;

namespace Quaretix.InShop.Designer.Modules.Menu
{
    /// <summary>
    /// The tree items the modules add in CreateTreeItems.
    /// </summary>
    public class TreeItems
    {
        public TreeItems()
        {
            Items = new List<TreeItemInfo>();
        }

        public List<TreeItemInfo> Items { get; private set; }
    }
}
