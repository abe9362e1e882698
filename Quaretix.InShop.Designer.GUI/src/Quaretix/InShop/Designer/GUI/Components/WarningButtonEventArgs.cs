using System;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// The action button of a warning was clicked; Key is the key the warning was added with.
    /// </summary>
    public class WarningButtonEventArgs : EventArgs
    {
        public WarningButtonEventArgs(WarningItem item)
        {
            Item = item;
            Key = item.Key ?? string.Empty;
        }

        public string Key { get; private set; }

        public WarningItem Item { get; private set; }
    }
}
