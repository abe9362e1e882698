/*
 * Gives the data-transfer client one entry point to the shop's Exchange.asmx SOAP service. Most
 * methods create the ExchangeLogin proxy on first use through InitSoapObject and forward one
 * blocking call to it. Imports start as server-side async actions, which are then polled through a
 * retrying state query until the server reports them finished; each poll's progress XML is raised
 * through OnRequestProcessing. Exports run as asynchronous proxy calls whose completion handlers
 * fill ExportDataResult, while the calling thread sleeps, pumps Windows Forms messages and
 * periodically asks a second proxy for the export state. The proxy, its cookie container and the
 * export result field are shared instance state, so ProxySettings must be assigned before the
 * first call.
 */
namespace Quaretix.InShop.DataTransfer
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Threading;
    using System.Web.Services.Protocols;
    using System.Windows.Forms;
    using System.Xml;
    using global::DataTransfer.testinshop20;
    using Quaretix.InShop.DataExchange;
    using Quaretix.InShop.Misc.General;

    public class WWWClient
    {
        /// <summary>
        /// Supplies the config table that gives the service URL and the WWW address; it is read
        /// when the proxy is created.
        /// </summary>
        private UserData _UserData;

        /// <summary>
        /// Its WWWProxy is copied onto the proxy in InitSoapObject, so this must be set before any
        /// service call, or that dereference fails.
        /// </summary>
        private ProxySettings _ProxySettings;

        /// <summary>
        /// Cleared at the start of ImportRequest and filled only by ImportDataCompleted; the import
        /// result itself comes from polling, not from this field.
        /// </summary>
        private RequestResult ImportDataResult;

        /// <summary>
        /// Null means an export is still pending. The wait loops in ExportData and
        /// ExportSelectedData spin until a completion handler or the finished-state check assigns
        /// it, and the first assignment wins because both handlers return early once it is set.
        /// </summary>
        private RequestResult ExportDataResult;

        /// <summary>
        /// Set by GetExportStateCompletedEventHandler; the export wait loops poll the export state
        /// only while this is false.
        /// </summary>
        private bool _IsExportStateRunning = false;

        /// <summary>
        /// The single proxy that every wrapper reuses; it is created once by InitSoapObject, so its
        /// cookies, URL, proxy and timeout persist across calls.
        /// </summary>
        private ExchangeLogin exchRequest = null;

        /// <summary>
        /// Kept here so a value set before the proxy exists is still applied when InitSoapObject
        /// creates it.
        /// </summary>
        private bool _KeepAliveEnabled = true;

        private bool isCompleted = false;

        /// <summary>
        /// Only stores the user data; no network object is created until the first service call.
        /// </summary>
        public WWWClient(UserData userData)
        {
            this._UserData = userData;
        }

        /// <summary>
        /// Reads and writes the address in the shared config table; an already-created proxy keeps
        /// the URL it got when InitSoapObject first ran.
        /// </summary>
        public string WWWAdress
        {
            get
            {
                return this._UserData.ConfigTable.WWWAddress;
            }
            set
            {
                this._UserData.ConfigTable.WWWAddress = value;
            }
        }

        public ProxySettings ProxySettings
        {
            get
            {
                return _ProxySettings;
            }

            set
            {
                _ProxySettings = value;
            }
        }

        /// <summary>
        /// Each wrapper below first makes sure the proxy exists, then makes one synchronous SOAP
        /// call that blocks the caller up to the proxy timeout; exceptions from the call reach the
        /// caller unchanged.
        /// </summary>
        internal LastDownloadRequest GetLastExport(string ExchangeType)
        {
            this.InitSoapObject();
            return this.exchRequest.GetLastExport(ExchangeType);
        }

        /// <summary>
        /// The login goes through the shared proxy, whose cookie container keeps any session
        /// cookies the server sets, so later calls on this instance can reuse them.
        /// </summary>
        internal RequestResult ShopLogin(string UserID, string Password, string NestID, int ExchangeMode, int ExchangeDirect, string ExchangeType, string ExchangeID, string ClientComputerName, string ClientUserName, string ManagerVersion, short MasterMode, string MasterParams, string OtherParams)
        {
            this.InitSoapObject();
            return this.exchRequest.Login(UserID, Password, NestID, ExchangeMode, ExchangeDirect, ExchangeType, ExchangeID, ClientComputerName, ClientUserName, ManagerVersion, MasterMode, MasterParams, OtherParams);
        }

        /// <summary>
        /// Nastaví klíč, kterým se budou šifrovat vyměňované soubory
        /// </summary>
        /// <param name="ExchangeID">Výměna, pro kterou se má šifrovat</param>
        /// <param name="key">Klíč pro šifrování</param>
        internal RequestResult SetExchangeEncryptionKey(string ExchangeID, string key)
        {
            InitSoapObject();
            return this.exchRequest.SetExchangeEncryptionKey(ExchangeID, key);
        }

        internal ImportStateResult GetImportStatus(string ExchangeID)
        {
            this.InitSoapObject();
            return this.exchRequest.GetImportStatus(ExchangeID);
        }

        /// <summary>
        /// Vrátí informace o AsyncAction na serveru. 
        /// </summary>
        /// <param name="asyncActionId">The async action id.</param>
        internal AsyncActionState GetAsyncActionState(string asyncActionId)
        {
            // This overload calls the proxy directly with a wait value of 50 and has no retry,
            // unlike the private overload used by the import polling.
            this.InitSoapObject();
            return this.exchRequest.GetAsyncActionState(asyncActionId,50);
        }

        internal RequestResult FinishUpload(string ExchangeID, int State)
        {
            this.InitSoapObject();
            return this.exchRequest.FinishExchange(ExchangeID, State);
        }

        /// <summary>
        /// Forwards one progress snapshot to listeners; without subscribers it does nothing.
        /// </summary>
        private void UpdateProgress(XmlNode Node, Guid subactionId)
        {
            if (this.OnRequestProcessing != null)
            {
                this.OnRequestProcessing(Node, subactionId);
            }
        }

        /// <summary>
        /// Retries only failures that have a WebException somewhere in their inner-exception chain;
        /// other exceptions propagate at once.
        /// </summary>
        private AsyncActionState GetAsyncActionState(string asyncActionId, int maxWaitTime)
        {
            bool hotovo = false;

            // Sleep times are in milliseconds. The first retry waits 5 s and later ones 10 s:
            // failure 1 sleeps 5 s, failures 2 to 10 sleep 10 s each, and failure 11 throws, so
            // the caller waits about 95 s in total before giving up.
            int delayBetweenRetry = 5000; // Po prvním opakování se už nebudí hodnota
            int counter = 0;
            AsyncActionState result = null;
            do
            {
                try
                {
                    result = exchRequest.GetAsyncActionState(asyncActionId, maxWaitTime);
                    hotovo = true;
                }
                catch (Exception e)
                {
                    if (!IsWebException(e))
                        throw e;

                    hotovo = false;
                    counter++;

                    // The counter is never reset inside one call, so the limit counts all
                    // transient failures of this call, not consecutive ones.
                    if (counter > 10)
                        throw new Exception("Can't get status of async import/export - GetAsyncActionStatus failed " + counter + " times.", e);
                    System.Threading.Thread.Sleep(delayBetweenRetry);
                    delayBetweenRetry = 10000;
                }
            } while (!hotovo);


            return result;
        }

        /// <summary>
        /// Walks from the exception through each InnerException, so a WebException wrapped by the
        /// SOAP layer or by another exception still counts as a network failure. The argument must
        /// not be null.
        /// </summary>
        private bool IsWebException(Exception E)
        {
            // Prochazeni vnorenych exception
            do
            {
                if (E is WebException)
                    return true;

                E = E.InnerException;
            }
            while (E != null);

            return false;
        }

        /// <summary>
        /// Starts the import as a server-side async action and blocks until it finishes; the
        /// returned id is the only link between the start call and the polling.
        /// </summary>
        internal AsyncImportRequestResult ImportRequest(string DataFile, XmlNode config, string ExchangerID, string ISObjectType,
            string ActionName, Guid subactionId)
        {
            ImportDataResult = null;
            InitSoapObject();

            string asyncActionId = exchRequest.ImportDataAsynchronously(DataFile, config, ExchangerID, ISObjectType, ActionName);


                return GetAsyncActionResult(asyncActionId, subactionId);
        }

        /// <summary>
        /// Polls the action state with a wait value of 100, reporting progress after every poll and
        /// sleeping 100 ms between unfinished polls. The loop ends only when the server sets
        /// Finished.
        /// </summary>
        internal AsyncImportRequestResult GetAsyncActionResult(string AsyncActionID, Guid subactionId)
        {
            XmlNode progress = null;
            AsyncActionState state;

            do
            {
                state = GetAsyncActionState(AsyncActionID, 100);  
                UpdateProgress(state.Progress, subactionId);

                if (!state.Finished)
                    Thread.Sleep(100);
            } while (!state.Finished);


                AsyncImportRequestResult result = new AsyncImportRequestResult();
                

                // Only SUCCESS and PASSEDWITHERRORS count as success; a missing result state gives
                // false.
                result.Result = state.ResultState != null && (state.ResultState == AsyncActionResultStateEnum.SUCCESS || state.ResultState == AsyncActionResultStateEnum.PASSEDWITHERRORS);
                result.Error = state.Error;

                // When no result state is reported, ResultState keeps its UNDEFINED default.
                if (state.ResultState != null)
                {
                    switch (state.ResultState)
                    {
                        // ABORTED and ERROR both map to ABORT, so callers can't tell them apart
                        // from ResultState alone; the server's error text remains in Error.
                        case AsyncActionResultStateEnum.ABORTED:
                            result.ResultState = EnumFinishState.ABORT;
                            break;
                        case AsyncActionResultStateEnum.CANCELLED:
                            result.ResultState = EnumFinishState.CANCELLED;
                            break;
                        case AsyncActionResultStateEnum.ERROR:
                            result.ResultState = EnumFinishState.ABORT;
                            break;
                        case AsyncActionResultStateEnum.SUCCESS:
                            result.ResultState = EnumFinishState.SUCCESS;
                            break;
                        case AsyncActionResultStateEnum.PASSEDWITHERRORS:
                            result.ResultState = EnumFinishState.WITHERRORS;
                            break;

                    }
                }

                return result;
        }

        /// <summary>
        /// Any exception raised while reading e.Result becomes a failed result holding the
        /// formatted exception text.
        /// </summary>
        public void ImportDataCompleted(object sender, ImportDataCompletedEventArgs e)
        {
            try
            {
                this.ImportDataResult = e.Result;
            }
            catch (Exception E)
            {
                this.ImportDataResult = new RequestResult();
                this.ImportDataResult.Error = GetExceptionErrorString(E);
                this.ImportDataResult.Result = false;
            }
        }

        internal RequestResult InitImport(string ExchangeID)
        {
            this.InitSoapObject();
            return this.exchRequest.InitImport(ExchangeID);
        }

        internal RequestResult SimpleLogin(string UserID, string Password, string NestID)
        {
            this.InitSoapObject();
            return this.exchRequest.SimpleLogin(UserID, Password, NestID);
        }

        internal RequestResult PackingAddingFiles(string ExchangerID)
        {
            this.InitSoapObject();
            return this.exchRequest.PackingAddingFiles(ExchangerID);
        }

        /// <summary>
        /// Clones the returned XML so listeners get their own copy, and passes null when reading
        /// the result fails. The flag is set before the result is read, so it becomes true even on
        /// failure.
        /// </summary>
        public void GetExportStateCompletedEventHandler(object sender, GetExportStateCompletedEventArgs e)
        {
            XmlNode resultNode = null;
            try
            {
                _IsExportStateRunning = true;
                resultNode = e.Result.Clone();
            }
            catch (Exception)
            {
                resultNode = null;
            }

            if (this.OnRequestProcessing != null)
            {
                this.OnRequestProcessing(resultNode,Guid.Empty);
            }
        }          

        /// <summary>
        /// Blocks until the asynchronous export completes, fails, or is judged finished from three
        /// finished-looking state polls; progress is reported along the way and once more at the
        /// end.
        /// </summary>
        internal RequestResult ExportData(int Mode, string ExchangeID, XmlNode Config, DateTime DateFrom, string ISObjectType,
            bool WithPictures)
        {
            ExportDataResult = null;
            InitSoapObject();
            // This second proxy object is used only for GetExportState while exchRequest is busy
            // with the pending async export call. It shares the URL, cookies and proxy but has its
            // own default timeout, not the one InitSoapObject set.
            ExchangeLogin request = new ExchangeLogin();
            request.Url = exchRequest.Url;
            request.CookieContainer = exchRequest.CookieContainer;
            request.Proxy = exchRequest.Proxy;
            // Removing the handler before adding it keeps exactly one subscription on the reused
            // proxy, so repeated exports don't run the handler several times.
            exchRequest.ExportDataCompleted -= new ExportDataCompletedEventHandler(this.ExportDataCompleted);
            exchRequest.ExportDataCompleted += new ExportDataCompletedEventHandler(this.ExportDataCompleted);
            this.exchRequest.ExportDataAsync(Mode, Config, ExchangeID, DateFrom, ISObjectType,
                WithPictures);
            // Starts at 100 and grows by 100 per loop turn of about 100 ms. It first reaches 15000
            // after 149 turns, roughly 15 s, and then every 150 turns, which sets the state-poll
            // interval.
            long counter = 100;
            
            System.Threading.Thread.Sleep(100);
            this.exchRequest.GetExportStateCompleted += new GetExportStateCompletedEventHandler(this.GetExportStateCompletedEventHandler);
            XmlNode progress;
            // Reset after each successful state poll, so only 11 failures in a row rethrow and end
            // the wait.
            int stateErrorCounter = 0;
            // Counts state polls that look finished and is not reset between polls. The third one
            // ends the wait even if the completion event has not arrived.
            int doNotRun = 0;
            while (ExportDataResult == null)
            {
                Thread.Sleep(100);                                
                    
                if (((counter % 15000) == 0) && !_IsExportStateRunning)
                {                    
                    try
                    {
                        // Uses the second proxy, because the main proxy is still busy with the
                        // pending export call.
                        progress = request.GetExportState(ExchangeID);

                        if (this.OnRequestProcessing != null)
                        {
                            this.OnRequestProcessing(progress,Guid.Empty);
                        }

                        stateErrorCounter = 0;
                        // The action node is looked up under the returned STATE using the config
                        // element's name.
                        bool isFinished = getIsExportFinishedFromState(Config.Name, progress);

                        if (isFinished)
                        {
                            doNotRun++;
                            if (doNotRun == 3)
                            {
                                ExportDataResult = new RequestResult();
                                ExportDataResult.Result = true;
                                ExportDataResult.Message = "Dokonceni stanoveno podle dosazeneho poctu";
                                // Cancels the pending export call; ExportDataCompleted then finds
                                // ExportDataResult already set and leaves this synthetic success
                                // result untouched.
                                exchRequest.Abort();
                            }
                            
                        }
                    }
                    catch (Exception)
                    {
                        stateErrorCounter++;
                        if (stateErrorCounter > 10)
                            throw;
                    }
                }

                                              
                counter += 100;
                // Pumps Windows Forms messages so the UI stays responsive and async completions
                // that need the message loop can be delivered during the wait.
                Application.DoEvents();
            }

                // Runs on the main proxy, which is free again once the export call has completed
                // or been aborted, to fetch the final state for the last progress report.
                progress = this.exchRequest.GetExportState(ExchangeID);

            // Both handlers are detached so later calls on the same proxy don't reach this
            // method's handlers.
            this.exchRequest.GetExportStateCompleted -= new GetExportStateCompletedEventHandler(this.GetExportStateCompletedEventHandler); 
            exchRequest.ExportDataCompleted -= new ExportDataCompletedEventHandler(this.ExportDataCompleted);

            if (this.OnRequestProcessing != null)
                this.OnRequestProcessing(progress,Guid.Empty);    



            return this.ExportDataResult;
        }

        /// <summary>
        /// Same wait, polling and finish-detection scheme as ExportData, but exports only the
        /// records whose uids are given and uses the ExportSelectedDataCompleted event.
        /// </summary>
        internal RequestResult ExportSelectedData(int Mode, string ExchangeID, XmlNode Config, string[] uids, string ISObjectType, bool WithPictures)
        {
            ExportDataResult = null;
            InitSoapObject();
            ExchangeLogin request = new ExchangeLogin();
            request.Url = exchRequest.Url;
            request.CookieContainer = exchRequest.CookieContainer;
            request.Proxy = exchRequest.Proxy;
            exchRequest.ExportSelectedDataCompleted -= new ExportSelectedDataCompletedEventHandler(this.ExportSelectedDataCompleted);
            exchRequest.ExportSelectedDataCompleted += new ExportSelectedDataCompletedEventHandler(this.ExportSelectedDataCompleted);
            this.exchRequest.ExportSelectedDataAsync(Config, ExchangeID, ISObjectType, uids, WithPictures);
            long counter = 100;

            System.Threading.Thread.Sleep(100);
            this.exchRequest.GetExportStateCompleted += new GetExportStateCompletedEventHandler(this.GetExportStateCompletedEventHandler);
            XmlNode progress;
            int stateErrorCounter = 0;
            int doNotRun = 0;
            while (ExportDataResult == null)
            {
                Thread.Sleep(100);

                if (((counter % 15000) == 0) && !_IsExportStateRunning)
                {
                    try
                    {
                        progress = request.GetExportState(ExchangeID);

                        if (this.OnRequestProcessing != null)
                        {
                            this.OnRequestProcessing(progress, Guid.Empty);
                        }

                        stateErrorCounter = 0;
                        bool isFinished = getIsExportFinishedFromState(Config.Name, progress);

                        if (isFinished)
                        {
                            doNotRun++;
                            if (doNotRun == 3)
                            {
                                ExportDataResult = new RequestResult();
                                ExportDataResult.Result = true;
                                ExportDataResult.Message = "Dokonceni stanoveno podle dosazeneho poctu";
                                // As in ExportData, aborting leaves the synthetic result in place
                                // because the completion handler returns once the field is set.
                                exchRequest.Abort();
                            }
                        }
                    }
                    catch (Exception)
                    {
                        stateErrorCounter++;
                        if (stateErrorCounter > 10)
                            throw;
                    }
                }

                counter += 100;
                Application.DoEvents();
            }

            // Final state read on the main proxy for the closing progress report.
            progress = this.exchRequest.GetExportState(ExchangeID);

            this.exchRequest.GetExportStateCompleted -= new GetExportStateCompletedEventHandler(this.GetExportStateCompletedEventHandler);
            exchRequest.ExportSelectedDataCompleted -= new ExportSelectedDataCompletedEventHandler(this.ExportSelectedDataCompleted);

            if (this.OnRequestProcessing != null)
                this.OnRequestProcessing(progress,Guid.Empty);    
          

            return this.ExportDataResult;
        }

        /// <summary>
        /// Treats an action as finished when its COUNT and POSITION attributes parse to the same
        /// non-negative integer. For example COUNT="250" and POSITION="250" gives true,
        /// POSITION="249" gives false, and an unparseable COUNT becomes -1 and gives false.
        /// </summary>
        private bool getIsExportFinishedFromState(string actionName, System.Xml.XmlNode node)
        {
            if (node == null || string.IsNullOrEmpty(actionName))
                return false;

            try
            {
                // The node may be the STATE element itself (name compared case-insensitively) or a
                // parent holding a STATE child.
                XmlNode tmpNode = node;
                // Parametr může být i celý XmlNode
                if (node.Name.ToUpper() != "STATE")
                    tmpNode = node.SelectSingleNode("STATE");

                // Node musí existovat       
                if (tmpNode != null)
                {
                    // The lookup of actionName starts from the STATE element found above.
                    XmlNode nodeAktualnihoUkonu = tmpNode.SelectSingleNode(actionName);
                    if (nodeAktualnihoUkonu != null)
                    {
                        string atrCount = StaticFunctions.GetAttributeValue(nodeAktualnihoUkonu, "COUNT");
                        string atrPosition = StaticFunctions.GetAttributeValue(nodeAktualnihoUkonu, "POSITION");

                        if (!string.IsNullOrEmpty(atrCount) && !string.IsNullOrEmpty(atrPosition))
                        {

                            int count = StaticFunctions.ConvertToInt(atrCount, -1);
                            int position = StaticFunctions.ConvertToInt(atrPosition, -1);

                            if (count >= 0 && count == position)
                            {
                                // Stav je ok, uloha je dokoncena
                                return true;
                            }

                        }

                    }
                }
            }
            catch
            {
                // Any failure during the lookup, for example an action name that is not a valid
                // XPath expression, is reported as not finished rather than ending the export
                // wait.
                return false;
            }

            return false;

        }

        /// <summary>
        /// Builds one text from the outer exception's message, stack trace and source, followed by
        /// up to 10 inner exceptions, each on a new line with its message and stack trace. An
        /// eleventh inner exception and any deeper are dropped.
        /// </summary>
        private string GetExceptionErrorString(Exception E)
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(E.Message);
            stringBuilder.Append(E.StackTrace);
            stringBuilder.Append(" Source=");
            stringBuilder.Append(E.Source);

            int counter = 0;
            Exception ex = E.InnerException;

            while (ex != null && counter < 10)
            {
                stringBuilder.Append("\r\nInnerException=");
                stringBuilder.Append(ex.Message);
                stringBuilder.Append(ex.StackTrace);
                ex = ex.InnerException;
                counter++;
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Converts the completion into ExportDataResult: an error gives a failed result with the
        /// formatted error, cancellation gives a failed result marked Cancelled, and otherwise the
        /// server's result is used.
        /// </summary>
        public void ExportDataCompleted(object sender, ExportDataCompletedEventArgs e)
        {
            try
            {                
                //Důvod: pokud z nějakého důvodu vrací event opakovaně aby se tu nevyhodnocoval stejný event pořád dokola
                if (this.ExportDataResult != null)
                    return;

                if (e.Error != null)
                {
                    this.ExportDataResult = new RequestResult();
                    this.ExportDataResult.Result = false;
                    this.ExportDataResult.Error = GetExceptionErrorString(e.Error);
                }
                else if (e.Cancelled)
                {
                    this.ExportDataResult = new RequestResult();
                    this.ExportDataResult.Result = false;
                    this.ExportDataResult.Error = "Cancelled";
                }
                else
                    this.ExportDataResult = e.Result;

                // The server may return no result object, so a failed placeholder is stored;
                // ExportDataResult must end non-null or the wait loop would never exit.
                if (this.ExportDataResult == null)
                {
                    this.ExportDataResult = new RequestResult();
                    this.ExportDataResult.Result = false;
                    this.ExportDataResult.Error = "Unknown";
                    this.ExportDataResult.Message = "Udalost ExportDataCompleted vyvolana";

                }
            }
            catch (Exception E)
            {
                // Any exception here still leaves a non-null failed result, which also ends the
                // wait loop.
                this.ExportDataResult = new RequestResult();
                this.ExportDataResult.Error = GetExceptionErrorString(E);
                this.ExportDataResult.Result = false;
            }


            
        }

        /// <summary>
        /// Mirrors ExportDataCompleted for the selected-data export and writes the same shared
        /// field.
        /// </summary>
        public void ExportSelectedDataCompleted(object sender, ExportSelectedDataCompletedEventArgs e)
        {
            try
            {
                //Důvod: pokud z nějakého důvodu vrací event opakovaně aby se tu nevyhodnocoval stejný event pořád dokola
                if (this.ExportDataResult != null)
                    return;

                if (e.Error != null)
                {
                    this.ExportDataResult = new RequestResult();
                    this.ExportDataResult.Result = false;
                    this.ExportDataResult.Error = GetExceptionErrorString(e.Error);
                }
                else if (e.Cancelled)
                {
                    this.ExportDataResult = new RequestResult();
                    this.ExportDataResult.Result = false;
                    this.ExportDataResult.Error = "Cancelled";
                }
                else
                    this.ExportDataResult = e.Result;

                // Same null fallback as ExportDataCompleted, needed so the ExportSelectedData loop
                // can end.
                if (this.ExportDataResult == null)
                {
                    this.ExportDataResult = new RequestResult();
                    this.ExportDataResult.Result = false;
                    this.ExportDataResult.Error = "Unknown";
                    this.ExportDataResult.Message = "Udalost ExportSelectedDataCompleted vyvolana";

                }
            }
            catch (Exception E)
            {
                this.ExportDataResult = new RequestResult();
                this.ExportDataResult.Error = GetExceptionErrorString(E);
                this.ExportDataResult.Result = false;
            }
        }

        internal RequestResult UnPackingData(string ExchangeID)
        {
            this.InitSoapObject();
            return this.exchRequest.UnPackingData(ExchangeID);
        }

        internal RequestResult FinishExportFromServer(string ExchangeID, int State)
        {
            this.InitSoapObject();
            return this.exchRequest.FinishExportFromServer(ExchangeID, State);
        }

        /// <summary>
        /// Forwards only the action parameters to the server; the exchange id is not part of the
        /// call.
        /// </summary>
        internal RequestResult SendMailAboutChangeOrderState(string ExchangeID, DictionaryEntry[] ActionParameters)
        {
            this.InitSoapObject();
            return this.exchRequest.SendMailAboutOrderStateChangesEx(ActionParameters);
        }

        internal RequestResult PackingData(string ExchangeID)
        {
            this.InitSoapObject();
            return this.exchRequest.PackingData(ExchangeID);
        }

        internal RequestResult PackFolder(string ExchangeID, string Folder)
        {
            this.InitSoapObject();
            return this.exchRequest.PackFolder(ExchangeID, Folder);
        }

        internal RequestResult PrecompileTemplates(string ExchangeID)
        {
            this.InitSoapObject();
            return this.exchRequest.PrecompileTemplatesEx(false,ExchangeID);
        }

        internal RequestResult ClearCache(string ExchangeID)
        {
            this.InitSoapObject();
            return this.exchRequest.ClearCacheEx2(false, ExchangeID);
        }

        internal RequestResult GenerateFriendlyUrl()
        {
            this.InitSoapObject();
            return this.exchRequest.GenerateFriendlyUrl();
        }

        internal RequestResult TestWebService(string UserName, string Password, string NestID)
        {
            this.InitSoapObject();
            return this.exchRequest.TestWebService(UserName, Password, NestID);
        }

        internal RequestResult UnPackingDataEx(string ExchangeID, string Source, string Dest, string UserID, string Password, string NestID)
        {
            this.InitSoapObject();
            return this.exchRequest.UnPackingDataEx(ExchangeID, Source, Dest, UserID, Password, NestID);
        }

        internal RequestResult UnPackFile(string ExchangeID, string Source, string Dest, string UserID, string Password, string NestID)
        {
            this.InitSoapObject();
            return this.exchRequest.UnPackFile(ExchangeID, Source, Dest, UserID, Password, NestID);
        }

        internal RequestResult GenerateOrderingQByPrice()
        {
            this.InitSoapObject();
            return this.exchRequest.GenerateOrderingQByPrice();
        }

        internal RequestResult GenerateInLevels()
        {
            this.InitSoapObject();
            return this.exchRequest.GenerateInLevels();
        }

        internal RequestResult SendMailing()
        {
            this.InitSoapObject();
            return this.exchRequest.SendInfoMail();
        }

        /// <summary>
        /// The list is copied to an array for the SOAP call; a null list throws before any request
        /// is sent.
        /// </summary>
        internal RequestResult SendPersonalizeMailing(List<string> AccountGroups)
        {
            this.InitSoapObject();
            return this.exchRequest.SendPersonalizeInfoMail(AccountGroups.ToArray());
        }

        internal RequestResult TestSendMailing(string recipients)
        {
            this.InitSoapObject();
            return this.exchRequest.TestSendInfoMail(recipients);
        }

        internal RequestResult CompleteMailing()
        {
            this.InitSoapObject();
            return this.exchRequest.CompleteInfoMailSending();
        }

        internal RequestResult CreateParcelsForOrder(string uid, int piecesCount)
        {
            this.InitSoapObject();
            return this.exchRequest.PARCEL_PrepareOrderForParcelService(uid, piecesCount);
        }

        internal RequestResult CancelParcelsForOrder(string uid)
        {
            this.InitSoapObject();
            return this.exchRequest.PARCEL_CancelParcelsForOrder(uid);
        }

        internal RequestResult CancelParcelsForOrder2(string uid, string parcelGUID)
        {
            this.InitSoapObject();
            return this.exchRequest.PARCEL_CancelParcelsForOrder2(uid,parcelGUID);
        }

        internal RequestResult CancelParcel(string uid)
        {
            this.InitSoapObject();
            return this.exchRequest.PARCEL_CancelParcel(uid);

        }

        internal RequestResult EditParcel(string uid)
        {
            this.InitSoapObject();
            return this.exchRequest.PARCEL_EditParcel(uid);
        }

        internal RequestResult OrderParcelSet(string uid)
        {
            this.InitSoapObject();
            return this.exchRequest.PARCEL_OrderParcelSet(uid);
        }

        /// <summary>
        /// Also updates an existing proxy, so the change applies to later calls without recreating
        /// the proxy.
        /// </summary>
        public bool KeepAliveEnabled
        {
            get { return this._KeepAliveEnabled; }
            set 
            { 
                this._KeepAliveEnabled = value;
                if (this.exchRequest != null)
                    this.exchRequest.KeepAliveEnabled = this._KeepAliveEnabled;
            }
        }

        /// <summary>
        /// Creates the proxy only once; later calls reuse it unchanged, so URL and proxy settings
        /// are read only at this first creation.
        /// </summary>
        private void InitSoapObject()
        {
            if (this.exchRequest == null)
            {                
                this.exchRequest = new ExchangeLogin();
                // The timeout is in milliseconds, so each synchronous call may block for up to two
                // hours.
                this.exchRequest.Timeout = 7200000;
                // One cookie container for the proxy's lifetime keeps server session cookies
                // between the login and the following calls; the export methods hand it to their
                // secondary proxies as well.
                this.exchRequest.CookieContainer = new CookieContainer();
                this.exchRequest.Proxy = this._ProxySettings.WWWProxy;

                this.exchRequest.Url = this._UserData.ConfigTable.getWebServiceUrl("Exchange.asmx");
                this.exchRequest.KeepAliveEnabled = this._KeepAliveEnabled;
            }
        }
        /// <summary>
        /// Raised with the progress XML from imports and exports; export progress always carries
        /// Guid.Empty as the subaction id.
        /// </summary>
        public event RequestProcessing OnRequestProcessing;

        public delegate void RequestProcessing(XmlNode UserData, Guid subactionId);

        /// <summary>
        /// Adds the mapped finish state to the plain result so callers can tell a partial success
        /// or a cancellation from a full success.
        /// </summary>
        public class AsyncImportRequestResult : RequestResult
        {

            public EnumFinishState ResultState = EnumFinishState.UNDEFINED;
        }
    }
}
