/*
 * Runs the mailing export as a sequence of reported steps against the web server through the
 * shared DataTransporter and UserData. Unless UserData asks for completion of a finished mailing,
 * it can first show a preview dialog on its own STA thread. It then logs in and sends either the
 * full mailing, a mailing limited to account groups, or a test mailing to the recipients chosen in
 * the preview. In completion mode it sends only the complete-mailing request. Each step is
 * announced with Next before its request, and a cancel flag set by Next ends the action with
 * ESCANCEL before that request is sent.
 */
using System.Collections;

using Quaretix.InShop.DataTransfer;


namespace Quaretix.InShop.DataExchange
{
    /// <summary>
    /// Operace do vzdálené databáze - Mailing
    /// </summary>
    public class MailingAction : BaseExchangeAction
    {
        private DataTransporter _Transfer;
        private UserData _UserData;

        protected override void Load()
        {
            // Matches the number of steps ProcessAction announces in the sending branch: with
            // preview, MAILINGPREVIEW, LOGIN and the send step make 3; without it, LOGIN and the
            // send step make 2.
            _Count = _UserData.WithPreview ? 3 : 2; // připojení + spuštění + zobrazení náhledu - pokud existuje
            base.Load();
        }
        /// <summary>
        /// Zahájí proces exportu do Mailingu
        /// </summary>
        /// <param name="Transfer">Instance objektu pro datovou výměnu</param>
        /// <param name="UserData">Objekt s aktuální konfigurací</param>
        public MailingAction(Quaretix.InShop.DataTransfer.DataTransporter Transfer, Quaretix.InShop.DataTransfer.UserData UserData)
        {
            _Transfer = Transfer;
            _UserData = UserData;
        }

        /// <summary>
        /// Spustí akci
        /// </summary>
        /// <returns>Výsledný stav akce</returns>
        protected override EnumFinishState ProcessAction()
        {
            // These stay false and empty unless the preview dialog is confirmed in test mode; they
            // then switch the send step to TESTSENDMAILING.
            bool onlyTest = false;
            string testRecipients = string.Empty;
            if (!_UserData.CompleteMailing)
            {
                // pokud je nastaven náhled - zobrazí náhled nyní, aby to nemuselo procházet všechny kroky Exportu
                if (_UserData.WithPreview )
                {
                    Next(EnumAction.MAILINGPREVIEW.ToString(), 1, EnumFinishState.ESDOING, out _Cancel);
                    if (_Cancel)
                        return EnumFinishState.ESCANCEL;

                    PreviewForm formPreview = new PreviewForm();
                    formPreview.Url = this._UserData.ConfigTable.WWWAddress;
                    // Windows Forms dialogs need a single-threaded apartment, so the preview runs
                    // on a new STA thread; Join blocks this action until the dialog closes, so the
                    // form's fields are read only after the user has answered.
                    System.Threading.ThreadStart start = new System.Threading.ThreadStart(formPreview.ShowPreviewForm);
                    System.Threading.Thread myThread = new System.Threading.Thread(start);
                    myThread.SetApartmentState(System.Threading.ApartmentState.STA);
                    myThread.Start();
                    myThread.Join();

                    if (formPreview.OnlyTest)
                    {
                        onlyTest = true;
                        testRecipients = formPreview.TestRecipients;
                    }

                    // A dialog closed without OK cancels the whole action before any login request
                    // is sent.
                    if (!formPreview.Result)
                        return EnumFinishState.ESCANCEL;
                }
                
                
                Next(EnumAction.LOGIN.ToString(), 2, EnumFinishState.ESSUCCESS, out _Cancel);
                if (_Cancel)
                    return EnumFinishState.ESCANCEL;
                //připojí se na server
                _Transfer.SendWWWRequest(DataTransporter.EnumWWWAction.WwwLogin);
                

                if (!onlyTest)
                {
                    //mailing
                    Next(EnumAction.SENDMAILING.ToString(), 3, EnumFinishState.ESSUCCESS, out _Cancel);
                    if (_Cancel)
                        return EnumFinishState.ESCANCEL;
                    // A null AccountGroups means no group filter; otherwise the groups go out as
                    // the "accountgroups" parameter of the account-group variant of the send
                    // request.
                    if (_UserData.AccountGroups == null)
                        _Transfer.SendWWWRequest(DataTransporter.EnumWWWAction.WwwSendMailing);
                    else
                    {
                        Hashtable ht = new Hashtable();
                        ht["accountgroups"] = _UserData.AccountGroups;
                        _Transfer.SendWWWRequest(DataTransporter.EnumWWWAction.WwwSendMailingAccountGroup, ht);
                    }
                }
                else
                {
                    //test  mailing
                    Next(EnumAction.TESTSENDMAILING.ToString(), 3, EnumFinishState.ESSUCCESS, out _Cancel);
                    if (_Cancel)
                        return EnumFinishState.ESCANCEL;
                    Hashtable ht = new Hashtable();
                    ht.Add ("recipients", testRecipients);
                    _Transfer.SendWWWRequest(DataTransporter.EnumWWWAction.WwwSendMailingTest, ht);
                }

                //vše v pořádku - spustí se na straně WWW serveru
                this.RunFinishSubAction(EnumFinishState.ESSUCCESS); return EnumFinishState.ESSUCCESS;
            }
            else
            {
                //mailing - dokončení po mailingu
                Next(EnumAction.COMPLETEMAILING.ToString(), 2, EnumFinishState.ESDOING, out _Cancel);
                if (_Cancel)
                    return EnumFinishState.ESCANCEL;
                _Transfer.SendWWWRequest(DataTransporter.EnumWWWAction.WwwCompleteMailing);

                RunFinishSubAction(EnumFinishState.ESSUCCESS);
                return EnumFinishState.ESSUCCESS;
            }
        }

    }
}
