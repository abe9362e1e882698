/*
 * Shows one order's EET transfer records in a codebook grid and lets the user send a new report, a
 * cancellation report or a manually edited change report for that order through the dashboard web
 * service. The host sets ActualItem and calls IndexChanged, which hands the order to the codebook.
 * Each toolbar button confirms with the user, logs in to the service, sends synchronously and then
 * requests an asynchronous reload of the order's records. The completion handler adds any records
 * the local order lacks, matched by guid, saves the order and refreshes the grid. Enum values from
 * the server are mapped to the business-layer enums by member name, with a fallback member when a
 * name is unknown.
 */
using System;
using System.Net;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.GUI;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Designer.Modules.EETSettings.dashboardservices;

using EetTransferRecordState = Quaretix.InShop.BusinessLayer.EetTransferRecordState;
using EetTransferType = Quaretix.InShop.BusinessLayer.EetTransferType;
using EnumEetInsertMethod = Quaretix.InShop.BusinessLayer.EnumEetInsertMethod;

namespace Quaretix.InShop.Designer.Modules.EETSettings
{
    /// <summary>
    /// User control pro prohlížení a práci s hlášeními s EET na objednávce
    /// </summary>
    public class EETOrderTab : UserControl, IIntegrableEditControl, IMasterEditControl
    {
        /// <summary>
        /// Host control that RefreshItemInCollection delegates to; it must be set before that
        /// method is called.
        /// </summary>
        IMasterEditControl _Owner;
        /// <summary>
        /// Infrastructure supplied by the host; its setter also passes it to the codebook, and
        /// UpdateGUI uses it for localization.
        /// </summary>
        DesignerInfrastructure _Infrastructure;
        /// <summary>
        /// Order whose records are shown and reported. It is set through ActualItem, which leaves
        /// it null when the item is not an Order, and the three send handlers use it without a null
        /// check.
        /// </summary>
        Order _ActualOrder;
        /// <summary>
        /// Assigned through the write-only MasterEditForm property; nothing else in this class
        /// reads it.
        /// </summary>
        IMasterEditForm _MasterEditForm;

        /// <summary>
        /// Toolbar buttons created in code and placed on the codebook's user toolbar by the
        /// constructor.
        /// </summary>
        ToolStripButton tsSendNew;
        ToolStripButton tsSendCancel;
        ToolStripButton tsSendChange;

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Grid of transfer records created in InitializeComponent; showData sets its Order, and
        /// the reload handler refreshes it.
        /// </summary>
        private EetTransfersCodebook _codebook;

        /// <summary>
        /// InitializeComponent has to run first because it creates _codebook, which the rest of the
        /// constructor configures.
        /// </summary>
        public EETOrderTab()
        {
            InitializeComponent();

            // Each button is wired to its handler here and then given its name, size, icon and
            // caption below.
            tsSendNew = new ToolStripButton();
            tsSendNew.Click += tsSendNew_Click;
            tsSendCancel = new ToolStripButton();
            tsSendCancel.Click += tsSendCancel_Click;
            tsSendChange = new ToolStripButton();
            tsSendChange.Click += tsSendChange_Click;

            // 
            // tsSendNew
            // 
            tsSendNew.ImageTransparentColor = Color.Magenta;
            tsSendNew.Name = "tsSendNew";
            tsSendNew.Size = new System.Drawing.Size(136, 22);
            tsSendNew.Image = Properties.Resources.e_red_add;
            tsSendNew.Text = "Odeslat nové hlášení";
            // 
            // tsSendCancel
            // 
            tsSendCancel.ImageTransparentColor = Color.Magenta;
            tsSendCancel.Name = "tsSendCancel";
            tsSendCancel.Size = new System.Drawing.Size(144, 22);
            tsSendCancel.Image = Properties.Resources.e_red_cross;
            tsSendCancel.Text = "Odeslat storno hlášení";
            // 
            // tsSendChange
            // 
            tsSendChange.ImageTransparentColor = Color.Magenta;
            tsSendChange.Name = "tsSendChange";
            tsSendChange.Size = new System.Drawing.Size(158, 22);
            tsSendChange.Image = Properties.Resources.e_red_edit;
            tsSendChange.Text = "Odeslat změnové hlášení";

            // Sets up the codebook for this module with the detail area hidden; the module id
            // comes from the running module instance.
            Quaretix.InShop.Designer.Codebooks.CodebookHelper.InstantiateCodebook(this, true, _codebook, false, InstanceInfo.Infrastructure, InstanceInfo.Infrastructure.InterModuleMethodInvoker,
                new Quaretix.InShop.Designer.Codebooks.CodebookParameter[]
                {
                    new Quaretix.InShop.Designer.Codebooks.CodebookParameter("ShowDetailClientArea", false),
                    new Quaretix.InShop.Designer.Codebooks.CodebookParameter("ModuleID", InstanceInfo.ModuleInstance.ModuleUniqueID)
                });
            // This assigns whatever the backing field holds at construction time; the
            // Infrastructure setter copies any later value to the codebook again.
            _codebook.Infrastructure = Infrastructure;
            // The three send buttons go on the user toolbar, which is made visible while the
            // codebook's standard toolbar is hidden and its filter bar is kept.
            _codebook.UserToolStrip.Items.Add(tsSendNew);
            _codebook.UserToolStrip.Items.Add(tsSendCancel);
            _codebook.UserToolStrip.Items.Add(tsSendChange);
            _codebook.UserToolStrip.Visible = true;
            _codebook.ToolStrip.Visible = false;
            _codebook.FilterToolbarControl.Visible = true;
            _codebook.Visible = true;
        }

