using System.Collections.Generic;
using System.Threading.Tasks;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Modules.Settings.SettingsControls
{
    /// <summary>
    /// A page that reports its edits (ModuleControl then enables Save) and reads its change log.
    /// </summary>
    public interface IReportsChanges
    {
        event DataChangedEventHandler DataChangedEvent;
        Task<List<IChangeLogItem>> GetChangesLogAsync();
    }
}
