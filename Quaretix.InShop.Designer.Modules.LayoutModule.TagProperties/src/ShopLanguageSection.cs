namespace Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties
{
    /// <summary>
    /// Keys of the layout forms' texts in the language manager's key tables.
    /// </summary>
    public static class ShopLanguageSection
    {
        public const string TagFormCaption_Default = "TagFormCaption_Default";
        public const string BarClose = "BarClose";
    }
}
