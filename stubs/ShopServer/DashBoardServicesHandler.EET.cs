// Stand-in for the shop's web server (see ShopServer.cs): the EET calls of its dashboardservices.asmx.
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Globalization;
using System.Net;
using System.Xml;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;

namespace ShopServer
{
    /// <summary>
    /// The EET calls (for a logged-in session): the sales report records of the shop (EETListRecords,
    /// EETListOrderRecords), a record's send attempts (EETGetRecordLogs), and sending a report, a
    /// cancel or a changed report for an order (EETSendForOrder, EETSendCancelTransferForOrder,
    /// EETManualSendTransferForOrder). The EET service itself is not reached: a report the shop sends
    /// is recorded (a record of the order and its send attempt, state SUCCESS, marked as a test when
    /// the provider is in test mode) and registers nothing (no FIK, BKP or PKP codes come back). A
    /// report is refused while the shop's Czech provider (EET-CZ) is not active; a new report while the
    /// order's successful reports add up to a sale, unless forced (the answer asks for it:
    /// AskForce); a cancel when they do not; a changed report without an amount (or with the
    /// int.MinValue that marks one not entered).
    /// </summary>
    public partial class DashBoardServicesHandler
    {
        private const string ProviderCode = "EET-CZ";

        /// <summary>
        /// The record's columns under the names of the client's EETRecordInfo (numbers not set are
        /// int.MinValue, as the business layer keeps them).
        /// </summary>
        private const string RecordSelect = @"SELECT r.intIDTransferRecord AS ""IDTransferRecord"", r.guidguid AS ""guid"", p.strCode AS ""ProviderCode"",
  i.strExternalID AS ""OrderUniqueID"", o.strDocumentNumber AS ""OrderDocumentNumber"", o.strDomain AS ""OrderDomain"", m.strNameForMerch AS ""PaymentName"",
  r.datCreatedOn AS ""CreatedOn"", r.datTransferDate AS ""TransferDate"", r.datSendOn AS ""SendOn"", r.datServerDate AS ""ServerDate"",
  l.datLast AS ""LastAttemptDate"", coalesce(l.intCount, 0) AS ""AttemptsCount"", r.strTransferDocID AS ""TransferDocID"", r.intState AS ""State"",
  coalesce(r.numPaidAmount, -2147483648) AS ""PaidAmount"", coalesce(r.numOriginalAmount, -2147483648) AS ""OriginalAmount"", r.strOriginalCurrency AS ""OriginalCurrency"",
  coalesce(r.numRateToMainCurrency, -2147483648) AS ""RateToMainCurrency"", coalesce(r.numAmountNoVAT, -2147483648) AS ""AmountNoVAT"",
  coalesce(r.numAmountVAT1, -2147483648) AS ""AmountVAT1"", coalesce(r.numAmountVAT2, -2147483648) AS ""AmountVAT2"", coalesce(r.numAmountVAT3, -2147483648) AS ""AmountVAT3"",
  coalesce(r.numVAT1, -2147483648) AS ""VAT1"", coalesce(r.numVAT2, -2147483648) AS ""VAT2"", coalesce(r.numVAT3, -2147483648) AS ""VAT3"",
  r.strReceivedTransferID AS ""FIK"", r.strSigningCodeDigest AS ""BKP"", r.strSigningCode AS ""PKP"", r.strErrors AS ""Errors"", r.strWarnings AS ""Warnings"",
  r.bitIsWarning AS ""IsWarning"", r.bitIsPostponed AS ""IsPostponed"", r.bitIsTest AS ""IsTest"", r.bitServerAsTest AS ""ServerAsTest"", r.bitInPlaygroundMode AS ""InPlaygroundMode"",
  (r.intState = 100 AND coalesce(r.strReceivedTransferID, '') <> '') AS ""IsValidlyRegistered"", r.bitRepeat AS ""Repeat"", r.intMode AS ""Mode"", r.strRemark AS ""Remark"",
  r.intReason AS ""Reason"", r.intInsertMethod AS ""InsertMethod"", r.strInsertedBy AS ""InsertedBy"", r.intTransferType AS ""TransferType""
FROM EetTransferRecord r
  LEFT JOIN EetProvider p ON p.intIDEETProvider = r.intIDEETProvider
  LEFT JOIN ""Order"" o ON o.intIDOrder = r.intIDOrder
  LEFT JOIN ISObject i ON i.intIDISObject = o.intIDISObject
  LEFT JOIN OrderPaymentMethod m ON m.intIDOrderPaymentMethod = r.intIDOrderPaymentMethod
  LEFT JOIN (SELECT intIDTransferRecord, max(datSendOn) AS datLast, count(*) AS intCount FROM EetTransferRecordLog GROUP BY intIDTransferRecord) l
    ON l.intIDTransferRecord = r.intIDTransferRecord ";

