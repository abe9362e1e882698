/*
 * Tests the order gifts page inside a MainForm from GiftsDesigner.Open. The tests click toolstrip
 * buttons found by name, fill the product selection dialog through a WhenShown callback, save, and
 * then reopen the page with Reopen so the grids are read again from the database. The first test
 * builds a range with two products, checks both rows after reopening, deletes one and checks that
 * only one OrderGiftProduct row remains. The second saves the display settings and checks them
 * both through OrderGiftSetting.Load and on the reopened page.
 */
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.OrderGifts;
using Quaretix.InShop.Designer;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.Modules.Gifts;
using Quaretix.InShop.Tests.Products;
using Xunit;

namespace Quaretix.InShop.Tests.Gifts
{
    /// <summary>
    /// The gift module's page as the Designer shows it, on the stand-in.
    /// </summary>
    [Xunit.Collection("WinForms")]
    public class GiftsModuleTests
    {
        [Fact]
        public void GiftRange_WithTwoProductsChosenByHand_IsSavedReopenedAndLosesOne()
        {
            // The window and its DBEngineMod are both disposed at the end of each test.
            using (MainForm window = GiftsDesigner.Open())
            using (window.BusinessCore.DBEngineMod)
            {
                BusinessCore core = window.BusinessCore;
                Product mug = ProductsDesigner.AddProduct(core, null, "G-1", "Hrnek");
                // Only the mug gets a price, 121 including VAT. Its grid row therefore shows a
                // formatted price, while Tužka's price cell is empty and leaves a trailing space.
                mug.AddNewPrice(core.PriceModule.ActiveCurrency, mug.GetPriceListWithEndPricesEx()).ValueWithVat = 121;
                mug.Save();
                ProductsDesigner.AddProduct(core, null, "G-2", "Tužka");
                ProductsDesigner.AddProduct(core, null, "G-3", "Guma");
                window.Show();
                Control page = GiftsDesigner.ShowGifts(window);

                Click(page, "toolStrip2", "tsBtnAddRange");
                // The products are added by catalogue number, so G-3 stays out of the range.
                AddProducts(page, "G-1", "G-2");
                Click(page, "toolStrip1", "btnSaveChanges");

                page = Reopen(window);
                Assert.Equal(1, Grid(page, "dgRanges").Rows.Count);
                DataGridView products = Grid(page, "dgProducts");
                // The price is formatted with the test's current culture, exactly as the grid
                // shows it, for example "121.00" or "121,00".
                Assert.Equal(new[] { "G-1 Hrnek " + 121.0.ToString("#,##0.00"), "G-2 Tužka " },
                    products.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value + " " + r.Cells[1].Value + " " + r.Cells[2].Value));

                // The first row, G-1, is made current so that the delete button removes it.
                products.CurrentCell = products.Rows[0].Cells[0];
                Click(page, "toolStrip3", "tsBtnDeleteProduct");
                Click(page, "toolStrip1", "btnSaveChanges");

                page = Reopen(window);
                Assert.Equal(new[] { "G-2" }, Grid(page, "dgProducts").Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value));
                // Counting the table's rows confirms the delete reached the database and did not
                // only change the grid.
                Assert.Equal(1, window.BusinessCore.DBEngineMod.ExecuteScalar(CommandType.Text, "SELECT count(*) FROM OrderGiftProduct"));
            }
        }

        [Fact]
        public void Settings_OfferedRangesAndConditions_AreSavedAndShownAgain()
        {
            using (MainForm window = GiftsDesigner.Open())
            using (window.BusinessCore.DBEngineMod)
            {
                window.Show();
                Control page = GiftsDesigner.ShowGifts(window);
                ((RadioButton)page.Controls.Find("rbShowAllPrevAndOnNext", true).Single()).Checked = true;
                ((CheckBox)page.Controls.Find("chkDisableForMarkedProducts", true).Single()).Checked = true;
                CheckedListBox signs = (CheckedListBox)page.Controls.Find("chklDisablingSigns", true).Single();
                // Item 0 is unchecked and item 2 is checked, so the saved sign is expected to be
                // SIGN3 alone.
                signs.SetItemChecked(0, false);
                signs.SetItemChecked(2, true);
                Click(page, "toolStrip1", "btnSaveChanges");

                // A fresh OrderGiftSetting is loaded from the database, so the asserts see what
                // was saved rather than the page's state.
                OrderGiftSetting saved = new OrderGiftSetting();
                saved.Load(window.BusinessCore);
                Assert.True(saved.EnableGiftFromPreviousRange);
                Assert.Equal(EnumShowRangesMode.ALL, saved.ShowPrevRanges);
                Assert.Equal(EnumShowRangesMode.ONE, saved.ShowNextRanges);
                Assert.True(saved.DisableForMarkedProducts);
                Assert.Equal("SIGN3", saved.DisablingSign);

                page = Reopen(window);
                Assert.True(((RadioButton)page.Controls.Find("rbShowAllPrevAndOnNext", true).Single()).Checked);
                Assert.Equal("SIGN3", page.Controls.Find("lblDisablingSigns", true).Single().Text);
            }
        }

        /// <summary>
        /// Controls.Find with true searches all nested controls. Single throws when the name
        /// matches no control or more than one.
        /// </summary>
        static void Click(Control page, string toolStrip, string button)
        {
            ((ToolStrip)page.Controls.Find(toolStrip, true).Single()).Items[button].PerformClick();
        }

        static DataGridView Grid(Control page, string name)
        {
            return (DataGridView)page.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// Adds gift products by hand: the add button opens the products' selection list, their rows
        /// are selected and the dialog's OK clicked.
        /// </summary>
        static void AddProducts(Control page, params string[] catalogueNumbers)
        {
            // The selection is cleared first, then each row is selected exactly when its product's
            // catalogue number is in the list. This relies on grid row i showing DataCollection
            // item i.
            GiftsDesigner.WhenShown<MasterModalDialog>(dialog =>
            {
                BaseCodebook list = dialog.Codebook;
                list.DataGrid.ClearSelection();
                for (int i = 0; i < list.DataCollection.Count; i++)
                    list.DataGrid.Rows[i].Selected = catalogueNumbers.Contains(((Product)list.DataCollection[i]).CatalogueNumber);
                ((Button)dialog.Controls.Find("btnOK", true).Single()).PerformClick();
            });
            // The add button is what opens the MasterModalDialog that the callback fills.
            Click(page, "toolStrip3", "tsBtnAddProduct");
        }

        /// <summary>
        /// The module's page is closed and its tree item clicked again: a new page reads the data.
        /// </summary>
        static Control Reopen(MainForm window)
        {
            // ShowGifts then builds the page again, and it reads its data anew.
            new OrderGiftsModule().DisposingInstance();
            return GiftsDesigner.ShowGifts(window);
        }
    }
}
