using System;
using Quaretix.InShop.Misc.Configuration;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// The shop the Designer works with, from the configuration: the section
    /// "Shop.Connection.&lt;warehouse&gt;" (WWWAddress, ServerUser, ServerPassword, HTTPSIsEnabled) and
    /// the exchange's NestID ("Shop.Exchange.Config"). The shop application and its web services
    /// are under /inshop of the web address (inshop/webservices/&lt;name&gt;.asmx).
    /// </summary>
    public class ShopInfo
    {
        private readonly ConfigManager _configManager;
        private readonly string _section;

        public ShopInfo(ConfigManager configManager, int warehouseIndex)
        {
            _configManager = configManager;
            _section = "Shop.Connection." + warehouseIndex;
        }

        /// <summary>
        /// The shop's web address as configured (with or without http://).
        /// </summary>
        public string WWWServer { get { return _configManager.ReadValue(_section, "WWWAddress"); } }

        public string ExchangeUser { get { return _configManager.ReadValue(_section, "ServerUser"); } }

        public string ExchangePassword { get { return _configManager.ReadValue(_section, "ServerPassword"); } }

        public bool HTTPSIsEnabled { get { return StaticFunctions.BoolFromString(_configManager.ReadValue(_section, "HTTPSIsEnabled")); } }

        public string NestID { get { return _configManager.ReadValue("Shop.Exchange.Config", "NestID"); } }

        /// <summary>
        /// The host (and port) of the web address, empty when none is configured.
        /// </summary>
        public string DomainName
        {
            get
            {
                string url = WWWServer.Trim();
                if (url.Length == 0) return string.Empty;
                Uri uri;
                return Uri.TryCreate(url.Contains("://") ? url : "http://" + url, UriKind.Absolute, out uri) ? uri.Authority : string.Empty;
            }
        }

        public string Domain { get { return DomainName; } }

        /// <summary>
        /// The address of path on the shop's web server, e.g. getUrl("/") = "http://shop.example/".
        /// </summary>
        public string getUrl(string path)
        {
            return (HTTPSIsEnabled ? "https://" : "http://") + DomainName + "/" + path.TrimStart('/');
        }

        /// <summary>
        /// The address of path in the shop application, e.g. "http://shop.example/inshop/robots/x.xml".
        /// </summary>
        public string getShopUrl(string path)
        {
            return getUrl("inshop/" + path.TrimStart('/'));
        }

        /// <summary>
        /// The address of the shop's web service, e.g. "http://shop.example/inshop/webservices/exchange.asmx".
        /// </summary>
        public string getWebServiceUrl(string serviceName)
        {
            return getShopUrl("webservices/" + serviceName);
        }
    }
}
