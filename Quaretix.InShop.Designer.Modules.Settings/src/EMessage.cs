namespace Quaretix.InShop.Designer.Modules.Settings
{
    /// <summary>
    /// Numbered texts of the module's messages. Their numbers are not in the tree (nor is the
    /// numbered text table): each stands at -1, for which the language manager gives an empty
    /// text.
    /// </summary>
    public static class EMessage
    {
        public const int MC_Error = -1;
    }
}
