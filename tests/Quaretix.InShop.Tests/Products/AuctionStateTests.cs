/*
 * Seeds a category with four products, stores aukro.cz credentials on the provider, then writes
 * auction rows straight into the Auction table, each with a verified flag and the portal's
 * message. It then shows the products module, selects each product in turn and checks the text of
 * the detail's lAukroState label. The window is opened over StatusBarTests.LanguageFolder, so the
 * label shows a numbered text with its "{0}" left in, which tells the states apart without
 * depending on their wording. The outer using disposes the window after the database engine.
 */
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer;
using Quaretix.InShop.Modules.Aukro;
using Quaretix.InShop.Tests.StatusBar;
using Xunit;
using ModuleControl = Quaretix.InShop.Designer.Modules.Products.ModuleControl;

namespace Quaretix.InShop.Tests.Products
{
    /// <summary>
    /// The products module's detail of the selected product shows the state of its auctions on the
    /// shop's aukro.cz account (the test language's numbered texts tell which state it picked).
    /// </summary>
    [Xunit.Collection("WinForms")]
    public class AuctionStateTests
    {
        [Fact]
        public void ProductDetail_ShowsTheProductsAuctionState()
        {
            using (MainForm window = ProductsDesigner.Open(StatusBarTests.LanguageFolder))
            using (window.BusinessCore.DBEngineMod)
            {
                BusinessCore core = window.BusinessCore;
                Level books = ProductsDesigner.AddCategory(core, null, "Knihy");
                Product offered = ProductsDesigner.AddProduct(core, books, "K-1", "Babička");
                Product refused = ProductsDesigner.AddProduct(core, books, "K-2", "Krakatit");
                Product both = ProductsDesigner.AddProduct(core, books, "K-3", "Válka s mloky");
                ProductsDesigner.AddProduct(core, books, "K-4", "Bílá nemoc");
                // The provider has to be saved first, because each inserted auction row takes its
                // IDAuctionProvider.
                AuctionProvider provider = new AukroBaseModule(core).GetAukroczProvider();
                provider.UserName = "obchod";
                provider.Password = "heslo";
                provider.Save();
                // offered (its portal number), refused (the portal's message), one of each
                foreach (object[] auction in new[] { new object[] { offered, true, "" }, new object[] { refused, false, "Chybí cena." },
                    new object[] { both, true, "" }, new object[] { both, false, "Chybí cena." } })
                    core.DBEngineMod.ExecuteNonQuery(CommandType.Text, "INSERT INTO Auction (intIDAuctionProvider, intIDProduct, strUniqueID, intQuantity, bitIsVerified, strVerifyMessage)"
                        + " VALUES (@provider, @product, gen_random_uuid()::text, 1, @verified, @message)", new SqlParameter("@provider", provider.IDAuctionProvider),
                        new SqlParameter("@product", ((Product)auction[0]).IDProduct), new SqlParameter("@verified", auction[1]), new SqlParameter("@message", auction[2]));
                // The window is shown only after all rows exist, so the module reads the finished
                // data when it first loads.
                window.Show();
                ModuleControl view = ProductsDesigner.ShowProducts(window);
                ProductsDesigner.SelectCategory(view, "Knihy");
                Label state = ProductsDesigner.Field<Label>(view.FullDetail, "lAukroState");

                // Done 4363, Error 4362, DoneWithProblem 4361, no auction 4364
                foreach (string[] expected in new[] { new[] { "K-1", "#4363 {0}" }, new[] { "K-2", "#4362 {0}" }, new[] { "K-3", "#4361 {0}" }, new[] { "K-4", "#4364 {0}" } })
                {
                    // The label was fetched once and is reused, so each selection must refresh
                    // that same control. K-3 has one verified and one refused auction, which gives
                    // the mixed state, and K-4 has no auction row at all.
                    ProductsDesigner.SelectProducts(view, expected[0]);
                    Assert.Equal(expected[1], state.Text);
                }
                // Fails if any error window came up while products were being selected.
                ProductsDesigner.AssertNoWindowErrors();
            }
        }
    }
}
