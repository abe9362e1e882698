namespace Quaretix.InShop.Modules
{
    /// <summary>
    /// A shop module (an assembly of tag and action processors): who made it and which version it
    /// is, as the installer registers it.
    /// </summary>
    public interface IInShopModule
    {
        string GetModuleName();
        string GetModuleDescription();
        int GetMajorVersion();
        int GetMinorVersion();
        string GetAuthor();
        string GetCompany();
        string GetCopyright();
        string GetActivationKey();
    }
}
