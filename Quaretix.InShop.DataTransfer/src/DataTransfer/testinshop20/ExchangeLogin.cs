/*
 * Every operation follows one pattern. Invoke sends a document/literal SOAP request whose wrapper
 * element and action are named after the operation, the arguments become its child elements in
 * array order, and the first element of the returned array is cast to the declared result type.
 * ExportData and ExportSelectedData also have async forms that call InvokeAsync with a callback
 * created on first use; that callback raises the matching event with arguments built from the
 * completion. GetWebRequest sits under every call and applies KeepAliveEnabled to each HTTP
 * request.
 */
namespace DataTransfer.testinshop20
{
    using System;
    using System.ComponentModel;
    using System.Net;
    using System.Threading;
    using System.Web.Services;
    using System.Web.Services.Description;
    using System.Web.Services.Protocols;
    using System.Xml;

    /// <summary>
    /// Client of the shop's exchange web service (Exchange.asmx): login, server-side import and
    /// export, packing, mailing and parcel actions. The address is set by the caller
    /// (ConfigTable.getWebServiceUrl). KeepAliveEnabled sets the HTTP keep-alive of the requests.
    /// </summary>
    [WebServiceBinding(Name = "ExchangeLoginSoap", Namespace = "http://tempuri.org/")]
    public class ExchangeLogin : SoapHttpClientProtocol
    {
        /// <summary>
        /// The SOAP action of each operation is this value followed by the operation name. It is
        /// also the request and response namespace, so the service must use the same one.
        /// </summary>
        private const string Namespace = "http://tempuri.org/";

        /// <summary>
        /// Created on the first async call and reused, so all calls of one operation share a single
        /// completion path.
        /// </summary>
        private SendOrPostCallback ExportDataOperationCompleted;
        private SendOrPostCallback ExportSelectedDataOperationCompleted;

        /// <summary>
        /// A public field read in GetWebRequest for every request, so a change takes effect with
        /// the next call; true, the default, keeps connections open between calls.
        /// </summary>
        public bool KeepAliveEnabled = true;

        /// <summary>
        /// Raised from the completion callback, which InvokeAsync posts to the synchronization
        /// context that was current when the call began.
        /// </summary>
        public event ExportDataCompletedEventHandler ExportDataCompleted;
        public event ExportSelectedDataCompletedEventHandler ExportSelectedDataCompleted;
        public event GetExportStateCompletedEventHandler GetExportStateCompleted;

        protected override WebRequest GetWebRequest(Uri uri)
        {
            // The base class builds the request; only an HttpWebRequest has KeepAlive, and other
            // request types pass through unchanged.
            WebRequest request = base.GetWebRequest(uri);
            HttpWebRequest http = request as HttpWebRequest;
            if (http != null)
                http.KeepAlive = KeepAliveEnabled;
            return request;
        }

