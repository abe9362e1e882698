// Stand-in for the shop's web server (see ShopServer.cs): the parcel calls of its Exchange.asmx.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using System.Xml;
using DataTransfer.testinshop20;
using Quaretix.InShop.BusinessLayer.ParcelServices;
using Quaretix.InShop.DatabaseLayer;

namespace ShopServer
{
    /// <summary>
    /// The parcel calls (PARCEL_*, for a logged-in session) on the shop's parcels (DeliveringParcel)
    /// and their sets (DeliveringParcelSet), recorded in the shop's database; the carriers are not
    /// reached (their numbers, labels and tracking addresses stay empty). Preparing an order's parcels
    /// (PrepareOrderForParcelService) makes its shipment of piecesCount parcels (one Guid, numbered
    /// from 1, the order's price, the cash on delivery on the first one when the order is paid so)
    /// in the open set of the shop's active parcel service (a new set when none is open); it is
    /// refused without an active service and while the order has parcels that are not cancelled.
    /// Editing a parcel (EditParcel) registers it anew; cancelling (CancelParcel, CancelParcelsForOrder
    /// for the order's parcels, CancelParcelsForOrder2 for its shipment of that Guid) marks it
    /// cancelled: both are refused for a parcel cancelled before or handed to the carrier. Ordering a
    /// set (OrderParcelSet) closes it and hands its parcels to the carrier; it is refused for a closed
    /// set, one without parcels, and one with a parcel not registered. Parcels and sets are named by
    /// their ISObject's external ID, orders by theirs.
    /// </summary>
    public partial class ExchangeHandler
    {
        /// <summary>
        /// A cancelled parcel's state (the parcel's states have no names; a set's CANCELLED).
        /// </summary>
        private const short ParcelCancelled = (short)EnumDeliveringParcelSetState.CANCELLED;

        private const int ParcelISObjectType = 11002, ParcelSetISObjectType = 11003;

        private const string ParcelSelect = "SELECT p.intIDDeliveringParcel, coalesce(p.intStatus, 0) = @cancelled, coalesce(p.bitPassedToService, false)"
            + " FROM DeliveringParcel p JOIN ISObject i ON i.intIDISObject = p.intIDISObject ";

        private RequestResult Parcel(string method, XmlElement call)
        {
            using (DBEngine db = new DBEngine(Server.ConnectionString))
            {
                string error;
                switch (method)
                {
                    case "PARCEL_PrepareOrderForParcelService":
                        error = PrepareParcels(db, Parameter(call, "uid"), int.Parse(Parameter(call, "piecesCount")));
                        break;
                    case "PARCEL_EditParcel":
                        error = ChangeParcels(db, "EditParcel", Parcels(db, "WHERE i.strExternalID = @uid", new SqlParameter("@uid", Parameter(call, "uid"))),
                            "The parcel does not exist.", "UPDATE DeliveringParcel SET bitRegisteredInService = true, datRegisteredOn = @now");
                        break;
                    case "PARCEL_CancelParcel":
                        error = ChangeParcels(db, "CancelParcel", Parcels(db, "WHERE i.strExternalID = @uid", new SqlParameter("@uid", Parameter(call, "uid"))),
                            "The parcel does not exist.", CancelParcelSql);
                        break;
                    case "PARCEL_CancelParcelsForOrder":
                    case "PARCEL_CancelParcelsForOrder2":
                        error = CancelOrderParcels(db, method, Parameter(call, "uid"), Parameter(call, "parcelGUID"));
                        break;
                    case "PARCEL_OrderParcelSet":
                        error = OrderParcelSet(db, Parameter(call, "uid"));
                        break;
                    default:
                        throw new InvalidOperationException("Exchange.asmx has no method " + method);
                }
                return error == null ? new RequestResult { Result = true } : new RequestResult { Result = false, Error = error };
            }
        }

        private const string CancelParcelSql = "UPDATE DeliveringParcel SET intStatus = @cancelled, bitRegisteredInService = false";

