// Stand-in for the shop's web server (see ShopServer.cs): its MoneyConnectorConvertor.asmx
// (DataTransfer.DataConnectorConvertors.MoneyConnectorConvertor is the client).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Xml;
using DataTransfer.DataConnectorConvertors;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.Misc.Logging;

namespace ShopServer
{
    /// <summary>
    /// MoneyConnectorConvertor.asmx: Login (the shop's account through the business layer; opens a
    /// session), LogOut, and for a logged-in session GetServerMoneySvrGarbage (the Money stamps the
    /// shop keeps: its SVR_Garbage keys MONEYCONNECTORCONVERTOR_…).
    /// </summary>
    public class MoneyConnectorConvertorHandler : AsmxHandler
    {
        private const string StampPrefix = "MONEYCONNECTORCONVERTOR_";

        private readonly HashSet<string> _sessions = new HashSet<string>();

        public MoneyConnectorConvertorHandler(ShopServer server) : base(server, "http://tempuri.org/") { }

        protected override void Answer(HttpListenerContext context, string method, XmlElement call, XmlWriter result)
        {
            Cookie cookie = context.Request.Cookies[ShopServer.SessionCookie];
            switch (method)
            {
                case "Login":
                    SoapValues.Write(result, Login(context, Parameter(call, "userName"), Parameter(call, "password")), ServiceNamespace);
                    return;
                case "LogOut":
                    lock (_sessions)
                        if (cookie != null) _sessions.Remove(cookie.Value);
                    return;
                case "GetServerMoneySvrGarbage":
                    lock (_sessions)
                        if (cookie == null || !_sessions.Contains(cookie.Value))
                            throw new Quaretix.InShop.Misc.Exceptions.EUserNotLogin();
                    using (DBEngine db = new DBEngine(Server.ConnectionString))
                    using (DbDataReader reader = db.ExecuteReader(CommandType.Text, "SELECT strKey FROM SVR_Garbage WHERE strKey LIKE @prefix",
                        new SqlParameter("@prefix", StampPrefix + "%")))
                    {
                        while (reader.Read())
                            result.WriteElementString("string", ServiceNamespace, reader.GetString(0));
                    }
                    return;
            }
            throw new InvalidOperationException("MoneyConnectorConvertor.asmx has no method " + method);
        }

        private RequestResult Login(HttpListenerContext context, string userName, string password)
        {
            using (DBEngine db = new DBEngine(Server.ConnectionString))
            {
                try
                {
                    LogObject log = new LogObject(true, Path.Combine(Path.GetTempPath(), "ShopServer-logs"));
                    new BusinessCore(db, log, new CacheManager("ShopServer", null), new Hashtable { { "ConfigPath", Server.ConfigPath } }).Login(userName, password);
                }
                catch (Exception ex)
                {
                    return new RequestResult { Result = false, Error = ex.Message };
                }
            }
            string session = Server.OpenSession(userName);
            lock (_sessions)
                _sessions.Add(session);
            context.Response.Cookies.Add(new Cookie(ShopServer.SessionCookie, session, "/"));
            return new RequestResult { Result = true };
        }
    }
}
