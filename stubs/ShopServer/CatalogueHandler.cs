// Stand-in for the shop's web server (see ShopServer.cs): its catalogue.asmx.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Globalization;
using System.Net;
using System.Xml;
using Quaretix.InShop.DatabaseLayer;

namespace ShopServer
{
    /// <summary>
    /// catalogue.asmx: GetPriceHistory, a product's selling price as it changed in the shop's database.
    /// The server keeps the history in its own table SVR_PriceHistory, which a trigger on Price fills
    /// with each new value of a price (both are set up in the shop's database when the server starts).
    /// The product's selling price is its price (minimum amount 0) in its end price list, else in the
    /// default end price list, in the currency asked for; a value without VAT gets the other one from
    /// the product's VAT rate in the country asked for (else the shop's default country).
    /// </summary>
    public class CatalogueHandler : AsmxHandler
    {
        private const double Unset = int.MinValue;

        public CatalogueHandler(ShopServer server) : base(server, "http://tempuri.org/")
        {
            using (DBEngine db = new DBEngine(Server.ConnectionString))
            {
                if (true.Equals(db.ExecuteScalar(CommandType.Text, "SELECT EXISTS (SELECT 1 FROM pg_trigger WHERE tgname = 'trsvr_pricechanged'"
                    + " AND tgrelid = to_regclass('Price')) AND to_regclass('SVR_PriceHistory') IS NOT NULL")))
                    return;
                db.ExecuteNonQuery(CommandType.Text, "CREATE TABLE IF NOT EXISTS SVR_PriceHistory (intIDRow serial PRIMARY KEY, intIDProduct int,"
                    + " intIDPriceList int, intIDCurrency int, numValue float8, numValueWithVat float8, datChangedOn timestamp DEFAULT now())");
                db.ExecuteNonQuery(CommandType.Text, "CREATE OR REPLACE FUNCTION SVR_PriceChanged() RETURNS trigger AS $$ BEGIN"
                    + " IF coalesce(NEW.numMinAmount, 0) = 0 AND (TG_OP = 'INSERT' OR NEW.numValue IS DISTINCT FROM OLD.numValue"
                    + " OR NEW.numValueWithVat IS DISTINCT FROM OLD.numValueWithVat) THEN"
                    + " INSERT INTO SVR_PriceHistory (intIDProduct, intIDPriceList, intIDCurrency, numValue, numValueWithVat)"
                    + " VALUES (NEW.intIDProduct, NEW.intIDPriceList, NEW.intIDCurrency, NEW.numValue, NEW.numValueWithVat); END IF;"
                    + " RETURN NEW; END $$ LANGUAGE plpgsql");
                db.ExecuteNonQuery(CommandType.Text, "CREATE OR REPLACE TRIGGER trSVR_PriceChanged AFTER INSERT OR UPDATE ON Price"
                    + " FOR EACH ROW EXECUTE FUNCTION SVR_PriceChanged()");
            }
        }

        /// <summary>One price of the history: since when, without and with VAT.</summary>
        private class Mark
        {
            public DateTime Date;
            public double Price;
            public double PriceWithVat;
        }

        protected override void Answer(HttpListenerContext context, string method, XmlElement call, XmlWriter result)
        {
            if (method != "GetPriceHistory")
                throw new InvalidOperationException("catalogue.asmx has no method " + method);
            string error, countryCode = Parameter(call, "countryCode");
            List<Mark> marks;
            using (DBEngine db = new DBEngine(Server.ConnectionString))
            {
                marks = GetPriceHistory(db, Parameter(call, "ProductUID"), int.Parse(Parameter(call, "periods")), Parameter(call, "periodType"),
                    XmlConvert.ToBoolean(Parameter(call, "eachDay")), XmlConvert.ToBoolean(Parameter(call, "onePerDay")),
                    XmlConvert.ToBoolean(Parameter(call, "exactTime")), Parameter(call, "currencyCode"), countryCode == string.Empty ? null : countryCode, out error);
            }
            Mark min = null, max = null;
            if (marks != null)
                foreach (Mark mark in marks)
                {
                    if (min == null || mark.PriceWithVat < min.PriceWithVat) min = mark;
                    if (max == null || mark.PriceWithVat > max.PriceWithVat) max = mark;
                }
            WriteValue(result, "Result", error == null);
            if (error != null)
            {
                WriteValue(result, "Error", error);
                return;
            }
            WriteValue(result, "MinPriceWithVat", min.PriceWithVat);
            WriteValue(result, "MinPriceDate", min.Date);
            WriteValue(result, "MaxPriceWithVat", max.PriceWithVat);
            WriteValue(result, "MaxPriceDate", max.Date);
            result.WriteStartElement("priceHistory", ServiceNamespace);
            foreach (Mark mark in marks)
            {
                result.WriteStartElement("PriceTimeMark", ServiceNamespace);
                WriteValue(result, "date", mark.Date);
                WriteValue(result, "price", mark.Price);
                WriteValue(result, "priceWithVat", mark.PriceWithVat);
                WriteValue(result, "isCancelled", false);
                WriteValue(result, "isMarked", false);
                result.WriteEndElement();
            }
            result.WriteEndElement();
        }

