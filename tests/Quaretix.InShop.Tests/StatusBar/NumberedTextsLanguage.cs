using System.Drawing;
using Quaretix.InShop.Designer.Languages;

namespace Quaretix.InShop.Tests.StatusBar
{
    /// <summary>
    /// A language plug-in for the tests whose numbered text n is "#n {0}" (the numbered table is
    /// not in the tree): the status bar's texts then tell which of them it picked and what it put in.
    /// </summary>
    public class NumberedTextsLanguage : BaseLanguage, IInShopLanguage
    {
        public Bitmap LanguageFlag { get { return null; } }
        public string LanguageName { get { return "Test"; } }
        public string ENLanguageName { get { return "Test"; } }
        public string LanguageCode { get { return "cs-CZ"; } }
        public string LanguageAuthor { get { return "Tests"; } }

        public override string GetString(int stringID)
        {
            return "#" + stringID + " {0}";
        }
    }
}
