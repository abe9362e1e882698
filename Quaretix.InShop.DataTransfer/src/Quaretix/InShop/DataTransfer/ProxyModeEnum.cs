namespace Quaretix.InShop.DataTransfer
{
    /// <summary>
    /// Which proxy the web-service and FTP requests take: the system's, none, or the one set in
    /// the connection settings (WwwProxyHost/Port, FtpProxyHost/Port).
    /// </summary>
    public enum ProxyModeEnum
    {
        SYSTEM = 0,
        NONE = 1,
        MANUAL = 2
    }
}
