using System;
using System.Collections.Generic;
using System.Web;

namespace Quaretix.InShop.Modules {
    /// <summary>
    /// Helpers for URL paths such as "~/catalogue/levels/pic.png" and web addresses with a query
    /// string.
    /// </summary>
    public static class UrlPath {
        /// <summary>
        /// Joins the parts with single slashes, e.g. ("~/", "files", "a", "b.png") gives
        /// "~/files/a/b.png". Empty parts are skipped.
        /// </summary>
        public static string Combine(params string[] parts) {
            string result = string.Empty;
            foreach (string part in parts) {
                if (string.IsNullOrEmpty(part)) continue;
                if (result.Length == 0) result = part;
                else result = result.TrimEnd('/') + "/" + part.TrimStart('/');
            }
            return result;
        }

        /// <summary>
        /// The last segment of the path, without query string and fragment:
        /// "http://a.cz/img/x.jpg?w=1" gives "x.jpg".
        /// </summary>
        public static string GetFileName(string url) {
            if (string.IsNullOrEmpty(url)) return url;
            int end = url.IndexOfAny(new char[] { '?', '#' });
            string path = end >= 0 ? url.Substring(0, end) : url;
            int slash = path.LastIndexOfAny(new char[] { '/', '\\' });
            return slash >= 0 ? path.Substring(slash + 1) : path;
        }

        /// <summary>
        /// Sets the query parameter name to value (URL-encoded), replacing an existing one; the
        /// fragment is kept at the end.
        /// </summary>
        public static string SetUrlParameter(string url, string name, string value) {
            if (url == null) url = string.Empty;
            string fragment = string.Empty;
            int hash = url.IndexOf('#');
            if (hash >= 0) {
                fragment = url.Substring(hash);
                url = url.Substring(0, hash);
            }
            string path = url, query = string.Empty;
            int q = url.IndexOf('?');
            if (q >= 0) {
                path = url.Substring(0, q);
                query = url.Substring(q + 1);
            }
            string pair = HttpUtility.UrlEncode(name) + "=" + HttpUtility.UrlEncode(value);
            string result = string.Empty;
            bool replaced = false;
            foreach (string item in query.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries)) {
                string key = item.Split('=')[0];
                if (string.Equals(HttpUtility.UrlDecode(key), name, StringComparison.OrdinalIgnoreCase)) {
                    if (replaced) continue;
                    result += (result.Length > 0 ? "&" : string.Empty) + pair;
                    replaced = true;
                }
                else result += (result.Length > 0 ? "&" : string.Empty) + item;
            }
            if (!replaced) result += (result.Length > 0 ? "&" : string.Empty) + pair;
            return path + "?" + result + fragment;
        }

        public static bool StartsHttpProtocol(string url) {
            return url != null && url.StartsWith("http://", StringComparison.OrdinalIgnoreCase);
        }

        public static bool StartsHttpsProtocol(string url) {
            return url != null && url.StartsWith("https://", StringComparison.OrdinalIgnoreCase);
        }

        public static string UrlEncode(string value) {
            return HttpUtility.UrlEncode(value);
        }

        /// <summary>
        /// The query parameters of the address, decoded, by name (any case); the last of equal names
        /// wins.
        /// </summary>
        public static Dictionary<string, string> GetQueryParameters(string url) {
            Dictionary<string, string> result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            int q = url == null ? -1 : url.IndexOf('?');
            if (q < 0) return result;
            string query = url.Substring(q + 1);
            int hash = query.IndexOf('#');
            if (hash >= 0) query = query.Substring(0, hash);
            foreach (string item in query.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries)) {
                int eq = item.IndexOf('=');
                string key = HttpUtility.UrlDecode(eq >= 0 ? item.Substring(0, eq) : item);
                result[key] = eq >= 0 ? HttpUtility.UrlDecode(item.Substring(eq + 1)) : string.Empty;
            }
            return result;
        }

        /// <summary>
        /// The address without its query string.
        /// </summary>
        public static string RemoveParameters(string url) {
            int q = url == null ? -1 : url.IndexOf('?');
            return q < 0 ? url : url.Substring(0, q);
        }

        /// <summary>
        /// The parameters as a query string "a=1&amp;b=2" (URL-encoded), without the leading "?".
        /// </summary>
        public static string CreateQSFromDictionary(Dictionary<string, string> parameters) {
            List<string> pairs = new List<string>();
            foreach (KeyValuePair<string, string> pair in parameters)
                pairs.Add(HttpUtility.UrlEncode(pair.Key) + "=" + HttpUtility.UrlEncode(pair.Value));
            return string.Join("&", pairs);
        }
    }
}
