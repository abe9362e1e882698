using System;
using System.Windows.Forms;
using Quaretix.InShop.Designer.GUI.Dialogs;

namespace Quaretix.InShop.Designer.Modules.DataConnectorModuleLibrary
{
    /// <summary>
    /// The licence check of a connection with an accounting program (ES): the connection is allowed
    /// only when the licence restrictions (Global_Restrictions, read through MSRestrictions) enable
    /// it by the restriction "&lt;es name&gt;_enabled" set to true. No such restriction, or another
    /// value, refuses it.
    /// </summary>
    public static class ESRestrictionChecker
    {
        /// <param name="esName">the connection's name, e.g. "MoneyS5" (the restriction "moneys5_enabled")</param>
        /// <param name="showMessage">a refusal is told to the user</param>
        public static bool CheckRestrictions(DesignerInfrastructure infrastructure, string esName, bool showMessage)
        {
            if (MSRestrictions.Instance.DbEngine == null)
                MSRestrictions.Instance.DbEngine = infrastructure.DbEngine;
            MSRestrictions.Instance.TryLoadData();

            MSRestrictionProxy restriction = MSRestrictions.FindRestrictionProxy(esName + "_enabled");
            bool enabled = restriction != null && restriction.Value is bool && (bool)restriction.Value;
            if (!enabled && showMessage)
                StandardHTMLDialog.Show(String.Format(infrastructure.LanguageManager.GetString(5131), esName),
                    infrastructure.LanguageManager.GetString(5132), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return enabled;
        }
    }
}
