namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Where a labeled control puts its label: before (left of) the edit, above it, or after it.
    /// </summary>
    public enum LabelPosition
    {
        Left,
        Top,
        Right,

        left = Left,
        lpBefore = Left,
        lpStart = Left,
        TopLeft = Top,
        Above = Top,
        right = Right,
    }
}
