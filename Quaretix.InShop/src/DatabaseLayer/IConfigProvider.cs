namespace Quaretix.InShop.DatabaseLayer
{
    /// <summary>
    /// A store of setting values by section and key (a database table, an XML file ...).
    /// </summary>
    public interface IConfigProvider
    {
        bool ValueExists(string section, string key);

        object ReadValue(string section, string key);

        string ReadString(string section, string key);

        void WriteValue(string section, string key, object value);
    }
}