        /// <summary>
        /// Answers an EET call; false for another method.
        /// </summary>
        private bool AnswerEET(HttpListenerContext context, string method, XmlElement call, XmlWriter result)
        {
            if (!method.StartsWith("EET"))
                return false;
            if (!Server.IsLoggedIn(context.Request))
            {
                WriteValue(result, "Result", false);
                WriteValue(result, "Error", "Not logged in");
                return true;
            }
            using (DBEngine db = new DBEngine(Server.ConnectionString))
            {
                switch (method)
                {
                    case "EETListRecords":
                        WriteValue(result, "Result", true);
                        WriteRecords(db, result, "TransferRecords", "WHERE r.datCreatedOn >= @from AND (@all OR (@succeeded AND r.intState = 100) OR (@queue AND r.intState IN (1, 2))"
                            + " OR (@errors AND r.intState < 0 AND r.intState <> -200)) ORDER BY r.datCreatedOn DESC, r.intIDTransferRecord DESC LIMIT @max",
                            new SqlParameter("@from", DateTime.Now.AddDays(-int.Parse(Parameter(call, "days")))), new SqlParameter("@max", int.Parse(Parameter(call, "maxCount"))),
                            new SqlParameter("@succeeded", Bool(call, "onlySucceeded")), new SqlParameter("@queue", Bool(call, "onlyQueue")), new SqlParameter("@errors", Bool(call, "onlyErrors")),
                            new SqlParameter("@all", !Bool(call, "onlySucceeded") && !Bool(call, "onlyQueue") && !Bool(call, "onlyErrors")));
                        break;
                    case "EETListOrderRecords":
                        WriteValue(result, "Result", true);
                        WriteRecords(db, result, "TransferRecords", "WHERE i.strExternalID = @uid ORDER BY r.datCreatedOn, r.intIDTransferRecord",
                            new SqlParameter("@uid", Parameter(call, "orderUniqueID")));
                        break;
                    case "EETGetRecordLogs":
                        WriteValue(result, "Result", true);
                        WriteLogs(db, result, new Guid(Parameter(call, "recordGuid")));
                        break;
                    case "EETSendForOrder":
                    case "EETSendCancelTransferForOrder":
                    case "EETManualSendTransferForOrder":
                        Send(db, method, call, result);
                        break;
                    default:
                        throw new InvalidOperationException("dashboardservices.asmx has no method " + method);
                }
            }
            return true;
        }

        private static bool Bool(XmlElement call, string name)
        {
            return XmlConvert.ToBoolean(Parameter(call, name));
        }

