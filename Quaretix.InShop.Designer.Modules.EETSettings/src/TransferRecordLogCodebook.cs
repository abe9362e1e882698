/*
 * Shows the log of send attempts for one EET transfer record in a grid. The first read of
 * LogRecords downloads the entries from the dashboard web service: it logs in with the shop's
 * exchange credentials, then asks for the logs of TransferRecord's guid. PrepareData wraps those
 * entries in a sorted TransferRecordLogInfoCollection, and CellValueNeeded formats each cell as
 * the grid draws it. TransferRecord must be set before PrepareData runs; if it is not, the
 * download fails and ends in the error dialog. Errors while downloading or wrapping are shown in a
 * dialog and not rethrown.
 */
using System;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.Modules.EETSettings.dashboardservices;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Modules;

namespace Quaretix.InShop.Designer.Modules.EETSettings
{
    public class TransferRecordLogCodebook : BaseCodebook
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Its guid chooses which log is downloaded. It is read only inside DownloadLogRecords.
        /// </summary>
        private EetTransferRecord _transferRecord;
        /// <summary>
        /// Null means nothing has been downloaded yet, or the last download failed. Each read of
        /// LogRecords therefore tries again until it gets data.
        /// </summary>
        private EETRecordLogInfo[] _logRecords;

        public TransferRecordLogCodebook()
        {
            InitializeComponent();

            // Each name except RowNo is read from TransferRecordLogInfo by its case-insensitive
            // GetValue; RowNo is computed in CellValueNeeded. Headers pair with names by position,
            // so both lists must keep the same order and count of 12.
            DataGrid.VisibleColumns = "RowNo;CreatedOn;PaidAmount;State;SendOn;TransferDocID;IsTest;IsPostponed;Errors;Warnings;Message;Response".Split(';');
            DataGrid.ColumnHeaders = "Č.;Datum;Částka CZK;Stav;Odesláno;Č. účtenky;Testovací;Odloženo;Chyba;Varování;Kompletní zpráva;Kompletní odpověď".Split(';');

            HeaderText = "Pokusy o odeslání hlášení tržby";
            HeaderSubtitle = "";
            ToolStrip.Visible = false;

            //zakazani kontextoveho menu
            DataGrid.ContextMenuStrip.Enabled = false;
            DataGrid.ContextMenu = null;
            ContextMenuUpdated = true;
        }

        public override string WindowCaption
        {
            get
            {
                return "Výpis logu hlášení tržby";
            }
        }

        public EetTransferRecord TransferRecord
        {
            get { return _transferRecord; }
            set { _transferRecord = value; }
        }

        public EETRecordLogInfo[] LogRecords
        {
            get
            {
                // A failed login, a false result or an exception leaves _logRecords null, and null
                // is returned.
                if (_logRecords == null)
                    DownloadLogRecords();
                return _logRecords;
            }
            set { _logRecords = value; }
        }

        public override void PrepareData()
        {
            base.PrepareData();
            try
            {
                // When no records could be downloaded, DataCollection is left unchanged. A
                // FormatException from an unknown state while the items are built also ends up in
                // the catch below.
                if (LogRecords != null)
                    DataCollection = new SortedCollection(new TransferRecordLogInfoCollection(InstanceInfo.Infrastructure.BusinessCore, LogRecords));
            }
            catch (Exception ex)
            {
                string caption = getText("captionError", "Chyba");
                string text = "Chyba při čtení logu hlášení tržby ze serveru: " + ex.Message;
                StandardHTMLDialog.Show(caption, text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        void DownloadLogRecords()
        {
            try
            {
                DashBoardServices service = new DashBoardServices();
                // A fresh CookieContainer lets the session cookie set by SimpleLogin travel with
                // the following EETGetRecordLogs call on the same proxy.
                service.Url = InstanceInfo.Infrastructure.ShopInfo.getWebServiceUrl("dashboardservices.asmx");
                service.CookieContainer = new System.Net.CookieContainer();
                ResultResponse response = service.SimpleLogin(InstanceInfo.Infrastructure.ShopInfo.ExchangeUser, InstanceInfo.Infrastructure.ShopInfo.ExchangePassword, InstanceInfo.Infrastructure.ShopInfo.NestID);
                // If the login is refused, nothing is downloaded and no message is shown.
                if (response.Result)
                {
                    // stahnout log hlaseni o trzbe ze serveru
                    EETRecordLogsResult result = service.EETGetRecordLogs(TransferRecord.guid);
                    if (result.Result)
                        _logRecords = result.RecordLogs;
                }
            }
            catch (Exception ex)
            {
                string caption = getText("captionError", "Chyba");
                string text = "Chyba při čtení logu hlášení tržby ze serveru: " + ex.Message;
                StandardHTMLDialog.Show(caption, text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Empty override, so the base class's check does not run for this view.
        /// </summary>
        protected override void showIfAgendIsChangedOnServer()
        {
            // nic
        }

        protected override void CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            base.CellValueNeeded(sender, e);

            if (DataGrid.GridDefinition.Columns[e.ColumnIndex].Name == "RowNo")
            {
                // Row numbers are 1-based: row index 0 shows 1.
                e.Value = e.RowIndex + 1;
            }
            else
            {
                // The cast relies on the collection holding IInShopItem objects, which
                // TransferRecordLogInfoCollection provides.
                IInShopItem item = (IInShopItem)DataCollection.BasicCollection[e.RowIndex];
                object val = item.GetValue(DataGrid.GridDefinition.Columns[e.ColumnIndex].Name);

                if (val == null)
                    e.Value = "—";
                else if (val is DateTime)
                {
                    DateTime d = (DateTime)val;
                    // DateTime.MinValue marks an unset time, for example a SendOn that was never
                    // filled; like null, it is shown as a dash.
                    if (d == DateTime.MinValue)
                        e.Value = "—";
                    else
                        e.Value = d;
                }
                else if (val is bool)
                {
                    bool b = (bool)val;
                    if (b)
                        e.Value = "Ano";
                    else
                        e.Value = "Ne";
                }
                else if (val is double)
                {
                    double i = (double)val;
                    // Int32.MinValue serves as the "no value" marker for numbers, so a double
                    // equal to -2147483648 also shows as empty.
                    if (i == Int32.MinValue)
                        e.Value = "";
                    else
                        e.Value = val;
                }
                else if (val is Int32)
                {
                    Int32 i = (Int32)val;
                    if (i == Int32.MinValue)
                        e.Value = "";
                    else
                        e.Value = val;
                }
                else
                    e.Value = val;

                // e.Value is never null here, because null was already replaced by a dash. A state
                // such as X is looked up under the key "TransferState.X", and the raw name is the
                // fallback.
                if (DataGrid.GridDefinition.Columns[e.ColumnIndex].Name.ToLower() == "state")
                {
                    string stateStr = e.Value.ToString();
                    e.Value = getText(String.Format("TransferState.{0}", stateStr), stateStr);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }
}
