using System.Text.RegularExpressions;
using System.Web;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Turns HTML texts (names, descriptions) into plain text for titles and meta descriptions.
	/// </summary>
	public static class SafeHtml
	{
		private static readonly Regex _tag = new Regex(@"<\s*/?\s*[a-zA-Z!][^>]*>", RegexOptions.Compiled);
		private static readonly Regex _entity = new Regex(@"&(#\d+|#x[0-9a-fA-F]+|[a-zA-Z]+);", RegexOptions.Compiled);
		private static readonly Regex _scriptOrStyle = new Regex(@"<\s*(script|style)[^>]*>.*?<\s*/\s*\1\s*>", RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.Singleline);
		private static readonly Regex _space = new Regex(@"\s+", RegexOptions.Compiled);

		/// <summary>
		/// True when the text contains a tag or an entity: "A &amp; B" is plain text, while
		/// "&lt;b&gt;x&lt;/b&gt;" and "A &amp;amp; B" are HTML.
		/// </summary>
		public static bool IsHtml(string text)
		{
			if (string.IsNullOrEmpty(text)) return false;
			return _tag.IsMatch(text) || _entity.IsMatch(text);
		}

		/// <summary>
		/// Drops scripts, styles and tags, decodes entities and collapses white space:
		/// "&lt;p&gt;Red&amp;nbsp;&lt;b&gt;shoes&lt;/b&gt;&lt;/p&gt;" gives "Red shoes".
		/// </summary>
		public static string HTMLToPlainText(string html)
		{
			if (string.IsNullOrEmpty(html)) return html;
			string text = _scriptOrStyle.Replace(html, " ");
			text = _tag.Replace(text, " ");
			text = HttpUtility.HtmlDecode(text).Replace('\u00a0', ' ');
			return _space.Replace(text, " ").Trim();
		}
	}
}
