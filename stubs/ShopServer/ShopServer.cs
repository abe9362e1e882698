// Stand-in for the shop's web server (its ASP.NET web services under /inshop/webservices/, which are
// not in the tree): an HTTP server on 127.0.0.1 that answers the SOAP 1.1 calls the Designer's client
// proxies make, from the shop's database (the PostgreSQL stand-in). One handler per .asmx:
// dashboardservices.asmx (DashBoardServicesHandler), Exchange.asmx (ExchangeHandler),
// MoneyConnectorConvertor.asmx (MoneyConnectorConvertorHandler), catalogue.asmx (CatalogueHandler).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;

namespace ShopServer
{
    /// <summary>
    /// Serves the web services of its handlers by their .asmx name at any path
    /// (…/inshop/webservices/dashboardservices.asmx), each request on a pool thread. The logged-in
    /// sessions (the cookie ASP.NET_SessionId, set by a service's login) are shared by the services.
    /// </summary>
    public class ShopServer
    {
        public const string SessionCookie = "ASP.NET_SessionId";

        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, AsmxHandler> _handlers = new Dictionary<string, AsmxHandler>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, string> _sessions = new Dictionary<string, string>();

        /// <param name="prefix">e.g. "http://127.0.0.1:8080/"</param>
        /// <param name="connectionString">the shop's database (DBEngine's form: Provider=Npgsql;Host=…)</param>
        /// <param name="configPath">the business config's folder (the logins go through the business layer)</param>
        public ShopServer(string prefix, string connectionString, string configPath)
        {
            Prefix = prefix;
            ConnectionString = connectionString;
            ConfigPath = configPath;
            _listener.Prefixes.Add(prefix);
            _handlers["dashboardservices.asmx"] = new DashBoardServicesHandler(this);
            _handlers["Exchange.asmx"] = new ExchangeHandler(this);
            _handlers["MoneyConnectorConvertor.asmx"] = new MoneyConnectorConvertorHandler(this);
            _handlers["catalogue.asmx"] = new CatalogueHandler(this);
            _handlers["SendProtocolService.asmx"] = new SendProtocolServiceHandler(this);
        }

        public string Prefix { get; private set; }

        public string ConnectionString { get; private set; }

        public string ConfigPath { get; private set; }

        /// <summary>
        /// The shop's FTP account, its folder the web's root (ftp://user:password@host:port/folder):
        /// where the exchange's files come and go.
        /// </summary>
        public string FtpAddress { get; set; }

        /// <summary>
        /// The handler of a service (by its .asmx name).
        /// </summary>
        public AsmxHandler Handler(string service)
        {
            return _handlers[service];
        }

        public void Start()
        {
            _listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Starts a session of the user and gives its id.
        /// </summary>
        public string OpenSession(string userName)
        {
            string id = Guid.NewGuid().ToString("N");
            lock (_sessions) _sessions[id] = userName;
            return id;
        }

        /// <summary>
        /// Whether the request's session cookie names an open session.
        /// </summary>
        public bool IsLoggedIn(HttpListenerRequest request)
        {
            Cookie cookie = request.Cookies[SessionCookie];
            lock (_sessions) return cookie != null && _sessions.ContainsKey(cookie.Value);
        }

        private void Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context = _listener.GetContext();
                ThreadPool.QueueUserWorkItem(delegate { Serve(context); });
            }
        }

        private void Serve(HttpListenerContext context)
        {
            try
            {
                AsmxHandler handler;
                if (_handlers.TryGetValue(Path.GetFileName(context.Request.Url.AbsolutePath), out handler) && context.Request.HttpMethod == "POST")
                    handler.Handle(context);
                else
                    context.Response.StatusCode = 404;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
            }
            finally
            {
                context.Response.Close();
            }
        }
    }
}
