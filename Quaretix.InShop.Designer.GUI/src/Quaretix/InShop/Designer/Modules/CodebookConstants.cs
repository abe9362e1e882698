namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// Numbered texts of the product properties' editors (LanguageManager.GetString(int)).
    /// The numbered texts are not in the tree: the ids here name no text (GetString of any of
    /// them gives "", as for every numbered id), they only keep the callers apart.
    /// </summary>
    public static class CodebookConstants
    {
        public const int cDataAssignedWhenFieldEmpty = -1400;
        public const int cDataDateSettings = -1401;
        public const int cFormatlongDateTime = -1402;
        public const int cProductPropertyInheritParentValue = -1403;
        public const int cProductPropertyMaxDateTime = -1404;
        public const int cProductPropertyMinDateTime = -1405;
    }
}
