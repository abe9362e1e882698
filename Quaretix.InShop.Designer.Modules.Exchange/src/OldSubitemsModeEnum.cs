namespace Quaretix.InShop.Designer.Modules.Exchange
{
    /// <summary>
    /// What an import does with the sub-items (language texts, prices, parameters, store states) of a
    /// record that the file no longer lists: keep them all, keep those of keys the import does not map,
    /// or remove them all.
    /// </summary>
    public enum OldSubitemsModeEnum
    {
        LEAVEALL,
        LEAVEANOTHERKEYS,
        REMOVEALL
    }
}
