/*
 * Links InShop records to Pohoda records during a conversion run. PohodaConnectorConvertor plugs
 * into the DataConnectorConvertor base: GetDataConnector supplies a PohodaConnector with
 * conversion enabled, and GetConvertorKey derives a key from AccountingUnit. The Convert overrides
 * each read one record's attributes, look up the matching InShop ID with a stored procedure and
 * store the pair through RelationDatabaseUpdate. AccountingUnit must be set before the key is
 * requested.
 */
using System;
using System.Data.SqlClient;
using System.Xml;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataConnectors;
using Configurations = Quaretix.InShop.DataConnectors.Configurations;

namespace Quaretix.InShop.DataExchange.DataConnectors.Pohoda
{
    public class PohodaConnectorConvertor : DataConnectorConvertor
    {
        /// <summary>
        /// The prefix before the placeholder is 25 characters long, so the formatted key is 25
        /// characters plus the inserted value.
        /// </summary>
        private const string ConvertorKey = "POHODACONNECTORCONVERTOR_{0}";
        private PohodaConnectorManager connectorManager;
        private string _accountingUnit;
        
        public string AccountingUnit
        {
            get { return _accountingUnit; }
            set { _accountingUnit = value; }
        }

        public PohodaConnectorConvertor(BusinessCore businessCore, PohodaConnectorManager connectorManager)
            : base(businessCore,"PohodaConnector")
        {
            this.connectorManager = connectorManager;
        }

        /// <summary>
        /// The config is regenerated on each call; an invalid one stops the conversion.
        /// </summary>
        protected override DataConnector GetDataConnector()
        {
            if (!connectorManager.GenerateConfig().IsValid) throw new Exception("Nastavení napojení není platné");

            Configurations.Configuration configuration =
                        Configurations.ConfigurationManager.Load(connectorManager.Setuper.ConfigurationPath);

            PohodaConnectors.PohodaConnector connector =
                new PohodaConnectors.PohodaConnector(configuration,
                    new Quaretix.InShop.DataConnectors.Relations.XmlRelationDatabase(), null);

            // Only conversion is enabled on this connector.
            connector.Conversion = Mode.Enabled;

            return connector;
        }

        /// <summary>
        /// Throws when AccountingUnit is null or empty. A unit name over 25 characters makes the
        /// key exceed 50 (for example, 26 characters give 51), and then the string form of
        /// GetKeyStableHashCode replaces the name.
        /// </summary>
        protected override string GetConvertorKey()
        {
            if (string.IsNullOrEmpty(AccountingUnit))
                throw new Exception("Nebyla nastavena účetní jednotka.");

            string key = string.Format(ConvertorKey, AccountingUnit);
            if (key.Length > 50)
            {
                key = string.Format(ConvertorKey, GetKeyStableHashCode(AccountingUnit).ToString());
            }

            return key;
        }

        protected override void ConvertProduct(XmlReader reader)
        {
            string externalID = reader["externalID"];
            string catalogueNumber = reader["catalogueNumber"];
            // The product is matched by catalogue number; because of the as-string cast, a null or
            // non-string scalar passes null as the InShop ID.
            string objectIDProduct = getInshopIDByCatalogueNumber(catalogueNumber);

            // The InShop ID and the Pohoda externalID are recorded as a pair in the Products
            // relation.
            RelationDatabaseUpdate(objectIDProduct, externalID, "Products");
        }

        private string getInshopIDByCatalogueNumber(string catalogueNumber)
        {
            return BusinessCore.DBEngineMod.ExecuteScalar("pohoda_convert_product",
                 new SqlParameter("@catalogueNumber", catalogueNumber)) as string;
        }

        protected override void ConvertOrder(XmlReader reader)
        {
            string externalID = reader["externalID"];
            string numberOrder = reader["numberOrder"];

            // The order is matched by numberOrder, and a null or non-string result is passed on as
            // a null InShop ID.
            RelationDatabaseUpdate(
                BusinessCore.DBEngineMod.ExecuteScalar("pohoda_convert_order",
                  new SqlParameter("@numberOrder", numberOrder)) as string,
                externalID, "Orders");
        }

        protected override void ConvertCustomer(XmlReader reader)
        {
            // XmlReader returns null for any attribute the current element lacks, so missing
            // values reach the stored procedures as null.
            string externalID = reader["externalID"];
            string ic = reader["ic"];
            string dic = reader["dic"];
            string email = reader["email"];

            // The customer is looked up by IC, DIC and email together, and the result is stored in
            // the Customers relation.
            RelationDatabaseUpdate(
                BusinessCore.DBEngineMod.ExecuteScalar("pohoda_convert_customer",
                   new SqlParameter("@ic", ic),
                   new SqlParameter("@dic", dic),
                   new SqlParameter("@email", email)) as string
                , externalID, "Customers");
        }
    }
}
