/*
 * Tests the auction jobs against a local HTTP auction portal started once per test process on a
 * free loopback port. ClientAuctions writes an auction provider pointing at that portal, plus
 * products, prices and auctions, straight into the database. It reads auction rows and the
 * resulting order back, and deletes all of it again on Dispose. UploadAuctions runs through
 * ShopServerStand with a MainExchanger, and a refused auction is reported both in the exchanger's
 * user data and in its auction row. CreateOrdersFromAuctions then runs directly on the exchanger's
 * core and data after a sale on the portal, and again after a second sale.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Net;
using System.Net.Sockets;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.DataExchange;
using Quaretix.InShop.DataTransfer;
using Quaretix.InShop.Tests.Database;
using Quaretix.InShop.Tests.DataExchange;
using Xunit;

namespace Quaretix.InShop.Tests.ShopServer
{
    /// <summary>
    /// The auction jobs: the shop's auctions of its products published on the auction portal's
    /// stand-in (stubs/Aukro, started once in the test host on a free port of 127.0.0.1), the
    /// portal's sales made into orders.
    /// </summary>
    public partial class ServerJobTests
    {
        /// <summary>
        /// Lazy, so the portal starts on first use and is shared by every test of the class.
        /// </summary>
        static readonly Lazy<global::AukroPortal.AukroPortal> Portal = new Lazy<global::AukroPortal.AukroPortal>(() =>
        {
            // Port 0 makes the system choose a free port; the listener is stopped again only so
            // the portal can bind that port.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            global::AukroPortal.AukroPortal portal = new global::AukroPortal.AukroPortal("http://127.0.0.1:" + port + "/");
            portal.Start();
            return portal;
        });

        [Fact]
        public void UploadAuctions_PublishesTheCheckedAuctionsAndKeepsThePortalsRefusal()
        {
            using (ExchangeStand stand = new ExchangeStand())
            using (Languages languages = new Languages())
            using (ClientAuctions auctions = new ClientAuctions())
            using (MainExchanger exchanger = Exchanger(stand, EnumExchangeMethod.UploadAuctions, LanguagesConfig))
            {
                // A language entry added on the client side, expected on the shop side after the
                // upload.
                languages.Add(languages.Client, "AU1", "Aukce");
                auctions.Add("AU-1", "Babička", 250);
                auctions.Add("AU-2", "Krakatit", 300);
                auctions.Add("AU-3", "Spisy Karla Čapka, svazky první až dvacátý pátý, brožované", 900);

                ResultData result = ShopServerStand.Run(exchanger, e => e.UploadAuctions());

                // uploaded; one auction refused: the job ends with errors
                Assert.Equal(EnumFinishState.WITHERRORS, result.Result);
                Assert.Equal("Aukce", languages.Name(languages.Shop, "AU1"));
                // ActionParams["auctionpublish"] maps auction numbers to the portal's refusal
                // messages, and only AU-3, whose title exceeds 50 characters, is listed.
                Assert.Equal(new Dictionary<string, string> { { "AU-3", "The title is longer than 50 characters." } }, exchanger.UserData.ActionParams["auctionpublish"]);
                // offered at the products' prices with VAT, each under a number of its own
                Assert.Equal(new object[] { true, 302.5, "" }, auctions.Row("AU-1", "bitIsVerified, numPrice, strVerifyMessage"));
                Assert.Equal(new object[] { true, 363.0, "" }, auctions.Row("AU-2", "bitIsVerified, numPrice, strVerifyMessage"));
                // Each published auction gets its own portal item number.
                Assert.NotEqual(auctions.Row("AU-1", "bigItemID")[0], auctions.Row("AU-2", "bigItemID")[0]);
                Assert.Equal(new object[] { false, "The title is longer than 50 characters." }, auctions.Row("AU-3", "bitIsVerified, strVerifyMessage"));
            }
        }

        [Fact]
        public void CreateOrdersFromAuctions_MakesAnOrderOfEachSaleOnce()
        {
            using (ExchangeStand stand = new ExchangeStand())
            using (ClientAuctions auctions = new ClientAuctions())
            using (MainExchanger exchanger = Exchanger(stand, EnumExchangeMethod.UploadAuctions, LanguagesConfig))
            {
                auctions.Add("AU-4", "Babička", 250);
                ShopServerStand.Run(exchanger, e => e.UploadAuctions());
                // A sale of 2 pieces of the published item, made on the portal under the item
                // number the upload stored.
                Portal.Value.Buy((long)auctions.Row("AU-4", "bigItemID")[0], "kupec", "kupec@example.cz", 2);

                // as the exchange's host runs it, with its core and data
                CreateOrdersFromAuctions action = new CreateOrdersFromAuctions(exchanger.BusinessCore, exchanger.UserData);
                // Constructed and run directly, not through ShopServerStand, using the exchanger's
                // business core and user data.
                action.RunAction();

                Assert.True(action.FinishState == EnumFinishState.OK, action.FinishState + " " + action.Error);
                object[] order = auctions.Order();
                // Two pieces at 302.5 give 605.0 for both the line and the customer total; the
                // domain is the server prefix without its first seven characters, which for an
                // http prefix leaves host and port, and without a trailing slash.
                Assert.Equal(new object[] { "kupec", 2.0, 605.0, 605.0, auctions.ProductID("AU-4"), ShopServerStand.Server.Prefix.Substring(7).TrimEnd('/') }, order);
                // The order carries the provider's external ID; the int cast of a single scalar
                // holds because only one sale exists at this point.
                Assert.Equal("AUKROCZ", exchanger.BusinessCore.GetOrder((int)auctions.Scalar("SELECT intIDOrder FROM AuctionTransaction")).AuctionProviderUID);
                // A second sale and a second run: exactly two auction orders means the first sale
                // was not turned into an order again.
                Portal.Value.Buy((long)auctions.Row("AU-4", "bigItemID")[0], "kupec2", "kupec2@example.cz", 1);
                new CreateOrdersFromAuctions(exchanger.BusinessCore, exchanger.UserData).RunAction();
                Assert.Equal(2, auctions.Scalar("SELECT count(*) FROM \"Order\" WHERE intIDAuctionProvider IS NOT NULL"));
                // each with its creation date and a number of its own
                Assert.Equal(2, auctions.Scalar("SELECT count(DISTINCT strDocumentNumber) FROM \"Order\" WHERE intIDAuctionProvider IS NOT NULL AND datCreatedOn IS NOT NULL"));
            }
        }

        /// <summary>
        /// The client's provider for aukro.cz (its login, the portal stand-in's address) and auctions
        /// of made-up products (their number, name and price without VAT, three pieces each); removed
        /// again at the end with the orders made from them.
        /// </summary>
        sealed class ClientAuctions : IDisposable
        {
            /// <summary>
            /// One database connection per instance, used for setup, queries and cleanup, and
            /// disposed last.
            /// </summary>
            readonly DBEngine _db = StandIn.Open();

            public ClientAuctions()
            {
                // Object type 28 with external ID AUKROCZ; the service URL is the portal's prefix
                // plus the service path, so starting the portal here is what forces the Lazy.
                _db.ExecuteNonQuery(CommandType.Text, "WITH o AS (INSERT INTO ISObject (intIDISObjectType, intIDNest, strExternalID, bitBuiltIn, bitIsDeleted, datCreatedOn, datChangedOn)"
                    + " VALUES (28, 1, 'AUKROCZ', false, false, now(), now()) RETURNING intIDISObject)"
                    + " INSERT INTO AuctionProvider (strUserName, strPassword, strServiceUrl, intIDISObject) SELECT 'obchod', 'heslo', @url, intIDISObject FROM o",
                    new SqlParameter("@url", Portal.Value.Prefix + "AukroService3.asmx"));
            }

            public void Add(string number, string name, double price)
            {
                // Object type 4, product base, language 1 name, product with VAT rate 1, price
                // list 1 and currency 1, a price from amount 0, and an auction of 3 pieces under
                // the newest provider.
                _db.ExecuteNonQuery(CommandType.Text, "WITH o AS (INSERT INTO ISObject (intIDISObjectType, intIDNest, strExternalID, bitBuiltIn, bitIsDeleted, datCreatedOn, datChangedOn)"
                    + " VALUES (4, 1, @number, false, false, now(), now()) RETURNING intIDISObject),"
                    + " b AS (INSERT INTO ProductBase (strCatalogueNumber, intType) VALUES (@number, 0) RETURNING intIDProductBase),"
                    + " l AS (INSERT INTO ProductBaseLangAttrs (intIDProductBase, intIDLanguage, bitDisabled, strName, strDescription) SELECT intIDProductBase, 1, false, @name, '' FROM b),"
                    + " p AS (INSERT INTO Product (intIDProductBase, intIDVATRate, intIDEndPriceList, intIDCurrency, intIDISObject) SELECT intIDProductBase, 1, 1, 1, intIDISObject FROM b, o RETURNING intIDProduct),"
                    + " r AS (INSERT INTO Price (intIDProduct, intIDCurrency, intIDPriceList, numMinAmount, numValue) SELECT intIDProduct, 1, 1, 0, @price FROM p)"
                    + " INSERT INTO Auction (intIDAuctionProvider, intIDProduct, strUniqueID, intQuantity, bitIsVerified, strVerifyMessage)"
                    + " SELECT (SELECT max(intIDAuctionProvider) FROM AuctionProvider), intIDProduct, @number, 3, false, '' FROM p",
                    new SqlParameter("@number", number), new SqlParameter("@name", name), new SqlParameter("@price", price));
            }

            public object[] Row(string auction, string columns)
            {
                // Values come back in the order of the column list given.
                return ReadRow(_db, "SELECT " + columns + " FROM Auction WHERE strUniqueID = @number", new SqlParameter("@number", auction));
            }

            public object ProductID(string number)
            {
                return Scalar("SELECT intIDProduct FROM Auction WHERE strUniqueID = @number", new SqlParameter("@number", number));
            }

            /// <summary>
            /// The order made from a sale: the sale's buyer, the pieces ordered, the price and the
            /// customer's price with VAT, the product ordered, the order's domain.
            /// </summary>
            public object[] Order()
            {
                // The joins require the order and sale to point at each other and the order's
                // external ID to equal the sale's transaction number as text.
                return ReadRow(_db, "SELECT t.strBuyer, p.numPieces, p.numAllPiecesPriceWithVAT, o.numCustomerPriceWithVAT, p.intIDProduct, o.strDomain FROM \"Order\" o"
                    + " JOIN AuctionTransaction t ON t.intIDAuctionTransaction = o.intIDAuctionTransaction AND t.intIDOrder = o.intIDOrder AND o.strExternalOrderId = t.bigTransactionID::text"
                    + " JOIN AuctionProvider a ON a.intIDAuctionProvider = o.intIDAuctionProvider JOIN OrderedProduct p ON p.intIDOrder = o.intIDOrder");
            }

            public object Scalar(string sql, params SqlParameter[] parameters)
            {
                return _db.ExecuteScalar(CommandType.Text, sql, parameters);
            }

            public void Dispose()
            {
                // Dependent rows go first; the product, price and base deletes find their rows
                // through Auction, so Auction itself is deleted only after them, and providers
                // last.
                _db.ExecuteNonQuery(CommandType.Text, "DELETE FROM OrderedProductBase WHERE intIDOrderedProductBase IN (SELECT p.intIDOrderedProductBase FROM OrderedProduct p"
                    + "   JOIN \"Order\" o USING (intIDOrder) WHERE o.intIDAuctionProvider IS NOT NULL);"
                    + " DELETE FROM OrderedProduct WHERE intIDOrder IN (SELECT intIDOrder FROM \"Order\" WHERE intIDAuctionProvider IS NOT NULL);"
                    + " DELETE FROM ISObject WHERE intIDISObject IN (SELECT intIDISObject FROM \"Order\" WHERE intIDAuctionProvider IS NOT NULL);"
                    + " DELETE FROM \"Order\" WHERE intIDAuctionProvider IS NOT NULL; DELETE FROM AuctionTransaction;"
                    + " DELETE FROM Price WHERE intIDProduct IN (SELECT intIDProduct FROM Auction); DELETE FROM ProductBaseLangAttrs WHERE intIDProductBase IN"
                    + "   (SELECT intIDProductBase FROM Product WHERE intIDProduct IN (SELECT intIDProduct FROM Auction));"
                    + " DELETE FROM ProductBase WHERE intIDProductBase IN (SELECT intIDProductBase FROM Product WHERE intIDProduct IN (SELECT intIDProduct FROM Auction));"
                    + " DELETE FROM ISObject WHERE intIDISObject IN (SELECT intIDISObject FROM Product WHERE intIDProduct IN (SELECT intIDProduct FROM Auction));"
                    + " DELETE FROM Product WHERE intIDProduct IN (SELECT intIDProduct FROM Auction); DELETE FROM Auction;"
                    + " DELETE FROM ISObject WHERE intIDISObject IN (SELECT intIDISObject FROM AuctionProvider); DELETE FROM AuctionProvider");
                _db.Dispose();
            }
        }
    }
}
