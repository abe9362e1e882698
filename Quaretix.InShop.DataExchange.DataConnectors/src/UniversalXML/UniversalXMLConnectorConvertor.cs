/*
 * Supplies the universal XML connector to the DataConnectorConvertor base for conversion runs. It
 * regenerates the setup through the manager, loads the saved configuration and enables only
 * Conversion on the connector. The product, order and customer overrides throw
 * NotSupportedException. UniqueIdConectionKey must be set before the base asks for the convertor
 * key.
 */
using System;
using System.Xml;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.Configurations.Designer;
using Quaretix.InShop.DataConnectors.Relations;
using Quaretix.InShop.UniversalXMLConnectors;


namespace Quaretix.InShop.DataExchange.DataConnectors.UniversalXML
{
    public class UniversalXMLConnectorConvertor : DataConnectorConvertor
    {
        /// <summary>
        /// The {0} slot receives either the connection key or its stable hash.
        /// </summary>
        const string ConvertorKey = "UNIXMLCONNECTORCONVERTOR_{0}";

        UniversalXMLConnectorManager connectorManager;

        /// <summary>
        /// Empty by default, which makes GetConvertorKey throw until a key is assigned.
        /// </summary>
        private string _UniqueIdConectionKey = string.Empty;
        public string UniqueIdConectionKey
        {
            get { return _UniqueIdConectionKey; }
            set { _UniqueIdConectionKey = value; }
        }

        public UniversalXMLConnectorConvertor(BusinessCore businessCore, UniversalXMLConnectorManager connectorManager) : base(businessCore, "UniversalXMLConnector") 
        {
            this.connectorManager = connectorManager;
        }

        /// <summary>
        /// An invalid setup, reported by GenerateConfig, stops the conversion before any
        /// saved configuration file is loaded.
        /// </summary>
        protected override DataConnector GetDataConnector()
        {
            if (!connectorManager.GenerateConfig().IsValid) throw new Exception("Nastavení napojení není platné");

            Configuration config = ConfigurationManager.Load(connectorManager.Setuper.ConfigurationPath);

            UniversalXMLConnector conn = new UniversalXMLConnector(config, new XmlRelationDatabase(), null);
            conn.Conversion = Mode.Enabled;
            return conn;
        }

        protected override string GetConvertorKey() 
        {
            if (string.IsNullOrEmpty(UniqueIdConectionKey)) throw new Exception("Nebyl nastaven identifikační klíč napojení");

            string retKey = string.Format(ConvertorKey, UniqueIdConectionKey);
            // The prefix before {0} is 25 characters, so a connection key of up to 25 characters
            // is used as it is. A 30-character key would give 55 characters, so the decimal text
            // of its stable hash replaces it.
            if (retKey.Length > 50)
            {
                retKey = string.Format(ConvertorKey, GetKeyStableHashCode(UniqueIdConectionKey).ToString());
            }
            return retKey;
        }

        /// <summary>
        /// These three record conversions are not handled by this convertor, and calling any of
        /// them throws.
        /// </summary>
        protected override void ConvertProduct(XmlReader reader)
        {
            throw new NotSupportedException();
        }

        protected override void ConvertOrder(XmlReader reader)
        {
            throw new NotSupportedException();
        }

        protected override void ConvertCustomer(XmlReader reader)
        {
            throw new NotSupportedException();
        }
    }
}