        /// <summary>
        /// Records a report of the order (a new one, a cancel or a changed one) as sent, or refuses it.
        /// </summary>
        private void Send(DBEngine db, string method, XmlElement call, XmlWriter result)
        {
            string error = null;
            bool askForce = false;
            Guid guid = Guid.Empty;
            int idOrder = 0;
            string documentNumber = null, currency = null;
            double orderAmount = 0;
            object payment = null;
            using (DbDataReader order = db.ExecuteReader(CommandType.Text, "SELECT o.intIDOrder, o.strDocumentNumber, o.numCustomerPriceAndPostagePackingWithVAT,"
                + " (SELECT ci.strExternalID FROM Currency c JOIN ISObject ci ON ci.intIDISObject = c.intIDISObject WHERE c.intIDCurrency = o.intIDCurrency),"
                + " (SELECT min(m.intIDOrderPaymentMethod) FROM OrderPaymentMethod m WHERE m.intIDOrder = o.intIDOrder AND NOT coalesce(m.bitRefused, false) AND NOT coalesce(m.bitAdditionalPayment, false))"
                + " FROM \"Order\" o JOIN ISObject i ON i.intIDISObject = o.intIDISObject WHERE i.strExternalID = @uid", new SqlParameter("@uid", Parameter(call, "orderUniqueID"))))
            {
                if (order.Read())
                {
                    idOrder = order.GetInt32(0);
                    documentNumber = order.IsDBNull(1) ? string.Empty : order.GetString(1);
                    orderAmount = order.IsDBNull(2) ? 0 : order.GetDouble(2);
                    currency = order.IsDBNull(3) ? null : order.GetString(3);
                    payment = order.GetValue(4);
                }
            }
            object provider = db.ExecuteScalar(CommandType.Text, "SELECT intIDEETProvider FROM EetProvider WHERE strCode = @code AND bitActive", new SqlParameter("@code", ProviderCode));
            if (documentNumber == null)
                error = "The order does not exist.";
            else if (provider == null || provider == DBNull.Value)
                error = "EET is not active in the shop.";
            else
            {
                // the order's successful reports: the sale they add up to
                double reported = Convert.ToDouble(db.ExecuteScalar(CommandType.Text, "SELECT coalesce(sum(numOriginalAmount), 0) FROM EetTransferRecord WHERE intIDOrder = @order AND intState = 100",
                    new SqlParameter("@order", idOrder)));
                short reason = (short)(EnumEetTransferReason)Enum.Parse(typeof(EnumEetTransferReason), Parameter(call, "reason"));
                EetTransferType type;
                double amount;
                DateTime transferDate = DateTime.Now;
                double[] vat = { int.MinValue, int.MinValue, int.MinValue };
                bool inPlayground = ProviderBool(db, "IsPlayground");
                if (method == "EETSendCancelTransferForOrder")
                {
                    type = EetTransferType.ORDERCANCEL;
                    amount = -reported;
                    transferDate = XmlConvert.ToDateTime(Parameter(call, "transferDate"), XmlDateTimeSerializationMode.Local);
                    inPlayground = Bool(call, "inPlayground");
                    if (reported <= 0)
                        error = "No reported sale of the order to cancel.";
                }
                else
                {
                    type = method == "EETSendForOrder" ? EetTransferType.INCOMEFORORDER : EetTransferType.CHANGE;
                    amount = orderAmount;
                    if (type == EetTransferType.CHANGE)
                    {
                        if (!TryParseAmount(Parameter(call, "amount"), out amount))
                            error = "The amount is not entered.";
                        for (int i = 0; i < 3; i++)
                            if (!TryParseAmount(Parameter(call, "amountVAT" + (i + 1)), out vat[i]))
                                vat[i] = int.MinValue;
                        DateTime date;
                        if (DateTime.TryParse(Parameter(call, "transferDate"), out date))
                            transferDate = date;
                    }
                    if (error == null && reported > 0 && !Bool(call, "force"))
                    {
                        error = "A sales report of the order was sent before.";
                        askForce = true;
                    }
                }
                if (error == null)
                {
                    string docID = Parameter(call, "transferDocID");
                    if (string.IsNullOrEmpty(docID))
                        docID = documentNumber + "/" + (Convert.ToInt32(db.ExecuteScalar(CommandType.Text, "SELECT count(*) FROM EetTransferRecord WHERE intIDOrder = @order", new SqlParameter("@order", idOrder))) + 1);
                    guid = Record(db, idOrder, payment, Convert.ToInt32(provider), type, amount, currency, vat, transferDate, inPlayground, reason,
                        Parameter(call, "insertedBy"), Parameter(call, "remark"), docID);
                }
            }

            WriteValue(result, "Result", error == null);
            if (error != null)
                WriteValue(result, "Error", error);
            WriteValue(result, "Message", error == null ? "The sales report was recorded." : error);
            result.WriteStartElement("Parameters", ServiceNamespace);
            if (askForce)
                WriteKeyValue(result, "AskForce", "true");
            if (error == null)
            {
                WriteKeyValue(result, "Guid", guid.ToString());
                WriteKeyValue(result, "State", EetTransferRecordState.SUCCESS.ToString());
            }
            result.WriteEndElement();
        }

