/*
 * Condition for the prices import mode that always shows fixed display text. It keeps the given
 * mode string, substituting "normal" when the mode is null.
 */
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.GUI.Components;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
    public class PricesImportModeCondition : IConditions
    {
        public string DisplayText
        {
            get { return "Nastavit"; }
        }

        private string _collImportMode = "normal";

        public PricesImportModeCondition(string collImportMode)
        {
            if (collImportMode == null) collImportMode = "normal";
            _collImportMode = collImportMode;
        }
    }
}
