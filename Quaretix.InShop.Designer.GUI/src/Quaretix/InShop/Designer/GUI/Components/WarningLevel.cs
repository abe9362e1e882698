namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// How serious a warning of a WarningPanel is; it picks the icon, the sound and, with the
    /// PerItem style, the colours.
    /// </summary>
    internal enum WarningLevel
    {
        Light,
        Normal,
        Strong,
        Error,
    }
}
