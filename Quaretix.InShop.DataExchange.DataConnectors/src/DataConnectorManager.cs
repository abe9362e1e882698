using System;
using System.Collections.Generic;
using System.Text;
using Quaretix.InShop.DataConnectors.Configurations.Designer;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.DataExchange.DataConnectors;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.BusinessConfig.Schemes;
using System.Xml;
using System.IO;
using Quaretix.InShop.DataConnectors.Log.File;
using System.Xml.XPath;
using Quaretix.inShop.DatabaseLayer.DBEngine;


namespace Quaretix.InShop.DataExchange.DataConnectors
{
    /// <summary>
    /// Base for a connector's manager: it holds the schema setupers, the lazily created convertor
    /// and the connector's schema paths, and merges those schemas into InShop exchange schemas.
    /// </summary>
    public abstract class DataConnectorManager
    {
        #region Privates
        //#####################################################################################
        //### Privates

        private DesignerInfrastructure _infrastructure;
        private SchemaSetuper _schemaSetuper;
        private ExportSchemaSetuper _exportSchemaSetuper;
        private DataConnectorConvertor _convertor;
        private string _catalogueImportSchemaPath;
        private string _ordersImportSchemaPath;
        private string _customerImportSchemaPath;
        private string _customerExportSchemaPath;
        private string _ordersExportSchemaPath;
        private string _storeStatesImportSchemaPath;
        private string _warehouseSubdir;

        #endregion Privates

        #region Abstracts

        /// <summary>
        /// Generuje plnohodnotné schéma pro InShop na základě schématu konektoru.
        /// </summary>
        public abstract ValidResult GenerateConfig();

        /// <summary>
        /// Test zjistí, zda se podařilo připojit do externího systému.
        /// </summary>
        public abstract bool IsConnected();

        /// <summary>
        /// Poskytuje konvertor podle typu konektoru.
        /// </summary>
        protected abstract DataConnectorConvertor GetConvertor();

        #endregion Abstracts

        #region Publics

        //#####################################################################################
        //### Publics

        /// <summary>
        /// Konstruktor správce datového konektoru.
        /// </summary>
        protected DataConnectorManager(DesignerInfrastructure infrastructure, string WarehouseSubdir)
        {
            // Checked before use because the schema setupers below are built from
            // Infrastructure.SQLConfig.
            if (infrastructure == null) { throw new ArgumentNullException("infrastructure"); }
            _infrastructure = infrastructure;
            // The managers' settings are kept in the Designer's settings in the database.
            SqlSettingsProvider.SQLConfig = infrastructure.SQLConfig;
            _schemaSetuper = new SchemaSetuper(Infrastructure.SQLConfig);
            _exportSchemaSetuper = new ExportSchemaSetuper(Infrastructure.SQLConfig);
            _warehouseSubdir = WarehouseSubdir;
        }

        public string WarehouseSubdir
        {
            get { return _warehouseSubdir; }
            private set { _warehouseSubdir = value; }
        }

        public DesignerInfrastructure Infrastructure
        {
            get { return _infrastructure; }
            private set { _infrastructure = value; }
        }

        /// <summary>
        /// Poskytuje objekt pro nastavování schemat.
        /// </summary>
        public SchemaSetuper SchemaSetuper {
            get { return _schemaSetuper; }
        }

        public ExportSchemaSetuper ExportSchemaSetuper
        {
            get { return _exportSchemaSetuper; }
        }

        /// <summary>
        /// Poskytuje vlastní konvertor konektoru.
        /// </summary>
        public DataConnectorConvertor Convertor
        {
            get
            {
                // Created on first access and then reused; GetConvertor is never called from the
                // constructor, so derived classes may rely on their own fields being set.
                if (_convertor == null) _convertor = GetConvertor();
                return _convertor;
            }
        }

        /// <summary>
        /// Poskytuje nebo nastavuje cestu ke schématu pro import katalogů.
        /// </summary>
        public string CatalogueImportSchemaPath
        {
            get { return _catalogueImportSchemaPath; }
            set { _catalogueImportSchemaPath = value; }
        }

        /// <summary>
        /// Poskytuje nebo nastavuje cestu ke schématu pro import objednávek.
        /// </summary>
        public string OrdersImportSchemaPath
        {
            get { return _ordersImportSchemaPath; }
            set { _ordersImportSchemaPath = value; }
        }

        /// <summary>
        /// Poskytuje nebo nastavuje cestu ke schématu pro import zákazníků.
        /// </summary>
        public string CustomerImportSchemaPath
        {
            get { return _customerImportSchemaPath; }
            set { _customerImportSchemaPath = value; }
        }

        /// <summary>
        /// Poskytuje nebo nastavuje cestu ke schématu pro export zákazníků.
        /// </summary>
        public string CustomerExportSchemaPath
        {
            get { return _customerExportSchemaPath; }
            set { _customerExportSchemaPath = value; }
        }

        /// <summary>
        /// Poskytuje nebo nastavuje cestu ke schématu pro export objednávek.
        /// </summary>
        public string OrdersExportSchemaPath
        {
            get { return _ordersExportSchemaPath; }
            set { _ordersExportSchemaPath = value; }
        }

