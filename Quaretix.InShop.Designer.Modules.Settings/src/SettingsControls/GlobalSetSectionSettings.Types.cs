using System.Windows.Forms;

namespace Quaretix.InShop.Designer.Modules.Settings.SettingsControls
{
    public partial class GlobalSetSectionSettings : UserControl, ISettingsInterface, IReportsChanges
    {
        /// <summary>
        /// The part of the global settings the page shows: order settings (numbering, states, own
        /// fields, pre-orders), price rules or temporary reservations.
        /// </summary>
        public enum EnumSettingTab
        {
            OrderSetting,
            PayRules,
            Reservations
        }

        /// <summary>
        /// Raised after the page saved on Ctrl+S.
        /// </summary>
        public delegate void SaveTextEventHandler(object sender);
    }
}