        /// <summary>
        /// The prices of the periods up to now: the one in force when they began, then each change (the
        /// last one of a day with onePerDay), or with eachDay the price of every day; dated to the day
        /// unless exactTime. Null with the error when the product, currency or history is missing.
        /// </summary>
        private List<Mark> GetPriceHistory(DBEngine db, string productUID, int periods, string periodType, bool eachDay, bool onePerDay,
            bool exactTime, string currencyCode, string countryCode, out string error)
        {
            error = null;
            int idProduct = 0, idPriceList = 0, idCurrency = 0;
            double rate = 0;
            string sql = "SELECT p.intIDProduct, coalesce(p.intIDEndPriceList, (SELECT min(intIDPriceList) FROM PriceList WHERE intType = 6)),"
                + " (SELECT intIDCurrency FROM Currency WHERE strCode = @currency),"
                + " (SELECT r.numRate FROM CountryVATRate r JOIN Country c ON c.intIDCountry = r.intIDCountry WHERE r.intIDVatRate = p.intIDVATRate"
                + " AND c.strTextCode = coalesce(@country, (SELECT v.strValue FROM GlobalSettValue v JOIN GlobalSettSubSection b USING (intIDGlobalSettSubSection)"
                + " JOIN GlobalSettSection s USING (intIDGlobalSettSection) WHERE s.strSectionCode = 'PRICESETTINGS' AND b.strSubSectionCode = 'BASIC'"
                + " AND v.strKeyName = 'DEFAULTCOUNTRY')) LIMIT 1)"
                + " FROM Product p JOIN ISObject o ON o.intIDISObject = p.intIDISObject WHERE o.strExternalID = @uid";
            if (string.IsNullOrEmpty(productUID))
            {
                error = "No product given";
                return null;
            }
            using (DbDataReader reader = db.ExecuteReader(CommandType.Text, sql, new SqlParameter("@uid", productUID),
                new SqlParameter("@currency", currencyCode ?? string.Empty), new SqlParameter("@country", (object)countryCode ?? DBNull.Value)))
            {
                if (!reader.Read())
                {
                    error = "Product " + productUID + " not found";
                    return null;
                }
                idProduct = reader.GetInt32(0);
                idPriceList = reader.IsDBNull(1) ? 0 : reader.GetInt32(1);
                if (reader.IsDBNull(2))
                {
                    error = "Currency " + currencyCode + " not found";
                    return null;
                }
                idCurrency = reader.GetInt32(2);
                rate = reader.IsDBNull(3) ? 0 : Convert.ToDouble(reader.GetValue(3));
            }

            DateTime now = DateTime.Now;
            DateTime from = periodType == "month" ? now.AddMonths(-periods) : now.AddDays(-periods * (periodType == "week" ? 7 : 1));
            List<Mark> changes = new List<Mark>();
            using (DbDataReader reader = db.ExecuteReader(CommandType.Text, "SELECT datChangedOn, numValue, numValueWithVat FROM SVR_PriceHistory"
                + " WHERE intIDProduct = @product AND intIDPriceList = @pricelist AND intIDCurrency = @currency ORDER BY datChangedOn, intIDRow",
                new SqlParameter("@product", idProduct), new SqlParameter("@pricelist", idPriceList), new SqlParameter("@currency", idCurrency)))
            {
                while (reader.Read())
                {
                    double value = reader.IsDBNull(1) ? Unset : reader.GetDouble(1);
                    double withVat = reader.IsDBNull(2) ? Unset : reader.GetDouble(2);
                    if (value == Unset && withVat == Unset)
                        continue;
                    changes.Add(new Mark
                    {
                        Date = reader.GetDateTime(0),
                        Price = value != Unset ? value : Math.Round(withVat / (1 + rate / 100), 2),
                        PriceWithVat = withVat != Unset ? withVat : Math.Round(value * (1 + rate / 100), 2)
                    });
                }
            }

            List<Mark> marks = new List<Mark>();
            Mark current = null;
            int next = 0;
            for (; next < changes.Count && changes[next].Date < from; next++)
                current = changes[next];
            if (eachDay)
            {
                for (DateTime day = from.Date; day <= now.Date; day = day.AddDays(1))
                {
                    for (; next < changes.Count && changes[next].Date < day.AddDays(1); next++)
                        current = changes[next];
                    if (current != null)
                        marks.Add(new Mark { Date = day, Price = current.Price, PriceWithVat = current.PriceWithVat });
                }
            }
            else
            {
                if (current != null)
                    marks.Add(new Mark { Date = exactTime ? from : from.Date, Price = current.Price, PriceWithVat = current.PriceWithVat });
                for (; next < changes.Count; next++)
                {
                    Mark mark = new Mark { Date = exactTime ? changes[next].Date : changes[next].Date.Date, Price = changes[next].Price, PriceWithVat = changes[next].PriceWithVat };
                    if (onePerDay && marks.Count > 0 && marks[marks.Count - 1].Date.Date == mark.Date.Date)
                        marks[marks.Count - 1] = mark;
                    else
                        marks.Add(mark);
                }
            }
            if (marks.Count == 0)
                error = "No price history of product " + productUID;
            return marks.Count == 0 ? null : marks;
        }
    }
}