        /// <summary>
        /// Prepares the order's shipment; the refusal, or null.
        /// </summary>
        private static string PrepareParcels(DBEngine db, string orderUID, int pieces)
        {
            object order = OrderID(db, orderUID);
            if (order == null)
                return "The order does not exist.";
            object service = db.ExecuteScalar(CommandType.Text, "SELECT min(intIDParcelService) FROM ParcelService WHERE bitActive");
            if (service == null || service == DBNull.Value)
                return "The shop has no active parcel service.";
            if (pieces < 1)
                return "A shipment has at least one parcel.";
            if (Convert.ToInt64(db.ExecuteScalar(CommandType.Text, "SELECT count(*) FROM DeliveringParcel WHERE intIDOrder = @order AND coalesce(intStatus, 0) <> @cancelled",
                new SqlParameter("@order", order), new SqlParameter("@cancelled", ParcelCancelled))) > 0)
                return "The order has parcels: cancel them first.";

            object set = db.ExecuteScalar(CommandType.Text, "SELECT min(intIDDeliveringParcelSet) FROM DeliveringParcelSet WHERE intIDParcelService = @service AND NOT coalesce(bitIsClosed, false)",
                new SqlParameter("@service", service));
            if (set == null || set == DBNull.Value)
                set = db.ExecuteScalar(CommandType.Text, "INSERT INTO DeliveringParcelSet (intIDParcelService, bitIsClosed, intStatus, bitPassedToService, strName, intIDISObject)"
                    + " VALUES (@service, false, 0, false, @name, @object) RETURNING intIDDeliveringParcelSet",
                    new SqlParameter("@service", service), new SqlParameter("@name", DateTime.Now.ToString("g")), new SqlParameter("@object", NewISObject(db, ParcelSetISObjectType)));
            string guid = Guid.NewGuid().ToString("D");
            for (int i = 0; i < pieces; i++)
            {
                // the order's price; the cash on delivery (with the payment's fee) on the first parcel
                db.ExecuteNonQuery(CommandType.Text, "INSERT INTO DeliveringParcel (intIDOrder, intIDParcelService, intIDDeliveringParcelSet, intStatus, strGuid, intPieces,"
                    + " intOrderNumber, numPrice, numCODPrice, strVarSymbol, bitRegisteredInService, bitPassedToService, strLastRequest, datLastRequestOn, intIDISObject)"
                    + " SELECT o.intIDOrder, @service, @set, 0, @guid, @pieces, @number, o.numCustomerPriceWithVAT, CASE WHEN c.cod THEN o.numCustomerPriceAndPaymentWithVAT END,"
                    + " CASE WHEN c.cod THEN regexp_replace(o.strDocumentNumber, '[^0-9]', '', 'g') END, false, false, 'PrepareOrderForParcelService', now(), @object"
                    + " FROM \"Order\" o, (SELECT @number = 1 AND EXISTS (SELECT 1 FROM OrderPaymentMethod m JOIN PaymentMethod p ON p.intIDPaymentMethod = m.intIDPaymentMethod"
                    + "   JOIN ISObject pi ON pi.intIDISObject = p.intIDISObject WHERE m.intIDOrder = @order AND NOT coalesce(m.bitRefused, false)"
                    + "   AND (pi.strExternalID = 'PAY_CASHONDELIVERY' OR p.intPaymentType = 2)) AS cod) c WHERE o.intIDOrder = @order",
                    new SqlParameter("@order", order), new SqlParameter("@service", service), new SqlParameter("@set", set), new SqlParameter("@guid", guid),
                    new SqlParameter("@pieces", pieces), new SqlParameter("@number", i + 1), new SqlParameter("@object", NewISObject(db, ParcelISObjectType)));
            }
            return null;
        }

        /// <summary>
        /// Cancels the order's parcels (those of the shipment with that Guid when one is given).
        /// </summary>
        private static string CancelOrderParcels(DBEngine db, string method, string orderUID, string shipment)
        {
            object order = OrderID(db, orderUID);
            if (order == null)
                return "The order does not exist.";
            List<object[]> parcels = Parcels(db, "WHERE p.intIDOrder = @order AND (@guid = '' OR lower(p.strGuid) = lower(@guid)) AND coalesce(p.intStatus, 0) <> @cancelled",
                new SqlParameter("@order", order), new SqlParameter("@guid", shipment ?? string.Empty));
            return ChangeParcels(db, method.Substring("PARCEL_".Length), parcels, "The order has no parcel to cancel.", CancelParcelSql);
        }

        /// <summary>
        /// Runs the change (an UPDATE of DeliveringParcel without its WHERE) on the parcels, recording
        /// the request: refused when there are none, or one is cancelled or handed to the carrier.
        /// </summary>
        private static string ChangeParcels(DBEngine db, string request, List<object[]> parcels, string noneError, string change)
        {
            if (parcels.Count == 0)
                return noneError;
            if (parcels.Any(p => (bool)p[1]))
                return "The parcel is cancelled.";
            if (parcels.Any(p => (bool)p[2]))
                return "The parcel was handed to the carrier.";
            foreach (object[] parcel in parcels)
                db.ExecuteNonQuery(CommandType.Text, change + ", strLastRequest = @request, datLastRequestOn = @now WHERE intIDDeliveringParcel = @parcel",
                    new SqlParameter("@cancelled", ParcelCancelled), new SqlParameter("@request", request), new SqlParameter("@now", DateTime.Now),
                    new SqlParameter("@parcel", parcel[0]));
            return null;
        }

