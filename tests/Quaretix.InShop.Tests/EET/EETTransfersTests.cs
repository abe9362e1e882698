using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.Modules.EETSettings;
using Xunit;

namespace Quaretix.InShop.Tests.EET
{
    /// <summary>
    /// The EET module's lists of the orders' sales reports: the tree item's list of all transfers
    /// (7700002, the Designer's database) and the dashboard's list of the shop's successful reports
    /// (the module's ShowSuccessTransfers, as the orders widget calls it: a window over the shop
    /// server's EETListRecords).
    /// </summary>
    [Xunit.Collection("WinForms")]
    public class EETTransfersTests
    {
        [Fact]
        public void Lists_ShowTheTransfersOfOrders()
        {
            EETDesigner.WithShop(shop =>
            {
                EETDesigner.ActivateEET(shop);
                EETDesigner.AddReportedSale(shop, EETDesigner.AddOrder(shop, "EET-TEST-2", "2024002", 500, EnumPaymentState.ISSUED), 500, "2024002/1");
                using (MainForm window = EETDesigner.Open())
                using (window.BusinessCore.DBEngineMod)
                {
                    EETDesigner.ActivateEET(window.BusinessCore.DBEngineMod);
                    int order = EETDesigner.AddOrder(window.BusinessCore.DBEngineMod, "EET-TEST-3", "2024003", 700, EnumPaymentState.ISSUED);
                    EETDesigner.AddReportedSale(window.BusinessCore.DBEngineMod, order, 700, "2024003/1");

                    EetAllTransfersCodebook all = Codebooks<EetAllTransfersCodebook>(EETDesigner.Show(window, CZEETControl.TransfersItemID)).Single();
                    Assert.Equal(new List<string> { "2024003" }, Cells(all.DataGrid, "OrderDocumentNumber"));
                    // its detail (the selected transfer's)
                    all.DataGrid.ClearSelection();
                    all.DataGrid.Rows[0].Selected = true;
                    EETDesigner.WaitFor(() => EETDesigner.Find<Control>(all, "tbItemName").Text == "2024003/1");
                    Assert.Equal(((EetTransferRecord)all.DataCollection[0]).TransferDate.ToString(), EETDesigner.Find<Control>(all, "leTransferDate").Text);
                    // with no row selected the detail shows nothing
                    all.DataGrid.ClearSelection();
                    EETDesigner.WaitFor(() => !EETDesigner.Find<Control>(all, "pnlClientArea").Visible);

                    List<string> shopList = null;
                    EETDesigner.Answering(() => window.Infrastructure.InterModuleMethodInvoker.InvokeModuleMethod("EETSettingsModule", "ShowSuccessTransfers"),
                        form => { shopList = Cells(Codebooks<TransferRecordCodebook>(form).Single().DataGrid, "OrderDocumentNumber"); return DialogResult.OK; });
                    Assert.Equal(new List<string> { "2024002" }, shopList);
                }
            });
        }

        static IEnumerable<T> Codebooks<T>(Control parent) where T : BaseCodebook
        {
            foreach (Control child in parent.Controls)
            {
                if (child is T)
                    yield return (T)child;
                foreach (T codebook in Codebooks<T>(child))
                    yield return codebook;
            }
        }

        /// <summary>
        /// The column's texts as the grid shows them, row by row.
        /// </summary>
        static List<string> Cells(DataGridView grid, string column)
        {
            int index = grid.Columns.Cast<DataGridViewColumn>().Single(c => c.Name == column).Index;
            return grid.Rows.Cast<DataGridViewRow>().Select(r => System.Convert.ToString(r.Cells[index].FormattedValue)).ToList();
        }
    }
}
