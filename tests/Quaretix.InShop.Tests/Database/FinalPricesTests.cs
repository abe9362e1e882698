using System;
using System.Data;
using System.Data.SqlClient;
using Quaretix.InShop.BusinessLayer;
using Xunit;

namespace Quaretix.InShop.Tests.Database
{
    /// <summary>
    /// The final prices' pre-calculation on the stand-in, as the shop's server runs it, and their invalidation (the
    /// server's product save calls it; the stand-in runs no server mode: its product segmentation is not there).
    /// </summary>
    public class FinalPricesTests
    {
        [Fact]
        public void FinalPrices_AreComputedOrderedByPrice_AndInvalidatedWhenAPriceChanges()
        {
            BusinessCore core = StandIn.Login();
            using (core.DBEngineMod)
            {
                Product dear = AddProduct(core, "P-1", 250);
                Product cheap = AddProduct(core, "P-2", 90);
                // a price context of the default price list (the price module keeps the context it made for the process,
                // whose row an earlier test's transaction may have rolled back)
                object context = core.DBEngineMod.ExecuteScalar("spGetPriceContext", new SqlParameter("@intIDDefaultPriceList", core.PriceModule.IDDefaultPriceList),
                    new SqlParameter("@intIDActionPriceList", DBNull.Value), new SqlParameter("@intIDDefBuyingPriceList", DBNull.Value),
                    new SqlParameter("@intIDDefRecPriceList", DBNull.Value));

                core.GenerateOrderingQByPrice();

                Assert.Equal("P-2 108.90, P-1 302.50", Scalar(core, "SELECT string_agg(b.strCatalogueNumber || ' ' || round(f.numUnitPriceWithVat::numeric, 2), ', ' "
                    + "ORDER BY p.intOrderingByPrice) FROM Product p JOIN ProductBase b USING (intIDProductBase) JOIN FinalProductPrices f USING (intIDProduct) "
                    + "WHERE f.intIDPriceContext = " + context + " AND p.intIDProduct IN (" + dear.IDProduct + ", " + cheap.IDProduct + ")"));
                cheap.Prices[0].Value = 400;
                cheap.Save();
                Product.InvalidateFinalProductPrices(core.DBEngineMod, cheap.IDProduct);
                Assert.Equal(0, Scalar(core, "SELECT count(*) FROM FinalProductPrices WHERE intIDProduct = " + cheap.IDProduct));
                Assert.Equal(1, Scalar(core, "SELECT count(*) FROM FinalProductPrices WHERE intIDProduct = " + dear.IDProduct + " AND intIDPriceContext = " + context));
                core.InvalidateAllFinalProductPrices();
                Assert.Equal(0, Scalar(core, "SELECT count(*) FROM FinalProductPrices"));
            }
        }

        static Product AddProduct(BusinessCore core, string catalogueNumber, double price)
        {
            Product product = core.CreateNewProduct();
            product.PrefillValues();
            product.CatalogueNumber = catalogueNumber;
            product.AddNewPrice(core.GetCurrency(1), product.GetPriceListWithEndPricesEx()).Value = price;
            product.Save();
            return product;
        }

        static object Scalar(BusinessCore core, string sql)
        {
            return core.DBEngineMod.ExecuteScalar(CommandType.Text, sql);
        }
    }
}