        /// <summary>
        /// Closes the set and hands its parcels to the carrier.
        /// </summary>
        private static string OrderParcelSet(DBEngine db, string setUID)
        {
            object set = null, closed = null;
            using (DbDataReader reader = db.ExecuteReader(CommandType.Text, "SELECT s.intIDDeliveringParcelSet, coalesce(s.bitIsClosed, false) FROM DeliveringParcelSet s"
                + " JOIN ISObject i ON i.intIDISObject = s.intIDISObject WHERE i.strExternalID = @uid", new SqlParameter("@uid", setUID)))
            {
                if (reader.Read())
                {
                    set = reader.GetValue(0);
                    closed = reader.GetValue(1);
                }
            }
            if (set == null)
                return "The parcel set does not exist.";
            if ((bool)closed)
                return "The parcel set is closed.";
            List<object[]> parcels = Parcels(db, "WHERE p.intIDDeliveringParcelSet = @set AND coalesce(p.intStatus, 0) <> @cancelled", new SqlParameter("@set", set));
            if (parcels.Count == 0)
                return "The parcel set has no parcels.";
            if (Convert.ToInt64(db.ExecuteScalar(CommandType.Text, "SELECT count(*) FROM DeliveringParcel WHERE intIDDeliveringParcelSet = @set AND coalesce(intStatus, 0) <> @cancelled"
                + " AND NOT coalesce(bitRegisteredInService, false)", new SqlParameter("@set", set), new SqlParameter("@cancelled", ParcelCancelled))) > 0)
                return "A parcel of the set is not registered.";
            DateTime now = DateTime.Now;
            db.ExecuteNonQuery(CommandType.Text, "UPDATE DeliveringParcelSet SET bitIsClosed = true, datClosedOn = @now, bitPassedToService = true, datPassedOn = @now,"
                + " strLastRequest = 'OrderParcelSet', datLastRequestOn = @now WHERE intIDDeliveringParcelSet = @set", new SqlParameter("@now", now), new SqlParameter("@set", set));
            db.ExecuteNonQuery(CommandType.Text, "UPDATE DeliveringParcel SET bitPassedToService = true, datPassedOn = @now WHERE intIDDeliveringParcelSet = @set"
                + " AND coalesce(intStatus, 0) <> @cancelled", new SqlParameter("@now", now), new SqlParameter("@set", set), new SqlParameter("@cancelled", ParcelCancelled));
            return null;
        }

        /// <summary>
        /// The parcels the condition selects: their key, whether cancelled, whether handed to the
        /// carrier.
        /// </summary>
        private static List<object[]> Parcels(DBEngine db, string condition, params SqlParameter[] parameters)
        {
            List<object[]> parcels = new List<object[]>();
            using (DbDataReader reader = db.ExecuteReader(CommandType.Text, ParcelSelect + condition,
                parameters.Concat(new[] { new SqlParameter("@cancelled", ParcelCancelled) }).ToArray()))
            {
                while (reader.Read())
                    parcels.Add(new object[] { reader.GetValue(0), reader.GetBoolean(1), reader.GetBoolean(2) });
            }
            return parcels;
        }

        private static object OrderID(DBEngine db, string orderUID)
        {
            object order = db.ExecuteScalar(CommandType.Text, "SELECT o.intIDOrder FROM \"Order\" o JOIN ISObject i ON i.intIDISObject = o.intIDISObject WHERE i.strExternalID = @uid",
                new SqlParameter("@uid", orderUID));
            return order == DBNull.Value ? null : order;
        }

        /// <summary>
        /// A new ISObject of the type in the nest Server, its external ID a new Guid.
        /// </summary>
        private static object NewISObject(DBEngine db, int type)
        {
            return db.ExecuteScalar(CommandType.Text, "INSERT INTO ISObject (intIDISObjectType, intIDNest, strExternalID, bitBuiltIn, bitIsDeleted, datCreatedOn, datChangedOn)"
                + " SELECT @type, intIDNest, @uid, false, false, now(), now() FROM Nest WHERE strTextID = 'Server' RETURNING intIDISObject",
                new SqlParameter("@type", type), new SqlParameter("@uid", Guid.NewGuid().ToString("D")));
        }
    }
}
