// Stand-in for the shop's web server (see ShopServer.cs): its Exchange.asmx, the server side of the
// data exchange (DataTransfer.testinshop20.ExchangeLogin is the client).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Xml;
using DataTransfer.testinshop20;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.DataExchange;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Misc.Logging;

namespace ShopServer
{
    /// <summary>
    /// Exchange.asmx. A login (Login, SimpleLogin, TestWebService) checks the shop's account through
    /// the business layer and opens a session; the unpacking calls (UnPackingDataEx, UnPackFile) log
    /// in with the account they carry; the other calls need a session (else the answer carries
    /// EUserNotLogin, and the client logs in again). What the client uploads by FTP is unpacked and
    /// imported into the shop's database by the exchange's own import (InitImport, UnPackingData,
    /// ImportDataAsynchronously, GetAsyncActionState, GetImportStatus, FinishExchange); what it
    /// downloads is exported from there by the exchange's own export (GetLastExport, ExportData,
    /// GetExportState), packed and put on the FTP (PackingData, PackingAddingFiles, PackFolder,
    /// FinishExportFromServer). ClearCacheEx2 clears the shop's cache; the shop's other
    /// regenerations (levels, price ordering, friendly URLs, templates) have nothing to work on here:
    /// the stand-in serves no pages. Mails are not sent (no mail server): the mailing requests are
    /// kept (Mailings). The parcel calls work on the shop's parcels (ExchangeHandler.Parcels.cs).
    /// </summary>
    public partial class ExchangeHandler : AsmxHandler
    {
        /// <summary>
        /// The accounts of the open sessions (user, password), by session id.
        /// </summary>
        private readonly Dictionary<string, string[]> _sessions = new Dictionary<string, string[]>();
        private readonly Dictionary<string, ServerExchange> _exchanges = new Dictionary<string, ServerExchange>();
        private readonly Dictionary<string, ServerImport> _imports = new Dictionary<string, ServerImport>();
        private readonly CacheManager _cache = new CacheManager("ShopServer", null);
        private ShopFtp _ftp;

        public ExchangeHandler(ShopServer server) : base(server, "http://tempuri.org/")
        {
            Mailings = new List<string>();
        }

        /// <summary>
        /// The mailings asked for (when, what), in order.
        /// </summary>
        public List<string> Mailings { get; private set; }

        private ShopFtp Ftp
        {
            get { return _ftp ?? (_ftp = new ShopFtp(Server.FtpAddress)); }
        }

        protected override void Answer(HttpListenerContext context, string method, XmlElement call, XmlWriter result)
        {
            switch (method)
            {
                case "Login":
                case "SimpleLogin":
                case "TestWebService":
                    SoapValues.Write(result, Login(context, method, call), ServiceNamespace);
                    return;
                case "ImportDataAsynchronously":
                    ServerImport import = Exchange(Account(context) ?? throw new EUserNotLogin(), Parameter(call, "ExchangerID")).StartImport(SoapValues.Node(call, "config"), Parameter(call, "DataFile"));
                    lock (_imports)
                        _imports[import.ID] = import;
                    result.WriteString(import.ID);
                    return;
                case "GetAsyncActionState":
                    SoapValues.Write(result, Import(Parameter(call, "asyncActionId")).State(int.Parse(Parameter(call, "maxWaitTime"))), ServiceNamespace);
                    return;
                case "GetExportState":
                    Exchange(Account(context) ?? throw new EUserNotLogin(), Parameter(call, "ExchangeID")).ExportState().WriteTo(result);
                    return;
            }
            RequestResult answer;
            // the unpacking calls carry the account; InitImport may come before the login (the
            // catalogue's upload); the others need a session
            string[] account = method == "UnPackingDataEx" || method == "UnPackFile" ? new[] { Parameter(call, "UserID"), Parameter(call, "Password") } : Account(context);
            if (account == null && method != "InitImport")
                answer = Failure(new EUserNotLogin());
            else
            {
                try
                {
                    answer = Call(method, call, account);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex);
                    answer = Failure(ex);
                }
            }
            SoapValues.Write(result, answer, ServiceNamespace);
        }

