using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Codebooks.ChangeLogging
{
    /// <summary>
    /// Words a change-log item for ChangeLogControl (a screen's own wording of its settings'
    /// changes); null leaves the item's own Message.
    /// </summary>
    public interface IChangeLogFormatter
    {
        string GetMessage(IChangeLogItem logItem);
    }
}
