using System.Net;

namespace Quaretix.InShop.Misc
{
    /// <summary>
    /// Sets up the process's secure communication once: the web-service and FTPS connections may
    /// use TLS 1.2 and 1.1 besides the protocols the runtime enables by default.
    /// </summary>
    public static class SecureCommunicationManager
    {
        private static bool _initialized;

        public static void Init()
        {
            if (_initialized) return;
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12 | SecurityProtocolType.Tls11;
            _initialized = true;
        }
    }
}
