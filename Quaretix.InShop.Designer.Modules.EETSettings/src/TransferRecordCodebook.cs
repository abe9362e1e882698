/*
 * Shows a read-only grid of sales records fetched from the shop's dashboard web service,
 * optionally narrowed to successful, queued or failed ones. The caller sets the filter flags
 * before PrepareData runs. PrepareData then logs in, requests the records and wraps them in a
 * TransferRecordInfoCollection. The grid pulls each cell through CellValueNeeded, which reads the
 * item property named by the column and turns nulls, minimum dates, booleans and sentinel numbers
 * into display text. Any exception from the service calls or from building the collection is
 * caught and shown in an error dialog instead of propagating.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.Modules.EETSettings.dashboardservices;
using Quaretix.InShop.Modules;

namespace Quaretix.InShop.Designer.Modules.EETSettings
{
	public class TransferRecordCodebook: BaseCodebook
	{
        /// <summary>
        /// The three flags are read only in PrepareData, so they must be set before it runs. All
        /// three are passed to the server as they are, and the header text gives OnlyErrors
        /// precedence over OnlyQueue, then OnlySucceeded.
        /// </summary>
        public bool OnlySucceeded {get; set;}
        public bool OnlyErrors {get; set;}
        public bool OnlyQueue {get; set;}

        public override string WindowCaption
        {
            get { return "Výpis tržeb"; }
        }

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public TransferRecordCodebook() : base()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            // The column names are matched case-insensitively against TransferRecordInfo property
            // names, except RowNo, which CellValueNeeded computes. Both lists hold 26 entries in
            // the same order, so a new column must be added at the same position in both.
            DataGrid.VisibleColumns = "RowNo;CreatedOn;OrderDocumentNumber;PaidAmount;PaymentName;State;SendOn;TransferDocID;IsTest;IsPostponed;FIK;IsValidlyRegistered;AttemptsCount;LastAttemptDate;Errors;Warnings;Repeat;BKP;PKP;OrderDomain;AmountVAT1;VAT1;AmountVAT2;VAT2;AmountVAT3;VAT3".Split( ';');
            DataGrid.ColumnHeaders = "Č.;Datum;Objednávka;Částka CZK;Platba;Stav;Odesláno;Č. účtenky;Testovací;Odloženo;FIK;Platně evidováno;Počet pokusů;Poslední pokus;Chyba;Varování;Opakovat;BKP;PKP;Obj. na doméně;Zákl. DPH 1; DPH 1;Zákl. DPH 2;DPH 2;Zákl. DPH 3;DPH 3".Split( ';');
            HeaderText = "Tržby k evidenci v EET";
            HeaderSubtitle = "";
            
            ToolStrip.Visible = false;
            DataGrid.ContextMenuStrip.Enabled = false;
            DataGrid.ContextMenu = null;

            ContextMenuUpdated = true;
       }

        public override void PrepareData()
        {
            if (OnlyErrors)
                HeaderText = "Chybová hlášení tržeb EET";
            else if (OnlyQueue)
                HeaderText = "Fronta čekajících hlášení tržeb EET";
            else if (OnlySucceeded)
                HeaderText = "Úspěšná hlášení tržeb EET";

            // The base preparation runs before the fetch, so the DataCollection assigned below
            // replaces whatever it set. If the login or the listing reports failure, nothing is
            // assigned here and no message is shown.
            base.PrepareData();

            try
            {
                DashBoardServices dds = new DashBoardServices();

                dds.Url = InstanceInfo.Infrastructure.ShopInfo.getWebServiceUrl("dashboardservices.asmx");
                // A fresh cookie container lets cookies set by the SimpleLogin response be sent
                // with the EETListRecords call on the same proxy.
                dds.CookieContainer = new System.Net.CookieContainer();
                ResultResponse rr = dds.SimpleLogin(InstanceInfo.Infrastructure.ShopInfo.ExchangeUser, InstanceInfo.Infrastructure.ShopInfo.ExchangePassword, InstanceInfo.Infrastructure.ShopInfo.NestID);
                if (rr.Result)
                {
                    EETListRecordsResult res = dds.EETListRecords(1000, 30, OnlySucceeded, OnlyQueue, OnlyErrors);
                    if (res.Result)
                        DataCollection = new SortedCollection(new TransferRecordInfoCollection(InstanceInfo.Infrastructure.BusinessCore, res.TransferRecords));
                }                
            }
            catch (Exception ex)
            {
                // This also catches the FormatException thrown when a record's state name has no
                // counterpart in the business-layer enum, because the collection is built inside
                // the try block.
                string caption = getText("captionError", "Chyba");
                string text = "Chyba při čtení záznamů o tržbách ze serveru: " + ex.Message;                
                StandardHTMLDialog.Show(caption, text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// The empty body turns the base check into a no-op for this list.
        /// </summary>
        protected override void showIfAgendIsChangedOnServer()
        {
        }        

        protected override void CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            base.CellValueNeeded(sender, e);
            
            // The row number is one-based and is taken from the grid row index, so row index 0
            // shows 1.
            if (DataGrid.GridDefinition.Columns[e.ColumnIndex].Name == "RowNo")
            {
                 e.Value = (e.RowIndex+1);
            }
            else
            {
                // The grid row index is used directly as the index into the collection's items.
                IInShopItem item = (IInShopItem)this.DataCollection.BasicCollection[e.RowIndex];
                // GetValue returns null for a name that matches no property, and the null case
                // below then shows a dash.
                object val = item.GetValue(DataGrid.GridDefinition.Columns[e.ColumnIndex].Name);

                // For example, a LastAttemptDate of DateTime.MinValue shows "—", IsTest true shows
                // "Ano", and an AttemptsCount equal to int.MinValue shows an empty cell.
                if (val == null) 
                    e.Value = "—"; 
                else if (val is DateTime)
                {
                    DateTime dt = (DateTime)val;
                    if (dt == DateTime.MinValue)
                        e.Value = "—"; 
                    else
                        e.Value = dt; 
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
                    double d = (double)val;                    
                    // Doubles are compared against int.MinValue, so only a double holding exactly
                    // that value is blanked.
                    if (d == int.MinValue)
                        e.Value = "";
                    else                        
                        e.Value = val;
                }
                else if (val is int)
                {
                    int i = (int)val;
                    if (i == int.MinValue)
                        e.Value = "";
                    else
                        e.Value = val;
                }
                else
                    e.Value = val;

                // The state value has already passed through the cases above, so here it is the
                // enum itself. Its name is used as a lookup key: a state named X is looked up as
                // "TransferState.X", and the raw name is the fallback.
                if (DataGrid.GridDefinition.Columns[e.ColumnIndex].Name.ToLower() == "state")
                {
                    string strState = e.Value.ToString();
                    e.Value = getText("TransferState." + strState, strState);
                }
            }             
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}
		#endregion

   }
}
