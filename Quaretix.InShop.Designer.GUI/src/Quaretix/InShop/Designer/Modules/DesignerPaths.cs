namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// The Designer's folders: the program's root, the language plug-ins, the configuration (its
    /// Config\config.xml), the user's own data and the temporary files.
    /// </summary>
    public class DesignerPaths
    {
        public DesignerPaths(string applicationRoot, string languages, string config, string localUser, string temp)
        {
            ApplicationRoot = applicationRoot;
            Languages = languages;
            Config = config;
            LocalUser = localUser;
            Temp = temp;
        }

        public string ApplicationRoot { get; private set; }
        public string Languages { get; private set; }
        public string Config { get; private set; }
        public string LocalUser { get; private set; }
        public string Temp { get; private set; }
    }
}
