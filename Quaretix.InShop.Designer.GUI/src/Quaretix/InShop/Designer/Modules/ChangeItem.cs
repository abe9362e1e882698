using System;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// A change of one item: its type, its key and whether it was inserted, updated or deleted.
    /// </summary>
    public class ChangeItem
    {
        public ChangeItem(Type type, int key, EnumSaveState actionState)
        {
            Type = type;
            Key = key;
            ActionState = actionState;
        }

        public Type Type { get; private set; }
        public int Key { get; private set; }
        public EnumSaveState ActionState { get; private set; }

        /// <summary>
        /// The key of the item the changed one belongs to (a text value's property).
        /// </summary>
        public int ParentID { get; set; }
    }
}