        /// <summary>
        /// The object array must list the arguments in parameter order, because the wrapped style
        /// serializes them by position. A SOAP fault from the service is thrown as an exception
        /// instead of being returned. Login sends thirteen values, from the credentials and nest id
        /// through the client computer, user and manager version to the master mode and two free
        /// parameter strings.
        /// </summary>
        [SoapDocumentMethod(Namespace + "Login", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public RequestResult Login(string UserID, string Password, string NestID, int ExchangeMode, int ExchangeDirect, string ExchangeType, string ExchangeID, string ClientComputerName, string ClientUserName, string ManagerVersion, short MasterMode, string MasterParams, string OtherParams)
        {
            object[] results = this.Invoke("Login", new object[] { UserID, Password, NestID, ExchangeMode, ExchangeDirect, ExchangeType, ExchangeID, ClientComputerName, ClientUserName, ManagerVersion, MasterMode, MasterParams, OtherParams });
            return (RequestResult)results[0];
        }

        /// <summary>
        /// Takes only the credentials and nest id, none of the client details that Login sends.
        /// </summary>
        [SoapDocumentMethod(Namespace + "SimpleLogin", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public RequestResult SimpleLogin(string UserID, string Password, string NestID)
        {
            object[] results = this.Invoke("SimpleLogin", new object[] { UserID, Password, NestID });
            return (RequestResult)results[0];
        }

        /// <summary>
        /// Sends the same three values as SimpleLogin, under the element names UserName, Password
        /// and NestID.
        /// </summary>
        [SoapDocumentMethod(Namespace + "TestWebService", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public RequestResult TestWebService(string UserName, string Password, string NestID)
        {
            object[] results = this.Invoke("TestWebService", new object[] { UserName, Password, NestID });
            return (RequestResult)results[0];
        }

        /// <summary>
        /// The key is sent together with the exchange id as two string elements.
        /// </summary>
        [SoapDocumentMethod(Namespace + "SetExchangeEncryptionKey", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public RequestResult SetExchangeEncryptionKey(string ExchangeID, string key)
        {
            object[] results = this.Invoke("SetExchangeEncryptionKey", new object[] { ExchangeID, key });
            return (RequestResult)results[0];
        }

        /// <summary>
        /// Unlike most operations, the answer is a LastDownloadRequest, selected by exchange type
        /// rather than by exchange id.
        /// </summary>
        [SoapDocumentMethod(Namespace + "GetLastExport", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public LastDownloadRequest GetLastExport(string ExchangeType)
        {
            object[] results = this.Invoke("GetLastExport", new object[] { ExchangeType });
            return (LastDownloadRequest)results[0];
        }

        /// <summary>
        /// Sends only the exchange id and returns a RequestResult, like most calls here. A failure
        /// reported in that result does not throw; only transport errors and SOAP faults do.
        /// </summary>
        [SoapDocumentMethod(Namespace + "InitImport", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public RequestResult InitImport(string ExchangeID)
        {
            object[] results = this.Invoke("InitImport", new object[] { ExchangeID });
            return (RequestResult)results[0];
        }

        /// <summary>
        /// config travels as raw XML inside its parameter element, and the answer is a plain string
        /// rather than a RequestResult.
        /// </summary>
        [SoapDocumentMethod(Namespace + "ImportDataAsynchronously", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string ImportDataAsynchronously(string DataFile, XmlNode config, string ExchangerID, string ISObjectType, string ActionName)
        {
            object[] results = this.Invoke("ImportDataAsynchronously", new object[] { DataFile, config, ExchangerID, ISObjectType, ActionName });
            return (string)results[0];
        }

        /// <summary>
        /// maxWaitTime only reaches the service as an int. The HTTP call itself is still bounded by
        /// this client's Timeout, so a wait the service honours may still end in a client-side
        /// timeout.
        /// </summary>
        [SoapDocumentMethod(Namespace + "GetAsyncActionState", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public AsyncActionState GetAsyncActionState(string asyncActionId, int maxWaitTime)
        {
            object[] results = this.Invoke("GetAsyncActionState", new object[] { asyncActionId, maxWaitTime });
            return (AsyncActionState)results[0];
        }

        /// <summary>
        /// Answers with an ImportStateResult for the exchange id instead of a RequestResult.
        /// </summary>
        [SoapDocumentMethod(Namespace + "GetImportStatus", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ImportStateResult GetImportStatus(string ExchangeID)
        {
            object[] results = this.Invoke("GetImportStatus", new object[] { ExchangeID });
            return (ImportStateResult)results[0];
        }

        /// <summary>
        /// The state comes back as a raw XmlNode that the caller has to read itself.
        /// </summary>
        [SoapDocumentMethod(Namespace + "GetExportState", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlNode GetExportState(string ExchangeID)
        {
            object[] results = this.Invoke("GetExportState", new object[] { ExchangeID });
            return (XmlNode)results[0];
        }

        /// <summary>
        /// State is sent as a bare int; its meaning lies with the caller and the service.
        /// </summary>
        [SoapDocumentMethod(Namespace + "FinishExchange", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public RequestResult FinishExchange(string ExchangeID, int State)
        {
            object[] results = this.Invoke("FinishExchange", new object[] { ExchangeID, State });
            return (RequestResult)results[0];
        }

        /// <summary>
        /// Sends the same exchange id and state as FinishExchange, under its own operation name.
        /// </summary>
        [SoapDocumentMethod(Namespace + "FinishExportFromServer", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public RequestResult FinishExportFromServer(string ExchangeID, int State)
        {
            object[] results = this.Invoke("FinishExportFromServer", new object[] { ExchangeID, State });
            return (RequestResult)results[0];
        }

        /// <summary>
        /// Only this operation names its parameter ExchangerID. The element name in the request
        /// follows the parameter name, so it must match what the service expects.
        /// </summary>
        [SoapDocumentMethod(Namespace + "PackingAddingFiles", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public RequestResult PackingAddingFiles(string ExchangerID)
        {
            object[] results = this.Invoke("PackingAddingFiles", new object[] { ExchangerID });
            return (RequestResult)results[0];
        }

        /// <summary>
        /// PackingData, PackFolder and UnPackingData send the exchange id, PackFolder also a folder
        /// string, and all three return a RequestResult.
        /// </summary>
        [SoapDocumentMethod(Namespace + "PackingData", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public RequestResult PackingData(string ExchangeID)
        {
            object[] results = this.Invoke("PackingData", new object[] { ExchangeID });
            return (RequestResult)results[0];
        }

        [SoapDocumentMethod(Namespace + "PackFolder", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public RequestResult PackFolder(string ExchangeID, string Folder)
        {
            object[] results = this.Invoke("PackFolder", new object[] { ExchangeID, Folder });
            return (RequestResult)results[0];
        }

        [SoapDocumentMethod(Namespace + "UnPackingData", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public RequestResult UnPackingData(string ExchangeID)
        {
            object[] results = this.Invoke("UnPackingData", new object[] { ExchangeID });
            return (RequestResult)results[0];
        }

        /// <summary>
        /// UnPackingDataEx and UnPackFile send the same six values, credentials included, and
        /// differ only in operation name.
        /// </summary>
        [SoapDocumentMethod(Namespace + "UnPackingDataEx", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public RequestResult UnPackingDataEx(string ExchangeID, string Source, string Dest, string UserID, string Password, string NestID)
        {
            object[] results = this.Invoke("UnPackingDataEx", new object[] { ExchangeID, Source, Dest, UserID, Password, NestID });
            return (RequestResult)results[0];
        }

        [SoapDocumentMethod(Namespace + "UnPackFile", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public RequestResult UnPackFile(string ExchangeID, string Source, string Dest, string UserID, string Password, string NestID)
        {
            object[] results = this.Invoke("UnPackFile", new object[] { ExchangeID, Source, Dest, UserID, Password, NestID });
            return (RequestResult)results[0];
        }

        [SoapDocumentMethod(Namespace + "PrecompileTemplatesEx", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public RequestResult PrecompileTemplatesEx(bool @async, string ExchangeID)
        {
            object[] results = this.Invoke("PrecompileTemplatesEx", new object[] { @async, ExchangeID });
            return (RequestResult)results[0];
        }

        /// <summary>
        /// Sends the same two values as PrecompileTemplatesEx, under the operation name
        /// ClearCacheEx2.
        /// </summary>
        [SoapDocumentMethod(Namespace + "ClearCacheEx2", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public RequestResult ClearCacheEx2(bool @async, string ExchangeID)
        {
            object[] results = this.Invoke("ClearCacheEx2", new object[] { @async, ExchangeID });
            return (RequestResult)results[0];
        }

        /// <summary>
        /// Operations without arguments still send an empty array, so the request carries an empty
        /// wrapper element.
        /// </summary>
        [SoapDocumentMethod(Namespace + "GenerateFriendlyUrl", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public RequestResult GenerateFriendlyUrl()
        {
            object[] results = this.Invoke("GenerateFriendlyUrl", new object[] {  });
            return (RequestResult)results[0];
        }

        [SoapDocumentMethod(Namespace + "GenerateOrderingQByPrice", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public RequestResult GenerateOrderingQByPrice()
        {
            object[] results = this.Invoke("GenerateOrderingQByPrice", new object[] {  });
            return (RequestResult)results[0];
        }

        [SoapDocumentMethod(Namespace + "GenerateInLevels", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public RequestResult GenerateInLevels()
        {
            object[] results = this.Invoke("GenerateInLevels", new object[] {  });
            return (RequestResult)results[0];
        }

        /// <summary>
        /// The action parameters travel as one array element holding all the entries.
        /// </summary>
        [SoapDocumentMethod(Namespace + "SendMailAboutOrderStateChangesEx", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public RequestResult SendMailAboutOrderStateChangesEx(DictionaryEntry[] ActionParameters)
        {
            object[] results = this.Invoke("SendMailAboutOrderStateChangesEx", new object[] { ActionParameters });
            return (RequestResult)results[0];
        }

        [SoapDocumentMethod(Namespace + "SendInfoMail", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public RequestResult SendInfoMail()
        {
            object[] results = this.Invoke("SendInfoMail", new object[] {  });
            return (RequestResult)results[0];
        }

        /// <summary>
        /// AccountGroups is sent as an array of strings inside one element.
        /// </summary>
        [SoapDocumentMethod(Namespace + "SendPersonalizeInfoMail", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public RequestResult SendPersonalizeInfoMail(string[] AccountGroups)
        {
            object[] results = this.Invoke("SendPersonalizeInfoMail", new object[] { AccountGroups });
            return (RequestResult)results[0];
        }

        [SoapDocumentMethod(Namespace + "TestSendInfoMail", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public RequestResult TestSendInfoMail(string recipients)
        {
            object[] results = this.Invoke("TestSendInfoMail", new object[] { recipients });
            return (RequestResult)results[0];
        }

        [SoapDocumentMethod(Namespace + "CompleteInfoMailSending", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public RequestResult CompleteInfoMailSending()
        {
            object[] results = this.Invoke("CompleteInfoMailSending", new object[] {  });
            return (RequestResult)results[0];
        }

        /// <summary>
        /// The PARCEL_ operations identify their target by a uid string; only this one also sends a
        /// piece count.
        /// </summary>
        [SoapDocumentMethod(Namespace + "PARCEL_PrepareOrderForParcelService", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public RequestResult PARCEL_PrepareOrderForParcelService(string uid, int piecesCount)
        {
            object[] results = this.Invoke("PARCEL_PrepareOrderForParcelService", new object[] { uid, piecesCount });
            return (RequestResult)results[0];
        }

        [SoapDocumentMethod(Namespace + "PARCEL_CancelParcelsForOrder", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public RequestResult PARCEL_CancelParcelsForOrder(string uid)
        {
            object[] results = this.Invoke("PARCEL_CancelParcelsForOrder", new object[] { uid });
            return (RequestResult)results[0];
        }

        /// <summary>
        /// Adds a parcel GUID to the uid of PARCEL_CancelParcelsForOrder, under a separate
        /// operation name.
        /// </summary>
        [SoapDocumentMethod(Namespace + "PARCEL_CancelParcelsForOrder2", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public RequestResult PARCEL_CancelParcelsForOrder2(string uid, string parcelGUID)
        {
            object[] results = this.Invoke("PARCEL_CancelParcelsForOrder2", new object[] { uid, parcelGUID });
            return (RequestResult)results[0];
        }

        /// <summary>
        /// PARCEL_CancelParcel, PARCEL_EditParcel and PARCEL_OrderParcelSet each send just one uid
        /// string.
        /// </summary>
        [SoapDocumentMethod(Namespace + "PARCEL_CancelParcel", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public RequestResult PARCEL_CancelParcel(string uid)
        {
            object[] results = this.Invoke("PARCEL_CancelParcel", new object[] { uid });
            return (RequestResult)results[0];
        }

        [SoapDocumentMethod(Namespace + "PARCEL_EditParcel", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public RequestResult PARCEL_EditParcel(string uid)
        {
            object[] results = this.Invoke("PARCEL_EditParcel", new object[] { uid });
            return (RequestResult)results[0];
        }

        [SoapDocumentMethod(Namespace + "PARCEL_OrderParcelSet", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public RequestResult PARCEL_OrderParcelSet(string uid)
        {
            object[] results = this.Invoke("PARCEL_OrderParcelSet", new object[] { uid });
            return (RequestResult)results[0];
        }

        /// <summary>
        /// DateFrom is serialized as an xs:dateTime, so its Kind decides whether an offset is
        /// written.
        /// </summary>
        [SoapDocumentMethod(Namespace + "ExportData", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public RequestResult ExportData(int Mode, XmlNode Config, string ExchangeID, DateTime DateFrom, string ISObjectType, bool WithPictures)
        {
            // Mode goes as an int and WithPictures as a bool in their XML forms, with Config as
            // raw XML.
            object[] results = this.Invoke("ExportData", new object[] { Mode, Config, ExchangeID, DateFrom, ISObjectType, WithPictures });
            return (RequestResult)results[0];
        }

        /// <summary>
        /// Returns at once; the result arrives only through ExportDataCompleted. Because the user
        /// state is null, handlers cannot tell concurrent calls apart by it.
        /// </summary>
        public void ExportDataAsync(int Mode, XmlNode Config, string ExchangeID, DateTime DateFrom, string ISObjectType, bool WithPictures)
        {
            if (this.ExportDataOperationCompleted == null)
                this.ExportDataOperationCompleted = new SendOrPostCallback(this.OnExportDataOperationCompleted);
            this.InvokeAsync("ExportData", new object[] { Mode, Config, ExchangeID, DateFrom, ISObjectType, WithPictures }, this.ExportDataOperationCompleted, null);
        }

        /// <summary>
        /// arg is the InvokeCompletedEventArgs that InvokeAsync passes to the callback, holding the
        /// results, error, cancel flag and user state.
        /// </summary>
        private void OnExportDataOperationCompleted(object arg)
        {
            // Nothing is built when no handler is subscribed, so the result of the call is
            // dropped.
            if (this.ExportDataCompleted != null)
            {
                InvokeCompletedEventArgs invokeArgs = (InvokeCompletedEventArgs)arg;
                // The whole result array goes into the event arguments, along with the error and
                // cancel flag from the completion.
                this.ExportDataCompleted(this, new ExportDataCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <summary>
        /// Unlike ExportData, no mode or start date is sent; the objects are named by their uids.
        /// </summary>
        [SoapDocumentMethod(Namespace + "ExportSelectedData", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public RequestResult ExportSelectedData(XmlNode Config, string ExchangeID, string ISObjectType, string[] uids, bool WithPictures)
        {
            // uids is sent as one array element holding every selected id.
            object[] results = this.Invoke("ExportSelectedData", new object[] { Config, ExchangeID, ISObjectType, uids, WithPictures });
            return (RequestResult)results[0];
        }

        /// <summary>
        /// Follows the same pattern as ExportDataAsync, with its own callback and event.
        /// </summary>
        public void ExportSelectedDataAsync(XmlNode Config, string ExchangeID, string ISObjectType, string[] uids, bool WithPictures)
        {
            if (this.ExportSelectedDataOperationCompleted == null)
                this.ExportSelectedDataOperationCompleted = new SendOrPostCallback(this.OnExportSelectedDataOperationCompleted);
            this.InvokeAsync("ExportSelectedData", new object[] { Config, ExchangeID, ISObjectType, uids, WithPictures }, this.ExportSelectedDataOperationCompleted, null);
        }

        private void OnExportSelectedDataOperationCompleted(object arg)
        {
            // A completion with no subscriber is dropped here as well.
            if (this.ExportSelectedDataCompleted != null)
            {
                InvokeCompletedEventArgs invokeArgs = (InvokeCompletedEventArgs)arg;
                this.ExportSelectedDataCompleted(this, new ExportSelectedDataCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
    }
}
