namespace Quaretix.InShop.Misc.Utilities
{
    /// <summary>
    /// Numbered messages shared by the Designer's screens (LanguageManager.GetString((int)...)).
    /// The numbered texts are not in the tree: the ids here name no text.
    /// </summary>
    public enum EGlobalMessages
    {
        Gc_EditItemMessage = -1800
    }
}
