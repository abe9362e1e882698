namespace Quaretix.InShop.Designer.Modules.Settings.SettingsControls
{
    /// <summary>
    /// The ids of the settings tabs, as the pages' [TabID] and the module's tree items use them.
    /// </summary>
    public static class TabIDs
    {
        public const int TabID_Common_CommonSettings = 900100;
    }
}