        /// <summary>
        /// An amount as the client sends it (its culture's number); false when none is given or it is
        /// the int.MinValue that marks an amount not entered.
        /// </summary>
        private static bool TryParseAmount(string text, out double amount)
        {
            return double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out amount) && amount != int.MinValue;
        }

        /// <summary>
        /// A boolean attribute of the Czech provider (its merchant's or basic attributes).
        /// </summary>
        private static bool ProviderBool(DBEngine db, string name)
        {
            object value = db.ExecuteScalar(CommandType.Text, "SELECT a.strValue FROM EetProvider p JOIN (SELECT intIDEETProvider, strName, strValue, 0 AS intOrder FROM EetProviderMerchantAttrs"
                + " UNION ALL SELECT intIDEETProvider, strName, strValue, 1 FROM EetProviderBasicAttrs) a ON a.intIDEETProvider = p.intIDEETProvider"
                + " WHERE p.strCode = @code AND lower(a.strName) = lower(@name) ORDER BY a.intOrder LIMIT 1", new SqlParameter("@code", ProviderCode), new SqlParameter("@name", name));
            string text = value == null || value == DBNull.Value ? string.Empty : ((string)value).ToLower();
            return text == "1" || text == "true";
        }

        /// <summary>
        /// The sent report's record and its send attempt; its guid.
        /// </summary>
        private static Guid Record(DBEngine db, int idOrder, object payment, int idProvider, EetTransferType type, double amount, string currency, double[] vat,
            DateTime transferDate, bool inPlayground, short reason, string insertedBy, string remark, string docID)
        {
            Guid guid = Guid.NewGuid();
            DateTime now = DateTime.Now;
            bool isTest = ProviderBool(db, "TestMode");
            object id = db.ExecuteScalar(CommandType.Text, "INSERT INTO EetTransferRecord (intIDOrder, intIDOrderPaymentMethod, intIDEETProvider, guidguid, datCreatedOn,"
                + " datTransferDate, datSendOn, numPaidAmount, intState, bitIsPostponed, bitIsTest, bitInPlaygroundMode, strTransferDocID, numAmountVAT1, numAmountVAT2, numAmountVAT3,"
                + " numOriginalAmount, numRateToMainCurrency, strOriginalCurrency, strRemark, bitRepeat, intTransferType, intInsertMethod, intReason, strInsertedBy)"
                + " VALUES (@order, @payment, @provider, @guid, @now, @transferDate, @now, @amount, @state, false, @test, @playground, @doc, @vat1, @vat2, @vat3,"
                + " @amount, 1, @currency, @remark, false, @type, @method, @reason, @insertedBy) RETURNING intIDTransferRecord",
                new SqlParameter("@order", idOrder), new SqlParameter("@payment", payment), new SqlParameter("@provider", idProvider), new SqlParameter("@guid", guid),
                new SqlParameter("@now", now), new SqlParameter("@transferDate", transferDate), new SqlParameter("@amount", amount),
                new SqlParameter("@state", (short)EetTransferRecordState.SUCCESS), new SqlParameter("@test", isTest), new SqlParameter("@playground", inPlayground),
                new SqlParameter("@doc", docID), new SqlParameter("@vat1", vat[0]), new SqlParameter("@vat2", vat[1]), new SqlParameter("@vat3", vat[2]),
                new SqlParameter("@currency", (object)currency ?? DBNull.Value), new SqlParameter("@remark", (object)remark ?? DBNull.Value),
                new SqlParameter("@type", (short)type), new SqlParameter("@method", (short)EnumEetInsertMethod.MANUAL), new SqlParameter("@reason", reason),
                new SqlParameter("@insertedBy", (object)insertedBy ?? DBNull.Value));
            db.ExecuteNonQuery(CommandType.Text, "INSERT INTO EetTransferRecordLog (intIDTransferRecord, datCreatedOn, datTransferDate, datSendOn, numPaidAmount, intState,"
                + " bitIsPostponed, bitIsTest, strTransferDocID, strMessage, bitInPlaygroundMode) VALUES (@record, @now, @transferDate, @now, @amount, @state, false, @test, @doc, @message, @playground)",
                new SqlParameter("@record", id), new SqlParameter("@now", now), new SqlParameter("@transferDate", transferDate), new SqlParameter("@amount", amount),
                new SqlParameter("@state", (short)EetTransferRecordState.SUCCESS), new SqlParameter("@test", isTest), new SqlParameter("@doc", docID),
                new SqlParameter("@message", type + " " + docID + ": " + amount.ToString(CultureInfo.InvariantCulture)), new SqlParameter("@playground", inPlayground));
            return guid;
        }

