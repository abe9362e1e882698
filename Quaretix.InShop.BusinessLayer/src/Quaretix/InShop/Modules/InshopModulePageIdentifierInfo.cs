namespace Quaretix.InShop.Modules
{
    /// <summary>
    /// A page identifier a module serves: its name, whether it is the module's default page, its
    /// description and keyword.
    /// </summary>
    public class InshopModulePageIdentifierInfo
    {
        public string PageIdentName;
        public bool IsDefault;
        public string PageIdentDescription;
        public string Keyword;
    }
}
