using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Modules {
    /// <summary>
    /// The shop's friendly (SEO) URL manager, implemented by the host (the web shop). Business
    /// objects use it to build their URLs and to generate automatic friendly names of their
    /// language texts.
    /// </summary>
    public interface IFriendlyURLManager {
        bool Enabled { get; }
        bool IsCategoryInProductUrl { get; }
        string GetTargetDomain();
        /// <summary>
        /// The domain the shop serves the given address on (its target domain); empty when it
        /// has none of its own.
        /// </summary>
        string GetTargetDomain(string url);
        /// <summary>
        /// Whether the shop's pages on the domain are served over HTTPS only.
        /// </summary>
        bool IsRequiredHTTPS(string domain);
        void GenerateAutoFriendlyNames(BaseBusinessObject langAttrs);
        /// <summary>
        /// Builds the URL of obj into url; false when none can be built. The optional arguments
        /// (language, currency, parameters) may be null.
        /// </summary>
        bool CreateFriendlyURLForObject(BaseBusinessObject obj, bool absolute, object language, object currency, object parameters,
            bool secure, string domain, bool preview, out string url);
    }
}
