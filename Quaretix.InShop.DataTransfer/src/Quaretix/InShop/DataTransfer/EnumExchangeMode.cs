namespace Quaretix.InShop.DataTransfer
{
    /// <summary>
    /// What one exchange run carries: all data, the changes since the last run, or the selected
    /// items. The server receives the number (ALL 0, CHANGES 1, SELECTED 2); the other names are
    /// the ones the callers use for the same modes.
    /// </summary>
    public enum EnumExchangeMode
    {
        ALL = 0,
        CHANGES = 1,
        SELECTED = 2,

        All = ALL,
        Total = ALL,
        Replace = ALL,
        EXPORT_ALL = ALL,

        Changes = CHANGES,
        Delta = CHANGES,
        Update = CHANGES,
        Synchronisation = CHANGES,
        EXPORT_CHANGES = CHANGES,

        ModeSelected = SELECTED,
        EXPORT_SELECTED = SELECTED
    }
}
