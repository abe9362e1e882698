namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// The look of a warning panel, or of one warning when the panel's style is PerItem.
    /// </summary>
    public enum WarningPanelStyle
    {
        Normal,
        Info,
        Warning,
        PerItem,
    }
}
