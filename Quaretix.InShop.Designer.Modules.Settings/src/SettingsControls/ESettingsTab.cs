namespace Quaretix.InShop.Designer.Modules.Settings.SettingsControls
{
    /// <summary>
    /// The settings tabs (their ids are the tree items' ids). The pages of ServerComunication,
    /// DataStockPile and T2InfoSettings are not in the tree: no tree item shows them.
    /// </summary>
    public enum ESettingsTab
    {
        GlobalSetSectionSettings = TabIDs.TabID_Common_CommonSettings,
        GlobalSetSectionSettings_PayRules = 900110,
        GlobalSetSectionSettings_Reservations = 900120,
        SeoSettings = 900300,
        ServerComunication = 900400,
        DataStockPile = 900500,
        T2InfoSettings = 900600
    }
}
