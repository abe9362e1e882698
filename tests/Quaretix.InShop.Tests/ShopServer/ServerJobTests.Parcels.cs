/*
 * Checks the parcel jobs that MainExchanger runs against the shop's database. Each test seeds
 * orders and a parcel service through ShopOrders, runs one job through a static helper that fills
 * the exchanger's ActionParams, and then reads DeliveringParcel and DeliveringParcelSet back. The
 * jobs build on each other, so most tests first create parcels with CreateParcels and then
 * register, cancel or hand them over. ShopOrders and Languages each open their own connection and
 * delete their rows on Dispose, so the parcel tables start empty for the next test. Repeated calls
 * check that a refused job leaves the data as it was.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.DataExchange;
using Quaretix.InShop.DataTransfer;
using Quaretix.InShop.Tests.DataExchange;
using Xunit;

namespace Quaretix.InShop.Tests.ShopServer
{
    /// <summary>
    /// The parcel jobs: the server prepares, registers, cancels and hands to the carrier the parcels
    /// of the shop's orders in the shop's database.
    /// </summary>
    public partial class ServerJobTests
    {
        /// <summary>
        /// The first call runs before AddParcelService, so it shows that creating parcels needs an
        /// active parcel service. The later retry with one parcel shows that an order which already
        /// has parcels is refused.
        /// </summary>
        [Fact]
        public void CreateDeliveringParcelsForOrders_PreparesTheShipmentOnceInTheOpenSet()
        {
            using (ExchangeStand stand = new ExchangeStand())
            using (ShopOrders shop = new ShopOrders())
            {
                // Passing true gives the order a cash-on-delivery payment, which is what puts a
                // COD amount and a variable symbol on the first parcel.
                shop.AddOrder("PO1", true);
                // without an active parcel service the server refuses
                Assert.Equal(EnumFinishState.ABORT, CreateParcels(stand, "PO1", 2).Result);
                shop.AddParcelService();

                ResultData result = CreateParcels(stand, "PO1", 2);

                Assert.True(result.Result == EnumFinishState.SUCCESS, ExchangeStand.Describe(result));
                List<object[]> parcels = shop.Parcels("PO1");
                // Parcels returns rows ordered by intOrderNumber, so asking for two parcels must
                // give numbers 1 then 2 in column 0.
                Assert.Equal(new object[] { 1, 2 }, parcels.Select(p => p[0]));
                // Column 1 is the shipment Guid; a single distinct value means both parcels belong
                // to one shipment.
                Assert.Single(parcels.Select(p => p[1]).Distinct());
                // the order's price on both, the cash on delivery (with the payment) on the first
                Assert.Equal(new object[] { 1210.0, 1210.0 }, parcels.Select(p => p[2]));
                // Column 3 is numCODPrice. It holds 1250, the order's
                // numCustomerPriceAndPaymentWithVAT, on parcel 1 only, and parcel 2 stays NULL.
                Assert.Equal(new object[] { 1250.0, System.DBNull.Value }, parcels.Select(p => p[3]));
                // Column 4, the variable symbol, is likewise set on the first parcel only.
                Assert.Equal(new object[] { "2024001", System.DBNull.Value }, parcels.Select(p => p[4]));
                // Exactly one open set exists afterwards, so both parcels went into one
                // DeliveringParcelSet rather than one set each.
                Assert.Equal(1, shop.Scalar("SELECT count(*) FROM DeliveringParcelSet WHERE NOT bitIsClosed"));
                // prepared once: a second time is refused
                Assert.Equal(EnumFinishState.ABORT, CreateParcels(stand, "PO1", 1).Result);
                // The refused call added no parcel: only the two from the first call remain.
                Assert.Equal(2, shop.Parcels("PO1").Count);
            }
        }

        /// <summary>
        /// The parcel's weight is changed straight in the database before the upload, so the
        /// registered row must keep the edited weight. With LanguagesConfig, the run also carries
        /// PA1 from the client to the shop.
        /// </summary>
        [Fact]
        public void UploadDeliveringParcelsForOrders_RegistersTheEditedParcel()
        {
            using (ExchangeStand stand = new ExchangeStand())
            using (ShopOrders shop = new ShopOrders())
            using (Languages languages = new Languages())
            {
                shop.AddParcelService();
                shop.AddOrder("PO2", false);
                Assert.Equal(EnumFinishState.SUCCESS, CreateParcels(stand, "PO2", 1).Result);
                string parcel = shop.ParcelUID("PO2", 1);
                // There is no WHERE clause because this test's one parcel is the only row:
                // ShopOrders.Dispose empties DeliveringParcel after every test.
                shop.Shop.ExecuteNonQuery(CommandType.Text, "UPDATE DeliveringParcel SET numWeight = 2.5");
                languages.Add(languages.Client, "PA1", "Zásilka");
                ResultData result;
                using (MainExchanger exchanger = Exchanger(stand, EnumExchangeMethod.UploadDeliveringParcels, LanguagesConfig))
                {
                    // The job takes the parcels to register from ParcelUIDs, which holds the
                    // external IDs that ParcelUID looks up.
                    exchanger.UserData.ActionParams["ParcelUIDs"] = new List<string> { parcel };
                    result = ShopServerStand.Run(exchanger, e => e.UploadDeliveringParcelsForOrders());
                }

                Assert.True(result.Result == EnumFinishState.SUCCESS, ExchangeStand.Describe(result));
                Assert.Equal("Zásilka", languages.Name(languages.Shop, "PA1"));
                // The row comes back registered, with weight 2.5 and strLastRequest naming the
                // server call that registered it.
                Assert.Equal(new object[] { true, 2.5, "EditParcel" }, shop.Row("SELECT bitRegisteredInService, numWeight, strLastRequest FROM DeliveringParcel"));
                Assert.NotEqual(System.DBNull.Value, shop.Scalar("SELECT datRegisteredOn FROM DeliveringParcel"));
            }
        }

        /// <summary>
        /// Cancels the order's shipment by order and shipment Guid, then repeats the call with no
        /// Guid to see the refusal.
        /// </summary>
        [Fact]
        public void CancelDeliveringParcelsForOrders_CancelsTheShipmentOnce()
        {
            using (ExchangeStand stand = new ExchangeStand())
            using (ShopOrders shop = new ShopOrders())
            using (Languages languages = new Languages())
            {
                shop.AddParcelService();
                shop.AddOrder("PO3", false);
                Assert.Equal(EnumFinishState.SUCCESS, CreateParcels(stand, "PO3", 2).Result);
                // Both parcels share one Guid (see the first test), so the first row's column 1
                // names the whole shipment.
                string shipment = (string)shop.Parcels("PO3")[0][1];
                languages.Add(languages.Client, "CP1", "Storno");
                // CP1 starts on the client and CP2 on the shop, so the asserts below show that the
                // cancel job exchanges languages in both directions.
                languages.Add(languages.Shop, "CP2", "Stav zásilek");

                ResultData result = CancelOrderParcels(stand, "PO3", shipment);

                Assert.True(result.Result == EnumFinishState.SUCCESS, ExchangeStand.Describe(result));
                // Both parcels, not just one, end with intStatus 1 and the cancel request recorded
                // in strLastRequest.
                Assert.Equal(2, shop.Scalar("SELECT count(*) FROM DeliveringParcel WHERE intStatus = 1 AND strLastRequest = 'CancelParcelsForOrder2'"));
                Assert.Equal("Storno", languages.Name(languages.Shop, "CP1"));
                Assert.Equal("Stav zásilek", languages.Name(languages.Client, "CP2"));
                // nothing left to cancel: the server refuses, the exchange goes on
                Assert.Equal(EnumFinishState.WITHERRORS, CancelOrderParcels(stand, "PO3", null).Result);
            }
        }

        /// <summary>
        /// PO5's parcels are marked as handed to the carrier, while PO4's are not. Cancelling PO4's
        /// parcel succeeds and sets its status to 1. Cancelling PO5's parcel ends WITHERRORS and
        /// leaves its status at 0.
        /// </summary>
        [Fact]
        public void CancelDeliveringParcel_CancelsTheParcelUntilItIsHandedToTheCarrier()
        {
            using (ExchangeStand stand = new ExchangeStand())
            using (ShopOrders shop = new ShopOrders())
            {
                shop.AddParcelService();
                shop.AddOrder("PO4", false);
                shop.AddOrder("PO5", false);
                Assert.Equal(EnumFinishState.SUCCESS, CreateParcels(stand, "PO4", 1).Result);
                Assert.Equal(EnumFinishState.SUCCESS, CreateParcels(stand, "PO5", 1).Result);
                // The inner query finds PO5's intIDOrder through its parcel's Guid, so only PO5's
                // parcels get bitPassedToService.
                shop.Shop.ExecuteNonQuery(CommandType.Text, "UPDATE DeliveringParcel SET bitPassedToService = true WHERE intIDOrder = @order",
                    new SqlParameter("@order", shop.Scalar("SELECT intIDOrder FROM DeliveringParcel WHERE strGuid = @guid", new SqlParameter("@guid", shop.Parcels("PO5")[0][1]))));

                ResultData result = CancelParcel(stand, shop.ParcelUID("PO4", 1));

                Assert.True(result.Result == EnumFinishState.SUCCESS, ExchangeStand.Describe(result));
                // intStatus is read back as a boxed short. Assert.Equal then compares two objects,
                // and a boxed int 1 would not equal it, hence the (short) casts.
                Assert.Equal((short)1, shop.Scalar("SELECT intStatus FROM DeliveringParcel WHERE strGuid = @guid", new SqlParameter("@guid", shop.Parcels("PO4")[0][1])));
                Assert.Equal(EnumFinishState.WITHERRORS, CancelParcel(stand, shop.ParcelUID("PO5", 1)).Result);
                Assert.Equal((short)0, shop.Scalar("SELECT intStatus FROM DeliveringParcel WHERE strGuid = @guid", new SqlParameter("@guid", shop.Parcels("PO5")[0][1])));
            }
        }

        /// <summary>
        /// A parcel set is ordered from the carrier only once every parcel in it is registered, and
        /// a set that is already closed is refused.
        /// </summary>
        [Fact]
        public void UploadAndOrderDeliveringParcelSets_HandsTheRegisteredParcelsToTheCarrier()
        {
            using (ExchangeStand stand = new ExchangeStand())
            using (ShopOrders shop = new ShopOrders())
            using (Languages languages = new Languages())
            {
                shop.AddParcelService();
                shop.AddOrder("PO6", false);
                Assert.Equal(EnumFinishState.SUCCESS, CreateParcels(stand, "PO6", 2).Result);
                // CreateParcels leaves exactly one set, so this query without a WHERE clause
                // returns that set's external ID, which OrderParcelSet sends as ParcelSetUIDs.
                string set = (string)shop.Scalar("SELECT i.strExternalID FROM DeliveringParcelSet s JOIN ISObject i USING (intIDISObject)");
                languages.Add(languages.Client, "PS1", "Svoz");
                // a parcel not registered: the set is not ordered
                shop.Shop.ExecuteNonQuery(CommandType.Text, "UPDATE DeliveringParcel SET bitRegisteredInService = true WHERE intOrderNumber = 1");
                Assert.Equal(EnumFinishState.ABORT, OrderParcelSet(stand, set).Result);
                // Now both parcels are registered, so the set can be ordered.
                shop.Shop.ExecuteNonQuery(CommandType.Text, "UPDATE DeliveringParcel SET bitRegisteredInService = true");

                ResultData result = OrderParcelSet(stand, set);

                Assert.True(result.Result == EnumFinishState.SUCCESS, ExchangeStand.Describe(result));
                Assert.Equal("Svoz", languages.Name(languages.Shop, "PS1"));
                // Ordering both closes the set and marks it as passed to the service.
                Assert.Equal(new object[] { true, true }, shop.Row("SELECT bitIsClosed, bitPassedToService FROM DeliveringParcelSet"));
                // Both parcels of the set are marked passed to the service, not just the set row.
                Assert.Equal(2, shop.Scalar("SELECT count(*) FROM DeliveringParcel WHERE bitPassedToService"));
                // closed: not ordered again
                Assert.Equal(EnumFinishState.ABORT, OrderParcelSet(stand, set).Result);
            }
        }

        /// <summary>
        /// Runs the create job for one order. OrderUIDs and ParcelsCounts are parallel arrays, so
        /// the count at index 0 belongs to the order at index 0.
        /// </summary>
        static ResultData CreateParcels(ExchangeStand stand, string order, int parcels)
        {
            using (MainExchanger exchanger = Exchanger(stand, EnumExchangeMethod.CreateDeliveringParcels, LanguagesConfig))
            {
                exchanger.UserData.ActionParams["OrderUIDs"] = new[] { order };
                exchanger.UserData.ActionParams["ParcelsCounts"] = new[] { parcels };
                return ShopServerStand.Run(exchanger, e => e.CreateDeliveringParcelsForOrders());
            }
        }

        /// <summary>
        /// When shipment is null, ParcelGUIDs is left out of ActionParams entirely. The cancel
        /// test's last call uses this to ask without naming a shipment.
        /// </summary>
        static ResultData CancelOrderParcels(ExchangeStand stand, string order, string shipment)
        {
            using (MainExchanger exchanger = Exchanger(stand, EnumExchangeMethod.CancelDeliveringParcels, LanguagesConfig))
            {
                exchanger.UserData.ActionParams["OrderUIDs"] = new[] { order };
                if (shipment != null)
                    exchanger.UserData.ActionParams["ParcelGUIDs"] = new[] { shipment };
                return ShopServerStand.Run(exchanger, e => e.CancelDeliveringParcelsForOrders());
            }
        }

        /// <summary>
        /// Cancels a single parcel named by its external ID, as returned by ShopOrders.ParcelUID.
        /// </summary>
        static ResultData CancelParcel(ExchangeStand stand, string parcel)
        {
            using (MainExchanger exchanger = Exchanger(stand, EnumExchangeMethod.CancelDeliveringParcel, LanguagesConfig))
            {
                exchanger.UserData.ActionParams["ParcelUIDs"] = new[] { parcel };
                return ShopServerStand.Run(exchanger, e => e.CancelDeliveringParcel());
            }
        }

        /// <summary>
        /// Asks the server to order the set named by its ISObject external ID.
        /// </summary>
        static ResultData OrderParcelSet(ExchangeStand stand, string set)
        {
            using (MainExchanger exchanger = Exchanger(stand, EnumExchangeMethod.UploadAndOrderDeliveringParcelSets, LanguagesConfig))
            {
                exchanger.UserData.ActionParams["ParcelSetUIDs"] = new[] { set };
                return ShopServerStand.Run(exchanger, e => e.UploadAndOrderDeliveringParcelSets());
            }
        }

        /// <summary>
        /// The first row the query reads.
        /// </summary>
        static object[] ReadRow(DBEngine db, string sql, params SqlParameter[] parameters)
        {
            using (DbDataReader reader = db.ExecuteReader(CommandType.Text, sql, parameters))
            {
                // Fails with the query text when nothing comes back, rather than returning an
                // empty array.
                Assert.True(reader.Read(), "no row: " + sql);
                // FieldCount sizes the array so GetValues copies every column. NULL columns come
                // back as DBNull.Value.
                object[] row = new object[reader.FieldCount];
                reader.GetValues(row);
                return row;
            }
        }

        /// <summary>
        /// Made-up orders of the shop (document number OBJ-2024/001, price 1210, with the payment
        /// 1250; paid in cash on delivery or not) and its parcel service; removed again at the end
        /// with the parcels and sets.
        /// </summary>
        sealed class ShopOrders : System.IDisposable
        {
            /// <summary>
            /// Opened when the instance is created and disposed only at the end of Dispose, after
            /// the cleanup statements have run on it.
            /// </summary>
            public readonly DBEngine Shop = ShopServerStand.OpenShop();

            public void AddParcelService()
            {
                // A single statement inserts the ISObject and the ParcelService, linked through
                // the intIDISObject that RETURNING hands to the second insert. bitActive is true,
                // which the create job needs.
                Shop.ExecuteNonQuery(CommandType.Text, "WITH o AS (INSERT INTO ISObject (intIDISObjectType, intIDNest, strExternalID, bitBuiltIn, bitIsDeleted, datCreatedOn, datChangedOn)"
                    + " VALUES (11001, 1, 'PARCELSERVICE-TEST', false, false, now(), now()) RETURNING intIDISObject)"
                    + " INSERT INTO ParcelService (bitActive, strCode, strName, intIDISObject) SELECT true, 'TEST', 'Testovací dopravce', intIDISObject FROM o");
            }

            public void AddOrder(string uid, bool cashOnDelivery)
            {
                // Inserts the order's ISObject with uid as strExternalID, then the order with
                // price 1210 and price-with-payment 1250. It returns intIDOrder so the payment
                // link below can point at it.
                object order = Shop.ExecuteScalar(CommandType.Text, "WITH o AS (INSERT INTO ISObject (intIDISObjectType, intIDNest, strExternalID, bitBuiltIn, bitIsDeleted, datCreatedOn, datChangedOn)"
                    + " VALUES (5, 1, @uid, false, false, now(), now()) RETURNING intIDISObject)"
                    + " INSERT INTO \"Order\" (intOrderState, datCreatedOn, strDocumentNumber, numCustomerPriceWithVAT, numCustomerPriceAndPaymentWithVAT, intIDISObject)"
                    + " SELECT 1, now(), 'OBJ-2024/001', 1210, 1250, intIDISObject FROM o RETURNING intIDOrder", new SqlParameter("@uid", uid));
                // The chain inserts an ISObject, a PaymentMethod with intPaymentType 2, and an
                // OrderPaymentMethod that ties it to the order with bitRefused false. Orders
                // created with false get no payment row at all.
                if (cashOnDelivery)
                    Shop.ExecuteNonQuery(CommandType.Text, "WITH o AS (INSERT INTO ISObject (intIDISObjectType, intIDNest, strExternalID, bitBuiltIn, bitIsDeleted, datCreatedOn, datChangedOn)"
                        + " VALUES (23, 1, 'PAY_CASHONDELIVERY', false, false, now(), now()) RETURNING intIDISObject),"
                        + " p AS (INSERT INTO PaymentMethod (intPaymentType, intIDISObject) SELECT 2, intIDISObject FROM o RETURNING intIDPaymentMethod)"
                        + " INSERT INTO OrderPaymentMethod (intIDOrder, intIDPaymentMethod, bitRefused) SELECT @order, intIDPaymentMethod, false FROM p", new SqlParameter("@order", order));
            }

            /// <summary>
            /// The order's parcels by their number: number, shipment Guid, price, cash on delivery,
            /// variable symbol.
            /// </summary>
            public List<object[]> Parcels(string order)
            {
                List<object[]> parcels = new List<object[]>();
                // The order is matched through its ISObject's external ID, the same uid given to
                // AddOrder.
                using (DbDataReader reader = Shop.ExecuteReader(CommandType.Text, "SELECT p.intOrderNumber, p.strGuid, p.numPrice, p.numCODPrice, p.strVarSymbol FROM DeliveringParcel p"
                    + " JOIN \"Order\" o USING (intIDOrder) JOIN ISObject i ON i.intIDISObject = o.intIDISObject WHERE i.strExternalID = @uid ORDER BY p.intOrderNumber",
                    new SqlParameter("@uid", order)))
                {
                    while (reader.Read())
                    {
                        object[] row = new object[reader.FieldCount];
                        reader.GetValues(row);
                        parcels.Add(row);
                    }
                }
                return parcels;
            }

            /// <summary>
            /// The external ID of the order's parcel of that number.
            /// </summary>
            public string ParcelUID(string order, int number)
            {
                // Parcels(order)[0][1] is the shipment Guid of the order's first parcel. All the
                // order's parcels share it, so matching the Guid and the number picks the order's
                // parcel of that number. With no parcels the indexing throws.
                return (string)Scalar("SELECT i.strExternalID FROM DeliveringParcel p JOIN ISObject i ON i.intIDISObject = p.intIDISObject"
                    + " WHERE p.intOrderNumber = @number AND p.strGuid = @guid", new SqlParameter("@number", number), new SqlParameter("@guid", Parcels(order)[0][1]));
            }

            public object Scalar(string sql, params SqlParameter[] parameters)
            {
                return Shop.ExecuteScalar(CommandType.Text, sql, parameters);
            }

            public object[] Row(string sql)
            {
                // Reads the first row only and fails when there is none.
                return ReadRow(Shop, sql);
            }

            public void Dispose()
            {
                // Deletes in dependency order: parcels before sets, payment links before payment
                // methods and orders, and ISObject rows last. The parcel, set and service tables
                // are emptied whole. LIKE 'PO_' matches PO plus exactly one character, which
                // covers PO1 to PO6. The last clause also removes every ISObject of types 11001 to
                // 11003, including the service object that AddParcelService inserts.
                Shop.ExecuteNonQuery(CommandType.Text, "DELETE FROM DeliveringParcel; DELETE FROM DeliveringParcelSet; DELETE FROM ParcelService;"
                    + " DELETE FROM OrderPaymentMethod WHERE intIDOrder IN (SELECT intIDOrder FROM \"Order\" o JOIN ISObject i USING (intIDISObject) WHERE i.strExternalID LIKE 'PO_');"
                    + " DELETE FROM PaymentMethod WHERE intIDISObject IN (SELECT intIDISObject FROM ISObject WHERE intIDISObjectType = 23 AND strExternalID = 'PAY_CASHONDELIVERY');"
                    + " DELETE FROM \"Order\" WHERE intIDISObject IN (SELECT intIDISObject FROM ISObject WHERE intIDISObjectType = 5 AND strExternalID LIKE 'PO_');"
                    + " DELETE FROM ISObject WHERE (intIDISObjectType = 5 AND strExternalID LIKE 'PO_') OR (intIDISObjectType = 23 AND strExternalID = 'PAY_CASHONDELIVERY')"
                    + " OR intIDISObjectType IN (11001, 11002, 11003)");
                // Disposed last, since every statement above runs on this connection.
                Shop.Dispose();
            }
        }
    }
}
