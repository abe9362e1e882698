namespace Quaretix.InShop.Modules {
    /// <summary>
    /// Turns application-relative paths ("~/files/...") into absolute addresses on the shop's SEO
    /// domain (BusinessCore.UrlPath).
    /// </summary>
    public class UrlPath2 {
        public string DomainForSeo { get; set; }

        /// <summary>
        /// "http" unless set.
        /// </summary>
        public string SchemeForSeo { get; set; } = "http";

        /// <summary>
        /// "~/a/b" and "/a/b" become "scheme://domain/a/b"; an address that already has a scheme,
        /// and any path while no domain is set, is returned unchanged.
        /// </summary>
        public string GetAbsoluteUrl(string url) {
            if (string.IsNullOrEmpty(url) || url.Contains("://") || string.IsNullOrEmpty(DomainForSeo)) return url;
            string path = url.StartsWith("~") ? url.Substring(1) : url;
            string scheme = string.IsNullOrEmpty(SchemeForSeo) ? "http" : SchemeForSeo;
            return scheme + "://" + DomainForSeo.TrimEnd('/') + "/" + path.TrimStart('/');
        }
    }
}
