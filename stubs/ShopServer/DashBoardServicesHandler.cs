// Stand-in for the shop's web server (see ShopServer.cs): its dashboardservices.asmx.
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Xml;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.Misc.Logging;

namespace ShopServer
{
    /// <summary>
    /// dashboardservices.asmx: SimpleLogin (the shop's account through the business layer's login;
    /// opens a session), and for a logged-in session GetOrderDashBoardState (the orders of the
    /// table "Order": by creation day, the unexecuted ones, those created since the last download of
    /// orders (SVR_Garbage "LastOrdersDownloadDate"), those whose cancel is requested; sums of the
    /// merchant's prices) and GetEETStatus (DEACTIVATED without an active EET-CZ provider; the
    /// stand-in does not classify an active provider's queue: UNKNOWN); the EET calls in
    /// DashBoardServicesHandler.EET.cs.
    /// </summary>
    public partial class DashBoardServicesHandler : AsmxHandler
    {
        /// <summary>
        /// The states of an order not executed yet (neither executed, delivered or returned, nor
        /// cancelled or unexecutable).
        /// </summary>
        private static readonly EnumOrderState[] UnexecutedStates = { EnumOrderState.ISSUED, EnumOrderState.ACCEPTED,
            EnumOrderState.PROCESSING, EnumOrderState.PARTIALLY_EXECUTED, EnumOrderState.WAITFORCUSTOMERREACT };

        public DashBoardServicesHandler(ShopServer server) : base(server, "http://tempuri.org/") { }

        protected override void Answer(HttpListenerContext context, string method, XmlElement call, XmlWriter result)
        {
            if (method == "SimpleLogin")
            {
                SimpleLogin(context, Parameter(call, "userName"), Parameter(call, "password"), result);
                return;
            }
            if (AnswerEET(context, method, call, result))
                return;
            if (method != "GetOrderDashBoardState" && method != "GetEETStatus")
                throw new InvalidOperationException("dashboardservices.asmx has no method " + method);
            bool loggedIn = Server.IsLoggedIn(context.Request);
            WriteValue(result, "Result", loggedIn);
            if (!loggedIn)
            {
                WriteValue(result, "Error", "Not logged in");
                return;
            }
            using (DBEngine db = new DBEngine(Server.ConnectionString))
            {
                if (method == "GetOrderDashBoardState")
                    GetOrderDashBoardState(db, result);
                else
                    GetEETStatus(db, result);
            }
        }

        private void SimpleLogin(HttpListenerContext context, string userName, string password, XmlWriter result)
        {
            string error = null;
            using (DBEngine db = new DBEngine(Server.ConnectionString))
            {
                try
                {
                    LogObject log = new LogObject(true, Path.Combine(Path.GetTempPath(), "ShopServer-logs"));
                    BusinessCore core = new BusinessCore(db, log, new CacheManager("ShopServer", null), new Hashtable { { "ConfigPath", Server.ConfigPath } });
                    core.Login(userName, password);
                }
                catch (Exception ex)
                {
                    error = ex.Message;
                }
            }
            WriteValue(result, "Result", error == null);
            if (error != null)
                WriteValue(result, "Error", error);
            else
                context.Response.Cookies.Add(new Cookie(ShopServer.SessionCookie, Server.OpenSession(userName), "/"));
        }

        private void GetOrderDashBoardState(DBEngine db, XmlWriter result)
        {
            DateTime today = DateTime.Today;
            DateTime lastDownload = BusinessCore.readSVRGarbageDate(db, "LastOrdersDownloadDate", DateTime.MinValue);
            object lastOrder = db.ExecuteScalar(CommandType.Text, "SELECT max(datCreatedOn) FROM \"Order\"");
            string unexecuted = "intOrderState IN (" + string.Join(", ", Array.ConvertAll(UnexecutedStates, s => ((int)s).ToString())) + ")";

            WriteValue(result, "LastOrdersDownload", lastDownload);
            WriteValue(result, "LastOrderCreatedOn", lastOrder == null || lastOrder == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(lastOrder));
            WriteOrders(db, result, "NewOrders", "datCreatedOn > @from", lastDownload, null);
            WriteOrders(db, result, "NewCancelRequestOrders", "bitCancelRequested AND intOrderState <> " + (int)EnumOrderState.CANCELLED, null, null);
            WriteOrders(db, result, "ToDayOrders", "datCreatedOn >= @from", today, null);
            WriteOrders(db, result, "YesterdayOrders", "datCreatedOn >= @from AND datCreatedOn < @to", today.AddDays(-1), today);
            WriteOrders(db, result, "Last7DaysOrders", "datCreatedOn >= @from", today.AddDays(-7), null);
            WriteOrders(db, result, "ToDayUnexecutedOrders", "datCreatedOn >= @from AND " + unexecuted, today, null);
            WriteOrders(db, result, "YesterdayUnexecutedOrders", "datCreatedOn >= @from AND datCreatedOn < @to AND " + unexecuted, today.AddDays(-1), today);
            WriteOrders(db, result, "Last3MonthsUnexecutedOrders", "datCreatedOn >= @from AND " + unexecuted, today.AddMonths(-3), null);
        }

        /// <summary>
        /// The number of the orders the condition selects and their sums without and with VAT.
        /// </summary>
        private void WriteOrders(DBEngine db, XmlWriter result, string name, string condition, DateTime? from, DateTime? to)
        {
            string sql = "SELECT count(*), coalesce(sum(numMerchantPrice), 0), coalesce(sum(numMerchantPriceWithVAT), 0) FROM \"Order\" WHERE " + condition;
            using (DbDataReader reader = db.ExecuteReader(CommandType.Text, sql,
                new SqlParameter("@from", from.HasValue ? from.Value : DBNull.Value), new SqlParameter("@to", to.HasValue ? to.Value : DBNull.Value)))
            {
                reader.Read();
                result.WriteStartElement(name, ServiceNamespace);
                WriteValue(result, "Count", Convert.ToInt32(reader.GetValue(0)));
                WriteValue(result, "Price", Convert.ToDouble(reader.GetValue(1)));
                WriteValue(result, "PriceWitVat", Convert.ToDouble(reader.GetValue(2)));
                result.WriteEndElement();
            }
        }

        private void GetEETStatus(DBEngine db, XmlWriter result)
        {
            object active = db.ExecuteScalar(CommandType.Text, "SELECT bitActive FROM EetProvider WHERE strCode = @strCode", new SqlParameter("@strCode", "EET-CZ"));
            bool isActive = active != null && active != DBNull.Value && Convert.ToBoolean(active);
            WriteValue(result, "Status", isActive ? "UNKNOWN" : "DEACTIVATED");
        }
    }
}
