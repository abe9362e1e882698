using System.Net;

namespace Quaretix.InShop.DataTransfer
{
    /// <summary>
    /// The proxy settings of one shop connection (section Shop.Connection.&lt;storeroom&gt;) and the
    /// proxies built from them for the web-service client and the FTP client. The proxies are
    /// rebuilt by RebuildWWWProxy/RebuildFTPProxy once the settings are in.
    /// </summary>
    public class ProxySettings
    {
        public ProxyModeEnum ProxyMode = ProxyModeEnum.SYSTEM;
        public ProxyCredentialsModeEnum ProxyCredentialsMode = ProxyCredentialsModeEnum.DEFAULT;
        public string WwwProxyHost = string.Empty;
        public int WwwProxyPort = 8080;
        public string FtpProxyHost = string.Empty;
        public int FtpProxyPort = 8080;
        public string ProxyUsername = string.Empty;
        public string ProxyPassword = string.Empty;
        public string ProxyDomain = string.Empty;
        public bool FtpProxyEnabled = false;

        private IWebProxy _WWWProxy = WebRequest.DefaultWebProxy;
        private IWebProxy _FTPProxy = null;

        /// <summary>
        /// The proxy of the web-service requests.
        /// </summary>
        public IWebProxy WWWProxy
        {
            get { return _WWWProxy; }
        }

        /// <summary>
        /// The proxy of the FTP requests; null (a direct connection) unless FtpProxyEnabled.
        /// </summary>
        public IWebProxy FTPProxy
        {
            get { return _FTPProxy; }
        }

        public void RebuildWWWProxy()
        {
            _WWWProxy = BuildProxy(WwwProxyHost, WwwProxyPort);
        }

        public void RebuildFTPProxy()
        {
            _FTPProxy = FtpProxyEnabled ? BuildProxy(FtpProxyHost, FtpProxyPort) : null;
        }

        private IWebProxy BuildProxy(string host, int port)
        {
            IWebProxy proxy;
            switch (ProxyMode)
            {
                case ProxyModeEnum.NONE:
                    return new WebProxy();
                case ProxyModeEnum.MANUAL:
                    proxy = string.IsNullOrEmpty(host) ? new WebProxy() : new WebProxy(host, port);
                    break;
                default:
                    proxy = WebRequest.GetSystemWebProxy();
                    break;
            }
            switch (ProxyCredentialsMode)
            {
                case ProxyCredentialsModeEnum.NONE:
                    proxy.Credentials = null;
                    break;
                case ProxyCredentialsModeEnum.MANUAL:
                    proxy.Credentials = new NetworkCredential(ProxyUsername, ProxyPassword, ProxyDomain);
                    break;
                default:
                    proxy.Credentials = CredentialCache.DefaultCredentials;
                    break;
            }
            return proxy;
        }
    }
}
