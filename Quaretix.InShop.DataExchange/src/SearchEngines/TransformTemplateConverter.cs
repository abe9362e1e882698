using System.ComponentModel;

namespace Quaretix.InShop.DataExchange.SearchEngines
{
    /// <summary>
    /// Edits a feed's transformation template (a file name) as text in a property grid.
    /// </summary>
    public class TransformTemplateConverter : StringConverter
    {
    }
}
