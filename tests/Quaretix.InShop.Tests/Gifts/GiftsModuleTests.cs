using System.Data;
using System.Linq;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer.OrderGifts;
using Quaretix.InShop.Designer;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.Modules.Gifts;
using Xunit;

namespace Quaretix.InShop.Tests.Gifts
{
    /// <summary>
    /// The gift module's page as the Designer shows it, on the stand-in.
    /// </summary>
    [Collection("WinForms")]
    public class GiftsModuleTests
    {
        [Fact]
        public void GiftRange_WithTwoProductsChosenByHand_IsSavedReopenedAndLosesOne()
        {
            using (MainForm window = GiftsDesigner.Open())
            using (window.BusinessCore.DBEngineMod)
            {
                GiftsDesigner.AddProduct(window.BusinessCore, "G-1", "Hrnek");
                GiftsDesigner.AddProduct(window.BusinessCore, "G-2", "Tužka");
                window.Show();
                Control page = GiftsDesigner.ShowGifts(window);

                Click(page, "toolStrip2", "tsBtnAddRange");
                AddProduct(page, "G-1");
                AddProduct(page, "G-2");
                Click(page, "toolStrip1", "btnSaveChanges");

                page = Reopen(window);
                Assert.Equal(1, Grid(page, "dgRanges").Rows.Count);
                DataGridView products = Grid(page, "dgProducts");
                Assert.Equal(new[] { "G-1 Hrnek", "G-2 Tužka" }, products.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value + " " + r.Cells[1].Value));

                products.CurrentCell = products.Rows[0].Cells[0];
                Click(page, "toolStrip3", "tsBtnDeleteProduct");
                Click(page, "toolStrip1", "btnSaveChanges");

                page = Reopen(window);
                Assert.Equal(new[] { "G-2" }, Grid(page, "dgProducts").Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value));
                Assert.Equal(1L, window.BusinessCore.DBEngineMod.ExecuteScalar(CommandType.Text, "SELECT count(*) FROM OrderGiftProduct"));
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
                signs.SetItemChecked(0, false);
                signs.SetItemChecked(2, true);
                Click(page, "toolStrip1", "btnSaveChanges");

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

        static void Click(Control page, string toolStrip, string button)
        {
            ((ToolStrip)page.Controls.Find(toolStrip, true).Single()).Items[button].PerformClick();
        }

        static DataGridView Grid(Control page, string name)
        {
            return (DataGridView)page.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// Adds a gift product by hand: the add button asks for its catalogue number.
        /// </summary>
        static void AddProduct(Control page, string catalogueNumber)
        {
            GiftsDesigner.WhenShown<InputQueryForm>(query =>
            {
                query.LabeledEdit.Text = catalogueNumber;
                query.ButtonOK.PerformClick();
            });
            Click(page, "toolStrip3", "tsBtnAddProduct");
        }

        /// <summary>
        /// The module's page is closed and its tree item clicked again: a new page reads the data.
        /// </summary>
        static Control Reopen(MainForm window)
        {
            new OrderGiftsModule().DisposingInstance();
            return GiftsDesigner.ShowGifts(window);
        }
    }
}
