namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Size in pixels of the icon a warning panel shows beside its text.
    /// </summary>
    public enum IconSize
    {
        smallIcon = 16,
        Normal = 32,
        Size48 = 48,
    }
}