        private void WriteKeyValue(XmlWriter result, string key, string value)
        {
            result.WriteStartElement("KeyValue", ServiceNamespace);
            WriteValue(result, "Key", key);
            WriteValue(result, "Value", value);
            result.WriteEndElement();
        }

        /// <summary>
        /// The records the condition selects, each an EETRecordInfo (its enums by name).
        /// </summary>
        private void WriteRecords(DBEngine db, XmlWriter result, string name, string condition, params SqlParameter[] parameters)
        {
            result.WriteStartElement(name, ServiceNamespace);
            using (DbDataReader reader = db.ExecuteReader(CommandType.Text, RecordSelect + condition, parameters))
            {
                while (reader.Read())
                {
                    result.WriteStartElement("EETRecordInfo", ServiceNamespace);
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        if (reader.IsDBNull(i))
                            continue;
                        object value = reader.GetValue(i);
                        switch (reader.GetName(i))
                        {
                            case "State": value = (EetTransferRecordState)Convert.ToInt32(value); break;
                            case "InsertMethod": value = (EnumEetInsertMethod)Convert.ToInt32(value); break;
                            case "TransferType": value = (EetTransferType)Convert.ToInt32(value); break;
                        }
                        WriteValue(result, reader.GetName(i), value);
                    }
                    result.WriteEndElement();
                }
            }
            result.WriteEndElement();
        }

        /// <summary>
        /// The send attempts of the record, each an EETRecordLogInfo.
        /// </summary>
        private void WriteLogs(DBEngine db, XmlWriter result, Guid guid)
        {
            result.WriteStartElement("RecordLogs", ServiceNamespace);
            using (DbDataReader reader = db.ExecuteReader(CommandType.Text, @"SELECT l.intIDTransferRecordLog AS ""IDTransferRecordLog"", l.strTransferDocID AS ""TransferDocID"",
  l.datCreatedOn AS ""CreatedOn"", l.datSendOn AS ""SendOn"", l.datTransferDate AS ""TransferDate"", coalesce(l.numPaidAmount, -2147483648) AS ""PaidAmount"", l.intState AS ""State"",
  l.strReceivedTransferID AS ""FIK"", l.strSigningCodeDigest AS ""BKP"", l.strSigningCode AS ""PKP"", l.bitIsPostponed AS ""IsPostponed"", l.bitIsTest AS ""IsTest"",
  l.bitServerAsTest AS ""ServerAsTest"", l.strErrors AS ""Errors"", l.strWarnings AS ""Warnings"", l.strMessage AS ""Message"", l.strResponse AS ""Response""
FROM EetTransferRecordLog l JOIN EetTransferRecord r ON r.intIDTransferRecord = l.intIDTransferRecord WHERE r.guidguid = @guid ORDER BY l.datCreatedOn, l.intIDTransferRecordLog",
                new SqlParameter("@guid", guid)))
            {
                while (reader.Read())
                {
                    result.WriteStartElement("EETRecordLogInfo", ServiceNamespace);
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        if (!reader.IsDBNull(i))
                            WriteValue(result, reader.GetName(i), reader.GetName(i) == "State" ? (EetTransferRecordState)Convert.ToInt32(reader.GetValue(i)) : reader.GetValue(i));
                    }
                    result.WriteEndElement();
                }
            }
            result.WriteEndElement();
        }
    }
}