        /// <summary>
        /// Sends a manual change report whose amounts the user edits in FormEditTransfer. Unlike
        /// the other two buttons, this handler has no retry when the server answers with AskForce.
        /// </summary>
        void tsSendChange_Click(object sender, EventArgs e)
        {
            if (ReadOnly) return;

            // An order not subject to EET can still be reported, but only after the user answers
            // Yes.
            if (_ActualOrder.IsEETDue == false)
            {
                string header = "Objednávka nepodléhá povinnosti EET";
                string mess = string.Format("Objednávka č. {0} nepodléhá povinnosti evidovat tržby. Opravdu si přejete vytvořit nové hlášení?", _ActualOrder.DocumentNumber);
                DialogResult res = StandardHTMLDialog.Show(header, mess, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (res == DialogResult.No) return;
            }

            // Prefills the editor from the order with a rate of 1.0, so the order's amounts are
            // used without conversion.
            CustomTransferData ctd = new CustomTransferData();
            double rate = 1.0;
            ctd.FillValuesByOrder(InstanceInfo.Infrastructure.BusinessCore, rate, _ActualOrder);

            FormEditTransfer dlgEET = new FormEditTransfer();
            dlgEET.TransferData = ctd;
            if (dlgEET.ShowDialog() != DialogResult.OK) return;

            // Takes the edited data back from the dialog; any result other than OK has already
            // ended the handler before anything is sent.
            ctd = dlgEET.TransferData;

            // Amounts go to the service as strings in round-trip format under the current culture.
            // The three VAT amounts stay empty strings unless the user chose to send VAT data.
            string sum = ctd.NewPaidAmount.ToString("r");
            string sum1 = string.Empty;
            string sum2 = string.Empty;
            string sum3 = string.Empty;
            if (ctd.UseVATData)
            {
                sum1 = ctd.AmountVAT1.ToString("r");
                sum2 = ctd.AmountVAT2.ToString("r");
                sum3 = ctd.AmountVAT3.ToString("r");
            }
            // The document string is sent empty.
            string doc = string.Empty;
            // Each click creates a new proxy with its own cookie container, so the session cookie
            // from SimpleLogin is reused only by the later calls on this proxy.
            DashBoardServices service = new DashBoardServices();
            // The handler is subscribed before any async call, so the reload started below reaches
            // service_EETListOrderRecordsCompleted.
            service.EETListOrderRecordsCompleted += new EETListOrderRecordsCompletedEventHandler(service_EETListOrderRecordsCompleted);
            service.CookieContainer = new CookieContainer();
            service.Url = InstanceInfo.Infrastructure.ShopInfo.getWebServiceUrl("dashboardservices.asmx");
            try
            {
                // If login fails, the handler ends with no message shown.
                ResultResponse loginResult = service.SimpleLogin(InstanceInfo.Infrastructure.ShopInfo.ExchangeUser, InstanceInfo.Infrastructure.ShopInfo.ExchangePassword, InstanceInfo.Infrastructure.ShopInfo.NestID);
                if (loginResult.Result)
                {
                    EnumEetTransferReason reason = ctd.Reason;
                    string user = getUserName();
                    string computer = getComputerName();
                    // The sender identity is built as the Windows user name, "@", and the machine
                    // name. The timestamp is the local clock converted with DateTime.ToString.
                    EETResult res = service.EETManualSendTransferForOrder(_ActualOrder.UniqueID, DateTime.Now.ToString(), sum, sum1, sum2, sum3, true, reason, user + "@" + computer, doc);
                    if (res.Result)
                    {
                        string header = "Hlášení odesláno";
                        string mess = "Bylo odesláno nové hlášení o tržbě.";

                        // A reload of the order's records is requested on both success and
                        // failure, so a record the server stored for a failed send also appears in
                        // the grid.
                        service.EETListOrderRecordsAsync(_ActualOrder.UniqueID, new EETListRecordsForOrderState(_ActualOrder));
                        StandardHTMLDialog.Show(header, mess, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        string head = "Chyba";
                        string mess = "Nelze odeslat hlášení o tržbě.";
                        // The server's message and error text are each appended on a new line when
                        // non-empty.
                        if (!string.IsNullOrEmpty(res.Message)) mess += "\r\n" + res.Message;
                        if (!string.IsNullOrEmpty(res.Error)) mess += "\r\n" + res.Error;
                        service.EETListOrderRecordsAsync(_ActualOrder.UniqueID, new EETListRecordsForOrderState(_ActualOrder));
                        StandardHTMLDialog.Show(head, mess, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // An exception from login, sending or starting the reload lands here and is shown
                // as an error. The async reload reports its own outcome through the completed
                // event instead.
                string head = "Chyba";
                string mess = "Nelze odeslat hlášení o tržbě.\n" + ex.Message;
                StandardHTMLDialog.Show(head, mess, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// When true, the send buttons, UpdateObject and DataChanged do nothing.
        /// </summary>
        public bool ReadOnly
        {
            get;
            set;
        }

        /// <summary>
        /// Name of the process user's Windows identity, used before the "@" in the sender string.
        /// </summary>
        private static string getUserName()
        {
            return System.Security.Principal.WindowsIdentity.GetCurrent().Name;
        }

        /// <summary>
        /// Machine name of the local computer, used after the "@" in the sender string.
        /// </summary>
        private static string getComputerName()
        {
            return Environment.MachineName;
        }

        /// <summary>
        /// Sends a cancellation report for the whole order after checking the records already known
        /// locally.
        /// </summary>
        void tsSendCancel_Click(object sender, EventArgs e)
        {
            if (ReadOnly) return;
            // Set to true once the user has confirmed a repeated cancellation; it then skips the
            // generic confirmation below.
            bool force = false;

            // The local checks run only when a last record exists. Otherwise the generic
            // confirmation adds a note that the cancellation goes out only if the server holds a
            // report.
            if (_ActualOrder.LastEETTransferRecord != null)
            {
                // With more than one record, only SUCCESS records are summed. For example, records
                // of +500 and -500 sum to 0, so the user must confirm sending another cancellation
                // of the last paid amount. sumPaidAmount is accumulated but not shown.
                if (_ActualOrder.EETTransferRecords.Count > 1)
                {
                    double sumOriginalAmount = 0;
                    double sumPaidAmount = 0;
                    for (int i = 0; i < _ActualOrder.EETTransferRecords.Count; i++)
                    {
                        var rec = _ActualOrder.EETTransferRecords[i];
                        if(rec.State == EetTransferRecordState.SUCCESS)
                        {
                            sumOriginalAmount += rec.OriginalAmount;
                            sumPaidAmount += rec.PaidAmount;
                        }
                    }
                    if (sumOriginalAmount == 0)
                    {
                        string header = "Součet všech hlášení je nulový";
                        string mess = string.Format("Pro objednávku č. {0} bylo odesláno několik hlášení o tržbě, v součtu za 0 Kč. \nOpravdu si přejete znovu odeslat storno hlášení o celé tržbě {1:n} Kč?", _ActualOrder.DocumentNumber, _ActualOrder.LastEETTransferRecord.PaidAmount);
                        DialogResult res = StandardHTMLDialog.Show(header, mess, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                        if (res != DialogResult.Yes) return;
                        force = true;
                    }
                }
                else
                {
                    // With exactly one record, a negative original amount in SUCCESS state is
                    // treated as a cancellation already sent and needs a Yes to repeat.
                    if (_ActualOrder.LastEETTransferRecord.OriginalAmount < 0 && _ActualOrder.LastEETTransferRecord.State == EetTransferRecordState.SUCCESS)
                    {
                        string header = "Storno hlášení již bylo odesláno";
                        string mess = string.Format("Pro objednávku č. {0} již bylo storno hlášení o tržbě {1:n} odesláno. \nOpravdu si přejete znovu odeslat storno hlášení?", _ActualOrder.DocumentNumber, _ActualOrder.LastEETTransferRecord.PaidAmount);
                        DialogResult res = StandardHTMLDialog.Show(header, mess, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                        if (res != DialogResult.Yes) return;
                        force = true;
                    }
                }
            }


            // Without force, the user confirms a generic dialog whose extra line depends on
            // whether any record is known locally.
            if (!force)
            {
                string caption = "Storno hlášení";
                string checks = string.Empty;
                if (_ActualOrder.LastEETTransferRecord == null)
                    checks = "\n\nStorno hlášení bude odesláno jen v případě, že se na serveru nějaké hlášení nachází.";
                else
                    checks = "\n\nStorno hlášení bude odesláno jen v případě, že poslední hlášení není storno.";
                string message = string.Format("Odeslat storno hlášení pro objednávku č. \"{0}\"?" + checks, _ActualOrder.DocumentNumber);
                DialogResult dlgResult = StandardHTMLDialog.Show(caption, message, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                if (dlgResult != DialogResult.OK) return;
            }

            // The reason dialog in cancel mode supplies the reason and remark sent with the
            // cancellation; closing it without OK aborts before any service call.
            FormQueryForReason fqfr = new FormQueryForReason();
            fqfr.ForCancel = true;
            DialogResult dlgRes = fqfr.ShowDialog(this.ParentForm);
            if (dlgRes != DialogResult.OK) return;

            string remark = fqfr.Remark;
            EnumEetTransferReason reason = fqfr.Reason;

            // Uses the same per-click proxy setup as the change report.
            DashBoardServices service = new DashBoardServices();
            service.EETListOrderRecordsCompleted += new EETListOrderRecordsCompletedEventHandler(service_EETListOrderRecordsCompleted);
            service.CookieContainer = new CookieContainer();
            service.Url = InstanceInfo.Infrastructure.ShopInfo.getWebServiceUrl("dashboardservices.asmx");
            try
            {
                ResultResponse loginResult = service.SimpleLogin(InstanceInfo.Infrastructure.ShopInfo.ExchangeUser, InstanceInfo.Infrastructure.ShopInfo.ExchangePassword, InstanceInfo.Infrastructure.ShopInfo.NestID);
                if (loginResult.Result)
                {
                    // Orders whose payment state is a credit-card deposit or a final credit-card
                    // payment are sent with the playground flag set.
                    bool inPlayground = false;
                    if (_ActualOrder.SelectedPaymentMethod.PaymentState == (int)OrderPaymentState.DepositCreditCard || _ActualOrder.SelectedPaymentMethod.PaymentState == (int)OrderPaymentState.FinalCreditCard)
                        inPlayground = true;
                    string user = getUserName();
                    string computer = getComputerName();
                    // The cancellation time is the local clock at the moment of sending.
                    EETResult res = service.EETSendCancelTransferForOrder(_ActualOrder.UniqueID, inPlayground, System.DateTime.Now, reason, user + "@" + computer, remark);
                    if (res.Result)
                    {
                        string header = "Storno hlášení odesláno";
                        string mess = "Storno hlášení o tržbě bylo úspěšně odesláno.";

                        service.EETListOrderRecordsAsync(_ActualOrder.UniqueID, new EETListRecordsForOrderState(_ActualOrder));
                        StandardHTMLDialog.Show(header, mess, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        string head = "Chyba";
                        string mess = "Nelze odeslat storno hlášení o tržbě.";
                        if (!string.IsNullOrEmpty(res.Message)) mess += "\r\n" + res.Message;
                        if (!string.IsNullOrEmpty(res.Error)) mess += "\r\n" + res.Error;

                        // The server can refuse a send and return an "AskForce" parameter. In that
                        // case the user is asked whether to send anyway, and only a Yes triggers a
                        // second send of the cancellation.
                        bool askForce = false;
                        // AskForce is matched case-insensitively. A missing parameter yields an
                        // empty string, which is passed to BoolFromString.
                        if (res.Parameters != null)
                        {
                            askForce = StaticFunctions.BoolFromString(getEetResultParameter(res, "AskForce"));
                        }

                        // When a retry may follow, the reload is deferred so that it is requested
                        // once, after the retry.
                        if(!askForce) service.EETListOrderRecordsAsync(_ActualOrder.UniqueID, new EETListRecordsForOrderState(_ActualOrder));

                        MessageBoxIcon icon = MessageBoxIcon.Information;

                        // Example: the server refuses with AskForce true and the user answers Yes.
                        // The same cancellation is sent again and its result replaces res.
                        // Answering No returns with no reload and no further message.
                        if (askForce)
                        {
                            mess = "Pro objednávku již bylo odesláno hlášení dříve. Opravdu si přejete odeslat nové hlášení?";
                            DialogResult forceAnswer = StandardHTMLDialog.Show(head, mess, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                            force = forceAnswer == DialogResult.Yes;
                            if (force)
                            {
                                // The confirmed retry sends the cancellation again, with the
                                // reason and remark from the cancel dialog.
                                res = service.EETSendCancelTransferForOrder(_ActualOrder.UniqueID, inPlayground, System.DateTime.Now, reason, user + "@" + computer, remark);
                                // The reload is requested after the retry whatever its result.
                                service.EETListOrderRecordsAsync(_ActualOrder.UniqueID, new EETListRecordsForOrderState(_ActualOrder));
                                if (res.Result)
                                {
                                    head = "Storno hlášení odesláno";
                                    mess = "Storno hlášení o tržbě bylo úspěšně odesláno.";
                                }
                                else
                                {
                                    head = "Chyba";
                                    mess = "Nelze odeslat hlášení o tržbě.";
                                    if (!string.IsNullOrEmpty(res.Message)) mess += "\r\n" + res.Message;
                                    if (!string.IsNullOrEmpty(res.Error)) mess += "\r\n" + res.Error;
                                    icon = MessageBoxIcon.Error;
                                }
                            }
                            else
                            {
                                return;
                            }
                        }
                        // Shows either the first failure's text, with the Information icon when no
                        // AskForce came back, or the retry's outcome.
                        StandardHTMLDialog.Show(head, mess, MessageBoxButtons.OK, icon);
                    }
                }
            }
            catch (System.Exception ex)
            {
                string head = "Chyba";
                string mess = "Nelze odeslat hlášení o tržbě.\n" + ex.Message;
                StandardHTMLDialog.Show(head, mess, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Sends a new sales report for the order. force is passed to EETSendForOrder as its second
        /// argument.
        /// </summary>
        void tsSendNew_Click(object sender, EventArgs e)
        {
            if (ReadOnly) return;
            // Becomes true when the user confirms re-sending despite an existing successful
            // report; the plain confirmation is then skipped.
            bool force = false;

            if (_ActualOrder.LastEETTransferRecord != null)
            {
                // Only SUCCESS records count toward the sums. For example, a successful 500 and a
                // failed 500 sum to 500, which is positive, so the user is asked whether to report
                // the whole sale again. The dialog shows sumToPay and the last record's paid
                // amount.
                if (_ActualOrder.EETTransferRecords.Count > 0)
                {
                    double sumOriginalAmount = 0;
                    double sumToPay = 0;
                    for (int i = 0; i < _ActualOrder.EETTransferRecords.Count; i++)
                    {
                        var rec = _ActualOrder.EETTransferRecords[i];
                        if (rec.State == EetTransferRecordState.SUCCESS)
                        {
                            sumOriginalAmount += rec.OriginalAmount;
                            sumToPay += rec.PaidAmount;
                        }
                    }
                    if (sumOriginalAmount > 0)
                    {
                        string header = "Hlášení již bylo odesláno";
                        string mess = string.Format("Pro objednávku č. {0} bylo odesláno několik hlášení o tržbě, celkem za {1:n} Kč. Opravdu si přejete znovu odeslat hlášení o celé tržbě {2:n} Kč?", _ActualOrder.DocumentNumber, sumToPay, _ActualOrder.LastEETTransferRecord.PaidAmount);
                        DialogResult res = StandardHTMLDialog.Show(header, mess, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                        if (res != DialogResult.Yes) return;
                        force = true;
                    }
                }
                else
                {
                    // Runs when a last record is set but the record collection is empty. A
                    // positive original amount in SUCCESS state counts as a report already sent.
                    if (_ActualOrder.LastEETTransferRecord.OriginalAmount > 0 && _ActualOrder.LastEETTransferRecord.State == EetTransferRecordState.SUCCESS)
                    {
                        string header = "Hlášení již bylo odesláno";
                        string mess = string.Format("Pro objednávku č. {0} již bylo hlášení o tržbě {1:n} odesláno. Opravdu si přejete znovu odeslat hlášení o tržbě?", _ActualOrder.DocumentNumber, _ActualOrder.LastEETTransferRecord.PaidAmount);
                        DialogResult res = StandardHTMLDialog.Show(header, mess, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                        if (res != DialogResult.Yes) return;
                        force = true;
                    }
                }
            }

            // Without force, the user confirms a plain send.
            if (!force)
            {
                string caption = "Nové hlášení tržby";
                string message = string.Format("Odeslat hlášení tržby pro objednávku č. \"{0}\"?", _ActualOrder.DocumentNumber);
                DialogResult dlgResult = StandardHTMLDialog.Show(caption, message, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                if (dlgResult != DialogResult.OK) return;
            }

            // Reason dialog in non-cancel mode; its reason and remark are read after a successful
            // login.
            FormQueryForReason fqfr = new FormQueryForReason();
            fqfr.ForCancel = false;
            DialogResult dlgRes = fqfr.ShowDialog(this.ParentForm);
            if (dlgRes != DialogResult.OK) return;

            DashBoardServices service = new DashBoardServices();
            service.EETListOrderRecordsCompleted += new EETListOrderRecordsCompletedEventHandler(service_EETListOrderRecordsCompleted);

            service.CookieContainer = new CookieContainer();
            service.Url = InstanceInfo.Infrastructure.ShopInfo.getWebServiceUrl("dashboardservices.asmx");
            try
            {
                ResultResponse loginResult = service.SimpleLogin(InstanceInfo.Infrastructure.ShopInfo.ExchangeUser, InstanceInfo.Infrastructure.ShopInfo.ExchangePassword, InstanceInfo.Infrastructure.ShopInfo.NestID);
                if (loginResult.Result)
                {
                    string user = getUserName();
                    string computer = getComputerName();
                    EnumEetTransferReason reason = fqfr.Reason;
                    string remark = fqfr.Remark;

                    // The first attempt carries force from the local checks, so it is true only if
                    // the user has already confirmed a repeat.
                    EETResult res = service.EETSendForOrder(_ActualOrder.UniqueID, force,reason,user + "@" + computer,remark);
                    if (res.Result)
                    {
                        string header = "Hlášení odesláno";
                        string mess = "Bylo odesláno nové hlášení o tržbě.";

                        service.EETListOrderRecordsAsync(_ActualOrder.UniqueID, new EETListRecordsForOrderState(_ActualOrder));

                        StandardHTMLDialog.Show(header, mess, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        string head = "Chyba";
                        string mess = "Nelze odeslat hlášení o tržbě.";
                        if (!string.IsNullOrEmpty(res.Message)) mess += "\r\n" + res.Message;
                        if (!string.IsNullOrEmpty(res.Error)) mess += "\r\n" + res.Error;

                        bool askForce = false;
                        if (res.Parameters != null)
                        {
                            askForce = StaticFunctions.BoolFromString(getEetResultParameter(res, "AskForce"));
                        }

                        // The reload is deferred in the same way as in the cancellation path when
                        // a retry may follow.
                        if (!askForce) service.EETListOrderRecordsAsync(_ActualOrder.UniqueID, new EETListRecordsForOrderState(_ActualOrder));
                        MessageBoxIcon icon = MessageBoxIcon.Information;

                        if (askForce)
                        {
                            mess = "Pro objednávku již bylo odesláno hlášení dříve. Opravdu si přejete odeslat nové hlášení?";
                            DialogResult forceAnswer = StandardHTMLDialog.Show(head, mess, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                            force = forceAnswer == DialogResult.Yes;
                            if (force)
                            {
                                // The retry is sent with force true, because it runs only after a
                                // Yes.
                                res = service.EETSendForOrder(_ActualOrder.UniqueID, force, reason, user + "@" + computer, remark);
                                service.EETListOrderRecordsAsync(_ActualOrder.UniqueID, new EETListRecordsForOrderState(_ActualOrder));
                                if (res.Result)
                                {
                                    head = "Nové hlášení odesláno";
                                    mess = "Bylo odesláno nové hlášení o tržbě.";
                                }
                                else
                                {
                                    head = "Chyba";
                                    mess = "Nelze odeslat hlášení o tržbě.";
                                    if (!string.IsNullOrEmpty(res.Message)) mess += "\r\n" + res.Message;
                                    if (!string.IsNullOrEmpty(res.Error)) mess += "\r\n" + res.Error;
                                    icon = MessageBoxIcon.Error;
                                }
                            }
                            else
                            {
                                // Declining the retry returns with no reload and no further
                                // message.
                                return;
                            }
                        }
                        StandardHTMLDialog.Show(head, mess, MessageBoxButtons.OK, icon);
                    }
                }
            }
            catch (System.Exception ex)
            {
                string head = "Chyba";
                string mess = "Nelze odeslat hlášení o tržbě.\n" + ex.Message;
                StandardHTMLDialog.Show(head, mess, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        /// <summary>
        /// Completes the async reload started by the send handlers. Results are dropped for a
        /// disposed control, a failed or cancelled call, or an unsuccessful service result.
        /// </summary>
        void service_EETListOrderRecordsCompleted(object sender, EETListOrderRecordsCompletedEventArgs e)
        {
            if (this.IsDisposed) return;
            if (e.Error != null || e.Cancelled) return;
            if (e.Result.Result)
            {
                string orderUid = null;
                // The user state carries the UniqueID of the order that was current when the
                // request started.
                if (e.UserState != null && e.UserState is EETListRecordsForOrderState)
                {
                    EETListRecordsForOrderState state = (EETListRecordsForOrderState)e.UserState;
                    orderUid = state.OrderUniqueID;
                }

                // Records are merged only while the control still holds that same order, so a
                // reply arriving after the user moved to another order is ignored.
                if (_ActualOrder != null && orderUid != null && _ActualOrder.UniqueID == orderUid)
                {
                    if (e.Result.TransferRecords != null)
                    {
                        // Locking on the order serializes merges when several replies arrive.
                        lock(_ActualOrder)
                        {
                            foreach (EETRecordInfo record in e.Result.TransferRecords)
                            {
                                // Only records whose guid is not yet in the collection are added;
                                // records already present keep their local values.
                                if (_ActualOrder.EETTransferRecords.FindByGuid(record.guid) == null)
                                {
                                    EetTransferRecord transferRecord = new EetTransferRecord(InstanceInfo.Infrastructure.BusinessCore);
                                    transferRecord.Order = _ActualOrder;
                                    updateEETTransferRecord(transferRecord, record);
                                    _ActualOrder.EETTransferRecords.Add(transferRecord);
                                }
                            }
                            // The order is saved after the merge, even when no record was added.
                            _ActualOrder.Save();

                            // RefreshAllData is marshalled to the codebook's thread when the event
                            // is raised on another thread.
                            if (_codebook.InvokeRequired)
                                _codebook.Invoke(new Action(() => _codebook.RefreshAllData()));
                            else
                                _codebook.RefreshAllData();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the value of the first parameter whose key equals paramName, ignoring case, so a
        /// key of "askforce" matches "AskForce". A null result, null parameters or no match give an
        /// empty string.
        /// </summary>
        private string getEetResultParameter(EETResult result, string paramName)
        {
            if (result == null) return string.Empty;
            if (result.Parameters == null) return string.Empty;
            foreach (KeyValue parameter in result.Parameters)
            {
                if (string.Compare(parameter.Key, paramName, true) == 0) return parameter.Value;
            }
            return string.Empty;
        }

        /// <summary>
        /// Async user state holding only the order's UniqueID, copied at construction, so the
        /// completion handler compares ids rather than order objects.
        /// </summary>
        internal class EETListRecordsForOrderState
        {
            public string OrderUniqueID;
            public EETListRecordsForOrderState(Order order)
            {
                OrderUniqueID = order.UniqueID;
            }
        }

        #region IIntegrableEditControl Members

        /// <summary>
        /// Raised by DataChanged unless the tab is read-only.
        /// </summary>
        public event EventHandler OnDataChanged;

        /// <summary>
        /// Ovladací prvek pro úpravu dat, ale bez master okna
        /// </summary>
        public IMasterEditControl Owner
        {
            get { return _Owner; }
            set { _Owner = value; }
        }

        public DesignerInfrastructure Infrastructure
        {
            get { return _Infrastructure; }
            set 
            { 
                _Infrastructure = value;
                _codebook.Infrastructure = value;
            }
        }

        /// <summary>
        /// Set by DataChanged and cleared by IndexChanged.
        /// </summary>
        bool _isDataChanged = false;

        /// <summary>
        /// Vyvolá se, když master okno zmení záznam
        /// </summary>
        public void IndexChanged()
        {
            // Switching records resets the changed flag and passes the current order to the
            // codebook.
            _isDataChanged = false;
            showData();
        }

        /// <summary>
        /// Vyvolá se, když v master okně zmení aktivní jazyk
        /// </summary>
        public void ActiveLanguageChanged() { }

        /// <summary>
        /// Vyvolá se, když v master okně zmení aktivní měnu
        /// </summary>
        public void DefaultCurrencyChanged() { }

        /// <summary>
        /// The setter keeps only an Order; an item of any other type sets the field to null.
        /// </summary>
        public BaseBusinessObject ActualItem
        {
            get { return _ActualOrder; }
            set { _ActualOrder = value as Order; }
        }

        /// <summary>
        /// The private setter is not used in this class, so the value stays null.
        /// </summary>
        public BaseBusinessObject CreatedItem
        {
            get;
            private set;
        }

        /// <summary>
        /// Provede uložení změn, neměnit ActualItem
        /// </summary>
        /// <param name="showMessage">TRUE znamená zobrazení message, pokud je to třeba</param>
        /// <param name="checkVersion">TRUE znamená, že se musí ověrovat verzování a chovat se podle toho
        ///                            false znamená, verzování se nezohledňuje - Jako by verze nebyla</param>
        /// <returns></returns>
        public bool UpdateObject(bool showMessage, bool checkVersion)
        {
            // Nothing is saved here; the method returns true unless the tab is read-only.
            if (ReadOnly) return false;
           return true;
        }

        /// <summary>
        /// Provolá se when se něco změnění v aktivním controlu.
        /// Ovladací prvek pak informuje své rodiče, že byla změněna data
        /// </summary>
        public void DataChanged()
        {
            // A read-only tab neither sets the flag nor raises the event.
            if (ReadOnly) return;
            _isDataChanged = true;
            if (OnDataChanged != null)
                OnDataChanged(this, EventArgs.Empty);
        }

        public bool IsDataChanged
        {
            get { return _isDataChanged; }
        }

        public UserControl ClientUserControl
        {
            get { return this; }
        }

        /// <summary>
        /// Stored by the write-only EditorMode property; nothing else in this class reads it.
        /// </summary>
        private EditorModes _EditorMode;
        public EditorModes EditorMode
        {
            set { _EditorMode = value; }
        }

        public IMasterEditForm MasterEditForm
        {
            set { _MasterEditForm = value; }
        }

        /// <summary>
        /// Provede překreslení GUI kvůli aktivnímu jazyku.
        /// </summary>
        public void UpdateGUI()
        {
            // Localizes the control's texts through the language manager, so Infrastructure must
            // be set first.
            _Infrastructure.LanguageManager.LocalizeControl(this);
        }

        /// <summary>
        /// Provede vytvoření nového objektu.
        /// </summary>
        /// <returns></returns>
        public BaseBusinessObject CreateNewItem()
        {
            // This tab creates no items and returns null.
            return null;
        }

        /// <summary>
        /// Vyvolá provedení QueryFocus na výchozí control
        /// </summary>
        public void FocusDefaultControl()
        {
        }

        /// <summary>
        /// Text returned by CurrentWindowText.
        /// </summary>
        string Title = "EET";
        public string CurrentWindowText
        {
            get { return Title; }
        }

        /// <summary>
        /// Returns the incoming item unchanged, so the change is never altered or vetoed here.
        /// </summary>
        public BaseBusinessObject OnActualItemChanging(BaseBusinessObject item)
        {
            return item;
        }

        /// <summary>
        /// Provede refresh 1 záznamu v komponentě, pokud se tato metoda neimplementuje, tak se vrací FALSE
        /// </summary>
        /// <param name="index"></param>
        /// <param name="dataCollection"></param>
        /// <returns></returns>
        public bool RefreshItemInCollection(int index, SortedCollection dataCollection)
        {
            // Delegates entirely to the owner control; a null Owner throws a
            // NullReferenceException.
            return _Owner.RefreshItemInCollection(index, dataCollection);
        }

        /// <summary>
        /// Vyvolá se přímo po funkci Close formu, odchytává zavření formu
        /// </summary>
        public void MasterFormClosing()
        {

        }

        public void BeforeMasterFormClosing()
        {

        }

        /// <summary>
        /// The tab is always reported as visible.
        /// </summary>
        public bool IsTabVisible
        {
            get { return true; }
        }

        public TabControl ParentTabControl
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// Passes the current order, which may be null, to the codebook.
        /// </summary>
        private void showData()
        {
            _codebook.Order = _ActualOrder;
        }

        /// <summary>
        /// Copies every field of a server record onto a local record. FIK, BKP and PKP map to the
        /// received id, the signing code digest and the signing code. The three enum fields go
        /// through the name-based conversions below.
        /// </summary>
        private void updateEETTransferRecord(EetTransferRecord transferRecord, EETRecordInfo recordInfo)
        {
            if (transferRecord == null) throw new ArgumentNullException("transferRecord");
            if (recordInfo == null) throw new ArgumentNullException("recordInfo");

            transferRecord.guid = recordInfo.guid;
            // A new EetProvider is built from the provider code for each record.
            transferRecord.EetProvider = new EetProvider(InstanceInfo.Infrastructure.BusinessCore, recordInfo.ProviderCode);
            transferRecord.CreatedOn = recordInfo.CreatedOn;
            transferRecord.TransferDate = recordInfo.TransferDate;
            transferRecord.TransferDocId = recordInfo.TransferDocID;
            transferRecord.State = convertState(recordInfo.State);
            transferRecord.AmountNoVAT = recordInfo.AmountNoVAT;
            transferRecord.AmountVAT1 = recordInfo.AmountVAT1;
            transferRecord.AmountVAT2 = recordInfo.AmountVAT2;
            transferRecord.AmountVAT3 = recordInfo.AmountVAT3;
            transferRecord.VAT1 = recordInfo.VAT1;
            transferRecord.VAT2 = recordInfo.VAT2;
            transferRecord.VAT3 = recordInfo.VAT3;
            transferRecord.PaidAmount = recordInfo.PaidAmount;
            transferRecord.OriginalAmount = recordInfo.OriginalAmount;
            transferRecord.OriginalCurrency = recordInfo.OriginalCurrency;
            transferRecord.RateToMainCurrency = recordInfo.RateToMainCurrency;
            transferRecord.ReceivedTransferID = recordInfo.FIK;
            transferRecord.SigningCodeDigest = recordInfo.BKP;
            transferRecord.SigningCode = recordInfo.PKP;
            transferRecord.Errors = recordInfo.Errors;
            transferRecord.Warnings = recordInfo.Warnings;
            transferRecord.IsWarning = recordInfo.IsWarning;
            transferRecord.IsPostponed = recordInfo.IsPostponed;
            transferRecord.Mode = recordInfo.Mode;
            transferRecord.SendOn = recordInfo.SendOn;
            transferRecord.IsTest = recordInfo.IsTest;
            transferRecord.ServerDate = recordInfo.ServerDate;
            transferRecord.ServerAsTest = recordInfo.ServerAsTest;
            transferRecord.InPlaygroundMode = recordInfo.InPlaygroundMode;
            transferRecord.Remark = recordInfo.Remark;
            transferRecord.Reason = recordInfo.Reason;
            transferRecord.InsertMethod = convertInsertMethod(recordInfo.InsertMethod);
            transferRecord.InsertedBy = recordInfo.InsertedBy;
            transferRecord.TransferType = convertTransferType(recordInfo.TransferType);
        }

        #region  Conversions

        /// <summary>
        /// Converts by member name, not numeric value, so a server name that the local enum lacks
        /// gives UNDEFINED. The IsDefined check with a string is case-sensitive.
        /// </summary>
        private EetTransferType convertTransferType(dashboardservices.EetTransferType value)
        {
            string val = value.ToString();
            if (Enum.IsDefined(typeof(EetTransferType), val))
            {
                return (EetTransferType)Enum.Parse(typeof(EetTransferType), val);
            }
            else
                return EetTransferType.UNDEFINED;
        }

        /// <summary>
        /// Uses the same name-based mapping; unknown names give UNKNOWN.
        /// </summary>
        private EnumEetInsertMethod convertInsertMethod(dashboardservices.EnumEetInsertMethod value)
        {
            string val = value.ToString();
            if (Enum.IsDefined(typeof(EnumEetInsertMethod), val))
            {
                return (EnumEetInsertMethod)Enum.Parse(typeof(EnumEetInsertMethod), val);               
            }
            else
                return EnumEetInsertMethod.UNKNOWN;
        }

        /// <summary>
        /// Maps the record state by name; unknown names give UNKNOWN, which never counts as SUCCESS
        /// in the send handlers' sums.
        /// </summary>
        private EetTransferRecordState convertState(dashboardservices.EetTransferRecordState wsState)
        {
            string val = wsState.ToString();
            if (Enum.IsDefined(typeof(EetTransferRecordState), val))
            {
                return (EetTransferRecordState)Enum.Parse(typeof(EetTransferRecordState), val);
            }
            else
                return EetTransferRecordState.UNKNOWN;
        }

        #endregion

        /// <summary>
        /// Disposes the designer components and then calls base disposal, which also disposes child
        /// controls such as the codebook.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the codebook docked to fill the control. ModuleID and Infrastructure start empty
        /// and are set later by the constructor and the Infrastructure setter.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._codebook = new EetTransfersCodebook();
            this.SuspendLayout();
            // 
            // _codebook
            // 
            this._codebook.ActiveFilterColor = System.Drawing.Color.Red;
            this._codebook.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(196)))), ((int)(((byte)(218)))), ((int)(((byte)(250)))));
            this._codebook.DataCollection = null;
            this._codebook.Dock = System.Windows.Forms.DockStyle.Fill;
            this._codebook.DownloadAllText = "Stáhnout vše ze serveru";
            this._codebook.DownloadChangedText = "Stáhnout změny ze serveru";
            this._codebook.ExportFileName = "";
            this._codebook.FastFilters = null;
            this._codebook.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._codebook.HeaderSubtitle = "";
            this._codebook.HeaderText = "EET hlášení";
            this._codebook.HelpTopic = null;
            this._codebook.ImportFileName = "";
            this._codebook.InfoPanelPosition = Quaretix.InShop.Designer.Codebooks.BaseCodebook.InfoPanelPositionEnum.None;
            this._codebook.InfoPanelVisible = false;
            this._codebook.InfoText = "";
            this._codebook.InfoTextName = null;
            this._codebook.Infrastructure = null;
            this._codebook.Location = new System.Drawing.Point(0, 0);
            this._codebook.MasterModalDialog = null;
            this._codebook.ModuleID = new System.Guid("00000000-0000-0000-0000-000000000000");
            this._codebook.MultiSelect = true;
            this._codebook.Name = "_codebook";
            this._codebook.Order = null;
            this._codebook.ShowAsModal = false;
            this._codebook.ShowDetailClientArea = false;
            this._codebook.Size = new System.Drawing.Size(764, 412);
            this._codebook.SynchronizationText = "Synchronizace dat";
            this._codebook.TabIndex = 0;
            this._codebook.Tip = null;
            this._codebook.UseGridCache = false;
            // 
            // EETOrderTab
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._codebook);
            this.Name = "EETOrderTab";
            this.Size = new System.Drawing.Size(764, 412);
            this.ResumeLayout(false);
        }

    }
}
