namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// Numbered texts of yes and no (LanguageManager.GetString((int)...)).
    /// The numbered texts are not in the tree: the ids here name no text (GetString of any of
    /// them gives "", as for every numbered id), they only keep the callers apart.
    /// </summary>
    public enum ELanguageItems
    {
        Yes = -1500,
        No = -1501
    }
}
