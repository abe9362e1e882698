using System.Net;
using System.Text.RegularExpressions;

namespace Quaretix.InShop.Misc.General
{
    /// <summary>
    /// Plain text from HTML texts (names, descriptions) for places that show no markup.
    /// </summary>
    public static class SafeHtml
    {
        private static readonly Regex Tag = new Regex(@"<\s*/?\s*[a-zA-Z][^<>]*>", RegexOptions.Compiled);
        private static readonly Regex Entity = new Regex(@"&(#\d+|#x[0-9a-fA-F]+|[a-zA-Z]+);", RegexOptions.Compiled);

        /// <summary>
        /// Whether the text contains an HTML tag or character entity.
        /// </summary>
        public static bool IsHtml(string text)
        {
            return !string.IsNullOrEmpty(text) && (Tag.IsMatch(text) || Entity.IsMatch(text));
        }

        /// <summary>
        /// Drops scripts, styles and tags (line and paragraph breaks become spaces), decodes entities
        /// and collapses white space. null stays null.
        /// </summary>
        public static string HTMLToPlainText(string html)
        {
            if (string.IsNullOrEmpty(html)) return html;
            string text = Regex.Replace(html, @"<\s*(script|style)[^>]*>.*?<\s*/\s*\1\s*>", " ", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            text = Tag.Replace(text, " ");
            text = WebUtility.HtmlDecode(text);
            return Regex.Replace(text, @"\s+", " ").Trim();
        }
    }
}
