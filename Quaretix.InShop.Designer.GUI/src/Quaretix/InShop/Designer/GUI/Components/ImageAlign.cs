namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// How a panel draws its background image.
    /// </summary>
    public enum ImageAlign
    {
        None,
        TopLeft,
        Left,
        Center,
        Stretch,

        imageNoAlign = None,
        UpperLeft = TopLeft,
        Align_VerticalTop = TopLeft,
        Align_Left = Left,
        StretchImage = Stretch,
        Align_Resize = Stretch,
    }
}
