namespace Quaretix.InShop.Designer.Modules.Menu
{
    /// <summary>
    /// The host's toolbars, handed to the modules in CreateToolBars. The host shows no toolbars,
    /// and no module in the tree adds one.
    /// </summary>
    public class ToolBars
    {
    }
}
