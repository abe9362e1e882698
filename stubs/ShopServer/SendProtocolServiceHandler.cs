// Stand-in for the hotline's protocol service (the maker's support server, which can't be had; see
// ShopServer.cs): its SendProtocolService.asmx, served by the shop server stand-in.
using System;
using System.Data;
using System.Data.SqlClient;
using System.Net;
using System.Xml;
using Quaretix.InShop.DatabaseLayer;

namespace ShopServer
{
    /// <summary>
    /// SendProtocolService.asmx: SendProtocolToHotline keeps the protocol sent, with the sender's
    /// e-mail, subject and note and the exchange settings sent with it (FTP server and login, web
    /// address, exchange login), in the server's table SVR_HotlineProtocol of the shop's database (set
    /// up when the server starts), and answers OK; NoProtocol for an empty protocol and NoEmail
    /// without an e-mail, keeping nothing.
    /// </summary>
    public class SendProtocolServiceHandler : AsmxHandler
    {
        public SendProtocolServiceHandler(ShopServer server) : base(server, "http://tempuri.org/")
        {
            using (DBEngine db = new DBEngine(Server.ConnectionString))
                db.ExecuteNonQuery(CommandType.Text, "CREATE TABLE IF NOT EXISTS SVR_HotlineProtocol (intIDRow serial PRIMARY KEY, strProtocol text,"
                    + " strEmail text, strSubject text, strNote text, strFTPServer text, strLoginName text, strWWWAddress text,"
                    + " strExchangeLoginName text, datSentOn timestamp DEFAULT now())");
        }

        protected override void Answer(HttpListenerContext context, string method, XmlElement call, XmlWriter result)
        {
            if (method != "SendProtocolToHotline")
                throw new InvalidOperationException("SendProtocolService.asmx has no method " + method);
            string protocol = Parameter(call, "protocol"), email = Parameter(call, "email");
            if (string.IsNullOrWhiteSpace(protocol))
            {
                result.WriteString("NoProtocol");
                return;
            }
            if (string.IsNullOrWhiteSpace(email))
            {
                result.WriteString("NoEmail");
                return;
            }
            XmlElement settings = call["settings", call.NamespaceURI];
            using (DBEngine db = new DBEngine(Server.ConnectionString))
                db.ExecuteNonQuery(CommandType.Text, "INSERT INTO SVR_HotlineProtocol (strProtocol, strEmail, strSubject, strNote, strFTPServer, strLoginName,"
                    + " strWWWAddress, strExchangeLoginName) VALUES (@protocol, @email, @subject, @note, @ftpServer, @loginName, @wwwAddress, @exchangeLoginName)",
                    new SqlParameter("@protocol", protocol), new SqlParameter("@email", email),
                    new SqlParameter("@subject", (object)Parameter(call, "subject") ?? DBNull.Value), new SqlParameter("@note", (object)Parameter(call, "note") ?? DBNull.Value),
                    new SqlParameter("@ftpServer", Setting(settings, "FTPServer")), new SqlParameter("@loginName", Setting(settings, "LoginName")),
                    new SqlParameter("@wwwAddress", Setting(settings, "WWWAddress")), new SqlParameter("@exchangeLoginName", Setting(settings, "ExchangeLoginName")));
            result.WriteString("OK");
        }

        /// <summary>
        /// A value of the settings sent; DBNull when it (or the settings) is missing.
        /// </summary>
        private static object Setting(XmlElement settings, string name)
        {
            return (settings == null ? null : (object)Parameter(settings, name)) ?? DBNull.Value;
        }
    }
}