        /// <summary>
        /// Poskytuje nebo nastavuje cestu ke schématu pro import stavů skladu.
        /// </summary>
        public string StoreStatesImportSchemaPath
        {
            get { return _storeStatesImportSchemaPath; }
            set { _storeStatesImportSchemaPath = value; }
        }

        /// <summary>
        /// The connector's settings (the manager's own Settings), for the screens the connectors'
        /// modules share (ExchangeWizard, InfoForm); null for a manager without them.
        /// </summary>
        public virtual DataConnectorSettings ConnectorSettings
        {
            get { return null; }
        }

        /// <summary>
        /// The connector over the configuration GenerateConfig saved, for a data exchange (its own
        /// relation database); null for a manager that does not make one.
        /// </summary>
        public virtual DataConnector CreateDataConnector()
        {
            return null;
        }

        public DataStoreInfo getDataStore()
        {
            return new DataStoreInfo(Infrastructure.WarehouseInfo.DBServerName, Infrastructure.WarehouseInfo.DBName, Infrastructure.WarehouseInfo.ShopName);
        }

        /// <summary>
        /// Generuje plnohodnotné importní schéma pro InShop na základě schémat konektoru.
        /// </summary>
        public virtual void GenerateInShopImportSchema(string schemaPath, Mode accounts, Mode orders, Mode catalogue, Mode storeState)
        {
            //Načteme data do schématu.
            XmlDocument schema = new XmlDocument();
            // Connector schema fragments are appended under this single EXCHANGE root in the order
            // accounts, orders, catalogue, store states.
            schema.AppendChild(schema.CreateElement("EXCHANGE"));

            //Přidáme jednotlivé prvky.
            if (accounts != Mode.None) AddSchemaToTargetSchema(CustomerImportSchemaPath, schema, accounts.ToString().Contains("Change"), true);
            if (orders != Mode.None) AddSchemaToTargetSchema(OrdersImportSchemaPath, schema, orders.ToString().Contains("Change"), true);
            if (catalogue != Mode.None) AddSchemaToTargetSchema(CatalogueImportSchemaPath, schema, catalogue.ToString().Contains("Change"), true);
            if (storeState != Mode.None) AddSchemaToTargetSchema(StoreStatesImportSchemaPath, schema, storeState.ToString().Contains("Change"), true);

            //Uložíme schéma.
            string directory = Path.GetDirectoryName(schemaPath);
            // The target directory is created so Save does not fail when it is missing.
            if (!Directory.Exists(directory)) Directory.CreateDirectory(directory);
            schema.Save(schemaPath);
        }

        /// <summary>
        /// Generuje plnohodnotné exportní schéma pro InShop na základě schémat konektoru.
        /// </summary>
        public virtual void GenerateInShopExportSchema(string schemaPath, Mode accounts, Mode orders)
        {
            //Načteme data do schématu.
            XmlDocument schema = new XmlDocument();
            schema.AppendChild(schema.CreateElement("EXCHANGE"));

            //Přidáme jednotlivé prvky.
            if (accounts != Mode.None) AddSchemaToTargetSchema(CustomerExportSchemaPath, schema, accounts.ToString().Contains("Change"), false);
            if (orders != Mode.None) AddSchemaToTargetSchema(OrdersExportSchemaPath, schema, orders.ToString().Contains("Change"), false);

            //Uložíme schéma.
            string directory = Path.GetDirectoryName(schemaPath);
            if (!Directory.Exists(directory)) Directory.CreateDirectory(directory);
            schema.Save(schemaPath);
        }

