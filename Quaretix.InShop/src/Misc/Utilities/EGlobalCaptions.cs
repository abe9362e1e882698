namespace Quaretix.InShop.Misc.Utilities
{
    /// <summary>
    /// Numbered captions shared by the Designer's screens (LanguageManager.GetString((int)...)).
    /// The numbered texts are not in the tree: the ids here name no text.
    /// </summary>
    public enum EGlobalCaptions
    {
        Ats_Caption = -1700
    }
}
