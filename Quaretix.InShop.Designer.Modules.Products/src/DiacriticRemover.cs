using System.Globalization;
using System.Text;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// Takes the diacritics off letters ("Žluťoučký" gives "Zlutoucky").
    /// </summary>
    public static class DiacriticRemover
    {
        public static string RemoveDiacritic(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            StringBuilder sb = new StringBuilder(text.Length);
            foreach (char c in text.Normalize(NormalizationForm.FormD))
            {
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                    sb.Append(c);
            }
            return sb.ToString().Normalize(NormalizationForm.FormC);
        }
    }
}
