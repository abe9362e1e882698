namespace Quaretix.InShop.DataConnectors.Log.File
{
    /// <summary>
    /// This delegate is associated with the LanguageManager.GetString method.
    /// </summary>
    public delegate string LanguageManagerGetString(string table, string key);
}