        private RequestResult Call(string method, XmlElement call, string[] account)
        {
            string exchangeID = Parameter(call, "ExchangeID") ?? Parameter(call, "ExchangerID");
            switch (method)
            {
                case "SetExchangeEncryptionKey":
                    Exchange(account, exchangeID).EncryptionKey = Convert.FromBase64String(Parameter(call, "key"));
                    break;
                case "GetLastExport":
                    using (DBEngine db = new DBEngine(Server.ConnectionString))
                        return new LastDownloadRequest { Result = true, LastDownload = BusinessCore.readSVRGarbageDate(db, LastExportKey(Parameter(call, "ExchangeType")), DateTime.MinValue) };
                case "InitImport":
                    Exchange(account, exchangeID);
                    break;
                case "UnPackingData":
                    Exchange(account, exchangeID).UnpackUpload();
                    break;
                case "GetImportStatus":
                    return new ImportStateResult { Result = true, Data = Exchange(account, exchangeID).ImportStatus() };
                case "FinishExchange":
                    FinishUpload(account, exchangeID);
                    break;
                case "ExportData":
                    Exchange(account, exchangeID).Export(int.Parse(Parameter(call, "Mode")), SoapValues.Node(call, "Config"),
                        XmlConvert.ToDateTime(Parameter(call, "DateFrom"), XmlDateTimeSerializationMode.RoundtripKind), XmlConvert.ToBoolean(Parameter(call, "WithPictures")), null);
                    break;
                case "ExportSelectedData":
                    Exchange(account, exchangeID).Export((int)Quaretix.InShop.DataTransfer.EnumExchangeMode.SELECTED, SoapValues.Node(call, "Config"),
                        DateTime.MinValue, XmlConvert.ToBoolean(Parameter(call, "WithPictures")), SoapValues.Strings(call, "uids"));
                    break;
                case "PackingData":
                    Exchange(account, exchangeID).PackExport();
                    break;
                case "PackingAddingFiles":
                    Exchange(account, exchangeID).PackFiles();
                    break;
                case "PackFolder":
                    Exchange(account, exchangeID).PackWebFolder(Parameter(call, "Folder"));
                    break;
                case "UnPackingDataEx":
                case "UnPackFile":
                    ServerExchange exchange = Exchange(account, exchangeID);
                    // the call's account logs in
                    BusinessCore core = NewCore(account);
                    if (!exchange.UseCore(core))
                        core.DBEngineMod.DisposeConnection();
                    if (method == "UnPackFile")
                        // the zip named in the exchange's in folder
                        exchange.UnpackIntoWeb(exchange.RemoteInDir + "\\" + Parameter(call, "Source"), Parameter(call, "Dest"), true);
                    else
                        exchange.UnpackIntoWeb(Parameter(call, "Source"), Parameter(call, "Dest"), false);
                    break;
                case "FinishExportFromServer":
                    FinishDownload(exchangeID, int.Parse(Parameter(call, "State")));
                    break;
                case "ClearCacheEx2":
                    _cache.Clear();
                    break;
                case "GenerateInLevels":
                case "GenerateOrderingQByPrice":
                case "GenerateFriendlyUrl":
                case "PrecompileTemplatesEx":
                    return new RequestResult { Result = true, Message = "The stand-in serves no pages: nothing to regenerate." };
                case "SendInfoMail":
                case "CompleteInfoMailSending":
                    AddMailing(method);
                    break;
                case "SendPersonalizeInfoMail":
                    AddMailing(method + " " + string.Join(",", SoapValues.Strings(call, "AccountGroups")));
                    break;
                case "TestSendInfoMail":
                    AddMailing(method + " " + Parameter(call, "recipients"));
                    break;
                case "SendMailAboutOrderStateChangesEx":
                    AddMailing(method + " " + call["ActionParameters", call.NamespaceURI].InnerText);
                    break;
                case "PARCEL_PrepareOrderForParcelService":
                case "PARCEL_CancelParcelsForOrder":
                case "PARCEL_CancelParcelsForOrder2":
                case "PARCEL_CancelParcel":
                case "PARCEL_EditParcel":
                case "PARCEL_OrderParcelSet":
                    return Parcel(method, call);
                default:
                    throw new InvalidOperationException("Exchange.asmx has no method " + method);
            }
            return new RequestResult { Result = true };
        }

