namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Where a warning panel puts its previous/next arrows: Auto and Vertical stack them at the
    /// right edge, Internal puts them beside the counter.
    /// </summary>
    public enum ArrowsLayout
    {
        Auto,
        Vertical,
        Internal,
    }
}
