namespace Quaretix.InShop.Designer.Modules.DashBoard
{
    /// <summary>
    /// The control of a dashboard tile.
    /// </summary>
    public interface IDashBoardWidgetControl
    {
        /// <summary>
        /// Loads the tile's data (again) and shows it.
        /// </summary>
        void LoadData();
    }
}
