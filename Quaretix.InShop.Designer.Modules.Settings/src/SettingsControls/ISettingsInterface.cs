using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Modules.Settings.SettingsControls
{
    /// <summary>
    /// A settings page that ModuleControl.ShowSettingsTab creates for its [TabID]: it loads and
    /// saves its settings, tells whether they changed, gives its title, image and the sync type of
    /// the exchange strip, and shows the history button when its settings have a change log.
    /// </summary>
    public interface ISettingsInterface
    {
        bool LoadSettings();
        bool SaveSettings();
        bool DataChanged { get; }
        string Description { get; }
        Image Image { get; }
        string SyncType { get; }
        bool ReadOnly { get; set; }
        void StartGetIsHistory(Control historyButton);
        Task<List<IChangeLogItem>> GetChangesLogAsync();
    }
}
