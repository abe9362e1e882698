namespace Quaretix.InShop.Designer.Modules.DashBoard
{
    /// <summary>
    /// Where the dashboard places a tile: in its left or right column, or in the strip at its top
    /// right.
    /// </summary>
    public enum WidgetPosition
    {
        Left,
        Right,
        TopRight
    }
}
