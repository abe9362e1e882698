namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// Numbered texts of the modules (LanguageManager.GetString(int)).
    /// The numbered texts are not in the tree: the ids here name no text (GetString of any of
    /// them gives "", as for every numbered id), they only keep the callers apart.
    /// </summary>
    public static class LangID
    {
        public const int PRODUCTS_MODULE_TREEITEMS_CATEGORIESITEM_LABEL = -1300;
        public const int PRODUCTS_MODULE_TREEITEMS_PRODUCTSITEM_LABEL = -1301;
        public const int E_SCHEMAIMPORTFORMAT_HDR = -1302;
    }
}