        /// <summary>
        /// Logs the account in (in the nest "Server"): on success a session, and for Login the
        /// exchange (its direction, type) with its folders on the FTP.
        /// </summary>
        private RequestResult Login(HttpListenerContext context, string method, XmlElement call)
        {
            string[] account = { Parameter(call, method == "TestWebService" ? "UserName" : "UserID"), Parameter(call, "Password") };
            try
            {
                BusinessCore core = NewCore(account);
                ServerExchange exchange = method == "Login" ? Exchange(account, Parameter(call, "ExchangeID")) : null;
                if (exchange == null || !exchange.UseCore(core))
                    core.DBEngineMod.DisposeConnection();
                if (exchange != null)
                {
                    exchange.Mode = int.Parse(Parameter(call, "ExchangeMode"));
                    exchange.Direct = int.Parse(Parameter(call, "ExchangeDirect"));
                    exchange.ExchangeType = Parameter(call, "ExchangeType");
                    exchange.MakeFolders();
                }
            }
            catch (Exception ex)
            {
                return Failure(ex);
            }
            string session = Server.OpenSession(account[0]);
            lock (_sessions)
                _sessions[session] = account;
            context.Response.Cookies.Add(new Cookie(ShopServer.SessionCookie, session, "/"));
            return new RequestResult { Result = true, ClientIP = context.Request.RemoteEndPoint.Address.ToString() };
        }

        /// <summary>
        /// A business core of the shop logged in as the account, in the nest "Server".
        /// </summary>
        private BusinessCore NewCore(string[] account)
        {
            LogObject log = new LogObject(true, Path.Combine(Path.GetTempPath(), "ShopServer-logs"));
            BusinessCore core = new BusinessCore(new DBEngine(Server.ConnectionString), log, _cache, new Hashtable { { "ConfigPath", Server.ConfigPath } });
            core.ForExchange = true;
            try
            {
                core.Login(account[0], account[1]).UserNest = core.GetNest("Server");
            }
            catch
            {
                core.DBEngineMod.DisposeConnection();
                throw;
            }
            return core;
        }

        /// <summary>
        /// The account of the request's session; null without one.
        /// </summary>
        private string[] Account(HttpListenerContext context)
        {
            Cookie cookie = context.Request.Cookies[ShopServer.SessionCookie];
            string[] account = null;
            lock (_sessions)
            {
                if (cookie != null)
                    _sessions.TryGetValue(cookie.Value, out account);
            }
            return account;
        }

        /// <summary>
        /// The exchange of that id; one not begun yet (by Login, or by a call that comes first: a
        /// page download after a simple login, files unpacked before the data's upload, InitImport
        /// before the login) begins, its core logged in as the account when it needs one (without
        /// one: EUserNotLogin).
        /// </summary>
        private ServerExchange Exchange(string[] account, string id)
        {
            lock (_exchanges)
            {
                ServerExchange exchange;
                if (!_exchanges.TryGetValue(id, out exchange))
                    _exchanges[id] = exchange = new ServerExchange(id, () => NewCore(account ?? throw new EUserNotLogin()), Ftp);
                return exchange;
            }
        }

        private ServerImport Import(string id)
        {
            lock (_imports)
            {
                ServerImport import;
                if (!_imports.TryGetValue(id, out import))
                    throw new ArgumentException("No asynchronous action " + id);
                return import;
            }
        }

        /// <summary>
        /// Ends an upload; an exchange that only uploads ends with it.
        /// </summary>
        private void FinishUpload(string[] account, string id)
        {
            ServerExchange exchange = Exchange(account, id);
            exchange.FinishUpload();
            if (exchange.Direct == (int)EnumExchangeDirect.Upload)
                End(exchange);
        }

        /// <summary>
        /// Ends a download and its exchange: after a successful one its start is the export type's
        /// last export (the date a later exchange of changes starts from).
        /// </summary>
        private void FinishDownload(string id, int state)
        {
            ServerExchange exchange;
            lock (_exchanges)
            {
                if (!_exchanges.TryGetValue(id, out exchange))
                    return;
            }
            if (state == (int)EnumExchangeStatus.SUCCESS)
                exchange.Core.writeSVRGarbage(LastExportKey(exchange.ExchangeType), exchange.Started);
            exchange.FinishDownload();
            End(exchange);
        }

        private void End(ServerExchange exchange)
        {
            lock (_exchanges)
                _exchanges.Remove(exchange.ID);
            exchange.Close();
        }

        private static string LastExportKey(string exchangeType)
        {
            return "LASTEXPORT_" + (exchangeType ?? string.Empty).ToUpper();
        }

        private void AddMailing(string mailing)
        {
            lock (Mailings)
                Mailings.Add(DateTime.Now.ToString("s") + " " + mailing);
            Console.WriteLine("Mailing: " + mailing);
        }

        private static RequestResult Failure(Exception ex)
        {
            return new RequestResult { Result = false, Error = ex.GetType().FullName + ": " + ex.Message };
        }
    }
}
