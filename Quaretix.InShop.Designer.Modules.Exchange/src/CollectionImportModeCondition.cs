/*
 * Condition attached to a schema node that holds a collection import mode and the object type that
 * the collection contains. It always shows the same fixed display text.
 */
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.GUI.Components;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
    public class CollectionImportModeCondition : IConditions
    {
        public string DisplayText
        {
            get { return "Nastavit"; }
        }

        public ISObjectTypeEnum KeyType
        {
            get;
            private set;
        }

        private string _collImportMode = "normal";

        public CollectionImportModeCondition(string collImportMode, ISObjectTypeEnum keyType)
        {
            // A null mode is replaced with "normal", so the stored mode is never null.
            if (collImportMode == null) collImportMode = "normal";
            _collImportMode = collImportMode;
            KeyType = keyType;
        }
    }
}
