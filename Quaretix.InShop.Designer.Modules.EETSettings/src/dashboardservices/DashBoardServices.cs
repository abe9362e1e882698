namespace Quaretix.InShop.Designer.Modules.EETSettings.dashboardservices
{
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using Quaretix.InShop.BusinessLayer;

    /// <summary>
    /// Client of the shop's dashboardservices.asmx (SOAP 1.1): the login and the EET calls (the
    /// records of the sales reports, their send attempts, sending a report, a cancel or a changed
    /// report for an order). The asynchronous calls' Completed events come on the thread that
    /// started them. Its Url is set from ShopInfo.getWebServiceUrl("dashboardservices.asmx").
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name = "DashBoardServicesSoap", Namespace = "http://tempuri.org/")]
    public partial class DashBoardServices : System.Web.Services.Protocols.SoapHttpClientProtocol
    {
        private System.Threading.SendOrPostCallback SimpleLoginOperationCompleted;

        private System.Threading.SendOrPostCallback EETListOrderRecordsOperationCompleted;

        private System.Threading.SendOrPostCallback EETGetRecordLogsOperationCompleted;

        public event SimpleLoginCompletedEventHandler SimpleLoginCompleted;

        public event EETListOrderRecordsCompletedEventHandler EETListOrderRecordsCompleted;

        public event EETGetRecordLogsCompletedEventHandler EETGetRecordLogsCompleted;

        /// <summary>
        /// Logs the exchange user in to the shop for the nest; the session goes with the later
        /// calls through the proxy's CookieContainer.
        /// </summary>
        [SoapDocumentMethodAttribute("http://tempuri.org/SimpleLogin", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ResultResponse SimpleLogin(string userName, string password, string nestID)
        {
            object[] results = this.Invoke("SimpleLogin", new object[] { userName, password, nestID });
            return ((ResultResponse)(results[0]));
        }

        public void SimpleLoginAsync(string userName, string password, string nestID, object userState)
        {
            if ((this.SimpleLoginOperationCompleted == null))
                this.SimpleLoginOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSimpleLoginOperationCompleted);
            this.InvokeAsync("SimpleLogin", new object[] { userName, password, nestID }, this.SimpleLoginOperationCompleted, userState);
        }

        private void OnSimpleLoginOperationCompleted(object arg)
        {
            if ((this.SimpleLoginCompleted != null))
            {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.SimpleLoginCompleted(this, new SimpleLoginCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <summary>
        /// The shop's sales report records, the newest first: at most maxCount of the last days,
        /// only the successful, the queued or the failed ones when asked.
        /// </summary>
        [SoapDocumentMethodAttribute("http://tempuri.org/EETListRecords", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public EETListRecordsResult EETListRecords(int maxCount, int days, bool onlySucceeded, bool onlyQueue, bool onlyErrors)
        {
            object[] results = this.Invoke("EETListRecords", new object[] { maxCount, days, onlySucceeded, onlyQueue, onlyErrors });
            return ((EETListRecordsResult)(results[0]));
        }

        /// <summary>
        /// The sales report records of the order (by its unique ID).
        /// </summary>
        public void EETListOrderRecordsAsync(string orderUniqueID, object userState)
        {
            if ((this.EETListOrderRecordsOperationCompleted == null))
                this.EETListOrderRecordsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnEETListOrderRecordsOperationCompleted);
            this.InvokeAsync("EETListOrderRecords", new object[] { orderUniqueID }, this.EETListOrderRecordsOperationCompleted, userState);
        }

        [SoapDocumentMethodAttribute("http://tempuri.org/EETListOrderRecords", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public EETListRecordsResult EETListOrderRecords(string orderUniqueID)
        {
            object[] results = this.Invoke("EETListOrderRecords", new object[] { orderUniqueID });
            return ((EETListRecordsResult)(results[0]));
        }

        private void OnEETListOrderRecordsOperationCompleted(object arg)
        {
            if ((this.EETListOrderRecordsCompleted != null))
            {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.EETListOrderRecordsCompleted(this, new EETListOrderRecordsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <summary>
        /// The send attempts of a record (by its guid), the oldest first.
        /// </summary>
        [SoapDocumentMethodAttribute("http://tempuri.org/EETGetRecordLogs", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public EETRecordLogsResult EETGetRecordLogs(System.Guid recordGuid)
        {
            object[] results = this.Invoke("EETGetRecordLogs", new object[] { recordGuid });
            return ((EETRecordLogsResult)(results[0]));
        }

        public void EETGetRecordLogsAsync(System.Guid recordGuid, object userState)
        {
            if ((this.EETGetRecordLogsOperationCompleted == null))
                this.EETGetRecordLogsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnEETGetRecordLogsOperationCompleted);
            this.InvokeAsync("EETGetRecordLogs", new object[] { recordGuid }, this.EETGetRecordLogsOperationCompleted, userState);
        }

        private void OnEETGetRecordLogsOperationCompleted(object arg)
        {
            if ((this.EETGetRecordLogsCompleted != null))
            {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.EETGetRecordLogsCompleted(this, new EETGetRecordLogsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <summary>
        /// Sends a sales report of the order's amount; force sends it even when the order's
        /// reports already add up to a sale (else the answer asks for it: parameter AskForce).
        /// </summary>
        [SoapDocumentMethodAttribute("http://tempuri.org/EETSendForOrder", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public EETResult EETSendForOrder(string orderUniqueID, bool force, EnumEetTransferReason reason, string insertedBy, string remark)
        {
            object[] results = this.Invoke("EETSendForOrder", new object[] { orderUniqueID, force, reason, insertedBy, remark });
            return ((EETResult)(results[0]));
        }

        /// <summary>
        /// Sends a cancel report of the order's reported sale, dated transferDate.
        /// </summary>
        [SoapDocumentMethodAttribute("http://tempuri.org/EETSendCancelTransferForOrder", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public EETResult EETSendCancelTransferForOrder(string orderUniqueID, bool inPlayground, System.DateTime transferDate, EnumEetTransferReason reason, string insertedBy, string remark)
        {
            object[] results = this.Invoke("EETSendCancelTransferForOrder", new object[] { orderUniqueID, inPlayground, transferDate, reason, insertedBy, remark });
            return ((EETResult)(results[0]));
        }

        /// <summary>
        /// Sends a changed report of the order with the amount given (and its VAT bases, empty when
        /// not given), as text in the round-trip format.
        /// </summary>
        [SoapDocumentMethodAttribute("http://tempuri.org/EETManualSendTransferForOrder", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public EETResult EETManualSendTransferForOrder(string orderUniqueID, string transferDate, string amount, string amountVAT1, string amountVAT2, string amountVAT3, bool force, EnumEetTransferReason reason, string insertedBy, string transferDocID)
        {
            object[] results = this.Invoke("EETManualSendTransferForOrder", new object[] { orderUniqueID, transferDate, amount, amountVAT1, amountVAT2, amountVAT3, force, reason, insertedBy, transferDocID });
            return ((EETResult)(results[0]));
        }
    }
}
