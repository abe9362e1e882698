namespace Quaretix.InShop.Designer.Modules.Settings.SettingsControls
{
    /// <summary>
    /// Raised by a settings page (or a part of it) when the user changed a value.
    /// </summary>
    public delegate void DataChangedEventHandler(object sender);
}
