using System;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// The value of a DropDownTreeView node was set (by the user or SetupNodeValue).
    /// </summary>
    public class ValueChangedEventArgs : EventArgs
    {
        public ValueChangedEventArgs(DropDownTreeNode node, object oldValue, object newValue)
        {
            DropDownTreeNode = node;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public DropDownTreeNode DropDownTreeNode { get; private set; }

        public object OldValue { get; private set; }

        public object NewValue { get; private set; }
    }
}
