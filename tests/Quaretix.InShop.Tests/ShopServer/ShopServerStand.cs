using System;
using System.Configuration;
using System.Reflection;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.DataExchange;
using Quaretix.InShop.Misc.Configuration;
using Quaretix.InShop.Tests.Database;
using Quaretix.InShop.Tests.DataExchange;

namespace Quaretix.InShop.Tests.ShopServer
{
    /// <summary>
    /// The shop's server stand-in (stubs/ShopServer), started once in the test host on a free port of
    /// 127.0.0.1. Its database is the schema "shop" of the stand-in database (the installer's script
    /// and its first-login data, loaded again when the script changes), its FTP account the shop's
    /// (ExchangeStand.Ftp, folder inshop).
    /// </summary>
    public static class ShopServerStand
    {
        static readonly Lazy<global::ShopServer.ShopServer> Started = new Lazy<global::ShopServer.ShopServer>(Start);

        public static global::ShopServer.ShopServer Server
        {
            get { return Started.Value; }
        }

        public static global::ShopServer.AsmxHandler Handler(string service)
        {
            return Server.Handler(service);
        }

        /// <summary>
        /// The shop's database: the schema shop.
        /// </summary>
        public static string ConnectionString
        {
            get { return StandIn.ConnectionString + ";Search Path=shop,sys,pg_catalog"; }
        }

        /// <summary>
        /// Points the exchange's config at the server: its address and the shop's account (the
        /// first login's, or the password given).
        /// </summary>
        public static void Connect(ExchangeStand stand, string password = null)
        {
            ConfigManager config = new ConfigManager();
            config.LoadConfig(stand.ConfigFile);
            config.WriteValue("Shop.Connection.1", "WWWAddress", Server.Prefix.TrimEnd('/'));
            config.WriteValue("Shop.Connection.1", "ServerUser", StandIn.Settings["UserName"]);
            config.WriteValue("Shop.Connection.1", "ServerPassword", password ?? StandIn.Settings["Password"]);
            config.SaveConfig(stand.ConfigFile);
        }

        /// <summary>
        /// Runs the job to its end as ExchangeStand.Run does, each action's start acknowledged as the
        /// exchange's window does (else each waits two seconds for it).
        /// </summary>
        public static ResultData Run(MainExchanger exchanger, Action<MainExchanger> job)
        {
            exchanger.OnInitAction += args => args.InitFinishedSignal.Set();
            return ExchangeStand.Run(exchanger, job);
        }

        static readonly Lazy<bool> ShopLoaded = new Lazy<bool>(LoadShop);

        /// <summary>
        /// An engine on the shop's database, its schema loaded.
        /// </summary>
        public static DBEngine OpenShop()
        {
            bool loaded = ShopLoaded.Value;
            return new DBEngine(ConnectionString);
        }

        static global::ShopServer.ShopServer Start()
        {
            KeepApplicationConfiguration();
            bool loaded = ShopLoaded.Value;
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            global::ShopServer.ShopServer server = new global::ShopServer.ShopServer("http://127.0.0.1:" + port + "/", ConnectionString, StandIn.Settings["BusinessConfig"]);
            server.FtpAddress = ExchangeStand.Ftp.ToString().TrimEnd('/') + "/inshop";
            server.Start();
            return server;
        }

        /// <summary>
        /// Mono's System.Web, which the SOAP client proxies use, puts its web configuration system in
        /// the place of the process's own when it first reads its configuration
        /// (WebConfigurationManager.Init); through that one the test host's sections
        /// (dataExchange/dataCheckAction) read as missing from then on. The web configuration is set
        /// up here once, and the process gets its own configuration system back.
        /// </summary>
        public static void KeepApplicationConfiguration()
        {
            FieldInfo system = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic);
            Type client = typeof(ConfigurationManager).Assembly.GetType("System.Configuration.ClientConfigurationSystem");
            Type web = Type.GetType("System.Web.Configuration.WebConfigurationManager, System.Web, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a");
            if (system == null || client == null || web == null)
                return;
            web.GetMethod("Init", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).Invoke(null, null);
            system.SetValue(null, Activator.CreateInstance(client, true));
        }

        static bool LoadShop()
        {
            string script = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Database", "install", "objectsdb.sql"));
            string hash;
            using (SHA1 sha = SHA1.Create())
                hash = BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(script)));
            using (DBEngine db = StandIn.Open())
            {
                if (hash.Equals(db.ExecuteScalar(CommandType.Text, "SELECT obj_description(oid, 'pg_namespace') FROM pg_namespace WHERE nspname = 'shop'")))
                    return true;
                db.ExecuteNonQuery(CommandType.Text, "DROP SCHEMA IF EXISTS shop CASCADE; CREATE SCHEMA shop");
            }
            using (DBEngine db = new DBEngine(ConnectionString))
            {
                foreach (string batch in Regex.Split(script, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
                {
                    if (batch.Trim() != string.Empty)
                        db.ExecuteNonQuery(CommandType.Text, batch);
                }
                db.ExecuteNonQuery(CommandType.StoredProcedure, "spInsertBasicAppData");
                db.ExecuteNonQuery(CommandType.Text, "COMMENT ON SCHEMA shop IS '" + hash + "'");
            }
            return true;
        }
    }
}