        /// <summary>
        /// Převede mapování na řetězec ve tvaru:
        ///     InShopCode@ExternalCode@Kód1:Hodnota1#Kód2:Hodnota2
        /// Část s parametry se přidá jen tehdy, pokud mapování nějaké parametry má.
        /// </summary>
        /// <returns>Mapování převedené na řetězec</returns>
        public static string ParseMapping(Mapping mapping)
        {
            StringBuilder sb = new StringBuilder();
            // With no parameters the result is only "A@B"; with parameters p=1 and q=2 it is
            // "A@B@p:1#q:2".
            sb.AppendFormat("{0}@{1}", mapping.InShopCode, mapping.ExternalCode);
            if (mapping.Parameters.Count > 0)
            {
                sb.AppendFormat(@"@" );
                bool needHash = false;
                foreach (Parameter p in mapping.Parameters)
                {
                    sb.AppendFormat(@"{0}{1}:{2}", needHash ? @"#" : "", p.Name, p.Value);
                    needHash = true;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Navratí mapping validně převeden
        /// </summary>
        public static Mapping ParseMapping(string mapping)
        {
            Mapping result = new Mapping();
            bool First = false;
            bool Second = false;

            // Segments containing ":" are parameter lists; the first other segment is the InShop
            // code and the second the external code, and any further ones are ignored. A code that
            // itself contains ":" is therefore read as a parameter.
            string[] imparams = mapping.Split(new char[] { '@' });
            foreach (string imparam in imparams)
            {
                if (imparam.Contains(":"))
                {
                    // Each '#'-separated item must be exactly "name:value"; a value containing
                    // another ':' throws.
                    string[] paramparts = imparam.Split(new char[] { '#' });
                    foreach (string paramline in paramparts)
                    {
                        string[] availArg = paramline.Split(new char[] { ':' });
                        if (availArg.Length != 2)
                        {
                            throw new Exception(string.Format(@"Definition of parameter {0} is invalid.", availArg));
                        }
                        result.Parameters.Add(new Parameter(availArg[0], availArg[1]));
                    }                    
                    continue;
                }
                else
                {
                    if (!First)
                    {
                        result.InShopCode = imparam;
                        First = true;
                        continue;
                    }
                    if (!Second)
                    {
                        result.ExternalCode = imparam;
                        Second = true;
                        continue;
                    }
                }

            }
            return result;
        }


        /// <summary>
        /// Převede seznam originál map-stringů na seznam validních mapování
        /// </summary>
        /// <returns>Validní mapování</returns>
        protected List<Mapping> ParseMapping(List<string> mappings)
        {
            List<Mapping> result = new List<Mapping>();
            if (mappings == null) return result;
            foreach (string ManualMapping in mappings)
            {
                if (String.IsNullOrEmpty(ManualMapping)) continue;
                Mapping mapping = ParseMapping(ManualMapping);
                // Mappings without an external code are skipped instead of stored as incomplete.
                if (string.IsNullOrEmpty(mapping.ExternalCode))
                {
                    continue;
                }
                result.Add(mapping);
            }
            return result;
        }

        /// <summary>
        /// Zrecykluje dříve uložené ruční mapování.
        /// </summary>
        /// <param name="sourceMapping">Mapování, ve kterém zůstanou jen výchozí položky.</param>
        /// <param name="mappings">Uložená ruční mapování.</param>
        protected void PrepareMapping(List<Mapping> sourceMapping, List<string> mappings)
        {
            // Default mappings stay; all manual ones are replaced by those parsed from the saved
            // strings, which are appended after the defaults.
            sourceMapping.RemoveAll(delegate(Mapping i) {return !(i is DefaultMapping);});
            sourceMapping.AddRange(ParseMapping(mappings));
        }

        protected void PrepareDefaultStandardRateMapping(List<Mapping> mapping, CountryVATRateCollection vtc)
        {
            // The list is rebuilt from the VAT rates, so previous entries, defaults included, are
            // discarded.
            mapping.Clear();
            foreach (CountryVATRate rate in vtc)
            {
                Mapping tempMapping = new Mapping();
                tempMapping.InShopCode = rate.Country.TextCode;
                // The rate is converted with the current culture, so a rate of 21.5 may become
                // "21,5".
                tempMapping.ExternalCode = Convert.ToString(rate.Rate);
                mapping.Add(tempMapping);
            }
        }
        
        #endregion Publics

        #region Internals

        /// <summary>
        /// Sloučí dané schéma s cílovým.
        /// </summary>
        /// <param name="itemSchemaPath">Cesta ke schématu na disku.</param>
        /// <param name="targetSchema">Cílové schéma.</param>
        protected void AddSchemaToTargetSchema(string itemSchemaPath, XmlDocument targetSchema, bool changes, bool import)
        {
            //---Nasadíme hodnoty do schématu
            XmlDocument schemaItem;
            if (import)
            {
                // Import fragments are filled with database values through the schema setuper,
                // unlike export fragments, which are loaded from disk unchanged.
                schemaItem = SchemaSetuper.GetXmlSchemaWithDBValues(itemSchemaPath);
            }
            else
            {
                schemaItem = new XmlDocument();
                schemaItem.Load(itemSchemaPath);
            }

            //---Přidání do cílového schématu.
            foreach (XmlNode item in schemaItem.DocumentElement.ChildNodes)
            {
                // Nodes must be imported into the target document before they can be appended;
                // deep import brings their whole subtree.
                XmlNode importedNode = targetSchema.ImportNode(item, true);
                // The exchange mode is set on each top-level element of the fragment.
                StaticFunctions.SetAttributeValue(importedNode, "ExchangeMode", changes ? @"CHANGES" : "ALL");
                targetSchema.DocumentElement.AppendChild(importedNode);
            }
        }

        /// <summary>
        /// Zapíše do logu.
        /// </summary>
        /// <param name="message">Zpráva, která se má zapsat do logu.</param>
        private void Log(string message)
        {
            // Writes next to the executable, so this fails where the application folder is not
            // writable.
            string logPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"schemaLog.log");
            string logDirectory = Path.GetDirectoryName(logPath);
            if (!Directory.Exists(logDirectory))
            {
                Directory.CreateDirectory(logDirectory);
            }
            string logMessage = string.Format(@"[{0:yyyy-MM-dd HH:mm:ss}] {1}{2}", DateTime.Now, message, Environment.NewLine);
            File.AppendAllText(logPath, logMessage);
        }
        #endregion Internals
    }
}
