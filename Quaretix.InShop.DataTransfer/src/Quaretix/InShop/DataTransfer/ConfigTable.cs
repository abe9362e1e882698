namespace Quaretix.InShop.DataTransfer
{
    /// <summary>
    /// The connection settings of one exchange: the shop's web address and nest, the FTP account,
    /// the local data folder, the proxy and the zip volume size. MainExchanger.ReadConfig fills it
    /// from the config sections Shop.Exchange.Config and Shop.Connection.&lt;storeroom&gt;.
    /// </summary>
    public class ConfigTable
    {
        public string DataDir = string.Empty;
        public string NestID = string.Empty;
        public string WWWAddress = string.Empty;
        public bool HTTPSIsEnabled = false;
        public bool FtpEnabled = false;
        public string FtpAddress = string.Empty;
        public string FtpUID = string.Empty;
        public string FtpPassword = string.Empty;
        public bool FTPSIsEnabled = false;
        public bool PassiveMode = true;
        public bool UseClientIDForImportTables = false;
        /// <summary>
        /// The largest zip volume in bytes; 0 packs everything into one volume.
        /// </summary>
        public long ZipMaxSize = 0;
        public ProxySettings ProxySettings = new ProxySettings();

        /// <summary>
        /// The address of the shop's web service with the given file name, e.g. "Exchange.asmx".
        /// </summary>
        public string getWebServiceUrl(string serviceName)
        {
            return WWWAddress.TrimEnd('/') + "/" + serviceName;
        }
    }
}
