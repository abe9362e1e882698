/*
 * Drives the EET tab of an order's editor in the Designer window, with an order created under the
 * same unique ID in both the shop database and the Designer's database. WithOrderTab builds that
 * setup, opens the order from the orders list, selects the last tab, and hands the window, the
 * tab, its order and the shop connection to each test. The tests click the tab's toolbar buttons
 * through EETDesigner.Answering, which gives each form shown in turn to the next answer and
 * returns what was shown. They then check the reports stored on the order, in the Designer's
 * database and in the shop's.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Designer;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.Modules.EETSettings;
using Quaretix.InShop.Designer.Modules.Orders;
using Xunit;

namespace Quaretix.InShop.Tests.EET
{
    /// <summary>
    /// The EET tab of an order's editor (EETOrderTab): the order opened from the orders module's list
    /// in its editor, which hosts the tab the EET module gives for the type Order
    /// (IIntegratedModule.getItemEditorTab). Its reports go to the shop server's stand-in; the order
    /// is in both databases under one unique ID.
    /// </summary>
    [Xunit.Collection("WinForms")]
    public class EETOrderTabTests
    {
        /// <summary>
        /// Used for both AddOrder calls, so the two orders carry the same unique ID.
        /// </summary>
        const string OrderID = "EET-TEST-1";

        [Fact]
        public void SendNew_TheShopRecordsTheReportAndTheOrderGetsIt()
        {
            WithOrderTab(0, (window, tab, order, shop) =>
            {
                // The answers handle the shown forms in order: the first is confirmed, the second
                // is the reason dialog where ORDERSUBMIT is chosen, and the third is the result
                // message.
                var shown = EETDesigner.Answering(() => Button(tab, "tsSendNew").PerformClick(),
                    form => DialogResult.OK,
                    form => { ((ComboBox)form.Controls.Find("cbReason", true)[0]).SelectedItem = EnumEetTransferReason.ORDERSUBMIT; return DialogResult.OK; },
                    form => DialogResult.OK);

                Assert.Equal(3, shown.Count);
                Assert.StartsWith("FormQueryForReason", shown[1]);
                Assert.StartsWith("HTMLDialog: Hlášení odesláno", shown[2]);
                // Reading only after WaitFor allows the record to arrive after the click has
                // already returned.
                EETDesigner.WaitFor(() => order.EETTransferRecords.Count == 1);
                EetTransferRecord record = order.EETTransferRecords[0];
                Assert.Equal(EetTransferRecordState.SUCCESS, record.State);
                Assert.Equal(EetTransferType.INCOMEFORORDER, record.TransferType);
                // 1210 is the amount both orders were created with, so the whole amount is
                // expected in the report.
                Assert.Equal(1210, record.PaidAmount);
                Assert.Equal((short)EnumEetTransferReason.ORDERSUBMIT, record.Reason);
                // saved with the order, shown in the tab's list
                Assert.Equal(1, window.BusinessCore.DBEngineMod.ExecuteScalar(CommandType.Text, "SELECT count(*) FROM EetTransferRecord WHERE intIDOrder = @o AND intState = 100",
                    new SqlParameter("@o", order.IDOrder)));
                // A single row in the codebook grid shows the tab's list now holds the new record.
                Assert.Equal(1, ((EetTransfersCodebook)tab.Controls.Find("_codebook", true)[0]).DataGrid.Rows.Count);
                // The shop's log is joined to its records and filtered by this record's guid, so
                // the count shows that the shop logged this very report once.
                Assert.Equal(1, shop.ExecuteScalar(CommandType.Text, "SELECT count(*) FROM EetTransferRecordLog l JOIN EetTransferRecord r USING (intIDTransferRecord) WHERE r.guidguid = @g",
                    new SqlParameter("@g", record.guid)));
            });
        }

        [Fact]
        public void SendCancel_OfTheShopsReportedSale_TheOrderGetsTheSaleAndItsCancel()
        {
            // With one sale already reported to the shop, the cancel is expected to put that sale
            // on the order too, ahead of the cancel itself.
            WithOrderTab(1, (window, tab, order, shop) =>
            {
                var shown = EETDesigner.Answering(() => Button(tab, "tsSendCancel").PerformClick(),
                    form => DialogResult.OK,
                    form => DialogResult.OK,
                    form => DialogResult.OK);

                Assert.StartsWith("HTMLDialog: Storno hlášení odesláno", shown[2]);
                EETDesigner.WaitFor(() => order.EETTransferRecords.Count == 2);
                Assert.Equal(new[] { EetTransferType.INCOMEFORORDER, EetTransferType.ORDERCANCEL }, new[] { order.EETTransferRecords[0].TransferType, order.EETTransferRecords[1].TransferType });
                // The cancel's OriginalAmount is the sale's 1210 negated.
                Assert.Equal(-1210, order.LastEETTransferRecord.OriginalAmount);
                Assert.Equal(EetTransferRecordState.SUCCESS, order.LastEETTransferRecord.State);
                Assert.Equal(2, window.BusinessCore.DBEngineMod.ExecuteScalar(CommandType.Text, "SELECT count(*) FROM EetTransferRecord WHERE intIDOrder = @o", new SqlParameter("@o", order.IDOrder)));
            });
        }

        [Fact]
        public void SendChange_WithTheAmountNotEntered_IsRefused()
        {
            WithOrderTab(0, (window, tab, order, shop) =>
            {
                // a shop that is no VAT payer: the report carries no VAT split (the split needs the order's items and delivery)
                window.BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.Text, "INSERT INTO GlobalSettValue (intIDGlobalSettSubSection, strKeyName, strValue, strValueType, bitExchangeDisabled)"
                    + " SELECT intIDGlobalSettSubSection, 'IAMTAXPAYER', 'False', 'System.Boolean', false FROM GlobalSettSubSection WHERE strSubSectionCode = 'BASIC'"
                    + " AND intIDGlobalSettSection = (SELECT intIDGlobalSettSection FROM GlobalSettSection WHERE strSectionCode = 'PRICESETTINGS')");
                Assert.False(window.BusinessCore.PriceModule.IAmTaxPayer);
                // the report's window sent as it opens: its new amount not entered
                var shown = EETDesigner.Answering(() => Button(tab, "tsSendChange").PerformClick(),
                    form => { ((Button)form.Controls.Find("btnOK", true)[0]).PerformClick(); return DialogResult.OK; },
                    form => DialogResult.OK);

                Assert.StartsWith("FormEditTransfer", shown[0]);
                Assert.StartsWith("HTMLDialog: Chyba: Nelze odeslat hlášení o tržbě.", shown[1]);
                Assert.Contains("The amount is not entered.", shown[1]);
                // Nothing reached the shop: its EetTransferRecord table is still empty.
                Assert.Equal(0, shop.ExecuteScalar(CommandType.Text, "SELECT count(*) FROM EetTransferRecord"));
            });
        }

        /// <summary>
        /// The order in both databases (the shop's with the reports given), the Designer with EET on,
        /// and the order opened from the orders list in its editor, on the EET tab.
        /// </summary>
        static void WithOrderTab(int reportedSales, Action<MainForm, EETOrderTab, Order, DBEngine> test)
        {
            // The shop is prepared first: EET is turned on, the order is added, and for each
            // reportedSales above 0 one sale of the same amount is reported for it.
            EETDesigner.WithShop(shop =>
            {
                EETDesigner.ActivateEET(shop);
                int shopOrder = EETDesigner.AddOrder(shop, OrderID, "2024001", 1210, EnumPaymentState.ISSUED);
                for (int i = 0; i < reportedSales; i++)
                    EETDesigner.AddReportedSale(shop, shopOrder, 1210, "2024001/1");
                // The inner using disposes the core's DBEngineMod first and then the window,
                // whether the test returns or throws.
                using (MainForm window = EETDesigner.Open())
                using (window.BusinessCore.DBEngineMod)
                {
                    // The Designer's database gets the same EET activation and an equal order, and
                    // the ID returned here is the one used to find the order in the list.
                    EETDesigner.ActivateEET(window.BusinessCore.DBEngineMod);
                    int id = EETDesigner.AddOrder(window.BusinessCore.DBEngineMod, OrderID, "2024001", 1210, EnumPaymentState.ISSUED);
                    window.Show();
                    window.ShowTreeItem(new OrdersModule().ModuleUniqueID, OrdersModule.TreeItemID);
                    BaseCodebook list = (BaseCodebook)new OrdersModule().ClientInstance;
                    // SelectItem must find the order by that ID before EditItem opens its editor.
                    Assert.True(list.SelectItem(id));
                    list.EditItem();
                    // Single throws unless exactly one MasterEditForm is open, so a missing or
                    // duplicate editor fails the setup.
                    using (MasterEditForm editor = Application.OpenForms.OfType<MasterEditForm>().Single())
                    {
                        TabControl tabs = (TabControl)editor.Controls.Find("tabs", true).Single();
                        // The EET tab is expected to be the last tab page of the editor.
                        tabs.SelectedIndex = tabs.TabPages.Count - 1;
                        EETOrderTab tab = (EETOrderTab)tabs.SelectedTab.Controls[0];
                        // The tab's ActualItem is the order being edited, and it is passed on as
                        // the test's order.
                        test(window, tab, (Order)tab.ActualItem, shop);
                    }
                }
            });
        }

        static ToolStripItem Button(EETOrderTab tab, string name)
        {
            // Toolbar buttons are found by name in the transfers codebook's UserToolStrip; an
            // unknown name gives null, and the caller's PerformClick then throws.
            return ((EetTransfersCodebook)tab.Controls.Find("_codebook", true)[0]).UserToolStrip.Items[name];
        }
    }
}
