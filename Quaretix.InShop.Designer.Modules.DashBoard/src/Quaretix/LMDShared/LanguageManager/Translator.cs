using Quaretix.InShop.Designer.Modules.DashBoard;

namespace Quaretix.LMDShared.LanguageManager
{
    /// <summary>
    /// Texts by key in the Designer's active language (the dashboard's language manager).
    /// </summary>
    public static class Translator
    {
        /// <summary>
        /// The text of the key; empty when the language has none.
        /// </summary>
        public static string Do(string key)
        {
            return InstanceInfo.Infrastructure.LanguageManager.GetString(key);
        }
    }
}
