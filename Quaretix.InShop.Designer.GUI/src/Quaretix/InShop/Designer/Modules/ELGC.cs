namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// Numbered texts of the user filters (LanguageManager.GetString(int)).
    /// The numbered texts are not in the tree: the ids here name no text (GetString of any of
    /// them gives "", as for every numbered id), they only keep the callers apart.
    /// </summary>
    public static class ELGC
    {
        public const int Gc_QueryFilterCaption = -1100;
        public const int Gc_QueryFilterDelete = -1101;
    }
}
